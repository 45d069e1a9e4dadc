/*
 * Throws a run of bricks from the caster. Start reads the count from the skill data row for
 * skillLevels[0]. DartsMuch then spawns one Brick at the caster each second, hands it the caster,
 * and restarts itself by name until the count reaches zero, when this object is destroyed. The
 * caster's DestoryEvent also destroys it early.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// 砖头组合技能脚本
/// </summary>

public class Bricks : SkillManager {
	GameObject target;//砖头技能生成位置为上一个砖头
	int times;//砖头生成两次
	int level;//砖头技能等级

	void OnEnable () {  
	}

	void Start () {
		// 获取玩家此技能的等级
		level = conjure.gameObject.GetComponent<CharacterAttribute>().skillLevels[0];
		times = int.Parse(Singleton<LoadingResources>.Instance.skillData[SkillName.Brick].skilldata [level-1].skillAttribute [0]);
		// 释放多个砖头结束
		StartCoroutine("DartsMuch",times);
		//监听死亡
        conjure.GetComponent<Character>().DestoryEvent += DestroyEvent;
	}

	void Update () {
	}

    //死亡监听函数
    void DestroyEvent()
    {
        Destroy(this.gameObject);
    }

	//销毁砖头技能组合
    void OnDisable()
    {
        if (gameObject.activeSelf)
        {
			//防止多次调用销毁
            conjure.GetComponent<Character>().DestoryEvent -= DestroyEvent;
        }
    }

	//生成砖头技能
	IEnumerator DartsMuch(int num){
		// With a count of 3, bricks appear at 0 s, 1 s and 2 s, and the object is destroyed at 3
		// s.
		if (num > 0) {
			Transform skill = AssembleModel.Instance.Spawner ("Brick", conjure.position, Quaternion.identity,string.Empty,"prefabs");
			conjure.gameObject.GetComponent<Character>().AnimOfReleseSkill(SkillName.Dart);
			skill.GetComponent<SkillManager>().conjure = conjure;
			num--;
			yield return new WaitForSeconds (1f);
			StartCoroutine("DartsMuch",num);
		} else {
			Destroy(this.gameObject);
			StopCoroutine ("DartsMuch");
		}
	}
}
