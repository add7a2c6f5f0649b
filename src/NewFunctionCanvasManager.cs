using UnityEngine;

/// <summary>
/// The web view component is reused if present; webView is created once and reopened on each
/// enable.
/// </summary>
public class NewFunctionCanvasManager : MonoBehaviour
{
    public UniWebView FeedbackView;
    WebView webView;

    void OnEnable()
    {
        FeedbackView = GetComponent<UniWebView>();
        if (FeedbackView == null)
        {
            FeedbackView = gameObject.AddComponent<UniWebView>();
        }
        if (webView == null)
        {
            webView = new WebView(FeedbackView);
        }
        webView.OpenNewWebview(StringTable.NewFunctionIntroduceWebPage_url, true);
    }

    public void OnBackToScanningCanvasClick()
    {
        // Close the web view before leaving, or it can stay on top of the scanning page.
        webView.CloseWebView();
        UIManagerController.RedirectToTargetPage(UIManagerController.SCANNING_COMMAND);
    }
}
