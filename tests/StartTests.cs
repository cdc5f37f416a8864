/*
 * Tests for boot and language lookup, run through the Game and EngineHost test helpers. Each test
 * starts or resets the engine, moves simulated time forward with Game.Do or EngineHost steps, then
 * checks scenes, singleton instances, UI objects and the captured log. The boot tests check that
 * GartaLin subclasses fill the _Platform singleton slots and that no errors were logged. The
 * language tests feed word tables and check which translation GetWord returns for the device
 * language.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using _Platform;
using Xunit;

namespace Tests
{
    /// <summary>J1 start and J2 language.</summary>
    public class StartTests
    {
        [Fact]
        public void StartBootsThroughTheSplashIntoTheReadyGartaLinScene()
        {
            // Game.Start is expected to return only after the splash has handed over to GartaLin,
            // so every assertion below reads settled state.
            Game.Start();

            Assert.Equal("GartaLin", SceneManager.GetActiveScene().name);
            Assert.True(BaseTargetsHandler.Instance.IsReady);
            // IsType checks the exact runtime type, so these lines prove that each _Platform
            // singleton slot holds the GartaLin subclass and not the base class.
            Assert.IsType<GartaLin.UIManager>(_Platform.UIManager.Instance);
            Assert.IsType<GartaLin.ToolBoxHandlerEx>(ToolBoxHandler.Instance);
            Assert.IsType<GartaLin.RightButtonsHandlerEx>(RightButtonsHandler.Instance);
            Assert.IsType<GartaLin.UnityAdsEx>(UnityAds.Instance);
            Assert.IsType<GartaLin.Controller3DExampleEx>(Controller3DExample.Instance);
            Assert.IsType<GartaLin.BGMManagerEx>(BGMManager.Instance);
            Assert.IsType<GartaLin.SFXManagerEx>(SFXManager.Instance);
            Assert.True(AssetBundleManagerEx.IsInitialized);
            Assert.Equal("AssetBundles/", BaseConfig.AssetBundleURL);
            Assert.True(Game.Logged("(9/9)"));
            Assert.True(Game.Logged("BaseTargetsHandler is READY"));
            Assert.NotNull(Game.Find("TargetsHandler/ImageTarget_TRex"));
            Assert.True(Game.Find("ScanLine/Line").activeSelf);
            // The toolbox shows, then slides away after a second.
            Assert.True(ToolBoxHandler.Instance.gameObject.activeSelf);
            // A tweenFactor of 1 is the end of the slide, with the panel moved away.
            Assert.Equal(1f, ToolBoxHandler.Instance.GetComponent<TweenPosition>().tweenFactor);
            Assert.Empty(Game.Errors());
        }

        [Fact]
        public void ASecondBootstrapperRemovesItselfAndLeavesTheRunningOneAlone()
        {
            Game.Start();
            var ui = _Platform.UIManager.Instance;
            new GameObject("copy").AddComponent<GartaLin.GlobalObjectUtilities>();
            Game.Do("wait 0.1");
            // The log is cleared here, so the READY line checked after the reload must come from
            // the reload and not from the first boot.
            Game.Log.Clear();

            SceneManager.LoadScene("GartaLin");
            Game.Do("wait 3");
            Assert.Same(ui, _Platform.UIManager.Instance);
            Assert.True(Game.Logged("BaseTargetsHandler is READY"));
            Assert.Empty(Game.Errors());
        }

        [Fact]
        public void SplashShowsTheLandscapeTextureAndTranslatedLabelsThenLoadsTheNextScene()
        {
            Application.systemLanguage = SystemLanguage.Korean;
            Example.Host.Boot();
            UITexture bg = null;
            // The loop steps at most 200 frames and stops once the splash exists and the language
            // parse is Done. If that never happens, bg stays null and the asserts below fail.
            for (int i = 0; i < 200 && bg == null; i++)
            {
                EngineHost.Step();
                var splash = Object.FindObjectOfType<GartaLin.SplashUIHandlerEx>();
                if (splash != null && XmlParser_Language.Instance.ParsingPhase == XmlParser_Language._Phase.Done)
                    bg = splash.transform.Find("bg").GetComponent<UITexture>();
            }
            EngineHost.Step();
            Assert.Equal("Landscape", bg.mainTexture.name);
            Assert.Equal("로딩 중...", bg.transform.parent.Find("Label_Loading").GetComponent<UILabel>().text);
            // The splash is still up at this point. After 3.5 more seconds of simulated time,
            // GartaLin must be the active scene.
            Assert.Equal("Prerequiste", SceneManager.GetActiveScene().name);
            EngineHost.Run(3.5f);
            Assert.Equal("GartaLin", SceneManager.GetActiveScene().name);
        }

        [Fact]
        public void GetWordGivesTheDeviceLanguageAndFallsBackToEnglishOrTheKey()
        {
            Game.Start(language: SystemLanguage.Chinese);
            Assert.Equal("确定", XmlParser_Language.GetWord("Ok"));
            Assert.Equal("观察模式", XmlParser_Language.GetWord("Observe mode"));
            Assert.Equal("No such key", XmlParser_Language.GetWord("No such key"));

            Game.Start(language: SystemLanguage.Japanese);
            // Japanese has no entry of its own here, so the English word is returned, and the key
            // Prefaring maps to Preparing.
            Assert.Equal("Preparing", XmlParser_Language.GetWord("Prefaring"));
            Assert.Equal("Ok", Game.Find("CommonDlg/ButtonOk/Label").GetComponent<UILabel>().text);
        }

        [Fact]
        public void LateDuplicateIsLoggedAndSkipped()
        {
            EngineHost.Reset();
            Application.systemLanguage = SystemLanguage.English;
            Game.Log.Clear();
            var go = new GameObject("Language");
            // The object is built inactive so that both XML assets can be assigned before
            // activation starts the parse.
            go.SetActive(false);
            var parser = go.AddComponent<XmlParser_Language>();
            parser.EarlyLanguageXml = Text("<Words><Word><Key>Ok</Key><Eng>Okay</Eng><Kor>확인</Kor><Chn>确定</Chn></Word></Words>");
            parser.LateLanguageXml = Text("<Words><Word><Key>Ok</Key><Eng>Late</Eng><Kor>-</Kor><Chn>-</Chn></Word>"
                + "<Word><Key>Yes</Key><Eng>Yes!</Eng><Kor>예</Kor><Chn>是</Chn></Word></Words>");
            go.SetActive(true);
            // Right after activation only the early table has been taken in; the late one is
            // parsed during the following half second.
            Assert.Equal(XmlParser_Language._Phase.Early, parser.ParsingPhase);
            EngineHost.Run(0.5f);

            Assert.Equal(XmlParser_Language._Phase.Done, parser.ParsingPhase);
            Assert.Equal("Okay", XmlParser_Language.GetWord("Ok"));
            Assert.Equal("Yes!", XmlParser_Language.GetWord("Yes"));
            // The late table's Ok repeats an early key. The early Okay wins, one error naming
            // keyword:Ok is logged, and the late-only Yes is still added.
            Assert.Single(Game.Errors(), e => e.Contains("keyword:Ok"));
        }

        [Fact]
        public void SceneLoadsReachTheUIManagerAfterTheParse()
        {
            // fourScenes starts the build that opens on MainMenu, where the toolbox and right
            // buttons stay hidden.
            Game.Start(fourScenes: true);
            Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
            Assert.False(ToolBoxHandler.Instance.gameObject.activeSelf);
            Assert.False(RightButtonsHandler.Instance.gameObject.activeSelf);
            Assert.True(Game.Logged("GartaLin.UIManager._OnSceneLoaded(), scene:MainMenu"));
            Assert.Empty(Game.Errors());
        }

        /// <summary>
        /// Wraps an XML string in a TextAsset for the parser's early and late inputs.
        /// </summary>
        static TextAsset Text(string xml) { return new TextAsset(xml); }
    }
}
