// The start's commands for the guide and the butterfly: the device's version file and screen,
// a finger drag on a UI object, and a look at a component's member.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace Start
{
    public static partial class StartHost
    {
        const string VersionFile = "ralnorix.txt";

        // The device has launched this app version before (its version file is there), so the new-user guide
        // stays closed unless a run asks for a fresh install with "versionfile none".
        static void GuideSeen(string dataDir)
        {
            string path = Path.Combine(dataDir, VersionFile);
            if (!File.Exists(path))
            {
                File.WriteAllText(path, "Application version is " + Application.version);
            }
        }

        [Command("versionfile", "none|<text>: before the AR scene loads, removes the app's version file (a fresh install) or writes the text in it")]
        static void VersionFileCommand(string[] a)
        {
            Need(a, 1, "versionfile none|<text>");
            string path = Path.Combine(DataDir, VersionFile);
            if (a[0] == "none")
            {
                File.Delete(path);
            }
            else
            {
                File.WriteAllText(path, string.Join(" ", a));
            }
        }

        [Command("screen", "W H: the screen's size in pixels")]
        static void ScreenCommand(string[] a)
        {
            Need(a, 2, "screen W H");
            Screen.width = (int)Num(a[0]);
            Screen.height = (int)Num(a[1]);
        }

        // The object path is all words before the numbers (UI names may hold spaces).
        [Command("uidrag", "<objectPath> dx dy S: a finger drag by (dx, dy) pixels on a UI object over S seconds")]
        static void UiDrag(string[] a)
        {
            Need(a, 4, "uidrag <objectPath> dx dy S");
            int n = a.Length;
            EngineHost.DragUI(Obj(string.Join(" ", a.Take(n - 3))), Num(a[n - 3]), Num(a[n - 2]), Num(a[n - 1]));
        }

        [Command("click", "<objectPath>: a tap on a UI object (its pointer-click handlers)")]
        static void Click(string[] a)
        {
            Need(a, 1, "click <objectPath>");
            if (!EngineHost.Click(Obj(string.Join(" ", a))))
            {
                Log("(nothing on " + string.Join(" ", a) + " handles clicks)");
            }
            EngineHost.Frame();
        }

        // Unity enumerates an Animation's states; the stand-in keeps their names in a private list.
        static System.Collections.Generic.List<string> ClipNames(Animation an)
        {
            return (System.Collections.Generic.List<string>)typeof(Animation).GetField("clipNames", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(an);
        }

        [Command("playing", "<objectPath>: the animation states and sounds playing on the object and under it")]
        static void Playing(string[] a)
        {
            Need(a, 1, "playing <objectPath>");
            GameObject go = Obj(string.Join(" ", a));
            var names = go.GetComponentsInChildren<Animation>(true).SelectMany(an => ClipNames(an).Where(an.IsPlaying))
                .Concat(go.GetComponentsInChildren<AudioSource>(true).Where(s => s.isPlaying).Select(s => "sound " + s.clip.name));
            Log("playing: " + string.Join(", ", names));
        }

        [Command("get", "<objectPath> <Component>.<member>[.<member>...]: the value of a component's field or property")]
        static void Get(string[] a)
        {
            Need(a, 2, "get <objectPath> <Component>.<member>");
            string[] names = a[a.Length - 1].Split('.');
            object value = Obj(string.Join(" ", a.Take(a.Length - 1))).GetComponents<Component>().FirstOrDefault(c => c.GetType().Name == names[0])
                ?? throw new CommandException("no " + names[0] + " on " + a[0]);
            foreach (string name in names.Skip(1))
            {
                Type t = value.GetType();
                const BindingFlags all = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
                PropertyInfo p = t.GetProperty(name, all);
                FieldInfo f = p == null ? t.GetField(name, all) : null;
                if (p == null && f == null)
                {
                    throw new CommandException("no member " + name + " on " + t.Name);
                }
                value = p != null ? p.GetValue(value) : f.GetValue(value);
            }
            Log(a[a.Length - 1] + " = " + (value is IFormattable v ? v.ToString(null, System.Globalization.CultureInfo.InvariantCulture) : value?.ToString() ?? "null"));
        }
    }
}
