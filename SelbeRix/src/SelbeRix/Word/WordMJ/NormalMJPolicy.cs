/*
 * Places a key's units onto consecutive template tiles starting at addIndexTemplate, creating one
 * ContentInfo per unit. The first unit's piece gets TypeId 1. Each piece is placed through
 * ExtendMapInfo.AddContentToTileInfo.
 */
using System;
using System.Linq;
using UnityEngine;

namespace SelbeRix.Word.WordMJ
{
    public class NormalMJPolicy : IAddContentPolicy
    {
        public void AddContent(MapInfo mapInfo, KeyInfo key, int addIndexTemplate, TileInfo[] mapTemplate)
        {
            for (int i = 0; i < key.UnitIds.Length; i++)
            {
                try
                {
                    // An index past the end of mapTemplate throws here, and the empty catch skips
                    // that unit while the loop goes on. For example, 4 units starting at index 8
                    // of a 10-tile template place only the first two.
                    TileInfo tile = mapTemplate[addIndexTemplate + i];
                    ContentInfo contentInfo = new ContentInfo();
                    contentInfo.X = tile.X;
                    contentInfo.Y = tile.Y;
                    if (i == 0)
                    {
                        contentInfo.TypeId = 1;
                    }

                    contentInfo.UnitId = key.UnitIds[i];
                    contentInfo.id = WordMJTools.GetContentId(key.Index, i);
                    ExtendMapInfo.AddContentToTileInfo(mapInfo, tile, contentInfo);
                }
                catch (Exception)
                {
                }
            }
        }
    }
}
