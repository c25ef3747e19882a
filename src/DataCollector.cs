using System.Collections.Generic;

/// <summary>
/// The play statistics (kills, headshots, shots, stars, exp, ...): one counter a DataType and id,
/// kept in the "DataCollector" preferences section by Save and read back by Load.
/// </summary>
public static class DataCollector
{
    private const string Section = "DataCollector";
    private static readonly Dictionary<string, Data> datas = new Dictionary<string, Data>();

    /// <summary>
    /// The counter of this type and id; a counter never collected starts at its saved value, 0 when
    /// none is saved.
    /// </summary>
    public static Data Query(DataType type, string id = null)
    {
        var data = new Data { Type = type, Id = id };
        Data known;
        if (datas.TryGetValue(data.Key, out known))
        {
            return known;
        }
        data.mValue = xDataPrefs.Get(Section, data.Key, 0);
        datas.Add(data.Key, data);
        return data;
    }

    public static void Collect(DataType type, int value, DataOperate operate)
    {
        var data = Query(type);
        switch (operate)
        {
            case DataOperate.Add:
                data.Value += value;
                break;
        }
    }

    public static void Save()
    {
        foreach (var data in datas.Values)
        {
            xDataPrefs.Set(Section, data.Key, data.Value);
        }
        xDataPrefs.Save(true);
    }

    /// <summary>
    /// Forgets the counters in memory, so each is read again from the saved values.
    /// </summary>
    public static void Load()
    {
        datas.Clear();
    }
}
