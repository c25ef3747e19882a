/*
 * Shows one item's name, advance stars and fragment count, and lists the map levels that drop that
 * item. Awake caches every MapLevel record in _mapLevelInfos. ModelToView then fills the labels,
 * builds the item key, finds the drop map ids and stores them in _currentMapIds. RefreshLevels
 * matches those ids against the cached levels and spawns one pooled list entry per match.
 * MapListCallback writes server stars, locks and mission states onto those same cached level
 * objects, then rebuilds the list for the ids stored by the latest ModelToView call.
 */
using System.Collections.Generic;
using System.Linq;
using GameDataEditor;
using LitJson;
using UnityEngine;

public class FragmentViewPage : BaseViewPage {

	public UISprite ModelSprite;
	public UILabel NameLabel;
	public UISprite[] AdvancedStars;
	public UILabel CountLabel;
	public UIProgressBar FragmentsProgress;
	public AdvanceDetailInfo[] DetailCompos;
	public UIGrid MapLevelList;
	public UIScrollView ScrollView;

	/// <summary>
	/// Ids of the maps that drop the shown item, kept so MapListCallback can rebuild the same list.
	/// </summary>
	private List<string> _currentMapIds; 

	/// <summary>
	/// MapListCallback edits these shared objects in place, so later refreshes show the new stars
	/// and locks.
	/// </summary>
	private readonly List<GDEMapLevelData> _mapLevelInfos = new List<GDEMapLevelData>();
	/// <summary>
	/// Matched levels in the order of the map ids, cleared and rebuilt on each refresh.
	/// </summary>
	private readonly List<GDEMapLevelData> _currentChapterLevels = new List<GDEMapLevelData>();

	public static FragmentViewPage Instance{
		get ;
		set ;
	}

    void Awake() {
        Instance = this;
        this.InitMapLevels();
    }

	public void OnBtnCloseClick(){
		UIManager.Instance.ClosePopPage(this);
		UIManager.Instance.WarehouseViewPage.IsShowingFragmentView = false;
	}

	BaseItemModel _itemModel;

	public void ModelToView(BaseItemModel itemModel){
		_itemModel = itemModel;
		UIManager.Instance.WarehouseViewPage.IsShowingFragmentView = true;
		NameLabel.text = itemModel.LocalizedName;
		ModelSprite.spriteName = itemModel.PName;
		for (int i = 0; i < AdvancedStars.Length; i++) {
			// With 5 stars and CurrentAdvancedLevel 2, stars 0 and 1 are opaque and stars 2 to 4
			// are hidden.
			AdvancedStars[i].alpha = i >= itemModel.CurrentAdvancedLevel ? 0 : 1;
		}

		CountLabel.text = "(" + itemModel.CurrentFragments + "/" + itemModel.NextLevelFragments + ")";
		// A zero target would divide by zero, so the bar shows full instead. For 3 of 12 fragments
		// it shows 0.25.
		if (itemModel.NextLevelFragments > 0) {
			FragmentsProgress.value = (float)itemModel.CurrentFragments / itemModel.NextLevelFragments;	
		}else {
			FragmentsProgress.value = 1;
		}


		// The enum is cast to int, so a type value of 2 with ID 15 gives "2_15", the same form
		// GetMapIds builds from drop data.
		_currentMapIds = GetMapIds((int)itemModel.Type + "_" + itemModel.ID);
		RefreshLevels(_currentMapIds);
	}

	/// <summary>
	/// Only the count label is redrawn from the stored model. Before any model is set, nothing
	/// changes.
	/// </summary>
	void OnEnable(){
		if (_itemModel != null) {
			CountLabel.text = "(" + _itemModel.CurrentFragments + "/" + _itemModel.NextLevelFragments + ")";
		}
	}

	/// <summary>
	/// Every drop record whose "ItemType_ItemKey" equals itemKey adds its MapId, duplicates
	/// included. No match gives an empty list.
	/// </summary>
	public List<string> GetMapIds(string itemKey) {
		List<string> mapIds = new List<string>();
	    List<GDEDropDataData> dataList = ItemsDataBase.Instance.DropDataInfo.FindAll(
	            data => data.ItemType + "_" + data.ItemKey == itemKey);

	    mapIds.AddRange(dataList.Select(t=>t.MapId));
	    return mapIds;
	}

    private void RemoveAllLevels()
    {
        // The outer loop repeats the pass until no child remains, so a child the inner pass misses
        // while children are detached is caught next time.
        while (this.MapLevelList.transform.childCount > 0)
        {
            foreach (Transform tf in this.MapLevelList.transform)
            {
                // Detaching lowers childCount, which lets the outer loop end.
                tf.SetParent(null);
                UIPrefabPoolManager.Despawn(tf.gameObject);
            }
        }
    }

	private void RefreshLevels(List<string> mapIds) {
        RemoveAllLevels();

	    _currentChapterLevels.Clear();
        // For each map id, only the first cached level with that id is added. An id with no match
        // adds nothing. For example, Chapter 3, Number 5, Type 1 matches "3_5_1".
        for (int j = 0; j < mapIds.Count; j++)
        {
            for (int i = 0; i < _mapLevelInfos.Count; i++)
            {
                string id = _mapLevelInfos[i].Chapter + "_" + _mapLevelInfos[i].Number + "_" + _mapLevelInfos[i].Type;
                if (string.Equals(id, mapIds[j]))
                {
                    _currentChapterLevels.Add(_mapLevelInfos[i]);
                    break;
                }
            }
        }
	    for (int i = 0; i < _currentChapterLevels.Count; i++)
	    {
            AddMapLevelItem(_currentChapterLevels[i], i);
	    }

		// The grid is repositioned once all entries are added, then the scroll view is reset to
		// its start.
		MapLevelList.Reposition();
		ScrollView.ResetPosition();
	}

    private void InitMapLevels()
    {
        List<string> keys;
        // List order follows the key order returned for the schema.
        GDEDataManager.GetAllDataKeysBySchema("MapLevel", out keys);
        keys.ForEach(key =>
        {
            GDEMapLevelData map;
            GDEDataManager.DataDictionary.TryGetCustom(key, out map);
            this._mapLevelInfos.Add(map);
        });
    }

    private void AddMapLevelItem(GDEMapLevelData model, int index)
    {
        GameObject mapLevel = UIPrefabPoolManager.Spawn("FragmentMapItem");
        var comp = mapLevel.GetComponent<FragmentMapItem>();
        comp.SetValue(model);
        // Component.name sets the GameObject's name, which gives "level0", "level1" and so on.
        comp.name = "level" + index;
        comp.transform.SetParent(MapLevelList.transform);
        mapLevel.transform.localPosition = Vector3.zero;
        mapLevel.transform.localScale = new Vector3(0.9f, 0.9f, 1.0f);
        mapLevel.SetActive(true);
    }

	/// <summary>
	/// Each type given a title shows the first detail block, while Item hides it. Any other type
	/// leaves the block visible with its previous title.
	/// </summary>
	private void SetDetailTitle(ItemTypes itemType){
		DetailCompos[0].gameObject.SetActive(true);
		switch (itemType) {
			case ItemTypes.PrimaryWeapon:
			case ItemTypes.SecondaryWeapon:
				DetailCompos[0].TitleLbl.text = Localization.Get("wh-lbl-Weapon1");
				break;
			case ItemTypes.Armor:
				DetailCompos[0].TitleLbl.text = Localization.Get("wh-lbl-Armor1");
				break;
			case ItemTypes.Ally:
				DetailCompos[0].TitleLbl.text = Localization.Get("wh-lbl-Ally1");
				break;
			case ItemTypes.Item:
				DetailCompos[0].gameObject.SetActive(false);
				break;

		}
	}

	public void MapListCallback(WWW www){
		// The waiting state ends first, whatever the outcome. On error the reply is only logged,
		// and any status other than 1 changes nothing.
		UIManager.Instance.WaitingEnd();
		if (www.error != null) {
			DEBUG.Log("get group error is :" + www.error);
		}else {
			ResponseObj resp = JsonMapper.ToObject<ResponseObj>(www.text);
			if (resp.status == 1) {
				string content = resp.content;
				List<Map> map = JsonMapper.ToObject<List<Map>>(content);

				// Cleared before reading, so the reply's mission states replace the old ones.
				MissionManager.Instance.ClearMissionState();
				foreach (var record in map) {
					int chapter = record.chapter;
					foreach (var section in record.sections) {
						// Find returns null when the reply names a level not in the local data;
						// that level is skipped.
						GDEMapLevelData data =
							_mapLevelInfos.Find(
								level => level.Chapter == chapter && level.Number == section.level && level.Type == section.type);
						if (data == null) {
							continue;
						}
						data.Stars = section.star;
					    data.Locked = section.isLock;
						// Uses the same "chapter_level_type" form that RefreshLevels matches
						// against.
						string id = record.chapter + "_" + section.level + "_" + section.type;
						MissionManager.Instance.AddMissionState(id,section.mission);
					}
				}

				RefreshLevels(_currentMapIds);
			}
		}
	}
}
