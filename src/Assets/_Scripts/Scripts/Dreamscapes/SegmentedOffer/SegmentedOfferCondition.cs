/*
 * One parsed condition: a ConditionTypes key and its payload, built by OfferBundle.ParseCondition.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

[Serializable]
public class SegmentedOfferCondition
{
    public string type;
    public OfferPayload payload;
}
