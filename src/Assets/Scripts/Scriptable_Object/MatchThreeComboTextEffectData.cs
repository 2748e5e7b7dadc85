// The text effect shown once a combo reaches comboNeeded.
using UnityEngine;

[System.Serializable]
public class MatchThreeComboTextEffectData
{
    public int comboNeeded;
    public GameObject comboTextEffectPrefab;
}
