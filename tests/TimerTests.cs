using Xunit;

public class TimerTests
{
    static int Tick(TimerMngr mngr, int steps)
    {
        for (int i = 0; i < steps; i++) mngr.FixedUpdate();
        return steps;
    }

    [Fact]
    public void OneShotFiresOnceAfterItsInterval()
    {
        var mngr = new TimerMngr();
        int fired = 0;
        mngr.Create(() => fired++).Start(0.5f);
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
}
