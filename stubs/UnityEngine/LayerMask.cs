// Stand-in for UnityEngine.LayerMask with this game's fixed layer table; own code written from the game's calls.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Layer table (fixed; the project's TagManager is not in the repo): Unity's built-ins 0 Default, 1 TransparentFX,
    /// 2 Ignore Raycast, 4 Water, 5 UI, then the names the game asks for (LayersMgr) from 8 on.
    /// </summary>
    [Serializable]
    public struct LayerMask
    {
        private static readonly string[] s_names = BuildTable();

        private static string[] BuildTable()
        {
            string[] names = new string[32];
            for (int i = 0; i < names.Length; i++) names[i] = string.Empty;
            names[0] = "Default";
            names[1] = "TransparentFX";
            names[2] = "Ignore Raycast";
            names[4] = "Water";
            names[5] = "UI";
            names[8] = "AttackBox";
            names[9] = "HitBox";
            names[10] = "Block";
            names[11] = "NotDetected";
            names[12] = "RoleFeet";
            names[13] = "RoleJumpFeet";
            names[14] = "Trap";
            names[15] = "ColliderButton";
            return names;
        }

        private int m_Mask;

        public int value { get { return m_Mask; } set { m_Mask = value; } }

        public static implicit operator int(LayerMask mask) { return mask.m_Mask; }

        public static implicit operator LayerMask(int intVal)
        {
            LayerMask mask;
            mask.m_Mask = intVal;
            return mask;
        }

        /// <summary>Layer index of the name, -1 when the table has no such layer.</summary>
        public static int NameToLayer(string layerName)
        {
            if (string.IsNullOrEmpty(layerName)) return -1;
            for (int i = 0; i < s_names.Length; i++)
            {
                if (s_names[i] == layerName) return i;
            }
            return -1;
        }

        /// <summary>Name of the layer, "" for an unnamed or out-of-range index.</summary>
        public static string LayerToName(int layer)
        {
            if (layer < 0 || layer >= s_names.Length) return string.Empty;
            return s_names[layer];
        }

        public static int GetMask(params string[] layerNames)
        {
            if (layerNames == null) throw new ArgumentNullException("layerNames");
            int mask = 0;
            foreach (string name in layerNames)
            {
                int layer = NameToLayer(name);
                if (layer != -1) mask |= 1 << layer;
            }
            return mask;
        }
    }
}
