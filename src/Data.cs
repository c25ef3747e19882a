/*
 * Holds a named integer counter that calls every registered handler when its value changes. A
 * handler that throws is logged and the remaining handlers still run.
 */
using System.Collections.Generic;
using UnityEngine;

public delegate void DataDelegate(Data data);

public class Data
{
    public DataType Type;
    public string Id;
    public Dictionary<string, DataDelegate> OnCollect = new Dictionary<string, DataDelegate>();

    /// <summary>
    /// The type name followed by Id, for example "HeadshotEnemy" when Id is null.
    /// </summary>
    public string Key { get { return "" + Type + Id; } }

    public int mValue;
    public int Value
    {
        get { return mValue; }
        set
        {
            // Setting the same value notifies no one, and writing mValue directly skips the
            // handlers as well.
            if (mValue != value)
            {
                mValue = value;
                foreach (var entry in OnCollect)
                {
                    try
                    {
                        entry.Value(this);
                    }
                    catch (System.Exception ex)
                    {
                        DEBUG.LogErrorWithTag("Data", ex.ToString());
                    }
                }
            }
        }
    }
}
