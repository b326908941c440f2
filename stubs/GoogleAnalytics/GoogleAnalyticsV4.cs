// Stand-in for the Google Analytics plug-in (GoogleAnalyticsV4 and its hit builders): an
// analytics service, so each hit is logged to the console and sent nowhere.
using System.Collections.Generic;
using UnityEngine;

public class GoogleAnalyticsV4 : MonoBehaviour
{
    public static GoogleAnalyticsV4 instance;

    void Awake()
    {
        instance = this;
    }

    public void StartSession()
    {
        Debug.Log("GA session start");
    }

    public void StopSession()
    {
        Debug.Log("GA session stop");
    }

    public void LogScreen(string title)
    {
        Debug.Log("GA screen: " + title);
    }

    public void LogEvent(string eventCategory, string eventAction, string eventLabel, long value)
    {
        LogEvent(new EventHitBuilder().SetEventCategory(eventCategory).SetEventAction(eventAction).SetEventLabel(eventLabel).SetEventValue(value));
    }

    public void LogEvent(EventHitBuilder builder)
    {
        Debug.Log("GA event: " + builder);
    }

    public void LogTiming(string timingCategory, long timingInterval, string timingName, string timingLabel)
    {
        LogTiming(new TimingHitBuilder().SetTimingCategory(timingCategory).SetTimingInterval(timingInterval).SetTimingName(timingName).SetTimingLabel(timingLabel));
    }

    public void LogTiming(TimingHitBuilder builder)
    {
        Debug.Log("GA timing: " + builder);
    }

    public void LogItem(string transID, string name, string sku, string category, double price, long quantity, string currencyCode)
    {
        Debug.Log("GA item: " + transID + ", " + name + ", " + sku + ", " + category + ", " + price + " " + currencyCode + " x " + quantity);
    }
}

// The fields of a hit by name, with the custom dimensions and metrics.
public class HitBuilder<T> where T : HitBuilder<T>
{
    readonly Dictionary<string, object> fields = new Dictionary<string, object>();

    protected T Set(string field, object value)
    {
        fields[field] = value;
        return (T)this;
    }

    public T SetCustomDimension(int index, string value) => Set("dimension" + index, value);

    public T SetCustomMetric(int index, string value) => Set("metric" + index, value);

    public override string ToString() => string.Join(", ", fields);
}

public class EventHitBuilder : HitBuilder<EventHitBuilder>
{
    public EventHitBuilder SetEventCategory(string eventCategory) => Set("category", eventCategory);

    public EventHitBuilder SetEventAction(string eventAction) => Set("action", eventAction);

    public EventHitBuilder SetEventLabel(string eventLabel) => Set("label", eventLabel);

    public EventHitBuilder SetEventValue(long eventValue) => Set("value", eventValue);
}

public class TimingHitBuilder : HitBuilder<TimingHitBuilder>
{
    public TimingHitBuilder SetTimingCategory(string timingCategory) => Set("category", timingCategory);

    public TimingHitBuilder SetTimingInterval(long timingInterval) => Set("interval", timingInterval);

    public TimingHitBuilder SetTimingName(string timingName) => Set("name", timingName);

    public TimingHitBuilder SetTimingLabel(string timingLabel) => Set("label", timingLabel);
}
