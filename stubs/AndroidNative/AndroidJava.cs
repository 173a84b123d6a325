// Stand-in for Unity's Android bridge (UnityEngine.AndroidJavaClass/AndroidJavaObject): emulates the Java calls src makes on the activity, package manager and intents.
using System;
using System.Collections.Generic;
using System.Linq;
using Stubs;

namespace UnityEngine
{
    /// <summary>
    /// Installed packages come from the setting AndroidPackages (comma list). Activities started
    /// and share intents are recorded in <see cref="intents"/> and printed as "[android] ...".
    /// </summary>
    public class AndroidJavaObject
    {
        public static readonly List<string> intents = new List<string>();

        internal static readonly AndroidJavaObject currentActivity = new AndroidJavaObject("com.unity3d.player.UnityPlayerActivity");

        internal readonly string className;
        // An android.content.Intent's action, target package and component.
        string action, package, component;

        public AndroidJavaObject(string className)
        {
            this.className = className;
        }

        internal static void Record(string line)
        {
            intents.Add(line);
            Console.WriteLine("[android] " + line);
        }

        static bool IsInstalled(string package)
        {
            return StandInSettings.Get("AndroidPackages", string.Empty).Split(',').Any(p => p.Trim() == package);
        }

        public void Call(string methodName, params object[] args)
        {
            Invoke(methodName, args);
        }

        public T Call<T>(string methodName, params object[] args)
        {
            return (T)Invoke(methodName, args);
        }

        object Invoke(string method, object[] args)
        {
            // Only the class.method pairs below are answered. Any other call throws here, where
            // Unity's bridge would forward it to Java.
            switch (className + "." + method)
            {
                case "com.unity3d.player.UnityPlayerActivity.getPackageManager":
                    return new AndroidJavaObject("android.content.pm.PackageManager");
                case "android.content.pm.PackageManager.getLaunchIntentForPackage":
                    var pkg = (string)args[0];
                    if (!IsInstalled(pkg))
                        return null;
                    return new AndroidJavaObject("android.content.Intent") { action = "android.intent.action.MAIN", package = pkg };
                case "android.content.Intent.setAction":
                    action = (string)args[0];
                    return this;
                case "android.content.Intent.setClassName":
                    package = (string)args[0];
                    component = args[0] + "/" + args[1];
                    return this;
                // Starting an activity here only records the intent; nothing is launched.
                case "com.unity3d.player.UnityPlayerActivity.startActivity":
                case "com.unity3d.player.UnityPlayerActivity.startActivityForResult":
                    var intent = (AndroidJavaObject)args[0];
                    if (intent == null)
                        throw new Exception("java.lang.NullPointerException: " + method + " with a null Intent");
                    if (intent.package == null || !IsInstalled(intent.package))
                        throw new Exception("android.content.ActivityNotFoundException: No Activity found to handle " + intent);
                    Record(method + " " + intent + (args.Length > 1 ? " requestCode=" + args[1] : string.Empty));
                    return null;
            }
            throw new Exception("java.lang.NoSuchMethodError: " + className + "." + method);
        }

        public override string ToString()
        {
            return "Intent { act=" + action + " pkg=" + package + (component != null ? " cmp=" + component : string.Empty) + " }";
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className)
        {
        }

        public T GetStatic<T>(string fieldName)
        {
            // Only UnityPlayer.currentActivity can be read. Other static fields throw, where Unity
            // reads them from Java.
            if (className == "com.unity3d.player.UnityPlayer" && fieldName == "currentActivity")
                return (T)(object)currentActivity;
            throw new Exception("java.lang.NoSuchFieldError: " + className + "." + fieldName);
        }
    }
}
