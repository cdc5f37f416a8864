/*
 * Keeps one scene-wide progress dialog. The first instance registers itself as Instance, finds its
 * label (inactive children included) and hides itself. Show toggles the whole object, and Message
 * reads or writes that label's text.
 */
using UnityEngine;

/// <summary>
/// The UI's progress dialog: a label shown while models are being prepared.
/// </summary>
public class ProgressDlgHandler : MonoBehaviour
{
	#region Singleton instance
	public static ProgressDlgHandler Instance { get; private set; }
	#endregion

	#region Variables
	private UILabel label;

	public string Message
	{
		get { return label.text; }
		set
		{
			Debug.Log("ProgressDlgHandler.Message, value:" + value);
			label.text = value;
		}
	}
	#endregion

	#region Awake(), OnDestroy()
	private void Awake()
	{
		if (Instance == null)
		{
			Debug.Log("ProgressDlgHandler.Awake()");
			Instance = this;
			label = GetComponentInChildren<UILabel>(true);
			gameObject.SetActive(false);
		}
		else
		{
			Debug.LogError("");
			Destroy(this);
			return;
		}
	}

	private void OnDestroy()
	{
		// Only the registered instance clears Instance, so destroying a duplicate in Awake leaves
		// the first one in place.
		if (Instance != this)
		{
			return;
		}

		Instance = null;
	}
	#endregion

	#region Show()
	public void Show(bool show)
	{
		Debug.Log("ProgressDlgHandler.Show(), show:" + show);
		gameObject.SetActive(show);
	}
	#endregion
}
