// Stand-in for Unity's Resources, TextAsset and ScriptableObject. Load finds, in this order: a prefab the
// host registered for the path; a data file under the Resources folder (a TextAsset, or a ScriptableObject
// filled from JSON when the caller asks for that type or the JSON names it in "m_Script"); else a blank
// placeholder, since the game's art is not here.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.Json;
using StandIn;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly Dictionary<string, Object> s_Placeholders = new Dictionary<string, Object>();

        public static Object Load(string path) { return Load(path, typeof(Object)); }

        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

        public static Object Load(string path, Type systemTypeInstance)
        {
            Object registered;
            if (Engine.Prefabs.TryGetValue(path, out registered)) return registered;
            string file = FindFile(path);
            if (file != null) return LoadFile(path, file, systemTypeInstance);
            if (systemTypeInstance == typeof(TextAsset) || typeof(ScriptableObject).IsAssignableFrom(systemTypeInstance)) return null;
            Object blank;
            string key = systemTypeInstance.FullName + ":" + path;
            if (!s_Placeholders.TryGetValue(key, out blank))
            {
                string name = path.Substring(path.LastIndexOf('/') + 1);
                if (systemTypeInstance == typeof(Object) || systemTypeInstance == typeof(GameObject)) blank = Engine.NewPrefab(name);
                else blank = (Object)Activator.CreateInstance(systemTypeInstance, true);
                blank.name = name;
                s_Placeholders[key] = blank;
            }
            return blank;
        }

        static string FindFile(string path)
        {
            string full = Path.Combine(Engine.ResourcesPath, path.Replace('/', Path.DirectorySeparatorChar));
            string dir = Path.GetDirectoryName(full);
            if (!Directory.Exists(dir)) return null;
            string name = Path.GetFileName(full);
            foreach (string f in Directory.GetFiles(dir))
                if (Path.GetFileNameWithoutExtension(f) == name || Path.GetFileName(f) == name) return f;
            return null;
        }

        static Object LoadFile(string path, string file, Type type)
        {
            byte[] bytes = File.ReadAllBytes(file);
            string text = Encoding.UTF8.GetString(bytes).TrimStart('\uFEFF');
            Object asset;
            Type script = typeof(ScriptableObject).IsAssignableFrom(type) ? type : ScriptOf(text);
            if (script != null)
            {
                asset = ScriptableObject.CreateInstance(script);
                using (JsonDocument doc = JsonDocument.Parse(text)) JsonFill.Fill(asset, doc.RootElement);
            }
            else asset = new TextAsset { m_Text = text, m_Bytes = bytes };
            asset.name = Path.GetFileName(path);
            return type.IsInstanceOfType(asset) ? asset : null;
        }

        static Type ScriptOf(string text)
        {
            if (!text.StartsWith("{")) return null;
            try
            {
                using (JsonDocument doc = JsonDocument.Parse(text))
                {
                    JsonElement s;
                    if (doc.RootElement.TryGetProperty("m_Script", out s)) return JsonFill.FindType(s.GetString());
                }
            }
            catch (JsonException) { }
            return null;
        }

        /// <summary>
        /// Does nothing and returns void here, where Unity frees unreferenced assets and returns an
        /// AsyncOperation.
        /// </summary>
        public static void UnloadUnusedAssets() { }
    }

    public class TextAsset : Object
    {
        internal string m_Text = "";
        internal byte[] m_Bytes = new byte[0];

        public string text { get { return m_Text; } }
        public byte[] bytes { get { return m_Bytes; } }
    }

    public class ScriptableObject : Object
    {
        public static ScriptableObject CreateInstance(Type type)
        {
            // Only runs the constructor; Unity's CreateInstance also calls Awake and OnEnable.
            return (ScriptableObject)Activator.CreateInstance(type, true);
        }

        public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }
    }
}
