using System.Collections.Generic;
using GameDataEditor;

/// <summary>
/// The old map screen's levels, by chapter key (see ChapterExtension): the story chapters and the
/// endless ones.
/// </summary>
public class GameMapDataBase
{
    static GameMapDataBase _instance;

    public static GameMapDataBase Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new GameMapDataBase();
                _instance.Load();
            }
            return _instance;
        }
    }

    public Dictionary<string, List<GameMapModel>> chapterMaps = new Dictionary<string, List<GameMapModel>>();
    public Dictionary<string, List<GameMapModel>> infinityChapterMaps = new Dictionary<string, List<GameMapModel>>();

    /// <summary>
    /// Made from the MapLevel records: the normal levels (type 0) and the endless ones (type 3), by
    /// chapter, with their reward, recommended gun and first two missions.
    /// </summary>
    void Load()
    {
        var dataBase = ItemsDataBase.Instance;
        List<string> keys;
        GDEDataManager.GetAllDataKeysBySchema("MapLevel", out keys);
        foreach (var key in keys)
        {
            GDEMapLevelData level;
            GDEDataManager.DataDictionary.TryGetCustom(key, out level);
            if (level.Type != GDEMapLevelData.TYPE_NORMAL && level.Type != 3) continue;
            var maps = level.Type == 3 ? infinityChapterMaps : chapterMaps;
            var chapter = level.Chapter.ToChapterString();
            if (!maps.ContainsKey(chapter)) maps.Add(chapter, new List<GameMapModel>());
            var gun = dataBase.GetGunByID(level.RecommendWeapon);
            maps[chapter].Add(new GameMapModel
            {
                UnLockIndex = level.Number,
                Reward = level.LevelReward,
                RecommendGunPName = gun == null ? null : gun.PName,
                LocalizedMission1Description = Localization.Format("map-lbl-mission-" + level.Mission1Name, level.Mission1Param.Split(',')[1]),
                LocalizedMission2Description = Localization.Format("map-lbl-mission-" + level.Mission2Name, level.Mission2Param.Split(',')[1])
            });
        }
    }
}
