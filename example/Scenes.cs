// The build's scenes: each builder makes the root objects that the scene file holds, in the order the code needs them
// awake (roots are filled while inactive, then activated one after another, as a scene load wakes them).
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Vuforia;
using GartaLin;

namespace Example
{
    public static class Scenes
    {
        /// <summary>
        /// Host.Boot sets this before the first load. GartaLinScene reads it to choose the camera's
        /// target type, the targets handler and which targets to build.
        /// </summary>
        public static VuforiaSDKHandler.TargetType TargetType = VuforiaSDKHandler.TargetType.ImageTarget;
        /// <summary>
        /// These names serve as both the GameObject name and the trackable name of each target.
        /// </summary>
        public static readonly string[] ImageTargets = { "TRex", "Eagle", "Cow", "Butterfly" };
        public static readonly string[] ObjectTargets = { "DinoFigure", "BirdFigure" };

        /// <summary>
        /// Called with a scene's name on each load. A name with no builder, such as
        /// "EndlessJumperEx" in the four-scene build, adds no roots and activates nothing. Roots
        /// are activated in list order. In GartaLin, for example, ARCamera wakes first, then
        /// ScanLine, then ImageTargetsAsset, then TargetsHandler.
        /// </summary>
        public static void Build(string scene)
        {
            var roots = new List<GameObject>();
            if (scene == "Prerequiste") Prerequiste(roots);
            else if (scene == "MainMenu") MainMenu(roots);
            else if (scene == "GartaLin") GartaLinScene(roots);
            foreach (var go in roots) go.SetActive(true);
        }

        /// <summary>
        /// With a roots list, the object starts inactive and is queued for Build to activate, and
        /// the active flag is ignored. Without one, the object takes the flag at once. A child made
        /// active under an inactive root still waits for that root.
        /// </summary>
        static GameObject New(string name, List<GameObject> roots, Transform parent = null, bool active = true)
        {
            var go = new GameObject(name);
            // Passing false keeps the new child's local values, so it starts at its parent's
            // origin.
            if (parent != null) go.transform.SetParent(parent, false);
            if (roots != null) { go.SetActive(false); roots.Add(go); } else go.SetActive(active);
            return go;
        }

        static void Prerequiste(List<GameObject> roots)
        {
            var go = New("Prerequiste", roots);
            go.AddComponent<GartaLin.GlobalObjectUtilities>();
            go.AddComponent<PrerequisteHandlerEx>().showSplash = true;
        }

        static void MainMenu(List<GameObject> roots)
        {
            // This camera sits 20 units up and is pitched 90 degrees, so it looks straight down on
            // the buttons at height 0.
            var cam = New("Main Camera", roots);
            cam.tag = "MainCamera";
            cam.transform.position = new Vector3(0, 20, 0);
            cam.transform.eulerAngles = new Vector3(90, 0, 0);
            cam.AddComponent<Camera>();
            var mover = New("MainMover", roots);
            mover.AddComponent<AudioSource>();
            mover.AddComponent<GartaLin.MainMoverEx>().clickSfx = Resources.Load<AudioClip>("Audio/Click");
            // Button0 is at x = -5 and Button1 at x = 5, matching their indexes. Each button is a
            // 6 by 6 slab, 0.01 thick, so its collider lies flat under the overhead camera.
            for (int i = 0; i < 2; i++)
            {
                var button = New("Button" + i, roots);
                button.transform.position = new Vector3(i == 0 ? -5 : 5, 0, 0);
                button.transform.localScale = new Vector3(6, 0.01f, 6);
                button.AddComponent<BoxCollider>();
                button.AddComponent<ButtonIndex>().Index = i;
            }
        }

        static void GartaLinScene(List<GameObject> roots)
        {
            var cam = New("ARCamera", roots);
            cam.tag = "MainCamera";
            cam.AddComponent<Camera>();
            cam.AddComponent<VuforiaBehaviour>();
            // The camera's handler receives the target type chosen at boot, so it matches the
            // handler and targets built below.
            cam.AddComponent<VuforiaSDKHandler>().targetType = TargetType;
            cam.AddComponent<CameraSettingsEx>();
            // The arms are built under the camera before the camera root is activated, so they
            // exist when its components wake.
            Arms(cam.transform);

            var scanLine = New("ScanLine", roots);
            scanLine.AddComponent<GartaLin.ScanLineEx>();
            New("Line", null, scanLine.transform);

            // This root is queued, and so activated, before TargetsHandler.
            New("ImageTargetsAsset", roots).AddComponent<LoadImageTargetsAssetEx>();

            var handler = New("TargetsHandler", roots);
            // Exactly one handler subclass is added. Any type other than the two named falls to
            // ImageTargetsHandlerEx.
            if (TargetType == VuforiaSDKHandler.TargetType.UserDefinedType) handler.AddComponent<UserDefinedTargetsHandlerEx>();
            else if (TargetType == VuforiaSDKHandler.TargetType.ObjectReco) handler.AddComponent<ObjectRecoTargetsHandlerEx>();
            else handler.AddComponent<ImageTargetsHandlerEx>();

            // User-defined targets come from a template at run time; the other types from the data set's targets.
            if (TargetType == VuforiaSDKHandler.TargetType.UserDefinedType) UserDefinedTargets(roots);
            else if (TargetType == VuforiaSDKHandler.TargetType.ObjectReco)
                foreach (var name in ObjectTargets) Target<ObjectTargetBehaviour>(name, roots);
            else
                foreach (var name in ImageTargets) Target<ImageTargetBehaviour>(name, roots);

            var observe = New("ARObserve", roots);
            observe.AddComponent<ARObserveHandlerEx>();
            // Held disabled: ARObserveHandler turns it on only while observe mode is on.
            New("Camera", null, observe.transform).AddComponent<Camera>().enabled = false;
            // Both children are made active and only wake when the ARObserve root is activated.
            New("ObserveTargets", null, observe.transform);
            New("Light", null, observe.transform).AddComponent<Light>();

            // The Stones target, its model and its virtual button exist only in image-target
            // builds.
            if (TargetType != VuforiaSDKHandler.TargetType.ImageTarget) return;
            // One target with virtual buttons under its handler. Its model is placed in the scene as its one child (the
            // row's Lion, named and scaled as ImageTargetsHandlerEx.Instantiate_Target does: ARScale 0.2 times 1), and the
            // buttons lie under the model, so the handler's broadcasts reach it.
            var stones = Target<ImageTargetBehaviour>("Stones", roots);
            // These two materials are given to the handler for the button's normal and pressed
            // looks.
            var vbHandler = stones.AddComponent<VirtualButtonEventHandlerEx>();
            vbHandler.m_VirtualButtonDefault = new Material("VirtualButtonDefault");
            vbHandler.m_VirtualButtonPressed = new Material("VirtualButtonPressed");
            // The model is instantiated directly as a child of the target, so it moves with the
            // target's transform.
            var lion = Object.Instantiate(AssetBundle.LoadFromFile("AssetBundles/gartalin").LoadAsset("Lion", typeof(GameObject)) as GameObject, stones.transform);
            lion.name = "Lion";
            lion.transform.localScale = Vector3.one * 0.2f;
            // The button is a grandchild of the target, under Lion, and is registered under the
            // name "Roar".
            var vb = New("VirtualButton_Roar", null, lion.transform);
            vb.AddComponent<MeshRenderer>();
            vb.AddComponent<VirtualButtonBehaviour>().mName = "Roar";
        }

        /// <summary>A trackable lying flat, with a flat non-trigger collider as its ground.</summary>
        static GameObject Target<T>(string name, List<GameObject> roots) where T : TrackableBehaviour
        {
            var go = New(name, roots);
            // The trackable name equals the GameObject name, for example "TRex".
            go.AddComponent<T>().mTrackableName = name;
            // The collider is 1 by 1 and only 0.01 high: a flat ground at the target's origin.
            go.AddComponent<BoxCollider>().size = new Vector3(1, 0.01f, 1);
            return go;
        }

        static void UserDefinedTargets(List<GameObject> roots)
        {
            // This template is a queued root with its own event handler, so it wakes as soon as
            // Build activates it.
            var template = New("UserDefinedTarget", roots);
            var templateBehaviour = template.AddComponent<ImageTargetBehaviour>();
            templateBehaviour.mTrackableName = "UserDefinedTarget";
            template.AddComponent<DefaultTrackableEventHandlerEx>();
            template.AddComponent<BoxCollider>().size = new Vector3(1, 0.01f, 1);

            var enabler = New("UDTEnabler", roots);
            enabler.AddComponent<UDTEnablerEx>();
            var builderUI = New("TargetBuilderUI", null, enabler.transform);
            builderUI.AddComponent<Canvas>();
            var button = New("BuildButton", null, builderUI.transform);
            button.AddComponent<Image>();
            var uiButton = button.AddComponent<Button>();
            // The builder is made inactive under the enabler, so it stays off after the enabler
            // wakes until something activates it.
            var builder = New("UserDefinedTargetBuilder", null, enabler.transform, false);
            builder.AddComponent<UserDefinedTargetBuildingBehaviour>();
            var udt = builder.AddComponent<_Platform.UDTEventHandlerEx>();
            // The handler keeps the build button and the template trackable it copies new targets
            // from.
            udt.button = uiButton;
            udt.ImageTargetTemplate = templateBehaviour;
            builder.AddComponent<_Platform.UDTTrackableSettingsEx>();
            // A host "click" on BuildButton sends OnClick to this uGUI Button, which runs this
            // listener.
            uiButton.onClick.AddListener(udt.OnClickBuildNewTarget);
        }

        /// <summary>The first-person arms under the AR camera, one gun of each kind; shown only in gun mode.</summary>
        static void Arms(Transform arCamera)
        {
            // The arms are created inactive, so none of the guns wake with the camera.
            var arms = New("Arms", null, arCamera, false);
            var guns = new List<Transform>
            {
                Gun(arms.transform, ArmControllerScriptEx.WeaponType.Handgun, 12),
                Gun(arms.transform, ArmControllerScriptEx.WeaponType.Shotgun, 6),
                Gun(arms.transform, ArmControllerScriptEx.WeaponType.AssultRifle, 30),
                Gun(arms.transform, ArmControllerScriptEx.WeaponType.Bazooka, 1),
            };
            // The guns array follows the list order: Handgun, Shotgun, AssultRifle, Bazooka.
            arms.AddComponent<GunSwitchScriptEx>().guns = guns.ToArray();
        }

        static Transform Gun(Transform arms, ArmControllerScriptEx.WeaponType type, int ammo)
        {
            // Each gun object is named after its weapon type, for example "Handgun" or "Bazooka".
            var go = New(type.ToString(), null, arms);
            go.AddComponent<Animator>().runtimeAnimatorController = Resources.Load<RuntimeAnimatorController>("Animators/Arms");
            go.AddComponent<AudioSource>();
            var arm = go.AddComponent<ArmControllerScriptEx>();
            arm._weaponType = type;
            arm.ammo = ammo;
            arm.ShootSettingsEx = new ArmControllerScriptEx.shootSettingsEx();
            // Every gun gets 8 pellets with a spread of 1, but only the shotgun turns the spread
            // on.
            arm.ShotgunShootSettings = new ArmControllerScriptEx.shotgunShootSettings { useShotgunSpread = type == ArmControllerScriptEx.WeaponType.Shotgun, pellets = 8, spreadSize = 1 };
            arm.ProjectileWeaponSettings = new ArmControllerScriptEx.projectileWeaponSettings();
            // Only the rifle fires automatically, at a rate of 10.
            if (type == ArmControllerScriptEx.WeaponType.AssultRifle) { arm.automaticFire = true; arm.fireRate = 10; }
            if (type == ArmControllerScriptEx.WeaponType.Bazooka)
            {
                // The bazooka carries a visible rocket as its current projectile. It spawns the
                // "Weapons/Rocket" prefab and reloads in 1.
                var rocket = New("RocketModel", null, go.transform);
                rocket.AddComponent<SkinnedMeshRenderer>();
                arm.ProjectileWeaponSettings.projectileWeapon = true;
                arm.ProjectileWeaponSettings.projectile = Resources.Load<GameObject>("Weapons/Rocket").transform;
                arm.ProjectileWeaponSettings.currentProjectile = rocket.transform;
                arm.ProjectileWeaponSettings.reloadTime = 1;
            }
            arm.bloodPrefab = Resources.Load<GameObject>("Weapons/Blood").transform;
            arm.casingPrefab = Resources.Load<GameObject>("Weapons/Casing").transform;
            // Both spawn points are children at the gun's own origin.
            arm.bulletSpawnPoint = New("BulletSpawnPoint", null, go.transform).transform;
            arm.casingSpawnPoint = New("CasingSpawnPoint", null, go.transform).transform;
            return go.transform;
        }
    }
}
