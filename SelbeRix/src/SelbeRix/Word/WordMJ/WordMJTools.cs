/*
 * Converts level data between JSON number arrays and in-memory forms, and compares and builds the
 * integer ids the word code uses. GetMaps and ConvertLevelContentToString use the same order of
 * the five fields, so content round-trips. GetKeysUnitIdsByJson also parses the map text, as a
 * list of int arrays.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace SelbeRix.Word.WordMJ
{
    /// <summary>
    /// Level text forms: keys as [[67,65,84],[68,79,71]], map contents as [[X,Y,UnitId,id,TypeId],...]
    /// and reverse key indexes as [1,3].
    /// </summary>
    public static class WordMJTools
    {
        public static List<int[]> GetKeysUnitIdsByJson(string json)
        {
            if (string.IsNullOrEmpty(json))
            {
                return new List<int[]>();
            }

            // Text that parses to null, such as "null", falls back to an empty list just like
            // empty text.
            return JsonConvert.DeserializeObject<List<int[]>>(json) ?? new List<int[]>();
        }

        public static string ConvertLevelKeyToString(List<int[]> keys)
        {
            return JsonConvert.SerializeObject(keys);
        }

        public static List<ContentInfo> GetMaps(string json)
        {
            List<ContentInfo> maps = new List<ContentInfo>();
            foreach (int[] item in GetKeysUnitIdsByJson(json))
            {
                // Each item needs at least five numbers, in the order X, Y, UnitId, id, TypeId; a
                // shorter item throws an IndexOutOfRangeException.
                maps.Add(new ContentInfo() {X = item[0], Y = item[1], UnitId = item[2], id = item[3], TypeId = item[4]});
            }

            return maps;
        }

        public static string ConvertLevelContentToString(List<ContentInfo> maps)
        {
            List<int[]> items = new List<int[]>();
            foreach (ContentInfo content in maps)
            {
                items.Add(new int[] {content.X, content.Y, content.UnitId, content.id, content.TypeId});
            }

            return JsonConvert.SerializeObject(items);
        }

        public static List<int> GetReverseIntListByJson(string json)
        {
            if (string.IsNullOrEmpty(json))
            {
                return new List<int>();
            }

            // Null or empty text, and text that parses to null, give an empty list.
            return JsonConvert.DeserializeObject<List<int>>(json) ?? new List<int>();
        }

        public static bool CheckIntInArray(List<int> list, int value)
        {
            // A null list counts as containing nothing.
            return list != null && list.Contains(value);
        }

        /// <summary>
        /// Same length and the same values in the same order.
        /// </summary>
        public static bool CheckUnitIdArrayEqual(int[] a, int[] b)
        {
            // Two nulls are not equal here, and neither are arrays of different lengths.
            if (a == null || b == null || a.Length != b.Length)
            {
                return false;
            }

            for (int i = 0; i < a.Length; i++)
            {
                if (a[i] != b[i])
                {
                    return false;
                }
            }

            return true;
        }

        public static int[] GetUnitIdArray(ContentInfo[] contents)
        {
            int[] unitIds = new int[contents.Length];
            for (int i = 0; i < contents.Length; i++)
            {
                // Keeps the contents' order, so a chain read in reverse gives the reversed ids.
                unitIds[i] = contents[i].UnitId;
            }

            return unitIds;
        }

        /// <summary>
        /// (wordIndex + 1) * 1000 + charIndex, so the word index reads back as id / 1000 - 1.
        /// </summary>
        public static int GetContentId(int wordIndex, int charIndex)
        {
            // Word 2, letter 5 gives 3005, and 3005 / 1000 - 1 = 2. The word index only reads back
            // while charIndex stays under 1000.
            return (wordIndex + 1) * 1000 + charIndex;
        }
    }
}
