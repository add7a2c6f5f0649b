// The start: plays Unity's part for the app (scenes, frames, device input) with the backend stand-in behind an HTTP proxy.
// Usage: Start.exe [--content DIR] [--data DIR] [--log FILE] < commands.txt
using System;
using System.IO;
using UnityEngine;

namespace Start
{
    /// <summary>
    /// Reads option pairs, starts the backend and engine through StartHost.Setup, then passes each
    /// standard-input line to StartHost.Run until input ends or Run returns false, and finally
    /// stops the backend.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            Console.OutputEncoding = new System.Text.UTF8Encoding(false);
            string content = null, data = null, log = null;
            // Arguments are read in pairs, so an odd trailing argument is ignored, and an unknown
            // option name exits with code 2 before anything is set up.
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                switch (args[i])
                {
                    case "--content": content = args[i + 1]; break;
                    case "--data": data = args[i + 1]; break;
                    case "--log": log = args[i + 1]; break;
                    default: Console.Error.WriteLine("usage: Start.exe [--content DIR] [--data DIR] [--log FILE] < commands"); return 2;
                }
            }
            // Without --data, the engine's data goes to an "ar-app-data" folder under the system
            // temp folder.
            StartHost.Setup(content ?? StartHost.DefaultContent(), data ?? Path.Combine(Path.GetTempPath(), "ar-app-data"), log);
            var input = new StreamReader(Console.OpenStandardInput(), System.Text.Encoding.UTF8);
            for (string line = input.ReadLine(); line != null; line = input.ReadLine())
            {
                // Run returns false once StartHost.Stopped or EngineHost.Quitted is set, so a quit
                // requested by a command ends the loop.
                if (!StartHost.Run(line))
                {
                    break;
                }
            }
            if (EngineHost.Quitted)
            {
                EngineHost.Log("Application.Quit");
            }
            StartHost.Shutdown();
            return 0;
        }
    }
}
