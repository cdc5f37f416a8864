/*
 * Keeps one camera-settings component reachable through a static Instance and exposes the base
 * class's Vuforia start and pause handlers through public wrappers. Start is overridden with an
 * empty body, so nothing the base Start would do runs here. Callers reach the base handlers
 * through _OnVuforiaStarted and _OnVuforiaPause instead. Autofocus switching prefers continuous
 * focus and falls back to normal focus when the device refuses it.
 */
using UnityEngine;
using Vuforia;

public class CameraSettingsEx : CameraSettings
{
	#region Public Data Members
	public static CameraSettingsEx Instance {
		get;
		private set;
	}
	#endregion

	#region Public Methods
	/// <summary>
	/// A second copy destroys only this component, not its GameObject, and leaves the first
	/// Instance in place.
	/// </summary>
	private void Awake() {
		if (CameraSettingsEx.Instance == null) {
			CameraSettingsEx.Instance = this;
		} else {
			Debug.LogError("");
			GameObject.Destroy(this);
			return;
		}
	}
	
	/// <summary>
	/// Only the registered instance clears Instance, so destroying a rejected duplicate doesn't
	/// wipe the live one.
	/// </summary>
	private void OnDestroy() {
		if (CameraSettingsEx.Instance != this) {
			return;
		}
		CameraSettingsEx.Instance = null;
	}
	
    protected override void Start () {}
    
    public void _OnVuforiaStarted () {
		OnVuforiaStarted();
	}
	
	public void _OnVuforiaPause (bool paused) {
		OnPaused(paused);
	}

    public override void SwitchAutofocus(bool ON)
    {
        Debug.LogWarning("CameraSettingsEx.SwitchAutofocus(), ON:"+ON);
        // SetFocusMode reports success as a bool, and mAutofocusEnabled becomes true only when
        // continuous mode was accepted.
        if (ON) {
            if (CameraDevice.Instance.SetFocusMode(
                            CameraDevice.FocusMode.FOCUS_MODE_CONTINUOUSAUTO)) {
                Debug.LogWarning("<color=magenta>Successfully enabled continuous autofocus.</color>");
                this.mAutofocusEnabled = true;
            }
            else {
                // If continuous mode is not supported, we might be able to emulate it with 
                // normal autofocus.
                Debug.LogError("Failed to enable continuous autofocus, switching to normal focus mode");
                this.mAutofocusEnabled = false;     // triggers switch to normal mode
                CameraDevice.Instance.SetFocusMode(CameraDevice.FocusMode.FOCUS_MODE_NORMAL);
            }
        }
        else {
            Debug.Log("Disabling continuous autofocus (enabling normal focus mode).");
            this.mAutofocusEnabled = false;         // no timer at present, the 
                                                    // normal focus mode stays on.
            CameraDevice.Instance.SetFocusMode(CameraDevice.FocusMode.FOCUS_MODE_NORMAL);
        }
    }
	#endregion
}
