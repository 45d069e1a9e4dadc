/*
 * Shows the viewed pet, one instance at a time under petTrans. CreatePet spawns the new pet and
 * stores its original scale and rotation for CheckPos. It then either replaces the old pet at once
 * or runs MovePets to slide both. The flags isMove, isPlayingSkill and isJumping gate each other,
 * so skill, jump and slide do not overlap. Each coroutine checks that its pet is still curPet
 * before changing it.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// 宠物界面中间的大宠物动画：显示当前查看的宠物，切换宠物时新宠物从一边滑进来、旧宠物从另一边滑出去；
/// 点击技能让宠物放技能；孵蛋动画借走宠物后用 CheckPos 放回原位。
/// </summary>
public class PetAnimationControl : MonoBehaviour {

	public static PetAnimationControl instance = null;

	//各类宠物的动画预制，下标是宠物类型（mountId - 1）
	public MountScriptLWF[] petAniPres;
	//宠物放在这个物体下面
	public Transform petTrans = null;
	//切换宠物时滑动的距离和时间
	public float moveDistance = 3f;
	public float moveTime = 0.3f;
	//技能动作的时间
	public float skillTime = 2f;
	//跳一下的时间（起跳到落地）
	public float jumpTime = 0.4f;

	//待机就是攻击状态的宠物类型（与主界面一致）
	private const int AttackIdlePetType = 7;

	public int CurPetTypeNum;			//当前显示的宠物类型
	public bool isMove;				//正在切换（滑动）
	public bool isPlayingSkill;		//正在放技能

	private MountScriptLWF curPet;
	private Vector3 petLocalScale = Vector3.one;
	private Quaternion petLocalRotation = Quaternion.identity;
	private bool isJumping;
	//正在进行的滑动个数
	private int moveCount;

	void Awake () {
		instance = this;
	}

	/// <summary>
	/// 显示 petType 类型的宠物。direction：1 新宠物从右边进来（看下一个），-1 从左边进来（看上一个），0 直接换掉
	/// </summary>
	public void CreatePet(int petType, int direction){
		if(petType < 0 || petType >= petAniPres.Length){
			Debug.LogError("PetAnimationControl: no pet animation for type " + petType);
			return;
		}
		MountScriptLWF oldPet = curPet;

		curPet = Instantiate(petAniPres[petType]) as MountScriptLWF;
		curPet.name = "Pet_" + petType;
		curPet.transform.SetParent(petTrans, false);
		curPet.lwfSpriteOffset = Vector3.zero;
		// Saved so CheckPos can restore the prefab's own transform after another object has
		// reparented the pet.
		petLocalScale = curPet.transform.localScale;
		petLocalRotation = curPet.transform.localRotation;
		CurPetTypeNum = petType;
		isJumping = false;
		PlayIdle(curPet, petType);

		if(oldPet == null || direction == 0){
			if(oldPet != null){
				Destroy(oldPet.gameObject);
			}
			curPet.transform.localPosition = Vector3.zero;
		}
		else{
			StartCoroutine(MovePets(oldPet, curPet, direction));
		}
	}

	/// <summary>
	/// 新宠物从 direction 那边滑到中间，旧宠物滑出另一边后删除
	/// </summary>
	private IEnumerator MovePets(MountScriptLWF oldPet, MountScriptLWF newPet, int direction){
		// A counter rather than a bool, so when a slide starts before the previous one ends,
		// isMove stays true until the last slide finishes.
		moveCount++;
		isMove = true;
		Vector3 oldStart = oldPet.transform.localPosition;
		// With direction 1 and moveDistance 3, the old pet slides from where it is to x = -3 and
		// the new one from x = 3 to 0; direction -1 mirrors this.
		Vector3 oldEnd = Vector3.left * moveDistance * direction;
		Vector3 newStart = Vector3.right * moveDistance * direction;
		newPet.transform.localPosition = newStart;
		float time = 0;
		while(time < moveTime){
			yield return null;
			time += Time.deltaTime;
			// A zero moveTime jumps straight to the end instead of dividing by zero.
			float t = moveTime > 0 ? Mathf.Clamp01(time / moveTime) : 1;
			if(oldPet != null){
				oldPet.transform.localPosition = Vector3.Lerp(oldStart, oldEnd, t);
			}
			// Once a newer CreatePet has replaced this pet, this coroutine stops positioning it.
			if(newPet != null && newPet == curPet){
				newPet.transform.localPosition = Vector3.Lerp(newStart, Vector3.zero, t);
			}
		}
		if(oldPet != null){
			Destroy(oldPet.gameObject);
		}
		if(newPet != null && newPet == curPet){
			newPet.transform.localPosition = Vector3.zero;
		}
		moveCount--;
		isMove = moveCount > 0;
	}

	private void PlayIdle(MountScriptLWF pet, int petType){
		if(petType == AttackIdlePetType){
			pet.CarAttack();
		}
		else{
			pet.PlayRun();
		}
	}

	public MountScriptLWF GetPet(){
		return curPet;
	}

	/// <summary>
	/// 把当前宠物放回宠物界面中间（孵蛋动画会把宠物挂到自己下面）
	/// </summary>
	public void CheckPos(){
		if(curPet == null){
			return;
		}
		curPet.transform.SetParent(petTrans, false);
		curPet.transform.localPosition = Vector3.zero;
		curPet.transform.localRotation = petLocalRotation;
		curPet.transform.localScale = petLocalScale;
	}

	/// <summary>
	/// 当前宠物放技能，放完回到待机动作
	/// </summary>
	public void SkillButtonClick(){
		if(curPet == null || isPlayingSkill || isMove){
			return;
		}
		StartCoroutine(PlaySkill(curPet, CurPetTypeNum));
	}

	private IEnumerator PlaySkill(MountScriptLWF pet, int petType){
		isPlayingSkill = true;
		pet.PlaySkill();
		yield return new WaitForSeconds(skillTime);
		// The idle animation is restored only if the same pet is still shown; isPlayingSkill is
		// cleared either way.
		if(pet != null && pet == curPet){
			PlayIdle(pet, petType);
		}
		isPlayingSkill = false;
	}

	/// <summary>
	/// 点一下宠物让它跳一下（放技能、切换时不跳）
	/// </summary>
	public void PetJump(){
		if(curPet == null || isPlayingSkill || isMove || isJumping){
			return;
		}
		StartCoroutine(PlayJump(curPet));
	}

	private IEnumerator PlayJump(MountScriptLWF pet){
		isJumping = true;
		pet.PlayJump();
		yield return new WaitForSeconds(jumpTime);
		// Skipped if a skill started during the jump, which leaves the skill animation playing.
		if(pet != null && pet == curPet && !isPlayingSkill){
			//落地动作播完会回到跑或攻击待机
			pet.PlayEndJump();
		}
		isJumping = false;
	}
}
