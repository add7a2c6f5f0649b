/*
 * Drives the app's screen-level UI from one scene component. It holds references to the panels,
 * buttons and texts, switches between eight named panels through a Unity event-system redirect,
 * and restores the scanning controls after each side trip. The static RedirectToTargetPage and
 * RedirectGoBack find the object tagged UiManagerController and call OnRedirect or OnBack. Those
 * look the panel up in UiRule and record the previously active one in LastCanvas. Update runs the
 * video countdown and the Android double-back quit each frame. Photo and video capture hide the
 * scan controls, save the result and open the share panels, while the restart handlers turn cloud
 * recognition back on and clear StringTable.hadBeenInstancedTemID.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using DG.Tweening;
using System.IO;
using cn.sharesdk.unity3d;
using NativeAlert;
using LitJson;

public class UIManagerController : MonoBehaviour,IUIRedirectHandler {
    /// <summary>
    /// The command strings are the keys into UiRule and the names passed to RedirectToTargetPage. A
    /// name that is not one of the eight makes OnRedirect throw KeyNotFoundException from the
    /// dictionary indexer.
    /// </summary>
    public static readonly string GUIDE_PAGE_COMMAND = "guid";
    public static readonly string SCANNING_COMMAND = "scanning";
    public static readonly string SHARE_PREVIEW_COMMAND = "sharepreview";
    public static readonly string SHARE_VIDEO_COMMAND = "sharevideo";
    public static readonly string ABOUT_RALNORIX_COMMAND = "aboutralnorix";
    public static readonly string NEW_FUNCTION_COMMAND = "newfunction";
    public static readonly string FAQ_COMMAND = "faq";
    public static readonly string IMAGEPAGE_COMMAND = "imagepagecommand";
    [Header("UI_Panel"), SerializeField]
    public GameObject GuidePagePanel;
    public GameObject ScanningPanel;
    public GameObject SharePreviewPanel;
    public GameObject ShareVideoPanel;
    public GameObject FAQPanel;
    public GameObject AboutRalnorixPanel;
    public GameObject NewFunctionPanel;
    public GameObject ScaningAlertPanel;
    public GameObject MoreFuncPanel;
    public GameObject faqTopPanel;
    public GameObject feedBackWebPagePanel;
    public GameObject netWorkCheckPanel;
    public GameObject loadingPanel;
    public GameObject BobingUiPanle;
    public GameObject VersionUpPanel;
    public GameObject scaningStrip;
    public GameObject webLinkPanel;
    public GameObject caidaiPanel;
    public GameObject GuideNewPanel;
    public GameObject ImagePagePanel;
    public GameObject GifPanel;
    public GameObject GifRawImage;
    public RectTransform GifRawImageRectTrans;
    public GameObject GifButtonPanel;
    public GameObject HongbaoB;
    public GameObject HongbaoA;
    public GameObject HongbaoC;
    public GameObject HongbaoMask;
    public GameObject HongbaoGif;
    public GameObject Yonghuxieyi;
    public GameObject Yinsixieyi;
    public GameObject Fuwuxieyi;

    [Header("UI_Button"), SerializeField]
    public GameObject flashBtn;
    public GameObject moreFuncBtn;
    public GameObject restartRecoBtn;
    public GameObject takePhotoBtn;
    public GameObject takePhotoBtnOnOther;
    public GameObject takeVideoStartBtn;
    public GameObject takeVideoStopBtn;
    public GameObject takeVideoProgBtn;
    public GameObject helpInfoBtn;
    public GameObject submitBtn;
    public GameObject backToRalnorixPageBtn;
    public GameObject backToScanningPanelBtn;
    public GameObject shuaxinModelBtn;        //重置按钮
    public GameObject gifLinkBtn;
    [Header("UI_Sprite"), SerializeField]
    public Sprite flashOnSprite;
    public Sprite flashOffSprite;
    public RawImage recordImage;
    [Header("UI_Text"), SerializeField]
    public Text CacheSizeText;
    public Text versionText;
    public Text scanningAlertText;
    public Text aboutBtnText;
    public Text guidePageBtnText;
    public Text newFuncBtnText;
    public Text faqBtnText;
    public Text faqPanelText;
    public Text feedBackBtnText;
    public Text sendText;
    public Text aboutYoulindeTopText;
    public Text historyBtnText;
    public Text teamBtnText;
    public Text newFuncPanelText;
    public Text netWorkCheckText;
    public Text videoTimeText;
    public Text TipsText;
    public Text TipsQuitText;
    public Text ProgressText;
    public Text LoadingText;
    public Text MoneyTextA;
    public Text MoneyTextC;
    public Text TipText;
    public Text HongbaoTimerText;

    [HideInInspector]
    public RectTransform gifUiRectTransform = new RectTransform();
    /// <summary>
    /// Start replaces this with the component found on the object tagged CloudReco, so a value set
    /// in the inspector does not survive Start. The photo, more-functions, web-link and restart
    /// flows all switch CloudRecoEnabled on this one instance.
    /// </summary>
    public Vuforia.CloudRecoBehaviour CloudReco;
    private GameObject faqwebview;
    /// <summary>
    /// Root of the cache under persistentDataPath. GetFileSize measures it for the size label, and
    /// ClearCacheFile deletes it recursively.
    /// </summary>
    private string CachefilePath;
    /// <summary>
    /// Seconds since the first Android back press. It grows only while clickBack is true and is
    /// zeroed by the 2 s timer that the press starts.
    /// </summary>
    private float quitTime;
    private int clickBackCount;
    private bool clickBack;
    /// <summary>
    /// Seconds recorded so far, counting up from 0 while bRecord is true. It feeds the clock text,
    /// the progress fill and the 3 s minimum check in OnTakeVideoStopClick.
    /// </summary>
    private float currentTimer;
    private bool bRecord;
    private int videoLoadTimer;
    private const int RECORD_MAX_TIME = 10;
    private const int RECORD_MIN_TIME = 3;
    /// <summary>
    /// Seconds left before recording stops itself. It counts down from RECORD_MAX_TIME alongside
    /// currentTimer, and OnTakeVideoStopClick sets it back to 10.
    /// </summary>
    private float timer = RECORD_MAX_TIME;
    private float timers;
    private bool bEnable = true;
    ShareSDK ssdk;
    /// <summary>
    /// Maps each command string to its panel. InitUiRule fills it once, and these values are the
    /// only panels SetLastCanvas looks at.
    /// </summary>
    private Dictionary<string, GameObject> UiRule = new Dictionary<string, GameObject>();
    private UIManagerController() { }
    private static UIManagerController instance;
    /// <summary>
    /// The panel that was active when the latest redirect began. OnBack returns to it.
    /// </summary>
    public GameObject LastCanvas { get; set; }
    public static UIManagerController GetInstance
    {
        get { return instance; }
    }
    void Awake()
    {
        // Set in Awake rather than Start, so scripts on other objects can already read GetInstance
        // in their own Start.
        instance = this;
    }
    void Start()
    {
        // Start needs objects tagged CloudReco and FAQweb, plus an object named ARCamera that
        // carries ShareSDK.
        CloudReco = GameObject.FindWithTag("CloudReco").GetComponent<Vuforia.CloudRecoBehaviour>();
        faqwebview = GameObject.FindGameObjectWithTag("FAQweb");
        CachefilePath = Application.persistentDataPath + "/FileCache";
        ScreenshotManager.ScreenshotFinishedSaving += this.ScreenshotFinishedSavedEvent;
        ssdk = GameObject.Find("ARCamera").GetComponent<ShareSDK>();
        // The handlers are attached here, before any share call, so results of Authorize and
        // GetUserInfo reach AuthResultHandler and GetUserInfoResultHandler.
        ssdk.authHandler = AuthResultHandler;
        ssdk.showUserHandler = GetUserInfoResultHandler;
        // InitUiRule must run before any redirect. InitBtn then hides the capture buttons until
        // RecordSupportEnableVideoButton turns them on.
        OpenFirstPage();
        InitUiRule();
        LocalTextinit();
        InitBtn();
        NeedOpenYonghuxieyi();
    }
    /// <summary>
    /// 启动时判断是否需要打开用户协议
    /// </summary>
    private void NeedOpenYonghuxieyi()
    {
        // The key stays 0 until OnClickYonghuxieyiAgree stores 1, so the Yonghuxieyi panel appears
        // on every launch until it is agreed to. OnClickYonghuxieyiCancel quits the app instead.
        int agreed = PlayerPrefs.GetInt("Yonghuxieyi", 0);
        if (agreed == 1)
        {
            Yonghuxieyi.SetActive(false);
        }
        else
        {
            Yonghuxieyi.SetActive(true);
        }
    }
    // Update is called once per frame
    void Update() {
        VideoTimer();
        DoubleBackQuit();
    }
    void DoubleBackQuit() {
        if (clickBack) {
            quitTime += Time.deltaTime;
        }
        if (Input.GetKeyDown(KeyCode.Escape) && Application.platform == RuntimePlatform.Android) {
            // Example: a press at 0 s sets the count to 1, and a press at 1.2 s sees quitTime of
            // about 1.2 and quits. A press at 2.5 s comes after the reset and counts as a first
            // press again.
            if (quitTime <= 2 && clickBackCount >= 1) {
                Application.Quit();
                return;
            }
            clickBackCount++;
            clickBack = true;
            TipsQuitText.gameObject.SetActive(true);
            // Each press schedules its own 2 s reset, which hides the tip and zeroes the flag, the
            // time and the count.
            Singleton<TimerMngr>.Instance.Create(()=> {
                clickBack = false;
                quitTime = 0f;
                clickBackCount = 0;
                TipsQuitText.gameObject.SetActive(false);
            }).Start(2f);
        }
    }
    public void LocalTextinit() {
        versionText.text = StringTable.ABOUTPANEL_VERSION;
        scanningAlertText.text = StringTable.SCANPANEL_ALERT_TEXT;
        aboutBtnText.text = StringTable.ABOUT_RALNORIX_BTN_TEXT;
        guidePageBtnText.text = StringTable.PRIVATE_BTN_TEXT;
        newFuncBtnText.text = StringTable.NEWFUNC_INTRO_BTN_TEXT;
        faqBtnText.text = StringTable.HELP_FEEDBACK_BTN_TEXT;
    }
    public void InitBtn() {
        // Capture, stop and loading controls start hidden. RecordSupportEnableVideoButton and the
        // capture handlers decide later which of them appear.
        restartRecoBtn.SetActive(false);
        takePhotoBtn.SetActive(false);
        MoreFuncPanel.SetActive(false);
        loadingPanel.SetActive(false);
        takeVideoStartBtn.SetActive(false);
        takePhotoBtnOnOther.SetActive(false);
        takeVideoStopBtn.SetActive(false);
    }
    public void OnRedirect(UiRedirectEventData data)
    {
        // Reached through RedirectToTargetPage. The event data carries only the command string,
        // which is looked up directly in UiRule.
        DoRedirectToTargetCanvas(UiRule[data.UiName]);
    }
    public void OnBack()//返回页面操作
    {
        // Going back also runs SetLastCanvas, so LastCanvas becomes the panel just left. Calling
        // OnBack repeatedly therefore alternates between the same two panels.
        DoRedirectToTargetCanvas(LastCanvas);
    }
    private void DoRedirectToTargetCanvas(GameObject target)
    {
        UiEnabledHandler handler = new UiEnabledHandler(UiRule.Values, target);
        // SetLastCanvas runs before setCurrentUiEnable, so it reads which panel was active before
        // the switch rather than the new target.
        SetLastCanvas();
        handler.setCurrentUiEnable();
    }
    private void SetLastCanvas()
    {
        // Takes the first active panel found. If none of the eight is active, LastCanvas keeps its
        // old value.
        foreach (var ui in UiRule.Values)
        {
            if (ui.activeSelf)
            {
                LastCanvas = ui;
                return;
            }
        }
    }
    private void OpenFirstPage()
    {
        // The scanning panel always opens. The new guide opens over it, with isGuide set, when the
        // version file is missing or holds another version; the file is then written.
        string filePath = Application.persistentDataPath + "/ralnorix.txt";
        Debug.Log("fiel has found:文件夹存在");
        Debug.Log(Application.persistentDataPath);
        string persistentVersion = File.Exists(filePath) ? File.ReadAllText(filePath) : null;
        var currentVersion = "Application version is " + Application.version;
        ScanningPanel.SetActive(true);
        // Example: if the file holds the string written by a build with a different
        // Application.version, the two strings differ and the guide shows once; the file is then
        // rewritten.
        StringTable.isGuide = persistentVersion != currentVersion;
        GuideNewPanel.SetActive(StringTable.isGuide);
        if (StringTable.isGuide)
            CreatVersionFile(filePath);
    }//检查pesistentPath中是够存在ralnorix.txt文件
    /**
    * used to create version file
    * */
    private void CreatVersionFile(string filePath) {
        FileInfo fileInfo = new FileInfo(filePath);
        // Creates the parent folder if it is missing, so WriteAllBytes does not fail on a missing
        // directory.
        fileInfo.Directory.Create();
        // This must match the string built in OpenFirstPage exactly, or isGuide would come out
        // true on every launch.
        string currentVersion = "Application version is " + Application.version;
        byte[] versionBytes = System.Text.Encoding.Default.GetBytes(currentVersion);
        File.WriteAllBytes(fileInfo.FullName, versionBytes);
    }
    private void InitUiRule()
    {
        UiRule[GUIDE_PAGE_COMMAND] = GuidePagePanel;
        UiRule[SCANNING_COMMAND] = ScanningPanel;
        UiRule[SHARE_PREVIEW_COMMAND] = SharePreviewPanel;
        UiRule[SHARE_VIDEO_COMMAND] = ShareVideoPanel;
        UiRule[ABOUT_RALNORIX_COMMAND] = AboutRalnorixPanel;
        UiRule[NEW_FUNCTION_COMMAND] = NewFunctionPanel;
        UiRule[FAQ_COMMAND] = FAQPanel;
        UiRule[IMAGEPAGE_COMMAND] = ImagePagePanel;
    }
    public static void RedirectToTargetPage(string uiName)
    {
        // Works from any script without holding a reference. The event goes to the object tagged
        // UiManagerController, whose IUIRedirectHandler.OnRedirect receives the UI name.
        UiRedirectEventData eventData = new UiRedirectEventData(EventSystem.current, uiName);
        GameObject uiManagerController = GameObject.FindGameObjectWithTag("UiManagerController");
        ExecuteEvents.Execute<IUIRedirectHandler>(uiManagerController,
            eventData, delegate (IUIRedirectHandler x, BaseEventData y) { x.OnRedirect((UiRedirectEventData)y); });
    }
    public static void RedirectGoBack()
    {
        GameObject uiManagerController = GameObject.FindGameObjectWithTag("UiManagerController");
        // Going back needs no event data, so null is passed and the delegate ignores its second
        // argument.
        ExecuteEvents.Execute<IUIRedirectHandler>(uiManagerController, null, delegate (IUIRedirectHandler x, BaseEventData y) { x.OnBack(); });
    }
    /// <summary>
    /// 进入帮助页面
    /// </summary>
    public void OnHelpPageClick() {
        // The web view object found by tag in Start is shown before the redirect to the FAQ panel.
        faqwebview.SetActive(true);
        helpInfoBtn.SetActive(false);
        RedirectToTargetPage(FAQ_COMMAND);
    }
    /// <summary>
    /// 进入关于优灵页面
    /// </summary>
    public void OnAboutRalnorixPageClick() {
        print("关于由来页面");
        RedirectToTargetPage(ABOUT_RALNORIX_COMMAND);
    }
    /// <summary>
    /// 进入欢迎页面
    /// </summary>
    public void OnWelcomePageClick() {
        RedirectToTargetPage(GUIDE_PAGE_COMMAND);
    }
    /// <summary>
    /// 进入隐私协议
    /// </summary>
    public void OnPrivateClick()
    {
        // Opens the Yonghuxieyi panel from the more-functions menu. It then closes the menu
        // through OnCloseMoreButton, which also turns cloud recognition back on.
        Yonghuxieyi.SetActive(true);
        OnCloseMoreButton();
    }
    /// <summary>
    /// 进入新功能页面
    /// </summary>
    public void OnNewFunctionPageClick() {
        RedirectToTargetPage(NEW_FUNCTION_COMMAND);
    }
    /// <summary>
    /// 进入帮助反馈
    /// </summary>
    public void OnFAQPageClick() {
        RedirectToTargetPage(FAQ_COMMAND);
    }
    public void OnClickVersionUp() {
        // Opens an app-store page in the browser and quits, so the user comes back through a fresh
        // launch.
        Application.OpenURL("http://a.app.qq.com/o/simple.jsp?pkgname=com.taldelia.ralnorix");
        Application.Quit();
    }
    public void OnClickVersionCancel() {
        VersionUpPanel.SetActive(false);
    }
    //关闭用户协议
    public void OnClickYonghuxieyiAgree() {
        Yonghuxieyi.SetActive(false);
        // Persisted so that NeedOpenYonghuxieyi keeps the panel hidden on later launches.
        PlayerPrefs.SetInt("Yonghuxieyi", 1);
    }
    public void OnClickYonghuxieyiCancel()
    {
        Application.Quit();
    }
    //打开隐私协议
    public void OnClickYongHuXieYi() {
        // The scanning strip is hidden while the Yinsixieyi panel is open, and OnCloseYongHuXieYi
        // shows it again. The Fuwuxieyi pair below works the same way.
        scaningStrip.SetActive(false);
        Yinsixieyi.SetActive(true);
    }
    public void OnCloseYongHuXieYi() {
        Yinsixieyi.SetActive(false);
        scaningStrip.SetActive(true);
    }
    //打开服务协议
    public void OnClickFuWuXieyi() {
        scaningStrip.SetActive(false);
        Fuwuxieyi.SetActive(true);
    }
    public void OnCloseFuWuXieyi() {
        Fuwuxieyi.SetActive(false);
        scaningStrip.SetActive(true);
    }
    /// <summary>
    /// 闪光灯按钮
    /// </summary>
    public void OnClickFlashBtn() {
        AudioManager.Instance.ClickBtnSoundEffect();
        // The torch state lives only in the button's sprite. flashOnSprite means on, and any other
        // sprite counts as off, so the next tap turns the torch on.
        bool isflashOn = flashBtn.GetComponent<Button>().image.sprite.Equals(flashOnSprite);
        if (isflashOn) {
            Vuforia.CameraDevice.Instance.SetFlashTorchMode(false);
            flashBtn.GetComponent<Button>().image.sprite = flashOffSprite;
        }
        else {
            Vuforia.CameraDevice.Instance.SetFlashTorchMode(true);
             flashBtn.GetComponent<Button>().image.sprite = flashOnSprite;
        }
    }
    /// <summary>
    /// 拍照
    /// </summary>
    public void OnTakePhotoClick() {
        AudioManager.Instance.ClickTakePhotoBtnSoundEffect();
        ScaningAlertPanel.SetActive(false);
        moreFuncBtn.SetActive(false);
        takePhotoBtn.SetActive(false);
        takeVideoStartBtn.SetActive(false);
        takePhotoBtnOnOther.SetActive(false);
        restartRecoBtn.SetActive(false);
        // Leaves only the share-preview canvas active, along with the gif canvases that
        // CloseAllWindow always keeps.
        CloseAllWindow(SHARE_PREVIEW_COMMAND);
        GameObject m_imageTarget = GameObject.FindWithTag("ImageTarget");
        // Without an object tagged ImageTarget, no screenshot is taken and the buttons hidden
        // above stay hidden.
        if (m_imageTarget == null)
            return;
        //释放播音资源
        AudioSource[] sound = m_imageTarget.GetComponentsInChildren<AudioSource>();
        // Every AudioSource under the target is stopped before the capture, and
        // AudioManager.StopHudie is called as well.
        if (sound != null)
        {
            for (int voiceindex = 0; voiceindex < sound.Length; voiceindex++)
            {
                sound[voiceindex].Stop();
            }
        }
        AudioManager.Instance.StopHudie();
        // Completion is reported through ScreenshotFinishedSaving, which Start wired to
        // ScreenshotFinishedSavedEvent. That handler brings back the controls and moves on to the
        // share preview.
        StartCoroutine(ScreenshotManager.Save("Ralnorix", "Camera", true));
    }
    /// <summary>
    /// 开始录制
    /// </summary>
    public void OnTakeVideoStartClick() {
        // Both checks must pass or nothing on screen changes. RecordSupportEnableVideoButton uses
        // the same two checks to decide whether the start button is shown at all.
        if (!Everyplay.IsSupported())
        {
            Debug.LogWarning("当前设备不支持");
            return;
        }
        if (!Everyplay.IsReadyForRecording())
        {
            Debug.LogWarning("录像功能未初始化完成");
            return;
        }
        AudioManager.Instance.ClickBtnSoundEffect();
        ScaningAlertPanel.SetActive(false);
        moreFuncBtn.SetActive(false);
        takePhotoBtn.SetActive(false);
        restartRecoBtn.SetActive(false);
        takeVideoStartBtn.SetActive(false);
        takePhotoBtnOnOther.SetActive(false);
        gifLinkBtn.SetActive(false);
        // While recording, only the stop button stays visible among the capture controls. Its
        // progress fill and clock text start from empty.
        takeVideoStopBtn.SetActive(true);
        takeVideoProgBtn.GetComponent<Image>().fillAmount = 0f;
        videoTimeText.text = "00:00";
        // When StringTable.isGifTuoka is set, this moves the gif image under the camera before
        // recording; GifRecordStopSupport puts it back.
        GifRecordSupport();
        ShareVideoPanel.GetComponent<ShareVideoCanvasManager>().Init();
        float delayTime = 0.5f;
        // Recording starts 0.5 s after the tap, and the thumbnail is taken 2 s after that. bRecord
        // is set in the same callback, so the countdown does not include the delay. A stop tapped
        // within the delay has hidden the stop button, and then recording does not start.
        Singleton<TimerMngr>.Instance.Create(() =>
        {
            if (!takeVideoStopBtn.activeSelf)
                return;
            bRecord = true;
            Everyplay.StartRecording();
            Singleton<TimerMngr>.Instance.Create(() => {
                Everyplay.TakeThumbnail();
            }).Start(2f);
        }).Start(delayTime);
        GameObject m_imageTarget = GameObject.FindWithTag("ImageTarget");
        if (m_imageTarget == null)
            return;
    }
    /// <summary>
    /// 录制完成
    /// </summary>
    public void OnTakeVideoStopClick() {
        AudioManager.Instance.ClickBtnSoundEffect();
        // VideoTimer also calls this when the 10 s limit runs out, so everything below resets the
        // counters for the next recording.
        Everyplay.StopRecording();
        takeVideoProgBtn.GetComponent<Image>().fillAmount = 0f;
        videoTimeText.text = "00:00";
        bRecord = false;
        timer = RECORD_MAX_TIME;
        //动效需要取消
        GifRecordStopSupport();
        ScaningAlertPanel.SetActive(false);
        moreFuncBtn.SetActive(false);
        restartRecoBtn.SetActive(true);
        //判断是否需要允许录像
        RecordSupportEnableVideoButton(true);
        //判断开始到结束时间~~太短，提示录制时间不足
        if (currentTimer < RECORD_MIN_TIME) {
            TipsText.text = "录屏时间需大于3s";
            TipsText.gameObject.SetActive(true);
            currentTimer = 0;
            Singleton<TimerMngr>.Instance.Create(() => {
                TipsText.gameObject.SetActive(false);
            }).Start(2f);
            return;
        }
        else {
            currentTimer = 0f;
        }
        CloseAllWindow(SHARE_VIDEO_COMMAND);
        // The target's audio sources are stopped 0.1 s later through the timer, not right away.
        Singleton<TimerMngr>.Instance.Create(() => {
            GameObject m_imageTarget = GameObject.FindWithTag("ImageTarget");
            if (m_imageTarget == null)
                return;
            //释放播音资源
            AudioSource[] sound = m_imageTarget.GetComponentsInChildren<AudioSource>();
            if (sound != null)
            {
                for (int voiceindex = 0; voiceindex < sound.Length; voiceindex++)
                {
                    sound[voiceindex].Stop();
                }
            }
        }).Start(0.1f);
        AudioManager.Instance.StopHudie();
        ShareVideoPanel.GetComponent<ShareVideoCanvasManager>().RotationPhoto();
        RedirectToTargetPage(SHARE_VIDEO_COMMAND);
        StartCoroutine(ScreenshotManager.SaveVideoToGallery("Ralnorix", "Video", string.Empty));
        // Passes false, so the upload reports the os type as android.
        StartCoroutine(UploadVideo(false));
        NetManager.instance.SendShareCount(StringTable.BaseURL + "operLog", StringTable.ScanningProjectID,
                "VIDEO", string.Empty, string.Empty);
    }
    /// <summary>
    /// 打开网页链接
    /// </summary>
    public void OpenWebLinkBtn(string url)
    {
        // Opens the web-link panel at once, unlike OpenWebLink, which waits for the OpenWebLink
        // event.
        UIManagerController.GetInstance.loadingPanel.SetActive(false);
        UIManagerController.GetInstance.restartRecoBtn.SetActive(false);
        webLinkPanel.SetActive(true);
        webLinkPanel.GetComponent<WebLinkManager>().OpenWebLink(url);
    }
    /// <summary>
    /// 打开网页链接
    /// </summary>
    public void OpenWebLink(string url)
    {
        // Returns while either caidaiPanel or the web-link panel is already showing, so a second
        // call does not open them again.
        if (caidaiPanel.activeSelf || webLinkPanel.activeSelf)
        {
            return;
        }
        caidaiPanel.SetActive(true);
        UIManagerController.GetInstance.loadingPanel.SetActive(false);
        UIManagerController.GetInstance.restartRecoBtn.SetActive(false);
        // Recognition stays off while the link flow is up; the restart handlers turn it back on.
        UIManagerController.GetInstance.CloudReco.CloudRecoEnabled = false;
        //打开消息通知
        EventManager<bool>.AddEvent(EventType.OpenWebLink, (bool n)=> 
        {
            webLinkPanel.SetActive(true);
            webLinkPanel.GetComponent<WebLinkManager>().OpenWebLink(url);
        });
    }
    /// <summary>
    /// 分享 授权
    /// </summary>
    public void OnClickOpen()
    {
        StartCoroutine(Authrize());
    }
    IEnumerator Authrize()
    {
        // Authorize is called at the end of the click's frame. Its result comes back through
        // AuthResultHandler.
        yield return new WaitForEndOfFrame();
        ssdk.Authorize(PlatformType.WeChat);
    }
    /// <summary>
    /// A红包二维码保存查看大图
    /// </summary>
    public void OnClickSaveQR()
    {
        StartCoroutine(SavePic("Ralnorix"));
    }
    /// <summary>
    /// 关闭A红包
    /// </summary>
    public void OnClickCloseHongbaoA()
    {
        // Each close handler restarts the DOTween animation with id scaleBack on its panel. It
        // then restores the scanning controls through OnRestartRecognitionButtonClick.
        DOTweenAnimation anim = UIManagerController.GetInstance.HongbaoA.GetComponent<DOTweenAnimation>();
        anim.DORestartById("scaleBack");
        OnRestartRecognitionButtonClick();
    }
    /// <summary>
    /// 关闭B红包
    /// </summary>
    public void OnClickCloseHongbaoB()
    {
        DOTweenAnimation anim = UIManagerController.GetInstance.HongbaoB.GetComponent<DOTweenAnimation>();
        anim.DORestartById("scaleBack");
        OnRestartRecognitionButtonClick();
    }
    /// <summary>
    /// 关闭C红包
    /// </summary>
    public void OnClickCloseHongbaoC()
    {
        DOTweenAnimation anim = UIManagerController.GetInstance.HongbaoC.GetComponent<DOTweenAnimation>();
        anim.DORestartById("scaleBack");
        OnRestartRecognitionButtonClick();
    }
    public IEnumerator UploadVideo(bool bIOS)
    {
        //视频
        ShareVideoPanel.GetComponent<ShareVideoCanvasManager>().SetVideoMask(true);
        ShareVideoPanel.GetComponent<ShareVideoCanvasManager>().SetUpTipText("正在合成视频");
        // The recording is read through WWW from the path EveryPlayVideoPath returns, and its
        // bytes are available after the yield.
        string videoPath = EveryPlayVideoPath.GetVideoPath(true);
        Debug.Log(videoPath);
        WWW videoData = new WWW(videoPath);
        yield return videoData;
        // A recording that cannot be read is not uploaded; the mask comes down as after a failed
        // upload.
        if (videoData.error != null)
        {
            Debug.Log(videoData.error);
            ShareVideoPanel.GetComponent<ShareVideoCanvasManager>().SetVideoMask(false);
            yield break;
        }
        byte[] videBytes = videoData.bytes;
        WWWForm form = new WWWForm();
        // Sent as multipart fields: the project id, the os type, and the video bytes as
        // shareVideo.mp4.
        form.AddField("projectId", StringTable.ScanningProjectID);
        form.AddField("osType", bIOS == true ? "ios" : "android");
        form.AddBinaryData("videoFile", videBytes, "shareVideo.mp4", "video/mp4");
        form.headers["Content-Type"] = "multipart/form-data";
        // form.headers hands out a new copy on each read, already naming multipart/form-data with
        // the form's boundary; the version header goes into one copy that the request sends.
        Dictionary<string, string> headers = form.headers;
        headers["version"] = "1.0";
        WWW returnData = new WWW(StringTable.UploadVideoURL, form.data, headers);
        yield return returnData;
        // The mask comes down whatever the answer, so a failed upload does not block the page;
        // without a link from the server the shares send an empty one.
        ShareVideoPanel.GetComponent<ShareVideoCanvasManager>().SetVideoMask(false);
        if (returnData.error != null)
        {
            Debug.Log(returnData.error);
        }
        else
        {
            // Expects a JSON body shaped like {"data":{"shareUrl":...,"webFileUrl":...}}. A reply
            // without "data", such as a failure reply, sets no link.
            JsonData jsondata = JsonMapper.ToObject(returnData.text);
            if (jsondata.ContainsKey("data"))
            {
                ShareVideoPanel.GetComponent<ShareVideoCanvasManager>().SetVideoWebUrl((string)jsondata["data"]["shareUrl"]);
                string webFileUrl = (string)jsondata["data"]["webFileUrl"];
            }
        }
    }
    /// <summary>
    /// 右转加速按钮执行部分
    /// </summary>
    public void OnInitBobingUI()
    {
        BobingUiPanle.GetComponent<BobingUIManager>().OnInit();
    }
    /// <summary>
    /// 关闭其他所由窗口
    /// </summary>
    private void CloseAllWindow(string windowName)
    {
        // Called without includeInactive, GetComponentsInChildren returns only canvases on active
        // objects. All of them are turned off except the named window and the gif canvases
        // Gif_Panel and RawImage, so a gif on screen stays visible for capture.
        Canvas[] canvases = GetComponentsInChildren<Canvas>();
        foreach (Canvas child in canvases)
        {
            if (child.name == windowName || child.name == "Gif_Panel" || child.name == "RawImage")
            {
                continue;
            }
            if (child.gameObject.activeSelf == true)
            {
                child.gameObject.SetActive(false);
            }
        }
    }
    /// <summary>
    /// 扫描页面点击更多功能按钮
    /// </summary>
    public void OnClickMoreFuncBtn() {
        ScaningAlertPanel.SetActive(false);
        takePhotoBtn.SetActive(false);
        moreFuncBtn.SetActive(false);
        takeVideoStartBtn.SetActive(false);
        takePhotoBtnOnOther.SetActive(false);
        takeVideoStopBtn.SetActive(false);
        MoreFuncPanel.SetActive(true);
        // The cache size is measured again each time the menu opens and formatted by GetFileSize.
        CacheSizeText.text = "本地缓存清理(" + GetFileSize(CachefilePath) + ")";
        scaningStrip.SetActive(false);
        // The loaded target is torn down before the menu shows. OnCloseMoreButton later turns
        // recognition back on, but the target is not rebuilt there.
        DestroyGameObject();
        //为了防止子web反复加载，直接将标志位进行清空
        StringTable.hadBeenInstancedTemID = null;
        /****************更多模块关闭云识别***********************************************/
        CloudReco.CloudRecoEnabled = false;
    }
    IEnumerator SetCloudRecoUnable(Vuforia.CloudRecoBehaviour cloudReco) {
        while (!cloudReco.CloudRecoEnabled) {
            yield return 0;
        }
        cloudReco.CloudRecoEnabled = false;
    }
    public void SetProgress(float progress)
    {
        // Truncates, so 0.999 shows 99%. At 1.0 or above the label shows 100%, and a timer sets it
        // back to 0% 2 s later.
        int value = (int)(progress * 100);
        ProgressText.text = value + "%";
        LoadingText.text = StringTable.LodingText;
        if(progress >= 1.0f)
        {
            Singleton<TimerMngr>.Instance.Create(()=>
            {
                ProgressText.text = "0%";
            }).Start(2f);
            
        }
    }
    /// <summary>
    /// 加载新版本，修改显示的进度条进度和显示名
    /// </summary>
    public void SetLodingProgress(string loadingText, float progress)
    {
        // Floors instead, so 0.555 shows 55%. Unlike SetProgress, no reset to 0% is scheduled.
        int value = Mathf.FloorToInt(progress * 100);
        ProgressText.text = value + "%";
        LoadingText.text = loadingText;
    }
    public void OnCloseMoreButton() {
        MoreFuncPanel.SetActive(false);
        ScaningAlertPanel.SetActive(true);
        moreFuncBtn.SetActive(true);
        //识别模式
        CloudReco.CloudRecoEnabled = true;
        // The scanning strip comes back only when some network is reachable.
        if (Application.internetReachability != NetworkReachability.NotReachable) {
            scaningStrip.SetActive(true);
        }
    }
    /// <summary>
    /// A lighter version of OnRestartRecognitionButtonClick. It resets the controls, recognition,
    /// the loading panel and hadBeenInstancedTemID, but leaves the target, video, gif and Bobing
    /// state untouched.
    /// </summary>
    public void RestartToWebViewBack()
    {
        moreFuncBtn.SetActive(true);
        ScaningAlertPanel.SetActive(true);
        restartRecoBtn.SetActive(false);
        takePhotoBtn.SetActive(false);
        shuaxinModelBtn.SetActive(false);
        takeVideoStartBtn.SetActive(false);
        takePhotoBtnOnOther.SetActive(false);
        takeVideoStopBtn.SetActive(false);
        UIManagerController.GetInstance.scaningStrip.SetActive(true);
        CloudReco.CloudRecoEnabled = true;
        if (loadingPanel.gameObject.activeSelf)
        {
            loadingPanel.gameObject.SetActive(false);
        }
        StringTable.hadBeenInstancedTemID = null;
    }
    /// <summary>
    /// 重启识别按钮
    /// </summary>
    public void OnRestartRecognitionButtonClick() {
        moreFuncBtn.SetActive(true);
        ScaningAlertPanel.SetActive(true);
        restartRecoBtn.SetActive(false);
        takePhotoBtn.SetActive(false);
        shuaxinModelBtn.SetActive(false);
        takeVideoStartBtn.SetActive(false);
        takePhotoBtnOnOther.SetActive(false);
		takeVideoStopBtn.SetActive(false);
        gifLinkBtn.SetActive(false);
        //右右旋转加速度恢复
        VideoPlaybackBehaviour.vecScale = Vector3.zero;
        UIManagerController.GetInstance.scaningStrip.SetActive(true);
        if (BobingUiPanle.activeSelf) {
            BobingUiPanle.SetActive(false);
        }
        CloudReco.CloudRecoEnabled = true;
        if (loadingPanel.gameObject.activeSelf)
        {
            loadingPanel.gameObject.SetActive(false);
        }

        //暂停视频播放
        if (StringTable.hadBeenInstancedTemID == "1" || StringTable.hadBeenInstancedTemID == "2")
        {
            GameObject m_imageTarget = GameObject.FindWithTag("ImageTarget");
            if(m_imageTarget != null)
            {
                VideoPlayerHelper videoPlayerHelper = m_imageTarget.GetComponentInChildren<VideoPlaybackBehaviour>().VideoPlayer;
                videoPlayerHelper.Stop();
            }
        }
        //为了防止子web反复加载，直接将标志位进行清空
        StringTable.hadBeenInstancedTemID = null;
        // For a GIF asset, the gif image goes back under GifPanel with no tag, zero position and
        // rotation and full opacity, and its link buttons are reset. Any other asset type destroys
        // the target objects instead.
        if (StringTable.AssetType == "GIF")
        {
            GifRawImage.transform.SetParent(GifPanel.transform);
            GifRawImage.tag = "Untagged";
            GifRawImage.transform.localPosition = Vector3.zero;
            GifRawImage.transform.localEulerAngles = Vector3.zero;
            GifRawImage.GetComponent<RawImage>().color = new Color(1f,1f,1f,1f);
            GifPanel.SetActive(false);
            GifLinkBtnPanel linkBtnPanel = GifButtonPanel.GetComponent<GifLinkBtnPanel>();
            if(linkBtnPanel != null)
            {
                linkBtnPanel.SetGifBtnEnableAndClear(true);
            }
        }
        else
        {
            DestroyGameObject();
        }
        // Stops any load in progress and the manager's audio.
        LoadingData.Instance.StopLoading();
        AudioManager.Instance.StopHudie();
        //这里加个反初始化逻辑
        EventManager<bool>.TriggerEvent(EventType.Zhifaguang, true);
    }
    public void DestroyGameObject() {
        // Unity returns an empty array, not null, when nothing has the tag, so a scan time is
        // recorded only when a target exists.
        GameObject[] targets = GameObject.FindGameObjectsWithTag("ImageTarget");
        if (targets.Length > 0) {
            foreach (GameObject go in targets) {
                Destroy(go);
            }
            ShareDataManager shareData = new ShareDataManager();
            // The scan is counted under today's date in yyyy-MM-dd form and the current project
            // id.
            string currentTime = DateTime.Now.ToString("yyyy-MM-dd");
            shareData.addScanTimes(StringTable.ScanningProjectID, currentTime);
        }
        else {
            Debug.Log("在ImageTarget的Tag中的物体为空");
            return;
        }
        // Reached only when targets were found, because the else branch returns. It removes the
        // light at Position/Directional light under the main camera if it exists.
        Transform directionalLight = Camera.main.transform.FindChild("Position/Directional light");
        if (directionalLight)
        {
            GameObject.Destroy(directionalLight.gameObject);
        }

    }
    /**
    *the call back function of screenshot finished
    * */
    void ScreenshotFinishedSavedEvent() {
        // Runs when the screenshot has been saved. It restores the menu button and alert, counts
        // the photo for today's date, opens the share preview and reports a PHOTO operation.
        moreFuncBtn.SetActive(true);
        ScaningAlertPanel.SetActive(true);
        ShareDataManager shareData = new ShareDataManager();
        string currentTime = DateTime.Now.ToString("yyyy-MM-dd");
        shareData.addTakePhotoTimes(StringTable.ScanningProjectID, currentTime);
        RedirectToTargetPage(SHARE_PREVIEW_COMMAND);
        NetManager.instance.SendShareCount(StringTable.BaseURL + "operLog", StringTable.ScanningProjectID,
                 "PHOTO", string.Empty, string.Empty);
    }
    /// <summary>
    /// 网络检查窗口提供关闭
    /// </summary>
    public void OnNetWorkCheckBtnClick()
    {
        GetInstance.netWorkCheckPanel.SetActive(false);
    }
    /// <summary>
    /// A参数文件路径也就是"/FileCache"
    /// 返回文件大小
    /// </summary>
    string GetFileSize(string FilePath) {
        string trueSize = string.Empty;
        int FileSize = GetAllFileSize(FilePath);
        // Example: 500 gives 500B; 2048 gives 2.0KB; 3145728 gives 3.00M. The N formats use the
        // current culture's separators.
        if (FileSize < 1024) {
            trueSize = string.Format("{0:N0}", FileSize) + "B";
        }
        else {
            if (FileSize < 1024 * 1024) {
                trueSize = string.Format("{0:N1}", FileSize / 1024f) + "KB";
            }
            else {
                trueSize = string.Format("{0:N2}", FileSize / 1024f / 1024f) + "M";
            }

        }
        return trueSize;
    }
    int GetAllFileSize(string filePath) {
        int FileSize = 0;
        // A missing folder counts as 0, so a cache that was never created shows 0B.
        if (!Directory.Exists(filePath)) {
            return 0;
        }
        DirectoryInfo di = new DirectoryInfo(filePath);
        FileInfo[] fileInfos = di.GetFiles();
        foreach (FileInfo fileInfo in fileInfos) {
            FileSize += Convert.ToInt32(fileInfo.Length);
        }
        DirectoryInfo[] subdirectoryInfos = di.GetDirectories();
        if (subdirectoryInfos.Length > 0) {
            for (int i = 0; i < subdirectoryInfos.Length; i++) {
                // Recurses into every subfolder, so the total covers the whole tree.
                FileSize += GetAllFileSize(subdirectoryInfos[i].FullName);
            }
        }
        return FileSize;
    }
    void OnAlertFinish(String clickedBtn) {
        // The alert listener is static, so answers that arrive while the FAQ panel is showing are
        // ignored.
        if (FAQPanel.activeSelf) { return; }
        // This compares against the confirm label passed to ShowAlert in OnClearCacheClick, so the
        // label there and here must stay the same text.
        if (clickedBtn == "确定") {
            ClearCacheFile();
            CacheSizeText.text = "本地缓存清理(" + GetFileSize(CachefilePath) + ")";
        }
        else if (clickedBtn == "放弃") {
            Debug.Log("Color not changed");
        }
    }
    void OnAlertCancel() {
    }
    /// <summary>
    /// 删除文件
    /// </summary>
    private void ClearCacheFile() {
        if (Directory.Exists(CachefilePath)){
            // Deletes the folder and everything in it. Model data and the debug console are
            // cleared whether or not the folder existed.
            Directory.Delete(CachefilePath, true);
        }
        else {
            Debug.Log("deleteCache is error:文件夹不存在");
        }
        LoadingData.Instance.ClearModelData();
        DebugConsole.Clear();//清除控制台打印日志
    }
    /// <summary>
    /// 触发删除文件夹Ui弹出框
    /// </summary>
    public void OnClearCacheClick() {
        // The answer arrives as the clicked button's label through NativeAlertListener.onFinish,
        // which OnEnable subscribes.
        NativeAlert.AndroidNativeAlert.ShowAlert("提示", "确定清除缓存?", "取消", "确定");
    }
    void OnEnable() {
        // OnDisable removes what is added here. A disabled controller therefore gets no alert
        // callbacks, and re-enabling it does not add a second handler.
        NativeAlertListener.onFinish += this.OnAlertFinish;
        NativeAlertListener.onCancel += this.OnAlertCancel;
        // Needs an object named ImageTarget in the scene. The enabled state read from its
        // renderers decides which capture buttons appear.
        Renderer[] renderList = GameObject.Find("ImageTarget").GetComponentsInChildren<Renderer>();
        bool isRenderOpen = false;
        foreach (Renderer itemRenderer in renderList)
        {
            isRenderOpen = itemRenderer.enabled;
        }
        //只有影响最终载入才需要判断拍照和录像
        RecordSupportEnableVideoButton(isRenderOpen);
    }
    void OnDisable()
    {
        NativeAlertListener.onFinish -= this.OnAlertFinish;
        NativeAlertListener.onCancel -= this.OnAlertCancel;
    }
    public void OnDestroy()
    {
        //APPLICATION QUIT作为退出场景的基本单元，销毁包裹在其中的脚本，省略注销关闭场景的逻辑
        EventManager<bool>.RemoveEvent(EventType.Zhifaguang);
    }
    public void OnClickShuaxinBtn()
    {
        // Resets the model through the ModelInteraction on the camera's Position/DragCtrl child.
        // Nothing happens if that child has no such component.
        Transform dragCtrl = Camera.main.transform.FindChild("Position/DragCtrl");
        ModelInteraction interaction = dragCtrl.GetComponent<ModelInteraction>();
        if (interaction != null)
        {
            interaction.ResetObj();
        }
    }
    //视频录制倒计时
    void VideoTimer()
    {
        if (bRecord)
        {
            currentTimer += Time.deltaTime;
            timer -= Time.deltaTime;
            // Example: at 3.7 s the text reads 00:03 and the fill is 0.37. From 10 s on the
            // leading 0 is dropped, giving 00:10.
            if (currentTimer < RECORD_MAX_TIME)
            {
                videoTimeText.text = "00:0" + Mathf.FloorToInt(currentTimer);
            }
            else
            {
                videoTimeText.text = "00:" + Mathf.FloorToInt(currentTimer);
            }
            takeVideoProgBtn.GetComponent<Image>().fillAmount = currentTimer / RECORD_MAX_TIME;
            // timer falls from 10 as currentTimer rises, so the automatic stop comes about 10 s
            // after bRecord was set, not after the tap.
            if (timer <= 0)//计时器为0时停止录制
            {
                OnTakeVideoStopClick();
            }
        }

    }
    /// <summary>
    /// 是否允许视频录制
    /// </summary>
    public void RecordSupportEnableVideoButton(bool isRendererEnable=true)
    {
        // Renderers on with recording available shows photo and video start. Renderers on without
        // recording shows only takePhotoBtnOnOther. Renderers off shows none of the three. The
        // stop button is hidden in every case.
        if (isRendererEnable)
        {
            if (!Everyplay.IsSupported() || !Everyplay.IsReadyForRecording())
            {
                takeVideoStartBtn.SetActive(false);
                takePhotoBtn.SetActive(false);
                takePhotoBtnOnOther.SetActive(true);
            }
            else
            {
                takeVideoStartBtn.SetActive(true);
                takePhotoBtn.SetActive(true);
                takePhotoBtnOnOther.SetActive(false);
            }
        }
        else
        {
            takeVideoStartBtn.SetActive(false);
            takePhotoBtn.SetActive(false);
            takePhotoBtnOnOther.SetActive(false);
        }
        takeVideoStopBtn.SetActive(false);
    }
    /// <summary>
    /// 录制视频窗口替换
    /// </summary>
    public void GifRecordSupport()
    {
        if (StringTable.isGifTuoka == true)
        {
            Canvas tempCanvas = GifRawImage.GetComponent<Canvas>();
            Transform tempTargetPositon = Camera.main.transform.FindChild("GifPostion");
            Vector2 canvasSize = GifRawImage.GetComponent<RectTransform>().sizeDelta;
            GifRawImage.transform.SetParent(tempTargetPositon);
            tempCanvas.renderMode = RenderMode.ScreenSpaceCamera;
            //分辨率的比例
            tempTargetPositon.localScale = new Vector3(canvasSize.x / 750f, canvasSize.y / 1334f, 0.8f);
        }
    }
    /// <summary>
    /// 录制视频中断
    /// </summary>
    public void GifRecordStopSupport(bool bNeed = false)
    {
        // bNeed forces the restore even when isGifTuoka is false. The image goes back under
        // GifPanel, GifRectTransMatch refits its rect, and both the image and GifPostion get unit
        // scale.
        if (StringTable.isGifTuoka == true || bNeed == true)
        {
            Canvas tempCanvas = GifRawImage.GetComponent<Canvas>();
            GifRawImage.transform.SetParent(GifPanel.transform);
            tempCanvas.renderMode = RenderMode.ScreenSpaceCamera;
            GifRectTransMatch match = GifRawImage.GetComponent<GifRectTransMatch>();
            match.SetRectTransform();
            GifRawImage.transform.localScale = Vector3.one;
            GifRawImage.transform.localEulerAngles = Vector3.zero;
            Transform tempTargetPositon = Camera.main.transform.FindChild("GifPostion");
            tempTargetPositon.localScale = Vector3.one;
        }
    }
    /// <summary>
    /// 微信授权回调
    /// </summary>
    void AuthResultHandler(int reqID, ResponseState state, PlatformType type, Hashtable result)
    {
        // On success HongbaoMask stays up and the user's profile is requested, which
        // GetUserInfoResultHandler receives. Fail and cancel both hide the mask and show the same
        // tip.
        if (state == ResponseState.Success)
        {
            HongbaoMask.SetActive(true);
            ssdk.GetUserInfo(PlatformType.WeChat);
        }
        else if (state == ResponseState.Fail)
        {
            print("fail! error code = " + result["error_code"] +
                    "; error msg = " + result["error_msg"]);
            UITipText(StringTable.AUTH_FAIL);
            HongbaoMask.SetActive(false);
        }
        else if (state == ResponseState.Cancel)
        {
            print("cancel !");
            UITipText(StringTable.AUTH_FAIL);
            HongbaoMask.SetActive(false);
        }
    }
    /// <summary>
    /// 发送授权成功的微信用户个人信息到服务器
    /// </summary>
    void GetUserInfoResultHandler(int reqID, ResponseState state, PlatformType type, Hashtable result)
    {
        if (state == ResponseState.Success)
        {
            print("get user info result :");
            print(MiniJSON.jsonEncode(result));
            // openid, city, nickname and unionid are cast to string from the result table and sent
            // with the os fixed to ANDROID.
            string os = "ANDROID";
            NetManager.instance.SendWechatUserInfo(StringTable.WechatRedPackURL,StringTable.Wechat_RedPack_ActivityId, (string)result["openid"],
                ((String)result["city"]),((String)result["nickname"]), os, ((String)result["unionid"]));
        }
        else if (state == ResponseState.Fail)
        {
            print("fail! error code = " + result["error_code"] +
                    "; error msg = " + result["error_msg"]);
            UITipText(StringTable.NET_ERROR);
            HongbaoMask.SetActive(false);
        }
        else if (state == ResponseState.Cancel)
        {
            print("cancel !");
            UITipText(StringTable.NET_ERROR);
            HongbaoMask.SetActive(false);
        }
    }

    IEnumerator SavePic(string fileName)
    {
        // Example: with the counter at 4 after the increment, the name is fileName_4_ followed by
        // day-month-year-hour-minute and .png. hh is a 12-hour clock, and the shared
        // ScreenShotNumber is bumped first, so saves within the same minute still get different
        // names.
        string date = System.DateTime.Now.ToString("dd-MM-yy-hh-mm");
        ScreenshotManager.ScreenShotNumber++;
        string picName = fileName + "_" + ScreenshotManager.ScreenShotNumber + "_" + date + ".png";
        string picPath = Application.persistentDataPath + "/" + fileName;
        // Waits for the end of the frame before the gallery save starts.
        yield return new WaitForEndOfFrame();
        StartCoroutine(ScreenshotManager.SavePicToGallery(picPath, picName, "Camera"));
    }
    public void UITipText(string text)
    {
        // The colour is set to white and the ToTrans tween is restarted from its beginning, so
        // each call shows the tip from the start even if an earlier one is still playing.
        TipText.color = Color.white;
        TipText.gameObject.SetActive(true);
        TipText.text = text;
        DOTweenAnimation tipInfo = TipText.GetComponent<DOTweenAnimation>();
        tipInfo.DORestartById("ToTrans");
    }
}
