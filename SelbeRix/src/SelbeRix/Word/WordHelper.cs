namespace SelbeRix.Word
{
    public static class WordHelper
    {
        /// <summary>
        /// One unit id a letter: the upper-case letter's character code, so "cat" gives 67, 65, 84.
        /// </summary>
        public static int[] GetUnitIdArray(string word)
        {
            string upper = word.ToUpper();
            int[] unitIds = new int[upper.Length];
            for (int i = 0; i < upper.Length; i++)
            {
                unitIds[i] = upper[i];
            }

            return unitIds;
        }
    }
}
