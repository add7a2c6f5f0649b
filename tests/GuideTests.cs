/*
 * Drives the app through App.Run, which takes a content name, a newline-separated command script
 * and optionally an earlier run's data directory. The assertions then read what the run recorded:
 * Output, where each command is echoed as "> command" before its result, Backend for the requests
 * made, and Data for the files left behind. App.After is used to read what follows one command.
 * Most tests cover the guide panel, its scrolling, the butterfly pages, model gestures, video
 * links and Back handling. The last three build engine objects in this process and step its clock
 * themselves.
 */
using System.IO;
using System.Linq;
using Xunit;

public class GuideTests
{
    /// <summary>
    /// Grants permission and lets 30 frames pass so scene 1 loads, then agrees to the agreement,
    /// after which the guide panel may open.
    /// </summary>
    const string Launch = "permission success\nframes 30\npress Yonghuxieyi/AgreeBtn\n";
    /// <summary>
    /// Path of the model spawned for the zenrazo sensor; the buttons and animations the tests touch
    /// sit under it.
    /// </summary>
    const string Model = "ImageTarget/zenrazo(Clone)/Zenrazo_anim";
    /// <summary>
    /// Opens each of the first three butterfly pages in turn, reading its title and image sprite,
    /// then goes back; the loop at the end of the butterfly test expects imagepage1 to imagepage3
    /// in that order.
    /// </summary>
    const string Pages = "tap " + Model + "/button/hudietem(Clone)/hudie01\nshow imagepagecommand/title\nget imagepagecommand/Image Image.sprite.name\n"
        + "press imagepagecommand/BackBtn\ntap " + Model + "/button/hudietem(Clone)/hudie02\nshow imagepagecommand/title\nget imagepagecommand/Image Image.sprite.name\n"
        + "press imagepagecommand/BackBtn\ntap " + Model + "/button/hudietem(Clone)/hudie03\nshow imagepagecommand/title\nget imagepagecommand/Image Image.sprite.name\n"
        + "press imagepagecommand/BackBtn\n";
    /// <summary>
    /// Prefix for reading a ModelInteraction field on the drag controller; the field name is
    /// appended, as in IdealYaw.
    /// </summary>
    const string Drag = "ARCamera/Camera/Position/DragCtrl ModelInteraction.";

    [Fact]
    public void FreshInstallRunsTheGuideWithItsModel()
    {
        // With versionfile none there is no version file, so this counts as a fresh install.
        // Guide0 and Guide1 advance by their buttons, while the 3.5 s wait lets the models arrive
        // and the guide reach Guide3 with no press.
        App app = App.Run("guide", "versionfile none\n" + Launch + "state\nsee {\"sensorId\":\"zenrazo\"}\n"
            + "press GuideNewPanel/Guide0/Btn\nshow GuideNewPanel\npress GuideNewPanel/Guide1/Btn\nshow GuideNewPanel\n"
            + "wait 3.5\nshow GuideNewPanel\nshow ARCamera/Camera/Position/DragCtrl\npress GuideNewPanel/Guide3/Btn\nstate");
        Assert.Contains("shown: GuideNewPanel", app.After("press Yonghuxieyi/AgreeBtn"));
        // Cloud scanning never starts in this run, and the see command is not taken as a scan
        // while the guide is open.
        Assert.DoesNotContain("cloud recognition scanning", app.Output);
        Assert.Contains("recognition is not scanning", app.After("see"));
        // Each Btn press deactivates the current page and activates the next one.
        Assert.Contains("child Guide0 (inactive)\n  child Guide1\n  child Guide2 (inactive)", app.After("press GuideNewPanel/Guide0/Btn"));
        string page2 = app.After("press GuideNewPanel/Guide1/Btn");
        Assert.Contains("child Guide1 (inactive)\n  child Guide2\n  child Guide3 (inactive)", page2);
        Assert.Contains("GET http://app.example/api/sensor/guideModel", app.Backend);
        Assert.Contains("GET http://app.example/api/sensor/zenrazo", app.Backend);
        // No press happens during the wait, yet Guide3 is active and the zenrazo clone is in the
        // hierarchy.
        string page3 = app.After("wait 3.5");
        Assert.Contains("child Guide2 (inactive)\n  child Guide3", page3);
        Assert.Contains("child zenrazo(Clone)", page3);
        string end = app.After("state");
        // After Guide3's button no panel is shown and scanning offers its restart button.
        Assert.Contains("shown: \n", end);
        Assert.Contains("scanning/restartRecoBtn", end);
        // The version file now holds the running version, which is what keeps the guide closed on
        // later launches.
        Assert.Equal("Application version is 1.0", File.ReadAllText(Path.Combine(app.Data, "ralnorix.txt")));
    }

    [Fact]
    public void GuideOpensOnlyWhenTheVersionFileHoldsAnotherVersion()
    {
        // Without a versionfile command the guide stays closed and cloud scanning starts.
        App same = App.Run("guide", Launch + "state");
        Assert.Contains("shown: \n", same.After("state"));
        Assert.Contains("cloud recognition scanning", same.Output);
        // Reusing the first run's data with an older version string opens the guide again.
        App other = App.Run("guide", "versionfile Application version is 0.9\n" + Launch + "state", same.Data);
        Assert.Contains("shown: GuideNewPanel", other.After("state"));
        // Both runs share one data directory, so this reads the file as the second run rewrote it.
        Assert.Equal("Application version is 1.0", File.ReadAllText(Path.Combine(same.Data, "ralnorix.txt")));
    }

    [Fact]
    public void GuideScrollPaddsByAspectAndSnapsToPages()
    {
        const string pos = "get guid/Scroll View/Content RectTransform.localPosition.x\n";
        // The left padding depends on the screen's aspect: 60 at 1080 by 1800, 0 at 1080 by 1920.
        const string padding = "get guid/Scroll View/Content HorizontalLayoutGroup.padding.left\n";
        // Each uidrag gives x, y and seconds, then half a second to snap. Traced from 0: a 0.2 s
        // flick of -300 moves one 1080 page to -1080, a slow -600 (past 540) reaches -2160, and a
        // slow +300 snaps back to -2160. Another flick reaches -3240, a flick back gives -2160,
        // and BackBtn resets to 0.
        App app = App.Run("guide", "screen 1080 1800\n" + Launch + "press moreFuncBtn\npress WelcomeBtn\n" + padding
            + "uidrag guid/Scroll View -300 0 0.2\nwait 0.5\n" + pos      // a flick goes on a page
            + "uidrag guid/Scroll View -600 0 2\nwait 0.5\n" + pos        // past the half page goes on
            + "uidrag guid/Scroll View 300 0 2\nwait 0.5\n" + pos         // a slow short drag snaps back
            + "uidrag guid/Scroll View -300 0 0.2\nwait 0.5\n" + pos      // a flick to the last page
            + "uidrag guid/Scroll View 300 0 0.2\nwait 0.5\n" + pos       // a flick back
            + "press guid/BackBtn\n" + pos + "screen 1080 1920\npress scanning/moreFuncBtn\npress WelcomeBtn\n" + padding);
        Assert.Contains("padding.left = 60\n> uidrag", app.Output);
        // Splitting on the label puts each reading at the start of a piece; the first line of each
        // piece after the first is the value.
        string[] xs = app.Output.Split(new[] { "localPosition.x = " }, System.StringSplitOptions.None);
        Assert.Equal(new[] { "-1080", "-2160", "-2160", "-3240", "-2160", "0" }, xs.Skip(1).Select(x => x.Split('\n')[0]).ToArray());
        Assert.Contains("padding.left = 0", app.After("screen 1080 1920"));
    }

    [Fact]
    public void ButterflyTouchFliesOutButtonsThatOpenImagePages()
    {
        // The model shows for 2.5 s, and tapping its chanyong part starts the touch animation. 3.5
        // s later the butterflies are out and hudie04 opens page 4, whose image moves the title on
        // each click. A photo with its preview cancelled comes last.
        App app = App.Run("guide", Launch + "see {\"sensorId\":\"zenrazo\"}\nwait 2.5\nget ARCamera/Camera HighlightingEffect.enabled\n"
            + "show " + Model + "/button\ntap " + Model + "/chanyong\nplaying " + Model + "\nplaying AudioManager\n"
            + "get ARCamera/Camera HighlightingEffect.enabled\nwait 3.5\nplaying " + Model + "\nshow " + Model + "/button\n"
            + "show " + Model + "/button/hudietem(Clone)/hudie04\ntap " + Model + "/button/hudietem(Clone)/hudie04\n"
            + "show imagepagecommand/Image\nclick imagepagecommand/Image\nwait 0.5\nshow imagepagecommand/title/Title\n"
            + "click imagepagecommand/Image\nwait 0.5\nget imagepagecommand/title/Title RectTransform.localPosition.y\n"
            + "press imagepagecommand/BackBtn\nstate\n" + Pages + "press takePhotoBtn\nwait 1\npress sharepreview/CancelBtn\nshow " + Model + "/button");
        // Before the touch the highlight is on and the button node is active.
        Assert.Contains("enabled = True\n> show " + Model + "/button\n" + Model + "/button active\n  Transform", app.Output);
        // Only the text between the 2.5 s wait and the first tap is checked: no butterfly items
        // exist yet.
        Assert.DoesNotContain("hudietem", app.After("wait 2.5").Split(new[] { "> tap" }, 2, System.StringSplitOptions.None)[0]);
        // The touch plays the onebank_touch clip with three sounds and turns the highlight off.
        string touched = app.After("tap " + Model + "/chanyong");
        Assert.Contains("playing: onebank_touch", touched);
        Assert.Contains("sound touch_CY, sound mechanic_02, sound Butterfly_EffectSound", touched);
        Assert.Contains("enabled = False", touched);
        // After 3.5 s the loop-fly clip plays and the items carry the rotations and position
        // checked below.
        string flown = app.After("wait 3.5");
        Assert.Contains("playing: butterfly_loopfly", flown);
        Assert.Contains("euler (0.0, 180.0, 0.0)", flown);
        Assert.Contains("position (150.0, 120.0, 0.0) euler (90.0, 0.0, 0.0)", flown);
        Assert.Contains("sprite imagepage4", app.After("show imagepagecommand/Image"));
        Assert.Contains("text Text: 示例产品介绍", app.Output);
        // The first click on the image moves the title to anchored y 94; the second brings its
        // local y back to 0.
        Assert.Contains("anchoredPosition (0.0, 94.0)", app.After("show imagepagecommand/title/Title"));
        Assert.Contains("localPosition.y = 0", app.Output);
        Assert.Contains("panels: scanning", app.After("state"));
        string[] titles = { "示例公司介绍", "经营规划", "团队介绍" };
        // hudie0i maps to imagepage i and titles[i - 1], since i starts at 1.
        for (int i = 1; i <= 3; i++)
        {
            string page = app.After("tap " + Model + "/button/hudietem(Clone)/hudie0" + i);
            Assert.Contains("Title/Text: " + titles[i - 1], page);
            Assert.Contains("sprite.name = imagepage" + i, page);
        }
        // Once the photo preview is cancelled, the button holds no butterfly items.
        Assert.DoesNotContain("hudietem", app.After("press sharepreview/CancelBtn"));
    }

    [Fact]
    public void GesturesMoveTheModelOnlyOffCardWithNoPageOpen()
    {
        // The first drag comes while the card is tracked. lose drops tracking so later drags and
        // pinches reach DragCtrl. The photo near the end opens a preview before the last drag and
        // pinch.
        App app = App.Run("guide", Launch + "see {\"sensorId\":\"zenrazo\"}\nwait 2.5\ndrag 500 0\nget " + Drag + "IdealYaw\n"
            + "lose\ndrag 300 100\nget " + Drag + "IdealYaw\nget " + Drag + "IdealPitch\ndrag 0 -5000\nget " + Drag + "IdealPitch\n"
            + "drag2 100 50\nget " + Drag + "IdealMoveOffset\nwait 0.3\npinch 1000\nget " + Drag + "IdealZoom\nwait 0.3\n"
            + "pinch -5000\nget " + Drag + "IdealZoom\nwait 0.3\npress takePhotoBtn\nwait 1\ndrag 300 0\npinch 800\n"
            + "get " + Drag + "IdealYaw\nget " + Drag + "IdealZoom");
        // On the card a 500 px drag leaves the yaw at 0.
        Assert.Contains("IdealYaw = 0\n", app.After("drag 500 0"));
        string off = app.After("lose");
        // Off the card, drag 300 100 gives yaw -71.4375 and pitch 10.
        Assert.Contains("IdealYaw = -71.4375", off);
        Assert.Contains("IdealPitch = 10", off);
        // A -5000 vertical drag leaves the pitch at -20 rather than far below it.
        Assert.Contains("IdealPitch = -20", app.After("drag 0 -5000"));
        // The two-finger drag of 100 50 sets the offset to (0.5, 0.3).
        Assert.Contains("IdealMoveOffset = (0.5, 0.3, 0.0)", off);
        // A pinch of 1000 reads zoom 2.4, and -5000 ends at 0.3 instead of going negative.
        Assert.Contains("IdealZoom = 2.4", app.After("pinch 1000"));
        Assert.Contains("IdealZoom = 0.3", app.After("pinch -5000"));
        // With the share preview open, the last drag and pinch change neither yaw nor zoom.
        string shared = app.After("press takePhotoBtn");
        Assert.Contains("IdealYaw = -71.4375", shared);
        Assert.Contains("IdealZoom = 0.3", shared);
    }

    [Fact]
    public void VideoLinkButtonPausesTheVideoForItsPage()
    {
        const string state = "get ImageTarget/videoModel_button(Clone)/video VideoPlaybackBehaviour.CurrentState\n";
        App app = App.Run("guide", Launch + "see {\"sensorId\":\"v\"}\nwait 2\ntap link/others/button0/Image\nstate\n" + state
            + "press webLinkPanel/BackBtn\nwait 1\n" + state);
        string open = app.After("tap link/others/button0/Image");
        // Tapping link button 0 opens its page, pauses the video and reports a LINK operation with
        // an empty channel and the address URL-encoded.
        Assert.Contains("web page: http://l.example/0", open);
        Assert.Contains("CurrentState = PAUSED", open);
        Assert.Contains("operateType=LINK&channel=&linkAddr=http%3A%2F%2Fl.example%2F0", app.Backend);
        // Closing the link panel resumes playback within a second.
        Assert.Contains("CurrentState = PLAYING", app.After("press webLinkPanel/BackBtn"));
    }

    [Fact]
    public void ScanLineLoopsTouchAnimationReturnsAndDoubleBackQuits()
    {
        const string y = "get scanning/scaningStrip RectTransform.localPosition.y\n";
        // The strip is read at start, after 1 s and after 1.5 s more. A local target's clips are
        // then played, and Back is pressed once, then twice 1 s apart after the tip has expired.
        App app = App.Run("guide", Launch + y + "wait 1\n" + y + "wait 1.5\n" + y + "localsee LocalTarget\nframes 2\nplaying LocalTarget/ant\n"
            + "tap LocalTarget/ant\nplaying LocalTarget/ant\nwait 1.6\nplaying LocalTarget/ant\nback\nstate\nwait 2.1\nshow TipsQuitText\nback\nwait 1\nback");
        // Parsed with the invariant culture so the decimal point reads the same on any machine.
        float[] ys = app.Output.Split(new[] { "localPosition.y = " }, System.StringSplitOptions.None).Skip(1)
            .Select(v => float.Parse(v.Split('\n')[0], System.Globalization.CultureInfo.InvariantCulture)).ToArray();
        // The strip starts between 500 and 667 and moves down 667 per second.
        Assert.InRange(ys[0], 500f, 667f);
        Assert.Equal(ys[0] - 667f, ys[1], 1);            // 1334 down in 2 s
        // In 1.5 s it moves 1000.5, passes -667 and restarts at 667: from ys[1] = -67 that gives
        // -67 - 1000.5 + 1334 = 266.5.
        Assert.Equal(ys[1] - 1000.5f + 1334f, ys[2], 1); // then from 667 again
        Assert.Contains("playing: Take 001, sound ant_full_sound", app.After("localsee"));
        Assert.Contains("playing: Motion, sound ant_motion_sound\n", app.After("tap LocalTarget/ant"));
        Assert.Contains("[Vuforia] focus mode FOCUS_MODE_CONTINUOUSAUTO", app.After("tap LocalTarget/ant")); // a new touch refocuses
        // 1.6 s after the tap the full clip is playing again.
        Assert.Contains("playing: Take 001, sound ant_full_sound", app.After("wait 1.6"));
        Assert.Contains("text TipsQuitText: 再按一次退出程序", app.After("state"));
        // After 2.1 s the tip is hidden, so the next Back starts over instead of quitting.
        Assert.Contains("TipsQuitText inactive", app.After("show TipsQuitText"));
        Assert.DoesNotContain("Application.Quit", app.Output.Substring(0, app.Output.LastIndexOf("> back")));
        // The last Back, 1 s after the one before, is the one that quits.
        Assert.Contains("Application.Quit", app.After("wait 1"));
    }

    // Rules that no screen shows: the engine runs in this process.
    [Fact]
    public void TextSpacingShiftsEachCharacterBySpacingTimesItsIndex()
    {
        // Builds three quads, one per character, each with four vertices at x = 10 × index plus 0
        // or 1 and y 0 or 1, joined by two triangles.
        var vh = new UnityEngine.UI.VertexHelper();
        for (int c = 0; c < 3; c++)
        {
            for (int k = 0; k < 4; k++)
            {
                vh.AddVert(new UnityEngine.UIVertex { position = new UnityEngine.Vector3(10 * c + k % 2, k / 2, 0) });
            }
            vh.AddTriangle(4 * c, 4 * c + 1, 4 * c + 2);
            vh.AddTriangle(4 * c + 2, 4 * c + 3, 4 * c);
        }
        var go = new UnityEngine.GameObject("spaced");
        go.AddComponent<TextSpacing>()._textSpacing = 2f;
        go.GetComponent<TextSpacing>().ModifyMesh(vh);
        var v = new UnityEngine.UIVertex();
        for (int i = 0; i < 12; i++)
        {
            vh.PopulateUIVertex(ref v, i);
            // Each vertex of character c moves right by 2 × c; vertex 5 is character 1 with k 1,
            // so 10 + 1 + 2 = 13.
            Assert.Equal(10 * (i / 4) + (i % 4) % 2 + 2f * (i / 4), v.position.x);
        }
    }

    [Fact]
    public void PostEffectMaterialOnlyFromASupportedShader()
    {
        var go = new UnityEngine.GameObject("effects");
        // Three components on one object get different shaders: one that is found, a name that
        // isn't found, and one registered as unsupported.
        PostEffectBase supported = go.AddComponent<PostEffectBase>(), missing = go.AddComponent<PostEffectBase>(), unsupported = go.AddComponent<PostEffectBase>();
        supported.shader = UnityEngine.Shader.Find("Unlit/Texture");
        missing.shader = UnityEngine.Shader.Find("Hidden/NotInBuild");
        unsupported.shader = UnityEngine.EngineHost.RegisterShader("Hidden/NoGpu", false);
        // _Material exists only for the found, supported shader and is built from it; the other
        // two read null.
        Assert.Equal(supported.shader, supported._Material.shader);
        Assert.Null(missing._Material);
        Assert.Null(unsupported._Material);
    }

    [Fact]
    public void AsyncSceneLoaderLoadsTheNextSceneAfterItsDelay()
    {
        // Scene 0 adds a loader with a 1 s delay; scene 1 is empty, so its load shows only through
        // loadedLevel.
        UnityEngine.EngineHost.Scenes[0] = () => new UnityEngine.GameObject("loader").AddComponent<AsyncSceneLoader>().loadingDelay = 1f;
        UnityEngine.EngineHost.Scenes[1] = () => { };
        UnityEngine.EngineHost.Boot(App.NewData());
        UnityEngine.EngineHost.Seconds(0.9f);
        Assert.Equal(0, UnityEngine.Application.loadedLevel);
        // 0.9 s is short of the delay; 0.2 s more crosses it and scene 1 is loaded.
        UnityEngine.EngineHost.Seconds(0.2f);
        Assert.Equal(1, UnityEngine.Application.loadedLevel);
    }
}
