using UnityEngine;

/// <summary>
/// The web view component is reused if present; FAQView is created once and reopened on each
/// enable.
/// </summary>
public class NewFunctionCanvasManager : MonoBehaviour
{
    public UniWebView FeedbackView;
    WebView FAQView;

    void OnEnable()
    {
        FeedbackView = GetComponent<UniWebView>();
        if (FeedbackView == null)
        {
            FeedbackView = gameObject.AddComponent<UniWebView>();
        }
        if (FAQView == null)
        {
            FAQView = new WebView(FeedbackView);
        }
        FAQView.OpenNewWebview(StringTable.NewFunctionIntroduceWebPage_url, true);
    }

    public void OnBackToScanningCanvasClick()
    {
        // Close the web view before leaving, or it can stay on top of the scanning page.
        FAQView.CloseWebView();
        UIManagerController.RedirectToTargetPage(UIManagerController.SCANNING_COMMAND);
    }
}
