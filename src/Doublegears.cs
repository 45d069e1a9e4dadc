/*
 * Spawns Doublegear projectiles at conjure's position, one per second, then destroys itself. The
 * character's DestoryEvent destroys it early, which stops further spawns. The count is entry 2 of
 * the skill data row for skill slot 1's level, and the same list goes to each projectile's Init
 * before its Fire.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Doublegears : SkillManager
{
    private int skillCount;
    private int level;

    void Start()
    {
        level = conjure.gameObject.GetComponent<CharacterAttribute>().skillLevels[1];
        // Rows are indexed by level minus 1, so the level must be at least 1.
        skillParam   = Singleton<LoadingResources>.Instance.skillData[SkillName.Doublegear].skilldata[level-1].skillAttribute;
        skillCount   = int.Parse(skillParam[2]);

        StartCoroutine(SpawnSkill(skillCount));
        conjure.GetComponent<Character>().DestoryEvent += new Character.DeathAfter(DestroyEvent);
    }

    private void DestroyEvent()
    {
        GameObject.Destroy(CacheGameObject);
    }

    void OnDisable()
    {
        if (conjure != null)
            conjure.GetComponent<Character>().DestoryEvent -= new Character.DeathAfter(DestroyEvent);
    }

    private IEnumerator SpawnSkill(int count)
    {
        while (count > 0)
        {
            Transform skill = AssembleModel.Instance.Spawner("Doublegear", conjure.position, Quaternion.identity);
            conjure.gameObject.GetComponent<Character>().AnimOfReleseSkill(SkillName.Doublegear);
        
            SkillManager SM = skill.GetComponent<SkillManager>();
            // Doublegear.Init reads entries 0 and 1 of this same list as its forward and back
            // distances.
            SM.Init(conjure, null, skillParam);
            SM.Fire();
            --count;
            yield return new WaitForSeconds(1.0f);
        }
        DestroyEvent();
    }
}
