using UnityEngine;

/// <summary>
/// A full-screen white widget whose alpha tweens from 1 to 0 when a screenshot is taken.
/// </summary>
public class CameraFlash : MonoBehaviour
{
	#region Singleton instance
	public static CameraFlash Instance { get; private set; }
	#endregion

	#region Variables
	private TweenAlpha tweenAlpha;

	/// <summary>
	/// True from Flash() until the tween has finished.
	/// </summary>
	public bool IsRunning { get; private set; }
	#endregion

	#region Awake(), OnDestroy()
	private void Awake()
	{
		if (Instance == null)
		{
			Debug.Log("CameraFlash.Awake()");
			Instance = this;
			tweenAlpha = GetComponent<TweenAlpha>();
			tweenAlpha.onFinished.Add(new EventDelegate(OnFinished));
			tweenAlpha.enabled = false;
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

	#region Flash(), OnFinished()
	public void Flash()
	{
		Debug.Log("CameraFlash.Flash(), duration:" + tweenAlpha.duration);

		IsRunning = true;
		gameObject.SetActive(true);
		tweenAlpha.ResetToBeginning();
		tweenAlpha.PlayForward();
	}

	private void OnFinished()
	{
		Debug.Log("CameraFlash.OnFinished()");

		IsRunning = false;
		gameObject.SetActive(false);
	}
	#endregion
}
