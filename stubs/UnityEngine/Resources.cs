// Stand-in for Unity's Resources folder and text/font assets: files under Engine.ResourcesPath.
using System;
using System.IO;

namespace UnityEngine
{
    public static class Resources
    {
        /// <summary>A GameObject (or its component) from path.prefab.json, a TextAsset from path.json or path.txt; null if missing.</summary>
        public static Object Load(string path, Type systemTypeInstance)
        {
            if (systemTypeInstance == typeof(Object) || systemTypeInstance == typeof(GameObject)
                || typeof(Component).IsAssignableFrom(systemTypeInstance))
            {
                GameObject template = Prefab.Template(path);
                if (template != null)
                {
                    return typeof(Component).IsAssignableFrom(systemTypeInstance) ? template.GetComponent(systemTypeInstance) : template;
                }
            }
            if (systemTypeInstance.IsAssignableFrom(typeof(TextAsset)))
            {
                foreach (string ext in new[] { ".json", ".txt" })
                {
                    string file = Path.Combine(Engine.ResourcesPath, path + ext);
                    if (File.Exists(file))
                    {
                        return new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(path) };
                    }
                }
            }
            return null;
        }

        public static AsyncOperation UnloadUnusedAssets()
        {
            // Returns an operation without unloading anything, whereas Unity frees assets that
            // nothing references.
            return new AsyncOperation();
        }
    }

    public class TextAsset : Object
    {
        private readonly string _Text;

        internal TextAsset(string text)
        {
            _Text = text;
        }

        public string text { get { return _Text; } }

        public override string ToString()
        {
            return _Text;
        }
    }

    public struct CharacterInfo
    {
        public int index;
    }

    public class Font : Object
    {
        public Font(string name)
        {
            this.name = name;
        }

        /// <summary>There is no glyph table here: every character counts as present.</summary>
        public bool GetCharacterInfo(char ch, out CharacterInfo info)
        {
            info = new CharacterInfo { index = ch };
            return true;
        }
    }
}
