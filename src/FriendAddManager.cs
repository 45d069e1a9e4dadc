/*
 * Sends a friend request for a dbid after filtering out yourself, existing friends and players
 * already requested. The request list is static and is cleared when the logged-in dbid changes.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 加好友：向服务器发送好友申请。自己、已是好友的玩家不发送；
/// 同一个玩家本次登录只申请一次，对方同意后经 onFriendListAddResp 加入好友列表。
/// </summary>
public class FriendAddManager : MonoBehaviour
{
	public static FriendAddManager instance;

	// 本次登录已经申请过的玩家
	static List<long> reqAddList = new List<long>();
	static long ownerDBID;

	void Awake()
	{
		instance = this;
	}

	public void ReqAddFriend(long dbID)
	{
		long myDBID = MonoSingleton<KBEMgr>.Instance.GetDBID();
		// 换了账号登录，之前的申请记录作废
		if (ownerDBID != myDBID)
		{
			ownerDBID = myDBID;
			reqAddList.Clear();
		}

		if (dbID == myDBID)
		{
			return;
		}
		if (FriendSystem.friendDBIDList.Contains(dbID))
		{
			// The name is found at the same index in friendInfoList, which relies on the two lists
			// staying parallel.
			string name = FriendSystem.friendInfoList[FriendSystem.friendDBIDList.IndexOf(dbID)].name;
			MsgHintManager.instance.CreateMsg("您与 " + name + " 已是好友，无需重新添加", name);
			return;
		}
		if (reqAddList.Contains(dbID))
		{
			UIHintManager.instance.CreateHint("已发送过加好友消息，请等待对方回复！");
			return;
		}

		// The dbid is recorded before the send, so repeat clicks are caught before any reply
		// arrives.
		reqAddList.Add(dbID);
		MonoSingleton<KBEMgr>.Instance.reqFriendAdd(dbID);
		UIHintManager.instance.CreateHint("已发送加好友消息！");
	}
}
