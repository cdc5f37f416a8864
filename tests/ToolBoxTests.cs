/*
 * Tests for the toolbox panel and the features behind its buttons: observe mode, gestures, the
 * sliding panel, home, music, asset bundle loading, camera flash and focus, and the network alert.
 * Each test starts the game, clicks UI paths with Game.Do, lets simulated time pass with waits,
 * and checks singletons, active flags and the captured log. Several tests also check the panel's
 * slide tween, because clicks made while it moves are dropped.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using Vuforia;
using _Platform;
using Xunit;

namespace Tests
{
    /// <summary>J6 observe mode, J7 toolbox, J8 music, J13 camera, J14 network.</summary>
    public class ToolBoxTests
    {
        /// <summary>
        /// 1 means the panel has slid away, as after boot; 0 means the hide button has brought it
        /// out.
        /// </summary>
        static TweenPosition Slide { get { return ToolBoxHandler.Instance.GetComponent<TweenPosition>(); } }
        /// <summary>
        /// Uses activeInHierarchy, not activeSelf, so an object counts as hidden when any parent is
        /// inactive.
        /// </summary>
        static bool Shows(string path) { return Game.Find(path).activeInHierarchy; }

        [Fact]
        public void ObserveModeShowsTheTopModelInTheViewerAndHidesThePlayControls()
        {
            Game.Start();
            // The hide button first brings the panel out so the ViewMode toggle can be clicked.
            // The wait after each click lets the slide finish, since clicks during a slide are
            // dropped.
            Game.Do("found TRex", "wait 1", "click ToolBoxPanel/ButtonHide", "wait 1", "click ToolBoxPanel/Grid/ToggleViewMode", "wait 1");

            var viewer = ARObserveHandler.Instance;
            Assert.True(viewer.IsObserveMode);
            Assert.True(viewer.enabled);
            Assert.True(Shows("ObserveModePanel(Clone)"));
            Assert.True(Game.Find("ARObserve/Camera").GetComponent<Camera>().enabled);
            Assert.Equal("TRex", viewer.CurrentTargetObj.name);
            // The viewer's model sits under ARObserve/ObserveTargets at scale 0.3, while the
            // tracked TRex under its image target is hidden.
            Assert.Same(Game.Find("ARObserve/ObserveTargets").transform, viewer.CurrentTargetObj.transform.parent);
            Assert.Equal(0.3f, viewer.CurrentTargetObj.transform.localScale.x, 3);
            Assert.False(Game.Find("ImageTarget_TRex/TRex").activeSelf);
            Assert.False(Shows("Ultimate UI Canvas_Platform"));
            Assert.False(RightButtonsHandler.Instance.gameObject.activeSelf);
            Assert.False(Game.Find("ToolBoxPanel/Grid/ToggleGunMode").activeSelf);
            Assert.Equal(1f, Slide.tweenFactor);   // the toggle closes the panel

            var cam = Game.Find("ARObserve/Camera").transform;
            var before = cam.position;
            // Drag and pinch must each move the viewer camera, which is how orbiting and zooming
            // are checked.
            Game.Do("drag 40 10");
            Assert.NotEqual(before, cam.position);
            before = cam.position;
            Game.Do("pinch 3");
            Assert.NotEqual(before, cam.position);

            var model = viewer.CurrentTargetObj;
            Game.Do("click ToolBoxPanel/Grid/ToggleViewMode", "wait 1");
            Assert.False(viewer.IsObserveMode);
            // Unity's overloaded == is true for a destroyed object, so this checks that leaving
            // observe mode destroyed the viewer's model.
            Assert.True(model == null);
            Assert.False(Shows("ObserveModePanel(Clone)"));
            Assert.True(Game.Find("ImageTarget_TRex/TRex").activeSelf);
            Assert.True(Shows("Ultimate UI Canvas_Platform"));
            Assert.True(RightButtonsHandler.Instance.gameObject.activeSelf);
            Assert.True(Game.Find("ToolBoxPanel/Grid/ToggleGunMode").activeSelf);
            Assert.Empty(Game.Errors());
        }

        [Fact]
        public void GesturesDoNotOrbitWhileDisabled()
        {
            Game.Start();
            Game.Do("found TRex", "wait 1", "click ToolBoxPanel/Grid/ToggleViewMode", "wait 1");
            var cam = Game.Find("ARObserve/Camera").transform;

            // Two disables followed by one enable leave gestures off, so the disables are counted.
            // Input works again only once the enables match them, as the second enable below
            // shows.
            IT_GestureEx.Instance.SetDisable(true);
            IT_GestureEx.Instance.SetDisable(true);
            IT_GestureEx.Instance.SetDisable(false);
            var before = cam.position;
            Game.Do("drag 40 10", "pinch 3");
            Assert.Equal(before, cam.position);

            IT_GestureEx.Instance.SetDisable(false);
            Game.Do("drag 40 10");
            Assert.NotEqual(before, cam.position);
        }

        [Fact]
        public void HideButtonSlidesThePanelBackAndBlocksInputWhileItSlides()
        {
            Game.Start();
            Assert.Equal(1f, Slide.tweenFactor);
            Game.Do("click ToolBoxPanel/ButtonHide");
            // While the slide runs the UI camera is disabled, so the help click just below is
            // dropped and never logged.
            Assert.False(UIManagerCamera().enabled);
            Game.Do("click ToolBoxPanel/Grid/ButtonHelp");
            Assert.False(Game.Logged("ToolBoxHandler.OnClickHelpButton()"));
            Game.Do("wait 1");
            Assert.Equal(0f, Slide.tweenFactor);
            Assert.True(UIManagerCamera().enabled);

            // After the slide ends, clicks reach their handlers again.
            Game.Do("click ToolBoxPanel/Grid/ButtonHelp", "click ToolBoxPanel/Grid/ButtonAR_VR");
            Assert.True(Game.Logged("ToolBoxHandler.OnClickHelpButton()"));
            Assert.True(Game.Logged("ToolBoxHandler.OnClickARVRButton()"));
            Game.Do("click ToolBoxPanel/ButtonHide", "wait 1");
            Assert.Equal(1f, Slide.tweenFactor);
            Assert.Empty(Game.Errors());
        }

        static UICamera UIManagerCamera() { return _Platform.UIManager.Instance._UICamera; }

        [Fact]
        public void HomeAsksToExitInTheTwoSceneBuild()
        {
            Game.Start();
            // In the default two-scene build, home opens the exit dialog instead of changing
            // scene.
            Game.Do("click ToolBoxPanel/Grid/ButtonHome");
            Assert.True(CommonDlgHandler.Instance.gameObject.activeSelf);
            Assert.Equal("Do you want to exit the program?", Game.Find("CommonDlg/LabelMessage").GetComponent<UILabel>().text);
            Game.Do("click CommonDlg/ButtonNo", "wait 1");
            Assert.False(CommonDlgHandler.Instance.gameObject.activeSelf);
            Assert.False(EngineHost.QuitRequested);

            // Yes does not quit at once: there is no quit request after 0.3 s, and there is one by
            // 0.6 s.
            Game.Do("click ToolBoxPanel/Grid/ButtonHome", "click CommonDlg/ButtonYes", "wait 0.3");
            Assert.False(EngineHost.QuitRequested);
            Game.Do("wait 0.3");
            Assert.True(EngineHost.QuitRequested);
        }

        [Fact]
        public void HomeLoadsTheMainMenuInTheFourSceneBuild()
        {
            Game.Start(fourScenes: true);
            // The touch at 1195,540 and the eight-second wait take the four-scene build from
            // MainMenu into GartaLin.
            Game.Do("touch 1195 540", "wait 8");
            Assert.Equal("GartaLin", SceneManager.GetActiveScene().name);
            // Home loads MainMenu after a delay: the scene is still GartaLin at 0.3 s and is
            // MainMenu by 0.8 s, with the toolbox hidden.
            Game.Do("click ToolBoxPanel/Grid/ButtonHome", "wait 0.3");
            Assert.Equal("GartaLin", SceneManager.GetActiveScene().name);
            Game.Do("wait 0.5");
            Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
            Assert.False(ToolBoxHandler.Instance.gameObject.activeSelf);
        }

        [Fact]
        public void MusicTogglePlaysAndStopsThePianoFromTheSoundBundle()
        {
            Game.Start();
            var bgm = BGMManager.Instance;
            Assert.Equal("piano", bgm.audioClip.name);
            // AsyncCount of 0 means the piano clip's bundle load has finished and released the
            // load lock.
            Assert.Equal(0, AssetBundleManagerEx.AsyncCount);
            var source = bgm.GetComponent<AudioSource>();
            Assert.False(source.isPlaying);

            Game.Do("click ToolBoxPanel/Grid/ToggleBGM", "wait 1");
            Assert.True(source.isPlaying);
            Assert.Equal("piano", source.clip.name);
            Assert.Equal("music_on", Game.Find("ToolBoxPanel/Grid/ToggleBGM/UISprite").GetComponent<UISprite>().spriteName);
            // Toggling the music leaves the panel slid away.
            Assert.Equal(1f, Slide.tweenFactor);

            Game.Do("click ToolBoxPanel/Grid/ToggleBGM");
            Assert.False(source.isPlaying);
            Assert.Equal("music_off", Game.Find("ToolBoxPanel/Grid/ToggleBGM/UISprite").GetComponent<UISprite>().spriteName);
        }

        [Fact]
        public void BundleLoadsWaitForTheOneLoadLock()
        {
            Game.Start();
            string error = "none", name = null;
            GameObject loaded = null;
            // Setting AsyncCount to 1 by hand holds the lock, so GetAssetAsync waits without
            // calling back, and name stays null until the count returns to 0.
            AssetBundleManagerEx.AsyncCount = 1;
            AssetBundleManagerEx.Instance.StartCoroutine(AssetBundleManagerEx.Instance.GetAssetAsync<GameObject>("gartalin", "Cow",
                (e, asset, assetName) => { error = e; loaded = asset; name = assetName; }));
            Game.Do("wait 0.5");
            Assert.Null(name);

            AssetBundleManagerEx.AsyncCount = 0;
            Game.Do("wait 0.5");
            Assert.Null(error);
            Assert.Equal("Cow", loaded.name);
            Assert.Equal("Cow", name);
            // After a successful load the count is back at 0, so the lock was released.
            Assert.Equal(0, AssetBundleManagerEx.AsyncCount);

            AssetBundleManagerEx.Instance.StartCoroutine(AssetBundleManagerEx.Instance.GetAssetAsync<GameObject>("gartalin", "Unicorn",
                (e, asset, assetName) => { error = e; loaded = asset; }));
            Game.Do("wait 0.5");
            // A missing asset gives a non-null error and a null asset, and the count still returns
            // to 0, so a failed load does not keep the lock.
            Assert.NotNull(error);
            Assert.Null(loaded);
            Assert.Equal(0, AssetBundleManagerEx.AsyncCount);
        }

        [Fact]
        public void FlashToggleSwitchesTheTorch()
        {
            Game.Start();
            Game.Do("click ToolBoxPanel/Grid/ToggleFlash");
            Assert.True(CameraDevice.Instance.IsFlashTorchOn);
            Game.Do("click ToolBoxPanel/Grid/ToggleFlash");
            Assert.False(CameraDevice.Instance.IsFlashTorchOn);
        }

        [Fact]
        public void AutofocusFallsBackToNormalFocusWithoutContinuousFocus()
        {
            Game.Start();
            // AR start reached the camera settings, which turned autofocus on.
            Assert.Equal(CameraDevice.FocusMode.FOCUS_MODE_CONTINUOUSAUTO, CameraDevice.Instance.CurrentFocusMode);
            // Pause turns the torch off; resuming brings autofocus back.
            Game.Do("click ToolBoxPanel/Grid/ToggleFlash", "pause on");
            Assert.False(CameraDevice.Instance.IsFlashTorchOn);
            Game.Do("pause off");
            // Resuming must restore continuous autofocus, even though the pause turned the torch
            // off.
            Assert.Equal(CameraDevice.FocusMode.FOCUS_MODE_CONTINUOUSAUTO, CameraDevice.Instance.CurrentFocusMode);

            CameraSettingsEx.Instance.SwitchAutofocus(false);
            Assert.Equal(CameraDevice.FocusMode.FOCUS_MODE_NORMAL, CameraDevice.Instance.CurrentFocusMode);
            try
            {
                // Support is switched off on the shared CameraDevice, and the finally block
                // switches it back on so later tests see continuous focus again.
                CameraDevice.Instance.SupportsContinuousAutofocus = false;
                CameraSettingsEx.Instance.SwitchAutofocus(true);
                // Without continuous autofocus support, turning autofocus on falls back to
                // FOCUS_MODE_NORMAL and logs the fallback.
                Assert.Equal(CameraDevice.FocusMode.FOCUS_MODE_NORMAL, CameraDevice.Instance.CurrentFocusMode);
                Assert.True(Game.Logged("switching to normal focus mode"));
            }
            finally
            {
                CameraDevice.Instance.SupportsContinuousAutofocus = true;
            }

        }

        [Fact]
        public void LosingTheNetworkShowsTheAlertAndOkQuits()
        {
            Game.Start();
            // This wait shows that no alert appears while the network is up.
            Game.Do("wait 1.5");
            Assert.False(CommonDlgHandler.Instance.gameObject.activeSelf);
            Game.Do("offline", "wait 1.5");
            Assert.True(CommonDlgHandler.Instance.gameObject.activeSelf);
            Assert.Equal("After an active network and try again.", Game.Find("CommonDlg/LabelMessage").GetComponent<UILabel>().text);
            // As with home, OK quits only after a delay, somewhere between 0.3 and 0.6 s.
            Game.Do("click CommonDlg/ButtonOk", "wait 0.3");
            Assert.False(EngineHost.QuitRequested);
            Game.Do("wait 0.3");
            Assert.True(EngineHost.QuitRequested);
        }
    }
}
