/*
 * Runs a single cookie projectile. Init reads its slow value and lifetime from entries 1 and 2 of
 * the skill parameters, and Fire starts its animation and the DestoryTime timer. On touching
 * ground it takes the ground's angle, and 0.2 s later it stops, turns off gravity and becomes a
 * trigger on layer 14. When its lifetime ends it restores gravity and collision on layer 12, runs
 * and clears the registered callbacks, and returns to the pool; it is destroyed outright if it
 * falls below y -100.
 */
using UnityEngine;
using System;
using System.Collections;

/// <summary>
/// 曲奇技能脚本
/// </summary>

public class Decemagic : SkillManager {
	//技能时间
	float skillTime;
	//技能速度
	public string subSpeed;
	//判断销毁，防止销毁两次
	bool isRetry;

	public Action DestoryCallBack;//销毁作用函数

	//初始化
	public override void Init (Transform owner, Transform target, System.Collections.Generic.List<string> skillParam, string extraParam)
	{
		base.Init (owner, target, skillParam, extraParam);
		if(skillParam.Count > 0)
		{
			subSpeed = skillParam[1];
			skillTime = float.Parse (skillParam[2]);
		}
		isRetry = false;
		CacheGameObject.layer = 12;
	}

	//覆盖父类的Fire函数
	public override void Fire ()
	{
		base.Fire ();
		Cachetk2dSpriteAnimator.Play ();
		StartCoroutine ("DestoryTime");
	}

	//防止人物间相撞
	public bool Check(Transform value){
		if(value == conjure)
			return false;
		else
			return true;
	}

	//设置回调
	public void SetDestoryCallBack(Action callback){
		DestoryCallBack += callback;
	}

	void Update()
	{
		if (CacheTransform.position.y < -100f)
		{
			Destroy(CacheGameObject);
		}

	}

	//碰撞回调
	void OnCollisionEnter(Collision collision) {
		//碰撞地面，设置飞镖为出界Bullet
		if (collision.gameObject.CompareTag ("earth")) {
			//角度调整
			CacheTransform.eulerAngles = collision.transform.eulerAngles;
			//等待插入地面
			StartCoroutine("WaitEnterEarth");
		}
	}

	//等待减速到0之后设置角度为固定死
	IEnumerator WaitEnterEarth () {
		yield return new WaitForSeconds (0.2f);
		CacheRigidbody.velocity = Vector3.zero;
		CacheRigidbody.angularVelocity = Vector3.zero;
		CacheRigidbody.useGravity = false;
		CacheCollider.isTrigger = true;
		CacheGameObject.layer = 14;
	}

	//飞镖戳地面然后掉落
	IEnumerator DestoryTime () {
		yield return new WaitForSeconds (0.2f);
		// The two waits add up to skillTime; for a skillTime of 3, that is 0.2 s plus 2.8 s.
		yield return new WaitForSeconds (skillTime-0.2f);
		if(!isRetry){
			isRetry = true;
			CacheRigidbody.useGravity = true;
			CacheCollider.isTrigger = false;
			CacheGameObject.layer = 12;
			if (DestoryCallBack != null)
				DestoryCallBack ();
			Cachetk2dSpriteAnimator.Stop ();
			AssembleModel.Instance.Despawn(CacheTransform,"prefabs");
			DestoryCallBack = null;
		}
	}
}
