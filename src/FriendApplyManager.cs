/*
 * Shows pending friend requests as a scrolling column of bars built from
 * FriendSystem.friendApplyList, and keeps the new-request hint dots equal to the bar count.
 * SortList lays out the bars and recomputes the scroll length and the count after every change.
 * New requests raised by FriendSystem are passed to ReqHintManager rather than added here.
 * ResponseAddFriendReq removes a request's bar and list entry, then sends the accept or reject to
 * the server.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;

public class FriendApplyManager : MonoBehaviour
{
	private List<FriendApplyData> friendApplyList;
	private List<FriendApplyBar> friendApplyBarList = new List<FriendApplyBar>();
	public FriendApplyBar BarPre;
	
	public Transform Content;

	public TextMesh NoApplyHintText;

	private float BarOffsetY = 0.91f; 

	private int applyNum;
	
	public Transform newApplyHint;

	public Transform newApplyHint_MainMenu;

	public static FriendApplyManager instance;
	
	public UIScrollableArea_zh scroll;

	/// <summary>
	/// Write-only; a negative value becomes 0 before both hint dots receive the count.
	/// </summary>
	int ApplyNum
	{
		set{
			if(value<0)
			{
				value = 0;
			}
			applyNum = value;
			newApplyHint.GetComponent<NewMsgHintDot>().ValueOfMsg = applyNum;
			newApplyHint_MainMenu.GetComponent<NewMsgHintDot>().ValueOfMsg = applyNum;
		}
	}
	
	void Awake()
	{
		instance = this;
	}
	
	void OnEnable() {
		FriendSystem.ApplyFriendReq += ApplyFriendReq;
	}
	void OnDisable() {
		FriendSystem.ApplyFriendReq -= ApplyFriendReq;
	}
	
	// Use this for initialization
	void Start () {
		// Without a running KBEngine client the list is never built, so friendApplyList stays
		// null.
		if(KBEngine.KBEngineApp.app == null)
		{
			return;
		}
		InitFriendApplyList();
	}
	
	void InitFriendApplyList()
	{
		// This is the same list object as FriendSystem's, so removals made here also change
		// FriendSystem's list.
		friendApplyList = FriendSystem.friendApplyList;
		
		FriendApplyBar tempScript = null;
		for(int i=0; i<friendApplyList.Count; i++) {
			tempScript = BarPre.Spawn(transform.position + Vector3.forward);
			tempScript.transform.SetParent(Content);	

			tempScript.applyerName = friendApplyList[i].name;
			tempScript.dbID = friendApplyList [i].dbID;
			
			friendApplyBarList.Add(tempScript);
		}
		SortList();
	}
	
	void SortList()
	{
		Vector3 tempV3 = Vector3.zero;
		for(int i=0; i<friendApplyBarList.Count; i++) {
			// Rows step down by BarOffsetY from 1.7, so the second bar (i = 1) sits at y = 0.79.
			tempV3.y = 1.7f - i * BarOffsetY;
			friendApplyBarList[i].transform.localPosition = tempV3;
			friendApplyBarList[i].transform.localScale = Vector3.one;
		}
		
		NoApplyHintText.renderer.enabled = (friendApplyBarList.Count == 0);
		
		// Up to five bars fit; with 7 bars the length is (7 - 5) * 0.91 + 1 = 2.82.
		if (friendApplyBarList.Count > 5) {
			scroll.ContentLength = (friendApplyBarList.Count - 5) * (BarOffsetY) + 1.0f;
		} else {
			scroll.ContentLength =  1.01f;
		}    
		ApplyNum = friendApplyBarList.Count;
	}
	
	public void ApplyFriendReq(FriendApplyData applyData)
	{
		ReqHintManager.instance.AddFriendReq(applyData.name,applyData.dbID);
	}
	
	public void ResponseAddFriendReq(long dbID, int status)
	{       
		// Accepting someone already in the friend list shows a warning, but the request is still
		// removed and the accept is still sent below.
		if (status == 1 && FriendSystem.friendDBIDList.Contains(dbID))
		{
			ReaddFriendWarningMsg(FriendSystem.friendInfoList[FriendSystem.friendDBIDList.IndexOf(dbID)].name);
		}
		for (int i = 0; i < friendApplyBarList.Count; i++)
		{
			if (friendApplyBarList[i].dbID == dbID)
			{
				FriendApplyBar tempFriendApplyBar = friendApplyBarList[i];
				friendApplyBarList.RemoveAt(i);
				Destroy(tempFriendApplyBar.gameObject);
				SortList();
			}
		}
		for (int i = 0; i < friendApplyList.Count; i++)
		{
			if (friendApplyList[i].dbID == dbID)
			{
				friendApplyList.RemoveAt(i);
			}
		}
		
		if (status == 0)
			MonoSingleton<KBEMgr>.Instance.reqFriendReject (dbID);
		else if (status == 1)
			MonoSingleton<KBEMgr>.Instance.reqFriendAccept (dbID);
	}
	
	void ReaddFriendWarningMsg(string name)
	{
		MsgHintManager.instance.CreateMsg("您与 "+ name + " 已是好友，无需重新添加", name);
	}
}
