/*
 * Attaches a skateboard to the caster for the skill duration and adds a speed buff. When the
 * level's third parameter is non-zero, it also adds a shield buff registered with ShieldSubEvent.
 * Update pins the board to the held-item position each frame until it ends. It ends either through
 * SkillTime after the duration or early through the caster's DestoryEvent. Both paths stop the
 * particles, detach the board under gravity, spin it 90 degrees and destroy it after 3 s.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Skateboard : SkillManager
{
    int level;
    bool isOver;
    public ParticleSystem trailParticle;
    public ParticleSystem shieldParticle;
    Vector3 LocalPosition = new Vector3(-0.52f,-1.03f,0.1f);
	
	GameObject source;
	
	string addSpeed;
	float skillTime;
	int shieldNum;
	
    void Start()
    {
		source = SoundManager.intance.Play3DAudioClip(ResourceLoading.GetInstance().audioClip["SpeedBoost"],base.transform.position,1,false,0);
		source.transform.parent = base.transform;
		
        CacheTransform.parent = conjure;
		// Level comes from the third skill slot, capped at 30 rather than 40, and indexes
		// skilldata at level-1.
		level = Mathf.Min(30, conjure.GetComponent<CharacterAttribute>().skillLevels[2]);
		Debug.Log("Skateboard level : " + level);
		skillParam = Singleton<LoadingResources>.Instance.skillData[SkillName.Skateboard].skilldata[level-1].skillAttribute;
		
		addSpeed = skillParam[0];//加速状态
		skillTime = float.Parse(skillParam[1]);//持续时间
		shieldNum = int.Parse(skillParam[2]);//护盾
		Debug.Log("Skateboard shieldNum : " + shieldNum);
		
		
		// A zero shield adds no SHIELD buff, so ShieldSubEvent is never registered and the shield
		// particle is hidden straight away.
		if(shieldNum == 0){
			shieldParticle.Stop();
			Util_zh.SetLocalZ(shieldParticle.transform,-15f);
		}else{
        	CacheCharacter.mBuffMgr.AddBuff(CacheCharacter, BuffID.SHIELD, skillTime, shieldNum+"", ShieldSubEvent, null);
		}
		
        CacheCharacter.AnimOfReleseSkill(SkillName.Skateboard);

        CacheCharacter.mBuffMgr.AddBuff(CacheCharacter, BuffID.ADDSPEED, skillTime, addSpeed);
        isOver = false;
        StartCoroutine(SkillTime());
		
		CacheCharacter.DestoryEvent += DestoryEvent;
    }
	
	void ShieldSubEvent()
	{
		// Zeroing shieldNum makes this run once and tells StopParticle and DestoryEvent that the
		// shield is already gone.
		if(shieldNum > 0){
			shieldNum = 0;
			
			Transform td = MonoSingleton<AssembleModel>.Instance.Spawner("PodunEffect",conjure.position,Quaternion.identity);
			td.transform.parent = conjure;
			td.transform.localPosition += new Vector3(5.4f,-8.3f,0);
			
			shieldParticle.Stop();
			Util_zh.SetLocalZ(shieldParticle.transform,-15f);
		}
	}

    void Update()
    {
        if (!isOver)
        {
            CacheTransform.localPosition = CacheCharacterSpriteAnimationHelperLWF.GetHeldItemLocalPosition() + LocalPosition;
        }
    }
    
    void StopParticle(){
    	if(shieldNum > 0){
    		shieldParticle.Stop();
    		Util_zh.SetLocalZ(shieldParticle.transform,-15f);	
    	}
    	trailParticle.Stop();
    	Util_zh.SetLocalZ(trailParticle.transform,-15f);
	}
	
	void DestoryEvent(){
		
		// The shield buff is removed only while it is still up, since ShieldSubEvent zeroes
		// shieldNum once it breaks.
		if(shieldNum > 0){
			CacheCharacter.mBuffMgr.RemoveBuffID(BuffID.SHIELD);
		}
		
		// Stops SkillTime, so the normal ending does not run a second time on this object.
		StopAllCoroutines();
		isOver = true;
    	StopParticle();
        CacheRigidbody.useGravity = true;
		CacheTransform.parent = null;
        iTween.RotateAdd(CacheGameObject, iTween.Hash("z", 90, "time", 1));
        Destroy(CacheGameObject, 3);
	}
	
	void OnDestroy(){
		if(conjure != null){
			CacheCharacter.DestoryEvent -= DestoryEvent; 
		}
	}

    IEnumerator SkillTime()
    {
		yield return new WaitForSeconds(skillTime);
		
    	StopParticle();
        CacheCharacter.SetNormalState();
        CacheRigidbody.useGravity = true;
		CacheTransform.parent = null;


        iTween.RotateAdd(CacheGameObject, iTween.Hash("z", 90, "time", 1));
        isOver = true;
        Destroy(CacheGameObject, 3);
    }

}
