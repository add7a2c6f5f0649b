// Stand-in for Unity's AssetBundle: a downloaded bundle hands out the prefab that the host registered under the bundle's name.
using System;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public class AssetBundle : Object
    {
        private GameObject prefab;

        // The bundle is named by the URL's file name without extension; failing that, by the
        // downloaded bytes read as UTF-8 text (a cached copy is saved under another file name).
        internal static AssetBundle ForDownload(string url, byte[] bytes)
        {
            string file = url;
            int cut = file.IndexOfAny(new[] { '?', '#' });
            if (cut >= 0)
            {
                file = file.Substring(0, cut);
            }
            file = Path.GetFileNameWithoutExtension(file.Substring(file.LastIndexOf('/') + 1));
            GameObject found;
            if (!EngineHost.bundles.TryGetValue(file, out found) && bytes != null && bytes.Length < 256)
            {
                file = Encoding.UTF8.GetString(bytes).Trim('\uFEFF', ' ', '\r', '\n', '\t');
                EngineHost.bundles.TryGetValue(file, out found);
            }
            if (found == null)
            {
                Debug.LogError("The AssetBundle '" + url + "' can't be loaded because it is not a valid AssetBundle.");
                return null;
            }
            return new AssetBundle { name = file, prefab = found };
        }

        public Object mainAsset { get { return prefab; } }

        // Asset names match the registered name or the prefab's name, case-insensitively as in Unity.
        public Object LoadAsset(string name, Type type)
        {
            if (prefab == null || name == null || (type != null && !type.IsInstanceOfType(prefab)))
            {
                return null;
            }
            string asked = Path.GetFileNameWithoutExtension(name);
            return string.Equals(asked, this.name, StringComparison.OrdinalIgnoreCase)
                || string.Equals(asked, prefab.name, StringComparison.OrdinalIgnoreCase) ? prefab : null;
        }

        public Object LoadAsset(string name)
        {
            return LoadAsset(name, typeof(Object));
        }

        public T LoadAsset<T>(string name) where T : Object
        {
            return LoadAsset(name, typeof(T)) as T;
        }

        public AssetBundleRequest LoadAssetAsync(string name, Type type)
        {
            return new AssetBundleRequest(LoadAsset(name, type));
        }

        public AssetBundleRequest LoadAssetAsync(string name)
        {
            return LoadAssetAsync(name, typeof(Object));
        }

        // The prefab belongs to the host's registry, so unloading never destroys it.
        public void Unload(bool unloadAllLoadedObjects)
        {
            prefab = null;
        }
    }

    public class AssetBundleRequest : AsyncOperation
    {
        internal AssetBundleRequest(Object asset)
        {
            this.asset = asset;
            done = true;
        }

        public Object asset { get; private set; }
    }
}
