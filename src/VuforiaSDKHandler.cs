using System.Collections.Generic;
using UnityEngine;
using Vuforia;
using _Platform;

/// <summary>
/// On the AR camera: holds the target type, loads the data set once the SDK has started, passes
/// start and pause on to the targets handler and the camera settings, and keeps the list of the
/// targets tracked now (oldest first).
/// </summary>
public class VuforiaSDKHandler : MonoBehaviour
{
	public enum TargetType { ImageTarget, UserDefinedType, CylinderType, MultiTarget, ObjectReco, ModelTarget }

	#region Singleton instance
	public static VuforiaSDKHandler Instance { get; private set; }
	#endregion

	#region Variables
	public TargetType targetType = TargetType.ImageTarget;

	/// <summary>
	/// Set by the targets handler's Awake; read when the SDK starts. Null loads no data set.
	/// </summary>
	public string DataSetName { get; set; }

	public Camera ARCamera { get; private set; }

	private readonly List<GameObject> trackingObjList = new List<GameObject>();
	public List<GameObject> TrackingObjList { get { return trackingObjList; } }

	/// <summary>
	/// The target found last among those tracked now, or null.
	/// </summary>
	public GameObject TopFrontTrackingObj
	{
		get { return trackingObjList.Count > 0 ? trackingObjList[trackingObjList.Count - 1] : null; }
	}
	#endregion

	#region Awake(), OnDestroy()
	private void Awake()
	{
		if (Instance == null)
		{
			Debug.Log("VuforiaSDKHandler.Awake()");
			Instance = this;
			ARCamera = GetComponent<Camera>();

			VuforiaARController.Instance.RegisterVuforiaStartedCallback(OnVuforiaStarted);
			VuforiaARController.Instance.RegisterOnPauseCallback(OnVuforiaPause);
		}
		else
		{
			Debug.LogError("");
			Destroy(this);
		}
	}

	private void OnDestroy()
	{
		if (Instance != this)
		{
			return;
		}

		VuforiaARController.Instance.UnregisterVuforiaStartedCallback(OnVuforiaStarted);
		VuforiaARController.Instance.UnregisterOnPauseCallback(OnVuforiaPause);
		Instance = null;
	}
	#endregion

	#region Vuforia callbacks
	private void OnVuforiaStarted()
	{
		Debug.Log("VuforiaSDKHandler.OnVuforiaStarted(), DataSetName:" + DataSetName);

		if (DataSetName != null)
		{
			LoadDataSet(DataSetName);
		}

		if (BaseTargetsHandler.Instance != null)
		{
			BaseTargetsHandler.Instance._OnVuforiaStarted();
		}
		else
		{
			Debug.LogError("");
		}

		if (CameraSettingsEx.Instance != null)
		{
			CameraSettingsEx.Instance._OnVuforiaStarted();
		}
		else
		{
			Debug.LogError("");
		}
	}

	private void OnVuforiaPause(bool paused)
	{
		Debug.Log("VuforiaSDKHandler.OnVuforiaPause(), paused:" + paused);

		if (CameraSettingsEx.Instance != null)
		{
			CameraSettingsEx.Instance._OnVuforiaPause(paused);
		}
	}

	private void LoadDataSet(string dataSetName)
	{
		ObjectTracker objectTracker = TrackerManager.Instance.GetTracker<ObjectTracker>();
		DataSet dataSet = objectTracker.CreateDataSet();

		if (dataSet.Load(dataSetName) && objectTracker.ActivateDataSet(dataSet))
		{
			Debug.Log("VuforiaSDKHandler.LoadDataSet(), activated:" + dataSetName);
		}
		else
		{
			Debug.LogError("VuforiaSDKHandler.LoadDataSet(), failed:" + dataSetName);
		}
	}
	#endregion
}
