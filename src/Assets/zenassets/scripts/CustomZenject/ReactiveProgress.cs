/*
 * Observable form of a progress counter: Total, Current, the percent and the message are each
 * ReactiveProperty values that observers can subscribe to. Increment and Complete both go through
 * Update, which sets Current and the message. The percent follows Current through a subscription
 * made in the constructor.
 */
using UnityEngine;
using UniRx;

public class ReactiveProgress
{
    public ReactiveProperty<int> Total { get; private set; }
    public ReactiveProperty<int> Current { get; private set; }

    public ReactiveProperty<float> CurrentPercent { get; private set; }


    public ReactiveProperty<string> CurrentMessage { get; private set; }

    public ReactiveProgress(int total, int startValue, string startMessage = "")
    {
        Total = new ReactiveProperty<int>(total);
        Current = new ReactiveProperty<int>(startValue);
        CurrentPercent = new ReactiveProperty<float>();
        // CurrentPercent is recomputed only when Current emits, so a change to Total alone leaves
        // it stale until Current changes. Total 10 and Current 5 give 0.5. The subscription fires
        // at once with the start value.
        Current.Select(x => (float) x / Total.Value).Subscribe(x => CurrentPercent.Value = x);
        CurrentMessage = new ReactiveProperty<string>(startMessage);
    }

    public void Increment(int deltaValue = 1, string message = "")
    {
        var newValue = Current.Value + deltaValue;
        Update(newValue, message);
    }

    public void Update(int newValue, string message = "")
    {
        Current.Value = newValue;
        CurrentMessage.Value = message;
    }

    public void Complete(string message = "")
    {
        // This takes Total as it is at call time and passes it through Update.
        Update(Total.Value, message);
    }
}
