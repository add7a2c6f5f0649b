// Stand-in for the Everyplay screen recorder: records sessions as small placeholder video files.
using System;
using System.IO;
using System.Text;
using UnityEngine;

public static class Everyplay
{
    // Host: false makes this a device the recorder does not support (never ready).
    public static bool HostSupported = true;

    private static Action<bool> readyForRecording;
    private static bool recording;
    private static float startTime;
    private static Texture2D thumbnailTarget;

    public static event Action RecordingStarted;
    public static event Action RecordingStopped;
    public static event Action<Texture2D, bool> ThumbnailTextureReady;

    // The recorder is set up when the app starts, so a subscriber hears the ready state as it subscribes.
    public static event Action<bool> ReadyForRecording
    {
        add
        {
            readyForRecording += value;
            value?.Invoke(IsReadyForRecording());
        }
        remove { readyForRecording -= value; }
    }

    public static int TargetFPS { get; private set; } = 30;
    public static int MotionFactor { get; private set; } = 1;
    public static int MaxRecordingSeconds { get; private set; }
    public static string LastVideoPath { get; private set; }

    public static bool IsSupported() { return HostSupported; }
    public static bool IsReadyForRecording() { return HostSupported; }
    public static bool IsRecording() { return recording; }
    public static void SetTargetFPS(int fps) { TargetFPS = fps; }
    public static void SetMotionFactor(int factor) { MotionFactor = factor; }
    public static void SetMaxRecordingSecondsLength(int seconds) { MaxRecordingSeconds = seconds; }
    public static void SetThumbnailTargetTexture(Texture2D texture) { thumbnailTarget = texture; }

    public static void StartRecording()
    {
        if (!HostSupported || recording)
        {
            return;
        }
        recording = true;
        startTime = Time.time;
        EngineHost.Log("[Everyplay] recording started");
        RecordingStarted?.Invoke();
    }

    public static void StopRecording()
    {
        if (!recording)
        {
            return;
        }
        recording = false;
        float seconds = Time.time - startTime;
        if (MaxRecordingSeconds > 0 && seconds > MaxRecordingSeconds)
        {
            seconds = MaxRecordingSeconds;
        }
        // Sessions are kept as <temporaryCachePath>/everyplay/session_<UTC ticks>/video.mp4.
        string dir = Path.Combine(Path.Combine(Application.temporaryCachePath, "everyplay"), "session_" + DateTime.UtcNow.Ticks);
        Directory.CreateDirectory(dir);
        LastVideoPath = Path.Combine(dir, "video.mp4");
        // Writes a small placeholder file that holds only a text note of the length, frame rate
        // and screen size. The real recorder saves a captured video instead.
        File.WriteAllBytes(LastVideoPath, PlaceholderVideo(string.Format(System.Globalization.CultureInfo.InvariantCulture,
            "placeholder recording {0:0.00} s, {1} fps, {2}x{3}", seconds, TargetFPS, Screen.width, Screen.height)));
        EngineHost.Log("[Everyplay] recording stopped after " + seconds.ToString("0.00") + " s: " + LastVideoPath);
        RecordingStopped?.Invoke();
    }

    // Only while recording, as the recorder takes it from the frames it captures.
    public static void TakeThumbnail()
    {
        if (!recording || thumbnailTarget == null)
        {
            return;
        }
        // The thumbnail is plain grey here, unlike the real recorder's, which is taken from a
        // recorded frame.
        var pixels = new Color32[thumbnailTarget.width * thumbnailTarget.height];
        for (int i = 0; i < pixels.Length; i++)
        {
            pixels[i] = new Color32(128, 128, 128, 255);
        }
        thumbnailTarget.SetPixels32(pixels);
        thumbnailTarget.Apply();
        EngineHost.Log("[Everyplay] thumbnail " + thumbnailTarget.width + "x" + thumbnailTarget.height);
        ThumbnailTextureReady?.Invoke(thumbnailTarget, Screen.height > Screen.width);
    }

    // An MP4 'ftyp' box followed by a 'free' box that says what the session was.
    private static byte[] PlaceholderVideo(string note)
    {
        var ms = new MemoryStream();
        byte[] text = Encoding.UTF8.GetBytes(note);
        WriteBox(ms, "ftyp", Encoding.ASCII.GetBytes("isom\0\0\u0002\0isommp41"));
        WriteBox(ms, "free", text);
        return ms.ToArray();
    }

    private static void WriteBox(Stream s, string type, byte[] body)
    {
        int size = body.Length + 8;
        s.Write(new[] { (byte)(size >> 24), (byte)(size >> 16), (byte)(size >> 8), (byte)size }, 0, 4);
        s.Write(Encoding.ASCII.GetBytes(type), 0, 4);
        s.Write(body, 0, body.Length);
    }
}
