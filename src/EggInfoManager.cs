/*
 * Drives the nest's egg detail panel from the save list. SetCurEgg, or the selected egg's timer
 * ticking, calls FreshPanelInfo, which reads LoadingSaveData.eggData at the item's eggNum and sets
 * the sprite, the texts and which button shows. The hatch button asks MountSystemManager to start
 * hatching, then updates the item's state and starts its timer. The open button reads the quality
 * before EggManager.RemoveEgg renumbers the eggs, then creates a pet and spawns the break
 * animation.
 */
using UnityEngine;
using System;

/// <summary>
/// 蛋窝的蛋信息面板：显示选中的蛋（品质、状态、孵化需要的时间或剩余时间）。
/// 没孵化的蛋可以开始孵化；孵化完成的蛋可以打开：蛋从窝里拿走，按品质随机得到一只宠物，并播放破蛋动画。
/// 孵化中的蛋每秒由它的 EggHatchTimer 调 FreshPanelInfo 刷新剩余时间。
/// </summary>
public class EggInfoManager : MonoBehaviour {

	/// <summary>
	/// Set in Awake; EggItem clicks and EggManager reach the panel through it, so the panel object
	/// must have woken first.
	/// </summary>
	public static EggInfoManager instance = null;

	public tk2dSprite EggSprite;		//蛋的图
	public TextMesh EggNameText;		//蛋的品质
	public TextMesh EggStateText;		//状态
	public TextMesh HatchTimeText;		//孵化需要的时间 / 剩余时间
	public tk2dUIItem HatchBtn;			//孵化
	public tk2dUIItem OpenBtn;			//打开
	public EggBreakAni eggBreakAniPre;	//破蛋动画
	public Transform eggBreakAniTrans;	//破蛋动画放在这个物体下面

	private EggItem curEgg = null;

	void Awake () {
		instance = this;
	}

	/// <summary>
	/// Handlers are added here and removed in OnDisable, so a hidden panel ignores clicks and
	/// re-enabling never adds a second subscription.
	/// </summary>
	void OnEnable () {
		HatchBtn.OnClick += HatchBtnClick;
		OpenBtn.OnClick += OpenBtnClick;
	}

	void OnDisable () {
		HatchBtn.OnClick -= HatchBtnClick;
		OpenBtn.OnClick -= OpenBtnClick;
	}

	public EggItem GetCurEgg () {
		return curEgg;
	}

	public void SetCurEgg (EggItem egg) {
		curEgg = egg;
		FreshPanelInfo();
	}

	/// <summary>
	/// 按选中蛋的存档刷新面板，没有蛋时面板清空
	/// </summary>
	public void FreshPanelInfo () {
		// A null item or an eggNum outside the save list, for example after the last egg was
		// opened, clears the selection too, so later clicks see null and return.
		if(curEgg == null || curEgg.eggNum < 0 || curEgg.eggNum >= LoadingSaveData.GetInstance().eggData.Count){
			curEgg = null;
			EggSprite.renderer.enabled = false;
			EggNameText.text = string.Empty;
			EggStateText.text = "窝里没有蛋";
			HatchTimeText.text = string.Empty;
			HatchBtn.gameObject.SetActive(false);
			OpenBtn.gameObject.SetActive(false);
			return;
		}
		EggSaveData egg = LoadingSaveData.GetInstance().eggData[curEgg.eggNum];
		EggSprite.renderer.enabled = true;
		EggSprite.SetSprite("egg_" + (int)egg.quality + "_1");
		EggNameText.text = GetQualityName(egg.quality);

		int state = curEgg.GetState();
		if(state == MountSystemManager.EggStateHatching){
			EggStateText.text = "孵化中";
			// Remaining time is the saved finish time minus server time; for example, finish
			// 12:00:00 and now 11:58:30 gives 00:01:30.
			TimeSpan restTime = egg.time - Util_zh.GetTimer(MonoSingleton<KBEMgr>.Instance.NetTime);
			HatchTimeText.text = "剩余时间 " + FormatTime(restTime);
		}
		else if(state == MountSystemManager.EggStateFinish){
			EggStateText.text = "孵化完成";
			HatchTimeText.text = string.Empty;
		}
		else{
			EggStateText.text = "未孵化";
			HatchTimeText.text = "孵化需要 " + FormatTime(MountSystemManager.instance.GetHatchTime(egg.quality));
		}
		// Hatch shows for every state other than hatching and finished; open shows only when
		// finished.
		HatchBtn.gameObject.SetActive(state != MountSystemManager.EggStateHatching && state != MountSystemManager.EggStateFinish);
		OpenBtn.gameObject.SetActive(state == MountSystemManager.EggStateFinish);
	}

	private string GetQualityName (EggQuality quality) {
		switch(quality){
		case EggQuality.Level_A:
			return "A级蛋";
		case EggQuality.Level_B:
			return "B级蛋";
		default:
			return "C级蛋";
		}
	}

	/// <summary>
	/// hh:mm:ss，小时不按天折回
	/// </summary>
	private string FormatTime (TimeSpan time) {
		// A finish time that has passed but is not yet flagged as finished shows 00:00:00 instead
		// of a negative value.
		if(time < TimeSpan.Zero){
			time = TimeSpan.Zero;
		}
		// TotalHours is truncated and not wrapped at 24, so 26h 5m 3s prints 26:05:03.
		return ((int)time.TotalHours).ToString("00") + ":" + time.Minutes.ToString("00") + ":" + time.Seconds.ToString("00");
	}

	/// <summary>
	/// 开始孵化选中的蛋
	/// </summary>
	private void HatchBtnClick () {
		if(curEgg == null){
			return;
		}
		int state = curEgg.GetState();
		if(state == MountSystemManager.EggStateHatching || state == MountSystemManager.EggStateFinish){
			return;
		}
		UISoundMgr.instance.PlayerBtnSound();
		// The save is updated first, then the item's state and timer, and the refresh then shows
		// the countdown and hides the hatch button.
		MountSystemManager.instance.HatchEgg(curEgg.eggNum);
		curEgg.SetStateNum(MountSystemManager.EggStateHatching);
		curEgg.HatchTimer.StartHatch();
		FreshPanelInfo();
	}

	/// <summary>
	/// 打开孵化完成的蛋：拿走蛋，得到宠物，播放破蛋动画（动画结束后回到宠物页）
	/// </summary>
	private void OpenBtnClick () {
		if(curEgg == null || curEgg.GetState() != MountSystemManager.EggStateFinish){
			return;
		}
		UISoundMgr.instance.PlayerBtnSound();
		// Quality must be read now, because RemoveEgg deletes this save entry and shifts the
		// indices of the eggs after it.
		EggQuality quality = LoadingSaveData.GetInstance().eggData[curEgg.eggNum].quality;

		// The selection moves to the egg now in that slot, or the one before it, or null when the
		// nest is empty.
		curEgg = EggManager.instance.RemoveEgg(curEgg);
		FreshPanelInfo();

		PetManager.instance.CreateNewPet(quality);

		EggBreakAni eggBreakAni = Instantiate(eggBreakAniPre) as EggBreakAni;
		eggBreakAni.transform.SetParent(eggBreakAniTrans, false);
		// Vector3.back places the animation at local z -1 under eggBreakAniTrans.
		eggBreakAni.transform.localPosition = Vector3.back;
		eggBreakAni.SetEggQuality(quality);
	}
}
