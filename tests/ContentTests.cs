/*
 * Checks scanning and the content shown for cloud targets on the content folder: videos, bundle
 * and OBJ models, GIFs, web pages and a local target. Each piece of content is placed on the card,
 * moved off it when the target is lost and put back when it is found. Checks read App.Step, which
 * returns one command's own output up to the next command, with n picking that command's later
 * runs.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

// Scanning and the content of a cloud target, on tests/data/content.
public class ContentTests
{
    /// <summary>
    /// Unlike the other test classes, no agreement button is pressed here.
    /// </summary>
    static App Run(string commands, string data = null)
    {
        return App.Run("content", "permission success\nframes 30\nwait 2\n" + commands, data);
    }

    static int Count(string text, string part)
    {
        return Regex.Matches(text, Regex.Escape(part)).Count;
    }

    [Fact]
    public void ScanningShowsStripThenHelpHintAndRestartScansAgain()
    {
        // The strip shows while scanning, and the help hint is absent after 15 s but shown after
        // 20 s. A recognised target hides the strip, and restartRecoBtn stops the video, rescans,
        // clears the card and lets the same target be recognised again.
        App a = Run("show scaningStrip\nwait 15\nstate\nwait 5\nstate\nsee {\"sensorId\":\"v1\"}\nwait 2\nshow scaningStrip\n"
            + "press restartRecoBtn\nshow scaningStrip\nshow ImageTarget\nsee {\"sensorId\":\"v1\"}");
        Assert.Contains("scaningStrip active", a.Step("show scaningStrip"));
        Assert.DoesNotContain("扫描不出来", a.Step("state"));
        Assert.Contains("TipText: 扫描不出来？清除下缓存试试吧", a.Step("state", 1));
        Assert.Contains("scaningStrip inactive", a.Step("show scaningStrip", 1));
        string restart = a.Step("press restartRecoBtn");
        Assert.Contains("cloud recognition scanning", restart);
        Assert.Contains("[VideoPlayer] stop", restart);
        Assert.Contains("scaningStrip active", a.Step("show scaningStrip", 2));
        Assert.DoesNotContain("videoModel", a.Step("show ImageTarget"));
        Assert.Contains("new search result", a.Step("see {\"sensorId\":\"v1\"}", 1));
    }

    [Fact]
    public void ClearingCountsAScanOnlyWhenThereWasContent()
    {
        // Opening the more-functions panel before any content logs no scan count. Restarting after
        // v1 was shown logs add Scan Timesp1.
        App a = Run("press moreFuncBtn\npress MoreFuncPanel/CloseBtn\nsee {\"sensorId\":\"v1\"}\nwait 2\npress restartRecoBtn");
        Assert.DoesNotContain("add Scan Times", a.Step("press moreFuncBtn"));
        Assert.Contains("add Scan Timesp1", a.Step("press restartRecoBtn"));
    }

    [Fact]
    public void VideoTemplateOnePlaysWithItsButtonsGoesOffCardAndBack()
    {
        // v1's video is downloaded into FileCache/v1 under the data folder and played from there.
        // Losing the card moves the video with buttons under videoPosition, and finding the card
        // moves it back.
        App a = Run("see {\"sensorId\":\"v1\"}\nwait 2\nshow link/others/button0/Image\nlose\nshow videoPosition\nfind\nshow ImageTarget\n"
            + "tap link/others/button1/Image");
        Assert.Contains("[VideoPlayer] play " + a.Data + "/FileCache/v1/v1_Video.mp4", a.Output);
        Assert.True(File.Exists(Path.Combine(a.Data, "FileCache/v1/v1_Video.mp4")));
        Assert.Contains("operateType=SCAN", a.Backend);
        string button = a.Step("show link/others/button0/Image");
        Assert.Contains("videoModel_button(Clone)/link/others/button0/Image active", button);
        Assert.DoesNotContain("texture blank", button);
        Assert.Contains("child videoModel_button(Clone)", a.Step("show videoPosition"));
        // On a 1080 x 1920 screen the video off-card is shrunk to 0.8 of its size.
        Assert.Contains("scale (2.4, 2.4, 2.4)", a.Step("show videoPosition"));
        Assert.Contains("child videoModel_button(Clone)", a.Step("show ImageTarget"));
        // The second button lists its link before its picture.
        Assert.Contains("[UniWebView] load http://l.example/1", a.Step("tap link/others/button1/Image"));
    }

    [Fact]
    public void VideoTemplateTwoIsCachedForTheNextLaunch()
    {
        // The second launch shares the first's data folder, which holds both FileCache and
        // backend.log. The video must play again, with one download and one sensor request in that
        // log.
        App first = Run("see {\"sensorId\":\"v2\"}\nwait 2");
        App second = Run("see {\"sensorId\":\"v2\"}\nwait 2\nlose\nshow videoPosition", first.Data);
        // Playback may start either as the target is seen or during the wait, so both outputs are
        // searched.
        Assert.Contains("[VideoPlayer] play", second.Step("see {\"sensorId\":\"v2\"}") + second.Step("wait 2", 1));
        Assert.Contains("child videoModel_withoutbutton(Clone)", second.Step("show videoPosition"));
        Assert.Equal(1, Count(second.Backend, "GET http://cdn.example/v.mp4"));
        Assert.Equal(1, Count(second.Backend, "GET http://app.example/api/sensor/v2"));
        // The first launch left the sensor's v2txt in the cache.
        Assert.True(File.Exists(Path.Combine(first.Data, "FileCache/v2/v2txt")));
    }

    [Fact]
    public void FailedVideoDownloadClearsTheSensorCache()
    {
        // A failing video download plays nothing and removes the whole FileCache/vbad folder.
        App a = Run("see {\"sensorId\":\"vbad\"}\nwait 2");
        Assert.Contains("GET http://cdn.example/none.mp4", a.Backend);
        Assert.DoesNotContain("[VideoPlayer] play", a.Output);
        Assert.False(Directory.Exists(Path.Combine(a.Data, "FileCache/vbad")));
    }

    [Fact]
    public void BundleModelWithLogoGoesToTheDragControllerAndResets()
    {
        // The ant bundle loads with its textures, soft shadows and depth mask. Lost for a second,
        // it moves under DragCtrl and the refresh button appears. The refresh button undoes a drag
        // of 300 0, and once found again the model sits under ImageTarget at the identity
        // transform.
        App a = Run("see {\"sensorId\":\"ant\"}\nwait 2\nshow head/Cylinder001\nshow ShadowLight\nshow DepthMask\nlose\nwait 1\n"
            + "show DragCtrl\nstate\ndrag 300 0\npress shuaxinModelBtn\nwait 1\nshow DragCtrl\nfind\nshow ImageTarget/antmodel(Clone)");
        Assert.DoesNotContain("texture blank", a.Step("show head/Cylinder001"));
        Assert.Contains("shadows Soft", a.Step("show ShadowLight"));
        Assert.Contains("DepthMask active", a.Step("show DepthMask"));
        Assert.Contains("child antmodel(Clone)", a.Step("show DragCtrl"));
        Assert.Contains("scanning/shuaxinModelBtn", a.Step("state"));
        Assert.Contains("euler (0.0, 0.0, 0.0)", a.Step("show DragCtrl", 1));
        Assert.Contains("tag ImageTarget\n  Transform position (0.0, 0.0, 0.0) euler (0.0, 0.0, 0.0) scale (1.0, 1.0, 1.0)",
            a.Step("show ImageTarget/antmodel(Clone)"));
    }

    [Fact]
    public void OtherBundleAndObjModelArePlacedByTheirTemplates()
    {
        // bank turns shadows off and sits 0.5 below DragCtrl when off the card. obj is built from
        // its file list and turns shadows back on.
        App a = Run("see {\"sensorId\":\"bank\"}\nwait 2\nshow ShadowLight\nlose\nwait 1\nshow DragCtrl/onebank(Clone)\npress restartRecoBtn\n"
            + "see {\"sensorId\":\"obj\"}\nwait 2\nshow ShadowLight\nshow ImageTarget/ObjModelTemp(Clone)\npress restartRecoBtn\n"
            + "see {\"sensorId\":\"ios\"}\nwait 2\nshow ImageTarget");
        Assert.Contains("shadows None", a.Step("show ShadowLight"));
        Assert.Contains("position (0.0, -0.5, 0.0)", a.Step("show DragCtrl/onebank(Clone)"));
        // The list ends with a failing m.mtl and a trailing comma, and still gives the model.
        Assert.Contains("[OBJ] m: 4 vertices, 2 triangles", a.Output);
        Assert.Contains("shadows Soft", a.Step("show ShadowLight", 1));
        // A vertical model is turned to face the viewer.
        Assert.Contains("euler (0.0, 180.0, 0.0)", a.Step("show ImageTarget/ObjModelTemp(Clone)"));
        // No Android package: no model, whatever was shown before.
        Assert.Contains("服务器返回资源路径错误: StringTable.AssetBundleURL == null", a.Step("see {\"sensorId\":\"ios\"}"));
        Assert.DoesNotContain("(Clone)", a.Step("show ImageTarget"));
    }

    [Fact]
    public void GifShowsOnThePictureOffCardAndBackWithItsLinkButtons()
    {
        // g6 shows on the card, moves to Gif_Panel when lost and goes back when found, and after a
        // restart the capture buttons are gone. g5, lost before three frames have run, is shown
        // off the card with its link button and a first link button that has a sprite.
        App a = Run("see {\"sensorId\":\"g6\"}\nframes 3\nshow RawImage\nstate\nlose\nshow RawImage\nfind\nshow RawImage\npress restartRecoBtn\nstate\n"
            + "see {\"sensorId\":\"g5\"}\nlose\nframes 3\nshow RawImage\nshow GifButtonPanel/Btn0\nstate");
        Assert.StartsWith("show RawImage\nImageTarget/RawImage active", a.Step("show RawImage"));
        // Shown, the GIF has the capture buttons; the link button only when it has link buttons.
        Assert.Contains("scanning/restartRecoBtn, scanning/takePhotoBtn, scanning/takeVideoStartBtn, Yonghuxieyi", a.Step("state"));
        Assert.DoesNotContain("takePhotoBtn", a.Step("state", 1));
        Assert.Contains("scanning/takeVideoStartBtn, scanning/gifLinkBtn", a.Step("state", 2));
        Assert.StartsWith("show RawImage\nUI/Gif_Panel/RawImage active", a.Step("show RawImage", 1));
        Assert.StartsWith("show RawImage\nImageTarget/RawImage active", a.Step("show RawImage", 2));
        // Lost at once (while it may still load): off-card once loaded.
        Assert.StartsWith("show RawImage\nUI/Gif_Panel/RawImage active", a.Step("show RawImage", 3));
        string button = a.Step("show GifButtonPanel/Btn0");
        Assert.Contains("Btn0 active", button);
        Assert.DoesNotContain("sprite none", button);
    }

    [Fact]
    public void WebContentPlaysTheRibbonThenOpensItsPage()
    {
        // The ribbon panel plays first and the page is open by 3 s. Its back button restarts
        // recognition and brings back the scanning buttons.
        App a = Run("see {\"sensorId\":\"web\"}\nframes 5\nstate\nwait 3\nstate\npress webLinkPanel/BackBtn\nstate");
        Assert.Contains("shown: caidaiPanel", a.Step("state"));
        Assert.Contains("web page: http://l.example/web", a.Step("state", 1));
        Assert.Contains("cloud recognition scanning", a.Step("press webLinkPanel/BackBtn"));
        string back = a.Step("state", 2);
        Assert.DoesNotContain("web page", back);
        Assert.Contains("scanning/moreFuncBtn", back);
    }

    [Fact]
    public void LocalTargetSwitchesContentLightsRecognitionAndButtons()
    {
        // Seeing the local target enables its model and light, disables cloud recognition and
        // shows the capture buttons. Losing it disables the model's renderer and collider and
        // enables the camera light and cloud recognition again, leaving the more-functions button
        // without the capture buttons.
        App a = Run("localsee LocalTarget\nshow LocalTarget/ant\nshow LocalTarget/Light\nshow CloudRecognition\nstate\n"
            + "locallose LocalTarget\nshow LocalTarget/ant\nshow ARCamera/Camera/Light\nshow CloudRecognition\nstate");
        Assert.Contains("MeshRenderer texture", a.Step("show LocalTarget/ant"));
        Assert.DoesNotContain("(disabled)", a.Step("show LocalTarget/ant"));
        Assert.DoesNotContain("(disabled)", a.Step("show LocalTarget/Light"));
        Assert.Contains("CloudRecoBehaviour (disabled)", a.Step("show CloudRecognition"));
        Assert.Contains("scanning/takePhotoBtn, scanning/takeVideoStartBtn", a.Step("state"));
        Assert.Contains("MeshRenderer (disabled) texture blank\n  BoxCollider (disabled)", a.Step("show LocalTarget/ant", 1));
        Assert.DoesNotContain("(disabled)", a.Step("show ARCamera/Camera/Light"));
        Assert.DoesNotContain("(disabled)", a.Step("show CloudRecognition", 1));
        string lost = a.Step("state", 1);
        Assert.Contains("scanning/moreFuncBtn", lost);
        Assert.DoesNotContain("takePhotoBtn", lost);
    }
}
