/*
 * A child trigger that breaks its parent's BadEgg when an object tagged nail or mine enters, and
 * copies the parent's position every frame.
 */
using UnityEngine;

public class EggTrigger : MonoBehaviour
{
    void OnTriggerEnter(Collider collision)
    {
        if (collision.gameObject.CompareTag("nail") || collision.gameObject.CompareTag("mine"))
        {
            transform.parent.gameObject.GetComponent<BadEgg>().BreakEgg();
        }
    }

    void Update()
    {
        transform.position = transform.parent.position;
    }
}
