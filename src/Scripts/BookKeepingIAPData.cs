/*
 * Carries in-app purchase and IAP offer details for analytics. The constructor sets nothing, so
 * the strings start null. Only the bundle id and source have setters; the other fields are
 * assigned directly.
 */
using UnityEngine;
using UnityEngine.Purchasing;

namespace Fentaza.Dreamscapes
{
	public class BookKeepingIAPData
	{
        public string iap_bundleID;
        public AnalyticsConst.IAPSource iap_source;
        public bool systemOffer;
        
        public AnalyticsConst.IAPOfferType iapOffer_iapOfferType;
        public string iapOffer_bundleID;
        public string iapOffer_scheduleID;
		
		public BookKeepingIAPData()
		{

		}
		
		public void IAP_SetBundleId(string bundleId)
		{
		    iap_bundleID = bundleId;
		}
		
		public void IAP_SetIAPSource(AnalyticsConst.IAPSource iapSource)
		{
		    iap_source = iapSource;
		}
		
	}
}
