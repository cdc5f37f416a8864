// Stand-in for Input.Touches (plain replacement so the project's code runs): IT_Gesture and the gesture infos.
using UnityEngine;

public class DragInfo
{
	public Vector2 delta;
	public DragInfo(Vector2 delta) { this.delta = delta; }
}

public class RotateInfo
{
	public float magnitude;
}

public class PinchInfo
{
	public float magnitude;
	public PinchInfo(float magnitude) { this.magnitude = magnitude; }
}

/// <summary>Gesture hub: raises drag/rotate/pinch events for the gestures the host reports.</summary>
public class IT_Gesture : MonoBehaviour
{
	public static IT_Gesture instance;

	public delegate void DraggingHandler(DragInfo dragInfo);
	public delegate void RotateHandler(RotateInfo rotateInfo);
	public delegate void PinchHandler(PinchInfo pinchInfo);
	public static event DraggingHandler onDraggingE;
	public static event RotateHandler onRotateE;
	public static event PinchHandler onPinchE;

	protected virtual void Awake() { instance = this; }

	protected virtual void OnDestroy()
	{
		if (instance == this) instance = null;
	}

	// Gestures are detected only while the gesture object is live; listeners decide about `enabled`.
	static bool Live(string what)
	{
		if (instance != null && instance.gameObject.activeInHierarchy) return true;
		Debug.LogWarning("IT_Gesture." + what + "() ignored, no active IT_Gesture");
		return false;
	}

	public static void Dragging(DragInfo info) { if (Live("Dragging") && onDraggingE != null) onDraggingE(info); }
	public static void Pinch(PinchInfo info) { if (Live("Pinch") && onPinchE != null) onPinchE(info); }

	// Host hooks: a one-finger drag by delta pixels, a two-finger pinch (positive spreads the fingers).
	public static void HostDrag(Vector2 delta) { Dragging(new DragInfo(delta)); }
	public static void HostPinch(float magnitude) { Pinch(new PinchInfo(magnitude)); }
}
