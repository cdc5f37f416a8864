// Stand-in for Vuforia (plain replacement so the project's code runs): VuforiaBehaviour, VuforiaARController, CameraDevice and the host hooks.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Vuforia
{
    /// <summary>On the AR camera: its Start starts the object tracker and marks the SDK started.</summary>
    public class VuforiaBehaviour : MonoBehaviour
    {
        public static VuforiaBehaviour Instance { get; private set; }

        void Awake() { if (Instance != null && Instance != this) Debug.LogError("VuforiaBehaviour.Awake(), a second AR camera:" + name); Instance = this; }

        void Start()
        {
            Debug.Log("VuforiaBehaviour.Start(), the AR camera starts, gameObject:" + name);
            // The tracker starts and the started callbacks run synchronously in this Start,
            // skipping the engine and camera initialisation that Vuforia completes before it
            // reports the start.
            TrackerManager.Instance.GetTracker<ObjectTracker>().Start();
            VuforiaARController.Instance.OnStarted();
        }

        void OnDestroy()
        {
            if (Instance != this) return;
            Instance = null;
            VuforiaHost.ResetSdk();
        }
    }

    public class VuforiaARController
    {
        public static VuforiaARController Instance { get; internal set; } = new VuforiaARController();
        readonly List<Action> started = new List<Action>();
        readonly List<Action<bool>> paused = new List<Action<bool>>();
        public bool HasStarted { get; private set; }

        /// <summary>Called when the SDK starts; at once when it has started already.</summary>
        public void RegisterVuforiaStartedCallback(Action callback) { started.Add(callback); if (HasStarted) VuforiaHost.Call(callback); }
        public void UnregisterVuforiaStartedCallback(Action callback) { started.Remove(callback); }
        public void RegisterOnPauseCallback(Action<bool> callback) { paused.Add(callback); }
        public void UnregisterOnPauseCallback(Action<bool> callback) { paused.Remove(callback); }

        internal void OnStarted()
        {
            HasStarted = true;
            Debug.Log("VuforiaARController.OnStarted(), callbacks:" + started.Count);
            foreach (var cb in started.ToArray()) VuforiaHost.Call(cb);
        }

        internal void OnPause(bool pause) { foreach (var cb in paused.ToArray()) VuforiaHost.Call(() => cb(pause)); }
    }

    public class CameraDevice
    {
        public enum FocusMode { FOCUS_MODE_NORMAL, FOCUS_MODE_TRIGGERAUTO, FOCUS_MODE_CONTINUOUSAUTO, FOCUS_MODE_INFINITY, FOCUS_MODE_MACRO }

        public static CameraDevice Instance { get; } = new CameraDevice();
        /// <summary>Host/test setting: whether the device camera has continuous autofocus.</summary>
        public bool SupportsContinuousAutofocus { get; set; } = true;
        public FocusMode CurrentFocusMode { get; private set; }
        public bool IsFlashTorchOn { get; private set; }

        public bool SetFocusMode(FocusMode mode)
        {
            // Support for continuous autofocus is the host setting SupportsContinuousAutofocus in
            // this stub, not a query of the device camera.
            bool ok = VuforiaARController.Instance.HasStarted && (mode != FocusMode.FOCUS_MODE_CONTINUOUSAUTO || SupportsContinuousAutofocus);
            if (ok) CurrentFocusMode = mode;
            Debug.Log("CameraDevice.SetFocusMode(), mode:" + mode + ", ok:" + ok);
            return ok;
        }

        public bool SetFlashTorchMode(bool on)
        {
            // Turning the torch on succeeds whenever the SDK has started, even on a device without
            // a flash, where Vuforia returns false.
            bool ok = VuforiaARController.Instance.HasStarted;
            if (ok) IsFlashTorchOn = on;
            Debug.Log("CameraDevice.SetFlashTorchMode(), on:" + on + ", ok:" + ok);
            return ok;
        }

        internal void Reset() { CurrentFocusMode = FocusMode.FOCUS_MODE_NORMAL; IsFlashTorchOn = false; }
    }

    /// <summary>Host side: what the device camera sees (targets found or lost, frame quality, virtual buttons) and app pause.</summary>
    public static class VuforiaHost
    {
        public static ImageTargetBuilder.FrameQuality FrameQuality { get; private set; } = ImageTargetBuilder.FrameQuality.FRAME_QUALITY_NONE;

        /// <summary>name: trackable name or GameObject name. A found target is posed 1 unit in front of the AR camera, its face toward it.</summary>
        public static bool SetTracking(string name, bool found)
        {
            var matches = TrackableBehaviour.Live.Where(t => t.TrackableName == name || t.gameObject.name == name).ToList();
            if (matches.Count == 0) { Debug.LogWarning("VuforiaHost.SetTracking(), no trackable:" + name); return false; }
            if (!found)
            {
                var tracked = matches.FirstOrDefault(t => t.IsTracked);
                if (tracked == null) { Debug.LogWarning("VuforiaHost.SetTracking(), not tracked:" + name); return false; }
                Debug.Log("VuforiaHost.SetTracking(), lost:" + name);
                tracked.SetStatus(TrackableBehaviour.Status.NOT_FOUND);
                return true;
            }
            var tb = matches.FirstOrDefault(t => t.WhyNotTrackable() == null);
            if (tb == null) { Debug.LogWarning("VuforiaHost.SetTracking(), cannot find " + name + ": " + matches[0].WhyNotTrackable()); return false; }
            var cam = VuforiaBehaviour.Instance.transform;
            tb.transform.position = cam.position + cam.forward;
            tb.transform.rotation = Quaternion.LookRotation(cam.up, -cam.forward);
            Debug.Log("VuforiaHost.SetTracking(), found:" + name);
            tb.SetStatus(TrackableBehaviour.Status.TRACKED);
            return true;
        }

        public static void SetFrameQuality(ImageTargetBuilder.FrameQuality quality)
        {
            Debug.Log("VuforiaHost.SetFrameQuality(), quality:" + quality);
            FrameQuality = quality;
            foreach (var b in UnityEngine.Object.FindObjectsOfType<UserDefinedTargetBuildingBehaviour>()) b.ReportFrameQuality();
        }

        /// <summary>name: VirtualButtonName or GameObject name of an active virtual button.</summary>
        public static bool SetVirtualButton(string name, bool pressed)
        {
            var vb = UnityEngine.Object.FindObjectsOfType<VirtualButtonBehaviour>().FirstOrDefault(b => b.enabled && (b.VirtualButtonName == name || b.name == name));
            if (vb == null) { Debug.LogWarning("VuforiaHost.SetVirtualButton(), no active virtual button:" + name); return false; }
            Debug.Log("VuforiaHost.SetVirtualButton(), " + name + " pressed:" + pressed);
            vb.SetPressed(pressed);
            return true;
        }

        public static void Pause(bool pause)
        {
            Debug.Log("VuforiaHost.Pause(), pause:" + pause);
            VuforiaARController.Instance.OnPause(pause);
        }

        /// <summary>The AR camera is gone (scene change or engine reset): the next one starts a fresh SDK session.</summary>
        internal static void ResetSdk()
        {
            VuforiaARController.Instance = new VuforiaARController();
            TrackerManager.Instance = new TrackerManager();
            CameraDevice.Instance.Reset();
            FrameQuality = ImageTargetBuilder.FrameQuality.FRAME_QUALITY_NONE;
        }

        internal static void Call(Action a) { try { a(); } catch (Exception e) { Debug.LogException(e); } }
    }
}
