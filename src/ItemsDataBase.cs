/*
 * Loads game-data records from the GDE store and caches them: guns, armor, allies, items, enemies
 * and several reward, mission and drop tables. It also tracks which gun, armor and ally models are
 * equipped, and sends purchase, upgrade and equip changes to the server. Each model loader reads
 * its schema once, converts the settings to models, calls Init, records equipped entries and
 * stores the array in allItems, so later calls return that cached array. The server methods share
 * one pattern: find the Equipment in ServerData.equipmentInstance whose itemType matches, update
 * or append the EquipmentItem keyed by the model ID, then show the waiting UI and send it through
 * NetManager with the caller's callback. GDEDataManager must be initialised in Awake before any
 * loader runs.
 */
using Assets._Assets_.Scripts.Server;
using GameDataEditor;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ItemsDataBase : MonoBehaviour
{
	
	/// <summary>
	/// Cache of loaded model arrays per item type, filled by GetAllGunsByType, GetAllArmors,
	/// GetAllAllies and GetAllItems. The arrays are handed to callers as they are, so changes a
	/// caller makes to a model are seen by every later lookup. Methods that use the indexer on this
	/// dictionary need the type loaded first, or the lookup throws KeyNotFoundException.
	/// </summary>
	public Dictionary<ItemTypes, BaseItemModel[]> allItems = new Dictionary<ItemTypes, BaseItemModel[]>();
	private ArmorModel equipedArmor;
	/// <summary>
	/// Indexed by gun type cast to int; the lookups below loop over ItemTypes 0 and 1 as the two
	/// gun types, which fit this two-slot array.
	/// </summary>
	private GunModel[] equipedGuns = new GunModel[2];
	/// <summary>
	/// Slot index is the AllySlot value minus one, so IdxEquiped 1 and 2 map to indices 0 and 1,
	/// and IdxEquiped 0 means the ally is in no slot.
	/// </summary>
	private AllyModel[] equipedAllies = new AllyModel[2];
	/// <summary>
	/// Item models keyed by EName, filled by GetAllItems at the same time as the Item entry of
	/// allItems.
	/// </summary>
	private readonly Dictionary<string, ItemModel> _itemDict = new Dictionary<string, ItemModel>();
	/// <summary>
	/// Cache of ally settings that have Showcase set; GetAllAllyData refills it only while it is
	/// empty.
	/// </summary>
	private List<AllySetting> allySettings = new List<AllySetting>();
	private List<EnemySetting> enemySettings = new List<EnemySetting>();

	/// <summary>
	/// Returns the instance held by Singleton&lt;ItemsDataBase&gt; rather than a field of this
	/// class.
	/// </summary>
	public static ItemsDataBase Instance
	{
		get
		{
			return Singleton<ItemsDataBase>.Instance;
		}
	}
	/// <summary>
	/// Every schema read and TryGetCustom lookup below depends on this initialisation having run
	/// first.
	/// </summary>
	private void Awake()
	{
		GDEDataManager.Init("GDE/game_data");
	}
	/// <summary>
	/// Filters an already loaded type down to models that are shown in the shop or already bought.
	/// The indexer throws if the type was never loaded, and foreach casts each BaseItemModel to
	/// GunModel, so the stored array must hold guns.
	/// </summary>
	public GunModel[] GetAllGunsByTypeAndShowcase(ItemTypes type)
	{
		List<GunModel> list = new List<GunModel>();
		foreach (GunModel current in this.allItems[type])
		{
			if (current.Showcase || current.IsPurchased)
			{
				list.Add(current);
			}
		}
		return list.ToArray();
	}
	/// <summary>
	/// Lazily builds the gun list for one type. On the first call every "Weapon" record is read,
	/// only those whose Type equals gunType are converted to GunModel, each is given its type and
	/// initialised, and the result is cached in allItems. Later calls return the cached array
	/// without reading the equipped flags again.
	/// </summary>
	public GunModel[] GetAllGunsByType(ItemTypes gunType)
	{
		GunModel[] guns = null;
		BaseItemModel[] cached;
		if (this.allItems.TryGetValue(gunType, out cached))
		{
			guns = (cached as GunModel[]);
		}
		else
		{
			Dictionary<string, object> dict;
			if (!GDEDataManager.GetAllDataBySchema("Weapon", out dict))
			{
				DEBUG.LogError("Error reading All GDEWeaponData !", null);
			}
			List<GunModel> list = new List<GunModel>();
			foreach (KeyValuePair<string, object> current in dict)
			{
				WeaponSetting setting = new WeaponSetting();
				setting.LoadFromDict(current.Key, current.Value as Dictionary<string, object>);
				// Weapon records for both gun types share one schema, so the numeric Type field
				// decides which array a record joins.
				if (setting.Type == (int)gunType)
				{
					list.Add((GunModel)setting);
				}
			}
			guns = list.ToArray();
			for (int i = 0; i < guns.Length; i++)
			{
				guns[i].Type = gunType;
				guns[i].Init();
				// If several guns of one type are flagged equipped, the last one in the array ends
				// up in the slot.
				if (guns[i].IsEquiped)
				{
					this.equipedGuns[(int)gunType] = guns[i];
				}
			}
			this.allItems.Add(gunType, guns);
		}
		return guns;
	}
	
	/// <summary>
	/// Copies server-side soul level and soul gems onto cached models, matched by item type and ID.
	/// Only types already in allItems are touched, and the method does nothing while the server
	/// data is null. For each model the first EquipmentItem with the same key wins.
	/// </summary>
	public void updateItemsAdvanceLevelFromEquipment(){
		if (ServerData.equipmentInstance == null) {
			return;
		}
		int count = ServerData.equipmentInstance.Count;
		for (int i = 0; i < count; i++) {
			ItemTypes type = (ItemTypes)ServerData.equipmentInstance[i].itemType;
			BaseItemModel[] models;
			if(allItems.TryGetValue(type,out models)){
				int count2 = models.Length;
				for (int j = 0; j < count2; j++) {
					List<EquipmentItem> items = ServerData.equipmentInstance[i].items; 
					int count3 = items.Count;
					for (int k = 0; k < count3; k++) {
						if(items[k].key == models[j].ID){
							// A stored level of 0 or below is raised to 1, so soulLevel 0 gives
							// level 1 while soulLevel 3 stays 3.
							models[j].CurrentAdvancedLevel = items[k].soulLevel <= 0 ? 1 : items[k].soulLevel;
							models[j].CurrentFragments = items[k].soulGem;
							break;
						}
					}
				}
			}
		}
	}
	/// <summary>
	/// Strips the "Weapon.Firearm." prefix, so "Weapon.Firearm.X" and "X" both match a gun whose ID
	/// is "X". It then searches type 0 before type 1, loading each as needed, and returns null when
	/// no gun matches.
	/// </summary>
	public GunModel GetGunByID(string id)
	{
		GunModel gunModel = null;
		id = id.Replace ("Weapon.Firearm.", string.Empty);
		for (int i = 0; i < 2; i++)
		{
			GunModel[] gunArray = this.GetAllGunsByType((ItemTypes)i);
			gunModel = Array.Find<GunModel>(gunArray, (GunModel model) => model.ID == id);
			if (gunModel != null)
			{
				break;
			}
		}
		return gunModel;
	}
	/// <summary>
	/// Same search by PName; the first match in type 0, then in type 1, is returned, or null.
	/// </summary>
	public GunModel GetGunByPName(string pName)
	{
		GunModel gunModel = null;
		for (int i = 0; i < 2; i++)
		{
			gunModel = Array.Find<GunModel>(this.GetAllGunsByType((ItemTypes)i), (GunModel model) => model.PName == pName);
			if (gunModel != null)
			{
				break;
			}
		}
		return gunModel;
	}
	/// <summary>
	/// Same search by CName; null when neither gun type has a match.
	/// </summary>
	public GunModel GetGunByCName(string cName)
	{
		GunModel gunModel = null;
		for (int i = 0; i < 2; i++)
		{
			gunModel = Array.Find<GunModel>(this.GetAllGunsByType((ItemTypes)i), (GunModel model) => model.CName == cName);
			if (gunModel != null)
			{
				break;
			}
		}
		return gunModel;
	}
	/// <summary>
	/// Loading a gun type whose slot is empty fills the slot from the equipped flag set by Init.
	/// Once a type is cached the loader does not rescan, so a slot can still be null in the
	/// returned array. That array is the live field, not a copy.
	/// </summary>
	public GunModel[] GetEquipedGuns()
	{
		for (int i = 0; i < this.equipedGuns.Length; i++)
		{
			if (this.equipedGuns[i] == null)
			{
				ItemTypes gunType = (ItemTypes)i;
				this.GetAllGunsByType(gunType);
			}
		}
		return this.equipedGuns;
	}
	/// <summary>
	/// Marks the new gun equipped and clears the flag of the gun previously in its type's slot.
	/// </summary>
	public void Equip(GunModel model)
	{
		if (model == null)
		{
			return;
		}
		model.IsEquiped = true;
		if (this.equipedGuns[(int)model.Type] != null)
		{
			this.equipedGuns[(int)model.Type].IsEquiped = false;
		}
		this.equipedGuns[(int)model.Type] = model;
		// Needed when the same model is equipped twice: the line above cleared its flag because it
		// was already in the slot, and this sets it back.
		this.equipedGuns[(int)model.Type].IsEquiped = true;
	}
	/// <summary>
	/// Writes the ally's damage and HP levels into the server Equipment for its type, adding a new
	/// EquipmentItem if none has its ID, then sends it. When no Equipment of that type exists, a
	/// new one for the current account is built and sent; it is not added to
	/// ServerData.equipmentInstance here. Nothing is sent while ServerData.equipmentInstance is
	/// null.
	/// </summary>
	public void upgradeAllyLevel(AllyModel model,ServerCallback callback)
	{
		Equipment instance = null;
		if (ServerData.equipmentInstance != null) {
			int itemsCount = ServerData.equipmentInstance.Count;
			for (int i = 0; i < itemsCount; i++) {
				if(ServerData.equipmentInstance[i].itemType == (int)model.Type){
					List<EquipmentItem> items = ServerData.equipmentInstance[i].items;
					EquipmentItem item = null;
					int eitemsCount = items.Count;
					// The loop does not stop at a match, so every EquipmentItem with the model's
					// ID gets the new levels and item ends up as the last of them.
					for (int ei = 0; ei < eitemsCount; ei++) {
						if(items[ei].key == model.ID){
							item = items[ei];
							items[ei].allyDamageLevel = model.CurrentDamageLevel;
							items[ei].allyHPLevel = model.CurrentHPLevel;
						}
					}
					if(item == null){
						item = new EquipmentItem();
						item.key = model.ID;
						item.isPurchased = model.IsPurchased;
						// IdxEquiped 0 means no slot, so a slot number of 1 or 2 stores equipped
						// as true.
						item.equipped = model.IdxEquiped==0?false:true;
						item.allyDamageLevel = model.CurrentDamageLevel;
						item.allyHPLevel = model.CurrentHPLevel;
						ServerData.equipmentInstance[i].items.Add(item);
					}
					instance = ServerData.equipmentInstance[i];
					break;
				}
			}
			if(instance == null){
				instance = new Equipment();
				instance.itemType = (int)model.Type;
				instance.playerId = Account.Instance.id;
				List<EquipmentItem> items = new List<EquipmentItem>();
				EquipmentItem item = new EquipmentItem();
				item.key = model.ID;
				item.isPurchased = model.IsPurchased;
				item.equipped = model.IdxEquiped==0?false:true;
				item.allyDamageLevel = model.CurrentDamageLevel;
				item.allyHPLevel = model.CurrentHPLevel;
				items.Add(item);
				instance.items = items;
			}
			// The shared general data travels with every request built in these update methods.
			instance.general = ServerData.generalInstance;
			UIManager.Instance.WaitingBegin ();
			NetManager.Instance.updateEquipment (instance, callback);
		}
	}
	/// <summary>
	/// Same flow as upgradeAllyLevel for armor, syncing the armor HP and player HP levels, with the
	/// IsEquiped flag used for new entries.
	/// </summary>
	public void upgradeArmorLevel(ArmorModel model,ServerCallback callback){
		Equipment instance = null;
		if (ServerData.equipmentInstance != null) {
			int itemsCount = ServerData.equipmentInstance.Count;
			for (int i = 0; i < itemsCount; i++) {
				if(ServerData.equipmentInstance[i].itemType == (int)model.Type){
					List<EquipmentItem> items = ServerData.equipmentInstance[i].items;
					EquipmentItem item = null;
					int eitemsCount = items.Count;
					for (int ei = 0; ei < eitemsCount; ei++) {
						if(items[ei].key == model.ID){
							item = items[ei];
							items[ei].armorHPLevel = model.CurrentArmorHPLevel;
							items[ei].playerHPLevel = model.CurrentPlayerHPLevel;

						}
					}
					if(item == null){
						item = new EquipmentItem();
						item.key = model.ID;
						item.isPurchased = model.IsPurchased;
						item.equipped = model.IsEquiped;
						item.armorHPLevel = model.CurrentArmorHPLevel;
						item.playerHPLevel = model.CurrentPlayerHPLevel;
						ServerData.equipmentInstance[i].items.Add(item);
					}
					instance = ServerData.equipmentInstance[i];
					break;
				}
			}
			if(instance == null){
				instance = new Equipment();
				instance.itemType = (int)model.Type;
				instance.playerId = Account.Instance.id;
				List<EquipmentItem> items = new List<EquipmentItem>();
				EquipmentItem item = new EquipmentItem();
				item.key = model.ID;
				item.isPurchased = model.IsPurchased;
				item.equipped = model.IsEquiped;
				item.armorHPLevel = model.CurrentArmorHPLevel;
				item.playerHPLevel = model.CurrentPlayerHPLevel;
				items.Add(item);
				instance.items = items;
			}
			instance.general = ServerData.generalInstance;
			UIManager.Instance.WaitingBegin ();
			NetManager.Instance.updateEquipment (instance, callback);
		}
	}
	/// <summary>
	/// Same flow for guns, syncing the damage, critical rating, reload duration and spread levels.
	/// </summary>
	public void upgradeGunLevel(GunModel model, ServerCallback callback)
	{
		Equipment instance = null;
		if (ServerData.equipmentInstance != null) {
			int itemsCount = ServerData.equipmentInstance.Count;
			for (int i = 0; i < itemsCount; i++) {
				if(ServerData.equipmentInstance[i].itemType == (int)model.Type){
					List<EquipmentItem> items = ServerData.equipmentInstance[i].items;
					EquipmentItem item = null;
					int eitemsCount = items.Count;
					for (int ei = 0; ei < eitemsCount; ei++) {
						if(items[ei].key == model.ID){
							item = items[ei];
							items[ei].gunDamageLevel = model.CurrentDamageLevel;
							items[ei].gunCriticalRatingLevel = model.CurrentCriticalRatingLevel;
							items[ei].gunReloadDurationLevel = model.CurrentReloadDurationLevel;
							items[ei].gunSpreadLevel = model.CurrentSpreadLevel;
						}
					}
					if(item == null){
						item = new EquipmentItem();
						item.key = model.ID;
						item.isPurchased = model.IsPurchased;
						item.equipped = model.IsEquiped;
						item.gunDamageLevel = model.CurrentDamageLevel;
						item.gunCriticalRatingLevel = model.CurrentCriticalRatingLevel;
						item.gunReloadDurationLevel = model.CurrentReloadDurationLevel;
						item.gunSpreadLevel = model.CurrentSpreadLevel;
						ServerData.equipmentInstance[i].items.Add(item);
					}
					instance = ServerData.equipmentInstance[i];
					break;
				}
			}
			if(instance == null){
				instance = new Equipment();
				instance.itemType = (int)model.Type;
				instance.playerId = Account.Instance.id;
				List<EquipmentItem> items = new List<EquipmentItem>();
				EquipmentItem item = new EquipmentItem();
				item.key = model.ID;
				item.isPurchased = model.IsPurchased;
				item.equipped = model.IsEquiped;
				item.gunDamageLevel = model.CurrentDamageLevel;
				item.gunCriticalRatingLevel = model.CurrentCriticalRatingLevel;
				item.gunReloadDurationLevel = model.CurrentReloadDurationLevel;
				item.gunSpreadLevel = model.CurrentSpreadLevel;
				items.Add(item);
				instance.items = items;
			}
			instance.general = ServerData.generalInstance;
			UIManager.Instance.WaitingBegin ();
			NetManager.Instance.updateEquipment (instance, callback);
		}
	}
	/// <summary>
	/// Marks an item purchased and stores its stock. The existing Equipment is found by the Item
	/// type, while a newly built one takes model.Type.
	/// </summary>
	public void updatePurchasedItem(ItemModel model,ServerCallback callback){
		Equipment instance = null;
		if (ServerData.equipmentInstance != null) {
			int itemsCount = ServerData.equipmentInstance.Count;
			for (int i = 0; i < itemsCount; i++) {
				if(ServerData.equipmentInstance[i].itemType == (int)ItemTypes.Item){
					List<EquipmentItem> items = ServerData.equipmentInstance[i].items;
					EquipmentItem item = null;
					int eitemsCount = items.Count;
					for (int ei = 0; ei < eitemsCount; ei++) {
						if(items[ei].key == model.ID){
							item = items[ei];
							items[ei].isPurchased = true;
							items[ei].itemsStock = model.ItemsStock;
						}
					}
					if(item == null){
						item = new EquipmentItem();
						item.key = model.ID;
						item.isPurchased = true;
						item.itemsStock = model.ItemsStock;
						ServerData.equipmentInstance[i].items.Add(item);
					}
					instance = ServerData.equipmentInstance[i];
					break;
				}
			}
			if(instance == null){
				instance = new Equipment();
				instance.itemType = (int)model.Type;
				instance.playerId = Account.Instance.id;
				List<EquipmentItem> items = new List<EquipmentItem>();
				EquipmentItem item = new EquipmentItem();
				item.key = model.ID;
				item.isPurchased = true;
				item.itemsStock = model.ItemsStock;
				items.Add(item);
				instance.items = items;
			}
			instance.general = ServerData.generalInstance;
			UIManager.Instance.WaitingBegin ();
			NetManager.Instance.updateEquipment (instance, callback);
		}
	}
	/// <summary>
	/// Marks an ally purchased. An existing entry only gets isPurchased set, while a new entry also
	/// takes the ally's slot and current levels.
	/// </summary>
	public void updatePurchasedAlly(AllyModel model,ServerCallback callback){
		Equipment instance = null;
		if (ServerData.equipmentInstance != null) {
			int itemsCount = ServerData.equipmentInstance.Count;
			for (int i = 0; i < itemsCount; i++) {
				if(ServerData.equipmentInstance[i].itemType == (int)ItemTypes.Ally){
					List<EquipmentItem> items = ServerData.equipmentInstance[i].items;
					EquipmentItem item = null;
					int eitemsCount = items.Count;
					for (int ei = 0; ei < eitemsCount; ei++) {
						if(items[ei].key == model.ID){
							item = items[ei];
							items[ei].isPurchased = true;
						}
					}
					if(item == null){
						item = new EquipmentItem();
						item.key = model.ID;
						item.isPurchased = true;
						item.equipped = model.IdxEquiped==0?false:true;
						item.allyDamageLevel = model.CurrentDamageLevel;
						item.allyHPLevel = model.CurrentHPLevel;
						ServerData.equipmentInstance[i].items.Add(item);
					}
					instance = ServerData.equipmentInstance[i];
					break;
				}
			}
			if(instance == null){
				instance = new Equipment();
				instance.itemType = (int)model.Type;
				instance.playerId = Account.Instance.id;
				List<EquipmentItem> items = new List<EquipmentItem>();
				EquipmentItem item = new EquipmentItem();
				item.key = model.ID;
				item.isPurchased = true;
				item.equipped = model.IdxEquiped==0?false:true;
				item.allyDamageLevel = model.CurrentDamageLevel;
				item.allyHPLevel = model.CurrentHPLevel;
				items.Add(item);
				instance.items = items;
			}
			instance.general = ServerData.generalInstance;
			UIManager.Instance.WaitingBegin ();
			NetManager.Instance.updateEquipment (instance, callback);
		}
	}
	/// <summary>
	/// Armor version of the purchase flow; existing entries only get isPurchased, and new ones also
	/// take the equipped flag and HP levels.
	/// </summary>
	public void updatePurchasedArmor(ArmorModel model,ServerCallback callback){
		Equipment instance = null;
		if (ServerData.equipmentInstance != null) {
			int itemsCount = ServerData.equipmentInstance.Count;
			for (int i = 0; i < itemsCount; i++) {
				if(ServerData.equipmentInstance[i].itemType == (int)model.Type){
					List<EquipmentItem> items = ServerData.equipmentInstance[i].items;
					EquipmentItem item = null;
					int eitemsCount = items.Count;
					for (int ei = 0; ei < eitemsCount; ei++) {
						if(items[ei].key == model.ID){
							item = items[ei];
							items[ei].isPurchased = true;
						}
					}
					if(item == null){
						item = new EquipmentItem();
						item.key = model.ID;
						item.isPurchased = true;
						item.equipped = model.IsEquiped;
						item.armorHPLevel = model.CurrentArmorHPLevel;
						item.playerHPLevel = model.CurrentPlayerHPLevel;
						ServerData.equipmentInstance[i].items.Add(item);
					}
					instance = ServerData.equipmentInstance[i];
					break;
				}
			}
			if(instance == null){
				instance = new Equipment();
				instance.itemType = (int)model.Type;
				instance.playerId = Account.Instance.id;
				List<EquipmentItem> items = new List<EquipmentItem>();
				EquipmentItem item = new EquipmentItem();
				item.key = model.ID;
				item.isPurchased = true;
				item.equipped = model.IsEquiped;
				item.armorHPLevel = model.CurrentArmorHPLevel;
				item.playerHPLevel = model.CurrentPlayerHPLevel;
				items.Add(item);
				instance.items = items;
			}
			instance.general = ServerData.generalInstance;
			UIManager.Instance.WaitingBegin ();
			NetManager.Instance.updateEquipment (instance, callback);
		}
	}
	/// <summary>
	/// Gun version of the purchase flow; a new entry always starts unequipped with the gun's
	/// current levels.
	/// </summary>
	public void updatePurchasedGuns(GunModel model, ServerCallback callback)
	{
		Equipment instance = null;
		if (ServerData.equipmentInstance != null) {
			int itemsCount = ServerData.equipmentInstance.Count;
			for (int i = 0; i < itemsCount; i++) {
				if(ServerData.equipmentInstance[i].itemType == (int)model.Type){
					List<EquipmentItem> items = ServerData.equipmentInstance[i].items;
					EquipmentItem item = null;
					int eitemsCount = items.Count;
					for (int ei = 0; ei < eitemsCount; ei++) {
						if(items[ei].key == model.ID){
							item = items[ei];
							items[ei].isPurchased = true;
						}
					}
					if(item == null){
						item = new EquipmentItem();
						item.key = model.ID;
						item.isPurchased = true;
						item.equipped = false;
						item.gunDamageLevel = model.CurrentDamageLevel;
						item.gunCriticalRatingLevel = model.CurrentCriticalRatingLevel;
						item.gunReloadDurationLevel = model.CurrentReloadDurationLevel;
						item.gunSpreadLevel = model.CurrentSpreadLevel;
						ServerData.equipmentInstance[i].items.Add(item);
					}
					instance = ServerData.equipmentInstance[i];
					break;
				}
			}
			if(instance == null){
				instance = new Equipment();
				instance.itemType = (int)model.Type;
				instance.playerId = Account.Instance.id;
				List<EquipmentItem> items = new List<EquipmentItem>();
				EquipmentItem item = new EquipmentItem();
				item.key = model.ID;
				item.isPurchased = true;
				item.equipped = false;
				item.gunDamageLevel = model.CurrentDamageLevel;
				item.gunCriticalRatingLevel = model.CurrentCriticalRatingLevel;
				item.gunReloadDurationLevel = model.CurrentReloadDurationLevel;
				item.gunSpreadLevel = model.CurrentSpreadLevel;
				items.Add(item);
				instance.items = items;
			}
			instance.general = ServerData.generalInstance;
			UIManager.Instance.WaitingBegin ();
			NetManager.Instance.updateEquipment (instance, callback);
		}
	}
	/// <summary>
	/// Rewrites the equip state of every entry of one type from local state, then sends the
	/// Equipment. For allies, each entry's idxEquipped becomes 1 or 2 if that ally is in
	/// equipedAllies slot 0 or 1, otherwise 0, so Equip(AllyModel, ...) must run first; model is
	/// not read in that branch. For other types only the entry keyed by model.ID is marked equipped
	/// and all others are cleared. Missing entries are not created, and nothing is sent if no
	/// Equipment of that type exists.
	/// </summary>
	public void updateEquippedItem(BaseItemModel model,int type, ServerCallback callback){
		Equipment instance = null;
		if (ServerData.equipmentInstance != null) {
			int itemsCount = ServerData.equipmentInstance.Count;
			for (int i = 0; i < itemsCount; i++) {
				if(ServerData.equipmentInstance[i].itemType == type){
					List<EquipmentItem> items = ServerData.equipmentInstance[i].items;
					int eitemsCount = items.Count;
					for (int ei = 0; ei < eitemsCount; ei++) {
						if(type == (int)ItemTypes.Ally){
							if(equipedAllies[0] != null && equipedAllies[0].ID == items[ei].key)
								items[ei].idxEquipped = 1;
							else if(equipedAllies[1] != null && equipedAllies[1].ID == items[ei].key)
								items[ei].idxEquipped = 2;
							else
								items[ei].idxEquipped = 0;
						}else{
							if(items[ei].key == model.ID){
								items[ei].equipped = true;
							}else{
								items[ei].equipped = false;
							}
						}
					}
					instance = ServerData.equipmentInstance[i];
					break;
				}
			}
		}
		//save
		if (instance != null) {
			UIManager.Instance.WaitingBegin ();
			NetManager.Instance.updateEquipment (instance, callback);
		}
	}
	/// <summary>
	/// Writes the model's advanced level and fragments to every entry with its ID under the given
	/// type and sends the Equipment, the reverse of updateItemsAdvanceLevelFromEquipment. Nothing
	/// is sent if no Equipment matches the type.
	/// </summary>
	public void equipmentEnhancement(BaseItemModel model,int type, ServerCallback callback)
	{
		Equipment instance = null;
		if (ServerData.equipmentInstance != null) {
			int itemsCount = ServerData.equipmentInstance.Count;
			for (int i = 0; i < itemsCount; i++) {
				if(ServerData.equipmentInstance[i].itemType == type){
					List<EquipmentItem> items = ServerData.equipmentInstance[i].items;
					int eitemsCount = items.Count;
					for (int ei = 0; ei < eitemsCount; ei++) {
						if(items[ei].key == model.ID){
							items[ei].soulLevel = model.CurrentAdvancedLevel;
							items[ei].soulGem = model.CurrentFragments;
						}
					}
					instance = ServerData.equipmentInstance[i];
					break;
				}
			}
		}
		//save
		if (instance != null) {
			UIManager.Instance.WaitingBegin ();
			NetManager.Instance.updateEquipment (instance, callback);
		}
	}

	/// <summary>
	/// Clears the slot and the model's equipped flag for a gun type or for armor; any other type is
	/// ignored.
	/// </summary>
	public void Disequip(ItemTypes type)
	{
		switch (type)
		{
		case ItemTypes.PrimaryWeapon:
		case ItemTypes.SecondaryWeapon:
			if (this.equipedGuns[(int)type] != null)
			{
				this.equipedGuns[(int)type].IsEquiped = false;
			}
			this.equipedGuns[(int)type] = null;
			break;
		case ItemTypes.Armor:
			if (this.equipedArmor != null)
			{
				this.equipedArmor.IsEquiped = false;
			}
			this.equipedArmor = null;
			break;
		}
	}
	/// <summary>
	/// Returns the first gun whose UnlockLevel equals the player level exactly, checking primary
	/// guns before secondary ones; null if no gun unlocks at this level.
	/// </summary>
	public GunModel GetUnlockedGunOfPlayerLevel()
	{
		GunModel[] primaryGuns = this.GetAllGunsByType(ItemTypes.PrimaryWeapon);
		for (int i = 0; i < primaryGuns.Length; i++)
		{
			GunModel gunModel = primaryGuns[i];
			if (gunModel.UnlockLevel == GameManager.PlayerLevel)
			{
				return gunModel;
			}
		}
		GunModel[] secondaryGuns = this.GetAllGunsByType(ItemTypes.SecondaryWeapon);
		for (int j = 0; j < secondaryGuns.Length; j++)
		{
			GunModel gunModel2 = secondaryGuns[j];
			if (gunModel2.UnlockLevel == GameManager.PlayerLevel)
			{
				return gunModel2;
			}
		}
		return null;
	}

	/// <summary>
	/// Collects guns of both types that are marked SaleAble and not yet purchased, type 0 first.
	/// </summary>
	public List<GunModel> GetAllSaleAbleGuns()
	{
		List<GunModel> list = new List<GunModel>();
		for (int i = 0; i < 2; i++)
		{
			GunModel[] guns = Array.FindAll<GunModel>(this.GetAllGunsByType((ItemTypes)i), (GunModel model) => model.SaleAble && !model.IsPurchased);
			list.AddRange(guns);
		}
		return list;
	}

	/// <summary>
	/// Lazily loads every "Armor" record as an ArmorModel, initialises it and caches the array. The
	/// last armor flagged equipped becomes equipedArmor.
	/// </summary>
	public ArmorModel[] GetAllArmors()
	{
		ArmorModel[] armors = null;
		BaseItemModel[] cached;
		if (this.allItems.TryGetValue(ItemTypes.Armor, out cached))
		{
			armors = (cached as ArmorModel[]);
		}
		else
		{
			Dictionary<string, object> dict;
			if (!GDEDataManager.GetAllDataBySchema("Armor", out dict))
			{
				DEBUG.LogError("Error reading All GDEArmorData !", null);
			}
			List<ArmorModel> list = new List<ArmorModel>();
			foreach (KeyValuePair<string, object> current in dict)
			{
				ArmorSetting setting = new ArmorSetting();
				setting.LoadFromDict(current.Key, current.Value as Dictionary<string, object>);
				list.Add((ArmorModel)setting);
			}
			armors = list.ToArray();
			for (int i = 0; i < armors.Length; i++)
			{
				armors[i].Init();
				if (armors[i].IsEquiped)
				{
					this.equipedArmor = armors[i];
				}
			}
			this.allItems.Add(ItemTypes.Armor, armors);
		}
		return armors;
	}
	/// <summary>
	/// Calling GetAllArmors first makes sure equipedArmor has been set from the loaded flags; the
	/// result is null when no armor is equipped.
	/// </summary>
	public ArmorModel GetEquipedArmor()
	{
		this.GetAllArmors();
		return this.equipedArmor;
	}
	public void Equip(ArmorModel model)
	{
		if (model == null)
		{
			return;
		}
		model.IsEquiped = true;
		// The identity check keeps re-equipping the current armor from clearing the flag just set
		// above.
		if (this.equipedArmor != null && this.equipedArmor != model)
		{
			this.equipedArmor.IsEquiped = false;
		}
		this.equipedArmor = model;
	}
	/// <summary>
	/// Loads armor if needed; null when no armor has that ID.
	/// </summary>
	public ArmorModel GetArmorByID(string id)
	{
		ArmorModel[] allArmors = this.GetAllArmors();
		return Array.Find<ArmorModel>(allArmors, (ArmorModel model) => model.ID == id);
	}
	/// <summary>
	/// Order matters here. Settings are sorted by Key, then ConvertToAllyModel moves "Ally17" to
	/// the front, and sortIndex records that order. The array is reordered once more, the tutorial
	/// ally granted, and the equipped slots are then filled.
	/// </summary>
	public AllyModel[] GetAllAllies()
	{
		AllySetting[] settings = null;
		AllyModel[] allies = null;
		BaseItemModel[] cached;
		if (this.allItems.TryGetValue(ItemTypes.Ally, out cached))
		{
			allies = (cached as AllyModel[]);
		}
		else
		{
			settings = this.GetAllAllyData();
			Array.Sort<AllySetting>(settings, (AllySetting t1, AllySetting t2) => t1.Key.CompareTo(t2.Key));
			allies = this.ConvertToAllyModel(settings);
			for (int i = 0; i < allies.Length; i++ )
			{
				allies[i].Init();
				allies[i].sortIndex = i;
			}
			this.allItems.Add(ItemTypes.Ally, allies);
		}
		// isFirst stays true only when no ally at all is purchased, which is what triggers the
		// tutorial grant below.
		bool isFirst = true;
		for (int i = 0; i < allies.Length; i++)
		{
			if(allies[i].IsPurchased){
				isFirst = false;
			}
		}
		allies = this.CustomSortAllies<AllyModel>(allies);
		// This needs more than two allies, and it grants index 1 of the sorted array. The grant
		// changes only the local models; nothing is sent to the server here.
		if(isFirst && allies.Length > 2){
			//新手引导用
			allies[1].IsPurchased = true;
			allies[1].IdxEquiped = 1;
		}
		for (int i = 0; i < allies.Length; i++)
		{
			// A slot is filled only while empty, so an ally already placed by Equip keeps its
			// slot; IdxEquiped 1 goes to index 0 and 2 to index 1.
			if(allies[i].IdxEquiped != 0 && this.equipedAllies[allies[i].IdxEquiped - 1] == null){
				this.equipedAllies[allies[i].IdxEquiped - 1] = allies[i];
			}
		}
		return allies;
	}
	/// <summary>
	/// Running GetAllAllies first fills empty slots from IdxEquiped; the live two-slot array is
	/// returned.
	/// </summary>
	public AllyModel[] GetEquipedAllies()
	{
		this.GetAllAllies();
		return this.equipedAllies;
	}
	/// <summary>
	/// Returns the slot number the ally now holds, or the AllySlot.Null value on unequip. It
	/// returns 0 for a null model or for an equip request with no slot. Equipping into an occupied
	/// slot first clears the previous ally's IdxEquiped, and unequipping matches by PName and
	/// clears only the first slot found.
	/// </summary>
	public int Equip(AllyModel model,bool isEquiped, AllySlot slot)
	{
		if (model == null)
		{
			return 0;
		}
		if(isEquiped && slot == AllySlot.Null)
			return 0;
		// AllySlot values 1 and 2 become array indices 0 and 1.
		int slotInt = ((int)slot)-1;
		if (model.Type == ItemTypes.Ally)
		{
			if(isEquiped){
				if(this.equipedAllies[slotInt]!=null){
					this.equipedAllies[slotInt].IdxEquiped = 0;
					this.equipedAllies[slotInt] = null;
				}
				this.equipedAllies[slotInt] = model;
				this.equipedAllies[slotInt].IdxEquiped = (int)slot;
			}else{
				for (int i = 0; i < this.equipedAllies.Length; i++) {
					if(this.equipedAllies[i] != null && model.PName.Equals(this.equipedAllies[i].PName)){
						this.equipedAllies[i].IdxEquiped = 0;
						this.equipedAllies[i] = null;
						break;
					}
				}
			}
		}
		return isEquiped?(int)slot:(int)AllySlot.Null;
	}
	/// <summary>
	/// Creates each model by explicit conversion from its AllySetting, keeps the settings order,
	/// and moves Ally17 to the front.
	/// </summary>
	private AllyModel[] ConvertToAllyModel(AllySetting[] allySettings)
	{
		AllyModel[] models = null;
		if(allySettings != null && allySettings.Length > 0){
			models = new AllyModel[allySettings.Length];
			for (int i = 0; i < allySettings.Length; i++) {
				models[i] = (AllyModel)allySettings[i];
			}
		}
		return this.CustomSortAllies<AllyModel>(models);
	}
	/// <summary>
	/// Loads allies if needed; null when no ally has that ID.
	/// </summary>
	public AllyModel GetAllyByID(string id)
	{
		AllyModel[] allAllies = this.GetAllAllies();
		return Array.Find<AllyModel>(allAllies, (AllyModel model) => model.ID == id);
	}
	/// <summary>
	/// True when either slot holds an ally; it does not load allies itself, so it reflects only
	/// slots filled so far.
	/// </summary>
	public bool HasEquipedAlly()
	{
		for (int i = 0; i < this.equipedAllies.Length; i++)
		{
			if (this.equipedAllies[i] != null)
			{
				return true;
			}
		}
		return false;
	}
	/// <summary>
	/// Lazily loads every "Item" record except the one keyed Item_03, initialises each and indexes
	/// it by EName in _itemDict. Dictionary.Add throws on a duplicate EName.
	/// </summary>
	public ItemModel[] GetAllItems()
	{
		ItemModel[] items;
		if (this.allItems.ContainsKey(ItemTypes.Item))
		{
			items = (this.allItems[ItemTypes.Item] as ItemModel[]);
		}
		else
		{
			Dictionary<string, object> dict;
			if (!GDEDataManager.GetAllDataBySchema("Item", out dict))
			{
				DEBUG.LogError("Error reading All GDEItemData !", null);
			}
			List<ItemModel> list = new List<ItemModel>();
			foreach (KeyValuePair<string, object> current in dict)
			{
				ItemSetting setting = new ItemSetting();
				setting.LoadFromDict(current.Key, current.Value as Dictionary<string, object>);
				if(!setting.Key.Equals("Item_03"))
					list.Add((ItemModel)setting);
			}
			items = list.ToArray();
			for (int i = 0; i < items.Length; i++)
			{
				items[i].Init();
				this._itemDict.Add(items[i].EName, items[i]);
			}
			this.allItems.Add(ItemTypes.Item, items);
		}
		return items;
	}
	/// <summary>
	/// Loads items on first use, then returns the model for eName, or null when none has that name.
	/// </summary>
	public ItemModel GetItem(string eName)
	{
		ItemModel itemModel = null;
		if (this._itemDict == null || this._itemDict.Count == 0)
		{
			this.GetAllItems();
		}
		this._itemDict.TryGetValue(eName, out itemModel);
		return itemModel;
	}
	/// <summary>
	/// Looks up one armor setting by key. Keys not starting with "Armor" return null without any
	/// lookup, and a failed lookup is logged.
	/// </summary>
	public IGDEData GetArmorData(string itemkey)
	{
		IGDEData model = null;
		if(itemkey.StartsWith("Armor")){
			ArmorSetting d;
			if(!GDEDataManager.DataDictionary.TryGetCustom(itemkey, out d))
			{
				DEBUG.LogError("Error reading GDEArmorData: "+itemkey, null);
			}
			model = d;
		}
		return model;
	}
	/// <summary>
	/// Chooses the setting type from the key prefix: Ally, Enemy or Zombie. Any other prefix
	/// returns null without a lookup.
	/// </summary>
	public IGDEData GetAIData(string itemkey)
	{
		IGDEData model = null;
		if(itemkey.StartsWith("Ally")){
			AllySetting d;
			if(!GDEDataManager.DataDictionary.TryGetCustom(itemkey, out d))
			{
				DEBUG.LogError("Error reading GDEAllyData: "+itemkey, null);
			}
			model = d;
		}else if(itemkey.StartsWith("Enemy")){
			EnemySetting d;
			if(!GDEDataManager.DataDictionary.TryGetCustom(itemkey, out d))
			{
				DEBUG.LogError("Error reading GDEEnemyData: "+itemkey, null);
			}
			model = d;
		}else if(itemkey.StartsWith("Zombie")){
			ZombieSetting d;
			if(!GDEDataManager.DataDictionary.TryGetCustom(itemkey, out d))
			{
				DEBUG.LogError("Error reading GDEZombieData: "+itemkey, null);
			}
			model = d;
		}
		return model;
	}
	
	/// <summary>
	/// Reads the "Ally" schema once and keeps only settings with Showcase set. If none has it, the
	/// cache stays empty and the schema is read again on the next call. Each call returns a new
	/// array holding the same cached settings.
	/// </summary>
	public AllySetting[] GetAllAllyData()
	{
		if(this.allySettings!= null && this.allySettings.Count > 0)
			return this.allySettings.ToArray();
		Dictionary<string, object> dict;
		if (!GDEDataManager.GetAllDataBySchema("Ally", out dict))
		{
			DEBUG.LogError("Error reading All GDEAllyData !", null);
		}
		AllySetting setting = null;
		foreach (KeyValuePair<string, object> current in dict)
		{
			setting = new AllySetting();
			setting.LoadFromDict(current.Key, current.Value as Dictionary<string, object>);
			if(setting.Showcase)
				this.allySettings.Add(setting);
		}
		return this.allySettings.ToArray();
	}
	
	/// <summary>
	/// Same caching for enemies, without a Showcase filter.
	/// </summary>
	public EnemySetting[] GetAllEnemyData()
	{
		if(this.enemySettings!= null && this.enemySettings.Count > 0)
			return this.enemySettings.ToArray();
		Dictionary<string, object> dict;
		if (!GDEDataManager.GetAllDataBySchema("Enemy", out dict))
		{
			DEBUG.LogError("Error reading All GDEEnemyData !", null);
		}
		EnemySetting setting = null;
		foreach (KeyValuePair<string, object> current in dict)
		{
			setting = new EnemySetting();
			setting.LoadFromDict(current.Key, current.Value as Dictionary<string, object>);
			this.enemySettings.Add(setting);
		}
		return this.enemySettings.ToArray();
	}
	
	/// <summary>
	/// Filters a loaded type to shown or purchased models and moves Ally17 to the front; the type
	/// must already be in allItems.
	/// </summary>
	public BaseItemModel[] GetAllItemsByShowcase(ItemTypes type)
	{
		BaseItemModel[] originArray = (from item in this.allItems[type]
		                               where item.Showcase || item.IsPurchased
		                               select item).ToArray<BaseItemModel>();
		return this.CustomSortAllies<BaseItemModel>(originArray);
	}
	
	/// <summary>
	/// Moves the first model whose PName is "Ally17" to index 0, shifting the models before it
	/// right by one and leaving the rest in place. For [A, B, Ally17, C] it gives [Ally17, A, B,
	/// C]. The array is changed in place and the same array is returned.
	/// </summary>
	private T[] CustomSortAllies<T>(T[] models) where T : BaseItemModel
	{
		int index = -1;
		for (int i = 0; i < models.Length; i++) {
			if(models[i].PName.Equals("Ally17")){
				index = i;
				break;
			}
		}
		if(index!=-1){
			T m = models[index];
			for (int i = index; i > 0; i--) {
				models[i] = models[i-1];
			}
			models[0] = m;
		}
		return models;
	}

	/// <summary>
	/// Builds a query that selects all rows from the table named after type, inserts
	/// otherConditionSql before the ordering clause, sorts by CashPrice, and logs the text.
	/// </summary>
	private string getSql(ItemTypes type, string otherConditionSql = null)
	{
		string text = string.Format("select * from {0} {1} order by CashPrice;", type.ToString(), otherConditionSql);
		DEBUG.Log(text, null); 
		return text;
	}

	#region 基地
	private List<GDEJidiInfoData> _alljidiInfoData;
	/// <summary>
	/// Built once from every key in the "JidiInfo" schema, each resolved with TryGetCustom. The
	/// same list is returned on later calls, so all callers share it.
	/// </summary>
	public List<GDEJidiInfoData> AllJidiInfoData
	{
		get
		{
			if (_alljidiInfoData == null)
			{
				_alljidiInfoData = new List<GDEJidiInfoData>();
				var instance = Instance;
				var list = new List<string>();
				GDEDataManager.GetAllDataKeysBySchema("JidiInfo", out list);
				list.ForEach(key =>
				{
					GDEJidiInfoData data;
					GDEDataManager.DataDictionary.TryGetCustom(key, out data);
					_alljidiInfoData.Add(data);
				});
			}
			return _alljidiInfoData;
		}
	}

	private List<GDEJidiLevelInfoData> _allJidiLevelInfo;
	/// <summary>
	/// Same lazy, shared load for the "JidiLevelInfo" schema.
	/// </summary>
	public List<GDEJidiLevelInfoData> AllJidiLevelInfo
	{
		get
		{
			if (_allJidiLevelInfo != null)
			{
				return _allJidiLevelInfo;
			}
			_allJidiLevelInfo = new List<GDEJidiLevelInfoData>();
			var list = new List<string>();
			GDEDataManager.GetAllDataKeysBySchema("JidiLevelInfo", out list);
			list.ForEach(key =>
			{
				GDEJidiLevelInfoData data;
				GDEDataManager.DataDictionary.TryGetCustom(key, out data);
				_allJidiLevelInfo.Add(data);
			});
			return _allJidiLevelInfo;
		}
	}
	#endregion

	#region 领取奖励
	private List<GDESevenDayRewardData> _sevenDayRewardInfo;
	/// <summary>
	/// Same lazy, shared load for the "SevenDayReward" schema.
	/// </summary>
	public List<GDESevenDayRewardData> SevenDayRewardInfo
	{
		get
		{
			if (_sevenDayRewardInfo != null)
			{
				return _sevenDayRewardInfo;
			}
			_sevenDayRewardInfo = new List<GDESevenDayRewardData>();
			var list = new List<string>();
			GDEDataManager.GetAllDataKeysBySchema("SevenDayReward", out list);
			list.ForEach(key =>
			{
				GDESevenDayRewardData data;
				GDEDataManager.DataDictionary.TryGetCustom(key, out data);
				_sevenDayRewardInfo.Add(data);
			});
			return _sevenDayRewardInfo;
		}
	}

	private List<GDEDailyRewardData> _dailyRewardInfo;
	/// <summary>
	/// Same lazy, shared load for the "DailyReward" schema.
	/// </summary>
	public List<GDEDailyRewardData> DailyRewardInfo
	{
		get
		{
			if (_dailyRewardInfo != null)
			{
				return _dailyRewardInfo;
			}
			_dailyRewardInfo = new List<GDEDailyRewardData>();
			var list = new List<string>();
			GDEDataManager.GetAllDataKeysBySchema("DailyReward", out list);
			list.ForEach(key =>
			{
				GDEDailyRewardData data;
				GDEDataManager.DataDictionary.TryGetCustom(key, out data);
				_dailyRewardInfo.Add(data);
			});
			return _dailyRewardInfo;
		}
	}

	private List<GDEMonthFragmentData> _monthFragmentInfo;
	/// <summary>
	/// Same lazy, shared load for the "MonthFragment" schema.
	/// </summary>
	public List<GDEMonthFragmentData> MonthFragmentInfo
	{
		get
		{
			if (_monthFragmentInfo != null)
			{
				return _monthFragmentInfo;
			}
			_monthFragmentInfo = new List<GDEMonthFragmentData>();
			var list = new List<string>();
			GDEDataManager.GetAllDataKeysBySchema("MonthFragment", out list);
			list.ForEach(key =>
			{
				GDEMonthFragmentData data;
				GDEDataManager.DataDictionary.TryGetCustom(key, out data);
				_monthFragmentInfo.Add(data);
			});
			return _monthFragmentInfo;
		}
	}

	/// <summary>
	/// First entry whose Id equals id, or null when none matches.
	/// </summary>
	public GDEMonthFragmentData GetMonthRewardByMonthId(int id)
	{
		return MonthFragmentInfo.Find(data => data.Id == id);
	}
	#endregion

	#region 任务
	private List<GDEDailyMissionData> _dailyMissionInfo;
	/// <summary>
	/// Same lazy, shared load for the "DailyMission" schema.
	/// </summary>
	public List<GDEDailyMissionData> DailyMissionInfo
	{
		get
		{
			if (_dailyMissionInfo != null)
			{
				return _dailyMissionInfo;
			}
			_dailyMissionInfo = new List<GDEDailyMissionData>();
			var list = new List<string>();
			GDEDataManager.GetAllDataKeysBySchema("DailyMission", out list);
			list.ForEach(key =>
			{
				GDEDailyMissionData data;
				GDEDataManager.DataDictionary.TryGetCustom(key, out data);
				_dailyMissionInfo.Add(data);
			});
			return _dailyMissionInfo;
		}
	}
	#endregion

	#region 主线关卡
	private List<GDEMainMissionData> _mainMissionInfo;
	/// <summary>
	/// Same lazy, shared load for the "MainMission" schema.
	/// </summary>
	public List<GDEMainMissionData> MainMissionInfo
	{
		get
		{
			if (_mainMissionInfo != null)
			{
				return _mainMissionInfo;
			}
			_mainMissionInfo = new List<GDEMainMissionData>();
			var list = new List<string>();
			GDEDataManager.GetAllDataKeysBySchema("MainMission", out list);
			list.ForEach(key =>
			{
				GDEMainMissionData data;
				GDEDataManager.DataDictionary.TryGetCustom(key, out data);
				_mainMissionInfo.Add(data);
			});
			return _mainMissionInfo;
		}

	}
	#endregion

	#region 掉落
	private List<GDEDropDataData> _dropDataInfo;
	/// <summary>
	/// Same lazy, shared load for the "DropData" schema; its rows are filtered by map below.
	/// </summary>
	public List<GDEDropDataData> DropDataInfo
	{
		get
		{
			if (_dropDataInfo != null)
			{
				return _dropDataInfo;
			}
			_dropDataInfo = new List<GDEDropDataData>();
			var list = new List<string>();
			GDEDataManager.GetAllDataKeysBySchema("DropData", out list);
			list.ForEach(key =>
			{
				GDEDropDataData data;
				GDEDataManager.DataDictionary.TryGetCustom(key, out data);
				_dropDataInfo.Add(data);
			});
			return _dropDataInfo;
		}
	}

	/// <summary>
	/// All drop rows whose MapId equals mapId; an empty list when none match.
	/// </summary>
	public List<GDEDropDataData> FindDropDownsById(string mapId)
	{
		return DropDataInfo.FindAll(data => data.MapId == mapId);
	}

	/// <summary>
	/// Each row is rolled on its own. Random.Range(0, 100) gives 0 to 99, so a Probability of 30
	/// succeeds on 30 of the 100 values and a Probability of 0 never does.
	/// </summary>
	public List<GDEDropDataData> GetDropDownRewardByMapId(string mapId)
	{
		var result = FindDropDownsById(mapId);
		var reward = new List<GDEDropDataData>();
		var count = result.Count;
		for (int i = 0; i < count; i++)
		{
			var random = UnityEngine.Random.Range(0, 100);
			if (random < result[i].Probability)
			{
				reward.Add(result[i]);
			}
		}
		return reward;
	}
	#endregion

	#region 钥匙出物品
	/// <summary>
	/// Collects loaded models of the lottery's item types whose Quality equals quality. Weapon
	/// covers both gun types, primary first. The types must already be in allItems, and any other
	/// lottery type gives an empty list.
	/// </summary>
	public List<BaseItemModel> GetAllItemsByTypeAndQuality(Lottery.LotteryType type,int quality){
		List<BaseItemModel> items = new List<BaseItemModel>();
		Action<ItemTypes> action = delegate(ItemTypes idx) {
			foreach (BaseItemModel current in this.allItems[idx])
			{
				if(current.Quality == quality)
					items.Add(current);
			}
		};
		switch (type) {
		case Lottery.LotteryType.Weapon:
			action(ItemTypes.PrimaryWeapon);
			action(ItemTypes.SecondaryWeapon);
			break;
		case Lottery.LotteryType.Armor:
			action(ItemTypes.Armor);
			break;
		case Lottery.LotteryType.Ally:
			action(ItemTypes.Ally);
			break;
		}
		return items;
	}
	#endregion
}
