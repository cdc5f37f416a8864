/*
 * Extends the platform UI manager for this game. It replaces the tool box and right-button
 * handlers with subclasses after the base creates them, and fixes the UI root size. It also adds a
 * hidden panel, then shows or hides the handlers by the loaded scene's name prefix.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;

using _Platform;
using UnityEngine.SceneManagement;

namespace GartaLin
{
    public class UIManager : _Platform.UIManager
    {

        #region Overrided method(s)
        protected override IEnumerator Instantiate_ToolBox()
        {
            yield return StartCoroutine(base.Instantiate_ToolBox());

            if ((ToolBoxHandler.Instance) != null)
            {
                GameObject go = ToolBoxHandler.Instance.gameObject;
                Destroy(ToolBoxHandler.Instance);
                yield return null;

                // In Unity, a component added to an inactive object does not get its Awake until
                // activation. Turning the object on first makes Awake run now, before it is hidden
                // again.
                go.SetActive(true);

                go.AddComponent<ToolBoxHandlerEx>();
                // The rename applies to the parent object, not the one holding the handler.
                go.transform.parent.name = "ToolBoxHandlerEx_GartaLin";
                go.SetActive(false);
            }
        }

        protected override IEnumerator Instantiate_RightPanel()
        {
            yield return StartCoroutine(base.Instantiate_RightPanel());

            if ((RightButtonsHandler.Instance) != null)
            {
                GameObject go = RightButtonsHandler.Instance.gameObject;
                Destroy(RightButtonsHandler.Instance);
                yield return null;

                go.SetActive(true);

                go.AddComponent<RightButtonsHandlerEx>();
                go.transform.parent.name = "RightButtonsHandlerEx_GartaLin";
                go.SetActive(false);
            }
        }

        protected override IEnumerator PostAwake()
        {
            yield return StartCoroutine(base.PostAwake());

            yield return StartCoroutine(Instantiate_RightPanel());

            // Sets the UIRoot's manual reference size to 1920 × 1080.
            GetComponent<UIRoot>().manualWidth = 1920;
            GetComponent<UIRoot>().manualHeight = 1080;

            // The panel is created only if none exists, and starts hidden.
            if (LowPolyFPSPackUIHandler.Instance == null)
            {
                GameObject go = GameObject.Instantiate(Resources.Load<GameObject>("GartaLin/Low Poly FPS Pack Panel"), transform);
                go.name = "Low Poly FPS Pack Panel_GartaLin";

                go.SetActive(false);
            }
        }

        public override void _OnSceneLoaded(Scene scene, LoadSceneMode mode)
        {

            Debug.LogWarning("GartaLin.UIManager._OnSceneLoaded(), scene:" + scene.name);

            // Scenes are matched by name prefix. Prerequiste scenes change nothing, MainMenu hides
            // both handlers, and GartaLin scenes show only the tool box. Any other name just logs
            // a warning.
            if (scene.name.StartsWith("Prerequiste"))
            {
            }
            else if (scene.name.StartsWith("MainMenu"))
            {
                ToolBoxHandler.Instance.gameObject.SetActive(false);

                RightButtonsHandler.Instance.gameObject.SetActive(false);
            }
            else if (scene.name.StartsWith("GartaLin"))
            {
                ToolBoxHandler.Instance.gameObject.SetActive(true);
            }
            else
            {
                Debug.LogWarning("scene:" + scene.name);
            }
        }
        #endregion
    }
}
