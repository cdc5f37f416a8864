/*
 * Extends the joystick so it shows only while a top-front tracking object is set and AR observe
 * mode is off, reacting to static tracking and view-mode events. Showing activates its parent and,
 * unless partial, hands the AR camera and the tracking object's first child to the 3D controller;
 * hiding clears both. SetDisable counts nested disable requests and turns the parent's
 * GraphicRaycaster back on only when the count returns to zero.
 */
using UnityEngine;
using _UltimateJoystick;

namespace _Platform {
	public class UltimateJoystick : UltimateJoystickEx {
		#region Private Data Members
		[SerializeField]
		private int disableCount = 0;
		#endregion


		#region Protected Methods
		protected override void Awake() {
			base.Awake();

			// These are static events, so the handlers keep this instance referenced until
			// OnDestroy removes them.
			BaseTargetsHandler.OnTrackableStateChanged += OnTrackableStateChanged;
			ARObserveHandler.OnViewModeChanged += OnViewModeChanged;
		}
		
		protected override void OnDestroy() {
			// Every instance unsubscribes, as Awake subscribes on every instance.
			ARObserveHandler.OnViewModeChanged -= OnViewModeChanged;
			BaseTargetsHandler.OnTrackableStateChanged -= OnTrackableStateChanged;
			
			base.OnDestroy();
        }

		public void _Enable(bool partially = false) {
			this.transform.parent.gameObject.SetActive(true);

			if ((partially == false) && (Controller3DExample.Instance != null) && (VuforiaSDKHandler.Instance != null)) {
				Controller3DExample.Instance.CameraTransform = VuforiaSDKHandler.Instance.ARCamera.transform;

				// The first child is taken as the player; with none, the controller keeps its
				// previous player and an error is logged.
				if (VuforiaSDKHandler.Instance.TopFrontTrackingObj.transform.childCount > 0) {
					Controller3DExample.Instance.PlayerTransform = VuforiaSDKHandler.Instance.TopFrontTrackingObj.transform.GetChild(0);
				} else {
					Debug.LogError("VuforiaSDKHandler.Instance.TopFrontTrackingObj.name:"+VuforiaSDKHandler.Instance.TopFrontTrackingObj.name+", childCount:"+VuforiaSDKHandler.Instance.TopFrontTrackingObj.transform.childCount);
				}
			}
		}

		public void _Disable(bool partially = false) {
			this.transform.parent.gameObject.SetActive(false);
			
			if ((partially == false) && (Controller3DExample.Instance != null) && (VuforiaSDKHandler.Instance != null)) {
				Controller3DExample.Instance.CameraTransform = null;
				Controller3DExample.Instance.PlayerTransform = null;
			}
		}

		protected virtual void OnTrackableStateChanged(bool detected, GameObject obj) {
			Debug.Log("UltimateJoystick.OnTrackableStateChanged(), detected:"+detected);
			
			// The detected flag is ignored, and visibility follows only whether
			// TopFrontTrackingObj is set; VuforiaSDKHandler.Instance must exist when this fires.
			if (VuforiaSDKHandler.Instance.TopFrontTrackingObj != null) {
				this._Enable();
			} else {
				this._Disable();
			}
		}

		private void OnViewModeChanged(bool observe) {
			Debug.Log("UltimateJoystick.OnViewModeChanged(), observe:"+observe);

			if (observe) {
				this._Disable();
			} else {
				if (VuforiaSDKHandler.Instance.TopFrontTrackingObj != null) {
					this._Enable();
				} else {
					this._Disable();
				}
			}
		}


		/// <summary>
		/// Example: two SetDisable(true) calls then one SetDisable(false) leave the count at 1, so
		/// the raycaster stays off until a second false. A count below zero is logged and leaves
		/// the raycaster unchanged.
		/// </summary>
		public void SetDisable(bool disable) {
			Debug.LogWarning("$$$$$$$$$$$$$$$$$$$$$$$$$$$$$$$$$$$$$$$$$$$$:"+disable);
			if (disable) {
				++this.disableCount;
				this.transform.parent.GetComponent<UnityEngine.UI.GraphicRaycaster>().enabled = false;
			} else {
				--this.disableCount;
				if (this.disableCount == 0) {
					this.transform.parent.GetComponent<UnityEngine.UI.GraphicRaycaster>().enabled = true;
				} else if (this.disableCount < 0) {
					Debug.LogError("disableCount:"+this.disableCount);
				}
			}
			Debug.Log("disableCount:"+this.disableCount);
		}
		#endregion
	}
}
