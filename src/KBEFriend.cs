/*
 * Receives friend-related callbacks from the KBEngine server and hands them to the client's friend
 * and chat logic. InstallEvents registers each public handler with KBEngine.Event.registerOut
 * under a string equal to the method's name. It must run before the server sends these events.
 * Handlers mostly log and pass the payload unchanged to static FriendSystem or ChatSystem methods.
 * List payloads arrive as List<object>, and a single note arrives as a string-keyed dictionary.
 */
using KBEngine;
using MiniJSON;
using System;
using System.Collections.Generic;
using UnityEngine;

public class KBEFriend : KBEBase {

	public KBEFriend() {

	}

	/// <summary>
	/// Registration is by name, so each event string must stay identical to its handler's method
	/// name; renaming one side without the other breaks that event's delivery.
	/// </summary>
	public override void InstallEvents(){
		// 申请添加好友返回（通知请求好友的那方）
		KBEngine.Event.registerOut("onFriendRecvBeAddResp", this, "onFriendRecvBeAddResp");
		// 接受申请返回（通知被请求的那方）
		KBEngine.Event.registerOut("onFriendAcceptResp", this, "onFriendAcceptResp");
		// 取回好友列表
		KBEngine.Event.registerOut("onFriendListResp", this, "onFriendListResp");
		// 删除好友返回
		KBEngine.Event.registerOut("onFriendDelResp", this, "onFriendDelResp");
		// 服务器移除好友（同时删除好友通知自己）
		KBEngine.Event.registerOut("onFriendListRemoveResp", this, "onFriendListRemoveResp");
		// 请求添加好友，服务器发给请求者的添加结果
		KBEngine.Event.registerOut("onFriendListAddResp", this, "onFriendListAddResp");
		// 好友离线、上线状态更新
		KBEngine.Event.registerOut("onFriendStatus", this, "onFriendStatus");
		// 发送离线消息的结果
		KBEngine.Event.registerOut("onFriendSendNoteResp", this, "onFriendSendNoteResp");
		// 收到了离线消息
		KBEngine.Event.registerOut("onFriendRecvNoteResp", this, "onFriendRecvNoteResp");
		// 搜索好友结果
		KBEngine.Event.registerOut("onFriendResearchReqResp", this, "onFriendResearchReqResp");
	}

	/// <summary>
	/// Each list entry is one add request, passed to FriendSystem.OnApplyFriendReq on its own in
	/// list order; an empty list triggers nothing.
	/// </summary>
	public void onFriendRecvBeAddResp(List<object> resp) {
		for (int i = 0; i < resp.Count; i ++) {
			FriendSystem.OnApplyFriendReq(resp[i]);
		}

	}

	public void onFriendAcceptResp(Int64 dbid, Int32 error) {
		
			
	}

	public void onFriendListResp(List<object> friends, Int32 error) {
		for (int a = 0; a < friends.Count; a ++) {
		}
		FriendSystem.onFriendListResp(friends);
	}

	/// <summary>
	/// Only logs the error code; nothing in this handler changes local friend data.
	/// </summary>
	public void onFriendDelResp(Int64 dbid, Int32 error) {
		Debuger.Log("onFriendDelResp error : " + error);
	}

	public void onFriendListRemoveResp(Int64 dbid) {
		Debuger.Log("Account.onFriendListRemoveResp dbid:" + dbid);
		FriendSystem.onFriendListRemoveResp(dbid);
	}

	// 好友添加返回
	public void onFriendListAddResp(List<object> friends, Int32 error) {
		Debuger.Log("Account.onFriendListAddResp error : " + error);
		// Zero means success, and only then is the list passed on; any other code is logged a
		// second time and the list is dropped.
		if (error == 0) {
			FriendSystem.onFriendListAddResp(friends);
		} else {
			Debuger.Log("Account.onFriendListAddResp error : " + error);
		}
	}

	public void onFriendStatus(Int64 dbid, int state) {
		Debuger.Log("onFriendStatus dbid : " + dbid + ", state : " + state);
		FriendSystem.onFriendStatus(dbid, state);
	}

	/// <summary>
	/// MiniJSON serializes the note only for the log line; ChatSystem receives the original
	/// dictionary.
	/// </summary>
	public void onFriendRecvNoteResp( Dictionary<string, object> note ) {
		Debuger.Log("onFriendRecvNoteResp note : " + Json.Serialize(note));
		ChatSystem.onReceiveMessageFromFriend(note);
	}

	public void onFriendSendNoteResp(int error) {
		Debuger.Log("onFriendSendNoteResp error : " + error);
	}

	/// <summary>
	/// Reading items.Count for the log needs a non-null list before the search results are
	/// forwarded.
	/// </summary>
	public void onFriendResearchReqResp( List<object> items ) {
		Debuger.Log("Account::onFriendResearchReqResp count : " + items.Count);
		FriendSystem.TriggerOnSearchFriend(items);
	}
}
