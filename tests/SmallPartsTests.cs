using System;
using System.Linq;
using Xunit;

// The GIF link panel and SetRenderQueue, on tests/data/content.
public class SmallPartsTests
{
    static App Run(string commands)
    {
        return App.Run("content", "permission success\nframes 30\n" + commands);
    }

    [Fact]
    public void GifLinkPanelOpensShowsItsMaskLateAndItsButtonOpensItsLink()
    {
        App a = Run("see {\"sensorId\":\"g5\"}\nwait 2\npress gifLinkBtn\nwait 0.44\nshow MaskBtn\nwait 0.06\nshow MaskBtn\n"
            + "press GifButtonPanel/Btn0\nstate\npress webLinkPanel/BackBtn\npress MaskBtn\nwait 0.44\nshow GifButtonPanel\nwait 0.06\nshow GifButtonPanel");
        Assert.Contains("MaskBtn inactive", a.Step("show MaskBtn"));
        Assert.Contains("MaskBtn active", a.Step("show MaskBtn", 1));
        Assert.Contains("web page: http://l.example/g0", a.Step("state"));
        Assert.Contains("operateType=LINK&channel=&linkAddr=http%3A%2F%2Fl.example%2Fg0", a.Backend);
        // The panel stays up while "moveBack" plays, then goes at 0.5 s.
        string closing = a.Step("show GifButtonPanel");
        Assert.Contains("GifButtonPanel active\n  RectTransform anchoredPosition (0.0, -400.0)", closing);
        Assert.Contains("child MaskBtn (inactive)", closing);
        Assert.Contains("GifButtonPanel inactive", a.Step("show GifButtonPanel", 1));
    }

    // The scene's DepthMask carries SetRenderQueue; it wakes, and sets its queue, when the ant model shows it.
    [Fact]
    public void DepthMaskTakesItsRenderQueueWhenTheAntModelWakesIt()
    {
        App a = Run("get DepthMask MeshRenderer.sharedMaterial.renderQueue\nsee {\"sensorId\":\"ant\"}\nwait 2\nget DepthMask MeshRenderer.material.renderQueue");
        Assert.Contains("sharedMaterial.renderQueue = 2000\n", a.Output);
        Assert.Contains("material.renderQueue = 3000\n", a.Output);
    }
}
