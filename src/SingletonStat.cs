/*
 * Keeps one static set of DestroyInstance delegates, storing duplicates once.
 */
using System.Collections.Generic;

public class SingletonStat
{
    public delegate void DestroyInstance();
    //单例列表
    public static HashSet<DestroyInstance> DestroyInstanceDelegate = new HashSet<DestroyInstance>();
}
