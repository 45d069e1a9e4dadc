/// <summary>
/// 断线通知：比赛中的角色控制器订阅 onDisableConnect，GameSystem 收到断线时触发；
/// 同时打开 KBEMgr 的断线面板，开始检测网络和重连（KBEMgr.ShowOffline）。
/// </summary>
public static class GameControl
{
    public delegate void OnDisableConnectEvent();
    public static event OnDisableConnectEvent onDisableConnect;

    /// <summary>
    /// Subscribers run before the offline panel opens; with none, only the panel is shown.
    /// </summary>
    public static void OnTriggerOnDisableConnect()
    {
        if (onDisableConnect != null)
        {
            onDisableConnect();
        }
        MonoSingleton<KBEMgr>.Instance.ShowOffline();
    }
}
