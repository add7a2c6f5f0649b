/*
 * Holds a set of RectTransform values and later copies them onto GifImageRectTransform.
 * InitRectTransform records the values and SetRectTransform applies them. Calling SetRectTransform
 * first applies zero vectors. SetRectDelta only stores a size in SizeVector2, and neither of the
 * other methods reads it.
 */
using UnityEngine;
using UnityEngine.UI;

public class GifRectTransMatch : MonoBehaviour {
    public RectTransform GifImageRectTransform;

    [HideInInspector]
    public Vector2 anchorMax,anchorMin,anchorpos,anchorpos3D,offeseMax,offsetMin,pivot,sizeDelta;
    [HideInInspector]
    public Rect rect;
	[HideInInspector]
	public Vector2 SizeVector2;

    float x, y, width, height;



    /// <summary>
    /// The rect field is built from x, y, width and height. Each vector argument then replaces the
    /// zero vector that was just assigned to its field.
    /// </summary>
    public void InitRectTransform(Vector2 anchorMax, Vector2 anchorMin, Vector2 anchorpos, Vector2 anchorpos3D, Vector2 offeseMax, Vector2 offsetMin, Vector2 pivot,Vector2 sizeDelta,Rect rect,float x,float y,float width,float height)
    {
        this.anchorMax = new Vector2();
        this.anchorMin = new Vector2();
        this.anchorpos = new Vector2();
        this.anchorpos3D = new Vector2();
        this.offeseMax = new Vector2();
        this.offsetMin = new Vector2();
        this.pivot = new Vector2();
        this.sizeDelta = new Vector2();
        this.rect = new Rect(x, y, width, height);
        this.anchorMax = anchorMax;
        this.anchorMin = anchorMin;
        this.anchorpos = anchorpos;
        this.anchorpos3D = anchorpos3D;
        this.offeseMax = offeseMax;
        this.offsetMin = offsetMin;
        this.pivot = pivot;
		this.sizeDelta = sizeDelta;
    }
	public void SetRectDelta(float x,float y)
	{
		SizeVector2 = new Vector2 (x, y);
	}

    public void SetRectTransform()
    {

        Debug.Log("-" + anchorMax + "-" + anchorMin
            + "-size" + sizeDelta);
        GifImageRectTransform.anchorMax = anchorMax;
        GifImageRectTransform.anchorMin = anchorMin;
        GifImageRectTransform.anchoredPosition = anchorpos;
        GifImageRectTransform.anchoredPosition3D = anchorpos3D;
        // Order matters: in Unity, setting offsetMax, offsetMin and sizeDelta moves the rect's
        // edges. These writes can therefore change the anchored position set just above, and
        // sizeDelta, written last, decides the final size.
        GifImageRectTransform.offsetMax = offeseMax;
        GifImageRectTransform.offsetMin = offsetMin;
        GifImageRectTransform.pivot = pivot;
        GifImageRectTransform.sizeDelta = sizeDelta;
      
    }

   
}
