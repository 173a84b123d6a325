// Stand-in for Unity's Resources and its asset types: TextAsset from the data files, placeholders for the art.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Resources
    {
        internal static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();

        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }
        public static Object Load(string path) { return Load(path, typeof(Object)); }

        // A data file at ResourcesRoot/<path>.xml|.txt|.json is a TextAsset; anything else is a placeholder named after the path.
        public static Object Load(string path, Type type)
        {
            var key = type.FullName + ":" + path;
            if (cache.TryGetValue(key, out var asset))
                return asset;
            var name = path.Substring(path.LastIndexOf('/') + 1);
            if (type == typeof(Object) || type == typeof(TextAsset))
                foreach (var ext in new[] { ".xml", ".txt", ".json" })
                {
                    var file = Path.Combine(Engine.ResourcesRoot, path + ext);
                    if (File.Exists(file))
                        return cache[key] = new TextAsset { name = name, text = File.ReadAllText(file) };
                }
            if (type == typeof(TextAsset))
                return null;
            // A missing asset gets a placeholder here, while Unity's Resources.Load returns null
            // when nothing is at the path.
            asset = type == typeof(Object) || type == typeof(GameObject) ? new GameObject(name, false, false) : (Object)Activator.CreateInstance(type, true);
            asset.name = name;
            return cache[key] = asset;
        }

        public static void UnloadUnusedAssets() { }
    }

    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }

    public class Texture : Object
    {
        public int width, height;
    }

    public class Texture2D : Texture
    {
        internal Texture2D() { }

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }
    }

    public sealed class Sprite : Object
    {
        /// <summary>
        /// Rect and pivot are ignored, and the sprite keeps only the texture's name.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return new Sprite { name = texture.name }; }
    }
}
