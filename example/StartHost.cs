// The start's host side: the backend stand-in, the proxy setting, the engine boot, and the command loop.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using UnityEngine;

namespace Start
{
    // A start command: a static method taking the command's arguments (the words after its name).
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class CommandAttribute : Attribute
    {
        public readonly string Name, Usage;
        public CommandAttribute(string name, string usage = "") { Name = name; Usage = usage; }
    }

    public static partial class StartHost
    {
        public static Server.BackendServer Backend;
        public static string ContentDir, DataDir, LogPath;
        static long logStart;
        public static bool Stopped;

        public static readonly Dictionary<string, (CommandAttribute Info, MethodInfo Method)> Commands =
            AppDomain.CurrentDomain.GetAssemblies().Where(a => a.FullName.StartsWith("Start"))
                .SelectMany(a => a.GetTypes()).SelectMany(t => t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                .Select(m => (Info: m.GetCustomAttribute<CommandAttribute>(), Method: m)).Where(c => c.Info != null)
                .ToDictionary(c => c.Info.Name);

        // Starts the backend on contentDir (logging to logPath), points HTTP at it and boots the engine on dataDir.
        public static void Setup(string contentDir, string dataDir, string logPath)
        {
            ContentDir = Path.GetFullPath(contentDir);
            DataDir = Path.GetFullPath(dataDir);
            LogPath = Path.GetFullPath(logPath ?? Path.Combine(DataDir, "backend.log"));
            Directory.CreateDirectory(DataDir);
            GuideSeen(DataDir);
            Directory.CreateDirectory(Path.GetDirectoryName(LogPath));
            logStart = File.Exists(LogPath) ? new FileInfo(LogPath).Length : 0;
            Backend?.Stop();
            Backend = new Server.BackendServer();
            Backend.Start(ContentDir, LogPath);
            WebRequest.DefaultWebProxy = new WebProxy("127.0.0.1", Backend.Port);
            EngineHost.Log("[Start] backend on 127.0.0.1:" + Backend.Port + " serving " + ContentDir + ", log " + LogPath);
            Stopped = false;
            if (Assets.Prefabs.Count == 0)
            {
                Scenes.Register();
                Assets.Register();
            }
            EngineHost.Boot(DataDir);
        }

        public static void Shutdown()
        {
            Backend?.Stop();
            Backend = null;
        }

        // Runs one command line; false once the program should stop.
        public static bool Run(string line)
        {
            line = line.Trim();
            if (line.Length == 0 || line.StartsWith("#"))
            {
                return !Stopped;
            }
            EngineHost.Log("> " + line);
            string[] words = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
            if (!Commands.TryGetValue(words[0], out var command))
            {
                EngineHost.Log("unknown command: " + words[0] + " (help lists them)");
                return !Stopped;
            }
            try
            {
                command.Method.Invoke(null, new object[] { words.Skip(1).ToArray() });
            }
            catch (TargetInvocationException e)
            {
                ReportException(e.InnerException);
            }
            return !Stopped && !EngineHost.Quitted;
        }

        // A script exception reached through a command is logged as the engine logs one.
        public static void ReportException(Exception e)
        {
            while (e is TargetInvocationException && e.InnerException != null)
            {
                e = e.InnerException;
            }
            if (e is CommandException)
            {
                EngineHost.Log(e.Message);
                return;
            }
            EngineHost.ExceptionCount++;
            EngineHost.Log(EngineHost.ExceptionMarker + " " + e.GetType().FullName + ": " + e.Message + "\n" + e.StackTrace);
        }

        // The backend's log since Setup.
        public static string BackendLog()
        {
            if (!File.Exists(LogPath))
            {
                return "";
            }
            using (var s = new FileStream(LogPath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                s.Position = Math.Min(logStart, s.Length);
                return new StreamReader(s).ReadToEnd();
            }
        }

        // The content folder under the repository root (found from the working folder or the exe).
        public static string DefaultContent()
        {
            foreach (string start in new[] { Directory.GetCurrentDirectory(), AppDomain.CurrentDomain.BaseDirectory })
            {
                for (DirectoryInfo d = new DirectoryInfo(start); d != null; d = d.Parent)
                {
                    string dir = Path.Combine(d.FullName, "stubs", "Server", "sample");
                    if (Directory.Exists(dir))
                    {
                        return dir;
                    }
                }
            }
            return "sample";
        }
    }

    // A command's own complaint (bad arguments, no such object): printed, not counted as a script exception.
    public sealed class CommandException : Exception
    {
        public CommandException(string message) : base(message) { }
    }
}
