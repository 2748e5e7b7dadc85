/*
 * Holds shared offer state: the online offer, the priority-sorted local offers and the active
 * offer. The shown, bought and rejected lists and the last show time live in PlayerIAPData and are
 * reached through properties here. Setting activeOfferBundle also writes its ID into
 * PlayerIAPData, so the choice can be restored later.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Fentaza.Dreamscapes;
using UniRx;
using Zenject;

public class SegmentedOfferStore 
{
    [Inject] private PlayerIAPData playerIapData;

    /// <summary>
    /// 1380 minutes is 23 hours between local offer shows.
    /// </summary>
    public const double cooldownShowOtherLocalOfferInMinute = 1380;
    public List<string> rejectedOffers => playerIapData.rejectedOffers;
    public List<string> showedOffers => playerIapData.showedOffers;
    public List<string> boughtOffers => playerIapData.boughtOffers;

    public OfferBundle onlineOfferBundle;
    public List<OfferBundle> localOfferBundlesDB;
    
    private OfferBundle _activeOfferBundle;
    public OfferBundle activeOfferBundle
    {
        get
        {
            return _activeOfferBundle;
        }
        set
        {
            _activeOfferBundle = value;
            // Null stores an empty ID, which LoadSavedActiveOffer treats as no saved offer.
            playerIapData.activeOfferBundleId = value != null ? _activeOfferBundle.ID : string.Empty;
        }
    }
        
    public OfferBundle shownOfferBundleInThisSession;
    
    public DateTime lastTimeShowOffer
    {
        get { return playerIapData.lastTimeShowOffer; }
        set { playerIapData.lastTimeShowOffer = value; }
    }

    public event Action OnSegmentedOfferStoreReset_Evt;

    /// <summary>
    /// Called after a purchase and when the active offer expires.
    /// </summary>
    public void ResetActiveOffer()
    {
        activeOfferBundle = null;
        shownOfferBundleInThisSession = null;
        playerIapData.iapScheduleEndDate.Clear();
        OnSegmentedOfferStoreReset_Evt.SafeInvokeCallback();
    }
}
