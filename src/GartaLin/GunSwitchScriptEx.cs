/*
 * Manages the gun objects and the shooting UI. ChangeGunEx activates one entry of guns and caches
 * its ArmControllerScriptEx, which Update, the ammo labels and the fire and reload handlers then
 * use. SetGunMode swaps between gun mode and the joystick controls, and OnEnable/OnDisable tie the
 * LowPolyFPSPackUIHandler panel to this object's active state. Start must select gun 0 before the
 * first Update, because armControllerScript is null until then.
 */
using System.Collections;
using _Platform;
using _UltimateJoystick;
using UnityEngine;

namespace GartaLin
{

	public class GunSwitchScriptEx : GunSwitchScript
	{
		private ArmControllerScriptEx armControllerScript;

		#region UnityMethod
		protected override void Awake () {
			base.Awake();

			gun1Text = null;
			gun2Text = null;
			gun3Text = null;
			gun4Text = null;
			gun5Text = null;

			StartCoroutine(PostAwake());
		}

		/// <summary>
		/// Entering gun mode hides the joystick, the right-hand buttons and the scan line, and
		/// turns on the tracked model's collider so shot raycasts can hit it. Leaving reverses
		/// this, and the scan line reappears only when no model is tracked.
		/// </summary>
		protected override void SetGunMode(bool gunMode) {
			Debug.LogWarning("GunSwitchScriptEx.SetGunMode(), gunMode:" + gunMode);

			if (gunMode) {
				if(ARObserveHandler.Instance.IsObserveMode) {
					Debug.LogError(string.Empty);
				}
				// Toggling this object's active state also fires OnEnable/OnDisable, which show or
				// hide the ammo panel.
				gameObject.SetActive(true);
				UltimateJoystickEx.Instance.gameObject.SetActive(false);
				RightButtonsHandler.Instance.transform.parent.gameObject.SetActive(false);
				((ScanLineEx)_Platform.ScanLineEx.Instance).ShowScanLineEx(false);

				if(VuforiaSDKHandler.Instance.TopFrontTrackingObj != null) {
					VuforiaSDKHandler.Instance.TopFrontTrackingObj.transform.GetComponentInChildren<AnimatorFSM>().EnableCollider = true;
				}
			} else {
				gameObject.SetActive(false);
				UltimateJoystickEx.Instance.gameObject.SetActive(true);
				RightButtonsHandler.Instance.transform.parent.gameObject.SetActive(true);

				if(VuforiaSDKHandler.Instance.TopFrontTrackingObj != null) {
					VuforiaSDKHandler.Instance.TopFrontTrackingObj.transform.GetComponentInChildren<AnimatorFSM>().EnableCollider = false;
				} else {
					((ScanLineEx)_Platform.ScanLineEx.Instance).ShowScanLineEx(true);
				}
			}
		}

		private IEnumerator PostAwake() {
			while(UIManager.Instance == null) {
				yield return null;
			}
		}

		private void OnEnable()
		{
			LowPolyFPSPackUIHandler.Instance.gameObject.SetActive(true);
		}

		private void OnDisable()
		{
			LowPolyFPSPackUIHandler.Instance.gameObject.SetActive(false);
		}

		protected override void Start() {
			Debug.Log("GunSwitchScriptEx.Start()");

			this.ChangeGunEx(0);
			LowPolyFPSPackUIHandler.Instance.TotalAmmoUILabel.text = "/" + armControllerScript.ShootSettings.ammo.ToString();
		}

		protected override void Update() {
			// The remaining-ammo label is refreshed every frame, while the total label changes
			// only on a gun switch.
			LowPolyFPSPackUIHandler.Instance.LeftAmmoUILabel.text = armControllerScript.currentAmmo.ToString();

			// The number keys are ignored while the arm sets noSwitch; keys 1 to 5 select indices
			// 0 to 4.
			if (armControllerScript.noSwitch) {

			}
			else if (Input.GetKeyDown (KeyCode.Alpha1)) {
				this.ChangeGunEx(0);
				LowPolyFPSPackUIHandler.Instance.TotalAmmoUILabel.text = "/" + armControllerScript.ShootSettings.ammo.ToString();
			} else if (Input.GetKeyDown (KeyCode.Alpha2)) {
				this.ChangeGunEx(1);
				LowPolyFPSPackUIHandler.Instance.TotalAmmoUILabel.text = "/" + armControllerScript.ShootSettings.ammo.ToString();
			} else if (Input.GetKeyDown (KeyCode.Alpha3)) {
				this.ChangeGunEx(2);
				LowPolyFPSPackUIHandler.Instance.TotalAmmoUILabel.text = "/" + armControllerScript.ShootSettings.ammo.ToString();
			} else if (Input.GetKeyDown (KeyCode.Alpha4)) {
				this.ChangeGunEx(3);
				LowPolyFPSPackUIHandler.Instance.TotalAmmoUILabel.text = "/" + armControllerScript.ShootSettings.ammo.ToString();
			} else if (Input.GetKeyDown (KeyCode.Alpha5)) {
				this.ChangeGunEx(4);
				LowPolyFPSPackUIHandler.Instance.TotalAmmoUILabel.text = "/" + armControllerScript.ShootSettings.ammo.ToString();
			}
		}
		#endregion


		/// <summary>
		/// A valid index leaves exactly one gun active. An index of guns.Length or more activates
		/// none and leaves currentGunObject as it was.
		/// </summary>
		private void ChangeGunEx(int index) {
			this.currentGun = index;

			for(int c = 0; c < guns.Length; c++) {
				if (c == index) {
					guns [c].gameObject.SetActive (true);
					this.currentGunObject = this.guns [c];
				} else {
					guns [c].gameObject.SetActive (false);
				}
			}

			this.armControllerScript = this.currentGunObject.GetComponentInChildren<ArmControllerScriptEx>();
		}

		#region Weapon UI
		public void OnClickChangeGunButton(GameObject obj) {
			Debug.Log("GunSwitchScriptEx.OnClickChangeGunButton()");

			// Cycles with wrap-around: with 3 guns, index 2 advances to 3 and resets to 0.
			currentGun += 1;
			if(currentGun >= guns.Length) {
				currentGun = 0;
			}
			this.ChangeGunEx(this.currentGun);
			LowPolyFPSPackUIHandler.Instance.TotalAmmoUILabel.text = "/" + armControllerScript.ShootSettings.ammo.ToString();

			//武器アイコンの更新
			obj.transform.Find("UISprite_Gun").GetComponent<UISprite>().spriteName = this.armControllerScript._weaponType.ToString();
		}

		/// <summary>
		/// Pressing starts the arm's Fire coroutine, and the release handler below stops it, ending
		/// an automatic burst.
		/// </summary>
		public void OnPressFireButton()
		{
			Debug.Log("GunSwitchScriptEx.OnPressFireButton()");

			//発砲！
			armControllerScript.OnPressFireButton(true);
		}

		public void OnReleaseFireButton()
		{
			Debug.Log("GunSwitchScriptEx.OnReleaseFireButton()");

			//発砲停止！
			armControllerScript.OnPressFireButton(false);
		}

		public void OnClickReloadButton(GameObject obj) {
			Debug.Log("GunSwitchScriptEx.OnClickReloadButton()");
			armControllerScript.OnClickReloadButton(obj);
		}
		#endregion

	}
}
