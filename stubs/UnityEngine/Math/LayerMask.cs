// Stands in for Unity's math types (UnityEngine.LayerMask), written from the game's calls: a bit mask of
// layers. There are no project settings here, so layer names come from a fixed table: "Default" is 0 and every
// other name gets the next free layer from 8 to 31 the first time it is asked for.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public struct LayerMask
    {
        private int m_Mask;

        private static readonly Dictionary<string, int> s_LayerOfName = new Dictionary<string, int> { { "Default", 0 } };
        private static readonly string[] s_NameOfLayer = new string[32];
        private static int s_NextLayer = 8;

        static LayerMask()
        {
            s_NameOfLayer[0] = "Default";
        }

        public int value
        {
            get { return m_Mask; }
            set { m_Mask = value; }
        }

        public static implicit operator int(LayerMask mask) { return mask.m_Mask; }

        public static implicit operator LayerMask(int intVal)
        {
            LayerMask mask;
            mask.m_Mask = intVal;
            return mask;
        }

        /// <summary>The layer of a name, or -1 when the name is empty or all 32 layers are taken.</summary>
        public static int NameToLayer(string layerName)
        {
            if (string.IsNullOrEmpty(layerName))
                return -1;
            lock (s_LayerOfName)
            {
                int layer;
                if (s_LayerOfName.TryGetValue(layerName, out layer))
                    return layer;
                if (s_NextLayer > 31)
                    return -1;
                layer = s_NextLayer++;
                s_LayerOfName[layerName] = layer;
                s_NameOfLayer[layer] = layerName;
                return layer;
            }
        }

        /// <summary>The name of a layer, or "" when none has it.</summary>
        public static string LayerToName(int layer)
        {
            if (layer < 0 || layer > 31)
                return "";
            lock (s_LayerOfName)
            {
                return s_NameOfLayer[layer] ?? "";
            }
        }

        public static int GetMask(params string[] layerNames)
        {
            if (layerNames == null)
                throw new ArgumentNullException("layerNames");
            int mask = 0;
            foreach (string name in layerNames)
            {
                int layer = NameToLayer(name);
                if (layer != -1)
                    mask |= 1 << layer;
            }
            return mask;
        }
    }
}
