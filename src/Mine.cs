/*
 * Drops a mine that falls at a capped speed, arms itself when it lands on ground and, when set
 * off, plays a sound and an effect and returns to the pool. OnEnable resets physics, layer and the
 * child collider so a pooled mine starts fresh, and gives it a new skill library ID. Landing turns
 * on the child "Collider" object and sets isBoomEnable, which both the trigger handler and Over
 * require before a character can set it off.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using monster;
/// <summary>
/// 地雷
/// </summary>
public class Mine : SkillManager {

	private Vector3 Velocity = new Vector3(0,-8f,0);
	private tk2dSpriteAnimator anim;
	private bool isBoomEnable; 						//检测爆炸是否生效
	private bool isRetry;							//重新触发清理判定
	private int OnlyID;											//入库技能的唯一ID

	private void Awake() {
		anim = GetComponent<tk2dSpriteAnimator> ();
	}

	/// <summary>
	/// 设置为初始化状态
	/// </summary>
	private void OnEnable(){
		isRetry = false;
		isBoomEnable = false;
		gameObject.layer = 12;
		rigidbody.useGravity = true;
		collider.enabled = true;
		rigidbody.velocity = Vector3.zero;
		transform.eulerAngles = Vector3.zero;
		anim.Play ("Mine");
		transform.FindChild("Collider").gameObject.SetActive (false);
		OnlyID = CharacterMessage.intance.skillLibrary.Count + 1;
		CharacterMessage.intance.skillLibrary.Add(OnlyID, this.gameObject);
	}

	void Start(){
	}

	void Update(){
		// Caps the fall: once downward speed passes 8, gravity is turned off and velocity is fixed
		// at 8 straight down.
		if (rigidbody.velocity.y < -8) {
			rigidbody.useGravity = false;
			rigidbody.velocity = Velocity;
		}
		if (transform.position.y < -50 && !isRetry) {
			isRetry = true;
			AssembleModel.Instance.Despawn (transform,"prefabs" );
		}
	}

	void OnCollisionEnter(Collision collision){
		if (collision.gameObject.CompareTag ("earth")) {
			rigidbody.velocity = Vector3.zero;
			rigidbody.useGravity = false;
			collider.enabled = false;
			// The child collider is active only while the mine lies on the ground.
			transform.FindChild("Collider").gameObject.SetActive (true);
			transform.eulerAngles = collision.transform.eulerAngles;
			transform.parent = collision.transform;
			isBoomEnable = true;
			gameObject.layer = 14;
			SoundManager.intance.Play3DAudioClip(ResourceLoading.GetInstance().audioClip["LandMineDrop"],transform.position, 1f, false, 0).transform.parent = transform;
		}
	}

	void OnTriggerEnter(Collider collision){
		// 技能命中目标检测
		if(collision.gameObject.CompareTag("character") && collision.transform != conjure && isBoomEnable)
		{
			// With no caster, only a character whose characterID is 1 can set it off; with a
			// caster, any other character can.
			if (conjure == null) {
				if (collision.GetComponent<CharacterAttribute>().characterID == 1)
					collision.GetComponent<Character>().DeathEvent(DeathStyle.Mine, conjure, SkillName.Mine,0,OnlyID);
			} else {
				collision.GetComponent<Character>().DeathEvent(DeathStyle.Mine, conjure, SkillName.Mine,0,OnlyID);
			}
		}
	}
	 
	/// <summary>
	/// 技能引爆
	/// </summary>
	public override void CauseDamage()
	{
		transform.FindChild("Collider").gameObject.SetActive (false);
		SoundManager.intance.Play3DAudioClip(ResourceLoading.GetInstance().audioClip["Boom_1"],transform.position, 1f, false, 0);
		// The explosion effect is placed 0.5 nearer on z than the mine.
		Instantiate (Resources.Load ("Effect/Mine_Explode") as GameObject,transform.position +new Vector3(0,0,-0.5f),Quaternion.identity);
		AssembleModel.Instance.Despawn (transform,"prefabs" );
	}

	public bool Check(Transform value) {
		// Returns false only for the caster.
		if (value == conjure) {
			return false;		
		}
 		return true;
	}

	public bool Over(Transform value) {
		// True only once the mine has landed, and only for someone other than the caster.
		if (isBoomEnable && value != conjure) {
			return true;
		}
		return false;
	}

	IEnumerator DestoryTime(){
		yield return new WaitForSeconds (1f);
		if (!isRetry) {
			isRetry = true;
			AssembleModel.Instance.Despawn (transform,"prefabs" );
		}
	}
}
