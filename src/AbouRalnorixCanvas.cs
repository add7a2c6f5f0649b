/*
 * Runs the about screen: on Start it finds or adds a UniWebView on the same object, wraps it in a
 * WebView helper, and hides the back-to-about button. The click handlers open the version history
 * or team page through that wrapper, and the back handler closes the page. Each page switch also
 * swaps the header text and the two back buttons on the shared UIManagerController. Start must run
 * before any click, because the handlers use webView and only Start assigns it.
 */
using UnityEngine;

public class AbouRalnorixCanvas : MonoBehaviour {
    public UniWebView FeedbackView;
    WebView webView;
    // Use this for initialization
    void Start()
    {
        FeedbackView = GetComponent<UniWebView>();
        if (FeedbackView == null)
        {
            FeedbackView = gameObject.AddComponent<UniWebView>();
        }

        if (webView == null)
        {
            // The wrapper is built once around the UniWebView found or added above, so later page
            // opens reuse the same view.
            webView = new WebView(FeedbackView);
            
        }

        UIManagerController.GetInstance.backToRalnorixPageBtn.SetActive(false);

    }

    /// <summary>
    /// Opening a page swaps the back-to-scanning button for the back-to-about button and changes
    /// the header. OnBackToAboutRalnorixPageClick undoes all three.
    /// </summary>
    public void OnHistoryVersionClick() {
        UIManagerController.GetInstance.backToRalnorixPageBtn.SetActive(true);
        UIManagerController.GetInstance.backToScanningPanelBtn.SetActive(false);
        UIManagerController.GetInstance.aboutYoulindeTopText.text = StringTable.VERSION_HISTORY;
        webView.OpenNewWebview(StringTable.VersionWebPage_url, true);

    }

    /// <summary>
    /// Does the same steps as OnHistoryVersionClick but for the team page, so
    /// OnBackToAboutRalnorixPageClick also undoes it.
    /// </summary>
    public void OnTeamClick() {
        UIManagerController.GetInstance.backToRalnorixPageBtn.SetActive(true);
        UIManagerController.GetInstance.backToScanningPanelBtn.SetActive(false);
        UIManagerController.GetInstance.aboutYoulindeTopText.text = StringTable.TEAM_INFO;
        webView.OpenNewWebview(StringTable.TeamWebPage_url, true);
    }

    public void OnBackToAboutRalnorixPageClick() {
        UIManagerController.GetInstance.backToRalnorixPageBtn.SetActive(false);
        UIManagerController.GetInstance.backToScanningPanelBtn.SetActive(true);
        UIManagerController.GetInstance.aboutYoulindeTopText.text = StringTable.ABOUT_RALNORIX_BTN_TEXT;
        webView.CloseWebView();
    }

    public void OnOpenScanningCanvasClick() {

        // Navigation is left to UIManagerController, which receives the scanning command rather
        // than a page object.
        UIManagerController.RedirectToTargetPage(UIManagerController.SCANNING_COMMAND);
    }
}
