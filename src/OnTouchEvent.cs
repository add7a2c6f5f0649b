using UnityEngine;

/// <summary>
/// Plays a tap animation and sound when this object is clicked. Whenever that animation is not
/// playing, it starts the full-screen sound and the default clip once per tap.
/// </summary>
public class OnTouchEvent : MonoBehaviour {
    //飞蝶声音
    public AudioSource motionSource;
    //飞蝶全屏声音
    public AudioSource fullSource;
    //飞蝶点击动画
    public AnimationClip motionAnimationClip;
    //是否播放飞蝶全屏声音
    private bool isPlayFullSound;
	
	// Update is called once per frame
    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            //产生一个射线
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);

            RaycastHit hit = new RaycastHit();

            // Only a ray whose first hit is this object's collider counts; a click blocked by
            // another collider is ignored.
            if (Physics.Raycast(ray, out hit, Mathf.Infinity) && hit.collider.gameObject == gameObject)
            {
                // The clip is added again under the same name on every hit.
                this.GetComponent<Animation>().AddClip(motionAnimationClip, "Motion");
                this.GetComponent<Animation>().Play("Motion");

                motionSource.Stop();
                fullSource.Stop();

                motionSource.Play();
                isPlayFullSound = false;
            }
        }

        //如果飞碟在做点击动画播放，如果没有播放飞碟全屏动画，当飞蝶全屏声音没有播放时
        if (!this.GetComponent<Animation>().IsPlaying("Motion") && !isPlayFullSound && gameObject.GetComponent<BoxCollider>().enabled)
        {
            // The flag starts false, so this also fires on the first frame with the collider
            // enabled, before any tap.
            fullSource.Play();

            this.GetComponent<Animation>().Play("Take 001");

            isPlayFullSound = true;
        }

        // While the collider is disabled, the tap sound is stopped every frame.
        if (!gameObject.GetComponent<BoxCollider>().enabled)
        {
            motionSource.Stop();
        }
    }
}
