/// <summary>
/// 一条好友申请：申请人的名字、dbid 和等级，保存在 FriendSystem.friendApplyList 里。
/// </summary>
public class FriendApplyData
{
	public string name;
	public long dbID;
	public int level;
}
