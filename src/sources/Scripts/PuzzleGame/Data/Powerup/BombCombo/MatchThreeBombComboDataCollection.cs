// All bomb combo effects; finds the one for a pair of explosive types, in either order.
using System.Collections.Generic;
using UnityEngine;

public class MatchThreeBombComboDataCollection : ScriptableObject
{
    public List<MatchThreeBombComboData> comboDatas = new List<MatchThreeBombComboData>();

    public MatchThreeBombComboData GetCombo(ExplosiveType a, ExplosiveType b)
    {
        if (comboDatas == null)
            return null;
        return comboDatas.Find(x => x != null && x.IsCombo(a, b));
    }
}
