// The host: plays the Unity player's part. It registers the build's scenes, runs frames and turns the lines typed on
// stdin into host events for the stand-ins.
using System;
using System.Globalization;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Advertisements;
using Vuforia;
using _Platform;

namespace Example
{
    public static class Host
    {
        public static readonly string[] TwoSceneBuild = { "Prerequiste", "GartaLin" };
        public static readonly string[] FourSceneBuild = { "Prerequiste", "MainMenu", "GartaLin", "EndlessJumperEx" };

        /// <summary>Starts the build from its first scene, as the player does on launch.</summary>
        public static void Boot(bool fourScenes = false, VuforiaSDKHandler.TargetType targetType = VuforiaSDKHandler.TargetType.ImageTarget)
        {
            EngineHost.Reset();
            Scenes.TargetType = targetType;
            SceneManager.HostSetBuild(fourScenes ? FourSceneBuild : TwoSceneBuild, Scenes.Build);
            // The ads service reads the game id from the project's services settings.
            Advertisement.gameId = BaseConfig.Advertisement_gameId;
            Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
            SceneManager.LoadScene(0);
            EngineHost.Step();
        }

        /// <summary>Runs frames until the targets handler is ready (or the menu shows), at most the given seconds.</summary>
        public static void RunUntilStarted(float maxSeconds = 30f)
        {
            for (float t = 0; t < maxSeconds && !EngineHost.QuitRequested; t += EngineHost.FrameDelta)
            {
                if (BaseTargetsHandler.Instance != null && BaseTargetsHandler.Instance.IsReady) break;
                if (SceneManager.GetActiveScene().name == "MainMenu" && ToolBoxHandler.Instance != null && !ToolBoxHandler.Instance.gameObject.activeSelf) break;
                EngineHost.Step();
            }
            EngineHost.Run(1.5f);
        }

        /// <summary>Carries out one host event; returns false once the program has quit.</summary>
        public static bool Execute(string line)
        {
            var a = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
            if (a.Length == 0 || a[0].StartsWith("#")) return !EngineHost.QuitRequested;
            string arg = a.Length > 1 ? a[1].Trim() : "";
            var n = arg.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            Func<int, float> f = i => float.Parse(n[i], CultureInfo.InvariantCulture);
            switch (a[0])
            {
                case "wait": EngineHost.Run(f(0)); return !EngineHost.QuitRequested;
                case "found": VuforiaHost.SetTracking(arg, true); break;
                case "lost": VuforiaHost.SetTracking(arg, false); break;
                case "click": Click(arg); break;
                case "press": case "release":
                    var p = Find(arg);
                    if (p != null) UICamera.HostPress(p, a[0] == "press");
                    break;
                case "key": Input.HostKeyDown((KeyCode)Enum.Parse(typeof(KeyCode), arg)); break;
                case "touch":
                    Input.HostMouseButtonDown(0, new Vector3(f(0), f(1), 0));
                    EngineHost.Step();
                    Input.HostMouseButtonUp(0, new Vector3(f(0), f(1), 0));
                    break;
                case "joystick": UltimateJoystick.HostSetAxis(f(0), f(1)); break;
                case "drag": IT_Gesture.HostDrag(new Vector2(f(0), f(1))); break;
                case "pinch": IT_Gesture.HostPinch(f(0)); break;
                case "quality": VuforiaHost.SetFrameQuality((ImageTargetBuilder.FrameQuality)Enum.Parse(typeof(ImageTargetBuilder.FrameQuality), "FRAME_QUALITY_" + arg.ToUpperInvariant())); break;
                case "vbutton": VuforiaHost.SetVirtualButton(n[0], n[1] == "down"); break;
                case "pause": VuforiaHost.Pause(arg == "on"); break;
                case "offline": Application.internetReachability = NetworkReachability.NotReachable; break;
                case "tree": Console.Write(Tree(arg)); return true;
                case "quit": return false;
                default: Console.WriteLine("unknown host event: " + line); return true;
            }
            EngineHost.Step();
            return !EngineHost.QuitRequested;
        }

        static GameObject Find(string path)
        {
            var go = EngineHost.FindByPath(path);
            if (go == null) Console.WriteLine("no object: " + path);
            return go;
        }

        static void Click(string path)
        {
            var go = Find(path);
            if (go == null) return;
            // A uGUI button (the user-defined target builder) takes the touch itself; NGUI goes through its UI camera.
            if (go.GetComponent<UnityEngine.UI.Button>() != null) go.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
            else UICamera.HostClick(go);
        }

        /// <summary>The hierarchy with active flags and components, below PATH or of every root.</summary>
        public static string Tree(string path = "")
        {
            var sb = new StringBuilder();
            if (string.IsNullOrEmpty(path)) foreach (var root in EngineHost.Roots()) Tree(root.transform, 0, sb);
            else { var go = Find(path); if (go != null) Tree(go.transform, 0, sb); }
            return sb.ToString();
        }

        static void Tree(Transform t, int depth, StringBuilder sb)
        {
            sb.Append(new string(' ', depth * 2)).Append(t.gameObject.activeSelf ? "+ " : "- ").Append(t.name).Append(" [");
            var comps = t.GetComponents<Component>();
            for (int i = 0; i < comps.Length; i++) sb.Append(i > 0 ? ", " : "").Append(comps[i].GetType().Name);
            sb.Append("]\n");
            foreach (Transform child in t) Tree(child, depth + 1, sb);
        }
    }
}
