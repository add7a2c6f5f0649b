// The start's capture commands: waiting in real time for the app's own worker threads, and the usage statistics.
using System;
using System.Diagnostics;
using UnityEngine;

namespace Start
{
    public static partial class StartHost
    {
        [Command("until", "<objectPath> active|inactive [S]: lets frames pass until the object is so (at most S real seconds, 30 by default)")]
        static void Until(string[] a)
        {
            Need(a, 2, "until <objectPath> active|inactive [S]");
            GameObject go = Obj(a[0]);
            bool active = a[1] == "active";
            var clock = Stopwatch.StartNew();
            double limit = a.Length > 2 ? Num(a[2]) : 30;
            while (go.activeSelf != active)
            {
                if (clock.Elapsed.TotalSeconds > limit)
                {
                    throw new CommandException(a[0] + " still not " + a[1] + " after " + limit + " s");
                }
                System.Threading.Thread.Sleep(10);
                EngineHost.Frame();
            }
            Log(a[0] + " " + a[1]);
        }

        [Command("stats", ": the usage statistics the app keeps (ShareDataManager's records as ShareDataJSON)")]
        static void Stats(string[] a)
        {
            // The app reads its save file without a check; before anything was counted there is none.
            if (!System.IO.File.Exists(Application.persistentDataPath + "/ralnorixsharedatafile.uml"))
            {
                throw new CommandException("nothing counted yet");
            }
            Log(ShareDataManager.ShareDataJSON(new ShareDataManager().LoadLocalShareData()));
        }
    }
}
