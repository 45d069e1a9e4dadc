// Part of the Unity engine stand-in: finds and calls the messages Unity sends to MonoBehaviours by name
// (Awake, Update, OnTriggerEnter...), public or private, with or without their one argument. An exception
// thrown by a message is logged, as Unity does, and the loop goes on.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace StandIn
{
    static class Messages
    {
        static readonly Dictionary<Type, Dictionary<string, MethodInfo>> s_Cache = new Dictionary<Type, Dictionary<string, MethodInfo>>();

        const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        /// <summary>The most derived instance method of that name; with overloads, the one with fewest parameters.</summary>
        public static MethodInfo Find(Type type, string name)
        {
            Dictionary<string, MethodInfo> byName;
            if (!s_Cache.TryGetValue(type, out byName)) s_Cache[type] = byName = new Dictionary<string, MethodInfo>();
            MethodInfo found;
            if (byName.TryGetValue(name, out found)) return found;
            for (Type t = type; t != null && t != typeof(object) && found == null; t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(Flags))
                {
                    if (m.Name != name || m.IsGenericMethodDefinition || m.GetParameters().Length > 1) continue;
                    if (found == null || m.GetParameters().Length < found.GetParameters().Length) found = m;
                }
            }
            byName[name] = found;
            return found;
        }

        /// <summary>Calls the message if the behaviour has it; returns what it returned.</summary>
        public static object Call(MonoBehaviour target, string name, object arg = null)
        {
            MethodInfo m = Find(target.GetType(), name);
            if (m == null) return null;
            return Invoke(target, m, arg);
        }

        public static bool Send(MonoBehaviour target, string name, object arg)
        {
            MethodInfo m = Find(target.GetType(), name);
            if (m == null) return false;
            Invoke(target, m, arg);
            return true;
        }

        public static bool Has(MonoBehaviour target, string name) { return Find(target.GetType(), name) != null; }

        static object Invoke(object target, MethodInfo m, object arg)
        {
            ParameterInfo[] ps = m.GetParameters();
            object[] args = ps.Length == 0 ? null : new object[] { arg ?? (ps[0].ParameterType.IsValueType ? Activator.CreateInstance(ps[0].ParameterType) : null) };
            try
            {
                return m.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
                return null;
            }
            catch (ArgumentException e)
            {
                Debug.LogException(e);
                return null;
            }
        }
    }
}
