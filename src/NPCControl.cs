/*
 * Steers a computer-controlled racer through its Character. While it is running and before the
 * finish, Update casts short rays right and down for tagged obstacles, rolls whether to jump, and
 * starts coroutines that wait until the obstacle is within a random trigger distance before
 * jumping. Every frame the x distance to the main player sets speed, AISkillLevel and JumpLevel,
 * so the racer speeds up when behind and eases off when ahead. Crossings of the meet distances
 * pick the skill used after a prop box. The main player's star count schedules mount releases, and
 * mount and skill coroutines restart themselves until the Character accepts.
 */
using UnityEngine; 
using System.Collections;
using System.Collections.Generic;
public class NPCControl : MonoBehaviour {

	/// <summary>
	/// Public, but Update reassigns it from the distance to the main player; Start also reads it
	/// once to draw starNeed.
	/// </summary>
	public int AISkillLevel;
	public int JumpLevel;
	Character character;
	CharacterAttribute characterAttribute;
    CharacterController characterController;
    TomatoTools tomatoTools; 
    Transform mainCharacter;
    /// <summary>
    /// Chosen in Update when d crosses a meet distance and read by SkillRelease; a value of 0 makes
    /// SkillRelease pick one at random from 1 to 3.
    /// </summary>
    int skillID;
    int rank;
    bool isHaveSkill;
    bool isStartRun;
    bool isFinish;
    /// <summary>
    /// Set once a mount release is scheduled so the star-count check fires once per cycle; cleared
    /// when the count sits 10 past the trigger point.
    /// </summary>
    bool isMountReady = false;
    /// <summary>
    /// Becomes true only at the end of Start, after the subscriptions are made; OnDestroy
    /// unsubscribes only when it is true.
    /// </summary>
    bool isLoadOK;
    bool groundedLastFrame;
    bool groundedCurrentFrame;
    Vector3 positionLastFrame;
    Vector3 positionCurrentFrame;
    /// <summary>
    /// Distance d from the previous frame, used to detect the frame on which d crosses a meet
    /// distance.
    /// </summary>
    float lastD;
    /// <summary>
    /// Obstacle the latest right-ray decision belongs to, so the same collider is not rolled again
    /// on every frame.
    /// </summary>
    Transform rightTarget;
    /// <summary>
    /// Obstacle the latest down-ray decision belongs to, for the same reason as rightTarget.
    /// </summary>
    Transform downTarget;
    float stayTime;
    /// <summary>
    /// Star-count period for mount releases, drawn once in Start.
    /// </summary>
    int starNeed;
    /// <summary>
    /// Base speed copied from averageSpeed; Update adds a distance-based offset to it.
    /// </summary>
    float initialVelocity;
    float averageSpeed;
    float rangeSpeed;
    float fallMeetDistance;
    float exceedMeetDistance;
    void Awake()
    {
        // Stays false until Start completes, so an object destroyed before Start skips the
        // unsubscribing in OnDestroy.
        isLoadOK = false;
    }
	// Use this for initialization
	void Start () {
        character = GetComponent<Character>();
        characterAttribute = GetComponent<CharacterAttribute>();
        characterController = GetComponent<CharacterController>();
        tomatoTools = new TomatoTools();
        character.CharacterDeath += DeathEvent;
        character.ReviveEvent += ReviveEvent;
        GameManager.intance.StartRun += StartRun;
        
        GameControl.onDisableConnect += OnDisableConnect;
        mainCharacter = CharacterAttributeOfMainPlayer.instance.mainPlayer;
        isMountReady = false;
        isStartRun = false;
        isFinish = false;
        groundedCurrentFrame = true;
        groundedLastFrame = true;
        isLoadOK = true;
        positionCurrentFrame = Vector3.zero;
        positionLastFrame = Vector3.zero;
        stayTime = 0;
        
        // Each skill level lowers both bounds by 3, e.g. level 5 draws between 125 and 185.
        starNeed = GetIntRandom(140 - AISkillLevel * 3, 200 - AISkillLevel * 3);


        // Tuning data is looked up by difficulty and level index; Guide mode skips it and leaves
        // all speeds at zero unless SetSpeed provides them.
        CheckPointData checkPointData = Singleton<LoadingResources>.Instance.checkPoint[GlobalData.levelDifficulty][GlobalData.levelIndex];

        if (GlobalData.gameModeType != GameModeType.Guide)
        {
            // The entry index is characterID minus 2, e.g. character 2 reads entry 0.
            averageSpeed = checkPointData.levelComputers[characterAttribute.characterID - 2].averageSpeed;
            rangeSpeed = checkPointData.levelComputers[characterAttribute.characterID - 2].rangeSpeed;
            fallMeetDistance = checkPointData.levelComputers[characterAttribute.characterID - 2].fallMeetDistance;
            exceedMeetDistance = checkPointData.levelComputers[characterAttribute.characterID - 2].exceedMeetDistance;

            initialVelocity = averageSpeed;
        }
	}

    /// <summary>
    /// Outside Guide mode, Start overwrites these values, so a call made before Start has no
    /// lasting effect there.
    /// </summary>
    public void SetSpeed(float average,float range,float fallDistance,float exceedDistance)
    {
        averageSpeed = average;
        rangeSpeed = range;
        fallMeetDistance = fallDistance;
        exceedMeetDistance = exceedDistance;

        initialVelocity = averageSpeed;
    }

    void OnDisableConnect()
    {
        character.OnDisableConnect();
    }

    void StartRun()
    {
        isStartRun = true;
    }

    int GetIntRandom(int x, int y)
    {
        return tomatoTools.GetIntRandom(x, y);
    }
    float GetFloatRandom(float x, float y)
    {
        return tomatoTools.GetFloatRandom(x, y);
    }

    // Update is called once per frame
    void Update ()
    {
        groundedCurrentFrame = characterController.isGrounded;
        positionCurrentFrame = transform.position;
        // Positive when this racer is ahead of the main player on x.
        float d = transform.position.x - mainCharacter.position.x ;
        if(!isFinish && isStartRun)
        {
            // The right ray runs when grounded or falling and the down ray whenever airborne, so
            // both run while falling.
            if (groundedCurrentFrame || characterController.velocity.y < 0)
            {
                RayRightCreat();
            }
            if (!groundedCurrentFrame)
            {
                RayDownCreate();
            }
            // E.g. with starNeed 150 the release fires at 149 stars, since 150 % 150 == 0; the
            // flag blocks repeats until 159 stars, where the remainder is 10 and the check is
            // armed again.
            if ((CharacterAttributeOfMainPlayer.instance.starGet + 1) % starNeed == 0 && !isMountReady)
            {

                StartCoroutine("PetRelease");
                isMountReady = true;
            }
            if ((CharacterAttributeOfMainPlayer.instance.starGet + 1) % starNeed == 10 && isMountReady)
            {
                isMountReady = false;
            }
            // A position unchanged for a full second counts as stuck and forces a jump; any
            // movement resets the timer.
            if (positionLastFrame == positionCurrentFrame)
            {
                stayTime += Time.deltaTime;
                if (stayTime >= 1f)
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

        // Within 30 units the speed is linear in d: initialVelocity + rangeSpeed at d = -30,
        // initialVelocity at 0, initialVelocity - rangeSpeed at 30. AISkillLevel runs from 10 down
        // to 5 and JumpLevel from 10 down to 0 over the same span, truncated, e.g. d = -12 gives 8
        // and 7.
        if (d > -30 && d < 30)
        {
            character.characterConstantVelocity = (-rangeSpeed / 30) * d + initialVelocity;
            AISkillLevel = (int)(d / 6 * -0.5f + 7.5f);
            JumpLevel = (int)(-(d / 6) + 5);
        }
        else if (d < -30)
        {
            // Beyond the range the values stay at the range ends, with a fixed 0.9 speed offset
            // instead of rangeSpeed; d of exactly -30 or 30 matches no branch and keeps the
            // previous frame's values.
            character.characterConstantVelocity = 0.9f + initialVelocity;
            AISkillLevel = 10;
            JumpLevel = 10;
        }
        else if (d > 30)
        {
            character.characterConstantVelocity = -0.9f + initialVelocity;
            AISkillLevel = 5;
            JumpLevel = 0;
        }
        // skillID is 3 while d is below -fallMeetDistance; 2 on the frame d rises past
        // exceedMeetDistance; 1 on the frame d drops back below it or climbs back above
        // -fallMeetDistance; otherwise it keeps its last value.
        if (d < -fallMeetDistance)
        {
            skillID = 3;
            
        }
        else
            if (lastD < exceedMeetDistance && d > exceedMeetDistance)
        {
            skillID = 2;
            
           
        }
        else
            if ((lastD > exceedMeetDistance && d < exceedMeetDistance) || (lastD < -fallMeetDistance && d > -fallMeetDistance))
        {
            skillID = 1;
        }
        lastD = d;
        
        groundedLastFrame = groundedCurrentFrame;
    }
    
    void DeathEvent()
    {
        // Pending jumps are stopped and targets forgotten, so the same obstacles can be rolled
        // again after ReviveEvent resumes the run.
        StopCoroutine("WaitforOnceJump");
        StopCoroutine("WaitforTwiceJump");
        rightTarget = null;
        downTarget = null;
        isStartRun = false;
    }

    void ReviveEvent()
    {
        isStartRun = true;
    }

    void RayRightCreat()
    {
        // Only layers 9 and 14 are hit; the ray starts slightly behind and above the pivot and
        // reaches 2.6 units.
        LayerMask layer = 1 << 9 | 1 << 14;

        Ray ray = new Ray(transform.position + new Vector3(-0.07f,0.2f,0), Vector3.right);
        RaycastHit hit;

        // Hazard tags and AIJump_0 jump with probability 0.5 + 0.05 * AISkillLevel, AIJump_-1
        // jumps only when the roll beats that threshold, and AIJump_1 always schedules a jump. At
        // AISkillLevel 10, hazards always jump and AIJump_-1 never does.
        if (Physics.Raycast(ray, out hit, 2.6f, (int)layer))
        {
            if (hit.collider.CompareTag("AIJump_0") && hit.collider.transform != rightTarget)
            {
                
                JumpOnceChance(hit.collider.transform);
            }
            else
                if (hit.collider.CompareTag("nail") && hit.collider.transform != rightTarget)
            {
                
                JumpOnceChance(hit.collider.transform);
            }
            else
                if (hit.collider.CompareTag("wool") && hit.collider.transform != rightTarget)
            {
                JumpOnceChance(hit.collider.transform);
            }
                else
                    if (hit.collider.CompareTag("shit") && hit.collider.transform != rightTarget)
            {
                
                JumpOnceChance(hit.collider.transform);
            }
                else
                    if (hit.collider.CompareTag("nut") && hit.collider.transform != rightTarget)
            {
                
                JumpOnceChance(hit.collider.transform);
            }
                else
                    if (hit.collider.CompareTag("mine") && hit.collider.transform != rightTarget)
            {
               
                JumpOnceChance(hit.collider.transform);
            }
                else
                    if (hit.collider.CompareTag("glue") && hit.collider.transform != rightTarget)
            {
                
                JumpOnceChance(hit.collider.transform);
            }else
                if (hit.collider.CompareTag("badEgg") && hit.collider.transform != rightTarget)
                {

                    JumpOnceChance(hit.collider.transform);
                }else
                if (hit.collider.CompareTag("AIJump_-1") && hit.collider.transform != rightTarget)
            {
                
                JumpOnce(hit.collider.transform);
            }
                else
                    if (hit.collider.CompareTag("AIJump_1") && rightTarget != hit.collider.transform)
                    {


                        rightTarget = hit.collider.transform;
                        StartCoroutine("WaitforOnceJump", rightTarget.tag);
                        
                    }
           
        }
    }

    /// <summary>
    /// Same scheme as the right ray, looking down 1.3 units with the AIJump_00 and AIJump_11 tags,
    /// and no opposite-roll tag.
    /// </summary>
    void RayDownCreate()
    {
        LayerMask layer = 1 << 9 | 1 << 14;

        Ray ray = new Ray(transform.position + new Vector3(-0.07f, 0.2f,0), Vector3.down);
        RaycastHit hit;
        
        if (Physics.Raycast(ray, out hit, 1.3f, (int)layer))
        {
            if (hit.collider.CompareTag("nail") && hit.collider.transform != downTarget)
            {
                
                JumpTwiceChance(hit.collider.transform);
            }
            else
                if (hit.collider.CompareTag("AIJump_00") && hit.collider.transform != downTarget)
            {
                
                JumpTwiceChance(hit.collider.transform);
            }
                else
                    if (hit.collider.CompareTag("wool") && hit.collider.transform != downTarget)
            {
                
                JumpTwiceChance(hit.collider.transform);
            }
                else
                    if (hit.collider.CompareTag("shit") && hit.collider.transform != downTarget)
            {
                
                JumpTwiceChance(hit.collider.transform);
            }
                else
                    if (hit.collider.CompareTag("nut") && hit.collider.transform != downTarget)
            {
                
                JumpTwiceChance(hit.collider.transform);
            }
                else
                    if (hit.collider.CompareTag("mine") && hit.collider.transform != downTarget)
            {
                
                JumpTwiceChance(hit.collider.transform);
            }
                else
                    if (hit.collider.CompareTag("glue") && hit.collider.transform != downTarget)
            {
                
                JumpTwiceChance(hit.collider.transform);
            }else
                if (hit.collider.CompareTag("badEgg") && hit.collider.transform != downTarget)
                {

                    JumpTwiceChance(hit.collider.transform);
                }else
                if (hit.collider.CompareTag("AIJump_11") && hit.collider.transform != downTarget)
            {
                downTarget = hit.collider.transform;
                StartCoroutine("WaitforTwiceJump", downTarget.tag);
                
            }
        }
    }
    
    /// <summary>
    /// Returns the hit distance when the first hit carries the given tag, otherwise 2.5, the ray
    /// length, so a miss or a differently tagged hit reads as far away.
    /// </summary>
    float RayRight(string name)
    {
        LayerMask layer = 1 << 9 | 1 << 14;
        float d = 2.5f;
        Ray ray = new Ray(transform.position + new Vector3(-0.07f, 0.2f, 0), Vector3.right);
        RaycastHit hit;

        if (Physics.Raycast(ray, out hit, 2.5f, (int)layer))
        {
            if(hit.collider.CompareTag(name))
            {
                d = hit.distance;
            }
        }

        return d;
    }

    /// <summary>
    /// Same as RayRight but downward, with 1.5 as both the ray length and the miss value.
    /// </summary>
    float RayDown(string name)
    {
        LayerMask layer = 1 << 9 | 1 << 14;
        float d = 1.5f;

        Ray ray = new Ray(transform.position + new Vector3(-0.07f, 0.2f, 0), Vector3.down);
        RaycastHit hit;

        if (Physics.Raycast(ray, out hit, 1.5f, (int)layer))
        {
            if (hit.collider.CompareTag(name))
            {
                d = hit.distance;
            }
        }

        return d;
    }

    void JumpOnceChance(Transform value)
    {
        float random = GetFloatRandom(0,1);
        if(random < 0.5f + AISkillLevel * 0.05f)
        {
            StartCoroutine("WaitforOnceJump", value.tag);
        }
        // Set whether or not the roll succeeded, so a failed roll is not retried for this
        // collider.
        rightTarget = value;
    }

    void JumpOnce(Transform value)
    {
        float random = GetFloatRandom(0, 1);
        if (random > 0.5f + AISkillLevel * 0.05f)
        {
            StartCoroutine("WaitforOnceJump",value.tag);
        }
        rightTarget = value;
    }

    IEnumerator WaitforOnceJump(string name)
    {
        // A higher JumpLevel narrows the window toward the middle: JumpLevel 0 draws from 0 to
        // 2.5, and JumpLevel 10 from 0.9 to 1.3.
        float triggerDistance = GetFloatRandom(0.09f * JumpLevel, 2.5f - 0.12f * JumpLevel);
        float distance = RayRight(name);
        // Yielding a plain value waits one frame, so the ray is polled each frame until the tagged
        // obstacle is within the trigger distance.
        while (distance > triggerDistance)
        {
            yield return 1;
            distance = RayRight(name);

            

        }

        yield return 0;
        Jump();

        yield return 2;
        // Cleared a frame after the jump, so the next hit, even on the same collider, gets a fresh
        // decision.
        rightTarget = null;
       
    }

    void JumpTwiceChance(Transform value)
    {

        float random = GetFloatRandom(0, 1);
        if (random < 0.5f + AISkillLevel * 0.05f)
        {
            StartCoroutine("WaitforTwiceJump",value.tag);
        }
        downTarget = value;
    }

    IEnumerator WaitforTwiceJump(string name)
    {
        // JumpLevel 0 draws from 0 to 1.5, and JumpLevel 10 from 0.6 to 0.9.
        float triggerDistance = GetFloatRandom(0.06f * JumpLevel, 1.5f - 0.06f * JumpLevel);
        float distance = RayDown(name);
        while (distance > triggerDistance)
        {
            yield return 1;
            distance = RayDown(name);

            
        }

        yield return 0;
        // Unlike WaitforOnceJump, downTarget is not cleared afterwards; it changes only on another
        // down hit or on death.
        Jump();

    }

    void Jump()
    {

        // Grounded means a first jump; in the air it asks the Character for the second jump.
        if (characterController.isGrounded)
        {
            character.JumpOnce(0);
        }
        else
        {
            character.JumpTwice();
        }
    }

    IEnumerator PetRelease()
    {
        // The delay shrinks with skill: level 0 waits 2 to 6 s and level 10 waits 1 to 3 s.
        // Outside Guide mode, a second WaitMount follows 0.8 s after the first.
        float waitTime = GetFloatRandom(2f - 0.1f * AISkillLevel, 6f - 0.3f * AISkillLevel);

        yield return new WaitForSeconds(waitTime);
        StartCoroutine("WaitMount");
        if (GlobalData.gameModeType != GameModeType.Guide)
        {
            yield return new WaitForSeconds(0.8f);
            StartCoroutine("WaitMount");
        }
    }
    IEnumerator WaitMount()
    {
        bool attackFlag = false;
        // While ReleaseMount returns false, a fresh copy is started every 0.1 s until it succeeds.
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
        StartCoroutine("SkillRelease");
    }
    /// <summary>
    /// Restarts itself every 0.1 s until ReleaseSkill accepts skillID; success clears isHaveSkill
    /// so the next prop box can schedule another release.
    /// </summary>
    IEnumerator SkillRelease()
    {
        if (!isFinish)
        {
            if (skillID == 0)
            {
                skillID = Random.Range(1, 4);
            }
            if (character.ReleaseSkill(skillID, 1))
            {
                isHaveSkill = false;
                yield return 1;
            }
            else
            {
                yield return new WaitForSeconds(0.1f);
                StartCoroutine("SkillRelease");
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
        // A prop box, other than the two guide props, schedules one skill release 2 to 5 s later;
        // further boxes do nothing until that release succeeds.
        if(collision.gameObject.CompareTag("propBox") && collision.gameObject.name != "prop_guide" && collision.gameObject.name != "prop_guide_1")
        {
            
            if(!isHaveSkill)
            {
                isHaveSkill = true;
                StartCoroutine("SkillReleaseDelay", GetFloatRandom(2f,5f));
            }
            
        }
        // Reaching the finish stops every coroutine, including pending jumps and skill retries,
        // and reports the rank; OnTriggerStay does the same while isFinish is false.
        if(collision.gameObject.CompareTag("Finish"))
        {
            isFinish = true;
            StopAllCoroutines();
            rank = CharacterMessage.intance.GetRank(transform);
            character.GetRank(rank);
        }
        // In Guide mode, an AIJump_0 trigger named Skill forces skill 7 and advances the tutorial,
        // for character 2 only; one named Mount sets the Dragon mount and restarts PetRelease.
        if (GlobalData.gameModeType == GameModeType.Guide)
        {
            if(collision.CompareTag("AIJump_0"))
            {
                if(collision.name == "Skill")
                {
                    if(characterAttribute.characterID == 2)
                    {
                        skillID = 7;
                        StartCoroutine("SkillRelease");
                        NovicePractise.intance.WaitToGoNextState(4.5f,18);
                    }
                }
                else
                if (collision.name == "Mount")
                {
                    characterAttribute.mountID = MOUNTID.Dragon;
                    StopCoroutine("PetRelease");
                    StartCoroutine("PetRelease");
                }
            }
        }
    }
    void OnTriggerStay(Collider collision)
    {
        if (collision.gameObject.CompareTag("Finish") && !isFinish)
        {
            isFinish = true;
            StopAllCoroutines();
            rank = CharacterMessage.intance.GetRank(transform);
            character.GetRank(rank);
        }
    }
    void OnDestroy()
    {
        // onDisableConnect is a static event, so its handler stays attached to this object unless
        // it is removed here.
        if (isLoadOK)
        {
            character.CharacterDeath -= DeathEvent;
            character.ReviveEvent -= ReviveEvent;
            GameManager.intance.StartRun -= StartRun;
            GameControl.onDisableConnect -= OnDisableConnect;
        }
    }
}
