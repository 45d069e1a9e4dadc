/*
 * Runs a chainsaw on the caster's hand. Start plays a start-up sound, parents the saw to the
 * caster, and clamps skillLevels[3] to 30 to read the speed bonus and duration. It then buffs the
 * caster's speed and starts the timer. Update keeps the saw at the held-item position plus a fixed
 * offset until isover is set, and AudioPlay switches to a looping idle sound once the start-up
 * clip ends. Over at timeout, or DestroyEvent when the caster raises DestoryEvent, detaches the
 * saw, lets it fall with a 90 degree tilt and destroys it after 1 s; only Over returns the caster
 * to normal state.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// 电锯技能脚本
/// </summary>

public class Chainsaw : SkillManager {
	//判断技能是否结束
	bool isover;
	//电锯相对手部的位置
	Vector3 LocalPosition;
	GameObject source;
	AudioClip clip;
	//技能移动速度
	string addSpeed;
	//技能时间
	float skillTime;
	//技能等级
	int level;

	void Start () {
		clip = ResourceLoading.GetInstance().audioClip["BrutalImpactOn"];
		source = SoundManager.intance.Play3DAudioClip(clip,CacheTransform.position,1,false,0);
		source.transform.parent = CacheTransform;
		CacheTransform.parent = conjure;
		// 获取玩家此技能的等级
		level = System.Math.Min(30, conjure.GetComponent<CharacterAttribute>().skillLevels[3]);
		skillParam = Singleton<LoadingResources>.Instance.skillData[SkillName.Chainsaw].skilldata [level - 1].skillAttribute;
		addSpeed = skillParam[0];
		skillTime = float.Parse(skillParam[1]);
		LocalPosition = new Vector3(1.05f, -0.58f, 0.081f);
		//人物状态改变动画
		CacheCharacter.AnimOfReleseSkill (SkillName.Chainsaw);
		//人物增加速度
		CacheCharacter.mBuffMgr.AddBuff(CacheCharacter, BuffID.ADDSPEED, skillTime, addSpeed, null, null);
		isover = false;
		StartCoroutine ("SkillTime");
		//启动音效播完后播放持续音效
		StartCoroutine ("AudioPlay", clip.length);
		//添加当销毁时要做的事
		CacheCharacter.DestoryEvent += DestroyEvent;
	}

	void Update () {
		//电锯跟随人物手部
		if (!isover) {
			// Setting localPosition tracks the hand because the saw is parented to the caster in
			// Start. isover stops the tracking once the saw is detached.
			CacheTransform.localPosition = CacheCharacterSpriteAnimationHelperLWF.GetHeldItemLocalPosition() + LocalPosition;
		}
	}

	//碰撞回调
	void OnTriggerEnter (Collider collider) {
		if (collider.gameObject.CompareTag("character") && conjure != null && collider.transform != conjure) {
			collider.gameObject.GetComponent<Character> ().DeathEvent (DeathStyle.Physical, conjure, SkillName.Chainsaw, 0, 0);
		}
	}

	//播放持续音效
	IEnumerator AudioPlay (float time) {
		yield return new WaitForSeconds (time);
		source = SoundManager.intance.Play3DAudioClip(ResourceLoading.GetInstance().audioClip["BrutalImpactIdle"],CacheTransform.position,1,true,0);
		source.transform.parent = CacheTransform;
	}

	//技能结束，电锯掉落
	void Over () {
		isover = true;
		CacheCollider.enabled = false;
		CacheRigidbody.useGravity = true;
		CacheTransform.parent = null;
		iTween.RotateAdd(CacheGameObject, iTween.Hash("z", -90, "time", 0.5f, "easetype", iTween.EaseType.easeOutBack));
		CacheCharacter.SetNormalState();
		Destroy(CacheGameObject, 1f);
	}

	//人物销毁回调
	void DestroyEvent () {
		isover = true;
		CacheCollider.enabled = false;
		CacheRigidbody.useGravity = true;
		CacheTransform.parent = null;
		// Stopping SkillTime keeps Over from running later on the detached saw.
		StopCoroutine ("SkillTime");
		iTween.RotateAdd(CacheGameObject, iTween.Hash("z", -90, "time", 0.5f, "easetype", iTween.EaseType.easeOutBack));
		Destroy(CacheGameObject, 1f);
	}

	void OnDestroy () {
		if (CacheCharacter != null)
			CacheCharacter.DestoryEvent -= DestroyEvent;
	}

	//技能持续时间
	IEnumerator SkillTime () {
		yield return new WaitForSeconds (skillTime);
		Over ();
	}
}
