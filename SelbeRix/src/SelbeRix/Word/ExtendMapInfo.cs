/*
 * Extension methods that connect a MapInfo's keys to the content on its board. The Hint overloads
 * and the int-array GetContentInMap find where unused keys can be placed, the latter by running a
 * new WordMJHintTools with the map's UseKeyByWay8 setting. The other GetContentInMap overloads
 * turn tiles, words or contents into board contents or unit-id arrays, and the overloads that
 * search by word or content array end in that int-array search. The GetKeyInUnusedKeys overloads
 * return the UnitIds of unused keys that match a word, content array or tile selection.
 * AddContentToTileInfo adds content only to an empty tile, and KeyInfo is the cloneable key record
 * these methods read.
 */
using System;

using System.Collections.Generic;

using System.Linq;




namespace SelbeRix.Word

{
    public static class ExtendMapInfo

    {

        /// <summary>

        /// 使用科学方法搜索钥匙匹配的内容，可作为超级提示

        /// </summary>

        /// <param name="map"></param>

        /// <returns></returns>

        public static List<ContentInfo[]> Hint(this MapInfo map)

        {

            // Stays empty when the map has no keys or when no unused key has a placement.
            List<ContentInfo[]> res = new List<ContentInfo[]>();



            if (map.Keys != null && map.Keys.Count > 0)

            {

                for (int i = 0; i < map.Keys.Count; i++)

                {

                    if (map.Keys[i].State == KeyState.Unused)

                    {

                        

                        // Each unused key is searched separately, so two unused keys with equal
                        // UnitIds both add their placements and the same placement can appear
                        // twice.
                        List<ContentInfo[]> matchedContents = map.GetContentInMap(map.Keys[i].UnitIds);

                        if (matchedContents != null && matchedContents.Count > 0)

                        {

                            for (int j = 0; j < matchedContents.Count; j++)

                            {

                                //只提示水平垂直链接的钥匙

                                if (matchedContents[j][0].TypeId == 1)

                                {

                                    // Only placements whose first content has TypeId 1 are kept;
                                    // the rest of the array is not checked.
                                    res.Add(matchedContents[j]);

                                }

                            }

                        }

                    }

                }

            }



            return res;

        }





        /// <summary>

        /// 使用科学方法搜索钥匙匹配的内容，可作为超级提示

        /// </summary>

        /// <param name="map"></param>

        /// <param name="key"></param>

        /// <returns></returns>

        public static List<ContentInfo[]> Hint(this MapInfo map, string key)

        {

            // Unlike Hint(), this keeps every placement of keys whose unit ids equal the word's,
            // with no TypeId filter.
            List<ContentInfo[]> res = new List<ContentInfo[]>();

            if (map.Keys != null && map.Keys.Count > 0)

            {

                for (int i = 0; i < map.Keys.Count; i++)

                {

                    if (map.Keys[i].State == KeyState.Unused)

                    {

                        if (WordMJ.WordMJTools.CheckUnitIdArrayEqual(map.Keys[i].UnitIds, WordHelper.GetUnitIdArray(key)))

                        {

                            //添加匹配的当前地图钥匙

                            List<ContentInfo[]> matchedContents = map.GetContentInMap(map.Keys[i].UnitIds);                            

                            if (matchedContents != null && matchedContents.Count > 0)

                            {

                                for (int j = 0; j < matchedContents.Count; j++)

                                {

                                    res.Add(matchedContents[j]);

                                }

                            }

                        }

                    }

                }

            }



            return res;

        }



        /// <summary>

        /// 根据word字符串在当前地图中获取这个词匹配的地图对象

        /// </summary>

        /// <param name="contentString"></param>

        /// <returns></returns>

        public static List<ContentInfo[]> GetContentInMap(this MapInfo map, string contentString)

        {

            int[] unitIds = WordHelper.GetUnitIdArray(contentString);

            return GetContentInMap(map, unitIds);

        }



        /// <summary>

        /// 查询说小按中使用的tileinfo

        /// </summary>

        /// <param name="map"></param>

        /// <param name="tileInfo"></param>

        /// <returns></returns>

        public static ContentInfo[] GetContentInMap(this MapInfo map, TileInfo[] tileInfo)

        {

            // Results follow the order of tileInfo. A tile with no content adds nothing, so the
            // array can be shorter than the input; a tile with two contents at its coordinates
            // adds both.
            List<ContentInfo> result = new List<ContentInfo>();

            for (int i = 0; i < tileInfo.Length; i++)

            {

                for (int j = 0; j < map.CurrentMapContentList.Count; j++)

                {

                    if (tileInfo[i].X == map.CurrentMapContentList[j].X

                        && tileInfo[i].Y == map.CurrentMapContentList[j].Y)

                    {

                        result.Add(map.CurrentMapContentList[j]);

                    }

                }

            }

            return result.ToArray();

        }



        /// <summary>

        /// 获取钥匙使用的地图对象

        /// </summary>

        /// <param name="map"></param>

        /// <param name="contentUnitInfo"></param>

        /// <returns></returns>

        public static List<ContentInfo[]> GetContentInMap(this MapInfo map, ContentInfo[] contentUnitInfo)

        {

            // Converts the contents to unit ids and searches by those, so any content with the
            // same unit ids matches, not only the objects passed in.
            int[] unitIdList = WordMJ.WordMJTools.GetUnitIdArray(contentUnitInfo);

            return GetContentInMap(map, unitIdList);

        }



        /// <summary>

        ///  根据询unitID在当前地图中获取这个词匹配的地图对象

        /// </summary>

        /// <param name="contentString"></param>

        /// <returns></returns>

        public static List<ContentInfo[]> GetContentInMap(this MapInfo map, int[] unitIdList)

        {

            // A new WordMJHintTools is created on each call, so no hint state carries over between
            // searches; HintKeys holds what CalcHints found for this map.
            WordMJ.WordMJHintTools hintTools = new WordMJ.WordMJHintTools();

            hintTools.CalcHints(unitIdList, map, map.UseKeyByWay8);

            return hintTools.HintKeys;

        }



        /// <summary>

        /// 根据坐标查到的地图对象

        /// </summary>

        /// <param name="map"></param>

        /// <param name="tileInfo"></param>

        /// <returns></returns>

        public static ContentInfo GetContentInMap(this MapInfo map,TileInfo tileInfo)

        {



            // List.Find returns the first content at those coordinates, or null when the tile is
            // empty.
            ContentInfo mc = map.CurrentMapContentList.Find(delegate (ContentInfo t)

            {

                return (t.X == tileInfo.X && t.Y == tileInfo.Y);

            });



            return mc;

        }



        /// <summary>

        /// 根据地图对象获取可以使用的钥匙

        /// </summary>     

        /// <param name="map"></param>

        /// <param name="contentKey"></param>

        /// <returns></returns>

        public static List<int[]> GetKeyInUnusedKeys(this MapInfo map, ContentInfo[] contentKey)

        {

            // Returns the UnitIds arrays of unused keys that match the contents. The result is an
            // empty list when none match, and null when the map has no keys or a step throws; the
            // exception is only logged. Callers that index the result, such as
            // KeyPathRecorder.UseKey, need at least one match.
            try

            {

                if (map.Keys != null && map.Keys.Count > 0)

                {

                    List<int[]> res = new List<int[]>();

                    for (int i = 0; i < map.Keys.Count; i++)

                    {

                        if (map.Keys[i].State == KeyState.Unused)

                        {

                            // The contents' unit-id array is rebuilt for every key compared.
                            if (WordMJ.WordMJTools.CheckUnitIdArrayEqual(map.Keys[i].UnitIds, WordMJ.WordMJTools.GetUnitIdArray(contentKey)))

                            {

                                res.Add(map.Keys[i].UnitIds);

                            }

                        }

                    }

                    return res;

                }

            }

            catch (Exception ex)

            {

                UnityEngine.Debug.Log("ex " + ex.Message);

            }

            return null;

        }





        /// <summary>

        /// 根据地图块查询可以使用的钥匙

        /// </summary>

        /// <param name="map"></param>

        /// <param name="tiles"></param>

        /// <returns></returns>

        public static List<int[]> GetKeyInUnusedKeys(this MapInfo map, TileInfo[] tiles)

        {

            // Same rule as the ContentInfo overload but without the try block: null when the map
            // has no keys, otherwise the UnitIds of each matching unused key. The tiles are first
            // resolved to board contents, so tiles with no content are left out of the comparison.
            if (map.Keys != null && map.Keys.Count > 0)

            {

                List<int[]> res = new List<int[]>();

                for (int i = 0; i < map.Keys.Count; i++)

                {

                    if (map.Keys[i].State == KeyState.Unused)

                    {

                        if (WordMJ.WordMJTools.CheckUnitIdArrayEqual(map.Keys[i].UnitIds,

                             WordMJ.WordMJTools.GetUnitIdArray(map.GetContentInMap(tiles))))

                        {

                            res.Add(map.Keys[i].UnitIds);

                        }

                    }

                }

                return res;

            }

            return null;

        }



        /// <summary>
        /// Compares the given unit ids directly against each unused key; null when there are no
        /// keys, an empty list when nothing matches.
        /// </summary>
        public static List<int[]> GetKeyInUnusedKeys(this MapInfo map, int[] key)

        {

            if (map.Keys != null && map.Keys.Count > 0)

            {

                List<int[]> res = new List<int[]>();

                for (int i = 0; i < map.Keys.Count; i++)

                {

                    if (map.Keys[i].State == KeyState.Unused)

                    {

                        if (WordMJ.WordMJTools.CheckUnitIdArrayEqual(map.Keys[i].UnitIds, key))

                        {

                            res.Add(map.Keys[i].UnitIds);

                        }

                    }

                }

                return res;

            }

            return null;

        }



        /// <summary>
        /// Word form of the int-array overload; the word is converted again for each key compared.
        /// </summary>
        public static List<int[]> GetKeyInUnusedKeys(this MapInfo map, string key)

        {

            if (map.Keys != null && map.Keys.Count > 0)

            {

                List<int[]> res = new List<int[]>();

                for (int i = 0; i < map.Keys.Count; i++)

                {

                    if (map.Keys[i].State == KeyState.Unused)

                    {

                        if (WordMJ.WordMJTools.CheckUnitIdArrayEqual(map.Keys[i].UnitIds, WordHelper.GetUnitIdArray(key)))

                        {

                            res.Add(map.Keys[i].UnitIds);

                        }

                    }

                }

                return res;

            }

            return null;

        }

        /// <summary>

        /// 选出的块组合成的UnitID，冒泡消除游戏不需要排序，如果要对减少算法中的错误，需要排序

        /// </summary>

        /// <param name="map"></param>

        /// <param name="tiles"></param>

        /// <returns></returns>

        public static int[] GetUnitIdArray(this MapInfo map, TileInfo[] tiles)

        {

            // Tiles with no content contribute nothing to the returned array.
            return WordMJ.WordMJTools.GetUnitIdArray(map.GetContentInMap(tiles));

        }



        /// <summary>

        /// 当地图不存在地图对象是添加地图对象

        /// </summary>

        /// <param name="mapInfo"></param>

        /// <param name="targetTile"></param>

        /// <param name="contentInfo"></param>

        public static void AddContentToTileInfo(this MapInfo mapInfo, TileInfo targetTile, ContentInfo contentInfo)

        {

            // Adds only when CheckTileHasContent reports the tile empty, and creates the content
            // list on first use. contentInfo is added as given; its X and Y are not taken from
            // targetTile.
            if (mapInfo.CheckTileHasContent(targetTile) == false)

            {

                if (mapInfo.CurrentMapContentList == null)

                {

                    mapInfo.CurrentMapContentList = new List<ContentInfo>();

                }

                mapInfo.CurrentMapContentList.Add(contentInfo);

            }

            else

            {

                // An occupied tile is only logged, and the content is not added.
                UnityEngine.Debug.Log(string.Format("wrong data tile {0}_{1},Unit ID {2}", targetTile.X, targetTile.Y, contentInfo.UnitId));

            }

        }

    }



    /// <summary>
    /// Key record: State is Unused or Used, and UnitIds is what every match above compares.
    /// </summary>
    public class KeyInfo : ICloneable

    {

        public int Index { get; set; }



        public KeyState State { get; set; }



        public int Level { get; set; }



        public int[] UnitIds { get; set; }



        public bool IsReverse { get; set; }



        public object Clone()

        {

            KeyInfo key = new KeyInfo();

            key.Index = Index;

            key.State = State;

            key.Level = Level;

            key.IsReverse = IsReverse;

            // ToArray gives the clone its own UnitIds array, so the clone and the original do not
            // share it; a null UnitIds makes this throw.
            key.UnitIds = this.UnitIds.ToArray<int>();



            return key;

        }

    }

}
