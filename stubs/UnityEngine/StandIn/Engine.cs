// The Unity engine stand-in's player loop, which host/ drives: the scene's objects, the lifecycle
// messages in Unity's order (Awake and OnEnable when an object becomes active, Start before the first
// Update, Update/LateUpdate each frame, OnDisable/OnDestroy), Destroy at the end of the frame, scene
// loading through the host's builders, prefabs the host registers, and the log.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Object = UnityEngine.Object;

namespace StandIn
{
    public static class Engine
    {
        static readonly List<GameObject> s_Objects = new List<GameObject>();
        static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
        static readonly List<MonoBehaviour> s_PendingStart = new List<MonoBehaviour>();
        static readonly List<KeyValuePair<Object, float>> s_DestroyQueue = new List<KeyValuePair<Object, float>>();
        static int s_LoadDepth;
        static string s_PendingScene;
        static AsyncOperation s_PendingOperation;

        /// <summary>Scene builders by scene name; LoadScene runs one to fill the new scene.</summary>
        public static readonly Dictionary<string, Action> SceneBuilders = new Dictionary<string, Action>();

        /// <summary>Prefabs by Resources path, registered by the host.</summary>
        public static readonly Dictionary<string, Object> Prefabs = new Dictionary<string, Object>();

        /// <summary>Folder of the data files that Resources.Load reads.</summary>
        public static string ResourcesPath = Path.Combine(AppContext.BaseDirectory, "Resources");

        /// <summary>Folder behind Application.persistentDataPath (PlayerPrefs live there too).</summary>
        public static string DataPath = Path.Combine(AppContext.BaseDirectory, "PersistentData");

        /// <summary>Seconds of game time one frame lasts.</summary>
        public static float FrameTime = 0.02f;

        /// <summary>Set by Application.Quit.</summary>
        public static bool QuitRequested;

        /// <summary>What Application.internetReachability answers.</summary>
        public static NetworkReachability InternetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;

        /// <summary>The URLs Application.OpenURL was asked to open.</summary>
        public static readonly List<string> OpenedUrls = new List<string>();

        /// <summary>Every log line: message, stack trace, type.</summary>
        public static event Action<string, string, LogType> Log;

        /// <summary>True while new GameObjects are made as assets (prefabs) outside the scene.</summary>
        internal static bool CreatingAsset;

        public static string LoadedScene { get; private set; }

        /// <summary>Forgets everything: objects, timers, time, input, prefabs and builders stay registered.</summary>
        public static void Reset()
        {
            foreach (GameObject go in s_Objects)
            {
                go.m_Destroyed = true;
                foreach (Component c in go.m_Components) c.m_Destroyed = true;
            }
            s_Objects.Clear();
            s_Behaviours.Clear();
            s_PendingStart.Clear();
            s_DestroyQueue.Clear();
            s_LoadDepth = 0;
            s_PendingScene = null;
            s_PendingOperation = null;
            QuitRequested = false;
            InternetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
            OpenedUrls.Clear();
            LoadedScene = null;
            Scheduler.Reset();
            Physics.Reset();
            Time.Reset();
            Input.Reset();
            PlayerPrefs.Reload();
        }

        internal static void WriteLog(string message, string stackTrace, LogType type)
        {
            Action<string, string, LogType> log = Log;
            if (log != null) log(message, stackTrace, type);
            Application.RaiseLog(message, stackTrace, type);
        }

        // ---- objects -----------------------------------------------------------------------------

        internal static void Register(GameObject go) { s_Objects.Add(go); }

        /// <summary>The scene's live objects (DontDestroyOnLoad ones included), in creation order.</summary>
        public static IEnumerable<GameObject> SceneObjects()
        {
            for (int i = 0; i < s_Objects.Count; i++)
                if (!s_Objects[i].m_Destroyed) yield return s_Objects[i];
        }

        /// <summary>The scene's root objects.</summary>
        public static List<GameObject> Roots()
        {
            List<GameObject> roots = new List<GameObject>();
            foreach (GameObject go in SceneObjects())
                if (go.transform.m_Parent == null) roots.Add(go);
            return roots;
        }

        /// <summary>Makes a prefab: an object outside the scene whose components get no messages until cloned.</summary>
        public static GameObject NewPrefab(string name)
        {
            return new GameObject(name, true);
        }

        /// <summary>Runs the action with every GameObject it makes created as a prefab (outside the scene).</summary>
        public static void AsAsset(Action make)
        {
            bool before = CreatingAsset;
            CreatingAsset = true;
            try { make(); }
            finally { CreatingAsset = before; }
        }

        public static void RegisterPrefab(string path, Object prefab)
        {
            Prefabs[path] = prefab;
        }

        internal static void ComponentAdded(Component c)
        {
            if (c.m_GameObject.m_IsAsset) return;
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb != null) s_Behaviours.Add(mb);
            if (s_LoadDepth > 0) return;
            if (c.m_GameObject.activeInHierarchy) Activate(c);
        }

        static void Activate(Component c)
        {
            Behaviour b = c as Behaviour;
            if (b == null || b.m_Destroyed) return;
            MonoBehaviour mb = b as MonoBehaviour;
            if (mb != null && !mb.m_Awoken)
            {
                mb.m_Awoken = true;
                Messages.Call(mb, "Awake");
                if (mb.m_Destroyed || !mb.m_GameObject.activeInHierarchy) return;
            }
            if (!b.m_Enabled || b.m_Destroyed) return;
            if (mb == null) return;
            if (mb.m_EnableDelivered) return;
            mb.m_EnableDelivered = true;
            Messages.Call(mb, "OnEnable");
            if (!mb.m_Started && !mb.m_StartQueued)
            {
                mb.m_StartQueued = true;
                s_PendingStart.Add(mb);
            }
        }

        static void Deactivate(Component c)
        {
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb == null) return;
            Scheduler.StopAll(mb);
            if (!mb.m_EnableDelivered) return;
            mb.m_EnableDelivered = false;
            Messages.Call(mb, "OnDisable");
        }

        static void ActivateTree(GameObject go)
        {
            if (!go.m_ActiveSelf || go.m_Destroyed) return;
            foreach (Component c in go.m_Components.ToArray())
            {
                if (!go.activeInHierarchy) return;
                Activate(c);
            }
            foreach (Transform child in go.transform.m_Children.ToArray())
                if (go.activeInHierarchy) ActivateTree(child.m_GameObject);
        }

        static void DeactivateTree(GameObject go)
        {
            foreach (Component c in go.m_Components.ToArray()) Deactivate(c);
            foreach (Transform child in go.transform.m_Children.ToArray())
                if (child.m_GameObject.m_ActiveSelf) DeactivateTree(child.m_GameObject);
        }

        internal static void HierarchyActiveChanged(GameObject go, bool before)
        {
            if (go.m_IsAsset || go.m_Destroyed || s_LoadDepth > 0) return;
            bool after = go.activeInHierarchy;
            if (!before && after) ActivateTree(go);
            else if (before && !after) DeactivateTree(go);
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (b.m_GameObject == null || b.m_GameObject.m_IsAsset || s_LoadDepth > 0 || !b.m_GameObject.activeInHierarchy) return;
            if (b.m_Enabled) Activate(b);
            else
            {
                MonoBehaviour mb = b as MonoBehaviour;
                if (mb != null && mb.m_EnableDelivered)
                {
                    mb.m_EnableDelivered = false;
                    Messages.Call(mb, "OnDisable");
                }
            }
        }

        /// <summary>Defers Awake/OnEnable of what the action makes until it has ended, as a scene or a clone loads;
        /// a scene also gets its unset engine-typed fields filled (see Filler).</summary>
        internal static void Deferred(Action make, bool fill)
        {
            int first = s_Objects.Count;
            s_LoadDepth++;
            try
            {
                make();
                if (fill) Filler.Fill(s_Objects.GetRange(first, s_Objects.Count - first));
            }
            finally { s_LoadDepth--; }
            if (s_LoadDepth > 0) return;
            List<GameObject> made = s_Objects.GetRange(first, s_Objects.Count - first);
            HashSet<GameObject> madeSet = new HashSet<GameObject>(made);
            foreach (GameObject go in made)
            {
                Transform p = go.transform.m_Parent;
                if (p != null && madeSet.Contains(p.m_GameObject)) continue;
                if (go.activeInHierarchy) ActivateTree(go);
            }
        }

        // ---- destroy ------------------------------------------------------------------------------

        internal static void ScheduleDestroy(Object obj, float delay)
        {
            s_DestroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.m_Destroyed) return;
            GameObject go = obj as GameObject;
            if (go != null)
            {
                bool active = go.activeInHierarchy;
                DestroyTree(go, active);
                Transform parent = go.transform.m_Parent;
                if (parent != null) parent.m_Children.Remove(go.transform);
                return;
            }
            Component c = obj as Component;
            if (c != null)
            {
                if (c is Transform) { DestroyNow(c.m_GameObject); return; }
                if (c.m_GameObject.activeInHierarchy) Deactivate(c);
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb != null)
                {
                    if (mb.m_Awoken) Messages.Call(mb, "OnDestroy");
                    Scheduler.StopAll(mb);
                    Scheduler.CancelInvoke(mb, null);
                }
                c.m_Destroyed = true;
                c.m_GameObject.m_Components.Remove(c);
                return;
            }
            obj.m_Destroyed = true;
        }

        static void DestroyTree(GameObject go, bool active)
        {
            foreach (Component c in go.m_Components.ToArray())
            {
                if (active) Deactivate(c);
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb != null)
                {
                    if (mb.m_Awoken && !go.m_IsAsset) Messages.Call(mb, "OnDestroy");
                    Scheduler.StopAll(mb);
                    Scheduler.CancelInvoke(mb, null);
                }
                c.m_Destroyed = true;
            }
            go.m_Destroyed = true;
            foreach (Transform child in go.transform.m_Children.ToArray())
                DestroyTree(child.m_GameObject, active && child.m_GameObject.m_ActiveSelf);
        }

        static void RunDestroyQueue()
        {
            if (s_DestroyQueue.Count == 0) return;
            List<KeyValuePair<Object, float>> due = s_DestroyQueue.FindAll(e => e.Value <= Time.time + 1e-4f);
            s_DestroyQueue.RemoveAll(e => e.Value <= Time.time + 1e-4f);
            foreach (KeyValuePair<Object, float> e in due) DestroyNow(e.Key);
            Compact();
        }

        static void Compact()
        {
            s_Objects.RemoveAll(o => o.m_Destroyed);
            s_Behaviours.RemoveAll(b => b.m_Destroyed);
            s_PendingStart.RemoveAll(b => b.m_Destroyed);
        }

        // ---- scenes -------------------------------------------------------------------------------

        internal static AsyncOperation RequestScene(string name)
        {
            s_PendingScene = name;
            s_PendingOperation = new AsyncOperation();
            return s_PendingOperation;
        }

        /// <summary>Unloads the scene (all but the DontDestroyOnLoad objects) and builds the named one now.</summary>
        public static void LoadScene(string name)
        {
            Action builder;
            if (!SceneBuilders.TryGetValue(name, out builder))
            {
                Debug.LogError("Level '" + name + "' couldn't be loaded because it has not been added to the build settings.");
                return;
            }
            foreach (GameObject go in Roots())
                if (!go.m_DontDestroy) DestroyNow(go);
            Compact();
            LoadedScene = name;
            Deferred(builder, true);
        }

        // ---- the frame ----------------------------------------------------------------------------

        /// <summary>Runs one frame of FrameTime seconds.</summary>
        public static void Step()
        {
            Time.BeginFrame(FrameTime);
            RunStarts();
            if (Time.timeScale > 0f)
            {
                ForEachBehaviour("FixedUpdate");
                Physics.Simulate(Time.deltaTime, s_Objects);
                Scheduler.Resume(Scheduler.Phase.FixedUpdate);
            }
            ForEachBehaviour("Update");
            Scheduler.RunInvokes();
            Scheduler.Resume(Scheduler.Phase.Update);
            ForEachBehaviour("LateUpdate");
            GUILayout.Labels.Clear();
            ForEachBehaviour("OnGUI");
            Scheduler.Resume(Scheduler.Phase.EndOfFrame);
            RunDestroyQueue();
            Input.EndFrame();
            if (s_PendingScene != null)
            {
                string scene = s_PendingScene;
                AsyncOperation op = s_PendingOperation;
                s_PendingScene = null;
                s_PendingOperation = null;
                LoadScene(scene);
                op.m_IsDone = true;
            }
        }

        /// <summary>Runs frames until the given seconds of unscaled game time have passed.</summary>
        public static void Run(float seconds)
        {
            int frames = Math.Max(1, (int)Math.Round(seconds / FrameTime));
            for (int i = 0; i < frames && !QuitRequested; i++) Step();
        }

        static void RunStarts()
        {
            while (s_PendingStart.Count > 0)
            {
                MonoBehaviour[] batch = s_PendingStart.ToArray();
                s_PendingStart.Clear();
                foreach (MonoBehaviour mb in batch)
                {
                    mb.m_StartQueued = false;
                    if (mb.m_Destroyed || mb.m_Started) continue;
                    if (!mb.isActiveAndEnabled) continue;
                    mb.m_Started = true;
                    object result = Messages.Call(mb, "Start");
                    System.Collections.IEnumerator routine = result as System.Collections.IEnumerator;
                    if (routine != null) mb.StartCoroutine(routine);
                }
            }
        }

        static void ForEachBehaviour(string message)
        {
            int count = s_Behaviours.Count;
            for (int i = 0; i < count; i++)
            {
                MonoBehaviour mb = s_Behaviours[i];
                if (mb.m_Destroyed || !mb.m_Started || !mb.m_EnableDelivered) continue;
                Messages.Call(mb, message);
            }
        }

        /// <summary>Sends a message to every active behaviour, as Unity does for OnApplicationQuit.</summary>
        public static void Broadcast(string message, object arg = null)
        {
            foreach (MonoBehaviour mb in s_Behaviours.ToArray())
                if (!mb.m_Destroyed && mb.m_EnableDelivered) Messages.Send(mb, message, arg);
        }
    }
}
