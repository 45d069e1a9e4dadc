/*
 * Tells the character when its head trigger touches an object tagged earth.
 */
using UnityEngine;

public class CharacterHead : MonoBehaviour {

    private Character character;

	// Use this for initialization
	void Start () {
        // The Character sits on the parent of this object's parent.
        character = transform.parent.parent.GetComponent<Character>();
	}
	
	void OnTriggerEnter(Collider collision)
    {
        if (collision.gameObject.CompareTag("earth"))
        {
            character.HeadDeal();
        }
    }
}
