// A booster toggle of the level loadout window: the loadout version of ToggleBooster (icon, amount, switches
// itself off when the player has none), which the window can also switch on itself.
using UnityEngine.UI;

public class GUIToggleBooster : ToggleBooster
{
    public void SetActivate(bool active)
    {
        var toggle = GetComponent<Toggle>();
        if (toggle != null)
            toggle.isOn = active;
    }
}
