/*
 * Loads a comma-separated text resource once into a dictionary keyed by its first column, then
 * answers whether a word is in that table. The static constructor runs Init before any member is
 * first used, so CheckExtraWord sees the loaded table. IsLoad turns true only when at least one
 * row was read.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace SelbeRix.Word.DB
{
    /// <summary>
    /// 额外单词检测
    /// </summary>  
    public static class ExtraWordDB
    {
        private const string ANSWER_WORD_PATH = "HiWordData/ExtraWordDB";
        private static Dictionary<string, int> wordDic;

        public static bool IsLoad;

        /// <summary>  
        /// 初始化  
        /// </summary>  
        static ExtraWordDB()
        {
            wordDic = null;
            IsLoad = false;
            Init();
        }

        // 初始化
        public static void Init()
        {
            if (wordDic == null)
            {
                wordDic = new Dictionary<string, int>();
                TextAsset textAsset = Resources.Load<TextAsset>(ANSWER_WORD_PATH);
                string content = textAsset.text;
                string[] contents = content.Split(new char[] {'\n', '\r'}, StringSplitOptions.RemoveEmptyEntries);
                // Starts at 1 to skip the header row. If a key appears twice, the first value is
                // kept. A row without a comma, or with a non-numeric second column, throws from
                // partStr[1] or int.Parse.
                for (int i = 1; i < contents.Length; i++)
                {
                    var partStr = contents[i].Split(new char[] {','});
                    if (!wordDic.ContainsKey(partStr[0]))
                        wordDic.Add(partStr[0], int.Parse(partStr[1]));
                }

                if (wordDic != null && wordDic.Count > 0)
                {
                    IsLoad = true;
                    Debug.Log("ExtraWord DB load " + wordDic.Count);
                }
                else
                {
                    Debug.Log("ExtraWord DB load error");
                }
            }
        }

        public static bool CheckExtraWord(string word)
        {
            if (!string.IsNullOrEmpty(word))
            {
                // The input is trimmed and upper-cased before the lookup, and the default string
                // comparer is case-sensitive, so stored keys must already be upper case to match.
                // For example, " cat " is looked up as "CAT".
                if (wordDic != null && wordDic.ContainsKey(word.Trim().ToUpper()))
                {
                    return true;
                }
            }

            return false;
        }
    }
}
