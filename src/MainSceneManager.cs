/*
 * Drives the main menu screen. Awake stores the static instance, shifts the layout by the screen
 * offset scale and shows the ladder credit rank. It then starts coroutines that spawn the
 * character preview and may open the promotion panel on its own. OnEnable and OnDisable attach and
 * detach each button's click handler in matching pairs, so a new button needs a line in both. Most
 * handlers switch scenes through UISceneManager or open panels owned by other singletons. The
 * character and pet previews are finished one frame after they are parented, and isPetJumping
 * blocks pet clicks while a jump coroutine runs.
 */
using System.Collections;
using UnityEngine;
using DG.Tweening;
using GameEntity;
using GameCenter.PVP;

///<summary>
/// 主界面UI接口
/// </summary>
public class MainSceneManager : SenceModuleMove
{
	//创新人物动画
	public CharacterAnimationControl CharacterPre;
	/// <summary>
	/// Pooled instance spawned by CreateCharacter; it stays null until that coroutine runs, so
	/// GetCharacter returns null before then.
	/// </summary>
	private CharacterAnimationControl CharacterTmp;

    //宠物动画
    private MountScriptLWF curPetAni;

    //场景变换物体
    public Transform CharacterTrans;
    /// <summary>
    /// Parent of the pet animation created in CheckPet; it is also moved left on narrow screens.
    /// </summary>
    public Transform PetTrans;

    public tk2dTextMesh PetLevelText;
	public tk2dTextMesh CharacterLevelText;

	//第一排按钮
	public tk2dUIItem LevelModeBtn;
	public tk2dUIItem NormalModeBtn;
	public tk2dUIItem LadderModeBtn;
	public tk2dUIItem ChallengeModeBtn;
	public tk2dUIItem TaskBtn;
	
	//第二排按钮
	public tk2dUIItem PetBtn;
	public tk2dUIItem PetBigBtn;
	public tk2dUIItem CharacterBtn;
	public tk2dUIItem ClothesBtn;
	
	//第三排按钮
	public tk2dUIItem RankBtn;
	public tk2dUIItem MailBtn;
	public tk2dUIItem FriendBtn;
	public tk2dUIItem PromotionBtn;
	public tk2dUIItem ChatBtn;
    public tk2dUIItem LuckyDrawBtn;

    public Transform StartBtns;

	//第四排按钮
	public tk2dUIItem SettingBtn;
	
	//信用点等级
	public tk2dTextMesh pvpCreditText;
	//头像
	public tk2dSprite pvpCreditLevelSprite;
	//等级排名名字
	public tk2dSprite pvpCreditLevelNameSprite;
	//等级数字
	public tk2dSprite pvpCreditLevelNumSprite;
	
	//简易模式提示面板
	public Transform LevelHintPanel;
	public tk2dUIItem LevelHintConfirmBtn;
	public tk2dUIItem LevelHintCancelBtn;
	/// <summary>
	/// Set true when the hint panel opens, and false on confirm or at the start of HideLevelHint.
	/// </summary>
	public bool isLevelHintOpen;

    //宠物是否在跳动中
    private bool isPetJumping;
    /// <summary>
    /// Counts clicks on a type 7 pet; an even count stops the attack and an odd count restarts it,
    /// so the first click (0) stops and the second (1) resumes.
    /// </summary>
    private int CarStateNum = 0;
    /// <summary>
    /// Static, so it stays true when this manager is created again, and the promotion panel opens
    /// on its own only the first time.
    /// </summary>
    private static bool isOpen;

    /// <summary>
    /// Set in Awake, so the most recently awakened manager is the one other code reaches.
    /// </summary>
    public static MainSceneManager instance;
	
	/// <summary>
	/// The pool must exist before the CreateCharacter coroutine calls Spawn.
	/// </summary>
	private void Awake()
	{
		instance = this;
		
		//创建创新人物的对象池
		CharacterPre.CreatePool();
		
		//屏幕自适应
		ScreenAdaptation();
		
		//显示信用点
		ShowPvpCredit();
		
		//创建人物
		StartCoroutine("CreateCharacter");
		
		//促销打开判断
		StartCoroutine("ForOpenPromotion");
	}
	
	//屏幕自适应
	private void ScreenAdaptation()
	{
		// Positive means a wider screen and negative a narrower one; zero leaves the layout as
		// authored.
		float sa = UISceneManager.screenOffsetScale;
		if(sa > 0)
		{
			//更宽
			LadderModeBtn.transform.localPosition += Vector3.left * 0.1f * sa;
			ChallengeModeBtn.transform.localPosition += Vector3.right * 0.1f * sa;
		}
		else if(sa < 0)
		{
			// The sign is dropped so the direction comes only from each vector; with sa = -1,
			// PetTrans moves 0.2 left and TaskBtn moves 0.18 up.
			sa = -sa;
			//更窄
			CharacterBtn.transform.parent.localPosition += Vector3.up * 0.05f * sa;
			PetTrans.transform.localPosition += Vector3.left * 0.2f * sa;
			pvpCreditLevelSprite.transform.parent.localPosition += Vector3.right * 0.1f * sa;
			ClothesBtn.transform.localPosition += Vector3.up * 0.06f * sa;
			PetBtn.transform.localPosition += Vector3.up * 0.12f * sa;
			TaskBtn.transform.localPosition += Vector3.up * 0.18f * sa;
			MailBtn.transform.parent.localPosition += Vector3.up * 0.1f * sa;
		}
	}
	
	/// <summary>
	/// Each += here has a matching -= in OnDisable, so enabling again does not attach a handler
	/// twice.
	/// </summary>
	void OnEnable()
	{
		LevelModeBtn.OnClick += LevelModeBtnClick;
		LevelHintConfirmBtn.OnClick += LevelHintConfirmBtnClick;
		LevelHintCancelBtn.OnClick += LevelHintCancelBtnClick;
		
		NormalModeBtn.OnClick += NormalModeBtnClick;
		LadderModeBtn.OnClick += LadderModeBtnClick;
		ChallengeModeBtn.OnClick += ChallengeModeBtnClick;
		TaskBtn.OnClick += TaskBtnClick;
		
		PetBtn.OnClick += PetBtnClick;
		PetBigBtn.OnClick += PetBigBtnClick;
		CharacterBtn.OnClick += CharacterBtnClick;
		ClothesBtn.OnClick += ClothesBtnClick;
		
		RankBtn.OnClick += RankBtnClick;
		MailBtn.OnClick += MailBtnClick;
		FriendBtn.OnClick += FriendBtnClick;
		PromotionBtn.OnClick += PromotionBtnClick;
		ChatBtn.OnClick += ChatBtnClick;
        LuckyDrawBtn.OnClick += LuckyDrawBtnClick;

        SettingBtn.OnClick += SettingBtnClick;
	}
	
	void OnDisable()
	{
		LevelModeBtn.OnClick -= LevelModeBtnClick;
		LevelHintConfirmBtn.OnClick -= LevelHintConfirmBtnClick;
		LevelHintCancelBtn.OnClick -= LevelHintCancelBtnClick;
		
		NormalModeBtn.OnClick -= NormalModeBtnClick;
		LadderModeBtn.OnClick -= LadderModeBtnClick;
		ChallengeModeBtn.OnClick -= ChallengeModeBtnClick;
		TaskBtn.OnClick -= TaskBtnClick;
		
		PetBtn.OnClick -= PetBtnClick;
		PetBigBtn.OnClick -= PetBigBtnClick;
		CharacterBtn.OnClick -= CharacterBtnClick;
		ClothesBtn.OnClick -= ClothesBtnClick;
		
		RankBtn.OnClick -= RankBtnClick;
		MailBtn.OnClick -= MailBtnClick;
		FriendBtn.OnClick -= FriendBtnClick;
		PromotionBtn.OnClick -= PromotionBtnClick;
		ChatBtn.OnClick -= ChatBtnClick;
        LuckyDrawBtn.OnClick -= LuckyDrawBtnClick;
		
		SettingBtn.OnClick -= SettingBtnClick;
	}
	
	/// <summary>
	/// Waits 0.1 s, then opens promotions only when isNewPlayer_ui is neither 1 nor 2 and the panel
	/// has not been opened before.
	/// </summary>
	private IEnumerator ForOpenPromotion()
	{
		yield return new WaitForSeconds(0.1f);
		if(AccountInformation.Instance.isNewPlayer_ui != 1 && AccountInformation.Instance.isNewPlayer_ui != 2 && !isOpen)
		{
			// The flag is set before opening, so a later Awake of this manager skips the call.
			isOpen = true;
			PromotionBtnClick();
		}
	}

    /// <summary>
    /// Reads the ladder credit, derives its dan and dan level, and builds sprite names from them.
    /// </summary>
    private void ShowPvpCredit()
    {
        int value = AccountInformation.Instance.PvpCredit;
        int danNum = AccountInformation.GetPvpCreditDan(value);
        int danLevelNum = AccountInformation.GetPvpCreditDanLevel(value);

		// The current credit is written into growth task save data each time this runs.
		LoadingSaveData.GetInstance().growthTaskSaveData.SetGrowthTaskData(GrowThTaskType.getScore_PVPLadder, value);
		
        pvpCreditText.text = value.ToString();
        pvpCreditLevelSprite.SetSprite("levelSprite_" + danNum);
        pvpCreditLevelNameSprite.SetSprite("levelText_" + danNum);
        // For example, dan 3 at level 2 uses "levelNum_3_2"; from dan 5 upward the number sprite
        // is hidden.
        if (danNum < 5)
        {
            pvpCreditLevelNumSprite.SetSprite("levelNum_" + danNum + "_" + danLevelNum);
        }
        else
        {
            pvpCreditLevelNumSprite.renderer.enabled = false;
        }
    }

    /// <summary>
    /// Spawns the character at Vector3.forward, marks it clickable and shows its shadow, then
    /// refreshes it a frame later.
    /// </summary>
    private IEnumerator CreateCharacter()
    {
		CharacterTmp = CharacterPre.Spawn(Vector3.forward);
		CharacterTmp.transform.parent = CharacterTrans;
		CharacterTmp.GetComponent<CharacterAnimationControl>().characterType = CharacterAnimationControl.CharacterType.click;
		CharacterTmp.transform.FindChild("Shadow").renderer.enabled = true;
		// Yielding 1 waits one frame before FreshCharacter applies the outfit.
		yield return 1;
		FreshCharacter();
    }

    public CharacterAnimationControl GetCharacter()
    {
        return CharacterTmp;
    }

	/// <summary>
	/// Resets parent, position and scale, waits a frame, then applies the character type and outfit
	/// from GlobalData and updates the level labels.
	/// </summary>
	private IEnumerator freshCharacter()
    {
		CharacterTmp.transform.parent = CharacterTrans;
		CharacterTmp.transform.localPosition = new Vector3(0.3f, -1.15f, -0.03f);
		CharacterTmp.transform.localScale = new Vector3(0.8f, 0.8f, 0.01f);

		yield return 1;

        //触发人物更变
        CharacterTmp.SetCharacterNum(GlobalData.CharacterTypeNum);
        CharacterTmp.InitCharacter(GlobalData.CharacterTypeNum, GlobalData.ClothID, GlobalData.FaceID, GlobalData.HatID, 0);

        //显示等级信息
        CharacterLevelText.text = "l " + LoadingSaveData.GetInstance().roleDynamicData[(BaseCharacterID)(CharacterShow.instance.SelectCharacterNum + 1)].level;
        // The pet label changes only when a pet is in use; otherwise it keeps its old text.
        if (PetManager.instance.GetUsePet())
        {
            PetLevelText.text = "l " + PetManager.instance.GetUsePet().petLevel;
        }
    }

	public void FreshCharacter()
	{
		// Each call starts a new run of the coroutine.
		StartCoroutine("freshCharacter");
	}

    /// <summary>
    /// Destroys any previous pet animation and creates the prefab at index from PetAnimationControl
    /// under PetTrans; final placement happens a frame later.
    /// </summary>
    public void CheckPet(int index)
    {
        if (PetManager.instance.GetUsePet())
        {
            PetLevelText.text = "l " + PetManager.instance.GetUsePet().petLevel;
        }

        if (curPetAni != null)
        {
            Destroy(curPetAni.gameObject);
        }
        curPetAni = Instantiate(PetAnimationControl.instance.petAniPres[index]) as MountScriptLWF;
        curPetAni.transform.SetParent(PetTrans);
        curPetAni.transform.localPosition = new Vector3(-0.9f, 0.7f, 1);
        curPetAni.GetComponent<MountScriptLWF>().lwfSpriteOffset = Vector3.zero;

        StartCoroutine("checkPetTrans", index);
    }

    private IEnumerator checkPetTrans()
    {
        yield return 1;//延迟一帧，等待RECT获得后再进行操作
        // After the delay, z moves from 1 to -0.01 and the scale shrinks to 0.011.
        curPetAni.transform.localPosition = new Vector3(-0.9f, 0.7f, -0.01f);
        curPetAni.transform.localScale = new Vector3(0.011f, 0.011f, 0.0001f);

        // The shadow offsets are in the pet's local units, which are scaled by 0.011 above.
        curPetAni.transform.FindChild("Shadow").localPosition = new Vector3(87, -142, 0);
        curPetAni.transform.FindChild("Shadow").localScale = new Vector3(77, 77, 1);

        // A type 7 pet starts in its attack loop, which PlayJump later toggles; other types run.
        if (PetManager.instance.GetShowPet().PetType == 7)
        {
            curPetAni.GetComponent<MountScriptLWF>().CarAttack();
        }
        else
        {
            curPetAni.GetComponent<MountScriptLWF>().PlayRun();
        }

        curPetAni.GetComponent<LWFPlayerAnimatedSprite>().SetTickRate(0.02f);
    }

    //宠物动作
    public void PetButtonClick()
    {
        // Clicks are ignored until CheckPet has created a pet animation.
        if (curPetAni == null)
        {
            return;
        }

        // Prevents overlapping jump coroutines; the flag is cleared at the end of PlayJump.
        if (!isPetJumping)
        {
            StartCoroutine(PlayJump());
        }
    }


    /// <summary>
    /// Either toggles a type 7 pet's attack or plays a jump whose hold time depends on pet type,
    /// then adds a 0.5 s cooldown; a type 2 pet stays locked 0.25 + 0.5 = 0.75 s, and a type 7 pet
    /// 0.5 + 0.5 = 1 s.
    /// </summary>
    private IEnumerator PlayJump()
    {
        isPetJumping = true;

        if (PetManager.instance.GetShowPet().PetType == 7)
        {
            if (CarStateNum % 2 == 0)
            {
                curPetAni.GetComponent<MountScriptLWF>().CarStopAttack();
            }
            else
            {
                curPetAni.GetComponent<MountScriptLWF>().CarAttack();
            }
            CarStateNum++;
            yield return new WaitForSeconds(0.5f);
        }
        else
        {
            // Default jump hold for types other than 2 and 6.
            float time = 0.4f;
            if (PetManager.instance.GetShowPet().PetType == 2)
            {
                time = 0.25f;
            }
            else if (PetManager.instance.GetShowPet().PetType == 6)
            {
                time = 0.35f;
            }

            curPetAni.GetComponent<MountScriptLWF>().PlayJump();
            yield return new WaitForSeconds(time);
            curPetAni.GetComponent<MountScriptLWF>().PlayEndJump();
        }
        yield return new WaitForSeconds(0.5f);
        isPetJumping = false;
    }
	
	//简易模式
	public void LevelModeBtnClick()
	{
		// Fades the mask from 0 to 0.6 and scales the panel from 0.2 to full with an OutBack ease,
		// both over 0.3 s.
		Util_zh.AlphaTo(LevelHintPanel.FindChild("MaskBG").gameObject, 0, 0.6f, 0.3f);
		
		LevelHintPanel.FindChild("Panel").localScale = Vector3.one * 0.2f;
		Util_zh.DoTweenHandle(mITweenType.ScaleTo, Ease.OutBack, 0.3f, Vector3.one, LevelHintPanel.FindChild("Panel").gameObject, false, 0);
		
		LevelHintPanel.gameObject.SetActive(true);
		isLevelHintOpen = true;
	}
	
	private void LevelHintConfirmBtnClick()
	{
		GlobalData.mapTheme = MapTheme.FlatLand;
		GlobalData.gameModeType = GameModeType.Practice;
		// Practice mode always uses the same four maps, 1 to 4, at common difficulty.
		GlobalData.level_Maps = new int[4] { 1, 2, 3, 4 };
		GlobalData.levelDifficulty = LevelModeDifficultyType.Common;
		GlobalData.levelIndex = 1;
		GlobalData.competitionModeType = CompetitionModeType.Ranking;
		// Loads the game scene through the loading scene.
		GlobalData.LoadLevel("PVELoadingScene", "GameScene");

		isLevelHintOpen = false;
	}
	
	public void LevelHintCancelBtnClick()
	{
		StartCoroutine("HideLevelHint");
	}
	/// <summary>
	/// Plays the open animation in reverse over 0.2 s and deactivates the panel only after a wait
	/// of the same length.
	/// </summary>
	private IEnumerator HideLevelHint()
	{
		isLevelHintOpen = false;
		Util_zh.AlphaTo(LevelHintPanel.FindChild("MaskBG").gameObject, 0.6f, 0, 0.2f);
		Util_zh.DoTweenHandle(mITweenType.ScaleTo, Ease.InBack, 0.2f, Vector3.one * 0.2f, LevelHintPanel.FindChild("Panel").gameObject, false, 0);
		yield return new WaitForSeconds(0.2f);
		LevelHintPanel.gameObject.SetActive(false);
	}
	
	//普通模式
	public void NormalModeBtnClick()
	{
		// The server answer arrives in OnEnterNormalRoom.
		SvrEventReceiver.ReqEvent("2", OnEnterNormalRoom, string.Empty);
	}
	
	private void OnEnterNormalRoom(int flag, string param)
	{
		// Only flag 1 enters the room; any other flag is ignored without feedback.
		if (flag == 1)
		{
			UISceneManager.Instance.SwitchSence(EScene.pvpRoom);
			UpBarManager.instance.ShowSceneName("好友战");
			RoomPlayerManager.instance.ReqEnterRoom(PVPMODE.normal, true, 1);
		}
	}
	
	//竞技模式
	private void LadderModeBtnClick()
	{
		PVPOptionMgr.instance.OpenPanel();
	}
	
	//试炼模式
	private void ChallengeModeBtnClick()
	{
		// This mode only shows a not-yet-open hint.
		UIHintManager.instance.CreateHint("此模式尚未开启！");
	}
	
	//任务
	private void TaskBtnClick()
	{
		UISceneManager.Instance.SwitchSence(EScene.task);
		TaskSenceManager.instance.TaskBtnHeadClick(0);
	}
	
	//宠物培养
	public void PetBtnClick()
	{
		UISceneManager.Instance.SwitchSence(EScene.character);
		// Reads the scene at currentSence right after SwitchSence, so it expects the switch to
		// update currentSence at once; panel 3 is pets, 1 the character and 2 clothes.
		UISceneManager.Instance.Sences[(int)UISceneManager.Instance.currentSence].GetComponent<CharacterSenceManager>().SwitchPanel(3);
	}
	
	//宠物类点击（大按钮）
	public void PetBigBtnClick()
	{
		PetButtonClick();
	}
	
	//创新人物
	public void CharacterBtnClick()
	{
		UISceneManager.Instance.SwitchSence(EScene.character);
		UISceneManager.Instance.Sences[(int)UISceneManager.Instance.currentSence].GetComponent<CharacterSenceManager>().SwitchPanel(1);
	}
	
	//服饰
	private void ClothesBtnClick()
	{
		UISceneManager.Instance.SwitchSence(EScene.character);
		UISceneManager.Instance.Sences[(int)UISceneManager.Instance.currentSence].GetComponent<CharacterSenceManager>().SwitchPanel(2);
	}
	
	//设置
	private void SettingBtnClick()
	{
		UISceneManager.Instance.SwitchSence(EScene.setting);
	}
	
	//排行
	private void RankBtnClick()
	{
		UISceneManager.Instance.SwitchSence(EScene.rank);
		RankManager.instance.ReqFreshData();
	}
	
	//邮件
	private void MailBtnClick()
	{
		MailManager.instance.OpenMailPanel();
	}
	
	//好友
	private void FriendBtnClick()
	{
		FriendPanelControl.instance.OpenPanel();
	}
	
	//促销
	public void PromotionBtnClick()
	{
		PromotionManager.instance.OpenPanel();
	}

	//聊天
	public void ChatBtnClick()
	{
        ChatPanelManager.instance.GetComponent<PanelOnOffMove>().ShowPanel(true);
	}

    private void LuckyDrawBtnClick()
    {
        UISceneManager.Instance.SwitchSence(EScene.luckyDraw);
    }
}
