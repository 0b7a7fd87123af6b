/*
 * Serializable records describing the level catalogue. LevelList holds the game name, word-library
 * version, creation time, an update message and the list of levels. LevelInfoJson holds one level
 * parsed from a string array.
 */
using System;

using System.Collections.Generic;



namespace SelbeRix.Word

{

    /// <summary>

    /// 关卡列表和词库版次号,程序员使用，序列化到.bytes文件中，供SDK获取

    /// </summary>

    [Serializable]

    public class LevelList

    {

        public string GameName = "WordTown";

        /// <summary>

        /// 词库SDKD大版次号

        /// </summary>

        public string Version = "1.0.3";



        /// <summary>
        /// Set when the object is constructed, in the current culture's date format.
        /// </summary>
        public string CreateTime = DateTime.Now.ToString();



        public string UpdateMessage = "";



        /// <summary>

        /// 关卡列表

        /// </summary>

        public List<LevelInfoJson> levelList = new List<LevelInfoJson>();

    }



    /// <summary>

    /// 关卡信息列表：包含主题，子id，大小、字符串信息

    /// </summary>

    [Serializable]

    public class LevelInfoJson

    {

        public LevelInfoJson() { }

        public LevelInfoJson(string[] info)

        {

            // A null or empty array leaves every field at its default. Otherwise positions 0 to 7
            // are required: id, theme id, theme name, width, height, map id, contents and keys.
            // Fewer throw IndexOutOfRangeException, and non-numbers make int.Parse throw.
            if (info != null && info.Length > 0)

            {

                this.Id = int.Parse(info[0]);

                this.ThemeId = int.Parse(info[1]);

                this.ThemeName = info[2];

                this.MapX = int.Parse(info[3]);

                this.MapY = int.Parse(info[4]);

                this.MapId = int.Parse(info[5]);

                // Underscores become commas; for example, 1_2_3 becomes 1,2,3.
                this.LevelMapContents = info[6].Replace("_", ",");

                this.LevelKeyContentIds = info[7].Replace("_", ",");

                // The ninth value is optional and trimmed; when it is missing, ReverseKeyIndex is
                // an empty string.
                if (info.Length < 9)

                {

                    this.ReverseKeyIndex = "";

                }

                else

                {

                    this.ReverseKeyIndex = info[8].Trim();

                }

            }

        }



        /// <summary>

        /// 关卡编号

        /// </summary>

        public int Id;

        public int MapX;

        public int MapY;

        public int MapId;

        /// <summary>

        /// 主题标号

        /// </summary>

        public int ThemeId;

        /// <summary>

        /// 主题名

        /// </summary>

        public string ThemeName;

        /// <summary>

        ///  地图上出现的单词

        /// </summary>

        public string LevelMapContents;

        /// <summary>

        /// 单词签上都是哪几个KeyID

        /// </summary>

        public string LevelKeyContentIds;



        public string ReverseKeyIndex;

    }



}
