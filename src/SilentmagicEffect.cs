/*
 * Shows a status icon and plays a one-second animation. It then despawns itself through
 * AssembleModel after the given time or when the tracked character dies, whichever comes first,
 * and mOverFlag keeps that despawn to one.
 */
using UnityEngine;
using System.Collections;

public class SilentmagicEffect : MonoBehaviour
{
	public tk2dSpriteAnimator anim;
	public tk2dSprite icon;
	
	Character mCharacter;
	bool mOverFlag;
	
	public void Play(float time,Character character = null)
	{
		icon.gameObject.SetActive(false);
		anim.Stop();
		
		// Each Play resets the flag and the character, so the single-despawn guard applies per
		// play.
		mOverFlag = false;
		mCharacter = character;
		
		if(mCharacter != null){
			mCharacter.CharacterDeath += HandleDeathEvent;
		}

		StartCoroutine(PlayEffect(time));
	}
	
	void OnDisable(){
		if(mCharacter != null){
			mCharacter.CharacterDeath -= HandleDeathEvent;
		}
	}
	
	IEnumerator PlayEffect (float time)
	{
        anim.Play();
        icon.gameObject.SetActive(true);

        StartCoroutine(DespawnSelf(time));

        yield return new WaitForSeconds(1);

        anim.Stop();
	}
	
	IEnumerator DespawnSelf(float time)
	{
		yield return new WaitForSeconds(time);
		if(mCharacter != null){
			mCharacter.CharacterDeath -= HandleDeathEvent;
		}
		// Dropping the subscription before despawning keeps a later death from calling
		// HandleDeathEvent on this instance.
		mCharacter = null;
		if(!mOverFlag){
			MonoSingleton<AssembleModel>.Instance.Despawn(this.transform);
			mOverFlag = true;
		}
	}
	
	void HandleDeathEvent ()
	{
		if(!mOverFlag)
		{
			MonoSingleton<AssembleModel>.Instance.Despawn(this.transform);
			mOverFlag = true;
		}
		
	}
	
	
}
