// Unity's part: the dice lottery panel (BobingUiPanle) with every field BobingUIManager reads; its own code wires the buttons.
using UnityEngine;
using UnityEngine.UI;
using static Start.Build;

namespace Start
{
    public static class Bobing
    {
        /// <summary>
        /// Stores the panel on the controller first, then adds a BobingUIManager to it and fills
        /// every field it reads from objects built below the panel.
        /// </summary>
        public static void Build(UIManagerController ui, GameObject panel)
        {
            ui.BobingUiPanle = panel;
            BobingUIManager m = panel.AddComponent<BobingUIManager>();

            // Only the close and screenshot buttons get listeners here: restarting recognition and
            // taking a photo. Help, prize and begin get labels only.
            m.MainUIObj = Ui("MainUI", panel);
            m.MainCloseBtn = Btn("CloseBtn", m.MainUIObj, ui.OnRestartRecognitionButtonClick).GetComponent<Button>();
            m.MainHelpBtn = Btn("HelpBtn", m.MainUIObj, null, "游戏玩法").GetComponent<Button>();
            m.MainPrizeBtn = Btn("PrizeBtn", m.MainUIObj, null, "奖品信息").GetComponent<Button>();
            m.MainGameBeginBtn = Btn("BeginBtn", m.MainUIObj, null, "开始").GetComponent<Button>();
            m.MainScreenShootBtn = Btn("ScreenShootBtn", m.MainUIObj, ui.OnTakePhotoClick).GetComponent<Button>();

            // Every sub-panel after MainUI is made inactive with Off. Names such as CloseBtn
            // repeat, but each sits under a different parent, so their paths differ.
            m.PrizeTipsObj = Ui("PrizeTips", panel).Off();
            m.PrizeTypeInfo = Txt("PrizeTypeInfo", m.PrizeTipsObj);
            m.PrizeTipsRfuBtn = Btn("RfuBtn", m.PrizeTipsObj, null, "放弃").GetComponent<Button>();
            m.PrizeTipsAceBtn = Btn("AceBtn", m.PrizeTipsObj, null, "领奖").GetComponent<Button>();

            m.VerUIObj = Ui("VerUI", panel).Off();
            m.VerUIText = Txt("VerUIText", m.VerUIObj);
            m.InputText = Field("InputText", m.VerUIObj);
            m.VerBtn = Btn("VerBtn", m.VerUIObj, null, "发送").GetComponent<Button>();
            m.VerUiClose = Btn("CloseBtn", m.VerUIObj).GetComponent<Button>();
            m.VerTip = Txt("VerTip", m.VerUIObj);

            m.SendMessageUIObj = Ui("SendMessageUI", panel).Off();
            m.SendUiTitle = Txt("SendUiTitle", m.SendMessageUIObj);
            m.SendUiTips = Txt("SendUiTips", m.SendMessageUIObj);
            m.sentContend = Field("sentContend", m.SendMessageUIObj);
            m.ReSendBtn = Btn("ReSendBtn", m.SendMessageUIObj).GetComponent<Button>();
            // This is the Text child Btn created under ReSendBtn. includeInactive is true so it is
            // found even when hidden.
            m.TimeCtrlText = m.ReSendBtn.GetComponentInChildren<Text>(true);
            m.ConfirmBtn = Btn("ConfirmBtn", m.SendMessageUIObj, null, "确定").GetComponent<Button>();
            m.SendUiCloseBtn = Btn("CloseBtn", m.SendMessageUIObj).GetComponent<Button>();
            m.SendUIBackBtn = Btn("BackBtn", m.SendMessageUIObj).GetComponent<Button>();

            m.QRcodeObj = Ui("QRcode", panel).Off();
            m.QRTitle = Txt("QRTitle", m.QRcodeObj);
            m.QRTexture = Img("QRTexture", m.QRcodeObj);
            // The QR image is 256×256 and carries GenerateQRCode. QRScene starts shown and
            // QRSuccess hidden inside the hidden QRcode object.
            m.QRTexture.rectTransform.sizeDelta = new Vector2(256, 256);
            m.QRTexture.gameObject.AddComponent<GenerateQRCode>();
            m.QRScene = Ui("QRScene", m.QRcodeObj);
            m.QRSuccess = Ui("QRSuccess", m.QRcodeObj).Off();
            m.QRCloseBtn = Btn("CloseBtn", m.QRcodeObj, null, "截图").GetComponent<Button>();
            m.QRCloseBtnText = m.QRCloseBtn.GetComponentInChildren<Text>(true);

            // BanPanel is an Image object, hidden until the manager shows it.
            m.BanPanel = Img("BanPanel", panel).gameObject.Off();
            m.WebViewPanel = Ui("WebViewPanel", panel).Off();
            m.TopText = Txt("TopText", m.WebViewPanel);
            m.backBtn = Btn("BackBtn", m.WebViewPanel).GetComponent<Button>();
        }
    }
}
