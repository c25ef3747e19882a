/*
 * Wraps a user's data as one string. uploadAccountData stores the serialized UploadData JSON in
 * data and leaves id and userId at zero.
 */
using UnityEngine;

public class UserData
{
    private uint Id;
    private uint UserId;
    private string Data;

    public uint id {
        get { return Id; }
        set { Id = value; }
    }

    public uint userId {
        get { return UserId; }
        set { UserId = value; }
    }

    public string data {
        get { return Data; }
        set { Data = value; }
    }
}
