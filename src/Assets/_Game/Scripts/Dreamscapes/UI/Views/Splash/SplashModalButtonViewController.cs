/*
 * Connects a Button to actions. SetButtonData sets the label from a translated message and stores
 * the action to run on each click while the component is enabled. AddOneTimeAction adds a listener
 * that runs once and then removes itself.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Fentaza.Dreamscapes;

[RequireComponent(typeof(Button))]
public class SplashModalButtonViewController : MonoBehaviour {

    private Button button;

    private Action dataAction;

    public UnityEngine.UI.Text textButton;

    void Awake() {
        button = this.GetComponent<Button>();
    }

    /// <summary>
    /// Adding here and removing in OnDisable keeps the button from getting a duplicate listener
    /// each time the component is re-enabled.
    /// </summary>
    void OnEnable() {
        button.onClick.AddListener(HandleOnButtonClicked);
    }

    void OnDisable() {
        button.onClick.RemoveListener(HandleOnButtonClicked);
    }

    void HandleOnButtonClicked() {
        if(dataAction != null) {
            dataAction();
        }
    }

    public void SetButtonData(InitialLoadErrorButtonData buttonData) {
        textButton.text = buttonData.buttonMessage.GetTranslation();
        dataAction = buttonData.buttonAction;
    }

    public void AddOneTimeAction(Action action) {
        // Declared before it is assigned so the lambda can refer to itself when it unsubscribes.
        UnityAction buttonAction = null;
        buttonAction = () => {
            if(action != null) {
                action();
            }
            button.onClick.RemoveListener(buttonAction);
        };

        button.onClick.AddListener(buttonAction);

    }
}
