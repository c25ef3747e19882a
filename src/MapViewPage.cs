/*
 * Shows the levels of one chapter and one type, taken from game-data MapLevel records, and lets
 * the player page through chapters, switch between normal and elite tabs, select a level, sweep
 * it, or open the prepare page for it. OnShow rebuilds _mapLevelInfos through InitMapLevels, which
 * also registers each level's missions with MissionManager and finds the furthest unlocked level.
 * InitMapInfo then picks the starting chapter and level, and Refresh rebuilds the level items and
 * selects one, which fills the detail panel through RefreshDesc. MapListCallback writes server
 * progress (stars, locks, mission state) into the same records and refreshes again. Most handlers
 * dereference _currentLevelItem, so a level must be selected first, and each navigation briefly
 * masks input through MaskButton.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using DG.Tweening;
using GameDataEditor;
using LitJson;
using belranex.UI;
using UnityEngine;
using UnityEngine.UI;

public class MapViewPage : BasePrimaryViewPage
{
    public GameObject ComponentObject;

    public GameObject BackgoundObject;

    public GameObject BtnPrevious;
    public GameObject BtnNext;

    public UIButton BtnTabNormal;
    public UIButton BtnTabElite;

    /// <summary>
    /// OnShow shows JuqingSaodang only in normal or elite mode; in any other mode it shows
    /// GuanqiaSaodang instead.
    /// </summary>
    public GameObject JuqingSaodang;
    public GameObject GuanqiaSaodang;

    public UIGrid MapLevelList;
    public UILabel ChapterName;

    public UILabel LevelName;
    public UILabel RecommendLabel;
    public Transform RecommendWeaponTarget;
    public UILabel CurrentPowerValue;
    public UILabel RecommendPowerValue;

    /// <summary>
    /// Fixed slots: RefreshDesc fills them from the front with the level's drops and hides the
    /// slots left over.
    /// </summary>
    public LevelDropItem[] DropItems;
    /// <summary>
    /// Indexed in parallel with Missions and with the level's mission list.
    /// </summary>
    public List<UISprite> Stars;

    public List<UILabel> Missions;

    public UIDOTweenPosition Left;
    public UIDOTweenPosition Right;

	/// <summary>
	/// When true, the next Refresh called with toNext moves the selection one level forward, then
	/// clears this flag.
	/// </summary>
	public bool ToNextLevel = false;

    /// <summary>
    /// The selected level item. It is null until OnMapLevelItemClick first runs, and Refresh,
    /// RefreshDesc, Sweep and OnBtnGoOnClick all dereference it.
    /// </summary>
    private MapLevelItem _currentLevelItem;
    private int _currentChapterIndex = 1;
    private int _currentLevelNumber = 1;
    /// <summary>
    /// Fallback positions used by InitMapInfo when no level is being played. InitMapLevels updates
    /// only the normal set; nothing in this class reassigns the dungeon and endless sets.
    /// </summary>
    private int _lastChapterIndex = 1;
    private int _lastLevelNumber = 1;
    private int _lastDungeonChapterIndex = 1;
    private int _lastDungeonLevelNumber = 1;
	private int _lastDungeonChapterType = 2;
    private int _lastEndlessChapterIndex = 1;
    private int _lastEndlessLevelNumber = 1;
	private int _lastEndlessChapterType = 3;
    private readonly List<MapLevelItem> _maps = new List<MapLevelItem>();
    private readonly List<GDEMapLevelData> _mapLevelInfos = new List<GDEMapLevelData>();
    private List<GDEMapLevelData> _currentChapterLevels;
    private int _maxChapterIndex = 1;
    private int _chapterType;
    /// <summary>
    /// Chapter, number and type joined with no separators, for example chapter 3, level 12, type 1
    /// gives "3121". It is compared with GameManager.LastMapLevel to detect a newly unlocked level.
    /// </summary>
    private string _lastLevelKey = "110";
    private int _lastChapterType;
    /// <summary>
    /// The chapter whose items are currently built, so RefreshLevels can skip a rebuild during
    /// init.
    /// </summary>
    private int _showedChapterIndex = 0;
    private GameObject _recommendWeapon;

    /// <summary>
    /// True between OnShow and OnHide; OnMapLevelItemClick ignores clicks outside that window.
    /// </summary>
    private bool _isPageAlive = false;

    public void OnBtnGoOnClick()
    {
		// Collects every reason the level is locked into one message. Either the level's own lock
		// or a chapter unlock requirement blocks entry.
		bool _isLock = false;
		System.Text.StringBuilder _unlockCondtion = new System.Text.StringBuilder();
		
        if (_currentLevelItem.Model.Locked) {
			_isLock = true;
			//关卡本身锁定了
			if(_currentLevelItem.Model.Type == 2){
				_unlockCondtion.Append(Localization.Format("msg-unlockCondition-DungeonMode", _currentLevelItem.Model.Number));
			}
			else if(_currentLevelItem.Model.Type==GDEMapLevelData.TYPE_ELITE){
				// Elite level 1 shows the elite-mode condition; later elite levels show the
				// previous-level condition.
				if(_currentLevelItem.Model.Number==1){
					_unlockCondtion.Append(Localization.Get("msg-unlockCondition-eliteMode"));
				}
				else{
					_unlockCondtion.Append(Localization.Get("msg-unlockCondition-lastlevel"));
				}
			}
			else {
				_unlockCondtion.Append(Localization.Get("msg-unlockCondition-lastlevel"));
			}
        }
		//章节存在解锁章节关卡
		if(GameManager.GetUnlockLevelOfChapter(_currentLevelItem.Model.Chapter)>0){
			_isLock = true;
			if(_unlockCondtion.Length>0){
				//本章节有其他解锁方式，加and
				switch(Localization.language){
					case "English":
						_unlockCondtion.Append(" "+ Localization.Get("msg-and")+" ");
						_unlockCondtion.Append(Localization.Format("msg-unlockCondition-unlocklevel", GameManager.GetUnlockLevelOfChapter(_currentLevelItem.Model.Chapter)));
						break;
					default:
						_unlockCondtion.Append(Localization.Get("msg-and"));
						_unlockCondtion.Append(Localization.Format("msg-unlockCondition-unlocklevel", GameManager.GetUnlockLevelOfChapter(_currentLevelItem.Model.Chapter)));
						break;
				}
			}else{
				//本章节没有其他解锁方式
				_unlockCondtion.Append(Localization.Format("msg-unlockCondition-unlocklevel", GameManager.GetUnlockLevelOfChapter(_currentLevelItem.Model.Chapter)));
			}
		}
		if(_isLock){
			UIPopup.ShowMessage(_unlockCondtion.ToString());
			return;
		}
		

		if(GlobalSettingManager.Instance!=null){
			string _levelSceneName = "ZLevel.";
			GameManager.LevelType = (GameManager.GameType)_currentLevelItem.Model.LevelType;
			// For example, chapter 2, level 4 with _chapterType 0 stores "ZLevel.2.4.0". This is
			// skipped when no GlobalSettingManager instance exists.
			GlobalSettingManager.Instance.storeLoadSceneName = _levelSceneName+_currentLevelItem.Model.Chapter+"."+_currentLevelItem.Model.Number+"."+_chapterType; // 保存要跳转的关卡场景需要的信息， 比如关卡号
			GameManager.CurrentPlayingLevel = _currentLevelItem.Model;
		}
        // Releases the click mask now instead of waiting for a pending MaskEnd invoke.
        MaskEnd();
        UIManager.Instance.PrepareViewPage.FromViewPage = PrepareViewPage.From.Map;
        UIManager.Instance.TranslatePage(this, UIManager.Instance.PrepareViewPage);
    }

    public void OnBtnBackClick()
    {
        MaskEnd();
        UIManager.Instance.TranslatePage(this, UIManager.Instance.MainPage);
    }

    public void OnBtnPreviousClick()
    {
        // Keeps the chapter index at 1 or above; OnBtnNextClick caps it at _maxChapterIndex.
        if (_currentChapterIndex <= 1) return;

        MaskButton();
        _currentChapterIndex--;
        // A newly shown chapter always starts at level 1.
        _currentLevelNumber = 1;

        // Both panels tween out. On completion, each schedules its show tween through Invoke by
        // method name, so LeftShow and RightShow must keep those names.
        Left.Play(false,()=> {
            Invoke("LeftShow", 0.01f);
        });
        Right.Play(false,()=> {
            Invoke("RightShow", 0.01f);
        });
        // Refresh runs at once, while the out tweens are still playing.
        Refresh(false, false);
    }

    public void OnBtnNextClick()
    {
        if (_currentChapterIndex >= _maxChapterIndex) return;

        MaskButton();
        _currentChapterIndex++;
        _currentLevelNumber = 1;

		Left.Play(false,()=> {
			Invoke("LeftShow", 0.01f);
		});
		Right.Play(false,()=> {
			Invoke("RightShow", 0.01f);
		});
		Refresh(false, false);
    }

    public void OnTabButtonClick(int tab)
    {
        // Ignored when the tab is already active, or when the Dungeon or Endless flag is set in
        // the level mode.
        if (_chapterType == tab || (GameManager.LevelMode & ( GameManager.GameMode.Dungeon | GameManager.GameMode.Endless )) != 0) return;

        MaskButton();
        _chapterType = tab;
        // The tab value becomes the chapter type. Any tab other than TYPE_ELITE selects Normal
        // mode.
        GameManager.LevelMode = tab == GDEMapLevelData.TYPE_ELITE ? GameManager.GameMode.Elite : GameManager.GameMode.Normal;
		Left.Play(false,()=> {
			Invoke("LeftShow", 0.01f);
		});
		Right.Play(false,()=> {
			Invoke("RightShow", 0.01f);
		});
		Refresh(false, false);

    }

    /// <summary>
    /// Checks diamonds, then three stars, then stamina; only the first check that fails raises an
    /// alert. Nothing is deducted here, and SweepViewPage receives the level, the diamond cost and
    /// the sweep count.
    /// </summary>
    private void Sweep(int sweepTimes, int diamonds)
    {

        if (GameManager.PlayerDiamond < diamonds)
        {
            UIPopup.ShowAlert("msg-sweep-diamonds-not-enouth");
            return;
        }



        if (_currentLevelItem.Model.Stars < 3)
        {
            UIPopup.ShowAlert("msg-sweep-stars-not-enouth");
            return;
        }
		// Stamina needed is (6 + chapter - 1) * (type + 1) * sweeps. For example, chapter 3, type
		// 1 and 5 sweeps gives (6 + 2) * 2 * 5 = 80.
		int _staminanum = (6+(_currentLevelItem.Model.Chapter-1))*(_currentLevelItem.Model.Type+1) * sweepTimes;
        if (ActionManager.Instance.Stamina >= _staminanum)
        {
            UIManager.Instance.SweepViewPage.SetValue(_currentLevelItem.Model, diamonds, sweepTimes);
            UIManager.Instance.SweepViewPage.Show(0.25f);
        }
        else
        {
            UIPopup.ShowAlert("msg-stamina-not-enouth");
        }
    }

    public void OnSweep1ButtonClick()
    {

        // These three buttons charge one diamond per sweep; the Guanqia variants below charge 12
        // per sweep.
        Sweep(1, 1);
    }

    public void OnSweep5ButtonClick()
    {
        Sweep(5, 5);
    }

    public void OnSweep10ButtonClick()
    {
        Sweep(10, 10);
    }
    public void OnGuanqiaSweep1ButtonClick()
    {

        Sweep(1, 12);
    }

    public void OnGuanqiaSweep5ButtonClick()
    {
        Sweep(5, 60);
    }

    public void OnGuanqiaSweep10ButtonClick()
    {
        Sweep(10, 120);
    }

    private void LeftShow() {
        Left.Play(true);
    }
    private void RightShow() {
        Right.Play(true);
    }

    /// <summary>
    /// With no current level, restores the last position for the active mode; otherwise reopens the
    /// level being played. It must run after InitMapLevels, because the normal fallback comes from
    /// there.
    /// </summary>
    public void InitMapInfo(){
        var _currentMapLevel = GameManager.CurrentPlayingLevel;
        if(null==_currentMapLevel){//如果为空则是初始化
			switch (GameManager.LevelMode) {
				case GameManager.GameMode.Endless:
					_currentChapterIndex = _lastEndlessChapterIndex;
					_currentLevelNumber = _lastEndlessLevelNumber;
					_chapterType = _lastEndlessChapterType;
					break;
            case GameManager.GameMode.Dungeon:
                _currentChapterIndex = _lastDungeonChapterIndex;
                _currentLevelNumber = _lastDungeonLevelNumber;
				_chapterType = _lastDungeonChapterType;
                break;
            default:
                _currentChapterIndex = _lastChapterIndex;
                _currentLevelNumber = _lastLevelNumber;
				_chapterType = _lastChapterType;
                break;
            }
        }else{
            _currentChapterIndex = _currentMapLevel.Chapter;
            _currentLevelNumber= _currentMapLevel.Number;
            _chapterType = _currentMapLevel.Type;
        }
    }
    public override void OnShow()
    {
        _isPageAlive = true;
        base.OnShow();

        // Cleared first because InitMapLevels only appends to this list.
        _mapLevelInfos.Clear();
        InitMapLevels();
        InitMapInfo();
        // Counts the distinct chapter values; for example, records in chapters 1, 2 and 3 give 3.
        // In dungeon or endless mode the maximum stays at 1, so both chapter arrows are hidden.
        var chapterSizes = _mapLevelInfos.GroupBy(levelInfo => levelInfo.Chapter, levelInfo => levelInfo)
            .OrderBy(chapters => chapters.Key)
            .Select(chapters => chapters.Count());
        _maxChapterIndex = (GameManager.LevelMode & ( GameManager.GameMode.Dungeon | GameManager.GameMode.Endless )) == 0 ? chapterSizes.Count() : 1;
        // Seeds LastMapLevel with the local key before MapListCallback compares the server-derived
        // key against it.
        GameManager.LastMapLevel = _lastLevelKey;
        // toNext is true so that a pending ToNextLevel advance is applied on show.
        Refresh(false, true);

        if ((GameManager.LevelMode & ( GameManager.GameMode.Normal | GameManager.GameMode.Elite)) != 0)
        {
            BtnTabNormal.gameObject.SetActive(true);
            BtnTabElite.gameObject.SetActive(true);
            BtnTabNormal.transform.GetChild(0).gameObject.SetActive(_chapterType == GDEMapLevelData.TYPE_NORMAL);
            BtnTabElite.transform.GetChild(0).gameObject.SetActive(_chapterType == GDEMapLevelData.TYPE_ELITE);
            // Each tab handler switches the type, then turns on that tab's first child and turns
            // off the other tab's first child.
            EventDelegate.Add(BtnTabNormal.onClick, ()=> {
                OnTabButtonClick(0);
                BtnTabNormal.transform.GetChild(0).gameObject.SetActive(true);
                BtnTabElite.transform.GetChild(0).gameObject.SetActive(false);
            });
            EventDelegate.Add(BtnTabElite.onClick, ()=> {
                OnTabButtonClick(1);
                BtnTabNormal.transform.GetChild(0).gameObject.SetActive(false);
                BtnTabElite.transform.GetChild(0).gameObject.SetActive(true);
            });

            JuqingSaodang.SetActive(true);
            GuanqiaSaodang.SetActive(false);
        }
        else
        {
            BtnTabNormal.gameObject.SetActive(false);
            BtnTabElite.gameObject.SetActive(false);
            JuqingSaodang.SetActive(false);
            GuanqiaSaodang.SetActive(true);
        }

        // Blocks clicks for 0.6 s while the page opens.
        MaskButton();
    }

    public override void OnHide()
    {
        base.OnHide();
        _isPageAlive = false;
    }

    #region Map

    private void InitMapLevels()
    {
        List<string> MapList;
        // Loads every record of the MapLevel schema, in the key order returned.
        GDEDataManager.GetAllDataKeysBySchema("MapLevel", out MapList);
        var labelStringBuilder = new StringBuilder(5, 7);
        MapList.ForEach(key =>
        {
            GDEMapLevelData MapLevelInfo;
            GDEDataManager.DataDictionary.TryGetCustom(key, out MapLevelInfo);
            _mapLevelInfos.Add(MapLevelInfo);
            // Tracks the furthest unlocked level, ordered by chapter, then number, then type. For
            // example, if 2-3-0 and 2-3-1 are both unlocked, 2-3-1 wins.
            if (!MapLevelInfo.Locked)
            {
                if (MapLevelInfo.Chapter > _lastChapterIndex)
                {
                    _lastChapterIndex = MapLevelInfo.Chapter;
                    _lastLevelNumber = MapLevelInfo.Number;
                    _lastChapterType = MapLevelInfo.Type;
                }
                else if (MapLevelInfo.Chapter == _lastChapterIndex)
                {
                    if (MapLevelInfo.Number > _lastLevelNumber)
                    {
                        _lastChapterIndex = MapLevelInfo.Chapter;
                        _lastLevelNumber = MapLevelInfo.Number;
                        _lastChapterType = MapLevelInfo.Type;
                    }
                    else if (MapLevelInfo.Number == _lastLevelNumber && MapLevelInfo.Type > _lastChapterType)
                    {
                        _lastChapterIndex = MapLevelInfo.Chapter;
                        _lastLevelNumber = MapLevelInfo.Number;
                        _lastChapterType = MapLevelInfo.Type;
                    }
                }
            }
            // Recomputed for each record, so the final value reflects the whole scan.
            _lastLevelKey = _lastChapterIndex.ToString()+_lastLevelNumber.ToString()+_lastChapterType.ToString();

            // Builds the mission key in the form chapter-number-type, for example "2-5-1".
            labelStringBuilder.Remove(0, labelStringBuilder.Length);
            labelStringBuilder.Append(MapLevelInfo.Chapter);
            labelStringBuilder.Append("-");
            labelStringBuilder.Append(MapLevelInfo.Number);
            labelStringBuilder.Append("-");
            labelStringBuilder.Append(MapLevelInfo.Type);
            // Each level has three mission slots. Their parameters are comma-separated and their
            // rewards semicolon-separated.
            var missions =
                new List<Mission>
                {
                    GetMissionsForLevel(MapLevelInfo.Mission1Name, MapLevelInfo.Mission1Param.Split(','),
                        MapLevelInfo.Mission1Reward.Split(';')),
                    GetMissionsForLevel(MapLevelInfo.Mission2Name, MapLevelInfo.Mission2Param.Split(','),
                        MapLevelInfo.Mission2Reward.Split(';')),
                    GetMissionsForLevel(MapLevelInfo.Mission3Name, MapLevelInfo.Mission3Param.Split(','),
                        MapLevelInfo.Mission3Reward.Split(';'))
                };
            // Removing first lets a repeated OnShow replace the entry, because Dictionary.Add
            // throws on a duplicate key.
            if (MissionManager.Instance.AllLevelMissions.ContainsKey(labelStringBuilder.ToString()))
            {
                MissionManager.Instance.AllLevelMissions.Remove(labelStringBuilder.ToString());
            }
            MissionManager.Instance.AllLevelMissions.Add(labelStringBuilder.ToString(), missions);
        });
    }

    /// <summary>
    /// Each reward entry is either "Type,id,amount" or "Type,amount", and empty entries are
    /// skipped. For example, a two-part entry "X,7" gives an empty id and an amount of 7. param[0]
    /// is a target id, where "All" becomes empty, and param[1] is a float target. Any malformed
    /// number or enum name throws.
    /// </summary>
    private Mission GetMissionsForLevel(string missionName, IList<string> param, IList<string> reward)
    {
        var missionRewards =
            reward.Where(t => !string.IsNullOrEmpty(t))
                .Select(t => t.Split(','))
                .Select(item => item.Length >= 3 ? new MissionReward((MissionReward.Type) System.Enum.Parse(typeof (MissionReward.Type), item[0]), item[1], int.Parse(item[2])) : new MissionReward((MissionReward.Type) System.Enum.Parse(typeof(MissionReward.Type), item[0]), string.Empty, int.Parse(item[1])))
                .ToList();
        return new Mission(MissionCategory.OneGame, float.Parse(param[1]), missionRewards)
        {
            Type = (MissionType) System.Enum.Parse(typeof (MissionType), missionName),
            ID = param[0].Equals("All") ? string.Empty : param[0]
        };
    }
    private void Refresh (bool isInit, bool toNext) {
		// Moves to the next level of the same chapter and type. If there is none, it moves to
		// level 1 of the next chapter; otherwise the position stays. For example, from the last
		// level of chapter 2 it goes to 3-1 if that exists. The flag is cleared either way.
		if(toNext && ToNextLevel)
		{
			var _n = _mapLevelInfos.Find(data => data.Chapter== _currentChapterIndex && data.Number == _currentLevelNumber+1 && data.Type==_chapterType );
			if(null != _n){
				_currentLevelNumber++;	
			}else{
				var _nx = _mapLevelInfos.Find(data => data.Chapter==_currentChapterIndex+1 && data.Number==1 && data.Type==_chapterType);
				if(null != _nx){
					_currentChapterIndex++;
					_currentLevelNumber =1;
				}
			}
			ToNextLevel =false;
		}
        BtnPrevious.SetActive(_currentChapterIndex > 1);
        BtnNext.SetActive(_currentChapterIndex < _maxChapterIndex);
        switch (GameManager.LevelMode)
        {
            case GameManager.GameMode.Endless:
                ChapterName.text = Localization.Get("lb-EndlessMode");
                break;
            case GameManager.GameMode.Dungeon:
                ChapterName.text = Localization.Get("lb-DungeonMode");
                break;
            default:
                ChapterName.text = Localization.Format("lb-Chapter", _currentChapterIndex);
                break;
        }

        RefreshLevels(isInit);
        RefreshDesc(isInit);
        // Requires a selected item, which RefreshLevels normally provides.
        _currentLevelItem.CenterMapItem();
    }

    private void RefreshLevels(bool isInit)
    {
        // During init, a chapter that is already built keeps its items.
        if (isInit && _currentChapterIndex == _showedChapterIndex) return;

        MapLevelItem _currentMapItem = null;
        RemoveAllLevels();
        _currentChapterLevels = _mapLevelInfos.FindAll(data => data.Chapter == _currentChapterIndex && data.Type == _chapterType);
        for (var i = 0; i < _currentChapterLevels.Count; i++)
        {
            // Returns the item whose number matches _currentLevelNumber; if several match, the
            // last one is kept.
            MapLevelItem _m = AddMapLevelItem(_currentChapterLevels[i], i, isInit);
            if (_m) _currentMapItem = _m;
        }

        MapLevelList.Reposition();
        MapLevelList.GetComponent<UIScrollView>().ResetPosition();

        // Links centring neighbours: the first item to the second, the last item to the one before
        // it, and middle items to null. A single item gets null.
        for (var i = 0; i < _maps.Count; i++)
        {
            if (i == 0)
            {
                _maps[i].CenterOn.Init(_maps.Count > 1 ? _maps[i + 1].CenterOn : null);
            }
            else if (i == _maps.Count - 1)
            {
                _maps[i].CenterOn.Init(_maps[i - 1].CenterOn);
            }
            else
            {
                _maps[i].CenterOn.Init(null);
            }
        }

        _showedChapterIndex = _currentChapterIndex;

        // If no item matched, the previous selection and detail panel stay unchanged.
        if (_currentMapItem)
        {
            OnMapLevelItemClick(_currentMapItem, isInit);
        }
    }
    private void RefreshDesc (bool isInit) 
    {
        GDEMapLevelData _model = _currentLevelItem.Model;
        LevelName.text = _model.Chapter + "-" + _model.Number + " " + Localization.Get(_model.MapName());

        string _recomondId = _model.RecommendWeapon;
        var _g = ItemsDataBase.Instance.GetGunByID(_recomondId);
        if (_g != null)
        {
            RecommendLabel.text = _g.LocalizedName;
            SetWeaponModel(_g);
        }
        else
        {
            RecommendLabel.text = string.Empty;
			SetWeaponModel(null);
        }

        float _currentPower = GameManager.CalcCurrentPower(_model.PortableArms);
        int _recommendPower = _model.RecommendPower;
        CurrentPowerValue.text = _currentPower.ToString("N0");
        // The current power turns red when it is below the recommended power.
        CurrentPowerValue.color = _currentPower < _recommendPower ? Color.red : Color.white;
        RecommendPowerValue.text = _recommendPower.ToString("N0");

        // Storing the shown level lets InitMapInfo reopen it the next time the map is shown.
        GameManager.CurrentPlayingLevel = _model;
        string _currentPlayId = GameManager.CurrentPlayingLevel == null ? "1-1-0" : GameManager.CurrentPlayingLevelId;
        // Uses the underscore form chapter_number_type, the same key MapListCallback passes to
        // AddMissionState.
        string _currentChapterId = _model.Chapter+"_"+_model.Number+"_"+_model.Type;
        List<Mission> _missions = MissionManager.Instance.AllLevelMissions[_currentPlayId];
        int[] _state = MissionManager.Instance.GetMissionState(_currentChapterId, _currentPlayId);

        // Resets every star to black, then whitens each one whose mission state is greater than
        // zero.
        for (var i = 0; i < _missions.Count; i++)
        {
            Stars[i].color = Color.black;

            Missions[i].text = _missions[i].Description;
        }

        if (_state != null)
        {
            for (var i = 0; i < _state.Length; i++)
            {
                Stars[i].color = _state[i] > 0 ? Color.white : Color.black;
            }
        }

        // Drops with ItemType -1 are skipped, and filling stops when the slots run out. For
        // example, 5 drops with one at -1 and 3 slots shows the first 3 valid drops.
        var _dindex = 0;
        var _dcount = DropItems.Length;
        var _drops = ItemsDataBase.Instance.FindDropDownsById(_currentChapterId);
        if (_drops != null)
        {
            var _c = _drops.Count;
            for (var i = 0; i < _c; i++)
            {
                var _d = _drops[i];
                if (_d.ItemType == -1) continue;
                if (_dindex > _dcount - 1) break;
                DropItems[_dindex].show();
                DropItems[_dindex].SetValue(_d.Icon, _d.Desc, _d.ItemType);
                _dindex++;
            }
        }

        for (var i = _dindex; i < _dcount; i++)
        {
            DropItems[i].hide();
        }
    }

    private void SetWeaponModel(GunModel gun)
    {
        // The previous preview is destroyed on every call, so passing null just clears it.
        if (_recommendWeapon) Destroy(_recommendWeapon);
        if (gun != null)
        {
            // The prefab is loaded from Resources; if it is missing, no model is shown.
            GameObject _prefab = Resources.Load<GameObject>(gun.Setting.PrefabPath);
            _recommendWeapon = _prefab ? GameObjectUtils.Instantiate(_prefab) : null;
            if (_recommendWeapon != null)
            {
                var _t = _recommendWeapon.transform;
                _t.SetParent(RecommendWeaponTarget);
                _t.localScale = Vector3.one * gun.Scale;
                _t.localPosition = Vector3.zero;
                var _c = _t.GetChild(0);
                _c.localPosition = Vector3.zero;
                // Vector3.down * 90 is (0, -90, 0), so the child is turned -90 degrees about Y.
                _c.localRotation = Quaternion.Euler(Vector3.down * 90);
                Layer.Set(_recommendWeapon, UIMapState.UIModelLayer, true);
            }
        }
    }

    private MapLevelItem AddMapLevelItem (GDEMapLevelData model, int index, bool isInit) {
        // Items come from a pool, so parent, position and scale are reset every time an item is
        // reused.
        var _g = UIPrefabPoolManager.Spawn("MapLevelItem");
        var _mapItem = _g.GetComponent<MapLevelItem>();
        _mapItem.SetValue(model, index);
        _mapItem.name = "level" + index;
        _mapItem.transform.SetParent(MapLevelList.transform);
        _g.transform.localPosition = Vector3.zero;
        _g.transform.localScale = Vector3.one;
        _g.SetActive(true);

        _maps.Add(_mapItem);

        return model.Number == _currentLevelNumber ? _mapItem : null;
    }

    private void RemoveAllLevels () {
        // The outer loop repeats until no children are left under the grid; each child is detached
        // and returned to the pool.
        while (MapLevelList.transform.childCount > 0)
        {
            foreach (Transform child in MapLevelList.transform)
            {
                child.SetParent(null);
                UIPrefabPoolManager.Despawn(child.gameObject);
            }
        }
        
        _maps.Clear();
    }

    public void OnMapLevelItemClick(MapLevelItem item, bool isInit) {
        if (!_isPageAlive) return;

        // Clicking the selected item again only re-centres it.
        if (item == _currentLevelItem) {
            _currentLevelItem.SetSelected(true);
            item.CenterMapItem();
            return;
        }

        if (_currentLevelItem != null) {
            _currentLevelItem.SetSelected(false);
        }

        MaskButton();
        item.SetSelected(true);
        _currentLevelItem = item;
        // The detail panel tweens out, is refreshed when the tween completes, and then tweens back
        // in.
        Right.Play(false,()=> {
            RefreshDesc(isInit);
            Invoke("RightShow", 0.01f);
        });
    }
    
    public void MapListCallback(WWW www)
    {
        // Ends the waiting indicator whether the request failed or succeeded.
        UIManager.Instance.WaitingEnd();
        if (www.error != null)
        {
            DEBUG.Log("get group error is :" + www.error, null);
        }
        else
        {
            var result = JsonMapper.ToObject<ResponseObj>(www.text);
            // Only a status of 1 is processed; any other status leaves the page unchanged.
            if (result.status == 1)
            {
                var lastChapterIndex = 1;
                var lastLevelNumber = 1;
                var lastChapterType = 0;
                var content = result.content;
                var maps = JsonMapper.ToObject<List<Map>>(content);
                MissionManager.Instance.ClearMissionState();
                foreach (var map in maps)
                {
                    var chapter = map.chapter;
                    foreach (var section in map.sections)
                    {
                        // Sections are matched to records by chapter, level and type; sections
                        // with no matching record are ignored.
                        var model = _mapLevelInfos.Find(record => record.Chapter == chapter
                                                                  && record.Number == section.level && record.Type == section.type);
                        if (model != null)
                        {
                            model.Stars = section.star;
                            model.Locked = section.isLock;
                            var levelId = map.chapter + "_" + section.level + "_" + section.type;
                            MissionManager.Instance.AddMissionState(levelId, section.mission);
                            // The last unlocked section in response order becomes the last
                            // position, with no ordering comparison as in InitMapLevels.
                            if (!model.Locked)
                            {
                                lastChapterIndex = map.chapter;
                                lastLevelNumber = section.level;
                                lastChapterType = section.type;
                            }
                        }
                    }
                }
                _lastLevelKey = lastChapterIndex.ToString()+lastLevelNumber.ToString()+lastChapterType.ToString();
                GDEMapLevelData _currentMapLevel = GameManager.CurrentPlayingLevel;
                if(null==_currentMapLevel){// 没有选择，就是默认打开节点
                    _currentChapterIndex = lastChapterIndex;
                    _currentLevelNumber = lastLevelNumber;
                    _chapterType = lastChapterType;
                }else{//否则是选择节点
                    _currentChapterIndex = _currentMapLevel.Chapter;
                    _currentLevelNumber = _currentMapLevel.Number;
                    _chapterType = _currentMapLevel.Type;
                }
                if(null == GameManager.LastMapLevel){// 第一次进入地图页面
                    GameManager.LastMapLevel = _lastLevelKey;
                }
                // If the key is unchanged, the page refreshes without advancing. If it changed,
                // the new key is stored and Refresh runs with toNext, so a ToNextLevel advance
                // happens only after a new unlock.
                if(GameManager.LastMapLevel.Equals(_lastLevelKey)){//没有解锁关卡 不用刷新页面更多
                    Refresh(false, false);
                }else{//有解锁关卡 刷新页面更多
                    GameManager.LastMapLevel = _lastLevelKey;
                    Refresh(false, true);
                }

            }
        }
    }

    public void CenterSelected()
    {
        _currentLevelItem.CenterMapItem();
    }
    #endregion

    private void MaskButton()
    {
        // Cancelling the pending release means repeated clicks extend the 0.6 s mask instead of
        // ending it early.
        CancelInvoke("MaskEnd");
        UIManager.Instance.SetMaskClickTrue();

        Invoke("MaskEnd", 0.6f);
    }

    private void MaskEnd()
    {
        UIManager.Instance.SetMaskClickFalse();
    }

    private void OnEnable () {
        // Whenever the object is enabled, clears all shown text and returns every level item to
        // the pool.
        ChapterName.text = string.Empty;
        LevelName.text = string.Empty;
        foreach (UILabel _m in Missions) {
            _m.text = string.Empty;
        }
        
        foreach (var _d in DropItems) {
            _d.Name.text = string.Empty;
        }

        RemoveAllLevels();
    }

}
