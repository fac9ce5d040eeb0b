// Stand-in for PlayFab's JSON helper: hands on to Newtonsoft.Json; a null text reads as null, as PlayFab's own parser gives.
using Newtonsoft.Json;

namespace PlayFab.Json
{
    public static class JsonWrapper
    {
        public static string SerializeObject(object json)
        {
            return JsonConvert.SerializeObject(json);
        }

        public static T DeserializeObject<T>(string json)
        {
            return json == null ? default(T) : JsonConvert.DeserializeObject<T>(json);
        }
    }
}
