// Part of the Unity engine stand-in: keeps scene builders small. When a scene, a clone or a prefab is
// made, every unset public or [SerializeField] field of the game's components whose type is an engine or
// plugin object (GameObject, Transform, TextMesh, tk2d...) gets a new child object named after the field,
// carrying that component. Builders set the rest.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace StandIn
{
    public static class Filler
    {
        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Assembly s_Stubs = typeof(Filler).Assembly;

        internal static void Fill(List<GameObject> objects)
        {
            foreach (GameObject go in objects.ToArray())
                foreach (Component c in go.m_Components.ToArray())
                    if (c.GetType().Assembly != s_Stubs) Fill(c);
        }

        /// <summary>Fills the unset engine-typed fields of every game component in the hierarchy.</summary>
        public static void FillTree(GameObject root)
        {
            foreach (MonoBehaviour c in root.GetComponentsInChildren<MonoBehaviour>(true))
                if (c.GetType().Assembly != s_Stubs) Fill(c);
        }

        static void Fill(Component c)
        {
            for (Type t = c.GetType(); t != null && t.Assembly != s_Stubs; t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(Fields))
                {
                    if (!Cloner.IsSerialized(f) || f.GetValue(c) != null) continue;
                    Type ft = f.FieldType;
                    if (ft.Assembly != s_Stubs || ft.IsAbstract) continue;
                    if (ft != typeof(GameObject) && !typeof(Component).IsAssignableFrom(ft)) continue;
                    GameObject child = new GameObject(f.Name, c.gameObject.m_IsAsset);
                    child.transform.SetParent(c.transform, false);
                    if (ft == typeof(GameObject)) f.SetValue(c, child);
                    else f.SetValue(c, child.AddComponent(ft));
                }
            }
        }
    }
}
