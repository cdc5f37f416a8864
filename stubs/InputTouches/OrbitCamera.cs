// Stand-in for Input.Touches (plain replacement so the project's code runs): OrbitCamera.
using UnityEngine;

namespace InputTouches
{
	/// <summary>Keeps the camera |dist| from center looking at it; drag orbits, pinch zooms.</summary>
	public class OrbitCamera : MonoBehaviour
	{
		public static OrbitCamera Instance;

		public Vector3 center;
		public float orbitSpeedModifier = 1f;
		public float zoomSpeedModifier = 0.1f;
		public float minDistance = 1f;
		public float maxDistance = 10f;
		protected float dist;

		protected virtual void Awake() { Instance = this; }

		protected virtual void OnDestroy()
		{
			if (Instance == this) Instance = null;
		}

		void OnEnable()
		{
			IT_Gesture.onDraggingE += OnDragging;
			IT_Gesture.onRotateE += OnRotate;
			IT_Gesture.onPinchE += OnPinch;
		}

		void OnDisable()
		{
			IT_Gesture.onDraggingE -= OnDragging;
			IT_Gesture.onRotateE -= OnRotate;
			IT_Gesture.onPinchE -= OnPinch;
		}

		// Yaw follows the horizontal drag, pitch the vertical one (kept short of the poles).
		protected virtual void OnDragging(DragInfo dragInfo)
		{
			Vector3 e = transform.eulerAngles;
			float pitch = e.x > 180f ? e.x - 360f : e.x;
			pitch = Mathf.Clamp(pitch - dragInfo.delta.y * orbitSpeedModifier, -85f, 85f);
			transform.rotation = Quaternion.Euler(pitch, e.y + dragInfo.delta.x * orbitSpeedModifier, 0f);
		}

		protected virtual void OnRotate(RotateInfo rinfo)
		{
			Vector3 e = transform.eulerAngles;
			transform.rotation = Quaternion.Euler(e.x, e.y + rinfo.magnitude, 0f);
		}

		protected virtual void OnPinch(PinchInfo pinfo)
		{
			dist = Mathf.Clamp(dist + pinfo.magnitude * zoomSpeedModifier, minDistance, maxDistance);
		}

		protected virtual void Update()
		{
			dist = Mathf.Clamp(dist, minDistance, maxDistance);
			// The camera sits |dist| behind the center along its view axis, so it always looks at it.
			transform.position = center + transform.rotation * new Vector3(0f, 0f, -Mathf.Abs(dist));
		}
	}
}
