// Stand-in for Unity Standard Assets' CrossPlatformInputManager (mobile input): named virtual axes that the game, the host or a test set.
using System.Collections.Generic;
using UnityEngine;

namespace UnityStandardAssets.CrossPlatformInput
{
    public static class CrossPlatformInputManager
    {
        static readonly Dictionary<string, VirtualAxis> axes = new Dictionary<string, VirtualAxis>();

        public static void RegisterVirtualAxis(VirtualAxis axis)
        {
            if (axes.ContainsKey(axis.name))
                Debug.LogError("There is already a virtual axis named " + axis.name + " registered.");
            else
                axes.Add(axis.name, axis);
        }

        public static void UnRegisterVirtualAxis(string name)
        {
            axes.Remove(name);
        }

        // An axis that nobody registered is added on first use, as the mobile input does.
        public static float GetAxis(string name)
        {
            if (!axes.ContainsKey(name))
                RegisterVirtualAxis(new VirtualAxis(name));
            return axes[name].GetValue;
        }

        public static void SetAxis(string name, float value)
        {
            if (!axes.ContainsKey(name))
                RegisterVirtualAxis(new VirtualAxis(name));
            axes[name].Update(value);
        }

        public class VirtualAxis
        {
            public string name { get; private set; }
            float value;

            public VirtualAxis(string name)
            {
                this.name = name;
            }

            public void Update(float value)
            {
                this.value = value;
            }

            public float GetValue { get { return value; } }

            public void Remove()
            {
                UnRegisterVirtualAxis(name);
            }
        }
    }
}
