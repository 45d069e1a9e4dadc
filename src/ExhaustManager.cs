using UnityEngine;

/// <summary>
/// An empty component that only attaches to objects.
/// </summary>
public class ExhaustManager : MonoBehaviour {

    
	// Use this for initialization
	void Start ()
    {
        
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
