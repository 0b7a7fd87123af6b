/*
 * Runs the word SDK's jobs in order on the shipped data. It loads the arcade and daily databases
 * through WordDB, then on level 2 plays words with UseKey, asks for hints, undoes with GoBack, and
 * saves and restores. On level 1 it tries keys and shuffles, then resets level 2. It finishes with
 * map analysis, extra words, map templates, MD5 and UnitTool. Word, Tiles and Board turn
 * ContentInfo chains and LevelData into printable strings or TileInfo arrays. WordDB.ReLoad
 * changes what GetLevelInfo reads, so the arcade database is loaded again before any level step.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using SelbeRix.Word;
using SelbeRix.Word.DB;

/// <summary>
/// The word SDK's jobs, one after another, on the levels that ship in Resources/.
/// </summary>
public static class SdkExample
{
    static string Word(ContentInfo[] chain)
    {
        // Each UnitId is cast to a char. UnitIds 67, 65, 84 at cells (0,0) (1,0) (2,0) print
        // "CAT@0,0 1,0 2,0".
        return new string(chain.Select(c => (char)c.UnitId).ToArray()) + "@" + string.Join(" ", chain.Select(c => c.X + "," + c.Y));
    }

    static TileInfo[] Tiles(ContentInfo[] chain)
    {
        // Keeps only X and Y; UseKey and TryUseKey get positions, not letters.
        return chain.Select(c => new TileInfo() { X = c.X, Y = c.Y }).ToArray();
    }

    /// <summary>
    /// Prints the top row first. Rows are split by '/' with none after the last row. Empty cells
    /// print '.', and each key prints as its letters, then ':' and its state. Maps.Find scans the
    /// whole list for every cell.
    /// </summary>
    static string Board(LevelData level)
    {
        var rows = new StringBuilder();
        for (int y = level.MapY - 1; y >= 0; y--)
        {
            for (int x = 0; x < level.MapX; x++)
            {
                var c = level.Maps.Find(m => m.X == x && m.Y == y);
                rows.Append(c == null ? '.' : (char)c.UnitId);
            }
            rows.Append(y > 0 ? "/" : "");
        }
        return rows + " keys " + string.Join(",", level.Keys.Select(k => new string(k.UnitIds.Select(u => (char)u).ToArray()) + ":" + k.State));
    }

    public static void Run()
    {
        Console.WriteLine("== 1. load levels");
        WordDB.ReLoad(WordDB.LevelDataDB_PATH);
        Console.WriteLine("arcade levels: " + WordDB.LevelDataList.Count + ", version " + WordDB.LevelList.Version);
        WordDB.ReLoad(WordDB.DailyPuzzleDB_Path);
        Console.WriteLine("daily levels: " + WordDB.LevelDataList.Count + ", daily 1: " + Board(WordDB.GetLevelInfo(1)));
        // The arcade database is loaded again so every GetLevelInfo call below reads arcade
        // levels.
        WordDB.ReLoad(WordDB.LevelDataDB_PATH);

        Console.WriteLine("== 2. use a word (level 2)");
        var level = WordDB.GetLevelInfo(2);
        Console.WriteLine("start: " + Board(level));
        // GetContentInMap can return several chains for one word; the first is played.
        var fish = level.GetMapAnalytics().MapCloneInfo.GetContentInMap("FISH");
        Console.WriteLine("FISH chains: " + string.Join(" | ", fish.Select(Word)));
        Console.WriteLine("FISH: " + level.UseKey(Tiles(fish[0])) + " -> " + Board(level));

        Console.WriteLine("== 3. hints");
        Console.WriteLine("Hint: " + string.Join(" | ", level.Hint().Select(Word)));
        Console.WriteLine("SuperHint: " + string.Join(" | ", level.SuperHint().Select(Word)));
        var map = level.GetMapAnalytics().MapCloneInfo;
        Console.WriteLine("Hint(map, \"cow\"): " + string.Join(" | ", map.Hint("cow").Select(Word)));

        Console.WriteLine("== 4. undo");
        var bird = level.Hint()[0];
        Console.WriteLine(Word(bird) + ": " + level.UseKey(Tiles(bird)) + " -> " + Board(level));
        // After two UseKey calls (FISH, then the hinted word), GoBack is called twice, each
        // printing its result and the board.
        Console.WriteLine("GoBack: " + level.GoBack() + " -> " + Board(level));
        Console.WriteLine("GoBack: " + level.GoBack() + " -> " + Board(level));
        // A new GetLevelInfo(2) is printed so it can be compared with the level played on.
        Console.WriteLine("WordDB's copy after play: " + Board(WordDB.GetLevelInfo(2)));

        Console.WriteLine("== 5. save and restore");
        level.UseKey(Tiles(level.Hint()[0]));
        // The archive string from the played level is loaded into a separate level 2 copy, and
        // that copy's board is printed.
        string save = level.GetDataString();
        Console.WriteLine("archive: " + save);
        var fresh = WordDB.GetLevelInfo(2);
        fresh.LoadArchive(save);
        Console.WriteLine("restored: " + Board(fresh));

        Console.WriteLine("== 2. clear a level (level 1)");
        var one = WordDB.GetLevelInfo(1);
        // The CAT result is printed alone, and the DOG attempt prints the board after it.
        Console.WriteLine("TryUseKey CAT: " + one.TryUseKey(Tiles(one.GetMapAnalytics().MapCloneInfo.GetContentInMap("CAT")[0])));
        Console.WriteLine("TryUseKey DOG: " + one.TryUseKey(Tiles(one.Hint()[0])) + " -> " + Board(one));

        Console.WriteLine("== 6. shuffle (level 1) and reset (level 2)");
        var shuffled = WordDB.GetLevelInfo(1);
        // The same level is shuffled twice with different arguments and the same count of 100, and
        // each death rate is printed.
        shuffled.Shuffle(0f, 0f, 100);
        Console.WriteLine("Shuffle(0, 0, 100): " + Board(shuffled) + " death rate " + shuffled.GetMapAnalytics().DeathRate);
        shuffled.Shuffle(1f, 1f, 100);
        Console.WriteLine("Shuffle(1, 1, 100): " + Board(shuffled) + " death rate " + shuffled.GetMapAnalytics().DeathRate);
        var reset = WordDB.GetLevelInfo(2);
        reset.UseKey(Tiles(reset.Hint()[0]));
        // ResetMap runs after one word has been used, so it starts from a partly played board.
        reset.ResetMap(0f, 0f, 10);
        Console.WriteLine("after FISH, ResetMap(0, 0, 10): " + Board(reset) + " death rate " + reset.GetMapAnalytics().DeathRate);

        Console.WriteLine("== 7. map analysis (level 2)");
        var result = WordDB.GetLevelInfo(2).GetMapAnalytics();
        Console.WriteLine("paths " + result.PathCount + ", dead ends " + result.NoPathCount + ", death rate " + result.DeathRate);

        Console.WriteLine("== 8. extra words");
        Console.WriteLine("'act': " + ExtraWordDB.CheckExtraWord("act"));

        Console.WriteLine("== 9. map templates");
        var template = MapTemplateDB.GetTemplateDataRandom(4, 3, 1, 0);
        Console.WriteLine("4x3 template: " + string.Join("|", template.Map.Select(t => t.X + "_" + t.Y)));
        // New TileInfo objects are passed, so GetRotMap works on copies and not on the template's
        // own Map entries.
        var copy = template.Map.Select(t => new TileInfo { X = t.X, Y = t.Y }).ToArray();
        Console.WriteLine("turned (type 0): " + string.Join("|", MapTemplateDB.GetRotMap(copy, 0, 4, 3).Select(t => t.X + "_" + t.Y)));

        Console.WriteLine("== 10. md5");
        string file = Path.Combine(Path.GetTempPath(), "selberix-md5.txt");
        File.WriteAllText(file, "hello");
        // WriteAllText stores "hello" as UTF-8 with no byte order mark, so the two hashes agree
        // when GetMD5HashFromString hashes those same bytes.
        Console.WriteLine("\"hello\": " + Md5.GetMD5HashFromString("hello") + ", file: " + Md5.GetMD5HashFromFile(file));
        // The temporary file is deleted right after hashing.
        File.Delete(file);

        Console.WriteLine("== 11. unit tool");
        var plain = UnitTool.GetEntityByPath<LevelList>(UnitTool.LEVELLIST_PATH);
        Console.WriteLine("plain level list: " + plain.levelList.Count + " levels, first theme " + plain.levelList[0].ThemeName);
        var parts = UnitTool.StringConvertToList("CAT,DOG", ',');
        // The split gives CAT and DOG, which are joined with '|' and merged with DOG and OWL,
        // which share DOG.
        Console.WriteLine("split: " + parts.Count + ", joined: " + UnitTool.ListConvertToString(parts, '|') + ", merged: " + string.Join(",", UnitTool.ListMerge(parts, new List<string> { "DOG", "OWL" })));
    }
}
