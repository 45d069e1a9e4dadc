/*
 * Drives one row of the friend list: name, level, status icon, invite mark, and the delete, chat
 * and gift buttons. Button clicks are forwarded to FriendManager. The static
 * FriendManager.InviteFriend event switches the row between normal display and invite-selection
 * display. Which buttons show depends on the status, the inviting flag and whether a gift was
 * already sent today.
 */
using UnityEngine;
using DG.Tweening;

public class FriendBar : MonoBehaviour
{
	FriendState _friendState;

	string _friendName;
	
	int _level;

	public int friendListIndex;
	
	public long dbID;
	
	public TextMesh nameText;
	
	public tk2dSprite stateSprite;
	
	public tk2dTextMesh levelText;
	
	public tk2dUIItem frameBtn;
	
	public tk2dUIItem deleteBtn;
	
	public tk2dUIItem chatBtn;
	
	public tk2dUIItem giftBtn;

	bool hasGiveGift;

	public tk2dSprite BG;

	public tk2dSprite inviteSprite;


	bool isInviting;

	bool isInvited;

	SpriteRenderer headSprite;

	public FriendState friendState
	{
		get{
			return _friendState;
		}
		// The chat button is first set from isInviting and then hidden again for Offline, so it
		// shows only when the row is not inviting and not offline.
		set{
			_friendState = value;
			chatBtn.gameObject.SetActive (!isInviting);
			switch(_friendState) 
			{
			case FriendState.Online:
				stateSprite.SetSprite("online");
				stateSprite.color = new UnityEngine.Color(1.0f,0.8f,0.3f);
				break;
			case FriendState.InGame:
				stateSprite.SetSprite("inGame");
				stateSprite.color = new UnityEngine.Color(1.0f,0.8f,0.3f);
				break;
			case FriendState.Offline:
				stateSprite.SetSprite("login");
				stateSprite.color = new UnityEngine.Color(0.7f,0.7f,0.7f);
				chatBtn.gameObject.SetActive (false);
				break;
			default:
				stateSprite.SetSprite("login");
				stateSprite.color = new UnityEngine.Color(0.7f,0.7f,0.7f);
				break;
			}

		}
	}

	public int getState()
	{
		return (int)friendState;
	}

	/// <summary>
	/// Maps server status codes: 0 is Offline, 1 is Online and 2 is InGame; any other value is
	/// treated as Offline.
	/// </summary>
	public void SetState (int state)
	{
		switch (state)
		{
		case 0:
			friendState = FriendState.Offline;
			break;
		case 1:
			friendState = FriendState.Online;
			break;
		case 2:
			friendState = FriendState.InGame;
			break;
		default:
			friendState = FriendState.Offline;
			break;
		}
	}

	public string friendName
	{
		get{
			return _friendName;
		}
		set{
			_friendName = value;
			nameText.text = _friendName;
		}
	}
	public int level
	{
		get
		{
			return _level;
		}
		set
		{
			_level = value;
			levelText.text = "Lv." + _level;
		}
	}
	
	public bool HasGiveGift {
		get {
			return hasGiveGift;
		}
		set {
			hasGiveGift = value;
			giftBtn.gameObject.SetActive(!hasGiveGift);
		}
	}

	/// <summary>
	/// Marks the row as picked for an invite by showing inviteSprite and swapping the background
	/// sprite.
	/// </summary>
	public bool IsInvited 
	{
		get
		{
			return isInvited;
		}
		set
		{
			isInvited = value;
			inviteSprite.renderer.enabled = isInvited;
			if(isInvited)
			{
				BG.SetSprite("FriendBarBG_1");
			}
			else
			{
				BG.SetSprite("FriendBarBG_0");
			}
		}
	}

	


	
	void OnEnable() {
		frameBtn.OnClick += FrameBtnClick;
		deleteBtn.OnClick += DeleteBtnClick;	
		chatBtn.OnClick += ChatBtnClick;
		giftBtn.OnClick += GiftBtnClick;

		FriendManager.InviteFriend += InviteEvent;

	}
	
	void OnDisable() {
		frameBtn.OnClick -= FrameBtnClick;
		deleteBtn.OnClick -= DeleteBtnClick;
		chatBtn.OnClick -= ChatBtnClick;
		giftBtn.OnClick -= GiftBtnClick;

		FriendManager.InviteFriend -= InviteEvent;
	}

	/// <summary>
	/// Runs on every row when invite mode starts or ends. Each row's own selection is cleared
	/// because FriendManager empties its invite list at the same time.
	/// </summary>
	void InviteEvent(bool isInviting)
	{
		this.isInviting = isInviting;
		stateSprite.renderer.enabled = !isInviting;
		deleteBtn.gameObject.SetActive (!isInviting);
		if (friendState == FriendState.Offline || isInviting) 
		{
			chatBtn.gameObject.SetActive (false);
		} 
		else 
		{
			chatBtn.gameObject.SetActive (true);
		}
		if (HasGiveGift || isInviting) 
		{
			giftBtn.gameObject.SetActive (false);
		} 
		else 
		{
			giftBtn.gameObject.SetActive (true);
		}

		inviteSprite.renderer.enabled = false;
		BG.SetSprite("FriendBarBG_0");
		if (IsInvited) IsInvited = false;
	}
	
	/// <summary>
	/// Outside invite mode JudgeInvite returns at once and the player info is requested; in invite
	/// mode a click only toggles the selection.
	/// </summary>
	void FrameBtnClick()
	{
		UISoundMgr.instance.PlayerBtnSound ();
		JudgeInvite (false, false);
		if(!FriendManager.instance.IsInviting)
		{
			ShowPlayerInfoMgr.ReqPlayerInfo (dbID);
		}
	}

	/// <summary>
	/// With isCtrl false this is a user click, and it toggles the mark only in invite mode. With
	/// isCtrl true it sets the given value, as select-all does. Either way the result is reported
	/// to FriendManager's invite list.
	/// </summary>
	public void JudgeInvite(bool isCtrl,bool invited = false)
	{
		if(!isCtrl)
		{
			if(FriendManager.instance.IsInviting)
			{
				IsInvited = !IsInvited;
			}
			else
			{
				return;
			}
		}
		else
		{
			IsInvited = invited;
		}
		FriendManager.instance.AddOrDeleteInvite (IsInvited, dbID); 
	}
	
	void DeleteBtnClick()
	{
		UISoundMgr.instance.PlayerBtnSound ();
		FriendManager.instance.ReqDeleteFriend(dbID);
		// The row stays until FriendManager removes it on FriendSystem's DeleteFriend event; until
		// then the hidden button cannot be clicked again.
		deleteBtn.gameObject.SetActive (false);
	}
	
	void ChatBtnClick()
	{
		UISoundMgr.instance.PlayerBtnSound ();
		FriendManager.TriggerSelectFriend (dbID, friendName);
		FriendPanelControl.instance.ClosePanel ();
	}

	void GiftBtnClick()
	{
		UISoundMgr.instance.PlayerBtnSound ();
		FriendManager.instance.ReqFriendBless (dbID);
		// The gift button stays hidden until the bar is rebuilt. After a rebuild, giftTime (now
		// set to today by ReqFriendBless) keeps it hidden.
		HasGiveGift = true;

	}
}
