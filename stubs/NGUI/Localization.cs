// Stand-in for NGUI: Localization, without a localization file: Get returns the key, as NGUI does for a missing entry.
using UnityEngine;

public static class Localization
{
    /// <summary>The chosen language, kept in the "Language" preference as NGUI keeps it; a change is sent to the UI as OnLocalize.</summary>
    public static string language
    {
        get { return PlayerPrefs.GetString("Language", "English"); }
        set
        {
            if (language == value) return;
            PlayerPrefs.SetString("Language", value);
            UIRoot.Broadcast("OnLocalize");
        }
    }

    public static string Get(string key) { return key; }

    public static string Format(string key, params object[] parameters) { return string.Format(Get(key), parameters); }
}
