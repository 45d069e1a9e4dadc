/*
 * Drives a thrown boomerang along the x axis through three states. Start lifts it 0.3, records its
 * starting x, sets the flight distance to 10 plus the caster's roleLevel and launches it at speed
 * 12. DistanceTest polls every 0.04 s until x passes start plus distance, then switches to the
 * slowing state, whose SpeedChange lowers speed by 0.6 every 0.02 s until it reaches -12 and the
 * return state begins. In the return state Update lifts it near the caster and destroys it above y
 * 20, while CreateShadow spawns afterimages 24 times a second throughout.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// 回旋镖技能脚本
/// </summary>

public class Boomerang : SkillManager {
	//回旋镖人物技能的三个状态，第一个状态为飞回旋镖到最远处，第二个状态为回旋镖返回到人物附近（距离大于人物2m），
	//第三个状态为回旋镖返回到人物附近（距离大于人物2m后，由人物发射回去）
	const int stateOne = 1;
	const int stateTwo = 2;
	const int stateThree = 3;
	//当前状态为state
	int state;
	// 回旋镖速度
	float speed;
	// 设定回旋镖飞多远
	float intitalPosition;
	//创建回旋镖残影
	ShurikenShadow boomerangShadow;
	Vector3 CreateShadowPos;
	Transform Shadow;
	Vector3 ShadowEulerAngles;
	//回旋镖飞行距离
	float distance;
	//回旋镖飞行等级，用于计算飞行距离
	int level;
	//记录来源，用于特效方向
	GameObject source;
	//回旋镖旋转角度Vector
	Vector3 EulerAngles = new Vector3(0, 0, 25f);

	// 回旋镖开始
	void Awake () {
	}

	//创建回旋镖残影
	IEnumerator CreateShadow(){
		while(true){
			// 获取残影位置
			CreateShadowPos = transform.position;
			ShadowEulerAngles = transform.eulerAngles;
			// The pose is sampled before the wait, so each afterimage appears where the boomerang
			// was 1/24 s earlier.
			yield return new WaitForSeconds(1 / 24f);
			//生成残影物体
			Shadow = AssembleModel.Instance.Spawner("BoomerangShadow", CreateShadowPos, Quaternion.identity,string.Empty,"prefabs");
			//设置残影旋转角度
			Shadow.eulerAngles = ShadowEulerAngles;
		}
	}

	// 回旋镖（人物）开始
	void Start () {
		//特殊特效
		source = SoundManager.intance.Play3DAudioClip(ResourceLoading.GetInstance().audioClip["Boomerang"],transform.position,1,true,0);
		source.transform.parent = transform;
		// 刚生成时让回旋镖稍微向上
		transform.position += new Vector3 (0, 0.3f, 0);
		// 记录出生位置
		intitalPosition = transform.position.x;
		// 获取玩家此技能的等级
		level = conjure.GetComponent<CharacterAttribute>().roleLevel;
		// 计算此技能飞行的距离
		distance = 10 + level;
		//判断飞行距离
		StartCoroutine (DistanceTest ());
		// 设置回旋镖状态,回旋镖开始
		SetBoomerangState (stateOne);
		//开始创建回旋镖残影
		StartCoroutine(CreateShadow());
	}

	void Update () {
		//回旋镖旋转
		transform.eulerAngles += EulerAngles;
		if (state == stateThree) {
			//当回旋镖飞回来时候将其调整到人物位置
			if( transform.position.x <conjure.position.x + 8f)
			{
				//往上调整
				rigidbody.velocity += new Vector3(0,0.30f,0);
				// Within 2 units of the caster the lift grows to 0.8 per frame, so the climb
				// steepens as it passes and eventually carries it above y 20, where it is
				// destroyed.
				if(transform.position.x <conjure.position.x + 2f)
				{
					//往上调整
					rigidbody.velocity += new Vector3(0,0.50f,0);
				}
				//掉出画面销毁
				if(transform.position.y >20f)
				{
					Destroy(this.gameObject);
				}
			}
		}
	}
	
	// 判定回旋镖飞行距离
	IEnumerator DistanceTest () {
		// 当没飞到某距离时，一直保持当前回旋速度
		while (transform.position.x < intitalPosition + distance) {
			yield return new WaitForSeconds(0.04f);
		}
		SetBoomerangState (stateTwo);
		StopCoroutine ("DistanceTest");
	}
	
	// 设置飞镖状态，用来控制飞镖的整个飞行过程
	void SetBoomerangState(int newState) {
		// 若当前状态与要更新的状态一样则退出该函数
		if (state == newState) {
			// Repeating the current state does nothing, so velocity is not reset and SpeedChange
			// is not started a second time.
			return;
		}
		// 赋值新状态
		state = newState;
		switch (newState) {
			// 回旋镖开始飞出
			case stateOne:
				speed = 12;
				rigidbody.velocity = new Vector3(speed, 0, 0);
				break;
			// 二状态：回旋镖减速状态
			case stateTwo:
				StartCoroutine (SpeedChange ());
				break;
			// 三状态：回旋镖返回状态
			case stateThree:
				speed = -12;
				rigidbody.velocity = new Vector3(speed, 0, 0);
				break;
		}
	}

	//避免报错
	void OnDestroy () {
		StopAllCoroutines ();
	}
	
	// 碰撞时调用，技能和敌人碰疤输出伤害
	void OnTriggerEnter (Collider collision) {
		// Only a character other than the caster is hit, and only while the caster still exists.
		if(collision.gameObject.CompareTag("character") && conjure != null && collision.transform != conjure)
		{
			//死亡接口
			collision.gameObject.GetComponent<Character>().DeathEvent(DeathStyle.Physical,conjure,SkillName.Boomerang,0,0);
		}
	}

	// 每隔0.02秒减小回旋镖减慢飞行速度，当速度低于上限时，改变状态
	IEnumerator SpeedChange () {
		// Starting from 12, it takes about 40 steps of 0.6, roughly 0.8 s, to reach -12, and then
		// the return state sets exactly -12.
		while (speed > -12) {
			speed -= 0.6f;
			rigidbody.velocity = new Vector3(speed, 0, 0);
			yield return new WaitForSeconds(0.02f);
		}
		SetBoomerangState (stateThree);
	}
}
