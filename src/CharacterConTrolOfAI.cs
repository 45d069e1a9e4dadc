/*
 * Drives a runner that is not the player. Start wires up events and rolls random traits. After the
 * StartRun event, Update casts short rays to the right and downward, and hits on tagged obstacles
 * become jump coroutines whose timing and odds depend on AISkillLevel and JumpLevel. For the
 * Interactive kind, Update also sets speed, both levels and skillID from the gap to the main
 * player; for the Difficult kind it compares progress with a steady pace over the map. A prop box
 * schedules a skill that retries until it succeeds, and the Finish trigger stops every coroutine
 * and reports a rank.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// AI类，应用于除玩家外的其他角色
/// </summary>
public class CharacterConTrolOfAI : MonoBehaviour
{
    /// <summary>
    /// 百分之五十加*0.05AI释放技能的等级，共十一级
    /// </summary>
    public int AISkillLevel;
    /// <summary>
    /// Sets how early or late a jump fires in WaitforOnceJump and WaitforTwiceJump; Update rewrites
    /// it each frame together with AISkillLevel.
    /// </summary>
    public int JumpLevel;
    
    /// <summary>
    /// Rolled in Start; in IdleCheck each unit adds 0.1 to the chance of a quick follow-up jump.
    /// </summary>
    public int actionLevel;
    private Character character;
    private CharacterAttribute characterAttribute;
    private CharacterController characterController;
    private TomatoTools tomatoTools;
    private int skillID;
    private int rank;
    private bool isHaveSkill;
    private bool groundedLastFrame;
    private bool isStartRun;
    private bool isFinish;
    private bool isMountReady;
    /// <summary>
    /// Any ray reaction sets this to Silent, and Update then stops the idle jump loop and moves it
    /// to Null.
    /// </summary>
    private AIState aiState;
    private Vector3 positionLastFrame;
    /// <summary>
    /// Seconds the position has stayed exactly the same; after one second Update forces a jump.
    /// </summary>
    private float stayTime;
    /// <summary>
    /// Last obstacle handled by the right ray, so the same object is not acted on every frame;
    /// cleared after a jump in WaitforOnceJump and on death.
    /// </summary>
    private Transform rightTarget;
    private Transform downTarget;

    /// <summary>
    /// Star count period that triggers the mount release in Update.
    /// </summary>
    private int starNeed;
    private Transform mainCharacter;
    public AIKinds aiKind;
    /// <summary>
    /// Seconds the Difficult kind expects to spend over mapLenth, which sets its target pace.
    /// </summary>
    public float estimatedTime = 90;

    private float initialVelocity;
    private float initialTime;
    private float initialPosition;
    private float mapLenth;

    /// <summary>
    /// Random variant that picks the skill table Update uses when slightly behind the main player.
    /// </summary>
    private int AIKind_1;
   
    void Start()
    {
        character = GetComponent<Character>();
        characterAttribute = GetComponent<CharacterAttribute>();
        characterController = GetComponent<CharacterController>();
        tomatoTools = new TomatoTools();
        // Every handler added here is removed in OnDestroy.
        character.CharacterDeath += DeathEvent;
        character.ReviveEvent += ReviveEvent;
        GameManager.intance.StartRun += StartRun;
        CharacterAttributeOfMainPlayer.MainPlayerBetter += MainPlayerBetter;
        CharacterAttributeOfMainPlayer.MainPlayerKillMuch += MianPlayerKillMuch;
        CharacterAttributeOfMainPlayer.MainPlayerRestore += MainPlayerRestore;
        GameControl.onDisableConnect += OnDisableConnect;
        mainCharacter = CharacterAttributeOfMainPlayer.instance.mainPlayer;
        isMountReady = false;
        isStartRun = false;
        isFinish = false;
        groundedLastFrame = true;
        aiState = AIState.Silent;
        positionLastFrame = Vector3.zero;
        stayTime = 0;
        // Base speed that every speed change in Update is offset from.
        initialVelocity = characterAttribute.velocity;

        mapLenth = CheckPointManager.intance.mapLength + 50f;
      
        aiKind = (AIKinds)tomatoTools.GetIntRandom(1,4);
      
        aiKind =AIKinds.Interactive;

        AIKind_1=tomatoTools.GetIntRandom(1,4);

       
        actionLevel = tomatoTools.GetIntRandom(0, 11);
        
        // Both bounds drop by 2 per skill level; with AISkillLevel 5 the period is drawn between
        // 70 and 100.
        starNeed = GetIntRandom(80-AISkillLevel*2,110-AISkillLevel*2);
    }
    private void OnDisableConnect()
    {
        character.OnDisableConnect();
    }
    private void StartRun()
    {
        isStartRun = true;
        // Time and x recorded here are the origin of the Difficult pace check.
        initialTime = Time.time;
        initialPosition = transform.position.x;
        // Started by name so that Update's StopCoroutine("IdleCheck") can stop it.
        StartCoroutine("IdleCheck",GetFloatRandom(1f,2f));
        
    }
    /// <summary>
    /// Jumps at random intervals until an obstacle is seen; the second jump either comes quickly,
    /// so it becomes a double jump in the air, or after a longer pause.
    /// </summary>
    IEnumerator IdleCheck(float t)
    {
        yield return new WaitForSeconds(t);
        Jump();
        // With actionLevel 3 the threshold is 0.7, so roughly three times in ten the quick
        // follow-up is chosen.
        if (GetFloatRandom(0f, 1f) > 1 - 0.1f * actionLevel)
        {
            yield return new WaitForSeconds(GetFloatRandom(0.2f, 0.4f));
            Jump();
        }
        else
        {
            yield return new WaitForSeconds(GetFloatRandom(1f, 1.8f));
            Jump();
        }
        // Restarts itself by name, so the loop runs until stopped.
        StartCoroutine("IdleCheck",GetFloatRandom(1f,2f));
    }
    private int GetIntRandom(int x, int y)
    {
        return tomatoTools.GetIntRandom(x, y);
    }

    private float GetFloatRandom(float x, float y)
    {
        return tomatoTools.GetFloatRandom(x, y);
    }

    void Update()
    {
        bool groundedCurrentFrame = characterController.isGrounded;
        Vector3 positionCurrentFrame = transform.position;

        if (!isFinish && isStartRun)
        {
            // The right ray runs on the ground or while falling, and the down ray only while
            // airborne.
            if (groundedCurrentFrame || characterController.velocity.y < 0)
            {
                RayRightCreat();
            }
            if (!groundedCurrentFrame)
            {
                RayDownCreat();
            }
            if (aiState == AIState.Silent)
            {
                // Once any obstacle reaction has happened, idle jumping stays off until StartRun
                // starts it again.
                StopCoroutine("IdleCheck");
                aiState = AIState.Null;
            }
            // Uses the main player's star count; with starNeed 90, 89 stars makes 90 % 90 equal 0.
            // The flag keeps this from firing again on later frames while the count is unchanged.
            if ((CharacterAttributeOfMainPlayer.instance.starGet + 1) % starNeed == 0 && !isMountReady)
            {
                StartCoroutine("PetRelease");
                isMountReady = true;
            }
            if ((CharacterAttributeOfMainPlayer.instance.starGet + 1) % starNeed == 10 && !isMountReady)
            {
                isMountReady = false;
            }
            // Exact equality means the character did not move at all this frame, for example when
            // blocked.
            if (positionLastFrame == positionCurrentFrame)
            {
                stayTime += Time.deltaTime;
                if (stayTime >= 1)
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

        if (aiKind == AIKinds.Interactive)
        {
            if (aiState != AIState.Lively)
            {
                // Positive d means this runner is ahead of the main player.
                float d = transform.position.x - mainCharacter.position.x;
                if (d > -30 && d < 30)
                {
                    // Behind by 20 (d = -20) gives speed +0.6, AISkillLevel (int)9.17 = 9 and
                    // JumpLevel (int)8.33 = 8; ahead by 20 gives -0.6, 5 and 1.
                    character.characterConstantVelocity = -0.03f * d + initialVelocity;
                    AISkillLevel = (int)(d / 6 * -0.5f + 7.5f);
                    JumpLevel = (int)(-(d / 6) + 5);
                    
                }
                else if (d < -30)
                {
                    // Far behind, it runs at the fastest offset with full levels to catch up.
                    character.characterConstantVelocity = 0.9f+initialVelocity;
                    AISkillLevel = 10;
                    JumpLevel = 10;
                }
                else if (d > 20)
                {
                    // Only reached for d of 30 or more; d of exactly -30 matches no branch, so the
                    // values from the last frame stay.
                    character.characterConstantVelocity = -0.9f+initialVelocity;
                    AISkillLevel = 5;
                    JumpLevel = 0;
                }


                // Values of d not covered below leave skillID as it was.
                if (d < -20)
                {
                    skillID = 2;
                }
                
                else if ((d < 0 && d > -10))
                {
                    if(AIKind_1==2)
                    {
                        if(characterAttribute.roleLevel<10)
                        {
                            // GetSkill picks one of the four values by the character's role.
                            skillID =GetSkill(4,4,4,4);
                        }
                        else
                        {
                            skillID =GetSkill(4,4,4,5);
                        }
                            
                    }
                    else if(AIKind_1==3)
                    {
                        if (characterAttribute.roleLevel < 10)
                        {
                            skillID = GetSkill(1, 1, 3, 1);
                        }
                        else
                        {
                            skillID = GetSkill(5, 5, 4, 4);
                        } 
                        
                    }
                }
                
            }
           
        }
        else if (aiKind == AIKinds.Difficult)
        {
            float aiToMain =transform.position.x - initialPosition;
            // Expected distance at a steady pace; with mapLenth 1000 and estimatedTime 90 it grows
            // about 11.1 per second, so it is 100 after 9 seconds.
            float disToMain = mapLenth / estimatedTime * (Time.time- initialTime);
            float d=aiToMain-disToMain;
            if (d <= 15 && d >= -15)
            {
                // d = -15 gives +0.6, matching the far-behind branch, and AISkillLevel 10; d = 15
                // gives -0.6 and 5.
                character.characterConstantVelocity = -0.04f * d + initialVelocity;
                AISkillLevel = (int)(d / 3 * -0.5f + 7.5f);
                JumpLevel = (int)(-(d / 3) * -0.5f + 7.5f);
            }
            else if (d < -15)
            {
                character.characterConstantVelocity = 0.6f+initialVelocity;
                AISkillLevel = 10;
                JumpLevel = 10;
            }
            else if (d > 15)
            {
                character.characterConstantVelocity = -0.6f+initialVelocity;
                AISkillLevel = 5;
                JumpLevel = 5;
            }
            if(d<0)
            {
                skillID = 2;
            }
        }

        groundedLastFrame = groundedCurrentFrame;
    }
    /// <summary>
    /// Returns a, b, c or d for the roles Dust, Ninja, MonkeyKing and Chip, in that order, and 0
    /// for any other role.
    /// </summary>
    private int GetSkill(int a,int b,int c,int d)
    {
        int skillcodeValue = 0;
        switch (characterAttribute.roleID)
        {
            case BaseCharacterID.Dust:
                skillcodeValue = a;
                break;
            case BaseCharacterID.Ninja:
                skillcodeValue = b;
                break;
            case BaseCharacterID.MonkeyKing:
                skillcodeValue = c;
                break;
            case BaseCharacterID.Chip:
                skillcodeValue = d;
                break;
        }
        
        return skillcodeValue;
    }
    
    private void DeathEvent()
    {
        // Stopping the pending jumps and clearing both targets lets the same obstacles trigger
        // again after revive; isStartRun pauses the Update logic meanwhile.
        StopCoroutine("WaitforOnceJump");
        StopCoroutine("WaitforTwiceJump");
        rightTarget = null;
        downTarget = null;
        isStartRun = false;
    }
    private void ReviveEvent()
    {
        isStartRun = true;
    }
    private void MainPlayerBetter()
    {
    }
    private void MianPlayerKillMuch() 
    { 
    }
    private void MainPlayerRestore()
    { 
    }
    private void RayRightCreat()
    {
        // The ray starts slightly behind and above the pivot and only sees layers 9 and 14.
        Ray rightray = new Ray(transform.position+ new Vector3(-0.07f, 0.2f, 0), Vector3.right);
        RaycastHit hit;
        LayerMask mask = (1 << 9) | (1 << 14);
		if (Physics.Raycast(rightray,out hit,2.6f,mask))
        {
            // Hazard tags get a skill-based chance to jump; the target is recorded either way, so
            // a failed roll is not retried for that object.
            if (hit.collider.CompareTag("AIJump_0") && hit.collider.transform != rightTarget)
            {
                aiState = AIState.Silent;
                JumpOnceChance(hit.collider.transform);
            }
           else if (hit.collider.CompareTag("nail") && hit.collider.transform != rightTarget)
            {
                aiState = AIState.Silent;
                JumpOnceChance(hit.collider.transform);
            }
            else if (hit.collider.CompareTag("wool") && hit.collider.transform != rightTarget)
            {
                aiState = AIState.Silent;
                JumpOnceChance(hit.collider.transform);
            }
            else if (hit.collider.CompareTag("shit") && hit.collider.transform != rightTarget)
            {
                aiState = AIState.Silent;
                JumpOnceChance(hit.collider.transform);
            }
            else if (hit.collider.CompareTag("nut") && hit.collider.transform != rightTarget)
            {
                aiState = AIState.Silent;
                JumpOnceChance(hit.collider.transform);
            }
            else if (hit.collider.CompareTag("mine") && hit.collider.transform != rightTarget)
            {
                aiState = AIState.Silent;
                JumpOnceChance(hit.collider.transform);
            }
            else if (hit.collider.CompareTag("glue") && hit.collider.transform != rightTarget)
            {
                aiState = AIState.Silent;
                JumpOnceChance(hit.collider.transform);
            }
            else if (hit.collider.CompareTag("badEgg") && hit.collider.transform != rightTarget)
            {
                aiState = AIState.Silent;
                JumpOnceChance(hit.collider.transform);
            }
            else if (hit.collider.CompareTag("AIJump_-1") && hit.collider.transform != rightTarget)
            {
                aiState = AIState.Silent;
                // Uses the inverse odds: a higher AISkillLevel makes this jump less likely.
                JumpOnce(hit.collider.transform);
            }
            else if (hit.collider.CompareTag("AIJump_1"))
            {
                aiState = AIState.Silent;
                if (rightTarget != hit.collider.transform)
                {
                    rightTarget = hit.collider.transform;
                    StartCoroutine("WaitforOnceJump", rightTarget.tag);
                }
            }
        }
    }
    /// <summary>
    /// Same idea as RayRightCreat but looking down while airborne, so hits lead to double jumps.
    /// </summary>
    private void RayDownCreat()
    {
        Ray downRay = new Ray(transform.position+ new Vector3(-0.07f, 0.2f, 0), Vector3.down);
        RaycastHit hit;
        LayerMask mask = (1 << 9) | (1 << 14);
		if (Physics.Raycast(downRay,out hit,1.3f,mask))
        {
            if (hit.collider.CompareTag("nail") && hit.collider.transform != downTarget)
            {
                aiState = AIState.Silent;
                JumpTwiceChance(hit.collider.transform);
            }
           else if (hit.collider.CompareTag("AIJump_00") && hit.collider.transform != downTarget)
            {
                aiState = AIState.Silent;
                JumpTwiceChance(hit.collider.transform);
            }
            else if (hit.collider.CompareTag("wool") && hit.collider.transform != downTarget)
            {
                aiState = AIState.Silent;
                JumpTwiceChance(hit.collider.transform);
            }
            else if (hit.collider.CompareTag("shit") && hit.collider.transform != downTarget)
            {
                aiState = AIState.Silent;
                JumpTwiceChance(hit.collider.transform);
            }
            else if (hit.collider.CompareTag("nut") && hit.collider.transform != downTarget)
            {
                aiState = AIState.Silent;
                JumpTwiceChance(hit.collider.transform);
            }
            else if (hit.collider.CompareTag("mine") && hit.collider.transform != downTarget)
            {
                aiState = AIState.Silent;
                JumpTwiceChance(hit.collider.transform);
            }
            else if (hit.collider.CompareTag("glue") && hit.collider.transform != downTarget)
            {
                aiState = AIState.Silent;
                JumpTwiceChance(hit.collider.transform);
            }
            else if (hit.collider.CompareTag("badEgg") && hit.collider.transform != downTarget)
            {
                aiState = AIState.Silent;
                JumpTwiceChance(hit.collider.transform);
            }
            else if (hit.collider.CompareTag("AIJump_11") && hit.collider.transform != downTarget)
            {
                // Always schedules the jump; other tags go through JumpTwiceChance.
                downTarget = hit.collider.transform;
                aiState = AIState.Silent;
                StartCoroutine("WaitforTwiceJump", downTarget.tag);
            }
        }
    }
    /// <summary>
    /// Distance to the first hit if it carries the given tag; a miss or another tag reports the 2.5
    /// maximum.
    /// </summary>
    private float RayRight(string name)
    {
        Ray rightray = new Ray(transform.position + new Vector3(-0.07f, 0.2f, 0), Vector3.right);
        RaycastHit hit;
        LayerMask mask = (1 << 9) | (1 << 14);
        if (Physics.Raycast(rightray, out hit, 2.5f, mask))
        {
            if (hit.collider.CompareTag(name))
            {
                return hit.distance;
            }
        }
        return 2.5f;
    }
    /// <summary>
    /// Downward version of RayRight with a 1.5 range and default.
    /// </summary>
    private float RayDown(string name)
    {
        Ray downRay = new Ray(transform.position+ new Vector3(-0.07f, 0.2f, 0), Vector3.down);
        RaycastHit hit;
        LayerMask mask = (1 << 9) | (1 << 14);
		if (Physics.Raycast(downRay,out hit,1.5f,mask))
        {
            if (hit.collider.CompareTag(name))
            {
                return hit.distance;
            }
        }
        return 1.5f;
    }
    private void JumpOnceChance(Transform value)
    {
        float chance = GetFloatRandom(0, 1);
        // AISkillLevel 7 gives 0.85, so about 85 percent; level 10 or more always jumps.
        if (chance < 0.5f + AISkillLevel * 0.05f)
        {
            StartCoroutine("WaitforOnceJump", value.tag);
        }
        rightTarget = value;
    }
    private void JumpOnce(Transform value)
    {
        float chance =  GetFloatRandom(0, 1);
        // AISkillLevel 7 jumps only when the roll exceeds 0.85, about 15 percent.
        if (chance > 0.5f + AISkillLevel * 0.05f)
        {
            StartCoroutine("WaitforOnceJump", value.tag);
        }
        rightTarget = value;
    }
    private IEnumerator WaitforOnceJump(string name)
    {
        // A higher JumpLevel narrows the window; JumpLevel 5 draws between 0.45 and 1.9, JumpLevel
        // 10 between 0.9 and 1.3.
        float distance = GetFloatRandom(0.09f*JumpLevel, 2.5f- 0.12f * JumpLevel);
        float distanceCurrent = RayRight(name);
        while(distanceCurrent > distance)
        {
            // Yielding a plain value waits one frame, so the distance is checked each frame.
            yield return 1;
            distanceCurrent = RayRight(name);
        }
        yield return 0;
        Jump();
        yield return 2;
        // Clearing the target after the jump allows the same object to be handled again.
        rightTarget = null;
    }

    private void JumpTwiceChance(Transform value)
    {
        float chance =GetFloatRandom(0, 1);
        if (chance < 0.5f + AISkillLevel * 0.05f)
        {
            StartCoroutine("WaitforTwiceJump", value.tag);
        }
        downTarget = value;
    }

    private IEnumerator WaitforTwiceJump(string name)
    {
        // JumpLevel 5 draws between 0.3 and 1.2 below the ray origin.
        float distance = GetFloatRandom(0.06f*JumpLevel, 1.5f- 0.06f * JumpLevel);
        float distanceCurrent = RayDown(name);
        while (distanceCurrent > distance)
        {
            yield return 1;
            distanceCurrent = RayDown(name);
        }
        yield return 0;
        Jump();
    }

    /// <summary>
    /// On the ground this jumps; in the air it asks the character for a double jump.
    /// </summary>
    private void Jump()
    {
        if (characterController.isGrounded)
        {
            character.JumpOnce(0);
        }
        else
        {
            character.JumpTwice();
        }
    }
    private IEnumerator PetRelease()
    {
        // AISkillLevel 10 waits 1 to 3 seconds, level 0 waits 2 to 6.
        yield return new WaitForSeconds(GetFloatRandom(2-0.1f*AISkillLevel, 6-0.3f*AISkillLevel));
        StartCoroutine("WaitMount");
    }
    /// <summary>
    /// Retries every 0.1 seconds, starting itself again by name, until ReleaseMount succeeds.
    /// </summary>
    private IEnumerator WaitMount()
    {
        bool attackFlag = false;
        if (character.ReleaseMount(out attackFlag) == false)
        {
            yield return new WaitForSeconds(0.1f);
            StartCoroutine("WaitMount");
        }
        else
        {
            yield return 1;
        }
    }
    private IEnumerator SkillReleaseDelay(float t)
    {
        yield return new WaitForSeconds(t);
        StartCoroutine("SkillRelease");
    }
   
    /// <summary>
    /// Reads skillID at each attempt, so the latest choice from Update is used; success clears
    /// isHaveSkill so another prop box can arm a skill.
    /// </summary>
    private IEnumerator SkillRelease()
    {
        if (!isFinish)
        {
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
            yield return 0;    
            StopCoroutine("SkillRelease");
        }
    }

    void OnTriggerEnter(Collider collision)
    {
        // Only one skill can be pending; the two guide prop boxes are excluded.
        if (collision.gameObject.CompareTag("propBox") && !collision.gameObject.name.Equals("prop_guide") && !collision.gameObject.name.Equals("prop_guide_1") && isHaveSkill == false)
        {
            isHaveSkill = true;
            StartCoroutine("SkillReleaseDelay", GetFloatRandom(2, 5));
        }
        if (collision.gameObject.CompareTag("Finish"))
        {
            isFinish = true;
            // Stopping all coroutines ends idle jumps, pending jumps and skill retries before the
            // rank is taken.
            StopAllCoroutines();
            rank = CharacterMessage.intance.GetRank(transform);
            character.GetRank(rank);
        }
        // In guide mode a trigger named Mount with this tag starts the mount release directly.
        if (GlobalData.gameModeType == GameModeType.Guide && collision.CompareTag("AIJump_0") &&collision.name =="Mount")
        {
           StartCoroutine ("WaitMount");
        }
    }
    void OnTriggerStay(Collider collision)
    {
        // Catches the finish when the runner is already inside the trigger; isFinish keeps the
        // rank from being taken twice.
        if (collision.gameObject.CompareTag("Finish") && !isFinish)
        {
            isFinish = true;
            StopAllCoroutines();
            rank = CharacterMessage.intance.GetRank(transform);
            character.GetRank(rank);
        }
    }
    private void OnDestroy()
    {
        character.CharacterDeath -= DeathEvent;
        character.ReviveEvent -= ReviveEvent;
        GameManager.intance.StartRun -= StartRun;
        CharacterAttributeOfMainPlayer.MainPlayerBetter -= MainPlayerBetter;
        CharacterAttributeOfMainPlayer.MainPlayerKillMuch -= MianPlayerKillMuch;
        CharacterAttributeOfMainPlayer.MainPlayerRestore -= MainPlayerRestore;
        GameControl.onDisableConnect-=OnDisableConnect;
    }
}
