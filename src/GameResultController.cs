/*
 * Shows the end-of-level result page and applies its outcome to the player's progress. A caller
 * first passes the outcome to SetResultType, which picks the header, buttons, sound and video
 * label and fetches the CanvasGroup. The next Update then runs the outcome's work once, calls the
 * optional completion action, and starts a timer that reveals the buttons. A victory marks
 * finished missions, pays cash and experience, raises the saved star count, unlocks following
 * levels and shows drops plus an ad or reward offer, while a loss pays only experience.
 * UploadResultData sends the outcome to the server on its own, and UploadResultCallback copies the
 * returned data into ServerData.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using belranex.UI;
using GameDataEditor;
using LitJson;
using Assets._Assets_.Scripts.Server;

/// <summary>
/// Outcomes the page can show. Only Victory and Loose get their own header, rewards and upload
/// fields, while End and Failure share the default layout.
/// </summary>
public enum GameResultDefine
{
    Victory,
    Loose,
    End,
    Failure
}

/// <summary>
/// Update does nothing until SetResultType has found a CanvasGroup on this object, and Stars and
/// Missions are paired with missions by index.
/// </summary>
public class GameResultController : MonoBehaviour {

    public GameObject Buttons;
    public GameObject TopFinish;
    public GameObject TopV;
    public GameObject TopL;
    public GameObject ButtonOk;
    public GameObject ButtonUpgrade;
    public GameObject VideoButton;
    public StarResultController[] Stars;
    public MissionResultController[] Missions;
    public Slider OriginalSlider;
    public Slider NewSlider;
    public Text LevelReward;
    public Text StarReward;
    public Text VideoText;
    public Text Exp;
    public Text Combo;
    public Text TotalScore;
    public DropResultController DropResultController;

    /// <summary>
    /// Seconds before the buttons appear after a victory, End or Failure; a loss shows them at
    /// once.
    /// </summary>
    private const float DelayShowButtons = 4f;
    /// <summary>
    /// Gates the one-time work in Update. It starts true, but nothing happens until SetResultType
    /// has also set _canvasgp, and Update clears it after the first run.
    /// </summary>
    private bool _canDoTween = true;
    private GameResultDefine _resultType;
    private CanvasGroup _canvasgp;
    private List<Mission> _currentMissions;
    private bool _uploadSucceed;
    private MapReward _reward;
    /// <summary>
    /// Coin total from the missions completed in the last victory, summed from each done mission's
    /// first reward.
    /// </summary>
    private int _missionRewards;

    public AudioClip VictoryAudio;
    public AudioClip LoseAudio;

    /// <summary>
    /// Runs in Update right after the outcome's data is applied and before the buttons timer
    /// starts.
    /// </summary>
    private Action _onComplete;

    /// <summary>
    /// The page is in the level scene from the start: the level's missions' stars and lines are
    /// hidden until a result shows them. Stars and Missions need at least as many entries as there
    /// are missions.
    /// </summary>
    private void Start()
    {
        _currentMissions = MissionManager.Instance.CurrentLevelMission;
        VideoButton.SetActive(false);
        Buttons.SetActive(false);
        for (int i = 0; i < _currentMissions.Count; i++)
        {
            Stars[i].gameObject.SetActive(false);
            Missions[i].gameObject.SetActive(false);
        }
    }

    public void SetResultType(GameResultDefine resultType, Action action = null)
    {
        _canDoTween = true;
        // Update acts only once this is non-null, so an object without a CanvasGroup never shows
        // its result data.
        _canvasgp = GetComponent<CanvasGroup>();
        // Read again here because Update and UploadResultData both index into this list.
        _currentMissions = MissionManager.Instance.CurrentLevelMission;
        VideoButton.SetActive(true);

       	// For a loss the upgrade button replaces OK and the video label offers a free reward
       	// instead of a doubled one.
       	switch (resultType)
       	{
            case GameResultDefine.Victory:
                _resultType = GameResultDefine.Victory;
                TopFinish.SetActive(false);
                TopV.SetActive(true);
                TopL.SetActive(false);
                ButtonOk.SetActive(true);
                ButtonUpgrade.SetActive(false);
                AudioController.Instance.PlayAudioEffect(VictoryAudio, false);
                VideoText.text = Localization.Get("lb-reward-double");
                break;

    	  	case GameResultDefine.Loose:
                _resultType = GameResultDefine.Loose;
    			TopFinish.SetActive(false);
                TopV.SetActive(false);
                TopL.SetActive(true);
                ButtonOk.SetActive(false);
                ButtonUpgrade.SetActive(true);
                AudioController.Instance.PlayAudioEffect(LoseAudio, false);
                VideoText.text = Localization.Get("lb-reward-free");
    			break;

            // End and Failure are stored as they are, so Update credits nothing for them.
            // VideoText keeps whatever text it already had.
            default:
                _resultType = resultType;
                TopFinish.SetActive(true);
                TopV.SetActive(false);
                TopL.SetActive(false);
                ButtonOk.SetActive(false);
                ButtonUpgrade.SetActive(true);
                AudioController.Instance.PlayAudioEffect(VictoryAudio, false);
                break;
    	}

        _onComplete = action;
	}
	
	private void Update ()
    {
		if(_canDoTween && _canvasgp != null)
        {
        	_canDoTween = false;
        	float delayTime = DelayShowButtons;
        	// Failure has no case here, so like End it only runs the completion action and the
        	// buttons timer.
        	switch (_resultType)
       	 	{
                case GameResultDefine.Victory:
                    SetComponentActive();
                    SetMissionDetail();
                    SetVictoryResulData();
        		    SetRewardData();
                    break;
                case GameResultDefine.Loose:
        		    SetLooseResulData();
                    // A loss shows the buttons immediately instead of after DelayShowButtons.
                    delayTime = 0f;
                    break;
                case GameResultDefine.End:
                    break;
            }

            if (_onComplete != null)
            {
                _onComplete();
            }
            

            PersistentCoroutine.Timer(delayTime, () =>
            {
                Buttons.SetActive(true);
            }).Start();

        }
    }

    private void SetComponentActive()
    {
        // A star shows only for a done mission, while every mission row is shown.
        for (int i = 0; i < _currentMissions.Count; i++)
        {
            Stars[i].gameObject.SetActive(_currentMissions[i].IsDone());
            Missions[i].gameObject.SetActive(true);
        }
    }

    private void SetMissionDetail()
    {
        for (int i = 0; i < _currentMissions.Count; i++)
        {
            Missions[i].SetMissionInfo(_currentMissions[i]);
        }
    }

    private void SetVictoryResulData()
    {
        int star = 0;
        _missionRewards = 0;
        // The level key is Chapter_Number_Type, so chapter 2, level 3, type 0 gives "2_3_0";
        // SetRewardData builds the same key to look up drops.
        string level = GameManager.CurrentPlayingLevel.Chapter + "_" + GameManager.CurrentPlayingLevel.Number + "_" + GameManager.CurrentPlayingLevel.Type;
        int[] missionState = MissionManager.Instance.GetMissionState(level, GameManager.CurrentPlayingLevelId);
        // Counts down with a pre-decrement, so with three missions it checks indexes 2, 1, 0.
        // missionState is written at the same index, so it must be at least as long as the list.
        // Flags already set in the saved state are never cleared.
        for (int i = _currentMissions.Count; i > 0; )
        {
            if (_currentMissions[--i].IsDone())
            {
                missionState[i] = 1;

                _missionRewards += _currentMissions[i].Rewards[0].value;
                star++;
            }
        }
        MissionManager.Instance.AddMissionState(level, missionState);
        // Experience is (Chapter + 5) × (Type + 1): chapter 3, type 1 gives 8 × 2 = 16.
        // SetLooseResulData uses the same formula.
        int exp = (GameManager.CurrentPlayingLevel.Chapter + 5) * (GameManager.CurrentPlayingLevel.Type + 1);

        LevelReward.text = GameManager.CurrentPlayingLevel.LevelReward.ToString("N0");
        StarReward.text = _missionRewards.ToString("N0");
        Exp.text = exp.ToString("N0");
        Combo.text = DataCollector.Query(DataType.LevelBestCombo).Value.ToString("N0");
        // Score is best combo × 10 plus mission and level coins: combo 12, mission coins 50 and
        // level reward 100 give 270.
        TotalScore.text = (DataCollector.Query(DataType.LevelBestCombo).Value * 10 + _missionRewards + GameManager.CurrentPlayingLevel.LevelReward).ToString("N0");

        PluginController.extraCoins = GameManager.CurrentPlayingLevel.LevelReward + _missionRewards;
        PluginController.Instance.logEventWithSingleParam("Levels_" + GameManager.CurrentPlayingLevelId, "Success", "Stars", star.ToString());

        // Only an improvement counts: a level saved with 1 star and won with 3 adds 2 to the star
        // mission, TotalStar and the reported leaderboard total. A lower result leaves the saved
        // stars alone.
        if (GameManager.CurrentPlayingLevel.Stars < star)
        {
            int offset = star - GameManager.CurrentPlayingLevel.Stars;
            MissionController.Instance.Collect(MissionController.MissionGroup.Main, MissionController.MissionName.Star, offset, string.Empty);
            GameManager.CurrentPlayingLevel.Stars = star;
            DataCollector.Collect(DataType.TotalStar, offset, DataOperate.Add);
            DataCollector.Save();

            var totalStar = DataCollector.Query(DataType.TotalStar);
            DEBUG.LogWithTag("Total star", totalStar.Value.ToString());

            PluginController.Instance.ReportLeaderBoardScores("YOUR_STAR_LEADERBOARD_ID", totalStar.Value);
        }

        // Cash is paid on every victory, replays included, and equals the LevelReward plus
        // StarReward amounts shown above.
        GameManager.PlusOrMinusPlayerCash(GameManager.CurrentPlayingLevel.LevelReward + _missionRewards);
        GameManager.PlusPlayerExp(exp, () => 
        {
            DEBUG.Log("Plus play exp");
        });
		GameManager.RefreshCups();

        List<string> keys;
        GDEDataManager.GetAllDataKeysBySchema("MapLevel", out keys);

        GameDataEditor.GDEMapLevelData nextLevelData = null;
        GameDataEditor.GDEMapLevelData nextChapterData = null;
        GameDataEditor.GDEMapLevelData eliteLevelData = null;

        // No next level is looked up for a type 2 level. For other types the search wants the same
        // chapter and type with Number + 1, and if several keys match, the last one found wins.
        if(GameManager.CurrentPlayingLevel.Type != 2)
        {
            keys.ForEach(key =>
            {
                GDEMapLevelData data;
                GDEDataManager.DataDictionary.TryGetCustom(key, out data);

                if(data.Chapter == GameManager.CurrentPlayingLevel.Chapter && data.Number == GameManager.CurrentPlayingLevel.Number + 1 && data.Type == GameManager.CurrentPlayingLevel.Type)
                {
                    nextLevelData = data;
                }
            });
        }
        
        // The search moves on only when a normal level has no successor in its chapter. It then
        // picks level 1 of the next normal chapter and level 1 of this chapter's elite levels.
        if(nextLevelData == null && GameManager.CurrentPlayingLevel.Type == GDEMapLevelData.TYPE_NORMAL)
        {
            keys.ForEach(key =>
            {
                GDEMapLevelData data;
                GDEDataManager.DataDictionary.TryGetCustom(key, out data);

                if (data.Chapter == GameManager.CurrentPlayingLevel.Chapter + 1 && data.Number == 1 && data.Type == GDEMapLevelData.TYPE_NORMAL)
                {
                    nextChapterData = data;
                }

                if(data.Chapter == GameManager.CurrentPlayingLevel.Chapter && data.Number == 1 && data.Type == GDEMapLevelData.TYPE_ELITE)
                {
                    eliteLevelData = data;
                }
            });
        }

        // Unlocking happens only once, so an already unlocked level skips the UnlockLevel mission.
        // That mission counts only normal levels, with a Chapter-Number key such as "3-1".
        if(nextLevelData != null && nextLevelData.Locked)
        {
            nextLevelData.Locked = false;
            if (nextLevelData.Type == GDEMapLevelData.TYPE_NORMAL)
            {
                MissionController.Instance.Collect(MissionController.MissionGroup.Main, MissionController.MissionName.UnlockLevel, 1, "" + nextLevelData.Chapter + "-" + nextLevelData.Number);
            }
        }

        if(nextChapterData != null)
        {
            if(nextChapterData.Locked)
            {
                nextChapterData.Locked = false;

                if(nextChapterData.Type == GDEMapLevelData.TYPE_NORMAL)
                {
                    MissionController.Instance.Collect(MissionController.MissionGroup.Main, MissionController.MissionName.UnlockLevel, 1, "" + nextChapterData.Chapter + "-" + nextChapterData.Number);
                }

                // Opening a new chapter also unlocks the type 2 entry in chapter 1 whose Number is
                // the new chapter minus one. Opening chapter 3 unlocks type 2, chapter 1, number
                // 2.
                keys.ForEach(key =>
                {
                    GDEMapLevelData data;
                    GDEDataManager.DataDictionary.TryGetCustom(key, out data);

                    if(data.Type == 2 && data.Chapter == 1 && data.Number == nextChapterData.Chapter - 1)
                    {
                        data.Locked = false;
                    }
                });
            }
        }

        // The elite level is unlocked whenever this chapter's last normal level is won, even if no
        // next chapter was found.
        if(eliteLevelData != null)
        {
            if (eliteLevelData.Locked)
            {
                eliteLevelData.Locked = false;
            }
        }
    }

    private void SetLooseResulData()
    {
        LevelReward.text = "0";
        StarReward.text = "0";
        // A loss still pays experience but no cash, and its score counts only the best combo.
        int exp = (GameManager.CurrentPlayingLevel.Chapter + 5) * (GameManager.CurrentPlayingLevel.Type + 1);
        Exp.text = exp.ToString("N0");
        Combo.text = DataCollector.Query(DataType.LevelBestCombo).Value.ToString("N0");
        TotalScore.text = (DataCollector.Query(DataType.LevelBestCombo).Value * 10).ToString("N0");

        PluginController.Instance.logEventWithEventLabel("Levels_" + GameManager.CurrentPlayingLevelId, "Failure");

        GameManager.PlusPlayerExp(exp, () => 
        {
            DEBUG.Log("Plus play exp");
        });

    }

    private void SetRewardData()
    {
        List<GDEDropDataData> dropDownRewards = ItemsDataBase.Instance.GetDropDownRewardByMapId(GameManager.CurrentPlayingLevel.Chapter + "_" + GameManager.CurrentPlayingLevel.Number + "_" + GameManager.CurrentPlayingLevel.Type);
        DropResultController.SetReward(dropDownRewards);
        
        // Ticks 0 and 1 (mod 3) may show an interstitial after one second, and tick 2 offers the
        // gift bag and the free-reward video. With GOSTick 5, 5 % 3 = 2, so the offer is shown.
        int index = GameManager.GOSTick % 3;

        if (index < 2)
        {
            // Guide mode blocks the ad, and a player with RemoveAds gets nothing on those ticks.
            if (!GameManager.IsGuiding && !GameManager.RemoveAds)
            {
                PersistentCoroutine.Timer(1f, () =>
                {
                    PluginController.Instance.ShowInterstitial();
                }).Start();
            }
        }
        else
        {
            if (!GameManager.IsGuiding)
            {
                if(GameManager.hasGiftBag())
                {
                    UIPopup.ShowGiftBag();
                }
                
                UIPopup.ShowAlert("msg-free-reward", popupResult =>
                {
                    if (popupResult == UIPopupResult.OK)
                    {
                        // A false return from ShowRewardVideo is treated as the video not being
                        // loaded.
                        if (!PluginController.Instance.ShowRewardVideo(1))
                        {
                            UIPopup.ShowMessage(Localization.Get("msg-Video-Not-Loaded"), result => { });
                        }
                    }
                });
            }
        }
        // The tick advances after every victory, whichever branch ran.
        GameManager.GOSTick++;
    }

    /// <summary>
    /// Builds a MapUpload from the stored outcome and sends it through NetManager. End and Failure
    /// send it with none of its fields set.
    /// </summary>
    public void UploadResultData()
    {
        // battle data
        MapUpload mapUpload = new MapUpload();
        if (_resultType == GameResultDefine.Victory)
        {
            int star = 0;
            // Mission flags go in a three-slot array indexed like the mission list, 1 for done and
            // 0 otherwise. Stars and coins are counted again the same way as in
            // SetVictoryResulData.
            int[] mission = new int[3];
            int missionReward = 0;
            for (int i = _currentMissions.Count; i > 0; )
            {
                if (_currentMissions[--i].IsDone())
                {
                    missionReward += _currentMissions[i].Rewards[0].value;
                    star++;
                    mission[i] = 1;
                }
            }
            
            // The Exp text is replaced with the experience actually gained: the saved Exp total
            // minus the value GamingManager recorded as original.
            Exp.text = (DataCollector.Query(DataType.Exp).Value - GamingManager.Instance.OriginalExperience).ToString("N0");
            mapUpload.groupId = ServerData.generalInstance.groupId;
            mapUpload.playerId = ServerData.generalInstance.playerId;
            mapUpload.chapter = GameManager.CurrentPlayingLevel.Chapter;
            mapUpload.mapLevel = GameManager.CurrentPlayingLevel.Number;
            mapUpload.mapType = GameManager.CurrentPlayingLevel.Type;
            mapUpload.result = 1;
            var items = ItemsDataBase.Instance.GetAllItems();
            for (int j = 0; j < items.Length; j++)
            {
                // reviveStone is the stock of the item with ID "Item_02"; if several items share
                // that ID, the last one wins.
                if (items[j].ID == "Item_02")
                { mapUpload.reviveStone = items[j].ItemsStock; }
            }

            int moneyReward = GameManager.CurrentPlayingLevel.LevelReward + missionReward;
            // Coins are sent as the unsigned value of level reward plus mission coins.
            mapUpload.coins = (uint)moneyReward;
            mapUpload.star = star;
            mapUpload.mission = mission;
        }
        else if (_resultType == GameResultDefine.Loose)
        {
            mapUpload.groupId = ServerData.generalInstance.groupId;
            mapUpload.playerId = ServerData.generalInstance.playerId;
            mapUpload.chapter = GameManager.CurrentPlayingLevel.Chapter;
            mapUpload.mapLevel = GameManager.CurrentPlayingLevel.Number;
            mapUpload.mapType = GameManager.CurrentPlayingLevel.Type;
            mapUpload.result = 0;

            var items = ItemsDataBase.Instance.GetAllItems();
            for (int j = 0; j < items.Length; j++)
            {
                if (items[j].ID == "Item_02")
                { mapUpload.reviveStone = items[j].ItemsStock; }
            }

            mapUpload.coins = 0;
        }
        NetManager.Instance.uploadMapResult(mapUpload, UploadResultCallback);
    }

    /// <summary>
    /// A transport error is only logged. Otherwise the body is read as a ResponseObj, and when
    /// status is 1 its content string is parsed again as an UploadResult.
    /// </summary>
    public void UploadResultCallback(WWW www)
    {
        if (www.error != null)
        {
            DEBUG.Log("get code error is :" + www.error);
        }
        else
        {
            ResponseObj responseObj = JsonMapper.ToObject<ResponseObj>(www.text);
            if (responseObj.status == 1)
            {
                string cidContent = responseObj.content;
                UploadResult mapResult = JsonMapper.ToObject<UploadResult>(cidContent);

                // Each part replaces the cached ServerData only when present. A new general record
                // also resets GameManager, and a new equipment list refreshes item advance levels.
                if (mapResult.general != null)
                {
                    ServerData.generalInstance = mapResult.general;

                    GameManager.resetGameManager();
                }
                if (mapResult.mapList != null)
                {
                    ServerData.mapInstance = mapResult.mapList;
                }
                if (mapResult.equipmentList != null)
                {
                    ServerData.equipmentInstance = mapResult.equipmentList;
                    ItemsDataBase.Instance.updateItemsAdvanceLevelFromEquipment();
                }
                if (mapResult.reward != null)
                {
                    _reward = mapResult.reward;
                }
                // Set only on status 1; any other status or an error leaves it unchanged.
                _uploadSucceed = true;

            }
        }
    }

    public void ClickVideoButton()
    {
        // Victory uses video 4. A loss, End and Failure use video 1, the same one offered by the
        // free-reward popup.
        if (_resultType == GameResultDefine.Victory)
        {
            PluginController.Instance.ShowRewardVideo(4);
        }
        else
        {
            PluginController.Instance.ShowRewardVideo(1);
        }
    }
}
