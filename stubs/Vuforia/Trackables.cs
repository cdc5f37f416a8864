// Stand-in for Vuforia (plain replacement so the project's code runs): trackables, their behaviours, TrackerManager, ObjectTracker, DataSet.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Vuforia
{
    public interface ITrackableEventHandler
    {
        void OnTrackableStateChanged(TrackableBehaviour.Status previousStatus, TrackableBehaviour.Status newStatus);
    }

    public class Trackable
    {
        static int nextId;
        public int ID { get; }
        public string Name { get; }
        internal Trackable(string name) { ID = ++nextId; Name = name; }
    }

    public class ImageTarget : Trackable
    {
        readonly Vector2 size;
        public bool ExtendedTracking { get; private set; }
        internal ImageTarget(string name, Vector2 size) : base(name) { this.size = size; }
        public Vector2 GetSize() { return size; }
        /// <summary>
        /// In this stub, extended tracking only sets the ExtendedTracking flag and logs; Vuforia
        /// has the engine keep tracking the target after it leaves the view.
        /// </summary>
        public bool StartExtendedTracking() { ExtendedTracking = true; Debug.Log("ImageTarget.StartExtendedTracking(), " + Name); return true; }
        public bool StopExtendedTracking() { ExtendedTracking = false; Debug.Log("ImageTarget.StopExtendedTracking(), " + Name); return true; }
    }

    public class CylinderTarget : Trackable { internal CylinderTarget(string name) : base(name) { } }
    public class MultiTarget : Trackable { internal MultiTarget(string name) : base(name) { } }
    public class ModelTarget : Trackable { internal ModelTarget(string name) : base(name) { } }
    public class ObjectTarget : Trackable { internal ObjectTarget(string name) : base(name) { } }

    /// <summary>A target in the scene. Its Trackable comes when a data set loads it by mTrackableName, or from DataSet.CreateTrackable.</summary>
    public abstract class TrackableBehaviour : MonoBehaviour
    {
        public enum Status { UNKNOWN, UNDEFINED, NOT_FOUND, DETECTED, TRACKED, EXTENDED_TRACKED }

        internal static readonly List<TrackableBehaviour> Live = new List<TrackableBehaviour>();
        /// <summary>Set by the scene (the target's name in its data set); its Trackable comes when a data set loads it.</summary>
        public string mTrackableName = "";
        readonly List<ITrackableEventHandler> handlers = new List<ITrackableEventHandler>();
        Trackable trackable;
        internal DataSet DataSet;

        public string TrackableName { get { return mTrackableName; } }
        public Status CurrentStatus { get; private set; } = Status.UNKNOWN;
        public Trackable Trackable
        {
            get { return trackable; }
            internal set { trackable = value; }
        }
        internal bool IsTracked { get { return CurrentStatus == Status.DETECTED || CurrentStatus == Status.TRACKED || CurrentStatus == Status.EXTENDED_TRACKED; } }

        protected internal abstract Trackable NewTrackable(string trackableName);

        public void RegisterTrackableEventHandler(ITrackableEventHandler handler) { if (!handlers.Contains(handler)) handlers.Add(handler); }
        public bool UnregisterTrackableEventHandler(ITrackableEventHandler handler) { return handlers.Remove(handler); }

        /// <summary>
        /// Status changes here only through VuforiaHost.SetTracking and through
        /// ObjectTracker.LoseUntrackable when a data set or the tracker stops, not from camera
        /// images as in Vuforia.
        /// </summary>
        internal void SetStatus(Status status)
        {
            var prev = CurrentStatus;
            if (prev == status) return;
            CurrentStatus = status;
            Debug.Log("TrackableBehaviour.SetStatus(), " + name + ": " + prev + " -> " + status);
            foreach (var h in handlers.ToArray()) VuforiaHost.Call(() => h.OnTrackableStateChanged(prev, status));
        }

        /// <summary>Null when the camera could see this target now, else why not.</summary>
        internal string WhyNotTrackable()
        {
            if (this == null) return "destroyed";
            if (VuforiaBehaviour.Instance == null || !VuforiaARController.Instance.HasStarted) return "the AR camera has not started";
            if (!TrackerManager.Instance.GetTracker<ObjectTracker>().IsActive) return "the object tracker is stopped";
            if (!enabled || !gameObject.activeInHierarchy) return "inactive";
            if (Trackable == null) return "no trackable";
            if (DataSet == null || !DataSet.IsActive) return "its data set is not active";
            return null;
        }

        protected virtual void Awake() { Live.Add(this); }
        protected virtual void OnDestroy() { Live.Remove(this); if (DataSet != null) DataSet.Remove(this); }
    }

    public class ImageTargetBehaviour : TrackableBehaviour
    {
        public ImageTarget ImageTarget { get { return (ImageTarget)Trackable; } }
        public Vector2 GetSize() { return ImageTarget != null ? ImageTarget.GetSize() : new Vector2(transform.localScale.x, transform.localScale.z); }
        protected internal override Trackable NewTrackable(string n) { return new ImageTarget(n, new Vector2(transform.localScale.x, transform.localScale.z)); }
    }

    public class CylinderTargetBehaviour : TrackableBehaviour
    {
        public CylinderTarget CylinderTarget { get { return (CylinderTarget)Trackable; } }
        protected internal override Trackable NewTrackable(string n) { return new CylinderTarget(n); }
    }

    public class MultiTargetBehaviour : TrackableBehaviour
    {
        public MultiTarget MultiTarget { get { return (MultiTarget)Trackable; } }
        protected internal override Trackable NewTrackable(string n) { return new MultiTarget(n); }
    }

    public class ModelTargetBehaviour : TrackableBehaviour
    {
        public enum GuideViewDisplayMode { NoGuideView, GuideView2D, GuideView3D }
        public GuideViewDisplayMode GuideViewMode { get; set; } = GuideViewDisplayMode.NoGuideView;
        public ModelTarget ModelTarget { get { return (ModelTarget)Trackable; } }
        protected internal override Trackable NewTrackable(string n) { return new ModelTarget(n); }
    }

    public class ObjectTargetBehaviour : TrackableBehaviour
    {
        public ObjectTarget ObjectTarget { get { return (ObjectTarget)Trackable; } }
        protected internal override Trackable NewTrackable(string n) { return new ObjectTarget(n); }
    }

    /// <summary>Hides the target's own editor visual at run time.</summary>
    public class TurnOffBehaviour : MonoBehaviour
    {
        void Awake()
        {
            var r = GetComponent<Renderer>();
            if (r != null) { r.enabled = false; Debug.Log("TurnOffBehaviour.Awake(), renderer off:" + name); }
        }
    }

    public class TrackerManager
    {
        public static TrackerManager Instance { get; internal set; } = new TrackerManager();
        readonly ObjectTracker objectTracker = new ObjectTracker();
        readonly StateManager stateManager = new StateManager();
        public T GetTracker<T>() where T : Tracker { return objectTracker as T; }
        public StateManager GetStateManager() { return stateManager; }
    }

    public class StateManager
    {
        /// <summary>The behaviours of the trackables in active data sets, in creation order.</summary>
        public IEnumerable<TrackableBehaviour> GetTrackableBehaviours()
        {
            return TrackableBehaviour.Live.Where(t => t.DataSet != null && t.DataSet.IsActive).ToArray();
        }
    }

    public abstract class Tracker
    {
        public bool IsActive { get; protected set; }
        public abstract bool Start();
        public abstract void Stop();
    }

    public class ObjectTracker : Tracker
    {
        readonly List<DataSet> dataSets = new List<DataSet>();

        public DataSet CreateDataSet() { var d = new DataSet(); dataSets.Add(d); Debug.Log("ObjectTracker.CreateDataSet(), count:" + dataSets.Count); return d; }

        public bool ActivateDataSet(DataSet dataSet) { return SetActive(dataSet, true); }
        public bool DeactivateDataSet(DataSet dataSet) { return SetActive(dataSet, false); }

        bool SetActive(DataSet dataSet, bool active)
        {
            if (dataSet == null || !dataSets.Contains(dataSet)) { Debug.LogError("ObjectTracker.SetActive(), not a data set of this tracker"); return false; }
            dataSet.IsActive = active;
            Debug.Log("ObjectTracker." + (active ? "ActivateDataSet" : "DeactivateDataSet") + "(), " + dataSet);
            if (!active) LoseUntrackable();
            return true;
        }

        public override bool Start() { IsActive = true; Debug.Log("ObjectTracker.Start()"); return true; }
        public override void Stop() { IsActive = false; Debug.Log("ObjectTracker.Stop()"); LoseUntrackable(); }

        /// <summary>
        /// This stub only logs and returns true; Vuforia resets the extended tracking of the
        /// targets.
        /// </summary>
        public bool ResetExtendedTracking()
        {
            Debug.Log("ObjectTracker.ResetExtendedTracking()");
            return true;
        }

        /// <summary>A tracked target whose data set or tracker stopped is lost.</summary>
        internal static void LoseUntrackable()
        {
            foreach (var t in TrackableBehaviour.Live.ToArray())
                if (t.IsTracked && t.WhyNotTrackable() != null) t.SetStatus(TrackableBehaviour.Status.NOT_FOUND);
        }
    }

    public class DataSet
    {
        public const int MaxTrackables = 100;
        readonly List<TrackableBehaviour> behaviours = new List<TrackableBehaviour>();
        public string Name { get; private set; }
        public bool IsActive { get; internal set; }

        /// <summary>Loads the named data set: it takes the scene's named targets that belong to no data set yet.</summary>
        public bool Load(string name)
        {
            if (string.IsNullOrEmpty(name)) { Debug.LogError("DataSet.Load(), no name"); return false; }
            Name = name;
            foreach (var t in TrackableBehaviour.Live)
                if (t.DataSet == null && !string.IsNullOrEmpty(t.mTrackableName)) { t.Trackable = t.NewTrackable(t.mTrackableName); t.DataSet = this; behaviours.Add(t); }
            Debug.Log("DataSet.Load(), name:" + name + ", trackables:" + string.Join(",", behaviours.Select(b => b.TrackableName)));
            return true;
        }

        public bool HasReachedTrackableLimit() { return behaviours.Count >= MaxTrackables; }
        public IEnumerable<Trackable> GetTrackables() { return behaviours.Select(b => b.Trackable).ToArray(); }

        /// <summary>Gives the object's ImageTargetBehaviour a new ImageTarget named by the source. The data set must be inactive.</summary>
        public TrackableBehaviour CreateTrackable(TrackableSource source, GameObject gameObject)
        {
            if (IsActive) { Debug.LogError("DataSet.CreateTrackable(), the data set must be deactivated first"); return null; }
            var itb = gameObject.GetComponent<ImageTargetBehaviour>();
            if (itb == null) itb = gameObject.AddComponent<ImageTargetBehaviour>();
            itb.mTrackableName = source.Name;
            itb.Trackable = new ImageTarget(source.Name, new Vector2(source.Width, source.Width));
            itb.DataSet = this;
            behaviours.Add(itb);
            Debug.Log("DataSet.CreateTrackable(), name:" + source.Name + ", id:" + itb.Trackable.ID + ", gameObject:" + gameObject.name);
            return itb;
        }

        public bool Destroy(Trackable trackable, bool destroyGameObject)
        {
            if (IsActive) { Debug.LogError("DataSet.Destroy(), the data set must be deactivated first"); return false; }
            var b = behaviours.FirstOrDefault(x => x.Trackable == trackable);
            if (b == null) return false;
            Remove(b);
            b.Trackable = null;
            b.mTrackableName = "";
            Debug.Log("DataSet.Destroy(), name:" + trackable.Name + ", destroyGameObject:" + destroyGameObject);
            if (destroyGameObject) UnityEngine.Object.Destroy(b.gameObject);
            return true;
        }

        internal void Remove(TrackableBehaviour b) { behaviours.Remove(b); b.DataSet = null; }

        public override string ToString() { return "DataSet(" + (Name ?? "created") + ", " + behaviours.Count + " trackables)"; }
    }
}
