/*
 * Each test runs a launch content with a command script and reads one command's replies at a time
 * through Each, so an index picks the nth run of that command. Panels pulls the open-panel list
 * out of a state reply. Runs given an earlier Data directory see what that run stored, which is
 * how remembered and declined agreements are checked.
 */
using System;
using System.Linq;
using Xunit;

// The launch through the start: permission, first-launch agreement, network and version check, page navigation.
// Content: launch/new (a newer "android" version and three server messages), launch/same (the app's version, no
// messages, two pages), launch/v2.10.0, launch/v2.3.10 and launch/v2.3.8 (those versions), launch itself (no
// version reply: 404).
public class LaunchTests
{
    /// <summary>
    /// Shows the scanning hint text, which carries server messages when there are any.
    /// </summary>
    const string Hint = "show scanning/ScaningAlertPanel/ScanningAlertText";
    /// <summary>
    /// Grants permission and gives scene 1 time to load, leaving the agreement open.
    /// </summary>
    const string Start = "permission success\nframes 30\n";

    // The output of each run of the command, in order (up to the next command).
    static string[] Each(App app, string command)
    {
        // Splitting on the whole echo line matches only exact runs of the command and drops what
        // came before the first. The leading "\n" lets an empty reply still end at the next echo.
        // For "...\n> state\nscene 1\n> back", the piece "scene 1\n> back" yields "scene 1".
        return app.Output.Split(new[] { "\n> " + command + "\n" }, StringSplitOptions.None).Skip(1)
            .Select(s => ("\n" + s).Split(new[] { "\n> " }, StringSplitOptions.None)[0].TrimStart('\n')).ToArray();
    }

    /// <summary>
    /// Cuts the ten characters of "  panels: " from the first such line; First throws if the reply
    /// has none.
    /// </summary>
    static string Panels(string state) { return state.Split('\n').First(l => l.StartsWith("  panels:")).Substring(10); }

    [Fact]
    public void Job1_GrantedPermissionLoadsTheArSceneWithScanning()
    {
        App app = App.Run("launch/same", "frames 24\nframes 1\npermission success\nframes 5\nstate\n"
            + "back\nwait 1.9\nstate\nwait 0.2\nstate\n");
        // LoadPermisson asks after 0.5 s of scene 0 (25 frames), not before.
        Assert.DoesNotContain("GetPermissonAll", Each(app, "frames 24")[0]);
        // The 25th frame is where the ask appears.
        Assert.Contains("GetPermissonAll(1)", Each(app, "frames 1")[0]);
        Assert.Contains("[Scene] loaded 1", app.After("permission success"));
        string[] states = Each(app, "state");
        Assert.StartsWith("scene 1", states[0]);
        Assert.Equal("scanning", Panels(states[0]));
        // A 2 s tip of the AR scene (the quit hint after one Back) lasts 2 s: TimerMngr ticks once per frame there.
        Assert.Contains("text TipsQuitText: 再按一次退出程序", states[1]);
        // 2.1 s after Back the tip is gone, and a single Back never quits.
        Assert.DoesNotContain("TipsQuitText", states[2]);
        Assert.DoesNotContain("Application.Quit", app.Output);
    }

    [Fact]
    public void Job1_RefusedPermissionStaysInSceneZero()
    {
        App app = App.Run("launch/same", "permission denied\nframes 30\npermission success\nframes 30\nstate\n");
        // After a denial, a later grant within 30 frames loads no scene and sends nothing to the
        // backend.
        Assert.Contains("[Permission] answer denied", app.Output);
        Assert.DoesNotContain("[Scene] loaded 1", app.Output);
        Assert.StartsWith("scene 0", Each(app, "state")[0]);
        Assert.Equal("", app.Backend);
    }

    [Fact]
    public void Job2_AgreedAgreementIsNotShownOnTheNextRun_PrivacyAndServicePagesHideTheStrip()
    {
        App first = App.Run("launch/same", Start + "state\npress Yonghuxieyi/PrivacyBtn\nshow scaningStrip\nstate\n"
            + "press Yinsixieyi/CloseBtn\nshow scaningStrip\npress Yonghuxieyi/ServiceBtn\nshow scaningStrip\nstate\n"
            + "press Fuwuxieyi/CloseBtn\nshow scaningStrip\nstate\npress Yonghuxieyi/AgreeBtn\nstate\n");
        string[] states = Each(first, "state"), strip = Each(first, "show scaningStrip");
        // The agreement is open at start, and each link page opens with its own close button.
        Assert.Contains("Yonghuxieyi/AgreeBtn", states[0]);
        Assert.Contains("Yinsixieyi/CloseBtn", states[1]);
        Assert.Contains("Fuwuxieyi/CloseBtn", states[2]);
        Assert.DoesNotContain("Fuwuxieyi", states[3]);
        Assert.DoesNotContain("Yonghuxieyi", states[4]);
        // The second word of each show reply is the strip's state: privacy open, closed, service
        // open, closed.
        Assert.Equal(new[] { "inactive", "active", "inactive", "active" }, strip.Select(s => s.Split(' ', '\n')[1]).ToArray());
        // The second run reuses the first run's data, where agreeing was stored.
        App second = App.Run("launch/same", Start + "state\n", first.Data);
        Assert.DoesNotContain("Yonghuxieyi", Each(second, "state")[0]);
    }

    [Fact]
    public void Job2_DeclineQuitsAndIsNotRemembered()
    {
        App first = App.Run("launch/same", Start + "press Yonghuxieyi/CancelBtn\nstate\n");
        // Declining quits at once and stores nothing, so the next run asks again.
        Assert.Contains("[Application] Quit", first.After("press Yonghuxieyi/CancelBtn"));
        Assert.Contains("Application.Quit", first.Output);
        App second = App.Run("launch/same", Start + "state\n", first.Data);
        Assert.Contains("Yonghuxieyi/AgreeBtn", Each(second, "state")[0]);
    }

    [Fact]
    public void Job3_NewerVersionOffersTheUpdate_ServerMessagesTakeTurnsEveryFiveSeconds()
    {
        // Hint is sampled at 0, 4.9, 5.1, 10.1 and 15.1 s: three messages shown 5 s each, then the
        // first again.
        App app = App.Run("launch/new", "permission success\nframes 27\nstate\n" + Hint + "\nwait 4.9\n" + Hint + "\nwait 0.2\n" + Hint
            + "\nwait 5\n" + Hint + "\nwait 5\n" + Hint + "\npress VersionUpPanel/CancelBtn\nstate\n");
        Assert.Contains("GET http://app.example/api/appCommon/latestVersion", app.Backend);
        string[] states = Each(app, "state");
        Assert.Contains("VersionUpPanel/UpdateBtn", states[0]);
        Assert.DoesNotContain("VersionUpPanel", states[1]);
        Assert.Equal(new[] { "消息一", "消息一", "消息二", "消息三", "消息一" },
            Each(app, Hint).Select(o => o.Split('\n').First(l => l.StartsWith("  Text: ")).Substring(8)).ToArray());
        Assert.DoesNotContain("OpenURL", app.Output);
        // Numbers compare as numbers: "V2.3.9" sorts after these as text.
        foreach (string newer in new[] { "launch/v2.10.0", "launch/v2.3.10" })
        {
            // 2.10.0 is newer than 2.3.9 on the second number, and 2.3.10 on the third.
            Assert.Contains("VersionUpPanel/UpdateBtn", Each(App.Run(newer, Start + "state\n"), "state")[0]);
        }
    }

    [Fact]
    public void Job3_UpdateOpensTheStoreLinkAndQuits()
    {
        App app = App.Run("launch/new", Start + "press VersionUpPanel/UpdateBtn\nstate\n");
        string after = app.After("press VersionUpPanel/UpdateBtn");
        // The store link opens and the app quits in the same step, so the state command after it
        // never runs.
        Assert.Contains("[Application] OpenURL http://a.app.qq.com/o/simple.jsp?pkgname=com.taldelia.ralnorix\n[Application] Quit", after);
        Assert.DoesNotContain("> state", after);
    }

    [Fact]
    public void Job3_UnreachableAndMobileDataShowTheNetworkPanelAndAskNoVersion()
    {
        // No network and mobile data each show the network panel with their own text; closing it
        // leaves scanning, and neither run asks for the latest version.
        foreach (var (net, text) in new[] { ("none", "网络异常，请检查网络后重启软件再试"), ("mobile", "当前使用的是数据流量，为了更好的体验，建议切换WIFI网络") })
        {
            App app = App.Run("launch/new", "net " + net + "\n" + Start + "state\npress netWorkCheckPanel/CloseBtn\nstate\n");
            string[] states = Each(app, "state");
            Assert.Contains("text netWorkCheckPanel/netWorkCheckText: " + text, states[0]);
            Assert.DoesNotContain("netWorkCheckPanel", states[1]);
            Assert.DoesNotContain("VersionUpPanel", states[0]);
            Assert.DoesNotContain("latestVersion", app.Backend);
        }
    }

    [Fact]
    public void Job3_SameOrOlderVersionOrNoReplyLeavesScanningAsItIs()
    {
        foreach (string content in new[] { "launch/same", "launch/v2.3.8", "launch" })
        {
            App app = App.Run(content, Start + "wait 6\nstate\n");
            Assert.Contains("GET http://app.example/api/appCommon/latestVersion", app.Backend);
            string state = Each(app, "state")[0];
            Assert.DoesNotContain("VersionUpPanel", state);
            Assert.DoesNotContain("netWorkCheckPanel", state);
            Assert.Contains("ScanningAlertText: 扫描中，请尽量保持设备平稳", state);
        }
    }

    [Fact]
    public void Job4_EachPageLeavesOnlyItsPanel_BackReturnsToTheOneBefore()
    {
        App app = App.Run("launch/same", Start + "press Yonghuxieyi/AgreeBtn\npress moreFuncBtn\n"
            + "press AboutBtn\nstate\npress backToScanningPanelBtn\nstate\n"
            + "press NewFuncBtn\nstate\npress newfunction/BackBtn\nstate\n"
            + "press WelcomeBtn\nstate\npress guid/BackBtn\nstate\n"
            + "press FAQBtn\nstate\npress faqTopPanel/BackBtn\nstate\n");
        // The FAQ page loads the help web page, and going back closes it.
        Assert.Equal(new[] { "aboutralnorix", "scanning", "newfunction", "scanning", "guid", "scanning", "faq", "scanning" },
            Each(app, "state").Select(Panels).ToArray());
        Assert.Contains("web page: http://mobile.app.example/h5/ralnorix-help.html", Each(app, "state")[6]);
        Assert.DoesNotContain("web page", Each(app, "state")[7]);
    }
}
