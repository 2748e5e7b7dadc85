// The effect shown when two explosives of the given types are combined.
using UnityEngine;

[System.Serializable]
public class MatchThreeBombComboData
{
    public ExplosiveType firstExplosiveType;
    public ExplosiveType secondExplosiveType;
    public GameObject explosionEffectPrefab;
    public ExplosionComboPosition explosionComboPosition;

    public bool IsCombo(ExplosiveType a, ExplosiveType b)
    {
        return (firstExplosiveType.Equals(a) && secondExplosiveType.Equals(b))
            || (firstExplosiveType.Equals(b) && secondExplosiveType.Equals(a));
    }
}
