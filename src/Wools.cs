/*
 * Casts several yarn projectiles in sequence from the caster. Start picks the prefab, the count
 * and the two tie values. A caster whose roleID is BaseCharacterID.none gets them from roleLevel;
 * any other caster gets them from the Wool skill table at its skill level. WoolMuch then spawns
 * one projectile every 0.3 s, passes each the caster and the two values, and destroys this object
 * after the last one. The caster's DestoryEvent also destroys it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class Wools : SkillManager {

    private GameObject wool;
    private int times;
    public float DecelerateTime = 0;
    public float DecelerateSpeed = 0;
    private int level;

    // Use this for initialization
    void Start()
    {
        if (conjure.gameObject.GetComponent<CharacterAttribute>().roleID == BaseCharacterID.none)
        {
            wool = Resources.Load("Prefab/NPCWool") as GameObject;
            level = conjure.gameObject.GetComponent<CharacterAttribute>().roleLevel;
            // For example, level 25 gives 25/10+1 = 3 projectiles and a time of 1.5 + 25*0.05 =
            // 2.75 s.
            times = level / 10 + 1;

            DecelerateTime = 1.5f + level * 0.05f;
            DecelerateSpeed = 0.2f;
        }
        else
        {
            
            wool = PrefabNeeds.prefab["Wool"];
            level = conjure.gameObject.GetComponent<CharacterAttribute>().skillLevels[4];
            // Skill slot 4 is 1-based. Attribute order is count, speed, time, which differs from
            // the order of the field assignments below.
            List<string> temp = Singleton<LoadingResources>.Instance.skillData[SkillName.Wool].skilldata[level - 1].skillAttribute;
            times = int.Parse(temp[0]);
            DecelerateTime = float.Parse(temp[2]);
            DecelerateSpeed = float.Parse(temp[1]);
        }
        conjure.GetComponent<Character>().DestoryEvent += new Character.DeathAfter(DestroyEvent);
        conjure.gameObject.GetComponent<Character>().AnimOfReleseSkill(SkillName.Wool);
        StartCoroutine("WoolMuch", times);
    }

    // Update is called once per frame
    void Update()
    {

    }

    // 手动管理technique的生命期
    void DestroyEvent()
    {
        Destroy(gameObject);
    }

    void OnDestroy()
    {
        // A fresh delegate still removes the earlier one, because delegates compare equal by
        // target and method.
        conjure.GetComponent<Character>().DestoryEvent -= new Character.DeathAfter(DestroyEvent);
    }

    IEnumerator WoolMuch(int num)
    {
        // Each projectile spawns before the countdown, so times 3 spawns at 0, 0.3 and 0.6 s. A
        // count of 0 or less still spawns one before this object is destroyed.
        GameObject skill = Instantiate(wool, conjure.position + new Vector3(-0.2f, 0.2f, 0.1f), Quaternion.identity) as GameObject;
        SkillManager SM = skill.GetComponent<SkillManager>();
        SM.conjure = conjure;
        SM.attribute_1 = DecelerateTime;
        SM.attribute_2 = DecelerateSpeed;

        num--;
        if (num > 0)
        {
            yield return new WaitForSeconds(0.3f);
            StartCoroutine("WoolMuch", num);
        }
        else
        {
            StopCoroutine("WoolMuch");
            Destroy(gameObject);
        }
    }

}
