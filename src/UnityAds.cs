/*
 * Wraps Unity Ads behind a single static Instance with two show calls, a plain video ad and a
 * rewarded ad. Each call first checks that its placement is ready, and otherwise logs and returns.
 * Only the rewarded call registers ShowAdResult, which subclasses can override to act on the
 * outcome.
 */
using UnityEngine;
using UnityEngine.Advertisements;

public class UnityAds : MonoBehaviour
{
	#region Protected Data Members
	protected const string VideoPlacementId = "video";
    protected const string RewardedPlacementId = "rewardedVideo";
	#endregion
	
	#region Public Data Members
	public static UnityAds Instance {
		get;
		private set;
	}
	#endregion
		
	#region Public Methods
	/// <summary>
	/// Awake is virtual so subclasses can extend it, and a duplicate removes only itself as a
	/// component.
	/// </summary>
	protected virtual void Awake() {
		if (UnityAds.Instance == null) {
			UnityAds.Instance = this;
		} else {
			Debug.LogError("");
			GameObject.Destroy(this);
			return;
		}
	}
	
    private void OnDestroy() {
        if (UnityAds.Instance != this) {
			return;
		}
		UnityAds.Instance = null;
    }

    public void ShowDefaultAd() {
        if (!Advertisement.IsReady(VideoPlacementId)) {
			Debug.Log("Ads not ready for default placement");
			return;
		}
		
		Advertisement.Show();
    }

    public void ShowRewardedAd() {
        if (!Advertisement.IsReady(RewardedPlacementId)) {
            Debug.Log(string.Format("Ads not ready for placement '{0}'", RewardedPlacementId));
            return;
        }

        var options = new ShowOptions {resultCallback = ShowAdResult};
        Advertisement.Show(RewardedPlacementId, options);
    }

	/// <summary>
	/// Finished, Skipped and Failed are only logged here, and no reward is handed out in this
	/// class.
	/// </summary>
	protected virtual void ShowAdResult (ShowResult result) {
		switch (result)
		{
			case ShowResult.Finished:
				Debug.Log("The ad was successfully shown.");
				break;
			case ShowResult.Skipped:
				Debug.Log("The ad was skipped before reaching the end.");
				break;
			case ShowResult.Failed:
				Debug.LogError("The ad failed to be shown.");
				break;
			default:
				Debug.LogError("");
				break;
		}
	}
	#endregion
}
