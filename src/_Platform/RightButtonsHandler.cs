/*
 * Drives a panel of four buttons found by child name. The first instance's Awake wires their
 * clicks and subscribes to tracking, view-mode and screenshot events, and OnDestroy undoes all of
 * it. The panel shows only while a target is tracked and the view is not in observe mode. The
 * camera button flashes, turns off the UI camera and joystick, and asks NativeToolkit to save a
 * screenshot. OnScreenshotSaved turns the camera back on, shows a localised alert, and restores
 * the joystick only if a target is still tracked. Eat, attack and roar are virtual hooks that only
 * log here.
 */
using UnityEngine;
using System.Collections;
using InputTouches;
using _UltimateJoystick;

namespace _Platform
{
	public class RightButtonsHandler : MonoBehaviour
	{
		#region Singleton instance
		public static RightButtonsHandler Instance { get; protected set; } = null;
		#endregion

		#region Variables
		private UIButton cameraUIButton = null;
		protected UIButton eatUIButton = null;
		protected UIButton attackUIButton = null;
		protected UIButton roarUIButton = null;
		#endregion

		#region Awake(), OnDestroy()
		protected virtual void Awake()
		{
			if (Instance == null)
			{
				Instance = this;

				Debug.LogWarning("_Platform.RightButtonsHandler.Awake()");

				// Each child must exist under exactly these names; a missing one makes
				// GetComponent on the null Find result throw, and the remaining buttons stay
				// unwired.
				cameraUIButton = base.gameObject.transform.Find("ButtonCamera").GetComponent<UIButton>();
				cameraUIButton.onClick.Add(new EventDelegate(OnClickCaptureScreenshotButton));

				eatUIButton = base.gameObject.transform.Find("ButtonEat").GetComponent<UIButton>();
				eatUIButton.onClick.Add(new EventDelegate(OnClickEatButton));

				attackUIButton = base.gameObject.transform.Find("ButtonAttack").GetComponent<UIButton>();
				attackUIButton.onClick.Add(new EventDelegate(OnClickAttackButton));

				roarUIButton = base.gameObject.transform.Find("ButtonRoar").GetComponent<UIButton>();
				roarUIButton.onClick.Add(new EventDelegate(OnClickRoarButton));

				if (Debug.isDebugBuild)
				{
					// Each list must hold only the delegate added above, so delegates already set
					// on the prefab are reported in debug builds.
					if (cameraUIButton.onClick.Count != 1 || eatUIButton.onClick.Count != 1 || attackUIButton.onClick.Count != 1 || roarUIButton.onClick.Count != 1)
					{
						Debug.LogError("");
					}
				}

				BaseTargetsHandler.OnTrackableStateChanged += OnTrackableStateChanged;

				ARObserveHandler.OnViewModeChanged += OnViewModeChanged;

				// Subscribed for the handler's whole life, so a save that finishes while the panel is
				// hidden still restores the UI camera.
				NativeToolkit.OnScreenshotSaved += OnScreenshotSaved;
			}
			else
			{
				// A duplicate removes only its own component, not the panel GameObject, and
				// subscribes to nothing.
				Destroy(this);
				return;
			}
		}

		protected virtual void OnDestroy()
		{
			Debug.LogWarning("_Platform.RightButtonsHandler.OnDestroy()");

			if (Instance != this)
			{
				return;
			}

			cameraUIButton.onClick.Clear();
			eatUIButton.onClick.Clear();
			attackUIButton.onClick.Clear();
			roarUIButton.onClick.Clear();

			ARObserveHandler.OnViewModeChanged -= OnViewModeChanged;

			BaseTargetsHandler.OnTrackableStateChanged -= OnTrackableStateChanged;

			NativeToolkit.OnScreenshotSaved -= OnScreenshotSaved;

			Instance = null;
		}
		#endregion

		#region OnMagneticTrigger()
		protected virtual void OnMagneticTrigger()
		{
		}
		#endregion

		#region Start()
		protected virtual void Start()
		{
			Debug.LogWarning("RightButtonsHandler.Start()");
		}
		#endregion

		#region OnEnable(), OnDisable()
		protected virtual void OnEnable()
		{
		}

		protected virtual void OnDisable()
		{
		}
		#endregion

		#region Update()
		protected virtual void Update()
		{
		}
		#endregion

		#region OnTrackableStateChanged()
		/// <summary>
		/// Visibility follows VuforiaSDKHandler's current top tracked object rather than the
		/// detected flag; a detection with no such object is reported in debug builds.
		/// </summary>
		private void OnTrackableStateChanged(bool detected, GameObject obj)
		{
			Debug.Log("RightButtonsHandler.OnTrackableStateChanged(), detected:" + detected);

			if (VuforiaSDKHandler.Instance.TopFrontTrackingObj != null)
			{
				gameObject.SetActive(true);
			}
			else
			{
				gameObject.SetActive(false);

				if (Debug.isDebugBuild)
				{
					if (detected)
					{
						Debug.LogError("");
					}
				}
			}
		}
		#endregion

		#region OnViewModeChanged()
		/// <summary>
		/// Observe mode always hides the panel; leaving it applies the same tracking-based rule as
		/// OnTrackableStateChanged.
		/// </summary>
		private void OnViewModeChanged(bool observe)
		{
			Debug.Log("RightButtonsHandler.OnViewModeChanged(), observe:" + observe);

			if (observe)
			{
				gameObject.SetActive(false);
			}
			else
			{
				if (VuforiaSDKHandler.Instance.TopFrontTrackingObj != null)
				{
					gameObject.SetActive(true);
				}
				else
				{
					gameObject.SetActive(false);
				}
			}
		}
		#endregion

		#region OnClickCaptureScreenshotButton(), PostCaptureScreenshot()
		private void OnClickCaptureScreenshotButton()
		{
			Debug.Log("RightButtonsHandler.OnClickCaptureScreenshotButton()");

			// Run on the UI root, which stays active, so hiding this panel on a tracking change does
			// not stop the capture halfway with the UI camera and joystick off.
			UIManager.Instance.StartCoroutine(PostCaptureScreenshot());
		}

		/// <summary>
		/// The steps run in order: the flash finishes, the UI camera and joystick go off, one frame
		/// passes so a frame renders without them, then the save is requested.
		/// </summary>
		private IEnumerator PostCaptureScreenshot()
		{
			CameraFlash.Instance.Flash();
			while (CameraFlash.Instance.IsRunning)
			{
				yield return null;
			}

			UIManager.Instance._UICamera.gameObject.GetComponent<Camera>().enabled = false;

			UltimateJoystickEx.Instance._Disable();

			// Will be call OnScreenshotSaved(...)
			yield return null;

			// Names are precise only to the second, so two captures within the same second get the
			// same file name.
			string fileName = System.DateTime.Now.ToString("yyyy-MM-dd_HH-mm-ss");
			string fileType = "jpg";
			NativeToolkit.SaveScreenshot(fileName, BaseConfig.albumName, fileType);
		}

		/// <summary>
		/// Called through the NativeToolkit event rather than by the coroutine. The message is
		/// built from three localised fragments around the product name and the saved path.
		/// </summary>
		protected virtual void OnScreenshotSaved(string path)
		{
			Debug.LogWarning("RightButtonsHandler.OnScreenshotSaved(), path:" + path);

			UIManager.Instance._UICamera.GetComponent<Camera>().enabled = true;

			string product = BaseConfig.Product.ToString();
			string message = XmlParser_Language.GetWord("Screenshot saved at Album(") + product + XmlParser_Language.GetWord("), FileName(") + path + XmlParser_Language.GetWord(")ScreenShotSaved");
			CommonDlgHandler.Instance.ShowAlert("Screenshot", message, null, "Ok");

			UIManager.Instance._UICamera.gameObject.GetComponent<Camera>().enabled = true;

			// The joystick comes back only while a target is still tracked, as on a tracking change.
			if (VuforiaSDKHandler.Instance.TopFrontTrackingObj != null)
			{
				UltimateJoystickEx.Instance._Enable();
			}
		}
		#endregion

		#region OnClickEatButton()
		protected virtual void OnClickEatButton()
		{
			Debug.Log("RightButtonsHandler.OnClickEatButton()");
		}
		#endregion

		#region OnClickAttackButton()
		protected virtual void OnClickAttackButton()
		{
			Debug.Log("RightButtonsHandler.OnClickAttackButton()");
		}
		#endregion

		#region OnClickRoarButton()
		protected virtual void OnClickRoarButton()
		{
			Debug.Log("RightButtonsHandler.OnClickRoarButton()");
		}
		#endregion
	}
}
