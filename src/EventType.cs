// The events that EventManager<T> callers raise and wait on.
public enum EventType
{
    OpenWebLink,
    Zhifaguang,
    DeleteHudieButton,
    TrackableSuccess,
    OpenImagePage,
    VideoToca,
    VideoReBehaviour,
    GifToca,
    GifToReset
}
