/*
 * Runs the capture content with a target already recognised and checks photo and video capture,
 * sharing to each platform and the usage statistics. It reads the printed scene, the backend log
 * and the files left in the data folder. Unlike the activity tests, Run presses only the agreement
 * before showing a target, and it may swap the video upload's answer. The statistics test hands
 * the first run's data folder to a second launch.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

// Photo and video capture with sharing, and the usage statistics, on model content.
public class CaptureTests
{
    // On the capture content, or on a copy of it where the video upload's answer is replaced.
    static App Run(string commands, string data = null, string sensor = "cap-a", string uploadAnswer = null)
    {
        string content = uploadAnswer != null ? App.WithAnswer("capture", "app.example/api/social/sharedVideo", uploadAnswer) : "capture";
        return App.Run(content, "permission success\nframes 30\npress Yonghuxieyi/AgreeBtn\nsee {\"sensorId\":\"" + sensor + "\"}\nwait 2\n"
            + commands, data);
    }

    static int Count(string text, string part) { return Regex.Matches(text, Regex.Escape(part)).Count; }

    /// <summary>
    /// Local date in the yyyy-MM-dd form that the statistics records carry as createDate.
    /// </summary>
    static string Today { get { return DateTime.Now.ToString("yyyy-MM-dd"); } }

    [Fact]
    public void PhotoIsPreviewedCompressedAndSharedToEveryPlatform()
    {
        // Takes one photo, waits until the compression mask hides, then shares it to all five
        // platforms 2 s apart before printing the statistics.
        App app = Run("press takePhotoBtn\nuntil shareImageMask inactive\nstate\nshow previewPhoto\n"
            + "press Wechatmoment\nwait 2\npress WechatFriends\nwait 2\npress weibo\nwait 2\npress QQZone\nwait 2\npress QQFriends\nwait 2\nstats");
        Assert.Contains("panels: sharepreview", app.After("state"));
        // The 1080x1920 photo is previewed in a 510x920 box.
        Assert.Contains("previewPhoto active\n  RectTransform anchoredPosition (0.0, 0.0) sizeDelta (510.0, 920.0)\n  Image sprite made of a 1080x1920 texture", app.After("show previewPhoto"));
        Assert.Single(Directory.GetFiles(Path.Combine(app.Data, "Gallery", "Camera")));
        string copy = Directory.GetFiles(Path.Combine(app.Data, "shareImage")).Single();
        // The shared copy is named by a time stamp and ends in .png, yet its first two bytes are
        // FF D8, the JPEG start marker, and it decodes at the full 1080x1920. Each of the five
        // shares points at this same copy.
        Assert.Matches(@"\d\d-\d\d-\d\d-\d\d-\d\d\.png$", copy);
        var jpeg = StbImageSharp.ImageResult.FromMemory(File.ReadAllBytes(copy));
        Assert.Equal(new[] { 0xFF, 0xD8 }, File.ReadAllBytes(copy).Take(2).Select(b => (int)b));
        Assert.Equal((1080, 1920), (jpeg.Width, jpeg.Height));
        Assert.Equal(5, Count(app.Output, "分享信息提示：分享成功"));
        Assert.Equal(5, Count(app.Output, "imagePath=" + copy));
        Assert.Contains("operateType = PHOTO\n", app.Backend);
        foreach (string channel in new[] { "WECHAT_MON", "WECHAT", "WEIBO", "QZONE", "QQ" })
        {
            Assert.Contains("operateType=PHOTO_SHARE&channel=" + channel + "&", app.Backend);
        }
        // local_scan stays 0 in a run that never presses restartRecoBtn, unlike the statistics
        // test below. The photo and each successful share count 1.
        Assert.Contains("{\"projectId\":\"proj-a\",\"createDate\":\"" + Today + "\",\"userActionData\":{\"local_scan\":\"0\",\"photo\":\"1\",\"qq_share\":\"1\","
            + "\"wechat_moment_share\":\"1\",\"wechat_session_share\":\"1\",\"qzone_share\":\"1\",\"sinaweibo_share\":\"1\"}}", app.After("stats"));
    }

    [Fact]
    public void PhotoPageShownAgainCompressesAgainWithEngineCallsOnTheMainThread()
    {
        // The engine stand-in, like Unity, lets textures, the data path and SetActive be used on the main thread only.
        App app = Run("press takePhotoBtn\nuntil shareImageMask inactive\npress sharepreview/CancelBtn\npress takePhotoBtn\n"
            + "show sharepreview/shareImageMask\nuntil shareImageMask inactive\n");
        Assert.Contains("shareImageMask active", app.After("show sharepreview/shareImageMask"));
        Assert.Contains("shareImageMask inactive", app.After("until shareImageMask inactive"));
        Assert.NotEmpty(Directory.GetFiles(Path.Combine(app.Data, "shareImage")));
    }

    [Fact]
    public void FailedAndCancelledSharesCountNothingAndCancelReturnsToScanning()
    {
        // share fail and share cancel set the next share's outcome. Neither logs a PHOTO_SHARE or
        // counts in the statistics, while the photo still counts 1.
        App app = Run("press takePhotoBtn\nuntil shareImageMask inactive\nshare fail\npress QQFriends\nshow sharepreview/ShareResultAlert_Text\nwait 2\n"
            + "share cancel\npress weibo\nshow UI/sharepreview/ShareResultAlert_Text\nwait 2\npress sharepreview/CancelBtn\nstate\nstats");
        Assert.Contains("Text: 分享失败", app.After("show sharepreview/ShareResultAlert_Text"));
        Assert.Contains("Text: 放弃分享", app.After("show UI/sharepreview/ShareResultAlert_Text"));
        Assert.DoesNotContain("PHOTO_SHARE", app.Backend);
        Assert.Contains("\"photo\":\"1\",\"qq_share\":\"0\"", app.After("stats"));
        Assert.Contains("\"sinaweibo_share\":\"0\"", app.After("stats"));
        // Cancelling the preview returns to scanning with the restart button and both capture
        // buttons.
        string state = app.After("state");
        Assert.Contains("panels: scanning\n", state);
        Assert.Contains("buttons: scanning/restartRecoBtn, scanning/takePhotoBtn, scanning/takeVideoStartBtn\n", state);
    }

    [Fact]
    public void VideoIsRecordedUploadedSharedAndPlayed()
    {
        // Shows a photo page first, then records 4.5 s and stops by hand. After the video page is
        // cancelled, a second photo is shared to QQ.
        App app = Run("press takePhotoBtn\nuntil shareImageMask inactive\npress sharepreview/CancelBtn\npress takeVideoStartBtn\nwait 4.5\nshow takeVideoProgBtn\nshow videoTimeText\npress takeVideoStopBtn\nframes 5\nstate\n"
            + "show sharevideo/previewPhoto\nshow sharevideo/maskImage\npress sharevideo/WechatFriends\nwait 2\npress sharevideo/PlayBtn\n"
            + "press sharevideo/CancelBtn\nstate\npress takePhotoBtn\nuntil shareImageMask inactive\npress QQFriends\nwait 2\nstats");
        // At 4.5 s the bar reads 0.4 and the clock shows whole seconds, 00:04.
        Assert.Contains("fill 0.4", app.After("show takeVideoProgBtn"));
        Assert.Contains("Text: 00:04", app.After("show videoTimeText"));
        Assert.Contains("panels: sharevideo", app.After("press takeVideoStopBtn"));
        Assert.Contains("Image sprite made of a 920x510 texture", app.After("show sharevideo/previewPhoto"));
        Assert.Contains("maskImage inactive", app.After("show sharevideo/maskImage"));
        // The upload is a multipart form whose lines projectId, osType android and the file named
        // shareVideo.mp4 follow one another in that order.
        Assert.Matches("POST http://app.example/api/social/sharedVideo\n  Content-Type: multipart/form-data[^\n]*\n(.*\n)*"
            + ".*name=\"projectId\".* = proj-a\n.*name=\"osType\".* = android\n.*name=\"videoFile\"; filename=\"shareVideo.mp4\"; Content-Type: video/mp4 = <binary", app.Backend);
        Assert.Contains("operateType=VIDEO&", app.Backend);
        // The video goes to WeChat as a Webpage share with a link and a logo image, not as a file.
        Assert.Contains("share WeChat {title=由来, text=颠覆传统“视”界观！, imagePath=http://app.example/static/images/mobile-logoi.png, url=http://share.example/v/42, shareType=Webpage} -> Success", app.Output);
        Assert.Contains("operateType=VIDEO_SHARE&channel=WECHAT&", app.Backend);
        Assert.Contains("\"wechat_session_share\":\"1\"", app.After("stats"));
        Assert.Single(Directory.GetFiles(Path.Combine(app.Data, "Gallery", "Video"), "Ralnorix_*.mp4"));
        Assert.Matches(@"PlayFullScreenMovie file://.*/everyplay/session_\d+/video.mp4", app.After("press sharevideo/PlayBtn"));
        Assert.Contains("panels: scanning\n", app.After("press sharevideo/CancelBtn"));
        // Both pages shown: a photo shared after the video page is still the photo page's share.
        Assert.Contains("operateType=PHOTO_SHARE&channel=QQ&", app.Backend);
    }

    [Fact]
    public void VideoPageIsUsableWhenTheUploadAnswersAFailure()
    {
        // A fail answer from the upload still hides the mask and shows the play button.
        App app = Run("press takeVideoStartBtn\nwait 4.5\npress takeVideoStopBtn\nframes 5\nshow sharevideo/maskImage\nshow sharevideo/PlayBtn",
            uploadAnswer: "{\"status\":\"fail\"}");
        Assert.Contains("maskImage inactive", app.After("show sharevideo/maskImage"));
        Assert.Contains("PlayBtn active", app.After("show sharevideo/PlayBtn"));
    }

    [Fact]
    public void RecordingUnder3sGivesNoSharePageAndRecordingStopsItselfAt10s()
    {
        // Stopping at 2 s stays on scanning with a too-short tip, which is hidden 2.1 s later. A
        // recording left alone stops itself and opens the video page.
        App app = Run("press takeVideoStartBtn\nwait 2\npress takeVideoStopBtn\nstate\nwait 2.1\nshow TipsText\n"
            + "press takeVideoStartBtn\nwait 10.4\nstate\nwait 1\nstate");
        string shortRun = app.After("press takeVideoStopBtn");
        Assert.Contains("panels: scanning\n", shortRun);
        Assert.Contains("text scanning/TipsText: 录屏时间需大于3s", shortRun);
        Assert.Contains("TipsText inactive", app.After("show TipsText"));
        // Only the long recording is uploaded; the 2 s one never is.
        Assert.Equal(1, Count(app.Backend, "sharedVideo"));
        // Frame timing puts the automatic stop between 9.90 and 10.09 s.
        Assert.Matches(@"recording stopped after (9\.9\d|10\.0\d) s", app.After("press takeVideoStartBtn"));
        Assert.Contains("panels: sharevideo", app.After("wait 10.4"));
    }

    [Fact]
    public void StatisticsKeepOneRecordPerProjectAndDayAcrossLaunches()
    {
        // Each run photographs, shares to {0}, cancels and restarts recognition. Each record then
        // counts local_scan 1, unlike the runs above, which never restart.
        const string photoAndShare = "press takePhotoBtn\nuntil shareImageMask inactive\npress {0}\nwait 2\npress sharepreview/CancelBtn\npress restartRecoBtn\n";
        App first = Run(string.Format(photoAndShare, "QQFriends"));
        // The second launch reuses the first's data folder and shows another target, so the
        // statistics hold one record per project for the same day.
        App app = Run(string.Format(photoAndShare, "weibo") + "stats", first.Data, "cap-b");
        string stats = app.After("stats").Split('\n').Last(l => l.StartsWith("{\"statisticsDataList\""));
        Assert.Equal("{\"statisticsDataList\":["
            + "{\"projectId\":\"proj-a\",\"createDate\":\"" + Today + "\",\"userActionData\":{\"local_scan\":\"1\",\"photo\":\"1\",\"qq_share\":\"1\","
            + "\"wechat_moment_share\":\"0\",\"wechat_session_share\":\"0\",\"qzone_share\":\"0\",\"sinaweibo_share\":\"0\"}},"
            + "{\"projectId\":\"proj-b\",\"createDate\":\"" + Today + "\",\"userActionData\":{\"local_scan\":\"1\",\"photo\":\"1\",\"qq_share\":\"0\","
            + "\"wechat_moment_share\":\"0\",\"wechat_session_share\":\"0\",\"qzone_share\":\"0\",\"sinaweibo_share\":\"1\"}}]}", stats);
    }
}
