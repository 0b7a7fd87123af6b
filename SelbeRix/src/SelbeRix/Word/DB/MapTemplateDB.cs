/*
 * Loads map templates from a comma-separated text resource into TemplateDataList. Each template
 * holds a grid size, a grade, ids and a list of tile coordinates. GetTemplateDataRandom picks one
 * template at random by size and map id. GetRotMap mirrors a tile array in place by a numbered
 * mode, then MoveZeroMap shifts it so the smallest X and Y are 0. TileInfo is a class, so passing
 * a stored template's Map to these methods rewrites that template.
 */
using SelbeRix.Word;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace SelbeRix.Word.DB
{
    public static class MapTemplateDB
    {
        /// <summary>
        /// Created once and reused for every random template pick.
        /// </summary>
        public static System.Random random = new System.Random();
        private const string MAP_TEMPLATE_PATH = "HiWordData/MapTemplateDB";
        /// <summary>
        /// Null until Init runs, and Init uses null as its load-once test. Once set, later Init
        /// calls do nothing.
        /// </summary>
        public static List<WordMJTemplateData> TemplateDataList;
        public static bool IsLoad;

        /// <summary>  
        /// 初始化  
        /// </summary>  
        static MapTemplateDB()
        {
            IsLoad = false;
            Init();
        }

        // 初始化
        public static void Init()
        {
            if (TemplateDataList == null)
            {
                TemplateDataList = new List<WordMJTemplateData>();
                TextAsset textAsset = Resources.Load<TextAsset>(MAP_TEMPLATE_PATH);
                string content = textAsset.text;
                string[] contents = content.Split(new char[] {'\n', '\r'}, StringSplitOptions.RemoveEmptyEntries);
                // Starts at 1 to skip the header row. Columns are MapX, MapY, Grade, tiles, MapId,
                // MapPathId, and the tiles are "x_y" pairs joined by '|', e.g. "0_0|1_0" gives
                // (0,0) and (1,0).
                for (int i = 1; i < contents.Length; i++)
                {
                    var partStr = contents[i].Split(new char[] {','});
                    WordMJTemplateData data = new WordMJTemplateData();
                    data.MapX = int.Parse(partStr[0]);
                    data.MapY = int.Parse(partStr[1]);
                    data.Grade = int.Parse(partStr[2]);
                    var tileStrList = partStr[3].Split(new char[] {'|'});
                    data.MapId = int.Parse(partStr[4]);
                    data.MapPathId = int.Parse(partStr[5]);
                    // One TileInfo per '|'-separated entry, in file order.
                    TileInfo[] tiles = new TileInfo[tileStrList.Length];
                    for (int j = 0; j < tileStrList.Length; j++)
                    {
                        var tileStr = tileStrList[j].Split(new char[] {'_'});
                        tiles[j] = new TileInfo() {X = int.Parse(tileStr[0]), Y = int.Parse(tileStr[1])};
                    }

                    data.Map = tiles;
                    TemplateDataList.Add(data);
                }

                // IsLoad stays false when the file held only a header row.
                if (TemplateDataList != null && TemplateDataList.Count > 0)
                {
                    IsLoad = true;
                    Debug.Log("MapTemplateDB DB load " + TemplateDataList.Count);
                }
                else
                {
                    Debug.Log("MapTemplateDB DB load error");
                }
            }
        }

        /// <summary>
        /// Rewrites each tile in place, then normalises with MoveZeroMap. Type 0 negates both axes,
        /// type 1 negates only Y and type 2 negates only X. Type 3 and any unlisted type leave the
        /// coordinates unchanged. For example, tiles (0,0),(2,1) with type 0 become (0,0),(-2,-1),
        /// and MoveZeroMap then shifts them by (2,1) to (2,1),(0,0).
        /// </summary>
        public static TileInfo[] GetRotMap(TileInfo[] maps, int type, int mapX, int mapY)
        {
            switch (type)
            {
                case 0:
                {
                    for (int i = 0; i < maps.Length; i++)
                    {
                        maps[i].X = -maps[i].X;
                        maps[i].Y = -maps[i].Y;
                    }
                }
                    break;
                case 1:
                {
                    for (int i = 0; i < maps.Length; i++)
                    {
                        maps[i].X = maps[i].X;
                        maps[i].Y = -maps[i].Y;
                    }
                }
                    break;
                case 2:
                {
                    for (int i = 0; i < maps.Length; i++)
                    {
                        maps[i].X = -maps[i].X;
                        maps[i].Y = maps[i].Y;
                    }
                }
                    break;
                case 3:
                {
                    for (int i = 0; i < maps.Length; i++)
                    {
                        maps[i].X = maps[i].X;
                        maps[i].Y = maps[i].Y;
                    }
                }
                    break;
                // Reflecting against mapX and mapY equals negation plus a constant offset, and
                // MoveZeroMap removes that offset. So types 4, 5 and 6 end with the same
                // coordinates as types 0, 1 and 2.
                case 4:
                {
                    for (int i = 0; i < maps.Length; i++)
                    {
                        maps[i].X = mapX - maps[i].X;
                        maps[i].Y = mapY - maps[i].Y;
                    }
                }
                    break;
                case 5:
                {
                    for (int i = 0; i < maps.Length; i++)
                    {
                        maps[i].X = maps[i].X;
                        maps[i].Y = mapY - maps[i].Y;
                    }
                }
                    break;
                case 6:
                {
                    for (int i = 0; i < maps.Length; i++)
                    {
                        maps[i].X = mapX - maps[i].X;
                        maps[i].Y = maps[i].Y;
                    }
                }
                    break;
            }

            return MoveZeroMap(maps);
        }

        /// <summary>
        /// Subtracts the minimum X and minimum Y from every tile, so the bounding box starts at
        /// (0,0). For example, (3,5),(4,7) become (0,0),(1,2). The same array is modified and
        /// returned. An empty array throws InvalidOperationException from Min.
        /// </summary>
        public static TileInfo[] MoveZeroMap(TileInfo[] maps)
        {
            var x = maps.Min(t => t.X);
            var y = maps.Min(t => t.Y);
            for (int i = 0; i < maps.Length; i++)
            {
                maps[i].X = maps[i].X - x;
                maps[i].Y = maps[i].Y - y;
            }

            return maps;
        }

        /// <summary>
        /// Collects every template whose MapX, MapY and MapId all match exactly, then returns one
        /// at random. When the list is empty or nothing matches, it logs and returns null.
        /// </summary>
        public static WordMJTemplateData GetTemplateDataRandom(int mapX, int mapY, int mapId, int grade)
        {
            if (TemplateDataList != null && TemplateDataList.Count > 0)
            {
                List<WordMJTemplateData> tempList = new List<WordMJTemplateData>();
                for (int i = 0; i < TemplateDataList.Count; i++)
                {
                    if (TemplateDataList[i].MapX == mapX && TemplateDataList[i].MapY == mapY &&
                        TemplateDataList[i].MapId == mapId)
                    {
                        tempList.Add(TemplateDataList[i]);
                    }
                }

                if (tempList != null && tempList.Count > 0)
                {
                    // Next's upper bound is exclusive, so the index runs from 0 to Count - 1.
                    var index = random.Next(0, tempList.Count);
                    return tempList[index];
                }
                else
                {
                    Debug.Log("map template not found : map size x_y :" + mapX + "_" + mapY);
                    return null;
                }
            }
            else
            {
                Debug.Log("map template db not found!");

                return null;
            }
        }
    }

    /// <summary>
    /// One parsed template row. Map holds the template's tile coordinates, which GetRotMap and
    /// MoveZeroMap may rewrite in place.
    /// </summary>
    public class WordMJTemplateData
    {
        public int MapX { get; set; }
        public int MapY { get; set; }
        public int Grade { get; set; }
        public TileInfo[] Map { get; set; }
        public int MapId { get; set; }
        public int MapPathId { get; set; }
    }
}
