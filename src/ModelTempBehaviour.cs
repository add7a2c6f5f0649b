/*
 * Moves the object tagged ImageTarget between the tracked image and camera-anchored holders, with
 * separate branches for video IDs "1"/"2", GIF IDs "005"/"006" and 3D models. ModelTemIsLoseFound
 * pulls the content off the image onto the camera (drag holder, GIF panel or videoPosition), and
 * RecognitionModel puts it back under this transform. Each acts at once or, when the content isn't
 * ready, hands the matching callback to EventManager or to the static modelinstancebackdel.
 * ModelMoveToMaxsize must run before ModelMoveToStartPosition, because it fills videoBehavior and
 * isbuttonScale, which the latter reads.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System.IO;

/// <summary>
/// 模板图片重合后显示模型
/// </summary>
public delegate void ModelInstanceBackDel(GameObject target);
public class ModelTempBehaviour : MonoBehaviour
{
    /// <summary>
    /// Static hook, shared by every instance, holding the handler for a model that is not yet
    /// instanced; ModelTemIsLoseFound and RecognitionModel overwrite it.
    /// </summary>
    public static ModelInstanceBackDel modelinstancebackdel = null;
    /// <summary>
    /// Duration in seconds passed to every DOTween move, rotate and scale call in
    /// ModelInstanceBack.
    /// </summary>
    private float speed = 0.2F;   //模型动画速度
    /// <summary>
    /// Assigned only in ModelMoveToMaxsize; ModelMoveToStartPosition dereferences it, so it stays
    /// null until the maxsize path has run once.
    /// </summary>
    private VideoPlaybackBehaviour videoBehavior;
    private int Y_length;
    /// <summary>
    /// Set from the tag lookup in ModelTemIsLoseFound, so RecognitionModel's model branch depends
    /// on that method having run first.
    /// </summary>
    private GameObject target;
    /// <summary>
    /// True when ModelMoveToMaxsize rescaled and shifted the buttons, telling
    /// ModelMoveToStartPosition to re-adjust them.
    /// </summary>
    private bool isbuttonScale = false;
    //模型识别
    public void ModelTemIsLoseFound(string recomodelID)
    {
        // Refreshes the field on every call; it is null when nothing tagged ImageTarget exists
        // yet.
        target = GameObject.FindGameObjectWithTag("ImageTarget");
        if (recomodelID == "1")
        {
            // Picks Y_length by exact screen width, e.g. 1242 gives 295 and any unlisted width
            // gives 250.
            switch (Screen.width)
            {
                case 1080:
                    Y_length = 230;
                    break;
                case 1536:
                    Y_length = 230;
                    break;
                case 640:
                    Y_length = 250;
                    break;
                case 750:
                    Y_length = 250;
                    break;
                case 768:
                    Y_length = 280;
                    break;
                case 720:
                    Y_length = 230;
                    break;
                case 1242:
                    Y_length = 295;
                    break;
                default:
                    Y_length = 250;
                    break;
            }
            // A zero vecScale sends this branch to EventManager instead of resizing now.
            if (VideoPlaybackBehaviour.vecScale == Vector3.zero)
            {
                // Registers ModelMoveToMaxsize under VideoToca and removes the VideoReBehaviour
                // registration that RecognitionModel adds, so the two paths swap registrations.
                EventManager<int>.AddEvent(EventType.VideoToca, ModelMoveToMaxsize);
                EventManager<string>.RemoveEvent(EventType.VideoReBehaviour);
            }
            else
            {
                ModelMoveToMaxsize(Y_length);
            }
        }
        else if (recomodelID == "2")
        {
            switch (Screen.width)
            {
                case 1080:
                    Y_length = 230;
                    break;
                case 1536:
                    Y_length = 230;
                    break;
                case 640:
                    Y_length = 250;
                    break;
                case 750:
                    Y_length = 250;
                    break;
                case 768:
                    Y_length = 280;
                    break;
                case 720:
                    Y_length = 230;
                    break;
                case 1242:
                    Y_length = 295;
                    break;
                default:
                    Y_length = 250;
                    break;
            }
            if (VideoPlaybackBehaviour.vecScale == Vector3.zero)
            {
                EventManager<int>.AddEvent(EventType.VideoToca, ModelMoveToMaxsize);
                EventManager<string>.RemoveEvent(EventType.VideoReBehaviour);
            }
            else
            {
                ModelMoveToMaxsize(Y_length);
            }
        }
        else if (recomodelID == "005" || recomodelID == "006")
        {
            // Flags the GIF as dragged; RecognitionModel sets this back to false.
            StringTable.isGifTuoka = true;
            UniGifImage gifImage = UIManagerController.GetInstance.GifRawImage.GetComponent<UniGifImage>();
            // While the GIF is Loading or None, GifInstanceBack is handed to EventManager under
            // GifToca instead of being called with the raw image now.
            if (gifImage.nowState == UniGifImage.State.Loading || gifImage.nowState == UniGifImage.State.None)
            {
                EventManager<GameObject>.AddEvent(EventType.GifToca, GifInstanceBack);
                EventManager<GameObject>.RemoveEvent(EventType.GifToReset);
            }
            else
            {
                GifInstanceBack(UIManagerController.GetInstance.GifRawImage);
            }
        }
        else
        {
            // With no tagged object yet, the model handler waits in the static delegate; otherwise
            // the found object is handled at once.
            if (target == null)
            {
                //以此来为了兼容之前的代码
                ModelTempBehaviour.modelinstancebackdel = null;
                // Plain assignment replaces any handler stored earlier, so only this one runs when
                // the delegate is invoked.
                ModelTempBehaviour.modelinstancebackdel = ModelInstanceBack;
            }
            else
            {
                ModelInstanceBack(target);
            }
        }
    }
    //拖卡中实例化出来的模型
    public void ModelInstanceBack(GameObject target)
    {
        // The parameter shadows the field, so the field is filled only if still empty and the
        // first object seen is kept.
        if (this.target == null)
        {
            this.target = target;
        }
        // The camera-child holder is looked up by path; the model follows the camera from here on.
        Transform toca = Camera.main.transform.FindChild("Position/DragCtrl");
        target.transform.parent = toca;
        //显示refresh按钮
        if (!StringTable.isRedpackActivity)
        {
            // The refresh button is shown for models except during the red packet activity.
            UIManagerController.GetInstance.shuaxinModelBtn.SetActive(true);
        }
       
        //根据模型，设置拖动方式
        ModelInteraction mInteraction = toca.GetComponent<ModelInteraction>();
        // ResetObj clears the holder's drag state before the new model's placement is applied.
        if (mInteraction != null)
        {
            mInteraction.ResetObj();
        }
        // Placement is chosen by the instantiated object's name. Each DOTween call animates one
        // local axis over speed seconds toward the target value.
        switch (target.name)
        {
            // This model alone has drag-rotation off and its own position and rotation.
            case "antmodel(Clone)":
                mInteraction.allowDragRotate = false;
                target.transform.DOLocalMoveX(-0.17f, speed);
                target.transform.DOLocalMoveY(0.2f, speed);
                target.transform.DOLocalMoveZ(0, speed);
                target.transform.DOLocalRotate(new Vector3(90, 180, 0), speed);
                break;
            case "onebank(Clone)":
                mInteraction.allowDragRotate = true;
                target.transform.DOLocalMoveX(StringTable.modle_transform.modle_pos.x, speed);
                target.transform.DOLocalMoveY(-0.5f, speed);
                target.transform.DOLocalMoveZ(0, speed);
                target.transform.DOLocalRotate(new Vector3(0, 0, 0), speed);
                // Only for this model is the ARCamera's local rotation zeroed as well.
                GameObject.Find("ARCamera").transform.localEulerAngles = Vector3.zero;
                break;
            default:
                mInteraction.allowDragRotate = true;
                target.transform.DOLocalMoveX(StringTable.modle_transform.modle_pos.x, speed);
                target.transform.DOLocalMoveY(-0.5f, speed);
                target.transform.DOLocalMoveZ(0, speed);
                target.transform.DOLocalRotate(new Vector3(0, 180, 0), speed);
                break;
        }
        // Scale is tweened to the stored model scale, whatever branch ran above.
        target.transform.DOScale(StringTable.modle_transform.modle_scale, speed);
        // Marks the model as dragged onto the camera.
        StringTable.isTuoKa = true;
        //关闭阴影灯的阴影
        Light mLight = LoadingData.Instance.ShadowLight;
        if (mLight != null)
        {
            // Shadows from the shadow light are turned off while the model is on the camera.
            mLight.shadows = LightShadows.None;
        }
    }
    //拖动GIF
    public void GifInstanceBack(GameObject target)
    {
        if (this.target == null)
        {
            this.target = target;
        }
        // The GIF image is reparented into the screen panel and centred with no rotation.
        target.transform.SetParent(UIManagerController.GetInstance.GifPanel.transform);
        target.transform.localPosition = Vector3.zero;
        target.transform.localEulerAngles = Vector3.zero;
        // Opaque white leaves the RawImage texture untinted and fully visible.
        target.GetComponent<RawImage>().color = new Color(1, 1, 1, 1);
        //改善gif拖动函数
        RectTransform rect = target.GetComponent<RectTransform>();
        // Snapshots the RectTransform after reparenting and zeroing, so GifRectTransMatch receives
        // values measured inside the panel.
        GifRectTransMatch match = target.GetComponent<GifRectTransMatch>();
        match.InitRectTransform(rect.anchorMax, rect.anchorMin, rect.anchoredPosition,
            rect.anchoredPosition3D, rect.offsetMax, rect.offsetMin, rect.pivot, rect.sizeDelta, rect.rect,
            rect.rect.x, rect.rect.y, rect.rect.width, rect.rect.height);
        UIManagerController.GetInstance.shuaxinModelBtn.SetActive(false);
        // While Everyplay is recording, UIManagerController gets a GIF-specific recording call.
        if (Everyplay.IsRecording())
        {
            UIManagerController.GetInstance.GifRecordSupport();
        }
    }

    /// <summary>
    /// 模板重合返回
    /// </summary>
    /// <param name="target"></param>
    public void ModelRecognitionBack(GameObject target)
    {
        UIManagerController.GetInstance.loadingPanel.SetActive(false);
        UIManagerController.GetInstance.shuaxinModelBtn.SetActive(false);
        // When no photo is being shared, the photo button flag is set and OnTrackingFound is
        // called on this object's TrackableEventHandler.
        if (!StringTable.IsShareingPhoto)
        {
            StringTable.isTakephotoButtonShow = true;
            this.GetComponent<TrackableEventHandler>().OnTrackingFound();
        }
        if (target != null)
        {   
            // The old parent's ModelInteraction is read before reparenting; afterwards the parent
            // is this transform.
            ModelInteraction mInteraction = target.transform.parent.GetComponent<ModelInteraction>();
            if (mInteraction != null)
            {
                mInteraction.ResetObj();
            }
            // Returns the model to the image target and restores the stored rotation and scale.
            target.transform.parent = this.transform;
            target.transform.localEulerAngles = StringTable.modle_transform.modle_rote;
            target.transform.localScale = StringTable.modle_transform.modle_scale;
            // A vertical model sits at the target origin; otherwise it uses the stored offset.
            if (StringTable.isModelVertical)
            {
                target.transform.localPosition = Vector3.zero;
            }                
            else
            {
                target.transform.localPosition = StringTable.modle_transform.modle_pos;
            }
        }
    }
    /// <summary>
    /// GIF重合返回
    /// </summary>
    /// <param name="target"></param>
    public void GifRecognitionBack(GameObject target)
    {
        UIManagerController.GetInstance.loadingPanel.SetActive(false);
        UIManagerController.GetInstance.shuaxinModelBtn.SetActive(false);
        // Recording is stopped through the GIF-specific call before the image moves back to the
        // target.
        if (Everyplay.IsRecording())
        {
            UIManagerController.GetInstance.GifRecordStopSupport(true);
        }
        if (target != null)
        {
            // The GIF moves under the image target and must render in the 3D scene, hence the
            // world-space canvas set below.
            target.transform.SetParent(this.transform);
            // Vertical stands the image upright 0.45 above the origin; otherwise it lies flat,
            // rotated 90 degrees on X at 0.01 height.
            if (StringTable.isModelVertical)
            {
                target.transform.localEulerAngles = Vector3.zero;
                target.transform.localPosition = new Vector3(0, 0.45f, 0);
            }
            else
            {
                target.transform.localPosition = new Vector3(0, 0.01f, 0);
                target.transform.localEulerAngles = new Vector3(90, 0, 0);
            }         
            target.GetComponent<RawImage>().color = new Color(1, 1, 1, 1);
            Canvas canvas = target.GetComponent<Canvas>();
            canvas.renderMode = RenderMode.WorldSpace;
        }

    }
    /// <summary>
    /// 识别模板
    /// </summary>
    public void RecognitionModel()
    {
        // Dispatch uses the ID that was instanced rather than a passed-in ID: "1"/"2" video,
        // "005"/"006" GIF, anything else a model.
        string modelTemp = StringTable.hadBeenInstancedTemID;
        if (modelTemp == "1" || modelTemp == "2")
        {
            // The loading panel is hidden only when the video file already exists on disk.
            string path = LoadingData.Instance.VideoFilePath();
            if (File.Exists(path))
            {
                UIManagerController.GetInstance.loadingPanel.SetActive(false);
            }
            // As in ModelTemIsLoseFound, a zero vecScale hands the move to EventManager, here
            // under VideoReBehaviour.
            if (VideoPlaybackBehaviour.vecScale == Vector3.zero)
            {
                EventManager<string>.AddEvent(EventType.VideoReBehaviour, ModelMoveToStartPosition);
            }
            else
            {
                ModelMoveToStartPosition(modelTemp);
            }
        }
        else if (modelTemp == "005" || modelTemp == "006")
        {
            StringTable.isGifTuoka = false;
            UniGifImage gifImage = UIManagerController.GetInstance.GifRawImage.GetComponent<UniGifImage>();
            if (gifImage.nowState == UniGifImage.State.Loading || gifImage.nowState == UniGifImage.State.None)
            {
                // Registers GifRecognitionBack under GifToReset and removes the GifToca
                // registration, mirroring the swap in ModelTemIsLoseFound.
                EventManager<GameObject>.AddEvent(EventType.GifToReset, GifRecognitionBack);
                EventManager<GameObject>.RemoveEvent(EventType.GifToca);
            }
            else
            {
                GifRecognitionBack(UIManagerController.GetInstance.GifRawImage);
            }
        }
        else
        {
            // The field read here was set by the last ModelTemIsLoseFound call; if it is null,
            // ModelRecognitionBack waits in the static delegate.
            if (target == null)
            {
                //以此来为了兼容之前的代码
                ModelTempBehaviour.modelinstancebackdel = null;
                ModelTempBehaviour.modelinstancebackdel = ModelRecognitionBack;
            }
            else
            {
                ModelRecognitionBack(target);
            }
        }
    }
    /// <summary>
    /// 显示播放动画
    /// </summary>
    public void PlayAnimationAndSound()
    {
        GameObject target = GameObject.FindWithTag("ImageTarget");
        // Video templates "1" and "2" are skipped; every Animation and AudioSource under the
        // target is played from its current state.
        if (target != null && StringTable.hadBeenInstancedTemID != "1" && StringTable.hadBeenInstancedTemID != "2")
        {
            Animation[] animators = target.GetComponentsInChildren<Animation>();
            if (animators != null)
            {
                for (int i = 0; i < animators.Length; i++)
                {
                    animators[i].Play();
                }
            }
            AudioSource[] sounds = target.GetComponentsInChildren<AudioSource>();
            if (sounds != null)
            {
                for (int j = 0; j < sounds.Length; j++)
                {
                    sounds[j].Play();
                }
            }
        }
    }
    /// <summary>
    /// 识别到模板后播放动画
    /// </summary>
    public void PlayAnimationAndSoundOnlyStar()
    {
        // Same skip rule as PlayAnimationAndSound, but only clips flagged to start automatically
        // are started.
        GameObject target = GameObject.FindWithTag("ImageTarget");
        if (target != null && StringTable.hadBeenInstancedTemID != "1" && StringTable.hadBeenInstancedTemID != "2")
        {
            Animation[] animators = target.GetComponentsInChildren<Animation>();
            if (animators != null)
            {
                for (int i = 0; i < animators.Length; i++)
                {
                    if (animators[i].playAutomatically)
                    {
                        animators[i].Play();
                    }
                }
            }
            AudioSource[] sounds = target.GetComponentsInChildren<AudioSource>();
            if (sounds != null)
            {
                for (int j = 0; j < sounds.Length; j++)
                {
                    // Every sound is rewound to 0, including the ones not played, so the next Play
                    // starts from the beginning.
                    sounds[j].time = 0;
                    if (sounds[j].playOnAwake)
                    {
                        sounds[j].Play();
                    }
                }
            }
        }
    }
    /// <summary>
    /// 停止播放动画
    /// </summary>
    public void StopAnimationAndSound()
    {
        GameObject target = GameObject.FindGameObjectWithTag("ImageTarget");
        if (target != null && StringTable.hadBeenInstancedTemID != "1" && StringTable.hadBeenInstancedTemID != "2")
        {
            // Stopping also clears the photo button flag, but only for non-video templates.
            StringTable.isTakephotoButtonShow = false;
            Animation[] animators = target.GetComponentsInChildren<Animation>();
            if (animators != null)
            {
                for (int i = 0; i < animators.Length; i++)
                {
                    animators[i].Stop();
                }
            }
            AudioSource[] sounds = target.GetComponentsInChildren<AudioSource>();
            if (sounds != null)
            {
                for (int j = 0; j < sounds.Length; j++)
                {
                    sounds[j].Stop();
                }
            }
        }
    }
    /// <summary>
    /// 视频模板返回起始位置
    /// </summary>
    /// <param name="modelTemp"></param>
    public void ModelMoveToStartPosition(string modelTemp)
    {
        // Returns quietly when no tagged object exists; relies on videoBehavior and isbuttonScale
        // left by ModelMoveToMaxsize.
        GameObject target = GameObject.FindGameObjectWithTag("ImageTarget");
        if (target == null)
        {
            return;
        }
        // The video is taken back from videoPosition and reset to this transform's origin.
        target.transform.SetParent(this.transform);
        target.transform.localRotation = Quaternion.identity;
        target.transform.localPosition = new Vector3(0, 0, 0);
        Transform video = target.transform.FindChild("video");
        Transform link = target.transform.FindChild("link");
        Transform button = target.transform.FindChild("link/others");        
        if (videoBehavior.isPortraitVideo)
        {
            // A portrait video is squeezed on X and Z by HW_rate, e.g. scale 1 and HW_rate 2 give
            // (0.5, 1, 0.5).
            target.transform.localScale = new Vector3(StringTable.scale / StringTable.HW_rate, StringTable.scale, StringTable.scale / StringTable.HW_rate);
            // Resets button scale to 10.5 and moves each button except button0 back by 0.5 on Z,
            // the axis that ModelMoveToMaxsize shifts in its non-horizontal branch.
            if (isbuttonScale)
            {
                foreach (Transform bt in button)
                {
                    bt.localScale = new Vector3(10.5f, 10.5f, 10.5f);
                    if (bt.name == "button0")
                    { }
                    else
                    {
                        bt.localPosition = new Vector3(bt.localPosition.x, bt.localPosition.y, bt.localPosition.z - 0.5f);
                    }
                }
            }
            //视频忠语尊重视频画面，不压缩
            if (StringTable.HW_rate < videoBehavior.portraitAspect)
            {
                // When HW_rate is below portraitAspect, the Z scaling and the link offset are
                // recomputed. With video_scaletemp 2 the first link value is (1 - 1/2) × 0.28 =
                // 0.14, and with aspect 1.5 the second is (1.5 - 1) × 0.5 = 0.25.
                video.localScale = new Vector3(-0.1f, 0.1f, 0.1f * videoBehavior.aspect);
                target.transform.localScale = new Vector3(StringTable.scale, StringTable.scale, StringTable.scale);
                float z_length = (1 - 1 / VideoPlaybackBehaviour.video_scaletemp) * 0.28f;
                float x_length = (videoBehavior.aspect - 1) * 0.5f;
                link.localPosition = new Vector3(z_length, 0, x_length);
            }
        }
        else
        {
            // Landscape starts with uniform scale; if isbuttonScale, buttons other than button0
            // move 0.5 along +X, the axis ModelMoveToMaxsize shifts in its horizontal branch.
            target.transform.localScale = new Vector3(StringTable.scale, StringTable.scale, StringTable.scale);     
            if (isbuttonScale)
            {
                foreach (Transform bt in button)
                {
                    bt.localScale = new Vector3(10.5f, 10.5f, 10.5f);
                    if (bt.name == "button0")
                    { }
                    else
                    {
                        bt.localPosition = new Vector3(bt.localPosition.x + 0.5f, bt.localPosition.y, bt.localPosition.z);
                    }
                }
            }
            // When HW_rate exceeds portraitAspect, the video is narrowed on X and the target
            // squeezed by HW_rate. The link offset uses (1 - aspect) × 0.9, negated, on X.
            if (StringTable.HW_rate > videoBehavior.portraitAspect)
            {
                video.localScale = new Vector3(-0.1f * videoBehavior.portraitAspect, 0.1f, 0.1f);
                target.transform.localScale = new Vector3(StringTable.scale / StringTable.HW_rate, StringTable.scale, StringTable.scale / StringTable.HW_rate);
                float x_length = (1 - videoBehavior.aspect) * 0.9f;
                float z_length = (1 - 1 / VideoPlaybackBehaviour.video_scaletemp) * 0.28f;
                link.localPosition = new Vector3(-x_length, 0, z_length);
            }
        }

    }
    /// <summary>
    /// 识别到模板视频到原本大小
    /// </summary>
    public void ModelMoveToMaxsize(int Y_length)
    {
        // Nonzero only for ID "2" in horizontal mode, where it becomes -0.03 and shifts
        // videoPosition on X.
        float videoX_length = 0;
        GameObject target = GameObject.FindGameObjectWithTag("ImageTarget");
        if (target == null)
        {
            Debug.Log("模板为null");
            return;
        }
        // Caches the video component for ModelMoveToStartPosition.
        videoBehavior = target.GetComponentInChildren<VideoPlaybackBehaviour>();
        // Resets this transform to identity, unit scale and origin before the video leaves it.
        this.transform.localRotation = Quaternion.identity;
        this.transform.localScale = new Vector3(1, 1, 1);
        this.transform.position = new Vector3(0, 0, 0);
        // The video is parented to a camera child, which is rotated to match horizontal or
        // vertical layout.
        Transform model = Camera.main.transform.FindChild("videoPosition");
        target.transform.SetParent(model);
        target.transform.localPosition = Vector3.zero;
        target.transform.localScale = Vector3.one;
        if (!StringTable.video_scale.isHorizontal)
        {
            model.localEulerAngles = new Vector3(270, 0, 0);
        }
        else
        {
            model.localEulerAngles = new Vector3(0, 90, -90);
        }
        target.transform.localEulerAngles = Vector3.zero;
        Transform video = target.transform.FindChild("video").transform;
        Transform link = target.transform.FindChild("link").transform;
        Transform button = target.transform.FindChild("link/others").transform;
        // Base scale is 3 and shrinks linearly once the video aspect passes a per-ID threshold.
        // For ID "2", width 640: threshold 0.7, factor 3, so aspect 0.8 gives 3 - 0.1 × 3 = 2.7.
        float model_scale = 3f;
        if (StringTable.video_scale.isHorizontal)
        {
            if (StringTable.hadBeenInstancedTemID == "1")
            {
                // For ID "1" on width 640 the factor is 4, so aspect 0.67 gives 3 - (0.67 - 0.57)
                // × 4 = 2.6.
                float overflowing = 0.57f; //在此宽高比以下视频关闭
                float factor = 3f;
                switch (Screen.width)
                {
                    case 1080:
                        overflowing = 0.57f;
                        break;
                    case 640:
                        overflowing = 0.57f;
                        factor = 4f;
                        break;
                    case 750:
                        overflowing = 0.57f;
                        break;
                }
                if (StringTable.video_scale.aspect > overflowing)
                {
                    model_scale = 3f - (StringTable.video_scale.aspect - overflowing) * factor;
                }
            }
            else if (StringTable.hadBeenInstancedTemID == "2")
            {
                videoX_length = -0.03f;
                float overflowing = 0.75f; //在此宽高比以下视频关闭
                float factor = 3f;
                switch (Screen.width)
                {
                    case 1080:
                        overflowing = 0.75f;
                        break;
                    case 640:
                        overflowing = 0.7f;
                        break;
                    case 750:
                        overflowing = 0.75f;
                        break;
                }
                if (StringTable.video_scale.aspect > overflowing)
                {
                    model_scale = 3f - (StringTable.video_scale.aspect - overflowing) * factor;
                }
            }
            // When HW_rate exceeds portraitAspect, the Z scale follows the aspect. The link moves
            // on Z by (1 - aspect/video_scaletemp) × 0.28, e.g. aspect 1.5 and temp 2 give 0.07.
            if (StringTable.HW_rate > videoBehavior.portraitAspect)
            {
                video.localScale = new Vector3(-0.1f, 0.1f, 0.1f * videoBehavior.aspect);
                link.localPosition = new Vector3(0, 0, (1 - videoBehavior.aspect / VideoPlaybackBehaviour.video_scaletemp) * 0.28f);
            }
        }
        else
        {
            if (StringTable.hadBeenInstancedTemID == "1")
            {
                float overflowing = 0.57f; //在此宽高比以下视频关闭
                float factor = 3f;
                switch (Screen.width)
                {
                    case 1080:
                        overflowing = 0.57f;
                        break;
                    case 640:
                        overflowing = 0.57f;
                        factor = 4f;
                        break;
                    case 750:
                        overflowing = 0.57f;
                        break;
                }
                // Vertical layout repeats the threshold rule using portraitAspect instead of
                // aspect.
                if (StringTable.video_scale.portraitAspect > overflowing)
                {
                    model_scale = 3f - (StringTable.video_scale.portraitAspect - overflowing) * factor;
                }
            }
            else if (StringTable.hadBeenInstancedTemID == "2")
            {
                float overflowing = 0.75f; //在此宽高比以下视频关闭
                float factor = 3f;
                switch (Screen.width)
                {
                    case 1080:
                        overflowing = 0.75f;
                        break;
                    case 640:
                        overflowing = 0.7f;
                        break;
                    case 750:
                        overflowing = 0.75f;
                        break;
                }
                if (StringTable.video_scale.portraitAspect > overflowing)
                {
                    model_scale = 3f - (StringTable.video_scale.portraitAspect - overflowing) * factor;
                }
            }
            // The condition is reversed here: the fit happens when HW_rate is below
            // portraitAspect, and the offset goes on X.
            if (StringTable.HW_rate < videoBehavior.portraitAspect)
            {
                video.localScale = new Vector3(-0.1f * videoBehavior.portraitAspect, 0.1f, 0.1f);
                link.localPosition = new Vector3((1 - videoBehavior.portraitAspect / VideoPlaybackBehaviour.video_scaletemp) * 0.28f, 0, 0);
            }
        }
        //视频识别后ipad情况下缩小
        if ((float)Screen.height / Screen.width > 1.7f)
        {
            // A height/width ratio above 1.7 reduces the scale further, e.g. 1136/640 = 1.775
            // turns 2.6 into 2.08.
            model_scale *= 0.8f;
        }

        model.localScale = new Vector3(model_scale, model_scale, model_scale);
        // videoPosition sits 3.6 in front of the camera on Z.
        model.localPosition = new Vector3(videoX_length, 0, 3.6f);
        //自动播放视频时button反向等比例缩放
        float scaleValue = 3 / model_scale;
        if (scaleValue != 1)
        {
            foreach (Transform bt in button)
            {
                // The additions are relative to the current scale and position, so each call adds
                // to what earlier calls left.
                bt.localScale = new Vector3(bt.localScale.x + scaleValue * 3, bt.localScale.y, bt.localScale.z + scaleValue * 3);
                //保持button和视频还是等距离
                if (bt.name == "button0")
                { }
                else if (StringTable.video_scale.isHorizontal)
                {
                    // Horizontal layout shifts non-button0 buttons 0.5 toward -X; otherwise they
                    // shift 0.5 toward +Z.
                    bt.localPosition = new Vector3(bt.localPosition.x - 0.5f, bt.localPosition.y, bt.localPosition.z);
                }
                else
                {
                    bt.localPosition = new Vector3(bt.localPosition.x, bt.localPosition.y, bt.localPosition.z + 0.5f);
                }
            }
            // Records whether the buttons were changed, for ModelMoveToStartPosition.
            isbuttonScale = true;
        }
        else
        {
            isbuttonScale = false;
        }
    }
    /// <summary>
    /// 播放视频
    /// </summary>
    public void VideoPlay()
    {
        // Looks up the video component under this object, not under the tagged target.
        VideoPlaybackBehaviour videoBehaviour = this.GetComponentInChildren<VideoPlaybackBehaviour>();
        VideoPlayerHelper.MediaState state = videoBehaviour.VideoPlayer.GetStatus();
        // PlayVideo is requested only when the status is anything but READY.
        if (state != VideoPlayerHelper.MediaState.READY)
        {
            this.GetComponent<VideoPlayer>().PlayVideo();
        }
        else
        {
            state = VideoPlayerHelper.MediaState.PLAYING;
        }
    }
}
