/*
 * Bounces a character that lands on the spring. A downward contact restarts TriggerSpring and
 * calls HighJump. The coroutine then plays the Animation component and a four-step iTween squash
 * and stretch on this object and the spring object.
 */
using UnityEngine;
using System.Collections;

public class MapForestSpring : MonoBehaviour 
{
    public GameObject spring;
    private Vector3 initPos;

    void Awake()
    {
        transform.tag = "Untagged";
        initPos = transform.localPosition;
    }
    
    void OnTriggerEnter(Collider collider)
    {
        if (collider.gameObject.CompareTag("character"))
        {
            // Only a character moving down faster than 0.1 triggers it, so walking into it
            // sideways or rising through it does nothing.
            if (collider.GetComponent<Character>().characterController.velocity.y < -0.1f)
            {
                StopCoroutine("TriggerSpring");
                StartCoroutine("TriggerSpring");
                collider.GetComponent<Character>().HighJump();
            }
        }
    }

    IEnumerator TriggerSpring()
    {
        // Tweens are stopped and the pose is reset to initPos and unit spring scale first. A
        // retrigger mid-bounce then starts from rest instead of stacking offsets.
        iTween.Stop(gameObject);
        iTween.Stop(spring);
        SoundManager.intance.Play3DAudioClip(ResourceLoading.GetInstance().audioClip["Spring"], transform.position);
        transform.localPosition = initPos;
        spring.transform.localScale = Vector3.one;
        if (animation.isPlaying)
        {
            animation.Stop();
        }
        animation.Play();
        // The four world-space moves are -0.4, +0.7, -0.5 and +0.2 in y, which sum to 0, so the
        // object ends where it started. The spring's scale gets the same offsets, and each wait is
        // shorter than its tween.
        Hashtable args = new Hashtable();
        args.Add("time", 0.15f);
        args.Add("amount", Vector3.down * 0.4f);
        args.Add("space", Space.World);
        iTween.MoveAdd(gameObject, args);
        iTween.ScaleAdd(spring, Vector3.down * 0.4f, 0.15f);
        yield return new WaitForSeconds(0.1f);

        Hashtable args2 = new Hashtable();
        args2.Add("time", 0.2f);
        args2.Add("amount", Vector3.up * 0.7f);
        args2.Add("space", Space.World);
        iTween.MoveAdd(gameObject, args2);
        iTween.ScaleAdd(spring, Vector3.up * 0.7f, 0.2f);
        yield return new WaitForSeconds(0.15f);

        Hashtable args3 = new Hashtable();
        args3.Add("time", 0.1f);
        args3.Add("amount", Vector3.down * 0.5f);
        args3.Add("space", Space.World);
        iTween.MoveAdd(gameObject, args3);
        iTween.ScaleAdd(spring, Vector3.down * 0.5f, 0.1f);
        yield return new WaitForSeconds(0.1f);

        Hashtable args4 = new Hashtable();
        args4.Add("time", 0.1f);
        args4.Add("amount", Vector3.up * 0.2f);
        args4.Add("space", Space.World);
        iTween.MoveAdd(gameObject, args4);
        iTween.ScaleAdd(spring, Vector3.up * 0.2f, 0.1f);
    }
}
