/*
 * An empty view shell for the new-day window, whose Reset hides the base member and does nothing.
 */
using UnityEngine;
using UnityEngine.UI;
using Zenject;

public class NewDayWindowView : PrefabBasedMono
{
    public new void Reset()
    {
        
    }
}
