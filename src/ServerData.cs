/*
 * Wraps the player's full data reply (general account info, ranking, equipment list and map drop
 * rewards keyed by string) as instance properties. It also offers static slots for the current
 * general data, PVP rank, equipment, maps and map drops, which the rest of the game can share.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;

public class ServerData
{
    private AccountGeneral General;
    private Ranking UserRanking;
    private List<Equipment> EquipmentList;
	public Dictionary<string, MapReward> DropItems;

    public AccountGeneral general {
        get { return General; }
        set { General = value; }
    }

    public Ranking userRanking {
        get { return UserRanking; }
        set { UserRanking = value; }
    }

    public List<Equipment> equipmentList {
        get { return EquipmentList; }
        set { EquipmentList = value; }
    }

    public Dictionary<string, MapReward> dropItems {
        get { return DropItems; }
        set { DropItems = value; }
    }

    /// <summary>
    /// These static slots are never set in this class; each stays null until assigned, and all code
    /// reads the same value.
    /// </summary>
    public static AccountGeneral generalInstance;
    public static PVPRank playerPvpRank;
    public static List<Equipment> equipmentInstance;
    public static List<Map> mapInstance;
	public static Dictionary<string, MapReward> mapDrops;
}
