// Stand-in for Vuforia's trackables: a TrackableBehaviour reports TRACKED / NOT_FOUND to its handlers, once a frame, as the host's camera finds and loses its target.
using System.Collections.Generic;
using UnityEngine;

namespace Vuforia
{
    public interface ITrackableEventHandler
    {
        void OnTrackableStateChanged(TrackableBehaviour.Status previousStatus, TrackableBehaviour.Status newStatus);
    }

    public class TrackableBehaviour : MonoBehaviour
    {
        public enum Status { UNKNOWN, NOT_FOUND, LIMITED, DETECTED, TRACKED, EXTENDED_TRACKED }

        internal static readonly List<TrackableBehaviour> Live = new List<TrackableBehaviour>();
        private readonly List<ITrackableEventHandler> handlers = new List<ITrackableEventHandler>();
        private Status status = Status.NOT_FOUND;
        internal TargetFinder.TargetSearchResult? cloudTarget; // the cloud target it tracks, if any
        internal bool inView;                                   // the camera sees its target now
        private int targetKey, reportedKey;                     // a new target while found reports lost, then found

        public Status CurrentStatus { get { return status; } }
        public string TrackableName { get { return cloudTarget.HasValue ? cloudTarget.Value.TargetName : gameObject.name; } }
        private bool IsFound { get { return status == Status.DETECTED || status == Status.TRACKED || status == Status.EXTENDED_TRACKED; } }

        public void RegisterTrackableEventHandler(ITrackableEventHandler handler)
        {
            if (!handlers.Contains(handler))
                handlers.Add(handler);
        }

        public bool UnregisterTrackableEventHandler(ITrackableEventHandler handler)
        {
            return handlers.Remove(handler);
        }

        internal void Track(TargetFinder.TargetSearchResult result)
        {
            cloudTarget = result;
            targetKey++;
            inView = true; // a search result is a target in view
        }

        internal void Untrack()
        {
            cloudTarget = null;
            inView = false;
        }

        protected void Awake() { Live.Add(this); }

        protected void OnDestroy() { Live.Remove(this); }

        protected void Update()
        {
            if (IsFound && (!inView || targetKey != reportedKey))
                Report(Status.NOT_FOUND);
            if (inView && !IsFound)
            {
                reportedKey = targetKey;
                Report(Status.TRACKED);
            }
        }

        private void Report(Status newStatus)
        {
            Status previous = status;
            status = newStatus;
            Debug.Log("[Vuforia] " + TrackableName + " " + previous + " -> " + newStatus);
            foreach (ITrackableEventHandler handler in handlers.ToArray())
                handler.OnTrackableStateChanged(previous, newStatus);
        }
    }

    public class ImageTargetBehaviour : TrackableBehaviour
    {
    }
}
