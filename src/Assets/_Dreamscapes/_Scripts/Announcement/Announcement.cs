// One announcement (remote or local JSON): its id, banner image per language, and its action (type + data of that type).
using System;
using System.Linq;
using Newtonsoft.Json.Linq;

public class Announcement
{
    public class AnnouncementAction
    {
        public string type;
        public ActionData actionData;
    }

    protected string id;
    protected JToken imageURL;
    protected AnnouncementAction action;

    public Announcement()
    {
        action = new AnnouncementAction { type = string.Empty, actionData = new ActionData() };
    }

    // { "id": "...", "imageURL": "..." or { "en-US": "...", ... }, "action": { "type": "PERIODIC_CHALLENGE", "data": { ... } } }
    public Announcement(string json) : this()
    {
        Parse(JObject.Parse(json));
    }

    protected void Parse(JObject root)
    {
        id = (string)root["id"] ?? string.Empty;
        imageURL = root["imageURL"];
        JToken actionToken = root["action"];
        if (actionToken != null)
        {
            action.type = (string)actionToken["type"] ?? string.Empty;
            action.actionData = CreateActionData(action.type, actionToken["data"]);
        }
    }

    public string GetId()
    {
        return id;
    }

    public AnnouncementAction GetAction()
    {
        return action;
    }

    // The banner for a language code ("en-US"); empty asks for the first one given.
    public string GetLocalizedImageURL(string languageCode)
    {
        if (imageURL == null) return string.Empty;
        if (imageURL.Type == JTokenType.String) return (string)imageURL;
        JObject byLanguage = imageURL as JObject;
        if (byLanguage == null) return string.Empty;
        JToken url;
        if (!string.IsNullOrEmpty(languageCode) && byLanguage.TryGetValue(languageCode, out url)) return (string)url;
        JProperty first = byLanguage.Properties().FirstOrDefault();
        return first != null ? (string)first.Value : string.Empty;
    }

    // The action type names its data class: "PERIODIC_CHALLENGE" -> PeriodicChallengeActionData, "OPEN_IAP" -> OpenIAPActionData.
    private static ActionData CreateActionData(string type, JToken data)
    {
        string wanted = (type ?? string.Empty).Replace("_", string.Empty) + "ActionData";
        Type dataType = typeof(ActionData).Assembly.GetTypes().FirstOrDefault(t =>
            typeof(ActionData).IsAssignableFrom(t) && string.Equals(t.Name, wanted, StringComparison.OrdinalIgnoreCase));
        if (dataType == null) dataType = typeof(ActionData);
        if (data == null || data.Type != JTokenType.Object) return (ActionData)Activator.CreateInstance(dataType);
        return (ActionData)data.ToObject(dataType);
    }
}
