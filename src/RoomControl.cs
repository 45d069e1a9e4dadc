/*
 * Runs the PVP room screen as a state machine over ROOMSTATE. Every assignment to RoomState calls
 * ChangeRoomState, even when the value is unchanged. ChangeRoomState forwards the state to
 * RoomPlayerManager, then sets the buttons, hints, exit blocking, top bar and countdown for normal
 * or ladder mode. The entry methods set isRoomOwner and pvpMode before the state. The
 * CompleteMatch event leads, after two seconds, to countDown, and then to loading, which loads the
 * game scene. Character tap chat codes are built and applied here too.
 */
using UnityEngine;
using System.Collections;

public class RoomControl : MonoBehaviour
{
	public PVPMODE pvpMode;
	public ROOMSTATE roomState;
	public ROOMSTATE RoomState {
		get {
			return roomState;
		}
		set {
			roomState = value;
			ChangeRoomState(roomState);
		}
	}
	
	private tk2dSprite BtnSprite;
	private tk2dSprite BtnTextSprite;

	public bool isRoomOwner;
	public CountDownEffect countDownEffectPre;

	public tk2dUIItem matchPlayerBtn;
	public tk2dUIItem changeMapBtn;
	public tk2dUIItem inviteFriendBtn;
	public tk2dUIItem cancelMatchBtn;
	public GameObject waitRoomOwnerMatchHint;
	public GameObject RoomOwnerBtnContent;
	public bool isChangeMap;
	public TextMesh countDownText;
	public GameObject chatPanelObj;
	public static RoomControl instance;

	public TextMesh gameNameText;
	void Awake()
	{
		instance = this;
		countDownEffectPre.CreatePool();
	}

	void OnEnable()
	{
		matchPlayerBtn.OnClick += MatchPlayerBtnClick;
		changeMapBtn.OnClick += ChangeMapBtnClick;
		inviteFriendBtn.OnClick += InviteFriendBtnClick;
		cancelMatchBtn.OnClick += CancelMatchBtnClick;
		PVPSystem.CompleteMatch += CompleteMatch;
	}

	void OnDisable()
	{
		matchPlayerBtn.OnClick -= MatchPlayerBtnClick;
		changeMapBtn.OnClick -= ChangeMapBtnClick;
		inviteFriendBtn.OnClick -= InviteFriendBtnClick;
		cancelMatchBtn.OnClick -= CancelMatchBtnClick;
		PVPSystem.CompleteMatch -= CompleteMatch;
	}

	private void ScreenAdaptation()
	{
		float tmpScale = UISceneManager.screenOffsetScale;
		// Each axis shrinks by 0.1 times screenOffsetScale, so a value of 0.5 removes 0.05.
		transform.localScale -= Vector3.one * 0.1f * tmpScale;
	}

	void ChangeRoomState(ROOMSTATE state)
	{
		// RoomPlayerManager gets the new state before the UI updates. Chat shows only in
		// readyMatch.
		RoomPlayerManager.instance.ChangeRoomState(RoomState);
		chatPanelObj.SetActive(state == ROOMSTATE.readyMatch);
		switch(state)
		{
		case ROOMSTATE.empty:
			UISceneManager.refuseExitScene = false;
			RoomOwnerBtnContent.SetActive(isRoomOwner);
			waitRoomOwnerMatchHint.gameObject.SetActive(!isRoomOwner);
			cancelMatchBtn.gameObject.SetActive(false);
			if(pvpMode == PVPMODE.normal && !isRoomOwner)
			{
				UpBarManager.instance.BackBtn.gameObject.SetActive(false);
				UpBarManager.instance.ShowSceneName(string.Empty);
			}
			if(pvpMode == PVPMODE.normal)
			{
				CountdownEvent(false);
			}
			break;
		case ROOMSTATE.readyMatch:
			// While the guide runs, the exit flag is left unchanged.
			if(!GuideUI.isGuide)
			{
				UISceneManager.refuseExitScene = false;
			}
			RoomOwnerBtnContent.SetActive(isRoomOwner);
			waitRoomOwnerMatchHint.gameObject.SetActive(!isRoomOwner);
			cancelMatchBtn.gameObject.SetActive(false);
			EnterMatchState(false);
			// For a non-owner outside the pvpRoom scene, this hides the back button and title that
			// EnterMatchState(false) may just have shown.
			if(!isRoomOwner && UISceneManager.Instance.currentSence != EScene.pvpRoom)
			{
				UpBarManager.instance.BackBtn.gameObject.SetActive(false);
				UpBarManager.instance.ShowSceneName(string.Empty);
			}
			if(pvpMode == PVPMODE.normal)
			{
				CountdownEvent(false);
			}
			gameNameText.text = string.Empty;


			break;
		case ROOMSTATE.isMatching:
			if(!GuideUI.isGuide)
			{
				UISceneManager.refuseExitScene = true;
			}
			RoomOwnerBtnContent.SetActive(false);
			waitRoomOwnerMatchHint.gameObject.SetActive(false);
			// Only a non-owner in a normal room has no cancel button. Owners and every ladder
			// player can cancel.
			if(pvpMode == PVPMODE.normal && !isRoomOwner)
			{
				cancelMatchBtn.gameObject.SetActive(false);
			}
			else
			{
				cancelMatchBtn.gameObject.SetActive(true);
			}
			if(pvpMode == PVPMODE.normal)
			{
				CountdownEvent(true);
			}
			EnterMatchState(true);
			break;
		case ROOMSTATE.completeMatch:
			cancelMatchBtn.gameObject.SetActive(false);
			UISoundMgr.instance.PlayMatchSuccessSound();
			// Stops a running cancel, so it cannot reset the state after a match is found.
			StopCoroutine("waitForCancelMatch");
			StartCoroutine(ChangeToCountDown());
			// The ladder entry fee is deducted locally from the currency picked by nEntryType: 1
			// takes coins, 2 takes diamonds, and 0 takes nothing.
			if(pvpMode == PVPMODE.ladder)
			{
				if(PVPOptionMgr.instance.pvpParam.nEntryType == 0)
				{
				}
				else if(PVPOptionMgr.instance.pvpParam.nEntryType == 1)
				{
					AccountInformation.Instance.Coin -= PVPOptionMgr.instance.pvpParam.nEntryFee;
				}
				else if(PVPOptionMgr.instance.pvpParam.nEntryType == 2)
				{
					AccountInformation.Instance.Diamond -= PVPOptionMgr.instance.pvpParam.nEntryFee;
				}
			}
			else
			{
				CountdownEvent(false);
			}
			break;
		case ROOMSTATE.countDown:
			StartCoroutine("ForStartGame");
			break;
		case ROOMSTATE.loading:
			break;
		}
	}

	public void EnterNormalRoom(bool isOwner)
	{
		isRoomOwner = isOwner;
		pvpMode = PVPMODE.normal;
		RoomState = ROOMSTATE.readyMatch;
	}

	public void EnterLadderRoom()
	{
		// Ladder rooms have no owner and start matching at once.
		isRoomOwner = false;
		pvpMode = PVPMODE.ladder;
		RoomState = ROOMSTATE.isMatching;
	}

	public void ExitRoom()
	{
		RoomState = ROOMSTATE.empty;
		KBEMgr.Instance.reqEnterScene(0,-1);
	}

	void CompleteMatch()
	{
		RoomState = ROOMSTATE.completeMatch;
	}

	IEnumerator ChangeToCountDown()
	{
		yield return new WaitForSeconds(2f);
		RoomState = ROOMSTATE.countDown;
	}

	public void MatchPlayerBtnClick()
	{
		RoomState = ROOMSTATE.isMatching;
		FriendManager.instance.ReqMatchPlayer(KBEMgr.Instance.PVPSystem.MasterDBID,0);
	}

	void CancelMatchBtnClick()
	{
		StartCoroutine("waitForCancelMatch");	
	}

	/// <summary>
	/// The clip x sweeps from 0 to -1 in steps of 0.02 over 50 frames before the cancel acts, with
	/// the button disabled the whole time.
	/// </summary>
	IEnumerator waitForCancelMatch()
	{
		UIHintManager.instance.CreateHint("正在取消匹配……");
		cancelMatchBtn.enabled = false;
		tk2dClippedSprite cdSprite = cancelMatchBtn.transform.FindChild("CDSprite").GetComponent<tk2dClippedSprite>();
		cdSprite.ClipRect = new Rect(0f, 0f, 1f, 1f);
		cdSprite.renderer.enabled = true;
		Rect InitClipRect = new Rect(0f, 0f, 1f, 1f);
		for(int i = 0; i < 50; i++)
		{
			InitClipRect.x -= 0.02f;		
			cdSprite.ClipRect = InitClipRect;
			yield return 1;
		}
		cdSprite.renderer.enabled = false;
		// A normal room returns to readyMatch and sends the cancel request. A ladder room empties,
		// goes back one scene and leaves the team.
		if(pvpMode == PVPMODE.normal)
		{
			RoomState = ROOMSTATE.readyMatch;
			FriendManager.instance.ReqMatchPlayer(KBEMgr.Instance.PVPSystem.MasterDBID,1);

		}
		else if(pvpMode == PVPMODE.ladder)
		{
			RoomState = ROOMSTATE.empty;
			UISceneManager.Instance.BackBtnClick();
			EnterMatchState(false);
			KBEMgr.Instance.reqLeavePvpTeam();
		}
		cancelMatchBtn.enabled = true;
	}

	void ChangeMapBtnClick()
	{
		if(!isChangeMap)
		{
			UIHintManager.instance.CreateHint("尚未开启此功能！");
		}
		else
		{
			UIHintManager.instance.CreateHint("功能正在建设中……");
		}
	}

	void InviteFriendBtnClick()
	{
		FriendPanelControl.instance.SetPanel(0,true);
		FriendManager.instance.IsInviting = true;
	}

	/// <summary>
	/// Only isMatching and the three states after a found match show a hint.
	/// </summary>
	public void RefuseExitHint()
	{
		if(RoomState == ROOMSTATE.isMatching)
		{
			UIHintManager.instance.CreateHint("正在匹配，无法退出房间！"
			                          ,new Vector3(0f, 0.5f, -1f),Space.World);
		}
		else if(RoomState == ROOMSTATE.completeMatch
		       || RoomState == ROOMSTATE.countDown
		       || RoomState == ROOMSTATE.loading)
		{
			UIHintManager.instance.CreateHint("比赛即将开始，无法退出房间！"
			                                  ,new Vector3(0f, 0.5f, -1f),Space.World);			
		}
	}

	void CountdownStateExitHint()
	{
		UIHintManager.instance.CreateHint("正在倒计时，无法取消准备！"
		                                  ,new Vector3(0f, 0.5f, -1f),Space.World);	
	}

	void EnterMatchState(bool isEnter)
	{
		Transform currencyTrans = UpBarManager.instance.currencyBar;
		// The back button shows only outside match state and only in a normal room.
		UpBarManager.instance.BackBtn.gameObject.SetActive(!isEnter && pvpMode == PVPMODE.normal);
		if(isEnter)
		{
			currencyTrans.localPosition = new Vector3(currencyTrans.localPosition.x, 1f, currencyTrans.localPosition.z);
			UpBarManager.instance.ShowSceneName("正在匹配玩家……");

		}
		else
		{
			currencyTrans.localPosition = new Vector3(currencyTrans.localPosition.x, -0.3f, currencyTrans.localPosition.z);
			if(pvpMode == PVPMODE.normal)
			{
				UpBarManager.instance.ShowSceneName("好友战");
			}
		}
	}

	public void CountdownEvent(bool isCount)
	{
		countDownText.renderer.enabled = isCount;
		if(isCount)
		{
			// Starting by name lets StopCoroutine("Countdown") stop it.
			StartCoroutine("Countdown");
		}
		else
		{
			StopCoroutine("Countdown");
		}
	}

	IEnumerator Countdown()
	{
		// Eleven steps show 10 down to 0, one per second, and the text then stays at 0 until
		// hidden.
		for(int i = 0; i < 11;i++)
		{
			countDownText.text = string.Format("预计匹配时间：{0}秒", 10 - i);
			yield return new WaitForSeconds(1f);
		}
	}
	IEnumerator ForStartGame()
	{
		yield return new WaitForSeconds(.1f);
		StartGame();
	}

	void StartGame()
	{
		RoomState = ROOMSTATE.loading;
		if(pvpMode == PVPMODE.normal)
		{
			GlobalData.gameModeType = GameModeType.PVPNormal;
		}
		else if(pvpMode == PVPMODE.ladder)
		{
			GlobalData.gameModeType = GameModeType.PVPLadder;
		}
		// Ladder rooms get this name from PVPOptionMgr.EnterGameCallBack. readyMatch clears it.
		GlobalData.GameName = gameNameText.text;
		GlobalData.LoadLevel("PVPLoadingScene","GameScene");
	}

	public void TriggerCharacterClick(int receiver,int animIndex,int tapIndex)
	{
		// JudgeStr reads one digit for each field, so each value must be 0 to 9 for the code to
		// decode correctly.
		ChatControl.instance.CharacterClickSend(":/CC_" + receiver + animIndex + tapIndex);
	}

	public void ReceiveCharacterClick(int receiver,int animIndex,int tapIndex)
	{
		RoomPlayerManager.instance.GetRoomPlayerObj(receiver).roleObj.ChangeAnimation(animIndex,true,tapIndex);
	}

}
