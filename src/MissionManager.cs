/*
 * Keeps one registry of missions keyed by FormatKey and drives their life cycle in bulk. The
 * registry is filled from the Stats list at Start and from the per-level table each time a level
 * is picked. Total missions are started once and finished only without stopping, after which
 * DataCollector saves its counters; per-match missions are started, stopped and finished by the
 * match calls. A separate cache holds per-map arrays of done flags built from saved mission
 * states.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/**
 *@desc 任务管理器
 */
public class MissionManager : MonoBehaviour
{
    public const string TAG = "Mission";

    public static MissionManager Instance { get; private set; }

    void Awake()
    {
        // Only the first instance becomes Instance and loads DataCollector. A later instance
        // returns here, but its Start still runs.
        if (Instance)
            return;

        Instance = this;
        DataCollector.Load();
    }

	void Start()
    {
        // Entries whose key is already registered are skipped, so for a duplicate in Stats the
        // first one wins. Start(false) begins a Total mission only if it is Idle.
        foreach (var stat in Stats.Where(stat => !_all.ContainsKey(stat.Key)))
        {
            stat.Init();
            _all.Add(stat.Key, stat);
            if (stat.Category == MissionCategory.Total)
            {
                stat.Start(false);
            }
        }
    }

    public Mission Query(MissionCategory category, MissionType type, string id = null)
    {
        // Looks up by FormatKey with no level prefix, the same key used when missions are
        // registered.
        var key = Mission.FormatKey(category, type, id);
        if (_all.ContainsKey(key))
        {
            return _all[key];
        }
        return null;
    }

    public List<Mission> Stats;
    //关卡不同的任务表 
    public Dictionary<string, List<Mission>> AllLevelMissions = new Dictionary<string, List<Mission>>();
    //当前的任务列表
    public List<Mission> CurrentLevelMission = new List<Mission>();
    public List<LevelMission> GamingLevelMission = new List<LevelMission>();
    public void AddCurrentLevelMissions(string levelId)
    {
        // Throws if levelId has no entry. The level before's missions are unregistered, and a
        // mission with the same key replaces the one already registered.
        foreach (var mission in CurrentLevelMission)
        {
            _all.Remove(Mission.FormatKey(mission.Category, mission.Type, mission.ID));
        }
        CurrentLevelMission = AllLevelMissions[levelId];
        foreach (var mission in CurrentLevelMission)
        {
            mission.Init();
            var key = Mission.FormatKey(mission.Category, mission.Type, mission.ID);
            if (_all.ContainsKey(key))
            {
                _all.Remove(key);
            }
            _all.Add(key, mission);
        }
    }

    readonly Dictionary<string, Mission> _all = new Dictionary<string, Mission>();
    readonly Dictionary<string, int[]> _missionState = new Dictionary<string, int[]>();

    public void AddMissionState(string mapId,int[] states)
    {
        if (_missionState.ContainsKey(mapId))
        {
            _missionState.Remove(mapId);
        }
        _missionState.Add(mapId, states);
    }

    public int[] GetMissionState(string mapId,string levelId)
    {
        if (_missionState.ContainsKey(mapId))
        {
            return _missionState[mapId];
        }
        else
        {
            // The array has exactly three slots: a level with more than three missions throws
            // here, and one with fewer leaves trailing zeros. Example: done, not done, done gives
            // {1, 0, 1}. A levelId with no entry throws.
            int[] states = new int[3] { 0, 0, 0 };
            List<Mission> allMissions = AllLevelMissions[levelId];
            for(int i = 0; i < allMissions.Count; i++)
            {
                states[i] = allMissions[i].IsDoneSelf(levelId) ? 1 : 0;
            }
            // Cached under mapId, and later calls return this array until ClearMissionState runs
            // or AddMissionState replaces it.
            _missionState.Add(mapId, states);
            return states;
        }
    }
    public void ClearMissionState()
    {
        _missionState.Clear();
    }

    public void StartOneGame()
    {
        foreach (var mission in _all.Values)
        {
            if (mission.Category == MissionCategory.OneGame)
            {
                mission.Start();
            }
        }
    }

    public void StopOneGame()
    {
        foreach (var mission in _all.Values)
        {
            if (mission.Category == MissionCategory.OneGame)
            {
                mission.Stop();
            }
        }
    }

    public void FinishOneGame()
    {
        foreach (var mission in _all.Values)
        {
            if (mission.Category == MissionCategory.OneGame)
            {
                mission.Finish();
            }
        }
    }

    public void FinishTotal()
    {
        foreach (var mission in _all.Values)
        {
            if (mission.Category == MissionCategory.Total)
            {
                // Passing false keeps a running Total mission in Progress while its state is
                // saved.
                mission.Finish(false);
            }
        }
        DataCollector.Save();
    }
}
