/*
 * Holds two inspector-editable lists of IAP prize data, one for standard packages and one for
 * bundle packages.
 */
using System.Collections.Generic;
using UnityEngine;

public class IAPShopWindowDataShowHolder : MonoBehaviour {

    public List<Fentaza.Dreamscapes.IAPPrizeData> standardPackageNormal;

    public List<Fentaza.Dreamscapes.IAPPrizeData> bundlePackageNormal;

}
