/*
 * Maps each character action to one call on the sibling CharacterSpriteAnimationHelperLWF, passing
 * an animation name and a loop flag. The helper is fetched in Awake, so none of these methods can
 * be used before Awake has run on this object. UpdateRunSpeed is meant to be called repeatedly
 * while moving. It turns the ratio of current speed to top speed into a frame interval, and
 * changes the interval only while the Run animation is playing.
 */
using UnityEngine;

/// <summary>
/// 人物动作：把跑、跳、落地、放技能、被打等动作换成人物LWF动画（CharacterSpriteAnimationHelperLWF）。
/// 持续的动作循环播放，一次性的动作播一遍。CharacterAnimation 继承它。
/// </summary>
public class CharacterAnimationOP : MonoBehaviour {

	protected CharacterSpriteAnimationHelperLWF characterSpriteAnimationHelper;

	//跑步动画在最高速度时的每帧时间
	public float runTickRate = 1f / 30f;
	//速度很慢时跑步动画最慢放到几倍速
	public float minRunAnimationRate = 0.3f;

	void Awake () {
		// If the GameObject has no such component, Unity returns null here, and every later call
		// on this class then throws.
		characterSpriteAnimationHelper = GetComponent<CharacterSpriteAnimationHelperLWF>();
	}

	/// <summary>
	/// Every plain action goes through here. The diagonal goo walk and the opacity call reach the
	/// helper directly instead.
	/// </summary>
	private void Play(CharacterAnimations animation, bool loop){
		characterSpriteAnimationHelper.SetAnimation(animation, loop);
	}

	public void SetAnimationToIdle(){
		Play(CharacterAnimations.Standing, true);
	}

	public void SetAnimationToMounted(){
		Play(CharacterAnimations.Mounted, true);
	}

	public void SetAnimationToRun(){
		Play(CharacterAnimations.Run, true);
	}

	public void SetAnimationToStartJump(){
		Play(CharacterAnimations.StartJump, false);
	}

	public void SetAnimationToFallJump(){
		//下落一直持续到落地
		Play(CharacterAnimations.FallJump, true);
	}

	public void SetAnimationToStartDoubleJump(){
		Play(CharacterAnimations.StartDoubleJump, false);
	}

	public void SetAnimationToEndJump(){
		Play(CharacterAnimations.EndJump, false);
	}

	public void SetAnimationToSoftEndJump(){
		Play(CharacterAnimations.SoftEndJump, false);
	}

	public void SetAnimationToCrestJump(){
		Play(CharacterAnimations.CrestJump, false);
	}

	public void SetAnimationToSuperdash(){
		Play(CharacterAnimations.Superdash, true);
	}

	public void SetAnimationToGooWalk(){
		Play(CharacterAnimations.GooWalk, true);
	}

	public void SetAnimationToGooWalkDiagonal(){
		// This uses a dedicated helper method instead of Play, so the loop choice for this
		// animation is made inside the helper.
		characterSpriteAnimationHelper.SetAnimationToGooWalkDiagonal();
	}

	public void SetAnimationToCast(){
		Play(CharacterAnimations.Cast, false);
	}

	public void SetAnimationToHoverBoard(){
		Play(CharacterAnimations.HoverBoard, true);
	}

	public void SetAnimationToCrushed(){
		Play(CharacterAnimations.Crushed, false);
	}

	public void SetAnimationToDogRun(){
		Play(CharacterAnimations.DogRun, true);
	}

	public void SetAnimationToDogJump(){
		Play(CharacterAnimations.DogJump, false);
	}

	public void SetAnimationToItemRun(){
		Play(CharacterAnimations.ItemRun, true);
	}

	public void SetAnimationToItemCrestJump(){
		Play(CharacterAnimations.ItemCrestJump, false);
	}

	public void SetAnimationToTiedUpRun(){
		Play(CharacterAnimations.TiedUpRun, true);
	}

	public void SetAnimationToTiedUpJump(){
		Play(CharacterAnimations.TiedUpJump, false);
	}

	//撞到屏幕上
	public void CrashIntoScreen(){
		Play(CharacterAnimations.ScreenCrash, false);
	}

	//被打飞出屏幕
	public void LaunchOffScreen(){
		Play(CharacterAnimations.LaunchOffScreen, false);
	}

	/// <summary>
	/// 人物透明度 0~1（无敌闪烁、复活时用）
	/// </summary>
	public void SetCharacterOpacity(float opacity){
		characterSpriteAnimationHelper.SetOpacity(opacity);
	}

	/// <summary>
	/// 跑步动画随速度快慢：当前速度/最高速度 就是播放倍速（不低于 minRunAnimationRate，不高于1），
	/// 只在跑步动画时改变播放速度。返回这个倍速。
	/// </summary>
	public float UpdateRunSpeed(float currentSpeed, float topSpeed){
		// Starting at 1 keeps the animation at full speed when topSpeed is zero or negative, and
		// it also avoids a division by zero.
		float rate = 1f;
		if(topSpeed > 0){
			// Abs makes leftward speed count the same as rightward. For example, -3 against 6
			// gives 0.5, 1 against 10 gives 0.1, which is raised to 0.3, and anything above top
			// speed is capped at 1.
			rate = Mathf.Clamp(Mathf.Abs(currentSpeed) / topSpeed, minRunAnimationRate, 1f);
		}
		if(characterSpriteAnimationHelper.GetCurrentAnimation() == CharacterAnimations.Run){
			// A lower rate makes a longer frame interval: rate 0.5 gives (1/30)/0.5 = 1/15 s per
			// frame, which is half speed. At the 0.3 floor the interval is about 0.111 s. The rate
			// is returned even when Run is not playing.
			characterSpriteAnimationHelper.SetTickRate(runTickRate / rate);
		}
		return rate;
	}
}
