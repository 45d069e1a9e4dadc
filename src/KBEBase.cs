/// <summary>
/// 服务器消息子系统基类：KBEMgr 创建各子系统后调用 InstallEvents 注册各自的回调。
/// </summary>
public class KBEBase
{
    public virtual void InstallEvents()
    {
    }
}
