// Stand-in for Unity's render textures and scene render settings: plain holders, nothing is drawn.
namespace UnityEngine
{
    public enum FogMode
    {
        ExponentialSquared = 3
    }

    public static class RenderSettings
    {
        public static bool fog;
        public static Color fogColor = new Color(0.5f, 0.5f, 0.5f, 1f);
        public static float fogDensity = 0.01f;
        public static float fogStartDistance;
        public static FogMode fogMode = FogMode.ExponentialSquared;
    }

    public enum RenderTextureFormat
    {
        Default = 7
    }

    public class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth, RenderTextureFormat format)
        {
            this.width = width;
            this.height = height;
        }

        // There is no GPU memory to allocate.
        public bool Create() { return true; }
    }
}
