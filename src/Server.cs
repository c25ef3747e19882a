/// <summary>
/// Describes one server entry: an int id, a display name, an address string, a bool status flag,
/// notes and a group count. Each is a plain get/set property over a private field with no
/// validation.
/// </summary>
public class Server {
    private int Id;
    private string ServerName;
    private string IpAddress;
    private bool Status;
    private string Notes;
    private int GroupCount;

    public int id {
        get { return Id; }
        set { Id = value; }
    }

    public string serverName {
        get { return ServerName; }
        set { ServerName = value; }
    }

    public string ipAddress {
        get { return IpAddress; }
        set { IpAddress = value; }
    }

    public bool status {
        get { return Status; }
        set { Status = value; }
    }

    public string notes {
        get { return Notes; }
        set { Notes = value; }
    }

    public int groupCount {
        get { return GroupCount; }
        set { GroupCount = value; }
    }
}
