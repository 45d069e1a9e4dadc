/*
 * Shows friend request popups from a pooled ReqHint prefab, reached through the static instance.
 * Each request spawns a popup under this object and fills in its type, requester name and ID.
 */
using UnityEngine;
using JSONClass;
using ProtocClass;

public class ReqHintManager : MonoBehaviour {

	public ReqHint reqPre;
	ReqHint tempReq;
	float ReqPosY;

	Vector3 createPos;

	public enum ReqType
	{
		AddFriend,
		InviteFriend
	}


	public static ReqHintManager instance;
	private void Awake()
	{
		instance = this;
		reqPre.CreatePool();

		createPos = new Vector3(1.8f, -1.5f, -2.0f);
	}

	public void AddFriendReq(string reqerName , long dbID)
	{
		// Popups stack upward. With no active previous popup, y restarts at -1.5; otherwise it
		// goes one unit above the last popup, so three quick requests land at -1.5, -0.5 and 0.5.
		if(tempReq == null || !tempReq.gameObject.activeSelf)
		{
			ReqPosY = -1.5f;
		}
		else
		{
			ReqPosY = tempReq.transform.localPosition.y + 1.0f;
		}

		tempReq = reqPre.Spawn();
		tempReq.transform.SetParent(this.transform);

		tempReq.reqType = ReqType.AddFriend;
		tempReq.reqerName = reqerName;
		tempReq.dbID = dbID;

		createPos.y = ReqPosY;

		tempReq.transform.localPosition = createPos;
	}

	public void InviteFriendReq(string reqerName, long dbid)
	{
		if (tempReq == null || !tempReq.gameObject.activeSelf)
		{
			ReqPosY = -1.5f;
		}
		else
		{
			ReqPosY = tempReq.transform.localPosition.y + 1.0f;
		}

		tempReq = reqPre.Spawn();
		tempReq.transform.SetParent(this.transform);

		tempReq.reqType = ReqType.InviteFriend;
		tempReq.reqerName = reqerName;
		tempReq.dbID = dbid;

		createPos.y = ReqPosY;

		tempReq.transform.localPosition = createPos;
	}
}
