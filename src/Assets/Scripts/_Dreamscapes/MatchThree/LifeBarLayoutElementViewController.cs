// One life flag in the event play-on window: shown full or empty, and animated (on/off) when it is lost.
using UnityEngine;

public class LifeBarLayoutElementViewController : AnimatorOnOff
{
    public GameObject activeObject;
    public GameObject inactiveObject;

    public void SetLifeActive(bool active)
    {
        if (activeObject != null)
            activeObject.SetActive(active);
        if (inactiveObject != null)
            inactiveObject.SetActive(!active);
    }
}
