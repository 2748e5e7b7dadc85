/*
 * Holds the product IDs the coin shop shows in its normal and expanded views, split into standard
 * and bundle lists. The constructor starts every list empty. In the inspector, the Restrict
 * attribute takes the allowed choices for each entry from ValidBundleIds, which asks IAPUtility
 * for the catalog's product IDs.
 */
using AdvancedInspector;
using CodeStage.AntiCheat.ObscuredTypes;
using System.Collections.Generic;
using System.Collections;
using System.Runtime.Serialization;
using UnityEngine;

[System.Serializable]
[DataContract]
public class IAPRow
{
    #region Coin Shop UI Fields
    [Header("Coin Shop UI")]
    [DataMember, Restrict("ValidBundleIds")]
    public List<string> normalViewStandardIds;
    [DataMember, Restrict("ValidBundleIds")]
    public List<string> normalViewBundleIds;

    [DataMember, Restrict("ValidBundleIds")]
    public List<string> moreViewStandardIds;
    [DataMember, Restrict("ValidBundleIds")]
    public List<string> moreViewBundleIds;
    #endregion

    public IAPRow()
    {
        normalViewStandardIds = new List<string>();
        normalViewBundleIds = new List<string>();
        moreViewStandardIds = new List<string>();
        moreViewBundleIds = new List<string>();
    }
    private IList ValidBundleIds()
    {
        return IAPUtility.GetAllProductIdsFromIAPCatalog(false);
    }
}
