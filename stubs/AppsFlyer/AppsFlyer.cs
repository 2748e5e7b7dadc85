// Stand-in for the AppsFlyer Unity SDK: settings are kept and events are recorded locally (in memory and in a log file in the data folder), nothing is sent.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public static class AppsFlyer
{
    public static string AppId { get; private set; }
    public static string DevKey { get; private set; }
    public static string CustomerUserId { get; private set; }
    public static bool IsDebug { get; private set; }
    public static bool IsStarted { get; private set; }
    public static readonly List<KeyValuePair<string, Dictionary<string, string>>> RecordedEvents = new List<KeyValuePair<string, Dictionary<string, string>>>();

    public static void setCustomerUserID(string id) { CustomerUserId = id; }
    public static void setIsDebug(bool isDebug) { IsDebug = isDebug; }
    public static void setAppID(string appId) { AppId = appId; }
    /// <summary>
    /// Empty body: nothing ever reaches the callback object, while the AppsFlyer SDK sends the
    /// install conversion data to its methods.
    /// </summary>
    public static void loadConversionData(string callbackObject) { }
    public static void createValidateInAppListener(string callbackObject, string successMethod, string failureMethod) { }

    public static void init(string devKey)
    {
        DevKey = devKey;
        IsStarted = true;
    }

    public static void trackRichEvent(string eventName, Dictionary<string, string> eventValues)
    {
        Record(eventName, eventValues);
    }

    /// <summary>
    /// Records price and currency over a copy of extraParams instead of validating the receipt with
    /// AppsFlyer; publicKey, purchaseData and signature are dropped.
    /// </summary>
    public static void validateReceipt(string publicKey, string purchaseData, string signature, string price, string currency, Dictionary<string, string> extraParams)
    {
        var values = new Dictionary<string, string>(extraParams ?? new Dictionary<string, string>());
        values["price"] = price;
        values["currency"] = currency;
        Record("validateReceipt", values);
    }

    static void Record(string eventName, Dictionary<string, string> values)
    {
        var copy = values != null ? new Dictionary<string, string>(values) : new Dictionary<string, string>();
        RecordedEvents.Add(new KeyValuePair<string, Dictionary<string, string>>(eventName, copy));
        if (IsDebug) Debug.Log("AppsFlyer event " + eventName + " " + Json.Serialize(copy));
        try
        {
            File.AppendAllText(Path.Combine(Application.persistentDataPath, "appsflyer-events.log"),
                DateTime.UtcNow.ToString("o") + " " + eventName + " " + Json.Serialize(copy) + Environment.NewLine);
        }
        catch (Exception) { }
    }
}

// Receives the SDK's callbacks by object name; the stand-in never calls back.
public class AppsFlyerTrackerCallbacks : MonoBehaviour
{
    public void onInAppBillingSuccess() { }
    public void onInAppBillingFailure(string error) { }
}

// The small JSON writer shipped with the SDK.
public static class Json
{
    public static string Serialize(object obj)
    {
        return Newtonsoft.Json.JsonConvert.SerializeObject(obj);
    }
}
