/*
 * An empty view component; its Reset method leaves all state unchanged.
 */
using UnityEngine;
using UnityEngine.UI;

public class AreaRestoredView : PrefabBasedMono
{
    public void Reset()
    {
        
    }
}
