using UnityEngine;

namespace _UltimateJoystick
{
	/// <summary>
	/// Singleton layer over the joystick; Instance is typed as _Platform.UltimateJoystick so callers
	/// reach _Enable, _Disable and SetDisable.
	/// </summary>
	public class UltimateJoystickEx : global::UltimateJoystick
	{
		#region Singleton instance
		public static _Platform.UltimateJoystick Instance { get; private set; }
		#endregion

		#region Awake(), OnDestroy()
		protected virtual void Awake()
		{
			if (Instance == null)
			{
				Debug.Log("UltimateJoystickEx.Awake()");
				Instance = this as _Platform.UltimateJoystick;
			}
			else
			{
				Debug.LogError("");
				Destroy(this);
			}
		}

		protected virtual void OnDestroy()
		{
			if (Instance != this)
			{
				return;
			}

			Instance = null;
		}
		#endregion
	}
}
