/*
 * Attaches an extending bat to the caster's hand for a set time while speeding the caster up. It
 * pulses the bat's length each frame and knocks away other characters it touches. Start reads the
 * speed and duration for the caster's level and starts both the acceleration and the SkillTime
 * timer. Over is reached from the timer or from the caster's DestoryEvent; it drops the bat,
 * restores the caster's state and speed, and destroys the object a second later.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using monster;

/// <summary>
/// 伸缩球棒技能
/// </summary>
public class ScalingCudgel : SkillManager {

	private Vector3 LocalPosition = new Vector3(-0.2563f, -0.7400f, 0.081f);
	private bool isover;
	private float times;
	private Character character;																								
	private float speed;
	private CharacterSpriteAnimationHelperLWF characterSpriteAnimationHelperLWF;																								
	private tk2dSlicedSprite sprite;
	private bool scalingEnable;                     //可以伸缩
	private int level;
	private tk2dSpriteAnimator anim;


	void Start () {
		transform.parent = conjure;
		level = conjure.GetComponent<CharacterAttribute> ().skillLevels[3];
		anim = transform.FindChild ("tx").GetComponent<tk2dSpriteAnimator> ();
		List<string> skillParam =LoadingResources.Instance.skillData [SkillName.ScalingCudgel].skilldata [level - 1].skillAttribute;
		times = float.Parse(skillParam[1]);
		speed = float.Parse(skillParam[0]);
		character = conjure.GetComponent<Character> ();
		characterSpriteAnimationHelperLWF = conjure.GetComponent<CharacterSpriteAnimationHelperLWF> ();
		sprite = GetComponent<tk2dSlicedSprite> ();
		character.AnimOfReleseSkill (SkillName.BrutaImpact);
		character.StartAccelerate (speed);
		isover = false;
		transform.eulerAngles = new Vector3 (0, 0, -90);
		StartCoroutine ("SkillTime");
		character.DestoryEvent += new Character.DeathAfter (DestroyEvent);
		scalingEnable = false;
	}

	private void Update() {
		if (!isover) {
			transform.localPosition = characterSpriteAnimationHelperLWF.GetHeldItemLocalPosition () + LocalPosition;
			if (scalingEnable) {			//伸长
				// Length changes by 15 per frame between 120 and 200; scalingEnable starts false,
				// so the bat shrinks first, then swings between 120 and 200, at a rate tied to the
				// frame rate.
				sprite.dimensions += new Vector2 (0, 15);
				if (sprite.dimensions.y >= 200){
					scalingEnable = false;			//开始伸缩
				}					
			} else {						//缩短
				sprite.dimensions -= new Vector2 (0, 15);
				if (sprite.dimensions.y <= 120){
					scalingEnable = true;
				}
			}
		}
	}

	private void OnTriggerEnter(Collider collider){
		if(collider.gameObject.CompareTag("character") && conjure != null && collider.transform != conjure )
		{
			// Hits are reported as a Blowfly death under the Glove skill name, with no duration or
			// ID.
			collider.gameObject.GetComponent<Character>().DeathEvent(DeathStyle.Blowfly, conjure, SkillName.Glove,0,0);
		}		
	}

	/// <summary>
	/// 伤害结束
	/// </summary>
	private void Over()
	{
		isover = true;
		// Shrinks the bat by 25 in width and 150 in length before it falls under gravity.
		sprite.dimensions -= new Vector2 (25, 150);
		collider.enabled = false;
		rigidbody.useGravity = true;
		transform.parent = null;
		anim.Stop ();
		iTween.RotateAdd (gameObject,iTween.Hash("z",-90,"time",1f,"easetype",iTween.EaseType.easeOutBack));
		character.SetNormalState ();
		// Uses the same speed passed to StartAccelerate in Start.
		character.EndAccelerate (speed);
		StartCoroutine ("OverGameobj");
	}

	private void DestroyEvent() {
		Over ();			
		// Stops the timer so Over does not run again when it expires.
		StopCoroutine ("SkillTime");
	}

	private void OnDestroy() {
		character.DestoryEvent -= new Character.DeathAfter (DestroyEvent);
	}

	IEnumerator SkillTime() {
		yield return new WaitForSeconds (times);
		Over ();
	}

	IEnumerator OverGameobj() {
		yield return new WaitForSeconds (1f);
		Destroy (gameObject);
	}
}
