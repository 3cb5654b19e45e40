/*
 * Hands error messages unchanged to Unity's Debug.LogError.
 */
using UnityEngine;

namespace Common
{
    /// <summary>
    /// ログ出力
    /// </summary>
    public static class DebugLog
    {
        public static void LogError(object message) => Debug.LogError(message);
    }
}
