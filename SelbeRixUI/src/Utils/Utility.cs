using UnityEngine;

namespace SelbeRix.Utils
{
    public static class Utility
    {
        /// <summary>
        /// Detaches every child at once and destroys it at the end of the frame.
        /// </summary>
        public static void RemoveAllChildren(Transform parent)
        {
            while (parent.childCount > 0)
            {
                Transform child = parent.GetChild(0);
                child.SetParent(null);
                Object.Destroy(child.gameObject);
            }
        }
    }
}
