// Stand-in for Unity's Input, Physics raycasts, colliders and the camera's screen projection.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
    public enum KeyCode { None = 0, Escape = 27, Space = 32, Return = 13, Home = 278, Menu = 319, Mouse0 = 323 }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
        public int tapCount { get; set; }
    }

    public static class Input
    {
        internal static readonly List<Touch> touchList = new List<Touch>();
        internal static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        internal static bool mouseDown;
        public static Vector3 mousePosition { get; internal set; }
        public static bool multiTouchEnabled = true;

        public static int touchCount { get { return touchList.Count; } }
        public static Touch[] touches { get { return touchList.ToArray(); } }
        public static Touch GetTouch(int index) { return touchList[index]; }
        public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }
        /// <summary>
        /// Unlike Unity, which keeps GetKey true on every frame the key is held, this stub returns
        /// true only on the single frame the key was pressed, like GetKeyDown.
        /// </summary>
        public static bool GetKey(KeyCode key) { return keysDown.Contains(key); }
        /// <summary>
        /// This always returns false in this stub, unlike Unity, which reports the frame a key is
        /// released.
        /// </summary>
        public static bool GetKeyUp(KeyCode key) { return false; }
        public static bool GetMouseButtonDown(int button) { return button == 0 && mouseDown; }
        public static bool GetMouseButton(int button) { return button == 0 && mouseDown; }
        /// <summary>
        /// This always returns false in this stub, unlike Unity, which reports the frame the button
        /// is released.
        /// </summary>
        public static bool GetMouseButtonUp(int button) { return false; }
        public static bool anyKeyDown { get { return keysDown.Count > 0 || mouseDown; } }

        internal static void EndFrame()
        {
            touchList.Clear();
            keysDown.Clear();
            mouseDown = false;
            EngineHost.tapTarget = null;
        }
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public Transform transform { get { return collider == null ? null : collider.transform; } }
        public Vector3 point { get; internal set; }
        public float distance { get; internal set; }
    }

    public static class Physics
    {
        /// <summary>Hits the collider that the host's tap points at, when it is enabled and active.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = -1)
        {
            hitInfo = new RaycastHit();
            Collider c = EngineHost.TapCollider();
            if (c == null) return false;
            hitInfo = new RaycastHit { collider = c, point = c.transform.position, distance = Vector3.Distance(ray.origin, c.transform.position) };
            return true;
        }
        public static bool Raycast(Ray ray, float maxDistance = Mathf.Infinity)
        {
            return Raycast(ray, out _, maxDistance);
        }
        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance = Mathf.Infinity)
        {
            return Raycast(ray, out RaycastHit hit, maxDistance) ? new[] { hit } : new RaycastHit[0];
        }
    }

    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
    }
    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
    }
    public class SphereCollider : Collider { public float radius = 0.5f; }
    public class MeshCollider : Collider { }

    public enum CameraClearFlags { Skybox = 1, SolidColor = 2, Depth = 3, Nothing = 4 }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public float nearClipPlane = 0.3f, farClipPlane = 1000f;
        public bool orthographic;
        public float orthographicSize = 5f;
        public float depth;
        public int cullingMask = -1;
        public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
        public Color backgroundColor;

        public static Camera main
        {
            get
            {
                foreach (GameObject go in GameObject.FindGameObjectsWithTag("MainCamera"))
                {
                    var cam = go.GetComponent<Camera>();
                    if (cam != null && cam.enabled) return cam;
                }
                return null;
            }
        }

        float aspect { get { return (float)Screen.width / Screen.height; } }
        float tanHalf { get { return Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad); } }

        /// <summary>
        /// This always uses the perspective projection and ignores orthographic, unlike Unity.
        /// </summary>
        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (p - transform.position);
            float z = local.z == 0 ? 0.0001f : local.z;
            float nx = local.x / (z * tanHalf * aspect), ny = local.y / (z * tanHalf);
            return new Vector3((nx + 1) * 0.5f * Screen.width, (ny + 1) * 0.5f * Screen.height, local.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 s)
        {
            float nx = s.x / Screen.width * 2 - 1, ny = s.y / Screen.height * 2 - 1;
            Vector3 local = new Vector3(nx * s.z * tanHalf * aspect, ny * s.z * tanHalf, s.z);
            return transform.position + transform.rotation * local;
        }

        public Ray ScreenPointToRay(Vector3 s)
        {
            float nx = s.x / Screen.width * 2 - 1, ny = s.y / Screen.height * 2 - 1;
            Vector3 dir = transform.rotation * new Vector3(nx * tanHalf * aspect, ny * tanHalf, 1f);
            return new Ray(transform.position, dir);
        }
    }

    public static partial class EngineHost
    {
        internal static GameObject tapTarget;

        internal static Collider TapCollider()
        {
            if (tapTarget == null || !tapTarget.activeInHierarchy) return null;
            Collider c = tapTarget.GetComponent<Collider>();
            return c != null && c.enabled ? c : null;
        }

        /// <summary>A one-frame touch at the target's screen point; raycasts and OnMouseDown reach its collider.</summary>
        public static void Tap(GameObject target)
        {
            Camera cam = Camera.main;
            Vector3 screen = cam != null ? cam.WorldToScreenPoint(target.transform.position) : new Vector3(Screen.width / 2f, Screen.height / 2f, 0);
            Touch(new Vector2(screen.x, screen.y), TouchPhase.Began);
            tapTarget = target;
            Frame();
        }

        /// <summary>Puts a raw touch on the next frame.</summary>
        public static void Touch(Vector2 position, TouchPhase phase)
        {
            Input.touchList.Add(new UnityEngine.Touch { fingerId = Input.touchList.Count, position = position, phase = phase, tapCount = 1 });
            Input.mousePosition = new Vector3(position.x, position.y, 0);
            if (phase == TouchPhase.Began) Input.mouseDown = true;
        }

        /// <summary>A key pressed during the next frame (Back on Android is KeyCode.Escape).</summary>
        public static void KeyDown(KeyCode key)
        {
            Input.keysDown.Add(key);
            Frame();
        }

        static void DeliverTap()
        {
            Collider c = TapCollider();
            if (c == null) return;
            foreach (Component comp in c.gameObject.components.ToArray())
                if (comp is MonoBehaviour mb && mb.isActiveAndEnabled) Messages.Call(mb, "OnMouseDown");
        }
    }
}
