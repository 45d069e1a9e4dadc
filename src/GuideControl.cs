/*
 * Lets a guide character be steered by hand instead of by rays. Start subscribes to game events
 * and fixes the speed at the character's base velocity, and Update only listens for the Z, X and C
 * keys when characterID is 2. The public Jump, PetRelease and SkillRelease methods can also be
 * called directly; mount and skill requests retry every 0.1 seconds until the character accepts
 * them, and EndRun or the Finish trigger stops those retries. isLoadOK records that Start has
 * finished, so OnDestroy only removes handlers that were added.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// AI类，应用于除玩家外的其他角色
/// </summary>
public class GuideControl : MonoBehaviour
{
    private Character character;
    private CharacterAttribute characterAttribute;
    private CharacterController characterController;
    private int skillID;
    private int rank;


    private bool isHaveSkill;

    private bool groundedLastFrame;
    private bool isStartRun;
    private bool isFinish;
    private bool isMountReady;
    private bool isLoadOK;

    private Vector3 positionLastFrame;

    private Transform mainCharacter;
    private float initialVelocity;

    public float averageSpeed = 0;
    public float rangeSpeed;
    public float fallMeetDistance;
    public float exceedMeetDistance;

    void Awake()
    {
        // Starts false so OnDestroy skips unsubscribing if the object is destroyed before Start
        // runs.
        isLoadOK = false;
    }
    void Start()
    {
        character = GetComponent<Character>();
        characterAttribute = GetComponent<CharacterAttribute>();
        characterController = GetComponent<CharacterController>();

        character.CharacterDeath += DeathEvent;
        character.ReviveEvent += ReviveEvent;
        GameManager.intance.StartRun += StartRun;
        // EndRun and ForceToEnd are subscribed here and unsubscribed in OnDestroy.
        GameManager.intance.EndRun += EndRun;
        GameManager.intance.ForceToEnd += EndRun;
        GameControl.onDisableConnect += OnDisableConnect;
        mainCharacter = CharacterAttributeOfMainPlayer.instance.mainPlayer;
        isMountReady = false;
        isStartRun = false;
        isFinish = false;
        
        groundedLastFrame = true;
        
        positionLastFrame = Vector3.zero;
        
        isLoadOK = true;

        mRunFinish = false;


        averageSpeed = characterAttribute.velocity;


        rangeSpeed = 0.5f;
        fallMeetDistance = 10;
        exceedMeetDistance = 15;
        skillID = 1;
        initialVelocity =averageSpeed;
       
        currentLevel = characterAttribute.roleLevel;

        
        // The speed is set once here; nothing in this class changes it later.
        character.characterConstantVelocity = initialVelocity;
    }
    private void OnDisableConnect()
    {
        character.OnDisableConnect();
    }
    private void StartRun()
    {
        isStartRun = true;
        // Clearing isFinish lets SkillRel work again on a new run after EndRun.
        isFinish = false;
    }

    static Vector3 rayOffset = new Vector3(-0.07f, 0.2f, 0);

    public void EndRun()
    {
        // Setting isFinish makes any SkillRel that is started later give up instead of retrying.
        isFinish = true;
        StopAllCoroutines();
    }
    bool mRunFinish;

    bool groundedCurrentFrame;
    Vector3 positionCurrentFrame;
    float d;
    float lastD;
    private int currentLevel;

    void Update()
    {
        groundedCurrentFrame = characterController.isGrounded;
        positionCurrentFrame = transform.position;
        d = transform.position.x - mainCharacter.position.x;
        lastD = d;
        groundedLastFrame = groundedCurrentFrame;
        // Only the character whose characterID is 2 takes keyboard input.
        if (characterAttribute.characterID == 2)
        {
            if (Input.GetKeyDown(KeyCode.Z))
                PetRelease();

    
            if (Input.GetKeyDown(KeyCode.X))
                Jump();
      
            if (Input.GetKeyDown(KeyCode.C))
                SkillRelease(1);
        }
    }
    #region 
    private void DeathEvent()
    {
        isStartRun = false;
    }
    private void ReviveEvent()
    {
        isStartRun = true;
    }

    /// <summary>
    /// Jumps on the ground, or asks for a double jump in the air.
    /// </summary>
    public void Jump()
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

    public void PetRelease()
    {
        StartCoroutine("WaitMount");
    }
    /// <summary>
    /// Retries every 0.1 seconds until ReleaseMount succeeds.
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
    public void SkillRelease(int id)
    {
        StartCoroutine ("SkillRel",id);
    }
    /// <summary>
    /// Retries with the same id every 0.1 seconds until ReleaseSkill accepts it; once isFinish is
    /// set, the call ends without trying.
    /// </summary>
    private IEnumerator SkillRel(int id)
    {
        Debug.Log("SkillRelease "+id);
        if (!isFinish)
        {
            if (character.ReleaseSkill(id, 1))
            {
                isHaveSkill = false;
                yield return 1;
            }
            else
            {
                yield return new WaitForSeconds(0.1f);
                StartCoroutine("SkillRel",id);
            }
        }
        else
        {
            yield return 1;
            StopCoroutine("SkillRel");
        }
    }
    #endregion

    void OnTriggerEnter(Collider collision)
    {
        if (collision.gameObject.CompareTag("Finish"))
        {
            // Stops the running retries before the rank is taken.
            isFinish = true;
            StopAllCoroutines();
            rank = CharacterMessage.intance.GetRank(transform);
            character.GetRank(rank);
        }

    }

    void OnTriggerStay(Collider collision)
    {
       
        // Catches the finish when already inside the trigger; isFinish keeps the rank from being
        // taken twice.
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
