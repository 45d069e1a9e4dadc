/*
 * Drops Electrode mines at an offset of (-0.2,-0.1,0.1) from conjure, one per second, then
 * destroys itself. The count and lifetime come from skill slot 1's level, capped at 30. The
 * character's DestoryEvent destroys it early, which stops further drops.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class Electrodes : SkillManager
{
    GameObject target;
    private int skillCount;
    private int level;
    private float skillTime;

    void Start()
    {
        //技能二
        level       = Math.Min(30,conjure.gameObject.GetComponent<CharacterAttribute>().skillLevels[1]);//技能2
        skillParam  = Singleton<LoadingResources>.Instance.skillData[SkillName.Electrode].skilldata[level - 1].skillAttribute;
        skillCount  = int.Parse(skillParam[0]);
        skillTime   = float.Parse(skillParam[1]);
        StartCoroutine(SpawnSkill(skillCount));
        if(conjure!=null)
            CacheCharacter.DestoryEvent += new Character.DeathAfter(DestroyEvent);
    }

    private void DestroyEvent()
    {
        GameObject.Destroy(CacheGameObject);
    }

    void OnDestroy()
    {
        if(conjure != null)
            CacheCharacter.DestoryEvent -= new Character.DeathAfter(DestroyEvent);
    }

    IEnumerator SpawnSkill(int value)
    {
        while (value > 0)
        {
            Transform skill = AssembleModel.Instance.Spawner("Electrode", conjure.position + new Vector3(-0.2f, -0.1f, 0.1f), Quaternion.identity);
            CacheCharacter.AnimOfReleseSkill(SkillName.Electrode);
            SkillManager SM = skill.GetComponent<SkillManager>();
            // Every mine gets the same list, and Electrode.Init reads entry 1 as its lifetime,
            // matching skillTime here.
            SM.Init(conjure, null, skillParam);
            SM.Fire();
            --value;
            yield return new WaitForSeconds(1.0f);
        }
        DestroyEvent();
    }
}
