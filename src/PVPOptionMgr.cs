/*
 * Shows the arena mode list, rebuilds one card per PVPSystem.PVPParamList entry, and handles
 * entering a mode. OpenPanel and the PVPParamFresh event both call FreshData, which destroys the
 * old cards and then calls CreateOption. CreateOption spawns and sorts the cards and stacks them
 * small at one corner, then ShowOption tweens them into a row while input is blocked. A card click
 * calls EnterGame, and the server callback requests the scene. waitForEnter then polls until
 * PVPEnterLadder reports a result, and either opens the room or shows a hint.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using GmCommon;

public class PVPOptionMgr : MonoBehaviour
{

	public List<PVPOptionItem> optionList = new List<PVPOptionItem>();
	private myComparer_OptionItem OptionItemComparer
	= new myComparer_OptionItem();

	public Transform content;
	public UIScrollableArea_zh scroll;
	public PVPOptionItem optionItemPre;

	private PVPOptionItem optionItemTmp;
	public GameObject noParamHint;
	public tk2dUIItem backBtn;
	private Vector3 initPos = Vector3.left * 2.85f;
	private Vector3 offsetPos = Vector3.right * 2.85f;
	private Vector3 createPos = new Vector3(4.4f, -2.7f, 0f);
	private Vector3 createOffset = new Vector3(0.05f, 0f, 0.01f);
	private Vector3 createScale = new Vector3(0.2f, 0.2f, 1f);

	private int paramNum;
	public PVPParam pvpParam;
	public static PVPOptionMgr instance;
	public bool isOpen;

	private bool getCallBack = false;
	private int errorNum = 0;

	void Awake()
	{
		instance = this;
	}

	void OnEnable()
	{
		backBtn.OnClick += ClosePanel;
		PVPSystem.PVPParamFresh += FreshData;
		PVPSystem.PVPEnterLadder += PVPEnterLadder;
	}

	void OnDisable()
	{
		backBtn.OnClick -= ClosePanel;
		PVPSystem.PVPParamFresh -= FreshData;
		PVPSystem.PVPEnterLadder -= PVPEnterLadder;
	}

	void FreshData()
	{
		if(optionList.Count > 0)
		{
			for(int i = 0; i < optionList.Count; i++)
			{
				Destroy(optionList[i].gameObject);
			}
			optionList.Clear();
		}
		CreateOption();
	}

	public void OpenPanel()
	{
		// The panel is moved off screen rather than deactivated, so the OnEnable subscriptions
		// stay live while it is hidden.
		transform.localPosition = Vector3.back;
		FreshData();
		isOpen = true;
	}

	public void ClosePanel()
	{
		transform.localPosition = Vector3.right * 30f;
		isOpen = false;
	}

	void CreateOption()
	{
		paramNum = PVPSystem.PVPParamList.Count;
		noParamHint.SetActive(paramNum == 0);
		if(paramNum == 0)
		{
			return;
		}

		for(int i = 0; i < paramNum; i++)
		{
			optionItemTmp = optionItemPre.Spawn();
			optionItemTmp.transform.SetParent(content);

			optionItemTmp.SetData(PVPSystem.PVPParamList[i]);
			optionList.Add(optionItemTmp);
		}

		// The scroll length grows by one card spacing for each card past three. For example, 5
		// cards give (5 - 3) * 2.85 + 1.01 = 6.71.
		scroll.Value = 0.0f;
		if(paramNum <= 3)
		{
			scroll.ContentLength = 1.01f;
		}
		else
		{
			scroll.ContentLength = (paramNum - 3) * offsetPos.x + 1.01f;
		}

		// Sorting happens before placement, so both the tween order and the final slot follow the
		// comparer.
		optionList.Sort(OptionItemComparer);
		for(int i = 0; i < optionList.Count; i++)
		{
			optionList[i].transform.localScale = createScale;
			// Cards start at scale 0.2 at createPos, and each later card is offset by 0.05 in x
			// and 0.01 in z.
			optionList[i].transform.localPosition = createPos + i * createOffset;
			
		}
		StartCoroutine("ShowOption");
	}

	IEnumerator ShowOption()
	{
		UISceneManager.Instance.refuseInputPanel.gameObject.SetActive(true);
		// The start x centres the row: 0 for one card, -1.43 for two, and -2.85 for three or more.
		// Card i lands at initPos.x + 2.85 * i.
		if(optionList.Count <= 1)
		{
			initPos = Vector3.zero;
		}
		else if(optionList.Count <= 2)
		{
			initPos = Vector3.left * 1.43f;
		}
		else
		{
			initPos = Vector3.left * 2.85f;
		}
		float waitTime = 0.15f;
		for(int i = 0; i < optionList.Count; i++)
		{
			Util_zh.SetLocalZ(optionList[i].transform,0f);
			Util_zh.DoTweenHandle(mITweenType.MoveTo, Ease.OutBack, 0.35f, initPos + offsetPos * i,optionList[i].gameObject, true);
			Util_zh.DoTweenHandle(mITweenType.ScaleTo, Ease.Linear, 0.35f, Vector3.one,optionList[i].gameObject);
			// The first four cards are staggered by 0.15 s, and later cards start one frame apart.
			if(i < 4)
			{
				yield return new WaitForSeconds(waitTime);
			}
			else
			{
				yield return 1;
			}
		}
		// Input stays blocked until 0.1 s after the last card starts its tween.
		yield return new WaitForSeconds(0.1f);
		UISceneManager.Instance.refuseInputPanel.gameObject.SetActive(false);
	}

	public void EnterGame(PVPParam item)
	{
		Debug.Log("gameID:" + item.nGameID);
		string moneyType = string.Empty;
		// Entry types 0, 1 and 2 map to the codes "2", "0" and "1". Any other type sends an empty
		// code.
		if(item.nEntryType == 0)
		{
			moneyType = "2";
		}
		if(item.nEntryType == 1)
		{
			moneyType = "0";
		}
		else if(item.nEntryType == 2)
		{
			moneyType = "1";
		}
		// Kept so the callback here and RoomControl read the chosen mode's name, ID, entry type
		// and fee.
		pvpParam = item;
		SvrEventReceiver.ReqEvent("1:" + moneyType + ":" + item.nEntryFee, EnterGameCallBack, string.Empty);
	}

	private void EnterGameCallBack(int flag, string param)
	{
		// Flag 1 requests the scene and starts waiting, and flag 0 shows a hint. Other flags do
		// nothing.
		if(flag == 1)
		{
			RoomControl.instance.gameNameText.text = pvpParam.sGameName;
			KBEMgr.Instance.reqEnterScene(1, pvpParam.nGameID);
			StartCoroutine(waitForEnter(pvpParam.nGameID));

		}
		else if(flag == 0)
		{
			UIHintManager.instance.CreateHint("进入房间数据有误！");
		}
	}

	private IEnumerator waitForEnter(int gameID)
	{
		NetworkConnection.HasNetHint(true);
		// Waits each frame until PVPEnterLadder sets getCallBack. An errorNum of 0 opens the room.
		// Both fields are reset afterwards, so the next attempt waits again.
		while(!getCallBack)
		{
			yield return 1;
		}
		NetworkConnection.HasNetHint(false);
		if(errorNum == 0)
		{

			ClosePanel();
			UISceneManager.Instance.SwitchSence(EScene.pvpRoom);
			UpBarManager.instance.ShowSceneName("竞技场");
			RoomPlayerManager.instance.ReqEnterRoom(PVPMODE.ladder, false, gameID);
		}
		else
		{
			UIHintManager.instance.CreateHint("此模式尚未开启！");
		}
		errorNum = 0;
		getCallBack = false;
	}

	private void PVPEnterLadder(int error)
	{
		errorNum = error;
		getCallBack = true;
	}
}
