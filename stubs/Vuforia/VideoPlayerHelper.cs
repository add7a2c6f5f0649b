// Stand-in for the device video player of Vuforia's video sample: "plays" a file on the game clock (Time.time); no decoding.
using System.IO;
using UnityEngine;

public class VideoPlayerHelper
{
    public enum MediaState { REACHED_END, PAUSED, STOPPED, PLAYING, READY, NOT_READY, ERROR }

    // The file's real length and size are not read: every video is DefaultLength seconds of DefaultWidth x DefaultHeight.
    public static float DefaultLength = 30f;
    public static int DefaultWidth = 1280;
    public static int DefaultHeight = 720;

    private string filename;
    private MediaState state = MediaState.NOT_READY;
    private float position;  // seconds, as of startTime while playing
    private float startTime;

    public string Filename { get { return filename; } }

    public bool SetFilename(string path)
    {
        filename = path;
        return true;
    }

    // READY when the file exists, else ERROR.
    public bool Load()
    {
        position = 0;
        state = filename != null && File.Exists(filename) ? MediaState.READY : MediaState.ERROR;
        Debug.Log("[VideoPlayer] load " + filename + ": " + state);
        return state == MediaState.READY;
    }

    public bool Unload()
    {
        state = MediaState.NOT_READY;
        position = 0;
        return true;
    }

    public MediaState GetStatus()
    {
        if (state == MediaState.PLAYING && position + Time.time - startTime >= DefaultLength)
        {
            position = DefaultLength;
            state = MediaState.REACHED_END;
            Debug.Log("[VideoPlayer] reached end of " + filename);
        }
        return state;
    }

    public float GetCurrentPosition()
    {
        return GetStatus() == MediaState.PLAYING ? position + Time.time - startTime : position;
    }

    public float GetLength()
    {
        return state == MediaState.NOT_READY || state == MediaState.ERROR ? 0 : DefaultLength;
    }

    public int GetVideoWidth() { return DefaultWidth; }

    public int GetVideoHeight() { return DefaultHeight; }

    // A negative seekPosition goes on from where it is.
    public bool Play(bool fullScreen, float seekPosition)
    {
        MediaState now = GetStatus();
        if (now == MediaState.NOT_READY || now == MediaState.ERROR)
            return false;
        float from = seekPosition >= 0 ? seekPosition : now == MediaState.REACHED_END ? 0 : GetCurrentPosition();
        position = Mathf.Min(from, DefaultLength);
        startTime = Time.time;
        state = MediaState.PLAYING;
        Debug.Log("[VideoPlayer] play " + filename + " from " + position.ToString("0.00") + " s");
        return true;
    }

    public bool Pause()
    {
        if (GetStatus() != MediaState.PLAYING)
            return false;
        position = GetCurrentPosition();
        state = MediaState.PAUSED;
        Debug.Log("[VideoPlayer] pause " + filename + " at " + position.ToString("0.00") + " s");
        return true;
    }

    public bool Stop()
    {
        if (state == MediaState.NOT_READY || state == MediaState.ERROR)
            return false;
        state = MediaState.STOPPED;
        position = 0;
        Debug.Log("[VideoPlayer] stop " + filename);
        return true;
    }
}
