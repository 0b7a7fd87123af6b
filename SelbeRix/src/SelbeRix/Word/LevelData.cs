/*
 * Player-facing wrapper around one level. It keeps the level's identity and size, and forwards
 * play actions (hints, key use, shuffles, undo, analysis) to a WordMJController created in Init.
 * Init must run first, because every forwarding member uses that controller. GetDataString writes
 * progress as id#content#unusedKeys, and LoadArchive reads that format back, re-initialising the
 * controller with the archived board and restoring key states. Clone builds a separate level from
 * copies of the current contents and keys.
 */
using System;

using System.Collections.Generic;

using System.Text;



using SelbeRix.Word.WordMJ;

namespace SelbeRix.Word

{

    /// <summary>

    /// 玩家可见的游戏关卡数据

    /// </summary>

    public sealed class LevelData

    {

        /// <summary>

        /// 当前关卡数据

        /// </summary>

        IWordGameController gameController;

        /// <summary>

        /// 当前关卡Id

        /// </summary>

        public int Id { get; private set; }



        /// <summary>

        /// 主题

        /// </summary>

        public int ThemeId { get; private set; }



        /// <summary>

        /// 主题名

        /// </summary>

        public string ThemeName { get; private set; }



        /// <summary>

        /// 排序标志

        /// </summary>

        public int SortId { get; private set; }



        /// <summary>
        /// Grid size and map id are kept here so LoadArchive and Clone can run the controller's
        /// Init again.
        /// </summary>
        public int MapX { get; private set; }



        public int MapY { get; private set; }



        public int MapId { get; private set; }



        /// <summary>
        /// Keys, ReverseRate, Maps and WordSdkVersion read the controller's current state; before
        /// Init they throw NullReferenceException.
        /// </summary>
        public List<KeyInfo> Keys

        {

            get

            {

                return gameController.Keys;

            }

        }



        public float ReverseRate

        {

            get

            {

                return gameController.ReverseRate;

            }

        }



        public List<ContentInfo> Maps

        {

            get

            {

                return gameController.CurrentMapInfo.CurrentMapContentList;

            }

        }



        /// <summary>

        /// 词库版次号

        /// </summary>

        public String WordSdkVersion

        {

            get

            {

                return gameController.Version;                

            }

        }



        public void Init(int mapX, int mapY, int mapId, int id, int themeId, string themeName, List<KeyInfo> keys, List<ContentInfo> maps)

        {

            this.MapX = mapX;

            this.MapY = mapY;

            MapId = mapId;

            this.Id = id;

            this.ThemeId = themeId;

            this.ThemeName = themeName;



            // Each Init replaces the controller, dropping whatever the previous one held.
            gameController = new WordMJ.WordMJController();

            gameController.Init(mapX, mapY, mapId, id, themeId, themeName, keys, maps);

        }



        public void LoadArchive(string archiveLevelData)

        {

            if (!string.IsNullOrEmpty(archiveLevelData))

            {             

                // Expects at least three '#' parts: level id, board content and unused keys. Fewer
                // parts make the indexing below throw, and a non-numeric id makes int.Parse throw.
                string[] res = archiveLevelData.Split('#');

                // Archives saved for a different level id are ignored.
                if (int.Parse(res[0]) == this.Id)

                {                 

                    List<ContentInfo> archiveMaps = WordMJTools.GetMaps(res[1]);                    

                    List<int[]> usedKeys = WordMJTools.GetKeysUnitIdsByJson(res[2]);



                    // Re-initialises with the current key list and the archived board; key states
                    // are rebuilt below.
                    gameController.Init(MapX, MapY, MapId, this.Id, this.ThemeId, this.ThemeName,

                        this.Keys, archiveMaps);



                    //未使用的钥匙标记

                    for (int i = 0; i < Keys.Count; i++)

                    {

                        // Every key starts as used; each archived entry then turns exactly one
                        // back to unused.
                        Keys[i].State = KeyState.Used;

                    }

                    if (usedKeys != null && usedKeys.Count > 0)

                    {

                        for (int i = 0; i < usedKeys.Count; i++)

                        {

                            //更新未使用钥匙的状态

                            UpdateKeyUnusedState(usedKeys[i]);

                        }

                    }



                }

            }          

        }



        /// <summary>
        /// Flips the first Used key whose unit ids equal the entry. With keys A, A, B and an
        /// archive that lists A once, the first A becomes Unused while the second A and B stay
        /// Used, so duplicate words are restored by count.
        /// </summary>
        private void UpdateKeyUnusedState(int[] unusedKey)

        {

            //查找并标记未使用的钥匙 

            for (int i = 0; i < Keys.Count; i++)

            {

                if (WordMJTools.CheckUnitIdArrayEqual(unusedKey, Keys[i].UnitIds))

                {

                    if (Keys[i].State == KeyState.Used)

                    {

                        Keys[i].State = KeyState.Unused;

                        return;

                    }

                }

            }

        }



        /// <summary>

        /// 提示所有钥匙对应当前地图中的对象

        /// </summary>

        /// <returns></returns>

        public List<ContentInfo[]> SuperHint()

        {

            return gameController.SuperHint();

        }



        public List<ContentInfo[]> Hint()

        {

            return gameController.Hint();

        }

        /// <summary>

        /// 点击使用一个钥匙

        /// </summary>

        /// <param name="tileInfos"></param>

        /// <returns></returns>

        public bool UseKey(TileInfo[] tileInfos)

        {

            return gameController.UseKey(tileInfos);

        }



        /// <summary>

        /// 重置地图

        /// </summary>

        /// <param name="shuffleNoKeyRateMin">随机洗牌最低死亡系数</param>

        /// <param name="shuffleNoKeyRateMax">随机洗牌最高死亡系数</param>

        /// <param name="shuffleCount">随机洗牌最大打乱次数</param>

        public void ResetMap(float shuffleNoKeyRateMin, float shuffleNoKeyRateMax, int shuffleCount)

        {

            gameController.ShuffleByTemplate(shuffleNoKeyRateMin, shuffleNoKeyRateMax, shuffleCount);

        }



        /// <summary>

        /// 洗牌

        /// </summary>

        public void Shuffle(float shuffleNoKeyRateMin, float shuffleNoKeyRateMax, int shuffleCount)

        {

            gameController.Shuffle(shuffleNoKeyRateMin, shuffleNoKeyRateMax, shuffleCount);

        }



        /// <summary>

        /// 尝试使用钥匙并将该内容删除，使用成功返回true表示游戏通关，失败返回false，两种情况均不做游戏结束处理

        /// </summary>

        public bool TryUseKey(TileInfo[] keyTiles)

        {

            return gameController.TryUseKey(keyTiles);

        }



        /// <summary>

        /// 获取当前玩家进度

        /// </summary>

        /// <returns></returns>

        public string GetDataString()

        {

            StringBuilder archiveStringBuilder = new StringBuilder();

            // This layout must match LoadArchive: the id first, then '#'-separated content and
            // keys.
            archiveStringBuilder.Append(this.Id.ToString());

            //地图内容 aLevelId#gLevelContent#gUnusedKeys

            archiveStringBuilder.Append("#" + WordMJTools.ConvertLevelContentToString(gameController.CurrentMapInfo.CurrentMapContentList));



            //未使用的钥匙

            List<int[]> unusedKey = new List<int[]>();

            // Only unused keys are saved; LoadArchive treats every key not listed as used.
            if (gameController.CurrentMapInfo.Keys != null && gameController.CurrentMapInfo.Keys.Count > 0)

            {

                for (int i = 0; i < gameController.CurrentMapInfo.Keys.Count; i++)

                {

                    if (gameController.CurrentMapInfo.Keys[i].State == KeyState.Unused)

                    {

                        unusedKey.Add(gameController.CurrentMapInfo.Keys[i].UnitIds);

                    }

                }

            }       



            archiveStringBuilder.Append("#" + WordMJTools.ConvertLevelKeyToString(unusedKey));



            return archiveStringBuilder.ToString();

        }



        /// <summary>

        /// 获取地图解析信息

        /// </summary>

        /// <returns></returns>

        public MapAnalyticsResult GetMapAnalytics()

        {

            return gameController.GetMapAnalytics();

        }



        /// <summary>

        /// 回退步骤

        /// </summary>

        /// <returns></returns>

        public bool GoBack()

        {

            return gameController.GoBack();

        }



        /// <summary>

        /// 获取当前一个状态下的关卡对象实

        /// </summary>

        /// <returns></returns>

        public object Clone()

        {

            // The new level gets its own controller built from copies, so playing the clone leaves
            // this level's board and keys alone.
            LevelData levelData = new LevelData();

            levelData.Id = this.Id;

            levelData.MapX = this.MapX;

            levelData.MapY = this.MapY;

            levelData.MapId = this.MapId;

            levelData.SortId = this.SortId;

            levelData.ThemeId = this.ThemeId;

            levelData.ThemeName = this.ThemeName;

            levelData.gameController = new WordMJ.WordMJController();



            List<ContentInfo > newMap = new List<ContentInfo>();

            // A null Maps or Keys gives the clone an empty list instead.
            if (this.Maps != null)

            {

                for (int i = 0; i < this.Maps.Count; i++)

                {

                    newMap.Add((ContentInfo)this.Maps[i].Clone());

                }

            }

            List<KeyInfo > newKey = new List<KeyInfo>();

            if (this.Keys != null)

            {

                for (int i = 0; i < this.Keys.Count; i++)

                {

                    newKey.Add((KeyInfo)this.Keys[i].Clone());

                }

            }



            levelData.gameController.Init(levelData.MapX, levelData.MapY, levelData.MapId, levelData.Id, levelData.ThemeId,

                levelData.ThemeName, newKey, newMap);



            return levelData;

        }



    }

}
