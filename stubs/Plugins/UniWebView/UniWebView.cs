// Stand-in for the UniWebView plug-in (a native web view over the app): pages are fetched, not drawn.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using UnityEngine;

public enum UniWebViewOrientation { Portrait, LandScape }

public class UniWebViewEdgeInsets
{
    public int top, left, bottom, right;

    public UniWebViewEdgeInsets(int top, int left, int bottom, int right)
    {
        this.top = top;
        this.left = left;
        this.bottom = bottom;
        this.right = right;
    }

    public override string ToString() { return "[" + top + ", " + left + ", " + bottom + ", " + right + "]"; }
}

public class UniWebView : MonoBehaviour
{
    public delegate void LoadCompleteDelegate(UniWebView webView, bool success, string errorMessage);
    public delegate void EvalJavaScriptFinishedDelegate(UniWebView webView, string result);

    public event LoadCompleteDelegate OnLoadComplete;
    public event EvalJavaScriptFinishedDelegate OnEvalJavaScriptFinished;

    public string url;
    public UniWebViewEdgeInsets insets = new UniWebViewEdgeInsets(0, 0, 0, 0);
    public bool backButtonEnable = true;
    public bool toolBarShow;

    // The page shown once its load succeeded; what the page's form holds (UniWebViewHost.TypeIntoPage).
    public string currentUrl { get; private set; }
    internal string formText = "";
    internal string spinnerLabel;
    internal bool showSpinnerWhenLoading = true;
    int loadCount;

    // The fetch runs on a worker thread (through the proxy, like any HttpWebRequest); the result comes back on the main thread.
    public void Load(string aUrl)
    {
        url = aUrl;
        formText = "";
        int load = ++loadCount;
        Debug.Log("[UniWebView] load " + aUrl);
        EngineHost.Background(() =>
        {
            string error = Fetch(aUrl);
            EngineHost.Post(() => Loaded(load, aUrl, error));
        });
    }

    static string Fetch(string aUrl)
    {
        try
        {
            WebRequest request = WebRequest.Create(aUrl);
            request.Timeout = 15000;
            using (WebResponse response = request.GetResponse())
            using (Stream body = response.GetResponseStream())
            {
                body.CopyTo(Stream.Null);
            }
            return null;
        }
        catch (WebException e) when (e.Response is HttpWebResponse r)
        {
            return (int)r.StatusCode + " " + r.StatusDescription;
        }
        catch (Exception e)
        {
            return e.Message;
        }
    }

    void Loaded(int load, string aUrl, string error)
    {
        // A newer load or the view's destruction drops the answer, as the native view would.
        if (this == null || load != loadCount)
        {
            return;
        }
        if (error == null)
        {
            currentUrl = aUrl;
        }
        else
        {
            Debug.LogWarning("[UniWebView] load failed " + aUrl + ": " + error);
        }
        OnLoadComplete?.Invoke(this, error == null, error);
    }

    public void Show()
    {
        UniWebViewHost.shown.Remove(this);
        UniWebViewHost.shown.Add(this);
        Debug.Log("[UniWebView] show " + url);
    }

    public void Hide()
    {
        if (UniWebViewHost.shown.Remove(this))
        {
            Debug.Log("[UniWebView] hide " + url);
        }
    }

    public void CleanCache() { }

    public void CleanCookie() { }

    public void SetSpinnerLabelText(string text) { spinnerLabel = text; }

    public void SetShowSpinnerWhenLoading(bool show) { showSpinnerWhenLoading = show; }

    // The page's scripts: getFeedbackRes() answers the form's text; anything else answers "".
    public void EvaluatingJavaScript(string javaScript)
    {
        string result = javaScript.Trim().TrimEnd(';') == "getFeedbackRes()" ? formText : "";
        EngineHost.Post(() =>
        {
            if (this != null)
            {
                OnEvalJavaScriptFinished?.Invoke(this, result);
            }
        });
    }

    void OnDestroy()
    {
        UniWebViewHost.shown.Remove(this);
    }
}

// Host side (the start and tests): the user's view of the web views.
public static class UniWebViewHost
{
    internal static readonly List<UniWebView> shown = new List<UniWebView>();

    // The web views now on screen, the last shown last.
    public static UniWebView[] Shown
    {
        get
        {
            shown.RemoveAll(v => v == null);
            return shown.ToArray();
        }
    }

    // Types into the form of the page on top; false when no web view is shown.
    public static bool TypeIntoPage(string text)
    {
        UniWebView top = Shown.LastOrDefault();
        if (top == null)
        {
            return false;
        }
        top.formText = text;
        Debug.Log("[UniWebView] typed into " + top.url + ": " + text);
        return true;
    }
}
