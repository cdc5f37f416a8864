/*
 * Tests for user-defined targets, virtual buttons and object recognition. Each test starts the
 * game with a target type and drives the tracker with commands such as quality, found, lost and
 * vbutton. It then checks the objects under TargetsHandler, the models placed on them, and the UI
 * that follows tracking.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using _Platform;
using GartaLin;
using Xunit;

namespace Tests
{
    /// <summary>J11 user-defined targets, J12 virtual buttons, J18 object recognition.</summary>
    public class TargetTests
    {
        /// <summary>
        /// The button is looked up fresh on each read, so it reflects the current builder UI.
        /// </summary>
        static Button BuildButton { get { return Game.Find("TargetBuilderUI/BuildButton").GetComponent<Button>(); } }

        static void Build()
        {
            // Quality is set to HIGH first because the button is only interactable at that level.
            // The one-second wait lets the new target appear.
            Game.Do("quality HIGH", "click TargetBuilderUI/BuildButton", "wait 1");
        }

        [Fact]
        public void FrameQualityColoursTheBuildButtonAndABuildMakesATargetWithARandomModel()
        {
            Game.Start(type: VuforiaSDKHandler.TargetType.UserDefinedType);
            Assert.True(Game.Find("TargetBuilderUI").activeSelf);
            Assert.True(Game.Find("ToolBoxPanel/Grid/ToggleUDT").activeSelf);
            // Null means no GetRecognizableButton clone was spawned in this mode.
            Assert.Null(Game.Find("GetRecognizableButton(Clone)"));
            Assert.False(BuildButton.interactable);

            Game.Do("quality LOW");
            Assert.Equal(Color.red, BuildButton.GetComponent<Image>().color);
            Game.Do("quality NONE");
            // NONE turns the button grey, and LOW and MEDIUM turn it red. HIGH turns it green and
            // is the one level that enables it.
            Assert.Equal(Color.gray, BuildButton.GetComponent<Image>().color);
            Game.Do("quality MEDIUM");
            Assert.Equal(Color.red, BuildButton.GetComponent<Image>().color);
            Assert.False(BuildButton.interactable);
            Game.Do("quality HIGH");
            Assert.Equal(Color.green, BuildButton.GetComponent<Image>().color);
            Assert.True(BuildButton.interactable);

            Game.Do("click TargetBuilderUI/BuildButton", "wait 1");
            var target = Game.Find("TargetsHandler/UserDefinedTarget_1");
            Assert.NotNull(target);
            var model = target.transform.GetChild(0).gameObject;
            Assert.NotNull(Load3DModelInfosAsset.Instance.GetInfo(model.name));
            // The model is created hidden under the new target and only shows once the target is
            // found.
            Assert.False(model.activeSelf);
            Assert.False(Game.Find("TargetBuilderUI").activeSelf);
            Assert.True(Game.Logged("UserDefinedTargetBuildingBehaviour.StartScanning()"));

            Game.Do("found UserDefinedTarget_1", "wait 1");
            Assert.True(model.activeSelf);
            // Once found, the built target becomes TopFrontTrackingObj, which observe mode reads
            // below.
            Assert.Same(target, VuforiaSDKHandler.Instance.TopFrontTrackingObj);
            Assert.True(RightButtonsHandler.Instance.gameObject.activeSelf);

            // The observe viewer knows the built target's model.
            Game.Do("click ToolBoxPanel/Grid/ToggleViewMode", "wait 1");
            Assert.Equal(model.name, ARObserveHandler.Instance.CurrentTargetObj.name);
            Assert.Empty(Game.Errors());
        }

        [Fact]
        public void UdtToggleShowsTheBuilderAndTheOldestTargetGoesAtTheLimit()
        {
            Game.Start(type: VuforiaSDKHandler.TargetType.UserDefinedType);
            Build();
            // The five builds here follow the first, making six in all. The remaining children
            // start at _2, so at most five targets are kept and the oldest, _1, was removed.
            for (int i = 2; i <= 6; i++)
            {
                Game.Do("click ToolBoxPanel/Grid/ToggleUDT");
                Assert.True(Game.Find("TargetBuilderUI").activeSelf);
                Build();
            }
            var names = Game.Find("TargetsHandler").transform.Cast<Transform>().Select(t => t.name).ToArray();
            Assert.Equal(new[] { "UserDefinedTarget_2", "UserDefinedTarget_3", "UserDefinedTarget_4", "UserDefinedTarget_5", "UserDefinedTarget_6" }, names);
            Game.Do("found UserDefinedTarget_6", "wait 1");
            // The newest target still has its model shown when found, even after the oldest was
            // dropped.
            Assert.True(Game.Find("UserDefinedTarget_6").transform.GetChild(0).gameObject.activeSelf);
        }

        /// <summary>
        /// The handler broadcasts by method name, so these private methods receive the calls and
        /// count them.
        /// </summary>
        class Receiver : MonoBehaviour
        {
            public int pressed, released;
            void HandleVirtualButtonPressed() { pressed++; }
            void HandleVirtualButtonReleased() { released++; }
        }

        [Fact]
        public void VirtualButtonSwapsItsMaterialAndBroadcastsPressAndDelayedRelease()
        {
            Game.Start();
            Game.Do("found Stones", "wait 1");
            // The target's model is placed in the scene under it, scaled as the handler scales a model it makes.
            var lion = Game.Find("ImageTarget_Stones/Lion");
            Assert.True(lion.activeSelf);
            // 0.2 is the expected scale of this handler-made model, compared to three decimal
            // places.
            Assert.Equal(0.2f, lion.transform.localScale.x, 3);
            // The Lion becomes the controller's player transform, so movement controls act on the
            // tracked model.
            Assert.Same(lion.transform, Controller3DExample.Instance.PlayerTransform);
            var handler = Object.FindObjectOfType<VirtualButtonEventHandlerEx>();
            var receiver = handler.gameObject.AddComponent<Receiver>();
            var renderer = Game.Find("VirtualButton_Roar").GetComponent<Renderer>();

            Game.Do("vbutton Roar down");
            // Pressing swaps in the pressed material and sends the press message at once.
            Assert.Equal("VirtualButtonPressed", renderer.material.name);
            Assert.Equal(1, receiver.pressed);
            Game.Do("vbutton Roar up");
            Assert.Equal("VirtualButtonDefault", renderer.material.name);
            // Releasing swaps the material back at once, but the release message is delayed: the
            // count is still 0 here and becomes 1 half a second later.
            Assert.Equal(0, receiver.released);
            Game.Do("wait 0.5");
            Assert.Equal(1, receiver.released);

            // A press before the delay ends cancels the pending release.
            Game.Do("vbutton Roar down", "vbutton Roar up", "vbutton Roar down", "wait 0.5");
            // Trace: down makes pressed 2, up schedules a release, and the second down within the
            // delay makes pressed 3 and cancels that release, so released stays 1.
            Assert.Equal(1, receiver.released);
            Assert.Equal(3, receiver.pressed);
            Assert.Empty(Game.Errors());
        }

        [Fact]
        public void ObjectTargetsUseTheObjectDataSetAndShowTheirModels()
        {
            Game.Start(type: VuforiaSDKHandler.TargetType.ObjectReco);
            // ObjectReco selects the GartaLin_OT data set, and the log confirms that it was
            // loaded.
            Assert.Equal("GartaLin_OT", VuforiaSDKHandler.Instance.DataSetName);
            Assert.True(Game.Logged("DataSet.Load(), name:GartaLin_OT"));
            Game.Do("found DinoFigure", "wait 1");
            var model = Game.Find("TargetsHandler/ObjectRecoTarget_DinoFigure/Triceratops");
            Assert.True(model.activeSelf);
            // Object-target models are expected at scale 0.25, compared with 0.2 on the image
            // target and 0.3 in the viewer.
            Assert.Equal(0.25f, model.transform.localScale.x, 3);
            Game.Do("lost DinoFigure");
            // Lost hides the model at once, with no wait needed.
            Assert.False(model.activeSelf);
            Assert.Empty(Game.Errors());
        }

        [Fact]
        public void ObjectRecognitionLogsAnErrorForAnotherProduct()
        {
            EngineHost.Reset();
            Game.Log.Clear();
            try
            {
                // Product is static configuration shared by all tests. The finally block restores
                // DinoApp_B and resets the engine even when an assert fails.
                GartaLinConfig.Product = GartaLinConfig._Product.App_Raise_and_Catch;
                var cam = new GameObject("ARCamera");
                cam.AddComponent<Camera>();
                cam.AddComponent<VuforiaSDKHandler>().targetType = VuforiaSDKHandler.TargetType.ObjectReco;
                new GameObject("TargetsHandler").AddComponent<ObjectRecoTargetsHandlerEx>();
                // For this product the handler picks VuforiaMars_Object_OT and logs at least one
                // error.
                Assert.Equal("VuforiaMars_Object_OT", VuforiaSDKHandler.Instance.DataSetName);
                Assert.NotEmpty(Game.Errors());
            }
            finally
            {
                GartaLinConfig.Product = GartaLinConfig._Product.DinoApp_B;
                EngineHost.Reset();
            }
        }
    }
}
