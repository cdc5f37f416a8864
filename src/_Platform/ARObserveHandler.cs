/*
 * Drives a separate observe view that shows the 3D model of the tracked target on its own camera
 * with orbit controls. Awake makes the first instance the singleton, maps trackable names to rows
 * of the image-target list, lifts the rig to y 10000, sets up the orbit camera and leaves the
 * component disabled. The IsObserveMode setter raises OnViewModeChanged and toggles enabled, so
 * OnEnable loads the model for the front tracked object and OnDisable destroys it. A detection
 * looks up the row, reads the bundle name and scale from the model info, loads the asset
 * asynchronously and replaces the previous instance under ObserveTargets.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace _Platform {
  public class ARObserveHandler : MonoBehaviour {

  /// <summary>
  /// Changed through IsObserveMode, whose setter acts only when the value differs from this field.
  /// </summary>
  [SerializeField]
  private bool _isObserveMode;
  protected Camera observeCamera;
  protected Transform observeTargetsT;

  public delegate void ViewModeChangeNotification(bool observe);
  /// <summary>
  /// The empty delegate lets Invoke run when there are no subscribers.
  /// </summary>
  public static event ViewModeChangeNotification OnViewModeChanged = delegate { };

  private Light _light;

  /// <summary>
  /// Maps a trackable name to its row index in LoadImageTargetsAsset.Instance.EntityList, which
  /// PostReceiveTrackingFound reads.
  /// </summary>
  protected Dictionary<string, int> indexDictionary = new Dictionary<string, int>();

  /// <summary>
  /// Applied to the observe camera during setup; in debug builds Update reapplies it each frame, so
  /// edits take effect while running.
  /// </summary>
  public float fieldOfView = 5f;

  /*********************************************************
  * Singleton
  *********************************************************/
  public static ARObserveHandler Instance { get; protected set; }

  /*********************************************************
  * MonoBehaviour
  *********************************************************/
  protected virtual void Awake() {
    // Singleton Constructor
    if (Instance == null) {
      Debug.LogWarning("_Platform.ARObserveHandler.Awake(), gameObject:" + this.gameObject.name);
      Instance = this;

      // init Dictionary
      InitDictionary();

      // Lifts the rig 10000 units above its parent's origin; the orbit center set at y 10000.5
      // follows this offset, so the two values change together.
      this.transform.localPosition = new Vector3(0f, 10000f, 0f);
      // Requires children named Camera and ObserveTargets; Instantiate_OrbitCamera reads both, so
      // it must come after these lookups.
      observeCamera = this.transform.Find("Camera").GetComponent<Camera>();
      observeTargetsT = this.transform.Find("ObserveTargets");

      Instantiate_OrbitCamera();

      // LightをOffに

      _light = GetComponentInChildren<Light>();
      // Requires a Light under this object; it starts switched off.
      _light.enabled = false;      
      
      // Disabling inside Awake keeps OnEnable from running now, so the cameras stay off until
      // IsObserveMode turns the component on.
      this.enabled = false;
    } else {
      // Only one instance allowed
      Debug.LogError(string.Empty);
      // Only the duplicate component is destroyed and the existing instance stays; disabled first
      // so its OnEnable does not run without a camera.
      this.enabled = false;
      Destroy(this);
      return;
    }
  }

  /// <summary>
  /// The settings are written through InputTouches.OrbitCamera.Instance right after AddComponent,
  /// so that instance has to exist by then; OnDestroy destroys it, and OnEnable and OnDisable
  /// toggle it.
  /// </summary>
  private void Instantiate_OrbitCamera() {
    Debug.LogWarning("ARObserveHandler.Instantiate_OrbitCamera()");
    observeCamera.fieldOfView = fieldOfView;

    // カメラの位置が大幅に変更されたのでそのままだと裏から見ることになってしまう
    observeTargetsT.localEulerAngles = new Vector3(0, -150, 0);

    // 回転用カメラの取得・リセット
    observeCamera.gameObject.AddComponent<OrbitCameraEx>();

    // 回転用カメラの設定
    InputTouches.OrbitCamera.Instance.center = new Vector3(0f, 10000.5f, 0f);
    InputTouches.OrbitCamera.Instance.orbitSpeedModifier = 0.1f;
    InputTouches.OrbitCamera.Instance.minDistance = -20f;
    InputTouches.OrbitCamera.Instance.maxDistance = -5f;
  }

  private void InitDictionary() {
    // key:trackableName, value:index
    indexDictionary.Clear();
    // In user-defined mode the dictionary starts empty and is filled by UpdateUserDefinedTarget as
    // targets are built.
    if (VuforiaSDKHandler.Instance.targetType == VuforiaSDKHandler.TargetType.UserDefinedType) {
      ;
    } else {
      for (int i = 0; i < LoadImageTargetsAsset.Instance.EntityList.Count; i++) {
        string key = LoadImageTargetsAsset.Instance.EntityList[i].param.TrackableName;
        try {
          // For a repeated name, Add throws, the error is logged and the first row's index stays.
          indexDictionary.Add(key, i);
        } catch (System.Exception e) {
          Debug.LogError("key:" + key + ", " + e.ToString());
        }
      }
    }
  }

  /// <summary>
  /// Called for each built target. In debug builds a call outside user-defined mode only logs, and
  /// the entry is still added. A name already present makes Add throw to the caller.
  /// </summary>
  public void UpdateUserDefinedTarget(string trackableName, int index) {
    Debug.LogWarning("ARObserveHandler.UpdateUserDefinedTarget()");
    if (Debug.isDebugBuild && VuforiaSDKHandler.Instance.targetType != VuforiaSDKHandler.TargetType.UserDefinedType) {
      Debug.LogError(string.Empty);
    }
    indexDictionary.Add(trackableName, index);
  }

  /// <summary>
  /// A duplicate destroyed in Awake exits here, so it neither destroys the shared orbit camera nor
  /// clears the singleton.
  /// </summary>
  protected virtual void OnDestroy() {
    // check that Instance was set for THIS particular instance
    if (Instance != this) {
      return;
    }

    // Destroys the orbit camera component, not its GameObject.
    Destroy(InputTouches.OrbitCamera.Instance);
    Instance = null;
  }

  protected virtual void OnEnable() {
    Debug.LogWarning("ARObserveHandler.OnEnable()");

    // If something is already tracked when observe mode starts, its model is loaded right away
    // instead of waiting for the next detection.
    if (VuforiaSDKHandler.Instance.TopFrontTrackingObj != null) {
      ReceiveTrackingFound(VuforiaSDKHandler.Instance.TopFrontTrackingObj);
    }

    observeCamera.enabled = true;
    InputTouches.OrbitCamera.Instance.enabled = true;
  }
  protected virtual void OnDisable() {
    Debug.LogWarning("ARObserveHandler.OnDisable()");

    // Because the model is destroyed here, re-entering observe mode reloads it instead of hitting
    // the same-name skip in Instantiate_Target.
    if (CurrentTargetObj != null) {
      Destroy(CurrentTargetObj);
      CurrentTargetObj = null;
    }

    observeCamera.enabled = false;
    InputTouches.OrbitCamera.Instance.enabled = false;
  }
  void Update() {
    if (Debug.isDebugBuild) {
      observeCamera.fieldOfView = fieldOfView;
    }
  }

  /*********************************************************
  * ARObserveTarget
  *********************************************************/
  public GameObject CurrentTargetObj {
    get;
    protected set;
  }

  public bool IsObserveMode {
    get { return _isObserveMode; }
    set {
      if (_isObserveMode != value) {
        _isObserveMode = value;

        // Listeners are notified before enabled changes, so they run before OnEnable or OnDisable.
        OnViewModeChanged.Invoke(_isObserveMode);
        this.enabled = _isObserveMode;
      } else {
      }
    }
  }  

  public virtual void ReceiveTrackingFound(GameObject obj) {
    Debug.Log("<color=green>ARObserveHandler.ReceiveTrackingFound(), obj.name:" + obj.name + "</color>");

    // Cancels a still-running load for an earlier detection, so only the latest one finishes.
    StopAllCoroutines();

    StartCoroutine(PostReceiveTrackingFound(obj));
  }

  /// <summary>
  /// Callback passed to GetAssetAsync; the new instance is parented to ObserveTargets.
  /// </summary>
  protected void GetAssetAsyncDone<T>(string error, T asset, string assetName) {      
    Debug.Log("BaseTargetsHandler.GetAssetAsyncDone(), assetName:" + assetName);
    // On a load error CurrentTargetObj is left null, and Instantiate_Target shows nothing.
    if (error != null) {
      return;
    }

    var goAsset = asset as GameObject;
    CurrentTargetObj = GameObject.Instantiate(goAsset, observeTargetsT);
    // Instantiate names the copy with a (Clone) suffix; restoring the asset name lets
    // Instantiate_Target compare it with param.TargetName.
    CurrentTargetObj.name = goAsset.name;
    // Moves the whole hierarchy onto this rig's layer.
    Utilities.ChangeLayersRecursively(CurrentTargetObj.transform, gameObject.layer);
  }

  protected virtual IEnumerator PostReceiveTrackingFound(GameObject obj) {
    Debug.Log("ARObserveHandler.PostReceiveTrackingFound(), obj.name:" + obj.name);

    int index = -1;
    // On a miss, TryGetValue sets index to 0, so after the error the first row's model is loaded.
    if ( !indexDictionary.TryGetValue( obj.name, out index ) ){
      Debug.LogError(string.Empty);
    }

    // The row registered for the trackable names its model; a user-defined target registers the
    // row its random model came from.
    var param = LoadImageTargetsAsset.Instance.EntityList[index].param;

    yield return StartCoroutine(Instantiate_Target(param));
  }

  /// <summary>
  /// Example: model A is shown and B is detected, so A is destroyed and B is loaded; if A is
  /// detected again, nothing happens.
  /// </summary>
  protected virtual IEnumerator Instantiate_Target(Entity_ImageTargets.Param param) {
    string assetName = param.TargetName;

    //【現在再生中と検出されたターゲットが異なる場合】
    if (CurrentTargetObj != null) {

      //【現在再生中のトラッキングイベントとは違うイベントが検出】
      if (CurrentTargetObj.name != assetName) {
        Destroy(CurrentTargetObj);

        // 何もなくなった状態
        CurrentTargetObj = null;

      } else {  //【現在再生中のトラッキングイベントと同じイベントが検出】
        Debug.LogWarning("Skip for Same Object Detected!!!");
        yield break;

      }
    }

    var info = Load3DModelInfosAsset.Instance.GetInfo(assetName);
    string assetBundleName = info.AssetBundleName;
    // Waits until GetAssetAsyncDone has run.
    yield return StartCoroutine(AssetBundleManagerEx.Instance.GetAssetAsync<GameObject>(assetBundleName, assetName, GetAssetAsyncDone));
    if (CurrentTargetObj == null) {
      yield break;
    }

    // ARScale from the model info becomes a uniform scale; for example, 0.5 gives (0.5, 0.5, 0.5).
    float arScale = info.ARScale;
    CurrentTargetObj.transform.localScale = new Vector3(arScale, arScale, arScale);
  }

  /// <summary>
  /// Losing tracking only logs; the shown model stays until another target is found or observe mode
  /// ends.
  /// </summary>
  public virtual void ReceiveTrackingLost(GameObject obj) {
    Debug.Log("<color=green>ARObserveHandler.ReceiveTrackingLost(), obj.name:" + obj.name + "</color>");
  }
  }
}
