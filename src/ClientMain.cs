using KBEngine;

/// <summary>
/// 客户端主函数
/// </summary>
public class ClientMain : KBEMain
{
    public ClientMain() { }

    /// <summary>
    /// 插件初始化，设置事件
    /// </summary>
    public void Init()
    {
        // Events are installed before the engine is initialised, so handlers exist before any
        // engine callback fires.
        Debuger.Log("clientapp::start()");

        //签署监听事件接口
        installEvents();
        initKBEngine();
    }
}
