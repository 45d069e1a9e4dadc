/*
 * Shows and edits the pet PetManager is viewing, identified by its index in
 * LoadingSaveData.mountData. Level rows come from LoadingResources.mountSaveData: row level-1
 * describes a level, and the row count is the max level. An upgrade is paid through
 * SvrEventReceiver.ReqPayEvent. Its callback checks the index and max level again before raising
 * the level, saving, and syncing PetManager's item and GlobalData.PetLevel.
 */
using UnityEngine;

/// <summary>
/// 宠物页的宠物信息：名字、等级、介绍、技能图标、属性（释放需要的星星、技能时间、速度加成），
/// 升级按钮（价格取自坐骑等级表，付款成功后等级+1并上传坐骑存档），出战、技能演示、放生按钮。
/// 显示的是 PetManager 当前查看的宠物（SetCurPet）。
/// </summary>
public class PetAttribute : MonoBehaviour {

	public static PetAttribute instance = null;

	public tk2dUIItem AttriUpGradeBtn;			//升级
	public TextMesh PetNameText;				//名字
	public tk2dSprite PetMainSkillSprite;		//技能图标
	public tk2dTextMesh PetLevelText;			//等级
	public TextMesh PetIntroduceText;			//介绍
	public TextMesh StarNeedText;				//释放需要的星星数
	public TextMesh SkillTimeText;				//技能持续时间
	public TextMesh SpeedPlusText;				//速度加成
	public tk2dSprite UpGradePriceSprite;		//升级价格货币
	public tk2dTextMesh UpGradePriceText;		//升级价格
	public tk2dUIItem PitchOnBtn;				//出战
	public tk2dUIItem SkillBtn;					//技能演示
	public tk2dUIItem SellBtn;					//放生
	public ParticleSystem GradeUpParticle;		//升级特效

	//介绍文字每行的宽度
	public int introduceLineWidth = 300;

	/// <summary>
	/// Stays -1 until the first valid SetCurPet; the click handlers check the range, so clicks
	/// before that do nothing.
	/// </summary>
	private int curPetNum = -1;

	void Awake () {
		instance = this;
	}

	void OnEnable () {
		AttriUpGradeBtn.OnClick += UpGradeBtnClick;
		PitchOnBtn.OnClick += PitchOnBtnClick;
		SkillBtn.OnClick += SkillBtnClick;
		SellBtn.OnClick += SellBtnClick;
	}

	void OnDisable () {
		AttriUpGradeBtn.OnClick -= UpGradeBtnClick;
		PitchOnBtn.OnClick -= PitchOnBtnClick;
		SkillBtn.OnClick -= SkillBtnClick;
		SellBtn.OnClick -= SellBtnClick;
	}

	/// <summary>
	/// 显示第 petNum 个宠物的信息；isGradeUp 为刚升级，播放升级特效
	/// </summary>
	public void SetCurPet(int petNum, bool isGradeUp){
		if(petNum < 0 || petNum >= LoadingSaveData.GetInstance().mountData.Count){
			return;
		}
		curPetNum = petNum;
		MountData mountData = LoadingSaveData.GetInstance().mountData[petNum];

		MountInfo info = Singleton<LoadingResources>.Instance.MountInfoData[mountData.mountId];
		PetNameText.text = info.Name;
		PetIntroduceText.text = Util_zh.TextOfNewline(PetIntroduceText, info.introduce, introduceLineWidth);
		PetLevelText.text = "Lv." + mountData.level;
		// Skill icons are numbered by mount ID minus one; for example ID 3 shows "PetSkill_2".
		PetMainSkillSprite.SetSprite("PetSkill_" + ((int)mountData.mountId - 1));

		MountBean bean = GetLevelData(mountData.mountId, mountData.level);
		StarNeedText.text = bean.starNeed.ToString();
		SkillTimeText.text = bean.lastTime + "s";
		SpeedPlusText.text = "+" + bean.speedPlus;
		FreshUpGradeBtn(mountData);

		//出战中的宠物不能再出战，也不能放生
		bool isUse = PetManager.instance.GetUsePet() != null && PetManager.instance.GetUsePet().petNum == petNum;
		PitchOnBtn.gameObject.SetActive(!isUse);
		SellBtn.gameObject.SetActive(!isUse);

		if(isGradeUp){
			UISoundMgr.instance.PlayerUpGradeSound();
			GradeUpParticle.Play();
		}
	}

	/// <summary>
	/// 某种宠物某一级的配表数据
	/// </summary>
	private MountBean GetLevelData(MOUNTID mountId, int level){
		// Level 1 reads row 0 and level 5 reads row 4.
		return new MountBean(Singleton<LoadingResources>.Instance.mountSaveData[mountId].mountLevel[level - 1]);
	}

	private int GetMaxLevel(MOUNTID mountId){
		return Singleton<LoadingResources>.Instance.mountSaveData[mountId].mountLevel.Count;
	}

	/// <summary>
	/// 满级时按钮显示 MAX 且不能点，否则显示升到下一级的价格
	/// </summary>
	private void FreshUpGradeBtn(MountData mountData){
		// A level equal to the row count is max, so with 10 rows a level 10 pet shows no price and
		// its button is disabled.
		bool isMaxLevel = mountData.level >= GetMaxLevel(mountData.mountId);
		AttriUpGradeBtn.enabled = !isMaxLevel;
		UpGradePriceSprite.gameObject.SetActive(!isMaxLevel);
		if(isMaxLevel){
			return;
		}
		// The price shown comes from the current level's row, so a level 3 pet pays what row index
		// 2 lists.
		MountBean bean = GetLevelData(mountData.mountId, mountData.level);
		if(bean.currencyType == CurrencyType.Diamonds){
			UpGradePriceSprite.SetSprite("Diamond");
		}
		else{
			UpGradePriceSprite.SetSprite("Coin");
		}
		UpGradePriceText.text = bean.currencyNumber.ToString();
	}

	private void UpGradeBtnClick(){
		if(curPetNum < 0 || curPetNum >= LoadingSaveData.GetInstance().mountData.Count){
			return;
		}
		MountData mountData = LoadingSaveData.GetInstance().mountData[curPetNum];
		if(mountData.level >= GetMaxLevel(mountData.mountId)){
			return;
		}
		MountBean bean = GetLevelData(mountData.mountId, mountData.level);
		UISoundMgr.instance.PlayerBtnSound();
		//升级的宠物序号随请求带过去
		SvrEventReceiver.ReqPayEvent(bean.currencyType, bean.currencyNumber, UpGradeCallBack, curPetNum.ToString());
	}

	private void UpGradeCallBack(int flag, string param){
		if(flag == 1){
			// The pet list may have changed while the payment was pending, so the index and max
			// level are checked again before the level rises.
			int petNum = int.Parse(param);
			if(petNum < 0 || petNum >= LoadingSaveData.GetInstance().mountData.Count){
				return;
			}
			MountData mountData = LoadingSaveData.GetInstance().mountData[petNum];
			if(mountData.level >= GetMaxLevel(mountData.mountId)){
				return;
			}
			mountData.level++;
			LoadingSaveData.GetInstance().dailyTaskSaveData.roleOrMountUpgrade++;
			LoadingSaveData.GetInstance().SaveMount();

			PetItem petItem = PetManager.instance.GetPetOfIndex(petNum);
			petItem.petLevel = mountData.level;
			// GlobalData.PetLevel mirrors the battle pet's level, so it changes only when the
			// upgraded pet is the one in battle.
			if(PetManager.instance.GetUsePet() == petItem){
				GlobalData.PetLevel = mountData.level;
			}
			// The panel is refreshed only if the upgraded pet is still the one being viewed.
			if(petNum == curPetNum){
				SetCurPet(petNum, true);
			}
		}
		else if(flag == 0){
			// Flag 0 reports bad data; any flag other than 1 or 0 does nothing.
			UIHintManager.instance.CreateHint("宠物升级数据有误！");
		}
	}

	private void PitchOnBtnClick(){
		UISoundMgr.instance.PlayerBtnSound();
		PetManager.instance.PitchOnCurPet();
		// Refreshes the panel so the battle and release buttons reflect the new battle pet.
		SetCurPet(curPetNum, false);
	}

	private void SkillBtnClick(){
		PetAnimationControl.instance.SkillButtonClick();
	}

	/// <summary>
	/// 放生当前查看的宠物（出战中的宠物不能放生，所以放生时至少还有出战的那一个）。
	/// PetManager.DeletePet 把查看的宠物换成第一个，放生的就是第一个时先看下一个。
	/// </summary>
	private void SellBtnClick(){
		if(curPetNum < 0 || curPetNum >= PetManager.instance.PetToltalNum){
			return;
		}
		PetItem usePet = PetManager.instance.GetUsePet();
		if(usePet != null && usePet.petNum == curPetNum){
			UIHintManager.instance.CreateHint("出战中的宠物不能放生！");
			return;
		}
		// Release waits while the pet animation is sliding or playing a skill.
		if(PetAnimationControl.instance.isMove || PetAnimationControl.instance.isPlayingSkill){
			return;
		}
		UISoundMgr.instance.PlayerBtnSound();
		int sellNum = curPetNum;
		if(sellNum == 0){
			PetManager.instance.SetCurPet(1);
		}
		PetManager.instance.DeletePet(sellNum);
		// Reads the shown pet back from PetManager rather than reusing sellNum, which no longer
		// names the released pet after the deletion.
		SetCurPet(PetManager.instance.GetShowPet().petNum, false);
	}

	/// <summary>
	/// 点当前显示的宠物：宠物跳一下
	/// </summary>
	public void PetAniClick(){
		PetAnimationControl.instance.PetJump();
	}
}
