/// <summary>
/// 一项奖励：类型和数量。邮件附件、签到、活动礼包、抽奖、竞技奖励都用它，
/// 发放时由 GetAwardManager.ShowAward(list, true) 按类型交给对应的系统。
/// </summary>
public class Award
{
	public AwardType awardType;	//奖励类型
	public int awardNum;		//数量（物品类奖励为物品序号）
}
