/*
 * Runs one pooled land mine. Fire resets physics and layer, registers the object in skillLibrary
 * under a new id and starts a skillTime lifetime. The mine falls no faster than 8 units per
 * second. On touching an earth object it sticks to it, arms, swaps its own collider for
 * child_Collider, and repeats a cycle of waiting time seconds then rocking. Once armed, it gives
 * any character other than conjure that enters a mine death carrying the id. CauseDamage, a fall
 * below y -50 or the end of the lifetime hands it to AssembleModel.Despawn, and isRetry limits
 * that to once per Fire.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Electrode : SkillManager
{
    private Vector3     Velocity    =   new Vector3(0,-8,0);
    private float       time        =   2f;
    private bool        isBoomEnable;
    private float       count;
    private float       high;
    private Vector3     angelCache  =   new Vector3(0,0,0);
    private bool        moveEnable;
    private bool        isRetry;
    private int         OnlyID;
    private float       skillTime;
    public GameObject   child_Collider;

    /// <summary>
    /// Entry 1 is the lifetime. Init must run before Fire, because the DestoryTime coroutine
    /// started in Fire waits that long.
    /// </summary>
    public override void Init(Transform owner, Transform target, List<string> skillParam, string extraParam = null)
    {
        base.Init(owner, target, skillParam);

        if (skillParam.Count > 0)
        {
            skillTime  =  float.Parse(skillParam[1]);
        }
    }

    public override void Fire()
    {
        base.Fire();
        isRetry = false;
        moveEnable = false;
        isBoomEnable = false;

        CacheRigidbody.useGravity = true;
        CacheCollider.enabled = true;
        CacheGameObject.layer = 12;

        CacheRigidbody.velocity = Vector3.zero;
        CacheTransform.eulerAngles = Vector3.zero;
        child_Collider.SetActive(false);

        // The id is the current count plus one: with 3 entries the new id is 4.
        OnlyID = CharacterMessage.intance.skillLibrary.Count + 1;
        CharacterMessage.intance.skillLibrary.Add(OnlyID, CacheGameObject);

        StartCoroutine("DestoryTime");
    }

    void Update()
    {
        ///q 速度限制
        if(CacheRigidbody.velocity.y < -8)
        {
            // Beyond 8 downward, gravity is switched off and the velocity is fixed at (0,-8,0), so
            // the fall never gets faster than 8 per second.
            CacheRigidbody.useGravity = false;
            CacheRigidbody.velocity = Velocity;
        }

        if (CacheTransform.position.y < -50 && !isRetry)
        {
            isRetry = true;
            AssembleModel.Instance.Despawn(CacheTransform);
        }

        ///a - b 晃动的轨迹
        if (moveEnable)
        {
            // Each frame adds high degrees about z. The sign flips when the angle tests above 30
            // or below -30, and each flip adds one to count. At four, rocking stops and
            // WaitForJump restarts it after time seconds.
            angelCache.z = high;
            CacheTransform.eulerAngles += angelCache;
            if (CacheTransform.eulerAngles.z > 30)
            {
                high *= -1;
                count += 1;
            }
            if(CacheTransform.eulerAngles.z < -30)
            {
                high *= -1;
                count += 1;
            }
            if( count == 4 )
            {
                moveEnable = false;
                StartCoroutine("WaitForJump");
            }    
        }
    }


    ///a - b
    /// 旋转上下，音效播放
    void OnCollisionEnter(Collision collision)
    {
        if (collision.gameObject.CompareTag("earth"))
        {
            // The mine stops, takes the ground object's rotation and parent, arms, and moves from
            // layer 12 to layer 14.
            CacheRigidbody.velocity = Vector3.zero;
            CacheRigidbody.useGravity = false;
            CacheCollider.enabled = false;
            child_Collider.SetActive(true);


            CacheTransform.eulerAngles = (collision.transform).eulerAngles;
            CacheTransform.parent = collision.transform;
            isBoomEnable = true;
            CacheGameObject.layer = 14;
            SoundManager.intance.Play3DAudioClip(ResourceLoading.GetInstance().audioClip["LandMineDrop"], CacheTransform.position);
            StartCoroutine("WaitForJump");
        }
    }

    void OnTriggerEnter(Collider collision)
    {
        if (collision.gameObject.CompareTag("character")  && collision.transform != conjure && isBoomEnable)
        {
            collision.GetComponent<Character>().DeathEvent(DeathStyle.Mine, conjure, SkillName.Electrode, 0, OnlyID);
        }
    }
    /// <summary>
    ///  调用伤害
    /// </summary>
    public override void CauseDamage()
    {
        child_Collider.SetActive(false);
        SoundManager.intance.Play3DAudioClip(ResourceLoading.GetInstance().audioClip["Boom_1"], CacheTransform.position);
        AssembleModel.Instance.Spawner("ElectrodeEffect", CacheTransform.position + new Vector3(0,0,-0.5f), Quaternion.identity);
        // isRetry prevents a second Despawn if the lifetime, the y limit and this call overlap.
        if (!isRetry)
        {
            isRetry = true;
            AssembleModel.Instance.Despawn(CacheTransform);
        }
    }
	/// <summary>
	/// Check ignores whether the mine is armed, while Over requires it. Both return false for
	/// conjure.
	/// </summary>
	public bool Check(Transform value)
	{
		if (value == conjure) return false;
		return true;
	}
    public bool Over(Transform value)
    {
        if (isBoomEnable && (value != conjure))
        {
            return true;
        }
        return false;
    }
    /// <summary>
    ///  与音效播放时机同步
    /// </summary>
    /// <returns></returns>
    IEnumerator WaitForJump()
    {
        // After time seconds, rocking begins with no flips counted at 3 degrees per frame.
        yield return new WaitForSeconds(time);
        count = 0;
        high = 3;
        moveEnable = true;
    }
    /// <summary>
    ///  自我销毁
    /// </summary>
    /// <returns></returns>
    IEnumerator DestoryTime()
    {
        yield return new WaitForSeconds(skillTime);
        if (!isRetry)
        {
            isRetry = true;
            AssembleModel.Instance.Despawn(CacheTransform);
        }
    }
}
