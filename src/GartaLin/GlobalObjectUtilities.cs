/*
 * Sets up the game's global objects in a fixed order, swapping several platform components for
 * this game's subclasses. The Instance getter creates a container object with this component on
 * first access. PostAwake follows the same pattern each time: create the platform object, destroy
 * its component, wait a frame, then add the subclass to the same GameObject. It then waits for
 * remote settings, loads model infos, and starts the asset bundle manifest before the joystick,
 * player and music. PostOnSceneLoaded holds scene notifications until the swapped UIManager and
 * the language data are ready.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using AssetBundles;
using _Platform;

using UnityEngine.SceneManagement;

namespace GartaLin
{
    public class GlobalObjectUtilities : _Platform.GlobalObjectUtilities
    {

        #region Singleton
        public static GlobalObjectUtilities Instance {

            get {

                // The shared base field is set only when it is empty. If some other subclass is
                // already stored there, the cast below throws.
                if (_Platform.GlobalObjectUtilities.instance == null)
                {
                    GameObject container = new GameObject();
                    container.name = "GlobalObjectUtilitiesEx_GartaLin";
                    _Platform.GlobalObjectUtilities.instance = container.AddComponent<GlobalObjectUtilities>();
                }
                return (GlobalObjectUtilities)_Platform.GlobalObjectUtilities.instance;
            }
        }
        #endregion

        #region Override method(s)
        protected override void Instantiate_RemoteSettings()
        {
            Debug.Log("GartaLin.GlobalObjectUtilities.Instantiate_RemoteSettings()");

            if (RemoteSettingsHandler.Instance == null)
            {
                // The prefab comes from a Resources folder named after the company and is parented
                // under this object.
                GameObject go = Instantiate(Resources.Load<GameObject>(CompanyConfig.Company + "/RemoteSettingsEx"), transform);
                go.name = "RemoteSettingsEx_GartaLin";
            }
            else
            {
                Debug.LogError("");
            }
        }

        protected override void Instantiate_3DModelInfos()
        {
            Debug.Log("GartaLin.GlobalObjectUtilities.Instantiate_3DModelInfo()");

            // If an instance already exists, the code logs an error and creates nothing.
            if (Load3DModelInfosAsset.Instance != null)
            {
                Debug.LogError("");
            }

            if (Load3DModelInfosAsset.Instance == null)
            {
                GameObject go = new GameObject("3D Model Infos Ex_GartaLin");

                go.AddComponent<Load3DModelInfosAssetEx>();
                go.transform.parent = this.transform;
            }
            else
            {
                Debug.LogError("");
            }
        }

        protected override IEnumerator PostAwake()
        {
            if (CompanyConfig.Company != CompanyConfig._Company.GartaLin)
            {
                Debug.LogError("");
            }

            Instantiate_UIRoot();
            if (UIManager.Instance != null)
            {
                Debug.Log("++++++++++Adjust UIManager to GartaLin.UIManagerEx++++++++++");

                GameObject go = UIManager.Instance.gameObject;
                // Destroy is deferred until the end of the frame, so the yield makes sure the old
                // component is gone before the replacement is added.
                Destroy(UIManager.Instance);

                yield return null;

                go.AddComponent<GartaLin.UIManager>();
                go.name = "UI Root_GartaLin";

                Debug.Log("----------Adjust UIManager to GartaLin.UIManagerEx----------");
            }
            else
            {
                Debug.LogError("");
            }

            if (BaseSettings.SupportARObserveMode)
            {
                Instantiate_IT_GestureEx();
            }

            Instantiate_UnityAds();
            if (UnityAds.Instance != null)
            {
                GameObject go = UnityAds.Instance.gameObject;
                Destroy(UnityAds.Instance);
                yield return null;

                go.AddComponent<UnityAdsEx>();
                go.name = "UnityAdsEx";
            }

            Instantiate_RemoteSettings();
            // Waits for the handler to exist, then one more frame, before model infos and asset
            // bundles are set up.
            while (RemoteSettingsHandler.Instance == null)
            {
                yield return null;
            }
            yield return null;

            Instantiate_3DModelInfos();

            AssetBundleManagerEx.SetSourceAssetBundleURL(BaseConfig.AssetBundleURL);

            AssetBundleLoadManifestOperation request = AssetBundleManagerEx.Initialize(this.transform);
            // If no manifest request is returned, the joystick and player setup are skipped and
            // IsInitialized is not set.
            if (request != null) {
                yield return StartCoroutine(request);

                // The player setup and its swap only run here, when no joystick instance exists
                // yet.
                if (_UltimateJoystick.UltimateJoystickEx.Instance == null)
                {
                    // The canvas comes from the "base-common" bundle and is handed to
                    // GetAssetAsyncDone.
                    yield return StartCoroutine(AssetBundleManagerEx.Instance.GetAssetAsync<GameObject>("base-common", "Ultimate UI Canvas", GetAssetAsyncDone<GameObject>));

                    Instantiate_PlayerSetup();
                    if (Controller3DExample.Instance != null)
                    {
                        GameObject go = Controller3DExample.Instance.gameObject;
                        Destroy(Controller3DExample.Instance);
                        yield return null;
                        go.AddComponent<Controller3DExampleEx>();
                        go.name = "PlayerSetup_GartaLin";
                    }
                    else
                    {
                        Debug.LogError("");
                    }
                }

                AssetBundleManagerEx.IsInitialized = true;
            }
            else
            {
                Debug.LogError("");
            }

            Instantiate_BGMManager();
            if (BGMManager.Instance != null)
            {
                GameObject go = BGMManager.Instance.gameObject;
                Destroy(BGMManager.Instance);
                yield return null;
                go.AddComponent<BGMManagerEx>();
                go.name = "BGMEx_GartaLin";
            }
            else
            {
                Debug.LogError("");
            }
        }

        protected override IEnumerator PostOnSceneLoaded(Scene scene, LoadSceneMode mode)
        {

            Debug.Log("GartaLin.GlobalObjectUtilitiesEx.PostOnSceneLoaded(), scene:" + scene.name);

            // Waits until PostAwake has replaced the UIManager with this game's subclass;
            // otherwise the call below would reach the platform version.
            while (_Platform.UIManager.Instance == null || (_Platform.UIManager.Instance is GartaLin.UIManager) == false)
            {
                yield return null;
            }

            while (XmlParser_Language.Instance.ParsingPhase != XmlParser_Language._Phase.Done)
            {
                yield return null;
            }

            _Platform.UIManager.Instance._OnSceneLoaded(scene, mode);
        }
        #endregion
    }

}
