/// <summary>
/// 活动类型编号（与 PrmDataSystem 的进度字段顺序一致）。
/// </summary>
public static class PrmPopType
{
    /// <summary>
    /// 充值活动，进度字段 buyDiamondValue。
    /// </summary>
    public const int Power = 2;

    /// <summary>
    /// 好友送礼活动，进度字段 giveGiftValue。
    /// </summary>
    public const int GiveGift = 3;
}
