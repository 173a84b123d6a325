// Stand-in for Unity's Application, SystemInfo, Screen, Time, Random and Debug, answered from this machine and the engine clock.
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
    public static class Application
    {
        public static string persistentDataPath { get { return Engine.PersistentDataPath; } }

        /// <summary>
        /// Only records and prints the URL here, while Unity opens it in the browser or the app
        /// linked to it.
        /// </summary>
        public static void OpenURL(string url)
        {
            Engine.OpenedUrls.Add(url);
            Console.WriteLine("[open url] " + url);
        }
    }

    public static class SystemInfo
    {
        static string id;

        // Hex SHA-1 of the machine id, or of the machine name where there is none.
        public static string deviceUniqueIdentifier
        {
            get { return id ?? (id = Convert.ToHexString(SHA1.HashData(Encoding.UTF8.GetBytes(File.Exists("/etc/machine-id") ? File.ReadAllText("/etc/machine-id").Trim() : Environment.MachineName))).ToLowerInvariant()); }
        }
    }

    public static class Screen
    {
        /// <summary>
        /// A fixed 1920 by 1080 here, while Unity reports the current screen or window size.
        /// </summary>
        public static int width { get { return 1920; } }
        public static int height { get { return 1080; } }
    }

    public static class Time
    {
        public static float time { get { return (float)Engine.time; } }
        public static float deltaTime { get { return Engine.deltaTime; } }
        // FixedUpdate runs once a frame here, so its step is the frame's.
        public static float fixedDeltaTime { get { return Engine.deltaTime; } }
        public static float unscaledTime { get { return (float)Engine.unscaledTime; } }
        public static float unscaledDeltaTime { get { return Engine.unscaledDeltaTime; } }
        public static int frameCount { get { return Engine.frameCount; } }
    }

    public static class Random
    {
        internal static System.Random rng = new System.Random();

        public static int Range(int min, int max) { return min >= max ? min : rng.Next(min, max); }
        public static float Range(float min, float max) { return min + (float)rng.NextDouble() * (max - min); }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.Error.WriteLine(message); }
        public static void LogWarning(object message) { Console.Error.WriteLine("Warning: " + message); }
        public static void LogError(object message) { Console.Error.WriteLine("Error: " + message); }
        public static void LogException(Exception exception) { Console.Error.WriteLine("Exception: " + exception); }
        /// <summary>
        /// Draws nothing here, while Unity draws the ray in the Scene view.
        /// </summary>
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
    }
}
