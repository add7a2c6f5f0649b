/*
 * Runs a dice-throw lottery through a set of UI panels. OnInit reads the activity data, wires the
 * buttons and gathers the dice renderers. Starting a game fetches a result whose digits pick each
 * die's face texture, and the prize panel opens after four seconds. A winner then enters a phone
 * number, which the server pre-checks, and receives a voice code with a 60-second countdown in
 * Update. The server verifies that code, and a QR panel follows that must be screenshotted before
 * it will close. curGameObject tracks the panel in front, and each step closes it before pointing
 * it at the next.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;
using LitJson;
using System;

public class BobingUIManager : MonoBehaviour
{
	//关于手机类型
	public string phoneType = "android"; //"ios"/"android"

	//The root objects of UI
	public UniWebView callWebView;
	/// <summary>
	/// Created once in OnInit around the UniWebView component; the help, prize-info and back
	/// buttons all go through it.
	/// </summary>
	private WebView webView;
	public GameObject MainUIObj;
	public GameObject SendMessageUIObj;
	public GameObject VerUIObj;
	public GameObject PrizeTipsObj;
	public GameObject QRcodeObj;
	public GameObject BanPanel;
	public GameObject WebViewPanel;
	/// <summary>
	/// The panel currently in front. OnCloseCurPanel hides it, and MainUIObj stands for "nothing
	/// closeable open".
	/// </summary>
	private GameObject curGameObject;

	//MainCanvasUI
	public Button MainCloseBtn;
	public Button MainHelpBtn;
	public Button MainPrizeBtn;
	public Button MainGameBeginBtn;
	public Button MainScreenShootBtn;

	//PrizeTipsCanvasUI
	private bool isNeedTime;
	public Button PrizeTipsRfuBtn;
	public Button PrizeTipsAceBtn;
	public Text PrizeTypeInfo;

	//VerUI
	public Text VerUIText;
	public InputField InputText;
	public Button VerBtn;
	public Button VerUiClose;
	public Text VerTip;
	
	//SenMessageUI
	public Text SendUiTitle;
	public Text SendUiTips;
	public Text TimeCtrlText;
	public InputField sentContend;
	public Button ReSendBtn;
	public Button ConfirmBtn;
	public Button SendUiCloseBtn;
	public Button SendUIBackBtn;

	//QRCodeCanvasUI
	public Button QRCloseBtn;
	public Text QRTitle;
	public Image QRTexture;
	public GameObject QRSuccess;
	public GameObject QRScene;
	public Text QRCloseBtnText;

	//WebViewUI
	public Button backBtn;
	public Text TopText;

	public List<GameObject> _Objlist = new List<GameObject>();
	/// <summary>
	/// One value per character of the lottery point string, index-matched to _Meshlist; each value
	/// v selects _FaceTextures[v-1].
	/// </summary>
	private List<int> _PointList = new List<int>();
	/// <summary>
	/// Dice renderers found under the spawned model, kept in the same order as _Objlist; hidden
	/// until a throw, then re-textured in order.
	/// </summary>
	private List<MeshRenderer> _Meshlist ;
	private Texture2D[] _FaceTextures;
	private ActivityInfo Actinfo;
	/// <summary>
	/// False while the QR panel waits for its screenshot; while false, closing the QR panel takes
	/// the screenshot instead of hiding it.
	/// </summary>
	private bool isScreenshotSaved;
	private BoBingLottery Lotinfo;
	/// <summary>
	/// Sets the starting panel states and creates the web view wrapper if missing, then parses the
	/// activity JSON. On a non-"success" status it returns before any listener is added or any dice
	/// are collected.
	/// </summary>
	public void OnInit()
	{
		MainUIObj.SetActive(true);
		SendMessageUIObj.SetActive(false);
		VerUIObj.SetActive(false);
		PrizeTipsObj.SetActive(false);
		QRcodeObj.SetActive(false);

		BanPanel.SetActive(false);
		WebViewPanel.SetActive(false);

		//init webview
		callWebView = GetComponent<UniWebView> ();
		if (callWebView == null)
		{
			callWebView = gameObject.AddComponent<UniWebView>();
		}
		if (webView == null)
		{
			webView = new WebView(callWebView);
		}
		
		//初始化游戏规则活动奖品信息
		string info = LoadingData.Instance.GetActivityInfo("project/" + StringTable.ScanningProjectID);
		Debug.LogError("info=" + info);
		JsonData jd = JsonMapper.ToObject(info);
		string status = (string)jd["status"];
		Debug.LogError(status);
		if(status=="success")
		{
			Debug.LogError("请求成功");
		}else{
			Debug.LogError("请求数据失败");
			return;
		}
		//活动信息
		Actinfo.activityID=(int)jd["data"]["id"];		
		Actinfo.AwardCnt=(int)jd["data"]["awardCnt"];		
		Actinfo.companyID=(int)jd["data"]["compCustId"];		
		Actinfo.startTime=(string)jd["data"]["startDt"];		
		Actinfo.endTime=(string)jd["data"]["endDt"];		 
		Actinfo.remark=(string)jd["data"]["remark"];
		
		Actinfo.companyName=(string)jd["data"]["compCust"]["compName"];		
		Actinfo.telephoneNum =(string)jd["data"]["compCust"]["telephone"];		 
		Actinfo.address=(string)jd["data"]["compCust"]["address"];
	
		// The main panel is the baseline, so OnCloseCurPanel does nothing until another panel is
		// brought forward.
		curGameObject = MainUIObj;
		//初始化mainCanvasUI
		MainHelpBtn.onClick.AddListener(OnOpenHelpWebView);
		MainPrizeBtn.onClick.AddListener(OnOpenPrizeInfoView);
		MainGameBeginBtn.onClick.AddListener(OnBeginGame);
		
		//奖品展示
		PrizeTipsRfuBtn.onClick.AddListener(OnBackMainUI);
		PrizeTipsAceBtn.onClick.AddListener(OnOpenVerUi);
		//验证页面
		VerUiClose.onClick.AddListener(OnCloseCurPanel);
		VerBtn.onClick.AddListener(OnOpenSendMessageUi);
		//获取验证码页面
		SendUiCloseBtn.onClick.AddListener(OnCloseCurPanel);
		ReSendBtn.onClick.AddListener(OnResendMessage);
		ConfirmBtn.onClick.AddListener(OnConfirGet);
		SendUIBackBtn.onClick.AddListener(OnSendBackBtnClick);
		//二维码页面
		QRCloseBtn.onClick.AddListener(OnCloseCurPanel);
		//WebView
		backBtn.onClick.AddListener(OnBackBobingUI);

		// OnBeginGame indexes this array by die value minus one, so the load order decides which
		// texture each value shows.
		_FaceTextures = Resources.LoadAll<Texture2D>("Texture/Bobing");
		if(_Meshlist!=null)
		{
			_Meshlist.Clear();
		}
		// A fresh list each call, so GetGameObject's emptiness check always triggers a rescan
		// after init.
		_Meshlist = new List<MeshRenderer> ();
		GetGameObject ();
	}
	/// <summary>
	/// Rescans only while either list is empty. Among objects tagged ImageTarget it takes those
	/// named "bobing(Clone)" and adds every child MeshRenderer whose name contains the dice keyword
	/// to both lists in the same order.
	/// </summary>
	public void GetGameObject()
	{
		if(_Objlist.Count==0 || _Meshlist.Count==0)
		{
			GameObject[] objs = GameObject.FindGameObjectsWithTag ("ImageTarget");
			if(objs==null)
			{
				objs = GameObject.Find("ARCamera/Camera/Position/DragCtrl").GetComponents<GameObject>();
			}
			Debug.LogError(objs.Length+objs[0].name+"");
			foreach (GameObject result in objs) 
			{
				if(result.name=="bobing(Clone)")
				{
					MeshRenderer[] meshTemp= result.GetComponentsInChildren<MeshRenderer>();
					foreach (MeshRenderer item in meshTemp) {
						if(item.name.Contains("骰子"))
						{
							_Objlist.Add(item.gameObject);
							_Meshlist.Add(item);
						}
					}
				}
			}
			// Hiding is deferred to the coroutine, which waits one frame first.
			StartCoroutine ("DisableMash");
		}
	}
	/// <summary>
	/// After one frame, disables every collected dice renderer so the dice stay invisible until
	/// OnBeginGame re-enables them.
	/// </summary>
	IEnumerator DisableMash()
	{
		yield return  null;
		for (int i = 0; i < _Meshlist.Count; i++) 
		{
			_Meshlist[i].enabled = false;
		}
	}
	//唯一关闭界面的方法
	private void OnCloseCurPanel()
	{
		if(curGameObject == MainUIObj) return;
		if(curGameObject == QRcodeObj && !isScreenshotSaved)
		{
			ScreenShot();
		}else{
			curGameObject.SetActive(false);
			secondsLeft = 60;
			SendUiTips.text = string.Empty;
			VerTip.text = string.Empty;
		}
	}
	//向服务器发送截图
	private void ScreenShot()
	{
		AudioManager.Instance.ClickTakePhotoBtnSoundEffect();
		UIManagerController.GetInstance.ScanningPanel.SetActive(false);
		MainUIObj.SetActive(false);
		StartCoroutine(ScreenshotManager.Save_Bobing("Ralnorix", "Camera", true));
	}
	//webview打开按钮 WebViewUI
	void OnBackBobingUI()
	{
		webView.CloseWebView ();
		WebViewPanel.SetActive(false);
		UIManagerController.GetInstance.ScanningPanel.SetActive(true);
	}
	//游戏规则按钮
	void OnOpenHelpWebView()
	{
		WebViewPanel.SetActive (true);
		TopText.text = "游戏玩法";
		webView.OpenWebView(StringTable.WebRuleViewPath, true);
		//隐藏项目面板
		UIManagerController.GetInstance.ScanningPanel.SetActive(false);
	}
	//奖品信息
	void OnOpenPrizeInfoView()
	{
		WebViewPanel.SetActive (true);
		TopText.text = "奖品信息";
		// Appends the activity id read in OnInit as a query value, e.g. id 12 gives
		// "?activityId=12".
		webView.OpenWebView(StringTable.WebInfoViewPath+"?activityId="+Actinfo.activityID, true);
		UIManagerController.GetInstance.ScanningPanel.SetActive(false);
	}
	//获取筛子点数
	private void OnBeginGame()
	{
		_PointList.Clear ();
		string info = LoadingData.Instance.GetActivityInfo("lottery/" + Actinfo.activityID);
		JsonData jd = JsonMapper.ToObject(info);
		string status = (string)jd["status"];
		if(status!="success")
		{
			Debug.LogError("请求数据失败");
			return;
		}
		Lotinfo.PrizeType= (string)jd["data"]["code"];		
		Lotinfo.msg= (string)jd["data"]["msg"];		
		Lotinfo.PrizeName= (string)jd["data"]["prizeName"];		
		Lotinfo.lotteryResultID= (string)jd["data"]["lotteryResultId"];	
		Lotinfo.awareName= (string)jd["data"]["awareName"];
		Lotinfo.BoBingNum = (string)jd["data"]["point"];
		for (int i = 0; i < Lotinfo.BoBingNum.Length; i++) 
		{
			// Each character is parsed on its own, so only single-digit values can appear.
			_PointList.Add(int.Parse(Lotinfo.BoBingNum[i].ToString()));
		}
		for (int i = 0; i < _Meshlist.Count; i++) 
		{
			_Meshlist[i].enabled = true; 
			_Meshlist[i].materials[0].mainTexture = _FaceTextures[_PointList[i]-1];
		}
		// Shown for the four seconds of the throw and hidden again at the end of OnSleep.
		BanPanel.SetActive (true);
		StartCoroutine (OnSleep (4));
		ModelTempBehaviour modelTempBehaviour = LoadingData.Instance.GetComponent<ModelTempBehaviour> ();
		modelTempBehaviour.PlayAnimationAndSound ();
	}
	/// <summary>
	/// After the wait, opens the prize panel. Codes "0" and "1000" count as no prize: the message
	/// is shown, refuse is hidden, and accept moves to (-180,48) with the accept label. Any other
	/// code shows the award and prize names, with accept at (-64,48) and refuse at (64,48).
	/// </summary>
	IEnumerator OnSleep(int seconds)
	{
		yield return new WaitForSeconds (seconds);
		OnCloseCurPanel ();
		PrizeTipsObj.SetActive (true);
		if(Lotinfo.PrizeType=="0"  || Lotinfo.PrizeType=="1000")
		{
		    PrizeTypeInfo.text =Lotinfo.msg;
			if(PrizeTipsRfuBtn.gameObject.activeSelf)
			{
				PrizeTipsRfuBtn.gameObject.SetActive(false);
			}
			PrizeTipsAceBtn.transform.FindChild("Text").GetComponent<Text>().text ="接受";
			PrizeTipsAceBtn.GetComponent<RectTransform>().anchoredPosition= new Vector3(-180,48,0);
		}
		else
		{
			if(!PrizeTipsRfuBtn.gameObject.activeSelf )
			{
				PrizeTipsRfuBtn.gameObject.SetActive(true);
			}
			PrizeTypeInfo.text =Lotinfo.awareName.ToString() + ",恭喜你获得了" + Lotinfo.PrizeName.ToString();
			PrizeTipsAceBtn.GetComponent<RectTransform>().anchoredPosition = new Vector3(-64,48,0);
		    PrizeTipsRfuBtn.GetComponent<RectTransform>().anchoredPosition = new Vector3(64,48,0);
			PrizeTipsAceBtn.transform.FindChild("Text").GetComponent<Text>().text ="领奖";
		}

		 // Assigned after the layout so the next close or button acts on the prize panel.
		 curGameObject = PrizeTipsObj;
		BanPanel.SetActive (false);
	}
	//奖品提示界面按钮
	void OnBackMainUI()
	{
		OnCloseCurPanel();
		curGameObject = MainUIObj;
	}
	/// <summary>
	/// For no-prize codes, accepting just returns to main; otherwise the prize panel is replaced by
	/// phone entry.
	/// </summary>
	void OnOpenVerUi()
	{		
		if(Lotinfo.PrizeType=="0" || Lotinfo.PrizeType=="1000")
		{//不中奖接受时候回到主界面
			OnBackMainUI();
		}else{
			OnCloseCurPanel();
			VerUIObj.SetActive(true);
			VerUIText.text = "请输入手机号，领取" + Lotinfo.PrizeName.ToString();
			curGameObject = VerUIObj;
		}
	}
	//验证电话号码界面按钮
	void OnOpenSendMessageUi()
	{
		Lotinfo.UserPhoneNum = InputText.text.ToString ();
		if(Lotinfo.UserPhoneNum.Length!=11)
		{
			VerTip.text="请输入11位手机号";
			InvokeHideVerTip();
			return;
		}
		string info = LoadingData.Instance.GetActivityInfo("beforeCheck/" + Lotinfo.lotteryResultID.ToString() + "/" + Lotinfo.UserPhoneNum.ToString());
		JsonData jd = JsonMapper.ToObject(info);
		string status = (string)jd["status"];
		if(status!="success")
		{
			VerTip.text="服务器验证不成功，请重新发送";
			InvokeHideVerTip();
			return;
		}
		string code = (string)jd["data"]["code"];
		if(code=="0")
		{
			string  msg = (string)jd["data"]["msg"];
			VerTip.text = msg;
			InvokeHideVerTip();
			return;
		}
		if(!SendMessageUIObj.activeSelf)
		{
			// Activated before OnCloseCurPanel hides the phone-entry panel, so there is no frame
			// with neither shown.
			SendMessageUIObj.SetActive(true);
		}
		ReSendBtn.interactable = false;
		isNeedTime = true;
		if(curGameObject != SendMessageUIObj)
		{
			OnCloseCurPanel();
			SendUiTitle.text = InputText.text.ToString();
			curGameObject = SendMessageUIObj;
		}
		SMSSDKIns.instance.SendMessageCode (Lotinfo.UserPhoneNum.ToString (), "86",cn.SMSSDK.Unity.CodeType.SpeechCode);
        VerTip.text = string.Empty;
        sentContend.text = string.Empty;
	}
	//使验证号码提示语停留几秒
	void InvokeHideVerTip()
	{
		if(IsInvoking("HideVerTip"))
		{
			CancelInvoke("HideVerTip");
		}
		Invoke("HideVerTip",2);
	}
	void HideVerTip()
	{
		VerTip.text=string.Empty;
	}

	//获取验证码界面
	//重新发送验证码按钮
	void OnResendMessage()
	{
		ReSendBtn.interactable = false;
		SendUiTips.text = string.Empty;
		secondsLeft = 60;
		isNeedTime = true;
		SMSSDKIns.instance.SendMessageCode(Lotinfo.UserPhoneNum.ToString(),"86",cn.SMSSDK.Unity.CodeType.SpeechCode);
	}
	/// <summary>
	/// time gathers seconds since the last tick, and secondsLeft holds the seconds left.
	/// </summary>
	float time;
	int secondsLeft = 60;
	/// <summary>
	/// Adds frame time until at least one second has built up, then takes one off secondsLeft and
	/// resets the total to zero. Any time past the second is dropped, so the label counts from 59
	/// down to 0. At zero it shows the timeout tip, enables resend and stops counting.
	/// </summary>
	void Update()
	{//倒计时
		if(isNeedTime && SendMessageUIObj.activeSelf)
		{
			time += Time.deltaTime;
			if(time >= 1 && secondsLeft > 0)
			{
				secondsLeft--;
				TimeCtrlText.text = "重新发送(" + secondsLeft + ")";
				time = 0;
				if(secondsLeft == 0)
				{
					SendUiTips.gameObject.SetActive(true);
					SendUiTips.text = "输入超时，请重新发送";
					ReSendBtn.interactable = true;
					isNeedTime = false;
				}
			}
		}
	}
	/// <summary>
	/// Returns from the SMS panel to phone entry with the same resets as OnCloseCurPanel but no QR
	/// branch; Update stops counting once the SMS panel is inactive.
	/// </summary>
	void OnSendBackBtnClick()
	{
		curGameObject.SetActive(false);
		secondsLeft = 60;
		SendUiTips.text = string.Empty;
		VerTip.text = string.Empty;
		VerUIObj.SetActive(true);
		curGameObject = VerUIObj;
	}
	//确认领取按钮
	void OnConfirGet()
	{
		//发送验证码
		if(sentContend.text == string.Empty || sentContend.text == null)
		{
			SendUiTips.text = "请输入验证码后发送";
			return;
		}
		if(sentContend.text.Length!=4)
		{
			SendUiTips.text = "请输入4位数验证码";
			return ;
		}
		
		//判断是否服务器验证通过
		string info = LoadingData.Instance.GetActivityInfo("verifycode/" + phoneType.ToString () + "/" + Lotinfo.UserPhoneNum.ToString () + "/" + sentContend.text.ToString()+"/"+Lotinfo.lotteryResultID);
		
		JsonData jd = JsonMapper.ToObject(info);
		string status = (string)jd["status"];
		if(status!="success")
		{
			SendUiTips.text="服务器验证不成功，请重新发送";
			return;
		}
		string code = (string)jd["data"]["code"];
		string msg = (string)jd["data"]["msg"];
		if(code!="1")
		{
			Debug.LogError(msg);
			SendUiTips.text = msg.ToString();
			return;
		}
		// Activated before closing because curGameObject still points at the SMS panel, which is
		// the one OnCloseCurPanel hides.
		QRcodeObj.SetActive(true);
		OnCloseCurPanel();
		curGameObject = QRcodeObj;
		QRTitle.text="恭喜你获得" + Lotinfo.PrizeName.ToString();
		string url="http://mobile.prizeticket.example/h5/activity-mid-ticket.html?lotteryResultId=" + Lotinfo.lotteryResultID;
		GenerateQRCode GQC=QRTexture.GetComponent<GenerateQRCode>();
		GQC.OnInit(url);
		QRScene.SetActive(true);
		QRSuccess.SetActive(false);
		// The close button first acts as the screenshot button; with isScreenshotSaved false,
		// OnCloseCurPanel routes to ScreenShot.
		QRCloseBtnText.text = "截图";
		isScreenshotSaved = false;
		secondsLeft = 60;
		SendUiTips.text = string.Empty;
	}
	#region 接收截图完成后消息
	//最终截图
	private void ScreenshotFinishedSaving_Bobing()
	{
		UIManagerController.GetInstance.ScanningPanel.SetActive(true);
		MainUIObj.SetActive(true);
		QRSuccess.SetActive(true);
		QRScene.SetActive(false);
		isScreenshotSaved = true;
		QRCloseBtnText.text = "继续";
	}
	#endregion

	/// <summary>
	/// Subscribed only while enabled, so a save finishing while disabled leaves the QR panel
	/// waiting.
	/// </summary>
	public void OnEnable()
	{
		ScreenshotManager.ScreenshotFinishedSaving_Bobing += ScreenshotFinishedSaving_Bobing;
	}

	public void OnDisable()
	{
		ScreenshotManager.ScreenshotFinishedSaving_Bobing -= ScreenshotFinishedSaving_Bobing;
	}
}
