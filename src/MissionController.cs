/*
 * Tracks daily and main mission progress and persists it through xDataPrefs under three tags.
 * Daily counts are reset when NetworkTime reports a new day. Start (and Update, every 30th frame,
 * on a new day) calls ResetNewDailyMission before LoadMissions, which rebuilds the three maps from
 * ItemsDataBase definitions merged with saved progress. Gameplay code reports progress through
 * Collect, which changes the in-memory models, may raise DailyProgressUpdated or
 * MainProgressUpdated, and saves at once through DoSave. The looping timer started in Awake also
 * writes any changes marked by the two save flags.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MissionController : MonoBehaviour
{
    /// <summary>
    /// Selects which map Collect updates.
    /// </summary>
    public enum MissionGroup
    {
        Daily,
        Main
    }

    /// <summary>
    /// Collect looks missions up by these names' ToString(), so a report only reaches database
    /// definitions whose MissionName has exactly the same spelling.
    /// </summary>
    public enum MissionName
    {
        UpgradeEquipment,
        Iap,
        PlayGame,
        SpendAction,
        LuckyDraw,
        UseItems,
        ReceiveAction1,
        ReceiveAction2,
        ReceiveAction3,
        FreeDiamonds,
        Level,
        Weapon,
        Equipment,
        Ally,
        KillEnemy,
        SaveHostage,
        UseItem,
        UnlockLevel,
        Star,
        TestDiamonds, 
        TestAction,
        Video,
        Tapjoy
    }

    /// <summary>
    /// Daily counts are stored per mission name, main counts per name_stage key, and stage records
    /// per "Stage_" plus name as Stage_Value strings.
    /// </summary>
    public const string DailyMissionTag = "DailyMission";
    public const string MainMissionTag = "MainMission";
    public const string MainMissionStageTag = "MainMissionStage";

    // Mission Name
    public Dictionary<string, DailyMissionModel> DailyMissionMap = new Dictionary<string, DailyMissionModel>();
    // Mission Name + Stage
    public Dictionary<string, MainMissionModel> MainMissionMap = new Dictionary<string, MainMissionModel>();
    // Stage Mission
    public Dictionary<string, MissionStage> MainMissionStageMap = new Dictionary<string, MissionStage>();

    /// <summary>
    /// Collect sets these to true when progress changes in a way worth showing; nothing in this
    /// class sets them back to false.
    /// </summary>
    public bool DailyProgressUpdated;
    public bool MainProgressUpdated;

    /// <summary>
    /// These flags mark in-memory changes not yet written. They are cleared only after the matching
    /// Save calls in DoSave or the Awake timer.
    /// </summary>
    bool _needSaveDaily;
    bool _needSaveMain;

    /// <summary>
    /// Set by the first instance to run Awake; any later instance returns early and leaves it
    /// unchanged.
    /// </summary>
    public static MissionController Instance
    {
        get;
        private set;
    }

    /// <summary>
    /// The time of the last daily reset, stored under UserDocument; IsNewDay passes it to
    /// NetworkTime.IsNewDay.
    /// </summary>
    static DateTime MissionDateTime
    {
        get { return xDataPrefs.Get<DateTime>("UserDocument", "MissionDateTime"); }
        set { xDataPrefs.Set("UserDocument", "MissionDateTime", value); }
    }

    public static bool IsNewDay
    {
        get
        {
            return NetworkTime.IsNewDay(MissionDateTime);
        }
    }

    /// <summary>
    /// Registers the singleton and starts a looping timer, interval 3, that writes pending daily
    /// and main changes. A second instance skips both steps.
    /// </summary>
    private void Awake()
    {
       
        if (Instance)
        {
            return;
        }

        Instance = this;

        PersistentCoroutine.Timer(3, () =>
        {
            DEBUG.LogWithTag("Mission", "auto refresh");

            if (_needSaveDaily)
            {
                SaveDaily();
                _needSaveDaily = false;
            }


            if (_needSaveMain)
            {
                SaveMain();
                // Main counts and stage records are saved together because LoadMissions falls back
                // on stage values when a main count is missing.
                SaveStage();
                _needSaveMain = false;
            }
        }).SetType(PCTType.Loop).Start();
    }

    /// <summary>
    /// Keeps Update from checking for a new day before Start has loaded missions, and while a
    /// new-day reload is running.
    /// </summary>
    bool _isStarted = false;
    void Start()
    {
        _isStarted = false;
        // The reset runs before loading, so daily models are built from the zeroed counts.
        if (IsNewDay)
        {
            ResetNewDailyMission();
        }

        LoadMissions();

        _isStarted = true;
    }

    /// <summary>
    /// Writes whatever the dirty flags mark. Collect calls it at the end of every report, so
    /// changes persist at once rather than waiting for the timer.
    /// </summary>
    public void DoSave()
    {
        if (_needSaveDaily)
        {
            SaveDaily();
            _needSaveDaily = false;
        }


        if (_needSaveMain)
        {
            SaveMain();
            SaveStage();
            _needSaveMain = false;
        }
    }

    /// <summary>
    /// Stamps the current network time as the date IsNewDay checks against, then sets every saved
    /// daily count to 0. Main counts and stage records are not touched. If NetworkTime.UtcNow has
    /// no value, the date stays as it was, but the counts are still zeroed.
    /// </summary>
    void ResetNewDailyMission()
    {
        var dateTimeNow = NetworkTime.UtcNow;
        if (dateTimeNow != null)
            MissionDateTime = NetworkTime.UtcNow.Value;

        var savedDaily = xDataPrefs.ListOut(DailyMissionTag);

        foreach(var row in savedDaily)
        {
            xDataPrefs.Set(DailyMissionTag, row.Key, 0);
        }

        xDataPrefs.Save(true);
    }

    /// <summary>
    /// Rebuilds all three maps from scratch. Stage records are read first because main missions
    /// with no saved count take their starting value from them. Any mission with a missing saved
    /// entry is seeded and sets a dirty flag, so the next DoSave or timer tick writes it.
    /// </summary>
    public void LoadMissions()
    {
        DailyMissionMap.Clear();
        MainMissionMap.Clear();
        MainMissionStageMap.Clear();

        var dmList = ItemsDataBase.Instance.DailyMissionInfo;
        var mmList = ItemsDataBase.Instance.MainMissionInfo;
        
        var savedDailyMissionKeyValue = xDataPrefs.ListOut(DailyMissionTag);
        var savedMainMissionKeyValue = xDataPrefs.ListOut(MainMissionTag);
        var savedMainMissionStageKeyValue = xDataPrefs.ListOut(MainMissionStageTag);

        foreach(var stageKeyValue in savedMainMissionStageKeyValue)
        {
            MissionStage row = new MissionStage();
            // Stage records are stored as Stage and Value joined by an underscore; for example,
            // "2_15" gives Stage 2 and Value 15. A value with no underscore, or a non-number,
            // throws here.
            string[] changeValue = stageKeyValue.Value.ToString().Split("_".ToCharArray());
            row.Stage = int.Parse(changeValue[0]);
            row.Value = int.Parse(changeValue[1]);
            MainMissionStageMap.Add(stageKeyValue.Key, row);
        }

        for (int i = 0; i < dmList.Count; i++)
        {
            DailyMissionModel model = new DailyMissionModel()
            {
                MissionId = dmList[i].Id,
                MissionName = dmList[i].MissionName,
                MissionIcon = dmList[i].MissionIcon,
                MissionType = BaseMission.MissionTypes.Daily,
                CompleteTag = dmList[i].CompleteTag,
                ExtraParam = dmList[i].ExtraParam,
                RewardCoin = dmList[i].RewardCoin,
                RewardDiamond = dmList[i].RewardDiamond,
                RewardExpr = dmList[i].RewardExpr,
                RewardAction = dmList[i].RewardAction
            };

            // Daily progress is keyed by mission name alone, so two definitions with the same name
            // make the Add below throw.
            if (savedDailyMissionKeyValue.ContainsKey(model.MissionName))
            {
                model.CurrentComplete = (int)savedDailyMissionKeyValue[model.MissionName];
            }
            else
            {
                savedDailyMissionKeyValue.Add(model.MissionName, 0);
                model.CurrentComplete = 0;
                _needSaveDaily = true;
            }

            DailyMissionMap.Add(model.MissionName, model);
        }
        
        // Main missions are keyed name_stage; for example, PlayGame at stage 3 becomes
        // "PlayGame_3". Each stage of a mission family is a separate model.
        for (int i = 0; i < mmList.Count; i++)
        {          
            MainMissionModel model = new MainMissionModel()
            {
                MissionId = mmList[i].Id,
                MissionName = mmList[i].MissionName,
                MissionIcon = mmList[i].MissionIcon,
                MissionType = BaseMission.MissionTypes.Main,
                CompleteTag = mmList[i].CompleteTag,
                ExtraParam = mmList[i].ExtraParam,
                RewardCoin = mmList[i].RewardCoin,
                RewardDiamond = mmList[i].RewardDiamond,
                RewardExpr = mmList[i].RewardExpr,
                RewardAction = mmList[i].RewardAction,
                MissionStage = mmList[i].MissionStage
             };

            // UnlockLevel neither reads nor creates a stage record here; a stage with no saved
            // count simply starts at 0.
            if (model.MissionName.Equals(MissionName.UnlockLevel.ToString()))
            {
                string missionName = model.MissionName + "_" + model.MissionStage.ToString();
                if (savedMainMissionKeyValue.ContainsKey(missionName))
                {
                    model.CurrentComplete = (int)savedMainMissionKeyValue[missionName];
                }
                else
                {
                    savedMainMissionKeyValue.Add(missionName, 0);
                    model.CurrentComplete = 0;
                    _needSaveMain = true;
                }
            }
            else if (model.MissionName.Equals(MissionName.Level.ToString()))
            {
                string missionName = model.MissionName + "_" + model.MissionStage;
                if (savedMainMissionKeyValue.ContainsKey(missionName))
                {
                    model.CurrentComplete = (int)savedMainMissionKeyValue[missionName];
                }
                else
                { 
                    // With no saved count for this stage, the family's shared stage Value is used,
                    // so a newly reached stage starts from progress already counted for the
                    // family.
                    if(MainMissionStageMap.ContainsKey("Stage_" + model.MissionName))
                    {
                        var stageMission = MainMissionStageMap["Stage_" + model.MissionName];
                        model.CurrentComplete = stageMission.Value;
                    }
                    else
                    {
                        // On first load only, Level progress is seeded from the player's current
                        // level and recorded as the family's stage Value, so later stages reuse
                        // it.
                        savedMainMissionKeyValue.Add(missionName, (int)GameManager.PlayerLevel);
                        model.CurrentComplete = (int)GameManager.PlayerLevel;

                        var newModelStage = new MissionStage()
                        {
                            Stage = 0,
                            Value = (int)GameManager.PlayerLevel
                        };

                        MainMissionStageMap.Add("Stage_" + model.MissionName, newModelStage);
                        _needSaveMain = true;
                    }
                }
            }            
            else if (model.MissionName.Equals(MissionName.Weapon.ToString()))
            {
                string missionName = model.MissionName + "_" + model.MissionStage;
                if (savedMainMissionKeyValue.ContainsKey(missionName))
                {
                    model.CurrentComplete = (int)savedMainMissionKeyValue[missionName];
                }
                else
                {
                    if (MainMissionStageMap.ContainsKey("Stage_" + model.MissionName))
                    {
                        var stageMission = MainMissionStageMap["Stage_" + model.MissionName];
                        model.CurrentComplete = stageMission.Value;
                    }
                    else
                    {
                        // When there is neither a saved count nor a stage record, Weapon starts at
                        // 2, Equipment and Ally at 1, and Level at the player level.
                        savedMainMissionKeyValue.Add(missionName, 2);
                        model.CurrentComplete = 2;

                        var newModelStage = new MissionStage()
                        {
                            Stage = 0,
                            Value = 2
                        };

                        MainMissionStageMap.Add("Stage_" + model.MissionName, newModelStage);
                        _needSaveMain = true;
                    }
                }
            }
            else if (model.MissionName.Equals(MissionName.Equipment.ToString()))
            {
                string missionName = model.MissionName + "_" + model.MissionStage;
                if (savedMainMissionKeyValue.ContainsKey(missionName))
                {
                    model.CurrentComplete = (int)savedMainMissionKeyValue[missionName];
                }
                else
                {
                    if (MainMissionStageMap.ContainsKey("Stage_" + model.MissionName))
                    {
                        var stageMission = MainMissionStageMap["Stage_" + model.MissionName];
                        model.CurrentComplete = stageMission.Value;
                    }
                    else
                    {
                        savedMainMissionKeyValue.Add(missionName, 1);
                        model.CurrentComplete = 1;

                        var newModelStage = new MissionStage()
                        {
                            Stage = 0,
                            Value = 1
                        };

                        MainMissionStageMap.Add("Stage_" + model.MissionName, newModelStage);
                        _needSaveMain = true;
                    }
                }
            }
            else if (model.MissionName.Equals(MissionName.Ally.ToString()))
            {
                string missionName = model.MissionName + "_" + model.MissionStage;
                if (savedMainMissionKeyValue.ContainsKey(missionName))
                {
                    model.CurrentComplete = (int)savedMainMissionKeyValue[missionName];
                }
                else
                {
                    if (MainMissionStageMap.ContainsKey("Stage_" + model.MissionName))
                    {
                        var stageMission = MainMissionStageMap["Stage_" + model.MissionName];
                        model.CurrentComplete = stageMission.Value;
                    }
                    else
                    {
                        savedMainMissionKeyValue.Add(missionName, 1);
                        model.CurrentComplete = 1;

                        var newModelStage = new MissionStage()
                        {
                            Stage = 0,
                            Value = 1
                        };

                        MainMissionStageMap.Add("Stage_" + model.MissionName, newModelStage);
                        _needSaveMain = true;
                    }
                }
            }
            else
            {
                // Any other mission follows the same fallback as Level but starts at 0.
                if (savedMainMissionKeyValue.ContainsKey(model.MissionName + "_" + model.MissionStage.ToString()))
                {
                    model.CurrentComplete = (int)savedMainMissionKeyValue[model.MissionName + "_" + model.MissionStage.ToString()];
                }
                else
                {
                    if (MainMissionStageMap.ContainsKey("Stage_" + model.MissionName))
                    {
                        var stageMission = MainMissionStageMap["Stage_" + model.MissionName];
                        model.CurrentComplete = stageMission.Value;
                    }
                    else
                    {
                        savedMainMissionKeyValue.Add(model.MissionName + "_" + model.MissionStage.ToString(), 0);
                        model.CurrentComplete = 0;

                        var newModelStage = new MissionStage()
                        {
                            Stage = 0,
                            Value = 0
                        };

                        MainMissionStageMap.Add("Stage_" + model.MissionName, newModelStage);
                        _needSaveMain = true;
                    }
                }
            }
            
            // Add throws if two definitions share both a name and a stage.
            MainMissionMap.Add(model.MissionName + "_" + model.MissionStage.ToString(), model);
        }        
    }

    /// <summary>
    /// Writes each daily model's count under its mission name, including -1 for missions marked
    /// finished.
    /// </summary>
    void SaveDaily()
    {
        foreach (KeyValuePair<string, DailyMissionModel> kvp in DailyMissionMap)
        {
            xDataPrefs.Set(DailyMissionTag, kvp.Key, kvp.Value.CurrentComplete);
        }
        xDataPrefs.Save(true);
        DEBUG.LogWithTag("Mission", "Save daily");
    }
    
    void SaveMain()
    {
        foreach (KeyValuePair<string, MainMissionModel> kvp in MainMissionMap)
        {
            xDataPrefs.Set(MainMissionTag, kvp.Key, kvp.Value.CurrentComplete);
        }
        xDataPrefs.Save(true);
        DEBUG.LogWithTag("Mission", "Save main mission");
    }

    /// <summary>
    /// Serializes each stage as Stage and Value joined by an underscore, the format LoadMissions
    /// splits.
    /// </summary>
    void SaveStage()
    {
        foreach (KeyValuePair<string, MissionStage> kvp in MainMissionStageMap)
        {
            string value = kvp.Value.Stage + "_" + kvp.Value.Value;
            xDataPrefs.Set(MainMissionStageTag, kvp.Key, value);
        }
        xDataPrefs.Save(true);
        DEBUG.LogWithTag("Mission", "Save stage");
    }

    /// <summary>
    /// A positive or other value is added to matching missions. A value of -1 marks a mission
    /// finished and freezes its count, because later additions skip any mission already at -1.
    /// completeStage picks which main stage a -1 applies to. extraParam narrows matching for the
    /// missions that compare ExtraParam.
    /// </summary>
    public void Collect(MissionGroup groupType, MissionName missionName, int value, string extraParam = "", int completeStage = 0)
    {
        if (groupType == MissionGroup.Daily)
        {
            switch (missionName)
            {
                case MissionName.Iap:
                case MissionName.PlayGame:
                case MissionName.ReceiveAction1:
                case MissionName.ReceiveAction2:
                case MissionName.ReceiveAction3:
                    if (DailyMissionMap.ContainsKey(missionName.ToString()))
                    {
                        var mission = DailyMissionMap[missionName.ToString()];                        
                        // For these daily missions, a report counts only when its extraParam
                        // equals the mission's ExtraParam.
                        if (mission.ExtraParam.Equals(extraParam))
                        {
                            if (value == -1)
                            {
                                mission.CurrentComplete = -1;
                                DailyProgressUpdated = true;
                                _needSaveDaily = true;
                            }
                            else if (mission.CurrentComplete != -1)
                            {
                                mission.CurrentComplete += value;
                                // The flag is raised only on the report that crosses CompleteTag.
                                // With CompleteTag 5 and count 4, adding 2 gives 6; 6 ≥ 5 and 4 <
                                // 5, so it fires. Adding 1 more gives 7, but 6 is not below 5, so
                                // it does not fire.
                                if (mission.CurrentComplete >= mission.CompleteTag && mission.CurrentComplete - value < mission.CompleteTag)
                                {
                                    DailyProgressUpdated = true;
                                }
                                _needSaveDaily = true;
                            }
                        }
                    }
                    break;
                // Other daily missions ignore extraParam and raise DailyProgressUpdated on every
                // addition, not only when crossing the goal.
                default:
                    if (DailyMissionMap.ContainsKey(missionName.ToString()))
                    {
                        var mission = DailyMissionMap[missionName.ToString()];
                        if (value == -1)
                        {
                            mission.CurrentComplete = -1;
                            DailyProgressUpdated = true;
                            _needSaveDaily = true;
                        }
                        else if (mission.CurrentComplete != -1)
                        {
                            mission.CurrentComplete += value;
                            DailyProgressUpdated = true;
                            _needSaveDaily = true;
                        }
                    }
                    break;
            }

            ReddotManager.Instance.RefreshMissionDots(false);
        }
        else if (groupType == MissionGroup.Main)
        {
            // The family's stage record is created on demand with Stage 0, so reports for a family
            // with no loaded record still have a place to count.
            MissionStage stageMission;
            if (MainMissionStageMap.ContainsKey("Stage_" + missionName))
            {
                stageMission = MainMissionStageMap["Stage_" + missionName];
            }
            else
            {
                stageMission = new MissionStage() { Stage = 0 };
                MainMissionStageMap.Add("Stage_" + missionName, stageMission);
            }

            switch (missionName)
            {
                case MissionName.UnlockLevel:
                    if (value == -1)
                    {
                        var missionString = missionName + "_" + completeStage;

                        if (MainMissionMap.ContainsKey(missionString))
                        {
                            MainMissionMap[missionString].CurrentComplete = -1;

                            // The family's Stage advances only when the finished stage is the
                            // current one. For example, with Stage 1, completeStage 1 gives Stage
                            // 2, while completeStage 3 leaves it at 1.
                            if (completeStage == stageMission.Stage)
                            {
                                stageMission.Stage += 1;
                            }                            

                            MainProgressUpdated = true;
                        }
                    }
                    else
                    {
                        // Positive reports go to every stage whose key starts with the mission
                        // name, whose ExtraParam matches and which is not finished. UnlockLevel
                        // does not add to the stage Value.
                        foreach (KeyValuePair<string, MainMissionModel> kvp in MainMissionMap)
                        {
                            if (kvp.Key.StartsWith(missionName.ToString()))
                            {
                                var mission = kvp.Value;                               
                                if (mission.ExtraParam.Equals(extraParam) && mission.CurrentComplete != -1)
                                {
                                    mission.CurrentComplete += value;

                                    if (mission.CurrentComplete >= mission.CompleteTag && mission.CurrentComplete - value < mission.CompleteTag)
                                    {
                                        MainProgressUpdated = true;
                                    }
                                }
                            }
                        }
                    }
                    _needSaveMain = true;
                    break;
                case MissionName.PlayGame:
                    if (value == -1)
                    {
                        var missionString = missionName + "_" + completeStage;
                        if (MainMissionMap.ContainsKey(missionString))
                        {
                            MainMissionMap[missionString].CurrentComplete = -1;

                            if (completeStage == stageMission.Stage)
                            {
                                stageMission.Stage += 1;
                            }


                            MainProgressUpdated = true;
                        }
                    }
                    else
                    {
                        foreach (KeyValuePair<string, MainMissionModel> kvp in MainMissionMap)
                        {
                            if (kvp.Key.StartsWith(missionName.ToString()))
                            {
                                var mission = kvp.Value;
                                if (mission.ExtraParam.Equals(extraParam) && mission.CurrentComplete != -1)
                                {
                                    mission.CurrentComplete += value;

                                    if (mission.CurrentComplete >= mission.CompleteTag && mission.CurrentComplete - value < mission.CompleteTag)
                                    {
                                        MainProgressUpdated = true;
                                    }
                                }
                            }
                        }

                        // Unlike UnlockLevel, PlayGame also adds to the family's shared stage
                        // Value, which LoadMissions uses as the starting count for stages with no
                        // saved entry.
                        stageMission.Value += value;
                    }
                    _needSaveMain = true;
                    break;
                default:
                    if (value == -1)
                    {
                        var missionString = missionName + "_" + completeStage;
                        if (MainMissionMap.ContainsKey(missionString))
                        {
                            MainMissionMap[missionString].CurrentComplete = -1;

                            if (completeStage == stageMission.Stage)
                            {
                                stageMission.Stage += 1;
                            }                            

                            MainProgressUpdated = true;
                        }
                    }
                    else
                    {
                        // Default main missions add to every unfinished stage whose key starts
                        // with the name, regardless of extraParam, and then to the stage Value.
                        foreach (KeyValuePair<string, MainMissionModel> kvp in MainMissionMap)
                        {
                            if (kvp.Key.StartsWith(missionName.ToString()))
                            {
                                var mission = kvp.Value;
                                if (mission.CurrentComplete != -1)
                                {
                                    mission.CurrentComplete += value;
                                    if (mission.CurrentComplete >= mission.CompleteTag && mission.CurrentComplete - value < mission.CompleteTag)
                                    {
                                        MainProgressUpdated = true;
                                    }
                                }
                            }
                        }
                        stageMission.Value += value;
                    }
                    _needSaveMain = true;
                    break;
            }
        }

        // Saving here writes any flagged change straight away instead of waiting for the timer.
        DoSave();
        
        ReddotManager.Instance.RefreshMissionDots(false);

        // Reports for these four names also refresh the warehouse red dots and flag the warehouse
        // page to refresh its own dot.
        if (missionName == MissionName.UpgradeEquipment
            || missionName == MissionName.Weapon
            || missionName == MissionName.Ally
            || missionName == MissionName.Equipment
           )
        {
            ReddotManager.Instance.RefreshWarehouseDots(false);
            if (UIManager.Instance) UIManager.Instance.WarehouseViewPage.NeedRefreshDot = true;
        }
    }

    /// <summary>
    /// Once started, this checks for a new day every 30th frame and repeats the Start sequence:
    /// reset saved daily counts, then reload all maps.
    /// </summary>
    void Update()
    {
        if (!_isStarted) return;

        if (UnityEngine.Time.frameCount % 30 == 0)
        {
            if (IsNewDay)
            {
                _isStarted = false;
                ResetNewDailyMission();
                LoadMissions();
                _isStarted = true;
            }
        }
    }

    /// <summary>
    /// Scans keys starting with missionName for the model whose MissionStage is currentStage + 1;
    /// PlayGame also requires ExtraParam to match. Returns null when no such stage is loaded.
    /// </summary>
    public MainMissionModel GetNextStageMission(string missionName, int currentStage, string extraParam)
    {
        MainMissionModel nextStageMission = null;

        switch (missionName)
        {
            case "PlayGame":
                foreach (KeyValuePair<string, MainMissionModel> kvp in MainMissionMap)
                {
                    if (kvp.Key.StartsWith(missionName))
                    {
                        var mission = kvp.Value;
                        if (mission.ExtraParam.Equals(extraParam) && mission.MissionStage == currentStage + 1)
                        {
                            nextStageMission = mission;
                            break;
                        }
                    }
                }
                break;
            default:
                foreach (KeyValuePair<string, MainMissionModel> kvp in MainMissionMap)
                {
                    if (kvp.Key.StartsWith(missionName))
                    {
                        var mission = kvp.Value;
                        if (mission.MissionStage == currentStage + 1)
                        {
                            nextStageMission = mission;
                            break;
                        }
                    }
                }
                break;
        }
        
        return nextStageMission;
    }

    /// <summary>
    /// These are plain indexer lookups: an unknown name, or an unknown name and stage pair, throws
    /// KeyNotFoundException instead of returning null.
    /// </summary>
    public DailyMissionModel GetDailyMission(string missionName)
    {
        return DailyMissionMap[missionName];
    }

    public MainMissionModel GetMainMission(string missionName, int stage)
    {
        return MainMissionMap[missionName + "_" + stage];
    }
}
