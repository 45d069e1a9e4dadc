/*
 * Drives a thrown bat through three states: a short powered flight, a fall under gravity, and a
 * stopped state that shakes briefly before the object goes back to the pool. Init reads range and
 * duration and derives the horizontal speed. Fire enters the first state and registers the object
 * in the shared skill library. SetDartState runs the entry code for each state. Touching ground
 * ends the throw at once with an impact effect, and touching another character reports a hit with
 * this object's library ID.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using monster;
/// <summary>
/// 球棒飞行道具，碰到人且有投掷者时造成伤害
/// </summary>
public class MasterBall : SkillManager {

	private const int STATE_1 = 1;									//带命中效果下落
	private const int STATE_2 = 2;									//下落
	private const int STATE_3 = 3;									//掉落到地上
	private GameObject sound;										//下滑音效

	private Vector3 EulerAngles = new Vector3(0, 0, 30);			//旋转角度
	private int state;												//状态
	private bool isRetry;											//已经销毁
	private int countTurn;											//道具穿透计数器
	private int OnlyID;												//入库技能的唯一ID
	private float skillDistance;									//技能距离
	private float skillTime;										//技能时间
	private float mXVelocity;

	/// <summary>
	/// 技能初始化处理
	/// </summary>
	/// <param name="owner">技能来源</param>
	/// <param name="target">技能目标</param>
	/// <param name="skillParam">技能参数列表</param>
	public override void Init(Transform owner,Transform target,List<string> skillParam,string extraParam = null)
	{
		base.Init (owner,target,skillParam);
		countTurn = 0;
		if(skillParam.Count > 0 ){
			skillDistance = float.Parse(skillParam[1]);
			skillTime = float.Parse(skillParam[2]);
			// Speed grows with range up to 30: a range of 15 gives 10 + 0.5 * 3 = 11.5, and a
			// range of 30 or more gives 13.
			mXVelocity = 10 + Mathf.Clamp01(skillDistance/30.0f) * 3;
		}
	}

	#region implemented abstract members of SkillManager
	/// <summary>
	/// 技能开始释放处理
	/// </summary>
	public override void Fire(){
		base.Fire (); 		
		isRetry = false;
		// Init sets countTurn to 0, so this looping sound plays only when Fire runs again without
		// a new Init.
		if (countTurn > 0) {
			sound =SoundManager.intance.Play3DAudioClip(ResourceLoading.GetInstance().audioClip["Brick"],CacheTransform.position, 1f, true, 0);
			sound.transform.parent=CacheTransform;
		}
		countTurn++;
		CacheCollider.enabled = true;
		// Setting state 3 first keeps SetDartState from ignoring the move to state 1 when a reused
		// object was left in state 1.
		state = STATE_3;
		CacheGameObject.layer = 14;
		// 设置初始状态
		SetDartState(STATE_1);
		// The ID is one past the current library count, so with 3 entries this object gets 4.
		OnlyID = CharacterMessage.intance.skillLibrary.Count + 1;
		CharacterMessage.intance.skillLibrary.Add(OnlyID, CacheGameObject);
	}

	private void Update(){
		if (state == STATE_1 || state == STATE_2) {
			// Spins 30 degrees per frame while in flight or falling.
			CacheTransform.eulerAngles += EulerAngles;
		}
	}

	/// <summary>
	/// 技能结束处理
	/// </summary>
	private void Over(){
		SetDartState(STATE_3);
	}

	IEnumerator StateChange(){
		yield return new WaitForSeconds(0.35f);
		SetDartState(STATE_2);
	}
	#endregion

	private void STATEONE(){
		// Starts with a slight upward push and no gravity; StateChange turns gravity on after 0.35
		// seconds so the bat arcs down.
		CacheRigidbody.velocity = new Vector3(mXVelocity, 1, 0);
		CacheTransform.position += new Vector3(-0.2f,0.5f,0);
		CacheRigidbody.useGravity = false;
		StartCoroutine("StateChange");
	}

	private void STATETWO(){
		CacheRigidbody.useGravity = true;
	}

	private void STATETHREE(){
		StopCoroutine("StateChange");
		CacheRigidbody.useGravity = false;
		CacheGameObject.layer = 11;
		CacheRigidbody.velocity = Vector3.zero;
		// Unity cannot start a coroutine on an inactive object, so the shake is skipped once the
		// object has been despawned.
		if (CacheGameObject.activeSelf)
		{
			StartCoroutine("Trembling");
		}
	}

	private void SetDartState(int newState){
		if (state == newState) return;
		state = newState;
		switch (newState)
		{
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

	/// <summary>
	/// 伤害判断
	/// </summary>
	private void OnTriggerEnter(Collider collider){
		if (collider.gameObject.CompareTag("earth")&&!isRetry) {
			Destroy(sound);
			AssembleModel.Instance.Spawner("MasterBallEffect",CacheTransform.position,Quaternion.identity,string.Empty,"prefabs");
			StopCoroutine("StateChange");
			CacheRigidbody.useGravity = false;
			CacheCollider.enabled = false;
			CacheRigidbody.velocity = new Vector3(0,0,0);
			// isRetry keeps Trembling from despawning the object a second time.
			isRetry = true;
			AssembleModel.Instance.Despawn(CacheTransform,"prefabs");                              
		}

		if(collider.gameObject.CompareTag("character") && conjure != null && collider.transform != conjure )
		{
			// The caster is excluded, and the hit carries the duration and this throw's library
			// ID.
			collider.gameObject.GetComponent<Character>().DeathEvent(DeathStyle.CrashedBlood, conjure, SkillName.MasterBall,skillTime,OnlyID);
		}
	}

	public override void CauseDamage() {
		Destroy(sound);
		// Moving to state 3 stops the bat and starts the shake; the rotation is reset so it rests
		// upright.
		Over ();
		CacheTransform.eulerAngles = new Vector3 (0, 0, 0);
	}

	private IEnumerator Trembling() {
		yield return new WaitForSeconds (0.3f);
		// The collider is raised by 0.68 during the shake and lowered again before the object
		// returns to the pool.
		CacheGameObject.GetComponent<BoxCollider> ().center += new Vector3 (0, 0.68f, 0);
		iTween.ShakeRotation (CacheGameObject, iTween.Hash ("z", 20f, "time", 1, 
			"easetype", iTween.EaseType.linear));
		yield return new WaitForSeconds (0.3f);
		Instantiate (Resources.Load ("Effect/WhiteStar") as GameObject, CacheTransform.position, Quaternion.identity);
		if (!isRetry) {
			isRetry = true;
			CacheGameObject.GetComponent<BoxCollider> ().center -= new Vector3 (0, 0.68f, 0);
			AssembleModel.Instance.Despawn (CacheTransform,"prefabs" );
		}
	}
}
