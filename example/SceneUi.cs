// Unity's part: the AR scene's UI (tag UiManagerController), every panel, button, text and sprite that the scripts reference,
// with the onClick calls the scene wires to its buttons.
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using static Start.Build;

namespace Start
{
    /// <summary>
    /// Builds the AR scene's UI tree under one root and stores each panel, button, text and image
    /// in the UIManagerController field or manager script that uses it; only Build is public, and
    /// the other methods each fill one area.
    /// </summary>
    public static class SceneUi
    {
        /// <summary>
        /// Adds a DOTweenAnimation configured from code: the id is the key DOTween's by-id calls
        /// match, end is the target for Move and Scale tweens, endFloat is the target for Fade, and
        /// duration defaults to 0.3 seconds.
        /// </summary>
        static DOTweenAnimation Tween(GameObject go, string id, DOTweenAnimationType type, Vector3 end, float endFloat = 0f, float duration = 0.3f)
        {
            DOTweenAnimation a = go.AddComponent<DOTweenAnimation>();
            a.id = id;
            a.animationType = type;
            a.endValueV3 = end;
            a.endValueFloat = endFloat;
            a.duration = duration;
            return a;
        }

        /// <summary>
        /// Creates the tagged root and the eight routed panels first, since the fill methods below
        /// read them from ui fields, then returns the controller so Scenes.Scene1 can reach the GIF
        /// image.
        /// </summary>
        public static UIManagerController Build()
        {
            // The cast makes null resolve to the overload of Go that takes a Transform parent.
            GameObject root = Go("UI", (Transform)null);
            root.AddComponent<RectTransform>();
            root.tag = "UiManagerController";
            UIManagerController ui = root.AddComponent<UIManagerController>();

            // The eight routed panels are named by their routing commands (CloseAllWindow keeps the one named so).
            ui.GuidePagePanel = Panel("guid", root, false, typeof(GuidePageCanvasManager));
            ui.ScanningPanel = Panel("scanning", root, true);
            ui.SharePreviewPanel = Panel("sharepreview", root, false);
            ui.ShareVideoPanel = Panel("sharevideo", root, false);
            ui.FAQPanel = Panel("faq", root, false);
            ui.AboutRalnorixPanel = Panel("aboutralnorix", root, false, typeof(AbouRalnorixCanvas));
            ui.NewFunctionPanel = Panel("newfunction", root, false, typeof(NewFunctionCanvasManager));
            ui.ImagePagePanel = Panel("imagepagecommand", root, false);

            // Order matters here: Gif adds a listener to ui.gifLinkBtn, which exists only after
            // Scanning has run, and MoreFunctions nests its panel inside ui.ScanningPanel.
            Guide(ui);
            Scanning(ui);
            MoreFunctions(ui);
            Pages(ui);
            Overlays(ui);
            Gif(ui);
            Hongbao(ui);
            SharePanels(ui);
            // The Bobing panel is created here and passed straight to Bobing.Build instead of
            // being stored on ui by this method.
            Bobing.Build(ui, Panel("BobingUiPanle", root, false));
            Go("FAQWebView", root).tag = "FAQweb";
            return ui;
        }

        /// <summary>
        /// Builds a horizontal pager: a ScrollRect over a content row of four page images, wired to
        /// both scroll helpers.
        /// </summary>
        static void Guide(UIManagerController ui)
        {
            GuidePageCanvasManager guide = ui.GuidePagePanel.GetComponent<GuidePageCanvasManager>();
            GameObject view = Ui("Scroll View", ui.GuidePagePanel, typeof(ScrollRect), typeof(ScrollView), typeof(GuideScrowManager));
            GameObject content = Ui("Content", view, typeof(HorizontalLayoutGroup));
            for (int i = 1; i <= 4; i++)
            {
                Img("Page" + i, content);
            }
            // ScrollView gets the content's RectTransform and GuideScrowManager gets its layout
            // group; both helpers live on the view object.
            view.GetComponent<ScrollView>().rectTransform = content.GetComponent<RectTransform>();
            view.GetComponent<GuideScrowManager>().horizontalLayoutGroup = content.GetComponent<HorizontalLayoutGroup>();
            ScrollRect scroll = view.GetComponent<ScrollRect>();
            scroll.content = content.GetComponent<RectTransform>();
            scroll.vertical = false;
            // The view is one page, 1080 by 1920; the content is 4320 wide, which is 4 × 1080, so
            // the four pages sit side by side, and scrolling is horizontal only because vertical
            // was turned off.
            view.GetComponent<RectTransform>().sizeDelta = new Vector2(1080, 1920);
            scroll.content.sizeDelta = new Vector2(4320, 1920);
            Btn("BackBtn", ui.GuidePagePanel, guide.OnOpenScanningCanvasClick);
        }

        /// <summary>
        /// Fills the scanning panel with its capture, help and refresh controls, and adds tips that
        /// hang from the UI root.
        /// </summary>
        static void Scanning(UIManagerController ui)
        {
            GameObject s = ui.ScanningPanel;
            ui.ScaningAlertPanel = Ui("ScaningAlertPanel", s);
            ui.scanningAlertText = Txt("ScanningAlertText", ui.ScaningAlertPanel);
            ui.scaningStrip = Ui("scaningStrip", s, typeof(Image), typeof(ScanningMove));
            ui.moreFuncBtn = Btn("moreFuncBtn", s, ui.OnClickMoreFuncBtn);
            ui.restartRecoBtn = Btn("restartRecoBtn", s, ui.OnRestartRecognitionButtonClick);
            ui.takePhotoBtn = Btn("takePhotoBtn", s, ui.OnTakePhotoClick);
            // Both photo buttons call the same OnTakePhotoClick handler.
            ui.takePhotoBtnOnOther = Btn("takePhotoBtnOnOther", s, ui.OnTakePhotoClick);
            ui.takeVideoStartBtn = Btn("takeVideoStartBtn", s, ui.OnTakeVideoStartClick);
            ui.takeVideoStopBtn = Btn("takeVideoStopBtn", s, ui.OnTakeVideoStopClick);
            // The progress image and time text are children of the stop button, so Unity hides
            // them whenever that button is inactive.
            ui.takeVideoProgBtn = Ui("takeVideoProgBtn", ui.takeVideoStopBtn, typeof(Image));
            ui.videoTimeText = Txt("videoTimeText", ui.takeVideoStopBtn, "00:00");
            ui.helpInfoBtn = Btn("helpInfoBtn", s, ui.OnHelpPageClick);
            // The refresh and GIF link buttons start off; the GIF link button gets no handler
            // here, because Gif adds its listener later.
            ui.shuaxinModelBtn = Btn("shuaxinModelBtn", s, ui.OnClickShuaxinBtn).Off();
            ui.gifLinkBtn = Btn("gifLinkBtn", s).Off();
            ui.recordImage = Ui("recordImage", s, typeof(RawImage)).GetComponent<RawImage>();
            ui.TipsText = Txt("TipsText", s);
            ui.TipsText.gameObject.SetActive(false);
            // These two tips hang from the UI root, not the scanning panel, so they do not depend
            // on that panel being active.
            ui.TipsQuitText = Txt("TipsQuitText", ui.gameObject, "再按一次退出程序");
            ui.TipsQuitText.gameObject.SetActive(false);
            ui.TipText = Txt("TipText", ui.gameObject);
            ui.TipText.gameObject.SetActive(false);
            // Fades to alpha 0 over 2 seconds after a 1-second delay: once played, the tip stays
            // as it is for 1 s and is gone at 3 s.
            Tween(ui.TipText.gameObject, "ToTrans", DOTweenAnimationType.Fade, Vector3.zero, 0f, 2f).delay = 1f;
            TextSpacing spacing = ui.scanningAlertText.gameObject.AddComponent<TextSpacing>();
            spacing._textSpacing = 2f;
        }

        /// <summary>
        /// Builds the settings panel inside the scanning panel, so it can only show while the
        /// scanning panel is active.
        /// </summary>
        static void MoreFunctions(UIManagerController ui)
        {
            GameObject m = ui.MoreFuncPanel = Panel("MoreFuncPanel", ui.ScanningPanel, false);
            ui.flashOnSprite = Spr("flash_on");
            ui.flashOffSprite = Spr("flash_off");
            ui.flashBtn = Btn("flashBtn", m, ui.OnClickFlashBtn);
            // The flash button starts with the off sprite.
            ui.flashBtn.GetComponent<Image>().sprite = ui.flashOffSprite;
            // Each of these lines keeps only the label inside the button; GetComponentInChildren
            // with true finds it even on an inactive object, and the button itself is not kept.
            ui.CacheSizeText = Btn("ClearCacheBtn", m, ui.OnClearCacheClick).GetComponentInChildren<Text>(true);
            ui.aboutBtnText = Btn("AboutBtn", m, ui.OnAboutRalnorixPageClick).GetComponentInChildren<Text>(true);
            ui.guidePageBtnText = Btn("PrivacyBtn", m, ui.OnPrivateClick).GetComponentInChildren<Text>(true);
            ui.newFuncBtnText = Btn("NewFuncBtn", m, ui.OnNewFunctionPageClick).GetComponentInChildren<Text>(true);
            // FAQBtn and helpInfoBtn share OnHelpPageClick, so both run the same handler.
            ui.faqBtnText = Btn("FAQBtn", m, ui.OnHelpPageClick).GetComponentInChildren<Text>(true);
            Btn("WelcomeBtn", m, ui.OnWelcomePageClick, "欢迎页");
            ui.versionText = Txt("versionText", m);
            Btn("CloseBtn", m, ui.OnCloseMoreButton);
        }

        /// <summary>
        /// Builds the FAQ, about, new-function and image pages; the FAQ manager is added here,
        /// while the about and new-function managers were already added by Panel in Build.
        /// </summary>
        static void Pages(UIManagerController ui)
        {
            FAQCanvasManager faq = ui.FAQPanel.AddComponent<FAQCanvasManager>();
            ui.faqTopPanel = Ui("faqTopPanel", ui.FAQPanel);
            ui.faqPanelText = Txt("faqPanelText", ui.faqTopPanel, "帮助与反馈");
            ui.feedBackBtnText = Btn("FeedbackBtn", ui.faqTopPanel, faq.OnHelpToFeedBackClick, "反馈").GetComponentInChildren<Text>(true);
            Btn("BackBtn", ui.faqTopPanel, faq.OnBackToCanvasClick);
            // The feedback page is built off and inside the FAQ panel, with its own back button to
            // the FAQ.
            ui.feedBackWebPagePanel = Ui("feedBackWebPagePanel", ui.FAQPanel).Off();
            ui.sendText = Txt("sendText", ui.feedBackWebPagePanel, "意见反馈");
            ui.submitBtn = Btn("submitBtn", ui.feedBackWebPagePanel, faq.OnSubmitFeedbackContentClick, "提交");
            Btn("BackBtn", ui.feedBackWebPagePanel, faq.OnFeedBackToFAQClick);

            GameObject about = ui.AboutRalnorixPanel;
            AbouRalnorixCanvas aboutManager = about.GetComponent<AbouRalnorixCanvas>();
            ui.aboutYoulindeTopText = Txt("TopText", about, "关于由来");
            ui.historyBtnText = Btn("HistoryBtn", about, aboutManager.OnHistoryVersionClick, "版本历史").GetComponentInChildren<Text>(true);
            ui.teamBtnText = Btn("TeamBtn", about, aboutManager.OnTeamClick, "团队介绍").GetComponentInChildren<Text>(true);
            ui.backToRalnorixPageBtn = Btn("backToRalnorixPageBtn", about, aboutManager.OnBackToAboutRalnorixPageClick);
            ui.backToScanningPanelBtn = Btn("backToScanningPanelBtn", about, aboutManager.OnOpenScanningCanvasClick);

            NewFunctionCanvasManager newFunction = ui.NewFunctionPanel.GetComponent<NewFunctionCanvasManager>();
            ui.newFuncPanelText = Txt("newFuncPanelText", ui.NewFunctionPanel, "新功能介绍");
            Btn("BackBtn", ui.NewFunctionPanel, newFunction.OnBackToScanningCanvasClick);

            // ImagePageManager finds title/Title, title/Title/Text and Image in its Awake.
            GameObject page = ui.ImagePagePanel;
            // The nested calls build title, then title/Title, then its Text, which are the paths
            // ImagePageManager looks up; these and Image exist before the manager is added, so
            // they are there when its Awake runs.
            Txt("Text", Ui("Title", Ui("title", page)));
            Img("Image", page);
            ImagePageManager pages = page.AddComponent<ImagePageManager>();
            // Range(1, 4) yields 1 to 4, which loads the sprites imagepage1 through imagepage4.
            pages.imagepages = Enumerable.Range(1, 4).Select(i => Spr("imagepage" + i)).ToArray();
            Btn("BackBtn", page, pages.OnBack);
        }

        /// <summary>
        /// Builds the overlays that sit directly under the UI root: network check, loading, update,
        /// web link, ribbon, new-user guide and agreement panels.
        /// </summary>
        static void Overlays(UIManagerController ui)
        {
            GameObject root = ui.gameObject;
            ui.netWorkCheckPanel = Panel("netWorkCheckPanel", root, false);
            ui.netWorkCheckText = Txt("netWorkCheckText", ui.netWorkCheckPanel);
            Btn("CloseBtn", ui.netWorkCheckPanel, ui.OnNetWorkCheckBtnClick);

            ui.loadingPanel = Panel("loadingPanel", root, false);
            ui.ProgressText = Txt("ProgressText", ui.loadingPanel, "0%");
            ui.LoadingText = Txt("LoadingText", ui.loadingPanel, "资源加载中");

            ui.VersionUpPanel = Panel("VersionUpPanel", root, false);
            Btn("UpdateBtn", ui.VersionUpPanel, ui.OnClickVersionUp, "更新");
            Btn("CancelBtn", ui.VersionUpPanel, ui.OnClickVersionCancel, "取消");

            ui.webLinkPanel = Panel("webLinkPanel", root, false, typeof(WebLinkManager));
            Btn("BackBtn", ui.webLinkPanel, ui.webLinkPanel.GetComponent<WebLinkManager>().OnBackToScanningCanvasClick);

            // The ribbon: its sprite animation ends on the frame named "2119", which CaidaiManager waits for.
            ui.caidaiPanel = Panel("caidaiPanel", root, false, typeof(Image), typeof(SpriteFrames), typeof(CaidaiManager));
            // Range(2100, 20) yields 2100 through 2119, so the last frame is the one named 2119,
            // and the Image starts on frame 2100.
            ui.caidaiPanel.GetComponent<SpriteFrames>().frames = Enumerable.Range(2100, 20).Select(i => Spr(i.ToString())).ToArray();
            ui.caidaiPanel.GetComponent<Image>().sprite = ui.caidaiPanel.GetComponent<SpriteFrames>().frames[0];

            GameObject guideNew = ui.GuideNewPanel = Panel("GuideNewPanel", root, false, typeof(GuideNewManager));
            GuideNewManager manager = guideNew.GetComponent<GuideNewManager>();
            var calls = new UnityEngine.Events.UnityAction[] { manager.ClickGuide1, manager.ClickGuide2, manager.ClickGuide3, manager.ClickGuide4 };
            manager.guideNews = Enumerable.Range(0, 4).Select(i => Ui("Guide" + i, guideNew, typeof(Image))).ToArray();
            // Guide page i gets a Btn child that calls ClickGuide(i+1); for example, Guide0 calls
            // ClickGuide1, and only Guide0 starts active.
            for (int i = 0; i < 4; i++)
            {
                Btn("Btn", manager.guideNews[i], calls[i]);
                manager.guideNews[i].SetActive(i == 0);
            }

            ui.Yonghuxieyi = Panel("Yonghuxieyi", root, false);
            Btn("AgreeBtn", ui.Yonghuxieyi, ui.OnClickYonghuxieyiAgree, "同意");
            Btn("CancelBtn", ui.Yonghuxieyi, ui.OnClickYonghuxieyiCancel, "不同意");
            Btn("PrivacyBtn", ui.Yonghuxieyi, ui.OnClickYongHuXieYi, "隐私协议");
            Btn("ServiceBtn", ui.Yonghuxieyi, ui.OnClickFuWuXieyi, "服务协议");
            ui.Yinsixieyi = Panel("Yinsixieyi", root, false);
            Btn("CloseBtn", ui.Yinsixieyi, ui.OnCloseYongHuXieYi);
            ui.Fuwuxieyi = Panel("Fuwuxieyi", root, false);
            Btn("CloseBtn", ui.Fuwuxieyi, ui.OnCloseFuWuXieyi);
        }

        /// <summary>
        /// Builds the GIF display and its link buttons; the GIF RawImage also carries its own
        /// Canvas.
        /// </summary>
        static void Gif(UIManagerController ui)
        {
            ui.GifPanel = Panel("Gif_Panel", ui.gameObject, false);
            ui.GifRawImage = Ui("RawImage", ui.GifPanel, typeof(Canvas), typeof(RawImage), typeof(UniGifImage), typeof(GifRectTransMatch));
            ui.GifRawImageRectTrans = ui.GifRawImage.GetComponent<RectTransform>();
            // The GIF image is 750 by 750; GifRectTransMatch and the controller's member named
            // gifUiRectTransform, set through SetField, both receive this same RectTransform.
            ui.GifRawImageRectTrans.sizeDelta = new Vector2(750, 750);
            ui.GifRawImage.GetComponent<GifRectTransMatch>().GifImageRectTransform = ui.GifRawImageRectTrans;
            SetField(ui, "gifUiRectTransform", ui.GifRawImageRectTrans);

            // The link button panel starts off; its two tweens slide it to (0, 0, 0) with id move
            // and to (0, -400, 0) with id moveBack, each over the default 0.3 s.
            GameObject panel = ui.GifButtonPanel = Ui("GifButtonPanel", ui.gameObject, typeof(GifLinkBtnPanel)).Off();
            GifLinkBtnPanel links = panel.GetComponent<GifLinkBtnPanel>();
            Tween(panel, "move", DOTweenAnimationType.Move, new Vector3(0, 0, 0));
            Tween(panel, "moveBack", DOTweenAnimationType.Move, new Vector3(0, -400, 0));
            var calls = new UnityEngine.Events.UnityAction[] { links.OnClickBtn0, links.OnClickBtn1, links.OnClickBtn2, links.OnClickBtn3, links.OnClickBtn4 };
            links.listImages = new List<Image>();
            // Btn0 to Btn4 bind to OnClickBtn0 to OnClickBtn4 and start off; their images are
            // added in order, so listImages[i] belongs to button i.
            for (int i = 0; i < 5; i++)
            {
                GameObject b = Btn("Btn" + i, panel, calls[i]).Off();
                links.listImages.Add(b.GetComponent<Image>());
            }
            links.MaskBtn = Btn("MaskBtn", panel, links.OnLinkMaskBtnClick).Off();
            // This line needs ui.gifLinkBtn from Scanning; tapping that button calls the panel's
            // OnLinkBtnClick.
            ui.gifLinkBtn.GetComponent<Button>().onClick.AddListener(links.OnLinkBtnClick);
        }

        /// <summary>
        /// Builds three envelope panels, a mask, a 3D envelope and a timer text, all under the UI
        /// root.
        /// </summary>
        static void Hongbao(UIManagerController ui)
        {
            GameObject root = ui.gameObject;
            // Each envelope starts at scale zero, so it is invisible until its scaleOne tween
            // grows it to full size; scaleBack shrinks it to zero again.
            GameObject Envelope(string name)
            {
                GameObject go = Panel(name, root, false, typeof(Image));
                go.transform.localScale = Vector3.zero;
                Tween(go, "scaleOne", DOTweenAnimationType.Scale, Vector3.one);
                Tween(go, "scaleBack", DOTweenAnimationType.Scale, Vector3.zero);
                return go;
            }
            ui.HongbaoB = Envelope("HongbaoB");
            Btn("OpenBtn", ui.HongbaoB, ui.OnClickOpen, "开");
            Btn("CloseBtn", ui.HongbaoB, ui.OnClickCloseHongbaoB);
            ui.HongbaoA = Envelope("HongbaoA");
            // A and C each carry a MoneyText; B has the open button, and A has the QR save button.
            ui.MoneyTextA = Txt("MoneyText", ui.HongbaoA);
            Btn("SaveQRBtn", ui.HongbaoA, ui.OnClickSaveQR, "保存二维码");
            Btn("CloseBtn", ui.HongbaoA, ui.OnClickCloseHongbaoA);
            ui.HongbaoC = Envelope("HongbaoC");
            ui.MoneyTextC = Txt("MoneyText", ui.HongbaoC);
            Btn("CloseBtn", ui.HongbaoC, ui.OnClickCloseHongbaoC);
            ui.HongbaoMask = Panel("HongbaoMask", root, false, typeof(Image));
            // A 3D envelope in front of the camera: HongbaoGif moves it and a tap's ray hits its collider.
            ui.HongbaoGif = Mesh("HongbaoGif", root, true).Off();
            // Sets the world position to (0, 0, 5), five units along +z, like the AR targets in
            // Scenes.Scene1.
            ui.HongbaoGif.transform.position = new Vector3(0, 0, 5f);
            ui.HongbaoGif.AddComponent<HongbaoGif>();
            ui.HongbaoTimerText = Txt("HongbaoTimerText", root);
            ui.HongbaoTimerText.gameObject.SetActive(false);
        }

        /// <summary>
        /// Fills the photo and video share panels; each gets the same five share buttons and a
        /// cancel button, with each Button stored on its manager.
        /// </summary>
        static void SharePanels(UIManagerController ui)
        {
            SharePreviewCanvasManager p = ui.SharePreviewPanel.AddComponent<SharePreviewCanvasManager>();
            GameObject panel = ui.SharePreviewPanel;
            p.bg = Img("bg", panel).gameObject;
            p.previewPhoto_Image = Img("previewPhoto", panel);
            p.Wechatmoment_button = Btn("Wechatmoment", panel, p.OnWeChatTimelineShareClick).GetComponent<Button>();
            p.WechatFriends_button = Btn("WechatFriends", panel, p.OnWeChatShareClick).GetComponent<Button>();
            p.weibo_button = Btn("weibo", panel, p.OnWeiboShareClick).GetComponent<Button>();
            p.QQZone_button = Btn("QQZone", panel, p.OnQQZoneShareClick).GetComponent<Button>();
            p.QQFriends_button = Btn("QQFriends", panel, p.OnQQShareClick).GetComponent<Button>();
            Btn("CancelBtn", panel, p.CancelShare);
            p.shareImageMask = Img("shareImageMask", panel).gameObject;
            p.ShareingAlert_background = Img("ShareingAlert_background", panel);
            p.Shareing_AlertText = Txt("Shareing_AlertText", panel);
            p.Alert = Img("Alert", panel);
            p.ShareResultAlert_Text = Txt("ShareResultAlert_Text", panel);

            ShareVideoCanvasManager v = ui.ShareVideoPanel.AddComponent<ShareVideoCanvasManager>();
            panel = ui.ShareVideoPanel;
            v.previewPhoto_Image = Img("previewPhoto", panel);
            v.Icon = Img("Icon", panel);
            v.Wechatmoment_button = Btn("Wechatmoment", panel, v.OnWeChatTimelineShareClick).GetComponent<Button>();
            v.WechatFriends_button = Btn("WechatFriends", panel, v.OnWeChatShareClick).GetComponent<Button>();
            v.weibo_button = Btn("weibo", panel, v.OnWeiboShareClick).GetComponent<Button>();
            v.QQZone_button = Btn("QQZone", panel, v.OnQQZoneShareClick).GetComponent<Button>();
            v.QQFriends_button = Btn("QQFriends", panel, v.OnQQShareClick).GetComponent<Button>();
            // Only the video panel has a play button and a progress group.
            v.play_button = Btn("PlayBtn", panel, v.OnPlayVideo).GetComponent<Button>();
            Btn("CancelBtn", panel, v.CancelShare);
            v.maskImage = Img("maskImage", panel);
            // The two progress images and both texts are children of maskImage, so hiding the mask
            // hides them too.
            v.progreImage1 = Img("progreImage1", v.maskImage.gameObject);
            v.progreImage2 = Img("progreImage2", v.maskImage.gameObject);
            v.persentText = Txt("persentText", v.maskImage.gameObject);
            v.upTipText = Txt("upTipText", v.maskImage.gameObject);
            v.ShareingAlert_background = Img("ShareingAlert_background", panel);
            v.Shareing_AlertText = Txt("Shareing_AlertText", panel);
            v.Alert = Img("Alert", panel);
            v.ShareResultAlert_Text = Txt("ShareResultAlert_Text", panel);
        }
    }
}
