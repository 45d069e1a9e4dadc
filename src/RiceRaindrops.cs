/*
 * Throws a spinning drop down and to the right at a random speed and destroys it after 5 seconds.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using monster;

/// <summary>
/// 米饭的滴落血雨
/// </summary>
public class RiceRaindrops : MonoBehaviour {

	private Vector3 EulerAngles = new Vector3(0, 0, 10);
	private float downSpeed;
	private Transform conjure;

	
	void Start () {
		// The int overload excludes its upper bound, so the speed is 5, 6 or 7.
		downSpeed = Random.Range (5, 8);
		// The 0.8 and 0.6 factors keep the speed equal to downSpeed: for 5 the velocity is (4,
		// -3).
		rigidbody.velocity = new Vector3 (0.8f*downSpeed, -0.6f*downSpeed, 0);
		StartCoroutine ("DelayTime");
	}
	void Update () {
		transform.eulerAngles  -= EulerAngles;
	}

	/// <summary>
	/// 技能命中目标检测
	/// </summary>
	private void OnTriggerEnter(Collider collision)
	{


		if(collision.gameObject.CompareTag("character") && collision.transform != conjure )
		{
		}
	}
	 
	/// <summary>
	/// Stores the caster so the trigger check can skip it.
	/// </summary>
	public void SetConjure(Transform value) {
		conjure = value;
	}

	IEnumerator DelayTime() {
		yield return new WaitForSeconds (5f);
		Destroy (gameObject);
	}
}
