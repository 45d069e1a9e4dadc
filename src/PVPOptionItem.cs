/*
 * Builds one arena mode card from a PVPParam and passes its enter button clicks to PVPOptionMgr.
 * SetData stores the param and derives an integer state: 1 when nGameOpen is 0, otherwise 2 or 3
 * from nEnabledRecommend. It then fills the reward bars from the award string and picks sprite
 * names ending in _0 for state 1 and _1 for other states. Each change of optionState calls
 * SetState, which reads sprites cached in Awake, so Awake must run before SetData.
 * myComparer_OptionItem orders the cards for display.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using GmCommon;
using DG.Tweening;

public class PVPOptionItem: MonoBehaviour
{
	public TextMesh optionNameText;	
	private string optionName;

	public tk2dUIItem enterBtn;
	public tk2dSprite bg;
	public tk2dSprite tuijian;
	public tk2dSprite awardNameBG;
	public Transform[] awardBars;
	private tk2dSprite[] awardBGSprites;
	private tk2dSprite[] awardSprites;
	private tk2dTextMesh[] awardValueTexts;
	public TextMesh introText;
	private tk2dSprite enterBtnBG;
	private tk2dSprite enterBtnPrice;
	private tk2dSprite enterBtnName;
	private tk2dSprite enterBtnShuxian;
	private tk2dTextMesh enterBtnPriceText;
	private int priceValue;
	private CurrencyType priceType;

	/// <summary>
	/// Starts at -1, so the first assignment of 1, 2 or 3 counts as a change and runs SetState.
	/// </summary>
	public int _optionState = -1;
	public int optionState {
		get {
			return _optionState;
		}
		set {
			if(_optionState != value)
			{
				_optionState = value;
				SetState(_optionState);
			}
		}
	}

	public int sortLevel;

	/// <summary>
	/// Every award bar and the enter button must have children with exactly these names, or
	/// GetComponent is called on a null result.
	/// </summary>
	void Awake()
	{
		awardBGSprites = new tk2dSprite[awardBars.Length];
		awardSprites = new tk2dSprite[awardBars.Length];
		awardValueTexts = new tk2dTextMesh[awardBars.Length];
		for(int i = 0; i < awardBars.Length; i++)
		{
			awardBGSprites[i] = awardBars[i].FindChild("BG").GetComponent<tk2dSprite>();
			awardSprites[i] = awardBars[i].FindChild("PriceSprite").GetComponent<tk2dSprite>();
			awardValueTexts[i] = awardBars[i].FindChild("ValueText").GetComponent<tk2dTextMesh>();
		}
		enterBtnBG = enterBtn.transform.FindChild("BG").GetComponent<tk2dSprite>();
		enterBtnPrice = enterBtn.transform.FindChild("PriceSprite").GetComponent<tk2dSprite>();
		enterBtnName = enterBtn.transform.FindChild("NameSprite").GetComponent<tk2dSprite>();
		enterBtnShuxian = enterBtn.transform.FindChild("Shuxian").GetComponent<tk2dSprite>();
		enterBtnPriceText = enterBtn.transform.FindChild("PriceText").GetComponent<tk2dTextMesh>();
	}

	/// <summary>
	/// Subscribing in OnEnable and unsubscribing in OnDisable keeps one handler attached per
	/// enabled period.
	/// </summary>
	void OnEnable()
	{
		enterBtn.OnClick += EnterBtnClick;
	}

	void OnDisable()
	{
		enterBtn.OnClick -= EnterBtnClick;
	}

	public void EnterBtnClick()
	{
		UISoundMgr.instance.PlayerBtnSound();
		// States 2 and 3 enter the game and state 1 only shows a hint. Any other value, such as
		// the initial -1, does nothing.
		if(optionState > 1)
		{
			PVPOptionMgr.instance.EnterGame(pvpParam);
		}
		else if (optionState == 1)
		{
			UIHintManager.instance.CreateHint("现在还没有开启此模式哦！");
		}
	}

	void Start ()
	{
	}

	private List<Award> awardList = new List<Award>();

	private PVPParam pvpParam;
	public void SetData(PVPParam data)
	{
		pvpParam = data;

		// nGameOpen of 0 overrides the recommend result afterwards. For example, recommend 1 with
		// open 0 passes through 3 and ends at 1, and SetState runs at each step. Recommend values
		// other than 0 and 1 leave the state as it was.
		if (pvpParam.nEnabledRecommend == 0)
		{
			optionState = 2;
		}
		else if (pvpParam.nEnabledRecommend == 1)
		{
			optionState = 3;	
		}

		if (pvpParam.nGameOpen == 0)
		{
			optionState = 1;
		}

		optionNameText.text = pvpParam.sGameName;
		// Only the text before the first ';' is read. It is a comma list of type:count pairs, so
		// "3:100,5:2" adds two awards, and int.Parse throws on a malformed pair.
		string tmpStrs = pvpParam.sAwardValues.Split(';')[0];
		string[] tmpArray = tmpStrs.Split(',');
		foreach(string tmpStr in tmpArray)
		{
			Award tmpAward;
			tmpAward = new Award();
			string[] tmpStr2 = tmpStr.Split(':');
			tmpAward.awardType = (AwardType)int.Parse(tmpStr2[0]);
			tmpAward.awardNum = int.Parse(tmpStr2[1]);
			awardList.Add(tmpAward);
		}
		// Bars beyond the award count are hidden, and awards beyond the bar count are not shown.
		for(int i = 0;i < awardBars.Length; i++)
		{
			if(i < awardList.Count)
			{
				awardBars[i].gameObject.SetActive(true);
				if(optionState == 1)
				{
					awardSprites[i].SetSprite(awardList[i].awardType + "_0");
				}
				else
				{
					awardSprites[i].SetSprite(awardList[i].awardType + "_1");
				}

				awardValueTexts[i].text = awardList[i].awardNum.ToString();
			}
			else
			{
				awardBars[i].gameObject.SetActive(false);
			}
		}

		introText.text =
			Util_zh.TextOfNewline(introText, pvpParam.sStartInfo, 140);

		// These sprite names come from nEntryType cast to AwardType, so each entry type code needs
		// a matching AwardType value and matching sprites.
		if (optionState == 1)
		{
			bg.SetSprite(
					((AwardType)pvpParam.nEntryType).ToString() + "ModelBG_0");
			enterBtnPrice.SetSprite(((AwardType)pvpParam.nEntryType).ToString() + "_0");
		}
		else
		{
			bg.SetSprite(
					((AwardType)pvpParam.nEntryType).ToString() + "ModelBG_1");
			enterBtnPrice.SetSprite(((AwardType)pvpParam.nEntryType).ToString() + "_1");
			
		}
		enterBtnPriceText.text = pvpParam.nEntryFee.ToString();
	}

	public PVPParam GetData()
	{
		return pvpParam;
	}

	/// <summary>
	/// For states 1 and below, every '1' character in each current sprite name becomes '0', not
	/// only the suffix, which switches the _1 sprite variants to _0.
	/// </summary>
	void SetState(int state)
	{
		if(state <= 1)
		{
			bg.SetSprite(bg.CurrentSprite.name.Replace('1','0'));
			awardNameBG.SetSprite(awardNameBG.CurrentSprite.name.Replace('1', '0'));
			for(int i = 0; i < awardBars.Length; i++)
			{
				awardBGSprites[i].SetSprite(awardBGSprites[i].CurrentSprite.name.Replace('1','0'));
				awardSprites[i].SetSprite(awardSprites[i].CurrentSprite.name.Replace('1','0'));
			}
			enterBtnBG.SetSprite(enterBtnBG.CurrentSprite.name.Replace('1','0'));
			enterBtnPrice.SetSprite(enterBtnPrice.CurrentSprite.name.Replace('1','0'));
			enterBtnShuxian.SetSprite(enterBtnShuxian.CurrentSprite.name.Replace('1','0'));
			enterBtnName.SetSprite(enterBtnName.CurrentSprite.name.Replace('1','0'));

		}
		tuijian.gameObject.SetActive(state == 3);
		// The button stays enabled in state 1, so a click still reaches EnterBtnClick and shows
		// the hint.
		enterBtn.enabled = state >= 1;
	}
}

/// <summary>
/// Sorts by optionState in descending order, then nEntryType ascending, then nEntryFee ascending.
/// For example, two state 2 cards with fees 50 and 10 put the 10 card first. GetData must already
/// be set on both cards.
/// </summary>
class myComparer_OptionItem:IComparer<PVPOptionItem>
{
	public int Compare(PVPOptionItem x, PVPOptionItem y)
	{
		if(y.optionState.CompareTo(x.optionState) != 0)
		{
			return y.optionState.CompareTo(x.optionState);
		}
		else
		{
			if(x.GetData().nEntryType.CompareTo(y.GetData().nEntryType) != 0)
			{
				return x.GetData().nEntryType.CompareTo(y.GetData().nEntryType);
			}
			else
			{
				return x.GetData().nEntryFee.CompareTo(y.GetData().nEntryFee	);
			}
		}
	}
}
