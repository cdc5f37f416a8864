/*
 * Covers the screenshot button, rewarded and video ads, the language-specific manual link, the
 * scan-line manual button and the main menu. Most tests boot the game and drive it with scripted
 * events; the others add a component or call a service directly. Static switches such as
 * Advertisement.HostResult, Advertisement.HostReady and GartaLinConfig.Product are changed inside
 * try/finally and put back, so later tests start from their defaults.
 */
using System.IO;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.SceneManagement;
using _Platform;
using GartaLin;
using Xunit;

namespace Tests
{
    /// <summary>J10 screenshot, J15 ads and remote settings, J16 scan-line button, J17 main menu.</summary>
    public class MiscTests
    {
        [Fact]
        public void CameraButtonFlashesSavesTheScreenshotToTheAlbumAndShowsWhereItWent()
        {
            Game.Start();
            Game.Do("found TRex", "wait 1", "click RightButtons/ButtonCamera");
            // The capture takes time: right after the click the flash is running and nothing has
            // been saved yet.
            Assert.True(CameraFlash.Instance.IsRunning);
            Assert.False(Game.Logged("NativeToolkit.SaveScreenshot()"));
            Game.Do("wait 1");

            Assert.False(CameraFlash.Instance.IsRunning);
            var dir = Path.Combine(Application.persistentDataPath, BaseConfig.albumName);
            // The saved path is read back from the log line, taking the text after "path:".
            var saved = Game.Log.Find(l => l.Contains("RightButtonsHandler.OnScreenshotSaved(), path:")).Split("path:")[1];
            Assert.Equal(dir, Path.GetDirectoryName(saved));
            // The file name is four digits, then five two-digit groups joined by dashes and one
            // underscore, ending in .jpg.
            Assert.Matches(@"^\d{4}-\d\d-\d\d_\d\d-\d\d-\d\d\.jpg$", Path.GetFileName(saved));
            Assert.True(File.Exists(saved));
            Assert.True(CommonDlgHandler.Instance.gameObject.activeSelf);
            Assert.Equal("Screenshot saved at Album(DinoApp_B), FileName(" + saved + ")",
                Game.Find("CommonDlg/LabelMessage").GetComponent<UILabel>().text);
            Assert.True(_Platform.UIManager.Instance._UICamera.GetComponent<Camera>().enabled);
            Assert.True(Game.Find("Ultimate UI Canvas_Platform").activeSelf);
            Game.Do("click CommonDlg/ButtonOk");
            Assert.False(CommonDlgHandler.Instance.gameObject.activeSelf);
            Assert.Empty(Game.Errors());
        }

        [Fact]
        public void ScreenshotIsSavedAndTheUIComesBackWhenTheTargetIsLostMidCapture()
        {
            Game.Start();
            Game.Do("found TRex", "wait 1", "click RightButtons/ButtonCamera");
            var uiCamera = _Platform.UIManager.Instance._UICamera.GetComponent<Camera>();
            // Steps at most 90 frames until the UI camera goes off. This stops the test at the
            // point where the capture has hidden the UI.
            for (int i = 0; i < 90 && uiCamera.enabled; i++) EngineHost.Step();
            Assert.False(uiCamera.enabled);

            // Losing the target mid-capture still completes the save and brings the UI camera
            // back. The joystick canvas stays hidden because nothing is tracked any more.
            Game.Do("lost TRex", "wait 1");
            Assert.True(Game.Logged("RightButtonsHandler.OnScreenshotSaved(), path:"));
            Assert.True(uiCamera.enabled);
            Assert.True(CommonDlgHandler.Instance.gameObject.activeSelf);
            Assert.False(Game.Find("Ultimate UI Canvas_Platform").activeSelf);
            Assert.Empty(Game.Errors());
        }

        [Fact]
        public void RemoteSettingsPickTheManualForTheDeviceLanguage()
        {
            // Korean gets its own manual link, while French falls back to the English one.
            Game.Start(language: SystemLanguage.Korean);
            Assert.Equal("https://www.example.com/manual/kor", GartaLinConfig.ManualURL);
            Game.Start(language: SystemLanguage.French);
            Assert.Equal("https://www.example.com/manual/eng", GartaLinConfig.ManualURL);
        }

        [Fact]
        public void RewardedAdCallsItsListenerOnceWithTheResult()
        {
            Game.Start();
            var ads = (UnityAdsEx)UnityAds.Instance;
            Advertisement.Shows.Clear();
            int calls = 0;
            ShowResult got = ShowResult.Failed;
            // A rewarded show records the rewardedVideo placement and calls the listener exactly
            // once with the host's result.
            Assert.True(ads.ShowAd(true, r => { calls++; got = r; }));
            Assert.Equal(1, calls);
            Assert.Equal(ShowResult.Finished, got);
            Assert.Equal(new[] { "rewardedVideo" }, Advertisement.Shows);

            // A skipped show with no listener is still recorded, and the earlier listener is not
            // called again.
            Advertisement.HostResult = ShowResult.Skipped;
            try { ads.ShowAd(true); }
            finally { Advertisement.HostResult = ShowResult.Finished; }
            Assert.Equal(1, calls);
            Assert.Equal(2, Advertisement.Shows.Count);
        }

        [Fact]
        public void VideoAdIsNotShownOrBookedWhileTheServiceIsNotReady()
        {
            Game.Start();
            var ads = (UnityAdsEx)UnityAds.Instance;
            Advertisement.Shows.Clear();
            // The stored next slot is a minute in the past, so only the service not being ready
            // can stop this show.
            string past = System.DateTime.Now.AddMinutes(-1).ToString();
            PlayerPrefs.SetString(UnityAdsEx.key_AdsViewDateTime, past);
            Advertisement.HostReady = false;
            try { Assert.False(ads.ShowAd(false)); }
            finally { Advertisement.HostReady = true; }
            Assert.Empty(Advertisement.Shows);
            // The refused show neither records a show nor moves the stored slot.
            Assert.Equal(past, PlayerPrefs.GetString(UnityAdsEx.key_AdsViewDateTime));

            Assert.True(ads.ShowAd(false));
            Assert.False(ads.ShowAd(false));   // the next slot is an interval away
            Assert.Equal(new[] { "" }, Advertisement.Shows);
        }

        [Fact]
        public void ScanLineButtonShowsWithTheScanLineAndOpensTheManual()
        {
            Game.Start();
            var button = Game.Find("GetRecognizableButton(Clone)");
            Assert.True(button.activeSelf);
            Assert.Equal("Get recognizable images", button.transform.Find("Label").GetComponent<UILabel>().text);
            Game.Do("click GetRecognizableButton(Clone)");
            Assert.True(Game.Logged("Application.OpenURL(), url:https://www.example.com/manual/eng"));
            Game.Do("found TRex", "wait 1");
            // The button follows the scan line: it is hidden while a target is tracked and comes
            // back when the target is lost.
            Assert.False(button.activeSelf);
            Game.Do("lost TRex");
            Assert.True(button.activeSelf);
        }

        [Fact]
        public void ScanLineHasNoManualButtonForRaiseAndCatch()
        {
            EngineHost.Reset();
            try
            {
                // The product setting decides EnableButton on a newly added ScanLineEx. The
                // finally block restores the default product and resets the engine before the
                // default case is checked.
                GartaLinConfig.Product = GartaLinConfig._Product.App_Raise_and_Catch;
                Assert.False(new GameObject("ScanLine").AddComponent<GartaLin.ScanLineEx>().EnableButton);
            }
            finally
            {
                GartaLinConfig.Product = GartaLinConfig._Product.DinoApp_B;
                EngineHost.Reset();
            }
            Assert.True(new GameObject("ScanLine").AddComponent<GartaLin.ScanLineEx>().EnableButton);
            EngineHost.Reset();
        }

        [Fact]
        public void MenuButtonLoadsItsSceneWhenPressAndReleaseLandOnIt()
        {
            Game.Start(fourScenes: true);
            var button = Game.Find("Button1").transform;
            // A touch at (1195, 540) lands on Button1. After 0.3 s the button is scaled to 6.6 and
            // the click sound has played, and half a second later its scene is loaded.
            Game.Do("touch 1195 540", "wait 0.3");
            Assert.Equal(6.6f, button.localScale.x, 3);
            Assert.True(Game.Logged("MainMover.playSfx(), clip:Click"));
            Game.Do("wait 0.5");
            Assert.Equal("GartaLin", SceneManager.GetActiveScene().name);

            Game.Start(fourScenes: true);
            // A touch at (725, 540) hits a different menu button, which loads another scene.
            Game.Do("touch 725 540", "wait 1");
            Assert.Equal("EndlessJumperEx", SceneManager.GetActiveScene().name);
        }

        [Fact]
        public void MenuIgnoresAReleaseOnAnotherButtonAndTouchesUnderADialog()
        {
            Game.Start(fourScenes: true);
            // Pressing on one button and releasing on another loads nothing. The frame step
            // between them puts the press and the release in separate frames.
            Input.HostMouseButtonDown(0, new Vector3(725, 540, 0));
            EngineHost.Step();
            Input.HostMouseButtonUp(0, new Vector3(1195, 540, 0));
            Game.Do("wait 1");
            Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);

            // With an alert dialog open, the same touch neither loads a scene nor plays the click
            // sound.
            CommonDlgHandler.Instance.ShowAlert("Error", "test", null, "Ok");
            Game.Do("touch 1195 540", "wait 1");
            Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
            Assert.False(Game.Logged("MainMover.playSfx()"));
        }
    }
}
