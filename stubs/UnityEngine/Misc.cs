// Stand-ins for the rest of the Unity API the game calls: WWW over HttpClient (or file://; a host named in
// WWW.Hosts is reached at the stand-in address given there, as a hosts file would send it), the immediate
// mode GUI the debug window draws with (it records its labels), and the Android bridge, which is a plain
// device stand-in answering empty values (it records the Java methods called and runs the runnables it is
// handed, as runOnUiThread would).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : IDisposable
    {
        static readonly HttpClient s_Client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
        readonly Task<byte[]> m_Task;
        string m_Error;
        byte[] m_Bytes = new byte[0];
        bool m_Done;

        /// <summary>Host names that resolve to a stand-in on this machine ("www.example.com" -> "127.0.0.1:port").</summary>
        public static readonly Dictionary<string, string> Hosts = new Dictionary<string, string>();

        public WWW(string url)
        {
            this.url = url;
            if (url.StartsWith("file://")) m_Task = Task.FromResult(File.ReadAllBytes(url.Substring(7)));
            else m_Task = s_Client.GetByteArrayAsync(Resolve(url));
        }

        static string Resolve(string url)
        {
            Uri uri = new Uri(url);
            string hostPort;
            if (!Hosts.TryGetValue(uri.Host, out hostPort)) return url;
            return uri.Scheme + "://" + hostPort + uri.PathAndQuery;
        }

        public string url { get; private set; }

        readonly int m_StartFrame = Time.frameCount;

        /// <summary>False until a frame has gone by and the answer is in; a coroutine that yields the request
        /// waits for the answer, so runs repeat exactly.</summary>
        public bool isDone
        {
            get
            {
                if (!m_Done && m_Task.IsCompleted && Time.frameCount > m_StartFrame) Finish();
                return m_Done;
            }
        }

        internal void Finish()
        {
            if (m_Done) return;
            try
            {
                m_Bytes = m_Task.GetAwaiter().GetResult();
            }
            catch (Exception e)
            {
                m_Error = e.GetBaseException().Message;
                if (string.IsNullOrEmpty(m_Error)) m_Error = "request failed";
            }
            m_Done = true;
        }

        public string error { get { return isDone ? m_Error : null; } }
        public byte[] bytes { get { return isDone ? m_Bytes : new byte[0]; } }
        public string text { get { return System.Text.Encoding.UTF8.GetString(bytes); } }
        public int size { get { return bytes.Length; } }
        public float progress { get { return isDone ? 1f : 0f; } }

        public Texture2D texture
        {
            get
            {
                Texture2D t = new Texture2D(2, 2);
                t.LoadImage(bytes);
                return t;
            }
        }

        public void Dispose() { }
    }

    public class GUILayoutOption
    {
        internal float m_Value;
    }

    public static class GUI
    {
        public delegate void WindowFunction(int id);

        public static Color color { get; set; } = Color.white;

    }

    public static class GUILayout
    {
        /// <summary>The labels drawn in this frame's OnGUI pass, in order.</summary>
        public static readonly List<string> Labels = new List<string>();

        public static GUILayoutOption Width(float width) { return new GUILayoutOption { m_Value = width }; }
        public static GUILayoutOption Height(float height) { return new GUILayoutOption { m_Value = height }; }

        public static Rect Window(int id, Rect screenRect, GUI.WindowFunction func, string text, params GUILayoutOption[] options)
        {
            func(id);
            return screenRect;
        }

        public static Vector2 BeginScrollView(Vector2 scrollPosition, params GUILayoutOption[] options) { return scrollPosition; }
        public static void EndScrollView() { }
        public static void Label(string text, params GUILayoutOption[] options) { Labels.Add(text); }
    }

    /// <summary>Plain device stand-in: no Java VM here, every call answers an empty value.</summary>
    public class AndroidJavaObject : IDisposable
    {
        /// <summary>The Java methods called (Call), oldest first.</summary>
        public static readonly List<string> Calls = new List<string>();

        public AndroidJavaObject(string className, params object[] args) { }

        public void Call(string methodName, params object[] args)
        {
            Calls.Add(methodName);
            foreach (object arg in args)
            {
                AndroidJavaRunnable runnable = arg as AndroidJavaRunnable;
                if (runnable != null) runnable();
            }
        }
        public T Call<T>(string methodName, params object[] args) { return Empty<T>(); }
        public void CallStatic(string methodName, params object[] args) { }
        public T CallStatic<T>(string methodName, params object[] args) { return Empty<T>(); }
        public T Get<T>(string fieldName) { return Empty<T>(); }
        public T GetStatic<T>(string fieldName) { return Empty<T>(); }

        static T Empty<T>()
        {
            if (typeof(T) == typeof(string)) return (T)(object)"";
            if (typeof(AndroidJavaObject).IsAssignableFrom(typeof(T))) return (T)(object)new AndroidJavaObject("java.lang.Object");
            return default(T);
        }
        public IntPtr GetRawObject() { return IntPtr.Zero; }
        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }

    public delegate void AndroidJavaRunnable();
}
