// Stand-in for the video sample's VideoPlaybackController on the AR camera: the app only switches it on and off.
using UnityEngine;

public class VideoPlaybackController : MonoBehaviour
{
}
