/*
 * Drops an object that falls under gravity, sticks to the ground it lands on and returns to the
 * pool after the skill duration. Init reads the duration. Fire resets physics and layer for reuse
 * and starts DestoryTime. Update also removes drops that fall below y -50, and isRetry ensures
 * only one of these paths despawns the object.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using monster;

public class Messfiled : SkillManager {

	public tk2dSpriteAnimator messAnimation;

	private float skillTime;
	private bool isRetry;	
	/// <summary>
	/// 技能初始化处理
	/// </summary>
	/// <param name="owner">技能来源</param>
	/// <param name="target">技能目标</param>
	/// <param name="skillParam">技能参数列表</param>
	public override void Init(Transform owner,Transform target,List<string> skillParam,string extraParam)
	{
		base.Init (owner,target,skillParam,extraParam);
		if(skillParam.Count > 0)
		{
			// Only parameter 1, the duration, is read here; parameter 0 is the drop count read by
			// the spawner.
			skillTime = float.Parse(skillParam[1]);
		}
		isRetry = false;
    	}

	#region implemented abstract members of SkillManager
	/// <summary>
	/// 技能开始释放处理
	/// </summary>
	public override void Fire()
	{
		base.Fire ();
		isRetry = false;
		CacheRigidbody.useGravity = true;
		CacheCollider.enabled = true;
		CacheGameObject.layer = 12;
		CacheRigidbody.velocity = Vector3.zero;
		messAnimation.Play ();
		StartCoroutine ("DestoryTime");
	}

	IEnumerator DestoryTime(){
		yield return new WaitForSeconds (skillTime);
		if (!isRetry) {
			isRetry = true;
			AssembleModel.Instance.Despawn (CacheTransform,"prefabs" );
		}
	}

	private void OnCollisionEnter(Collision collision){
		if (collision.gameObject.CompareTag ("earth")) {
			CacheRigidbody.velocity = Vector3.zero;
			CacheRigidbody.useGravity = false;
			CacheCollider.enabled = false;
			CacheTransform.eulerAngles = collision.transform.eulerAngles;
			// Parenting to the ground makes the drop move with it, and with its collider off it
			// takes no further part in collisions.
			CacheTransform.parent = collision.transform;
			CacheGameObject.layer = 14;
		}
	}

	private void OnTriggerEnter(Collider collision)
	{
		// 技能命中目标检测
		if(collision.gameObject.CompareTag ("character") && collision.transform != conjure) {					
        }
	}

	/// <summary>
	/// 技能结束处理
	/// </summary>
	public override void CauseDamage(){
	}
	#endregion

	void Update(){
		// Catches drops that miss all ground.
		if (CacheTransform.position.y < -50 && !isRetry) {
			isRetry = true;
			AssembleModel.Instance.Despawn (CacheTransform,"prefabs" );
		}
	}
}
