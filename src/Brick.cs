/*
 * Runs a pooled brick projectile. Each OnEnable registers it in CharacterMessage's skill library
 * under a new ID, forces state 3 and then switches to state 1. State 1 adds a rigidbody if
 * missing, throws the brick right and up at (12, 1.5) without gravity, and after 0.3 s switches to
 * state 2, which turns gravity on. Hitting ground despawns the sound and the brick and spawns a
 * star effect; hitting another character calls DeathEvent with the brick's ID. CauseDamage stops
 * the flight through Over and despawns the brick 3 s later unless it was already despawned.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// 砖头技能脚本
/// </summary>

public class Brick : SkillManager {
	//砖头的三个状态，STATE1为飞出状态，STATE2为落下状态，STATE3为掉入陷阱状态
	const int STATE_1 = 1;
	const int STATE_2 = 2;
	const int STATE_3 = 3;
	//当前状态为state
	int state;
	//判定是否进入过战斗，避免出现多次生成砖头
	bool isRetry;
	Rigidbody r1;
	// 砖头音效
	GameObject sound;

	int countTurn;
	int OnlyID;
	
	//砖头设置旋转角度
	Vector3 EulerAngles = new Vector3(0, 0, 20f);

	void Awake() {
		//初始化
		r1 = gameObject.rigidbody;
		countTurn = 0;
	}

	// 功能相当于Awake，激活时初始化砖头成不同的初始状态
	void OnEnable () {
		isRetry = false;
		// The sound plays only from the second enable on, because countTurn counts enables and is
		// reset to 0 only in Awake.
		if(countTurn > 0 )
		{
			//特殊特效
			sound = SoundManager.intance.Play3DAudioClip(ResourceLoading.GetInstance().audioClip["Brick"],transform.position,1,true,0);
			sound.transform.parent = transform;
		}
		countTurn ++;

		// State is set to 3 directly so the next SetDartState(1) is never treated as a repeat and
		// always reruns the launch setup, even for a reused brick left in state 1.
		state = STATE_3;
		gameObject.layer = 14;
		SetDartState (STATE_1);

		// The ID is the library count plus one; for example, 4 entries give ID 5.
		OnlyID = CharacterMessage.intance.skillLibrary.Count + 1;
		CharacterMessage.intance.skillLibrary.Add (OnlyID, this.gameObject);
	}

	void Start () {
	}
	
	void Update () {
		//只在前两个状态才会旋转
		if (state == STATE_1 || state == STATE_2) {
			transform.eulerAngles += EulerAngles;
		}
	}

	// 回收砖头方法
	void Over () {	
		//特殊特效处理
		sound.transform.parent = null;
		// Destroy takes effect at the end of the frame, so STATETHREE below can still stop the
		// rigidbody being removed.
		Destroy (this.gameObject.rigidbody);
		transform.eulerAngles = new Vector3(0,180f,60);
		SetDartState (STATE_3);
	}

	//从飞出抛物线转变为掉入土里抛物线
	IEnumerator StateChange () {
		// 俯角抛物线状态转换延迟
		yield return new WaitForSeconds (0.3f);
		// 切换行为
		SetDartState (STATE_2);
	}
	
	//状态一：掉入土里的抛物线效果，并挂载刚体
	void STATEONE () {
		if (!this.gameObject.GetComponent<Rigidbody> ()) {
			Rigidbody t = this.gameObject.AddComponent<Rigidbody>();//添加刚体
			t = r1;
		}
		// 设定刚体朝右上方飞
		rigidbody.velocity = new Vector3 (12f, 1.5f, 0);
		//飞行初始位置调整
		transform.position += new Vector3 (-0.2f,0.5f,0);
		// 碰撞体不受重力影响
		rigidbody.useGravity = false;
		StartCoroutine("StateChange");
	}

	//状态二：砖头掉入混乱世界的抛物线
	void STATETWO () {
		rigidbody.useGravity = true;
	}

	//状态三：砖头掉落后效果
	void STATETHREE () {
		StopCoroutine ("StateChange");
		// 碰撞体不受到地心引力
		rigidbody.useGravity = false;
		// 关闭碰撞体
		gameObject.collider.enabled = false;
		// 停止移动
		rigidbody.velocity = new Vector3 (0, 0, 0);
	}

	//设置砖头执行的三个状态函数，用于设置动画	
	void SetDartState (int newState) {
		if (state == newState) {
			return;
		}
		state = newState;
		switch (newState) {
		case STATE_1 :
			STATEONE ();
			break;
		case STATE_2 :
			STATETWO ();
			break;
		case STATE_3 :
			STATETHREE ();
			break;
		}
	}

	//检测碰撞关系，触碰为地面、角色做出反应
	void OnTriggerEnter (Collider collider) {
		//检测碰撞状态
		if (collider.gameObject.CompareTag ("earth")) {
			AssembleModel.Instance.Despawn(sound.transform,"prefabs");
			Instantiate(PrefabNeeds.prefab["WhiteStar"],transform.position,Quaternion.identity);
			// isRetry is reset on each enable and lets only one of the ground hit and ExitDestroy
			// despawn the brick.
			if(!isRetry){
				isRetry = true;
				AssembleModel.Instance.Despawn(this.transform,"prefabs");
			}
		}
		if(collider.gameObject.CompareTag("character") && collider.transform != conjure && conjure != null)
		{
			collider.gameObject.GetComponent<Character>().DeathEvent(DeathStyle.Hit,conjure,SkillName.Brick,0,OnlyID);
		}
	}

	//覆盖父类的CauseDamage，用于回收砖头
	public override void CauseDamage () {
			Over ();
			AssembleModel.Instance.Despawn(sound.transform,"prefabs");
			if(gameObject.activeSelf){
				StartCoroutine ("ExitDestroy");
			}
	}

	IEnumerator ExitDestroy () {
		yield return new WaitForSeconds (3f);
		if(!isRetry){
			isRetry = true;
			Rigidbody t = this.gameObject.AddComponent<Rigidbody>();//重置刚体
			t = r1;
			AssembleModel.Instance.Despawn(this.transform,"prefabs");
		}
	}
}
