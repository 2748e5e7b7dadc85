// A booster toggle of the level loadout window (a ToggleBooster the window can also switch on itself).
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
