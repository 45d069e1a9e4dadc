// Part of the Unity engine stand-in: Object.Instantiate. It clones a GameObject hierarchy with its
// components, copying what Unity serializes (public and [SerializeField] fields of serializable types,
// arrays and lists of them, [Serializable] classes by value) and remapping references that point inside
// the cloned hierarchy to their copies; other fields keep the values the component's constructor gave.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine;
using Object = UnityEngine.Object;

namespace StandIn
{
    static class Cloner
    {
        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        public static Object Clone(Object original, Vector3? position, Quaternion? rotation)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original as GameObject;
            Component sourceComponent = original as Component;
            if (sourceComponent != null) source = sourceComponent.gameObject;
            if (source == null) return CloneAsset(original);

            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject root = null;
            Engine.Deferred(() =>
            {
                root = CloneTree(source, null, map);
                foreach (KeyValuePair<Object, Object> pair in new List<KeyValuePair<Object, Object>>(map))
                {
                    Component from = pair.Key as Component;
                    if (from != null && !(from is Transform)) CopySerialized(from, pair.Value, from.GetType(), map);
                }
                root.name = source.name + "(Clone)";
                root.transform.localPosition = position ?? source.transform.position;
                root.transform.localRotation = rotation ?? source.transform.rotation;
                root.transform.localScale = source.transform.localScale;
            }, false);
            return sourceComponent != null ? map[sourceComponent] : root;
        }

        static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            GameObject copy = new GameObject(source.name, false);
            map[source] = copy;
            map[source.transform] = copy.transform;
            copy.m_ActiveSelf = source.m_ActiveSelf;
            copy.tag = source.tag;
            copy.layer = source.layer;
            Transform t = copy.transform;
            t.m_Parent = parent;
            if (parent != null) parent.m_Children.Add(t);
            t.localPosition = source.transform.localPosition;
            t.localRotation = source.transform.localRotation;
            t.localScale = source.transform.localScale;
            foreach (Component c in source.m_Components)
            {
                if (c is Transform || c.m_Destroyed) continue;
                Component cc = (Component)Activator.CreateInstance(c.GetType(), true);
                cc.m_GameObject = copy;
                Behaviour b = c as Behaviour;
                if (b != null) ((Behaviour)cc).m_Enabled = b.m_Enabled;
                copy.m_Components.Add(cc);
                map[c] = cc;
                Engine.ComponentAdded(cc);
            }
            foreach (Transform child in source.transform.m_Children)
                CloneTree(child.m_GameObject, t, map);
            return copy;
        }

        static Object CloneAsset(Object original)
        {
            Object copy = (Object)Activator.CreateInstance(original.GetType(), true);
            CopySerialized(original, copy, original.GetType(), new Dictionary<Object, Object>());
            copy.name = original.name + "(Clone)";
            return copy;
        }

        /// <summary>True for the fields Unity serializes.</summary>
        public static bool IsSerialized(FieldInfo f)
        {
            if (f.IsStatic || f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false)) return false;
            if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), true)) return false;
            return IsSerializable(f.FieldType);
        }

        static bool IsSerializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            // Arrays and lists of arrays or lists pass here, unlike Unity, which does not
            // serialize a collection nested directly in another.
            if (t.IsArray) return t.GetArrayRank() == 1 && IsSerializable(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsSerializable(t.GetGenericArguments()[0]);
            if (typeof(Delegate).IsAssignableFrom(t) || t.IsInterface || t.IsAbstract || t.IsGenericType) return false;
            if (t.Namespace == "UnityEngine" && t.IsValueType) return true;
            return t.IsDefined(typeof(SerializableAttribute), false);
        }

        static void CopySerialized(object from, object to, Type type, Dictionary<Object, Object> map, int depth = 0)
        {
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                if (t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour)) break;
                foreach (FieldInfo f in t.GetFields(Fields))
                    if (IsSerialized(f)) f.SetValue(to, CopyValue(f.GetValue(from), f.FieldType, map, depth));
            }
        }

        static object CopyValue(object value, Type type, Dictionary<Object, Object> map, int depth)
        {
            // A null [Serializable] class field stays null in this stub. Unity's serializer has no
            // null for such fields and gives the clone a new default instance.
            if (value == null) return null;
            Object obj = value as Object;
            if (obj != null)
            {
                Object mapped;
                return map.TryGetValue(obj, out mapped) ? mapped : obj;
            }
            Type vt = value.GetType();
            if (vt.IsPrimitive || vt.IsEnum || value is string) return value;
            if (depth > 10) return null;
            Array array = value as Array;
            if (array != null)
            {
                Type et = vt.GetElementType();
                Array copy = Array.CreateInstance(et, array.Length);
                for (int i = 0; i < array.Length; i++) copy.SetValue(CopyValue(array.GetValue(i), et, map, depth + 1), i);
                return copy;
            }
            IList list = value as IList;
            if (list != null)
            {
                Type et = vt.GetGenericArguments()[0];
                IList copy = (IList)Activator.CreateInstance(vt);
                foreach (object item in list) copy.Add(CopyValue(item, et, map, depth + 1));
                return copy;
            }
            if (vt.IsValueType && vt.Namespace == "UnityEngine") return value;
            object clone = vt.IsValueType ? Activator.CreateInstance(vt) : RuntimeHelpers.GetUninitializedObject(vt);
            if (!vt.IsValueType)
            {
                ConstructorInfo ctor = vt.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
                if (ctor != null) clone = ctor.Invoke(null);
            }
            CopySerialized(value, clone, vt, map, depth + 1);
            return clone;
        }
    }
}
