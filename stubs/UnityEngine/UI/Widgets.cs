// Stand-in for Unity's UI widgets: Image, RawImage, Text, Selectable, Button, InputField (state only, no drawing).
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Image : MaskableGraphic
    {
        float m_FillAmount = 1f;

        public Sprite sprite { get; set; }

        public float fillAmount
        {
            get { return m_FillAmount; }
            set { m_FillAmount = Mathf.Clamp01(value); }
        }
    }

    public class RawImage : MaskableGraphic
    {
        public Texture texture { get; set; }
    }

    // Its mesh: one quad per character except line breaks, each fontSize square, left to right from (0,0)
    // downwards, a line break starting a new line fontSize lower; vertices top-left, top-right, bottom-right, bottom-left.
    public class Text : MaskableGraphic
    {
        string m_Text = "";
        int m_FontSize = 14;

        public virtual string text
        {
            get { return m_Text; }
            set
            {
                value = value ?? "";
                if (value == m_Text)
                {
                    return;
                }
                m_Text = value;
                SetVerticesDirty();
                // Here the mesh is rebuilt at once while the component is active. Unity's Text
                // only marks it dirty and builds it at the next canvas update.
                if (IsActive())
                {
                    Rebuild();
                }
            }
        }

        public int fontSize
        {
            get { return m_FontSize; }
            set { m_FontSize = value; SetVerticesDirty(); }
        }

        protected override void OnPopulateMesh(VertexHelper vh)
        {
            vh.Clear();
            Color32 c = color;
            float x = 0f, y = 0f, s = m_FontSize;
            foreach (char ch in m_Text)
            {
                if (ch == '\n')
                {
                    x = 0f;
                    y -= s;
                    continue;
                }
                if (ch == '\r')
                {
                    continue;
                }
                int n = vh.currentVertCount;
                vh.AddVert(Vert(x, y, c, 0f, 1f));
                vh.AddVert(Vert(x + s, y, c, 1f, 1f));
                vh.AddVert(Vert(x + s, y - s, c, 1f, 0f));
                vh.AddVert(Vert(x, y - s, c, 0f, 0f));
                vh.AddTriangle(n, n + 1, n + 2);
                vh.AddTriangle(n + 2, n + 3, n);
                x += s;
            }
        }

        static UIVertex Vert(float x, float y, Color32 c, float u, float v)
        {
            return new UIVertex { position = new Vector3(x, y, 0f), color = c, uv0 = new Vector2(u, v) };
        }
    }

    public class Selectable : UIBehaviour
    {
        bool m_Interactable = true;
        Graphic m_TargetGraphic;

        public bool interactable
        {
            get { return m_Interactable; }
            set { m_Interactable = value; }
        }

        // Unset, it is the object's own Graphic, as the editor assigns it when the component is added.
        public Graphic targetGraphic
        {
            get
            {
                if (m_TargetGraphic == null)
                {
                    m_TargetGraphic = GetComponent<Graphic>();
                }
                return m_TargetGraphic;
            }
            set { m_TargetGraphic = value; }
        }

        public Image image
        {
            get { return targetGraphic as Image; }
            set { targetGraphic = value; }
        }

        public virtual bool IsInteractable()
        {
            // Only the flag counts here. Unity's Selectable also requires every parent CanvasGroup
            // to allow interaction.
            return m_Interactable;
        }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        public class ButtonClickedEvent : UnityEvent { }

        ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick
        {
            get { return m_OnClick; }
            set { m_OnClick = value; }
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            // There is no mouse-button check here. Unity's Button ignores clicks made with any
            // button other than the left one.
            if (IsActive() && IsInteractable())
            {
                m_OnClick.Invoke();
            }
        }
    }

    public class InputField : Selectable
    {
        string m_Text = "";

        public int characterLimit { get; set; }

        public string text
        {
            get { return m_Text; }
            set
            {
                value = value ?? "";
                // Setting text here raises no onValueChanged event and applies no content-type
                // validation. Unity's InputField does both.
                m_Text = characterLimit > 0 && value.Length > characterLimit ? value.Substring(0, characterLimit) : value;
            }
        }
    }
}
