public static class ConstTools
{
    /// <summary>
    /// 场景编号，AutoCtrl.SetScene 按它选择自动测试流程。
    /// </summary>
    public static class Scene_Name
    {
        public const int LOGIN_SCENE = 0;
    }
}
