/*
 * Drives the built app through command scripts on the activity content and checks its printed
 * scene, its backend log and its data folder. Every test starts from Launch, so each begins on a
 * first launch with recognition back on, and Run can swap one backend answer to reach a failure or
 * another branch. Most checks use App.After, whose text runs from the last echo of a command to
 * the end of the output, so a match may come from a later command.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using Xunit;

// The dice lottery (the "bobing" model) and the red envelope (the "hongbao_" model) on tests/data/activity.
public class ActivityTests
{
    // A first launch: agreement, the new-user guide closed, recognition on again through the more-functions panel.
    const string Launch = "permission success\nframes 30\npress Yonghuxieyi/AgreeBtn\npress GuideNewPanel ClickGuide4\n"
        + "press moreFuncBtn\npress MoreFuncPanel/CloseBtn\n";
    /// <summary>
    /// Rolls and then waits 4 s. The dice test finds the prize tips still hidden 3.9 s after
    /// BeginBtn and shown 0.2 s later.
    /// </summary>
    const string Roll = "see {\"sensorId\":\"bobing\"}\nwait 2\npress BeginBtn\nwait 4\n";
    /// <summary>
    /// The dice test shows 13800000000 passing the phone check and getting an SMS code, so this
    /// script ends on the code panel.
    /// </summary>
    const string ToCodePanel = Roll + "press AceBtn\ntype InputText 13800000000\npress VerBtn\n";
    /// <summary>
    /// Six seconds outlast the countdown: the envelope test finds the timer hidden by 3.1 s and
    /// HongbaoB shown by 6.1 s.
    /// </summary>
    const string ToEnvelope = "see {\"sensorId\":\"hongbao\"}\nwait 6\n";

    // Runs on the activity content, or on a copy of it where one backend answer (path under the content) is replaced.
    static App Run(string commands, string path = null, string answer = null)
    {
        // WithAnswer returns an absolute temp path. Path.Combine inside App.Run keeps a rooted
        // argument as it is, so the copy is used instead of a folder under tests/data.
        return App.Run(path != null ? App.WithAnswer("activity", path, answer) : "activity", Launch + commands);
    }

    [Fact]
    public void DiceLotteryRollsWinsAndGivesTheQrTicket()
    {
        App app = Run("see {\"sensorId\":\"bobing\"}\nwait 2\nstate\npress HelpBtn\nstate\npress WebViewPanel/BackBtn\n"
            + "press PrizeBtn\nstate\npress WebViewPanel/BackBtn\npress BeginBtn\nshow bobing(Clone)/骰子1\nshow bobing(Clone)/骰子6\n"
            + "wait 3.9\nshow PrizeTips\nwait 0.2\nstate\npress AceBtn\nshow VerUIText\ntype InputText 13800000000\npress VerBtn\n"
            + "type sentContend 1234\npress ConfirmBtn\nshow QRcode\nqr QRTexture\npress QRcode/CloseBtn\nshow QRcode\n"
            + "press QRcode/CloseBtn\nshow QRcode\n");
        Assert.Contains("GET http://app.example/activity/project/p7", app.Backend);
        Assert.Contains("BobingUiPanle/MainUI/BeginBtn", app.After("wait 2"));
        Assert.Contains("text BobingUiPanle/WebViewPanel/TopText: 游戏玩法\n  web page: http://mobile.app.example/h5/activity-mid-rule.html",
            app.After("press HelpBtn"));
        Assert.Contains("TopText: 奖品信息\n  web page: http://mobile.app.example/h5/activity-mid-prize.html?activityId=31", app.After("press PrizeBtn"));
        Assert.Contains("panels: scanning", app.After("press WebViewPanel/BackBtn"));
        Assert.Contains("MeshRenderer texture 4", app.After("show bobing(Clone)/骰子1"));
        Assert.Contains("MeshRenderer texture 2", app.After("show bobing(Clone)/骰子6"));
        Assert.Contains("PrizeTips inactive", app.After("show PrizeTips"));
        string tip = app.After("wait 0.2");
        Assert.Contains("PrizeTypeInfo: 状元,恭喜你获得了月饼", tip);
        Assert.Contains("PrizeTips/RfuBtn, BobingUiPanle/PrizeTips/AceBtn", tip);
        Assert.Contains("Text: 请输入手机号，领取月饼", app.Output);
        Assert.Contains("[SMSSDK] getCode SpeechCode 13800000000 86", app.Output);
        Assert.Contains("QRTitle: 恭喜你获得月饼", app.After("show QRcode"));
        // lotteryResultId=77 is the id that ends the verify path phone/code/77, which the
        // failed-verify test replaces.
        Assert.Contains("QR http://mobile.prizeticket.example/h5/activity-mid-ticket.html?lotteryResultId=77", app.Output);
        Assert.Single(Directory.GetFiles(Path.Combine(app.Data, "Gallery", "Camera")));
        Assert.Contains("CloseBtn/Text: 继续", app.Output);
        Assert.Contains("QRcode inactive", app.After("show QRcode"));
    }

    [Fact]
    public void FailedActivityStatusLeavesTheButtonsUnwired()
    {
        // With the project request answering fail, BeginBtn sends no lottery request and HelpBtn
        // opens no page: neither button was wired.
        App app = Run("see {\"sensorId\":\"bobing\"}\nwait 2\npress BeginBtn\npress HelpBtn\nstate\n",
            "app.example/activity/project/p7", "{\"status\":\"fail\"}");
        Assert.Contains("GET http://app.example/activity/project/p7", app.Backend);
        Assert.DoesNotContain("/activity/lottery/", app.Backend);
        Assert.DoesNotContain("web page", app.After("state"));
    }

    [Fact]
    public void NoPrizeOffersOnlyAcceptWhichReturnsToTheMainPanel()
    {
        // An empty prizeName is the no-prize case. The tip offers only AceBtn, labelled 接受, and
        // pressing it drops the tip and the phone panel for the main panel.
        App app = Run(Roll + "state\npress AceBtn\nstate\n", "app.example/activity/lottery/31",
            "{\"status\":\"success\",\"data\":{\"code\":\"1000\",\"msg\":\"谢谢参与\",\"prizeName\":\"\",\"lotteryResultId\":\"78\",\"awareName\":\"\",\"point\":\"123456\"}}");
        string tip = app.After("wait 4");
        Assert.Contains("PrizeTypeInfo: 谢谢参与", tip);
        Assert.Contains("AceBtn/Text: 接受", tip);
        Assert.DoesNotContain("RfuBtn", tip);
        string after = app.After("press AceBtn");
        Assert.DoesNotContain("PrizeTips/", after);
        Assert.DoesNotContain("VerUI/", after);
        Assert.Contains("MainUI/BeginBtn", after);
    }

    [Fact]
    public void FailedLotteryStatusKeepsTheMainPanel()
    {
        // The lottery request is still made and logged, but no tip replaces the main panel.
        App app = Run(Roll + "state\n", "app.example/activity/lottery/31", "{\"status\":\"fail\"}");
        Assert.Contains("GET http://app.example/activity/lottery/31", app.Backend);
        Assert.Contains("MainUI/BeginBtn", app.After("state"));
        Assert.DoesNotContain("PrizeTips/", app.After("state"));
    }

    [Fact]
    public void PhoneNumberNeedsElevenDigitsAndTheBackendsCheck()
    {
        // Seven digits fail locally, while 13800000001 and 13800000002 get two different refusals.
        // The tip is gone 2.1 s after the last one, and no SMS code is ever requested.
        App app = Run(Roll + "press AceBtn\ntype InputText 1380000\npress VerBtn\nshow VerTip\ntype InputText 13800000001\n"
            + "press VerBtn\nshow VerTip\ntype InputText 13800000002\npress VerBtn\nshow VerTip\nwait 2.1\nshow VerUI\n");
        // The newline pins the short number. Without it, LastIndexOf would match the later command
        // for 13800000002, which starts with the same text.
        Assert.Contains("Text: 请输入11位手机号", app.After("type InputText 1380000\n"));
        Assert.Contains("Text: 服务器验证不成功，请重新发送", app.After("type InputText 13800000001"));
        Assert.Contains("Text: 该号码已领过奖", app.After("type InputText 13800000002"));
        // The VerUI listing names VerTip as a child. Removing that phrase lets any other mention,
        // such as an active tip line, fail the check.
        Assert.DoesNotContain("VerTip", app.After("show VerUI").Replace("child VerTip", ""));
        Assert.DoesNotContain("[SMSSDK]", app.Output);
    }

    [Fact]
    public void CodePanelChecksTheCodeAndCountsDownToResend()
    {
        // Empty, two-digit and wrong codes each give their own tip. After 62 s the resend counter
        // is down to 0 with a timeout tip; ReSendBtn then sends a second code and restarts the
        // counter, which reads 59 after 1.1 s.
        App app = Run(ToCodePanel + "press ConfirmBtn\nshow SendUiTips\ntype sentContend 12\npress ConfirmBtn\nshow SendUiTips\n"
            + "type sentContend 4321\npress ConfirmBtn\nshow SendUiTips\nwait 62\nshow SendMessageUI\npress ReSendBtn\nwait 1.1\nshow SendMessageUI\n");
        // [\s\S]* spans lines, so the three tips must appear in this order.
        Assert.Matches(@"Text: 请输入验证码后发送[\s\S]*Text: 请输入4位数验证码[\s\S]*Text: 验证码错误", app.Output);
        string timeout = app.After("wait 62");
        Assert.Contains("text SendUiTips: 输入超时，请重新发送", timeout);
        Assert.Contains("ReSendBtn/Text: 重新发送(0)", timeout);
        Assert.Equal(2, Regex.Matches(app.Output, @"\[SMSSDK\] getCode SpeechCode 13800000000 86").Count);
        string restarted = app.After("wait 1.1");
        Assert.Contains("ReSendBtn/Text: 重新发送(59)", restarted);
        Assert.DoesNotContain("输入超时", restarted);
    }

    [Fact]
    public void FailedVerifyStatusShowsTheTipAndNoQr()
    {
        App app = Run(ToCodePanel + "type sentContend 1234\npress ConfirmBtn\nshow SendUiTips\nshow QRcode\n",
            "app.example/activity/verifycode/android/13800000000/1234/77", "{\"status\":\"fail\"}");
        Assert.Contains("Text: 服务器验证不成功，请重新发送", app.After("show SendUiTips"));
        Assert.Contains("QRcode inactive", app.After("show QRcode"));
    }

    [Fact]
    public void RedEnvelopeCountsDownOpensAfterSignInAndSavesTheQr()
    {
        // The timer reads 5 one second in, is still shown at 2.9 s and is hidden by 3.1 s. Tapping
        // the GIF meanwhile keeps it shown, and by 6.1 s HongbaoB is open with the GIF and the
        // model hidden. Signing in and opening posts the claim, shows 1.88 and saves the QR to the
        // gallery once.
        App app = Run("see {\"sensorId\":\"hongbao\"}\nwait 1.0\nshow HongbaoTimerText\ntap HongbaoGif\nshow HongbaoGif\nwait 1.9\n"
            + "show HongbaoTimerText\nwait 0.2\nshow HongbaoTimerText\nwait 3\nstate\nshow HongbaoGif\nshow hongbao_redpack_1(Clone)\n"
            + "signin o1 Xiamen Ann u1\npress HongbaoB/OpenBtn\nwait 1\nstate\npress HongbaoA/SaveQRBtn\nwait 1\npress HongbaoA/CloseBtn\n");
        Assert.Contains("Text: 红包还有<size= 28> 5</size> 秒降临", app.After("wait 1.0"));
        Assert.Contains("UI/HongbaoGif active", app.After("tap HongbaoGif"));
        Assert.Contains("UI/HongbaoTimerText active", app.After("wait 1.9"));
        string hidden = app.After("wait 0.2");
        Assert.Contains("UI/HongbaoTimerText inactive", hidden);
        // Frame timing leaves the last shown second at 3 or 4, so either passes.
        Assert.Matches("Text: 红包还有<size= 28> [34]</size> 秒降临", hidden);
        Assert.Contains("shown: HongbaoB\n", app.After("wait 3"));
        Assert.Contains("UI/HongbaoGif inactive", app.After("wait 3"));
        Assert.Contains("hongbao_redpack_1(Clone) inactive", app.After("wait 3"));
        // The signin arguments fill wxOpenid, wxCity, wxNickName and wxUnionid in that order.
        Assert.Contains("activityId=1&wxOpenid=o1&wxCity=Xiamen&wxNickName=Ann&device=ANDROID&wxUnionid=u1", app.Backend);
        Assert.Contains("POST http://app.example/api/redpack/receive", app.Backend);
        Assert.Contains("text HongbaoA/MoneyText: <color=#fad9af>1.88<size= 28> 元</size></color>", app.After("press HongbaoB/OpenBtn"));
        Assert.Single(Directory.GetFiles(Path.Combine(app.Data, "Gallery", "Camera")));
        Assert.Contains("[Vuforia] cloud recognition scanning", app.After("press HongbaoA/CloseBtn"));
    }

    /// <summary>
    /// FAIL shows its msg as a tip, RECEIVED opens HongbaoC with the amount, and FINISH opens
    /// HongbaoC with 0 and shows its msg. A non-success status shows the network tip, and no answer
    /// opens HongbaoA.
    /// </summary>
    [Theory]
    [InlineData("{\"status\":\"success\",\"data\":{\"result\":\"FAIL\",\"msg\":\"活动未开始\"}}", "text TipText: 活动未开始")]
    [InlineData("{\"status\":\"success\",\"data\":{\"result\":\"RECEIVED\",\"redpackAmout\":\"2.5\",\"msg\":\"\"}}", "HongbaoC/MoneyText: <color=#fad9af>2.5<")]
    [InlineData("{\"status\":\"success\",\"data\":{\"result\":\"FINISH\",\"redpackAmout\":\"0\",\"msg\":\"红包已抢完\"}}", "HongbaoC/MoneyText: <color=#fad9af>0<", "text TipText: 红包已抢完")]
    [InlineData("{\"status\":\"error\"}", "text TipText: 网络错误，请重试！")]
    public void RedEnvelopeResultBranches(string reply, params string[] expected)
    {
        App app = Run(ToEnvelope + "signin o1 Xiamen Ann u1\npress HongbaoB/OpenBtn\nwait 1\nstate\n", "app.example/api/redpack/receive", reply);
        foreach (string text in expected)
        {
            Assert.Contains(text, app.After("state"));
        }
        Assert.DoesNotContain("HongbaoA", app.After("state"));
    }

    [Fact]
    public void CancelledSignInShowsTheTipAndHidesTheMask()
    {
        // After signout, the open button's sign-in fails: the authorisation tip shows, the mask
        // hides and no claim is posted.
        App app = Run(ToEnvelope + "signout\npress HongbaoB/OpenBtn\nwait 0.5\nstate\nshow HongbaoMask\n");
        Assert.Contains("text TipText: 微信授权失败，请重试！", app.After("state"));
        Assert.Contains("UI/HongbaoMask inactive", app.After("show HongbaoMask"));
        Assert.DoesNotContain("redpack/receive", app.Backend);
    }
}
