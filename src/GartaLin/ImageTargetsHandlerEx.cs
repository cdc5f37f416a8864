/*
 * Drives image-target tracking. Awake claims the BaseTargetsHandler singleton and selects the
 * Vuforia data set by product. Once Vuforia starts, each image target not yet under this object is
 * reparented here, renamed, given extended tracking and two components, and deactivated.
 * Instantiate_Target loads each target's prefab from the bundle listed for it, creates it hidden
 * under the trackable, and records it in foundObjDictionary by trackable name. After tracking is
 * lost, a non-rewarded ad is requested if nothing is tracked two seconds later.
 */
using UnityEngine;
using System.Collections;
using Vuforia;

namespace GartaLin
{
    using _Platform;

    public class ImageTargetsHandlerEx : BaseTargetsHandler
    {
        public override void _OnVuforiaStarted()
        {
            Debug.LogWarning("ImageTargetsHandlerEx._OnVuforiaStarted()");

            TrackableBehaviour[] tbs = FindObjectsOfType<TrackableBehaviour>();
            foreach (TrackableBehaviour tb in tbs)
            {
                ImageTargetBehaviour imageTargetBehaviour = tb as ImageTargetBehaviour;
                // Other trackable types, and image targets already parented here, fall to the else
                // branch and are deactivated, so a second call deactivates the targets that the
                // first call set up.
                if (imageTargetBehaviour != null && imageTargetBehaviour.transform.parent != this.transform)
                {
                    imageTargetBehaviour.transform.parent = this.transform;
                    imageTargetBehaviour.gameObject.name = "ImageTarget_" + imageTargetBehaviour.ImageTarget.Name;
                    // Extended tracking keeps the pose after the target leaves view; a false
                    // return only logs an error, and setup continues.
                    if (!imageTargetBehaviour.ImageTarget.StartExtendedTracking())
                    {
                        Debug.LogError(string.Empty);
                    }

                    imageTargetBehaviour.gameObject.AddComponent<DefaultTrackableEventHandlerEx>();
                    imageTargetBehaviour.gameObject.AddComponent<TurnOffBehaviour>();

                    // Targets start inactive after their components are added.
                    imageTargetBehaviour.gameObject.SetActive(false);
                }
                else
                {
                    Debug.Log("<color=orange>Ignore => tb:" + tb.gameObject.name + "</color>");
                    tb.gameObject.SetActive(false);
                }
            }

            StartCoroutine(PostOnVuforiaStarted());
        }

        protected override void Awake()
        {
            Debug.LogWarning("ImageTargetsHandlerEx.Awake(), Product:" + GartaLinConfig.Product);

            // Only the first instance becomes Instance; a later one logs an error and destroys
            // just this component, not its GameObject.
            if (BaseTargetsHandler.Instance == null)
            {
                Instance = this;

                if (VuforiaSDKHandler.Instance.targetType == VuforiaSDKHandler.TargetType.ImageTarget)
                {
                    if (GartaLinConfig.Product == GartaLinConfig._Product.App_Raise_and_Catch)
                    {
                        VuforiaSDKHandler.Instance.DataSetName = "VuforiaMars_Images";
                    }
                    else
                    {
                        VuforiaSDKHandler.Instance.DataSetName = "GartaLin";
                    }
                }
                else
                {
                    Debug.LogError(string.Empty);
                }

                // Assigned before PostAwake is started, so the coroutine's first step already sees
                // this bundle name.
                assetBundleName = "gartalin";

                StartCoroutine(PostAwake());
            }
            else
            {
                Debug.LogError(string.Empty);
                Destroy(this);
            }
        }

        protected override IEnumerator Instantiate_Target(Entity_ImageTargets.Param param, Transform trackableT)
        {
            string assetName = param.TargetName;

            Load3DModelInfosAssetEx.Info info = ((Load3DModelInfosAssetEx)Load3DModelInfosAsset.Instance).GetInfo(assetName);
            string assetBundleName = info.AssetBundleName;
            // Cleared so that a prefab from an earlier load cannot pass the check below, which
            // relies on GetAssetAsyncDone setting targetPrefab.
            targetPrefab = null;

            yield return StartCoroutine(AssetBundleManagerEx.Instance
                .GetAssetAsync<GameObject>(assetBundleName, assetName,
                GetAssetAsyncDone<GameObject>));

            // A missing result, or one whose name differs from the requested asset, ends the
            // coroutine without adding anything to the dictionary.
            if (targetPrefab == null || targetPrefab.name != assetName)
            {
                Debug.LogError(string.Empty);
                yield break;
            }

            GameObject obj = Instantiate(targetPrefab, trackableT);
            obj.name = param.TargetName;

            // The two scales multiply: a model-info ARScale of 2 and a target ARScale of 0.5 give
            // 1 on each axis.
            var arScale = info.ARScale * param.ARScale;
            obj.transform.localScale = new Vector3(arScale, arScale, arScale);

            obj.SetActive(false);
            // Dictionary.Add throws if the trackable name is already a key, so each trackable can
            // be instantiated only once.
            foundObjDictionary.Add(param.TrackableName, obj);
        }

        protected override IEnumerator PostReceiveTrackingLost()
        {
            // The two-second wait lets tracking be reacquired before an ad is considered;
            // ShowAd(false) requests the interval-limited video ad, not the rewarded one.
            yield return new WaitForSeconds(2f);
            if (VuforiaSDKHandler.Instance.TopFrontTrackingObj == null)
            {
                ((UnityAdsEx)UnityAds.Instance).ShowAd(false);
            }
        }
    }
}
