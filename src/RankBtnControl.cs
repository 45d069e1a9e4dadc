/*
 * Picks which rank panel is active through two collapsible button groups. Player sub-buttons
 * select panels from 0 upward, and friend sub-buttons select their index plus 2. Setting
 * PanelIndex forwards it to RankManager, shows the last-week and award buttons only below 2, and
 * swaps the two main button backgrounds. One cursor sprite is moved under whichever sub-button is
 * chosen. The handlers are subscribed in OnEnable and removed in OnDisable.
 */
using UnityEngine;

/// <summary>
/// 排名列表按钮控制
/// </summary>
public class RankBtnControl : MonoBehaviour
{
	//主按钮
	public tk2dUIItem playerMainRankBtn;
	public tk2dUIItem[] playerRankBtns;
	
	public tk2dUIItem friendMainRankBtn;
	public tk2dUIItem[] friendRankBtns;

	public tk2dUIItem lastWeekRankBtn;

	public tk2dUIItem rankAwardBtn;
	
	public Transform playerRankBtnContent;
	
	public Transform friendRankBtnContent;
	
	int panelIndex=0;//0个人荣誉排行,1等级排行,2世界boss
	int windowPanelIndex=0;//0个人荣誉排行,1等级排行

	int PanelIndex{
		get{return panelIndex;}
		set{
			panelIndex = value;
			RankManager.instance.PanelIndex = panelIndex;

			// Below 2 the player main button uses "BtnBG_0" and the friend button "BtnBG_1"; from
			// 2 up the two are swapped.
			lastWeekRankBtn.gameObject.SetActive(panelIndex<2);
			rankAwardBtn.gameObject.SetActive(panelIndex<2);
			if(panelIndex<2){
				playerMainRankBtn.GetComponent<tk2dSprite>().SetSprite("BtnBG_0");
				friendMainRankBtn.GetComponent<tk2dSprite>().SetSprite("BtnBG_1");
			}else{
				playerMainRankBtn.GetComponent<tk2dSprite>().SetSprite("BtnBG_1");
				friendMainRankBtn.GetComponent<tk2dSprite>().SetSprite("BtnBG_0");
			}
		}
	}
	int WindowPanelIndex{
		get{return windowPanelIndex;}
		set{
			windowPanelIndex = value;
			RankManager.instance.WindowPanelIndex = windowPanelIndex;

		}
	}
	
	bool isPlayerRankBtnOpen = false;
	bool isFriendRankBtnOpen = false;
	
	/// <summary>
	/// Opening moves the friend group down to y 0.3, and closing moves it back to 1.42. Opening
	/// also reassigns the cursor index to itself, which sets the panel and cursor back to the
	/// player selection.
	/// </summary>
	bool IsPlayerRankBtnOpen{
		get{return isPlayerRankBtnOpen;}
		set{
			isPlayerRankBtnOpen = value;
			if(isPlayerRankBtnOpen){
				friendRankBtnContent.localPosition = friendRankBtnsDownPos;
				PlayerBtnCursorIndex = PlayerBtnCursorIndex;
			}else{
				friendRankBtnContent.localPosition = friendRankBtnsUpPos;
			}
			playerRankBtnContent.FindChild("PlayerBtnPanel").gameObject.SetActive(isPlayerRankBtnOpen);	
		}
	}
	bool IsFriendRankBtnOpen{
		get{return isFriendRankBtnOpen;}
		set{
			isFriendRankBtnOpen = value;
			// Reassigning the stored friend cursor sets the panel back to the friend choice, which
			// is 2 or more; this group moves no content.
			if(isFriendRankBtnOpen){
				FriendBtnCursorIndex = FriendBtnCursorIndex;
			}
			friendRankBtnContent.FindChild("FriendBtnPanel").gameObject.SetActive(isFriendRankBtnOpen);
		}
	}

	public Transform cursorSprite;
	int playerBtnCursorIndex=0;
	int friendBtnCursorIndex=0;

	int PlayerBtnCursorIndex{
		get{return playerBtnCursorIndex;}
		set{
			playerBtnCursorIndex = value;

			// Player cursor indices map straight to panels: cursor 1 selects panel 1.
			PanelIndex = playerBtnCursorIndex;

			cursorSprite.SetParent(playerRankBtns[playerBtnCursorIndex].transform);
			cursorSprite.localPosition = Vector3.forward*0.01f;
		}
	}
	int FriendBtnCursorIndex{
		get{return friendBtnCursorIndex;}
		set{
			friendBtnCursorIndex = value;
			// Friend cursor 0 selects panel 2, cursor 1 selects panel 3.
			PanelIndex = friendBtnCursorIndex+2;

			cursorSprite.SetParent(friendRankBtns[friendBtnCursorIndex].transform);
			cursorSprite.localPosition = Vector3.forward*0.01f;
		}
	}
	
	Vector3 friendRankBtnsUpPos = Vector3.up*1.42f;
	Vector3 friendRankBtnsDownPos = Vector3.up*0.3f;
	
	void OnEnable(){
		playerMainRankBtn.OnDownUIItem+= PlayerRankBtnsClick;
		friendMainRankBtn.OnDownUIItem += FriendRankBtnsClick;
		lastWeekRankBtn.OnDown += LastWeekRankBtnClick;
		rankAwardBtn.OnDown += RankAwardBtnClick;
		for (int i = 0; i < playerRankBtns.Length; i++) {
			playerRankBtns[i].OnDownUIItem+= PlayerRankBtnsClick;
		}
		for (int i = 0; i < friendRankBtns.Length; i++) {
			friendRankBtns[i].OnDownUIItem += FriendRankBtnsClick;
		}
	}

	void OnDisable(){
		playerMainRankBtn.OnDownUIItem-= PlayerRankBtnsClick;
		friendMainRankBtn.OnDownUIItem -= FriendRankBtnsClick;
		lastWeekRankBtn.OnDown -= LastWeekRankBtnClick;
		rankAwardBtn.OnDown -= RankAwardBtnClick;
		for (int i = 0; i < playerRankBtns.Length; i++) {
			playerRankBtns[i].OnDownUIItem-= PlayerRankBtnsClick;
		}
		for (int i = 0; i < friendRankBtns.Length; i++) {
			friendRankBtns[i].OnDownUIItem -= FriendRankBtnsClick;
		}
	}

	/// <summary>
	/// The main button toggles its group. A sub-button sets the cursor to its array position, and a
	/// button found in neither changes nothing.
	/// </summary>
	void PlayerRankBtnsClick(tk2dUIItem btn){
		if(btn==playerMainRankBtn){
			IsPlayerRankBtnOpen = !IsPlayerRankBtnOpen;
		}else{
			for (int i = 0; i < playerRankBtns.Length; i++) {
				if(btn == playerRankBtns[i]){
					PlayerBtnCursorIndex = i;
				}
			}
		}
	}
	void FriendRankBtnsClick(tk2dUIItem btn){
		if(btn==friendMainRankBtn){
			IsFriendRankBtnOpen = !IsFriendRankBtnOpen;
		}else{
			for (int i = 0; i < friendRankBtns.Length; i++) {
				if(btn == friendRankBtns[i]){
					FriendBtnCursorIndex = i;
				}
			}
		}
	}

	/// <summary>
	/// Only panels 0 and 1 have a last-week view; their index is copied into WindowPanelIndex,
	/// which forwards it to RankManager.
	/// </summary>
	void LastWeekRankBtnClick(){
		if(PanelIndex<2){
			WindowPanelIndex = PanelIndex;
		}
	}

	void RankAwardBtnClick(){
		UIHintManager.instance.CreateHint("努力获得更高排名吧，奖励少不了你的！");
	}
}
