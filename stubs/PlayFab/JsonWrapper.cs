// Stand-in for PlayFab's JSON helper: hands on to Newtonsoft.Json.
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
            return JsonConvert.DeserializeObject<T>(json);
        }
    }
}
