/*
 * Tracks a counter against a total, plus a message. The percent is worked out from Current and
 * Total on each read rather than stored. Increment and Complete both go through Update.
 */
using UniRx;

public class ProgressNotifier
{
    public int Total { get; private set; }
    public int Current { get; private set; }

    public float CurrentPercent
    {
        // Both sides are cast to float, so Current 3 and Total 4 give 0.75 rather than 0. A Total
        // of 0 yields Infinity or NaN, since float division does not throw.
        get { return (float) Current / (float) Total; }
    }

    public string CurrentMessage { get; private set; }

    public ProgressNotifier(int total, int startValue, string startMessage = "")
    {
        Total = total;
        Current = startValue;
        CurrentMessage = startMessage;
    }

    public void Increment(int deltaValue = 1, string message = "")
    {
        var newValue = Current + deltaValue;
        Update(newValue, message);
    }

    public void Update(int newValue, string message = "")
    {
        Current = newValue;
        // The message is replaced even when none is passed, so an Increment without a message
        // clears the previous one.
        CurrentMessage = message;
    }

    public void Update(int newValue, int total, string message = "")
    {
        Current = newValue;
        Total = total;
        CurrentMessage = message;
    }

    public void Complete(string message = "")
    {
        Update(Total, message);
    }
}
