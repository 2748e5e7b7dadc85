// What the splash screen shows while the game loads: its state, loading text and value, info line, and a load error.
using UniRx;

namespace Fentaza.Dreamscapes
{
    public class BookKeepingSplashData
    {
        public ReactiveProperty<SplashState> splashState = new ReactiveProperty<SplashState>(SplashState.INIT);
        public ReactiveProperty<string> splashLoadingText = new ReactiveProperty<string>(string.Empty);
        public ReactiveProperty<float> splashLoadingValue = new ReactiveProperty<float>(0f);
        public ReactiveProperty<string> splashInfoText = new ReactiveProperty<string>(string.Empty);
        public ReactiveProperty<InitialLoadError> modalErrorData = new ReactiveProperty<InitialLoadError>();
    }
}
