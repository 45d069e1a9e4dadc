/*
 * Animates a pooled shell each time it is enabled. It is hidden for one frame, placed locally at
 * (188,-14,0) and moved linearly by (400,80,0) over 0.3 s with iTween. When the move ends, iTween
 * calls RecycleSelf, named as a string on this GameObject, and that returns the component to its
 * pool.
 */
using UnityEngine;
using System.Collections;

public class TankShellEffect : MonoBehaviour {

	void OnEnable () {
		StartCoroutine(Move());
	}

	IEnumerator Move(){
		transform.renderer.enabled = false;
		yield return 1;
		transform.renderer.enabled = true;
		transform.localPosition = new Vector3(188,-14,0);
		Vector3 targetPos = transform.localPosition + new Vector3(400, 80, 0);
		Hashtable args = new Hashtable();
		args.Add("easeType", iTween.EaseType.linear);
		args.Add("time", 0.3f);
		args.Add("position", targetPos);
		args.Add("islocal", true);
		args.Add("oncomplete", "RecycleSelf");
		args.Add("oncompletetarget", gameObject);
		iTween.MoveTo(gameObject, args);
	}
	void RecycleSelf(){
		ObjectPoolExtensions.Recycle<TankShellEffect>(this);
	}
}
