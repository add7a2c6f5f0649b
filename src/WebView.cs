/*
 * Wraps a UniWebView that shows web pages. It can load a URL into the current view, or into a view
 * on a reused WebView00 object. It can also show or hide the view, and on close it clears the
 * cache and cookies and destroys the tagged host object. OpenNewWebview sets InnerWebView to the
 * view from CreateWebView, so later Hide, Show and Close calls act on that view.
 */
using UnityEngine;
using LitJson;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
public class WebView : MonoBehaviour
{
    public WebView(UniWebView InnerWebView)
    {
        this.InnerWebView = InnerWebView;
    }
    public UniWebView InnerWebView { get; set; }

    public void CloseWebView()
    {
        // Cache and cookies are cleared before the object tagged WebView is destroyed.
        // CreateWebView sets that tag, so a reopened view starts without them.
        this.InnerWebView.Hide();
        this.InnerWebView.CleanCache();
        this.InnerWebView.CleanCookie();
        GameObject go = GameObject.FindGameObjectWithTag("WebView");
       
        if (go != null)
        {
            GameObject.Destroy(go);
        }
    }

    public void HideWebView()
    {
        this.InnerWebView.Hide();
    }

    public void ShowWebView()
    {
        this.InnerWebView.Show();
    }
    
    public  void OpenWebView(string url, bool showloading = true)
    {
        // The top inset is about 7% of the screen height, truncated to an int: a screen 1920
        // pixels high gives 134 pixels.
        this.InnerWebView.insets = new UniWebViewEdgeInsets((int)(Screen.height * 0.06999999999999995), 0, 0, 0);
        this.InnerWebView.SetSpinnerLabelText("加载中… ");
        this.InnerWebView.SetShowSpinnerWhenLoading(showloading);
        this.InnerWebView.Load(url);
        this.InnerWebView.Show();
    }
    public  string newUniwebviewName = string.Empty;
    public  void OpenNewWebview(string url, bool showloading = true)
    {
        var newUniWebview = CreateWebView(showloading);
        this.InnerWebView = newUniWebview;
        newUniWebview.backButtonEnable = false;
        newUniWebview.insets = new UniWebViewEdgeInsets((int)(Screen.height * 0.06999999999999995), 0, 0, 0);
        // oldURL is set to url before the check, so the branch only tests whether the reused view
        // already shows this URL; if it does, the view is shown without reloading.
        this.oldURL = url;
        if (newUniWebview.currentUrl == oldURL)
        {
            newUniWebview.Show();
        }
        else
        {
            newUniWebview.Load(url);
            newUniWebview.Show();
        } 

    }
    private int topInset = 0;

    private string oldURL;

    public  UniWebView CreateWebView(bool showloading)
    {
        // Reuses an existing WebView00 object and its UniWebView.
        var webView = GameObject.Find("WebView00");
        if (webView == null)
        {
            webView = new GameObject("WebView00");
        }
        var uniwebview = webView.GetComponent<UniWebView>();
        if (uniwebview == null)
        {
            uniwebview = webView.AddComponent<UniWebView>();
        }
        uniwebview.toolBarShow = false;
        newUniwebviewName = webView.name;
        // This tag lets CloseWebView find and destroy this object.
        uniwebview.gameObject.tag = "WebView";
        uniwebview.SetSpinnerLabelText("加载中… ");
        uniwebview.SetShowSpinnerWhenLoading(showloading);
        return uniwebview;
    }

    UniWebViewEdgeInsets InsetsForScreenOreitation(UniWebView webView, UniWebViewOrientation orientation)
    {
        if (orientation == UniWebViewOrientation.Portrait)
        {
            // Both orientations get the same top inset from topInset.
            return new UniWebViewEdgeInsets(topInset, 0, 0, 0);
        }
        else
        {
            return new UniWebViewEdgeInsets(topInset, 0, 0, 0);
        }
    }
}
