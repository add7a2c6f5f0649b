// The cloud target template's tracking handler: a new search result fetches and builds its content; found again and lost move the content back onto the picture and off-card.
using UnityEngine;
using Vuforia;

public class TrackableEventHandler : MonoBehaviour, ITrackableEventHandler
{
    private TrackableBehaviour mTrackableBehaviour;

    void Start()
    {
        mTrackableBehaviour = GetComponent<TrackableBehaviour>();
        if (mTrackableBehaviour)
        {
            mTrackableBehaviour.RegisterTrackableEventHandler(this);
        }
    }

    public void OnTrackableStateChanged(TrackableBehaviour.Status previousStatus, TrackableBehaviour.Status newStatus)
    {
        if (IsFound(newStatus) && !IsFound(previousStatus))
        {
            Found();
        }
        else if (!IsFound(newStatus) && IsFound(previousStatus))
        {
            Lost();
        }
    }

    /// <summary>
    /// Shows the content on the picture (inactive children included). Also called by
    /// LoadingData.MatchTemple and ModelTempBehaviour.ModelRecognitionBack.
    /// </summary>
    public void OnTrackingFound()
    {
        foreach (Renderer component in GetComponentsInChildren<Renderer>(true))
        {
            component.enabled = true;
        }
        foreach (Collider component in GetComponentsInChildren<Collider>(true))
        {
            component.enabled = true;
        }
    }

    private static bool IsFound(TrackableBehaviour.Status status)
    {
        return status == TrackableBehaviour.Status.DETECTED || status == TrackableBehaviour.Status.TRACKED
            || status == TrackableBehaviour.Status.EXTENDED_TRACKED;
    }

    // Content that can go off-card: "004" is a web page and opens no content on the picture.
    private static bool HasContent()
    {
        return StringTable.hadBeenInstancedTemID != null && StringTable.hadBeenInstancedTemID != "004";
    }

    private void Found()
    {
        Debug.Log("Trackable " + mTrackableBehaviour.TrackableName + " found");
        StringTable.isTracking = true;
        StringTable.mLostTracking = false;
        StringTable.isTuoKa = false;
        OnTrackingFound();
        // SimpleCloudHandler keeps isScanning true until TrackableSuccess is triggered, so a find
        // while it is true is the first sighting of a new search result.
        if (StringTable.isScanning)
        {
            EventManager<bool>.TriggerEvent(EventType.TrackableSuccess, true);
            EventManager<bool>.RemoveEvent(EventType.TrackableSuccess);
            GetComponent<LoadingData>().DownMetaData(StringTable.mTargetMetadata);
        }
        else if (HasContent())
        {
            GetComponent<ModelTempBehaviour>().RecognitionModel();
        }
    }

    // The content stays visible: it goes off-card in front of the camera.
    private void Lost()
    {
        Debug.Log("Trackable " + mTrackableBehaviour.TrackableName + " lost");
        StringTable.isTracking = false;
        StringTable.mLostTracking = true;
        if (HasContent())
        {
            StringTable.isTuoKa = true;
            GetComponent<ModelTempBehaviour>().ModelTemIsLoseFound(StringTable.hadBeenInstancedTemID);
        }
    }
}
