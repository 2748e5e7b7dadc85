// Announcement action that offers an IAP bundle for a limited time (becomes an online segmented offer).
using System;
using System.Collections.Generic;
using Fentaza.Dreamscapes;

[Serializable]
public class OpenIAPActionData : ActionData
{
    public string iapBundleName = string.Empty;
    public float encounterTime;
    public DateTime? expiryDate;
    public int maximumTransactionCount;
    public int widgetID;
    public List<GenericReward> rewards = new List<GenericReward>();
}
