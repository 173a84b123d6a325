// Stand-in for the device and build configuration that Unity and the phone would supply: named settings for the stand-ins.
using System;
using System.Collections.Generic;

namespace Stubs
{
    /// <summary>
    /// A setting is read from Set (the host's --set KEY=VALUE, or a test), else from the
    /// environment variable SURVIVAL_KEY, else the default.
    /// </summary>
    public static class StandInSettings
    {
        static readonly Dictionary<string, string> values = new Dictionary<string, string>();

        public static void Set(string key, string value)
        {
            if (value == null)
                values.Remove(key);
            else
                values[key] = value;
        }

        public static string Get(string key, string defaultValue = null)
        {
            string value;
            if (values.TryGetValue(key, out value))
                return value;
            return Environment.GetEnvironmentVariable("SURVIVAL_" + key) ?? defaultValue;
        }
    }
}
