/*
 * Throws a spear in an arc. STATE_1 launches it flat for 0.35 s, STATE_2 turns gravity on, and in
 * both states Update points it along its velocity. Hitting the ground spawns a WhiteStar and
 * destroys it. It registers in CharacterMessage.skillLibrary under an id and passes that id in the
 * death event of any other character it touches. STATE_3 stops it, shakes it and destroys it after
 * attribute_1 seconds.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Spear : SkillManager 
{
	
	const int STATE_1 = 1;
	const int STATE_2 = 2;
	const int STATE_3 = 3;
	Vector3 EulerAngles = new Vector3(0,0,30);
	
	int state;
	bool isRetry;
	int countTurn;
	
	GameObject sound;
	
    int OnlyID;
	
	void Awake ()
	{
        countTurn = 0;
	}
	
	void Start()
	{
		isRetry = false;
		countTurn++;
		gameObject.collider.enabled = true;
		// state is preset to STATE_3 without running STATETHREE, so the next call counts as a real
		// change to STATE_1.
		state = STATE_3;
		gameObject.layer = 14;
		SetDartState(STATE_1);
		conjure.gameObject.GetComponent<Character>().AnimOfReleseSkill(SkillName.Dart);
		
        // The id is the library size plus one; for example, with 4 entries the spear gets 5.
        OnlyID = CharacterMessage.intance.skillLibrary.Count+1;
        CharacterMessage.intance.skillLibrary.Add(OnlyID,gameObject);
	}
	
	void Update ()
	{
		if(state == STATE_1 || state == STATE_2)
			transform.eulerAngles = new Vector3(0,0,Mathf.Atan(rigidbody.velocity.y / rigidbody.velocity.x) * 57.295776f);
	}

	void Over ()
	{
		SetDartState(STATE_3);
	}
	
	IEnumerator StateChange ()
	{
		yield return new WaitForSeconds(0.35f);
		SetDartState (STATE_2);
	}
	
	void STATEONE(){
			rigidbody.velocity = new Vector3 (15, 2, 0);
			transform.position += new Vector3 (-0.2f, 0.5f,0);
			rigidbody.useGravity = false;
			StartCoroutine ("StateChange");
	}
	
	void STATETWO(){
		rigidbody.useGravity = true;
	}
	
	void STATETHREE(){
		StopCoroutine("StateChange");
		rigidbody.useGravity = false;
		gameObject.layer = 11;
		rigidbody.velocity = new Vector3 (0, 0, 0);
		if(gameObject.activeSelf)StartCoroutine("Trembling");
	}
	
	void SetDartState (int newState)
	{
		if (state == newState) {
			return;
		}
		state = newState;
		switch (newState) {
		case STATE_1:
			STATEONE();
			break;
		case STATE_2:
			STATETWO();
			break;
		case STATE_3:
			STATETHREE();
			break;
		}
	}
	
	void OnTriggerEnter (Collider collider)
	{
		if (collider.gameObject.CompareTag ("earth")) {
			// isRetry makes the ground hit and the Trembling ending each destroy the spear only
			// once.
			if (!isRetry) {
				Destroy(sound);
				Instantiate (PrefabNeeds.prefab ["WhiteStar"], transform.position, Quaternion.identity);
				StopCoroutine("StateChange");
				rigidbody.useGravity = false;
				gameObject.collider.enabled = false;
				rigidbody.velocity = new Vector3(0,0,0);
				isRetry = true;
				Destroy(gameObject);
			}
		}
		
		if (collider.gameObject.CompareTag ("character")) {
			if (conjure != null && collider.transform != conjure) {
				collider.gameObject.GetComponent<Character>().DeathEvent(DeathStyle.Physical,conjure,SkillName.Ball,0,OnlyID);
			}
		}
	}
	
	
	
	public override void CauseDamage ()
	{
		
	}
	
	IEnumerator Trembling ()
	{
		yield return new WaitForSeconds(0.5f);
		gameObject.GetComponent<BoxCollider>().center += new Vector3(0,0.68f,0);
		iTween.ShakeRotation(gameObject, iTween.Hash("z", 20f, "time", 1, "easetype", iTween.EaseType.linear));
		// The 0.5 s already waited is subtracted, so the spear lasts attribute_1 seconds after
		// STATE_3; a value of 3, for example, leaves a further 2.5 s wait.
		yield return new WaitForSeconds (attribute_1 - 0.5f);
		Instantiate ((Resources.Load("Effect/WhiteStar") as GameObject), transform.position, Quaternion.identity);
		if(!isRetry){
			isRetry = true;
			gameObject.GetComponent<BoxCollider>().center -= new Vector3(0,0.68f,0);
    		Destroy(gameObject);
		}
	}
}
