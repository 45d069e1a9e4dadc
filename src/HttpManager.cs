/*
 * A coroutine around WWW that the caller runs with StartCoroutine. onFinish runs once: with the
 * WWW on success, or with null after the error is logged.
 */
using System;
using System.Collections;
using UnityEngine;

public static class HttpManager
{
    /// <summary>
    /// 请求 url，完成后回调：成功时传入 WWW，失败时传入 null。
    /// </summary>
    public static IEnumerator RequestURL(string url, Action<WWW> onFinish)
    {
        WWW www = new WWW(url);
        yield return www;
        if (www.error == null)
        {
            onFinish(www);
        }
        else
        {
            Debuger.LogError("RequestURL " + url + " error : " + www.error);
            onFinish(null);
        }
    }
}
