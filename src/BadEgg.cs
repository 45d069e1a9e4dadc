/*
 * Breaks at most once per spawn when BreakEgg is called: it turns off its collider and trigger
 * child, plays the break animation and returns itself to the "prefabs" pool after breakTime, 0.5 s
 * by default. OnEnable restores the whole egg each time the pool hands it out again.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// 坏蛋技能的蛋（对象池 "prefabs" 里的 Prefab/BadEgg）。子物体 EggTrigger 碰到钉子或地雷时调用 BreakEgg：
/// 蛋碎掉，不再碰撞，碎蛋动画播完后回收到对象池。
/// </summary>
public class BadEgg : SkillManager {

	//碎蛋动画播多久后回收
	public float breakTime = 0.5f;

	private tk2dSpriteAnimator anim;
	private EggTrigger eggTrigger;
	private bool isBroken;

	void Awake () {
		anim = GetComponent<tk2dSpriteAnimator>();
		eggTrigger = GetComponentInChildren<EggTrigger>();
	}

	/// <summary>
	/// 从对象池取出时恢复成完整的蛋
	/// </summary>
	void OnEnable () {
		isBroken = false;
		collider.enabled = true;
		eggTrigger.gameObject.SetActive(true);
		anim.Play("BadEgg");
	}

	public void BreakEgg () {
		//同一帧可能被钉子和地雷各碰一次
		if(isBroken){
			return;
		}
		isBroken = true;
		collider.enabled = false;
		eggTrigger.gameObject.SetActive(false);
		anim.Play("BadEggBreak");
		StartCoroutine(RecycleEgg());
	}

	private IEnumerator RecycleEgg () {
		yield return new WaitForSeconds(breakTime);
		AssembleModel.Instance.Despawn(transform, "prefabs");
	}
}
