/// <summary>
/// 单例模式
/// 适用场景：当但一实例存在线导致系统的行为异常时，才可以使用
/// 该对象必须主动在清楚工作，才可以删除实例，否则会造成实例无效。
/// </summary>


public class Singleton<T> where T:class ,new()
{
    /// <summary>
    /// One instance per T, shared by every caller; it stays null until Instance is first read.
    /// </summary>
    private static T instance= null ;

    protected Singleton() { }

    public static void DestroyInstance()
    {
        // Only clears the reference; the next Instance read builds a fresh T.
        instance = null;
    }

    public static T Instance
    {
        get
        {
            if (instance == null)
			{
				instance = new T();
			}
            return instance;
        }
    }
    
    /// <summary>
    /// 是否已经被实例化
    /// </summary>
    /// <returns></returns>
    public static bool IsValidate()
    {
        return instance != null;
    }
}
