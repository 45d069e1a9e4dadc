/*
 * Places Fist traps one per second at conjure's position shifted by -0.2 x and -0.1 y, at z -1.1,
 * then destroys itself. The number comes from entry 0 of the EarthTrap data for skill slot 2's
 * level. The character's DestoryEvent destroys it early, which stops further placement.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Traps : SkillManager
{
    GameObject target;
    int numbers;
    int level;
    Transform skill;

    void OnEnable()
    {
    }

    void Start()
    {
        level   = conjure.gameObject.GetComponent<CharacterAttribute>().skillLevels[2];
        // Rows are indexed by level minus 1, so the level must be at least 1.
        numbers = int.Parse(Singleton<LoadingResources>.Instance.skillData[SkillName.EarthTrap].skilldata[level-1].skillAttribute[0]);

        StartCoroutine(TrapsMuch(numbers));
        conjure.GetComponent<Character>().DestoryEvent += new Character.DeathAfter(DestroyEvent);
    }

    void Update()
    {

    }
    private void DestroyEvent()
    {
        GameObject.Destroy(gameObject);
    }

    void OnDestroy()
    {
        if(conjure!=null)
            conjure.GetComponent<Character>().DestoryEvent -= new Character.DeathAfter(DestroyEvent);
    }

    IEnumerator TrapsMuch( int value)
    {
        while (value > 0)
        {
			skill = AssembleModel.Instance.Spawner("Fist", new Vector3(conjure.position.x - 0.2f, conjure.position.y - 0.1f, -1.1f), Quaternion.identity);
			conjure.gameObject.GetComponent<Character>().AnimOfReleseSkill(SkillName.Mine);

			// The trap only has conjure set: no Init or Fire is called, and Fist does its own
			// setup in OnEnable.
			skill.GetComponent<SkillManager>().conjure = conjure;
            value--;
            yield return new WaitForSeconds(1.0f);
        }
        DestroyEvent();
    }
}
