/*
 * Drives one boomerang-like projectile through three states. It flies out at x velocity 12, slows
 * once it is frontDistance past its launch x, then flies back at -12 with a growing upward push
 * until it rises above y 20 and is destroyed. Fire must follow Init, because DistanceTest reads
 * frontDistance and Update reads backDistance. Update, SetBoomerangState and SpeedChange all share
 * the velocity field. Another coroutine drops a shadow copy of its pose about every 0.042 seconds.
 * Any character other than conjure that it touches gets a physical death.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Doublegear : SkillManager
{
    /// <summary>
    /// This starts at 0, which matches no state constant, so the first SetBoomerangState(stateOne)
    /// call is never skipped.
    /// </summary>
    private int state;
    private const int stateOne = 1;
    private const int stateTwo = 2;
    private const int stateThree = 3;
    /// <summary>
    /// This x is captured in Fire after the 0.3 lift, and both the turn point and the return
    /// thresholds are measured from it.
    /// </summary>
    private float intitalPosition;
    private ShurikenShadow shurikenShadow;
    private Vector3 CreateShadowPos;
    private Transform Shadow;
    private Vector3 EulerAngles = new Vector3(0,0,25);
    private Vector3 ShadowEulerAngles;
    private float frontDistance, backDistance;
    private int level;
    private GameObject source;
    private Vector3 velocity;

    public override void Init(Transform owner, Transform target, List<string> skillParam, string extraParam)
    {
        base.Init(owner, target, skillParam, extraParam);

        // Index 1 is read whenever the list is non-empty, so a non-empty list needs at least two
        // entries. With an empty list both distances stay 0.
        if (skillParam.Count > 0)
        {
            frontDistance  =  float.Parse(skillParam[0]);
            backDistance   =  float.Parse(skillParam[1]);
        }

        // The looping clip is parented to the projectile so the sound follows it and is destroyed
        // along with it.
        source = SoundManager.intance.Play3DAudioClip(ResourceLoading.GetInstance().audioClip["Boomerang"], CacheTransform.position, 1f, true);
        source.transform.parent = CacheTransform;
    }

    public override void Fire()
    {
        base.Fire();
        CacheTransform.position += new Vector3(0, 0.3f, 0);
        intitalPosition = CacheTransform.position.x;
        CacheCharacter.AnimOfReleseSkill(SkillName.Shuriken);
        velocity = Vector3.zero;
        StartCoroutine(DistanceTest());
        SetBoomerangState(stateOne);
        StartCoroutine(CreateShadow());
    }

    void Update()
    {
        // Adds 25 degrees about z every frame, so the spin rate depends on the frame rate.
        CacheTransform.eulerAngles += EulerAngles;

        if (state == stateThree)
        {
            // Lift starts only after the projectile is back at its launch x. It adds 0.3 to the y
            // velocity each frame, or 0.8 in total each frame once it is more than backDistance
            // behind that point.
            if (CacheTransform.position.x <= intitalPosition)
            {
                velocity = CacheRigidbody.velocity;
                velocity.y += 0.3f;
                CacheRigidbody.velocity  = velocity;
                ///a - b 这里设定了第二段加速度
                if (CacheTransform.position.x < intitalPosition - backDistance)
                {
                    velocity.y += 0.5f;
                    CacheRigidbody.velocity = velocity;
                }
                if (CacheTransform.position.y > 20)
                {
                    Destroy(CacheGameObject);
                }
                    
            }
        }
    }

    private IEnumerator CreateShadow()
    {
        while (true)
        {
            // The pose is sampled before the wait and the shadow is spawned after it, so each
            // shadow lags the projectile by one interval.
            CreateShadowPos = CacheTransform.position;
            ShadowEulerAngles = CacheTransform.eulerAngles;
            yield return new WaitForSeconds(0.042f);
            Shadow = AssembleModel.Instance.Spawner("DoublegearShadow", CreateShadowPos, Quaternion.identity);
            Shadow.eulerAngles = ShadowEulerAngles;
        }
    }

    private IEnumerator DistanceTest()
    {
        // Polled every 0.04 seconds rather than every frame: with a launch x of 2 and a
        // frontDistance of 6, stateTwo begins once x reaches 8.
        while (CacheTransform.position.x < intitalPosition + frontDistance)
        {
            yield return new WaitForSeconds(0.04f);
        }
        SetBoomerangState(stateTwo);
        StopCoroutine("DistanceTest");
    }

    private void SetBoomerangState(int newState)
    {
        // Asking again for the current state is ignored, so its velocity or coroutine is not
        // restarted.
        if(state == newState)
        {
            return;
        }

        state = newState;

        switch (newState)
        {
            case stateOne:
                velocity.x = 12;
                CacheRigidbody.velocity = velocity;
                break;

            case stateTwo:
                StartCoroutine(SpeedChange());
                break;

            case stateThree:
                velocity.x = -12;
                CacheRigidbody.velocity = velocity;
                break;
        }
    }

    void OnDestroy()
    {
        StopAllCoroutines();
    }


    void OnTriggerEnter(Collider collision)
    {
        if(collision.gameObject.CompareTag("character")&&conjure != null && collision.transform!=conjure)
        {
            collision.gameObject.GetComponent<Character>().DeathEvent(DeathStyle.Physical, conjure, SkillName.Doublegear);
        }
    }

    IEnumerator SpeedChange()
    {
        // Starting from 12, x drops by 0.6 every 0.02 seconds, so about 40 steps (about 0.8
        // seconds) reach -12 before stateThree fixes it there.
        while (velocity.x>-12)
        {
            velocity.x -= 0.6f;
            CacheRigidbody.velocity = velocity;
            yield return new WaitForSeconds(0.02f);
        }
        SetBoomerangState(stateThree);
    }
}
