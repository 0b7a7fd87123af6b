/*
 * Runs one word level on a MapInfo. Init builds the map and clears the undo history. UseKey checks
 * a picked chain against the unused keys and the map's own chains, saves a snapshot, removes the
 * chain's contents and marks the key used; GoBack restores the newest snapshot. Hints come from
 * the map. Both shuffles repeat their rearranging until the map analytics' DeathRate falls within
 * the given range or the rounds run out.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SelbeRix.Word.DB;
using UnityEngine;

namespace SelbeRix.Word.WordMJ
{
    /// <summary>
    /// Rules of a word level: a key is used by picking a connected chain of tiles that spells it,
    /// and those tiles leave the map.
    /// </summary>
    public class WordMJController : IWordGameController
    {
        /// <summary>
        /// Static, so every controller shares one generator for shuffle orders and template turns.
        /// </summary>
        private static System.Random random = new System.Random();

        /// <summary>
        /// The map as it was before each successful use, newest last, for GoBack.
        /// </summary>
        private List<MapInfo> history = new List<MapInfo>();

        public MapInfo CurrentMapInfo { get; private set; }

        public List<KeyInfo> Keys
        {
            get { return CurrentMapInfo.Keys; }
        }

        public float ReverseRate
        {
            get
            {
                if (Keys == null || Keys.Count == 0)
                {
                    return 0;
                }

                // The cast comes before the division so it is not done in integers: 1 reversed key
                // out of 4 gives 0.25 rather than 0.
                return (float) Keys.Count(k => k.IsReverse) / Keys.Count;
            }
        }

        public String Version
        {
            // Null when WordDB has no level list loaded.
            get { return WordDB.LevelList != null ? WordDB.LevelList.Version : null; }
        }

        public void Init(int mapX, int mapY, int mapId, int id, int themeId, string themeName, List<KeyInfo> keys, List<ContentInfo> maps)
        {
            CurrentMapInfo = new MapInfo(mapX, mapY, mapId, keys, maps);
            // Clearing the history keeps GoBack from restoring a map from an earlier level.
            history.Clear();
        }

        public List<ContentInfo[]> SuperHint()
        {
            return CurrentMapInfo.Hint();
        }

        public List<ContentInfo[]> Hint()
        {
            // Keeps only the first chain, so the result is empty when the map has no chains.
            return SuperHint().Take(1).ToList();
        }

        public bool UseKey(TileInfo[] tiles)
        {
            if (tiles == null || tiles.Length == 0)
            {
                return false;
            }

            ContentInfo[] contents = CurrentMapInfo.GetContentInMap(tiles);
            // The pick stands only when the map returned one content for each tile.
            if (contents.Length != tiles.Length)
            {
                return false;
            }

            int[] unitIds = WordMJTools.GetUnitIdArray(contents);
            // The key must be unused and spell the same ids in the same order. A used key can
            // never match again, and when two keys have the same word the first unused one is
            // taken.
            KeyInfo key = Keys == null ? null : Keys.FirstOrDefault(k => k.State == KeyState.Unused && WordMJTools.CheckUnitIdArrayEqual(k.UnitIds, unitIds));
            // Matching letters alone is not enough: the picked contents must equal, in order, one
            // of the chains the map itself finds for those ids.
            if (key == null || !CurrentMapInfo.GetContentInMap(unitIds).Any(chain => chain.SequenceEqual(contents)))
            {
                return false;
            }

            // The snapshot is taken before anything is removed, so GoBack gets back the map as it
            // was before this use; each successful use adds exactly one entry.
            history.Add((MapInfo) CurrentMapInfo.Clone());
            foreach (ContentInfo content in contents)
            {
                CurrentMapInfo.CurrentMapContentList.Remove(content);
            }

            key.State = KeyState.Used;
            // Records the spelled ids as one step, restored with the rest of the snapshot by
            // GoBack.
            CurrentMapInfo.StepUsedKeyList.Add(key.UnitIds);
            return true;
        }

        public bool TryUseKey(TileInfo[] tiles)
        {
            // Short-circuits, so a failed use returns false even when the map is already empty;
            // true means this use cleared the map.
            return UseKey(tiles) && CurrentMapInfo.CurrentMapContentList.Count == 0;
        }

        /// <summary>
        /// Puts back the contents, key states and used-key steps from before the last successful use.
        /// </summary>
        public bool GoBack()
        {
            if (history.Count == 0)
            {
                return false;
            }

            // Last in, first out: undoing two uses takes two calls.
            MapInfo before = history[history.Count - 1];
            history.RemoveAt(history.Count - 1);
            CurrentMapInfo.CurrentMapContentList = before.CurrentMapContentList;
            CurrentMapInfo.StepUsedKeyList = before.StepUsedKeyList;
            // Key states are copied by index, which relies on the snapshot's Keys having the same
            // order and count as the current ones.
            for (int i = 0; i < Keys.Count; i++)
            {
                Keys[i].State = before.Keys[i].State;
            }

            return true;
        }

        /// <summary>
        /// Moves the remaining contents to a random order of the tiles they hold.
        /// </summary>
        public void Shuffle(float shuffleNoKeyRateMin, float shuffleNoKeyRateMax, int shuffleCount)
        {
            List<ContentInfo> contents = CurrentMapInfo.CurrentMapContentList;
            // The positions are taken once from where the contents stand now, so each round only
            // swaps contents among those same cells.
            List<TileInfo> places = contents.Select(c => new TileInfo() {X = c.X, Y = c.Y}).ToList();
            for (int i = 0; i < shuffleCount; i++)
            {
                // Sorting on a fresh random key for each cell gives a random order for this round.
                List<TileInfo> order = places.OrderBy(p => random.Next()).ToList();
                for (int j = 0; j < contents.Count; j++)
                {
                    contents[j].X = order[j].X;
                    contents[j].Y = order[j].Y;
                }

                // Stops at the first arrangement whose rate is in range; otherwise the last
                // round's arrangement stays. A shuffleCount of 0 leaves the map as it was.
                if (InRate(shuffleNoKeyRateMin, shuffleNoKeyRateMax))
                {
                    return;
                }
            }
        }

        /// <summary>
        /// Lays the unused keys again, in order, on consecutive slots of a random turned template
        /// for this map's size and id.
        /// </summary>
        public void ShuffleByTemplate(float shuffleNoKeyRateMin, float shuffleNoKeyRateMax, int shuffleCount)
        {
            IAddContentPolicy policy = new NormalMJPolicy();
            for (int i = 0; i < shuffleCount; i++)
            {
                WordMJTemplateData template = MapTemplateDB.GetTemplateDataRandom(CurrentMapInfo.MapX, CurrentMapInfo.MapY, CurrentMapInfo.MapId, 0);
                if (template == null)
                {
                    Debug.Log("no map template for " + CurrentMapInfo.MapX + "_" + CurrentMapInfo.MapY + " id " + CurrentMapInfo.MapId + ", map left as it was");
                    return;
                }

                TileInfo[] slots = template.Map.Select(t => new TileInfo() {X = t.X, Y = t.Y}).ToArray();
                // random.Next(0, 7) yields 0 through 6, and that value is passed to GetRotMap
                // along with the map size.
                slots = MapTemplateDB.GetRotMap(slots, random.Next(0, 7), CurrentMapInfo.MapX, CurrentMapInfo.MapY);
                // The content list is rebuilt from scratch, so contents of used keys do not come
                // back.
                CurrentMapInfo.CurrentMapContentList = new List<ContentInfo>();
                int slot = 0;
                foreach (KeyInfo key in Keys.Where(k => k.State == KeyState.Unused))
                {
                    policy.AddContent(CurrentMapInfo, key, slot, slots);
                    // Keys of 3 and 4 letters take slots 0 to 2 and 3 to 6 in turn.
                    slot += key.UnitIds.Length;
                }

                if (InRate(shuffleNoKeyRateMin, shuffleNoKeyRateMax))
                {
                    return;
                }
            }
        }

        private bool InRate(float min, float max)
        {
            // Both bounds are inclusive: with min 0.2 and max 0.4, rates of exactly 0.2 or 0.4 are
            // accepted.
            float deathRate = GetMapAnalytics().DeathRate;
            return deathRate >= min && deathRate <= max;
        }

        public MapAnalyticsResult GetMapAnalytics()
        {
            // A new analytics tool is built on each call, so every check reads the map as it
            // stands at that moment.
            return new MapInfoAnalyticsTool(CurrentMapInfo).GetResult();
        }
    }
}
