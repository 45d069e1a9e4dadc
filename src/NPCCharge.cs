/*
 * Gives an NPC caster a speed boost. Start attaches this object at a fixed offset, plays a sound
 * and particles, and calls StartAccelerate. When SkillTime ends it calls EndAccelerate with the
 * same value and sets IsRecycle. Update then fades the particles' start lifetime by 0.01 per frame
 * and destroys the object; the caster's DestoryEvent destroys it at once.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// GC头套（NPC）技能脚本
/// </summary>

public class NPCCharge : SkillManager {
	public ParticleSystem particle;//小范围粒子效果
	private Character character;//绑定人物
	bool IsRecycle;//判断是否销毁
	//技能时间
	float times;
	//技能不同等级速度不同
	float speed;
	//人物等级
	int level;
	GameObject source;

	// 初始化技能
	void Start () {
		source = SoundManager.intance.Play3DAudioClip(ResourceLoading.GetInstance().audioClip["SpeedBoost"],transform.position,1,false,0);
		source.transform.parent = transform;
		transform.parent = conjure;
		particle.Play();
		transform.localPosition = new Vector3 (-0.5f, 0.8612199f, 0.1f);
		character = conjure.GetComponent<Character>();
		level = conjure.GetComponent<CharacterAttribute>().roleLevel;
		// Speed and duration both grow by 0.05 per roleLevel; roleLevel 20 gives a boost of 3
		// lasting 3 s.
		times = 2f + level * 0.05f;
		speed = 2f + level * 0.05f;
		character.StartAccelerate(speed);
		character.AnimOfReleseSkill(SkillName.Charge);
		StartCoroutine("SkillTime");
		//人物销毁事件
		character.DestoryEvent += DestoryEvent;
	}

	void Update () {
		if(!IsRecycle)
			return;
		if(particle.startLifetime > 0)
		{
			particle.startLifetime -= 0.01f;
		}else
		{
			particle.Stop();
			Destroy(this.gameObject);
		}
	}

	//人物销毁函数
	void DestoryEvent () {
		IsRecycle = false;
		particle.Stop();
		Destroy(this.gameObject);
	}

	void OnDestroy () {
		character.DestoryEvent -= DestoryEvent;
	}

	//技能时间
	IEnumerator SkillTime () {
		yield return new WaitForSeconds(times);
		character.EndAccelerate (speed);
		IsRecycle = true;
	}
}
