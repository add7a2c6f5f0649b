/*
 * Shows a saved screenshot as a preview, compresses it into a file in the background, and shares
 * that file through the ShareSDK component found on the AR camera. OnEnable resets the alerts,
 * routes share results to ShareResultHandler and starts ShowPreviewPhoto. That coroutine loads the
 * screenshot, shows it, then runs goThread on a worker thread and lowers the mask once the file is
 * written. The share buttons attach shareImagePath, the file from the latest finished compression,
 * and show a "sharing" text that ShareResultHandler replaces with a timed result message.
 * CancelShare returns to the scanning page and restores its buttons according to what is on
 * screen.
 */
using System;
using System.IO;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using LitJson;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;
using cn.sharesdk.unity3d;
using Vuforia;
using DG.Tweening;


/// <summary>
/// Attached to the share preview page; each share button calls one of the public click methods, and
/// CancelShare backs out to scanning.
/// </summary>
public class SharePreviewCanvasManager : MonoBehaviour {

	[Header ("Share_ICON")]
    [SerializeField] public GameObject shareImageMask;
    public Button Wechatmoment_button;
    public Button QQZone_button;
    public Button QQFriends_button;
    public Button weibo_button;
    public Button WechatFriends_button;

    [Header("Other_UI")]
	[SerializeField]public Image previewPhoto_Image;
    public GameObject bg;
	public Image Alert;
    public Image ShareingAlert_background;
	public Text ShareResultAlert_Text;
    public Text Shareing_AlertText;
	private Texture2D photo;  //要分享的截图
	private ShareSDK ssdk;
	private LocalTrackableEventHandler localTrack;
	/// <summary>
	/// Written by goThread on the worker thread, or by CompressImage, and read by the content
	/// builders on the main thread; it stays null until the first compression finishes and keeps
	/// the previous file's path when a later load fails.
	/// </summary>
	private string shareImagePath;
    /// <summary>
    /// Kept so OnDisable can stop a compression that is still running when the page closes.
    /// </summary>
    private Thread compressThread = null;
    /// <summary>
    /// This field and dataPath carry the encoder and the storage folder from ShowPreviewPhoto to
    /// goThread.
    /// </summary>
    private JPGEncoder newEncoder;
    private string dataPath;

    void OnEnable()
    {
        // Every showing starts with both alerts and the preview hidden; the preview appears only
        // once the screenshot has loaded.
        ShareResultAlert_Text.enabled = false;
        Shareing_AlertText.enabled = false;
        Alert.enabled = false;
        ShareingAlert_background.enabled = false;
        previewPhoto_Image.gameObject.SetActive(false);
        bg.SetActive(false);
        shareImageMask.SetActive(true);
        // Share results from the shared component go to the page on screen; the video page takes
        // them back when it is shown.
        ssdk = GameObject.Find("ARCamera").GetComponent<ShareSDK>();
        ssdk.shareHandler = ShareResultHandler;

        StartCoroutine(ShowPreviewPhoto());
    }

    /// <summary>
    /// 线程
    /// </summary>
    void goThread()
    {
        // Runs on a worker thread started by ShowPreviewPhoto, which has already read the photo's
        // pixels into the encoder and the data path on the main thread, as Unity allows them only
        // there; this thread only encodes and writes the file.
        newEncoder.doEncoding();
        byte[] bytes = newEncoder.GetBytes();
        // The name uses day-month-year and a 12-hour clock to the minute with no AM/PM marker, so
        // two compressions with the same minute value on the same day get the same name and the
        // later write replaces the file.
        string imageFileName = DateTime.Now.ToString("dd-MM-yy-hh-mm") + ".png";
        shareImagePath = dataPath + "/shareImage/" + imageFileName;
        FileInfo file = new FileInfo(shareImagePath);
        // Creates the shareImage folder when it is missing and does nothing when it already
        // exists.
        file.Directory.Create();
        File.WriteAllBytes(file.FullName, bytes);
    }

    IEnumerator ShowPreviewPhoto()
    {

        // Marks that a photo share is in progress; CancelShare clears it again.
        StringTable.IsShareingPhoto = true;

        WWW previewPhoto = new WWW("file://" + ScreenshotManager.shareImageName);
        yield return previewPhoto;
        // On a failed load the error is only logged: the preview stays hidden, the mask stays up
        // and no compression starts.
        if (previewPhoto.error != null)
        {
            Debug.Log(previewPhoto.error);
        }
        else
        {
            // The previous showing's texture and sprite are released before this one's are made;
            // the load is disposed once its texture is taken.
            if (photo != null)
            {
                Destroy(previewPhoto_Image.sprite);
                Destroy(photo);
            }
            photo = previewPhoto.texture;
            previewPhoto.Dispose();
            // The sprite covers the whole texture, with its pivot at the bottom-left corner.
            Sprite photoPreview = Sprite.Create(photo, new Rect(0, 0, photo.width, photo.height), new Vector2(0f, 0f));
            // The preview box is fixed at 510 by 920 units whatever the photo's size, so the
            // sprite is scaled to fit that box.
            previewPhoto_Image.rectTransform.sizeDelta = new Vector2(510, 920);
            previewPhoto_Image.sprite = photoPreview;
            previewPhoto_Image.gameObject.SetActive(true);
            bg.SetActive(true);
            // Compression starts only after the texture exists; its pixels and the data path are
            // read here, on the main thread, and goThread encodes and writes them.
            newEncoder = new JPGEncoder(photo, 75);
            dataPath = Application.persistentDataPath;
            compressThread = new Thread(goThread);
            compressThread.Start();
            // Polling once per frame keeps the main thread running while the worker encodes; the
            // loop ends when goThread returns.
            while (compressThread.IsAlive)
            {
                yield return null;
            }
            shareImageMask.SetActive(false);
        }
    }

    public void OnDisable()
    {
        // Stops a compression still in progress when the page is closed; compressThread stays set
        // after the thread ends.
        if (compressThread!= null)
        {
            compressThread.Abort();
        }
    }

    /// <summary>
    /// Does the same work as goThread and ShowPreviewPhoto's lowering of the mask after it, but on
    /// the main thread, one frame after it is started.
    /// </summary>
    IEnumerator CompressImage()
    {
        yield return null;
        JPGEncoder newEncoder = new JPGEncoder(photo, 75);
        newEncoder.doEncoding();
        byte[] bytes = newEncoder.GetBytes();
        string imageFileName = DateTime.Now.ToString("dd-MM-yy-hh-mm") + ".png";
        shareImagePath = Application.persistentDataPath + "/shareImage/" + imageFileName;
        FileInfo file = new FileInfo(shareImagePath);
        file.Directory.Create();
        File.WriteAllBytes(file.FullName, bytes);
        shareImageMask.SetActive(false);
    }

    /// <summary>
    /// 返回ImageTarget扩展界面
    /// </summary>
    public void CancelShare()
    {
        // 分享取消tag
        StringTable.IsShareingPhoto = false;

        // Leaves the share page before restoring the scanning controls; the early return below
        // happens after this redirect and after the flag is cleared.
        UIManagerController.RedirectToTargetPage(UIManagerController.SCANNING_COMMAND);
        // For a GIF, the video button and the GIF link button are enabled only while the GIF image
        // is actually showing.
        if (StringTable.AssetType == "GIF")
        {
            if (UIManagerController.GetInstance.GifRawImage != null && UIManagerController.GetInstance.GifRawImage.activeInHierarchy)
            {
                UIManagerController.GetInstance.RecordSupportEnableVideoButton(true);
                UIManagerController.GetInstance.restartRecoBtn.SetActive(true);
                UIManagerController.GetInstance.moreFuncBtn.SetActive(false);
                UIManagerController.GetInstance.ScaningAlertPanel.SetActive(false);
                UIManagerController.GetInstance.gifLinkBtn.SetActive(true);
            }
            else
            {
                UIManagerController.GetInstance.RecordSupportEnableVideoButton(false);
                UIManagerController.GetInstance.moreFuncBtn.SetActive(false);
                UIManagerController.GetInstance.restartRecoBtn.SetActive(true);
                UIManagerController.GetInstance.ScaningAlertPanel.SetActive(false);
                UIManagerController.GetInstance.gifLinkBtn.SetActive(false);
            }
        }
        else {
            //判断是模型 停止播放动画
            GameObject imageTarget = GameObject.FindGameObjectWithTag("ImageTarget");
            // Without a tagged image target, none of the scanning buttons below are touched.
            if (imageTarget == null)
            {
                Debug.LogError("CancelShare() : not find tag == ImageTarget");
                return;
            }

            // 模型状态(模型存在)
            Renderer[] renderers = imageTarget.GetComponentsInChildren<Renderer>();
            bool modelCondition = false;
            foreach (Renderer renderer in renderers)
            {
                if (renderer.enabled == true)
                {
                    modelCondition = renderer.enabled;
                    break;
                }
            }
            if (modelCondition)
            {
                // This looks the object up by its name, not by the tag used above; the animation
                // is stopped before only the star part is played again.
                ModelTempBehaviour modelBehaviour = GameObject.Find("ImageTarget").GetComponent<ModelTempBehaviour>();
                modelBehaviour.StopAnimationAndSound();
                modelBehaviour.PlayAnimationAndSoundOnlyStar();
                UIManagerController.GetInstance.RecordSupportEnableVideoButton(modelCondition);
                UIManagerController.GetInstance.restartRecoBtn.SetActive(true);
                UIManagerController.GetInstance.moreFuncBtn.SetActive(false);
                UIManagerController.GetInstance.ScaningAlertPanel.SetActive(false);
                // The extra panel is shown only when the loaded model matches that one model key.
                if (LoadingData.Instance.JudgeModel(StringTable.Bobing_Model))
                {
                    UIManagerController.GetInstance.BobingUiPanle.SetActive(true);
                }
                EventManager<bool>.TriggerEvent(EventType.DeleteHudieButton, true);
            }
            else
            {

                UIManagerController.GetInstance.RecordSupportEnableVideoButton(modelCondition);
                UIManagerController.GetInstance.moreFuncBtn.SetActive(false);
                UIManagerController.GetInstance.restartRecoBtn.SetActive(true);
                UIManagerController.GetInstance.ScaningAlertPanel.SetActive(false);
            }

        }
    }

    /// <summary>
    /// 微信朋友圈分享
    /// </summary>
    public void OnWeChatTimelineShareClick()
    {
        // Each share button builds its content from shareImagePath, starts the share and shows the
        // sharing text; the text stays until ShareResultHandler receives the result.
        ShareContent content = CreateWeChatContent();
        ssdk.ShareContent(PlatformType.WeChatMoments, content);
        ShareingAlert("分享中");
    }

    /// <summary>
    /// 微信好友分享
    /// </summary>
    public void OnWeChatShareClick()
    {
        ShareContent content = CreateWeChatContent();
        ssdk.ShareContent(PlatformType.WeChat, content);
        ShareingAlert("分享中");
    }

    /// <summary>
    /// 微博分享
    /// </summary>
    public void OnWeiboShareClick()
    {
        ShareContent content = CreateWeiboContent();
        ssdk.ShareContent(PlatformType.SinaWeibo, content);
        ShareingAlert("分享中");
    }

    /// <summary>
    /// QQ空间分享
    /// </summary>
    public void OnQQZoneShareClick()
    {
        // Both QQ targets get content holding only the image path, with no text, title or share
        // type.
        ShareContent content = CreateTencentQQImage();
        ssdk.ShareContent(PlatformType.QZone, content);
        ShareingAlert("分享中");
    }

    /// <summary>
    /// QQ好友分享
    /// </summary>
    public void OnQQShareClick()
    {
        ShareContent content = CreateTencentQQImage();
        ssdk.ShareContent(PlatformType.QQ, content);
        ShareingAlert("分享中");
    }

    /// <summary>
    ///微信分享设定
    /// </summary>
    ShareContent CreateWeChatContent()
    {
        // WeChat content sends the image with the title text, marked as an image share.
        ShareContent content = new ShareContent();
        content.SetText(StringTable.RALNORIX_TITLE);
        content.SetImagePath(shareImagePath);
        content.SetSite("示例");
        content.SetShareType(ContentType.Image);
        return content;
    }

    /// <summary>
    /// Loads the screenshot again, uploads it as PNG in a multipart form, and takes
    /// data.sharedResourceUrl from the JSON reply as the link for a share built by
    /// CreateTencentQQContentAndToShareImage.
    /// </summary>
    IEnumerator UploadImageToServerAndShareImage(PlatformType type)
    {
        string shotPhotoPath = ScreenshotManager.shareImageName;
        WWW ImageData = new WWW("file://" + shotPhotoPath);
        yield return ImageData;
        if (ImageData.error != null)
        {
            Debug.Log(ImageData.error);
        }

        // The freshly loaded texture is re-encoded here, so the upload is the full screenshot
        // rather than the compressed share file.
        byte[] bytes = ImageData.texture.EncodeToPNG();
        string requestUrl = "http://mobile.sample-share.example//api/social/sharedImg";
        WWWForm form = new WWWForm();
        form.AddField("social", "qq");
        form.AddField("sharedFile", "png");
        form.headers["Content-Type"] = "multipart/form-data";
        form.AddBinaryData("sharedFile", bytes, "ShareImageToQQ.png", "image/png");
        // form.headers hands out a new copy on each read, already naming multipart/form-data with
        // the form's boundary; the version header goes into one copy that the request sends.
        Dictionary<string, string> headers = form.headers;
        headers["version"] = "1.0";

        WWW ImageUrl = new WWW(requestUrl, form.data, headers);
        yield return ImageUrl;
        if (ImageUrl.error != null)
        {
            Debug.Log(ImageUrl.error);
        }
        else
        {
            JsonData jsondata = JsonMapper.ToObject(ImageUrl.text);
            // The reply must be JSON with a data object holding sharedResourceUrl as a string, as
            // the cast requires.
            string webUrl = (string)jsondata["data"]["sharedResourceUrl"];
            CreateTencentQQContentAndToShareImage(type, webUrl);
        }
    }

    /// <summary>
    /// QQ分享设定
    /// </summary>
    ShareContent CreateTencentQQImage()
    {
        ShareContent content = new ShareContent();
        content.SetImagePath(shareImagePath);
        return content;
    }

    /// <summary>
    /// QQ分享设定
    /// </summary>
    void CreateTencentQQContentAndToShareImage(PlatformType type, string urlPath)
    {
        ShareContent content = new ShareContent();
        content.SetText(StringTable.RALNORIX_TITLE);
        content.SetImagePath(shareImagePath);
        content.SetTitle(StringTable.RALNORIX_TITLE);
        content.SetTitleUrl(urlPath);
        content.SetSite("示例");
        content.SetSiteUrl("http://www.sample-share.example");
        content.SetUrl(urlPath);
        // Plain QQ gets an image share; every other platform gets a webpage share that opens the
        // uploaded image's link.
        if (type == PlatformType.QQ)
        {
            content.SetShareType(ContentType.Image);
        }
        else
        {
            content.SetShareType(ContentType.Webpage);
        }
        ssdk.ShareContent(type, content);
    }

    /// <summary>
    /// 微博分享设定
    /// </summary>
    ShareContent CreateWeiboContent()
    {
        // Weibo content carries the title, text and site links together with the compressed image,
        // marked as an image share.
        ShareContent content = new ShareContent();
        content.SetTitle(StringTable.RALNORIX_TITLE);
        content.SetTitleUrl("http://www.sample-share.example");
        content.SetText(StringTable.RALNORIX_TITLE);
        content.SetSite("示例");
        content.SetSiteUrl("http://www.sample-share.example");
        content.SetShareType(ContentType.Image);
        content.SetUrl("http://www.sample-share.example");
        content.SetImagePath(shareImagePath);
        return content;
    }


    //分享提示
    private void ShareingAlert(string message)
    {
        // Stays on screen until ShareResultHandler hides it when the platform answers.
        ShareingAlert_background.enabled = true;
        Shareing_AlertText.enabled = true;
        Shareing_AlertText.text = message;
    }

    /// <summary>
    /// 分享提示
    /// </summary>
    private IEnumerator ShareAlert(int sec, string shareAlert)
    {
        Debug.LogError("分享信息提示：" + shareAlert);
        Alert.enabled = true;
        ShareResultAlert_Text.enabled = true;
        ShareResultAlert_Text.text = shareAlert;
        yield return new WaitForSeconds(sec);
        // Sets both graphics back to full opacity at once before they are hidden, so the next
        // message starts fully visible.
        ShareResultAlert_Text.CrossFadeAlpha(1f, 0f, true);
        Alert.CrossFadeAlpha(1f, 0f, true);
        Debug.LogError("分享信息提示：   俩秒后！");

        ShareResultAlert_Text.enabled = false;
        Alert.enabled = false;

    }

    void Update()
    {
        // On Android the back key arrives as Escape, so it closes the app from this page.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Application.Quit();
        }
        if (Input.GetKeyDown(KeyCode.Home))
        {
        }

    }

    #region 接受分享结果回调

    /// <summary>
    /// 此函数需要响应授权结果回调函数。
    /// </summary>
    /// <remarks> 注意：此函数不能被挂载在静态类中。</remarks>
    /// <param name="reqID">请求Id</param>
    /// <param name="state">结果返回类型</param>
    /// <param name="type">授权平台类型</param>
    /// <param name="result">返回值。</param>
    void AuthResultHandler(int reqID, ResponseState state, PlatformType type, Hashtable result)
    {
        if (state == ResponseState.Success)
        {
            print("get friend list result :");
            print(MiniJSON.jsonEncode(result));
        }
        else if (state == ResponseState.Fail)
        {
            // Failures are read from the error_code and error_msg keys of the result table.
            print("fail! error code = " + result["error_code"] +
                  "; error msg = " + result["error_msg"]);
        }
        else if (state == ResponseState.Cancel)
        {
            print("cancel !");
        }
    }
    #endregion

    #region 获取用户信息回调

    /// <summary>
    /// 获取用户信息回调
    /// </summary>
    /// <param name="reqID">The reqID.</param>
    /// <param name="state">The state.</param>
    /// <param name="type">The type.</param>
    /// <param name="result">The result.</param>
    void GetUserInfoResultHandler(int reqID, ResponseState state, PlatformType type, Hashtable result)
    {
        if (state == ResponseState.Success)
        {
            print("get user info result :");
            print(MiniJSON.jsonEncode(result));
        }
        else if (state == ResponseState.Fail)
        {
            print("fail! error code = " + result["error_code"] +
                  "; error msg = " + result["error_msg"]);
        }
        else if (state == ResponseState.Cancel)
        {
            print("cancel !");
        }
    }
    #endregion

    #region 分享回调

    /// <summary>
    /// 此函数需要响应分享相关状态回调函数。
    /// </summary>
    /// <remarks> 注意：此函数不能被挂载在静态类中。</remarks>
    /// <param name="reqID">请求Id</param>
    /// <param name="state">状态值</param>
    /// <param name="type">平台类型</param>
    /// <param name="result">返回值。</param>
    void ShareResultHandler(int reqID, ResponseState state, PlatformType type, Hashtable result)
    {
        Debug.LogError("分享信息提示：成功、失败、放弃" + state);
        // The sharing text is hidden whatever the outcome, before the matching result message
        // starts.
        Shareing_AlertText.enabled = false;
        ShareingAlert_background.enabled = false;

        if (state == ResponseState.Success)
        {

            StartCoroutine(ShareAlert(2, "分享成功"));
            // A success is counted locally under the scanned project and the day, then reported to
            // the operLog endpoint with a platform label; platforms outside the five cases only
            // get the message.
            ShareDataManager manager = new ShareDataManager();
            // A four-digit year and month-day order, so each calendar day has one key for the
            // counters.
            String currentDate = DateTime.Now.ToString("yyyy-MM-dd");

            switch (type)
            {

                case PlatformType.QQ:
                    manager.addQQShareTimes(StringTable.ScanningProjectID, currentDate);
                    NetManager.instance.SendShareCount(StringTable.BaseURL + "operLog", StringTable.ScanningProjectID, "PHOTO_SHARE", "QQ", string.Empty); //发送分享
                    break;

                case PlatformType.QZone:
                    manager.addQZoneShareTimes(StringTable.ScanningProjectID, currentDate);
                    NetManager.instance.SendShareCount(StringTable.BaseURL + "operLog", StringTable.ScanningProjectID, "PHOTO_SHARE", "QZONE", string.Empty); //发送分享
                    break;

                case PlatformType.SinaWeibo:
                    manager.addSinaWeiboTimes(StringTable.ScanningProjectID, currentDate);
                    NetManager.instance.SendShareCount(StringTable.BaseURL + "operLog", StringTable.ScanningProjectID, "PHOTO_SHARE", "WEIBO", string.Empty); //发送分享
                    break;

                case PlatformType.WeChat:
                    manager.addWeChatSessionShareTimes(StringTable.ScanningProjectID, currentDate);
                    NetManager.instance.SendShareCount(StringTable.BaseURL + "operLog", StringTable.ScanningProjectID, "PHOTO_SHARE", "WECHAT", string.Empty); //发送分享
                    break;

                case PlatformType.WeChatMoments:
                    manager.addWeChatMomentShareTimes(StringTable.ScanningProjectID, currentDate);
                    NetManager.instance.SendShareCount(StringTable.BaseURL + "operLog", StringTable.ScanningProjectID, "PHOTO_SHARE", "WECHAT_MON", string.Empty); //发送分享
                    break;

                default:
                    break;
            }
        }
        if (state == ResponseState.Fail)
        {
            string errorMessage = string.Empty;
            // The stack and message keys feed only this text; the user sees just the generic
            // failure message.
            errorMessage = "fail! throwable stack = " + result["stack"] +
                           "; error msg = " + result["msg"];
            StartCoroutine(ShareAlert(2, "分享失败"));
        }
        if (state == ResponseState.Cancel)
        {
            Debug.LogError("分享信息提示：放弃");
            StartCoroutine(ShareAlert(2, "放弃分享"));
        }
        Debug.Log(type.ToString());
    }
    #endregion

    #region 获取好友回调

    /// <summary>
    /// 此函数需要响应获取好友列表相关状态回调函数。
    /// </summary>
    /// <remarks> 注意：此函数不能被挂载在静态类中。</remarks>
    /// <param name="reqID">请求Id</param>
    /// <param name="state">状态值</param>
    /// <param name="type">平台类型</param>
    /// <param name="result">返回值。</param>
    void GetFriendsResultHandler(int reqID, ResponseState state, PlatformType type, Hashtable result)
    {
        if (state == ResponseState.Success)
        {
            print("get friend list result :");
            print(MiniJSON.jsonEncode(result));
        }
        else if (state == ResponseState.Fail)
        {
            print("fail! error code = " + result["error_code"] +
            "; error msg = " + result["error_msg"]);
        }
        else if (state == ResponseState.Cancel)
        {
            print("cancel !");
        }
    }
    #endregion

    #region 关注好友回调

    /// <summary>
    /// 此函数需要响应关注好友相关状态回调函数。
    /// </summary>
    /// <remarks> 注意：此函数不能被挂载在静态类中。</remarks>
    /// <param name="reqID">请求Id</param>
    /// <param name="state">状态值</param>
    /// <param name="type">平台类型</param>
    /// <param name="result">返回值。</param>
    void FollowFriendResultHandler(int reqID, ResponseState state, PlatformType type, Hashtable result)
    {

        if (state == ResponseState.Success)
        {
            print("Follow friend successfully !");
        }
        else if (state == ResponseState.Fail)
        {
            print("fail! error code = " + result["error_code"] +
            "; error msg = " + result["error_msg"]);
        }
        else if (state == ResponseState.Cancel)
        {
            print("cancel !");
        }
    }
    #endregion

}
