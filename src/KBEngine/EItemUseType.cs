namespace KBEngine
{
    /// <summary>
    /// 道具事件的种类（reqTriggerEvent 的 flag）：UsePet 召唤宠物，与主角召唤宠物时发送的 flag 0 相同。
    /// </summary>
    public enum EItemUseType
    {
        UsePet = 0,     //使用宠物
    }
}
