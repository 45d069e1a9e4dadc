/*
 * Avatar button in the pet bar; it holds its list index and level and passes clicks with that
 * index to PetManager.
 */
using UnityEngine;

/// <summary>
/// 宠物栏里的一个宠物头像（PetManager 用对象池生成）。petNum 是它在宠物列表里的序号，
/// PetType 是宠物类型（mountId - 1），决定头像 "PetHead_类型"。点击头像交给 PetManager.PetBtnClick。
/// </summary>
public class PetItem : MonoBehaviour {

	public int petNum;			//序号
	public int petLevel;		//等级
	public tk2dSprite petSprite;	//头像

	private int petType;
	private tk2dUIItem button;

	public int PetType {
		get{ return petType; }
		set{
			// Setting the type swaps the sprite at once; type 2 shows "PetHead_2".
			petType = value;
			petSprite.SetSprite("PetHead_" + petType);
		}
	}

	void Awake () {
		button = GetComponent<tk2dUIItem>();
	}

	void OnEnable () {
		// Subscribed on enable and removed on disable, so a pooled item that is reused keeps only
		// one handler.
		button.OnClick += PetItemClick;
	}

	void OnDisable () {
		button.OnClick -= PetItemClick;
	}

	private void PetItemClick () {
		UISoundMgr.instance.PlayerBtnSound();
		PetManager.instance.PetBtnClick(petNum);
	}
}
