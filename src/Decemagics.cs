/*
 * Drops several cookies behind a moving caster. Start clamps skillLevels[1] to 40, reads the count
 * from the first attribute and starts SpawnDecemagic. SpawnDecemagic checks every frame, places
 * the first cookie at once, and places each later one after the caster moves 0.4 past the previous
 * drop. After the last cookie, or when the caster raises DestoryEvent, this object is destroyed.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// 曲奇组合技能脚本
/// </summary>

public class Decemagics : SkillManager {
	int level;//计算人物等级
	//技能生成组合次数
	int skillCount;

	// 初始化技能
	void Start () {
		// 获取玩家此技能的等级
		level = System.Math.Min(40, conjure.gameObject.GetComponent<CharacterAttribute>().skillLevels[1]);
		skillParam = Singleton<LoadingResources>.Instance.skillData[SkillName.Decemagic].skilldata [level - 1].skillAttribute;
		skillCount = int.Parse (skillParam [0]);
    	CacheCharacter.DestoryEvent += DestroyEvent;
		// 动画播放
		CacheCharacter.AnimOfReleseSkill (SkillName.Decemagic);
		StartCoroutine(SpawnDecemagic(skillCount));
	}

    void OnDestroy()
    {
        conjure.GetComponent<Character>().DestoryEvent -= DestroyEvent;
    }

	//销毁回调
	void DestroyEvent () {
		Destroy(this.gameObject);
	}

	IEnumerator SpawnDecemagic(int num){
		float decemagicPos = 0f;
		while(num > 0)
		{
			// A drop at x 5 sets decemagicPos to 5.2, so the next drop waits until the caster
			// reaches x 5.4. A caster that stands still gets only the first cookie.
			if(num == skillCount || conjure.position.x - decemagicPos >= 0.2f)
			{
				Transform skill = AssembleModel.Instance.Spawner("Decemagic",conjure.position + new Vector3(0.2f,0.1f,0f),Quaternion.identity,string.Empty,"prefabs");
				SkillManager SM = skill.GetComponent<SkillManager>();
				SM.Init(conjure,null,skillParam,null);
				SM.Fire();
				num--;
				decemagicPos = conjure.position.x + 0.2f;
			}
			yield return 1;
		}
		DestroyEvent ();
	}

}
