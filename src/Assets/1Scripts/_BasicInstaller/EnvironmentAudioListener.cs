/*
 * Drives background music from UI flow. Three signals are subscribed in Initialize and released in
 * Dispose. Entering the day-complete, area-restored or new-day screen starts that screen's jingle,
 * whether reached by a state change or by ShowUI. Leaving day-complete or area-restored fades the
 * normal music back in. All playback goes through the bgmManager of the AudioControlManager
 * singleton.
 */
using Zenject;
using System;
using Fentaza.Dreamscapes;
using Fentaza.Dreamscapes.UI;
using Fentaza.Dreamscapes.Audio;

public class EnvironmentAudioListener : IInitializable, IDisposable
{
    [Inject]
    private UIModelStateChangedSignal uiModelStateChangedSignal;
    [Inject]
    private ShowUISignal _showUISignal;
    [Inject]
    private HideUISignal _hideUISignal;
    [Inject]
    private UIModel _uiModel;

    public void Initialize()
    {
        uiModelStateChangedSignal.Listen(HandleUIModelStateChanged);
        _showUISignal.Listen(HandleShowUI);
        _hideUISignal.Listen(HandleHideUI);
    }

    public void Dispose()
    {
        uiModelStateChangedSignal.Unlisten(HandleUIModelStateChanged);
        _showUISignal.Unlisten(HandleShowUI);
        _hideUISignal.Unlisten(HandleHideUI);
    }

    private void HandleUIModelStateChanged(EnumButtonBehavior buttonBehavior, EnumState newState)
    {
        // For GoToState, the state just entered decides the sound. Any other behavior besides
        // GoToState and PopState plays nothing.
        if (buttonBehavior == EnumButtonBehavior.GoToState)
        {
            switch (_uiModel.activeState.Name)
            {
                case EnumState.MainMenu_DayComplete:
                    AudioControlManager.Instance.bgmManager.PlayDayCompletedAudio();
                    break;
                case EnumState.MainMenu_AreaRestored:
                    AudioControlManager.Instance.bgmManager.PlayAreaRestoredAudio();
                    break;
                case EnumState.MainMenu_NewDay:
                    AudioControlManager.Instance.bgmManager.PlayNewDayAudio();
                    break;
                default:

                    // Any other screen fades the music in only when coming from one of the three
                    // jingle screens. Example: going from NewDay to another screen fades in here,
                    // but popping away from NewDay does not, because the pop branch lists only two
                    // states.
                    switch (_uiModel.prevState.Name)
                    {
                        case EnumState.MainMenu_DayComplete:
                        case EnumState.MainMenu_AreaRestored:
                        case EnumState.MainMenu_NewDay:
                            AudioControlManager.Instance.bgmManager.FadeInBGM();
                            break;
                    }

                    break;

            }
        }
        else if (buttonBehavior == EnumButtonBehavior.PopState)
        {
            switch (_uiModel.prevState.Name)
            {
                case EnumState.MainMenu_DayComplete:
                case EnumState.MainMenu_AreaRestored:
                    AudioControlManager.Instance.bgmManager.FadeInBGM();
                    break;
            }
        }
    }

    private void HandleShowUI(EnumState targetState)
    {
        // Other target states are ignored here.
        if (targetState == EnumState.MainMenu_DayComplete)
        {
            AudioControlManager.Instance.bgmManager.PlayDayCompletedAudio();
        }
        else if (targetState == EnumState.MainMenu_AreaRestored)
        {
            AudioControlManager.Instance.bgmManager.PlayAreaRestoredAudio();
        }
        else if (targetState == EnumState.MainMenu_NewDay)
        {
            AudioControlManager.Instance.bgmManager.PlayNewDayAudio();
        }
    }

    private void HandleHideUI(EnumState targetState)
    {
        // Hiding the new-day screen does not fade the music in; only the two states listed here
        // do.
        switch (targetState)
        {
            case EnumState.MainMenu_DayComplete:
            case EnumState.MainMenu_AreaRestored:
                AudioControlManager.Instance.bgmManager.FadeInBGM();
                break;
        }
    }
}
