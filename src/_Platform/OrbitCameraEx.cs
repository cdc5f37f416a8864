/*
 * Adapts the InputTouches orbit camera so drag, rotate and pinch take effect only while
 * IT_Gesture.instance is enabled. Awake first reads GlobalObjectUtilities.Instance, which builds
 * the global managers if they are missing.
 */
using UnityEngine;
using InputTouches;

namespace _Platform
{
	public class OrbitCameraEx : OrbitCamera
	{
		#region Awake()
		protected override void Awake()
		{
			if (GlobalObjectUtilities.Instance == null)
			{
				Debug.LogError("");
			}

			base.Awake();
		}
		#endregion

		#region OnDragging(), OnRotate(), OnPinch()
		protected override void OnDragging(DragInfo dragInfo)
		{
			if (IT_Gesture.instance.enabled)
			{
				base.OnDragging(dragInfo);
			}
		}

		protected override void OnRotate(RotateInfo rinfo)
		{
			if (IT_Gesture.instance.enabled)
			{
				base.OnRotate(rinfo);
			}
		}

		protected override void OnPinch(PinchInfo pinfo)
		{
			if (IT_Gesture.instance.enabled)
			{
				base.OnPinch(pinfo);
			}
		}
		#endregion

		#region ReInit()
		/// <summary>
		/// Snaps to the closest zoom with zero local offset and rotation.
		/// </summary>
		public void ReInit()
		{
			dist = minDistance;
			transform.localPosition = Vector3.zero;
			transform.localEulerAngles = Vector3.zero;
		}
		#endregion
	}
}
