/*
 * Snaps a horizontally scrolled content rect to 1080-wide pages at local x 0, -1080, -2160 and
 * -3240 when a drag ends. OnBeginDrag records the start x and time. OnEndDrag compares them with
 * the end x, picks a target page from where the drag ended, its direction and a speed measure,
 * then tweens there with an out-circ ease. Disabling resets the scroll to the start.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using DG.Tweening;

public class ScrollView : MonoBehaviour,IEndDragHandler,IBeginDragHandler
{
    ScrollRect scrollRect;
    public RectTransform rectTransform;
    float rectTransformBeginPosX;
    float beginTime;

    /// <summary>
    /// Base snap duration in seconds; it is scaled by the distance still to cover, with half a page
    /// (540) counting as 1.
    /// </summary>
    public float doTweenTime = 0.25f;
    /// <summary>
    /// Threshold for the speed measure; above it, a drag that ends short of halfway still moves on
    /// a page.
    /// </summary>
    public float speedDelta = 1200f;



    void Start()
    {
        scrollRect = transform.GetComponent<ScrollRect>();
    }



    void OnDisable()
    {
        // Setting the normalized position to 0 puts the view back on the first page, so it reopens
        // there.
        scrollRect.horizontalNormalizedPosition = 0f;
    }

    public void OnBeginDrag(PointerEventData data)
    {
        rectTransformBeginPosX = rectTransform.GetComponent<RectTransform>().localPosition.x;
        beginTime = Time.time;
    }

    public void OnEndDrag(PointerEventData data)
    {
        float rectTransformEndPosX = rectTransform.GetComponent<RectTransform>().localPosition.x;
        float delta = Mathf.Abs(rectTransformEndPosX - rectTransformBeginPosX);
        // normalDelta is the drag distance as a share of 540, folded back past 540. A 200 drag
        // gives 200/540 ≈ 0.37, and a 700 drag gives (1080-700)/540 ≈ 0.70.
        float normalDelta = (delta > 540f ? (1080f - delta) : delta) / 540f;
        float endTime = Time.time;

        // This is distance over squared time, not a true velocity. 300 units in 0.2 s gives 7500,
        // which counts as fast; 300 in 0.6 s gives about 833, which counts as slow. With equal
        // times, a nonzero delta gives infinity (fast) and a zero delta gives NaN (slow).
        float speed = delta / Mathf.Pow((endTime - beginTime), 2);

        // A falling x means the content moved left, toward later pages. The else branch covers
        // rightward drags and drags that end where they began.
        if (rectTransformEndPosX < (rectTransformBeginPosX))
        {
            #region left
            #region page1
            // If the drag ends in the first half of page 1, a fast drag goes on to page 2 and a
            // slow one snaps back to 0. The fast time uses the remaining distance: a delta of 300
            // gives 0.25 × 780/540 ≈ 0.36 s.
            if (rectTransformEndPosX >= -540f)      //page1 right, go to page2
            {
                if (speed > speedDelta)
                {
                    rectTransform.DOLocalMove(new Vector3(-1080f, 0f, 0f), doTweenTime * (1080f - delta) / 540f).SetEase(Ease.OutCirc);
                }
                else
                {
                    rectTransform.DOLocalMove(new Vector3(0f, 0f, 0f), doTweenTime * normalDelta).SetEase(Ease.OutCirc);
                }
            }
            else if (rectTransformEndPosX < -540f && rectTransformEndPosX >= -1080f)
            {
                // Past the halfway mark, the drag always continues to the next page, whatever its
                // speed.
                rectTransform.DOLocalMove(new Vector3(-1080f, 0f, 0f), doTweenTime * normalDelta).SetEase(Ease.OutCirc);
            }
            #endregion
            #region page2
            else if (rectTransformEndPosX < -1080f && rectTransformEndPosX >= -1620f)   //page2 right , go to page2
            {
                // Same rule one page further on: a fast drag reaches -2160, and a slow one returns
                // to -1080.
                if (speed > speedDelta)
                {
                    rectTransform.DOLocalMove(new Vector3(-2160f, 0f, 0f), doTweenTime * (1080f - delta) / 540f).SetEase(Ease.OutCirc);
                }
                else
                {
                    rectTransform.DOLocalMove(new Vector3(-1080f, 0f, 0f), doTweenTime * normalDelta).SetEase(Ease.OutCirc);
                }

            }
            else if (rectTransformEndPosX < -1620f && rectTransformEndPosX >= -2160f)
            {
                rectTransform.DOLocalMove(new Vector3(-2160f, 0f, 0f), doTweenTime * normalDelta).SetEase(Ease.OutCirc);
            }
            #endregion
            #region page3
            else if (rectTransformEndPosX < -2160f && rectTransformEndPosX >= -2700f)       //page3 right, go to page 3
            {
                if (speed > speedDelta)
                {
                    rectTransform.DOLocalMove(new Vector3(-3240f, 0f, 0f), doTweenTime * (1080f - delta) / 540f).SetEase(Ease.OutCirc);
                }
                else
                {
                    rectTransform.DOLocalMove(new Vector3(-2160f, 0f, 0f), doTweenTime * normalDelta).SetEase(Ease.OutCirc);
                }
            }
            else if (rectTransformEndPosX < -2700f)         //page3 left, go to page4
            {
                // Anything beyond -2700 snaps to -3240, the last page; no target lies past it.
                rectTransform.DOLocalMove(new Vector3(-3240f, 0f, 0f), doTweenTime * normalDelta).SetEase(Ease.OutCirc);
            }
            #endregion
            #endregion

        }
        else
        {
            #region right
            #region page1
            // Moving right mirrors the left branch. In a page's near half the content returns to
            // that page. In the far half, a slow drag snaps forward again, and a fast drag goes
            // back to the earlier page.
            if (rectTransformEndPosX >= -540f)          //page1 left, go to page1
            {
                rectTransform.DOLocalMove(new Vector3(0f, 0f, 0f), doTweenTime * normalDelta).SetEase(Ease.OutCirc);
            }
            else if (rectTransformEndPosX < -540f && rectTransformEndPosX >= -1080f)        //page1 right, go to page2
            {
                if (speed > speedDelta)
                {
                    // A fast rightward drag from the far half of page 1 returns to 0.
                    rectTransform.DOLocalMove(new Vector3(0f, 0f, 0f), doTweenTime * (1080f - delta) / 540f).SetEase(Ease.OutCirc);
                }
                else
                {
                    rectTransform.DOLocalMove(new Vector3(-1080f, 0f, 0f), doTweenTime * normalDelta).SetEase(Ease.OutCirc);
                }
            }
            #endregion
            #region page2
            else if (rectTransformEndPosX < -1080f && rectTransformEndPosX >= -1620f)       //page2 left, go to page2
            {
                rectTransform.DOLocalMove(new Vector3(-1080f, 0f, 0f), doTweenTime * normalDelta).SetEase(Ease.OutCirc);
            }
            else if (rectTransformEndPosX < -1620f && rectTransformEndPosX >= -2160f)       //page2 right, go to page3
            {
                if (speed > speedDelta)
                {
                    // A fast drag here returns to -1080; a slow one snaps on to -2160.
                    rectTransform.DOLocalMove(new Vector3(-1080f, 0f, 0f), doTweenTime * (1080f - delta) / 540f).SetEase(Ease.OutCirc);
                }
                else
                {
                    rectTransform.DOLocalMove(new Vector3(-2160f, 0f, 0f), doTweenTime * normalDelta).SetEase(Ease.OutCirc);
                }
            }
            #endregion
            #region page3
            else if (rectTransformEndPosX < -2160f && rectTransformEndPosX >= -2700f)      //page3 left, page3
            {
                rectTransform.DOLocalMove(new Vector3(-2160f, 0f, 0f), doTweenTime * normalDelta).SetEase(Ease.OutCirc);
            }
            else if (rectTransformEndPosX < -2700f)     //page3 right, page4
            {
                if (speed > speedDelta)
                {
                    // Beyond -2700, a fast rightward drag returns to -2160; otherwise the content
                    // stays on the last page at -3240.
                    rectTransform.DOLocalMove(new Vector3(-2160f, 0f, 0f), doTweenTime * (1080f - delta) / 540f).SetEase(Ease.OutCirc);
                }
                else
                {
                    rectTransform.DOLocalMove(new Vector3(-3240f, 0f, 0f), doTweenTime * normalDelta).SetEase(Ease.OutCirc);
                }
            }
            #endregion
            #endregion
        }
    }
}
