// Stand-in for the GameDataEditor runtime: loads the data file (a text asset) and answers records by key and schema; changed fields are saved through PlayerPrefs.
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using UnityEngine;

namespace GameDataEditor
{
    /// <summary>
    /// The data file is one JSON object: each entry is a record key and its fields, the field
    /// "_gdeSchema" naming the record's schema.
    /// </summary>
    public static class GDEDataManager
    {
        const string SchemaField = "_gdeSchema";
        const string SavedPrefix = "GDE.";

        public static Dictionary<string, object> DataDictionary { get; private set; } = new Dictionary<string, object>();

        public static bool Init(string dataFilePath)
        {
            var file = Resources.Load<TextAsset>(dataFilePath);
            if (file == null)
            {
                Debug.LogError("GDE: no data file " + dataFilePath);
                return false;
            }
            using (var doc = JsonDocument.Parse(file.text))
                DataDictionary = (Dictionary<string, object>)Convert(doc.RootElement);
            return true;
        }

        static object Convert(JsonElement e)
        {
            switch (e.ValueKind)
            {
                case JsonValueKind.Object: return e.EnumerateObject().ToDictionary(p => p.Name, p => Convert(p.Value));
                case JsonValueKind.Array: return e.EnumerateArray().Select(Convert).ToList();
                case JsonValueKind.String: return e.GetString();
                case JsonValueKind.True: return true;
                case JsonValueKind.False: return false;
                case JsonValueKind.Number:
                    int i;
                    if (e.TryGetInt32(out i)) return i;
                    return e.GetSingle();
                default: return null;
            }
        }

        public static bool Get(string key, out Dictionary<string, object> data)
        {
            object record;
            data = DataDictionary.TryGetValue(key, out record) ? record as Dictionary<string, object> : null;
            return data != null;
        }

        public static bool GetAllDataBySchema(string schema, out Dictionary<string, object> data)
        {
            data = DataDictionary.Where(kv => SchemaOf(kv.Value) == schema).ToDictionary(kv => kv.Key, kv => kv.Value);
            return data.Count > 0;
        }

        public static bool GetAllDataKeysBySchema(string schema, out List<string> keys)
        {
            keys = DataDictionary.Where(kv => SchemaOf(kv.Value) == schema).Select(kv => kv.Key).ToList();
            return keys.Count > 0;
        }

        static string SchemaOf(object record)
        {
            var fields = record as Dictionary<string, object>;
            object schema;
            return fields != null && fields.TryGetValue(SchemaField, out schema) ? schema as string : null;
        }

        // --- Saved data: "<record key>_<field>" in PlayerPrefs.
        public static int GetInt(string key, int defaultVal) { return PlayerPrefs.GetInt(SavedPrefix + key, defaultVal); }
        public static float GetFloat(string key, float defaultVal) { return PlayerPrefs.GetFloat(SavedPrefix + key, defaultVal); }
        public static bool GetBool(string key, bool defaultVal) { return PlayerPrefs.GetInt(SavedPrefix + key, defaultVal ? 1 : 0) == 1; }
        public static string GetString(string key, string defaultVal) { return PlayerPrefs.GetString(SavedPrefix + key, defaultVal); }
        public static void SetInt(string key, int val) { PlayerPrefs.SetInt(SavedPrefix + key, val); }
        public static void SetFloat(string key, float val) { PlayerPrefs.SetFloat(SavedPrefix + key, val); }
        public static void SetBool(string key, bool val) { PlayerPrefs.SetInt(SavedPrefix + key, val ? 1 : 0); }
        public static void SetString(string key, string val) { PlayerPrefs.SetString(SavedPrefix + key, val); }

        public static void ResetToDefault(string dataKey, string fieldName) { PlayerPrefs.DeleteKey(SavedPrefix + dataKey + "_" + fieldName); }
    }

    /// <summary>
    /// A record of the data file, loaded from its fields and then from its saved changes.
    /// </summary>
    public abstract class IGDEData
    {
        protected string _key;

        public string Key { get { return _key; } set { _key = value; } }

        public abstract void LoadFromDict(string dataKey, Dictionary<string, object> dict);
        public abstract void LoadFromSavedData(string dataKey);
    }

    public static class GDEDataExtensions
    {
        public static bool TryGetInt(this Dictionary<string, object> dict, string key, out int value)
        {
            object v;
            bool found = dict.TryGetValue(key, out v) && (v is int || v is float);
            value = found ? System.Convert.ToInt32(v) : 0;
            return found;
        }

        public static bool TryGetFloat(this Dictionary<string, object> dict, string key, out float value)
        {
            object v;
            bool found = dict.TryGetValue(key, out v) && (v is int || v is float);
            value = found ? System.Convert.ToSingle(v) : 0f;
            return found;
        }

        public static bool TryGetBool(this Dictionary<string, object> dict, string key, out bool value)
        {
            object v;
            bool found = dict.TryGetValue(key, out v) && v is bool;
            value = found && (bool)v;
            return found;
        }

        public static bool TryGetString(this Dictionary<string, object> dict, string key, out string value)
        {
            object v;
            bool found = dict.TryGetValue(key, out v) && v is string;
            value = found ? (string)v : null;
            return found;
        }

        /// <summary>Loads the record under key (a record key) into a new T.</summary>
        public static bool TryGetCustom<T>(this Dictionary<string, object> dict, string key, out T value) where T : IGDEData, new()
        {
            object v;
            var fields = dict.TryGetValue(key, out v) ? v as Dictionary<string, object> : null;
            if (fields == null)
            {
                value = null;
                return false;
            }
            value = new T();
            value.LoadFromDict(key, fields);
            return true;
        }
    }
}
