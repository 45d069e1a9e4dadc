/*
 * Releases the caster's drops one per second from a point just above and behind the caster, using
 * the parameter row for the caster's level. After the last drop, or when the caster raises
 * DestoryEvent, it destroys itself; OnDestroy removes the subscription.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using monster;

/// <summary>
/// 生产落物
/// </summary>
public class Messfileds : SkillManager {

	private int level;
	private int skillCount;
	void Start (){
		// No cap is applied here; the level selects row level - 1.
		level = conjure.gameObject.GetComponent<CharacterAttribute> ().skillLevels[1];
		skillParam=LoadingResources.Instance.skillData [SkillName.Messfiled].skilldata [level - 1].skillAttribute;
		skillCount = int.Parse (skillParam [0]);
		StartCoroutine (SpawnMessfiled (skillCount));
		if (conjure != null) {
			CacheCharacter.DestoryEvent += new Character.DeathAfter (DestroyEvent);
		}
	}

	private void DestroyEvent() {
		Destroy (CacheGameObject);
	}

	private void OnDestroy() {
		if (conjure != null) {
			CacheCharacter.DestoryEvent -= new Character.DeathAfter (DestroyEvent);
		}
	}

	IEnumerator SpawnMessfiled(int value)
	{
		while (value > 0) {
			Transform skill = AssembleModel.Instance.Spawner("Messfiled", conjure.position+new Vector3(-0.2f,0.5f,0.1f), Quaternion.identity, string.Empty,"prefabs");
			CacheCharacter.AnimOfReleseSkill (SkillName.Messfiled);
			SkillManager SM = skill.GetComponent<SkillManager> ();
			// Every drop gets the same parameter list, so all drops share one duration.
			SM.Init (conjure, null,skillParam);
			SM.Fire ();
			value--;
			yield return new WaitForSeconds (1);
		}
		DestroyEvent ();
	}
}
