// Host side of the Vuforia stand-in: what the device camera sees (cloud targets by metadata, local targets by object name).
using System.Collections.Generic;
using UnityEngine;

namespace Vuforia
{
    public static class VuforiaHost
    {
        private static readonly Dictionary<string, int> targetIds = new Dictionary<string, int>();

        private static List<TrackableBehaviour> CloudTracked
        {
            get { return TrackerManager.Instance.GetTracker<ObjectTracker>().TargetFinder.Tracking; }
        }

        // The camera now looks at this cloud picture: a template tracking it finds it again;
        // otherwise, while scanning, recognition reports it on the next frame.
        public static void SeeCloudTarget(string metadata, float size)
        {
            TrackableBehaviour again = null;
            foreach (TrackableBehaviour behaviour in CloudTracked)
            {
                bool same = behaviour.cloudTarget.Value.MetaData == metadata;
                behaviour.inView = same;
                if (same)
                    again = behaviour;
            }
            if (again != null)
            {
                Debug.Log("[Vuforia] camera finds " + again.TrackableName + " again");
                return;
            }
            CloudRecoBehaviour reco = CloudRecoBehaviour.Live.Find(c => c != null && c.Scanning);
            if (reco == null)
            {
                Debug.Log("[Vuforia] camera sees a cloud target, but recognition is not scanning");
                return;
            }
            int id;
            if (!targetIds.TryGetValue(metadata, out id))
                targetIds[metadata] = id = targetIds.Count + 1;
            reco.pending = new TargetFinder.TargetSearchResult
            {
                MetaData = metadata,
                TargetSize = size,
                UniqueTargetId = "cloudtarget" + id,
                TargetName = "CloudTarget" + id
            };
            Debug.Log("[Vuforia] camera sees cloud target CloudTarget" + id);
        }

        public static void LoseCloudTarget()
        {
            SetCloudInView(false, "loses");
        }

        public static void FindCloudTargetAgain()
        {
            SetCloudInView(true, "finds again");
        }

        public static void SeeLocalTarget(string objectName)
        {
            SetLocalInView(objectName, true);
        }

        public static void LoseLocalTarget(string objectName)
        {
            SetLocalInView(objectName, false);
        }

        private static void SetCloudInView(bool inView, string verb)
        {
            if (CloudTracked.Count == 0)
                Debug.Log("[Vuforia] no cloud target is tracked");
            foreach (TrackableBehaviour behaviour in CloudTracked)
            {
                behaviour.inView = inView;
                Debug.Log("[Vuforia] camera " + verb + " " + behaviour.TrackableName);
            }
        }

        private static void SetLocalInView(string objectName, bool inView)
        {
            TrackableBehaviour local = TrackableBehaviour.Live.Find(t => t != null && !t.cloudTarget.HasValue && t.gameObject.name == objectName);
            if (local == null)
            {
                Debug.LogWarning("[Vuforia] no local target named " + objectName);
                return;
            }
            local.inView = inView;
            Debug.Log("[Vuforia] camera " + (inView ? "sees" : "loses") + " local target " + objectName);
        }
    }
}
