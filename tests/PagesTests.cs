/*
 * Device prepares a data directory by running one launch that agrees to the agreement, then fills
 * FileCache with files of chosen sizes; each test starts a new run on such a directory. Of
 * collects the replies of commands beginning with a given text, and Count counts a literal in the
 * backend log. Alerts are answered by the alert command with a button label, and the tests check
 * which panel acts on the answer.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

// The more-functions panel, help and feedback, about and new-function pages.
public class PagesTests
{
    const string Launch = "permission success\nframes 30\n";
    const string Feedback = "POST http://mobile.app.example/api/feedback";
    const string Page = "web page: http://mobile.app.example/h5/ralnorix-";

    // A device past its first launch (agreed, guide seen), with cache files of the given sizes.
    static string Device(params int[] cacheSizes)
    {
        string data = App.Run("pages", Launch + "press Yonghuxieyi/AgreeBtn\n").Data;
        for (int i = 0; i < cacheSizes.Length; i++)
        {
            // Each file sits in its own subfolder s0, s1 and so on, so the shown size sums over
            // folders.
            Directory.CreateDirectory(Path.Combine(data, "FileCache", "s" + i));
            File.WriteAllBytes(Path.Combine(data, "FileCache", "s" + i, "f"), new byte[cacheSizes[i]]);
        }
        return data;
    }

    // The output of each run of the commands starting so, in order.
    static string[] Of(App app, string command)
    {
        // Each piece of a "\n> " split starts with its command text, so a prefix such as "show"
        // gathers every show command whatever its target.
        return app.Output.Split(new[] { "\n> " }, StringSplitOptions.None).Where(c => c.StartsWith(command)).ToArray();
    }

    /// <summary>
    /// Escaped so the part matches literally; overlapping hits count once.
    /// </summary>
    static int Count(string text, string part) { return Regex.Matches(text, Regex.Escape(part)).Count; }

    [Fact]
    public void MoreFunctionsShowsCacheTogglesTorchClearsAfterConfirmAndCloses()
    {
        // 1000 + 536 = 1536 bytes, shown as 1.5KB.
        string data = Device(1000, 536);
        App app = App.Run("pages", Launch + "press moreFuncBtn\nstate\npress flashBtn\nshow flashBtn\npress flashBtn\nshow flashBtn\n"
            + "press ClearCacheBtn\nstate\nalert 取消\nshow ClearCacheBtn\npress ClearCacheBtn\nalert 确定\nshow ClearCacheBtn\n"
            + "press MoreFuncPanel/CloseBtn\nshow scaningStrip\npress moreFuncBtn\npress MoreFuncPanel/PrivacyBtn\nstate\n", data);
        string[] states = Of(app, "state"), shows = Of(app, "show"), flash = Of(app, "press flashBtn");
        // Opening the panel stops cloud recognition; closing it restarts scanning.
        Assert.Contains("cloud recognition stopped", Of(app, "press moreFuncBtn")[0]);
        Assert.Contains("ClearCacheBtn/Text: 本地缓存清理(1.5KB)", states[0]);
        Assert.Contains("torch on", flash[0]);
        Assert.Contains("sprite flash_on", shows[0]);
        Assert.Contains("torch off", flash[1]);
        Assert.Contains("sprite flash_off", shows[1]);
        // Clearing asks first: cancel keeps 1.5KB, while confirm shows 0B and deletes the whole
        // FileCache folder.
        Assert.Contains("dialog: 提示: 确定清除缓存? [取消] [确定]", states[1]);
        Assert.Contains("本地缓存清理(1.5KB)", shows[2]);
        Assert.Contains("本地缓存清理(0B)", shows[3]);
        Assert.False(Directory.Exists(Path.Combine(data, "FileCache")));
        Assert.Contains("cloud recognition scanning", app.After("press MoreFuncPanel/CloseBtn"));
        Assert.Contains("scaningStrip active", shows[4]);
        // The privacy button opens the agreement over scanning and closes the panel.
        Assert.Contains("shown: Yonghuxieyi\n", states[2]);
        Assert.Contains("cloud recognition scanning", Of(app, "press MoreFuncPanel/PrivacyBtn")[0]);
        // The feedback page's alert handler is not listening: nothing is posted.
        Assert.DoesNotContain(Feedback, app.Backend);
    }

    [Theory]
    [InlineData(new[] { 512 }, "(512B)")]
    [InlineData(new[] { 2097152, 1048576 }, "(3.00M)")]
    public void CacheSizeIsShownInBytesOrMegabytes(int[] sizes, string shown)
    {
        Assert.Contains(shown, App.Run("pages", Launch + "press moreFuncBtn\nshow ClearCacheBtn\n", Device(sizes)).After("show"));
    }

    [Fact]
    public void ClearingTheCacheDropsTheLoadedModelSoTheNextScanDownloadsItAgain()
    {
        // Each scan waits 2 s for the model; restartRecoBtn returns to scanning before the cache
        // is cleared or kept.
        const string scan = "see {\"sensorId\":\"pages-model\"}\nwait 2\n";
        string commands = Launch + scan + "press restartRecoBtn\npress moreFuncBtn\npress ClearCacheBtn\nalert ANSWER\npress MoreFuncPanel/CloseBtn\n" + scan;
        App kept = App.Run("pages", commands.Replace("ANSWER", "取消"), Device());
        App cleared = App.Run("pages", commands.Replace("ANSWER", "确定"), Device());
        // With the cache kept the second scan downloads nothing; after clearing, the model is
        // downloaded again and the sensor is asked twice.
        Assert.Equal(1, Count(kept.Backend, "GET http://cdn.example/model/onebank"));
        Assert.Equal(2, Count(cleared.Backend, "GET http://cdn.example/model/onebank"));
        Assert.Equal(2, Count(cleared.Backend, "GET http://app.example/api/sensor/pages-model"));
    }

    [Fact]
    public void FeedbackIsPostedWithItsVersionAfterConfirmAndNotAfterGivingUp()
    {
        string data = Device(100);
        // Submit is answered first with give-up, then with confirm; the FileCache check at the end
        // shows these answers never reach the more-functions panel.
        App app = App.Run("pages", Launch + "press moreFuncBtn\npress FAQBtn\nwait 1\nstate\npress faqTopPanel/FeedbackBtn\nwait 1\nstate\n"
            + "webtype 很好用\npress submitBtn\nframes 2\nstate\nalert 放弃\nframes 2\nstate\npress submitBtn\nalert 确定\nwait 1\nstate\n"
            + "press faqTopPanel/BackBtn\nstate\n", data);
        string[] states = Of(app, "state");
        Assert.Contains("panels: faq\n", states[0]);
        Assert.Contains(Page + "help.html", states[0]);
        Assert.Contains("buttons: faq/feedBackWebPagePanel/submitBtn", states[1]);
        Assert.Contains(Page + "feedback.html", states[1]);
        // While the confirm dialog is up no web page shows, and giving up brings the feedback page
        // back.
        Assert.Contains("dialog: 提交: 确定提交反馈? [放弃] [确定]", states[2]);
        Assert.DoesNotContain("web page:", states[2]);
        Assert.Contains(Page + "feedback.html", states[3]);
        // Exactly one post, sent after the confirm, carrying version V2.3.9 and the typed text as
        // its content field.
        Assert.Equal(1, Count(app.Backend, Feedback));
        string post = app.Backend.Substring(app.Backend.IndexOf(Feedback));
        Assert.Contains("version: V2.3.9", post);
        Assert.Contains("[field] content = 很好用", post);
        Assert.Contains(Page + "help.html", states[4]);
        Assert.Contains("buttons: faq/faqTopPanel/FeedbackBtn", states[4]);
        Assert.Contains("panels: scanning\n", states[5]);
        Assert.DoesNotContain("web page:", states[5]);
        // The more-functions panel ignores the alert while the help page is open: the cache stays.
        Assert.True(Directory.Exists(Path.Combine(data, "FileCache")));
    }

    [Fact]
    public void EmptyFeedbackAsksForTextAndPostsNothing()
    {
        App app = App.Run("pages", Launch + "press moreFuncBtn\npress FAQBtn\npress faqTopPanel/FeedbackBtn\nwait 1\n"
            + "press submitBtn\nframes 2\nstate\nalert OK\nstate\n", Device());
        string[] states = Of(app, "state");
        // Submitting with nothing typed shows a one-button prompt, and OK returns to the feedback
        // page.
        Assert.Contains("dialog: 提示: 请填写您的反馈意见！ [OK]", states[0]);
        Assert.Contains(Page + "feedback.html", states[1]);
        Assert.DoesNotContain(Feedback, app.Backend);
    }

    [Fact]
    public void AboutPagesOpenWithTheirHeadersAndBackRestoresAbout()
    {
        App app = App.Run("pages", Launch + "press moreFuncBtn\npress AboutBtn\npress HistoryBtn\nwait 1\nstate\n"
            + "press backToRalnorixPageBtn\nstate\npress TeamBtn\nwait 1\nstate\npress backToRalnorixPageBtn\n"
            + "press backToScanningPanelBtn\nstate\n", Device());
        string[] states = Of(app, "state");
        // Each about sub-page sets its own header and a back button to the about page; going back
        // restores the about header and drops the web page.
        Assert.Contains("text aboutralnorix/TopText: 版本历史", states[0]);
        Assert.Contains("aboutralnorix/backToRalnorixPageBtn", states[0]);
        Assert.Contains(Page + "version-history.html", states[0]);
        Assert.Contains("text aboutralnorix/TopText: 关于由来", states[1]);
        Assert.Contains("aboutralnorix/backToScanningPanelBtn", states[1]);
        Assert.DoesNotContain("web page:", states[1]);
        Assert.Contains("text aboutralnorix/TopText: 团队介绍", states[2]);
        Assert.Contains(Page + "team-desc.html", states[2]);
        Assert.Contains("panels: scanning\n", states[3]);
        Assert.DoesNotContain("web page:", states[3]);
    }

    [Fact]
    public void NewFunctionPageLoadsItsUrlAndBackToScanningClosesIt()
    {
        App app = App.Run("pages", Launch + "press moreFuncBtn\npress NewFuncBtn\nwait 1\nstate\npress newfunction/BackBtn\nstate\n", Device());
        string[] states = Of(app, "state");
        Assert.Contains("panels: newfunction\n", states[0]);
        Assert.Contains(Page + "function-desc.html", states[0]);
        // The page URL is fetched from the backend as well as shown.
        Assert.Contains("GET http://mobile.app.example/h5/ralnorix-function-desc.html", app.Backend);
        Assert.Contains("panels: scanning\n", states[1]);
        Assert.DoesNotContain("web page:", states[1]);
    }
}
