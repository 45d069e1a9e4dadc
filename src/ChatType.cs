/// <summary>
/// 服务器聊天频道（onShowText 的 channel 和 reqSendMessage 的 channel 参数）。
/// 世界、房间频道的 sender 为 "名字,dbid"；系统频道是滚动公告。
/// </summary>
public enum ChatType
{
	SYSCHAT_WORLD,	//世界
	SYSCHAT_ROOM,	//房间
	SYSCHAT_SYSTEM,	//系统公告
}
