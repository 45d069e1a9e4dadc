/*
 * Tracks which chat tab is selected and lights its button, and each set of panelState makes
 * ChatControl rebuild its list. Tab presses are refused with a hint when the room or friend tab
 * cannot be used yet. Choosing a friend elsewhere sets ChatControl's target, switches to the
 * friend tab, slides the panel in if needed and calls ChatControl.OpenPanel.
 */
using UnityEngine;

/// <summary>
/// 聊天面板：世界 / 房间 / 好友私聊三个页签。面板的滑入滑出由同一物体上的 PanelOnOffMove 负责，
/// 内容由 ChatControl 按 panelState 显示。进出房间时 RoomPlayerManager 切换页签；
/// 在好友列表或玩家信息里点"聊天"时打开面板并切到和这个好友的私聊。
/// </summary>
public class ChatPanelManager : MonoBehaviour
{
	public static ChatPanelManager instance;

	public tk2dUIItem[] panelSwitchBtns;	//页签按钮，下标就是 ChatPanelState 的值

	private ChatPanelState _panelState = ChatPanelState.WorldChat;
	/// <summary>
	/// 切换页签：按钮状态跟着变，聊天记录重新显示
	/// </summary>
	public ChatPanelState panelState
	{
		get
		{
			return _panelState;
		}
		set
		{
			// The setter refreshes even when the value is unchanged, and it needs
			// ChatControl.instance to exist.
			_panelState = value;
			SwitchBtn();
			ChatControl.instance.FreshChatList();
		}
	}

	void Awake()
	{
		instance = this;
	}

	void OnEnable()
	{
		FriendManager.SelectFriend += SelectFriend;
		for (int i = 0; i < panelSwitchBtns.Length; i++)
		{
			panelSwitchBtns[i].OnDownUIItem += PanelSwitchBtnClick;
		}
	}

	void OnDisable()
	{
		FriendManager.SelectFriend -= SelectFriend;
		for (int i = 0; i < panelSwitchBtns.Length; i++)
		{
			panelSwitchBtns[i].OnDownUIItem -= PanelSwitchBtnClick;
		}
	}

	void Start()
	{
		SwitchBtn();
	}

	void PanelSwitchBtnClick(tk2dUIItem btn)
	{
		for (int i = 0; i < panelSwitchBtns.Length; i++)
		{
			if (btn != panelSwitchBtns[i])
			{
				continue;
			}
			// The button's array index is the tab value, so the button order must match
			// ChatPanelState.
			ChatPanelState state = (ChatPanelState)i;
			if (state == ChatPanelState.RoomChat && !ChatControl.instance.IsInRoom)
			{
				UIHintManager.instance.CreateHint("您还未进入房间！");
				return;
			}
			if (state == ChatPanelState.FriendChat && !ChatControl.instance.HasFriendTarget)
			{
				UIHintManager.instance.CreateHint("请先在好友列表中选择聊天对象！");
				return;
			}
			// Pressing the tab that is already selected changes nothing; otherwise OpenPanel
			// clears the unread count and may request offline notes.
			if (state != _panelState)
			{
				UISoundMgr.instance.PlayerBtnSound();
				panelState = state;
				ChatControl.instance.OpenPanel();
			}
			return;
		}
	}

	//选中的页签亮起
	void SwitchBtn()
	{
		for (int i = 0; i < panelSwitchBtns.Length; i++)
		{
			panelSwitchBtns[i].GetComponent<tk2dSprite>().SetSprite(i == (int)_panelState ? "ChatSwitchBtn_1" : "ChatSwitchBtn_0");
		}
	}

	//和好友私聊（好友列表、玩家信息的聊天按钮）
	void SelectFriend(long friendDBID, string receiverName)
	{
		// The target is set before the tab switch so the refresh triggered by the setter already
		// lists this friend.
		ChatControl.instance.SetFriendTarget(friendDBID, receiverName);
		panelState = ChatPanelState.FriendChat;
		PanelOnOffMove panelMove = GetComponent<PanelOnOffMove>();
		if (!panelMove.isShowPanel)
		{
			panelMove.ShowPanel(true);
		}
		ChatControl.instance.OpenPanel();
	}
}
