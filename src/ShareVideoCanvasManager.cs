/*
 * Runs the video share page: it gives Everyplay a texture to draw each recording's thumbnail into,
 * shows that thumbnail with upload progress, and shares the uploaded video's web link to WeChat,
 * QQ, QZone or Weibo through ShareSDK. Init must run before RotationPhoto or CreatVideoIcon,
 * because both read the photo texture it creates. RotationPhoto clears the stored link, and
 * SetVideoWebUrl later supplies a new one that every share content builder reads. OpenShare sends
 * the content and shows an in-progress alert; ShareResultHandler hides it, shows a timed result
 * alert and, on success, counts the share locally and on the server. CancelShare returns to
 * scanning and restores the scan page buttons for the current asset type.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using System.IO;

public class ShareVideoCanvasManager : MonoBehaviour
{
    [Header("Share_ICON")]
    [SerializeField]
    public Button Wechatmoment_button;
    public Button QQZone_button;
    public Button QQFriends_button;
    public Button weibo_button;
    public Button WechatFriends_button;
    public Button play_button;

    [Header("Other_UI")]
    [SerializeField]
    public Image previewPhoto_Image;
    public Image Alert;
    public Image ShareingAlert_background;
    public Image Icon;
    public Text ShareResultAlert_Text;
    public Text Shareing_AlertText;
    public Image progreImage1;
    public Image progreImage2;
    public Image maskImage;
    public Text persentText;
    public Text upTipText;

    private cn.sharesdk.unity3d.ShareSDK ssdk;
    private Vuforia.LocalTrackableEventHandler localTrack;
    private bool bUploaded = false;

    /// <summary>
    /// Empty until SetVideoWebUrl is called, and RotationPhoto empties it again for each new
    /// recording, so content built before the link arrives carries an empty URL.
    /// </summary>
    private string videoWebUrl = string.Empty;
    /// <summary>
    /// Landscape texture that Everyplay fills with the recording thumbnail; it stays null until
    /// Init runs.
    /// </summary>
    private Texture2D photo = null;
    private int thumbnailWidth = 510;
    private int thumbnailHeight = 920;
    /// <summary>
    /// A turn of -90 degrees about Z stands the landscape thumbnail upright in the preview;
    /// RecordingStarted sets the angle back to zero.
    /// </summary>
    private Vector3 photoRotation = new Vector3(0, 0, -90);
    private Vector3 mirrorScale = new Vector3(1, -1, 1);
    private Vector3 mirrorLeftScale = new Vector3(-1, 1, 1);

    /// <summary>
    /// Event handlers added here are removed in OnDisable, so after the page has been disabled it
    /// gets thumbnail and recording events again only when Init is called anew.
    /// </summary>
    public void Init()
    {
        // Width and height are swapped on purpose: 920 wide by 510 high, which is the landscape
        // frame that photoRotation later turns upright.
        photo = new Texture2D(thumbnailHeight, thumbnailWidth, TextureFormat.RGBA32, false);
        // Clamp stops edge pixels from wrapping to the opposite side when the texture is drawn as
        // a sprite.
        photo.wrapMode = TextureWrapMode.Clamp;
        Everyplay.SetThumbnailTargetTexture(photo);
        Everyplay.ThumbnailTextureReady += ThumbnailTextureReady;
        Everyplay.RecordingStarted += RecordingStarted;
    }

    void Start()
    {
        // ssdk is found in OnEnable, which runs first.
        ssdk.authHandler = AuthResultHandler;
        ssdk.showUserHandler = GetUserInfoResultHandler;
    }

    /// <summary>
    /// Hides both alerts so that a page shown again starts with no leftover sharing or result
    /// message.
    /// </summary>
    void OnEnable()
    {
        Shareing_AlertText.enabled = false;
        ShareResultAlert_Text.enabled = false;
        Alert.enabled = false;
        ShareingAlert_background.enabled = false;
        // Requires an object named "ARCamera" carrying the ShareSDK component; if it is missing,
        // GetComponent fails and no share result is ever received. Share results go to the page on
        // screen; the photo page takes them back when it is shown.
        ssdk = GameObject.Find("ARCamera").GetComponent<cn.sharesdk.unity3d.ShareSDK>();
        ssdk.shareHandler = ShareResultHandler;
    }

    void OnDisable()
    {
        Everyplay.ThumbnailTextureReady -= ThumbnailTextureReady;
        Everyplay.RecordingStarted -= RecordingStarted;
    }

    /// <summary>
    /// Clears the mask and both progress fills, goes back to the scanning page, then sets the scan
    /// buttons according to whether a GIF or a 3D model is showing.
    /// </summary>
    public void CancelShare()
    {
        play_button.gameObject.SetActive(true);
        maskImage.gameObject.SetActive(false);
        progreImage1.fillAmount = 0;
        progreImage2.fillAmount = 0;
        UIManagerController.RedirectToTargetPage(UIManagerController.SCANNING_COMMAND);

        // In the GIF case the video button is enabled only when the GIF image exists and is active
        // in the hierarchy, and the method returns before any model lookup.
        if (StringTable.AssetType == "GIF")
        {
            if (UIManagerController.GetInstance.GifRawImage != null && UIManagerController.GetInstance.GifRawImage.activeInHierarchy == true)
            {
                UIManagerController.GetInstance.RecordSupportEnableVideoButton(true);
                UIManagerController.GetInstance.restartRecoBtn.SetActive(true);
                UIManagerController.GetInstance.moreFuncBtn.SetActive(false);
                UIManagerController.GetInstance.ScaningAlertPanel.SetActive(false);
                if (LoadingData.Instance.bHaveGifBtn)
                {
                    UIManagerController.GetInstance.gifLinkBtn.SetActive(true);
                }
            }
            else
            {
                UIManagerController.GetInstance.RecordSupportEnableVideoButton(false);
                UIManagerController.GetInstance.moreFuncBtn.SetActive(false);
                UIManagerController.GetInstance.restartRecoBtn.SetActive(true);
                UIManagerController.GetInstance.ScaningAlertPanel.SetActive(false);
                UIManagerController.GetInstance.gifLinkBtn.SetActive(false);
            }
            return;
        }

        // With no object tagged ImageTarget the method logs and stops, leaving only the page
        // change and progress reset made above.
        GameObject imageTarget = GameObject.FindWithTag("ImageTarget");
        if (imageTarget == null)
        {
            Debug.LogError("CancelShare() : not find tag == ImageTarget");
            return;
        }

        // The target counts as visible when any child renderer is enabled. For example, with three
        // renderers where only the second is enabled, bEnable becomes true and the loop stops
        // there.
        Renderer[] rens = imageTarget.GetComponentsInChildren<Renderer>();
        bool bEnable = false;
        foreach (Renderer r in rens)
        {
            if (r.enabled)
            {
                bEnable = true;
                break;
            }
        }

        if (bEnable)
        {
            // This looks the object up by name rather than by tag, then stops and restarts the
            // model's animation and sound through ModelTempBehaviour.
            ModelTempBehaviour modelBehaviour = GameObject.Find("ImageTarget").GetComponent<ModelTempBehaviour>();
            modelBehaviour.StopAnimationAndSound();
            modelBehaviour.PlayAnimationAndSoundOnlyStar();

            UIManagerController.GetInstance.RecordSupportEnableVideoButton(bEnable);
            UIManagerController.GetInstance.restartRecoBtn.SetActive(true);
            UIManagerController.GetInstance.moreFuncBtn.SetActive(false);

            UIManagerController.GetInstance.ScaningAlertPanel.SetActive(false);
            // The Bobing panel is shown again only when the loaded model matches
            // StringTable.Bobing_Model.
            if(LoadingData.Instance.JudgeModel(StringTable.Bobing_Model))
            {
                UIManagerController.GetInstance.BobingUiPanle.SetActive(true);
            }
            // Raises DeleteHudieButton with true for listeners registered on EventManager<bool>.
            EventManager<bool>.TriggerEvent(EventType.DeleteHudieButton, true);
        }
        else
        {
            UIManagerController.GetInstance.RecordSupportEnableVideoButton(bEnable);
            UIManagerController.GetInstance.moreFuncBtn.SetActive(false);
            UIManagerController.GetInstance.restartRecoBtn.SetActive(true);
            UIManagerController.GetInstance.ScaningAlertPanel.SetActive(false);
        }
    }

    /// <summary>
    /// Maps the page's SharePlatform to a ShareSDK platform type and its content builder, then
    /// sends it. The in-progress alert stays up until ShareResultHandler hides it. Values with no
    /// case do nothing.
    /// </summary>
    private void OpenShare(SharePlatform platform)
    {
        switch (platform)
        {
            case SharePlatform.WeChatTimeline:
                cn.sharesdk.unity3d.ShareContent wechatmomentContent = CreateWeChatMomentContent();
                ssdk.ShareContent(cn.sharesdk.unity3d.PlatformType.WeChatMoments, wechatmomentContent);
                ShareingAlert("分享中");
                break;
            case SharePlatform.WeChat:
                cn.sharesdk.unity3d.ShareContent weChatContent = CreateWeChatContent();
                ssdk.ShareContent(cn.sharesdk.unity3d.PlatformType.WeChat, weChatContent);
                ShareingAlert("分享中");
                break;
            case SharePlatform.WeiBo:
                cn.sharesdk.unity3d.ShareContent weiboContent = CreateWeiboContent();
                ssdk.ShareContent(cn.sharesdk.unity3d.PlatformType.SinaWeibo, weiboContent);
                ShareingAlert("分享中");
                break;
            case SharePlatform.QQ:
                cn.sharesdk.unity3d.ShareContent tencentQQ = CreateTencentQQ();
                ssdk.ShareContent(cn.sharesdk.unity3d.PlatformType.QQ, tencentQQ);
                ShareingAlert("分享中");
                break;
            case SharePlatform.QZone:
                cn.sharesdk.unity3d.ShareContent tencentQZone = CreateTencentQZone();
                ssdk.ShareContent(cn.sharesdk.unity3d.PlatformType.QZone, tencentQZone);
                ShareingAlert("分享中");
                break;
            default:
                break;
        }
    }

    public void OnWeChatTimelineShareClick()
    {
        OpenShare(SharePlatform.WeChatTimeline);
    }

    public void OnWeChatShareClick()
    {
        OpenShare(SharePlatform.WeChat);
    }

    public void OnWeiboShareClick()
    {
        OpenShare(SharePlatform.WeiBo);
    }

    public void OnQQZoneShareClick()
    {
        OpenShare(SharePlatform.QZone);
    }

    public void OnQQShareClick()
    {
        OpenShare(SharePlatform.QQ);
    }

    /// <summary>
    /// Plays the recorded file full screen with the device player, using the path that
    /// EveryPlayVideoPath.GetVideoPath(true) returns.
    /// </summary>
    public void OnPlayVideo()
    {
        Handheld.PlayFullScreenMovie(EveryPlayVideoPath.GetVideoPath(true), Color.black, FullScreenMovieControlMode.Full);
    }

    /// <summary>
    /// The value is expected as a 0–1 fraction, because Image.fillAmount uses that range. For
    /// example, 0.456 fills both rings to 0.456 and shows FloorToInt(45.6) = "45%".
    /// </summary>
    public void UpLoadProgress(float persent)
    {
        progreImage1.fillAmount = persent;
        progreImage2.fillAmount = persent;
        persentText.text = Mathf.FloorToInt(persent * 100).ToString() + "%";
    }

    /// <summary>
    /// Webpage card: title, description text, logo image, and a link to the uploaded video page.
    /// </summary>
    private cn.sharesdk.unity3d.ShareContent CreateWeChatMomentContent()
    {
        cn.sharesdk.unity3d.ShareContent content = new cn.sharesdk.unity3d.ShareContent();
        content.SetTitle(StringTable.RALNORIX);
        content.SetText(StringTable.RALNORIX_TITLE);
        content.SetImagePath(StringTable.LinkLogoPath);
        content.SetUrl(videoWebUrl);
        content.SetShareType(cn.sharesdk.unity3d.ContentType.Webpage);
        return content;
    }

    /// <summary>
    /// Built exactly like the Moments content; only the ShareSDK platform passed in OpenShare
    /// differs.
    /// </summary>
    private cn.sharesdk.unity3d.ShareContent CreateWeChatContent()
    {
        cn.sharesdk.unity3d.ShareContent content = new cn.sharesdk.unity3d.ShareContent();
        content.SetTitle(StringTable.RALNORIX);
        content.SetText(StringTable.RALNORIX_TITLE);
        content.SetImagePath(StringTable.LinkLogoPath);
        content.SetUrl(videoWebUrl);
        content.SetShareType(cn.sharesdk.unity3d.ContentType.Webpage);
        return content;
    }

    /// <summary>
    /// QQ receives only a title and a title link, with no text or image.
    /// </summary>
    private cn.sharesdk.unity3d.ShareContent CreateTencentQQ()
    {
        cn.sharesdk.unity3d.ShareContent content = new cn.sharesdk.unity3d.ShareContent();
        content.SetTitle(StringTable.RALNORIX);
        content.SetTitleUrl(videoWebUrl);
        content.SetShareType(cn.sharesdk.unity3d.ContentType.Webpage);
        return content;
    }

    /// <summary>
    /// QZone is sent as Text content, with the link attached to the title.
    /// </summary>
    private cn.sharesdk.unity3d.ShareContent CreateTencentQZone()
    {
        cn.sharesdk.unity3d.ShareContent content = new cn.sharesdk.unity3d.ShareContent();
        content.SetTitle(StringTable.RALNORIX);
        content.SetTitleUrl(videoWebUrl);
        content.SetText(StringTable.RALNORIX_TITLE);
        content.SetShareType(cn.sharesdk.unity3d.ContentType.Text);
        return content;
    }

    /// <summary>
    /// Weibo gets plain text with the link appended straight after the title text, with no
    /// separator between them.
    /// </summary>
    private cn.sharesdk.unity3d.ShareContent CreateWeiboContent()
    {
        cn.sharesdk.unity3d.ShareContent content = new cn.sharesdk.unity3d.ShareContent();
        content.SetText(StringTable.RALNORIX_TITLE + videoWebUrl);
        content.SetShareType(cn.sharesdk.unity3d.ContentType.Text);
        return content;
    }

    private void ShareingAlert(string message)
    {
        ShareingAlert_background.enabled = true;
        Shareing_AlertText.enabled = true;
        Shareing_AlertText.text = message;
    }

    /// <summary>
    /// Shows the result text for sec seconds, then hides it. The CrossFadeAlpha calls with zero
    /// duration restore full opacity at once, so the next alert does not start faded.
    /// </summary>
    IEnumerator ShareAlert(int sec, string shareAlert)
    {
        Debug.LogError("分享信息提示：" + shareAlert);
        Alert.enabled = true;
        ShareResultAlert_Text.enabled = true;
        ShareResultAlert_Text.text = shareAlert;
        yield return new WaitForSeconds(sec);
        ShareResultAlert_Text.CrossFadeAlpha(1, 0, true);
        Alert.CrossFadeAlpha(1, 0, true);
        Debug.LogError("分享信息提示：   俩秒后！");
        ShareResultAlert_Text.enabled = false;
        Alert.enabled = false;
    }
    /// <summary>
    /// Receives authorisation results through ssdk.authHandler. Success asks for WeChat user info
    /// whatever platform was authorised, and that answer arrives in GetUserInfoResultHandler.
    /// </summary>
    void AuthResultHandler(int reqID, cn.sharesdk.unity3d.ResponseState state, cn.sharesdk.unity3d.PlatformType type, Hashtable result)
    {
        if (state == cn.sharesdk.unity3d.ResponseState.Success)
        {

            ssdk.GetUserInfo(cn.sharesdk.unity3d.PlatformType.WeChat);

        }
        else if (state == cn.sharesdk.unity3d.ResponseState.Fail)
        {

            // Failure results carry their details under the error_code and error_msg keys of the
            // Hashtable.
            print("fail! error code = " + result["error_code"] + "; error msg = " + result["error_msg"]);

        }
        else if (state == cn.sharesdk.unity3d.ResponseState.Cancel)
        {

            print("cancel !");

        }

    }
    /// <summary>
    /// Receives user info through ssdk.showUserHandler and only prints it; a successful result is
    /// printed as JSON through MiniJSON.
    /// </summary>
    void GetUserInfoResultHandler(int reqID, cn.sharesdk.unity3d.ResponseState state, cn.sharesdk.unity3d.PlatformType type, Hashtable result)
    {

        if (state == cn.sharesdk.unity3d.ResponseState.Success)
        {

            print("get user info result :");

            print(MiniJSON.jsonEncode(result));

        }
        else if (state == cn.sharesdk.unity3d.ResponseState.Fail)
        {

            print("fail! error code = " + result["error_code"] + "; error msg = " + result["error_msg"]);

        }
        else if (state == cn.sharesdk.unity3d.ResponseState.Cancel)
        {

            print("cancel !");

        }

    }

    /// <summary>
    /// Runs for every share outcome and hides the in-progress alert first, so it never stays on
    /// screen after a reply.
    /// </summary>
    void ShareResultHandler(int reqID, cn.sharesdk.unity3d.ResponseState state, cn.sharesdk.unity3d.PlatformType type, Hashtable result)
    {
        Debug.LogError("分享信息提示：成功、失败、放弃");
        Debug.LogError("分享信息提示：成功、失败、放弃" + state);
        Shareing_AlertText.enabled = false;
        ShareingAlert_background.enabled = false;
        if (state == cn.sharesdk.unity3d.ResponseState.Success)
        {
            // The result alert runs as a coroutine, so it needs this component to stay active for
            // the two seconds before it hides.
            StartCoroutine(ShareAlert(2, "分享成功"));
            // 计数
            ShareDataManager manager = new ShareDataManager();
            // Local-time date string in year-month-day form, used as the per-day key for the local
            // share counters.
            string currentDateString = System.DateTime.Now.ToString("yyyy-MM-dd");
            // Each supported platform is counted once locally, by project and day, and reported to
            // BaseURL + "operLog" with action VIDEO_SHARE and its own platform code. Any other
            // platform type is not counted.
            switch (type)
            {
                case cn.sharesdk.unity3d.PlatformType.QQ:
                    manager.addQQShareTimes(StringTable.ScanningProjectID, currentDateString);
                    NetManager.instance.SendShareCount(StringTable.BaseURL + "operLog", StringTable.ScanningProjectID, "VIDEO_SHARE", "QQ", string.Empty);
                    break;
                case cn.sharesdk.unity3d.PlatformType.QZone:
                    manager.addQZoneShareTimes(StringTable.ScanningProjectID, currentDateString);
                    NetManager.instance.SendShareCount(StringTable.BaseURL + "operLog", StringTable.ScanningProjectID, "VIDEO_SHARE", "QZONE", string.Empty);
                    break;
                case cn.sharesdk.unity3d.PlatformType.SinaWeibo:
                    manager.addSinaWeiboTimes(StringTable.ScanningProjectID, currentDateString);
                    NetManager.instance.SendShareCount(StringTable.BaseURL + "operLog", StringTable.ScanningProjectID, "VIDEO_SHARE", "WEIBO", string.Empty);
                    break;
                case cn.sharesdk.unity3d.PlatformType.WeChat:
                    manager.addWeChatSessionShareTimes(StringTable.ScanningProjectID, currentDateString);
                    NetManager.instance.SendShareCount(StringTable.BaseURL + "operLog", StringTable.ScanningProjectID, "VIDEO_SHARE", "WECHAT", string.Empty);
                    break;
                case cn.sharesdk.unity3d.PlatformType.WeChatMoments:
                    manager.addWeChatMomentShareTimes(StringTable.ScanningProjectID, currentDateString);
                    NetManager.instance.SendShareCount(StringTable.BaseURL + "operLog", StringTable.ScanningProjectID, "VIDEO_SHARE", "WECHAT_MON", string.Empty);
                    break;
                default:
                    break;
            }
        }
        if (state == cn.sharesdk.unity3d.ResponseState.Fail)
        {
            string message = string.Empty;
            message = "fail! throwable stack = " + result["stack"] + "; error msg = " + result["msg"];

            StartCoroutine(ShareAlert(2, "分享失败"));
        }
        // Cancel shows its own message for two seconds. A state other than Success, Fail or Cancel
        // only hides the in-progress alert.
        if (state == cn.sharesdk.unity3d.ResponseState.Cancel)
        {
            Debug.LogError("分享信息提示：放弃");
            StartCoroutine(ShareAlert(2, "放弃分享"));

        }

        Debug.Log(type.ToString());
    }

    void GetFriendsResultHandler(int reqID, cn.sharesdk.unity3d.ResponseState state, cn.sharesdk.unity3d.PlatformType type, Hashtable result)
    {

        if (state == cn.sharesdk.unity3d.ResponseState.Success)
        {

            print("get friend list result :");

            print(MiniJSON.jsonEncode(result));

        }
        else if (state == cn.sharesdk.unity3d.ResponseState.Fail)
        {

            print("fail! error code = " + result["error_code"] + "; error msg = " + result["error_msg"]);

        }
        else if (state == cn.sharesdk.unity3d.ResponseState.Cancel)
        {

            print("cancel !");



        }

    }

    void FollowFriendResultHandler(int reqID, cn.sharesdk.unity3d.ResponseState state, cn.sharesdk.unity3d.PlatformType type, Hashtable result)
    {

        if (state == cn.sharesdk.unity3d.ResponseState.Success)
        {

            print("Follow friend successfully !");

        }
        else if (state == cn.sharesdk.unity3d.ResponseState.Fail)
        {

            print("fail! error code = " + result["error_code"] + "; error msg = " + result["error_msg"]);

        }
        else if (state == cn.sharesdk.unity3d.ResponseState.Cancel)
        {

            print("cancel !");



        }

    }

    /// <summary>
    /// Writes the texture of Icon's current sprite to the thumbnail file through SavaVideoPhoto.
    /// </summary>
    void ThumbnailTextureReady(Texture2D texture, bool portrai)
    {
        StartCoroutine(SavaVideoPhoto(Icon.sprite.texture));
    }

    /// <summary>
    /// Puts the preview back at zero rotation while recording, until RotationPhoto applies -90
    /// again.
    /// </summary>
    void RecordingStarted()
    {
        previewPhoto_Image.rectTransform.eulerAngles = Vector3.zero;
    }

    /// <summary>
    /// Wraps photo in a sprite with a bottom-left pivot, shows it turned upright, and covers the
    /// play button with the mask. It also resets the upload flag and the link, so that a new link
    /// is needed before sharing.
    /// </summary>
    public void RotationPhoto()
    {
        SetVideoMask(true);

        Sprite newSprite = Sprite.Create(photo, new Rect(0, 0, photo.width, photo.height), new Vector2(0, 0));
        previewPhoto_Image.sprite = newSprite;
        previewPhoto_Image.rectTransform.eulerAngles = photoRotation;
        
        bUploaded = false;

        videoWebUrl = string.Empty;
    }

    /// <summary>
    /// true hides the play button and shows the mask; false reverses both. CancelShare makes the
    /// same changes as false.
    /// </summary>
    public void SetVideoMask(bool bTrue)
    {
        if (bTrue)
        {
            play_button.gameObject.SetActive(false);
            maskImage.gameObject.SetActive(true);
        }
        else
        {
            play_button.gameObject.SetActive(true);
            maskImage.gameObject.SetActive(false);
        }
    }

    public void SetVideoWebUrl(string videoUrl)
    {
        videoWebUrl = videoUrl;
    }

    /// <summary>
    /// Saves photo through SavaVideoPhoto; newSprite.texture refers to photo itself.
    /// </summary>
    public void CreatVideoIcon()
    {
        Sprite newSprite = Sprite.Create(photo, new Rect(0, 0, photo.height, photo.height), Vector2.zero);
        Debug.Log("photo height: " + photo.height);
        StartCoroutine(SavaVideoPhoto(newSprite.texture));
    }

    public void SetUpTipText(string upTipText)
    {
        this.upTipText.text = upTipText;
    }

    /// <summary>
    /// Deletes the old file, waits until the end of the frame, and then encodes the texture to PNG.
    /// EncodeToPNG requires a readable texture; the one Init creates is readable. The directory is
    /// created first, because WriteAllBytes fails if the folder is missing.
    /// </summary>
    IEnumerator SavaVideoPhoto(Texture2D photo)
    {
        if (File.Exists(StringTable.ThumbnailPath))
        {
            File.Delete(StringTable.ThumbnailPath);
        }

        yield return new WaitForEndOfFrame();

        byte[] bytes = photo.EncodeToPNG();

        Debug.Log("bytes: " + bytes.Length.ToString());

        FileInfo file = new FileInfo(StringTable.ThumbnailPath);
        file.Directory.Create();

        File.WriteAllBytes(StringTable.ThumbnailPath, bytes);
    }
}
