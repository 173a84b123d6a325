// Stand-in for Unity's LayerMask: the project's layer names (the host sets layers by name) and masks built from them.
using System;

namespace UnityEngine
{
    public struct LayerMask
    {
        // Unity's built-in layers, then the game's own from 8 on.
        static readonly string[] names =
        {
            "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI", null, null,
            "Terrain", "NPC", "Buildings", "Resources", "ResourcesBig", "StaticBig", "StaticSmall", "Player"
        };

        public static int NameToLayer(string layerName) { return string.IsNullOrEmpty(layerName) ? -1 : Array.IndexOf(names, layerName); }

        public static int GetMask(params string[] layerNames)
        {
            int mask = 0;
            foreach (var name in layerNames)
            {
                int layer = NameToLayer(name);
                if (layer >= 0)
                    mask |= 1 << layer;
            }
            return mask;
        }
    }
}
