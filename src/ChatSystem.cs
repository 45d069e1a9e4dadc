/*
 * Holds recent chat in memory: one world list, one room list and one list per friend, each capped
 * at 50 entries with the oldest dropped first. Every receive handler builds a ChatMsg, appends it
 * and raises ReceiveMessage. World and room sends only go to the server and show up when the
 * server sends them back, while a friend send is recorded and announced locally at once. Every
 * list access first runs CheckOwner, so a change of logged-in DBID wipes all lists before they are
 * read or written.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// 聊天数据中心。服务器推来的世界、房间消息（KBEPlayer.onShowText）和好友私聊（KBEFriend 的离线消息）都交到这里，
/// 按频道保存最近的消息并通过 ReceiveMessage 事件通知聊天面板；聊天面板也通过这里发送消息。
/// 世界、房间消息由服务器广播给频道内所有人（包括发送者自己），所以发送时不在本地添加；
/// 好友私聊只发给对方，自己发的那条在发送时记入会话。
/// </summary>
public class ChatSystem
{
	public class ChatMsg
	{
		public ChatPanelState channel;	//所属页签：世界 / 房间 / 好友
		public long senderDBID;			//发送者
		public string senderName;
		public long friendDBID;			//私聊的对方（好友消息才有）
		public string content;			//内容（快捷语、表情、戳一下是 ":/QW_nn" 这类编码）
		public bool isMine;				//是否自己发的
	}

	/// <summary>
	/// 每个频道（每个好友会话）最多保留的消息数
	/// </summary>
	private const int maxMsgNum = 50;

	private static List<ChatMsg> worldMsgList = new List<ChatMsg>();
	private static List<ChatMsg> roomMsgList = new List<ChatMsg>();
	/// <summary>
	/// Keyed by the other party's DBID; GetFriendMsgList adds a conversation the first time it is
	/// asked for.
	/// </summary>
	private static Dictionary<long, List<ChatMsg>> friendMsgDic = new Dictionary<long, List<ChatMsg>>();

	// 消息属于哪个账号；换账号登录后旧消息清掉
	private static long ownerDBID;

	public delegate void OnReceiveMessageEvent(ChatMsg msg);
	public static event OnReceiveMessageEvent ReceiveMessage;
	public static void TriggerOnReceiveMessage(ChatMsg msg)
	{
		// Without subscribers the message is still stored; only the notification is skipped.
		if (ReceiveMessage != null)
		{
			ReceiveMessage(msg);
		}
	}

	#region 接收
	public static void onReceiveMessageFromWorld(long dbid, string name, string message)
	{
		ChatMsg msg = new ChatMsg();
		msg.channel = ChatPanelState.WorldChat;
		msg.senderDBID = dbid;
		msg.senderName = name;
		msg.content = message;
		// The sender matches the logged-in DBID when the server sends the player's own message
		// back.
		msg.isMine = (dbid == MyDBID());
		AddMsg(worldMsgList, msg);
		TriggerOnReceiveMessage(msg);
	}

	/// <summary>
	/// 房间频道消息，发送者名字从房间成员里查
	/// </summary>
	public static void onReceiveMessageFromRoom(long dbid, string message)
	{
		ChatMsg msg = new ChatMsg();
		msg.channel = ChatPanelState.RoomChat;
		msg.senderDBID = dbid;
		// The name stays empty when the sender cannot be found among the PVP player info.
		msg.senderName = string.Empty;
		KBEPVPPlayerInfo playerInfo = MonoSingleton<KBEMgr>.Instance.PVPSystem.GetPlayerInfoByDbid(dbid);
		if (playerInfo != null)
		{
			msg.senderName = playerInfo.mName;
		}
		msg.content = message;
		msg.isMine = (dbid == MyDBID());
		AddMsg(roomMsgList, msg);
		TriggerOnReceiveMessage(msg);
	}

	/// <summary>
	/// 好友发来的离线消息：{"dbid": 发送者dbid, "name": 发送者名字, "text": 内容}。
	/// </summary>
	public static void onReceiveMessageFromFriend(Dictionary<string, object> note)
	{
		ChatMsg msg = new ChatMsg();
		msg.channel = ChatPanelState.FriendChat;
		// Convert.ToInt64 accepts whatever numeric type the JSON parser produced; a note without a
		// dbid, name or text key throws.
		msg.senderDBID = Convert.ToInt64(note["dbid"]);
		// An incoming note is filed under its sender, the same key SendFriendMessage uses for the
		// player's own lines.
		msg.friendDBID = msg.senderDBID;
		msg.senderName = StringToUniCode.FromUnicodeString(note["name"].ToString());
		msg.content = StringToUniCode.FromUnicodeString(note["text"].ToString());
		msg.isMine = false;
		AddMsg(GetFriendMsgList(msg.friendDBID), msg);
		TriggerOnReceiveMessage(msg);
	}
	#endregion

	#region 发送
	/// <summary>
	/// 发到世界频道（世界消息没有目标玩家，dbid 填 0）
	/// </summary>
	public static void SendWorldMessage(string message)
	{
		MonoSingleton<KBEMgr>.Instance.reqSendMessage((int)ChatType.SYSCHAT_WORLD, 0, message);
	}

	/// <summary>
	/// 发到房间频道，目标是房主（房间以房主的dbid为标识）
	/// </summary>
	public static void SendRoomMessage(string message)
	{
		MonoSingleton<KBEMgr>.Instance.reqSendMessage((int)ChatType.SYSCHAT_ROOM, MonoSingleton<KBEMgr>.Instance.PVPSystem.MasterDBID, message);
	}

	/// <summary>
	/// 给好友发离线消息，同时记入自己和这个好友的会话
	/// </summary>
	public static void SendFriendMessage(long friendDBID, string message)
	{
		MonoSingleton<KBEMgr>.Instance.reqFriendSendNote(friendDBID, message);

		ChatMsg msg = new ChatMsg();
		msg.channel = ChatPanelState.FriendChat;
		msg.senderDBID = MyDBID();
		msg.senderName = GlobalData.mainPlayerName;
		msg.friendDBID = friendDBID;
		msg.content = message;
		msg.isMine = true;
		// Recorded locally because the friend channel never echoes the player's own note.
		AddMsg(GetFriendMsgList(friendDBID), msg);
		TriggerOnReceiveMessage(msg);
	}
	#endregion

	/// <summary>
	/// 清空房间聊天（进入、离开房间时）
	/// </summary>
	public static void ClearRoomMessage()
	{
		roomMsgList.Clear();
	}

	/// <summary>
	/// 某个页签的消息，旧的在前；好友页签是和 friendDBID 的会话
	/// </summary>
	public static List<ChatMsg> GetMsgList(ChatPanelState state, long friendDBID)
	{
		CheckOwner();
		if (state == ChatPanelState.WorldChat)
		{
			return worldMsgList;
		}
		if (state == ChatPanelState.RoomChat)
		{
			return roomMsgList;
		}
		// Any state other than world or room returns the friend conversation, creating an empty
		// one if needed.
		return GetFriendMsgList(friendDBID);
	}

	/// <summary>
	/// 和某个好友的会话（没有就新建）
	/// </summary>
	static List<ChatMsg> GetFriendMsgList(long friendDBID)
	{
		CheckOwner();
		List<ChatMsg> list;
		if (!friendMsgDic.TryGetValue(friendDBID, out list))
		{
			list = new List<ChatMsg>();
			friendMsgDic.Add(friendDBID, list);
		}
		return list;
	}

	static void AddMsg(List<ChatMsg> list, ChatMsg msg)
	{
		CheckOwner();
		list.Add(msg);
		// 超出上限时丢掉最早的
		while (list.Count > maxMsgNum)
		{
			list.RemoveAt(0);
		}
	}

	static long MyDBID()
	{
		return MonoSingleton<KBEMgr>.Instance.GetDBID();
	}

	static void CheckOwner()
	{
		long myDBID = MyDBID();
		// Starts at 0, so the first call with a real DBID also clears the still-empty lists.
		if (ownerDBID != myDBID)
		{
			ownerDBID = myDBID;
			worldMsgList.Clear();
			roomMsgList.Clear();
			friendMsgDic.Clear();
		}
	}
}
