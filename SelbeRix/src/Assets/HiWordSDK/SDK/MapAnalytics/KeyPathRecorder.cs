/*
 * Explores the ways a map can be cleared by trying every hinted key placement, depth-first. Each
 * recorder holds one route: the key contents placed so far in order, its step count, and whether
 * it stopped with content still left and no hint. StartUseKey asks the map for hints and applies
 * each one to a fresh clone of the map. It keeps walking the first hint on the same recorder and
 * gives every other hint to a new recorder that copies the route so far. All recorders share one
 * list, which limits the search and is what the analysis later counts.
 */
using System;

using System.Collections.Generic;

using System.Linq;


using SelbeRix.Word;

using UnityEngine;



namespace Assets.HiWordSDK.SDK.MapAnalytics

{
    public class KeyPathRecorder

    {

        /// <summary>
        /// Map this recorder was created for; StartUseKey works on the map passed to it instead.
        /// </summary>
        MapInfo mapInfo;

        /// <summary>

        /// 走到底

        /// </summary>

        public bool isNokey = false;

        /// <summary>
        /// Number of keys placed along this route. The root starts at 0, and each branch starts one
        /// past the step its parent had when the branch was found.
        /// </summary>
        public int step = 0;

        /// <summary>
        /// The route so far, one ContentInfo array per placed key in order. Branches get their own
        /// copy, so appends here do not show up in them.
        /// </summary>
        public List<ContentInfo[]> keyPathList = null;

        /// <summary>
        /// List shared by reference between the root and every recorder spawned from it.
        /// </summary>
        public List<KeyPathRecorder> UseKeyPathRecorderList = new List<KeyPathRecorder>();

        /// <summary>

        /// 此路线搜索结束

        /// </summary>

        public bool stop = false;



        public KeyPathRecorder(MapInfo mapInfo, List<KeyPathRecorder> useKeyPathRecorderList, int step, List<ContentInfo[]> keyPath)

        {

            this.keyPathList = keyPath;

            this.step = step;

            this.mapInfo = mapInfo;

            UseKeyPathRecorderList = useKeyPathRecorderList;

        }



        public void StartUseKey(MapInfo currentMap)

        {

            // Stops expanding once the shared list holds more than 100 recorders. Recorders added
            // later in a loop that is already running are still created, but they return here at
            // once.
            if (UseKeyPathRecorderList.Count > 100) return;



            List<ContentInfo[]> keyList = currentMap.Hint();



            if (keyList != null && keyList.Count > 0)

            {                

                // Snapshot of the route before this level's first candidate is appended, so every
                // sibling branch starts from the same prefix.
                List<ContentInfo[]> temporaryKeyList = keyPathList.ToArray().ToList();

                // Step count before the first candidate advances it; siblings use this value plus
                // one.
                int temporaryStep = step;

                for (int i = 0; i < keyList.Count; i++)

                {

                    // Each candidate is applied to its own clone, so siblings all start from the
                    // same board.
                    MapInfo newmap = (MapInfo)currentMap.Clone();                       

                    try

                    {                     

                        

                        if (i == 0)

                        {

                            //向量基础路线使用，直接在原始对象进行计算                        

                            UseKey(newmap, keyList[i]);

                                                                               

                            // The first candidate extends this recorder itself, and the recursion
                            // below may append more entries. That is why siblings copy the
                            // snapshot and not keyPathList.
                            keyPathList.Add(keyList[i]);

                            step++;

                            StartUseKey(newmap);                            

                        }

                        else

                        {

                            //深层路线，需要新建对像传递

                            UseKey(newmap, keyList[i]);



                            int newStep = temporaryStep + 1;

                            List<ContentInfo[]> newList = temporaryKeyList.ToArray().ToList();

                            newList.Add(keyList[i]);

                            

                            KeyPathRecorder kpr = new KeyPathRecorder(newmap, UseKeyPathRecorderList, newStep, newList);

                            UseKeyPathRecorderList.Add(kpr);                            

                            kpr.StartUseKey(newmap);

                        }

                        

                    }

                    catch (Exception ex)

                    {

                        // A failed candidate, such as one with no matching unused key in UseKey,
                        // is logged and the remaining candidates are still tried.
                        Debug.Log("ex " + ex.Message);

                    }

                }

            }

            else

            {

                if (currentMap.CurrentMapContentList!=null && currentMap.CurrentMapContentList.Count > 0)

                {

                    // No hint but content still on the board marks a dead end. An empty board
                    // leaves isNokey false, which counts as a finished route.
                    isNokey = true;

                }

            }

        }



        /// <summary>
        /// Removes the placed contents from the board, then marks one matching key as used. It
        /// throws when GetKeyInUnusedKeys returns null or an empty list, and StartUseKey catches
        /// that.
        /// </summary>
        private void UseKey(MapInfo map, ContentInfo[] useKey)

        {

            int[] targetKey = map.GetKeyInUnusedKeys(useKey)[0];



            RemoveContent(map, useKey);

            //使用这道词

            if (map.Keys != null && map.Keys.Count > 0)

            {                

                for (int i = 0; i < map.Keys.Count; i++)

                {

                    //设定钥匙已使用

                    if (map.Keys[i].State == KeyState.Unused && SelbeRix.Word.WordMJ.WordMJTools.CheckUnitIdArrayEqual(map.Keys[i].UnitIds, targetKey))

                    {

                        map.Keys[i].State = KeyState.Used;

                        // Only the first unused key with equal unit ids is marked, so a duplicate
                        // key stays available.
                        break;

                    }                    

                }

            }



        }



        /// <summary>
        /// Contents are matched by X and Y only; id and UnitId are ignored.
        /// </summary>
        private void RemoveContent(MapInfo mapInfo, ContentInfo[] contents)

        {

            for (int i = 0; i < contents.Length; i++)

            {

                for (int j = 0; j < mapInfo.CurrentMapContentList.Count; j++)

                {

                    if (contents[i].X == mapInfo.CurrentMapContentList[j].X

                                        && contents[i].Y == mapInfo.CurrentMapContentList[j].Y)

                    {

                        mapInfo.CurrentMapContentList.Remove(mapInfo.CurrentMapContentList[j]);

                    }

                }

            }

        }

    }

}
