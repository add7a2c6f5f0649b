/*
 * Handles Vuforia cloud recognition events for the scanning screen and keeps the scanning UI in
 * step. Start registers this handler with the CloudRecoBehaviour on the same object. In guide mode
 * (StringTable.isGuide), most UI changes are skipped and recognition is turned off once it
 * initialises. When scanning stops or a result arrives, the UI changes are not made at once; they
 * are queued on EventManager<bool>'s TrackableSuccess event and run when that event is triggered.
 * While scanning, a 20-second countdown shows a help tip if the more-functions panel is closed.
 * Search results store their metadata and size in StringTable and start tracking on the
 * ImageTarget template.
 */
using UnityEngine;
using UnityEngine.UI;
using Vuforia;
using System;
using System.Collections;

public class SimpleCloudHandler : MonoBehaviour, ICloudRecoEventHandler
{
    private CloudRecoBehaviour mCloudRecoBehaviour;
    private ImageTargetBehaviour ImageTargetTemplate;
    private Boolean IsHelpButtonHadShow = false;
    /// <summary>
    /// Set by StopCloudReco; the next queued TrackableSuccess handler from OnStateChanged(false)
    /// then leaves the scan panel and buttons visible and clears the flag.
    /// </summary>
    private bool _manualClose;
    /// <summary>
    /// Holds the pending help-tip countdown, so it can be stopped before a new one starts and only
    /// one runs at a time.
    /// </summary>
    private Coroutine coroutine;
    // Use this for initialization
    void Start()
    {
        mCloudRecoBehaviour = GetComponent<CloudRecoBehaviour>();
        // The scene must contain an object named "ImageTarget" with an ImageTargetBehaviour, or
        // this line throws.
        ImageTargetTemplate = GameObject.Find("ImageTarget").GetComponent<ImageTargetBehaviour>();

        if (mCloudRecoBehaviour)
            mCloudRecoBehaviour.RegisterEventHandler(this);
        UIManagerController.GetInstance.restartRecoBtn.SetActive(false);
        UIManagerController.GetInstance.helpInfoBtn.SetActive(false);
        // In guide mode the scan alert panel and more-functions button are left as they are.
        if (StringTable.isGuide)
        {
            return;
        }
        UIManagerController.GetInstance.moreFuncBtn.SetActive(true);
        UIManagerController.GetInstance.ScaningAlertPanel.SetActive(true);

        

    }

    public void OnInitialized()
    {

        // Recognition is enabled only when the more-functions panel is closed; when it is open,
        // recognition is switched off a frame later and marked as a manual close.
        if (!UIManagerController.GetInstance.MoreFuncPanel.activeSelf)
        {
            if (!StringTable.isGuide) {
                mCloudRecoBehaviour.CloudRecoEnabled = true;
                UIManagerController.GetInstance.scaningStrip.SetActive(true);
            }                
        }
        else if (!StringTable.isGuide) {
            StartCoroutine(StopCloudReco());
        }
        if (StringTable.isGuide)
        {
            StartCoroutine(StopCloudRecoInGuide());
        }
    }

    private IEnumerator StopCloudRecoInGuide()
    {
        yield return null;
        mCloudRecoBehaviour.CloudRecoEnabled = false;
    }

    private IEnumerator StopCloudReco()
    {
        yield return 0;
        _manualClose = true;
        mCloudRecoBehaviour.CloudRecoEnabled = false;
        UIManagerController.GetInstance.scaningStrip.SetActive(false);
    }

    public void OnInitError(TargetFinder.InitState initError)
    {
        Debug.Log("Cloud Reco init error " + initError.ToString());
    }

    public void OnUpdateError(TargetFinder.UpdateState updateError)
    {
        Debug.Log("Cloud Reco update error " + updateError.ToString());
    }

    public void OnStateChanged(bool scanning)
    {
        if (StringTable.isGuide)
        {
            return;
        }
        if (scanning)
        {
            // isScanning is set true here, but it becomes false only when a queued
            // TrackableSuccess handler runs, not when scanning stops.
            StringTable.isScanning = scanning;
            ObjectTracker tracker = TrackerManager.Instance.GetTracker<ObjectTracker>();
            // Clears the targets found earlier, without destroying their GameObjects, so a new
            // scan starts from an empty set.
            tracker.TargetFinder.ClearTrackables(false);
            UIManagerController.GetInstance.ScaningAlertPanel.SetActive(true);
            UIManagerController.GetInstance.moreFuncBtn.SetActive(true);
        }
        else
        {

            // These UI changes wait until TrackableSuccess is triggered; the lambda captures
            // scanning, which is false here.
            EventManager<bool>.AddEvent(EventType.TrackableSuccess, (bool value) => {
                StringTable.isScanning = scanning;
                GameObject ScaningAlertPanel = UIManagerController.GetInstance.ScaningAlertPanel;
                GameObject moreFuncBtn = UIManagerController.GetInstance.moreFuncBtn;
                GameObject helpInfoBtn = UIManagerController.GetInstance.helpInfoBtn;
                // Hiding is skipped when any UI object is missing or when recognition was stopped
                // by StopCloudReco.
                if (ScaningAlertPanel != null && moreFuncBtn != null && helpInfoBtn != null && !_manualClose)
                {
                    ScaningAlertPanel.SetActive(false);
                    moreFuncBtn.SetActive(false);
                    helpInfoBtn.SetActive(false);
                }

                if (_manualClose) {
                    _manualClose = false;
                }

            });

        }

        // Runs on both branches; at this point isScanning still holds its earlier value, because
        // the false branch defers its update.
        UpdateHelpButton();
            

    }

    private void UpdateHelpButton() {
        if (StringTable.isScanning)
        {

            if (coroutine != null)
            {
                StopCoroutine(coroutine);
            }

            // A coroutine can't be started on an inactive GameObject, so no countdown runs then.
            if (this.gameObject.activeSelf)
            {
                coroutine = StartCoroutine(showHelpButton(20));
            }

        }

        if (!StringTable.isScanning) {
            UIManagerController.GetInstance.helpInfoBtn.SetActive(false);
            IsHelpButtonHadShow = false;
        }
    }

    /// <summary>
    /// WaitForSeconds uses scaled time, so the 20 seconds stretch when Time.timeScale is below 1.
    /// The tip appears only if scanning is still on and the more-functions panel is closed, and
    /// recognition is turned back on if it was off.
    /// </summary>
    private IEnumerator showHelpButton(int WaitTime)
    {
        yield return new WaitForSeconds(WaitTime);

        if (StringTable.isScanning && !UIManagerController.GetInstance.MoreFuncPanel.activeSelf)
        {
            if (!mCloudRecoBehaviour.CloudRecoEnabled) {
                mCloudRecoBehaviour.CloudRecoEnabled = true;
            }                
            UIManagerController.GetInstance.UITipText("扫描不出来？清除下缓存试试吧");
            IsHelpButtonHadShow = true;
        }
    }

    public void OnNewSearchResult(TargetFinder.TargetSearchResult targetSearchResult)
    {
        // The loading panel, restart button and scan strip change only once TrackableSuccess is
        // triggered.
        EventManager<bool>.AddEvent(EventType.TrackableSuccess, (bool value) => {

            UIManagerController.GetInstance.restartRecoBtn.SetActive(true);

            UIManagerController.GetInstance.loadingPanel.SetActive(true);

            UIManagerController.GetInstance.scaningStrip.SetActive(false);


        });


        // Other code reads the result's metadata and size from these static fields.
        StringTable.mTargetMetadata = targetSearchResult.MetaData;
        StringTable.scale = targetSearchResult.TargetSize;
        // Recognition stops on the first result, so no further results arrive until something
        // enables it again.
        mCloudRecoBehaviour.CloudRecoEnabled = false;


        // Without the template no tracking starts, but the metadata and size stay stored.
        if (ImageTargetTemplate)
        {
            ObjectTracker tracker = TrackerManager.Instance.GetTracker<ObjectTracker>();
            // Enable the new result with the same ImageTargetBehaviour: 
            tracker.TargetFinder.EnableTracking(
                    targetSearchResult, ImageTargetTemplate.gameObject);
        }

    }



}
