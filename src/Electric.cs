/*
 * Gives conjure a timed speed boost with an attached shock field. Start reads the speed, duration
 * and shock time for skill slot 4, starts the acceleration and schedules Over after the duration.
 * Other characters entering the field are shocked for ElectricShockTime if GetIsNormalNoProtected
 * is true for them. Over ends the boost and tears down, while the character's DestoryEvent tears
 * down without calling EndAccelerate.
 */
using UnityEngine;
using System.Collections.Generic;

public class Electric : SkillManager
{
    public float ElectricShockTime = 2;

    private tk2dSprite sprite;
    private float ExistTime;
    public float AccelerarateSpeed;
    private Character character;
    private int level;
    private GameObject source;

    void Start()
    {
        source = SoundManager.intance.Play3DAudioClip(ResourceLoading.GetInstance().audioClip["SpeedBoost"], transform.position);
        source.transform.parent = transform;
        transform.parent = conjure;
        transform.localPosition = new Vector3(-2.5f,1.0f,-0.1f);
        level = conjure.GetComponent<CharacterAttribute>().skillLevels[4];//技能4
        // Entry 0 is the speed, entry 1 the duration and entry 2 the shock time. Rows are indexed
        // by level minus 1, so the level must be at least 1.
        List<string> skillParam = Singleton<LoadingResources>.Instance.skillData[SkillName.Electric].skilldata[level - 1].skillAttribute;
        ExistTime = float.Parse(skillParam[1]);
        ElectricShockTime = float.Parse(skillParam[2]);
        AccelerarateSpeed = float.Parse(skillParam[0]);
        character = conjure.GetComponent<Character>();
        character.AnimOfReleseSkill(SkillName.Electric);
        character.StartAccelerate(AccelerarateSpeed);
        Invoke("Over", ExistTime);
        character.DestoryEvent += new Character.DeathAfter(DestroyEvent);
    }

    void OnTriggerEnter(Collider collider)
    {
        if (collider.gameObject.tag == "character" && conjure != null && collider.transform != conjure)
        {
            Character character = collider.gameObject.GetComponent<Character>();
            if (character.GetIsNormalNoProtected())
            {
                character.Heart_NetWorkDone(HeartStyle.Electric, ElectricShockTime,0,0,0);
            }
        }
    }

    void Over()
    {
        character.EndAccelerate(AccelerarateSpeed);
        DestroyEvent();
    }

    private void DestroyEvent()
    {
        // Destroy takes effect at the end of the frame, so the collider is turned off first to
        // stop further shocks in the meantime.
        collider.enabled = false;
        rigidbody.useGravity = true;
        transform.parent = null;
        CancelInvoke("DestroyEvent");
        Destroy(source);
        Destroy(gameObject);
    }

    void OnDestroy()
    {
        character.DestoryEvent -= new Character.DeathAfter(DestroyEvent);
    }
}
