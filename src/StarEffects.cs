using UnityEngine;

using System.Collections;



public class StarEffects : MonoBehaviour {

	// Use this for initialization

	void Start () {

StartCoroutine("OnFinish");

	}
	
	
	private IEnumerator OnFinish()

	{

		// Two seconds after Start, hands this object back to its StarEffects pool.
		yield return new WaitForSeconds(2f);

        this.Recycle<StarEffects>(); 

	}

	// Update is called once per frame

	void Update () {

	}

}
