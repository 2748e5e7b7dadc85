// What happened to an IAP offer (viewed, taken, ignored...), for analytics and the segmented-offer store.
namespace Fentaza.Dreamscapes
{
    public class IAPOfferData
    {
        public AnalyticsConst.IAPOfferType iapOfferType;
        public string bundleId;
        public string scheduleId;

        public IAPOfferData(AnalyticsConst.IAPOfferType iapOfferType, string bundleId, string scheduleId)
        {
            this.iapOfferType = iapOfferType;
            this.bundleId = bundleId;
            this.scheduleId = scheduleId;
        }
    }
}
