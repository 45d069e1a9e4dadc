// Stand-in for Unity's GameObject, written from the game's calls: components, active flags, tags,
// layers, messages and the Unity 4 shortcuts (renderer, collider, rigidbody...).
using System;
using System.Collections.Generic;
using System.Reflection;
using StandIn;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_Components = new List<Component>();
        internal Transform m_Transform;
        internal bool m_ActiveSelf = true;
        internal bool m_IsAsset;
        internal bool m_DontDestroy;
        string m_Tag = "Untagged";

        /// <summary>
        /// A plain field takes any int in this stub, unlike Unity, where the layer property logs an
        /// error for a value outside 0 to 31.
        /// </summary>
        public int layer;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name) : this(name, Engine.CreatingAsset) { }

        public GameObject(string name, params Type[] components) : this(name)
        {
            foreach (Type t in components) AddComponent(t);
        }

        internal GameObject(string name, bool asset)
        {
            this.name = name;
            m_IsAsset = asset;
            m_Transform = new Transform();
            m_Transform.m_GameObject = this;
            m_Components.Add(m_Transform);
            if (!asset) Engine.Register(this);
        }

        public GameObject gameObject { get { return this; } }

        public Transform transform { get { return m_Transform; } }

        /// <summary>
        /// Any string is taken as a tag here, and CompareTag and FindWithTag just compare strings,
        /// unlike Unity, which throws when a tag is set that the project does not define.
        /// </summary>
        public string tag
        {
            get { return m_Tag; }
            set { m_Tag = value; }
        }

        public bool activeSelf { get { return m_ActiveSelf; } }

        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = m_Transform; t != null; t = t.m_Parent)
                    if (!t.m_GameObject.m_ActiveSelf) return false;
                return !m_Destroyed;
            }
        }

        public bool active { get { return activeInHierarchy; } set { SetActive(value); } }

        internal bool InScene { get { return !m_IsAsset && !m_Destroyed; } }

        public void SetActive(bool value)
        {
            if (m_ActiveSelf == value) return;
            bool before = activeInHierarchy;
            m_ActiveSelf = value;
            Engine.HierarchyActiveChanged(this, before);
        }

        public bool CompareTag(string tag) { return m_Tag == tag; }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type componentType)
        {
            if (componentType == typeof(Transform)) return m_Transform;
            foreach (RequireComponent req in componentType.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (Type needed in new[] { req.m_Type0, req.m_Type1 })
                    if (needed != null && GetComponent(needed) == null) AddComponent(needed);
            Component c = (Component)Activator.CreateInstance(componentType, true);
            c.m_GameObject = this;
            m_Components.Add(c);
            Engine.ComponentAdded(c);
            return c;
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

        public Component GetComponent(Type type)
        {
            foreach (Component c in m_Components)
                if (!c.m_Destroyed && type.IsInstanceOfType(c)) return c;
            return null;
        }

        public Component GetComponent(string type)
        {
            foreach (Component c in m_Components)
                if (!c.m_Destroyed && c.GetType().Name == type) return c;
            return null;
        }

        public T[] GetComponents<T>()
        {
            List<T> list = new List<T>();
            foreach (Component c in m_Components)
                if (!c.m_Destroyed && c is T) list.Add((T)(object)c);
            return list.ToArray();
        }

        public Component[] GetComponents(Type type)
        {
            List<Component> list = new List<Component>();
            foreach (Component c in m_Components)
                if (!c.m_Destroyed && type.IsInstanceOfType(c)) list.Add(c);
            return list.ToArray();
        }

        public T GetComponentInChildren<T>() { return (T)(object)GetComponentInChildren(typeof(T)); }

        public Component GetComponentInChildren(Type type)
        {
            if (!activeInHierarchy) return null;
            Component c = GetComponent(type);
            if (c != null) return c;
            foreach (Transform child in m_Transform.m_Children)
            {
                c = child.m_GameObject.GetComponentInChildren(type);
                if (c != null) return c;
            }
            return null;
        }

        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            List<T> list = new List<T>();
            CollectInChildren(list, includeInactive);
            return list.ToArray();
        }

        void CollectInChildren<T>(List<T> list, bool includeInactive)
        {
            if (!includeInactive && !m_ActiveSelf) return;
            foreach (Component c in m_Components)
                if (!c.m_Destroyed && c is T) list.Add((T)(object)c);
            foreach (Transform child in m_Transform.m_Children)
                child.m_GameObject.CollectInChildren(list, includeInactive);
        }

        /// <summary>
        /// Components on inactive objects are returned here too, unlike Unity, whose
        /// GetComponentInParent without includeInactive returns only components on active objects.
        /// </summary>
        public T GetComponentInParent<T>()
        {
            for (Transform t = m_Transform; t != null; t = t.m_Parent)
            {
                T c = t.m_GameObject.GetComponent<T>();
                if (c != null) return c;
            }
            return default(T);
        }

        public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }

        public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }

        public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }

        /// <summary>
        /// This stub sends to every live MonoBehaviour on the object whether or not it is active,
        /// unlike Unity, which sends no message to inactive objects.
        /// </summary>
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            bool received = false;
            foreach (Component c in m_Components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb == null || mb.m_Destroyed) continue;
                if (Messages.Send(mb, methodName, value)) received = true;
            }
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        public void BroadcastMessage(string methodName, object parameter = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            // Each object is sent the message with DontRequireReceiver, and options only travels
            // down to the children, so no "has no receiver" error is ever logged here, unlike
            // Unity, which logs one under RequireReceiver when nothing in the hierarchy receives
            // it.
            SendMessage(methodName, parameter, SendMessageOptions.DontRequireReceiver);
            foreach (Transform child in m_Transform.m_Children.ToArray())
                if (child.m_GameObject.activeInHierarchy)
                    child.m_GameObject.BroadcastMessage(methodName, parameter, options);
        }

        public static GameObject Find(string name)
        {
            foreach (GameObject go in Engine.SceneObjects())
            {
                if (!go.activeInHierarchy) continue;
                if (name.IndexOf('/') < 0)
                {
                    if (go.name == name) return go;
                }
                else if (go.m_Transform.m_Parent == null)
                {
                    string path = name.TrimStart('/');
                    int slash = path.IndexOf('/');
                    if (go.name != path.Substring(0, slash)) continue;
                    Transform t = go.m_Transform.Find(path.Substring(slash + 1));
                    if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
                }
            }
            return null;
        }

        public static GameObject FindGameObjectWithTag(string tag) { return FindWithTag(tag); }

        public static GameObject FindWithTag(string tag)
        {
            foreach (GameObject go in Engine.SceneObjects())
                if (go.activeInHierarchy && go.m_Tag == tag) return go;
            return null;
        }

        public Renderer renderer { get { return GetComponent<Renderer>(); } }
        public Collider collider { get { return GetComponent<Collider>(); } }
        public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
        public Animation animation { get { return GetComponent<Animation>(); } }
        public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }
        public AudioSource audio { get { return GetComponent<AudioSource>(); } }
        public Camera camera { get { return GetComponent<Camera>(); } }
    }

    public enum SendMessageOptions
    {
        RequireReceiver = 0,
        DontRequireReceiver = 1,
    }
}
