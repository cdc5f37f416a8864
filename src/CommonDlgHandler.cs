/*
 * A single NGUI dialog that shows either an alert with one Ok button or a confirm with Yes and No.
 * Title, message and button texts are all passed through XmlParser_Language.GetWord. Awake finds
 * the labels and buttons by child name, wires their clicks and hides the object. ShowAlert or
 * ShowConfirm stores the caller's callback and activates the dialog. A click hides it again and
 * hands the result to that stored callback. A second instance only removes its own component and
 * leaves the first as Instance.
 */
using UnityEngine;

/// <summary>
/// The UI's alert and confirm dialog; its GameObject is active exactly while a dialog shows.
/// </summary>
public class CommonDlgHandler : MonoBehaviour
{
	/// <summary>
	/// Called once when the dialog closes: true for Ok/Yes, false for No.
	/// </summary>
	public delegate void Callback(bool result);

	#region Singleton instance
	public static CommonDlgHandler Instance { get; private set; }
	#endregion

	#region Variables
	private UILabel titleLabel;
	private UILabel messageLabel;
	private UIButton okButton;
	private UIButton yesButton;
	private UIButton noButton;
	/// <summary>
	/// Holds only the callback of the dialog now open; Close clears it, so each callback runs at
	/// most once.
	/// </summary>
	private Callback callback = null;
	#endregion

	#region Awake(), OnDestroy()
	private void Awake()
	{
		if (Instance == null)
		{
			Debug.Log("CommonDlgHandler.Awake()");
			Instance = this;

			titleLabel = transform.Find("LabelTitle").GetComponent<UILabel>();
			messageLabel = transform.Find("LabelMessage").GetComponent<UILabel>();
			okButton = transform.Find("ButtonOk").GetComponent<UIButton>();
			okButton.onClick.Add(new EventDelegate(OnClickOkButton));
			yesButton = transform.Find("ButtonYes").GetComponent<UIButton>();
			// Yes shares Ok's handler, so both report true to the callback.
			yesButton.onClick.Add(new EventDelegate(OnClickOkButton));
			noButton = transform.Find("ButtonNo").GetComponent<UIButton>();
			noButton.onClick.Add(new EventDelegate(OnClickNoButton));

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
		if (Instance != this)
		{
			return;
		}

		Instance = null;
	}
	#endregion

	#region ShowAlert(), ShowConfirm()
	public void ShowAlert(string title, string message, Callback callback, string ok)
	{
		Debug.Log("CommonDlgHandler.ShowAlert(), title:" + title + ", message:" + message);

		// Each show sets the visibility of all three buttons. That way the Yes and No buttons of
		// an earlier confirm do not linger in a later alert, and the Ok button of an earlier alert
		// does not linger in a later confirm.
		Show(title, message, callback);
		SetButton(okButton, ok);
		yesButton.gameObject.SetActive(false);
		noButton.gameObject.SetActive(false);
	}

	public void ShowConfirm(string title, string message, Callback callback, string yes, string no)
	{
		Debug.Log("CommonDlgHandler.ShowConfirm(), title:" + title + ", message:" + message);

		Show(title, message, callback);
		okButton.gameObject.SetActive(false);
		SetButton(yesButton, yes);
		SetButton(noButton, no);
	}

	private void Show(string title, string message, Callback callback)
	{
		// Opening a dialog while another is open replaces the stored callback, so the earlier
		// caller is never told the result.
		this.callback = callback;
		titleLabel.text = _Platform.XmlParser_Language.GetWord(title);
		messageLabel.text = _Platform.XmlParser_Language.GetWord(message);
		gameObject.SetActive(true);
	}

	private void SetButton(UIButton button, string text)
	{
		button.gameObject.SetActive(true);
		button.transform.Find("Label").GetComponent<UILabel>().text = _Platform.XmlParser_Language.GetWord(text);
	}
	#endregion

	#region OnClickOkButton(), OnClickNoButton(), Close()
	private void OnClickOkButton()
	{
		Close(true);
	}

	private void OnClickNoButton()
	{
		Close(false);
	}

	private void Close(bool result)
	{
		Debug.Log("CommonDlgHandler.Close(), result:" + result);

		// The object is hidden and the callback is detached before it is invoked. A callback that
		// opens a new dialog therefore keeps the new callback and the newly shown object, instead
		// of having them wiped afterwards.
		gameObject.SetActive(false);
		Callback done = callback;
		callback = null;
		if (done != null)
		{
			done(result);
		}
	}
	#endregion
}
