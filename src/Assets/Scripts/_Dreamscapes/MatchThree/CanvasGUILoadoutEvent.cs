/*
 * A loadout window variant for periodic challenge events. It takes its state id from the current
 * challenge and, after the base Open, feeds the event's checkpoint progress data into the progress
 * bar. If loadoutData is not LoadoutEventData, it logs an error and leaves the bar as it was.
 */
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using Fentaza.Dreamscapes;

public class CanvasGUILoadoutEvent : CanvasGUILoadoutBooster
{
    [Inject]
    private PeriodicChallengeSystem periodicChallengeSystem;

    public GUIProgressBarWithCheckPoints progressBarPlayerProgress;

    protected override string StateId
    {
        get
        {
            return periodicChallengeSystem.CurrentChallengeID;
        }
    }

    public override void Reset()
    {
        
    }

    public override void Open()
    {
        base.Open();

        if (loadoutData is LoadoutEventData)
        {
            LoadoutEventData loadoutEventData = (LoadoutEventData)loadoutData;
            progressBarPlayerProgress.SetData(loadoutEventData.progressCheckPointData);
        }
        else
        {
            Debug.LogError("[SOLLERIO:Loadout Event] Loadout Data Parameter Type is Not LoadoutEventData");
        }
    }
}
