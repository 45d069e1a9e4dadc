/*
 * Drives a mount's LWF animation as a small state machine on the LWFPlayerAnimatedSprite. Each
 * public Play method records the current animation name, and the sprite's completion callback
 * reads that name. Only end-jump, stop-attack and skill return to a loop. The loop is attack or
 * run, chosen by isAttacking, which CarAttack sets and PlayRun and CarStopAttack clear.
 */
using UnityEngine;

/// <summary>
/// 宠物（骑宠）的LWF动画：跑、跳、落地、放技能，汽车宠物还有攻击状态。
/// 持续的动作（跑、攻击）循环播放；一次性的动作（落地、停止攻击、技能）播完回到跑或攻击状态；
/// 起跳播完停在最后一帧，等 PlayEndJump。
/// </summary>
public class MountScriptLWF : MonoBehaviour {

	//LWF动画相对宠物物体的偏移
	public Vector3 lwfSpriteOffset = Vector3.zero;

	private const string RunAnimation = "Run";
	private const string JumpAnimation = "Jump";
	private const string EndJumpAnimation = "EndJump";
	private const string AttackAnimation = "Attack";
	private const string StopAttackAnimation = "StopAttack";
	private const string SkillAnimation = "Skill";

	private LWFPlayerAnimatedSprite lwfSprite;
	private string currentAnimation = string.Empty;
	//汽车是否在攻击状态
	private bool isAttacking;

	void Awake () {
		lwfSprite = GetComponent<LWFPlayerAnimatedSprite>();
		// Subscribed here and removed in OnDestroy, so a destroyed mount leaves no handler on the
		// sprite.
		lwfSprite.animationCompleteDelegate += OnAnimationComplete;
	}

	void OnDestroy () {
		if(lwfSprite != null){
			lwfSprite.animationCompleteDelegate -= OnAnimationComplete;
		}
	}

	void LateUpdate () {
		//LWF动画在子物体上时，偏移就是它的位置；在本物体上时偏移只影响绘制
		if(lwfSprite.gameObject != gameObject){
			lwfSprite.transform.localPosition = lwfSpriteOffset;
		}
	}

	private void Play(string animationName, bool loop){
		currentAnimation = animationName;
		lwfSprite.Play(animationName, loop);
	}

	/// <summary>
	/// 一次性动作播完：回到当前状态的循环动作
	/// </summary>
	private void OnAnimationComplete(int animationIndex, int playCount){
		// Jump is not in this list, so a finished jump is not replaced and waits for PlayEndJump;
		// the run and attack loops are not in it either.
		if(currentAnimation == EndJumpAnimation || currentAnimation == StopAttackAnimation || currentAnimation == SkillAnimation){
			if(isAttacking){
				Play(AttackAnimation, true);
			}
			else{
				Play(RunAnimation, true);
			}
		}
	}

	public void PlayRun(){
		isAttacking = false;
		Play(RunAnimation, true);
	}

	public void PlayJump(){
		Play(JumpAnimation, false);
	}

	public void PlayEndJump(){
		Play(EndJumpAnimation, false);
	}

	public void CarAttack(){
		isAttacking = true;
		Play(AttackAnimation, true);
	}

	public void CarStopAttack(){
		isAttacking = false;
		Play(StopAttackAnimation, false);
	}

	/// <summary>
	/// 宠物技能动作，播完回到跑或攻击
	/// </summary>
	public void PlaySkill(){
		Play(SkillAnimation, false);
	}

}
