using System;
using System.IO;
using System.Linq;
using UnityEngine;

/// <summary>
/// Finds the last screen recording Everyplay kept on the device: the newest
/// everyplay/session_*/video.mp4 under the temporary cache folder.
/// </summary>
public static class EveryPlayVideoPath
{
    /// <summary>
    /// asUrl true gives a file:// URL, which WWW reads and the full-screen player plays; false
    /// gives the plain file path. Empty when nothing has been recorded.
    /// </summary>
    public static string GetVideoPath(bool asUrl)
    {
        string sessions = Path.Combine(Application.temporaryCachePath, "everyplay");
        string video = !Directory.Exists(sessions) ? null : Directory.GetDirectories(sessions, "session_*")
            .OrderBy(d => Path.GetFileName(d), StringComparer.Ordinal)
            .Select(d => Path.Combine(d, "video.mp4")).LastOrDefault(File.Exists);
        if (video == null)
        {
            Debug.LogWarning("No recorded video found in " + sessions);
            return string.Empty;
        }
        return asUrl ? "file://" + video : video;
    }
}
