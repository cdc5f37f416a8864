/*
 * Drives the booted game to check tracking, animal actions and the joystick. Scripted events
 * report targets found and lost, and each test reads the model created under an image target
 * through its GameObject and AnimatorFSM. Assertions follow status, life, animator states and
 * positions over simulated time. They also check the scan line, joystick canvas, right buttons and
 * video ads that tracking switches on and off. Some tests step frames one at a time or build extra
 * objects to reach cases the event script cannot.
 */
using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.Advertisements;
using _Platform;
using Xunit;

namespace Tests
{
    /// <summary>J3 tracking, J4 animal actions, J5 joystick.</summary>
    public class PlayTests
    {
        /// <summary>
        /// The model is created as the first child of the image target once the target is found.
        /// </summary>
        static GameObject Model(string target) { return Game.Find("TargetsHandler/ImageTarget_" + target).transform.GetChild(0).gameObject; }
        static AnimatorFSM Fsm(string target) { return Model(target).GetComponent<AnimatorFSM>(); }
        /// <summary>
        /// activeInHierarchy counts an object as hidden when any of its parents is inactive, not
        /// only when the object itself is switched off.
        /// </summary>
        static bool Shows(string path) { return Game.Find(path).activeInHierarchy; }

        [Fact]
        public void FoundTargetShowsItsScaledModelAndLostHidesIt()
        {
            Game.Start();
            Game.Do("found TRex", "wait 1");

            var model = Model("TRex");
            Assert.Equal("TRex", model.name);
            Assert.True(model.activeSelf);
            Assert.Equal(0.3f, model.transform.localScale.x, 3);   // the model's ARScale times the target's
            Assert.False(Shows("ScanLine/Line"));
            Assert.True(Shows("Ultimate UI Canvas_Platform"));
            Assert.True(RightButtonsHandler.Instance.gameObject.activeSelf);
            Assert.Same(model.transform, Controller3DExample.Instance.PlayerTransform);

            // The most recently found target becomes the top one. Losing it falls back to the
            // target still tracked, and the joystick canvas stays shown while a target remains.
            Game.Do("found Eagle", "wait 1");
            Assert.Equal("ImageTarget_Eagle", VuforiaSDKHandler.Instance.TopFrontTrackingObj.name);
            Game.Do("lost Eagle");
            Assert.Equal("ImageTarget_TRex", VuforiaSDKHandler.Instance.TopFrontTrackingObj.name);
            Assert.True(Shows("Ultimate UI Canvas_Platform"));

            // Losing the last target clears the top target, hides the model, the joystick canvas
            // and the right buttons, and brings the scan line back.
            Game.Do("lost TRex");
            Assert.Null(VuforiaSDKHandler.Instance.TopFrontTrackingObj);
            Assert.False(model.activeSelf);
            Assert.True(Shows("ScanLine/Line"));
            Assert.False(Shows("Ultimate UI Canvas_Platform"));
            Assert.False(RightButtonsHandler.Instance.gameObject.activeSelf);
            Assert.Empty(Game.Errors());
        }

        [Fact]
        public void TargetFoundBeforeReadyIsDropped()
        {
            Application.systemLanguage = SystemLanguage.English;
            // Booting without RunUntilStarted and stepping one frame at a time stops at a moment
            // when the image target is already active but the handler is not yet ready.
            Example.Host.Boot();
            while (BaseTargetsHandler.Instance == null || !Game.Find("TargetsHandler/ImageTarget_TRex").activeSelf) EngineHost.Step();
            Assert.False(BaseTargetsHandler.Instance.IsReady);
            Game.Do("found TRex", "wait 1");
            // A found event at that moment is dropped: no model is created under the target, even
            // a second later.
            Assert.Equal(0, Game.Find("TargetsHandler/ImageTarget_TRex").transform.childCount);
        }

        [Fact]
        public void VideoAdShowsTwoSecondsAfterTheLastTargetIsLostOnceItsIntervalHasPassed()
        {
            Game.Start();
            Advertisement.Shows.Clear();
            Game.Do("found TRex", "wait 1", "lost TRex", "wait 2.5");
            // The first time only sets the next slot, an interval away.
            Assert.Empty(Advertisement.Shows);
            var next = DateTime.Parse(PlayerPrefs.GetString(GartaLin.UnityAdsEx.key_AdsViewDateTime));
            // The slot is about three minutes ahead, and the range allows six seconds either way.
            Assert.InRange((next - DateTime.Now).TotalMinutes, 2.9, 3.1);

            // Moving the slot a minute into the past makes a show due once the last target is
            // lost.
            PlayerPrefs.SetString(GartaLin.UnityAdsEx.key_AdsViewDateTime, DateTime.Now.AddMinutes(-1).ToString());
            Game.Do("found TRex", "wait 1", "found Cow", "lost TRex", "wait 2.5");
            Assert.Empty(Advertisement.Shows);   // a target is still tracked
            Game.Do("lost Cow", "wait 1");
            // One second after the last loss there has been no show yet; by 2.5 seconds there has
            // been exactly one.
            Assert.Empty(Advertisement.Shows);
            Game.Do("wait 1.5");
            Assert.Equal(new[] { "" }, Advertisement.Shows);
        }

        [Fact]
        public void RightButtonsSetTheTopModelsStateAndItReturnsToIdle()
        {
            Game.Start();
            Game.Do("found TRex", "wait 1");
            var fsm = Fsm("TRex");
            Assert.Equal(AnimatorFSM._Status.Idle, fsm.Status);

            Game.Do("click RightButtons/ButtonEat");
            Assert.Equal(AnimatorFSM._Status.Eat, fsm.Status);
            // The Eat status is also written to the Animator's integer parameter "status" as 5,
            // matching the Eat(5) state entered half a second later.
            Assert.Equal(5, fsm.GetComponent<Animator>().GetInteger("status"));
            Game.Do("wait 0.5");
            Assert.True(fsm.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("Eat(5)"));
            Game.Do("wait 1.5");
            Assert.Equal(AnimatorFSM._Status.Idle, fsm.Status);

            Game.Do("click RightButtons/ButtonAttack", "wait 0.2");
            Assert.Equal(AnimatorFSM._Status.Attack, fsm.Status);
            // The attack state's suffix equals the Animator's "attack" integer, so that parameter
            // selects one of the three attack animations.
            Assert.StartsWith("Attack(1)_" + fsm.GetComponent<Animator>().GetInteger("attack"), CurrentState(fsm));
            Game.Do("wait 1.5");
            Assert.Equal(AnimatorFSM._Status.Idle, fsm.Status);

            Game.Do("click RightButtons/ButtonRoar", "wait 0.2");
            Assert.Equal(AnimatorFSM._Status.Roar, fsm.Status);
            // A roar with a clip plays it through PlayOneShot, which the host logs.
            Assert.True(Game.Logged("AudioSource.PlayOneShot(), clip:Roar"));
            Game.Do("wait 1.5");
            Assert.Equal(AnimatorFSM._Status.Idle, fsm.Status);
            Assert.Empty(Game.Errors());
        }

        /// <summary>
        /// Returns the name of whichever of the three attack states is current on layer 0. When
        /// none is current, the StartsWith check fails.
        /// </summary>
        static string CurrentState(AnimatorFSM fsm)
        {
            var info = fsm.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0);
            foreach (var name in new[] { "Attack(1)_0", "Attack(1)_1", "Attack(1)_2" }) if (info.IsName(name)) return name;
            return "";
        }

        [Fact]
        public void RoarWithoutAClipWarnsAndEachSpeciesHasItsOwnTestKeys()
        {
            Game.Start();
            Game.Do("found Cow", "found Eagle", "wait 1");
            var cow = Fsm("Cow");
            var eagle = Fsm("Eagle");
            // The same key reaches every tracked model, and each species' FSM decides what it
            // does.
            Game.Do("key Alpha6", "wait 0.2");
            Assert.Equal(AnimatorFSM._Status.Roar, cow.Status);       // DomesticAnimalFSM: 6 roars
            Assert.Equal(AnimatorFSM._Status.Roar, eagle.Status);     // BirdFSM: 6 roars too
            // A roar without a clip logs this warning instead of playing a sound.
            Assert.True(Game.Logged("AnimatorFSM.Roar(), there is no roarClip"));
            // Key 3 differs by species: the Cow walks back while the Eagle starts to take off.
            Game.Do("wait 2", "key Alpha3", "wait 0.1");
            Assert.Equal(AnimatorFSM._Status.WalkBack, cow.Status);
            Assert.Equal(AnimatorFSM._Status.Fly_Start, eagle.Status);
            Game.Do("wait 1.5");
            Assert.Equal(AnimatorFSM._Status.Fly, eagle.Status);      // take-off hands over to flight
        }

        [Fact]
        public void HitsLowerLifeToInjureThenDeathStoredAsZeroAndRisesAreSilent()
        {
            Game.Start();
            Game.Do("found Cow", "wait 1");
            var cow = Fsm("Cow");
            Assert.Equal(100, cow.Life);

            // Key 8 hits the Cow for 20, so life goes from 100 to 80 and it plays Injure. It
            // returns to Idle 1.5 seconds later.
            Game.Do("key Alpha8");
            Assert.Equal(80, cow.Life);
            Assert.Equal(AnimatorFSM._Status.Injure, cow.Status);
            Game.Do("wait 1.5");
            Assert.Equal(AnimatorFSM._Status.Idle, cow.Status);

            cow.Life = 150;
            Assert.Equal(150, cow.Life);
            Assert.Equal(AnimatorFSM._Status.Idle, cow.Status);

            // 200 damage on 150 life would leave -50, but life is stored as 0 and the status
            // becomes Death.
            cow.ApplyDamange(200);
            Assert.Equal(0, cow.Life);
            Assert.Equal(AnimatorFSM._Status.Death, cow.Status);
        }

        [Fact]
        public void JoystickWalksBelowPointSixAndRunsFasterFromIt()
        {
            Game.Start();
            Game.Do("found TRex", "wait 1");
            var fsm = Fsm("TRex");
            var model = fsm.transform;

            // At x 0.5 the model walks, covering WALK_SPEED in one second.
            Game.Do("joystick 0.5 0");
            Assert.Equal(AnimatorFSM._Status.Walk, fsm.Status);
            var start = model.localPosition;
            Game.Do("wait 1");
            float walked = (model.localPosition - start).magnitude;
            Assert.Equal(Controller3DExample.WALK_SPEED, walked, 2);

            // 0.6 already counts as running, and running covers 1.4 times WALK_SPEED per second.
            Game.Do("joystick 0.6 0");
            Assert.Equal(AnimatorFSM._Status.Run, fsm.Status);
            start = model.localPosition;
            Game.Do("wait 1");
            Assert.Equal(Controller3DExample.WALK_SPEED * 1.4f, (model.localPosition - start).magnitude, 2);

            // Movement is relative to the AR camera: pushing right moves the model to the camera's right.
            var cam = VuforiaSDKHandler.Instance.ARCamera.transform;
            Assert.True(Vector3.Dot(model.position - model.parent.position, cam.right) > 0.1f);
            // The model also turns to face the camera's right, the direction of the push.
            Assert.True(Vector3.Dot(model.forward, cam.right) > 0.9f);

            Game.Do("joystick 0 0");
            Assert.Equal(AnimatorFSM._Status.Idle, fsm.Status);
            start = model.localPosition;
            Game.Do("wait 0.5");
            Assert.Equal(start, model.localPosition);
        }

        [Fact]
        public void FlierTakesOffRisesAndLandsOnRelease()
        {
            Game.Start();
            Game.Do("found Eagle", "wait 1");
            var fsm = Fsm("Eagle");

            // Pushing up makes a flier take off, and after four seconds it flies at a height of
            // 0.5 local units.
            Game.Do("joystick 0 0.5");
            Assert.Equal(AnimatorFSM._Status.Fly_Start, fsm.Status);
            Game.Do("wait 4");
            Assert.Equal(AnimatorFSM._Status.Fly, fsm.Status);
            Assert.Equal(0.5f, fsm.transform.localPosition.y, 2);

            // Releasing starts the landing, which reaches height 0 and Idle within two seconds.
            Game.Do("joystick 0 0");
            Assert.Equal(AnimatorFSM._Status.Fly_End, fsm.Status);
            Game.Do("wait 2");
            Assert.Equal(0f, fsm.transform.localPosition.y);
            Assert.Equal(AnimatorFSM._Status.Idle, fsm.Status);
        }

        [Fact]
        public void JoystickStaysDisabledWhileAnyDisableIsHeld()
        {
            Game.Start();
            Game.Do("found TRex", "wait 1");
            var raycaster = Game.Find("Ultimate UI Canvas_Platform").GetComponent<UnityEngine.UI.GraphicRaycaster>();
            Assert.True(raycaster.enabled);
            Game.Do("click ToolBoxPanel/ButtonHide");   // the panel slides back in and stays shown
            // The click turns the joystick canvas's raycaster off, and it stays off after the
            // panel has settled, so joystick input leaves the model Idle.
            Assert.False(raycaster.enabled);
            Game.Do("wait 1");
            Assert.False(raycaster.enabled);
            Game.Do("joystick 0.5 0");
            Assert.Equal(AnimatorFSM._Status.Idle, Fsm("TRex").Status);

            // A second click lifts the hold: the raycaster is back on and the same input walks the
            // model.
            Game.Do("click ToolBoxPanel/ButtonHide", "wait 1");
            Assert.True(raycaster.enabled);
            Game.Do("joystick 0.5 0");
            Assert.Equal(AnimatorFSM._Status.Walk, Fsm("TRex").Status);
        }

        [Fact]
        public void UserInteractionComesBackWithoutAJoystick()
        {
            Game.Start();
            // Destroy takes effect at the end of the frame, so the short wait removes the joystick
            // canvas before the calls below.
            UnityEngine.Object.Destroy(Game.Find("Ultimate UI Canvas_Platform"));
            Game.Do("wait 0.1");
            var uiCamera = _Platform.UIManager.Instance._UICamera;
            // Disabling and re-enabling user interaction still switches the UI camera when no
            // joystick is present.
            GartaLin.GlobalObjectUtilities.Instance.DisableUserInteraction(true);
            Assert.False(uiCamera.enabled);
            GartaLin.GlobalObjectUtilities.Instance.DisableUserInteraction(false);
            Assert.True(uiCamera.enabled);
        }

        [Fact]
        public void ADestroyedSecondJoystickNoLongerFollowsTracking()
        {
            Game.Start();
            var copy = UnityEngine.Object.Instantiate(Game.Find("Ultimate UI Canvas_Platform"));
            copy.SetActive(true);   // its joystick finds one live already and removes itself
            Game.Do("wait 0.1");
            copy.SetActive(false);
            Game.Log.Clear();

            Game.Do("found TRex", "wait 1");
            // A single tracking-change log line shows that only the original joystick reacted to
            // the found target.
            Assert.Single(Game.Log, l => l.Contains("UltimateJoystick.OnTrackableStateChanged()"));
            Assert.False(copy.activeSelf);
            Assert.True(Shows("Ultimate UI Canvas_Platform"));
        }
    }
}
