/*
 * Inspector attribute that supplies the catalog's product IDs as a selectable list for a string
 * field.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;

namespace Fentaza.Dreamscapes
{
    public class IAPProductCatalogAttribute : PropertyAttribute, AdvancedInspector.IListAttribute
    {
        public List<string> productIds;

        public IAPProductCatalogAttribute(bool includeNone = false)
        {
            // The ID list is read from the IAP catalog once, when the attribute instance is
            // created.
            productIds = IAPUtility.GetAllProductIdsFromIAPCatalog(includeNone);
        }

        public static bool IsBundleNone(string bundleId)
        {
         
            return IAPUtility.IsBundleNone(bundleId);
        }
    }
}
