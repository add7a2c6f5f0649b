using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Xunit;

/// <summary>
/// One run of the start (Start.exe under Mono) on a content folder under tests/data, with commands on its
/// standard input: what it printed, what the backend logged, and the device's data folder.
/// </summary>
public sealed class App
{
    public string Output, Backend, Data;

    static string Root()
    {
        string dir = AppDomain.CurrentDomain.BaseDirectory;
        while (!Directory.Exists(Path.Combine(dir, "tests", "data"))) dir = Path.GetDirectoryName(dir);
        return dir;
    }

    public static string NewData() { return Path.Combine(Path.GetTempPath(), "app-test-" + Guid.NewGuid().ToString("N")); }

    /// <summary>A copy of a content folder where one backend answer (path under the content) is replaced.</summary>
    public static string WithAnswer(string content, string path, string answer)
    {
        string source = Path.Combine(Root(), "tests", "data", content), copy = NewData();
        foreach (string file in Directory.GetFiles(source, "*", SearchOption.AllDirectories))
        {
            string target = copy + file.Substring(source.Length);
            Directory.CreateDirectory(Path.GetDirectoryName(target));
            File.Copy(file, target);
        }
        File.WriteAllText(Path.Combine(copy, path), answer);
        return copy;
    }

    /// <summary>Runs the commands; a first launch unless data names a folder used before.</summary>
    public static App Run(string content, string commands, string data = null)
    {
        data = data ?? NewData();
        string log = Path.Combine(data, "backend.log");
        string exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Start.exe");
        var info = new ProcessStartInfo("mono", "\"" + exe + "\" --content \"" + Path.Combine(Root(), "tests", "data", content)
            + "\" --data \"" + data + "\" --log \"" + log + "\"")
        {
            RedirectStandardInput = true, RedirectStandardOutput = true, UseShellExecute = false,
            StandardOutputEncoding = System.Text.Encoding.UTF8
        };
        using (Process p = Process.Start(info))
        {
            var writer = new StreamWriter(p.StandardInput.BaseStream, new System.Text.UTF8Encoding(false));
            writer.Write(commands.Replace("\r", ""));
            writer.Close();
            string output = p.StandardOutput.ReadToEnd();
            Assert.True(p.WaitForExit(120000), "the start did not end");
            var app = new App { Output = output, Data = data, Backend = File.Exists(log) ? File.ReadAllText(log) : "" };
            Assert.False(output.Contains("[Exception]"), "a script exception was logged:\n" + output);
            return app;
        }
    }

    /// <summary>The output of the n-th run of a command, up to the next command.</summary>
    public string Step(string command, int n = 0)
    {
        return Output.Split(new[] { "\n> " }, StringSplitOptions.None).Where(s => s.StartsWith(command + "\n")).ElementAt(n);
    }

    /// <summary>The output after the echo of the given command (its last occurrence when several).</summary>
    public string After(string command)
    {
        int i = Output.LastIndexOf("> " + command, StringComparison.Ordinal);
        Assert.True(i >= 0, "command not run: " + command);
        return Output.Substring(i);
    }
}
