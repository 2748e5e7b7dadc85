// The product ids of the store catalog (Resources/IAPProductCatalog), optionally led by the "None" choice.
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Purchasing;

public static class IAPUtility
{
    public const string BundleNone = "None";

    public static List<string> GetAllProductIdsFromIAPCatalog(bool includeNone)
    {
        var ids = new List<string>();
        if (includeNone)
            ids.Add(BundleNone);
        ids.AddRange(ProductCatalog.LoadDefaultCatalog().allProducts.Select(p => p.id));
        return ids;
    }

    public static bool IsBundleNone(string bundleId)
    {
        return string.IsNullOrEmpty(bundleId) || bundleId == BundleNone;
    }
}
