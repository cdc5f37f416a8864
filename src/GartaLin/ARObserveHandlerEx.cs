/*
 * Adds a UI panel and asset-bundle model loading to the observe-mode AR handler. Awake creates the
 * panel hidden under the UIManager, and its visibility then follows the component: OnEnable shows
 * it and OnDisable hides it. When a target is instantiated, the coroutine keeps a model that
 * already has the same name, or else destroys the old one. It then loads the new model from the
 * bundle named in the model-info table and scales it uniformly by that entry's ARScale.
 */
using UnityEngine;
using System.Collections;

namespace GartaLin
{
    using _Platform;

    public class ARObserveHandlerEx : ARObserveHandler
    {
        private GameObject uiPanelObj;

        protected override void Awake()
        {
            // The panel is loaded from Resources and parented to the UIManager's transform, so
            // UIManager.Instance must already exist when this Awake runs.
            uiPanelObj = Instantiate(Resources.Load<GameObject>("GartaLin/ObserveModePanel"),
                UIManager.Instance.transform);
            uiPanelObj.SetActive(false);

            base.Awake();
        }

        protected override void OnDestroy()
        {
            // Every instance removes the panel it made in Awake.
            Destroy(uiPanelObj);

            base.OnDestroy();
        }

        protected override void OnEnable()
        {
            base.OnEnable();

            uiPanelObj.SetActive(true);
        }

        protected override void OnDisable()
        {
            // The panel lives under the UIManager rather than this object, so it may already be
            // gone when this component is disabled during teardown.
            if (uiPanelObj != null)
            {
                uiPanelObj.SetActive(false);
            }

            base.OnDisable();
        }

        /// <summary>
        /// The orbit camera, cast to its extended type, is reinitialised before the base class
        /// handles the found target.
        /// </summary>
        public override void ReceiveTrackingFound(GameObject obj)
        {
            ((OrbitCameraEx)global::InputTouches.OrbitCamera.Instance).ReInit();

            base.ReceiveTrackingFound(obj);
        }

        protected override IEnumerator Instantiate_Target(Entity_ImageTargets.Param param)
        {
            Debug.Log("GartaLin.ARObserveHandlerEx.Instantiate_Target(), " + param.TrackableName + ", " + param.TargetName);

            string assetName = param.TargetName;

            // A model named like the target is kept and the load is skipped; any other model is
            // destroyed first. For example, if 'A' is shown and 'A' is found again, the object is
            // left untouched.
            if (CurrentTargetObj != null)
            {
                if (CurrentTargetObj.name != assetName)
                {
                    Destroy(CurrentTargetObj);
                    CurrentTargetObj = null;
                }
                else
                {
                    Debug.LogWarning("Skip for Same Object Detected!!!");
                    yield break;
                }
            }

            Load3DModelInfosAssetEx.Info info = ((Load3DModelInfosAssetEx)Load3DModelInfosAsset.Instance).GetInfo(assetName);
            string assetBundleName = info.AssetBundleName;                      

            // GetAssetAsyncDone sets CurrentTargetObj; after a failed load it stays null and
            // nothing is shown.
            yield return StartCoroutine(AssetBundleManagerEx.Instance
                .GetAssetAsync<GameObject>(assetBundleName, assetName,
                GetAssetAsyncDone<GameObject>));
            if (CurrentTargetObj == null)
            {
                yield break;
            }

            var arScale = info.ARScale;
            // The scale is uniform: an ARScale of 0.5 gives (0.5, 0.5, 0.5).
            CurrentTargetObj.transform.localScale = new Vector3(arScale, arScale, arScale);
        }
    }
}
