/*
 * Builds the row of egg items from the save list one frame after Start. It then keeps each item's
 * list index, eggNum, name and x position in step as eggs are added or removed. Additions take the
 * new save index from MountSystemManager.AddOneEgg. Removals delete the save entry at the same
 * index and renumber the eggs after it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 蛋窝：每个存档里的蛋一个 EggItem（对象池生成），eggNum 等于它在列表里的序号和位置。
/// 得到蛋（奖励、抽奖）用 AddEgg；打开的蛋用 RemoveEgg 拿走，后面的蛋重新编号。
/// </summary>
public class EggManager : MonoBehaviour {

	public static EggManager instance = null;

	public EggItem eggItemPre = null;
	public Transform eggsContent = null;

	private List<EggItem> eggItemList = new List<EggItem>();
	private Vector3 eggPos = Vector3.zero;
	//存档里的蛋已经显示出来
	private bool isInit = false;

	void Awake () {
		instance = this;
		// The pool is created in Awake, before the coroutine started in Start spawns from it.
		ObjectPoolExtensions.CreatePool<EggItem>(eggItemPre);
	}

	void Start () {
		StartCoroutine(InitEgg());
	}

	/// <summary>
	/// 等一帧再读存档（和 PetManager 一样），然后显示第一个蛋的信息
	/// </summary>
	IEnumerator InitEgg () {
		yield return 1;
		List<EggSaveData> eggData = LoadingSaveData.GetInstance().eggData;
		for(int i = 0; i < eggData.Count; i++){
			CreateEgg(i, eggData[i]);
		}
		isInit = true;
		// The first egg is picked only when nothing is selected; otherwise the refresh shows the
		// current egg, or clears the panel when the nest is empty.
		if(eggItemList.Count > 0 && EggInfoManager.instance.GetCurEgg() == null){
			EggInfoManager.instance.SetCurEgg(eggItemList[0]);
		}
		else{
			EggInfoManager.instance.FreshPanelInfo();
		}
	}

	private EggItem CreateEgg (int index, EggSaveData data) {
		EggItem egg = ObjectPoolExtensions.Spawn<EggItem>(eggItemPre);
		egg.transform.parent = eggsContent;
		egg.transform.localPosition = CheckEggPos(index);
		egg.transform.localScale = Vector3.one;
		egg.eggNum = index;
		egg.name = "Egg_" + index;
		egg.Quality = data.quality;
		egg.SetStateNum(data.state);
		eggItemList.Add(egg);
		return egg;
	}

	/// <summary>
	/// 蛋一排摆放，间隔 0.8，从 -1.2 开始
	/// </summary>
	private Vector3 CheckEggPos (int index) {
		// For example, index 0 gives -1.2, index 1 gives -0.4, index 2 gives 0.4 and index 3 gives
		// 1.2; only x is ever set.
		eggPos.x = 0.8f * index - 1.2f;
		return eggPos;
	}

	/// <summary>
	/// 窝里加一个没孵化的蛋
	/// </summary>
	public void AddEgg (EggQuality quality) {
		int index = MountSystemManager.instance.AddOneEgg(quality);
		//还没读存档时，读存档会把它一起显示出来
		if(!isInit){
			return;
		}
		// The save entry at the returned index is read back so the new item matches what was
		// stored.
		EggItem egg = CreateEgg(index, LoadingSaveData.GetInstance().eggData[index]);
		if(EggInfoManager.instance.GetCurEgg() == null){
			EggInfoManager.instance.SetCurEgg(egg);
		}
	}

	/// <summary>
	/// 拿走一个蛋，后面的蛋前移并重新编号；返回拿走后它位置上的蛋（没有就是前一个，窝空了为 null）
	/// </summary>
	public EggItem RemoveEgg (EggItem egg) {
		int index = eggItemList.IndexOf(egg);
		if(index < 0){
			return null;
		}
		// The save entry is removed at the same index, which relies on list order matching eggData
		// order.
		MountSystemManager.instance.RemoveEgg(index);
		eggItemList.RemoveAt(index);
		Destroy(egg.gameObject);

		for(int i = 0; i < eggItemList.Count; i++){
			eggItemList[i].transform.localPosition = CheckEggPos(i);
			eggItemList[i].eggNum = i;
			eggItemList[i].name = "Egg_" + i;
		}
		if(eggItemList.Count == 0){
			return null;
		}
		// Removing index 1 of 3 returns the former index 2, now at 1; removing the last of 3
		// returns the new last egg.
		return eggItemList[Mathf.Min(index, eggItemList.Count - 1)];
	}
}
