// Stand-in for Unity's message dispatch, coroutine scheduler and Invoke timers.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal static class Messages
    {
        static readonly Dictionary<string, MethodInfo> cache = new Dictionary<string, MethodInfo>();

        static MethodInfo Find(Type type, string name)
        {
            string key = type.FullName + "." + name;
            if (cache.TryGetValue(key, out MethodInfo found)) return found;
            for (Type t = type; t != null && t != typeof(Component); t = t.BaseType)
            {
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(m => m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethod)
                    .OrderBy(m => m.GetParameters().Length).FirstOrDefault();
                if (found != null) break;
            }
            cache[key] = found;
            return found;
        }

        public static object Invoke(Component c, string name, object arg, out bool found)
        {
            MethodInfo m = Find(c.GetType(), name);
            found = m != null;
            if (m == null) return null;
            ParameterInfo[] ps = m.GetParameters();
            object[] args = ps.Length == 0 ? null : new[] { arg };
            if (ps.Length == 1 && arg != null && !ps[0].ParameterType.IsInstanceOfType(arg))
            {
                try { args[0] = Convert.ChangeType(arg, ps[0].ParameterType); }
                catch (Exception) { found = false; return null; }
            }
            try { return m.Invoke(c, args); }
            catch (Exception e) { EngineHost.LogException(e); return null; }
        }

        public static bool Send(MonoBehaviour mb, string name, object value)
        {
            object r = Invoke(mb, name, value, out bool found);
            if (r is IEnumerator e) mb.StartCoroutine(e);
            return found;
        }

        public static void Call(Component c, string name)
        {
            object r = Invoke(c, name, null, out _);
            if (r is IEnumerator e && c is MonoBehaviour mb) mb.StartCoroutine(e);
        }
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public void Reset() { }
    }

    public class AsyncOperation : YieldInstruction
    {
        internal bool done;
        public virtual bool isDone { get { return done; } }
        /// <summary>
        /// Unity reports intermediate progress, and with allowSceneActivation false it holds a
        /// scene load at 0.9; this stub reports only 0 or 1 from the done flag.
        /// </summary>
        public virtual float progress { get { return isDone ? 1f : 0f; } }
        public bool allowSceneActivation = true;
        public int priority;
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal string methodName;
        internal bool done;
        internal object wait;
        internal int yieldFrame;
        internal float resumeTime;
    }

    internal static class Coroutines
    {
        public enum Phase { Fixed, Update, EndOfFrame }
        static readonly List<Coroutine> running = new List<Coroutine>();

        public static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null) return null;
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { owner = owner, routine = routine };
            running.Add(co);
            Step(co);
            return co;
        }

        static void Step(Coroutine co)
        {
            bool more;
            try { more = co.routine.MoveNext(); }
            catch (Exception e) { EngineHost.LogException(e); more = false; }
            if (!more) { Finish(co); return; }
            object w = co.routine.Current;
            if (w is IEnumerator nested && !(w is CustomYieldInstruction)) w = co.owner.StartCoroutine(nested);
            co.wait = w;
            co.yieldFrame = Time.frameCount;
            if (w is WaitForSeconds ws) co.resumeTime = Time.time + ws.seconds;
        }

        static void Finish(Coroutine co) { co.done = true; running.Remove(co); }

        static bool Ready(Coroutine co, Phase phase)
        {
            object w = co.wait;
            if (w is WaitForEndOfFrame) return phase == Phase.EndOfFrame;
            if (w is WaitForFixedUpdate) return phase == Phase.Fixed && Time.frameCount > co.yieldFrame;
            if (phase != Phase.Update) return false;
            if (w is WaitForSeconds) return Time.time >= co.resumeTime - 0.0001f;
            // As in Unity, a yielded instruction resumes no earlier than the next frame.
            if (w is CustomYieldInstruction cy) return Time.frameCount > co.yieldFrame && !cy.keepWaiting;
            if (w is AsyncOperation op) return op.isDone;
            if (w is Coroutine inner) return inner.done;
            return Time.frameCount > co.yieldFrame;
        }

        public static void Tick(Phase phase)
        {
            foreach (Coroutine co in running.ToList())
            {
                if (co.done) continue;
                if (!co.owner || !co.owner.gameObject.activeInHierarchy) { Finish(co); continue; }
                if (Ready(co, phase)) Step(co);
            }
        }

        public static void Stop(MonoBehaviour owner, object which)
        {
            foreach (Coroutine co in running.ToList())
                if (co.owner == owner && (co == which || co.routine == which || (which is string s && co.methodName == s)))
                    Finish(co);
        }

        public static void StopAll(MonoBehaviour owner)
        {
            foreach (Coroutine co in running.ToList()) if (ReferenceEquals(co.owner, owner)) Finish(co);
        }
    }

    internal static class Invokes
    {
        class Entry { public MonoBehaviour owner; public string name; public float due; public float repeat; }
        static readonly List<Entry> entries = new List<Entry>();

        public static void Add(MonoBehaviour owner, string name, float delay, float repeat)
        {
            entries.Add(new Entry { owner = owner, name = name, due = Time.time + delay, repeat = repeat });
        }

        public static void Cancel(MonoBehaviour owner, string name)
        {
            entries.RemoveAll(e => ReferenceEquals(e.owner, owner) && (name == null || e.name == name));
        }

        public static bool IsInvoking(MonoBehaviour owner, string name)
        {
            return entries.Any(e => ReferenceEquals(e.owner, owner) && (name == null || e.name == name));
        }

        public static void Tick()
        {
            foreach (Entry e in entries.ToList())
            {
                if (!e.owner) { entries.Remove(e); continue; }
                if (e.due > Time.time + 0.0001f || !e.owner.gameObject.activeInHierarchy) continue;
                if (e.repeat > 0) e.due += e.repeat; else entries.Remove(e);
                Messages.Call(e.owner, e.name);
            }
        }
    }
}
