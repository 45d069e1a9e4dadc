/*
 * Fires two leaf projectiles from the caster and keeps a held effect attached to the caster's
 * hand. Start parents this object to the caster, loads the parameter row for the caster's level
 * and starts SpawnSkill. SpawnSkill plays the effect and, after 0.2 seconds, fires one projectile
 * each way. The object is destroyed when its animation finishes or when the caster raises
 * DestoryEvent, and OnDisable removes both callbacks.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using monster;
/// <summary>
/// 树叶棒：飞行道具，碰到人造成持续伤害
/// </summary>
public class Leafattacks : SkillManager {

	private int level;
	private bool finishFlag;
	private float buffIntensity;
	private Vector3 LocalPosition = new Vector3(0, 0, -0.1f);
	private float buffTime;
	private float skillDistance;
	void Start () {
		CacheTransform.parent = conjure;
		// The level is capped at 30 and a level of 0 becomes 1, so the row index level - 1 is
		// never below 0.
		level = Math.Min(30,conjure.gameObject.GetComponent<CharacterAttribute> ().skillLevels[4]);
		Debug.Log ("Leafattacks level : " + level);
		if (level == 0)
			level = 1;
		skillParam =LoadingResources.Instance.skillData [SkillName.Leafattack].skilldata [level - 1].skillAttribute;
		finishFlag = false;
		StartCoroutine ("SpawnSkill");
		conjure.GetComponent<Character>().DestoryEvent += new Character.DeathAfter(DestroyEvent);
	}

	private void Update() {
		if (!finishFlag) {
			// Follows the caster's held-item point each frame, offset by -0.1 on z.
			CacheTransform.localPosition = CacheCharacterSpriteAnimationHelperLWF.GetHeldItemLocalPosition () + LocalPosition;	
		}
	}

	private void DestroyEvent() {
		Destroy (CacheGameObject);
	}

	private void OnDisable() {
		if (Cachetk2dSpriteAnimator != null && Cachetk2dSpriteAnimator.AnimationCompleted != null) {
			Cachetk2dSpriteAnimator.AnimationCompleted = null;	
		}
		if (conjure != null) {
			// A new delegate built from the same method on the same object compares equal to the
			// one added in Start, so this removes it.
			conjure.GetComponent<Character> ().DestoryEvent -= new Character.DeathAfter (DestroyEvent);
		}
	}

	private void PlayEffect() {
		Cachetk2dSpriteAnimator.AnimationCompleted = AnimationComplete;
		Cachetk2dSpriteAnimator.Play ();
	}

	private void AnimationComplete(tk2dSpriteAnimator animator ,tk2dSpriteAnimationClip clip) {
		Destroy (CacheGameObject);
	}

	IEnumerator SpawnSkill(){
		PlayEffect ();
		CacheCharacter.AnimOfReleseSkill (SkillName.Leafattack);
		yield return new WaitForSeconds (0.2f);
		for (int i = 1;i < 2+1;i++) {
			Transform skill = AssembleModel.Instance.Spawner ("Leafattack", conjure.position+new Vector3(0,0,0), Quaternion.identity, string.Empty,"prefabs");
			SkillManager SM = skill.GetComponent<SkillManager> ();
			// i takes the values 1 and 2, passing "1" and "2" as the extra parameter, which
			// Leafattack turns into a rightward and a leftward leaf.
			SM.Init (conjure, null, skillParam,string.Empty + i);
			SM.Fire ();
		}
	}
}
