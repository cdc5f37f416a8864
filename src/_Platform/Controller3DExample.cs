using UnityEngine;
using _UltimateJoystick;

namespace _Platform
{
	/// <summary>
	/// Moves the tracked model with the joystick. This object stands for the model in its target's
	/// local space: the joystick moves and turns it relative to the AR camera, and the model copies
	/// its local position and rotation every frame.
	/// </summary>
	public class Controller3DExample : MonoBehaviour
	{
		#region Singleton instance
		public static Controller3DExample Instance { get; private set; }
		#endregion

		#region Variables
		/// <summary>
		/// Local units (of the target) per second.
		/// </summary>
		public const float WALK_SPEED = 0.1f;

		protected float movementSpeed = WALK_SPEED;
		protected Transform _playerTransform;

		public Transform CameraTransform { get; set; }

		public Transform PlayerTransform
		{
			get { return _playerTransform; }
			set { ResetPlayerTransform(value); }
		}

		/// <summary>
		/// How far the joystick is pushed, 0..1.
		/// </summary>
		public float MovementMagnitude
		{
			get { return UltimateJoystickEx.Instance != null ? UltimateJoystickEx.Instance.GetDistance() : 0f; }
		}
		#endregion

		#region Awake(), OnDestroy(), Update()
		protected virtual void Awake()
		{
			if (Instance == null)
			{
				Debug.Log("Controller3DExample.Awake()");
				Instance = this;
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

		protected virtual void Update()
		{
			if (_playerTransform == null || CameraTransform == null)
			{
				return;
			}

			float h = UltimateJoystickEx.Instance != null ? UltimateJoystickEx.Instance.GetHorizontalAxis() : 0f;
			float v = UltimateJoystickEx.Instance != null ? UltimateJoystickEx.Instance.GetVerticalAxis() : 0f;

			// The camera's axes seen in the model's parent (the target), laid flat on its plane.
			Transform parent = _playerTransform.parent;
			Vector3 forward = Flatten(CameraTransform.forward, parent);
			if (forward.sqrMagnitude < 1e-6f)
			{
				// Looking straight down on the target: up on the screen is the camera's up.
				forward = Flatten(CameraTransform.up, parent);
			}
			Vector3 right = Flatten(CameraTransform.right, parent);
			Vector3 direction = (right * h + forward * v).normalized;

			FaceDirection(direction);

			if (MovementMagnitude > 0f)
			{
				transform.localPosition += direction * movementSpeed * Time.deltaTime;
			}

			_playerTransform.localPosition = transform.localPosition;
			_playerTransform.localRotation = transform.localRotation;
		}
		#endregion

		#region FaceDirection(), ResetPlayerTransform()
		private static Vector3 Flatten(Vector3 worldDirection, Transform parent)
		{
			Vector3 d = parent != null ? parent.InverseTransformDirection(worldDirection) : worldDirection;
			d.y = 0f;
			return d.normalized;
		}

		/// <summary>
		/// Turns toward a direction in the parent's local space; a zero direction keeps the facing.
		/// </summary>
		public virtual void FaceDirection(Vector3 direction)
		{
			if (direction != Vector3.zero)
			{
				transform.localRotation = Quaternion.LookRotation(direction);
			}
		}

		protected virtual void ResetPlayerTransform(Transform playerTransform)
		{
			Debug.Log("Controller3DExample.ResetPlayerTransform(), playerTransform:" + (playerTransform != null ? playerTransform.name : "null"));

			_playerTransform = playerTransform;
			transform.localPosition = Vector3.zero;
			transform.localEulerAngles = Vector3.zero;
		}
		#endregion
	}
}
