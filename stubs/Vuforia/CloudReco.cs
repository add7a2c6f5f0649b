// Stand-in for Vuforia cloud recognition (CloudRecoBehaviour, TargetFinder, TrackerManager, ObjectTracker): results come from VuforiaHost.
using System.Collections.Generic;
using UnityEngine;

namespace Vuforia
{
    public interface ICloudRecoEventHandler
    {
        void OnInitialized();
        void OnInitError(TargetFinder.InitState initError);
        void OnUpdateError(TargetFinder.UpdateState updateError);
        void OnStateChanged(bool scanning);
        void OnNewSearchResult(TargetFinder.TargetSearchResult targetSearchResult);
    }

    public class CloudRecoBehaviour : MonoBehaviour
    {
        internal static readonly List<CloudRecoBehaviour> Live = new List<CloudRecoBehaviour>();
        private readonly List<ICloudRecoEventHandler> handlers = new List<ICloudRecoEventHandler>();
        private bool initialized, recoEnabled;
        internal TargetFinder.TargetSearchResult? pending; // a search result, reported on the next frame

        internal bool Scanning { get { return initialized && recoEnabled && isActiveAndEnabled; } }

        // Starts or stops scanning; the handlers hear of a change at once.
        public bool CloudRecoEnabled
        {
            get { return recoEnabled; }
            set
            {
                if (value == recoEnabled)
                    return;
                recoEnabled = value;
                Debug.Log("[Vuforia] cloud recognition " + (value ? "scanning" : "stopped"));
                foreach (ICloudRecoEventHandler handler in handlers.ToArray())
                    handler.OnStateChanged(value);
            }
        }

        public void RegisterEventHandler(ICloudRecoEventHandler handler)
        {
            if (handlers.Contains(handler))
                return;
            handlers.Add(handler);
            if (initialized)
                handler.OnInitialized();
        }

        public bool UnregisterEventHandler(ICloudRecoEventHandler handler)
        {
            return handlers.Remove(handler);
        }

        protected void Awake() { Live.Add(this); }

        protected void OnDestroy() { Live.Remove(this); }

        // The first frame comes after every Start, so the handlers have registered by then.
        protected void Update()
        {
            // Initialization always succeeds on the first frame here, so OnInitError and
            // OnUpdateError are never called. Vuforia reports errors such as a missing network
            // connection through them.
            if (!initialized)
            {
                initialized = true;
                Debug.Log("[Vuforia] cloud recognition initialized");
                foreach (ICloudRecoEventHandler handler in handlers.ToArray())
                    handler.OnInitialized();
            }
            if (pending.HasValue)
            {
                TargetFinder.TargetSearchResult result = pending.Value;
                pending = null;
                if (!Scanning)
                {
                    Debug.Log("[Vuforia] search result dropped: recognition stopped");
                    return;
                }
                Debug.Log("[Vuforia] new search result " + result.TargetName + ": " + result.MetaData);
                foreach (ICloudRecoEventHandler handler in handlers.ToArray())
                    handler.OnNewSearchResult(result);
            }
        }
    }

    public class TargetFinder
    {
        public enum InitState { INIT_SUCCESS, INIT_ERROR_NO_NETWORK_CONNECTION }
        public enum UpdateState { UPDATE_NO_MATCH, UPDATE_ERROR_NO_NETWORK_CONNECTION }

        public struct TargetSearchResult
        {
            public string TargetName;
            public string UniqueTargetId;
            public string MetaData;
            public float TargetSize;
        }

        private readonly List<TrackableBehaviour> tracking = new List<TrackableBehaviour>();

        internal List<TrackableBehaviour> Tracking
        {
            get
            {
                tracking.RemoveAll(t => t == null);
                return tracking;
            }
        }

        // The template's ImageTargetBehaviour now tracks the result's target (in view, as it was just recognized).
        public ImageTargetBehaviour EnableTracking(TargetSearchResult result, GameObject templateGameObject)
        {
            ImageTargetBehaviour behaviour = templateGameObject.GetComponent<ImageTargetBehaviour>();
            if (behaviour == null)
                return null;
            if (!Tracking.Contains(behaviour))
                tracking.Add(behaviour);
            behaviour.Track(result);
            Debug.Log("[Vuforia] " + templateGameObject.name + " tracks " + result.TargetName);
            return behaviour;
        }

        public void ClearTrackables(bool destroyGameObjects = true)
        {
            foreach (TrackableBehaviour behaviour in Tracking)
            {
                behaviour.Untrack();
                if (destroyGameObjects)
                    Object.Destroy(behaviour.gameObject);
            }
            tracking.Clear();
        }
    }

    public abstract class Tracker
    {
    }

    public class ObjectTracker : Tracker
    {
        private readonly TargetFinder targetFinder = new TargetFinder();
        public TargetFinder TargetFinder { get { return targetFinder; } }
    }

    public class TrackerManager
    {
        private static readonly TrackerManager instance = new TrackerManager();
        private readonly ObjectTracker objectTracker = new ObjectTracker();
        public static TrackerManager Instance { get { return instance; } }

        public T GetTracker<T>() where T : Tracker
        {
            return objectTracker as T;
        }
    }
}
