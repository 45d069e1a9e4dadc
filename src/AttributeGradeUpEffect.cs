/*
 * Plays the attached particle system and slides the object linearly along local x by a share of
 * totalLenth set by a percent, then destroys the object half a second after it arrives.
 */
using UnityEngine;
using System.Collections;

public class AttributeGradeUpEffect : MonoBehaviour {
	
	private ParticleSystem particle;
	public Vector3 localPos = new Vector3(0.505f,0,-0.05f);
	public float totalLenth = 0.86f;
	public float totalTime = 0.5f;
	
	private void Awake(){
		particle = GetComponent<ParticleSystem>();
	}
	
	public void SetEffect(float perscent){
		transform.localPosition = localPos;
		particle.Play();
		// With perscent 50, x advances by 0.43 and the move lasts 0.25 s; both fields are changed
		// in place, so a later call starts from these values.
		localPos.x += totalLenth*perscent/100;
		totalTime *= perscent/100;
		Hashtable hashtable = new Hashtable();
		hashtable.Add("easeType", iTween.EaseType.linear);
		hashtable.Add("time", totalTime);
		hashtable.Add("position", localPos);
		hashtable.Add("islocal", true);
		hashtable.Add ( "oncomplete", "DestroySelf");
		hashtable.Add ( "oncompletetarget", gameObject);
		
		iTween.MoveTo(gameObject, hashtable);
	}
	
	private void DestroySelf(){
		Destroy(gameObject,0.5f);
	}
}
