// A language the player can choose: its code (as the localization uses it), shown name and flag icon.
using UnityEngine;

[CreateAssetMenu(menuName = "Localization/Language Data", fileName = "Language Data")]
public class LanguageData : ScriptableObject
{
    public string languageCode;
    public string languageName;
    public Sprite languageIcon;

    public string LanguageName
    {
        get { return string.IsNullOrEmpty(languageName) ? languageCode : languageName; }
    }
}
