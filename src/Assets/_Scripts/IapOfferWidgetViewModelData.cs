/*
 * Holds the display data for an in-app-purchase offer widget, filled from an offer bundle and an
 * end date; the parameterless constructor leaves every field at its default.
 */
using System;

public class IapOfferWidgetViewModelData : WidgetViewModelData
{
    public OfferBundle offerBundle;
    public int widgetVariant;

    public IapOfferWidgetViewModelData()
    {
    }

    public IapOfferWidgetViewModelData(OfferBundle offerBundle, DateTime endDate)
    {
        ID = offerBundle.ID;
        this.offerBundle = offerBundle;
        // A bundle whose duration is zero or less is not time-based, but the given endDate is
        // still stored.
        timeBased = offerBundle.duration > 0;
        this.endDate = endDate;
        widgetType = WidgetType.IAP_OFFER;
        widgetVariant = offerBundle.widgetID;
    }
}
