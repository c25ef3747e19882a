/*
 * Supplies the scripted event settings read from the "EventSettings" file to the shared
 * SettingsManager loading.
 */
using System.Collections.Generic;
using System.Linq;
using LitJson;

/// <summary>
/// The scripted events, keyed "prefix.EventName".
/// </summary>
public class EventSettingsManager : SettingsManager<EventSettingsManager, Settings>
{
    protected override string FileName
    {
        get { return "EventSettings"; }
    }

    protected override IEnumerable<Settings> Parse(string json)
    {
        // The JSON must be an array of MessengerEventSettings objects.
        return JsonMapper.ToObject<List<MessengerEventSettings>>(json).Cast<Settings>();
    }
}
