// What the win-level gown windows show: the gown event state, whether it is new, and the player's win count toward it.
using UniRx;
using Fentaza.Dreamscapes.UI;

namespace Fentaza.Dreamscapes
{
    public class BookKeepingUIWinLevelData
    {
        public ReactiveProperty<EnumGownResult> currentGownResult = new ReactiveProperty<EnumGownResult>(EnumGownResult.START);
        public bool isNewGownEvent;
        public ReactiveProperty<float> playerWinLevelProgress = new ReactiveProperty<float>(0f);
    }
}
