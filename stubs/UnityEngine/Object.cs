// Stand-in for Unity's UnityEngine.Object, written from the game's calls: names, the "destroyed
// equals null" comparison, Instantiate (clones a hierarchy with its components and remaps references
// that point inside the clone), Destroy at the end of the frame, DontDestroyOnLoad, FindObjectOfType.
using System;
using System.Collections.Generic;
using StandIn;

namespace UnityEngine
{
    public class Object
    {
        static int s_NextId;
        internal int m_InstanceId = ++s_NextId;
        internal bool m_Destroyed;
        string m_Name;

        public virtual string name
        {
            get { return m_Name; }
            set { m_Name = value; }
        }

        public int GetInstanceID() { return m_InstanceId; }

        /// <summary>
        /// Gives the short type name, as "Player (GameObject)"; Unity puts the full name, as
        /// "Player (UnityEngine.GameObject)".
        /// </summary>
        public override string ToString() { return name + " (" + GetType().Name + ")"; }

        public override bool Equals(object other) { return ReferenceEquals(this, other) || (other == null && m_Destroyed); }

        public override int GetHashCode() { return m_InstanceId; }

        static bool IsNull(Object o) { return (object)o == null || o.m_Destroyed; }

        public static bool operator ==(Object x, Object y)
        {
            bool xn = IsNull(x), yn = IsNull(y);
            if (xn || yn) return xn && yn;
            return ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y) { return !(x == y); }

        public static implicit operator bool(Object exists) { return !IsNull(exists); }

        public static Object Instantiate(Object original)
        {
            return Cloner.Clone(original, null, null);
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            return Cloner.Clone(original, position, rotation);
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Cloner.Clone(original, null, null);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return (T)Cloner.Clone(original, position, rotation);
        }

        public static void Destroy(Object obj) { Destroy(obj, 0f); }

        public static void Destroy(Object obj, float t)
        {
            if (IsNull(obj)) return;
            Engine.ScheduleDestroy(obj, t);
        }

        public static void DestroyImmediate(Object obj)
        {
            if (IsNull(obj)) return;
            Engine.DestroyNow(obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject;
            if ((object)go == null && target is Component) go = ((Component)target).gameObject;
            if ((object)go != null) go.transform.root.gameObject.m_DontDestroy = true;
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return (T)FindObjectOfType(typeof(T));
        }

        public static Object FindObjectOfType(Type type)
        {
            foreach (GameObject go in Engine.SceneObjects())
            {
                if (!go.activeInHierarchy) continue;
                if (type == typeof(GameObject)) return go;
                Component c = go.GetComponent(type);
                if (c != null) return c;
            }
            return null;
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            List<T> found = new List<T>();
            foreach (GameObject go in Engine.SceneObjects())
            {
                if (!go.activeInHierarchy) continue;
                // Only components are gathered, so FindObjectsOfType<GameObject>() gives an empty
                // array here, where Unity gives every active GameObject; FindObjectOfType above
                // does handle GameObject.
                foreach (Component c in go.m_Components)
                    if (c is T) found.Add((T)(object)c);
            }
            return found.ToArray();
        }
    }
}
