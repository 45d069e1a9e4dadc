/*
 * Keeps the pet and egg lists in LoadingSaveData in step with player actions: each change edits
 * mountData or eggData, then calls SaveMount or SaveNest. The egg methods share the wait, hatching
 * and finish state codes and take an index into eggData; an out-of-range index is ignored and
 * nothing is saved. Hatch times come from hatchMinutes, indexed by the quality's integer value,
 * and count from the network time.
 */
using UnityEngine;
using System;

/// <summary>
/// 宠物和宠物蛋的存档操作：增加、放生宠物，增加、孵化、打开蛋。改 LoadingSaveData 里的 mountData / eggData，
/// 再上传到服务器（LoadingSaveData.SaveMount / SaveNest）。界面（PetManager、EggManager、EggInfoManager）只管显示。
/// </summary>
public class MountSystemManager : MonoBehaviour {

	public static MountSystemManager instance = null;

	//蛋的状态
	public const int EggStateWait = 1;		//未孵化
	public const int EggStateHatching = 2;	//孵化中
	public const int EggStateFinish = 3;	//孵化完成

	//各品质蛋（C、B、A）孵化需要的分钟数
	public int[] hatchMinutes = new int[] { 60, 240, 480 };

	void Awake () {
		instance = this;
	}

	/// <summary>
	/// 增加一只 1 级的宠物，放在宠物列表最后
	/// </summary>
	public void AddOneMount(MOUNTID mountID){
		MountData mountData = new MountData();
		mountData.mountId = mountID;
		mountData.level = 1;
		mountData.skillLevel = 1;
		// New pets are appended, so existing indexes, including GlobalData.PetNum, stay valid.
		LoadingSaveData.GetInstance().mountData.Add(mountData);
		LoadingSaveData.GetInstance().SaveMount();
	}

	/// <summary>
	/// 放生第 index 只宠物。后面的宠物序号减一，出战宠物在它后面时出战序号也跟着减一。
	/// </summary>
	public void SellOneMount(int index){
		if(index < 0 || index >= LoadingSaveData.GetInstance().mountData.Count){
			return;
		}
		LoadingSaveData.GetInstance().mountData.RemoveAt(index);
		LoadingSaveData.GetInstance().SaveMount();
		// Only a battle pet after the removed one shifts: removing index 1 with PetNum 3 gives
		// PetNum 2, and a PetNum at or before index is left as it is.
		if(GlobalData.PetNum > index){
			GlobalData.PetNum = GlobalData.PetNum - 1;
		}
	}

	/// <summary>
	/// 设置第 eggNum 个蛋的状态并上传
	/// </summary>
	public void SetEggState(int eggNum, int state){
		if(eggNum < 0 || eggNum >= LoadingSaveData.GetInstance().eggData.Count){
			return;
		}
		LoadingSaveData.GetInstance().eggData[eggNum].state = state;
		LoadingSaveData.GetInstance().SaveNest();
	}

	/// <summary>
	/// 窝里加一个没孵化的蛋，返回它的编号
	/// </summary>
	public int AddOneEgg(EggQuality quality){
		EggSaveData egg = new EggSaveData(quality, EggStateWait, Util_zh.GetTimer(MonoSingleton<KBEMgr>.Instance.NetTime));
		LoadingSaveData.GetInstance().eggData.Add(egg);
		LoadingSaveData.GetInstance().SaveNest();
		// Index of the egg just appended; it stays valid until an earlier egg is removed.
		return LoadingSaveData.GetInstance().eggData.Count - 1;
	}

	/// <summary>
	/// 开始孵化第 eggNum 个蛋：孵化完成时间是现在加上这种品质蛋的孵化时间
	/// </summary>
	public void HatchEgg(int eggNum){
		if(eggNum < 0 || eggNum >= LoadingSaveData.GetInstance().eggData.Count){
			return;
		}
		EggSaveData egg = LoadingSaveData.GetInstance().eggData[eggNum];
		egg.time = Util_zh.GetTimer(MonoSingleton<KBEMgr>.Instance.NetTime).AddMinutes(GetHatchMinutes(egg.quality));
		egg.state = EggStateHatching;
		LoadingSaveData.GetInstance().SaveNest();
	}

	/// <summary>
	/// 某种品质的蛋孵化需要的时间
	/// </summary>
	public TimeSpan GetHatchTime(EggQuality quality){
		return TimeSpan.FromMinutes(GetHatchMinutes(quality));
	}

	private int GetHatchMinutes(EggQuality quality){
		int index = (int)quality;
		// A quality outside the table uses the last entry, which is 480 with the default values.
		if(index < 0 || index >= hatchMinutes.Length){
			return hatchMinutes[hatchMinutes.Length - 1];
		}
		return hatchMinutes[index];
	}

	/// <summary>
	/// 从窝里拿走第 eggNum 个蛋（打开后），后面的蛋编号减一
	/// </summary>
	public void RemoveEgg(int eggNum){
		if(eggNum < 0 || eggNum >= LoadingSaveData.GetInstance().eggData.Count){
			return;
		}
		LoadingSaveData.GetInstance().eggData.RemoveAt(eggNum);
		LoadingSaveData.GetInstance().SaveNest();
	}
}
