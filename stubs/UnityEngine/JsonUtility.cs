// Stand-in for the Unity engine's JsonUtility: hands on to Newtonsoft.Json.
namespace UnityEngine
{
    public static class JsonUtility
    {
        public static T FromJson<T>(string json)
        {
            return Newtonsoft.Json.JsonConvert.DeserializeObject<T>(json);
        }
    }
}
