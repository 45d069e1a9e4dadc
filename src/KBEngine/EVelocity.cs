namespace KBEngine
{
    /// <summary>
    /// 速度事件的种类（reqTriggerEvent 的 flag）：JumpFlat 是平地起跳，与主角跳跃时发送的 flag 1 相同。
    /// </summary>
    public enum EVelocity
    {
        JumpFlat = 1,   //起跳
    }
}
