/*
 * Reads an encrypted level resource, decrypts it to JSON and turns each entry into a LevelData
 * kept in LevelDataList. GetLevelInfo then looks levels up by id. ReLoad must run before
 * GetLevelInfo can return anything. Each ReLoad replaces the list, and any failure during loading
 * is logged and leaves the list empty.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;

namespace SelbeRix.Word.DB
{
    /// <summary>
    /// 关卡地图数据
    /// </summary>  
    public static class WordDB
    {
        #region 关卡

        /// <summary>
        /// 关卡列Path
        /// </summary>
        public const string LevelDataDB_PATH = "WordGameData/LevelDataJson";

        /// <summary>
        /// 每日单词Path
        /// </summary>
        public const string DailyPuzzleDB_Path = "WordGameData/DailyPuzzleDataJson";

        /// <summary>
        /// 关卡原始json组
        /// </summary>
        public static LevelList LevelList;

        /// <summary>
        /// 关卡组
        /// </summary>
        public static List<LevelData> LevelDataList;


        /// <summary>
        /// 重新加载
        /// </summary>
        /// <param name="dataPath"></param>
        public static void ReLoad(string dataPath)
        {
            // Reset first, so a failed load leaves an empty list rather than the previous level
            // set.
            LevelDataList = new List<LevelData>();
            try
            {
                // A missing resource makes Resources.Load return null, so the .bytes access
                // throws, and the catch below logs it.
                byte[] buffer = Resources.Load<TextAsset>(dataPath).bytes;
                string levelStr = Encoding.UTF8.GetString(buffer);
                if (levelStr != null && !string.IsNullOrEmpty(levelStr))
                {
                    var levelContent = EncryptScript.DecryptByKey(levelStr, EncryptScript.DefaultKey);
                    LevelList = JsonUtility.FromJson<LevelList>(levelContent);
                    // LevelList keeps the raw parsed JSON alongside the converted list, and both
                    // are replaced only on success.
                    LevelDataList = GetLevelDataList(LevelList);
                }
            }
            catch (Exception ex)
            {
                Debug.Log("Error:" + ex.ToString());
            }
        }

        /// <summary>
        /// Json转LevelData
        /// </summary>
        /// <param name="levelList"></param>
        /// <returns></returns>
        public static List<LevelData> GetLevelDataList(LevelList levelList)
        {
            List<LevelData> dataList = new List<LevelData>();
            for (int i = 0; i < levelList.levelList.Count; i++)
            {
                var jsonData = levelList.levelList[i];
                var gameData = GetLevelData(jsonData);
                dataList.Add(gameData);
            }

            return dataList;
        }

        public static LevelData GetLevelData(LevelInfoJson levelJson)
        {
            LevelData levelData = new LevelData();
            var keysList = WordMJ.WordMJTools.GetKeysUnitIdsByJson(levelJson.LevelKeyContentIds);
            var reverseKeys = WordMJ.WordMJTools.GetReverseIntListByJson(levelJson.ReverseKeyIndex);
            List<KeyInfo> keyInfoList = new List<KeyInfo>();
            for (int i = 0; i < keysList.Count; i++)
            {
                KeyInfo keyInfo = new KeyInfo();
                // Index is the key's position in the parsed key list, and every key starts Unused.
                keyInfo.Index = i;
                keyInfo.UnitIds = keysList[i];
                keyInfo.State = KeyState.Unused;
                keyInfo.IsReverse = WordMJ.WordMJTools.CheckIntInArray(reverseKeys, i);
                keyInfoList.Add(keyInfo);
            }

            levelData.Init(levelJson.MapX, levelJson.MapY, levelJson.MapId, levelJson.Id, levelJson.ThemeId,
                levelJson.ThemeName, keyInfoList, WordMJ.WordMJTools.GetMaps(levelJson.LevelMapContents));
            return levelData;
        }

        //根据关卡id获取详细数据
        public static LevelData GetLevelInfo(int levelId)
        {
            if (LevelDataList != null)
            {
                try
                {
                    // SingleOrDefault throws when two levels share the id, and the catch turns
                    // that into null. It also gives null when no level matches.
                    var data = LevelDataList.SingleOrDefault(t => t.Id == levelId);

                    if (data != null)
                    {
                        // Hands out the result of Clone, not the cached LevelData itself.
                        return (LevelData) data.Clone();
                    }
                }
                catch (Exception)
                {
                    return null;
                }
            }

            return null;
        }

        #endregion
    }
}
