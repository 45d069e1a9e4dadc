/*
 * Instance resolves in order: the cached field, an existing component found in the scene, or a new
 * GameObject named after the type; whichever is picked is kept across scene loads.
 */
using UnityEngine;

/// <summary>
/// 单例组件基类：第一次访问 Instance 时在场景里查找，找不到就新建一个以类名命名的物体挂上该组件，
/// 并且跨场景保留（SDK 回调按物体名 "LORVOTEC" 找到它）。
/// </summary>
public class MonoSingleton<T> : MonoBehaviour where T : MonoSingleton<T>
{
    private static T instance;

    public static T Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<T>();
                if (instance == null)
                {
                    GameObject go = new GameObject(typeof(T).Name);
                    instance = go.AddComponent<T>();
                }
                DontDestroyOnLoad(instance.gameObject);
            }
            return instance;
        }
    }
}
