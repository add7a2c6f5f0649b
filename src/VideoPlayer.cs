// The ImageTarget's video starter: plays the video of the template on the picture or off-card.
using UnityEngine;

public class VideoPlayer : MonoBehaviour
{
    public void PlayVideo()
    {
        VideoPlaybackBehaviour video = GetComponentInChildren<VideoPlaybackBehaviour>();
        if (video == null)
        {
            GameObject target = GameObject.FindGameObjectWithTag("ImageTarget");
            if (target != null)
            {
                video = target.GetComponentInChildren<VideoPlaybackBehaviour>();
            }
        }
        if (video == null)
        {
            Debug.Log("VideoPlayer: no video template to play");
            return;
        }
        video.Play();
    }
}
