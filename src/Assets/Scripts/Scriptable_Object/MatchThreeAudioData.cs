// The match-three sound settings asset bound by MatchThreeAssetsInstaller.
using UnityEngine;

/// <summary>
/// It declares no fields, so the bound asset carries no sound settings.
/// </summary>
public class MatchThreeAudioData : ScriptableObject
{
}
