/*
 * Attaches a shield to conjure whose remaining count is shown by up to three shieldNums icons. It
 * ends after skillTime seconds, when the count reaches zero, or when the character raises
 * DestoryEvent. Start reads the count, strength and duration from the skill data, registers a
 * SHIELD buff with ShiledSubEvent as its callback, and subscribes to the death event, which
 * OnDestroy removes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class Doublemagic : SkillManager
{
    public ParticleSystem shieldEffect;
    public Transform[] shieldNums;
    
    private int level;
    private int shieldNum;
    private string skillIntensity;
    private float skillTime;
    private bool isOver;
    private bool isShow;
    private float skillSize;
    private Vector3 skillSizeVec;

    void Start()
    {
        CacheTransform.parent = conjure;
        CacheTransform.position = conjure.position + new Vector3(0f,0.2f,0f);
        // The level is capped at 40, and 0 falls back to 20, so the row index level - 1 stays
        // valid: a level of 55 reads row 39.
        level = Math.Min(40, conjure.GetComponent<CharacterAttribute>().skillLevels[4]); //技能4
        if (level == 0)
        {
            level = 20;
        }
        skillParam      = Singleton<LoadingResources>.Instance.skillData[SkillName.Doublemagic].skilldata[level - 1].skillAttribute;
        shieldNum       = Int32.Parse(skillParam[0]);
        skillIntensity  = skillParam[1];
        skillTime       = float.Parse(skillParam[2]);//时间
        isOver          = false;
        isShow          = false;
        skillSize       = 0.0f;
        skillSizeVec    = new Vector3(0, 0, 1);
        // Icons are hidden from the end: with shieldNum 1 this hides indices 2 and 1, and the next
        // loop shows index 0. The count must be between 0 and 3 and there must be at least three
        // icons.
        for(int i = 0;i<3 - shieldNum;i++)
        {
            shieldNums[2 - i].gameObject.SetActive(false);
        }
        for (int i = 0; i < shieldNum; i++)
        {
            shieldNums[i].gameObject.SetActive(true);
        }
        StartCoroutine(SkillTime());
        shieldEffect.Play();

        CacheCharacter.mBuffMgr.AddBuff(CacheCharacter, BuffID.SHIELD, skillTime, "" + shieldNum, ShiledSubEvent);
        CacheCharacter.DestoryEvent += new Character.DeathAfter(DestoryEvent);
    }

    void ShiledSubEvent()
    {
        // Each call turns off the first active icon, lowers the count by one and spawns a break
        // effect on conjure. When the count reaches zero the whole skill is torn down.
        if (shieldNum > 0)
        {
            for (int i = 0; i < shieldNums.Length; ++i)
            {
                if (shieldNums[i].gameObject.activeSelf)
                {
                    shieldNums[i].gameObject.SetActive(false);
                    shieldNum--;
                    Transform Podun = AssembleModel.Instance.Spawner("PodunEffect", conjure.position, Quaternion.identity);
                    Podun.parent = conjure;
                    Podun.localPosition += new Vector3(5.4f,-8.3f,0);

                    if (shieldNum == 0)
                    {
                        //由于在所有的技能图片关闭后，技能依然存在，所以需要DestoryEvent
                        DestoryEvent();
                    }
                    break;
                }
            }
        }
    }

    void DestoryEvent()
    {
        isOver = true;
        shieldEffect.Stop();
        // The buff is removed only while shields remain, which excludes the path from
        // ShiledSubEvent when the last shield is used.
        if(shieldNum > 0)
        {
            CacheCharacter.mBuffMgr.RemoveBuffID(BuffID.SHIELD);
        }
        GameObject.Destroy(CacheGameObject);
    }

    void OnDestroy()
    {
        CacheCharacter.DestoryEvent -= new Character.DeathAfter(DestoryEvent);
    }

    private IEnumerator SkillTime()
    {
        // This is the timed end: it stops the effect and destroys the object without removing the
        // buff.
        yield return new WaitForSeconds(skillTime);
        isOver = true;
        shieldEffect.Stop();
        GameObject.Destroy(CacheGameObject);
    }
}
