// A booster toggle of the level loadout window (a ToggleBooster the window can also switch on itself); switched on
// without any of its booster left, it opens the not-enough-booster panel (MoreHammer) to buy some with coins.
using Fentaza.Dreamscapes;
using Fentaza.Dreamscapes.UI;
using UnityEngine.UI;
using Zenject;

public class GUIToggleBooster : ToggleBooster
{
    [Inject] DiContainer container;
    [Inject] PlayerBoosterDataMutator boosters;
    [Inject] UIEvent uiEvent;

    void OnEnable()
    {
        GetComponent<Toggle>().onValueChanged.AddListener(OnValueChanged);
    }

    void OnDisable()
    {
        GetComponent<Toggle>().onValueChanged.RemoveListener(OnValueChanged);
    }

    void OnValueChanged(bool isOn)
    {
        if (!isOn || boosters.GetBoosterAmount(boosterData.boosterType) > 0)
            return;
        uiEvent.TriggerChangeActiveState(EnumButtonBehavior.GoToState, EnumState.MoreHammer);
        container.Resolve<GUIPanelNotEnoughBooster>().SetBooster(boosterData, true, Refresh);
    }

    public void SetActivate(bool active)
    {
        var toggle = GetComponent<Toggle>();
        if (toggle != null)
            toggle.isOn = active;
    }
}
