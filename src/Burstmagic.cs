/*
 * Attaches a fire aura to the caster. Start parents it 0.25 above the caster and clamps
 * skillLevels[2] to 40 to pick a skill data row. It gives the caster an ADDSPEED buff lasting that
 * row's duration, plays the effect and a looping sound, and starts SkillTime. Other characters
 * touching it get a fire DeathEvent. When SkillTime expires or the caster raises DestoryEvent,
 * DestroyEvent disables the collider, lets the aura fall, stops the sound and effect, and destroys
 * it 0.3 s later.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// 辣椒技能脚本
/// </summary>

public class Burstmagic : SkillManager{
	//粒子系统
	public ParticleSystem burstEffect;
	//技能时间
	float skillTime;
	//技能移动速度
	string addSpeed;
	//技能等级
	int level;

	GameObject source;

	void Start () {
		//改变爆能位置与人物同速
		CacheTransform.parent = conjure;
		CacheTransform.position = conjure.position + new Vector3(0,0.25f,0);
		// 获取玩家此技能的等级
		level = System.Math.Min(40, conjure.GetComponent<CharacterAttribute>().skillLevels[2]);
		skillParam = Singleton<LoadingResources>.Instance.skillData[SkillName.Burstmagic].skilldata [level - 1].skillAttribute;
		addSpeed = skillParam[0];
		skillTime = float.Parse(skillParam[1]);
		//人物状态改变动画
		CacheCharacter.AnimOfReleseSkill (SkillName.Burstmagic);
		//人物增加速度
		CacheCharacter.mBuffMgr.AddBuff(CacheCharacter, BuffID.ADDSPEED, skillTime, addSpeed, null, null);
		//添加当销毁时要做的事
		CacheCharacter.DestoryEvent += DestroyEvent;
		//爆能持续时间
		StartCoroutine ("SkillTime");
		//播放特效
		burstEffect.Play();
		//特殊特效处理
		source = SoundManager.intance.Play3DAudioClip(ResourceLoading.GetInstance().audioClip["Pepper"],CacheTransform.position,0.6f,true,0);
		source.transform.parent = CacheTransform;
	}

	//碰撞回调
	void OnTriggerEnter (Collider collider) {
		if (collider.gameObject.tag == "character" && conjure != null && collider.transform != conjure) {
			collider.GetComponent<Character> ().DeathEvent (DeathStyle.Fire, conjure, SkillName.Burstmagic, 0, 0);
		}
	}

	//恢复玩家状态
	void Over () {
		DestroyEvent ();
	}

	void DestroyEvent(){
		CacheCollider.enabled = false;
		CacheRigidbody.useGravity = true;
		Destroy(source);
		burstEffect.Stop();
		Destroy(CacheGameObject, 0.3f);
	}

	void OnDestroy () {
			CacheCharacter.DestoryEvent -= DestroyEvent;
	}
	//爆能持续时间
	IEnumerator SkillTime () {
		yield return new WaitForSeconds (skillTime);
		Over ();
	}
}
