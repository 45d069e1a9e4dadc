/*
 * Builds and runs the row of pet items: one frame after Start, InitPet spawns a pooled item for
 * each saved mount and selects the saved pet in use. Two selections are kept. The pet in use
 * (CurUsePet) is mirrored into GlobalData. The shown pet (curShowPet) has a setter that drives the
 * pet animation, item scaling, frames and scrolling. CreateNewPet adds a mount through
 * MountSystemManager and appends an item that becomes shown, and DeletePet sells one and renumbers
 * the rest. PetToltalNum's setter resizes the scroll area and shows or hides the frames and
 * attribute widgets.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PetManager : MonoBehaviour {

	private List<PetItem> petItemList = null;
	public PetItem petItemPre	= null;
	private PetItem tempPetItem = null;
	private int petToltalNum;
	public tk2dSprite IconBGPre	= null;
	private tk2dSprite tempIconBG = null;
	private List<tk2dSprite> IconBGList = null;

	public Transform petsContent		= null;
	private Vector3 PetPos				= Vector3.zero;

	/// <summary>
	/// Mount id pools for egg qualities C, B and A; CreateNewPet picks one entry of the matching
	/// pool at random.
	/// </summary>
	private int[] typeC					= new int[] { 1, 2, 3 };

	private int[] typeB					= new int[] { 5, 6 };

	private int[] typeA					= new int[] { 8 };

	private int totalLine				= 0;
	private PetItem curUsePet;//选中（确定）的宠物
	private PetItem _curShowPet;//点击查看的宠物
	/// <summary>
	/// Assignments are ignored while a skill plays or the pet moves. Otherwise the petNum
	/// comparison picks the animation direction: 1 for a higher number, -1 for a lower one and 0 on
	/// the first assignment; an equal number creates no pet. The old item scales back to 1 and the
	/// new one grows to 1.2 over 0.3 s.
	/// </summary>
	private PetItem curShowPet {//当前正在显示的宠物
		get{ return _curShowPet; }
		set{ 
			if(!PetAnimationControl.instance.isPlayingSkill && !PetAnimationControl.instance.isMove){

				petAni.CurPetTypeNum = value.PetType;
				
				if(_curShowPet != null){
					if (value.petNum > _curShowPet.petNum) {
						petAni.CreatePet (petAni.CurPetTypeNum, 1);
					} else if (value.petNum < _curShowPet.petNum) {
						petAni.CreatePet (petAni.CurPetTypeNum, -1);
					} 
					iTween.ScaleTo(_curShowPet.gameObject, Vector3.one, 0.3f);
				}
				else{
					petAni.CreatePet (petAni.CurPetTypeNum, 0);
				}
				
				iTween.ScaleTo(value.gameObject, new Vector3(1.2f, 1.2f, 1), 0.3f);
				
				_curShowPet = value;
				PetAttribute.instance.SetCurPet(_curShowPet.petNum, false);

				//设置选定宠物状态
				selectPetFrame.SetParent(_curShowPet.transform);
				selectPetFrame.localScale = 0.8f * Vector3.one;
				selectPetFrame.localPosition = Vector3.back * 0.02f;
				
				// The shown pet in use shows the in-use label; any other shows the choose button
				// 0.5 below it. With more than four pets the scroll eases to petNum/(total+1),
				// e.g. pet 3 of 6 gives 3/7, about 0.43.
				if(_curShowPet == curUsePet){
					pitchOnTextSprite.renderer.enabled = true;
					clickPitchOnTrans.renderer.enabled = false;
				}
				else{
					pitchOnTextSprite.renderer.enabled = false;
					clickPitchOnTrans.renderer.enabled = true;
					clickPitchOnTrans.localPosition = _curShowPet.transform.localPosition + new Vector3(0, -0.5f, -0.03f);
				}
				
				//如果多出一列就进行滑动
				if(PetToltalNum > 4)
					StartCoroutine(ScrollValueChange((float)_curShowPet.petNum/(PetToltalNum + 1)));
			}
		}
	}
	public Transform selectPetFrame		= null;
	public Transform pitchOnPetFrame	= null;
	public Transform pitchOnTextSprite	= null;
	public Transform clickPitchOnTrans	= null;
	public UIScrollableArea_zh scroll				= null;
	public PetAnimationControl petAni	= null;
	/// <summary>
	/// Set in Awake; PetScrollView and other callers reach the manager through it.
	/// </summary>
	public static PetManager instance	= null;

	void Awake () {
		instance = this;

		ScreenAdaptation ();
		
		ObjectPoolExtensions.CreatePool<PetItem>(petItemPre);
		ObjectPoolExtensions.CreatePool<tk2dSprite>(IconBGPre);

		petItemList = new List<PetItem>();
		IconBGList = new List<tk2dSprite>();

	}

	/// <summary>
	/// Only a negative offset has an effect: each unit takes 0.1 off every axis of the scale, so an
	/// offset of -2 turns a scale of 1 into 0.8.
	/// </summary>
	void ScreenAdaptation(){
		float screenOffsetNum = UISceneManager.screenOffsetScale;
		if(screenOffsetNum > 0){

		}
		else if(screenOffsetNum < 0){
			screenOffsetNum = -screenOffsetNum;
			transform.localScale -= Vector3.one * 0.1f * screenOffsetNum;
		}
	}

	/// <summary>
	/// The gap is measured once, and a tenth of it is added on each of 11 frames. The value
	/// therefore ends at the start plus 1.1 times the gap; from 0 toward 0.5 it ends at 0.55.
	/// </summary>
	IEnumerator ScrollValueChange(float targetValue){
		float offset = targetValue - scroll.Value;
		for(int i = 0; i < 11; i ++){
			scroll.Value += offset * 0.1f;
			yield return 1;
		}
	}

	void Start () {
		StartCoroutine(InitPet());
	}
	
	/// <summary>
	/// Waits one frame before reading mountData. Setting PetToltalNum first sizes the scroll and
	/// frames. GlobalData.PetNum must then be a valid index into the new list.
	/// </summary>
	IEnumerator InitPet () {
		yield return 1;
		PetToltalNum = LoadingSaveData.GetInstance().mountData.Count;
		if(PetToltalNum > 0){
			for(int i = 0; i < PetToltalNum; i++){
				CreatePet(i, LoadingSaveData.GetInstance().mountData[i]);
			}
			CurUsePet = petItemList[GlobalData.PetNum];
			curShowPet = CurUsePet;
		}
	}
	void JudgePetIconBG(int count){
	}
	/// <summary>
	/// PetType is the mount id minus one; CurUsePet adds the one back when it writes
	/// GlobalData.PetType.
	/// </summary>
	void CreatePet(int index, MountData mountData){//index：序列号
		tempPetItem = ObjectPoolExtensions.Spawn<PetItem>(petItemPre);
		tempPetItem.transform.parent = petsContent;
		tempPetItem.transform.localPosition = CheckPetPos(index);
		tempPetItem.transform.localScale = Vector3.one;

		tempPetItem.PetType = (int)mountData.mountId-1;

		tempPetItem.petNum = index;
		tempPetItem.petLevel = mountData.level;
		tempPetItem.name = "Pet_" + index;
		
		petItemList.Add(tempPetItem);
	}

	/// <summary>
	/// Only x is written to the reused PetPos, so y and z stay zero. Items sit 0.8 apart: index 0
	/// at -1.2, index 3 at 1.2.
	/// </summary>
	Vector3 CheckPetPos(int index){
		PetPos.x = 0.8f * index-1.2f;
		return PetPos;
	}

	/// <summary>
	/// The new item is built from the mountData entry at index PetToltalNum - 1, so AddOneMount is
	/// expected to append the mount to the end of that list.
	/// </summary>
	public void CreateNewPet(EggQuality qulity){
		Debug.Log("CreateNewPetL:" + qulity.ToString());
		if(qulity == EggQuality.Level_C){
			MountSystemManager.instance.AddOneMount((MOUNTID)typeC[Random.Range(0, typeC.Length)]);
		}
		else if(qulity == EggQuality.Level_B){
			MountSystemManager.instance.AddOneMount((MOUNTID)typeB[Random.Range(0, typeB.Length)]);
		}
		else if(qulity == EggQuality.Level_A){
			MountSystemManager.instance.AddOneMount((MOUNTID)typeA[Random.Range(0, typeA.Length)]);
		}
		// The count rises before CreatePet, so the new index equals the old count: with 5 pets the
		// new item gets index 5 and the name "Pet_5".
		PetToltalNum++;
		CreatePet(PetToltalNum - 1, LoadingSaveData.GetInstance().mountData[PetToltalNum - 1]);

		curShowPet = petItemList[PetToltalNum - 1];
		scroll.Value = 1;//每次生成后就滚动到最下面显示新生成的宠物
		LoadingSaveData.GetInstance().growthTaskSaveData.AddGrowthTaskData(GrowThTaskType.unlockMountNumber, 1);
		Debug.Log("CreateNewPetL:" + MiniJSON.Json.Serialize(LoadingSaveData.GetInstance().mountData[PetToltalNum - 1]));
	}

	/// <summary>
	/// Same steps as the quality overload, but with a given mount id and no logging.
	/// </summary>
	public void CreateNewPet(MOUNTID mounID){
		MountSystemManager.instance.AddOneMount(mounID);
		PetToltalNum++;
		CreatePet(PetToltalNum - 1, LoadingSaveData.GetInstance().mountData[PetToltalNum - 1]);
		
		curShowPet = petItemList[PetToltalNum - 1];
		scroll.Value = 1;//每次生成后就滚动到最下面显示新生成的宠物
		LoadingSaveData.GetInstance().growthTaskSaveData.AddGrowthTaskData(GrowThTaskType.unlockMountNumber, 1);
	}
	
	/// <summary>
	/// The remaining items are renumbered so petNum keeps matching the list index and position;
	/// then the use and show selection move to the first remaining pet, so that they never stay
	/// on the removed item, also when the index is 0.
	/// </summary>
	public void DeletePet(int index){
		// The mount is sold by the same index that the list uses, which keeps the saved data and
		// petItemList in the same order.
		MountSystemManager.instance.SellOneMount(index);
		tempPetItem = petItemList[index];
		
		petItemList.RemoveAt(index);
		PetToltalNum--;
		Destroy(tempPetItem.gameObject); 

		// Positions, numbers and names are rebuilt from the new list order; PetScrollView and
		// PetBtnClick index the list by petNum.
		for(int i = 0; i < petItemList.Count; i++){
			petItemList[i].transform.localPosition = CheckPetPos(i);
			petItemList[i].petNum = i;
			petItemList[i].name = "Pet_" + i;
		}
		// tempPetItem still holds the removed item, so this test tells whether the pet in use was
		// the one deleted.
		if (CurUsePet == tempPetItem) {//如果删除的是正在使用的宠物
			CurUsePet = petItemList[0];
		}
		curShowPet = petItemList[0];
	}

	/// <summary>
	/// A click on another pet shows it; a click on the pet already shown is passed to
	/// PetAttribute.PetAniClick.
	/// </summary>
	public void PetBtnClick(int index){
		if(petItemList[index] != curShowPet){
			curShowPet = petItemList[index];
		}
		else{
			PetAttribute.instance.PetAniClick();
		}
	}

	public PetItem GetShowPet(){
		return curShowPet;
	}

	public PetItem GetUsePet(){
		return curUsePet;
	}

	public void SetCurPet(int index){
		curShowPet = petItemList[index];
	}

	public PetItem GetPetOfIndex(int index){
		if(petItemList[index] != null){
			return petItemList[index];
		}
		else{
			return petItemList[0];
		}
	}

	/// <summary>
	/// The scroll length is 1.01 up to four pets, and each pet past four adds 0.8, the item
	/// spacing; 6 pets give 1.01 + 1.6 = 2.61. A count of zero or less hides the frames, the
	/// upgrade button, the name and the skill sprite.
	/// </summary>
	public int PetToltalNum {
		get{ return petToltalNum; }
		set{ 
			petToltalNum = value;
			if(petToltalNum < 4)
				scroll.ContentLength = 1.01f;
			else
				scroll.ContentLength = 1.01f + 0.8f * (petToltalNum - 4);
			if(petToltalNum <= 0){
				selectPetFrame.renderer.enabled = false;
				pitchOnPetFrame.renderer.enabled = false;
				PetAttribute.instance.AttriUpGradeBtn.gameObject.SetActive(false);
				PetAttribute.instance.PetNameText.renderer.enabled = false;
				PetAttribute.instance.PetMainSkillSprite.gameObject.SetActive(false);
			}
			else{
				selectPetFrame.renderer.enabled = true;
				pitchOnPetFrame.renderer.enabled = true;
				PetAttribute.instance.AttriUpGradeBtn.gameObject.SetActive(true);
				PetAttribute.instance.PetNameText.renderer.enabled = true;
				PetAttribute.instance.PetMainSkillSprite.gameObject.SetActive(true);
			}
		}
	}

	/// <summary>
	/// CheckPet runs only when the pet changes. The GlobalData fields, frame and label are
	/// refreshed on every assignment, so assigning the same pet again still refreshes them.
	/// </summary>
	public PetItem CurUsePet {
		get{ return curUsePet; }
		set{
			if(curUsePet != value){
				curUsePet = value;
				MainSceneManager.instance.CheckPet(curUsePet.PetType);
			}
			// GlobalData keeps the type one-based, which is the mount id.
			GlobalData.PetType = curUsePet.PetType+1;
			GlobalData.PetLevel = curUsePet.petLevel;
			GlobalData.PetNum = curUsePet.petNum;
			pitchOnPetFrame.SetParent(curUsePet.transform);
			pitchOnPetFrame.localScale = Vector3.one;
			pitchOnPetFrame.localPosition = new Vector3(0.18f, -0.18f, -0.03f);
			pitchOnTextSprite.renderer.enabled = true;
		}
	}

	/// <summary>
	/// Pitchs the on cur pet.当确定某一个为出战宠物时需要执行的操作
	/// </summary>
	public void PitchOnCurPet(){
		// Makes the shown pet the pet in use, then hides the choose button and shows the in-use
		// label.
		CurUsePet = curShowPet;

		clickPitchOnTrans.renderer.enabled = false;
		pitchOnTextSprite.renderer.enabled = true;
	}

	public bool isCurUsePet(int index){
		return CurUsePet == curShowPet;
	}
}
