/*
 * Counts time by adding Time.deltaTime on each FixedUpdate call and runs its callback once the
 * interval is reached. The repeat count decides how many runs happen. FixedUpdate's return value
 * tells TimerMngr whether to drop the timer. Nothing happens until Start is called.
 */
using UnityEngine;

public class Timer
{
    private float interval;

    private readonly TimerMngr.Callback func;
    private readonly bool autoRelease;
    private int repeat;
    private bool started;

    private float time;

    /// <summary>
    /// Repeat 0 with autoRelease true makes a one-shot timer that is removed after it fires.
    /// </summary>
    public Timer(TimerMngr.Callback _func)
    {
        time = 0;
        repeat = 0;

        func = _func;
        autoRelease = true;
    }

    public Timer(TimerMngr.Callback _func, int repeatTimes, bool autoR)
    {
        time = 0;
        func = _func;
        autoRelease = autoR;
        repeat = repeatTimes;
    }

    public Timer(TimerMngr.Callback _func, bool autoR)
    {
        time = 0;
        func = _func;
        autoRelease = autoR;
        repeat = 0;
    }

    public void Start(float _time)
    {
        time = 0;
        interval = _time;
        started = true;
    }

    public void Stop()
    {
        time = 0;
        started = false;
    }

    /// <summary>
    /// An interval of 0 fires on the first update after Start.
    /// </summary>
    public bool TimesUp()
    {
        return (time >= interval);
    }

    /// <summary>
    /// Inside a fixed step, Time.deltaTime is the fixed timestep. With repeat 3 and interval 1, the
    /// callback runs at about 1 s, 2 s and 3 s: repeat drops to 2, then 1, and the third run stops
    /// the timer and returns autoRelease. Repeat 0 or 1 both run once.
    /// </summary>
    public bool FixedUpdate()
    {
        if (!started)
        {
            return false;
        }

        time += Time.deltaTime;
        if (!TimesUp())
        {
            return false;
        }

        if (func != null)
        {
            func();
            if (repeat <= 1)
            {
                Stop();
                return autoRelease;
            }
            else
            {
                --repeat;
                // Resetting to 0 drops the overshoot past interval, so repeated runs drift later
                // by that leftover.
                time = 0;
                return false;
            }
        }
        else
        {
            // A timer with no callback stops and asks to be removed, whatever autoRelease says.
            Stop();
            return true;
        }
    }

    public bool Update()
    {
        return false;
    }
}
