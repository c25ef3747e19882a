using System.Collections.Generic;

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

    void Load()
    {
        throw new System.NotImplementedException();
    }
}
