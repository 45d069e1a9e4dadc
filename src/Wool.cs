/*
 * Handles one falling yarn projectile whose DecelerateTime and DecelerateSpeed come from
 * attribute_1 and attribute_2. Its fall speed is capped at 8 units per second, it sticks to any
 * "earth" object it hits, and the first eligible character touching its trigger is reported
 * through Heart_NetWorkDone. When CauseDamage later supplies a target, it attaches to that
 * character's body sprite, swaps to a tied sprite, and after DecelerateTime seconds frees the
 * character and destroys itself. A HeartEvent on that character ends it early.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Wool : SkillManager
{
    public float DecelerateTime = 2;
    public float DecelerateSpeed = 1;

    private tk2dSprite sprite;
    private Character character;
    private Transform target;
    /// <summary>
    /// Constant fall velocity used once the Rigidbody exceeds 8 units per second downward.
    /// </summary>
    private Vector3 Velocity = new Vector3(0, -8, 0);
    //技能id
    int OnlyID;
    private bool isTrigger;

    #region 生命周期方法
    private void Awake()
    {
        
    }

    // Use this for initialization
    void Start()
    {
        isTrigger = false;
        // character starts as the caster's Character; OnTriggerEnter and CauseDamage later replace
        // it with the target's.
        character = conjure.gameObject.GetComponent<Character>();
        sprite = GetComponent<tk2dSprite>();
        this.gameObject.layer = 12;
        DecelerateTime = attribute_1; 
        DecelerateSpeed = attribute_2;
        OnlyID = CharacterMessage.intance.skillLibrary.Count + 1;
        CharacterMessage.intance.skillLibrary.Add(OnlyID, gameObject);
    }

    void Update()
    {
        // Once falling faster than 8 units per second, gravity is switched off and the velocity is
        // pinned, so the descent stays constant.
        if (rigidbody.velocity.y < -8)
        {
            rigidbody.useGravity = false;
            rigidbody.velocity = Velocity;
        }
    }
    #endregion

    #region Coroutine
    //被缠住时
    IEnumerator WaitTiedTime()
    {
        CharacterAttributeOfMainPlayer.instance.TriggerNonKillEvent(conjure,target);

        // The subscription is made on the target's Character, the same object OnDestroy
        // unsubscribes from.
        character.HeartEvent += HeartEvent;
        yield return new WaitForSeconds(0.2f);
        // The target must have a "People" child containing "BodyAnimatedLWFSprite", or this lookup
        // fails.
        transform.parent = target.FindChild("People").FindChild("BodyAnimatedLWFSprite");
        // 动画播放毛线被挣开效果
        sprite.SetSprite("1_0001_图层-2");
        transform.eulerAngles = new Vector3(0, 0, 0);
        transform.localScale = new Vector3(140, 140, 1);
        transform.localPosition = new Vector3(78.6131f, -103.7822f, 0);
        // The total tie time is DecelerateTime: 0.2 s above plus the remainder here. For example,
        // 2 gives 0.2 + 1.8.
        yield return new WaitForSeconds(DecelerateTime-0.2f);
        character.SetNormalFromTied();
        Destroy(gameObject);
    }
    
    void DeathEvent()
    {
        if (character != null)
        {
            character.SetNormalFromTied();
            Destroy(gameObject);
        }
    }

    void HeartEvent()
    {
        if (character != null)
        {
            // Destroy is deferred to the end of the frame, so SetNormalFromTied on the next line
            // still runs.
            Destroy(gameObject);
            character.SetNormalFromTied();
        }
    }

    void OnDestroy()
    {
        if (character != null)
        {
            // Removes the handler added in WaitTiedTime so the character no longer calls into a
            // destroyed object.
            character.HeartEvent -= HeartEvent;
        }
    }
    #endregion



    void OnCollisionEnter(Collision collision)
    {
        if (collision.gameObject.tag == "earth")
        {
            // On landing, the main collider is swapped for the child "Collider", the yarn is
            // aligned and parented to the ground so it moves with it, and all motion and gravity
            // are stopped.
            collider.enabled = false;
            transform.FindChild("Collider").gameObject.SetActive(true);
            transform.eulerAngles = collision.transform.eulerAngles;
            rigidbody.velocity = Vector3.zero;
            transform.parent = collision.transform;
            gameObject.layer = 14;
            rigidbody.angularVelocity = Vector3.zero;
            rigidbody.useGravity = false;
        }
    }

    void OnTriggerEnter(Collider collision)
    {
        if (collision.gameObject.CompareTag("character") && collision.transform != conjure)
        {
            Character tie = collision.GetComponent<Character>();
            // isTrigger lets only the first character that is not already tied and passes
            // GetIsNormalNoProtected be reported.
            if (tie.stateStyle != StateStyle.Tied && tie.GetIsNormalNoProtected() && !isTrigger)
            {
                isTrigger = true;
                target = collision.transform;
                character = target.GetComponent<Character>();
                // Only reports the hit, with the slow value, OnlyID and the target's dbid; the tie
                // itself starts in CauseDamage.
                character.Heart_NetWorkDone(HeartStyle.Wool, DecelerateSpeed, 0, OnlyID,target.GetComponent<CharacterAttribute>().dbid);
            }
        }
    }
    

    /// <summary>
    /// 对命中的目标造成伤害，Character类调用,解绑定事件在mainplayer
    /// </summary>
    public void CauseDamage(Transform value)
    {
        // Both colliders are turned off so no further hits register. A null value leaves the yarn
        // in place without starting the tie.
        transform.FindChild("Collider").gameObject.SetActive(false);
        collider.enabled = false;
        if (value != null)
        {
            target = value;
            character = target.GetComponent<Character>();
            StartCoroutine("WaitTiedTime");
        }
    }
}
