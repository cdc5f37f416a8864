/*
 * Runs a slide-out toolbar of buttons and toggles. Awake finds each control by child path and
 * wires one handler to it, and OnEnable shows the controls that apply to the current AR setup with
 * the bar out, then hides it one second later. IsShowned mirrors whether the bar is out, and each
 * set turns gestures and the joystick off or back on. DoShow plays the position and dim tweens
 * forward to hide and in reverse to show, blocking user interaction until OnFinishTweenPosition
 * releases it. OnDisable and OnDestroy undo this state so a later enable or instance starts fresh.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace _Platform {
	public class ToolBoxHandler : MonoBehaviour {
		#region Protected Data Members
		public ToolBoxHandler()
		{

		}

		protected UIGrid uiGrid;
		protected TweenPosition tweenPosition;
		protected TweenAlpha dimTweenAlpha;
		private UIButton hideUIButton;
		protected UIButton homeUIButton;
		protected UIButton helpUIButton;
		/// <summary>
		/// Public and hidden in the Inspector so other code can read the UDT toggle; Awake still
		/// assigns it from the child path.
		/// </summary>
		[HideInInspector]
		public UIToggleEx udtUIToggle;
		protected UIToggleEx viewModeUIToggle;
		protected UIToggleEx gunModeUIToggle;
		protected UIToggleEx flashUIToggle;
		protected UIToggleEx bgmUIToggle;
		protected UIButton arvrUIButton;


		public static ToolBoxHandler Instance {
			get;
			protected set;
		}

		/// <summary>
		/// Writing _isShowned directly skips the gesture and joystick side effects that the
		/// IsShowned setter applies.
		/// </summary>
		[SerializeField]
		protected bool _isShowned = true;
		/// <summary>
		/// Every set calls SetDisable on the joystick, even without a change, and the joystick
		/// counts these calls, so true and false must be paired; e.g. true then false leaves its
		/// count where it began. A joystick instance must exist whenever this is set, unlike the
		/// gesture handler, which is checked for null.
		/// </summary>
		protected bool IsShowned {
			get {
				return this._isShowned;
			}
			set {
				this._isShowned = value;
				
				if (this._isShowned) {
					if (IT_GestureEx.Instance != null) {
						IT_GestureEx.Instance.SetDisable(true);
					}
					_UltimateJoystick.UltimateJoystickEx.Instance.SetDisable(true);
				} else {
					if (IT_GestureEx.Instance != null) {
						IT_GestureEx.Instance.SetDisable(false);
					}
					_UltimateJoystick.UltimateJoystickEx.Instance.SetDisable(false);
				}
			}
		}
		#endregion

		#region Protected Methods
		/// <summary>
		/// Only the first instance wires controls; a duplicate destroys itself as a component
		/// before touching any child.
		/// </summary>
		protected virtual void Awake() {
			Debug.LogWarning("<color=lime>_Platform.ToolBoxHandler.Awake()</color>");

			if (ToolBoxHandler.Instance == null) {
				ToolBoxHandler.Instance = this;

				this.uiGrid = this.transform.Find("Grid").GetComponent<UIGrid>();

				this.tweenPosition = this.GetComponent<TweenPosition>();
				// onFinished runs when either a forward or a reverse play completes, and that is
				// where interaction is unblocked again.
				this.tweenPosition.onFinished.Add(new EventDelegate(OnFinishTweenPosition));
				this.dimTweenAlpha = this.transform.Find("DimUISprite").GetComponent<TweenAlpha>();
				this.dimTweenAlpha.enabled = false;
				
				this.hideUIButton = this.transform.Find("ButtonHide").GetComponent<UIButton>();
				this.hideUIButton.onClick.Add(new EventDelegate(OnClickHideButton));

				this.homeUIButton = this.transform.Find("Grid/ButtonHome").GetComponent<UIButton>();
				this.homeUIButton.onClick.Add(new EventDelegate(this.OnClickHomeButton));

				this.helpUIButton = this.transform.Find("Grid/ButtonHelp").GetComponent<UIButton>();
				this.helpUIButton.onClick.Add(new EventDelegate(this.OnClickHelpButton));

				this.udtUIToggle = this.transform.Find("Grid/ToggleUDT").GetComponent<UIToggleEx>();
				this.udtUIToggle.onChange.Add(new EventDelegate(this.OnValueChangeUDTToggle));

				this.viewModeUIToggle = this.transform.Find("Grid/ToggleViewMode").GetComponent<UIToggleEx>();
				// Without AR observe mode the view-mode toggle gets no handler and is hidden,
				// which is why OnDestroy clears it only under the same setting.
				if (BaseSettings.SupportARObserveMode) {
					this.viewModeUIToggle.onChange.Add(new EventDelegate(this.OnValueChangeViewModeToggle));
				} else {
					this.viewModeUIToggle.gameObject.SetActive(false);
				}

				this.gunModeUIToggle = this.transform.Find("Grid/ToggleGunMode").GetComponent<UIToggleEx>();
				gunModeUIToggle.onChange.Add(new EventDelegate(this.OnValueChangeGunModeToggle));
				// The gun-mode toggle starts hidden; ReInit shows it only when a GunSwitchScript
				// instance exists.
				gunModeUIToggle.gameObject.SetActive(false);

				flashUIToggle = this.transform.Find("Grid/ToggleFlash").GetComponent<UIToggleEx>();
				flashUIToggle.onChange.Add(new EventDelegate(this.OnValueChangeFlashToggle));
				flashUIToggle.startsActive = false;

				this.bgmUIToggle = this.transform.Find("Grid/ToggleBGM").GetComponent<UIToggleEx>();
				this.bgmUIToggle.onChange.Add(new EventDelegate(this.OnValueChangeBGMToggle));

				this.arvrUIButton = this.transform.Find("Grid/ButtonAR_VR").GetComponent<UIButton>();
				this.arvrUIButton.onClick.Add(new EventDelegate(this.OnClickARVRButton));

				// In development builds, each wired list is checked to hold exactly one handler;
				// the view-mode toggle is left out since it may have none.
				if (Debug.isDebugBuild) {
					if (
							this.hideUIButton.onClick.Count 	!= 1 ||
							this.homeUIButton.onClick.Count 	!= 1 || 
							this.helpUIButton.onClick.Count 	!= 1 ||

							this.udtUIToggle.onChange.Count 	!= 1 ||
							this.gunModeUIToggle.onChange.Count != 1 ||
							this.flashUIToggle.onChange.Count != 1 ||
							this.bgmUIToggle.onChange.Count != 1 ||
							this.arvrUIButton.onClick.Count 	!= 1
					) {
						#pragma warning disable 0162
						Debug.LogError("");
					}
				}
						
            } else {
                Debug.LogError("");
				GameObject.Destroy(this);
                return;
            }
		}

		/// <summary>
		/// Only the registered instance clears handlers, matching Awake, where only that instance
		/// added them and set these fields.
		/// </summary>
		protected virtual void OnDestroy() {
			if (ToolBoxHandler.Instance != this) {
				return;
			}
			this.tweenPosition.onFinished.Clear();

			this.hideUIButton.onClick.Clear();
			this.homeUIButton.onClick.Clear();
			this.helpUIButton.onClick.Clear();

			if (BaseSettings.SupportARObserveMode) {
				this.viewModeUIToggle.onChange.Clear();
			}
			this.gunModeUIToggle.onChange.Clear();
			this.udtUIToggle.onChange.Clear();
			this.flashUIToggle.onChange.Clear();
			this.bgmUIToggle.onChange.Clear();
			this.arvrUIButton.onClick.Clear();

			ToolBoxHandler.Instance = null;
		}
		#endregion
		
		#region Private Methods
		/// <summary>
		/// Shows or hides controls from what exists right now. With a Vuforia handler, UDT
		/// visibility and value follow the target type, and flash, view-mode and gun toggles may
		/// show. Without one, all four are hidden and the UDT value is cleared. The grid then
		/// repositions with hidden controls skipped.
		/// </summary>
		protected virtual void ReInit() {
			Debug.Log("<color=lime>_Platform.ToolBoxHandler.ReInit()</color>");
			
			if (VuforiaSDKHandler.Instance != null) {
				if (VuforiaSDKHandler.Instance.targetType == VuforiaSDKHandler.TargetType.UserDefinedType) {
					this.udtUIToggle.gameObject.SetActive(true);
					this.udtUIToggle.value = true;
				} else {
					this.udtUIToggle.gameObject.SetActive(false);
					this.udtUIToggle.value = false;
				}

				if (BaseSettings.SupportARObserveMode) {
					this.viewModeUIToggle.gameObject.SetActive(true);
				}
				if (GunSwitchScript.Instance != null) {
					this.gunModeUIToggle.gameObject.SetActive(true);
				}
				this.flashUIToggle.gameObject.SetActive(true);

			} else {
				this.udtUIToggle.gameObject.SetActive(false);
				this.udtUIToggle.value = false;

				this.viewModeUIToggle.gameObject.SetActive(false);
				this.gunModeUIToggle.gameObject.SetActive(false);
				this.flashUIToggle.gameObject.SetActive(false);
			}
			
			// Nothing here hides the BGM toggle; it is only switched on when a BGMManager exists.
			if (BGMManager.Instance != null) {
				this.bgmUIToggle.gameObject.SetActive(true);
			}
			this.uiGrid.hideInactive = true;
			this.uiGrid.repositionNow = true;
        }

		/// <summary>
		/// Snaps both tweens to their from values, the shown position, since factor 0 pairs with
		/// IsShowned true in OnFinishTweenPosition, and resets toggles before marking the bar as
		/// out.
		/// </summary>
		private void OnEnable() {
			Debug.Log("<color=lime>tweenPosition.tweenFactor:"+this.tweenPosition.tweenFactor+"</color>");

			this.ReInit();
			
			this.tweenPosition.tweenFactor = 0.0f;
			this.dimTweenAlpha.tweenFactor = 0.0f;
			this.tweenPosition.value = this.tweenPosition.from;
			this.dimTweenAlpha.value = this.dimTweenAlpha.from;
			
			if (BaseSettings.SupportARObserveMode) {
				this.viewModeUIToggle.value = false;
			}
			this.gunModeUIToggle.value = false;
			this.flashUIToggle.value = false;
			this.bgmUIToggle.value = false;

			// Pairs with the false set in OnDisable, keeping the joystick's disable count balanced
			// across enable cycles.
			this.IsShowned = true;
			
			StartCoroutine(this.PostOnEnable());
		}

		/// <summary>
		/// DoShow(false) only acts while the bar is still out, so if the user hid it within the
		/// second this does nothing.
		/// </summary>
		private IEnumerator PostOnEnable() {
			yield return new WaitForSeconds(1.0f);
			this.DoShow(false);
		}

		/// <summary>
		/// Hides through IsShowned only when shown, so SetDisable(false) is never sent without a
		/// matching true, then rewinds both tweens and clears the toggles.
		/// </summary>
		private void OnDisable() {
				if (this.IsShowned) {
					this.IsShowned = false;
				}

				this.tweenPosition.ResetToBeginning();
				this.dimTweenAlpha.ResetToBeginning();

				this.udtUIToggle.value = false;
				if (BaseSettings.SupportARObserveMode) {
					this.viewModeUIToggle.value = false;
				}
				this.gunModeUIToggle.value = false;
				this.flashUIToggle.value = false;
				this.bgmUIToggle.value = false;
		}

		/// <summary>
		/// The home, help, UDT, gun-mode and AR/VR handlers only log here and serve as virtual
		/// hooks for subclasses.
		/// </summary>
		protected virtual void OnClickHomeButton() {
			Debug.Log("<color=lime>ToolBoxHandler.OnClickHomeButton()</color>");
		}
		protected virtual void OnClickHelpButton() {
			Debug.Log("<color=lime>ToolBoxHandler.OnClickHelpButton()</color>");
		}

		protected virtual void OnValueChangeUDTToggle() {
			bool state = this.udtUIToggle.value;
			Debug.Log("<color=lime>ToolBoxHandler.OnValueChangeUDTToggle(), state:"+state+"</color>");
		}

		protected virtual void OnValueChangeViewModeToggle() {
			bool state = this.viewModeUIToggle.value;
			Debug.Log("<color=lime>ToolBoxHandler.OnValueChangeViewModeToggle(), state:"+state+"</color>");
			
			// Without an ARObserveHandler the toggle's new value is not applied anywhere.
			if (ARObserveHandler.Instance == null) {
				Debug.LogError("");
				return;
			} 
			
			ARObserveHandler.Instance.IsObserveMode = state;
		}

		protected virtual void OnValueChangeGunModeToggle() {
			bool state = this.gunModeUIToggle.value;
			Debug.Log("<color=lime>ToolBoxHandler.OnValueChangeGunModeToggle(), state:"+state+"</color>");
		}

		protected virtual void OnValueChangeFlashToggle() {
			bool state = this.flashUIToggle.value;
			Debug.Log("<color=lime>ToolBoxHandler.OnValueChangeFlashToggle(), state:"+state+"</color>");
			
			// With no camera settings instance the flash toggle changes only the UI;
			// SwitchFlashTorch comes from the Vuforia base settings class.
			if (CameraSettingsEx.Instance == null) {
				return;
			}

			CameraSettingsEx.Instance.SwitchFlashTorch(state);
		}

		/// <summary>
		/// Swaps the toggle sprite between music_on and music_off and plays or stops music.
		/// BGMManager.Instance is used without a null check, so one must exist whenever this runs.
		/// </summary>
		protected virtual void OnValueChangeBGMToggle() {
			bool state = this.bgmUIToggle.value;
			Debug.Log("<color=lime>ToolBoxHandler.OnValueChangeBGMToggle(), state:"+state+"</color>");
			
			if (state) {
				this.bgmUIToggle.transform.Find("UISprite").GetComponent<UISprite>().spriteName = "music_on";

				BGMManager.Instance.Play();
			} else {
				this.bgmUIToggle.transform.Find("UISprite").GetComponent<UISprite>().spriteName = "music_off";

				BGMManager.Instance.Stop();
			}
		}

		protected virtual void OnClickARVRButton() {
			Debug.Log("<color=lime>ToolBoxHandler.OnClickARVRButton()</color>");
		}

		/// <summary>
		/// Passes the opposite of the current state, so each click flips the bar between out and
		/// hidden.
		/// </summary>
		private void OnClickHideButton() {
			Debug.Log("<color=lime>ToolBoxHandler.OnClickHideButton()</color>");

			DoShow(!this.IsShowned);
		}

		/// <summary>
		/// Acts only on a real change: hiding while out plays the tweens forward, showing while
		/// hidden plays them in reverse, and a request matching the current state does nothing.
		/// Both paths block user interaction until OnFinishTweenPosition releases it.
		/// </summary>
		protected virtual void DoShow(bool _show = true) {
			if (this.IsShowned && !_show) {
				this.IsShowned = false;

				this.tweenPosition.PlayForward();
				this.dimTweenAlpha.PlayForward();
				
				GlobalObjectUtilities.Instance.DisableUserInteraction(true);
				
			} else if (!this.IsShowned && _show) {
				this.IsShowned = true;
				
				this.tweenPosition.PlayReverse();
				this.dimTweenAlpha.PlayReverse();
			
				GlobalObjectUtilities.Instance.DisableUserInteraction(true);
			}
		}

		/// <summary>
		/// Checks that the end state matches IsShowned, which means factor 0 when shown or factor 1
		/// when hidden. Anything else, e.g. factor 1 while IsShowned is true, is logged as an
		/// error. Interaction is unblocked in every case, so a mismatch can't leave it locked.
		/// </summary>
		private void OnFinishTweenPosition() {
			Debug.LogWarning("<color=lime>tweenPosition.tweenFactor:"+this.tweenPosition.tweenFactor+"</color>");

			if ((this.tweenPosition.tweenFactor == 0.0f) && (this.IsShowned == true)) {
			} else if ((this.tweenPosition.tweenFactor == 1.0f) && (this.IsShowned == false)) {
			} else {
				Debug.LogError("tweenPosition.tweenFactor:"+this.tweenPosition.tweenFactor+", IsShowned:"+this.IsShowned);
			}

			GlobalObjectUtilities.Instance.DisableUserInteraction(false);
        }
		#endregion
	}
}
