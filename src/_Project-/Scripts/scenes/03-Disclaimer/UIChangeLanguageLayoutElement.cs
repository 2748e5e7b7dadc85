/*
 * One selectable row in the language chooser: it shows a language's icon and name, swaps its
 * active and inactive panels as its toggle changes, and when turned on writes that language's code
 * to bookKeepingUiData for the window's OK button to apply.
 */
using UnityEngine;
using UnityEngine.UI;
using Zenject;

public class UIChangeLanguageLayoutElement : PrefabBasedMono {

    [Inject]
    Fentaza.Dreamscapes.PlayerStateDataMutator playerStateDataMutator;

    [Inject]
    Fentaza.Dreamscapes.BookKeepingUiData bookKeepingUiData;

    LanguageData languageData;

    public Toggle toggleLanguage;
    public Image imageLanguageIcon;
    public Text textLanguageName;
    public GameObject activePanel;
    public GameObject inactivePanel;

    public override void Reset() {}

    void Awake() {
        // Falls back to a Toggle on the same object when none is assigned.
        if(toggleLanguage == null) {
            toggleLanguage = GetComponent<Toggle>();
        }
    }

    void OnEnable() {
        toggleLanguage.onValueChanged.AddListener(HandleOnToggleLanguageValueChanged);
    }

    void Disable() {
        toggleLanguage.onValueChanged.RemoveListener(HandleOnToggleLanguageValueChanged);
    }

    void HandleOnToggleLanguageValueChanged(bool value) {
        activePanel.SetActive(value);
        inactivePanel.SetActive(!value);
        
        // Turning off only swaps panels; the code is recorded only when on and once data is set.
        if(!value) { return; }
        if(languageData == null) { return; }
        
        bookKeepingUiData.currentChosenLanguageCode = languageData.languageCode;
    }

    public void SetToggleOn(bool value) {        
        toggleLanguage.isOn = value;
    }

    public void SetLanguageData(LanguageData languageData) {
        // Stored before the toggle is set, since turning it on can run the change handler, which
        // records nothing without data. Only the saved current language starts on.
        this.languageData = languageData;

        imageLanguageIcon.sprite = languageData.languageIcon;
        textLanguageName.text = languageData.LanguageName;

        bool toggleValue = playerStateDataMutator.GetSafeCurrentLanguage().Equals(languageData.languageCode);
        SetToggleOn(toggleValue);
    }

    public void SetToggleGroup(ToggleGroup toggleGroup) {
        this.toggleLanguage.group = toggleGroup;
    }
}
