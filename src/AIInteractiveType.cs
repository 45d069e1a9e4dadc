/*
 * Drives a computer-controlled runner in a race. After the run-start event it scans ahead and
 * below with raycasts for tagged obstacles, decides whether to react (for most tags by a chance
 * scaled with AISkillLevel), and starts name-keyed coroutines that wait until the obstacle is
 * within a random distance set by JumpLevel before calling Jump. Jump picks a first or second jump
 * from whether the controller is grounded, and reports it through KBEMgr. The class also releases
 * a pet when the main player's star count reaches a multiple of a random number, picks and reports
 * a skill after touching a prop box, retries mount and skill releases until the character accepts
 * them, and reports the finish time at the Finish trigger. Start subscribes the event handlers
 * that OnDestroy removes, and the isStartRun and isFinish flags gate all per-frame behaviour.
 */
using System.Collections;
using UnityEngine;

public class AIInteractiveType : MonoBehaviour
{
    /// <summary>
    /// Scales how likely the AI is to react to an obstacle (0.5 + 0.05 per level) and how soon it
    /// releases a pet; Start overwrites it with 10 after using the inspector value for starNeed.
    /// </summary>
    public int AISkillLevel;
    /// <summary>
    /// Scales the distance window for jump timing and the chance of a quick double jump in
    /// IdleCheck; Start sets it to 10.
    /// </summary>
    public int JumpLevel;

    [SerializeField]
    private Character character;
    [SerializeField]
    private CharacterAttribute characterAttribute;
    [SerializeField]
    private CharacterController characterController;
    private TomatoTools tomatoTools;
    /// <summary>
    /// Skill chosen when a prop box is touched, sent as text by SkillReleaseDelay.
    /// </summary>
    private int skillID;
    private int rank;
    /// <summary>
    /// Blocks picking up another prop box until SkillRelease succeeds and clears it.
    /// </summary>
    private bool isHaveSkill;
    private bool RayDownOpen;
    private bool groundedLastFrame;
    /// <summary>
    /// Set by the run-start and revive events and cleared on death; Update runs its AI logic only
    /// while this is true and isFinish is false.
    /// </summary>
    private bool isStartRun;
    private bool isFinish;
    /// <summary>
    /// Latch so PetRelease starts once per star cycle; Update clears it when the remainder reaches
    /// 10.
    /// </summary>
    private bool isMountReady;
    /// <summary>
    /// True only once Start has finished subscribing, so OnDestroy unsubscribes only what was
    /// subscribed.
    /// </summary>
    private bool isLoadOK;
    /// <summary>
    /// Changes only when the position moves, so equal positions across frames add up in stayTime.
    /// </summary>
    private Vector3 positionLastFrame;
    private float stayTime;
    /// <summary>
    /// Last forward obstacle acted on; stops RayRightCreat from re-triggering on the same transform
    /// every frame while it stays in the ray.
    /// </summary>
    private Transform rightTarget;
    /// <summary>
    /// Last downward obstacle acted on, used the same way by RayDownCreat.
    /// </summary>
    private Transform downTarget;
    /// <summary>
    /// Star-count period for pet release, picked once in Start.
    /// </summary>
    private int starNeed;
    //ai
    private Transform mainCharacter;
    /// <summary>
    /// Base speed that CheckSpeed offsets by rank; each offset applies to this base, not to the
    /// current speed, so repeated checks never compound.
    /// </summary>
    private float initialVelocity;
    public float averageSpeed;
    public float rangeSpeed;
    public float fallMeetDistance;
    public float exceedMeetDistance;
    private int AIKind_1;
    private float lastD;
    private float mSpendTime;
    private float mStartTime;
    private bool mRunFinish;
    private bool groundedCurrentFrame;
    private Vector3 positionCurrentFrame;
    private float d;
    private int currentLevel;

    void Awake()
    {
        // Cleared here so an object destroyed before Start skips the unsubscribing in OnDestroy.
        isLoadOK = false;
    }

    void Start()
    {
        character = GetComponent<Character>();
        characterAttribute = GetComponent<CharacterAttribute>();
        characterController = GetComponent<CharacterController>();
        tomatoTools = new TomatoTools();
        character.CharacterDeath += DeathEvent;
        character.ReviveEvent += ReviveEvent;
        GameManager.intance.StartRun += StartRun;
        GameManager.intance.EndRun += EndRun;
        GameManager.intance.ForceToEnd += EndRun;
        GameControl.onDisableConnect += OnDisableConnect;
        mainCharacter = CharacterAttributeOfMainPlayer.instance.mainPlayer;
        isMountReady = false;
        isStartRun = false;
        isFinish = false;
        groundedLastFrame = true;
        RayDownOpen = false;
        positionLastFrame = Vector3.zero;
        stayTime = 0;
        isLoadOK = true;
        mRunFinish = false;
        AIKind_1 = tomatoTools.GetIntRandom(1, 4);
        // Uses AISkillLevel as it stands before it is set below; with a value of 10 the range is
        // 60 to 90.
        starNeed = GetIntRandom(80 - AISkillLevel * 2, 110 - AISkillLevel * 2);

        averageSpeed = characterAttribute.velocity;
        rangeSpeed = 0.5f;
        fallMeetDistance = 10f;
        exceedMeetDistance = 15f;
        skillID = 1;
        initialVelocity = averageSpeed;
        currentLevel = characterAttribute.roleLevel;
        // From here on every chance and delay formula runs at the top level until CheckSpeed, if
        // running, lowers it.
        AISkillLevel = 10;
        JumpLevel = 10;
        character.characterConstantVelocity = initialVelocity;
    }

    IEnumerator CheckSpeed()
    {
        // Re-evaluates once a second: the coroutine restarts itself at the end, so it loops until
        // StopAllCoroutines runs on finish.
        yield return new WaitForSeconds(1f);
        // Ranks 1 to 4 map to increasing skill, jump timing and speed offsets, e.g. rank 1 runs
        // 0.25 slower and rank 4 runs 0.5 faster than initialVelocity; any other rank leaves the
        // values unchanged.
        switch (CharacterMessage.intance.GetRank(transform))
        {
            case 1:
                AISkillLevel = 4;
                JumpLevel = 0;
                character.characterConstantVelocity = -0.25f + initialVelocity;
                break;
            case 2:
                AISkillLevel = 6;
                JumpLevel = 3;
                character.characterConstantVelocity = -0.05f + initialVelocity;
                break;
            case 3:
                AISkillLevel = 8;
                JumpLevel = 6;
                character.characterConstantVelocity = 0.22f + initialVelocity;
                break;
            case 4:
                AISkillLevel = 10;
                JumpLevel = 10;
                character.characterConstantVelocity = 0.5f + initialVelocity;
                break;
        }
        StartCoroutine("CheckSpeed");
    }

    void OnDisableConnect()
    {
        character.OnDisableConnect();
    }

    void StartRun()
    {
        isStartRun = true;
        mStartTime = Time.time;
    }

    public void EndRun()
    {
        isFinish = true;
        // Stops every pending jump, pet, mount and skill coroutine so nothing fires after the race
        // ends.
        StopAllCoroutines();
    }

    IEnumerator IdleCheck(float t)
    {
        yield return new WaitForSeconds(t);
        // Jumps, then either adds a quick second jump or a slow one; with JumpLevel 6 the
        // threshold is 0.4, so a roll above 0.4 takes the 0.2 to 0.4 second path.
        Jump();
        if (GetFloatRandom(0, 1) > 1f - 0.1f * JumpLevel)
        {
            yield return new WaitForSeconds(GetFloatRandom(0.2f, 0.4f));
            Jump();
        }
        else
        {
            yield return new WaitForSeconds(GetFloatRandom(1f, 1.8f));
            Jump();
        }
        // Restarts itself after 1 to 2 seconds, so once started it keeps jumping until coroutines
        // are stopped.
        StartCoroutine("IdleCheck", GetFloatRandom(1f, 2f));
    }

    int GetIntRandom(int x, int y)
    {
        return tomatoTools.GetIntRandom(x, y);
    }

    float GetFloatRandom(float x, float y)
    {
        return tomatoTools.GetFloatRandom(x, y);
    }
    /// <summary>
    /// Ray origin shifted slightly left and up from the pivot; all four raycast methods share it,
    /// so the measured distances are comparable.
    /// </summary>
    private static Vector3 rayOffset = new Vector3(-0.07f, 0.2f, 0.0f);
    void Update()
    {
        groundedCurrentFrame = characterController.isGrounded;
        positionCurrentFrame = transform.position;
        d = transform.position.x - mainCharacter.position.x;
        if (!isFinish && isStartRun)
        {
            // Looks ahead only when grounded or falling, so rising jumps do not trigger new
            // forward jump decisions.
            if (groundedCurrentFrame || characterController.velocity.y < 0)
            {
                RayRightCreat();
            }
            if (!groundedCurrentFrame)
            {
                RayDownCreat();
            }
            // Counts the main player's stars, not this AI's; with starNeed 80 the pet coroutine
            // starts when starGet is 79 and the latch resets at 89, giving one release per 80
            // stars.
            if ((CharacterAttributeOfMainPlayer.instance.starGet + 1) % starNeed == 0 && !isMountReady)
            {
                StartCoroutine("PetRelease");
                isMountReady = true;
            }
            if ((CharacterAttributeOfMainPlayer.instance.starGet + 1) % starNeed == 10)
            {
                isMountReady = false;
            }
            // Exact vector equality means only a fully blocked runner counts as stuck; a full
            // second without movement forces a jump.
            if (positionLastFrame == positionCurrentFrame)
            {
                stayTime += Time.deltaTime;
                if (stayTime >= 1.0f)
                {
                    Jump();
                    stayTime = 0;
                }
            }
            else
            {
                positionLastFrame = positionCurrentFrame;
                stayTime = 0;
            }
        }
        // Stored every frame, even before the start and after the finish, so these reflect the
        // last frame seen.
        lastD = d;
        groundedLastFrame = groundedCurrentFrame;
    }

    void DeathEvent()
    {
        // These coroutines were started by name, so they can be stopped by name; clearing both
        // targets lets the same obstacles be handled again after revival.
        StopCoroutine("WaitforOnceJump");
        StopCoroutine("WaitforTwiceJump");
        rightTarget = null;
        downTarget = null;
        isStartRun = false;
        RayDownOpen = false;
    }

    void ReviveEvent()
    {
        isStartRun = true;
        RayDownOpen = false;
    }

    void RayRightCreat()
    {
        // Looks 3 units ahead on the layers in the mask. Only the first matching tag branch runs
        // each frame, and the check against rightTarget keeps one obstacle from starting repeated
        // waits.
        Ray ray = new Ray(transform.position + rayOffset, Vector3.right);
        RaycastHit hit;
        LayerMask mask = 16896;
        if (Physics.Raycast(ray, out hit, 3f, mask))
        {
            if (hit.collider.CompareTag("AIJump_0") && hit.collider.transform != rightTarget)
            {
                JumpOnceChance(hit.collider.transform);
            }
            else if (hit.collider.CompareTag("nail") && hit.collider.transform != rightTarget)//钉子
            {
                JumpOnceChance(hit.collider.transform);
            }
            else if (hit.collider.CompareTag("wool") && hit.collider.transform != rightTarget)//羊毛
            {
                JumpOnceChance(hit.collider.transform);
            }
            else if (hit.collider.CompareTag("shit") && hit.collider.transform != rightTarget)//便便
            {
                JumpOnceChance(hit.collider.transform);
            }
            else if (hit.collider.CompareTag("nut") && hit.collider.transform != rightTarget)//腐烂坚果
            {
                JumpOnceChance(hit.collider.transform);
            }
            else if (hit.collider.CompareTag("mine") && hit.collider.transform != rightTarget)//水雷
            {
                JumpOnceChance(hit.collider.transform);
            }
            else if (hit.collider.CompareTag("glue") && hit.collider.transform != rightTarget)//胶水
            {
                JumpOnceChance(hit.collider.transform);
            }
            else if (hit.collider.CompareTag("badEgg") && hit.collider.transform != rightTarget)//坏鸡蛋
            {
                JumpOnceChance(hit.collider.transform);
            }
            else if (hit.collider.CompareTag("AIJump_-1") && hit.collider.transform != rightTarget)
            {
                // This tag goes through JumpOnce, whose inverted roll makes skilled AIs skip it:
                // at AISkillLevel 4 it jumps about 30% of the time, at 10 practically never.
                JumpOnce(hit.collider.transform);
            }
            else if (hit.collider.CompareTag("AIJump_1") && rightTarget != hit.collider.transform)
            {
                // This tag always schedules a jump, with no chance roll.
                rightTarget = hit.collider.transform;
                StartCoroutine("WaitforOnceJump", rightTarget.tag);
            }
        }
    }

    void RayDownCreat()
    {
        // While airborne, looks 1.5 units down for obstacles to clear with a second jump; the
        // hazard tags here go through JumpTwiceChance.
        Ray ray = new Ray(transform.position + rayOffset, Vector3.down);
        RaycastHit hit;
        LayerMask mask = 16896;
        if (Physics.Raycast(ray, out hit, 1.5f, mask))
        {
            if (hit.collider.CompareTag("nail") && hit.collider.transform != downTarget)//钉子
            {
                JumpTwiceChance(hit.collider.transform);
            }
            else if (hit.collider.CompareTag("AIJump_00") && hit.collider.transform != downTarget)
            {
                JumpTwiceChance(hit.collider.transform);
            }
            else if (hit.collider.CompareTag("wool") && hit.collider.transform != downTarget)//羊毛
            {
                JumpTwiceChance(hit.collider.transform);
            }
            else if (hit.collider.CompareTag("shit") && hit.collider.transform != downTarget)//便便
            {
                JumpTwiceChance(hit.collider.transform);
            }
            else if (hit.collider.CompareTag("nut") && hit.collider.transform != downTarget)//腐烂坚果
            {
                JumpTwiceChance(hit.collider.transform);
            }
            else if (hit.collider.CompareTag("mine") && hit.collider.transform != downTarget)//水雷
            {
                JumpTwiceChance(hit.collider.transform);
            }
            else if (hit.collider.CompareTag("glue") && hit.collider.transform != downTarget)//胶水
            {
                JumpTwiceChance(hit.collider.transform);
            }
            else if (hit.collider.CompareTag("badEgg") && hit.collider.transform != downTarget)//坏鸡蛋
            {
                JumpTwiceChance(hit.collider.transform);
            }
            else if (hit.collider.CompareTag("AIJump_11") && hit.collider.transform != downTarget)
            {
                // This tag always schedules a second jump, with no chance roll.
                downTarget = hit.collider.transform;
                StartCoroutine("WaitforTwiceJump", downTarget.tag);
            }
        }
    }

    float RayRight(string name)
    {
        Ray ray = new Ray(transform.position + rayOffset, Vector3.right);
        RaycastHit hit;
        LayerMask mask = 16896;
        // Reports a distance only if the first hit carries the wanted tag; otherwise it returns
        // the full 2.5 range, which the wait loop reads as still far away.
        if (Physics.Raycast(ray, out hit, 2.5f, mask) && hit.collider.CompareTag(name))
        {
            return hit.distance;
        }
        return 2.5f;
    }

    float RayDown(string name)
    {
        Ray ray = new Ray(transform.position + rayOffset, Vector3.down);
        RaycastHit hit;
        LayerMask mask = 16896;
        if (Physics.Raycast(ray, out hit, 1.5f, mask) && hit.collider.CompareTag(name))
        {
            return hit.distance;
        }
        return 1.5f;
    }

    void JumpOnceChance(Transform value)
    {
        float x = GetFloatRandom(0, 1);
        // At AISkillLevel 4 the chance is 0.7; at 10 it is 1.0. The target is recorded even when
        // the roll fails, so that obstacle is not rolled for again.
        if (x < 0.5f + AISkillLevel * 0.05f)
        {
            StartCoroutine("WaitforOnceJump", value.tag);
        }
        rightTarget = value;
    }

    void JumpOnce(Transform value)
    {
        float x = GetFloatRandom(0, 1);
        if (x > 0.5f + AISkillLevel * 0.05f)
        {
            StartCoroutine("WaitforOnceJump", value.tag);
        }
        rightTarget = value;
    }

    IEnumerator WaitforOnceJump(string name)
    {
        // Jump distance window: JumpLevel 10 gives 0.9 to 1.3 units before the obstacle, JumpLevel
        // 0 gives 0 to 2.5.
        float t = GetFloatRandom(0.09f * JumpLevel, 2.5f - 0.12f * JumpLevel);
        float d = RayRight(name);
        while (d > t)
        {
            // Any non-instruction yield value waits one frame, so the distance is polled every
            // frame until it drops to the threshold.
            yield return 1;//wait next frame
            d = RayRight(name);
        }
        yield return 0;
        Jump();
        yield return 0;
        // Cleared a frame after jumping so the next obstacle, or the same transform, can trigger a
        // new jump.
        rightTarget = null;
    }

    void JumpTwiceChance(Transform value)
    {
        float x = GetFloatRandom(0, 1);
        if (x < 0.5f + AISkillLevel * 0.05f)
        {
            StartCoroutine("WaitforTwiceJump", value.tag);
        }
        downTarget = value;
    }

    IEnumerator WaitforTwiceJump(string name)
    {
        // JumpLevel 10 gives 0.6 to 0.9 units above the obstacle. Unlike the forward wait,
        // downTarget is not cleared afterwards, so this transform stays ignored until another is
        // recorded or the character dies.
        float t = GetFloatRandom(0.06f * JumpLevel, 1.5f - 0.06f * JumpLevel);
        float d = RayDown(name);
        while (d > t)
        {
            yield return 1;
            d = RayDown(name);
        }
        yield return 0;
        Jump();
    }

    void Jump()
    {
        // A grounded call makes a first jump and reports "1"; an airborne call makes the second
        // jump and reports "2". The request is sent before the local jump either way.
        if (characterController.isGrounded)
        {
            KBEMgr.Instance.reqTriggerEvent((int)KBEngine.EEventType.EventType_Velocity, (int)characterAttribute.dbid, (int)KBEngine.EVelocity.JumpFlat, "1");
            character.JumpOnce(0);
            RayDownOpen = true;
        }
        else
        {
            KBEMgr.Instance.reqTriggerEvent((int)KBEngine.EEventType.EventType_Velocity, (int)characterAttribute.dbid, (int)KBEngine.EVelocity.JumpFlat, "2");
            character.JumpTwice();
            RayDownOpen = false;
        }
    }

    IEnumerator PetRelease()
    {
        // Delay shrinks with skill: AISkillLevel 10 gives 1 to 3 seconds, 4 gives 1.6 to 4.8.
        yield return new WaitForSeconds(GetFloatRandom(2f - 0.1f * AISkillLevel, 6f - 0.3f * AISkillLevel));
        //network
        KBEMgr.Instance.reqTriggerEvent((int)KBEngine.EEventType.EventType_ItemUse, (int)characterAttribute.dbid, (int)KBEngine.EItemUseType.UsePet, string.Empty);
    }

    /// <summary>
    /// 主角道具使用
    /// </summary>
    public void MountRel()
    {
        // Entry point for releasing the mount, which runs two independent retry chains 0.2 seconds
        // apart.
        StartCoroutine("NetMountRel");
    }

    IEnumerator NetMountRel()
    {
        StartCoroutine("WaitMount");
        yield return new WaitForSeconds(0.2f);
        StartCoroutine("WaitMount");
    }

    IEnumerator WaitMount()
    {
        bool attackFlag = false;
        // Retries every 0.1 seconds until ReleaseMount returns true; attackFlag is not read.
        if (!character.ReleaseMount(out attackFlag))
        {
            yield return new WaitForSeconds(0.1f);
            StartCoroutine("WaitMount");
        }
        else
        {
            yield return 1;
        }
    }

    IEnumerator SkillReleaseDelay(float t)
    {
        yield return new WaitForSeconds(t);
        // Sends the skillID chosen at pickup, not a value passed in.
        KBEMgr.Instance.reqTriggerEvent((int)KBEngine.EEventType.EventType_SkillUse, (int)characterAttribute.dbid, 0, skillID.ToString());
    }

    public void SkillRel(int id)
    {
        // Entry point for releasing a given skill locally; the release is retried until the
        // character accepts it.
        StartCoroutine("SkillRelease", id);
    }

    IEnumerator SkillRelease(int id)
    {
        if (!isFinish)
        {
            // Retries every 0.1 seconds until ReleaseSkill succeeds; success clears isHaveSkill so
            // the next prop box can be collected.
            if (character.ReleaseSkill(id, 1))
            {
                isHaveSkill = false;
                yield return 1;
            }
            else
            {
                yield return new WaitForSeconds(0.1f);
                StartCoroutine("SkillRelease", id);
            }
        }
        else
        {
            yield return 1;
            StopCoroutine("SkillRelease");
        }
    }

    void OnTriggerEnter(Collider collision)
    {
        if (collision.gameObject.CompareTag("propBox") && !isHaveSkill)
        {
            isHaveSkill = true;
            // Picks a skill and reports it after a random 2 to 5 seconds, so the AI does not fire
            // its skill the instant it picks one up.
            skillID = characterAttribute.GetSkillChance();
            if (characterAttribute.roleID == BaseCharacterID.Ninja)
            {
                Debug.Log("Character " + characterAttribute.roleID + ", skillID : " + skillID);
            }
            StartCoroutine("SkillReleaseDelay", GetFloatRandom(2f, 5f));
        }
        if (collision.gameObject.CompareTag("Finish"))
        {
            isFinish = true;
            mRunFinish = true;
            StopAllCoroutines();

            // Time since StartRun; if that event never fired, mStartTime is still 0 and this
            // becomes the time since the game started.
            mSpendTime = Time.time - mStartTime;
            // Room event payload is the dbid, position, velocity and elapsed time joined by
            // commas.
            KBEMgr.Instance.reqTriggerRoomEvent((int)KBEngine.EEventType.EventType_RUNFINISH, (int)characterAttribute.dbid, 0,
                "" + (int)characterAttribute.dbid + ","
                + KBEMgr.Instance.tomato.PosToString(transform.position) + ","
                + KBEMgr.Instance.tomato.PosToString(characterController.velocity) + ","
                + mSpendTime, -2);
        }
    }

    void OnTriggerStay(Collider collision)
    {
        // Stops the AI if it is inside the finish volume without having finished; this path sends
        // no finish report.
        if (collision.gameObject.CompareTag("Finish") && !isFinish)
        {
            isFinish = true;
            StopAllCoroutines();
        }
    }

    /// <summary>
    /// Raises the destroy event.
    /// </summary>
    void OnDestroy()
    {
        if (isLoadOK)
        {
            character.CharacterDeath -= DeathEvent;
            character.ReviveEvent -= ReviveEvent;
            GameManager.intance.StartRun -= StartRun;
            GameManager.intance.EndRun -= EndRun;
            GameManager.intance.ForceToEnd -= EndRun;
            GameControl.onDisableConnect -= OnDisableConnect;
        }
    }
}
