/*
 * Moves a leaf projectile sideways from where it was fired and applies a lasting effect to each
 * other character it touches. Init reads the range, the duration and the slow value from the skill
 * parameters and picks left or right. Fire resets state and starts the animation. Update and the
 * trigger handler then end the leaf through Over, which returns it to the pool.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;
using monster;
/// <summary>
/// 树叶棒：飞行道具，碰到人造成持续伤害
/// </summary>
public class Leafattack : SkillManager {

	public tk2dSpriteAnimator effectAmation;					// 特效动画
	private float distance;										// 飞行距离
	private string subSpeed;										// 速度
	private Vector3 moveDirection;								//方向
	private Vector3 leafScale = new Vector3(0, 0, 1);        	//炸弹比例
	private float skillTime;									// 持续时间
	private int OnlyID;											//入库技能的唯一ID
	private bool finishFlag;										//结束标志
	private bool trackFlag;										//每个怪物触碰一次
	private float initialX;										//初始位置
	private float leafSize;										//变化值

	/// <summary>
	/// 技能初始化处理
	/// </summary>
	/// <param name="owner">技能来源</param>
	/// <param name="target">技能目标</param>
	/// <param name="skillParam">技能参数列表</param>
	public override void Init(Transform owner,Transform target,List<string> skillParam,string extraParam = null){
		base.Init (owner,target,skillParam);
		// 技能参数
		if(skillParam.Count > 0){
			distance = float.Parse(skillParam[0]);
			skillTime = float.Parse (skillParam[1]);						//持续时间
			subSpeed = skillParam[2];										//速度衰减
			if(extraParam != null){
				// Only "2" sends the leaf left and any other non-null value sends it right; a null
				// value leaves the direction unchanged.
				if(extraParam == "2") 
					moveDirection = Vector3.left;
				else
				    moveDirection = Vector3.right;
			}
		}
	}

	#region implemented abstract members of SkillManager
	/// <summary>
	/// 技能开始释放处理
	/// </summary>
	public override void Fire()
	{
		base.Fire ();
		// 技能开始处理
		finishFlag = false;
		trackFlag = false;
		leafSize = 0f;
		// Range is measured along x only from this start point, so vertical movement does not
		// count toward it.
		initialX = CacheTransform.position.x;
		effectAmation.Play ();
	}

	/// <summary>
	/// 技能持续伤害处理
	/// </summary>
	private void Update(){
		if(!finishFlag){
			// Moves at a fixed 10 units per second, so a range of 5 is covered in about half a
			// second.
			CacheTransform.Translate(moveDirection*10.0f*Time.deltaTime);
        }
		if (Mathf.Abs (base.transform.position.x - initialX)>= distance) {
			Over ();
		}
	}

	private void OnTriggerEnter(Collider collision){
		// 技能命中目标检测

		if (collision.gameObject.tag == "end") {
			Over ();
		}
		if(collision.gameObject.tag == "character" && conjure != null && collision.transform != conjure )
		{
			// The slow value is kept as text and parsed on each hit, then passed on with the
			// duration and the hit character's dbid.
			collision.GetComponent<Character>().Heart_NetWorkDone(HeartStyle.Leafattack,skillTime,float.Parse(subSpeed),0,collision.GetComponent<CharacterAttribute>().dbid);
		}
	}

	/// <summary>
	/// 技能结束处理
	/// </summary>
	private void Over(){
		finishFlag = true;
		effectAmation.Stop ();
		AssembleModel.Instance.Despawn (CacheTransform, "prefabs");
	}

	#endregion
}
