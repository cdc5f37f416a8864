/*
 * A singleton component that takes over the scene's Vuforia trackables once Vuforia has started.
 * It moves each trackable under itself, renames it by its kind, attaches handler components and
 * deactivates it. It then waits for the target list and the asset bundle manager, and preloads
 * every model. Meanwhile it pairs each trackable of the configured target type with its target
 * params, and only then sets IsReady, which re-enables user interaction. Found and lost callbacks
 * spawn the paired model lazily as the trackable's child, toggle it, and raise
 * OnTrackableStateChanged, unless observe mode hands the event to ARObserveHandler. targetPrefab
 * is shared state: the GetAssetAsyncDone callback writes it, and code reads it after each awaited
 * load.
 */
using _Platform;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Vuforia;

namespace _Platform
{
    public class BaseTargetsHandler : MonoBehaviour
    {
        protected string assetBundleName;

        /// <summary>
        /// Backing field for IsReady, serialized so it shows in the Inspector; PostAwake resets it
        /// to false and only the end of PostOnVuforiaStarted sets it true.
        /// </summary>
        [SerializeField]
        private bool isReady;
        /// <summary>
        /// obj is the trackable's GameObject passed to the found and lost handlers, not the spawned
        /// model under it.
        /// </summary>
        public delegate void TrackableStateChanged(bool detected, GameObject obj);
        /// <summary>
        /// Static, so the event is shared by every handler instance and subclass rather than tied
        /// to Instance.
        /// </summary>
        public static event TrackableStateChanged OnTrackableStateChanged;

        /// <summary>
        /// Prepare_Targets sets this false on entry and true after its last load;
        /// PostOnVuforiaStarted polls it before going ready.
        /// </summary>
        protected bool isAllTargetsPrepared;

        /// <summary>
        /// Result slot for GetAssetAsyncDone; callers clear it around each load and compare its
        /// name with the requested asset to detect a failed or mismatched load.
        /// </summary>
        protected GameObject targetPrefab;
        /// <summary>
        /// Trackable transform under this handler mapped to the params chosen for it in
        /// PostOnVuforiaStarted; PostReceiveTrackingFound reads it to know which model to spawn.
        /// </summary>
        protected Dictionary<Transform, Entity_ImageTargets.Param> foundPairDictionary = new Dictionary<Transform, Entity_ImageTargets.Param>();
        /// <summary>
        /// Trackable GameObject name mapped to the model spawned as its child; found, lost and view
        /// mode handlers all look models up by this name.
        /// </summary>
        protected Dictionary<string, GameObject> foundObjDictionary = new Dictionary<string, GameObject>();

        /// <summary>
        /// Assigned in Awake by the first instance and cleared in OnDestroy only by that same
        /// instance.
        /// </summary>
        public static BaseTargetsHandler Instance { get; protected set; }

        #region PROPERTISE
        public Dictionary<Transform, Entity_ImageTargets.Param> FoundPairDictionary { get { return foundPairDictionary; } }
        public bool IsReady
        {
            get
            {
                return isReady;
            }
            protected set
            {
                isReady = value;
                // Each assignment also updates the interaction lock, so input stays disabled from
                // PostAwake until PostOnVuforiaStarted finishes.
                GlobalObjectUtilities.Instance.DisableUserInteraction(!isReady);
            }
        }
        #endregion


        #region PUBLIC_METHODS
        public virtual void _OnVuforiaStarted()
        {
            Debug.LogWarning("BaseTargetsHandler._OnVuforiaStarted()");

            // Trackables already parented here are skipped below, so calling this again does not
            // rename or re-wrap them.
            var trackableList = FindObjectsOfType<TrackableBehaviour>();
            foreach (var trackable in trackableList)
            {
                if (trackable.transform.parent == this.transform)
                {
                    continue;
                }

                if (trackable is ImageTargetBehaviour)
                {
                    ImageTargetBehaviour imageTrackable = trackable as ImageTargetBehaviour;
                    // An image target with no runtime ImageTarget data is skipped only when named
                    // UserDefinedTarget, which leaves it outside this handler and unrenamed.
                    if (imageTrackable.ImageTarget == null)
                    {
                        if (string.Compare(imageTrackable.gameObject.name, "UserDefinedTarget") == 0)
                        {
                            continue;
                        }
                        Debug.LogError("It shoud be Rig_ImageTargetBehaviour");
                    }
                    // Names are a kind prefix plus the dataset target name, such as ImageTarget_
                    // plus the name; PostOnVuforiaStarted finds trackables with
                    // transform.Find(param.TrackableName), so a param matches only if written in
                    // this same form.
                    imageTrackable.gameObject.name = "ImageTarget_" + imageTrackable.ImageTarget.Name;
                }
                else if (trackable is CylinderTargetBehaviour)
                {
                    CylinderTargetBehaviour cylinderTrackable = trackable as CylinderTargetBehaviour;
                    cylinderTrackable.gameObject.name = "CylinderTarget_" + cylinderTrackable.CylinderTarget.Name;
                }
                else if (trackable is MultiTargetBehaviour)
                {
                    MultiTargetBehaviour multiTrackable = trackable as MultiTargetBehaviour;
                    multiTrackable.gameObject.name = "MultiTarget_" + multiTrackable.MultiTarget.Name;
                }
                else if (trackable is ModelTargetBehaviour)
                {
                    ModelTargetBehaviour modelTrackable = trackable as ModelTargetBehaviour;
                    modelTrackable.gameObject.name = "ModelTarget_" + modelTrackable.ModelTarget.Name;
                    modelTrackable.GuideViewMode = ModelTargetBehaviour.GuideViewDisplayMode.GuideView2D;
                }
                else if (trackable is ObjectTargetBehaviour)
                {
                    ObjectTargetBehaviour objectTrackable = trackable as ObjectTargetBehaviour;
                    objectTrackable.gameObject.name = "ObjectRecoTarget_" + objectTrackable.ObjectTarget.Name;
                }
                else
                {
                    Debug.LogError("");
                }

                // Reparenting makes this transform the container that later lookups search and
                // that the found and lost handlers read children from.
                trackable.transform.parent = this.transform;
                trackable.gameObject.AddComponent<DefaultTrackableEventHandlerEx>();
                trackable.gameObject.AddComponent<TurnOffBehaviour>();
                // Every wrapped trackable stays inactive until PostOnVuforiaStarted pairs it with
                // a param.
                trackable.gameObject.SetActive(false);
            }
            StartCoroutine(PostOnVuforiaStarted());
        }

        /// <summary>
        /// Both waits check once per frame; model preloading then runs as its own coroutine
        /// alongside the pairing loop, which yields one frame per paired trackable.
        /// </summary>
        public virtual IEnumerator PostOnVuforiaStarted()
        {
            Debug.LogWarning("BaseTargetsHandler.PostOnVuforiaStarted()");

            while (LoadImageTargetsAsset.Instance == null) { Debug.LogWarning("LoadImageTargetsAsset.Instance is NULL !!!!!"); yield return null; }
            while (AssetBundleManagerEx.Instance == null || AssetBundleManagerEx.IsInitialized == false) { Debug.LogWarning("AssetBundleManagerEx is NOT IsInitialized"); yield return null; }

            if (LoadImageTargetsAsset.Instance.EntityList.Count == 0) Debug.LogError("");
            ProgressDlgHandler.Instance.Show(true);

            StartCoroutine(Prepare_Targets());

            for (int i = 0; i < LoadImageTargetsAsset.Instance.EntityList.Count; i++)
            {
                var entity = LoadImageTargetsAsset.Instance.EntityList[i];
                Entity_ImageTargets.Param param = entity.param;
                // Enum.Parse throws if the param's TargetType string names no TargetType member;
                // entries of other types are skipped, so only the configured type is paired and
                // activated.
                if (VuforiaSDKHandler.Instance.targetType != (VuforiaSDKHandler.TargetType)System.Enum.Parse(typeof(VuforiaSDKHandler.TargetType), param.TargetType))
                {
                    Debug.LogWarning("Skip " + param.TargetType + "!!!!!");
                    continue;
                }

                Transform trackableT = this.transform.Find(param.TrackableName);
                // A param whose trackable is not under this handler is skipped and never enters
                // foundPairDictionary.
                if (trackableT == null) { Debug.LogWarning(""); continue; }
                if (UnityEngine.Debug.isDebugBuild)
                {
                    var trackableBehaviour = trackableT.GetComponent<TrackableBehaviour>();
                    if (string.Compare(trackableBehaviour.TrackableName, param.TargetName) != 0)
                    {
                    }
                }

                if (string.IsNullOrEmpty(param.TargetName))
                {
                    // An empty TargetName gets a random model, and that choice is what goes into
                    // foundPairDictionary for this trackable.
                    param.TargetName = Load3DModelInfosAsset.Instance.GetRandomeInfo().Name;
                }
                // Add throws if the same trackable transform is paired twice, e.g. two params
                // naming one trackable of the configured type.
                foundPairDictionary.Add(trackableT, param);
                // Unpaired trackables stay inactive from _OnVuforiaStarted.
                trackableT.gameObject.SetActive(true);
                yield return null;
            }

            // Pairing and preloading run concurrently, and the progress dialog stays up until both
            // are done.
            while (isAllTargetsPrepared == false)
            {
                yield return null;
            }

            ProgressDlgHandler.Instance.Show(false);

            /////////////////////////////////////////////////////////
            //Important !!!!!!!!!!!
            /////////////////////////////////////////////////////////
            IsReady = true;
            // User defined targets leave the scan line as it is; other types show it only when
            // there is no top front tracking object.
            if (VuforiaSDKHandler.Instance.targetType == VuforiaSDKHandler.TargetType.UserDefinedType)
            {
                Handheld.StopActivityIndicator();
                yield break;
            }
            
            if (VuforiaSDKHandler.Instance.TopFrontTrackingObj == null)
            {
                ScanLineEx.Instance.ShowScanLine(true);
            }    
            else
            {
                ScanLineEx.Instance.ShowScanLine(false);
            }

            Handheld.StopActivityIndicator();
            Debug.LogWarning("<color=magenta>@@@@@@@@@@ BaseTargetsHandler is READY!!!!! @@@@@@@@@@</color>");
        }

        /// <summary>
        /// Loads each model once through the bundle manager so later instantiation finds them
        /// ready; a failed load is logged and the rest still load, so PostOnVuforiaStarted goes on.
        /// </summary>
        protected virtual IEnumerator Prepare_Targets()
        {
            isAllTargetsPrepared = false;

            while (Load3DModelInfosAsset.Instance == null)
            {
                yield return null;
            }

            int index = 0;
            // Loads every model info entry, not only those named by targets; the counter is
            // 1-based, e.g. the third of ten shows (3/10).
            foreach (var key in Load3DModelInfosAsset.Instance.EntityDictionary.Keys)
            {
                var assetBundleName = Load3DModelInfosAsset.Instance.EntityDictionary[key].AssetBundleName;
                var assetName = Load3DModelInfosAsset.Instance.EntityDictionary[key].Name;
                ProgressDlgHandler.Instance.Message = XmlParser_Language.GetWord("Prefaring") + "(" + (index + 1) + "/" + Load3DModelInfosAsset.Instance.EntityDictionary.Keys.Count + ")";
                // Yielding on the nested coroutine runs the loads one at a time, so the check
                // below sees only this load's result.
                yield return StartCoroutine(AssetBundleManagerEx.Instance.GetAssetAsync<GameObject>(assetBundleName, assetName, this.GetAssetAsyncDone<GameObject>));
                if ((targetPrefab == null) || (targetPrefab.name != assetName) )
                {
                    Debug.LogError("");
                }
                // Cleared so the next iteration can't mistake this asset for its own result.
                targetPrefab = null;

                index++;
            }

            isAllTargetsPrepared = true;
        }

        protected virtual IEnumerator Instantiate_Target(Entity_ImageTargets.Param param, Transform trackableT)
        {
            // Unpacks a paired param into the name, target and scale overload.
            yield return StartCoroutine(Instantiate_Target(param.TrackableName, param.TargetName, param.ARScale, trackableT));
        }

        /// <summary>
        /// Fetches the named model through the bundle manager, spawns it under trackableT with
        /// uniform scale arScale, and registers it under trackableName; a failed or mismatched load
        /// stops here without registering anything.
        /// </summary>
        protected virtual IEnumerator Instantiate_Target(string trackableName, string targetName, float arScale, Transform trackableT)
        {
            Debug.Log("BaseTargetsHandler.Instantiate_Target(), trackableName:" + trackableName + ", targetName:" + targetName);
            var info = Load3DModelInfosAsset.Instance.GetInfo(targetName);

            // Cleared first so a prefab left from an earlier load can't pass the check below.
            targetPrefab = null;
            yield return StartCoroutine(AssetBundleManagerEx.Instance.GetAssetAsync<GameObject>(info.AssetBundleName, targetName, this.GetAssetAsyncDone<GameObject>));
            if ((targetPrefab == null) || (targetPrefab.name != targetName))
            {
                Debug.LogError("");
                yield break;
            }

            GameObject trackingTargetObj = Instantiate(targetPrefab, trackableT);

            // Resets the instance name to the bare target name, dropping the (Clone) suffix
            // Unity's Instantiate adds.
            trackingTargetObj.name = targetName;        //DO NOT REMOVE
            trackingTargetObj.transform.localScale = new Vector3(arScale, arScale, arScale);
            // The model starts hidden; PostReceiveTrackingFound shows it outside observe mode.
            trackingTargetObj.SetActive(false);

            trackableT.gameObject.SetActive(true);

            // Add throws if trackableName is already registered, so a trackable gets at most one
            // model through this path.
            foundObjDictionary.Add(trackableName, trackingTargetObj);
            yield break;
        }
        #endregion


        #region BASE_METHODS
        protected virtual void Awake()
        {
            // VuforiaSDKHandler.Instance must already exist here, since this log line reads it
            // first.
            Debug.LogWarning("BaseTargetsHandler.Awake(), targetType:" + VuforiaSDKHandler.Instance.targetType);

            // The first instance becomes the singleton and picks the dataset from the target type;
            // user defined targets get no dataset.
            if (Instance == null)
            {
                Instance = this;
                if (VuforiaSDKHandler.TargetType.ImageTarget == VuforiaSDKHandler.Instance.targetType)
                {
                    VuforiaSDKHandler.Instance.DataSetName = "VuforiaMars_Images";
                }    
                else if (VuforiaSDKHandler.Instance.targetType == VuforiaSDKHandler.TargetType.UserDefinedType)
                {
                    VuforiaSDKHandler.Instance.DataSetName = null;
                }
                else if (VuforiaSDKHandler.Instance.targetType == VuforiaSDKHandler.TargetType.CylinderType)
                {
                    VuforiaSDKHandler.Instance.DataSetName = "VuforiaMars_Images";
                }
                else if (VuforiaSDKHandler.Instance.targetType == VuforiaSDKHandler.TargetType.MultiTarget)
                {
                    VuforiaSDKHandler.Instance.DataSetName = "VuforiaMars_Images";
                }
                else if (VuforiaSDKHandler.Instance.targetType == VuforiaSDKHandler.TargetType.ObjectReco)
                {
                    VuforiaSDKHandler.Instance.DataSetName = "VuforiaMars_Object_OT";
                }
                else if (VuforiaSDKHandler.Instance.targetType == VuforiaSDKHandler.TargetType.ModelTarget)
                {
                    VuforiaSDKHandler.Instance.DataSetName = "VuforiaMars_ModelTarget";
                }
                else    
                {
                    Debug.LogError("");
                }

                StartCoroutine(PostAwake());
            }
            else
            {
                Debug.LogError("");
                // Destroys only this component, not its GameObject, and the duplicate never starts
                // PostAwake.
                Destroy(this);
            }
        }
        protected virtual IEnumerator PostAwake()
        {
            // Resetting readiness also locks user interaction, and clearing both maps drops any
            // earlier pairing.
            IsReady = false;
            foundPairDictionary.Clear();
            foundObjDictionary.Clear();
            yield return null;

            // When observe mode is supported, waits frame by frame for ARObserveHandler before
            // subscribing.
            if (BaseSettings.SupportARObserveMode)
            {
                while (ARObserveHandler.Instance == null)
                {
                    Debug.Log("");
                    yield return null;
                }
            }
            // OnViewModeChanged is a static event, so subscribing does not itself need
            // ARObserveHandler.Instance; OnDestroy removes the subscription.
            ARObserveHandler.OnViewModeChanged += OnViewModeChanged;
        }

        /// <summary>
        /// Completion callback for GetAssetAsync; on error targetPrefab keeps the value the caller
        /// cleared, null. A non-GameObject asset also yields null through the as cast.
        /// </summary>
        protected void GetAssetAsyncDone<T>(string error, T asset, string assetName)
        {
            Debug.Log("BaseTargetsHandler.GetAssetAsyncDone(), assetName:" + assetName);
            if (error != null)
            {
                return;
            }
            targetPrefab = asset as GameObject;
        }

        protected virtual void Start()
        {
            // The activity indicator started here is stopped at the end of PostOnVuforiaStarted.
            Handheld.StartActivityIndicator();
        }

        protected virtual void Update()
        {
        }

        protected virtual void OnDestroy()
        {
            // A duplicate that Awake destroyed never subscribed, so it must not unsubscribe or
            // clear the singleton.
            if (Instance != this) { return; }
            ARObserveHandler.OnViewModeChanged -= OnViewModeChanged;
            Instance = null;
        }
        #endregion








        #region HANDLERS

        /// <summary>
        /// With null, waits until fewer than UDTEventHandler.MAX_TARGETS children remain, then
        /// rebuilds foundObjDictionary from each child's first child, keyed by child name. With an
        /// object, it spawns a random target's model under it and reports the chosen index to
        /// ARObserveHandler.
        /// </summary>
        public IEnumerator UpdateUserDefinedTarget(GameObject obj)
        {
            Debug.LogWarning("BaseTargetshandler.UpdateUserDefinedTarget()");
            if (UnityEngine.Debug.isDebugBuild)
            {
                if (VuforiaSDKHandler.Instance.targetType != VuforiaSDKHandler.TargetType.UserDefinedType)
                {
                    Debug.LogError("");
                }
            }    
            if (obj == null)
            {
                while (this.transform.childCount >= UDTEventHandler.MAX_TARGETS)
                {
                    Debug.Log("this.transform.childCount:" + this.transform.childCount);
                    yield return null;
                }

                foundObjDictionary.Clear();
                for (int i = 0; i < this.transform.childCount; i++)
                {
                    Transform t = this.transform.GetChild(i);
                    if (t.GetChild(0).gameObject == null)
                    {
                        Debug.LogError("");
                    }
                    foundObjDictionary.Add(t.gameObject.name, t.GetChild(0).gameObject);
                }
            }
            else
            {
                // The int overload of Random.Range excludes the upper bound, so with 5 entries
                // index is 0 to 4.
                int index = UnityEngine.Random.Range(0, LoadImageTargetsAsset.Instance.EntityList.Count);
                Debug.LogWarning("index:" + index);
                string targetName = LoadImageTargetsAsset.Instance.EntityList[index].param.TargetName;
                float arScale = LoadImageTargetsAsset.Instance.EntityList[index].param.ARScale;
                Debug.LogWarning("targetName:" + targetName + ", arScale:" + arScale);
                yield return StartCoroutine(Instantiate_Target(obj.name, targetName, arScale, obj.transform));
                ARObserveHandler.Instance.UpdateUserDefinedTarget(obj.name, index);
            }
            Debug.LogWarning("===========> DONE!!!!, BaseTargetshandler.UpdateUserDefinedTarget() <===========");
        }

        public virtual void ReceiveTrackingFound(GameObject obj)
        {
            Debug.Log("BaseTargetHandler.ReceiveTrackingFound(), obj.name:" + obj.name); 
            // Vibrates on every found event, even before ready; events that arrive before IsReady
            // are dropped, not queued.
            Handheld.Vibrate();

            if (IsReady == false)
            {
                Debug.LogWarning("Tracking Found, BUT IsReady is FALSE");
                return;
            }

            StartCoroutine(PostReceiveTrackingFound(obj));
        }
        protected virtual IEnumerator PostReceiveTrackingFound(GameObject obj)
        {
            ScanLineEx.Instance.ShowScanLine(false);

            // Child count tells whether the model exists: none means spawn from the paired param,
            // which the indexer requires to be present, and one means register the existing child
            // if it is missing.
            if (obj.transform.childCount == 0)      // Not Instantianted, New
            {
                yield return StartCoroutine(Instantiate_Target(foundPairDictionary[obj.transform], obj.transform));
            }
            else if (obj.transform.childCount == 1) //Already Instantianted
            {
                if (foundObjDictionary.ContainsKey(obj.name) == false)
                {
                    foundObjDictionary.Add(obj.name, obj.transform.GetChild(0).gameObject);
                }
            }
            else
            {
                Debug.LogError("");
            }

            // In observe mode the model is not shown here and no event is raised; ARObserveHandler
            // takes the found object instead.
            if ((ARObserveHandler.Instance != null) && (ARObserveHandler.Instance.IsObserveMode))
            {
                ARObserveHandler.Instance.ReceiveTrackingFound(obj);
            }
            else
            {
                foundObjDictionary[obj.name].SetActive(true);
                NotifyTrackingFound(obj);
            }

            yield return null;
        }

        public virtual void ReceiveTrackingLost(GameObject obj)
        {
            // Lost events before ready are ignored; after that the lost notification is raised
            // even if no model was spawned.
            if (IsReady == false)
            {
                return;
            }

            if (obj.transform.childCount == 0)      // Not Instantianted, New
            {
            }
            else
            {
                // A trackable with a child is expected to have its model registered under its
                // name, or this indexer throws.
                foundObjDictionary[obj.name].SetActive(false);
            }

            NotifyTrackingLost(obj);

            if ((ARObserveHandler.Instance != null) && (ARObserveHandler.Instance.IsObserveMode))
            {
            }
            else
            {
                if (VuforiaSDKHandler.Instance.TopFrontTrackingObj == null)
                {
                    ScanLineEx.Instance.ShowScanLine(true);
                }
            }

            StopCoroutine(PostReceiveTrackingLost());
            StartCoroutine(PostReceiveTrackingLost());
        }
        /// <summary>
        /// Hook for subclasses; the base version only waits one frame.
        /// </summary>
        protected virtual IEnumerator PostReceiveTrackingLost()
        {
            yield return null;
        }

        protected void NotifyTrackingFound(GameObject obj)
        {
            Debug.Log("<color=blue>BaseTargetHandler.NotifyTrackingFound(), obj:" + obj.name + "</color>");
            // The null check skips raising when there are no subscribers.
            if (OnTrackableStateChanged != null)
            {
                OnTrackableStateChanged(true, obj);
            }
        }
        protected void NotifyTrackingLost(GameObject obj)
        {
            Debug.Log("<color=blue>BaseTargetHandler.NotifyTrackingLost(), obj:" + obj.name + "</color>");
            if (OnTrackableStateChanged != null)
            {
                OnTrackableStateChanged(false, obj);
            }
        }

        /// <summary>
        /// Entering observe mode hides the model of each object in TrackingObjList. Leaving it
        /// shows them again and restores the scan line when there is no top front tracking object.
        /// Each listed name must be a key in foundObjDictionary, or the indexer throws.
        /// </summary>
        protected virtual void OnViewModeChanged(bool observe)
        {
            Debug.LogWarning("BaseTargetsHandler.ViewModeOnChanged(), observe:" + observe);
            if (observe)
            {
                for (int i = 0; i < VuforiaSDKHandler.Instance.TrackingObjList.Count; i++)
                {
                    var key = VuforiaSDKHandler.Instance.TrackingObjList[i].name;
                    foundObjDictionary[key].SetActive(false);
                }
            }
            else
            {
                for (int i = 0; i < VuforiaSDKHandler.Instance.TrackingObjList.Count; i++)
                {
                    var key = VuforiaSDKHandler.Instance.TrackingObjList[i].name;
                    foundObjDictionary[key].SetActive(true);
                }


                if (VuforiaSDKHandler.Instance.TopFrontTrackingObj == null)
                {
                    ScanLineEx.Instance.ShowScanLine(true);
                }
            }
        }
        
        /// <summary>
        /// Returns the spawned model for a trackable name, or null with an error log if the name
        /// was never registered; an entry whose model was destroyed also compares equal to null.
        /// </summary>
        public virtual GameObject GetChildOfFoundObj(string key)
        {
            GameObject retObj = null;
            if (foundObjDictionary.TryGetValue(key, out retObj) == false)
            {
                Debug.LogError("foundObjDictionary.TryGetValue() failed key:" + key);
                return null;
            }

            if (retObj == null)
            {
                Debug.LogError("Is it possible??????????? key:" + key + ", value is NULLLLLLLLLLLLLLLLLLLLLLLLLLLL");
            }
            return retObj;
        }

        #endregion

    }
}
