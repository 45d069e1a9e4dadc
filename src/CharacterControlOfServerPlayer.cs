/*
 * Replays a racer's jumps, skills and mount releases from outside calls and corrects its position
 * after a jump using recent frames. Update keeps a rolling buffer of the last 20 frame times and
 * positions. JumpFinish walks that buffer backward to find where the character was a given delay
 * ago. Skill and mount requests run as coroutines that retry every 0.1 s until Character accepts
 * them, and reaching the finish stops them all. Start subscribes to Character, GameManager and
 * GameControl events; OnDisable and OnDestroy remove those handlers. A disconnect moves the object
 * aside and deactivates it, which also triggers OnDisable.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using KBEngine;
using DG.Tweening;

public class CharacterControlOfServerPlayer : MonoBehaviour
{
    /// <summary>
    /// One sample per frame: that frame's Time.deltaTime in seconds and the transform position read
    /// in Update.
    /// </summary>
    public struct LastRecord
    {
        public float lastFrameTime;
        public Vector3 lastFramePos;
    }
    Character character;
    CharacterAttribute characterAttribute;
    CharacterController characterController;//角色的控制器组件

    bool groundedLastFrame=false;//地面的标记，角色在地面上时为真
    Vector3 positionLastFrame;//角色上一帧的位置
    /// <summary>
    /// Always holds 20 entries: Start adds 20 zero samples, and each Update removes index 0 and
    /// appends one, so index 0 is the oldest sample and the last index is the newest.
    /// </summary>
    public List<LastRecord> lastRecords = new List<LastRecord>();//记录角色的位置和时间
    int rank;                                   //纪录排名，离线用
    /// <summary>
    /// Set by EndRun or by touching a Finish trigger, and never cleared here; once true,
    /// SkillRelease stops retrying.
    /// </summary>
    private bool isFinish = false;
    private Transform mTransform;
    private bool doubleJumpEnable = false;

    //初始化
    private void OnEnable()
    {
    }
    /// <summary>
    /// The buffer must be filled before the first Update, because Update calls RemoveAt(0), which
    /// would throw on an empty list.
    /// </summary>
    void Start () {
		//初始化角色的位置和时间
		for (int i=0; i < 20; i++)
		{
			LastRecord lastRecord = new LastRecord();
			lastRecord.lastFrameTime = 0;
			lastRecord.lastFramePos = Vector3.zero;
			lastRecords.Add(lastRecord);
		}


        character = GetComponent<Character>();
        characterAttribute = GetComponent<CharacterAttribute>();
        characterController = GetComponent<CharacterController>();

        // Every subscription made here is removed again in OnDisable and OnDestroy, so a
        // deactivated or destroyed object stops receiving these events.
        character.CharacterDeath += DeathEvent;
        character.ReviveEvent += ReviveEvent;

        GameManager.intance.StartRun += StartRun;
        GameManager.intance.EndRun += EndRun;
        GameControl.onDisableConnect += OnDisableConnect;
        mTransform = transform;
        installEvents();
    }
    /// <summary>
    /// 监听事件
    /// </summary>
    public void installEvents() {
    }

    /// <summary>
    /// Acts only when plot matches this character's ID and the object is still active, so a
    /// repeated call after deactivation does not add the ID to GlobalData.network a second time.
    /// </summary>
    public void onLeaveRoom(int plot) {
        if (characterAttribute.characterID == plot)
        {
            if (this.gameObject.activeSelf)
            {
                GlobalData.network.Add(plot);
                OnDisableConnect();
            }
        }
        
    }

    /// <summary>
    /// Skipped once the race has ended. Otherwise the shared offline rank is decremented and the
    /// object is parked at Vector3.left times that rank, e.g. rank 3 becomes 2, giving (-2,0,0),
    /// before deactivating.
    /// </summary>
    private void OnDisableConnect()
    {
        if (!character.isEndRace)
        {
            ShowRoleRankInGame.instance.offLineRank--;
            gameObject.transform.position = Vector3.left * ShowRoleRankInGame.instance.offLineRank;
            CharacterMessage.intance.OnDisableConnect(this.transform);

            gameObject.SetActive(false);
        }
    }

    private void DeathEvent()
    {

    }

    private void ReviveEvent()
    {
    }
    private void StartRun()
    {
    }
    public void EndRun()
    {
        isFinish = true;
        StopAllCoroutines();
    }

    /// <summary>
    /// The coroutine is started by name so that StopCoroutine("SkillRelease") can address it later.
    /// </summary>
    public void ReleaseSkill(int skillID)
    {
        StartCoroutine("SkillRelease", skillID);
    }
    /// <summary>
    /// Each failed attempt waits 0.1 s and starts a fresh coroutine instead of looping, so retries
    /// continue until Character accepts the skill, isFinish becomes true, or StopAllCoroutines
    /// runs.
    /// </summary>
    IEnumerator SkillRelease(int skillID)
    {
        if (!isFinish)
        {
            if (character.ReleaseSkill(skillID, 1))
            {
                yield return 1;
            }
            else
            {
                yield return new WaitForSeconds(0.1f);
                StartCoroutine("SkillRelease", skillID);
            }
        }
        else
        {
            yield return 0;
            // Stopping by name ends every SkillRelease coroutine on this behaviour, including
            // retries for other skills.
            StopCoroutine("SkillRelease");
        }
    }

    public void ReleasePet()
    {
        StartCoroutine("WaitMount");
    }

    /// <summary>
    /// Retries every 0.1 s like SkillRelease, but without an isFinish check, so only success or
    /// StopAllCoroutines ends the chain.
    /// </summary>
    IEnumerator WaitMount() {
        bool attackFlag = false;
        if (!character.ReleaseMount(out attackFlag))
        {
            yield return new WaitForSeconds(0.1f);
            StartCoroutine("WaitMount");
        }
        else {
            yield return 1;
        }
    }

    private void OnTriggerEnter(Collider collision)
    {
        if (collision.gameObject.CompareTag("Finish"))
        {
            isFinish = true;
            StopAllCoroutines();
        }
    }

    /// <summary>
    /// Covers a collider that is already overlapping the finish; the !isFinish guard makes it act
    /// only once.
    /// </summary>
    private void OnTriggerStay(Collider collision)
    {
        if (collision.gameObject.CompareTag("Finish") && !isFinish)
        {
            isFinish = true;
            StopAllCoroutines();
        }
    }


    /// <summary>
    /// Step 1 makes a single jump with argument 0, step 2 a double jump, and any other value does
    /// nothing.
    /// </summary>
    public void Jump(Vector3 pos, float delayTime, int jumpStep)
    {
        if (jumpStep == 1)
        {
            character.JumpOnce(0);
        }
        else if (jumpStep == 2)
        {
            character.JumpTwice();
        }
    }

    public void Jump(int jumpStep)
    {
        if (jumpStep == 1)
        {
            character.JumpOnce(0);
        }
        else if (jumpStep == 2)
        {
            character.JumpTwice();
        }
    }

    /// <summary>
    /// delayTime is in milliseconds and is capped at 300. It is spent backward over frames: with
    /// 16.7 ms frames and a 50 ms delay, i=19 leaves 33.3, i=18 leaves 16.6 and i=17 goes negative,
    /// so frameNumber is 17. If 20 frames do not cover the delay, frameNumber stays 0.
    /// </summary>
    public void JumpFinish(Vector3 pos, float delayTime)
    {
        Debuger.Log("delayTime : " + delayTime);
        Debuger.Log("origin Pos : " + transform.position + "; nowPos : " + pos);

        if (delayTime >= 300)
        {
            delayTime = 300;
        }
        int frameNumber = 0;
        for (int i = lastRecords.Count - 1; i >= 0; i--)
        {
            delayTime = delayTime - (lastRecords[i].lastFrameTime * 1000);
            if (delayTime <= 0)
            {
                frameNumber = i;
                break;
            }
        }
        UnityEngine.Debug.Log("frameNumber : " + frameNumber);
        Debuger.Log("origin Pos : " + transform.position + "; frameNumber Pos : " + lastRecords[frameNumber].lastFramePos);
        float difPos = 0;
        difPos = lastRecords[lastRecords.Count - 1].lastFramePos.x - lastRecords[frameNumber].lastFramePos.x;
        difPos = 0;

        //用过去的位置修正高度
        if (frameNumber == 0)
        {
            // frameNumber 0 means the buffer could not reach back far enough, so the supplied pos
            // gives x and y.
            transform.position = new Vector3(pos.x + difPos, pos.y, transform.position.z);
        }
        else {
            // x and y are snapped to the buffered position and z is kept.
            transform.position = new Vector3(lastRecords[frameNumber].lastFramePos.x,lastRecords[frameNumber].lastFramePos.y, transform.position.z);
        }


    }


    void Update()
    {
        lastRecords.RemoveAt(0);
        LastRecord lastRecord;
        lastRecord = new LastRecord();
        lastRecord.lastFrameTime = Time.deltaTime;
        lastRecord.lastFramePos = transform.position;
        lastRecords.Add(lastRecord);
    }


    /// <summary>
    /// Deactivation in OnDisableConnect reaches this method too, so that path also drops all
    /// handlers and KBEngine out-event registrations.
    /// </summary>
    private void OnDisable()
    {
        character.CharacterDeath -= DeathEvent;
        character.ReviveEvent -= ReviveEvent;

        GameManager.intance.StartRun -= StartRun;
        GameManager.intance.EndRun -= EndRun;
        GameControl.onDisableConnect -= OnDisableConnect;

        KBEngine.Event.deregisterOut(this);
    }

    private void OnDestroy()
    {
        // Removing a handler that was already removed in OnDisable is a no-op for C# events, so
        // running both methods is harmless.
        character.CharacterDeath -= DeathEvent;
        character.ReviveEvent -= ReviveEvent;

        GameManager.intance.StartRun -= StartRun;
        GameControl.onDisableConnect -= OnDisableConnect;
        KBEngine.Event.deregisterOut(this);
    }
}
