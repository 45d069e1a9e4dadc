using UnityEngine;

/// <summary>
/// 日志开关：EnableLog 关闭时 Log 和 LogError 都不输出。
/// </summary>
public static class Debuger
{
    public static bool EnableLog = true;

    public static void Log(object message)
    {
        if (EnableLog)
        {
            Debug.Log(message);
        }
    }

    public static void LogError(object message)
    {
        if (EnableLog)
        {
            Debug.LogError(message);
        }
    }
}
