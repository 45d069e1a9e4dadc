/*
 * Connects one character GameObject to server events. It chooses between local-player control,
 * remote-player control and a shared Character component, depending on which of them are attached.
 * Components and the player account are cached in Start, and StartRun from GameManager is followed
 * only while the object is enabled. Jump timings for remote players get half of the measured
 * round-trip time added. Death, rebirth, finish and act events go to Character.
 */
using System;
using UnityEngine;
using KBEngine;

public class PlayerEntity : MonoBehaviour
{
    /// <summary>
    /// Target position from the server, set by GameSystem.update_position.
    /// </summary>
    public Vector3 netPos = Vector3.zero;
    public Vector3 netVec = Vector3.zero;
    protected Vector3 curPos = Vector3.zero;
    protected float sqrDistance;

    CharacterControlOfMianPlayer mainPlayer;
    CharacterControlOfServerPlayer serverCharacter;
    Character character;

    Account account;
    Transform mTransform;

    bool isStartGame = false;
    public bool isGround = false;
    public bool isPlayer = false;

    int mPosSyncCounter = 0;//位置同步计数
    int mPosSyncRank = 50;//位置同步间隔

    #region 监听

    void OnEnable()
    {
        // Subscribing in OnEnable and removing in OnDisable keeps a disabled or destroyed object
        // off GameManager's StartRun list.
        GameManager.intance.StartRun += StartRun;
    }

    void OnDisable()
    {
        GameManager.intance.StartRun -= StartRun;
    }

    #endregion

    #region 监听回调

    void StartRun()
    {
        isStartGame = true;
    }

    #endregion

    // Use this for initialization
    void Start()
    {
        mainPlayer = GetComponent<CharacterControlOfMianPlayer>();
        serverCharacter = GetComponent<CharacterControlOfServerPlayer>();
        character = GetComponent<Character>();
        account = (Account)KBEngineApp.app.player();
        mTransform = transform;
    }

    void NetMoveing()
    {
        curPos = mTransform.position;
        // Copying the current z into netPos limits the distance to x and y. For example, cur
        // (3,4,10) and net (0,0,2) become net (0,0,10), giving a sqrDistance of 25.
        netPos.z = curPos.z;

        sqrDistance = (curPos - netPos).sqrMagnitude;
    }

    /// <summary>
    /// 使逻辑在前
    /// </summary>
    public void Jump(Vector3 pos, float time, int count)
    {
        if (mainPlayer != null)
        {
        }
        if (serverCharacter != null)
        {
            // Adds half the round trip, parsed from HUDFPS.TripTime. For example, "0.1" and time
            // 0.5 give 0.55. float.Parse throws if the text is not a number.
            serverCharacter.Jump(pos, float.Parse(HUDFPS.TripTime) / 2 + time, count);
        }
    }

    public void JumpFinish(Vector3 pos, float time)
    {
        if (serverCharacter != null)
        {
            serverCharacter.JumpFinish(pos, float.Parse(HUDFPS.TripTime) / 2 + time);
        }
    }

    public void ReleaseSkill(int skillID)
    {
        // isPlayer selects the path: the local controller's OnSkillRelase, or the remote
        // controller's ReleaseSkill.
        if (isPlayer)
        {
            if (mainPlayer != null)
            {
                mainPlayer.OnSkillRelase(skillID);
            }
        }
        else
        {
            if (serverCharacter != null)
            {
                serverCharacter.ReleaseSkill(skillID);
            }
        }
    }

    public void ReleasePet()
    {
        // Both controllers are called when both are present; each call is skipped when its
        // component is missing.
        if (mainPlayer != null)
        {
            mainPlayer.OnPetRelease();
        }

        if (serverCharacter != null)
        {
            serverCharacter.ReleasePet();
        }
    }

    public void OnReBorn()
    {
        if (character != null)
        {
            character.OnReBorn();
        }
    }

    public void OnDeath(Vector3 pos, int deathstyle, Vector3 rebornPos, int objectID = 0, int sID = -1, int attackID = -1)
    {
        if (character != null)
        {
            Debuger.Log("Onlyid OnDeath :" + sID);
            // attackID is passed ahead of sID, the reverse of this method's own parameter order.
            character.OnDeath(pos, deathstyle, rebornPos, objectID, attackID, sID);
        }
    }

    public void OnFinishGame(int rank, Vector3 pos, Vector3 vec)
    {
        if (character != null)
        {
            character.GetRankMessage(rank, pos, vec);
        }
    }

    public void OnActEvent(Vector3 pos, int hs, float num, float num_Copy, int onlyID, Int64 id)
    {
        if (character != null)
        {
            character.ActEvent(pos, hs, num, num_Copy, onlyID, id);
        }
    }
}
