// The video template's "video" child: loads the cached video into the device player, plays it, and sizes its plane once the video is ready.
using UnityEngine;

public class VideoPlaybackBehaviour : MonoBehaviour
{
    /// <summary>
    /// The video plane's scale; zero until the current video is ready (ModelTempBehaviour waits on
    /// VideoToca / VideoReBehaviour while it is zero).
    /// </summary>
    public static Vector3 vecScale = Vector3.zero;
    /// <summary>
    /// The video's long side over its short side (at least 1).
    /// </summary>
    public static float video_scaletemp = 1f;
    public float aspect;          // height / width
    public float portraitAspect;  // width / height
    public bool isPortraitVideo;

    private readonly VideoPlayerHelper player = new VideoPlayerHelper();
    private bool ready;
    private bool playRequested;

    public VideoPlayerHelper VideoPlayer
    {
        get { return player; }
    }

    public VideoPlayerHelper.MediaState CurrentState
    {
        get { return player.GetStatus(); }
    }

    void Awake()
    {
        ReadSize();
    }

    void OnDestroy()
    {
        player.Unload();
    }

    /// <summary>
    /// path is relative to the FileCache folder, e.g. "sensorId/sensorId_Video.mp4".
    /// </summary>
    public void setVideo_Mpath(string path)
    {
        player.Unload();
        ready = false;
        vecScale = Vector3.zero;
        player.SetFilename(Application.persistentDataPath + "/FileCache/" + path);
        player.Load();
    }

    /// <summary>
    /// Plays from where it stopped (from the start after the end); before a file is set, once it is ready.
    /// </summary>
    public void Play()
    {
        VideoPlayerHelper.MediaState state = player.GetStatus();
        if (state == VideoPlayerHelper.MediaState.NOT_READY)
        {
            playRequested = true;
        }
        else if (state != VideoPlayerHelper.MediaState.PLAYING && state != VideoPlayerHelper.MediaState.ERROR)
        {
            player.Play(false, state == VideoPlayerHelper.MediaState.REACHED_END ? 0 : player.GetCurrentPosition());
        }
    }

    void Update()
    {
        VideoPlayerHelper.MediaState state = player.GetStatus();
        if (ready || state == VideoPlayerHelper.MediaState.NOT_READY || state == VideoPlayerHelper.MediaState.ERROR)
        {
            return;
        }
        ready = true;
        ReadSize();
        vecScale = isPortraitVideo ? new Vector3(-0.1f * portraitAspect, 0.1f, 0.1f) : new Vector3(-0.1f, 0.1f, 0.1f * aspect);
        transform.localScale = vecScale;
        video_scaletemp = Mathf.Max(aspect, portraitAspect);
        // Pending off-card move first, then a pending return to the picture (the later event wins).
        // ModelMoveToMaxsize does not read its argument.
        EventManager<int>.TriggerEvent(EventType.VideoToca, 0);
        EventManager<int>.RemoveEvent(EventType.VideoToca);
        EventManager<string>.TriggerEvent(EventType.VideoReBehaviour, StringTable.hadBeenInstancedTemID);
        EventManager<string>.RemoveEvent(EventType.VideoReBehaviour);
        if (playRequested)
        {
            playRequested = false;
            Play();
        }
    }

    // The size from the config (StringTable.video_scale), else the player's.
    private void ReadSize()
    {
        int width = StringTable.video_scale.width;
        int height = StringTable.video_scale.height;
        if (width <= 0 || height <= 0)
        {
            width = player.GetVideoWidth();
            height = player.GetVideoHeight();
        }
        aspect = (float)height / width;
        portraitAspect = (float)width / height;
        isPortraitVideo = height > width;
    }
}
