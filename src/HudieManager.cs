/*
 * Drives a clickable butterfly model. It plays an intro clip, then an idle loop. On a click it
 * plays a touch clip, then a flying loop, and spawns a button prefab whose four butterfly children
 * tween out to marker positions. The camera glow effect is switched on at start, switched off on a
 * click through the Zhifaguang event, and switched back on when the DeleteHudieButton event
 * destroys the spawned prefab. Update polls clip progress to chain the clips.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class HudieManager : MonoBehaviour
{
    Animation anim;

    private GameObject myinstanceObject;

    void Start()
    {
        // The Animation is searched among the parent's children, so it may sit on a sibling object
        // rather than on this one.
        anim = transform.parent.GetComponentInChildren<Animation>();

        // Both handlers take a bool because they are registered on EventManager<bool>;
        // DeleteHudieButton ignores its argument.
        EventManager<bool>.AddEvent(EventType.Zhifaguang, CameraZhifaguang);
        EventManager<bool>.AddEvent(EventType.DeleteHudieButton, DeleteHudieButton);

        // Adds the flashing glow component before the camera effect is enabled on the next line.
        DieYongLight();

        CameraZhifaguang(true);
    }

    public void OnDestroy()
    {
        EventManager<bool>.RemoveEvent(EventType.DeleteHudieButton);
        EventManager<bool>.RemoveEvent(EventType.Zhifaguang);

        //解决当前模型发光，再变成平面成摄像机无法获取highlightingeffect组件
        if (Camera.main != null)
        {
            HighlightingEffect low = Camera.main.gameObject.GetComponent<HighlightingEffect>();
            if (low != null)
            {
                low.enabled = false;
            }
        }
    }

    /// <summary>
    /// A click is accepted while the idle loop plays, or once the intro clip has reached at least
    /// half of its length; otherwise the click does nothing.
    /// </summary>
    public void OnMouseDown()
    {
        //如果再播放常用动画的时候，可以点击
        if (anim.IsPlaying("chanyong_float_loop") || anim["onebank_start"].normalizedTime >= 0.5f)
        {
            anim.Play("onebank_touch");
            //飞蝶点击音效
            AudioManager.Instance.ClickHudie();
            // Raising Zhifaguang with false reaches CameraZhifaguang, which turns the camera glow
            // off while the touch sequence runs.
            EventManager<bool>.TriggerEvent(EventType.Zhifaguang, false);

        }
        return;
    }

    /// <summary>
    /// Chains clips by progress: the intro at 95% switches to the idle loop, and the touch clip at
    /// 98% switches to the flying loop and spawns the button prefab.
    /// </summary>
    public void Update()
    {
        //播放完开始播放常用动画
        if (anim.IsPlaying("onebank_start") && anim["onebank_start"].normalizedTime >= 0.95f)
        {
            // Once the idle loop runs, this return keeps it from being restarted every frame; it
            // also skips the touch check for that frame.
            if (anim.IsPlaying("chanyong_float_loop")) return;

            //播放循环的待机动画
            anim.Play("chanyong_float_loop");
        }
        if (anim.IsPlaying("onebank_touch") && anim["onebank_touch"].normalizedTime >= 0.98f)
        {
            // This guard means InstanceHudie runs only on the frame the flying loop is first
            // started.
            if (anim.IsPlaying("butterfly_loopfly")) return;


            anim.Play("butterfly_loopfly");

            InstanceHudie();
        }
    }
    private void DieYongLight()
    {
        CompoundObjectController compoundController = gameObject.GetComponent<CompoundObjectController>();
        //如果没有发光组件就添加上
        if (compoundController == null)
        {
            compoundController = gameObject.AddComponent<CompoundObjectController>();//发光组件
            // These flashing settings are applied only when the component is added here; an
            // existing controller keeps its own values.
            compoundController.flashingDelay = 0f;
            compoundController.flashingFrequency = 0.6f;
            compoundController.flashingStartColor = new Color32(255, 255, 255, 255);
            compoundController.flashingEndColor = new Color32(88,88,88,50);
        }
    }

    private void InstanceHudie()
    {
       
        Transform button = transform.parent.FindChild("button");

        // Any child under button means a prefab is already spawned, so a second touch spawns
        // nothing until DeleteHudieButton destroys it.
        if (button.childCount != 0) return;

        //实例化飞碟动画
        GameObject myObj = Resources.Load("hudietem") as GameObject;
        myinstanceObject = GameObject.Instantiate(myObj) as GameObject;
        // Both components are added only when both are missing; if just one is present, neither is
        // added.
        if (button.gameObject.GetComponent<RotationToCamera>() == null && button.gameObject.GetComponent<ButtonImage_Instance>() == null)
        {
            button.gameObject.AddComponent<RotationToCamera>();
            button.gameObject.AddComponent<ButtonImage_Instance>();
        }
        // Passing false keeps the prefab's local pose relative to button rather than its world
        // pose, and the scale is then forced to 0.003.
        myinstanceObject.transform.SetParent(button, false);
        myinstanceObject.transform.localScale = new Vector3(0.003f, 0.003f, 0.003f);

        StartCoroutine(ButtonAnim(myinstanceObject));
    }

    /// <summary>
    /// Starts one tween per pair hudie01..hudie04 to pos1..pos4, 0.2 s apart and 1 s long each, so
    /// the last starts at 0.6 s and ends at 1.6 s. Names are built as "hudie0" plus i, which only
    /// matches single-digit indices.
    /// </summary>
    private IEnumerator ButtonAnim(GameObject myinstanceObject)
    {
        for (int i = 1; i < 5; i++)
        {
            Transform hudie = myinstanceObject.transform.FindChild("hudie0" + i);

            Transform pos = myinstanceObject.transform.FindChild("pos" + i);

            Tweener tw = hudie.DOLocalMove(pos.localPosition, 1f);

            // OutElastic with 0.2 overshoots the marker and springs back onto it.
            tw.SetEase(Ease.OutElastic, 0.2f);

            hudie.localEulerAngles = new Vector3(90f, 0, 0);


            yield return new WaitForSeconds(0.2f);

        }
    }

    //顶替模型后删除飞碟按钮
    private void DeleteHudieButton(bool pamar)
    {
        // After this Destroy, button has no children again, so a later touch can spawn a new
        // prefab.
        Destroy(myinstanceObject);

        EventManager<bool>.TriggerEvent(EventType.Zhifaguang, true);

    }

    /// <summary>
    /// Public so it can serve as the Zhifaguang handler; it changes nothing when the main camera
    /// has no HighlightingEffect.
    /// </summary>
    public void CameraZhifaguang(bool faguang)
    {
        //飞蝶发光按钮
        HighlightingEffect high = Camera.main.transform.GetComponent<HighlightingEffect>();
        if (high != null)
        {
            high.enabled = faguang;
        }
    }
}
