/*
 * Static holder for UI strings, the app version, server endpoints and mutable global state that is
 * read and written across the app. Constants are fixed at compile time; the static fields act as
 * shared flags. For example, isTuoKa gates model gestures, isRedpackActivity decides whether the
 * red-packet reply is parsed, and hadBeenInstancedTemID equal to 004 changes how web links handle
 * video. Nothing here resets by itself, so flags keep their values until code assigns them.
 */
using UnityEngine;

public class StringTable 
{
	/// <summary>
	/// Same text as VERSION but a separate constant; both must change together so the shown version
	/// matches the one compared with the server.
	/// </summary>
	public const string ABOUTPANEL_VERSION="V2.3.9";
	/// <summary>
	/// A struct with only static members, used as a namespace; its instances carry no data.
	/// </summary>
	public struct video_scale
	{
		public static int width;
		public static int height;		
		public static float aspect;
		public static bool isHorizontal=true;
		public static float portraitAspect;

	}

    public struct modle_transform
    {
        public static Vector3 modle_pos;
        public static Vector3 modle_rote;
        public static Vector3 modle_scale;
        
    }

	/// <summary>
	/// Compared with the server's Android version after the leading V is stripped, so it must stay
	/// in dotted-number form.
	/// </summary>
	public const string VERSION = "V2.3.9";

	/// <summary>
	/// When it equals 004, WebLinkManager skips pausing and resuming the target's video.
	/// </summary>
	public  static string hadBeenInstancedTemID;
    public const string SCANPANEL_ALERT_TEXT = "扫描中，请尽量保持设备平稳";
    public const string ABOUT_RALNORIX_BTN_TEXT = "关于由来";
    public const string LOCALCACHE_CLEAN_BTN_TEXT = "本地缓存清理";
    public const string GUIDEPAGE_BTN_TEXT = "欢迎页";
    public const string PRIVATE_BTN_TEXT = "服务协议和隐私协议";
    public const string NEWFUNC_INTRO_BTN_TEXT = "新功能介绍";
    public const string HELP_FEEDBACK_BTN_TEXT = "帮助与反馈";
    public const string VERSION_HISTORY = "版本历史";
    public const string TEAM_INFO = "团队介绍";
    public const string LodingText="资源加载中";
    public const string LodingPasText="资源解析中";
    public const string AUTH_FAIL = "微信授权失败，请重试！";


	public static bool mLostTracking;
	public static string jsonStr;
    public static string mTargetMetadata;
	public static float scale;
	public static string RALNORIX_TITLE = "颠覆传统“视”界观！";
	public static string RALNORIX = "由来";

	public static string SAVE_PIC = "图片已保存到本地相册";
	/// <summary>
	/// Not const, so code may reassign it; the network tips read its value at the moment they show.
	/// </summary>
	public static string NET_ERROR = "网络错误，请重试！";

	public static bool IsShareingPhoto = false;

	public static bool isTracking = false;
	public static bool isScanning = true;

	public static float HW_rate = 1;
	public static bool isTakephotoButtonShow = false;

	public static bool isShowScrollrect=true;
	public static bool isModelVertical=false;
	/// <summary>
	/// While false, ModelInteraction ignores all gestures.
	/// </summary>
	public static bool isTuoKa=false;
    public static bool isGuide=false;
    public static bool isGuideScan=false;
    public static bool isGifTuoka = false;


    /// <summary>
    /// Null until assigned; there is no default endpoint or type.
    /// </summary>
    public static string AssetBundleURL=null;
    public static string AssetType=null;
	public static string ScanningProjectID;

	//产品化时测试和正式供上传数据链接
	public static string  UpCountData_Url="http://mobile.app.example/api/statistic/countdata";

    public static string BaseURL="http://app.example/api/sensor/";
    public static string GuideModelURL = "http://app.example/api/sensor/guideModel";

    public static string FeedbackSubmit_url = "http://mobile.app.example/api/feedback";

    public static string FeedbackWebPage_url = "http://mobile.app.example/h5/ralnorix-feedback.html";
    public static string FAQWebPage_url = "http://mobile.app.example/h5/ralnorix-help.html";
    public static string TeamWebPage_url = "http://mobile.app.example/h5/ralnorix-team-desc.html";
    public static string VersionWebPage_url = "http://mobile.app.example/h5/ralnorix-version-history.html";
    public static string NewFunctionIntroduceWebPage_url = "http://mobile.app.example/h5/ralnorix-function-desc.html";
    public static string ActivityInfo_url = "http://app.example/activity/";

	///产品化测试和正式交付链接

    public static string ThumbnailPath = Application.persistentDataPath+"/videoPhoto.png";

    public static string LinkLogoPath = "http://app.example/static/images/mobile-logoi.png";

    public static string UploadVideoURL = "http://app.example/api/social/sharedVideo";

    /// <summary>
    /// Requested by NetWorkCheck through NetManager, and only when the device is not on mobile
    /// data.
    /// </summary>
    public static string VersionUpURL = "http://app.example/api/appCommon/latestVersion";

    //微信红包接口
    public static string WechatRedPackURL =  "http://app.example/api/redpack/receive";

	public static string WebInfoViewPath = "http://mobile.app.example/h5/activity-mid-prize.html";
	public static string WebRuleViewPath = "http://mobile.app.example/h5/activity-mid-rule.html";
	
	public static string ImageButtonLink_0;
	public static string ImageButtonLink_1;
	public static string ImageButtonLink_2;
	public static string ImageButtonLink_3;
	public static string ImageButtonLink_4;
	public static string ImageButtonLink_5;
	
	public const string Bobing_Model = "bobing"; 
	public const string Antmodel_Model = "antmodel";
	/// <summary>
	/// Same text as the prefix of the butterfly model's animation clip names.
	/// </summary>
	public const string Hudie_Model = "onebank";
	
	public static string GifButtonLink_0;
	public static string GifButtonLink_1;
	public static string GifButtonLink_2;
	public static string GifButtonLink_3;
	public static string GifButtonLink_4;
    

    //微信红包
    public static string Wechat_RedPack_ActivityId;
    /// <summary>
    /// Read when the user-info reply arrives; while false, the reply is only logged.
    /// </summary>
    public static bool isRedpackActivity = false;

}
