/*
 * Drives a character detail panel. Awake finds four attribute bars and six skill rows by child
 * path, then fills them from CharacterShow's current RoleAttributes and RoleDatas whenever
 * CharacterShow raises its show or select events. The buy, attribute-upgrade and skill-upgrade
 * buttons each ask SvrEventReceiver.ReqPayEvent to charge an amount of a currency and handle the
 * result in a callback. Flag 1 applies the change, saves it through KBEMgr and redraws, and flag 0
 * shows a hint. Character indices here are zero-based and become a BaseCharacterID by adding one,
 * while role levels are one-based and index level rows as level minus one.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CharacterAttribute_UI : MonoBehaviour
{
	/// <summary>
	/// Number of attribute bars, matching the children Attribute_0 to Attribute_3 looked up in
	/// Awake.
	/// </summary>
	private const int attributeLength = 4;

	/// <summary>
	/// Number of skill rows, matching the children Skill_0 to Skill_5 looked up in Awake.
	/// </summary>
	private const int skillLength = 6;

	public tk2dSprite nameSprite;

	/// <summary>
	/// Holds one row per shown stat. Column 0 is the current value and column 1 the next-level
	/// value (left at 0 at max level). Column 2 is the stat's slot 0..8 in the nine-value list,
	/// which GetAttributeName turns into a label.
	/// </summary>
	private float[,] AttributeDatas;

	private Transform[] AttributeBars;

	private TextMesh[] AttributeNameTexts;

	private TextMesh[] AttributeNumTexts;

	private TextMesh[] AttributeNextNumTexts;

	private tk2dSprite[] AttributeArrows;

	private tk2dSprite[] AttributeMaxs;

	private Transform[] SkillBars;

	private tk2dUIItem[] SkillBtns;

	private tk2dSprite[] SkillSprites;

	private tk2dTextMesh[] SkillLevelTexts;

	private TextMesh[] SkillNameTexts;

	private TextMesh[] SkillInfoTexts;

	private tk2dUIItem[] SkillUpGradeBtns;

	private tk2dSprite[] SkillUpGradePriceSprites;

	private tk2dTextMesh[] SkillUpGradePriceTexts;

	private string[] SkillUpGradePriceType;

	private float[] SkillUpGradePriceValue;

	/// <summary>
	/// Zero-based index of the character on display; adding one gives its BaseCharacterID, and it
	/// is also part of each skill sprite name.
	/// </summary>
	private int CurShowEleNum;

	public tk2dUIItem BuyCharacterBtn;

	public tk2dUIItem AttributeUpgradeBtn;

	/// <summary>
	/// Replaced from CharacterShow.instance on every FreshAttributeData. The payment callbacks read
	/// and change its level, isUnlock and level_skill before saving it through KBEMgr.
	/// </summary>
	private RoleAttribute RoleAttributes;

	/// <summary>
	/// Per-level rows for the shown character: row level-1 is the current level and Count is the
	/// top level.
	/// </summary>
	private List<RoleDataManager> RoleDatas;

	private Dictionary<SkillName, SkillData> skillData;

	private Dictionary<SkillName, SkillStr> skillIntroduceData;

	public TextMesh CharacterLevelText;

	/// <summary>
	/// Set in Awake, so it points at the most recently awakened panel.
	/// </summary>
	public static CharacterAttribute_UI instance;

	private Color lockSpriteColor = new Color(0.4f, 0.4f, 0.4f);

	public ParticleSystem SkillUpGradeParticlePre;

	private ParticleSystem SkillUpGradeParticleObj;

	private Transform[] SkillMaxLevelText;

	private Transform[] SkillMaxLevelSprite;

	private Transform skillInfoPanel;

	private TextMesh skillInfoText;

	public Transform UnlockSkillPanel;

	public tk2dUIItem CloseUnlockSkillBtn;

	/// <summary>
	/// Every widget is found by a fixed child path, so a renamed or missing child makes the
	/// following FindChild or GetComponent call fail here. These arrays must be filled before
	/// OnEnable, which loops over SkillBtns and SkillUpGradeBtns.
	/// </summary>
	private void Awake()
	{
		instance = this;
		ScreenAdaptation();
		AttributeBars = new Transform[attributeLength];
		AttributeNumTexts = new TextMesh[attributeLength];
		AttributeNextNumTexts = new TextMesh[attributeLength];
		AttributeNameTexts = new TextMesh[attributeLength];
		AttributeArrows = new tk2dSprite[attributeLength];
		AttributeMaxs = new tk2dSprite[attributeLength];
		for (int i = 0; i < attributeLength; i++)
		{
			AttributeBars[i] = base.transform.FindChild("Attribute/Bars/Attribute_" + i);
			AttributeNumTexts[i] = AttributeBars[i].FindChild("NumText").GetComponent<TextMesh>();
			AttributeNextNumTexts[i] = AttributeBars[i].FindChild("NextNumText").GetComponent<TextMesh>();
			AttributeNameTexts[i] = AttributeBars[i].FindChild("AttributeName").GetComponent<TextMesh>();
			AttributeArrows[i] = AttributeBars[i].FindChild("Arrow").GetComponent<tk2dSprite>();
			AttributeMaxs[i] = AttributeBars[i].FindChild("MaxSprite").GetComponent<tk2dSprite>();
		}
		SkillBars = new Transform[skillLength];
		SkillBtns = new tk2dUIItem[skillLength];
		SkillSprites = new tk2dSprite[skillLength];
		SkillLevelTexts = new tk2dTextMesh[skillLength];
		SkillNameTexts = new TextMesh[skillLength];
		SkillInfoTexts = new TextMesh[skillLength];
		SkillUpGradeBtns = new tk2dUIItem[skillLength];
		SkillUpGradePriceSprites = new tk2dSprite[skillLength];
		SkillUpGradePriceTexts = new tk2dTextMesh[skillLength];
		SkillMaxLevelText = new Transform[skillLength];
		SkillMaxLevelSprite = new Transform[skillLength];
		// The skill tables are read once from LoadingResources, so they hold whatever that
		// singleton contains when this panel awakes.
		skillData = Singleton<LoadingResources>.Instance.skillData;
		skillIntroduceData = Singleton<LoadingResources>.Instance.skillIntroduceData;
		for (int j = 0; j < skillLength; j++)
		{
			SkillBars[j] = base.transform.FindChild("SixSkills/Scroll/Content/Skill_" + j);
			SkillBtns[j] = SkillBars[j].GetComponent<tk2dUIItem>();
			SkillSprites[j] = SkillBars[j].FindChild("SkillSprite").GetComponent<tk2dSprite>();
			SkillLevelTexts[j] = SkillBars[j].FindChild("SkillLevelText").GetComponent<tk2dTextMesh>();
			SkillNameTexts[j] = SkillBars[j].FindChild("SkillName").GetComponent<TextMesh>();
			SkillInfoTexts[j] = SkillBars[j].FindChild("Introduce").GetComponent<TextMesh>();
			SkillUpGradeBtns[j] = SkillBars[j].FindChild("UpgradeBtn").GetComponent<tk2dUIItem>();
			SkillUpGradePriceSprites[j] = SkillUpGradeBtns[j].transform.FindChild("PriceUnit").GetComponent<tk2dSprite>();
			SkillUpGradePriceTexts[j] = SkillUpGradePriceSprites[j].transform.FindChild("Num").GetComponent<tk2dTextMesh>();
			SkillMaxLevelText[j] = SkillBars[j].FindChild("SkillMaxText");
			SkillMaxLevelSprite[j] = SkillBars[j].FindChild("SkillMaxSprite");
		}
		skillInfoPanel = base.transform.FindChild("SixSkills/Scroll/Content/SkillInfo");
		skillInfoText = skillInfoPanel.FindChild("Info").GetComponent<TextMesh>();
		SkillUpGradeParticlePre.CreatePool();
	}

	/// <summary>
	/// Moves and scales the panel by UISceneManager.screenOffsetScale; zero leaves it unchanged.
	/// For example, -0.4 gives num 0.4: scale shrinks by 0.06 on each axis, the panel moves left
	/// 0.148, Attribute moves up 0.06 and SixSkills moves down 0.14.
	/// </summary>
	private void ScreenAdaptation()
	{
		float num = UISceneManager.screenOffsetScale;
		if (num > 0f)
		{
			base.transform.localPosition += Vector3.right * 0.5f * num;
		}
		else if (num < 0f)
		{
			num = 0f - num;
			base.transform.localScale -= Vector3.one * 0.15f * num;
			base.transform.localPosition += Vector3.left * 0.37f * num;
			base.transform.FindChild("Attribute").localPosition += Vector3.up * 0.15f * num;
			base.transform.FindChild("SixSkills").localPosition += Vector3.down * 0.35f * num;
		}
	}

	/// <summary>
	/// Each subscription here is removed in OnDisable, so a disabled panel reacts to no
	/// CharacterShow event or button. Both CharacterShow events call the one-argument
	/// FreshAttributeData.
	/// </summary>
	private void OnEnable()
	{
		CharacterShow.CurShowNumEvent += FreshAttributeData;
		CharacterShow.SelectCharacterNumEvent += FreshAttributeData;
		for (int i = 0; i < SkillBtns.Length; i++)
		{
			// OnDownUIItem passes the pressed item so SkillBtnDown can find its row. OnUp passes
			// nothing, so SkillBtnUp stops whichever long press is running.
			SkillBtns[i].OnDownUIItem += SkillBtnDown;
			SkillBtns[i].OnUp += SkillBtnUp;
			SkillUpGradeBtns[i].OnDownUIItem += SkillUpGradeBtnClick;
		}
		BuyCharacterBtn.OnDown += BuyCharacterBtnClick;
		AttributeUpgradeBtn.OnDown += UpgradeBtnClick;
		CloseUnlockSkillBtn.OnClick += CloseUnlockSkillPanel;
	}

	private void OnDisable()
	{
		CharacterShow.CurShowNumEvent -= FreshAttributeData;
		CharacterShow.SelectCharacterNumEvent -= FreshAttributeData;
		for (int i = 0; i < SkillBtns.Length; i++)
		{
			SkillBtns[i].OnDownUIItem -= SkillBtnDown;
			SkillBtns[i].OnUp -= SkillBtnUp;
			SkillUpGradeBtns[i].OnDownUIItem -= SkillUpGradeBtnClick;
		}
		BuyCharacterBtn.OnDown -= BuyCharacterBtnClick;
		AttributeUpgradeBtn.OnDown -= UpgradeBtnClick;
		CloseUnlockSkillBtn.OnClick -= CloseUnlockSkillPanel;
	}

	/// <summary>
	/// InitData pulls the current index straight from CharacterShow instead of waiting for an
	/// event. The account-level subscription outlives disabling and is removed only in OnDestroy.
	/// </summary>
	private void Start()
	{
		InitData();
		AccountInformation.Instance.ValueUpdateEvent += OnValueUpdateEventArgs;
	}

	private void OnDestroy()
	{
		AccountInformation.Instance.ValueUpdateEvent -= OnValueUpdateEventArgs;
	}

	/// <summary>
	/// The buy price is indexed by AccountInformation.Level, so an account level change redraws the
	/// buy button.
	/// </summary>
	private void OnValueUpdateEventArgs(object obj, ValueUpdateEventArgs valueUpdateEventArgs)
	{
		if (valueUpdateEventArgs.key == "AccountLevel")
		{
			IsCharacterBuy();
		}
	}

	/// <summary>
	/// Does nothing if CharacterShow.instance is missing, leaving RoleAttributes null until a later
	/// FreshAttributeData.
	/// </summary>
	private void InitData()
	{
		if ((bool)CharacterShow.instance)
		{
			CurShowEleNum = CharacterShow.instance.CurShowEleNum;
			FreshAttributeData(CurShowEleNum);
		}
	}

	/// <summary>
	/// Only an unlocked character can become the selected one.
	/// </summary>
	public void PitchOnBtnClick()
	{
		if (RoleAttributes.isUnlock)
		{
			CharacterShow.instance.SelectCharacterNum = CurShowEleNum;
		}
	}

	/// <summary>
	/// The upgrade cost comes from the row at the current level. For example, level 3 reads
	/// roleData[2]. The payment result arrives in UpgradeBtnClickCallBack.
	/// </summary>
	public void UpgradeBtnClick()
	{
		CurrencyType currencyName = Singleton<LoadingResources>.Instance.roleSaveData[(BaseCharacterID)(CurShowEleNum + 1)].roleData[RoleAttributes.level - 1].currencyName;
		int currencyNumber = Singleton<LoadingResources>.Instance.roleSaveData[(BaseCharacterID)(CurShowEleNum + 1)].roleData[RoleAttributes.level - 1].currencyNumber;
		SvrEventReceiver.ReqPayEvent(currencyName, currencyNumber, UpgradeBtnClickCallBack, string.Empty);
	}

	/// <summary>
	/// Acts on flag 1 and flag 0 only; any other flag leaves everything unchanged.
	/// </summary>
	private void UpgradeBtnClickCallBack(int flag, string param)
	{
		if (flag == 1)
		{
			// Repeats the unlock and level-cap checks, so a payment result never raises level past
			// RoleDatas.Count.
			if (RoleAttributes.isUnlock && RoleAttributes.level < RoleDatas.Count)
			{
				RoleAttributes.level++;
				LoadingSaveData.GetInstance().dailyTaskSaveData.roleUpgrade++;
				LoadingSaveData.GetInstance().dailyTaskSaveData.roleOrMountUpgrade++;
				// Reaching level 5 raises skills 4 and 5 by one level each before the save, so the
				// saved dictionary includes them.
				if (RoleAttributes.level == 5)
				{
					RoleAttributes.level_skill[4]++;
					RoleAttributes.level_skill[5]++;
				}
				MonoSingleton<KBEMgr>.Instance.reqUpdateCharacterInfo(CurShowEleNum, RoleAttributes.ConvertToSavedDictionary(), RoleAttributes);
				// GlobalData.CharacterLevel follows only the selected character, not one that is
				// merely on display.
				if (CurShowEleNum == CharacterShow.instance.SelectCharacterNum)
				{
					GlobalData.CharacterLevel = RoleAttributes.level;
				}
				CharacterLevelText.text = "Lv." + RoleAttributes.level;
				FreshAttributeData(CurShowEleNum, false);
				if (RoleAttributes.level < RoleDatas.Count)
				{
					IsCharacterBuy();
				}
				CharacterShow.instance.CharacterGradeUpEffect(CurShowEleNum);
				// Reports the upgrade to the Collector of LORVOTEC with a label built from
				// baseCharacterID, a count of 1 and an amount read from roleSaveData at the new
				// level.
				MonoSingleton<LORVOTEC>.Instance.Collector.OnPurchase("角色" + RoleAttributes.baseCharacterID.ToString() + "升级", 1, Singleton<LoadingResources>.Instance.roleSaveData[(BaseCharacterID)(CurShowEleNum + 1)].roleData[RoleAttributes.level - 1].currencyNumber);
			}
		}
		else if (flag == 0)
		{
			UIHintManager.instance.CreateHint("人物升级数据有误！");
		}
	}

	/// <summary>
	/// Makes exactly one of the buy and upgrade buttons active. For a locked character it fills the
	/// buy price from accountLevelData at the current account level, column CurShowEleNum, using
	/// the currency enum's name as the sprite name. Returns isUnlock, so callers use it both to
	/// redraw and as an unlock test.
	/// </summary>
	public bool IsCharacterBuy()
	{
		BuyCharacterBtn.gameObject.SetActive(!RoleAttributes.isUnlock);
		AttributeUpgradeBtn.gameObject.SetActive(RoleAttributes.isUnlock);
		if (!RoleAttributes.isUnlock)
		{
			BuyCharacterBtn.transform.FindChild("PriceUnit").GetComponent<tk2dSprite>().SetSprite(Singleton<LoadingResources>.Instance.accountLevelData[AccountInformation.Instance.Level].currencyTypes[CurShowEleNum].ToString());
			BuyCharacterBtn.transform.FindChild("PriceUnit/Num").GetComponent<tk2dTextMesh>().text = Singleton<LoadingResources>.Instance.accountLevelData[AccountInformation.Instance.Level].currencyNumber[CurShowEleNum].ToString();
		}
		return RoleAttributes.isUnlock;
	}

	private void BuyCharacterBtnClick()
	{
		// The charged price uses the same account level and column that IsCharacterBuy displays.
		CurrencyType currencyName = Singleton<LoadingResources>.Instance.accountLevelData[AccountInformation.Instance.Level].currencyTypes[CurShowEleNum];
		int currencyNumber = Singleton<LoadingResources>.Instance.accountLevelData[AccountInformation.Instance.Level].currencyNumber[CurShowEleNum];
		SvrEventReceiver.ReqPayEvent(currencyName, currencyNumber, BuyCharacterBtnClickCallBack, string.Empty);
	}

	/// <summary>
	/// On flag 1 the character is marked unlocked, counted once toward the unlocked-role growth
	/// task, and saved under the index baseCharacterID minus one.
	/// </summary>
	private void BuyCharacterBtnClickCallBack(int flag, string param)
	{
		if (flag == 1)
		{
			RoleAttributes.isUnlock = true;
			LoadingSaveData.GetInstance().growthTaskSaveData.AddGrowthTaskData(GrowThTaskType.unlockRoleNumber, 1);
			MonoSingleton<KBEMgr>.Instance.reqUpdateCharacterInfo((int)RoleAttributes.baseCharacterID - 1, RoleAttributes.ConvertToSavedDictionary(), RoleAttributes);
			IsCharacterBuy();
			// Hides the buy panel, shows the pick marker and opens the unlock panel before
			// redrawing the attributes.
			CharacterShow.instance.BuyPanel.gameObject.SetActive(false);
			ScrollViewSlide_zh.instance.clickPitchOnTrans.renderer.enabled = true;
			CharacterShow.instance.OpenUnlockPanel();
			FreshAttributeData(CurShowEleNum, true);
		}
		else if (flag == 0)
		{
			UIHintManager.instance.CreateHint("购买人物数据有误！");
		}
	}

	/// <summary>
	/// The price comes from the current level's row even at max level, but it is shown only when
	/// not at max. Only Coin and Diamonds change the price sprite; any other currency keeps the
	/// previous one. At max level the button is disabled and shows the MAX sprite.
	/// </summary>
	private void JugeUpgradeBtnState(bool isMaxLevel, int CurrentCharacterNum)
	{
		CurrencyType currencyName = Singleton<LoadingResources>.Instance.roleSaveData[(BaseCharacterID)(CurrentCharacterNum + 1)].roleData[RoleAttributes.level - 1].currencyName;
		int currencyNumber = Singleton<LoadingResources>.Instance.roleSaveData[(BaseCharacterID)(CurrentCharacterNum + 1)].roleData[RoleAttributes.level - 1].currencyNumber;
		if (currencyName == CurrencyType.Coin)
		{
			AttributeUpgradeBtn.transform.FindChild("PriceUnit").GetComponent<tk2dSprite>().SetSprite("Coin");
		}
		else if (currencyName == CurrencyType.Diamonds)
		{
			AttributeUpgradeBtn.transform.FindChild("PriceUnit").GetComponent<tk2dSprite>().SetSprite("Diamond");
		}
		AttributeUpgradeBtn.transform.FindChild("PriceUnit/Num").GetComponent<tk2dTextMesh>().text = currencyNumber.ToString();
		if (!isMaxLevel)
		{
			AttributeUpgradeBtn.enabled = true;
			AttributeUpgradeBtn.transform.FindChild("BtnSprite/Sprite").GetComponent<tk2dSprite>().SetSprite("upGrade");
			AttributeUpgradeBtn.transform.FindChild("PriceUnit").gameObject.SetActive(true);
		}
		else
		{
			AttributeUpgradeBtn.enabled = false;
			AttributeUpgradeBtn.transform.FindChild("BtnSprite/Sprite").GetComponent<tk2dSprite>().SetSprite("MAX");
			AttributeUpgradeBtn.transform.FindChild("PriceUnit").gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Single-argument form with the shape CharacterShow's events pass; it forwards isGradeUp as
	/// true.
	/// </summary>
	public void FreshAttributeData(int Index) { FreshAttributeData(Index, true); }

	/// <summary>
	/// Rebuilds the panel for character Index: it reloads attributes from CharacterShow, redraws
	/// the skills and buy state, then builds AttributeDatas from the nine per-level stats and lays
	/// them on the bars in order.
	/// </summary>
	public void FreshAttributeData(int Index, bool isGradeUp = true)
	{
		CurShowEleNum = Index;
		// Only Index comes from the argument; the attribute and level data are whatever
		// CharacterShow holds at this moment.
		RoleAttributes = CharacterShow.instance.RoleAttributes;
		RoleDatas = CharacterShow.instance.RoleDatas;
		CharacterLevelText.text = "Lv." + RoleAttributes.level;
		// Runs before the IsCharacterBuy below, but each skill row calls IsCharacterBuy itself, so
		// the buttons are already current here.
		FreshSkillData(CurShowEleNum);
		if (IsCharacterBuy())
		{
			CharacterShow.instance.BuyPanel.gameObject.SetActive(false);
			CharacterLevelText.renderer.enabled = true;
		}
		else
		{
			CharacterShow.instance.BuyPanel.gameObject.SetActive(true);
			CharacterLevelText.renderer.enabled = false;
		}
		// Nine fixed slots, in the same order GetAttributeName uses for its labels.
		float[] currentValues = new float[9];
		float[] nextValues = null;
		currentValues[0] = RoleDatas[RoleAttributes.level - 1].velocityFront;
		currentValues[1] = RoleDatas[RoleAttributes.level - 1].maxVelocityFront;
		currentValues[2] = RoleDatas[RoleAttributes.level - 1].expPlus;
		currentValues[3] = RoleDatas[RoleAttributes.level - 1].goldBouns;
		currentValues[4] = RoleDatas[RoleAttributes.level - 1].pieceChance;
		currentValues[5] = RoleDatas[RoleAttributes.level - 1].decAvoidVelocityPlus;
		currentValues[6] = RoleDatas[RoleAttributes.level - 1].invincibleTime;
		currentValues[7] = RoleDatas[RoleAttributes.level - 1].mountStarNeed;
		currentValues[8] = RoleDatas[RoleAttributes.level - 1].reviveTime;
		bool isMaxLevel = false;
		// A next-level row exists only while level < RoleDatas.Count. For example, with 10 rows,
		// level 10 is the maximum: isMaxLevel becomes true and nextValues stays null.
		if (RoleAttributes.level < RoleDatas.Count)
		{
			nextValues = new float[9];
			nextValues[0] = RoleDatas[RoleAttributes.level].velocityFront;
			nextValues[1] = RoleDatas[RoleAttributes.level].maxVelocityFront;
			nextValues[2] = RoleDatas[RoleAttributes.level].expPlus;
			nextValues[3] = RoleDatas[RoleAttributes.level].goldBouns;
			nextValues[4] = RoleDatas[RoleAttributes.level].pieceChance;
			nextValues[5] = RoleDatas[RoleAttributes.level].decAvoidVelocityPlus;
			nextValues[6] = RoleDatas[RoleAttributes.level].invincibleTime;
			nextValues[7] = RoleDatas[RoleAttributes.level].mountStarNeed;
			nextValues[8] = RoleDatas[RoleAttributes.level].reviveTime;
		}
		else
		{
			isMaxLevel = true;
		}
		JugeUpgradeBtnState(isMaxLevel, Index);
		// A current value of exactly -1 marks a stat this character does not use. For example, if
		// only slots 0, 2, 3 and 6 differ from -1, shownCount is 4 and the rows hold slots 0, 2, 3
		// and 6 in that order.
		int shownCount = 0;
		for (int i = 0; i < currentValues.Length; i++)
		{
			if (currentValues[i] != -1f)
			{
				shownCount++;
			}
		}
		AttributeDatas = new float[shownCount, 3];
		int row = 0;
		for (int j = 0; j < currentValues.Length; j++)
		{
			if (currentValues[j] != -1f)
			{
				AttributeDatas[row, 0] = currentValues[j];
				// At max level nextValues is null, so column 1 is left at the array's default 0
				// and never displayed.
				if (!isMaxLevel)
				{
					AttributeDatas[row, 1] = nextValues[j];
				}
				AttributeDatas[row, 2] = j;
				row++;
			}
		}
		// Only 4 bar objects exist. If more than 4 stats are not -1, shownCount goes past 4 and the
		// label loop below indexes past the arrays.
		for (int k = 0; k < attributeLength; k++)
		{
			if (k < shownCount)
			{
				AttributeNameTexts[k].transform.parent.gameObject.SetActive(true);
			}
			else
			{
				AttributeNameTexts[k].transform.parent.gameObject.SetActive(false);
			}
		}
		for (int l = 0; l < shownCount; l++)
		{
			AttributeNameTexts[l].text = GetAttributeName(l, (int)AttributeDatas[l, 2]);
			AttributeNumTexts[l].text = AttributeDatas[l, 0].ToString();
			// The max sprite and the arrow are opposites on every shown bar.
			AttributeMaxs[l].renderer.enabled = isMaxLevel;
			AttributeArrows[l].renderer.enabled = !isMaxLevel;
			if (!isMaxLevel)
			{
				AttributeNextNumTexts[l].text = AttributeDatas[l, 1].ToString();
			}
			else
			{
				AttributeNextNumTexts[l].text = string.Empty;
			}
		}
	}

	/// <summary>
	/// With the default skillIndex -1 all six rows are redrawn; a non-negative index redraws only
	/// that row, as after a single skill upgrade.
	/// </summary>
	private void FreshSkillData(int charaterIndex, int skillIndex = -1)
	{
		if (skillIndex >= 0)
		{
			freshSkillData(charaterIndex, skillIndex);
			return;
		}
		for (int i = 0; i < skillLength; i++)
		{
			freshSkillData(charaterIndex, i);
		}
	}

	/// <summary>
	/// Refreshes one skill row. isMaxLevel means the skill is at max level, isSkillLocked means the
	/// character is below the skill's unlock level, and isCharacterLocked means the character is
	/// still locked. Locked characters show no level, max or upgrade widgets.
	/// </summary>
	private void freshSkillData(int charaterIndex, int skillIndex)
	{
		bool isMaxLevel = Skill_LevelUp.GetInstance().IsMaxLevel((BaseCharacterID)(charaterIndex + 1), skillIndex);
		string[] word_CurrentData = Skill_LevelUp.GetInstance().GetWord_CurrentData((BaseCharacterID)(charaterIndex + 1), skillIndex);
		bool isSkillLocked = false;
		bool isCharacterLocked = !IsCharacterBuy();
		SkillStr word = Skill_LevelUp.GetInstance().GetWord((BaseCharacterID)(charaterIndex + 1), skillIndex, 22);
		SkillInfoTexts[skillIndex].text = Util_zh.TextOfNewline(SkillInfoTexts[skillIndex], word.intro, 300);
		SkillLevelTexts[skillIndex].text = Skill_LevelUp.GetInstance().GetSkillLevel((BaseCharacterID)(charaterIndex + 1), skillIndex).ToString();
		// Uses CurShowEleNum while neighbouring calls use charaterIndex; every caller here passes
		// CurShowEleNum, so both name the same character.
		int skillLevel = Skill_LevelUp.GetInstance().GetSkillLevel((BaseCharacterID)(CurShowEleNum + 1), skillIndex);
		// unlockLevel is text parsed on each redraw, so a non-numeric value throws
		// FormatException. For example, unlockLevel "5" at character level 3 locks the skill.
		if (RoleAttributes.level < int.Parse(word.unlockLevel))
		{
			isSkillLocked = true;
		}
		else
		{
			isSkillLocked = false;
		}
		// Sprite names follow UISkillButtonSprite_{character}_{skill}, with _0 appended for the
		// locked look. For example, character 2, skill 4, locked gives UISkillButtonSprite_2_4_0.
		string text = "UISkillButtonSprite_" + CurShowEleNum + "_" + skillIndex;
		if (isSkillLocked)
		{
			text += "_0";
			SkillNameTexts[skillIndex].text = string.Format("{0}({1}级解锁)", word.name, word.unlockLevel);
		}
		else
		{
			// An unlocked skill below its limit level shows its level. At or above the limit but
			// not at max, the label carries a note about the next character level. At max it shows
			// the full-level label.
			int limitlevel = Skill_LevelUp.GetInstance().GetLimitlevel((BaseCharacterID)(charaterIndex + 1), skillIndex);
			if (skillLevel < limitlevel)
			{
				SkillNameTexts[skillIndex].text = string.Format("{0}(Lv.{1})", word.name, skillLevel);
			}
			else if (!isMaxLevel)
			{
				SkillNameTexts[skillIndex].text = string.Format("{0}(Lv.{1},角色下一级可升级)", word.name, skillLevel);
			}
			else
			{
				SkillNameTexts[skillIndex].text = string.Format("{0}(Lv.{1}(满级))", word.name, skillLevel);
			}
		}
		SkillSprites[skillIndex].SetSprite(text);
		SkillLevelTexts[skillIndex].text = skillLevel.ToString();
		// These four widgets appear only when both the character and the skill are unlocked. The
		// level text and upgrade button show below max, and the max text and sprite show at max.
		SkillLevelTexts[skillIndex].gameObject.SetActive(!isCharacterLocked && !isSkillLocked && !isMaxLevel);
		SkillMaxLevelText[skillIndex].gameObject.SetActive(!isCharacterLocked && !isSkillLocked && isMaxLevel);
		SkillMaxLevelSprite[skillIndex].gameObject.SetActive(!isCharacterLocked && !isSkillLocked && isMaxLevel);
		SkillUpGradeBtns[skillIndex].gameObject.SetActive(!isCharacterLocked && !isSkillLocked && !isMaxLevel);
		// A locked character keeps its previous button sprite and price, since all the row's
		// widgets are already hidden.
		if (isCharacterLocked)
		{
			return;
		}
		if (isSkillLocked)
		{
			SkillUpGradeBtns[skillIndex].transform.FindChild("BtnSprite").GetComponent<tk2dSprite>().SetSprite("UpGradeBtn_0");
		}
		else
		{
			SkillUpGradeBtns[skillIndex].transform.FindChild("BtnSprite").GetComponent<tk2dSprite>().SetSprite("UpGradeBtn_1");
		}
		if (!isMaxLevel && !isSkillLocked)
		{
			// The shown price comes from GetCurrency's currency_1 and num_1, the same fields
			// SkillUpGradeBtnClick charges.
			int num_ = Skill_LevelUp.GetInstance().GetCurrency((BaseCharacterID)(charaterIndex + 1), skillIndex).num_1;
			if (Skill_LevelUp.GetInstance().GetCurrency((BaseCharacterID)(charaterIndex + 1), skillIndex).currency_1 == CurrencyType.Coin)
			{
				SkillUpGradePriceSprites[skillIndex].SetSprite("Coin");
			}
			else if (Skill_LevelUp.GetInstance().GetCurrency((BaseCharacterID)(charaterIndex + 1), skillIndex).currency_1 == CurrencyType.Diamonds)
			{
				SkillUpGradePriceSprites[skillIndex].SetSprite("Diamond");
			}
			SkillUpGradePriceTexts[skillIndex].text = num_.ToString();
		}
	}

	/// <summary>
	/// Starts LongPressSkill by name with the pressed row's index, so that SkillBtnUp can stop it
	/// by the same name.
	/// </summary>
	private void SkillBtnDown(tk2dUIItem btn)
	{
		for (int i = 0; i < SkillBtns.Length; i++)
		{
			if (btn == SkillBtns[i])
			{
				StartCoroutine("LongPressSkill", i);
			}
		}
	}

	/// <summary>
	/// A release within 0.3 seconds stops the coroutine before the panel appears; a later release
	/// hides the panel.
	/// </summary>
	private void SkillBtnUp()
	{
		StopCoroutine("LongPressSkill");
		showSkillInfo(false);
	}

	private IEnumerator LongPressSkill(int skillIndex)
	{
		yield return new WaitForSeconds(0.3f);
		showSkillInfo(true, skillIndex);
	}

	/// <summary>
	/// Moves the info panel to the pressed row's height and writes one line per attribute_ui entry:
	/// the property name, the current value, and the next value or MAX. skillIndex keeps its
	/// default 0 only in the hiding call, where it is not read.
	/// </summary>
	private void showSkillInfo(bool isShow, int skillIndex = 0)
	{
		if (isShow)
		{
			Util_zh.SetLocalY(skillInfoPanel.transform, SkillBars[skillIndex].localPosition.y);
			skillInfoPanel.gameObject.SetActive(true);
			SkillStr word = Skill_LevelUp.GetInstance().GetWord((BaseCharacterID)(CurShowEleNum + 1), skillIndex, 22);
			SkillAttribute currency = Skill_LevelUp.GetInstance().GetCurrency((BaseCharacterID)(CurShowEleNum + 1), skillIndex);
			// Starts as null; C# string concatenation treats null as empty, so the first += yields
			// just the first line. With an empty attribute_ui the text stays null.
			string text = null;
			bool isMaxLevel = Skill_LevelUp.GetInstance().IsMaxLevel((BaseCharacterID)(CurShowEleNum + 1), skillIndex);
			string[] nextData = null;
			if (!isMaxLevel)
			{
				nextData = Skill_LevelUp.GetInstance().GetWord_NextData((BaseCharacterID)(CurShowEleNum + 1), skillIndex);
				// word.property and nextData are indexed by attribute_ui's positions,
				// so they must hold at least as many entries as attribute_ui.
				for (int i = 0; i < currency.attribute_ui.Length; i++)
				{
					text += string.Format("<color=#ffe375>{0}:</color> {1} → <color=#a9d774>{2}</color>\n", word.property[i], currency.attribute_ui[i], nextData[i]);
				}
			}
			else
			{
				for (int j = 0; j < currency.attribute_ui.Length; j++)
				{
					text += string.Format("<color=#ffe375>{0}:</color> {1} → <color=#fe660a>{2}</color>\n", word.property[j], currency.attribute_ui[j], "MAX");
				}
			}
			skillInfoText.text = text;
		}
		else
		{
			skillInfoPanel.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// skillIndex stays -1 if btn is not one of the six upgrade buttons. It is passed through
	/// the payment request as a string and parsed again in the callback.
	/// </summary>
	private void SkillUpGradeBtnClick(tk2dUIItem btn)
	{
		int skillIndex = -1;
		for (int i = 0; i < SkillUpGradeBtns.Length; i++)
		{
			if (btn == SkillUpGradeBtns[i])
			{
				skillIndex = i;
				break;
			}
		}
		// If IsLevelUpEnable is false, a hint is shown. If it is true but the skill is already at
		// max level, nothing happens and no payment is requested.
		if (Skill_LevelUp.GetInstance().IsLevelUpEnable((BaseCharacterID)(CurShowEleNum + 1), skillIndex))
		{
			if (!Skill_LevelUp.GetInstance().IsMaxLevel((BaseCharacterID)(CurShowEleNum + 1), skillIndex))
			{
				CurrencyType currency_ = Skill_LevelUp.GetInstance().GetCurrency((BaseCharacterID)(CurShowEleNum + 1), skillIndex).currency_1;
				int num_ = Skill_LevelUp.GetInstance().GetCurrency((BaseCharacterID)(CurShowEleNum + 1), skillIndex).num_1;
				SvrEventReceiver.ReqPayEvent(currency_, num_, SkillUpGradeBtnClickCallBack, skillIndex.ToString());
			}
		}
		else
		{
			UIHintManager.instance.CreateHint("升级角色等级，才能升级该技能！");
		}
	}

	/// <summary>
	/// CurShowEleNum is read when the callback runs. After OnLevelUp only the upgraded row is
	/// redrawn.
	/// </summary>
	private void SkillUpGradeBtnClickCallBack(int flag, string param)
	{
		if (flag == 1)
		{
			int skillIndex = int.Parse(param);
			Skill_LevelUp.GetInstance().OnLevelUp((BaseCharacterID)(CurShowEleNum + 1), skillIndex);
			// Skill upgrades play the same grade-up effect on the character as level upgrades.
			CharacterShow.instance.CharacterGradeUpEffect(CurShowEleNum);
			FreshSkillData(CurShowEleNum, skillIndex);
		}
		else if (flag == 0)
		{
			UIHintManager.instance.CreateHint("技能升级数据有误！");
		}
	}

	/// <summary>
	/// Parses the first skillAttribute string for one-based SkillLevel, so level 1 reads
	/// skilldata[0]. Text that is not a number throws.
	/// </summary>
	private float GetSkillValue(SkillName SkillID, int SkillLevel)
	{
		return float.Parse(skillData[SkillID].skilldata[SkillLevel - 1].skillAttribute[0]);
	}

	/// <summary>
	/// Maps stat slots 0..8 to labels in the order FreshAttributeData fills currentValues; any
	/// other index gets a fallback label.
	/// </summary>
	private string GetAttributeName(int AttributeIndex, int index)
	{
		string result = null;
		switch (index)
		{
		case 0:
			result = "速度加成";
			break;
		case 1:
			result = "最大速度加成";
			break;
		case 2:
			result = "经验加成";
			break;
		case 3:
			result = "金币加成";
			break;
		case 4:
			result = "碎片获得加成";
			break;
		case 5:
			result = "减速减免";
			break;
		case 6:
			result = "无敌时间加成";
			break;
		case 7:
			result = "星星能量加成";
			break;
		case 8:
			result = "复活时间缩短";
			break;
		default:
			result = "无此属性";
			break;
		}
		return result;
	}

	/// <summary>
	/// Clears UISceneManager.refuseExitScene, then shrinks UnlockSkillPanel to 0.2 scale over 0.2
	/// seconds with easeInBack. iTween calls HideUnlockPanel on this object by its name when the
	/// tween finishes.
	/// </summary>
	public void CloseUnlockSkillPanel()
	{
		UISceneManager.refuseExitScene = false;
		Hashtable hashtable = new Hashtable();
		hashtable.Add("easeType", iTween.EaseType.easeInBack);
		hashtable.Add("time", 0.2f);
		hashtable.Add("scale", new Vector3(0.2f, 0.2f, 1f));
		hashtable.Add("oncomplete", "HideUnlockPanel");
		hashtable.Add("oncompletetarget", base.gameObject);
		iTween.ScaleTo(UnlockSkillPanel.gameObject, hashtable);
	}

	/// <summary>
	/// Only deactivates the panel, which keeps the 0.2 scale left by the tween.
	/// </summary>
	private void HideUnlockPanel()
	{
		UnlockSkillPanel.gameObject.SetActive(false);
	}
}
