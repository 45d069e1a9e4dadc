/*
 * Lays the caster's mines one per second at a point just behind and below the caster, using the
 * parameter row for the caster's level. The mine count comes from parameter 0. The spawner
 * destroys itself after the last mine or when the caster raises DestoryEvent, and OnDestroy
 * unsubscribes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using monster;
/// <summary>
/// 生产地雷
/// </summary>
public class Mines : SkillManager {

	private int level;
	private GameObject target;
	private int ballCount;
	private float skilledTime;
	void Start (){
		level = conjure.gameObject.GetComponent<CharacterAttribute> ().skillLevels[1];
		// The row comes from the Electrode table, and the whole row is passed to each mine.
		skillParam=LoadingResources.Instance.skillData [SkillName.Electrode].skilldata [level - 1].skillAttribute;
		ballCount = int.Parse (skillParam [0]);
		skilledTime = float.Parse (skillParam [1]);
		// Started by name, so it can also be stopped by name.
		StartCoroutine ("MineMuch", ballCount);
		conjure.GetComponent<Character> ().DestoryEvent += new Character.DeathAfter (DestroyEvent);
	}

	private void DestroyEvent() {
		Destroy (gameObject);
	}

	private void OnDestroy() {
		conjure.GetComponent<Character> ().DestoryEvent -= new Character.DeathAfter (DestroyEvent);
	}

	IEnumerator MineMuch(int value)
	{
		while(value > 0) {
			Transform skill = AssembleModel.Instance.Spawner("Mine", conjure.position+new Vector3(-0.2f,-0.1f,0.1f), Quaternion.identity, string.Empty,"prefabs");
			conjure.gameObject.GetComponent<Character> ().AnimOfReleseSkill (SkillName.Mine);
			SkillManager SM = skill.GetComponent<SkillManager> ();
			SM.Init (conjure, null,skillParam);
			SM.Fire ();
			value--;
			yield return new WaitForSeconds (1);
		}
		DestroyEvent ();
	}
}
