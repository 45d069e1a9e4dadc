/*
 * Attaches a fire aura to an NPC caster. Start parents the particle object to the caster, sets
 * speed gain and duration from roleLevel, calls StartAccelerate, plays particles and a looping
 * sound, and starts SkillTime. Other characters touching it get a fire DeathEvent. At timeout Over
 * calls EndAccelerate with the same value and then DestroyEvent, which the caster's DestoryEvent
 * also calls directly. DestroyEvent detaches the object, lets it fall, stops the sound and
 * particles, and destroys it after 1 s.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// 辣椒（NPC）技能脚本
/// </summary>

public class NPCPepper : SkillManager {
	//粒子系统
	ParticleSystem ps;
	//技能持续时间
	float ExistTime;
	//加速速度
	public float AccelerarateSpeed;
	//绑定人物
	Character character;
	//人物等级
	int level;

	GameObject source;

	void Start () {
		ps = GetComponent<ParticleSystem>();
		transform.parent = conjure;
		// 根据人物等级计算加速和持续时间
		level = conjure.GetComponent<CharacterAttribute>().roleLevel;
		// roleLevel 30 gives 2.5 + 0.99 = 3.49, used both as the speed gain and as the duration in
		// seconds.
		AccelerarateSpeed = 2.5f + 0.033f * level;
		ExistTime = 2.5f + 0.033f * level;
		character = conjure.GetComponent<Character>();
		//人物状态改变动画
		character.AnimOfReleseSkill (SkillName.Electric);
		//改变人物速度
		character.StartAccelerate (AccelerarateSpeed);
		//添加当销毁时要做的事
		character.DestoryEvent += DestroyEvent;
		//持续时间
		StartCoroutine ("SkillTime");
		//播放特效
		ps.Play();
		source = SoundManager.intance.Play3DAudioClip(ResourceLoading.GetInstance().audioClip["Pepper"],transform.position,0.6f,true,0);
		source.transform.parent = transform;
	}

	//碰撞回调
	void OnTriggerEnter (Collider collider) {
		if (collider.gameObject.tag == "character" && conjure != null && collider.transform != conjure) {
			collider.GetComponent<Character> ().DeathEvent (DeathStyle.Fire, conjure, SkillName.GloveRice, 0, 0);
		}
	}

	//恢复玩家状态
	void Over () {
		character.EndAccelerate (AccelerarateSpeed);
		DestroyEvent ();
	}

	void DestroyEvent(){
		collider.enabled = false;
		rigidbody.useGravity = true;
		transform.parent = null;
		Destroy(source);
		ps.Stop();
		Destroy(gameObject, 1f);
	}

	void OnDestroy () {
		character.DestoryEvent -= DestroyEvent;
	}

	//持续时间
	IEnumerator SkillTime () {
		yield return new WaitForSeconds (ExistTime);
		Over ();
	}
}
