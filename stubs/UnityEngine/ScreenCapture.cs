// Stand-in for Unity's ScreenCapture and WaitForEndOfFrame: there is no rendered screen, so a capture is a texture of the screen's size with no pixels.
namespace UnityEngine
{
    public static class ScreenCapture
    {
        public static Texture2D CaptureScreenshotAsTexture(int superSize)
        {
            return new Texture2D(Screen.width * superSize, Screen.height * superSize) { name = "Screenshot" };
        }
    }

    public sealed class WaitForEndOfFrame
    {
    }
}
