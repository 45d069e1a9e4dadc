/*
 * Flies one boomerang-style shuriken through three states. It goes outward at x speed 12, brakes
 * once DistanceTest sees it pass the set distance, then returns at -12 toward the caster, and
 * Update curves it upward near the caster. A looping coroutine drops rotated shadow copies behind
 * it, and touching any other character sends that character a Shuriken death event.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Shuriken : SkillManager
{
	const int stateOne = 1;
	const int stateTwo = 2;
	const int stateThree = 3;
	int state;
	readonly Vector3 EulerAngles = new Vector3(0,0,25);
	
	
	float intitalPosition;
	ShurikenShadow shurikenShadow;
	Vector3 CreateShadowPos;
	Transform Shadow;
	Vector3 ShadowEulerAngles;
	float distance;
	int level;
	
	GameObject source;
	
	public Transform ImgTran;
	
	Vector3 velocity;
	
	
	#region override function
	public override void Init (UnityEngine.Transform owner, UnityEngine.Transform target, List<string> skillParam, string extraParam)
	{
		
		base.Init (owner, target, skillParam, extraParam);
		
		
		if(skillParam.Count > 0){
			// skillParam[1] is the outward distance along x, measured from the x that Fire records
			// after lifting the shuriken by 0.3.
			distance = float.Parse(skillParam[1]);
		}
		
		source = SoundManager.intance.Play3DAudioClip(ResourceLoading.GetInstance().audioClip["Boomerang"],CacheTransform.position,1,true,0);
		source.transform.parent = CacheTransform;
	}
	
	public override void Fire ()
	{
		
		CacheTransform.position += new Vector3(0,0.3f,0);	
		intitalPosition = CacheTransform.position.x;
		velocity = Vector3.zero;
		
		StartCoroutine(DistanceTest());
		
		SetBoomerangState(stateOne);
		
		StartCoroutine(CreateShadow());
	}
	
	#endregion
	
	
	void Update ()
	{
		ImgTran.eulerAngles += EulerAngles;
		if(state == stateThree){
			// Once it is returning, a missing caster ends the shuriken at once.
			if(conjure == null){
				Destroy(CacheGameObject);
				return;
			}
			// Within 8 units of the caster's x, each frame adds 0.3 upward speed, and within 2
			// units another 0.5, so it climbs past the caster and is removed above y 20.
			if(CacheTransform.position.x < conjure.position.x + 8){
				velocity = CacheRigidbody.velocity;
				velocity.y += 0.3f;
				CacheRigidbody.velocity = velocity;
			
				if(CacheTransform.position.x < conjure.position.x + 2){
				velocity.y += 0.5f;
				CacheRigidbody.velocity = velocity;
				}
			
				if(CacheTransform.position.y > 20){
					Destroy(CacheGameObject);
				}
			}
		}
	}

	IEnumerator CreateShadow ()
	{
		while (true) {
			// Position and angle are saved before the wait, so each shadow appears where the
			// shuriken was 0.042 s earlier.
			CreateShadowPos = CacheTransform.position;
			ShadowEulerAngles = ImgTran.eulerAngles;
			yield return new WaitForSeconds (0.042f);
			Shadow = MonoSingleton<AssembleModel>.Instance.Spawner ("ShurikenShadow", CreateShadowPos, Quaternion.identity);
			Shadow.eulerAngles = ShadowEulerAngles;
		}
	}
	
	IEnumerator DistanceTest ()
	{
		while (CacheTransform.position.x < intitalPosition + distance) {
			yield return new WaitForSeconds (0.04f);
		}
		SetBoomerangState (stateTwo);
		StopCoroutine ("DistanceTest");
		
	}
	
	void SetBoomerangState (int newState)
	{
		// The guard keeps repeated calls from restarting SpeedChange or resetting the velocity.
		if (state == newState) {
			return;
		}
		state = newState;
		switch (newState) {
			case stateOne:
				velocity.x = 12;
				CacheRigidbody.velocity = velocity;
				break;
			case stateTwo:
				StartCoroutine (SpeedChange());
				break;
			case stateThree:
				velocity.x = -12;
				CacheRigidbody.velocity = velocity;
				break;
		}
	}
	
	void OnDestroy ()
	{
		StopAllCoroutines ();
	}
	
	void OnTriggerEnter (Collider collision)
	{
		if (collision.gameObject.CompareTag ("character")) {
			if (conjure != null && collision.transform != conjure) {
				collision.gameObject.GetComponent<Character>().DeathEvent(DeathStyle.Physical,conjure,SkillName.Shuriken,0,0);
			}
		}
	}
	
	IEnumerator SpeedChange ()
	{
		// Starting from +12 and stepping by 0.6 every 0.02 s, it takes about 40 steps (near 0.8 s)
		// to reach -12 before the return state starts.
		while (velocity.x > -12) {
			velocity.x -= 0.6f;
			CacheRigidbody.velocity = velocity;
			yield return new WaitForSeconds (0.02f);
		}
		
		SetBoomerangState (stateThree);
	}
}
