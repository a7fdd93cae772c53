using Newtonsoft.Json;
using System.Text;

namespace Quadarix.Mobile.AndroidApp
{
    public static class JsonUtils
    {
        public static T FromJson<T>(byte[] json)
        {
            // The bytes are decoded as UTF-8, so non-ASCII characters such as accents are kept.
            return JsonConvert.DeserializeObject<T>(Encoding.UTF8.GetString(json));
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
