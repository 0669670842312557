// Stand-in for Unity's LayerMask and the project's layer names: built-in layers, then each new name gets the next free user layer.
using System.Collections.Generic;

namespace UnityEngine
{
    public struct LayerMask
    {
        private static readonly string[] s_builtIn = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "" };
        private static readonly string[] s_names = new string[32];

        static LayerMask()
        {
            Reset();
        }

        private int _mask;

        public int value
        {
            get { return _mask; }
            set { _mask = value; }
        }

        public static implicit operator int(LayerMask mask)
        {
            return mask._mask;
        }

        public static implicit operator LayerMask(int intVal)
        {
            return new LayerMask { _mask = intVal };
        }

        /// <summary>
        /// The layer of a name. The project's layer table is not here, so a name not seen before is
        /// given the next free user layer (8 to 31); -1 once all are taken.
        /// </summary>
        public static int NameToLayer(string layerName)
        {
            if (string.IsNullOrEmpty(layerName))
            {
                return -1;
            }
            for (int i = 0; i < 32; i++)
            {
                if (s_names[i] == layerName)
                {
                    return i;
                }
            }
            for (int i = 8; i < 32; i++)
            {
                if (string.IsNullOrEmpty(s_names[i]))
                {
                    s_names[i] = layerName;
                    return i;
                }
            }
            return -1;
        }

        public static string LayerToName(int layer)
        {
            return layer >= 0 && layer < 32 ? s_names[layer] ?? "" : "";
        }

        public static int GetMask(params string[] layerNames)
        {
            int mask = 0;
            foreach (string n in layerNames)
            {
                int layer = NameToLayer(n);
                if (layer >= 0)
                {
                    mask |= 1 << layer;
                }
            }
            return mask;
        }

        internal static void Reset()
        {
            for (int i = 0; i < 32; i++)
            {
                s_names[i] = i < s_builtIn.Length ? s_builtIn[i] : null;
            }
        }
    }
}
