/*
 * Chooses the splash background by UIRoot design size. It holds the base PostStart until PostAwake
 * has set that background and finished the base PostAwake, with isReady as the gate between the
 * two coroutines.
 */
using System.Collections;
using UnityEngine;

namespace GartaLin
{
    using _Platform;

    public class SplashUIHandlerEx : SplashUIHandler
    {
        private bool isReady = false;

        protected override IEnumerator PostAwake()
        {
            isReady = false;

            var uiRoot = UIManager.Instance.GetComponent<UIRoot>();
            Texture tex = null;
            // Only 1920x1080 (landscape) and 1080x1920 (portrait) have textures; any other size
            // logs an error and leaves the texture null.
            if (uiRoot.manualWidth == 1920 && uiRoot.manualHeight == 1080)
            {
                tex = Resources.Load<Texture>("GartaLin/Splash/Landscape");
            }
            else if (uiRoot.manualWidth == 1080 && uiRoot.manualHeight == 1920)
            {
                tex = Resources.Load<Texture>("GartaLin/Splash/Portrait");
            }
            else
            {
                Debug.LogError(string.Empty);
            }
            GameObject bg = transform.Find("bg").gameObject;

            bg.GetComponent<UITexture>().mainTexture = tex;

            yield return StartCoroutine(base.PostAwake());
            isReady = true;
        }

        protected override IEnumerator PostStart()
        {
            while (!isReady)
            {
                yield return null;
            }
          
            yield return StartCoroutine(base.PostStart());
        }
    }
}
