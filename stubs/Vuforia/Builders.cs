// Stand-in for Vuforia (plain replacement so the project's code runs): user-defined target building and virtual buttons.
using System.Collections.Generic;
using UnityEngine;

namespace Vuforia
{
    public abstract class ImageTargetBuilder
    {
        public enum FrameQuality { FRAME_QUALITY_NONE = -1, FRAME_QUALITY_LOW, FRAME_QUALITY_MEDIUM, FRAME_QUALITY_HIGH }
    }

    /// <summary>A camera frame captured for a new target.</summary>
    public class TrackableSource
    {
        internal readonly string Name;
        internal readonly float Width;
        internal TrackableSource(string name, float width) { Name = name; Width = width; }
    }

    public interface IUserDefinedTargetEventHandler
    {
        void OnInitialized();
        void OnFrameQualityChanged(ImageTargetBuilder.FrameQuality frameQuality);
        void OnNewTrackableSource(TrackableSource trackableSource);
    }

    /// <summary>Initialises its handlers once the SDK has started, then scans: the frame quality comes from VuforiaHost.</summary>
    public class UserDefinedTargetBuildingBehaviour : MonoBehaviour
    {
        readonly List<IUserDefinedTargetEventHandler> handlers = new List<IUserDefinedTargetEventHandler>();
        bool initialized, scanning;
        ImageTargetBuilder.FrameQuality reported = ImageTargetBuilder.FrameQuality.FRAME_QUALITY_NONE;

        public void RegisterEventHandler(IUserDefinedTargetEventHandler handler)
        {
            if (handlers.Contains(handler)) return;
            handlers.Add(handler);
            if (initialized) VuforiaHost.Call(handler.OnInitialized);
        }

        public bool UnregisterEventHandler(IUserDefinedTargetEventHandler handler) { return handlers.Remove(handler); }

        void Start() { VuforiaARController.Instance.RegisterVuforiaStartedCallback(OnVuforiaStarted); }

        void OnVuforiaStarted()
        {
            initialized = true;
            Debug.Log("UserDefinedTargetBuildingBehaviour.OnVuforiaStarted(), handlers:" + handlers.Count);
            foreach (var h in handlers.ToArray()) VuforiaHost.Call(h.OnInitialized);
            StartScanning();
        }

        public void StartScanning()
        {
            if (!initialized) { Debug.LogWarning("UserDefinedTargetBuildingBehaviour.StartScanning(), the SDK has not started"); return; }
            scanning = true;
            Debug.Log("UserDefinedTargetBuildingBehaviour.StartScanning()");
            ReportFrameQuality();
        }

        public void StopScanning() { scanning = false; Debug.Log("UserDefinedTargetBuildingBehaviour.StopScanning()"); }

        internal void ReportFrameQuality()
        {
            // Frame quality is whatever VuforiaHost.SetFrameQuality last set, not measured from
            // camera frames as in Vuforia, and handlers hear of it only while scanning and only
            // when it changes.
            var q = VuforiaHost.FrameQuality;
            if (!scanning || q == reported) return;
            reported = q;
            foreach (var h in handlers.ToArray()) VuforiaHost.Call(() => h.OnFrameQualityChanged(q));
        }

        /// <summary>Captures the current frame as a target source (scanning stops) and hands it to the handlers.</summary>
        public void BuildNewTarget(string targetName, float sceenSizeWidth)
        {
            Debug.Log("UserDefinedTargetBuildingBehaviour.BuildNewTarget(), name:" + targetName + ", width:" + sceenSizeWidth + ", quality:" + VuforiaHost.FrameQuality);
            if (!scanning || VuforiaHost.FrameQuality == ImageTargetBuilder.FrameQuality.FRAME_QUALITY_NONE)
            {
                Debug.LogWarning("UserDefinedTargetBuildingBehaviour.BuildNewTarget(), no usable frame (scanning:" + scanning + ")");
                return;
            }
            StopScanning();
            var source = new TrackableSource(targetName, sceenSizeWidth);
            foreach (var h in handlers.ToArray()) VuforiaHost.Call(() => h.OnNewTrackableSource(source));
        }
    }

    public interface IVirtualButtonEventHandler
    {
        void OnButtonPressed(VirtualButtonBehaviour vb);
        void OnButtonReleased(VirtualButtonBehaviour vb);
    }

    public class VirtualButtonBehaviour : MonoBehaviour
    {
        /// <summary>Set by the scene.</summary>
        public string mName = "";
        readonly List<IVirtualButtonEventHandler> handlers = new List<IVirtualButtonEventHandler>();

        public string VirtualButtonName { get { return mName; } }
        public bool Pressed { get; private set; }

        public void RegisterEventHandler(IVirtualButtonEventHandler handler) { if (!handlers.Contains(handler)) handlers.Add(handler); }
        public bool UnregisterEventHandler(IVirtualButtonEventHandler handler) { return handlers.Remove(handler); }

        /// <summary>
        /// Presses and releases come only from VuforiaHost.SetVirtualButton, not from the button's
        /// area being covered in the camera image as in Vuforia.
        /// </summary>
        internal void SetPressed(bool pressed)
        {
            if (Pressed == pressed) return;
            Pressed = pressed;
            foreach (var h in handlers.ToArray()) VuforiaHost.Call(() => { if (pressed) h.OnButtonPressed(this); else h.OnButtonReleased(this); });
        }
    }
}
