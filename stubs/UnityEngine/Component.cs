// Stand-in for Unity's Component and Behaviour, written from the game's calls: the owner object, the
// lookups that go through it, messages, and the Unity 4 shortcut properties.
using System;
using StandIn;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject m_GameObject;

        public GameObject gameObject { get { return m_GameObject; } }

        public Transform transform { get { return m_GameObject.m_Transform; } }

        public override string name
        {
            get { return m_GameObject != null ? m_GameObject.name : base.name; }
            set { if (m_GameObject != null) m_GameObject.name = value; else base.name = value; }
        }

        public string tag
        {
            get { return m_GameObject.tag; }
            set { m_GameObject.tag = value; }
        }

        public bool CompareTag(string tag) { return m_GameObject.CompareTag(tag); }

        public T GetComponent<T>() { return m_GameObject.GetComponent<T>(); }
        public Component GetComponent(Type type) { return m_GameObject.GetComponent(type); }
        public Component GetComponent(string type) { return m_GameObject.GetComponent(type); }
        public T[] GetComponents<T>() { return m_GameObject.GetComponents<T>(); }
        public Component[] GetComponents(Type type) { return m_GameObject.GetComponents(type); }
        public T GetComponentInChildren<T>() { return m_GameObject.GetComponentInChildren<T>(); }
        public Component GetComponentInChildren(Type type) { return m_GameObject.GetComponentInChildren(type); }
        public T[] GetComponentsInChildren<T>() { return m_GameObject.GetComponentsInChildren<T>(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return m_GameObject.GetComponentsInChildren<T>(includeInactive); }
        public T GetComponentInParent<T>() { return m_GameObject.GetComponentInParent<T>(); }

        public void SendMessage(string methodName) { m_GameObject.SendMessage(methodName); }
        public void SendMessage(string methodName, object value) { m_GameObject.SendMessage(methodName, value); }
        public void SendMessage(string methodName, object value, SendMessageOptions options) { m_GameObject.SendMessage(methodName, value, options); }
        public void BroadcastMessage(string methodName, object parameter = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) { m_GameObject.BroadcastMessage(methodName, parameter, options); }

        public Renderer renderer { get { return m_GameObject.renderer; } }
        public Collider collider { get { return m_GameObject.collider; } }
        public Rigidbody rigidbody { get { return m_GameObject.rigidbody; } }
        public Animation animation { get { return m_GameObject.animation; } }
        public ParticleSystem particleSystem { get { return m_GameObject.particleSystem; } }
        public AudioSource audio { get { return m_GameObject.audio; } }
        public Camera camera { get { return m_GameObject.camera; } }
    }

    public class Behaviour : Component
    {
        internal bool m_Enabled = true;

        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                if (m_Enabled == value) return;
                m_Enabled = value;
                Engine.EnabledChanged(this);
            }
        }

        public bool isActiveAndEnabled { get { return m_Enabled && m_GameObject != null && m_GameObject.activeInHierarchy; } }
    }

    /// <summary>
    /// This stub holds at most two required types, unlike Unity, whose RequireComponent also has a
    /// three-type constructor and field; GameObject.AddComponent here reads only m_Type0 and
    /// m_Type1.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0;
        public Type m_Type1;

        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
        public RequireComponent(Type requiredComponent, Type requiredComponent2) { m_Type0 = requiredComponent; m_Type1 = requiredComponent2; }
    }
}
