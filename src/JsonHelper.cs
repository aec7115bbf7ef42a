/*
 * Static pass-throughs to Json.NET's JsonConvert, using its default serializer settings.
 */
using Newtonsoft.Json;

public class JsonHelper
{
    public static T DeserializeObject<T>(string json)
    {
        return JsonConvert.DeserializeObject<T>(json);
    }

    public static string SerializeObject(object obj)
    {
        return JsonConvert.SerializeObject(obj);
    }
}
