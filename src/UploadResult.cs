/*
 * Bundles general account data, a map list, an equipment list and one MapReward. Each is a get/set
 * property over a private field and stays null until set.
 */
using UnityEngine;
using System.Collections.Generic;

public class UploadResult
{
    private AccountGeneral General;
    private List<Map> MapList;
    private List<Equipment> EquipmentList;
	private MapReward Reward;

    public AccountGeneral general {
        get { return General; }
        set { General = value; }
    }

    public List<Map> mapList {
        get { return MapList; }
        set { MapList = value; }
    }

    public List<Equipment> equipmentList {
        get { return EquipmentList; }
        set { EquipmentList = value; }
    }

	public MapReward reward {
		get{ return Reward;}
		set {Reward = value;} 
	}
}
