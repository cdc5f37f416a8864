/*
 * Applies remote-settings values once the base PostStart finishes: it picks the manual link for
 * the system language and writes the ad flags and interval into UnityAdsEx.
 */
using System.Collections;
using UnityEngine;

namespace GartaLin
{
    public class RemoteSettingsHandlerEx : _Platform.RemoteSettingsHandler
    {
        public bool VideoAd = false;
        public bool RewardedAd = false;
        public float Interval;

        public string ManualURL_Kor;
        public string ManualURL_Eng;
        public string ManualURL_Chn;

        protected override IEnumerator PostStart()
        {
            yield return StartCoroutine(base.PostStart());

            // Korean, English and Chinese have their own links; any other language falls back to
            // the English one.
            if (BaseSettings.mySystemLanauage == SystemLanguage.Korean)
            {
                GartaLinConfig.ManualURL = ManualURL_Kor;
            }
            else if (BaseSettings.mySystemLanauage == SystemLanguage.English)
            {
                GartaLinConfig.ManualURL = ManualURL_Eng;
            }
            else if (BaseSettings.mySystemLanauage == SystemLanguage.Chinese)
            {
                GartaLinConfig.ManualURL = ManualURL_Chn;
            }
            else
            {
                GartaLinConfig.ManualURL = ManualURL_Eng;
            }

            // Waits frame by frame until the ads singleton exists, because the settings are
            // written into it; if it never appears, the coroutine never finishes.
            while (UnityAds.Instance == null)
            {
                yield return null;
            }
            ((UnityAdsEx)UnityAds.Instance).EnableVideoAd = VideoAd;
            ((UnityAdsEx)UnityAds.Instance).VideoAdInterval = Interval;
            ((UnityAdsEx)UnityAds.Instance).EnableRewardedAd = RewardedAd;
        }
    }
}
