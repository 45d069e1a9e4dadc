/*
 * Builds and maintains the friend list panel: one FriendBar per entry of
 * FriendSystem.friendInfoList, sorted by status and dbID, stacked vertically and counted into an
 * online/total label. FriendSystem events add, remove or change the status of friends, and each
 * change ends in SortList. SortList also rewrites every entry's friendBarIndex, so lookups from
 * friend data to bar stay valid after sorting. Invite mode, toggled by IsInviting, lets the player
 * tick eligible bars into inviteList and send team invites. Lookups treat
 * FriendSystem.friendDBIDList as parallel to friendInfoList and use IndexOf on the dbID to find
 * the data entry.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Linq;


/// <summary>
/// Orders bars by the integer value of their state, then by dbID ascending; equal state and dbID
/// compare as 0.
/// </summary>
class myComparer_Friend :IComparer<FriendBar>
{
	public int Compare (FriendBar x, FriendBar y)
	{
		if (x.getState().CompareTo(y.getState()) != 0)
		{
			return x.getState().CompareTo(y.getState());
		}
		else
		{
			return x.dbID.CompareTo(y.dbID);
		}
		
	}
}

public class FriendManager : MonoBehaviour
{
	private bool isInviting = false;

	private List<FriendBar> friendBarList = new List<FriendBar>();

	myComparer_Friend friendBarComparer;

	public FriendBar friendBarPre;

	public Transform Content;

	private List<FriendData> friendInfoList;

	private float friendBarOffsetY = 0.91f;

	public TextMesh friendOnlineStateText;

	public TextMesh NoFriendHintText;

	private int _friendTotalNum;
	private int _friendOnlineNum;

	public tk2dUIItem inviteSelectBtn;
	public tk2dUIItem inviteSendBtn;
	public tk2dUIItem inviteAllBtn;
	public tk2dUIItem inviteCancelBtn;


	public int inviteListCount;

	public Material headMaterial;

	public UIScrollableArea_zh scroll;

	List<long> inviteList = new List<long>{}; 

	int enableInviteNum;

	bool isInviteAll;

	public static FriendManager instance;

	private  DateTime timeOfToday ;
	private  DateTime dtStart;

	public delegate void SelectFriendEvent(long friendDBID, string receiverName);
	public static event SelectFriendEvent SelectFriend;

	public delegate void InviteFriendEvent(bool inviteState);
	public static event InviteFriendEvent InviteFriend;

	/// <summary>
	/// The InviteFriend event fires before the list is cleared and re-sorted, so each bar has
	/// already reset its selection. SortList then pushes ineligible bars back and recomputes the
	/// scroll length.
	/// </summary>
	public bool IsInviting
	{
		get
		{
			return isInviting;
		}
		set
		{
			isInviting = value;
			TriggerInviteFriend(isInviting);
			inviteSendBtn.gameObject.SetActive(isInviting);
			inviteAllBtn.gameObject.SetActive(isInviting);
			inviteCancelBtn.gameObject.SetActive(isInviting);
			inviteSelectBtn.gameObject.SetActive(!isInviting);
			//清空邀请对象
			inviteList.Clear();
			//邀请对象数目置零
			InviteListCount = 0;
			SortList();
		}
	}

	/// <summary>
	/// Clamped at 0. The no-friend hint shows only at 0, and the label reads online/total, for
	/// example 3/8.
	/// </summary>
	int friendTotalNum
	{
		get
		{
			return _friendTotalNum;
		}
		set
		{
			if (value < 0)
			{
				value = 0;
			}
			_friendTotalNum = value;
			
			NoFriendHintText.renderer.enabled = (_friendTotalNum != 0)?false:true;
			
			friendOnlineStateText.text = friendOnlineNum + "/" + _friendTotalNum;
		}
	}
	
	int friendOnlineNum
	{
		get
		{
			return _friendOnlineNum;
		}
		set
		{
			if (value < 0)
			{
				value = 0;
			}
			_friendOnlineNum = value;
			
			friendOnlineStateText.text = _friendOnlineNum + "/" + friendTotalNum;
		}
	}
	
	public static void TriggerSelectFriend(long friendDBID, string receiverName)
	{
		if (SelectFriend != null)
		{
			SelectFriend(friendDBID, receiverName);
		}
	}
	
	public static void TriggerInviteFriend(bool inviteState)
	{
		if (InviteFriend != null)
		{
			InviteFriend(inviteState);
		}
	}

	/// <summary>
	/// Only mirrors the count into the public inviteListCount field.
	/// </summary>
	public int InviteListCount
	{
		set
		{
			inviteListCount = value;
		}
	}

	/// <summary>
	/// Only swaps the select-all button's icon between cancel and select-all; the selection itself
	/// happens in InviteEventBtnsClick.
	/// </summary>
	public bool IsInviteAll
	{
		get
		{
			return isInviteAll;
		}
		set
		{
			isInviteAll = value;
			
			if(isInviteAll)
			{
				inviteAllBtn.transform.FindChild("Sprite").GetComponent<tk2dSprite>().SetSprite("cancel");
			}
			else
			{
				inviteAllBtn.transform.FindChild("Sprite").GetComponent<tk2dSprite>().SetSprite("selectAll");
			}

		}
	}
	
	void Awake()
	{
		instance = this;
	}
	
	void OnEnable() {
		FriendSystem.AddFriend       += onAddFriend;
		FriendSystem.DeleteFriend    += onDeleteFriend;
		FriendSystem.FriendStatus    += onFriendStatus;

		inviteSelectBtn.OnClickUIItem += InviteEventBtnsClick;
		inviteSendBtn.OnClickUIItem += InviteEventBtnsClick;
		inviteAllBtn.OnClickUIItem += InviteEventBtnsClick;
		inviteCancelBtn.OnClickUIItem += InviteEventBtnsClick;
	}
	void OnDisable() {
		FriendSystem.AddFriend       -= onAddFriend;
		FriendSystem.DeleteFriend    -= onDeleteFriend;
		FriendSystem.FriendStatus    -= onFriendStatus;

		inviteSelectBtn.OnClickUIItem -= InviteEventBtnsClick;
		inviteSendBtn.OnClickUIItem -= InviteEventBtnsClick;
		inviteAllBtn.OnClickUIItem -= InviteEventBtnsClick;
		inviteCancelBtn.OnClickUIItem -= InviteEventBtnsClick;
	}
	
	void Start () 
	{
		// The comparer must exist before InitFriendList runs, because its SortList sorts with it.
		timeOfToday = System.DateTime.Today;
		friendBarComparer = new myComparer_Friend();
		InitFriendList();
	}
	
	//初始化好友列表
	void InitFriendList()
	{
		// This is the same list object as FriendSystem's, so entries FriendSystem adds or removes
		// appear here.
		friendInfoList = FriendSystem.friendInfoList;
		friendTotalNum = friendInfoList.Count;
		
		FriendBar tempFriendBarScript = null;
		for (int i = 0; i < friendTotalNum; i++)
		{
			friendInfoList[i].friendBarIndex = i;
			tempFriendBarScript = friendBarPre.Spawn(transform.position + Vector3.forward);
			tempFriendBarScript.transform.SetParent(Content);
			tempFriendBarScript.friendName = friendInfoList[i].name;
			tempFriendBarScript.dbID = friendInfoList [i].dbID;
			tempFriendBarScript.SetState (friendInfoList[i].state);
			tempFriendBarScript.friendListIndex = i;
			tempFriendBarScript.level = friendInfoList[i].level;

			// This is exact DateTime equality, so only a giftTime at today's midnight, as
			// ReqFriendBless stores, hides the gift button.
			if(friendInfoList[i].giftTime == DateTime.Today)
			{
				tempFriendBarScript.HasGiveGift = true;
			}
			else
			{
				tempFriendBarScript.HasGiveGift = false;
			}
			friendBarList.Add(tempFriendBarScript);
		}
		SortList();
	}
	
	//添加新的好友
	void InsertFriendToList(FriendData friendData)
	{
		// Assumes friendData is already the last entry of the shared list; SortList rewrites the
		// index anyway.
		friendData.friendBarIndex = friendInfoList.Count - 1;
		FriendBar tempFriendBarScript = null;
		tempFriendBarScript = friendBarPre.Spawn(transform.position + Vector3.forward);
		tempFriendBarScript.transform.SetParent(Content);
		tempFriendBarScript.friendName = friendData.name;
		tempFriendBarScript.dbID = friendData.dbID;
		tempFriendBarScript.friendListIndex = friendBarList.Count;
		tempFriendBarScript.level = friendData.level;
		tempFriendBarScript.SetState (friendData.state);
		if(friendData.giftTime == DateTime.Today)
		{
			tempFriendBarScript.HasGiveGift = true;
		}
		else
		{
			tempFriendBarScript.HasGiveGift = false;
		}
		friendBarList.Add(tempFriendBarScript);
		
		friendTotalNum++;
		SortList();
	}
	
	//删除好友
	void DeleteFriendFromList(long dbID)
	{
		for (int i = 0; i < friendBarList.Count; i++)
		{
			if (friendBarList[i].dbID == dbID)
			{
				// Each match lowers the total, which also refreshes the label and the no-friend
				// hint.
				friendTotalNum--;
				GameObject destroyFriendBar = friendBarList[i].gameObject;
				friendBarList.Remove(friendBarList[i]);
				Destroy(destroyFriendBar);
			}
		}
		SortList();
	}
	
	void SortList()
	{
		//排列顺序，空闲-队组-游戏，id小-大
		friendBarList.Sort(friendBarComparer);

		//排列好友Bar位置
		Vector3 tempV3 = Vector3.zero;
		enableInviteNum = 0;
		int fOnlineNum = 0;
		for(int i=0; i<friendBarList.Count; i++) 
		{
			// Rows step down by friendBarOffsetY from 1.38, so the fourth bar (i = 3) sits at y =
			// -1.35.
			tempV3.y =1.38f- i * friendBarOffsetY;
			// Counted as online unless the bar is offline, so friends in a game also add to this
			// count.
			if(friendBarList[i].getState()!=(int)FriendState.Offline)
			{
				fOnlineNum ++;
			}
			if(isInviting)
			{
				// In invite mode bars in a game or offline are pushed back on z = 2, and only the
				// rest count as invitable.
				if(friendBarList[i].getState()==(int)FriendState.InGame||friendBarList[i].getState()==(int)FriendState.Offline)
				{
					tempV3.z = 2.0f;
				}
				else
				{
					tempV3.z = 0.0f;
					enableInviteNum++;
				}
			}
			else
			{
				tempV3.z = 0.0f;
				enableInviteNum++;
			}
			friendBarList[i].transform.localPosition = tempV3;
			friendBarList[i].transform.localScale = Vector3.one;
			//只有拉下列表排序，列表内部顺序不会变， 服务器返回内部顺序会根据ID
			//故此只能固定index 到FriendBar
			//Friend[X]对应的FriendBar索引号
			friendInfoList[FriendSystem.friendDBIDList.IndexOf(friendBarList[i].dbID)].friendBarIndex = i;
		}
		friendOnlineNum = fOnlineNum;
		// In invite mode only invitable bars count toward the length, since the rest are pushed
		// back. Four rows fit; with 6 the length is (6 - 4) * 0.91 + 1 = 2.82.
		if(isInviting)
		{

			if(enableInviteNum > 4)
			{
				scroll.ContentLength = (enableInviteNum - 4) * friendBarOffsetY + 1.0f;
			}
			else
			{
				scroll.ContentLength = 1.01f;
			}
		}
		else
		{
			if (friendTotalNum > 4)
			{
				scroll.ContentLength = (friendTotalNum - 4) * friendBarOffsetY + 1.0f;
			}
			else
			{
				scroll.ContentLength = 1.01f;
			}
		}
	}

	void ReaddFriendWarningMsg(string name)
	{
		MsgHintManager.instance.CreateMsg("您与 "+ name + " 已是好友，无需重新添加", name);
	}
	
	void BeFriendMsg(string name)
	{
		MsgHintManager.instance.CreateMsg("您与 "+ name + " 已成为好友", name);
	}
	
	void DeleteFriendMsg(string name)
	{
		MsgHintManager.instance.CreateMsg("您与 "+ name + " 已解除好友关系", name);
	}
	
	void FriendStateMsg(int friendIDX,int status)
	{
		// status indexes this two-entry array, so only 0 and 1 are valid.
		string[] text = {"下线","上线"};
		MsgHintManager.instance.CreateMsg("您的好友" + friendInfoList[friendIDX].name + "已" + text[status], friendInfoList[friendIDX].name);
	}

	public void FreshFriendListForEnterOrLeaveRoom()
	{
		for (int i = 0; i < friendTotalNum; i++)
		{
			// Reapplies each friend's stored state to its bar through friendBarIndex, which must
			// still be current from the last SortList.
			friendBarList[friendInfoList[i].friendBarIndex].SetState (friendInfoList[i].state);
		}

		SortList ();
	}


	
	#region Packet Event Handler
	void InviteEventBtnsClick (tk2dUIItem btn){
		if (btn == inviteSelectBtn){
			// Entering invite mode through IsInviting also clears any earlier selection.
			IsInviting = true;

		}else if (btn == inviteSendBtn){
			// Sending with nothing selected only shows a hint and stays in invite mode.
			if(inviteList.Count==0)
			{
				UIHintManager.instance.CreateHint("尚未邀请任何好友！");
				return;
			}
			
			for(int i=0;i<inviteList.Count;i++)
			{
				ReqInviteFriendToRoom(inviteList[i]);
			}
			// Outside the PVP room scene the player is taken there and a room is requested. The
			// panel then closes, and its HidePanel ends invite mode.
			if(UISceneManager.Instance.currentSence != EScene.pvpRoom)
			{
				UISceneManager.Instance.SwitchSence(EScene.pvpRoom);
				RoomPlayerManager.instance.ReqEnterRoom(PVPMODE.normal, true, 1);
			}
			FriendPanelControl.instance.ClosePanel();
		}else if (btn == inviteAllBtn){
			IsInviteAll = !IsInviteAll;
			if(IsInviteAll)
			{
				// Selects only bars that are not in a game, not offline and not yet ticked, the
				// same rule SortList uses for invitable bars.
				for(int i = 0; i < friendBarList.Count; i++)
				{										
					//如果未被选中
					if(friendBarList[i].getState()!= (int)FriendState.InGame && friendBarList[i].getState()!= (int)FriendState.Offline && !friendBarList[i].IsInvited)
					{	
						friendBarList[i].JudgeInvite(true,true);
					}					
				}
			}
			else
			{
				// JudgeInvite(false) removes entries from inviteList during this loop, so the list
				// is walked from the end.
				for(int j = inviteList.Count - 1; j >= 0; j--)
				{
					for(int i = 0; i < friendBarList.Count; i++)
					{
						if(friendBarList[i].dbID == inviteList[j])
						{
							friendBarList[i].JudgeInvite(true,false);
							break;
						}
					}
				}
			}
		}else if (btn == inviteCancelBtn){
			// Leaving through cancel also resets the select-all icon.
			IsInviting = false;
			IsInviteAll = false;
			
		}
	}

	/// <summary>
	/// Keeps inviteList free of duplicates; removing an absent dbID does nothing.
	/// </summary>
	public void AddOrDeleteInvite(bool isAdd, long friendDBID)
	{
		if(isAdd)
		{
			if(!inviteList.Contains(friendDBID))
			{
				inviteList.Add(friendDBID);	
			}
		}
		else
		{
			if(inviteList.Contains(friendDBID))
			{
				inviteList.Remove(friendDBID);	
			}
		}
		InviteListCount = inviteList.Count;
	}
	public string GetNameByDBID(long dbid)
	{
		if(FriendSystem.friendDBIDList.Contains(dbid))
		{
			// An unknown dbID returns a fixed text instead of throwing.
			return friendInfoList[FriendSystem.friendDBIDList.IndexOf(dbid)].name;
		}
		else
		{
			return "无此好友";
		}
	}
	
	public FriendBar GetFriendBarByDBID(long dbid)
	{
		if(FriendSystem.friendDBIDList.Contains(dbid))
		{
			// Goes from dbID to data entry, then through friendBarIndex to the bar; returns null
			// when the dbID is not a friend.
			return friendBarList[friendInfoList[FriendSystem.friendDBIDList.IndexOf(dbid)].friendBarIndex];
		}
		else
		{
			return null;
		}
	}

	public void ReqDeleteFriend(long dbID)
	{
		MonoSingleton<KBEMgr>.Instance.reqFriendDel (dbID);
	}

	//赠送礼包
	public void ReqFriendBless(long dbID)
	{
		MonoSingleton<KBEMgr>.Instance.reqFriendBless (dbID);
		PrmDataSystem.TriggerPrmDataUpdate(PrmPopType.GiveGift, 1);
		// Stamps today on the stored data so a rebuilt bar keeps its gift button hidden.
		friendInfoList[FriendSystem.friendDBIDList.IndexOf(dbID)].giftTime = System.DateTime.Today;
		UIHintManager.instance.CreateHint ("已发送好友礼包！");
	}
	
	public void ReqInviteFriendToRoom(long friendDBID)
	{
		MonoSingleton<KBEMgr>.Instance.reqAddFriendToTeam (friendDBID);
	}
	
	public void ReqAcceptFriendInvite(long dbid,int status)
	{
		MonoSingleton<KBEMgr>.Instance.reqResFriendInvite(status,dbid);
	}
	
	public void ReqLeaveTeam(long dbid)
	{
		MonoSingleton<KBEMgr>.Instance.reqLeaveTeam (dbid);
	}
	
	public void ReqMatchPlayer(long dbid,int status)
	{
		MonoSingleton<KBEMgr>.Instance.reqMatch (dbid,status);
	}

	// 	添加好友
	public void onAddFriend(FriendData friendData)
	{  
		BeFriendMsg(friendData.name); 	
		InsertFriendToList(friendData);
	}
	//删除好友
	public void onDeleteFriend(string playerName, long dbID)
	{
		DeleteFriendMsg(playerName);
		DeleteFriendFromList(dbID);
	}
	//改变好友状态
	public void onFriendStatus(int friendIDX, int status)
	{
		// A status 1 message is shown only when the bar's current state value is 2, meaning the
		// friend is leaving a game; status 0 always notifies. For example, an InGame friend
		// reporting 1 gets a message, then becomes Online and is re-sorted.
		if(status == 1)
		{
			//如果好友本来在游戏中变为上线
			if(friendBarList[friendInfoList[friendIDX].friendBarIndex].getState() == 2)
			{
				FriendStateMsg(friendIDX,1);
			}
		}
		else if(status == 0)
		{
			FriendStateMsg(friendIDX,0);
		}
		
		friendBarList[friendInfoList[friendIDX].friendBarIndex].SetState(status);
		SortList();
	}
	#endregion
}
