/*
 * Shows the FAQ and feedback pages in one web view and submits feedback. Enabling opens the FAQ
 * page, and the two switch methods close and reopen it with the other URL. Submitting runs
 * getFeedbackRes() in the page, whose result raises a native alert; confirming posts it with a
 * version header. Listeners added in OnEnable are removed in OnDisable.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using NativeAlert;
public class FAQCanvasManager : MonoBehaviour {
	public UniWebView FeedbackView;
	private WebView FAQView;
	private GameObject faqwebview;
	/// <summary>
	/// Last text returned by getFeedbackRes(), held until the user answers the confirm alert.
	/// </summary>
	private string result;
	void OnEnable()
	{
		NativeAlertListener.onFinish += OnAlertFinish;
		NativeAlertListener.onCancel += OnAlertCancel;
		FeedbackView = GetComponent<UniWebView> ();
		if (FeedbackView == null)
		{
			FeedbackView = gameObject.AddComponent<UniWebView>();
		}
		if (FAQView == null)
		{
			FAQView = new WebView(FeedbackView);
		}
		UIManagerController.GetInstance.feedBackWebPagePanel.SetActive(false);
		FAQView.OpenWebView (StringTable.FAQWebPage_url, true);
		// Added on every enable and removed in OnDisable, so one handler stays attached per enable
		// cycle.
		FeedbackView.OnEvalJavaScriptFinished += FinishSubmitFeedback;
	}
	void Start()
	{
		faqwebview = GameObject.FindGameObjectWithTag ("FAQweb");
	}

	void OnDisable()
	{
		NativeAlertListener.onFinish -= OnAlertFinish;
		NativeAlertListener.onCancel -= OnAlertCancel;
		FeedbackView.OnEvalJavaScriptFinished -= FinishSubmitFeedback;
	}
	public void OnFeedBackToFAQClick()
	{
		
		UIManagerController.GetInstance.feedBackWebPagePanel.SetActive (false);
		UIManagerController.GetInstance.faqTopPanel.SetActive (true);
		FAQView.CloseWebView ();
		FAQView.OpenWebView (StringTable.FAQWebPage_url, true);
	}
	public void OnHelpToFeedBackClick()
	{
		UIManagerController.GetInstance.faqTopPanel.SetActive (false);
		UIManagerController.GetInstance.feedBackWebPagePanel.SetActive (true);
		UIManagerController.GetInstance.submitBtn.SetActive (true);
		FAQView.CloseWebView ();
		FAQView.OpenWebView (StringTable.FeedbackWebPage_url, true);
	}

	void OnSumitWebLoadFinish(UniWebView webView, bool success, string error)
	{
		UIManagerController.GetInstance.submitBtn.SetActive (true);
	}
	public void OnBackToCanvasClick()
	{
		FAQView.CloseWebView ();
		UIManagerController.RedirectGoBack ();
	}
	public void OnSubmitFeedbackContentClick()
	{
		FeedbackView.EvaluatingJavaScript("getFeedbackRes()");

	}
	void OnAlertCancel()
	{
		FAQView.ShowWebView();
	}
	/// <summary>
	/// The web view was hidden for the alert and comes back on any answer. Only the "确定" label,
	/// which matches the confirm button in FinishSubmitFeedback, posts the stored result and
	/// returns to the FAQ page.
	/// </summary>
	void OnAlertFinish(string clickedBtn)
	{
		FAQView.ShowWebView();
		if(clickedBtn == "确定")
		{
			StartCoroutine(PostFeedback(result));
			UIManagerController.GetInstance.submitBtn.SetActive (true);
			OnFeedBackToFAQClick();
		}else if(clickedBtn == "放弃")
		{
			Debug.Log("Color not changed");
		}
	}
	void FinishSubmitFeedback(UniWebView webView, string result)
	{
		FAQView.HideWebView();
		this.result = result;
		// An empty result gets a one-button notice with no confirm choice, so nothing can be
		// posted.
		if(result != string.Empty)
		{
			AndroidNativeAlert.ShowAlert ("提交", "确定提交反馈?", "放弃", "确定");
		}else {
			AndroidNativeAlert.ShowAlert ("提示", "请填写您的反馈意见！");
		}
	}

	IEnumerator PostFeedback(string Content)
	{
		WWWForm form = new WWWForm();
		// The version entry goes into the header dictionary passed to WWW together with the form
		// body.
		Dictionary<string,string> dic = form.headers;
		dic["version"] = StringTable.VERSION;
		form.AddField("content", Content);
		// 把headers赋过来
		WWW PostData = new WWW(StringTable.FeedbackSubmit_url,form.data,dic);
		yield return PostData;
		if(PostData.error!=null)
		{
			Debug.Log ("上传数据失败：" + PostData.error);
		}else{
			//上传成功
			Debug.Log ("上传数据成功：" + PostData.text.ToString());
		}
	}
}
