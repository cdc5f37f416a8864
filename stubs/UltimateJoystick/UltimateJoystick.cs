// Stand-in for Ultimate Joystick (plain replacement so the project's code runs): the UltimateJoystick base.
using UnityEngine;
using UnityEngine.UI;

/// <summary>On-screen joystick under a canvas; the host's touch sets its axis.</summary>
public class UltimateJoystick : MonoBehaviour
{
	Vector2 axis;

	// Axis of the touch, each -1..1 (magnitude clamped to 1); 0 while the joystick is hidden.
	public float GetHorizontalAxis() { return gameObject.activeInHierarchy ? axis.x : 0f; }
	public float GetVerticalAxis() { return gameObject.activeInHierarchy ? axis.y : 0f; }
	public float GetDistance() { return Mathf.Clamp01(new Vector2(GetHorizontalAxis(), GetVerticalAxis()).magnitude); }

	// A touch reaches the joystick only while it and its canvas are shown and the canvas raycaster is on.
	bool Touchable()
	{
		Transform canvas = transform.parent != null ? transform.parent : transform;
		GraphicRaycaster raycaster = canvas.GetComponent<GraphicRaycaster>();
		return gameObject.activeInHierarchy && canvas.gameObject.activeInHierarchy && (raycaster == null || raycaster.enabled);
	}

	/// <summary>Host hook: the touch moved the stick to (x, y); (0, 0) is the release.</summary>
	public static void HostSetAxis(float x, float y)
	{
		UltimateJoystick joystick = FindObjectOfType<UltimateJoystick>(true);
		if (joystick == null)
		{
			Debug.LogWarning("UltimateJoystick.HostSetAxis() ignored, no joystick");
			return;
		}
		bool release = x == 0f && y == 0f;
		if (!release && !joystick.Touchable())
		{
			Debug.LogWarning("UltimateJoystick.HostSetAxis() ignored, joystick not touchable, x:" + x + ", y:" + y);
			return;
		}
		Vector2 v = new Vector2(x, y);
		joystick.axis = v.magnitude > 1f ? v / v.magnitude : v;
		Debug.Log("UltimateJoystick.HostSetAxis(), x:" + joystick.axis.x + ", y:" + joystick.axis.y);
	}
}
