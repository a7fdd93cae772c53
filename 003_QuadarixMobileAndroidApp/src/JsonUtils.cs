using Newtonsoft.Json;
using System.Text;

namespace Quadarix.Mobile.AndroidApp
{
    public static class JsonUtils
    {
        public static T FromJson<T>(byte[] json)
        {
            // The bytes are decoded as ASCII, so any non-ASCII character turns into '?' before
            // parsing.
            return JsonConvert.DeserializeObject<T>(Encoding.ASCII.GetString(json));
        }
        public static T FromJson<T>(string json)
        {
            return JsonConvert.DeserializeObject<T>(json);
        }


        public static string ToJson(object obj)
        {
            return JsonConvert.SerializeObject(obj);
        }  
    }
}
