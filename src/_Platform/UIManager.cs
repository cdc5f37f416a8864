using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace _Platform
{
	/// <summary>
	/// Sits on the "UI Root" prefab beside UIRoot; builds the toolbox and the right panel under it.
	/// The client replaces this component with its subclass one frame after the root is made.
	/// </summary>
	public class UIManager : MonoBehaviour
	{
		#region Singleton instance
		public static UIManager Instance { get; private set; }
		#endregion

		#region Variables
		/// <summary>
		/// The UI's NGUI camera, on the child "Camera" that also holds the Camera.
		/// </summary>
		[HideInInspector]
		public UICamera _UICamera;
		#endregion

		#region Awake(), OnDestroy()
		protected virtual void Awake()
		{
			if (Instance == null)
			{
				Debug.Log("_Platform.UIManager.Awake(), type:" + GetType());
				Instance = this;
				_UICamera = transform.Find("Camera").GetComponent<UICamera>();

				StartCoroutine(PostAwake());
			}
			else
			{
				Debug.LogError("");
				Destroy(this);
				return;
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

		#region PostAwake(), Instantiate_ToolBox(), Instantiate_RightPanel()
		protected virtual IEnumerator PostAwake()
		{
			yield return StartCoroutine(Instantiate_ToolBox());
			yield return StartCoroutine(Instantiate_RightPanel());
		}

		/// <summary>
		/// The toolbox's OnEnable uses the joystick, so it is made only once the joystick exists.
		/// </summary>
		protected virtual IEnumerator Instantiate_ToolBox()
		{
			while (_UltimateJoystick.UltimateJoystickEx.Instance == null)
			{
				yield return null;
			}

			Debug.Log("_Platform.UIManager.Instantiate_ToolBox(), exists:" + (ToolBoxHandler.Instance != null));
			if (ToolBoxHandler.Instance == null)
			{
				GameObject go = Instantiate(Resources.Load<GameObject>("ToolBox"), transform);
				go.name = "ToolBox_Platform";
			}
		}

		protected virtual IEnumerator Instantiate_RightPanel()
		{
			Debug.Log("_Platform.UIManager.Instantiate_RightPanel(), exists:" + (RightButtonsHandler.Instance != null));
			if (RightButtonsHandler.Instance == null)
			{
				GameObject go = Instantiate(Resources.Load<GameObject>("RightPanel"), transform);
				go.name = "RightPanel_Platform";
			}
			yield break;
		}
		#endregion

		#region _OnSceneLoaded()
		public virtual void _OnSceneLoaded(Scene scene, LoadSceneMode mode)
		{
			Debug.Log("_Platform.UIManager._OnSceneLoaded(), scene:" + scene.name + ", mode:" + mode);
		}
		#endregion
	}
}
