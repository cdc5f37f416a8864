/*
 * Each test boots the game, reports targets as found and switches gun mode on from the toolbox. It
 * then fires by pressing, holding and releasing the fire button. Assertions read three things, all
 * found by hierarchy path: the model's AnimatorFSM for life and status, a gun's
 * ArmControllerScriptEx for ammo and magazines, and the gun panel's UILabels. The last test builds
 * a gun component by hand to check how its settings follow its weapon type.
 */
using System.Linq;
using UnityEngine;
using _Platform;
using GartaLin;
using _UltimateJoystick;
using Xunit;

namespace Tests
{
    /// <summary>J9 gun mode.</summary>
    public class GunTests
    {
        /// <summary>
        /// The model is the first child of the image target, so this works only after that target
        /// has been found and its model created.
        /// </summary>
        static AnimatorFSM Fsm(string target) { return Game.Find("TargetsHandler/ImageTarget_" + target).transform.GetChild(0).GetComponent<AnimatorFSM>(); }
        static ArmControllerScriptEx Gun(string name) { return Game.Find("ARCamera/Arms/" + name).GetComponent<ArmControllerScriptEx>(); }
        static string Label(string path) { return Game.Find("Low Poly FPS Pack Panel_GartaLin/" + path).GetComponent<UILabel>().text; }

        /// <summary>
        /// Targets are reported before gun mode is switched on. The waits give the models one
        /// second and the mode switch half a second of simulated time.
        /// </summary>
        static void StartInGunMode(params string[] targets)
        {
            Game.Start();
            foreach (var t in targets) Game.Do("found " + t);
            Game.Do("wait 1", "click ToolBoxPanel/Grid/ToggleGunMode", "wait 0.5");
        }

        /// <summary>
        /// Press, wait and release are separate events, so even a zero hold fires one shot. A
        /// longer hold keeps an automatic gun firing.
        /// </summary>
        static void Fire(float hold = 0) { Game.Do("press ButtonFire", "wait " + hold, "release ButtonFire"); }

        [Fact]
        public void GunModeShowsTheArmsAndShootingTheModelBloodiesAndHurtsIt()
        {
            StartInGunMode("TRex");
            var fsm = Fsm("TRex");
            Assert.True(Game.Find("ARCamera/Arms").activeSelf);
            Assert.True(Game.Find("Low Poly FPS Pack Panel_GartaLin").activeSelf);
            Assert.False(UltimateJoystickEx.Instance.gameObject.activeSelf);
            Assert.False(RightButtonsHandler.Instance.transform.parent.gameObject.activeSelf);
            Assert.False(Game.Find("ScanLine/Line").activeSelf);
            Assert.False(Game.Find("GetRecognizableButton(Clone)").activeSelf);
            Assert.False(Game.Find("ToolBoxPanel/Grid/ToggleViewMode").activeSelf);
            Assert.True(fsm.GetComponent<BoxCollider>().enabled);
            Assert.Equal("/12", Label("Label_TotalAmmo"));

            // Each handgun hit takes 50 life here. The first shot takes 200 to 150, and three more
            // reach 0, while the magazine goes from 12 to 11 and then 8.
            Fire();
            Assert.Equal(150, fsm.Life);
            Assert.Equal(AnimatorFSM._Status.Injure, fsm.Status);
            Assert.NotNull(fsm.transform.Find("Blood(Clone)"));
            Assert.Equal("11", Label("Label_LeftAmmo"));
            Game.Do("wait 0.5");
            Fire();
            Fire();
            Fire();
            Assert.Equal(0, fsm.Life);
            Assert.Equal(AnimatorFSM._Status.Death, fsm.Status);
            Assert.Equal("8", Label("Label_LeftAmmo"));

            // Switching gun mode off brings the normal controls back and disables the model's
            // BoxCollider again.
            Game.Do("click ToolBoxPanel/Grid/ToggleGunMode", "wait 0.5");
            Assert.False(Game.Find("ARCamera/Arms").activeSelf);
            Assert.False(Game.Find("Low Poly FPS Pack Panel_GartaLin").activeSelf);
            Assert.True(UltimateJoystickEx.Instance.gameObject.activeSelf);
            Assert.True(RightButtonsHandler.Instance.transform.parent.gameObject.activeSelf);
            Assert.True(Game.Find("ToolBoxPanel/Grid/ToggleViewMode").activeSelf);
            Assert.False(fsm.GetComponent<BoxCollider>().enabled);
            Assert.Empty(Game.Errors());
        }

        [Fact]
        public void ScanLineStaysHiddenInGunModeAndReturnsWithoutATarget()
        {
            StartInGunMode();
            Assert.False(Game.Find("ScanLine/Line").activeSelf);
            Game.Do("found TRex", "wait 1", "lost TRex");
            Assert.False(Game.Find("ScanLine/Line").activeSelf);
            // Leaving gun mode after the target is lost brings back the scan line and its button.
            Game.Do("click ToolBoxPanel/Grid/ToggleGunMode");
            Assert.True(Game.Find("ScanLine/Line").activeSelf);
            Assert.True(Game.Find("GetRecognizableButton(Clone)").activeSelf);
        }

        [Fact]
        public void ChangeGunCyclesTheGunsAndTheirIcon()
        {
            StartInGunMode("TRex");
            var icon = Game.Find("ButtonChangeGun/UISprite_Gun").GetComponent<UISprite>();
            // Each click steps from the handgun through this order and back to the handgun. Only
            // the selected gun stays active under Arms.
            foreach (var name in new[] { "Shotgun", "AssultRifle", "Bazooka", "Handgun" })
            {
                Game.Do("click ButtonChangeGun");
                Assert.Equal(name, icon.spriteName);
                Assert.Equal(name, GunSwitchScript.Instance.currentGunObject.name);
                Assert.Equal(1, Game.Find("ARCamera/Arms").transform.Cast<Transform>().Count(t => t.gameObject.activeSelf));
            }
            // A number key selects a gun directly, and the total label shows the rifle's magazine
            // of 30.
            Game.Do("key Alpha3");
            Assert.Equal("AssultRifle", GunSwitchScript.Instance.currentGunObject.name);
            Assert.Equal("/30", Label("Label_TotalAmmo"));
        }

        [Fact]
        public void AutomaticGunRepeatsAtItsFireRateWhileHeldAndStopsWhenEmpty()
        {
            StartInGunMode("TRex");
            Game.Do("click ButtonChangeGun", "click ButtonChangeGun");
            var rifle = Gun("AssultRifle");
            Fire(1);
            // Holding for one second from a full 30 leaves about 20, so the rifle fires about ten
            // rounds a second. The range allows one shot either way for frame timing.
            Assert.InRange(rifle.currentAmmo, 19, 21);
            int left = rifle.currentAmmo;
            Game.Do("wait 0.5");
            // Releasing stops the fire: half a second later the count has not changed.
            Assert.Equal(left, rifle.currentAmmo);

            // Three more seconds would need about 30 rounds with only about 20 left. The magazine
            // empties and stays at 0, and the next press is refused and logged.
            Fire(3);
            Assert.Equal(0, rifle.currentAmmo);
            Assert.Equal("0", Label("Label_LeftAmmo"));
            Fire(0.5f);
            Assert.Equal(0, rifle.currentAmmo);
            Assert.True(Game.Logged("Ignore Fire for outOfAmmo"));
        }

        [Fact]
        public void ShotgunFiresItsPellets()
        {
            StartInGunMode("TRex");
            Game.Do("click ButtonChangeGun");
            // Clearing the log leaves only this single shell's "_life:" lines. At least four of
            // them, plus the TRex dropping from 200 to 0, show several pellets hitting.
            Game.Log.Clear();
            Fire();
            Assert.Equal(0, Fsm("TRex").Life);
            Assert.True(Game.Log.Count(l => l.Contains("_life:")) >= 4);
            Assert.Equal(5, Gun("Shotgun").currentAmmo);
        }

        [Fact]
        public void BazookaProjectileExplodesOnTheGroundAndDamagesModelsInItsRadius()
        {
            StartInGunMode("Cow", "TRex");
            // The top model stands a metre aside; the rocket bursts on the Cow's ground, out of its reach.
            var trex = Fsm("TRex");
            trex.transform.parent.position += VuforiaSDKHandler.Instance.ARCamera.transform.right;
            // Three clicks from the handgun select the bazooka.
            for (int i = 0; i < 3; i++) Game.Do("click ButtonChangeGun");
            Fire();
            Game.Do("wait 1");
            Assert.Equal(200, trex.Life);
            Assert.Equal(100, Fsm("Cow").Life);   // not the top model: its colliders are off
            // One second later no projectile object remains, so the rocket has already burst.
            Assert.Empty(Object.FindObjectsOfType<ProjectileScriptEx>());

            // Moving the target back puts the TRex where the next rocket lands. The two seconds
            // cover the reload of the bazooka's single round.
            trex.transform.parent.position -= VuforiaSDKHandler.Instance.ARCamera.transform.right;
            Game.Do("wait 2");
            Assert.Equal(1, Gun("Bazooka").currentAmmo);   // reloaded after its reload time
            Fire();
            Game.Do("wait 1");
            // One rocket takes the TRex from its full 200 to 0.
            Assert.Equal(0, trex.Life);
            Assert.Equal(AnimatorFSM._Status.Death, trex.Status);
        }

        [Fact]
        public void ReloadSpendsASavedMagazineButTheHandgunHasNoLimit()
        {
            StartInGunMode("TRex");
            var reload = Game.Find("Low Poly FPS Pack Panel_GartaLin/ButtonReload");
            // The handgun keeps no saved magazines (MagaineCount is -1), so its reload label is
            // empty and the button stays shown.
            Game.Do("click ButtonReload");
            Assert.Equal("", Label("ButtonReload/Label"));
            Assert.True(reload.activeSelf);
            Assert.Equal(-1, Gun("Handgun").MagaineCount);

            Game.Do("click ButtonChangeGun", "click ButtonChangeGun", "wait 0.5");
            var rifle = Gun("AssultRifle");
            // The rifle starts with three saved magazines. Each reload spends one and stores the
            // new count under a per-gun PlayerPrefs key.
            Assert.Equal("3", Label("ButtonReload/Label"));
            Fire(0.5f);
            int left = rifle.currentAmmo;
            Game.Do("click ButtonReload");
            Assert.Equal("2", Label("ButtonReload/Label"));
            Assert.Equal(2, PlayerPrefs.GetInt("PlayerPrefs_AssultRifle"));
            Fire(0.3f);
            Assert.Equal(left, rifle.currentAmmo);   // no shot while reloading
            // After the 1.5-second reload the rifle holds its full 30 again.
            Game.Do("wait 1.5");
            Assert.Equal(30, rifle.currentAmmo);

            // Two more reloads spend the last two magazines, and at 0 the reload button is hidden.
            Game.Do("click ButtonReload", "wait 1.5", "click ButtonReload", "wait 1.5");
            Assert.Equal(0, rifle.MagaineCount);
            Assert.False(reload.activeSelf);
        }

        [Fact]
        public void WeaponSettingsComeOnlyFromTheFieldsOfTheWeaponsType()
        {
            // The gun object is built inactive so that its fields are set before activation runs
            // the component's start-up code, which derives ShootSettings from them.
            EngineHost.Reset();
            var go = new GameObject("Gun");
            go.SetActive(false);
            go.AddComponent<Animator>();
            go.AddComponent<AudioSource>();
            var arm = go.AddComponent<ArmControllerScriptEx>();
            arm._weaponType = ArmControllerScriptEx.WeaponType.Handgun;
            arm.ammo = 7;
            arm.automaticFire = true;
            arm.fireRate = 10;
            arm.ShootSettingsEx = new ArmControllerScriptEx.shootSettingsEx { bulletDistance = 20 };
            arm.ShotgunShootSettings = new ArmControllerScriptEx.shotgunShootSettings { useShotgunSpread = true };
            arm.ProjectileWeaponSettings = new ArmControllerScriptEx.projectileWeaponSettings { projectileWeapon = true };
            go.SetActive(true);

            // Ammo and bullet distance carry over. The automatic, shotgun and projectile flags
            // stay false for a handgun whatever the other fields say, and its magazine count is
            // the unlimited -1.
            Assert.Equal(7, arm.ShootSettings.ammo);
            Assert.Equal(20, arm.ShootSettings.bulletDistance);
            Assert.False(arm.ShootSettings.automaticFire);
            Assert.False(arm.ShootSettings.useShotgunSpread);
            Assert.False(arm.ShootSettings.projectileWeapon);
            Assert.Equal(-1, arm.MagaineCount);
        }
    }
}
