// UI state shared between windows: whether input and the back button are allowed, the language being picked, and what a window should show.
using UniRx;

namespace Fentaza.Dreamscapes
{
    public class BookKeepingUiData
    {
        public bool IsInteractable = true;
        public bool IsBackButtonEnabled = true;
        public string currentChosenLanguageCode;
        public ReactiveProperty<ProgressMaxReason> progressMaxReason = new ReactiveProperty<ProgressMaxReason>();
        public ReactiveProperty<WinStreakRewardActionData> currentWinStreakActionData = new ReactiveProperty<WinStreakRewardActionData>();
    }
}
