/*
 * Unit tests drive a TimerMngr by calling FixedUpdate by hand, so time passes only in counted
 * steps. They check when one-shot and repeating timers fire, that an unstarted timer stays silent,
 * and that a callback can destroy its own timer mid-tick. A last test checks that EventManager
 * handlers can change their subscriptions during a trigger.
 */
using Xunit;

public class TimerTests
{
    static int Tick(TimerMngr mngr, int steps)
    {
        // Each step is one FixedUpdate call, so every interval below is measured in these steps.
        for (int i = 0; i < steps; i++) mngr.FixedUpdate();
        return steps;
    }

    [Fact]
    public void OneShotFiresOnceAfterItsInterval()
    {
        var mngr = new TimerMngr();
        int fired = 0;
        mngr.Create(() => fired++).Start(0.5f);
        // The timer is silent after 24 steps and fires on the 25th; the 100 steps after that must
        // not fire it again.
        Tick(mngr, 24);
        Assert.Equal(0, fired);
        Tick(mngr, 1);
        Assert.Equal(1, fired);
        Tick(mngr, 100);
        Assert.Equal(1, fired);
    }

    [Fact]
    public void RepeatingTimerFiresItsCountAndUnstartedNever()
    {
        var mngr = new TimerMngr();
        int repeated = 0, idle = 0;
        mngr.Create(() => repeated++, 3, true).Start(0.1f);
        mngr.Create(() => idle++);
        Tick(mngr, 100);
        Assert.Equal(3, repeated);
        Assert.Equal(0, idle);
    }

    [Fact]
    public void ACallbackMayDestroyItsOwnTimerAndTheTimersAfterItStillTick()
    {
        var mngr = new TimerMngr();
        Timer once = null, kept = null;
        int later = 0;
        // The lambda captures the variable once, not its null value, so it sees the timer assigned
        // here.
        once = mngr.Create(() => mngr.Destroy(once));
        once.Start(0.1f);
        kept = mngr.Create(() => mngr.Destroy(kept), false);
        kept.Start(0.1f);
        mngr.Create(() => later++).Start(0.1f);
        Tick(mngr, 10);
        Assert.Equal(1, later);
    }

    // EventManager, which the timers' users also lean on.
    [Fact]
    public void AHandlerMayRemoveItselfOrAddAnotherWhileItsEventIsTriggered()
    {
        var calls = new System.Collections.Generic.List<string>();
        System.Action<string> second = s => calls.Add("second " + s);
        System.Action<string> first = null;
        // This handler removes itself and adds second while "a" is being triggered; the expected
        // calls show second runs only for "b".
        first = s => { calls.Add("first " + s); EventManager<string>.RemoveEvent(EventType.OpenImagePage, first); EventManager<string>.AddEvent(EventType.OpenImagePage, second); };
        EventManager<string>.AddEvent(EventType.OpenImagePage, first);
        EventManager<string>.TriggerEvent(EventType.OpenImagePage, "a");
        EventManager<string>.TriggerEvent(EventType.OpenImagePage, "b");
        EventManager<string>.RemoveEvent(EventType.OpenImagePage);
        Assert.Equal(new[] { "first a", "second b" }, calls);
    }
}
