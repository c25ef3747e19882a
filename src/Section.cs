/// <summary>
/// Holds one level of a Map: its level number, star count, lock flag, type and mission array, as
/// get/set properties. Map.sections keeps these in a list.
/// </summary>
public class Section {
    private int Level;
    private int Star;
    private bool IsLock;
    private int Type;
    private int[] Mission;

    public int level {
        get { return Level; }
        set { Level = value; }
    }

    public int star {
        get { return Star; }
        set { Star = value; }
    }

    public bool isLock {
        get { return IsLock; }
        set { IsLock = value; }
    }

	public int type {
		get { return Type; }
		set { Type = value; }
	}

	public int[] mission { 
		get { return Mission; } 
		set { Mission = value; }
	}
}
