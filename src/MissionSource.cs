using System.Collections.Generic;

/**
 *@desc 任务数据源
 */
public class MissionSource
{
    public int original;
    public Data data;

    public MissionSource(Data data)
    {
        this.data = data;
        // Records the counter value at the moment of binding.
        original = data.Value;
    }

    public void Bind(string key, DataDelegate del)
    {
        // Only one handler per key: the mission bound last under a key (the map page makes new
        // ones each time it shows) replaces the one before.
        data.OnCollect[key] = del;
    }

    public void Unbind(string key)
    {
        data.OnCollect.Remove(key);
    }
}
