// Stand-in for the DOTweenUniRxHelper bridge: a tween's completion as an observable (the game only imports the namespace).
using System;
using DG.Tweening;
using UniRx;

namespace DOTweenUniRxHelper
{
    public static class TweenObservableExtensions
    {
        public static IObservable<Unit> OnCompleteAsObservable(this Tween tween)
        {
            var subject = new AsyncSubject<Unit>();
            var previous = tween.onComplete;
            tween.onComplete = () => { previous?.Invoke(); subject.OnNext(Unit.Default); subject.OnCompleted(); };
            return subject;
        }
    }
}
