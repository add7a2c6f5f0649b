/*
 * Owns a linked list of timers. The Create overloads append a timer and return it; each still
 * needs Start before it runs. FixedUpdate, called from PluginManager, advances every timer in list
 * order and removes those whose own FixedUpdate returns true. Destroy removes a timer directly.
 */
using System.Collections.Generic;

public class TimerMngr : Singleton<TimerMngr>
{
    public delegate void Callback();

    private readonly LinkedList<Timer> timerList = new LinkedList<Timer>();

    public TimerMngr()
    {
    }

    public Timer Create(Callback func)
    {
        var timer = new Timer(func);
        timerList.AddLast(timer);
        return timer;
    }

    public Timer Create(Callback func, bool autoRelease)
    {
        var timer = new Timer(func, autoRelease);
        timerList.AddLast(timer);
        return timer;
    }

    public Timer Create(Callback func, int repeatTimes, bool autoRelease)
    {
        var timer = new Timer(func, repeatTimes, autoRelease);
        timerList.AddLast(timer);
        return timer;
    }

    /// <summary>
    /// LinkedList.Remove drops only the first matching node and does nothing if the timer isn't
    /// listed.
    /// </summary>
    public void Destroy(Timer timer)
    {
        timerList.Remove(timer);
    }

    public void FixedUpdate()
    {
        LinkedListNode<Timer> iter = timerList.First;
        while (null != iter)
        {
            // A callback may destroy its own timer, which takes its node out of the list; the walk
            // then goes on from the node that followed it.
            LinkedListNode<Timer> next = iter.Next;
            // A node taken out of its list has a null List, so removal is skipped for a timer that
            // its callback already destroyed.
            if (iter.Value.FixedUpdate() && iter.List != null)
            {
                LinkedListNode<Timer> temp = iter;
                // Next is read before removal, because a removed node's Next becomes null.
                iter = iter.Next;
                timerList.Remove(temp);
            }
            else
            {
                // A node still in the list moves to its current Next, which reaches timers
                // appended during the callback.
                iter = iter.List != null ? iter.Next : next;
            }
        }
    }

    public void Update()
    {
    }
}
