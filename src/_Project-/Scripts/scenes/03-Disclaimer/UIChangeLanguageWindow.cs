/*
 * Builds the language chooser: on Start it loads every LanguageData asset under
 * "ScriptableObject/Language Data" in Resources and adds one row per asset, all in one toggle
 * group. Rows record the pick in bookKeepingUiData; OK applies it through localizationSystem and
 * raises onOKClickedEvent, while close resets the pick to the saved language and raises
 * onCloseClickedEvent.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using Fentaza.Dreamscapes;

public class UIChangeLanguageWindow : PrefabBasedMono {

    [Inject]
    DiContainer container;

    [Inject]
    LocalizationSystem localizationSystem;

    [Inject]
    PlayerStateDataMutator playerStateDataMutator;

    [Inject]
    BookKeepingUiData bookKeepingUiData;

    List<LanguageData> languageDataList;

    private System.Action okButtonAction;
    private System.Action closeButtonAction;

    public Button buttonClose;
    public Button buttonOK;
    public GameObject changeLanguageLayoutElementPrefab;
    public Transform layoutElementContainer;

    public ToggleGroup toggleLanguageGroup;

    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1030:UseEventsWhereAppropriate")]
    public event System.Action onOKClickedEvent;
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1030:UseEventsWhereAppropriate")]
    public event System.Action onCloseClickedEvent;

    public override void Reset() {}

    void Awake() {
        if(toggleLanguageGroup == null) {
            toggleLanguageGroup = GetComponent<ToggleGroup>();
        }
    }

    void Start() {
        // Built in Start, so the OK and close events are relayed only after Start has run.
        okButtonAction = () => {
            onOKClickedEvent.SafeInvokeCallback();
        };
        
        closeButtonAction = () => {
            onCloseClickedEvent.SafeInvokeCallback();
        };

        InitLanguageData();
    }

    void OnEnable() {
        buttonClose.onClick.AddListener(HandleOnCloseButtonClicked);
        buttonOK.onClick.AddListener(HandleOnOkButtonClicked);
    }

    void OnDisable() {
        buttonClose.onClick.RemoveListener(HandleOnCloseButtonClicked);
        buttonOK.onClick.RemoveListener(HandleOnOkButtonClicked);
    }

    void InitLanguageData() {
        // Rows are created once, on the first Start; enabling the window again does not rebuild
        // them.
        languageDataList = Resources.LoadAll<LanguageData>("ScriptableObject/Language Data").ToList<LanguageData>();
        for (int i = 0, len = languageDataList.Count; i < len; i++) {
            AddLanguageData(languageDataList[i]);
        }
    }

    void HandleOnCloseButtonClicked() {
        // Discards the pick, so the next visit starts from the saved language.
        bookKeepingUiData.currentChosenLanguageCode = playerStateDataMutator.GetSafeCurrentLanguage();
        closeButtonAction.SafeInvokeCallback();
    }

    void HandleOnOkButtonClicked() {
        localizationSystem.SetLanguage(bookKeepingUiData.currentChosenLanguageCode);
        okButtonAction.SafeInvokeCallback();
    }

    public void AddLanguageData(LanguageData languageData) {
        // Instantiating through the DiContainer injects the row's own dependencies; the group is
        // set before the data so a row that starts on joins the group.
        UIChangeLanguageLayoutElement element = container.InstantiatePrefab(changeLanguageLayoutElementPrefab).GetComponent<UIChangeLanguageLayoutElement>();
        element.SetToggleGroup(toggleLanguageGroup);
        element.SetLanguageData(languageData);
        // Passing false keeps the prefab's local layout values rather than its world position.
        element.transform.SetParent(layoutElementContainer, false);
    }
}
