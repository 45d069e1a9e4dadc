/// <summary>
/// 发行渠道，LORVOTEC.InitChannel 按安卓层返回的渠道 GUID 选择。
/// </summary>
public enum ChannelID
{
    SYS,
    XIAOMI,
    UC,
    QIHOO,
    OPPO,
    MIGU,
}
