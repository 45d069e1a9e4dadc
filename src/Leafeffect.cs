/*
 * Plays an animation and returns itself to the pool after the given time or when the linked
 * character dies, whichever happens first. mOverFlag makes sure only the first of the two despawns
 * it.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class Leafeffect : MonoBehaviour {

	public tk2dSpriteAnimator anim;
	private Character mCharacter;
	private bool mOverFlag;

	public void Play(float time,Character character = null) {
		mCharacter = character;
		mOverFlag = false;
		anim.Stop ();
		if (mCharacter != null) {
			mCharacter.CharacterDeath += HandleDeathEvent;
		}
		StartCoroutine (PlayAnim(time));
	}
	 
	private void OnDisable () {
		if (mCharacter != null) {
			mCharacter.CharacterDeath -= HandleDeathEvent;
		}
	}
	private IEnumerator PlayAnim(float time) {
		anim.Play ();
		yield return new WaitForSeconds (time);
		if (!mOverFlag) {
			AssembleModel.Instance.Despawn(transform, "prefabs");
			mOverFlag = true;
		}
	}
	private void HandleDeathEvent() {
		if (!mOverFlag) {
			AssembleModel.Instance.Despawn(transform, "prefabs");
			mOverFlag = true;
		}
	}
}
