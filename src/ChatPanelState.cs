/// <summary>
/// 聊天面板当前显示的页签：世界聊天、房间聊天、好友私聊。值也是 ChatPanelManager.panelSwitchBtns 的下标。
/// </summary>
public enum ChatPanelState
{
	WorldChat,	//世界
	RoomChat,	//房间（只在房间里可用）
	FriendChat,	//好友私聊（选了好友才可用）
}
