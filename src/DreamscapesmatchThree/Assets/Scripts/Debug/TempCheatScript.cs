using UnityEngine;

/// <summary>Debug-build cheat component bound by the CheatInstaller; it holds no cheats of its own.</summary>
public class TempCheatScript : MonoBehaviour
{
}
