/*
 * Extension helpers for Unity UI objects: stretching a RectTransform over its parent, and getting
 * a component or adding it when missing.
 */
using UnityEngine;

namespace SelbeRix.UI
{
    public static class UIExtensions
    {
        /// <summary>
        /// Stretches the rect to fill its parent.
        /// </summary>
        public static void ToFull(this RectTransform rt)
        {
            rt.anchorMin = Vector2.zero;
            rt.anchorMax = Vector2.one;
            rt.offsetMin = Vector2.zero;
            rt.offsetMax = Vector2.zero;
            // Zeroing the local position puts the rect back in its parent's plane as well as
            // filling it.
            rt.localPosition = Vector3.zero;
        }

        public static T GetAddComponent<T>(this GameObject go) where T : Component
        {
            T component = go.GetComponent<T>();
            // Reuses an existing component, so repeated calls never add a second one.
            return component != null ? component : go.AddComponent<T>();
        }
    }
}
