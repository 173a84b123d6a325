// Stand-in for the Android Native plugin's AndroidSocialGate: a share intent is recorded and printed instead of opening the chooser.
using UnityEngine;

public static class AndroidSocialGate
{
    public static void StartShareIntent(string caption, string message, string packageNamePattern)
    {
        AndroidJavaObject.Record("share caption=\"" + caption + "\" message=\"" + message + "\" package=\"" + packageNamePattern + "\"");
    }

    public static void StartShareIntent(string caption, string message, Texture2D texture, string packageNamePattern)
    {
        AndroidJavaObject.Record("share caption=\"" + caption + "\" message=\"" + message + "\" image=" + texture.width + "x" + texture.height + " package=\"" + packageNamePattern + "\"");
    }
}
