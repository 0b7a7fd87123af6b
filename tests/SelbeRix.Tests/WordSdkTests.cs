/*
 * Exercises the word-puzzle level API against the data that WordDB loads: reading levels, using
 * words, hints, undo, save strings, shuffling and dead-end analysis, plus the extra-word list, map
 * templates, the MD5 helper and the UnitTool list helpers. WordDB is static shared state, so the
 * constructor reloads the level database before every test. The assembly attribute turns off
 * parallel runs, which would otherwise let one test's reload land mid-way through another test.
 * Tests drive levels with tile chains built by Tiles and check the results through Letters, Word
 * and the map analytics.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using SelbeRix.Word;
using SelbeRix.Word.DB;
using SelbeRix.Word.WordMJ;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SelbeRix.Tests
{
    public class WordSdkTests
    {
        /// <summary>
        /// xUnit builds a new instance per test, so this reload undoes any database switch made by
        /// an earlier test, such as the daily-puzzle reload in the first test.
        /// </summary>
        public WordSdkTests()
        {
            WordDB.ReLoad(WordDB.LevelDataDB_PATH);
        }

        /// <summary>
        /// Reads the arguments as x,y pairs: Tiles(0,0,1,0) gives (0,0) then (1,0). With an odd
        /// count, the integer division drops the last value.
        /// </summary>
        static TileInfo[] Tiles(params int[] xy)
        {
            return Enumerable.Range(0, xy.Length / 2).Select(i => new TileInfo { X = xy[2 * i], Y = xy[2 * i + 1] }).ToArray();
        }

        static TileInfo[] Tiles(ContentInfo[] chain)
        {
            return chain.Select(c => new TileInfo { X = c.X, Y = c.Y }).ToArray();
        }

        /// <summary>
        /// Sorting by UnitId makes the result depend only on which tiles remain, not on where they
        /// sit. Level 2's remaining tiles therefore read as "BCDIORW" in any layout.
        /// </summary>
        static string Letters(LevelData level)
        {
            return new string(level.Maps.OrderBy(c => c.UnitId).Select(c => (char)c.UnitId).ToArray());
        }

        static string Word(ContentInfo[] chain)
        {
            return new string(chain.Select(c => (char)c.UnitId).ToArray());
        }

        /// <summary>
        /// Takes the map copy held by a fresh analysis, so map queries can run without driving the
        /// level itself.
        /// </summary>
        static MapInfo MapOf(LevelData level)
        {
            return level.GetMapAnalytics().MapCloneInfo;
        }

        [Fact]
        public void LoadsArcadeAndDailyLevelsAsCopies()
        {
            Assert.Equal(2, WordDB.LevelDataList.Count);
            var level = WordDB.GetLevelInfo(2);
            // Level 2 is 4 by 3, so 11 tiles leave one of its 12 cells empty; it has 3 keys.
            Assert.Equal(new[] { 4, 3, 1, 11, 3 }, new[] { level.MapX, level.MapY, level.MapId, level.Maps.Count, level.Keys.Count });
            Assert.Equal(1f / 3, level.ReverseRate, 3);
            Assert.Equal("1.0.3", level.WordSdkVersion);
            Assert.True(level.UseKey(Tiles(0, 0, 1, 0, 2, 0, 3, 0)));
            // A successful word was just used on the earlier instance, yet a new lookup still has
            // 11 tiles, so each lookup hands out an independent level.
            Assert.Equal(11, WordDB.GetLevelInfo(2).Maps.Count);
            Assert.Null(WordDB.GetLevelInfo(99));

            // Switches the database to the daily-puzzle file; later lookups in this test read from
            // it.
            WordDB.ReLoad(WordDB.DailyPuzzleDB_Path);
            Assert.Equal("BDEKORSXY", Letters(WordDB.GetLevelInfo(1)));
        }

        [Fact]
        public void UsingAWordRemovesItsTilesAndClearingIsReported()
        {
            var level = WordDB.GetLevelInfo(2);
            Assert.False(level.UseKey(Tiles(0, 0, 1, 0, 3, 0, 2, 0)));   // F I H S: not connected in order
            Assert.False(level.UseKey(Tiles(0, 2, 1, 2, 3, 2)));         // C O and an empty tile
            Assert.False(level.UseKey(Tiles(1, 0, 2, 0, 3, 0)));         // ISH is no key
            // None of the three rejected chains removed a tile or consumed a key.
            Assert.Equal(11, level.Maps.Count);
            Assert.All(level.Keys, k => Assert.Equal(KeyState.Unused, k.State));

            // The chain may step diagonally, here from (0,0) to (1,1); the four used tiles leave
            // seven letters.
            Assert.True(level.UseKey(Tiles(0, 0, 1, 1, 2, 0, 3, 0)));   // the diagonal chain
            Assert.Equal(KeyState.Used, level.Keys[0].State);
            Assert.Equal("BCDIORW", Letters(level));
            // Tile (1,1) went with FISH, so a straight row through it is rejected.
            Assert.False(level.UseKey(Tiles(0, 1, 1, 1, 2, 1, 3, 1)));  // B I R D through a tile that has gone

            var one = WordDB.GetLevelInfo(1);
            // TryUseKey returns false although key 0 becomes Used. Its result only turns true once
            // the last word empties the map.
            Assert.False(one.TryUseKey(Tiles(0, 0, 1, 0, 2, 0)));
            Assert.Equal(KeyState.Used, one.Keys[0].State);
            Assert.True(one.TryUseKey(Tiles(0, 1, 1, 1, 2, 1)));
            Assert.Empty(one.Maps);
        }

        [Fact]
        public void HintsPointAtUnusedWords()
        {
            var level = WordDB.GetLevelInfo(2);
            // Hint gives one chain for the next unused word. Feeding that chain back through Tiles
            // uses the word.
            Assert.Equal(new[] { "FISH" }, level.Hint().Select(Word));
            level.UseKey(Tiles(level.Hint()[0]));
            Assert.Equal(new[] { "BIRD", "COW" }, level.SuperHint().Select(Word));
            // The hinted chains carry real positions; BIRD's first tile is in column 0.
            Assert.Equal(0, level.SuperHint()[0][0].X);

            var map = MapOf(WordDB.GetLevelInfo(2));
            // The lowercase query still finds two placements of FISH on the map.
            Assert.Equal(2, map.GetContentInMap("fish").Count);
            Assert.Equal(2, map.Hint("FISH").Count);
            Assert.Empty(map.Hint("OWL"));
            // For tile (1,2), exactly one entry of the returned list is non-null.
            Assert.Single(map.GetCutFirstMoveTileList(new TileInfo { X = 1, Y = 2 }), t => t != null);
        }

        [Fact]
        public void GoBackUndoesTheLastWordFirst()
        {
            var level = WordDB.GetLevelInfo(2);
            // GoBack returns false while there is nothing to undo.
            Assert.False(level.GoBack());
            level.UseKey(Tiles(level.Hint()[0]));
            level.UseKey(Tiles(level.Hint()[0]));
            // Two hinted words, FISH then BIRD, leave only COW.
            Assert.Equal("COW", Letters(level));
            Assert.True(level.GoBack());
            Assert.Equal("BCDIORW", Letters(level));
            // Only the last word is restored, so the first key stays Used.
            Assert.Equal(new[] { KeyState.Used, KeyState.Unused, KeyState.Unused }, level.Keys.Select(k => k.State));
            Assert.True(level.GoBack());
            Assert.Equal(11, level.Maps.Count);
            Assert.False(level.GoBack());
        }

        [Fact]
        public void ArchiveRestoresTilesAndUnusedKeysOfTheSameLevelOnly()
        {
            var level = WordDB.GetLevelInfo(2);
            level.UseKey(Tiles(level.Hint()[0]));
            string save = level.GetDataString();
            // The save string holds three '#'-separated parts.
            Assert.Equal(3, save.Split('#').Length);

            var fresh = WordDB.GetLevelInfo(2);
            fresh.LoadArchive(save);
            Assert.Equal(level.GetDataString(), fresh.GetDataString());
            Assert.Equal(new[] { KeyState.Used, KeyState.Unused, KeyState.Unused }, fresh.Keys.Select(k => k.State));

            var other = WordDB.GetLevelInfo(1);
            string before = other.GetDataString();
            // The save came from level 2, so loading it into level 1 is ignored.
            other.LoadArchive(save);
            Assert.Equal(before, other.GetDataString());
        }

        [Fact]
        public void ShuffleAndResetKeepTheLettersAndMeetTheBounds()
        {
            var level = WordDB.GetLevelInfo(1);
            // Encodes each position as x*10+y. This is unique while y stays below 10, so the list
            // compares the set of occupied cells.
            var places = level.Maps.Select(c => c.X * 10 + c.Y).OrderBy(p => p).ToList();
            // Shuffling keeps both the letters and the occupied cells. With both rate bounds at 0
            // the analysed death rate is 0, and with both at 1 it is 1.
            level.Shuffle(0f, 0f, 200);
            Assert.Equal("ACDGOT", Letters(level));
            Assert.Equal(places, level.Maps.Select(c => c.X * 10 + c.Y).OrderBy(p => p));
            Assert.Equal(0f, level.GetMapAnalytics().DeathRate);
            level.Shuffle(1f, 1f, 200);
            Assert.Equal(1f, level.GetMapAnalytics().DeathRate);

            var two = WordDB.GetLevelInfo(2);
            two.UseKey(Tiles(two.Hint()[0]));
            two.ResetMap(0f, 0f, 10);
            Assert.Equal("BCDIORW", Letters(two));
            Assert.Equal(0f, two.GetMapAnalytics().DeathRate);
            // Distinct keeps the check valid even if a word is offered by more than one chain.
            Assert.Equal(new[] { "BIRD", "COW" }, two.SuperHint().Select(Word).Distinct());

            // A 9 by 9 level has no template, as the template test shows, so ResetMap leaves its
            // save string unchanged.
            var noTemplate = new LevelData();
            noTemplate.Init(9, 9, 1, 5, 1, "", new List<KeyInfo> { new KeyInfo { UnitIds = new[] { 79, 88 } } }, WordMJTools.GetMaps("[[0,0,79,1000,1],[1,0,88,1001,0]]"));
            string before = noTemplate.GetDataString();
            noTemplate.ResetMap(0f, 1f, 3);
            Assert.Equal(before, noTemplate.GetDataString());
        }

        [Fact]
        public void AnalysisCountsDeadEndsWithoutTouchingTheLevel()
        {
            var level = WordDB.GetLevelInfo(2);
            var result = level.GetMapAnalytics();
            Assert.Equal(0, result.NoPathCount);
            Assert.True(result.PathCount > 1);
            Assert.Equal(0f, result.DeathRate);
            // Analysis works on a copy; the level still has all 11 tiles.
            Assert.Equal(11, level.Maps.Count);

            // A, B and C in a row with the keys AB and BC: either word leaves the other unusable.
            var dead = new LevelData();
            dead.Init(3, 1, 1, 5, 1, "", new List<KeyInfo> { new KeyInfo { Index = 0, UnitIds = new[] { 65, 66 } }, new KeyInfo { Index = 1, UnitIds = new[] { 66, 67 } } },
                WordMJTools.GetMaps("[[0,0,65,1000,1],[1,0,66,1001,1],[2,0,67,2001,0]]"));
            result = dead.GetMapAnalytics();
            // Each of the two paths is a dead end, giving 2 and 2 and a death rate of 1.
            Assert.Equal(new[] { 2, 2 }, new[] { result.PathCount, result.NoPathCount });
            Assert.Equal(1f, result.DeathRate);
            Assert.Equal(3, dead.Maps.Count);
        }

        [Fact]
        public void AnalysisUsesOneKeyOfTwoWithTheSameLetters()
        {
            var level = new LevelData();
            // Keys 0 and 1 spell the same word and key 2 reverses it; the analysis yields 40
            // paths, 16 of them dead ends.
            level.Init(3, 3, 1, 5, 1, "", new List<KeyInfo> { new KeyInfo { Index = 0, UnitIds = new[] { 71, 79 } }, new KeyInfo { Index = 1, UnitIds = new[] { 71, 79 } }, new KeyInfo { Index = 2, UnitIds = new[] { 79, 71 } } },
                WordMJTools.GetMaps("[[0,2,71,1000,1],[0,1,79,1001,0],[1,1,71,2000,1],[1,2,79,2001,0],[2,1,79,3000,1],[1,0,71,3001,0]]"));
            var result = level.GetMapAnalytics();
            Assert.Equal(new[] { 40, 16 }, new[] { result.PathCount, result.NoPathCount });
        }

        [Fact]
        public void ExtraWordsMatchTrimmedInAnyCase()
        {
            // Surrounding spaces are trimmed and mixed case still matches. An empty string and an
            // unlisted word both fail.
            Assert.True(ExtraWordDB.CheckExtraWord(" Dye "));
            Assert.False(ExtraWordDB.CheckExtraWord("CAT"));
            Assert.False(ExtraWordDB.CheckExtraWord(""));
        }

        [Fact]
        public void TemplatesAreFoundBySizeAndTurnedToStartAtZero()
        {
            var template = MapTemplateDB.GetTemplateDataRandom(4, 3, 1, 0);
            Assert.Equal(12, template.Map.Length);
            // No template exists for the 9 by 9 size, so null comes back.
            Assert.Null(MapTemplateDB.GetTemplateDataRandom(9, 9, 1, 0));

            // Turning the 4 by 3 template moves its first tile to (3,2). The whole map is shifted
            // so its smallest x and y are both 0.
            var turned = MapTemplateDB.GetRotMap(template.Map.Select(t => new TileInfo { X = t.X, Y = t.Y }).ToArray(), 4, 4, 3);
            Assert.Equal(new[] { 3, 2 }, new[] { turned[0].X, turned[0].Y });
            Assert.Equal(0, turned.Min(t => t.X));
            Assert.Equal(0, turned.Min(t => t.Y));
        }

        [Fact]
        public void Md5GivesTheKnownDigest()
        {
            string file = Path.GetTempFileName();
            File.WriteAllText(file, "hello");
            // The digest comes back as uppercase hex, and hashing a file holding the same text
            // gives the same value.
            Assert.Equal("5D41402ABC4B2A76B9719D911017C592", Md5.GetMD5HashFromString("hello"));
            Assert.Equal("5D41402ABC4B2A76B9719D911017C592", Md5.GetMD5HashFromFile(file));
            File.Delete(file);
        }

        [Fact]
        public void UnitToolReadsThePlainListAndJoinsLists()
        {
            var list = UnitTool.GetEntityByPath<LevelList>(UnitTool.LEVELLIST_PATH);
            Assert.Equal(new[] { "Animals", "Nature" }, list.levelList.Select(l => l.ThemeName));
            var parts = UnitTool.StringConvertToList("CAT,,DOG", ',');
            // Empty pieces between separators are kept, but an empty input gives null rather than
            // an empty list.
            Assert.Equal(new[] { "CAT", "", "DOG" }, parts);
            Assert.Null(UnitTool.StringConvertToList("", ','));
            Assert.Equal("CAT||DOG", UnitTool.ListConvertToString(parts, '|'));
            // The merge appends only new items, so "DOG", already present, is not added twice.
            Assert.Equal(new[] { "CAT", "", "DOG", "OWL" }, UnitTool.ListMerge(parts, new List<string> { "DOG", "OWL" }));
        }
    }
}
