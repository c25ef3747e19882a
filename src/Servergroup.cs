/*
 * Describes one server group: its id, owning server id, name, a bool status flag, notes and user
 * count, each a get/set property over a private field. The uint ids and the count cannot hold
 * negative values.
 */
using UnityEngine;

public class Servergroup {
    private uint Id;
    private uint ServerId;
    private string GroupName;
    private bool Status;
    private string Notes;
    private uint UserCount;

    public uint id {
         get { return Id; }
         set { Id = value; }
     }

    public uint serverId {
         get { return ServerId; }
         set { ServerId = value; }
     }

    public string groupName {
         get { return GroupName; }
         set { GroupName = value; }
     }

    public bool status {
         get { return Status; }
         set { Status = value; }
     }

    public string notes {
         get { return Notes; }
         set { Notes = value; }
     }

    public uint userCount {
         get { return UserCount; }
         set { UserCount = value; }
     }
}
