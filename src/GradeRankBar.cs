/*
 * Fills one ranking row from a dictionary record and opens that player's info when its button is
 * clicked. SetData reads the id, rank, score, level, name and head image. It shows places 1 to 3
 * with sprites and other places as text, picks a cup sprite from the score's tier, and tints the
 * row when the id is the local player's. The click handler is subscribed in OnEnable and removed
 * in OnDisable.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
public class GradeRankBar : RankBar{
	public tk2dSprite cupSprite;
	public tk2dSprite headSprite;
	public tk2dSprite headSpriteBG;
	public tk2dSprite barBG;
	public tk2dTextMesh rankText;
	public tk2dSprite rankSprite;
	public TextMesh levelText;
	public TextMesh cupValueText;
	public TextMesh vipLevelText;
	public TextMesh nameText;
	private int vipLevel;
	private int creditValue;
	public tk2dUIItem infoBtn;

	void OnEnable(){
		infoBtn.OnClick += InfoBtn_OnClick;
	}
	void OnDisable(){
		infoBtn.OnClick -= InfoBtn_OnClick;
	}

	public override void SetData (object data)
	{
		var rankData = data as Dictionary<string,object>;
		dbid = Convert.ToInt64(rankData["dbid"]);
		// The record's rank is zero-based, so a stored 0 is shown as place 1.
		rankValue = Convert.ToInt32(rankData["rank"]) + 1;
		creditValue = Convert.ToInt32(rankData["score"]);
		level = Convert.ToInt32(rankData["level"]);
		playerName = rankData["name"].ToString();
		headImg = rankData["headImg"].ToString();
		nameText.text = playerName;
		levelText.text = string.Format("Lv.{0}",level);
		// For example, place 2 uses "rankSprite_2", "RankBarBG_2" and head background 1; any other
		// place shows its number as text and uses head background 3.
		if(rankValue>0 && rankValue<4){
			rankSprite.renderer.enabled = true;
			rankText.renderer.enabled = false;
			rankSprite.SetSprite("rankSprite_"+rankValue);
			barBG.SetSprite("RankBarBG_"+rankValue);
			headSpriteBG.SetSprite("RankHeadBG_"+(rankValue-1));
		}else{
			rankSprite.renderer.enabled = false;
			rankText.renderer.enabled = true;
			rankText.text = rankValue.ToString();
			barBG.SetSprite("RankBarBG");
			headSpriteBG.SetSprite("RankHeadBG_3");
		}
		vipLevelText.text = vipLevel.ToString();
		cupValueText.text = creditValue.ToString();
		int levelID = AccountInformation.GetPvpCreditDan(creditValue);
		cupSprite.SetSprite("levelSprite_"+levelID);
		if(dbid == RankManager.instance.dbidOfme){
			transform.FindChild("BG").GetComponent<tk2dSprite>().color = new Color(0.8f,1f,0.8f,1f);
		}else{
			transform.FindChild("BG").GetComponent<tk2dSprite>().color = Color.white;
		}
	}

	void InfoBtn_OnClick ()
	{
		ShowPlayerInfoMgr.ReqPlayerInfo(dbid);
		UISoundMgr.instance.PlayerBtnSound();
	}
}
