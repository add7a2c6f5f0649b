// Stand-in for Unity's Canvas, RectOffset, layout groups and ScrollRect: values kept, ScrollRect moves its content.
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public enum RenderMode
    {
        ScreenSpaceOverlay,
        ScreenSpaceCamera,
        WorldSpace
    }

    public sealed class Canvas : Behaviour
    {
        public RenderMode renderMode { get; set; }
    }

    public class RectOffset
    {
        public RectOffset() { }
        public RectOffset(int left, int right, int top, int bottom)
        {
            this.left = left;
            this.right = right;
            this.top = top;
            this.bottom = bottom;
        }

        public int left { get; set; }
        public int right { get; set; }
        public int top { get; set; }
        public int bottom { get; set; }
    }
}

namespace UnityEngine.UI
{
    public abstract class LayoutGroup : UIBehaviour
    {
        RectOffset m_Padding = new RectOffset();

        public RectOffset padding
        {
            get { return m_Padding; }
            set { m_Padding = value; }
        }
    }

    public class HorizontalLayoutGroup : LayoutGroup
    {
    }

    // A drag moves content's localPosition by the pointer's delta on the enabled axes (no elasticity or inertia).
    public class ScrollRect : UIBehaviour, IDragHandler
    {
        public RectTransform content { get; set; }
        public bool horizontal { get; set; } = true;
        public bool vertical { get; set; } = true;

        // 0 puts content's left edge at the view's, 1 its right edge: x = -value * (content width - view width),
        // widths from sizeDelta.
        public float horizontalNormalizedPosition
        {
            get
            {
                float range = HorizontalRange();
                return range > 0f ? -content.localPosition.x / range : 0f;
            }
            set
            {
                if (content != null)
                {
                    Vector3 p = content.localPosition;
                    content.localPosition = new Vector3(-value * HorizontalRange(), p.y, p.z);
                }
            }
        }

        float HorizontalRange()
        {
            RectTransform view = GetComponent<RectTransform>();
            if (content == null || view == null)
            {
                return 0f;
            }
            return Mathf.Max(0f, content.sizeDelta.x - view.sizeDelta.x);
        }

        public void OnDrag(PointerEventData eventData)
        {
            if (content == null || !IsActive())
            {
                return;
            }
            Vector2 d = eventData.delta;
            content.localPosition += new Vector3(horizontal ? d.x : 0f, vertical ? d.y : 0f, 0f);
        }
    }
}
