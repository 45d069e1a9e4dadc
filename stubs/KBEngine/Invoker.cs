// Part of the stand-in for the KBEngine client plugin (kbengine_unity3d_plugins): how the plugin calls game
// code by name. Event handlers (registerOut(name, obj, "method")) and the entity methods the server calls
// (Account.onFirstLogin...) are found by reflection, any visibility, most derived first, and the arguments
// are converted to the parameter types (UInt16, Int32, Int64, float, string, List<object>,
// Dictionary<string, object>...) as the plugin does after decoding a network message.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using UnityEngine;

namespace KBEngine
{
    internal static class Invoker
    {
        const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        static readonly Dictionary<Type, Dictionary<string, MethodInfo[]>> s_Cache = new Dictionary<Type, Dictionary<string, MethodInfo[]>>();

        /// <summary>The instance methods of that name, most derived class first (a method hidden with `new` comes before the one it hides).</summary>
        static MethodInfo[] Candidates(Type type, string name)
        {
            Dictionary<string, MethodInfo[]> byName;
            if (!s_Cache.TryGetValue(type, out byName)) s_Cache[type] = byName = new Dictionary<string, MethodInfo[]>();
            MethodInfo[] found;
            if (byName.TryGetValue(name, out found)) return found;
            List<MethodInfo> list = new List<MethodInfo>();
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(Flags))
                    if (m.Name == name && !m.IsGenericMethodDefinition) list.Add(m);
            found = list.ToArray();
            byName[name] = found;
            return found;
        }

        /// <summary>The method to call with that many arguments: the most derived one with as many parameters, else the most derived one.</summary>
        public static MethodInfo Find(Type type, string name, int argCount)
        {
            MethodInfo[] all = Candidates(type, name);
            foreach (MethodInfo m in all)
                if (m.GetParameters().Length == argCount) return m;
            return all.Length > 0 ? all[0] : null;
        }

        public static bool Has(Type type, string name) { return Candidates(type, name).Length > 0; }

        /// <summary>Calls the method with the arguments converted to its parameter types; an exception is logged and false returned.</summary>
        public static bool Call(object target, MethodInfo method, object[] args)
        {
            object[] converted;
            try
            {
                converted = ConvertArgs(method, args);
            }
            catch (Exception e)
            {
                Debug.LogException(new ArgumentException("KBEngine: cannot pass the arguments to " + method.DeclaringType.Name + "." + method.Name + ": " + e.Message, e));
                return false;
            }
            try
            {
                method.Invoke(target, converted);
                return true;
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
                return false;
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                return false;
            }
        }

        static object[] ConvertArgs(MethodInfo method, object[] args)
        {
            ParameterInfo[] ps = method.GetParameters();
            if (args == null) args = new object[0];
            if (args.Length != ps.Length)
                Dbg.WARNING_MSG("KBEngine: " + method.DeclaringType.Name + "." + method.Name + " takes " + ps.Length + " arguments, got " + args.Length);
            object[] result = new object[ps.Length];
            for (int i = 0; i < ps.Length; i++)
            {
                if (i < args.Length) result[i] = ConvertTo(args[i], ps[i].ParameterType);
                else if (ps[i].HasDefaultValue) result[i] = ps[i].DefaultValue;
                else result[i] = ps[i].ParameterType.IsValueType ? Activator.CreateInstance(ps[i].ParameterType) : null;
            }
            return result;
        }

        /// <summary>Converts a decoded value to the type a parameter wants (numbers between widths, enums, lists, dictionaries).</summary>
        public static object ConvertTo(object value, Type type)
        {
            if (type.IsByRef) type = type.GetElementType();
            if (value == null)
                return type.IsValueType && Nullable.GetUnderlyingType(type) == null ? Activator.CreateInstance(type) : null;
            if (type.IsInstanceOfType(value)) return value;
            Type underlying = Nullable.GetUnderlyingType(type);
            if (underlying != null) type = underlying;
            if (type.IsEnum)
                return Enum.ToObject(type, Convert.ToInt64(value, CultureInfo.InvariantCulture));
            if (type == typeof(string))
                return Convert.ToString(value, CultureInfo.InvariantCulture);
            if ((type.IsPrimitive || type == typeof(decimal)) && value is IConvertible)
                return Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
            if (type == typeof(List<object>) && value is IEnumerable && !(value is string))
            {
                List<object> list = new List<object>();
                foreach (object o in (IEnumerable)value) list.Add(o);
                return list;
            }
            if (type == typeof(Dictionary<string, object>) && value is IDictionary)
            {
                Dictionary<string, object> dict = new Dictionary<string, object>();
                foreach (DictionaryEntry e in (IDictionary)value) dict[Convert.ToString(e.Key, CultureInfo.InvariantCulture)] = e.Value;
                return dict;
            }
            if (type == typeof(byte[]) && value is string)
                return System.Text.Encoding.UTF8.GetBytes((string)value);
            return value;
        }

        /// <summary>A copy of a value as it would come out of the network: lists, dictionaries and byte arrays are new objects.</summary>
        public static object Copy(object value)
        {
            if (value == null || value is string || value.GetType().IsPrimitive || value is Enum || value is decimal) return value;
            byte[] bytes = value as byte[];
            if (bytes != null) return (byte[])bytes.Clone();
            IDictionary dict = value as IDictionary;
            if (dict != null)
            {
                Dictionary<string, object> copy = new Dictionary<string, object>();
                foreach (DictionaryEntry e in dict) copy[Convert.ToString(e.Key, CultureInfo.InvariantCulture)] = Copy(e.Value);
                return copy;
            }
            IList list = value as IList;
            if (list != null)
            {
                List<object> copy = new List<object>();
                foreach (object o in list) copy.Add(Copy(o));
                return copy;
            }
            return value;
        }

        public static object[] CopyAll(object[] args)
        {
            if (args == null) return new object[0];
            object[] copy = new object[args.Length];
            for (int i = 0; i < args.Length; i++) copy[i] = Copy(args[i]);
            return copy;
        }
    }
}
