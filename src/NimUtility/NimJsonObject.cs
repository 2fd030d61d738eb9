using Newtonsoft.Json;

namespace NimUtility
{
    /// <summary>
    /// Base of the classes that travel as JSON strings to and from the native library.
    /// </summary>
    public abstract class NimJsonObject<T> where T : NimJsonObject<T>
    {
        public string Serialize()
        {
            return JsonConvert.SerializeObject(this);
        }
    }
}

namespace NimUtility.Json
{
    public static class JsonParser
    {
        public static T Deserialize<T>(string json)
        {
            return JsonConvert.DeserializeObject<T>(json);
        }
    }
}
