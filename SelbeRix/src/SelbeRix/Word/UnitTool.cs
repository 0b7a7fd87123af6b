/*
 * Static helpers that load Unity resources, parse a JSON text resource into an object, split and
 * join strings, and merge lists. GetEntityByPath depends on ResourcesLoad, which logs an error and
 * returns null for a missing resource. In that case the following .text access throws
 * NullReferenceException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;

namespace SelbeRix.Word
{
    public class UnitTool
    {
        public static string LEVELLIST_PATH = "HiWordData/LevelDB";


        public static T GetEntityByPath<T>(string filePath) where T : new()
        {
            TextAsset textAsset = ResourcesLoad<TextAsset>(filePath);
            // Json 转换为 Model 类
            return JsonUtility.FromJson<T>(textAsset.text);
        }


        public static T ResourcesLoad<T>(string resPath) where T : UnityEngine.Object
        {
            T resource = Resources.Load<T>(resPath);
            // UnityEngine.Object's bool conversion is false both for null and for a destroyed
            // object, so both take the error branch.
            if (resource)
            {
                return resource;
            }
            else
            {
                Debug.LogError(string.Format("error: no have the resource! Path：{0}  ", resPath));
                return default(T);
            }
        }

        /// <summary>
        /// Null or empty input gives null, not an empty list. Otherwise every piece is kept,
        /// including empty ones, so "a,,b" split on ',' gives a, an empty string and b.
        /// </summary>
        public static List<string> StringConvertToList(string content, char splitChar)
        {
            if (!string.IsNullOrEmpty(content))
            {
                List<string> stringList = new List<string>();
                var tempList = content.Split(splitChar);
                for (int i = 0; i < tempList.Length; i++)
                {
                    stringList.Add(tempList[i]);
                }

                return stringList;
            }

            return null;
        }

        /*
         * 将一个list用指定符号连接起来
         */
        public static string ListConvertToString(List<string> list, char splitChar)
        {
            // A null or empty list gives null. The separator goes only between items, so a, b, c
            // with '|' gives "a|b|c".
            if (list != null && list.Count > 0)
            {
                StringBuilder content = new StringBuilder();
                for (int i = 0; i < list.Count; i++)
                {
                    content.Append(list[i]);
                    if (i < list.Count - 1)
                    {
                        content.Append(splitChar);
                    }
                }

                return content.ToString();
            }

            return null;
        }

        public static List<T> ListMerge<T>(List<T> aList, List<T> bList)
        {
            // Union keeps aList's order, then appends the items from bList not already seen. It
            // drops duplicates in either list by default equality.
            return aList.Union(bList).ToList();
        }
    }
}
