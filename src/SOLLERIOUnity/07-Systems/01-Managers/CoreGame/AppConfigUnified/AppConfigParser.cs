/*
 * Turns the app config to and from JSON with Newtonsoft, registering an ObscuredValueConverter in
 * both directions so obscured values are read and written in matching form.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

public static class AppConfigParser
{
    public static AppConfigUnified ParseJson(string jsonContent)
    {
        // Reading ignores any $type hints in the JSON, while ConvertToJSON writes with Auto, which
        // adds them where a value's runtime type differs from its declared type.
        var jsonSerializerSettings = new JsonSerializerSettings { TypeNameHandling = TypeNameHandling.None };
        jsonSerializerSettings.Converters.Add(new Fentaza.Dreamscapes.ObscuredValueConverter());
        AppConfigUnified appConfigJSON = JsonConvert.DeserializeObject<AppConfigUnified>(jsonContent, jsonSerializerSettings);

        return appConfigJSON;
    }

    public static string ConvertToJSON(AppConfigUnified appConfig)
    {
        var jsonSerializerSettings = new JsonSerializerSettings { TypeNameHandling = TypeNameHandling.Auto };
        jsonSerializerSettings.Converters.Add(new Fentaza.Dreamscapes.ObscuredValueConverter());
        return JsonConvert.SerializeObject(appConfig, jsonSerializerSettings);
    }
}
