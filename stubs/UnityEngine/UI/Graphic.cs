// Stand-in for Unity's UI Graphic, its mesh (VertexHelper, UIVertex) and mesh effects: no drawing, the mesh is kept to read.
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public struct UIVertex
    {
        public Vector3 position;
        public Color32 color;
        public Vector2 uv0;
    }

    // Not a component here: a view of its Graphic's fade alpha (what CrossFadeAlpha moves).
    public sealed class CanvasRenderer
    {
        readonly UI.Graphic graphic;
        internal CanvasRenderer(UI.Graphic graphic) { this.graphic = graphic; }
        public float GetAlpha() { return graphic.FadeAlpha(); }
        public void SetAlpha(float alpha) { graphic.SetFadeAlpha(alpha); }
    }
}

namespace UnityEngine.UI
{
    public class VertexHelper
    {
        readonly List<UIVertex> m_Verts = new List<UIVertex>();
        readonly List<int> m_Indices = new List<int>();

        public int currentVertCount { get { return m_Verts.Count; } }
        public int currentIndexCount { get { return m_Indices.Count; } }

        public void Clear() { m_Verts.Clear(); m_Indices.Clear(); }
        public void AddVert(UIVertex v) { m_Verts.Add(v); }
        public void AddTriangle(int idx0, int idx1, int idx2) { m_Indices.Add(idx0); m_Indices.Add(idx1); m_Indices.Add(idx2); }
        public void PopulateUIVertex(ref UIVertex vertex, int i) { vertex = m_Verts[i]; }
        public void SetUIVertex(UIVertex vertex, int i) { m_Verts[i] = vertex; }

        // One vertex per index: a quad (0,1,2,3) streams as 0,1,2,2,3,0.
        public void GetUIVertexStream(List<UIVertex> stream)
        {
            stream.Clear();
            foreach (int i in m_Indices)
            {
                stream.Add(m_Verts[i]);
            }
        }
    }

    public abstract class Graphic : UIBehaviour
    {
        Color m_Color = Color.white;
        float m_FadeFrom = 1f, m_FadeTo = 1f, m_FadeStart, m_FadeDuration;
        bool m_FadeUnscaled;
        bool m_VertsDirty = true;
        List<UIVertex> m_Verts = new List<UIVertex>();

        public virtual Color color
        {
            get { return m_Color; }
            set { m_Color = value; SetVerticesDirty(); }
        }

        public RectTransform rectTransform { get { return GetComponent<RectTransform>(); } }

        /// <summary>
        /// Each get builds a new view object, so two reads are different instances. Unity returns
        /// the same cached CanvasRenderer component every time.
        /// </summary>
        public CanvasRenderer canvasRenderer { get { return new CanvasRenderer(this); } }

        // Moves canvasRenderer's alpha (not color.a) to alpha over duration seconds of game time.
        public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale)
        {
            m_FadeFrom = FadeAlpha();
            m_FadeTo = alpha;
            m_FadeUnscaled = ignoreTimeScale;
            m_FadeStart = FadeNow();
            m_FadeDuration = duration;
        }

        float FadeNow() { return m_FadeUnscaled ? Time.unscaledTime : Time.time; }

        internal float FadeAlpha()
        {
            return m_FadeDuration <= 0f ? m_FadeTo : Mathf.Lerp(m_FadeFrom, m_FadeTo, (FadeNow() - m_FadeStart) / m_FadeDuration);
        }

        internal void SetFadeAlpha(float alpha) { m_FadeFrom = m_FadeTo = alpha; m_FadeDuration = 0f; }

        public virtual void SetVerticesDirty() { m_VertsDirty = true; }

        void OnEnable() { SetVerticesDirty(); }

        // Host-facing: the mesh as last built (rebuilt first if something dirtied it), after the mesh effects.
        public List<UIVertex> vertices
        {
            get
            {
                if (m_VertsDirty)
                {
                    Rebuild();
                }
                return m_Verts;
            }
        }

        // Builds the mesh and runs it through every BaseMeshEffect on the object, as the canvas update does.
        public void Rebuild()
        {
            m_VertsDirty = false;
            VertexHelper vh = new VertexHelper();
            OnPopulateMesh(vh);
            foreach (Component c in GetComponents<Component>())
            {
                // Only BaseMeshEffect subclasses modify the mesh here. Unity calls ModifyMesh on
                // every component that implements IMeshModifier.
                BaseMeshEffect effect = c as BaseMeshEffect;
                if (effect == null)
                {
                    continue;
                }
                try
                {
                    effect.ModifyMesh(vh);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
            List<UIVertex> verts = new List<UIVertex>();
            UIVertex v = new UIVertex();
            for (int i = 0; i < vh.currentVertCount; i++)
            {
                vh.PopulateUIVertex(ref v, i);
                verts.Add(v);
            }
            m_Verts = verts;
        }

        protected virtual void OnPopulateMesh(VertexHelper vh)
        {
            // The base graphic yields an empty mesh here, so an Image has no vertices in this
            // stub. Unity's default builds one quad over the rect in the graphic's color.
            vh.Clear();
        }
    }

    public abstract class MaskableGraphic : Graphic
    {
    }

    public abstract class BaseMeshEffect : UIBehaviour
    {
        protected Graphic graphic { get { return GetComponent<Graphic>(); } }

        void OnEnable() { Dirty(); }
        void OnDisable() { Dirty(); }

        void Dirty()
        {
            Graphic g = graphic;
            if (g != null)
            {
                g.SetVerticesDirty();
            }
        }

        public abstract void ModifyMesh(VertexHelper vh);
    }
}
