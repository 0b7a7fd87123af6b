using UnityEngine;

namespace SelbeRix.Utils
{
    public static class Debugger
    {
        /// <summary>
        /// Logs an error the developer should see.
        /// </summary>
        public static void LogDError(string message)
        {
            Debug.LogError(message);
        }
    }
}
