/*
 * Shows splash load errors in a modal. While enabled, it subscribes to the bookkeeping error
 * stream, builds the message text, rebuilds one button per error button entry, and registers
 * CloseWindow on each button it creates. Visibility is toggled through the Canvas rather than the
 * GameObject, so the subscription keeps running while the modal is hidden.
 */
using Zenject;
using Fentaza.Auth;
using Fentaza.Dreamscapes;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

public class SplashModalWindowViewController : PrefabBasedMono {

    [Inject] private BookKeepingSplashData bookKeepingSplashData;

    private UniRx.CompositeDisposable disposables;

    Canvas canvas;

    public Text textMessage;

    public Transform buttonContainer;
    public GameObject buttonYesPrefab;
    public GameObject buttonNoPrefab;

    public override void Reset() {
    }

    void Awake() {
        canvas = this.GetComponent<Canvas>();
        disposables = new UniRx.CompositeDisposable();
    }

    void OnEnable() {
        bookKeepingSplashData.modalErrorData.Subscribe(ShowMessage).AddTo(disposables);
    }

    void OnDisable() {
        disposables.Clear();
    }

    /// <summary>
    /// Destroys children from the last one down to index 1; the child at index 0 is left in place.
    /// </summary>
    public void ClearButtons() {
        int lastChild = buttonContainer.childCount;
        for(int i = lastChild - 1; i > 0; i--) {
            Destroy(buttonContainer.GetChild(i).gameObject);
        }
    }

    public void AddButton(InitialLoadErrorButtonData buttonData) {
        // NO uses the No prefab; every other button type falls back to the Yes prefab.
        GameObject buttonPrefab = buttonYesPrefab;
        if(buttonData.buttonType == InitialLoadErrorButtonData.ButtonType.NO) {
            buttonPrefab = buttonNoPrefab;
        }

        var buttonController = GameObject.Instantiate(buttonPrefab).GetComponent<SplashModalButtonViewController>();
        buttonController.transform.SetParent(buttonContainer, false);
        buttonController.SetButtonData(buttonData);
        buttonController.AddOneTimeAction(CloseWindow);
    }

    public void ShowMessage(InitialLoadError loadError) {
        // Null is ignored, so an empty or cleared error value never opens the modal.
        if(loadError == null) {
            return;
        }

        canvas.enabled = true;

        // For example, message Connection lost with code 503 and a logged-in user gives Connection
        // lost (503), then a second line with PlayerID and the user's id; an empty code or id adds
        // nothing.
        string message = loadError.Message;
        if(!string.IsNullOrEmpty(loadError.ErrorCode)) {
            message = message + " (" + loadError.ErrorCode + ")";
        }

        if(TTAuth.Instance != null && !string.IsNullOrEmpty(TTAuth.Instance.PrimaryUserId)) {
            message = message + "\nPlayerID : " + TTAuth.Instance.PrimaryUserId;
        }

        textMessage.text = message;

        ClearButtons();

        for(int i = 0; i < loadError.initialLoadErrorButtonList.Count; i++) {
            AddButton(loadError.initialLoadErrorButtonList[i]);
        }
    }

    public void CloseWindow() {
        canvas.enabled = false;
    }
}
