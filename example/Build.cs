// Helpers that build scene objects the way Unity's scene files would hold them: names, components, blank art.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Start
{
    public static class Build
    {
        // Roots built by the start (scene objects and prefabs), so that inactive objects can be found by path.
        public static readonly List<GameObject> Roots = new List<GameObject>();
        static Texture2D blank;

        public static Texture2D Blank
        {
            get
            {
                if (blank == null)
                {
                    blank = new Texture2D(4, 4) { name = "blank" };
                }
                return blank;
            }
        }

        public static Texture2D Tex(string name)
        {
            return new Texture2D(4, 4) { name = name };
        }

        public static Sprite Spr(string name)
        {
            Sprite s = Sprite.Create(Blank, new Rect(0, 0, 4, 4), new Vector2(0.5f, 0.5f));
            s.name = name;
            return s;
        }

        public static GameObject Go(string name, Transform parent, params Type[] types)
        {
            var go = new GameObject(name);
            if (parent != null)
            {
                go.transform.SetParent(parent, false);
            }
            else
            {
                Roots.Add(go);
            }
            foreach (Type t in types)
            {
                go.AddComponent(t);
            }
            return go;
        }

        public static GameObject Go(string name, GameObject parent, params Type[] types)
        {
            return Go(name, parent == null ? null : parent.transform, types);
        }

        public static T Add<T>(this GameObject go) where T : Component
        {
            return go.GetComponent<T>() ?? go.AddComponent<T>();
        }

        public static GameObject Off(this GameObject go)
        {
            go.SetActive(false);
            return go;
        }

        // A UI object: RectTransform plus the given components.
        public static GameObject Ui(string name, GameObject parent, params Type[] types)
        {
            GameObject go = Go(name, parent);
            go.AddComponent<RectTransform>();
            foreach (Type t in types)
            {
                go.AddComponent(t);
            }
            foreach (Image img in go.GetComponents<Image>())
            {
                img.sprite = Spr(name);
            }
            return go;
        }

        // A routed or overlay panel: its own Canvas, as the app's panels are.
        public static GameObject Panel(string name, GameObject parent, bool active, params Type[] types)
        {
            GameObject go = Ui(name, parent, new[] { typeof(Canvas) }.Concat(types).ToArray());
            go.SetActive(active);
            return go;
        }

        public static Text Txt(string name, GameObject parent, string text = "")
        {
            Text t = Ui(name, parent, typeof(Text)).GetComponent<Text>();
            t.text = text;
            return t;
        }

        public static Image Img(string name, GameObject parent)
        {
            return Ui(name, parent, typeof(Image)).GetComponent<Image>();
        }

        // A Button with its Image and a child "Text"; onClick calls what the scene wired to it.
        public static GameObject Btn(string name, GameObject parent, UnityAction onClick = null, string label = "")
        {
            GameObject go = Ui(name, parent, typeof(Image), typeof(Button));
            Txt("Text", go, label);
            if (onClick != null)
            {
                go.GetComponent<Button>().onClick.AddListener(onClick);
            }
            return go;
        }

        public static InputField Field(string name, GameObject parent)
        {
            GameObject go = Ui(name, parent, typeof(Image), typeof(InputField));
            Txt("Text", go);
            return go.GetComponent<InputField>();
        }

        // A blank 3D part: a renderer, and a box collider when it can be touched.
        public static GameObject Mesh(string name, GameObject parent, bool collider = false)
        {
            GameObject go = Go(name, parent, typeof(MeshFilter), typeof(MeshRenderer));
            go.GetComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Standard")) { mainTexture = Blank };
            if (collider)
            {
                go.AddComponent<BoxCollider>();
            }
            return go;
        }

        public static AnimationClip Clip(string name, float length, WrapMode mode = WrapMode.Once)
        {
            return new AnimationClip { name = name, length = length, wrapMode = mode };
        }

        public static Animation Anim(GameObject go, params AnimationClip[] clips)
        {
            Animation a = go.AddComponent<Animation>();
            foreach (AnimationClip c in clips)
            {
                a.AddClip(c, c.name);
            }
            a.clip = clips.FirstOrDefault();
            return a;
        }

        // Sets a private [SerializeField] field, as Unity's serializer does.
        public static void SetField(object target, string field, object value)
        {
            target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(target, value);
        }

        // The object at a path: an active one through GameObject.Find, else below the scene roots the start built,
        // inactive ones too, the path's first name matching a root or any object under one.
        public static GameObject Find(string path)
        {
            GameObject go = GameObject.Find(path);
            if (go != null)
            {
                return go;
            }
            Roots.RemoveAll(r => r == null);
            string[] parts = path.Split(new[] { '/' }, 2);
            var roots = Roots.Where(r => r.scene()).Select(r => r.transform).ToList();
            foreach (Transform t in roots.Concat(roots.SelectMany(Descendants)).Where(t => t.name == parts[0]))
            {
                Transform found = parts.Length > 1 ? t.Find(parts[1]) : t;
                if (found != null)
                {
                    return found.gameObject;
                }
            }
            return null;
        }

        static bool scene(this GameObject go)
        {
            return !Assets.Prefabs.Contains(go);
        }

        public static IEnumerable<Transform> Descendants(Transform t)
        {
            foreach (Transform c in t)
            {
                yield return c;
                foreach (Transform d in Descendants(c))
                {
                    yield return d;
                }
            }
        }

        public static string PathOf(Transform t)
        {
            return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;
        }
    }

    // Stand-in for the Animator that plays a sprite animation on an Image in Unity: from its first frame on
    // each enable, one frame every frameTime seconds, holding the last.
    public class SpriteFrames : MonoBehaviour
    {
        public Sprite[] frames = new Sprite[0];
        public float frameTime = 0.05f;
        float time;

        void OnEnable()
        {
            time = 0f;
            Show();
        }

        void Update()
        {
            time += Time.deltaTime;
            Show();
        }

        void Show()
        {
            Image image = GetComponent<Image>();
            if (image != null && frames.Length > 0)
            {
                image.sprite = frames[Mathf.Min(frames.Length - 1, Mathf.FloorToInt(time / frameTime))];
            }
        }
    }
}
