/*
 * Reads the caster's first skill level, capped at 40, and takes that level's parameter list. It
 * spawns skillParam[0] shurikens one second apart, initialising and firing each with the same
 * list. It then destroys itself, or does so earlier when the caster's DestoryEvent fires.
 */
using UnityEngine;
using System.Collections;

public class Shurikens : SkillManager
{
    int level;
    int skillCount;

    void Start()
    {
		level = Mathf.Min(40,conjure.gameObject.GetComponent<CharacterAttribute>().skillLevels[0]);
		skillParam = Singleton<LoadingResources>.Instance.skillData[SkillName.Shuriken].skilldata[level-1].skillAttribute;
        skillCount = int.Parse(skillParam[0]);
		
        StartCoroutine(SpawnSkill(skillCount));
		
		
		if(conjure != null){
			// OnDisable removes this handler again, so the character stops calling a spawner that
			// is gone.
			CacheCharacter.DestoryEvent += DestroyEvent;
		}
    }
	
	void DestroyEvent(){
		 Destroy(CacheGameObject); 
	}
	
	
	void OnDisable(){
		if(conjure != null){
			CacheCharacter.DestoryEvent -= DestroyEvent; 
		}
	}

    IEnumerator SpawnSkill(int count)
    {
        while (count > 0)
        {
            Transform skill = MonoSingleton<AssembleModel>.Instance.Spawner("Shuriken", conjure.position, Quaternion.identity);
			CacheCharacter.AnimOfReleseSkill(SkillName.Shuriken);
			SkillManager SM = skill.GetComponent<SkillManager>();
			SM.Init(conjure, null, skillParam);
			SM.Fire();
            count--;
            yield return new WaitForSeconds(1);
        }
        DestroyEvent();
    }
}
