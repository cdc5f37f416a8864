/*
 * Adds interval limiting and a result callback to the ad wrapper. The next allowed time for a
 * non-rewarded video ad is stored as a date string in PlayerPrefs under a per-product key.
 * IsPassAdsViewDateTime compares that time with now, and ShowAd moves it forward by
 * VideoAdInterval minutes each time it shows one. Rewarded ads skip the time check. The listener
 * passed to ShowAd is called once with the ShowResult and then cleared.
 */
using System;
using UnityEngine;
using UnityEngine.Advertisements;

namespace GartaLin
{
    public class UnityAdsEx : UnityAds
    {
        public delegate void RewardedAdResultListener(ShowResult result);

        private RewardedAdResultListener _rewardedAdResultListener = null;

        public static string key_AdsViewDateTime = "AdsViewDateTime_" + GartaLinConfig.Product;

        public bool EnableVideoAd { private get; set; }
        public float VideoAdInterval { private get; set; }
        public bool EnableRewardedAd { private get; set; }

        protected override void Awake()
        {
            base.Awake();

            if (Advertisement.gameId != BaseConfig.Advertisement_gameId)
            {
                Debug.LogError("Unmatched Advertisement.gameId:" + Advertisement.gameId +
                    ", BaseConfig.Advertisement_gameId:" + BaseConfig.Advertisement_gameId);
            }
        }

        public bool IsPassAdsViewDateTime()
        {     
            // On first use the key is set to now plus the interval, so the first video ad is
            // allowed only after one interval. For example, an interval of 10 at 12:00 stores
            // 12:10, and calls before 12:10 return false.
            if (!PlayerPrefs.HasKey(key_AdsViewDateTime))
            {
                Debug.LogWarning("PlayerPrefs DOES NOT has " + key_AdsViewDateTime + " KEY");

                PlayerPrefs.SetString(key_AdsViewDateTime, DateTime.Now.AddMinutes(VideoAdInterval).ToString());
            }

            // The value is written with DateTime.ToString and read with DateTime.Parse, both in
            // the current culture, so it must be read under the culture it was written in.
            var recordDateTime = DateTime.Parse(PlayerPrefs.GetString(key_AdsViewDateTime));
            if (recordDateTime.CompareTo(DateTime.Now) > 0)
            {
                return false;
            }
            return true;
        }

        public bool ShowAd(bool rewardedAd = true, RewardedAdResultListener listener = null)
        {
            // Stored before either branch, so it replaces any listener still waiting from an
            // earlier call.
            _rewardedAdResultListener = listener;

            if (rewardedAd)
            {
                ShowRewardedAd();
                return true;
            }

            if (!IsPassAdsViewDateTime())
            {
                return false;
            }

            if (Advertisement.IsReady(VideoPlacementId))
            {
                var recordDateTime = DateTime.Parse(PlayerPrefs.GetString(key_AdsViewDateTime, DateTime.Now.ToString()));
                // A stored time already past is reset to now before the interval is added, so
                // missed intervals don't pile up. For example, stored 11:00, now 12:00 and an
                // interval of 10 save 12:10.
                if (recordDateTime.CompareTo(DateTime.Now) <= 0)
                {
                    recordDateTime = DateTime.Now;
                }
                recordDateTime = recordDateTime.AddMinutes(VideoAdInterval);
                Debug.LogWarning("Saaaaaave:" + recordDateTime.ToString());

                PlayerPrefs.SetString(key_AdsViewDateTime, recordDateTime.ToString());
                ShowDefaultAd();

                return true;
            }
            return false;
        }

        protected override void ShowAdResult(ShowResult result)
        {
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
                    Debug.LogError(string.Empty);
                    break;
            }

            // Cleared after the call, so a listener receives at most one result.
            if (_rewardedAdResultListener != null)
            {
                _rewardedAdResultListener(result);
                _rewardedAdResultListener = null;
            }
        }

        void OnGUI()
        {
            if (Debug.isDebugBuild)
            {
            }
        }
    }
}
