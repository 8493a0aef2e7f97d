// Stand-in for the Unity engine: UnityEngine.Resources. Lookup of Load(path) for a type T:
// - GameObject: the prefab the host registered under path (Host.FindPrefab); a Component type:
//   that component on the registered prefab.
// - ScriptableObject subclass: a new instance filled by JsonUtility from Resources/<path>.json.
// - TextAsset: the file Resources/<path>.<any extension> (first by name).
// - other engine assets (Sprite, Texture2D, AudioClip, Font, Material, ...): a blank placeholder
//   named after the path's last part, since no binary asset exists here.
// Resources/ is the folder of that name beside the program (src/Resources is copied there).
// Loaded assets are cached per path and type, so loading twice gives the same object, as in Unity;
// null when nothing is found.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Resources
    {
        private static readonly Dictionary<(string, Type), Object> cache = new Dictionary<(string, Type), Object>();

        private static string Root => Path.Combine(AppContext.BaseDirectory, "Resources");

        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));

        private static Object Load(string path, Type type)
        {
            path = path.Replace('\\', '/').Trim('/');
            if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
            {
                GameObject prefab = StandIn.Host.FindPrefab(path);
                if (prefab == null || type == typeof(GameObject))
                {
                    return prefab;
                }
                return prefab.GetComponent(type);
            }
            if (cache.TryGetValue((path, type), out Object cached) && cached != null)
            {
                return cached;
            }
            Object asset = Create(path, type);
            if (asset != null)
            {
                asset.name = Path.GetFileName(path);
                cache[(path, type)] = asset;
            }
            return asset;
        }

        private static Object Create(string path, Type type)
        {
            string full = Path.Combine(Root, path);
            if (typeof(ScriptableObject).IsAssignableFrom(type))
            {
                string file = full + ".json";
                if (!File.Exists(file))
                {
                    return null;
                }
                string json = File.ReadAllText(file);
                return ScriptableObject.CreateInstance(type, so => JsonUtility.FromJsonOverwrite(json, so));
            }
            if (type == typeof(TextAsset))
            {
                string dir = Path.GetDirectoryName(full);
                string name = Path.GetFileName(full);
                if (!Directory.Exists(dir))
                {
                    return null;
                }
                string match = Directory.GetFiles(dir, name + ".*")
                    .Where(f => Path.GetFileNameWithoutExtension(f) == name)
                    .OrderBy(f => f, StringComparer.Ordinal)
                    .FirstOrDefault();
                return match == null ? null : new TextAsset(File.ReadAllBytes(match));
            }
            if (type.IsAbstract)
            {
                return null;
            }
            if (type == typeof(Material))
            {
                return new Material(Shader.Find("Standard"));
            }
            return (Object)Activator.CreateInstance(type, true);
        }

        /// <summary>Nothing is held beyond the cache here; the returned operation is already done.</summary>
        public static AsyncOperation UnloadUnusedAssets()
        {
            AsyncOperation op = new AsyncOperation();
            op.Complete();
            return op;
        }

        /// <summary>Host hook: forgets every loaded asset, so the next Load reads the files again.</summary>
        internal static void Reset()
        {
            cache.Clear();
        }
    }
}
