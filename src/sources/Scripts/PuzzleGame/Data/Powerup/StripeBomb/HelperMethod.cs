// Small shared checks for match-three physics callbacks.
using UnityEngine;

public static class HelperMethod
{
    // True when the layer is one of the layers in the mask.
    public static bool CompareLayer(int layer, LayerMask mask)
    {
        return (mask.value & (1 << layer)) != 0;
    }
}
