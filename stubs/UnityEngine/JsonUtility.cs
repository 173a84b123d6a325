// Stand-in for Unity's JsonUtility: reads JSON into an object's public fields.
using System.Text.Json;

namespace UnityEngine
{
    public static class JsonUtility
    {
        static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };

        public static T FromJson<T>(string json) { return JsonSerializer.Deserialize<T>(json, options); }
    }
}
