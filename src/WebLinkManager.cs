/*
 * Opens URLs in an embedded web view and closes it when the user goes back. Unless the instanced
 * template id is 004, opening a page pauses a playing video under the ImageTarget object's video
 * child. Going back resumes that video only if this class paused it.
 */
using UnityEngine;
using System.Collections;

public class WebLinkManager : MonoBehaviour
{
    public UniWebView FeedbackView;

    private WebView webView;

    private string url;

    private bool pausedVideo;

    /// <summary>
    /// The component and its WebView wrapper are created on the first enable and reused after later
    /// re-enables.
    /// </summary>
    void OnEnable()
    {
        FeedbackView = GetComponent<UniWebView>();
		if (FeedbackView == null)
			FeedbackView = gameObject.AddComponent<UniWebView>();
         
        if (webView == null)
            webView = new WebView(FeedbackView);
    }

	IEnumerator CloseWeb() {
        yield return new WaitForSeconds(1);
        webView.CloseWebView();
	}

    public void OpenWebLink(string url) {
        this.url = url;
        // Cleared on each open, so a resume happens only for a video paused by the latest open.
        pausedVideo = false;
        webView.OpenNewWebview(url,false);
        if("004"==StringTable.hadBeenInstancedTemID){
            return ;
        }else{
             GameObject target=GameObject.FindGameObjectWithTag("ImageTarget");
             if(target==null){
                  return ;
             }
            // A missing target, video child or playback component leaves the video untouched.
            Transform video=target.transform.FindChild("video");
               if(video==null){
                      return ;
                  }
               VideoPlaybackBehaviour videoBehaviour=video.GetComponent<VideoPlaybackBehaviour>();
                if (videoBehaviour!=null && videoBehaviour.CurrentState==VideoPlayerHelper.MediaState.PLAYING){
                 videoBehaviour.VideoPlayer.Pause();
                 pausedVideo = true;
            }
         }
    }

     /// <summary>
     /// Deactivating this object does not stop the call; the rest of the method still runs and
     /// restores the video.
     /// </summary>
     public void  OnBackToScanningCanvasClick () {
         webView.CloseWebView ();
         this.gameObject.SetActive(false);
         if("004"==StringTable.hadBeenInstancedTemID){
             UIManagerController.GetInstance.RestartToWebViewBack();
        }else{
             UIManagerController.GetInstance.restartRecoBtn.SetActive(true);
             GameObject target=GameObject.FindGameObjectWithTag("ImageTarget");
             if(target==null){
                  return ;
              }
             Transform video=target.transform.FindChild("video");
               if(video==null){
                      return ;
                  }
             VideoPlaybackBehaviour videoBehaviour=video.GetComponent<VideoPlaybackBehaviour>();
               if(videoBehaviour!=null && pausedVideo){
                  // Resumes from the current position rather than from the start.
                  videoBehaviour.VideoPlayer.Play(false,videoBehaviour.VideoPlayer.GetCurrentPosition());
            }
         }
     }
}
