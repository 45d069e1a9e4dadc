/*
 * Attaches a speed boost effect to the caster. Start plays a sound, parents this object at a fixed
 * local offset, reads speed and duration from the skill data row for skillLevels[1], and calls
 * StartAccelerate. After the duration, SkillTime calls EndAccelerate with the same speed and sets
 * IsRecycle. Update then shrinks the particles' start lifetime by 0.01 per frame and destroys the
 * object once it reaches 0.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// GC头套技能脚本
/// </summary>

public class Charge : SkillManager {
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
		level = conjure.GetComponent<CharacterAttribute>().skillLevels[1];
		var list = Singleton<LoadingResources>.Instance.skillData[SkillName.Charge].skilldata[level-1].skillAttribute;
		times = float.Parse(list[1]);
		speed = float.Parse(list[0]);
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
		// The caster's DestoryEvent skips the fade and destroys the object at once.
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
