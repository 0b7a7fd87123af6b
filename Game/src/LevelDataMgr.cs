using SelbeRix.Word;
using SelbeRix.Word.DB;

/// <summary>
/// The level in play, read through WordDB from the list of the current GameApp.Mode.
/// </summary>
public class LevelDataMgr
{
    private static LevelDataMgr _instance;

    public static LevelDataMgr Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new LevelDataMgr();
            }

            return _instance;
        }
    }

    public LevelData CurrentLevel { get; private set; }

    /// <summary>
    /// Returns the level, or null when its list has no such id.
    /// </summary>
    public LevelData LoadLevel(int levelId)
    {
        WordDB.ReLoad(GameApp.Mode == GameMode.Daily ? WordDB.DailyPuzzleDB_Path : WordDB.LevelDataDB_PATH);
        CurrentLevel = WordDB.GetLevelInfo(levelId);
        return CurrentLevel;
    }

    public ContentInfo GetContentInfoByID(int id)
    {
        return CurrentLevel.Maps.Find(c => c.id == id);
    }

    public char GetCharValueByCellId(int id)
    {
        return (char)GetContentInfoByID(id).UnitId;
    }
}
