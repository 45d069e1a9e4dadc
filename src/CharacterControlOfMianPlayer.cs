/*
 * Drives the local player's race character: it picks up prop boxes, stars and the finish line by
 * trigger, turns button events from CharacterMainPlayrtInputAndOutput into jumps, skill casts and
 * pet releases, and tracks pet energy. Start subscribes to the input, game manager and character
 * events that OnDestroy removes again, so those singletons and components must exist when Start
 * runs. In PVPNormal and PVPLadder modes, jumps and skills send KBEngine requests, and pet
 * releases outside Practice and Guide do too; the public OnJump, OnSkillRelase and OnPetRelease
 * methods carry out those actions when called from outside. Two skill slots are kept, each with
 * its own skill ID, held flag and request flag.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using System;

public class CharacterControlOfMianPlayer : MonoBehaviour
{

    private Character character;
    private CharacterAttribute characterAttribute;
    /// <summary>
    /// Its isGrounded value decides in Jump between a single and a double jump.
    /// </summary>
    private CharacterController characterController;

    /// <summary>
    /// Slot (1 or 2) whose skill OnSkillRelase casts; SkillRelease sets it when a request goes out
    /// and OnSkillRelase sets it from a matching reply, otherwise it keeps its last value.
    /// </summary>
    private int btnID;
    /// <summary>
    /// skillID is the skill held in slot 1 and _SkillID the one in slot 2; the random pick in
    /// SkillChoose fills both from GetSkillChance.
    /// </summary>
    private int skillID;
    private int _SkillID;

    /// <summary>
    /// Pet energy target read once in Start from starMountNeed; each increment of starNumbers stops
    /// at this cap.
    /// </summary>
    private int maxStarNumbers;
    private int starNumbers;
    private int rank;

    /// <summary>
    /// voice counts stars since the last sound change; on every second star it goes back to 0 and
    /// soundNum draws a new clip number from 1 to 6.
    /// </summary>
    private int voice;
    private int soundNum;

    /// <summary>
    /// Whether slot 1 (isHaveSkill) or slot 2 (_IsHaveSkill) holds a skill; the random pick fills
    /// slot 2 only while slot 1 is held.
    /// </summary>
    private bool isHaveSkill;
    private bool _IsHaveSkill;

    /// <summary>
    /// isRacing is set by StartRace and ReBornEvent and cleared on death; isFinish is set once at
    /// the finish line. Jump, SkillRelease and WaitReleaseMount act only while racing and not
    /// finished.
    /// </summary>
    private bool isRacing;
    private bool isFinish;

    /// <summary>
    /// Becomes true only at the end of Start, so OnDestroy removes the handlers only when they were
    /// added.
    /// </summary>
    private bool isLoadOK;

    private PropStarParticle StarParticle;
    private PropBoxParticle BoxParticle;

    public static CharacterControlOfMianPlayer instance;

    #region kbe
    private KBEngine.Account account;
    private Transform mainTransform;
    private TomatoTools tomato;
    #endregion

    /// <summary>
    /// Last box that gave a random skill; entering that same box again rolls nothing, while a
    /// different box does.
    /// </summary>
    private Transform currentPropBox;

    /// <summary>
    /// Set when a slot gets a skill from a box and cleared when its server request is sent; while
    /// set in online modes SkillRelease asks the server instead of casting locally.
    /// </summary>
    private bool requestEnable;
    private bool _RequestEnable;

    /// <summary>
    /// 请求释放技能
    /// </summary>
    private bool reqReleaseSkill1;
    /// <summary>
    /// Slot 2 twin of reqReleaseSkill1; each flag blocks a second server request for 0.5 s and is
    /// cleared by its ReturnSkill*Flag through Invoke.
    /// </summary>
    private bool reqReleaseSkill2;

    /// <summary>
    /// 是否有双技能
    /// </summary>
    private bool _SkillOpenEnable = true;

    void Awake()
    {
        // Set in Awake so other scripts can reach the player through instance before any Start
        // runs.
        instance = this;
        isLoadOK = false;
    }

    void Start()
    {
        //若是生存模式或单机排位赛，需要将角色移动与物理表现通过kbe记录
        if (GlobalData.gameModeType == GameModeType.PVPNormal || GlobalData.gameModeType == GameModeType.PVPLadder)
        {
            // Only online modes look up the KBEngine account; Jump sends requests only when both
            // account and mainTransform were found here.
            account = (KBEngine.Account)KBEngine.KBEngineApp.app.player();
            if (account != null)
            {
                mainTransform = ((GameObject)account.renderObj).transform;
            }
            else
            {
                mainTransform = null;
            }
        }

        tomato = new TomatoTools();
        // Puts the scene's audio listener on the local player.
        gameObject.AddComponent<AudioListener>();
        #region 获取脚本接口
        character = GetComponent<Character>();
        characterAttribute = GetComponent<CharacterAttribute>();
        characterController = GetComponent<CharacterController>();
        #endregion

        // Every handler added here is removed in OnDestroy.
        CharacterMainPlayrtInputAndOutput.intance.Jump += Jump;
        CharacterMainPlayrtInputAndOutput.intance.SkillRelease += SkillRelease;
        CharacterMainPlayrtInputAndOutput.intance.PetRelease += PetRelease;
        GameManager.intance.StartRun += StartRace;
        character.CharacterDeath += DeathEvent;
        character.ReviveEvent += ReBornEvent;
        GameControl.onDisableConnect += OnDisableConnect;
        character.MountCheck += MountCheck;

        #region 基础值设定
        isFinish = false;
        characterController.isTrigger = false;
        isHaveSkill = false;
        _IsHaveSkill = false;

        isRacing = false;

        requestEnable = false;
        _RequestEnable = false;
        #endregion
        isLoadOK = true;

        // Energy starts empty and fills toward this target.
        maxStarNumbers = CharacterAttributeOfMainPlayer.instance.starMountNeed;
        starNumbers = 0;

        #region 音效
        voice = 0;
        soundNum = 1;
        #endregion

        currentPropBox = null;
    }

    /// <summary>
    /// Handles the three pickup tags in turn: prop boxes grant skills, stars add pet energy, and
    /// the Finish tag ends the race for this player.
    /// </summary>
    void OnTriggerEnter(Collider collision)
    {
        #region 箱子拾取
        if (collision.gameObject.CompareTag("propBox"))
        {
            //开启新手技能
            if (collision.gameObject.name == "prop_guide")
            {
                // Tutorial boxes hand out fixed skills through NovicePractise instead of a random
                // roll, and skip the currentPropBox check.
                NovicePractise.intance.GetSkill(3, 13);
            }
            else if (collision.gameObject.name == "prop_guide_1")
            {
                NovicePractise.intance.GetSkill(6, 20);
            }
            else
            {
                //拾取箱子随机获得技能
                if (currentPropBox != collision.transform)
                {
                    // SkillChoose itself ignores the pick when both slots are full, but the box is
                    // still remembered here.
                    SkillChoose();
                    currentPropBox = collision.transform;
                }
            }

            // The sound, hiding and particle steps run on every box contact, including repeats of
            // the same box.
            SoundManager.intance.Play2DAudioClip(ResourceLoading.GetInstance().audioClip["GetProp"], 0.8f);

            // Hides the box by setting alpha to 0; a box without its own sprite is expected to
            // carry sprites on its first three children.
            if (collision.GetComponent<tk2dSprite>())
            {
                collision.GetComponent<tk2dSprite>().color = new Color(1f, 1f, 1f, 0f);
            }
            else
            {
                collision.transform.GetChild(0).GetComponent<tk2dSprite>().color = new Color(1f, 1f, 1f, 0f);
                collision.transform.GetChild(1).GetComponent<tk2dSprite>().color = new Color(1f, 1f, 1f, 0f);
                collision.transform.GetChild(2).GetComponent<tk2dSprite>().color = new Color(1f, 1f, 1f, 0f);
            }
            
            //拾取时候产生粒子
            AssembleModel.Instance.Spawner("PropBoxParticle",collision.transform.position,Quaternion.identity ,string.Empty, "prefabs");
        }
        #endregion

        #region 星星拾取
        if (collision.gameObject.CompareTag("star"))
        {
            //声音播放
            voice += 1;
            // Example: from voice 0 the first star plays the current clip; the second resets voice
            // to 0 and draws a new soundNum first, so the clip changes every two stars.
            // Random.Range with ints excludes 7, so keys run from GetStar1 to GetStar6.
            if (voice == 2)
            {
                voice = 0;
                soundNum = UnityEngine.Random.Range(1, 7);
            }
            SoundManager.intance.Play2DAudioClip(ResourceLoading.GetInstance().audioClip["GetStar"+soundNum.ToString()], 0.6f);
            //拾取时候产生粒子
            if (GlobalData.isOpenTX)
            {
                AssembleModel.Instance.Spawner("PropStarParticle", collision.transform.position, Quaternion.identity, string.Empty,"prefabs");
            }
           
            // Deactivating the star keeps it from triggering again.
            collision.gameObject.SetActive(false);

            // starGet and getStar count every star, even once the pet energy is full.
            CharacterAttributeOfMainPlayer.instance.starGet += 1;
            CharacterAttributeOfMainPlayer.instance.getStar++;
            // StarNumber enables the pet button when the count reaches the target.
            if (starNumbers < maxStarNumbers)
            {
                starNumbers += 1;

                UIPetEnergyProgress.instance.ProgressNum = starNumbers;

                CharacterMainPlayrtInputAndOutput.intance.StarNumber(starNumbers, maxStarNumbers, characterAttribute.mountID);

                //飞向UI上方的动画
                if (GlobalData.isOpenTX)
                {
                    Camera.main.GetComponent<CameraMove_zh>().GetStar(collision.transform.position);
                }
            }
        }
        #endregion

        #region 终点拾取
        // isFinish makes this block run once even if the finish trigger is entered again.
        if (collision.gameObject.CompareTag("Finish")&&!isFinish)
        {
            isFinish = true;

            // Ends any running skill retry or mount release coroutine.
            StopAllCoroutines();

            if (GlobalData.gameModeType == GameModeType.PVPNormal || GlobalData.gameModeType == GameModeType.PVPLadder)
            {
                // Online, the rank is reported with this player's dbid and mRunFinish marks the
                // run done; offline, the rank is worked out locally and the game is ended here.
                character.SetRankMessage((int)characterAttribute.dbid);
                CharacterAttributeOfMainPlayer.instance.mRunFinish = true;
            }
            else
            {
                rank = CharacterMessage.intance.GetRank(transform);
                CharacterAttributeOfMainPlayer.instance.rank = rank;
                character.GetRank(rank);
                GameManager.intance.OnEnd();
            }
        }
        #endregion
    }

    void Update()
    {
        #region PC端快捷键
        // Holding F3 adds a star every frame. It is not A, which the UI component reads as the
        // slot 1 skill shortcut.
        if (Input.GetKey(KeyCode.F3))
        {
            #region 声音播放
            // Same sound and counting steps as a star pickup, without particles, the fly-to-UI
            // effect or a star object.
            voice += 1;
            if (voice == 2)
            {
                voice = 0;
                soundNum = UnityEngine.Random.Range(1, 7);
            }

            SoundManager.intance.Play2DAudioClip(ResourceLoading.GetInstance().audioClip["GetStar" + soundNum.ToString()], 0.6f);

            CharacterAttributeOfMainPlayer.instance.starGet += 1;
            CharacterAttributeOfMainPlayer.instance.getStar++;
            if (starNumbers < maxStarNumbers)
            {
                starNumbers += 1;

                UIPetEnergyProgress.instance.ProgressNum = starNumbers;

                CharacterMainPlayrtInputAndOutput.intance.StarNumber(starNumbers, maxStarNumbers, characterAttribute.mountID);
            }
            #endregion
        }
        #endregion
    }

    /// <summary>
    /// 击杀玩家获得宠物能量
    /// </summary>
    /// <param name="getStarNum"></param>
    public void GetStarForKill(int getStarNum)
    {
        // starGet gets the full amount but energy is clamped. Example: target 10, current 8,
        // getStarNum 5 becomes 2, so starNumbers ends at 10 and the camera effect shows 2. At
        // exactly the target only starGet changes.
        CharacterAttributeOfMainPlayer.instance.starGet += getStarNum;

        // A count above the cap is pulled back to it without the camera effect or pet button
        // update.
        if (starNumbers > maxStarNumbers)
        {
            starNumbers = maxStarNumbers;
            UIPetEnergyProgress.instance.ProgressNum = starNumbers;
        }
        else if (starNumbers < maxStarNumbers)
        {
            if (starNumbers + getStarNum > maxStarNumbers)
            {
                getStarNum = maxStarNumbers - starNumbers;
            }
            starNumbers += getStarNum;

            UIPetEnergyProgress.instance.ProgressNum = starNumbers;

            CameraMove_zh.Instance.GetStarNumForKill(getStarNum);

            CharacterMainPlayrtInputAndOutput.intance.StarNumber(starNumbers, maxStarNumbers, characterAttribute.mountID);
        }
    }

    #region 断线重连
    void OnDisableConnect()
    {
        // Passes the connection-loss event from GameControl on to the character.
        character.OnDisableConnect();
    }
    #endregion

    /// <summary>
    /// 死亡处理
    /// </summary>
    void DeathEvent()
    {
        // While dead the skill and pet button colliders are off and a pending skill retry is
        // stopped; ReBornEvent turns the colliders back on.
        isRacing = false;
        CharacterMainPlayrtInputAndOutput.intance.skillBtn.collider.enabled = false;
        CharacterMainPlayrtInputAndOutput.intance.PetBtn.collider.enabled = false;

        GameManager.intance.sign.SetActive(false);
        StopCoroutine("WaitReleaseSkill");

        CharacterAttributeOfMainPlayer.instance.MainDeathEvent();
    }

    /// <summary>
    /// 重生
    /// </summary>
    void ReBornEvent()
    {
        CharacterMainPlayrtInputAndOutput.intance.skillBtn.collider.enabled = true;
        CharacterMainPlayrtInputAndOutput.intance.PetBtn.collider.enabled = true;
        GameManager.intance.sign.SetActive(true);
        isRacing = true;
        // A slot 1 skill kept through death gets its request flag re-armed, so the next press
        // online asks the server again.
        if (isHaveSkill)
        {
            requestEnable = true;
        }
    }

    void OnDestroy()
    {
        // Handlers were added only in Start, so nothing is removed if Start never finished.
        if (isLoadOK)
        {
            CharacterMainPlayrtInputAndOutput.intance.Jump -= Jump;
            CharacterMainPlayrtInputAndOutput.intance.SkillRelease -= SkillRelease;
            CharacterMainPlayrtInputAndOutput.intance.PetRelease -= PetRelease;
            GameManager.intance.StartRun -= StartRace;
            character.CharacterDeath -= DeathEvent;
            character.ReviveEvent -= ReBornEvent;
            GameControl.onDisableConnect -= OnDisableConnect;
            character.MountCheck -= MountCheck;
        }
    }

    void MountCheck()
    {
        // Disables the pet button item when the character raises MountCheck.
        CharacterMainPlayrtInputAndOutput.intance.MountMissBtn();
    }

    void StartRace()
    {
        isRacing = true;
    }

    /// <summary>
    /// 跳跃
    /// </summary>
    public void Jump()
    {
        // Grounded gives a single jump reported as step 1, airborne a double jump reported as step
        // 2; online the request is sent and the local jump follows at once, without waiting for a
        // reply.
        if (isRacing && !isFinish)
        {
            if (characterController.isGrounded)
            {
                if (GlobalData.gameModeType == GameModeType.PVPNormal || GlobalData.gameModeType == GameModeType.PVPLadder)
                {
                    if (account != null && mainTransform != null)
                    {
                        MonoSingleton<KBEMgr>.Instance.reqTriggerEvent((int)KBEngine.EEventType.EventType_Velocity, (Int32)characterAttribute.dbid, (int)KBEngine.EVelocity.JumpFlat, "1");                   
                    }
                }

                character.JumpOnce(0f);
                
            }
            else
            {
                if (GlobalData.gameModeType == GameModeType.PVPNormal || GlobalData.gameModeType == GameModeType.PVPLadder)
                {
                    if (account != null && mainTransform != null)
                    {
                        MonoSingleton<KBEMgr>.Instance.reqTriggerEvent((int)KBEngine.EEventType.EventType_Velocity, (Int32)characterAttribute.dbid, (int)KBEngine.EVelocity.JumpFlat, "2");                      
                    }                    
                }

                character.JumpTwice();
            }
        }

    }

    public void OnJump(int jumpStep)
    {
        // Uses the same step numbers Jump sends (1 single, 2 double); other values do nothing, and
        // no racing or grounded check is made.
        if (jumpStep == 1)
        {
            character.JumpOnce(0f);
        }
        else if (jumpStep == 2)
        {
            character.JumpTwice();
        }
    }

    private void ReturnSkill1Flag()
    {
        // Called by name through Invoke, so renaming it breaks the 0.5 s unlock.
        reqReleaseSkill1 = false;
    }

    private void ReturnSkill2Flag()
    {
        reqReleaseSkill2 = false;
    }

    /// <summary>
    /// 使用技能
    /// </summary>
    public void SkillRelease(int id = 1)
    {
        // id is the slot, 1 or 2; other values do nothing. The server path runs only in online
        // modes while the slot's request flag is set; otherwise, including every offline mode, the
        // skill is cast at once.
        if (isRacing && !isFinish)
        {
            if (id == 1)
            {
                if (isHaveSkill)
                {
                    if ((GlobalData.gameModeType == GameModeType.PVPNormal || GlobalData.gameModeType == GameModeType.PVPLadder) && requestEnable)
                    {
                        if (!reqReleaseSkill1)
                        {
                            MonoSingleton<KBEMgr>.Instance.reqTriggerEvent((int)KBEngine.EEventType.EventType_SkillUse, (Int32)characterAttribute.dbid, 0, skillID.ToString());
                            reqReleaseSkill1 = true;

                            //触发请求技能cd
                            Invoke("ReturnSkill1Flag", 0.5f);

                            // Tells OnSkillRelase which slot the server reply belongs to; while both
                            // slots wait, OnSkillRelase tells them apart by the reply's skill.
                            btnID = id;

                            requestEnable = false;
                        }
                    }
                    else
                    {
                        // ReleaseSkill reports whether the cast happened; on success the slot is
                        // emptied and its icon and key gate cleared, on failure WaitReleaseSkill
                        // retries through OnSkillRelase after 0.02 s.
                        if (character.ReleaseSkill(skillID, id))
                        {
                            isHaveSkill = false;
                            CharacterMainPlayrtInputAndOutput.intance.skillSprite.gameObject.SetActive(false);
                            CharacterMainPlayrtInputAndOutput.intance.skillReleaseEnable = false;

                            // StopCoroutine by name stops only coroutines started by name, as
                            // WaitReleaseSkill is here.
                            StopCoroutine("WaitReleaseSkill");
                        }
                        else
                        {
                            StartCoroutine("WaitReleaseSkill", skillID);
                        }
                    }
                }
            }
            else if (id == 2)
            {
                if (_IsHaveSkill)
                {
                    if ((GlobalData.gameModeType == GameModeType.PVPNormal || GlobalData.gameModeType == GameModeType.PVPLadder) && _RequestEnable)
                    {
                        if (!reqReleaseSkill2)
                        {
                            MonoSingleton<KBEMgr>.Instance.reqTriggerEvent((int)KBEngine.EEventType.EventType_SkillUse, (Int32)characterAttribute.dbid, 0, _SkillID.ToString());
                            reqReleaseSkill2 = true;

                            //触发请求技能cd
                            Invoke("ReturnSkill2Flag", 0.5f);

                            btnID = id;

                            _RequestEnable = false;
                        }
                    }
                    else
                    {
                        if (character.ReleaseSkill(_SkillID, id))
                        {
                            _IsHaveSkill = false;
                            CharacterMainPlayrtInputAndOutput.intance._SkillSprite.gameObject.SetActive(false);
                            CharacterMainPlayrtInputAndOutput.intance._SkillReleaseEnable = false;
                            StopCoroutine("WaitReleaseSkill");
                        }
                        else
                        {
                            StartCoroutine("WaitReleaseSkill", skillID);
                        }
                    }              
                }
            }
        }
    }

    /// <summary>
    /// Kbe后端触发通知
    /// </summary>
    /// <param name="skillID"></param>
    public void OnSkillRelase(int skillID)
    {
        // Online, a reply names its skill: the slot that asked for it and still waits takes it.
        if (GlobalData.gameModeType == GameModeType.PVPNormal || GlobalData.gameModeType == GameModeType.PVPLadder)
        {
            // A slot matches when it holds a skill, has already sent its request (flag cleared)
            // and the IDs agree; when neither matches, btnID keeps its last value.
            if (isHaveSkill && !requestEnable && skillID == this.skillID)
            {
                btnID = 1;
            }
            else if (_IsHaveSkill && !_RequestEnable && skillID == _SkillID)
            {
                btnID = 2;
            }
        }
        // Slot 1 casts the ID passed in, slot 2 the stored _SkillID. A failed cast starts
        // WaitReleaseSkill, which calls back here after 0.02 s, so the cast is retried until it
        // succeeds or death or the finish line stops the coroutine.
        if (btnID == 1)
        {
            if (character.ReleaseSkill(skillID, btnID))
            {
                isHaveSkill = false;
                CharacterMainPlayrtInputAndOutput.intance.skillSprite.gameObject.SetActive(false);
                CharacterMainPlayrtInputAndOutput.intance.skillReleaseEnable = false;

                StopCoroutine("WaitReleaseSkill");

            }
            else
            {
                StartCoroutine("WaitReleaseSkill", skillID);
            }
        }
        else if(btnID == 2 )
        {
            if (character.ReleaseSkill(_SkillID, btnID))
            {
                _IsHaveSkill = false;
                CharacterMainPlayrtInputAndOutput.intance._SkillSprite.gameObject.SetActive(false);
                CharacterMainPlayrtInputAndOutput.intance._SkillReleaseEnable = false;
                StopCoroutine("WaitReleaseSkill");

            }
            else
            {
                StartCoroutine("WaitReleaseSkill", skillID);
            }
           
        }
    }

    //做任务的时候需要在放完技能的时候触发下面那个接口
    void PetSkillStateForTask()
    {
        // Adds one to the daily task counter of pet skill uses in this game.
        LoadingSaveData.GetInstance().dailyTaskSaveData.mountSkill_Game += 1;
    }

    /// <summary>
    /// 宠物技能释放
    /// </summary>
    void PetRelease()
    {
        // 判断是否请求释放宠物
        if (GlobalData.gameModeType == GameModeType.Practice || GlobalData.gameModeType == GameModeType.Guide)
        {
            // Stopping before starting keeps a single WaitReleaseMount running; Practice and Guide
            // release locally, other modes only send a UsePet request.
            StopCoroutine("WaitReleaseMount");
            StartCoroutine("WaitReleaseMount");
        }
        else
        {
            MonoSingleton<KBEMgr>.Instance.reqTriggerEvent((int)KBEngine.EEventType.EventType_ItemUse, (Int32)characterAttribute.dbid, (int)KBEngine.EItemUseType.UsePet, string.Empty);
        }
    }

    public void OnPetRelease()
    {
        // Restarts the release coroutine as the local path in PetRelease does, without a mode
        // check.
        StopCoroutine("WaitReleaseMount");
        StartCoroutine("WaitReleaseMount");
    }

    /// <summary>
    /// 随机技能选择
    /// </summary>
    void SkillChoose()
    {
        // The first box fills slot 1; with slot 1 held a box fills slot 2 only if it is empty and
        // _SkillOpenEnable is set; with both held the box gives nothing. Each filled slot gets its
        // request flag armed.
        if (!isHaveSkill)
        {
            isHaveSkill = true;
            requestEnable = true;
            skillID = characterAttribute.GetSkillChance();
            CharacterMainPlayrtInputAndOutput.intance.SkillSprite((int)characterAttribute.roleID, skillID, 1);
        }
        else 
        {
            if (_SkillOpenEnable && !_IsHaveSkill && isHaveSkill)
            {
                _IsHaveSkill = true;
                _RequestEnable = true;
                _SkillID = characterAttribute.GetSkillChance();
                CharacterMainPlayrtInputAndOutput.intance.SkillSprite((int)characterAttribute.roleID, _SkillID, 2);
            }
        }
        
    }

    public void SkillChoose(int id)
    {
        // Fills only an empty slot 1 with the given skill and leaves requestEnable as it is.
        if (!isHaveSkill)
        {
            isHaveSkill = true;
            skillID = id;
            CharacterMainPlayrtInputAndOutput.intance.SkillSprite((int)characterAttribute.roleID, skillID, 1);           
        }
    }


    IEnumerator WaitReleaseSkill(int skillid)
    {
        // Waits 0.02 s, then retries through OnSkillRelase, which may start this coroutine again.
        yield return new WaitForSeconds(0.02f);
        OnSkillRelase(skillid);
    }

    IEnumerator WaitReleaseMount()
    {
        // A successful ReleaseMount empties the energy and updates the pet UI; when it reports
        // attack, the pet button is disabled and the pet skill effect is shown.
        if (isRacing && !isFinish)
        {
            bool attack = false;
            if (character.ReleaseMount(out attack))
            {
                starNumbers = 0;
                //八手计数
                CharacterAttributeOfMainPlayer.instance.GamePropEvent(1, 0);
                
                UIPetEnergyProgress.instance.ProgressNum = starNumbers;
                UIPetEnergyProgress.instance.ReleasePet();
                CharacterMainPlayrtInputAndOutput.intance.StarNumber(starNumbers, maxStarNumbers, characterAttribute.mountID);

                // 等待第一帧初始化
                yield return 0;
                StopCoroutine("WaitReleaseMount");
            }

            //当释放的是攻击型宠物的时候
            if (attack)
            {
                CharacterMainPlayrtInputAndOutput.intance.MountMissBtn();
                //显示技能特效
                UIPetEnergyProgress.instance.ReleasePetSkill();
            }
        }
        else
        {
            yield return 0;
            StopCoroutine("WaitReleaseMount");
        }
    }
}
