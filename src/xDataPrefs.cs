/*
 * Keeps preferences in named sections. Each section is stored as one PlayerPrefs string, under
 * "xDataPrefs." plus the section name, and holds a JSON map from key to tagged text. Every Get and
 * Set reads and decodes the whole section, and Set writes all of its values back, so a section is
 * stored as one unit. The tag keeps each value's type, and Get converts a stored value when
 * another type is asked for.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using LitJson;
using UnityEngine;

/// <summary>
/// Sectioned preferences: each section is one PlayerPrefs string holding its typed values, so a
/// whole section can be listed. A key without a section goes to the "Default" section.
/// </summary>
public static class xDataPrefs
{
    private const string DefaultSection = "Default";
    private const string PrefsPrefix = "xDataPrefs.";

    public static T Get<T>(string key)
    {
        return Get(DefaultSection, key, default(T));
    }

    public static T Get<T>(string key, T defaultValue)
    {
        return Get(DefaultSection, key, defaultValue);
    }

    public static T Get<T>(string section, string key)
    {
        return Get(section, key, default(T));
    }

    public static T Get<T>(string section, string key, T defaultValue)
    {
        object value;
        // A missing key, or a section never written, gives defaultValue.
        if (!Read(section).TryGetValue(key, out value)) return defaultValue;
        if (value is T) return (T)value;
        // For example, an int stored as "i:5" and asked for as long becomes 5L here; text that
        // cannot convert, such as "abc" asked for as int, throws.
        return (T)Convert.ChangeType(value, typeof(T), CultureInfo.InvariantCulture);
    }

    public static void Set<T>(string key, T value)
    {
        Set(DefaultSection, key, value);
    }

    public static void Set<T>(string section, string key, T value)
    {
        var values = Read(section);
        values[key] = value;
        var encoded = new Dictionary<string, string>();
        foreach (var entry in values) encoded[entry.Key] = Encode(entry.Value);
        // The section is in PlayerPrefs at once; only Save(true) forces a write to disk.
        PlayerPrefs.SetString(PrefsPrefix + section, JsonMapper.ToJson(encoded));
    }

    /// <summary>A copy of the section's values by key.</summary>
    public static Dictionary<string, object> ListOut(string section)
    {
        return Read(section);
    }

    /// <summary>Writes the preferences to disk; every Set is already in PlayerPrefs.</summary>
    public static void Save(bool immediately)
    {
        if (immediately) PlayerPrefs.Save();
    }

    public static void SaveAll(bool immediately)
    {
        Save(immediately);
    }

    private static Dictionary<string, object> Read(string section)
    {
        var values = new Dictionary<string, object>();
        string stored = PlayerPrefs.GetString(PrefsPrefix + section, null);
        if (!string.IsNullOrEmpty(stored))
        {
            foreach (var entry in JsonMapper.ToObject<Dictionary<string, string>>(stored)) values[entry.Key] = Decode(entry.Value);
        }
        return values;
    }

    // Each value is kept as "<type letter>:<text>", e.g. "i:5" or "d:<DateTime binary>".
    private static string Encode(object value)
    {
        if (value is bool) return "b:" + ((bool)value ? "1" : "0");
        if (value is int) return "i:" + ((int)value).ToString(CultureInfo.InvariantCulture);
        if (value is long) return "l:" + ((long)value).ToString(CultureInfo.InvariantCulture);
        if (value is float) return "f:" + ((float)value).ToString("R", CultureInfo.InvariantCulture);
        // ToBinary keeps the DateTime's Kind with its ticks, so FromBinary restores local, UTC or
        // unspecified times alike.
        if (value is DateTime) return "d:" + ((DateTime)value).ToBinary().ToString(CultureInfo.InvariantCulture);
        // Other types, such as double, are read back as a string that Get converts with
        // ChangeType, so "s:2.5" becomes 2.5; null comes back as an empty string.
        return "s:" + Convert.ToString(value, CultureInfo.InvariantCulture);
    }

    private static object Decode(string text)
    {
        string body = text.Substring(2);
        switch (text[0])
        {
            case 'b': return body == "1";
            case 'i': return int.Parse(body, CultureInfo.InvariantCulture);
            case 'l': return long.Parse(body, CultureInfo.InvariantCulture);
            case 'f': return float.Parse(body, CultureInfo.InvariantCulture);
            case 'd': return DateTime.FromBinary(long.Parse(body, CultureInfo.InvariantCulture));
            default: return body;
        }
    }
}
