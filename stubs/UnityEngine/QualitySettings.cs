// Stand-in for Unity's QualitySettings: the current quality level as a plain value.
namespace UnityEngine
{
    public static class QualitySettings
    {
        static int level;

        public static int GetQualityLevel() { return level; }
        public static void SetQualityLevel(int index) { level = index; }
    }
}
