// Host side of the media stand-ins: asset bundles, shaders, the permission plug-in's answers and the movies played.
using System.Collections.Generic;

namespace UnityEngine
{
    public static partial class EngineHost
    {
        internal static readonly Dictionary<string, GameObject> bundles = new Dictionary<string, GameObject>();

        // Movies that Handheld.PlayFullScreenMovie played, in order.
        public static readonly List<string> PlayedMovies = new List<string>();

        // The user's answer to the next permission request ("success" when granted); null: ask and wait for AnswerPermission.
        public static string PermissionAnswer;

        // The object that waits for PluginCallBack, or null when no request is pending.
        public static string PendingPermission { get; private set; }

        // A WWW whose URL file name (without extension) is this name, or whose bytes read as this name, gives a bundle holding the prefab.
        public static void RegisterAssetBundle(string name, GameObject prefab)
        {
            bundles[name] = prefab;
        }

        // Shader.Find(name) then gives this shader; a few built-in names are known and supported already.
        public static Shader RegisterShader(string name, bool supported = true)
        {
            return Shader.Register(name, supported);
        }

        internal static void RequestPermission(string objectName, string method)
        {
            PendingPermission = objectName;
            Log("[Permission] " + method + " asked by " + objectName);
            if (PermissionAnswer != null)
            {
                AnswerPermission(PermissionAnswer);
            }
        }

        // The user answers the pending request: PluginCallBack(answer) goes to the object that asked.
        public static void AnswerPermission(string answer)
        {
            string target = PendingPermission;
            if (target == null)
            {
                Log("[Permission] no request is pending");
                return;
            }
            PendingPermission = null;
            Log("[Permission] answer " + answer + " to " + target);
            GameObject go = GameObject.Find(target);
            if (go == null)
            {
                Log("[Permission] " + target + " not found");
                return;
            }
            go.SendMessage("PluginCallBack", answer);
        }
    }
}
