/*
 * Acts as a stompable enemy. A character falling onto it faster than 0.5 gets a short jump while
 * the monster shrinks away, and any other character contact kills the character. Trigger,
 * RebackScale and ResetCollider chain through iTween oncomplete callbacks, so the collider stays
 * off until the monster has regrown.
 */
using UnityEngine;
using System.Collections;

public class Monster : MonoBehaviour 
{
    private Vector3 initPos;

    void Start()
    {
        // Sets layer 10 at runtime, whatever layer the object was given before.
        gameObject.layer = 10;
    }

    void OnTriggerEnter(Collider collider)
    {
        if (collider.gameObject.CompareTag("character"))
        {
            //角色有跳到上面，跳动并摧毁本障碍
            if (collider.GetComponent<Character>().characterController.velocity.y < -0.5f)
            {
                collider.GetComponent<Character>().ShortJump();
                Trigger();
            }
            //横着碰到此障碍，则死
            else
            {
                collider.GetComponent<Character>().DeathEvent(DeathStyle.Nail, null, global::SkillName.Null, transform);
            }
        }
    }

    void Trigger()
    {
        SoundManager.intance.Play2DAudioClip(ResourceLoading.GetInstance().audioClip["MonsterBreak"], 0.8f, false);
        AssembleModel.Instance.Spawner("PropBoxParticle", transform.position);
        // With the collider disabled, no second stomp or death event can occur while the monster
        // is shrunk.
        collider.enabled = false;
        Hashtable args = new Hashtable();
        args.Add("easeType", iTween.EaseType.easeOutBack);
        args.Add("time", 0.3f);
        args.Add("scale", Vector3.zero);
        iTween.ScaleTo(gameObject, args);
        // After a 0.4 second delay the monster drops 0.3 in y, and when that tween completes
        // RebackScale runs.
        Hashtable args2 = new Hashtable();
        args2.Add("easeType", iTween.EaseType.easeOutBack);
        args2.Add("delay", 0.4f);
        args2.Add("time", 0.2f);
        args2.Add("y", -0.3f);
        args2.Add("oncomplete", "RebackScale");
        args2.Add("oncompletetarget", gameObject);
        iTween.MoveAdd(gameObject, args2);
    }

    void RebackScale()
    {
        // Regrows in two stages: scale 0.3 after 3 seconds and full scale after 3.5. It also rises
        // 0.075 and then 0.225, which add up to 0.3 and undo the drop made in Trigger.
        Hashtable args = new Hashtable();
        args.Add("easeType", iTween.EaseType.easeOutBack);
        args.Add("delay", 3);
        args.Add("time", 0.2f);
        args.Add("scale", Vector3.one * 0.3f);
        iTween.ScaleTo(gameObject, args);
        Hashtable args1 = new Hashtable();
        args1.Add("easeType", iTween.EaseType.easeOutBack);
        args1.Add("delay", 3.5f);
        args1.Add("time", 0.2f);
        args1.Add("scale", Vector3.one * 1f);
        iTween.ScaleTo(gameObject, args1);

        Hashtable args2 = new Hashtable();
        args2.Add("easeType", iTween.EaseType.easeOutBack);
        args2.Add("delay", 3);
        args2.Add("time", 0.2f);
        args2.Add("y", 0.075f);
        iTween.MoveAdd(gameObject, args2);
        Hashtable args3 = new Hashtable();
        args3.Add("easeType", iTween.EaseType.easeOutBack);
        args3.Add("delay", 3.5f);
        args3.Add("time", 0.2f);
        args3.Add("y", 0.225f);
        args3.Add("oncomplete", "ResetCollider");
        args3.Add("oncompletetarget", gameObject);
        iTween.MoveAdd(gameObject, args3);
    }

    void ResetCollider()
    {
        collider.enabled = true;
    }
}
