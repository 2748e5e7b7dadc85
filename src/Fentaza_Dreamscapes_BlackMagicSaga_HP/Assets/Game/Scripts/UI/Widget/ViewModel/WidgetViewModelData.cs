/*
 * Holds the plain data for one widget, namely its ID, its type, whether it counts down and its end
 * date, plus helpers that measure the time left until endDate.
 */
using System;

public class WidgetViewModelData
{
    public string ID;
    public bool timeBased;
    public DateTime endDate;
    public WidgetType widgetType;

    public WidgetViewModelData()
    {
    }

    public WidgetViewModelData(string ID, bool timeBased, DateTime endDate, WidgetType widgetType)
    {
        this.ID = ID;
        this.timeBased = timeBased;
        this.endDate = endDate;
        this.widgetType = widgetType;
    }
	
    /// <summary>
    /// PERIODIC_CHALLENGE and WIN_STREAK_REWARD are measured against local time and all other types
    /// against UTC, so endDate must be stored in the matching kind.
    /// </summary>
    public DateTime Now
	{
		get
		{
            switch(widgetType)
            {
                case WidgetType.PERIODIC_CHALLENGE:
                case WidgetType.WIN_STREAK_REWARD:
                    return DateTime.Now;
                default:
                    return DateTime.UtcNow;
            }
		}
	}
    
    public string GetRemainingTimeString()
    {
        TimeSpan remainingTime = GetRemainingTime();

        // Negative time is clamped, so an expired widget shows zero instead of a negative value.
        if (remainingTime.TotalSeconds < 0)
        {
            return TimeSpan.Zero.ToTimeString();
        }
        return remainingTime.ToTimeString();
    }

    public TimeSpan GetRemainingTime()
    {
        TimeSpan remainingTime = endDate.Subtract(Now);
        return remainingTime;
    }
}
