// Stand-in for Unity's LayerMask and SendMessageOptions. The project's layer table is not available:
// Unity's built-in layers keep their numbers and any other layer name gets the next free user layer (8+)
// the first time it is asked for.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum SendMessageOptions
    {
        RequireReceiver = 0,
        DontRequireReceiver = 1
    }

    public struct LayerMask
    {
        static readonly Dictionary<string, int> s_Layers = new Dictionary<string, int>
        {
            { "Default", 0 }, { "TransparentFX", 1 }, { "Ignore Raycast", 2 }, { "Water", 4 }, { "UI", 5 }
        };
        static int s_NextUserLayer = 8;

        public int value;

        public static int NameToLayer(string layerName)
        {
            int layer;
            if (!s_Layers.TryGetValue(layerName, out layer))
            {
                if (s_NextUserLayer > 31)
                {
                    return -1;
                }
                layer = s_NextUserLayer++;
                s_Layers[layerName] = layer;
            }
            return layer;
        }
    }
}
