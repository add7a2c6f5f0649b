/*
 * Shows or hides the content under this image target as Vuforia tracking changes, and switches the
 * scene between local-target mode and cloud scanning. Start registers with the TrackableBehaviour.
 * DETECTED, TRACKED and EXTENDED_TRACKED count as found, and any other status as lost.
 * OnTrackingFound and OnTrackingLost toggle every renderer and collider below and set
 * isLocalFound; the handler reads that flag, together with StringTable.isGuide, to swap the
 * lights, the cloud recognizer and the scanning UI.
 */
using UnityEngine;

namespace Vuforia
{
  // A custom handler that implements the ITrackableEventHandler interface.
  public class LocalTrackableEventHandler : MonoBehaviour, ITrackableEventHandler
  {
    #region PRIVATE_MEMBER_VARIABLES

    private TrackableBehaviour mTrackableBehaviour;
    private CloudRecoBehaviour mCloudReco;
    private Light cameraLight;
    private Light antLight;
    /// <summary>
    /// Set true by OnTrackingFound and false by OnTrackingLost; read right after by
    /// OnTrackableStateChanged.
    /// </summary>
    public bool isLocalFound;

    #endregion // PRIVATE_MEMBER_VARIABLES

    #region UNITY_MONOBEHAVIOUR_METHODS

    void Start()
    {
        // Picks the first Light under the main camera and the first under this target; both swap
        // on and off with tracking.
        cameraLight = Camera.main.GetComponentInChildren<Light>();
        antLight = this.GetComponentInChildren<Light>();
        // Needs an object named CloudRecognition in the scene, otherwise this lookup fails.
        mCloudReco = GameObject.Find("CloudRecognition").GetComponent<CloudRecoBehaviour>();
        mTrackableBehaviour = GetComponent<TrackableBehaviour>();
        // Without a TrackableBehaviour on this object, no tracking callbacks arrive.
        if (mTrackableBehaviour)
        {
          mTrackableBehaviour.RegisterTrackableEventHandler(this);
        }
    }
      
    #endregion // UNITY_MONOBEHAVIOUR_METHODS

    #region PUBLIC_METHODS

    /// <summary>
    /// Implementation of the ITrackableEventHandler function called when the
    /// tracking state changes.
    /// </summary>
    public void OnTrackableStateChanged(
                                    TrackableBehaviour.Status previousStatus,
                                    TrackableBehaviour.Status newStatus)
    {
      if (newStatus == TrackableBehaviour.Status.DETECTED ||
          newStatus == TrackableBehaviour.Status.TRACKED ||
          newStatus == TrackableBehaviour.Status.EXTENDED_TRACKED)
      {
        OnTrackingFound();
            // OnTrackingFound has just set isLocalFound, so in this branch only isGuide decides
            // whether cloud recognition stops and the scanning UI hides.
            if (isLocalFound && !StringTable.isGuide)
            {
                mCloudReco.enabled = false;
                cameraLight.enabled = false;
                antLight.enabled = true;
                UIManagerController.GetInstance.ScaningAlertPanel.SetActive(false);
                UIManagerController.GetInstance.moreFuncBtn.SetActive(false);
                UIManagerController.GetInstance.RecordSupportEnableVideoButton(true);
                UIManagerController.GetInstance.restartRecoBtn.SetActive(false);
            }
      }
      else
      {
        OnTrackingLost();
            // OnTrackingLost has just cleared isLocalFound, so only isGuide decides whether
            // scanning resumes and the capture buttons hide.
            if (!isLocalFound && !StringTable.isGuide)
            {
                cameraLight.enabled = true;
                antLight.enabled = false;
                mCloudReco.enabled = true;
                UIManagerController.GetInstance.ScaningAlertPanel.SetActive(true);
                UIManagerController.GetInstance.moreFuncBtn.SetActive(true);
                UIManagerController.GetInstance.takePhotoBtn.SetActive(false);
                UIManagerController.GetInstance.takeVideoStartBtn.SetActive(false);
                UIManagerController.GetInstance.takePhotoBtnOnOther.SetActive(false);
                UIManagerController.GetInstance.takeVideoStopBtn.SetActive(false);
                UIManagerController.GetInstance.restartRecoBtn.SetActive(false);
            }
      }
    }

    #endregion // PUBLIC_METHODS

    #region PRIVATE_METHODS

    private void OnTrackingFound()
    {
      // Passing true includes inactive children, so their renderers and colliders are enabled too.
      Renderer[] rendererComponents = GetComponentsInChildren<Renderer>(true);
      Collider[] colliderComponents = GetComponentsInChildren<Collider>(true);

      // Enable rendering:
      foreach (Renderer component in rendererComponents)
          {
              component.enabled = true;
          }

      // Enable colliders:
      foreach (Collider component in colliderComponents)
          {
              component.enabled = true;
          }
            
      Debug.Log("Trackable " + mTrackableBehaviour.TrackableName + " found");

      isLocalFound = true;
    }


    private void OnTrackingLost()
    {
      // Includes inactive children, so the whole hierarchy is hidden before isLocalFound is
      // cleared.
      Renderer[] rendererComponents = GetComponentsInChildren<Renderer>(true);
      Collider[] colliderComponents = GetComponentsInChildren<Collider>(true);

      // Disable rendering:
      foreach (Renderer component in rendererComponents)
          {
              component.enabled = false;
          }
            

      // Disable colliders:
      foreach (Collider component in colliderComponents)
          {
              component.enabled = false;
          }

      Debug.Log("Trackable " + mTrackableBehaviour.TrackableName + " lost");
            isLocalFound = false;
    }

    #endregion // PRIVATE_METHODS
  }
}
