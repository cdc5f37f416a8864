// Stand-in for Vuforia's sample scripts (plain replacement so the project's code runs): CameraSettings, UDTEventHandler, TrackableSettings, VirtualButtonEventHandler.
using System.Collections;
using System.Linq;
using UnityEngine;
using Vuforia;

/// <summary>Camera focus and torch, applied when the SDK starts and again on resume.</summary>
public class CameraSettings : MonoBehaviour
{
    protected bool mAutofocusEnabled = true;
    protected bool mFlashTorchEnabled;

    protected virtual void Start()
    {
        VuforiaARController.Instance.RegisterVuforiaStartedCallback(OnVuforiaStarted);
        VuforiaARController.Instance.RegisterOnPauseCallback(OnPaused);
    }

    protected void OnVuforiaStarted() { SwitchAutofocus(true); }

    protected void OnPaused(bool paused)
    {
        if (paused) SwitchFlashTorch(false);
        else if (mAutofocusEnabled) SwitchAutofocus(true);
    }

    public virtual void SwitchAutofocus(bool ON)
    {
        mAutofocusEnabled = ON && CameraDevice.Instance.SetFocusMode(CameraDevice.FocusMode.FOCUS_MODE_CONTINUOUSAUTO);
        if (!mAutofocusEnabled) CameraDevice.Instance.SetFocusMode(CameraDevice.FocusMode.FOCUS_MODE_NORMAL);
    }

    public void SwitchFlashTorch(bool ON)
    {
        mFlashTorchEnabled = CameraDevice.Instance.SetFlashTorchMode(ON) && ON;
        Debug.Log("CameraSettings.SwitchFlashTorch(), ON:" + ON + ", torch:" + mFlashTorchEnabled);
    }
}

/// <summary>Builds user-defined targets from the template into its own data set.</summary>
public class UDTEventHandler : MonoBehaviour, IUserDefinedTargetEventHandler
{
    public const int MAX_TARGETS = 5;
    public ImageTargetBehaviour ImageTargetTemplate;

    protected UserDefinedTargetBuildingBehaviour m_TargetBuildingBehaviour;
    protected ObjectTracker m_ObjectTracker;
    protected DataSet m_UDT_DataSet;
    protected ImageTargetBuilder.FrameQuality m_FrameQuality = ImageTargetBuilder.FrameQuality.FRAME_QUALITY_NONE;
    protected int m_TargetCounter;

    /// <summary>Index of the newest target among the data set's trackables.</summary>
    public int LastTargetIndex { get { return (m_TargetCounter - 1) % MAX_TARGETS; } }

    protected virtual void Start()
    {
        m_TargetBuildingBehaviour = GetComponent<UserDefinedTargetBuildingBehaviour>();
        if (m_TargetBuildingBehaviour) m_TargetBuildingBehaviour.RegisterEventHandler(this);
    }

    public void OnInitialized()
    {
        m_ObjectTracker = TrackerManager.Instance.GetTracker<ObjectTracker>();
        if (m_ObjectTracker == null) return;
        m_UDT_DataSet = m_ObjectTracker.CreateDataSet();
        m_ObjectTracker.ActivateDataSet(m_UDT_DataSet);
    }

    public virtual void OnFrameQualityChanged(ImageTargetBuilder.FrameQuality frameQuality) { m_FrameQuality = frameQuality; }

    public virtual void OnNewTrackableSource(TrackableSource trackableSource)
    {
        m_TargetCounter++;
        m_ObjectTracker.DeactivateDataSet(m_UDT_DataSet);
        if (m_UDT_DataSet.HasReachedTrackableLimit() || m_UDT_DataSet.GetTrackables().Count() >= MAX_TARGETS)
            m_UDT_DataSet.Destroy(m_UDT_DataSet.GetTrackables().OrderBy(t => t.ID).First(), true);
        var copy = Instantiate(ImageTargetTemplate);
        copy.gameObject.name = "UserDefinedTarget-" + m_TargetCounter;
        m_UDT_DataSet.CreateTrackable(trackableSource, copy.gameObject);
        m_ObjectTracker.ActivateDataSet(m_UDT_DataSet);
        StopExtendedTracking();
        m_TargetBuildingBehaviour.StartScanning();
    }

    public virtual void BuildNewTarget()
    {
        if (m_FrameQuality != ImageTargetBuilder.FrameQuality.FRAME_QUALITY_MEDIUM && m_FrameQuality != ImageTargetBuilder.FrameQuality.FRAME_QUALITY_HIGH) return;
        m_TargetBuildingBehaviour.BuildNewTarget(string.Format("{0}-{1}", ImageTargetTemplate.TrackableName, m_TargetCounter), ImageTargetTemplate.GetSize().x);
    }

    protected virtual void StopExtendedTracking()
    {
        foreach (var itb in TrackerManager.Instance.GetStateManager().GetTrackableBehaviours().OfType<ImageTargetBehaviour>())
            itb.ImageTarget.StopExtendedTracking();
    }
}

public class TrackableSettings : MonoBehaviour
{
    [SerializeField] protected bool m_ExtendedTracking = true;
    public bool IsExtendedTrackingEnabled() { return m_ExtendedTracking; }
}

/// <summary>Swaps the buttons' material on press and release and broadcasts the release after a delay.</summary>
public class VirtualButtonEventHandler : MonoBehaviour, IVirtualButtonEventHandler
{
    public Material m_VirtualButtonDefault;
    public Material m_VirtualButtonPressed;
    public float m_ButtonReleaseTimeDelay = 0.25f;
    protected VirtualButtonBehaviour[] virtualButtonBehaviours;

    protected virtual void Start()
    {
        virtualButtonBehaviours = GetComponentsInChildren<VirtualButtonBehaviour>();
        foreach (var vb in virtualButtonBehaviours) vb.RegisterEventHandler(this);
    }

    public virtual void OnButtonPressed(VirtualButtonBehaviour vb) { SetVirtualButtonMaterial(m_VirtualButtonPressed); }

    public virtual void OnButtonReleased(VirtualButtonBehaviour vb)
    {
        SetVirtualButtonMaterial(m_VirtualButtonDefault);
        StartCoroutine(DelayOnButtonReleasedEvent(m_ButtonReleaseTimeDelay, vb.VirtualButtonName));
    }

    protected void SetVirtualButtonMaterial(Material material)
    {
        foreach (var vb in virtualButtonBehaviours)
        {
            var r = vb.GetComponent<Renderer>();
            if (r != null) r.material = material;
        }
    }

    protected IEnumerator DelayOnButtonReleasedEvent(float waitTime, string buttonName)
    {
        yield return new WaitForSeconds(waitTime);
        Debug.Log("VirtualButtonEventHandler.DelayOnButtonReleasedEvent(), released:" + buttonName);
        BroadcastMessage("HandleVirtualButtonReleased", SendMessageOptions.DontRequireReceiver);
    }
}
