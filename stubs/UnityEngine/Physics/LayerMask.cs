// Stand-in for the Unity engine: LayerMask and the project's table of 32 layer names.
using System.Collections.Generic;

namespace UnityEngine
{
    public struct LayerMask
    {
        // The project's layer names; the built-in ones as a new project has them, the rest named by the host
        // (EngineHost.SetLayerName), as the project's tag manager asset would.
        internal static readonly string[] names = new string[32];

        int mask;

        static LayerMask()
        {
            ResetNames();
        }

        internal static void ResetNames()
        {
            for (int i = 0; i < names.Length; i++)
            {
                names[i] = "";
            }
            names[0] = "Default";
            names[1] = "TransparentFX";
            names[2] = "Ignore Raycast";
            names[4] = "Water";
            names[5] = "UI";
        }

        public int value
        {
            get { return mask; }
            set { mask = value; }
        }

        public static implicit operator int(LayerMask mask)
        {
            return mask.mask;
        }

        public static implicit operator LayerMask(int intVal)
        {
            LayerMask m;
            m.mask = intVal;
            return m;
        }

        public static string LayerToName(int layer)
        {
            if (layer < 0 || layer >= names.Length)
            {
                return "";
            }
            return names[layer];
        }

        public static int NameToLayer(string layerName)
        {
            if (string.IsNullOrEmpty(layerName))
            {
                return -1;
            }
            for (int i = 0; i < names.Length; i++)
            {
                if (names[i] == layerName)
                {
                    return i;
                }
            }
            return -1;
        }
    }
}
