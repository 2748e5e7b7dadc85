// A CotC promise as a UniRx observable: its result, then completion; or its error.
using System;
using CotcSdk;
using UniRx;

namespace Fentaza.Auth.Cotc
{
    public static class PromiseObservable
    {
        public static IObservable<T> ToObservable<T>(this Promise<T> promise)
        {
            return Observable.Create<T>(obs =>
            {
                promise.Done(result => { obs.OnNext(result); obs.OnCompleted(); }, obs.OnError);
                return Disposable.Empty;
            });
        }
    }
}
