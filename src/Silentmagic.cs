/*
 * Launches a projectile from beside the caster that flies right at 12 units per second. After 0.2
 * s it homes on whatever CharacterMessage ranks first. Once it passes that target's x, or when no
 * target other than the caster exists, Over tilts it, sends it right for 3 s and then OnLast ends
 * it. A touch on the homed target ends it through OnDisappear instead. Every other character
 * touched is passed to Heart_NetWorkDone with Silentmagic and the level.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Silentmagic : SkillManager
{
	int level;
	bool isTrack;
	bool isOver;
	Vector3 moveDirection;
	Transform target;
	
	public Transform silent;
	
	void Start ()
	{
        // Level comes from the fourth skill slot, capped at 40, and indexes skilldata at level-1,
        // so level 1 reads entry 0.
        level = Mathf.Min(40, conjure.gameObject.GetComponent<CharacterAttribute>().skillLevels[3]);
		skillParam = Singleton<LoadingResources>.Instance.skillData[SkillName.Silentmagic].skilldata[level-1].skillAttribute;
		
		CacheTransform.position = conjure.position + new Vector3 (0.4f, 0.1f, 0);
		isOver = false;
		
		CacheCharacter.AnimOfReleseSkill(SkillName.Silentmagic);
		
		moveDirection = Vector3.right;
		
        Invoke("StartTrack", 0.2f);
	}
	
	void StartTrack()
	{
		isTrack = true;
		target = null;
	}
	
	void Update ()
	{
		if (!isOver) {
			CacheTransform.Translate (moveDirection * 12 * Time.deltaTime);
		}
		
		if (isTrack) {
			target = GetTarget (conjure);
			if (target != null) {
				moveDirection = Vector3.Normalize (target.position - CacheTransform.position);
				// isTrack is cleared before Over starts, so passing the target starts that
				// coroutine once.
				if (CacheTransform.position.x >= target.position.x && isTrack) {
					isTrack = false;
					StartCoroutine ("Over");
				}
			}
		}
	}
	
	void OnTriggerEnter (Collider collision)
	{
		
		if (collision.gameObject.CompareTag ("character")) {
			if (conjure != null && collision.transform != conjure) {
				collision.gameObject.GetComponent<Character>().Heart_NetWorkDone(HeartStyle.Silentmagic,level,0,0,collision.GetComponent<CharacterAttribute>().dbid);
				if (target == collision.transform) {
                    Invoke("OnDisappear",0.2f);
				}
			}
		}
	}
	
	public Transform GetTarget (Transform value)
	{
		Transform target = CharacterMessage.intance.GetRankTarget (0);
		if (target == null || target == conjure) {
			StartCoroutine ("Over");
			isTrack = false;
			return null;
		}
		return target;
	}
	
	IEnumerator Over ()
	{
		moveDirection = Vector3.right;
		iTween.RotateTo (CacheGameObject, iTween.Hash ("z", 30, "time", 1, "easetype", iTween.EaseType.linear));
		yield return new WaitForSeconds (3);
		OnLast ();
	}
	
	void OnLast ()
	{
		isOver = true;
		CacheCollider.enabled = false;
        Destroy(CacheGameObject, 1);
	}
	
	void OnDisappear ()
	{
		Util_zh.SetLocalZ(CacheTransform, -15f);
		isOver = true;
		// Both endings disable the collider first, so no further touches register during the
		// one-second delay before destruction.
		CacheCollider.enabled = false;
        Destroy(CacheGameObject, 1);
	}
}
