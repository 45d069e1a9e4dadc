/// <summary>
/// 断线通知：比赛中的角色控制器订阅 onDisableConnect，GameSystem 收到断线时触发。
/// </summary>
public static class GameControl
{
    public delegate void OnDisableConnectEvent();
    public static event OnDisableConnectEvent onDisableConnect;

    public static void OnTriggerOnDisableConnect()
    {
        if (onDisableConnect != null)
        {
            onDisableConnect();
        }
    }
}
