/*
 * Finds word chains on the map by depth-first search. CalcHints resets HintKeys and starts a chain
 * from each content matching the first id. Extend grows each chain one neighbour at a time and
 * backtracks. A chain that reaches the word's length is copied into HintKeys.
 */
using System.Collections.Generic;

namespace SelbeRix.Word.WordMJ
{
    /// <summary>
    /// Finds every chain of distinct contents whose UnitIds spell the given ids, each content a
    /// neighbour of the one before: up, down, left, right, and the diagonals when way8 is set.
    /// </summary>
    public class WordMJHintTools
    {
        public List<ContentInfo[]> HintKeys = new List<ContentInfo[]>();

        public void CalcHints(int[] unitIds, MapInfo map, bool way8)
        {
            // HintKeys is replaced on each call, so results never carry over from an earlier word;
            // null or empty ids, or a map with no content list, leave it empty.
            HintKeys = new List<ContentInfo[]>();
            if (unitIds == null || unitIds.Length == 0 || map.CurrentMapContentList == null)
            {
                return;
            }

            foreach (ContentInfo content in map.CurrentMapContentList)
            {
                if (content.UnitId == unitIds[0])
                {
                    Extend(new List<ContentInfo>() {content}, unitIds, map, way8);
                }
            }
        }

        private void Extend(List<ContentInfo> chain, int[] unitIds, MapInfo map, bool way8)
        {
            // ToArray takes a copy, so later backtracking on the shared list does not change
            // chains already stored. A one-letter word stores each matching content on its own.
            if (chain.Count == unitIds.Length)
            {
                HintKeys.Add(chain.ToArray());
                return;
            }

            ContentInfo last = chain[chain.Count - 1];
            for (int dx = -1; dx <= 1; dx++)
            {
                for (int dy = -1; dy <= 1; dy++)
                {
                    // Skips the centre cell. Without way8 it also skips the four diagonals,
                    // leaving up, down, left and right.
                    if ((dx == 0 && dy == 0) || (!way8 && dx != 0 && dy != 0))
                    {
                        continue;
                    }

                    ContentInfo next = map.GetContentInMap(new TileInfo() {X = last.X + dx, Y = last.Y + dy});
                    // The Contains check keeps a tile from being used twice, so a word like "AA"
                    // needs two distinct A tiles.
                    if (next != null && next.UnitId == unitIds[chain.Count] && !chain.Contains(next))
                    {
                        chain.Add(next);
                        Extend(chain, unitIds, map, way8);
                        // Removes the content just tried so the same list can explore the next
                        // neighbour.
                        chain.RemoveAt(chain.Count - 1);
                    }
                }
            }
        }
    }
}
