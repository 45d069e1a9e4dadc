/*
 * Keeps the chat panel's contents in step with the tab chosen in ChatPanelManager and with the
 * messages that ChatSystem stores and announces. Update compares the panel's shown state with the
 * last frame's to open or close it, and OpenPanel and FreshChatList rebuild the visible lines from
 * the pooled line prefab. Each ReceiveMessage event can raise a bubble over a room seat, post a
 * friend hint, repaint the list or bump the unread dot, depending on channel, sender and panel
 * state. Sending goes through SendChatMessage, which checks that the current tab has a room or a
 * friend before calling ChatSystem.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 聊天面板的内容：按 ChatPanelManager 当前的页签显示聊天记录，输入框发送消息，
/// 在房间里时说话的人头上冒出聊天气泡（RoomChatBubble），戳一下也作为房间消息发出。
/// 面板收起时收到的别人的消息计入未读提示点，打开面板后清零。
/// </summary>
public class ChatControl : MonoBehaviour
{
	public static ChatControl instance;

	public UITextInput_zh chatInput;	//输入框
	public tk2dUIItem sendBtn;			//发送按钮
	public TextMesh chatTargetText;		//当前频道 / 私聊对象
	/// <summary>
	/// SendBtnClick cuts longer input to this many characters, so a 55-character message sends only
	/// its first 40.
	/// </summary>
	public int maxInputLength = 40;		//一条消息最多的字数

	//聊天记录
	public TextMesh chatLinePre;		//一条聊天记录
	public Transform chatContent;
	public UIScrollableArea_zh scroll;
	/// <summary>
	/// Lines spawned from the chatLinePre pool for the current list; FreshChatList recycles and
	/// clears them before it rebuilds.
	/// </summary>
	private List<TextMesh> chatLineList = new List<TextMesh>();
	/// <summary>
	/// Wrap width passed to Util_zh.TextHandle for each message.
	/// </summary>
	private int lineWidth = 300;		//记录的换行宽度
	/// <summary>
	/// Line k of the list sits at initY - k * lineHeight, so with these values the fourth row is at
	/// y = -0.9.
	/// </summary>
	private float lineHeight = 0.3f;	//一行的高度
	private float initY = 0f;			//第一行的位置
	/// <summary>
	/// FreshChatList only lets the list scroll once the wrapped row count is above this.
	/// </summary>
	private int visibleLineNum = 8;		//不滚动能显示的行数

	//房间聊天气泡
	public RoomChatBubble bubblePre;
	public Vector3 bubbleOffset = new Vector3(0.4f, 1.6f, -0.5f);//气泡相对房间角色的位置
	/// <summary>
	/// Indexed by room seat 0 to 3, the same index passed to RoomPlayerManager.GetRoomPlayerObj;
	/// each seat holds at most one live bubble.
	/// </summary>
	private RoomChatBubble[] roomBubbles = new RoomChatBubble[4];

	public Transform newMsgHint;		//未读消息提示点

	private Color worldColor = Color.white;
	private Color roomColor = new Color(0.39f, 0.82f, 0.96f);
	private Color friendColor = new Color(1f, 0.6f, 0.96f);
	private Color myColor = new Color(1f, 0.8f, 0.3f);

	private bool isInRoom;
	private long friendDBID;			//私聊对象，0 表示还没选
	private string friendName;
	/// <summary>
	/// Shown state from the previous Update, used to react only when the panel changes between
	/// hidden and shown.
	/// </summary>
	private bool wasPanelShow;

	private int unreadNum;
	/// <summary>
	/// Write-only: reads use unreadNum directly, and any negative value is stored as 0 before the
	/// hint dot is updated.
	/// </summary>
	int UnreadNum
	{
		set
		{
			if (value < 0)
			{
				value = 0;
			}
			unreadNum = value;
			newMsgHint.GetComponent<NewMsgHintDot>().ValueOfMsg = unreadNum;
		}
	}

	public bool IsInRoom
	{
		get
		{
			return isInRoom;
		}
	}

	public bool HasFriendTarget
	{
		get
		{
			return friendDBID != 0;
		}
	}

	void Awake()
	{
		instance = this;
		// The pool must exist before FreshChatList spawns lines, which Start and the event
		// handlers can trigger.
		chatLinePre.CreatePool();
	}

	void OnEnable()
	{
		// Each subscription here is undone in OnDisable, so a disabled panel gets no chat,
		// friend-deletion or click callbacks.
		ChatSystem.ReceiveMessage += ReceiveMessage;
		FriendSystem.DeleteFriend += onDeleteFriend;
		sendBtn.OnClick += SendBtnClick;
	}

	void OnDisable()
	{
		ChatSystem.ReceiveMessage -= ReceiveMessage;
		FriendSystem.DeleteFriend -= onDeleteFriend;
		sendBtn.OnClick -= SendBtnClick;
	}

	void Start()
	{
		UnreadNum = 0;
		FreshChatList();
	}

	void Update()
	{
		// 面板不管从哪里打开（主界面聊天按钮、滑动、选好友私聊）都在这里发现
		bool isShow = IsPanelShow();
		// Only a hidden-to-shown change calls OpenPanel, so however the panel slides in, unread is
		// cleared and the list refreshed once.
		if (isShow && !wasPanelShow)
		{
			OpenPanel();
		}
		else if (!isShow && wasPanelShow)
		{
			// Leaving the panel also closes the quick chat panel.
			QuickChatControl.instance.CloseQuickChatPanel();
		}
		wasPanelShow = isShow;
	}

	bool IsPanelShow()
	{
		return ChatPanelManager.instance.GetComponent<PanelOnOffMove>().isShowPanel;
	}

	/// <summary>
	/// 面板打开：清未读，刷新记录；私聊时向服务器取这个好友的离线消息
	/// </summary>
	public void OpenPanel()
	{
		// Marking the panel as shown here stops Update from calling OpenPanel a second time when a
		// caller opens it directly.
		wasPanelShow = true;
		UnreadNum = 0;
		FreshChatList();
		// Offline notes are requested only for the friend tab with a chosen friend; the replies
		// come back through ChatSystem.onReceiveMessageFromFriend.
		if (ChatPanelManager.instance.panelState == ChatPanelState.FriendChat && friendDBID != 0)
		{
			MonoSingleton<KBEMgr>.Instance.reqFriendReadNote(friendDBID);
		}
	}

	/// <summary>
	/// 进入或离开房间：房间聊天从头开始，气泡清掉
	/// </summary>
	public void EnterOrLeaveRoom(bool isEnter)
	{
		isInRoom = isEnter;
		// Room history is emptied on both entering and leaving, so the room tab never shows
		// another room's lines.
		ChatSystem.ClearRoomMessage();
		for (int i = 0; i < roomBubbles.Length; i++)
		{
			// Destroys the bubble objects and clears every seat slot.
			if (roomBubbles[i] != null)
			{
				Destroy(roomBubbles[i].gameObject);
			}
			roomBubbles[i] = null;
		}
		FreshChatList();
	}

	/// <summary>
	/// 戳一下：":/CC_" + 被戳的位置 + 动作 + 点击部位，发到房间频道，房间里每个人（包括自己）收到后播放
	/// </summary>
	public void CharacterClickSend(string clickStr)
	{
		// Outside a room a poke is dropped without a hint.
		if (!isInRoom)
		{
			return;
		}
		ChatSystem.SendRoomMessage(clickStr);
	}

	/// <summary>
	/// 选定私聊的好友
	/// </summary>
	public void SetFriendTarget(long dbid, string name)
	{
		friendDBID = dbid;
		friendName = name;
	}

	/// <summary>
	/// 发到当前页签的频道，发不出去时提示并返回 false
	/// </summary>
	public bool SendChatMessage(string message)
	{
		switch (ChatPanelManager.instance.panelState)
		{
		case ChatPanelState.WorldChat:
			ChatSystem.SendWorldMessage(message);
			return true;
		case ChatPanelState.RoomChat:
			// A room tab without a room, or a friend tab without a friend, shows a hint and
			// returns false so the caller keeps the typed text.
			if (!isInRoom)
			{
				UIHintManager.instance.CreateHint("您还未进入房间！");
				return false;
			}
			ChatSystem.SendRoomMessage(message);
			return true;
		case ChatPanelState.FriendChat:
			if (friendDBID == 0)
			{
				UIHintManager.instance.CreateHint("请先在好友列表中选择聊天对象！");
				return false;
			}
			ChatSystem.SendFriendMessage(friendDBID, message);
			return true;
		}
		// Any other tab value sends nothing.
		return false;
	}

	void SendBtnClick()
	{
		UISoundMgr.instance.PlayerBtnSound();
		// Whitespace-only input becomes empty after Trim and is rejected with a hint.
		string message = chatInput.inputLabel.text.Trim();
		if (message == string.Empty)
		{
			UIHintManager.instance.CreateHint("请输入聊天内容！");
			return;
		}
		if (message.Length > maxInputLength)
		{
			message = message.Substring(0, maxInputLength);
		}
		// The input box is cleared only when the send went out, so a rejected message stays for
		// editing.
		if (SendChatMessage(message))
		{
			chatInput.inputLabel.text = string.Empty;
		}
	}

	void ReceiveMessage(ChatSystem.ChatMsg msg)
	{
		if (msg.channel == ChatPanelState.RoomChat)
		{
			// Room messages get a bubble whichever tab is open, including the sender's own echo.
			ShowRoomBubble(msg);
		}
		if (msg.channel == ChatPanelState.FriendChat && !msg.isMine)
		{
			// 还没选私聊对象时，最近给自己发消息的好友就是私聊对象
			if (friendDBID == 0)
			{
				SetFriendTarget(msg.friendDBID, msg.senderName);
			}
			// A friend hint is posted unless the panel is already showing this sender's
			// conversation.
			if (!IsPanelShow() || ChatPanelManager.instance.panelState != ChatPanelState.FriendChat || friendDBID != msg.friendDBID)
			{
				MsgHintManager.instance.CreateMsg("好友 " + msg.senderName + " 给您发来了消息", msg.senderName);
			}
		}

		// Only a message that belongs to the list on screen causes a rebuild.
		if (IsShowing(msg))
		{
			FreshChatList();
		}
		// The unread dot counts other people's messages on every channel while the panel is
		// hidden.
		if (!msg.isMine && !IsPanelShow())
		{
			UnreadNum = unreadNum + 1;
		}
	}

	/// <summary>
	/// True when the message's channel is the current tab and, for room or friend, a room is joined
	/// or the message's friend is the chosen one.
	/// </summary>
	bool IsShowing(ChatSystem.ChatMsg msg)
	{
		ChatPanelState state = ChatPanelManager.instance.panelState;
		if (msg.channel != state)
		{
			return false;
		}
		if (state == ChatPanelState.RoomChat)
		{
			return isInRoom;
		}
		if (state == ChatPanelState.FriendChat)
		{
			return msg.friendDBID == friendDBID;
		}
		return true;
	}

	void onDeleteFriend(string playerName, long dbID)
	{
		// Deleting some other friend leaves the target alone.
		if (dbID != friendDBID)
		{
			return;
		}
		SetFriendTarget(0, null);
		if (ChatPanelManager.instance.panelState == ChatPanelState.FriendChat)
		{
			// The friend tab needs a target, so losing it switches to world, and that setter
			// rebuilds the list.
			ChatPanelManager.instance.panelState = ChatPanelState.WorldChat;
		}
	}

	#region 聊天记录
	/// <summary>
	/// 按当前页签重新排出聊天记录，最新的在最下面并滚到底
	/// </summary>
	public void FreshChatList()
	{
		for (int i = 0; i < chatLineList.Count; i++)
		{
			chatLineList[i].Recycle();
		}
		chatLineList.Clear();

		ChatPanelState state = ChatPanelManager.instance.panelState;
		chatTargetText.text = GetTargetStr(state);

		List<ChatSystem.ChatMsg> msgList = null;
		// A tab that cannot be used yet gets no message list and shows only the target text.
		if (state == ChatPanelState.WorldChat || (state == ChatPanelState.RoomChat && isInRoom) || (state == ChatPanelState.FriendChat && friendDBID != 0))
		{
			msgList = ChatSystem.GetMsgList(state, friendDBID);
		}

		int lineNum = 0;
		if (msgList != null)
		{
			for (int i = 0; i < msgList.Count; i++)
			{
				TextMesh line = chatLinePre.Spawn();
				line.transform.SetParent(chatContent);
				line.transform.localScale = Vector3.one;
				line.transform.localPosition = new Vector3(0f, initY - lineNum * lineHeight, 0f);
				// TextHandle returns the wrapped text in slot 0 and its row count as a string in
				// slot 1; Max keeps each message at least one row.
				string[] tmpStrs = Util_zh.TextHandle(line, GetMsgStr(msgList[i]), lineWidth);
				line.text = tmpStrs[0];
				line.color = GetMsgColor(msgList[i]);
				lineNum += Mathf.Max(1, int.Parse(tmpStrs[1]));
				chatLineList.Add(line);
			}
		}

		//根据行数设置滑动范围，有超出时滚到最新一条
		if (lineNum > visibleLineNum)
		{
			// With 12 rows and 8 visible the length is (12 - 8) * 0.3 + 1 = 2.2 and the view moves
			// to the end; up to 8 rows it stays at 1.01 with value 0.
			scroll.ContentLength = (lineNum - visibleLineNum) * lineHeight + 1.0f;
			scroll.Value = 1f;
		}
		else
		{
			scroll.ContentLength = 1.01f;
			scroll.Value = 0f;
		}
	}

	string GetTargetStr(ChatPanelState state)
	{
		if (state == ChatPanelState.RoomChat)
		{
			return isInRoom ? "房间频道" : "您还未进入房间";
		}
		if (state == ChatPanelState.FriendChat)
		{
			return friendDBID != 0 ? "与 " + friendName + " 私聊" : "请在好友列表中选择聊天对象";
		}
		return "世界频道";
	}

	string GetMsgStr(ChatSystem.ChatMsg msg)
	{
		string name = msg.isMine ? "我" : msg.senderName;
		string content = DecodeContent(msg.content);
		if (msg.channel == ChatPanelState.WorldChat)
		{
			return "[世界]" + name + "：" + content;
		}
		if (msg.channel == ChatPanelState.RoomChat)
		{
			return "[房间]" + name + "：" + content;
		}
		return name + "：" + content;
	}

	Color GetMsgColor(ChatSystem.ChatMsg msg)
	{
		if (msg.isMine)
		{
			return myColor;
		}
		if (msg.channel == ChatPanelState.RoomChat)
		{
			return roomColor;
		}
		if (msg.channel == ChatPanelState.FriendChat)
		{
			return friendColor;
		}
		return worldColor;
	}

	/// <summary>
	/// 快捷语、表情、戳一下的编码换成记录里显示的文字（编码格式同 RoomChatBubble）
	/// </summary>
	string DecodeContent(string content)
	{
		// Seven characters is the shortest encoded form: a five-character header and two digits.
		if (content.Length < 7)
		{
			return content;
		}
		string headerStr = content.Substring(0, 5);
		int index;
		// For example ":/QW_03hi" shows quick word 3 followed by "hi"; an index outside the table
		// falls through to the raw text.
		if (headerStr == ":/QW_" && IsDigits(content, 5, 2))
		{
			index = int.Parse(content.Substring(5, 2));
			if (index < QuickChatControl.quickWordStr.Length)
			{
				return QuickChatControl.quickWordStr[index] + content.Substring(7);
			}
		}
		else if (headerStr == ":/QI_" && IsDigits(content, 5, 2))
		{
			index = int.Parse(content.Substring(5, 2));
			if (index < QuickChatControl.quickImgNum)
			{
				return "[表情]";
			}
		}
		else if (headerStr == ":/CC_" && content.Length >= 8 && IsDigits(content, 5, 3))
		{
			index = int.Parse(content.Substring(5, 1));
			string receiverName = null;
			if (index < 4)
			{
				receiverName = RoomPlayerManager.instance.GetRoomPlayerName(index);
			}
			return "[戳一下] " + receiverName;
		}
		return content;
	}
	#endregion

	#region 房间气泡
	/// <summary>
	/// 在说话的人头上冒气泡；同一个人的上一个气泡还在时先去掉
	/// </summary>
	void ShowRoomBubble(ChatSystem.ChatMsg msg)
	{
		// Outside a room no bubble is shown, though the message is still stored.
		if (!isInRoom)
		{
			return;
		}
		// Finds the seat whose player DBID matches the sender; a sender in no seat gets no bubble.
		for (int i = 0; i < roomBubbles.Length; i++)
		{
			RoomPlayerObj playerObj = RoomPlayerManager.instance.GetRoomPlayerObj(i);
			if (playerObj == null || playerObj.DBID != msg.senderDBID)
			{
				continue;
			}
			// A newer message from the same seat replaces the older bubble instead of stacking.
			if (roomBubbles[i] != null)
			{
				Destroy(roomBubbles[i].gameObject);
			}
			GameObject bubbleObj = (GameObject)Instantiate(bubblePre.gameObject);
			bubbleObj.SetActive(true);
			RoomChatBubble bubble = bubbleObj.GetComponent<RoomChatBubble>();
			bubble.transform.SetParent(playerObj.transform);
			bubble.transform.localPosition = bubbleOffset;
			// The bubble is created squashed to a tenth of its height.
			bubble.transform.localScale = new Vector3(1f, 0.1f, 1f);
			bubble.SetBubble(GetBubbleStr(msg.content));
			// Stored so EnterOrLeaveRoom or this seat's next message can destroy it.
			roomBubbles[i] = bubble;
			return;
		}
	}

	/// <summary>
	/// RoomChatBubble 按编码头直接解析数字，也会让被戳的角色做动作；
	/// 编码头对但内容不对的（比如手打的 ":/CC_ab"、被戳的位置没人）前面加个空格，当普通文字显示
	/// </summary>
	string GetBubbleStr(string content)
	{
		// Text too short for a code is shown as it is.
		if (content.Length < 7)
		{
			return content;
		}
		string headerStr = content.Substring(0, 5);
		bool isValid = true;
		if (headerStr == ":/QW_" || headerStr == ":/QI_")
		{
			isValid = IsDigits(content, 5, 2);
		}
		else if (headerStr == ":/CC_")
		{
			// A poke is valid only if its first digit is a seat from 0 to 3 that has a player, so
			// ":/CC_512" is sent to the bubble as " :/CC_512".
			isValid = content.Length >= 8 && IsDigits(content, 5, 3);
			if (isValid)
			{
				int receiver = int.Parse(content.Substring(5, 1));
				isValid = receiver < 4 && RoomPlayerManager.instance.GetRoomPlayerObj(receiver) != null;
			}
		}
		// The leading space means the header no longer starts at the first character.
		return isValid ? content : " " + content;
	}
	#endregion

	/// <summary>
	/// Returns false if any index in the range runs past the end or is not an ASCII digit; a zero
	/// length returns true.
	/// </summary>
	static bool IsDigits(string str, int start, int length)
	{
		for (int i = start; i < start + length; i++)
		{
			if (i >= str.Length || str[i] < '0' || str[i] > '9')
			{
				return false;
			}
		}
		return true;
	}
}
