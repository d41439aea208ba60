/*
 * Thin Newtonsoft wrappers. Clone makes a deep copy by serializing and then deserializing, so
 * members marked JsonIgnore come back with default values.
 */
using Newtonsoft.Json;

namespace DigiBook.LANTEVAN.Utils
{
    class JsonUtils
    {
        public static T Deserialize<T>(string jsonString)
        {
            return JsonConvert.DeserializeObject<T>(jsonString);
        }

        public static string Serialize<T>(T jsonObj)
        {
            return JsonConvert.SerializeObject(jsonObj);
        }
        public static T Clone<T>(T jsonObject)
        {
            return Deserialize<T>(Serialize<T>(jsonObject));
        }
    }
}
