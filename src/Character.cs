/*
 * Moves one racer through a race under a state machine and settles every hit on it. Update first
 * flushes queued animation, then, for a registered and unfrozen racer, ticks the buffs and the
 * current state; vertical motion, speed and landing are worked out in Simulate, RunSpeed and Land.
 * A hit goes through Hit, where a shield and then a ridden pet absorb it; otherwise Die clears the
 * racer's effects before RebirthCountDown, Rebirth and InvincibleTime bring it back. Timers run as
 * coroutines started by name so a death, a new hit or a dismount can stop them by name. Online,
 * the owning client sends deaths, effects, landings and finish data as comma-joined text through
 * KBEMgr.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using DG.Tweening;

/// <summary>
/// 赛车手：比赛开始后自动向前跑，跳跃、二段跳、被弹起都通过 CharacterController 移动；
/// 被技能、陷阱击中时死亡（护盾和宠物可以挡一次），一段时间后在安全的位置复活并短暂无敌；
/// 受击状态（缠住、触电、减速、沉默）、加速减速、宠物骑乘、技能释放和冲线名次也在这里处理。
/// 联网比赛中只有掌管这个角色的客户端（主角自己、房主的机器人）判定死亡和受击并通知服务器，
/// 其他客户端按服务器转发的事件（OnDeath / OnReBorn / ActEvent / GetRankMessage）重现。
/// </summary>
[RequireComponent(typeof(CharacterController))]
public class Character : MonoBehaviour
{
    public delegate void DeathAfter();

    public event DeathAfter CharacterDeath;
    public event DeathAfter ReviveEvent;
    /// <summary>
    /// 角色死亡时销毁它释放中的技能。
    /// </summary>
    public event DeathAfter DestoryEvent;
    /// <summary>
    /// 角色受到新的受击效果或死亡（解除正在缠住它的毛线等）。
    /// </summary>
    public event DeathAfter HeartEvent;
    /// <summary>
    /// 宠物骑乘结束（到时或被击杀）。
    /// </summary>
    public event DeathAfter MountCheck;
    /// <summary>
    /// 宠物替角色挡下一次击杀而死亡。
    /// </summary>
    public event DeathAfter MountDeath;
    /// <summary>
    /// 护盾挡下一次攻击。
    /// </summary>
    public event Action ShieldEvent;

    public CharacterController characterController;    //角色控制器
    public BuffMgr mBuffMgr;                            //增益/减益
    public float characterConstantVelocity;            //基础跑速（电脑对手按距离随时调整）
    public float AddBuffSpeed;                          //增益加速（叠加）
    public float SubBuffSpeed = 1f;                     //减益减速（相乘的比例）
    /// <summary>
    /// 护盾层数：不会少于 0（曲奇每秒消耗一层护盾，没有护盾时不再扣）。
    /// </summary>
    public int ShieldNum
    {
        get { return mShieldNum; }
        set { mShieldNum = Mathf.Max(0, value); }
    }
    public StateStyle stateStyle = StateStyle.Normal;   //状态形式
    public bool isPlayer;                               //是本机玩家操作的角色
    public bool isEndRace;                              //已冲线（或比赛已为它结束）
    public bool isfinal;                                //冻结：不受物理影响（新手引导开场）
    public int rank;                                    //冲线名次，未冲线为 0

    #region 运动参数
    [SerializeField]
    private float gravity = 30f;            //重力加速度
    [SerializeField]
    private float jumpOnceSpeed = 11f;      //一段跳起跳速度
    [SerializeField]
    private float jumpTwiceSpeed = 10f;     //二段跳起跳速度
    [SerializeField]
    private float highJumpSpeed = 16f;      //弹簧弹起速度
    [SerializeField]
    private float shortJumpSpeed = 8f;      //踩怪弹起速度
    [SerializeField]
    private float maxFallSpeed = 25f;       //最大下落速度
    [SerializeField]
    private float fallOutDepth = 15f;       //低于最后站立处这么多算掉出地图
    #endregion

    /// <summary>
    /// Layer of the racers; racers on it pass through each other.
    /// </summary>
    private const int CharacterLayer = 8;
    /// <summary>
    /// Layer of the traps and drops while they fall; racers run through them until they land.
    /// </summary>
    private const int FallingSkillLayer = 12;
    /// <summary>
    /// Layer of skill objects that are spent (a ball lying on the ground); racers run through them.
    /// </summary>
    private const int SpentSkillLayer = 11;
    /// <summary>
    /// Seconds a running racer may spend off the ground before it counts as falling.
    /// </summary>
    public const float FallDelay = 0.15f;
    private const float FinishBrakeTime = 1.2f;     //冲线后减速到停下的时间
    private const float RebornHeight = 0.5f;        //复活点高出地面
    private const float CastTime = 0.3f;            //施法动作时间
    private const float EffectTime = 1f;            //命中特效存在时间
    private const float DefaultMountTime = 5f;      //没有宠物数据时的骑乘时间
    private const float MountAttackRange = 15f;     //宠物攻击距离
    private const float KaqiuRange = 20f;           //大招范围（前方）
    private const float ArrowStart = 12f;           //箭从角色前方多远射出
    private const float ArrowBehind = 12f;          //箭飞过角色后继续飞的距离
    private const int MachinegunBullets = 6;        //机枪子弹数
    private const float MachinegunInterval = 0.12f; //机枪射击间隔
    private const float MachinegunRange = 12f;      //机枪射程
    private const float DecemagicTime = 60f;        //曲奇减速持续到曲奇消失
    private const float BeltBoost = 2f;             //加速带上的加速
    private const float BeltSlow = 0.5f;            //减速带上的速度比例
    private const string SkillPrefabFolder = "Skill/";
    private const string MountPrefabFolder = "Mount/";
    private const string RebornPrefabPath = "Effect/Reborn";
    private const string Pool = "prefabs";

    /// <summary>
    /// 技能与实现它的脚本：角色技能按 SkillName 顺序每个角色 6 个，电脑对手的技能见 NpcSkills。
    /// </summary>
    private static readonly Dictionary<SkillName, Type> SkillScripts = new Dictionary<SkillName, Type>
    {
        { SkillName.MasterBall, typeof(MasterBalls) },
        { SkillName.Electrode, typeof(Electrodes) },
        { SkillName.Skateboard, typeof(Skateboard) },
        { SkillName.Chainsaw, typeof(Chainsaw) },
        { SkillName.Leafattack, typeof(Leafattacks) },
        { SkillName.Shuriken, typeof(Shurikens) },
        { SkillName.Decemagic, typeof(Decemagics) },
        { SkillName.Burstmagic, typeof(Burstmagic) },
        { SkillName.Silentmagic, typeof(Silentmagic) },
        { SkillName.Doublemagic, typeof(Doublemagic) },
        { SkillName.Messfiled, typeof(Messfileds) },
        { SkillName.Doublegear, typeof(Doublegears) },
        { SkillName.Machinehook, typeof(ScalingCudgel) },
        { SkillName.Voltrush, typeof(Electric) },
        { SkillName.GloveRice, typeof(NPCPepper) },
        { SkillName.Wool, typeof(Wools) },
        { SkillName.Charge, typeof(NPCCharge) },
        { SkillName.Boomerang, typeof(Boomerang) },
    };

    /// <summary>
    /// Skills that are played here rather than by a skill object.
    /// </summary>
    private static readonly List<SkillName> BuiltInSkills = new List<SkillName>
    {
        SkillName.Kaqiu, SkillName.Arrowmagic, SkillName.Machinegun,
    };

    /// <summary>
    /// 电脑对手（没有角色）的技能编号：1 辣椒冲撞（与主角齐头时），2 毛线（领先时丢在身后），
    /// 3 冲刺（落后时追赶），7 回旋镖（新手引导里击杀主角的那一击）。
    /// </summary>
    private static readonly Dictionary<int, SkillName> NpcSkills = new Dictionary<int, SkillName>
    {
        { 1, SkillName.GloveRice },
        { 2, SkillName.Wool },
        { 3, SkillName.Charge },
        { 7, SkillName.Boomerang },
    };

    private CharacterAttribute characterAttribute;
    private CharacterStateMachine mFSM;
    private CharacterAnim mAnim;
    /// <summary>
    /// One flag per OperateType, indexed by the enum's int value; all start true, and in this class
    /// only ApplyBuffOperateChange changes them.
    /// </summary>
    private bool[] mOperateEnable;

    /// <summary>
    /// Vertical speed in units per second, positive upward; Simulate applies gravity to it each
    /// frame.
    /// </summary>
    private float mVerticalSpeed;
    private float mAirTime;
    private bool mDoubleJumped;
    /// <summary>
    /// Where the racer last stood; it sets the fall-out depth and is the reborn point after a death
    /// in the air.
    /// </summary>
    private Vector3 mLastGroundPos;
    private bool mStarted;          //比赛已开始
    private bool mStopped;          //比赛被强制结束
    private bool mDisconnected;
    private float mRaceStartTime;
    /// <summary>
    /// Multiplier on the run speed after the finish, going from 1 down to 0 in CheckFinishStop.
    /// </summary>
    private float mFinishBrake = 1f;

    private float mAccelerate;      //技能加速（StartAccelerate 叠加）
    private float mTiedFactor = 1f; //被缠住时的速度比例
    private int mShieldNum;
    private bool mOnAccelerationBelt;
    private bool mOnDecelerationBelt;
    private bool mInvincible;

    private DeathStyle mDeathStyle;
    private HeartStyle mHeartStyle;
    private Vector3 mRebornPos;
    /// <summary>
    /// Horizontal speed while dead, set to -4 by a knockback and run down by DeathSlideSpeed.
    /// </summary>
    private float mDeathSlide;
    private bool mFellOut;
    /// <summary>
    /// Set on another client's copy that fell out of the map; Simulate stops moving it until Die
    /// clears the flag.
    /// </summary>
    private bool mLostOut;

    private bool mIsMount;
    /// <summary>
    /// Whether the current ride's one pet attack is spent; Mount clears it.
    /// </summary>
    private bool mMountAttackUsed;
    private GameObject mMountObj;

    #region 生命周期
    void Awake()
    {
        characterController = GetComponent<CharacterController>();
        characterAttribute = GetComponent<CharacterAttribute>();
        // The buff manager, state machine and animation helper all hold this racer, and the state
        // machine starts in ReadyState at the end of Awake.
        mBuffMgr = new BuffMgr(this);
        mFSM = new CharacterStateMachine(this);
        mAnim = new CharacterAnim(this);
        mOperateEnable = new bool[Enum.GetValues(typeof(OperateType)).Length];
        for (int i = 0; i < mOperateEnable.Length; i++)
        {
            mOperateEnable[i] = true;
        }
        // IgnoreLayerCollision is a global physics setting, so every object on these layers stops
        // colliding with racers, and repeating it for each racer changes nothing.
        gameObject.layer = CharacterLayer;
        Physics.IgnoreLayerCollision(CharacterLayer, CharacterLayer);
        Physics.IgnoreLayerCollision(CharacterLayer, FallingSkillLayer);
        Physics.IgnoreLayerCollision(CharacterLayer, SpentSkillLayer);
        mLastGroundPos = transform.position;
        mFSM.SetCurrentState(Character_ReadyState.Instance());
    }

    void Start()
    {
        // This class sets isPlayer only here, for the racer CharacterAttributeOfMainPlayer names
        // as main player.
        if (IsMainPlayer)
        {
            isPlayer = true;
        }
        // A velocity above 0 set before Start is kept; otherwise the attribute's velocity becomes
        // the base speed.
        if (characterConstantVelocity <= 0f)
        {
            characterConstantVelocity = characterAttribute.velocity;
        }
        mLastGroundPos = transform.position;
        // Subscribed in Start and removed in OnDestroy, which skips the removal when GameManager
        // is already gone.
        GameManager.intance.StartRun += StartRun;
        GameManager.intance.ForceToEnd += ForceToEnd;
    }

    void OnDestroy()
    {
        if (GameManager.intance != null)
        {
            GameManager.intance.StartRun -= StartRun;
            GameManager.intance.ForceToEnd -= ForceToEnd;
        }
    }

    void Update()
    {
        // Animation calls wait for the first frame, when every component of the racer has started.
        mAnim.Flush();
        // A frozen or unregistered racer neither ticks buffs nor changes state, though queued
        // animation still plays.
        if (isfinal || !IsRegistered)
        {
            return;
        }
        mBuffMgr.Update();
        mFSM.Update();
    }

    void OnTriggerEnter(Collider collision)
    {
        //曲奇：踩进去减速并逐秒消耗护盾，曲奇消失时解除
        Decemagic cookie = collision.GetComponent<Decemagic>();
        // The cookie slows a racer only when its Check accepts this transform and the racer is
        // normal, unprotected and owned by this client.
        if (cookie != null && cookie.Check(transform) && GetIsNormalNoProtected() && IsAuthority)
        {
            Character giver = cookie.conjure != null ? cookie.conjure.GetComponent<Character>() : null;
            // The slow lasts up to DecemagicTime, 60 seconds, at the cookie's subSpeed; AddBuff
            // may return null, and then no event or callback is set.
            Buff buff = mBuffMgr.AddBuff(giver, BuffID.DECEMAGIC, DecemagicTime, cookie.subSpeed);
            if (buff != null)
            {
                CharacterAttributeOfMainPlayer.instance.TriggerNonKillEvent(cookie.conjure, transform);
                // When the cookie goes away the buff is ended, unless by then it no longer belongs
                // to this racer.
                cookie.SetDestoryCallBack(() => EndBuff(buff));
            }
        }
        //混乱力场：踩中的对手一段时间内不能跳
        Messfiled mess = collision.attachedRigidbody != null ? collision.attachedRigidbody.GetComponent<Messfiled>() : null;
        if (mess != null && mess.conjure != transform && GetIsNormalNoProtected() && IsAuthority)
        {
            // skillParam[1] holds the duration as text, parsed with the invariant culture so "1.5"
            // reads the same on any device locale.
            float messTime = float.Parse(mess.skillParam[1], CultureInfo.InvariantCulture);
            Character giver = mess.conjure != null ? mess.conjure.GetComponent<Character>() : null;
            // Each jump gets its own buff of the same length, carrying the name of the OperateType
            // it switches off.
            mBuffMgr.AddBuff(giver, BuffID.DISABLEJUMPONE, messTime, OperateType.JUMPONE.ToString());
            mBuffMgr.AddBuff(giver, BuffID.DISABLEJUMPTWO, messTime, OperateType.JUMPTWO.ToString());
            CharacterAttributeOfMainPlayer.instance.TriggerNonKillEvent(mess.conjure, transform);
        }
        //加速带、减速带：在上面时加速或减速
        if (collision.GetComponent<AccelerationBelt>() != null)
        {
            // The belt flags stay set until OnTriggerExit for that belt; RunSpeed adds 2 on an
            // acceleration belt and halves the speed on a deceleration belt.
            mOnAccelerationBelt = true;
        }
        if (collision.GetComponent<DecelerationBelt>() != null)
        {
            mOnDecelerationBelt = true;
        }
    }

    void OnTriggerExit(Collider collision)
    {
        if (collision.GetComponent<AccelerationBelt>() != null)
        {
            mOnAccelerationBelt = false;
        }
        if (collision.GetComponent<DecelerationBelt>() != null)
        {
            mOnDecelerationBelt = false;
        }
    }
    #endregion

    #region 比赛事件
    void StartRun()
    {
        // mRaceStartTime is the base for the finish time in SetRankMessage and Finish.
        mStarted = true;
        mRaceStartTime = Time.time;
        // Only a racer still in ReadyState starts moving, grounded ones running and airborne ones
        // falling; a racer stopped before the start stays put.
        if (currentState == StateName.ReadyState && !mStopped)
        {
            mFSM.SetCurrentState(characterController.isGrounded ? (CharacterState)Character_RunState.Instance() : Character_FallState.Instance());
        }
    }

    void ForceToEnd()
    {
        StopRace();
    }

    /// <summary>
    /// 比赛为这个角色结束：停下站好，不再能被攻击。
    /// </summary>
    public void StopRace()
    {
        mStopped = true;
        // isEndRace also makes the racer unhittable from now on.
        isEndRace = true;
        // A ridden pet is put away without counting as killed.
        Dismount(false);
        // A dead racer keeps its DeathState; when it revives, Rebirth sees mStopped and puts it in
        // ReadyState.
        if (currentState != StateName.DeathState)
        {
            mFSM.SetCurrentState(Character_ReadyState.Instance());
        }
    }
    #endregion

    #region 状态查询
    public StateName currentState
    {
        get { return mFSM.CurrentState.Name; }
    }

    public bool isMount
    {
        get { return mIsMount; }
    }

    public CharacterStateMachine GetFSM()
    {
        return mFSM;
    }

    public CharacterAnim GetCharacterAnim()
    {
        return mAnim;
    }

    /// <summary>
    /// 正常状态：活着、没有被定住、比赛没有被强制结束。
    /// </summary>
    public bool GetIsNormal()
    {
        StateName state = currentState;
        return state != StateName.DeathState && state != StateName.HeartState && !mStopped;
    }

    /// <summary>
    /// 正常且不受保护（复活无敌、冻结、已冲线时受保护）。
    /// </summary>
    public bool GetIsNormalNoProtected()
    {
        return GetIsNormal() && !mInvincible && !isfinal && !isEndRace;
    }
    #endregion

    #region 跑动与跳跃
    /// <summary>
    /// 一段跳；delay 是起跳后已经过去的时间（网络延迟补偿），通常为 0。
    /// </summary>
    public void JumpOnce(float delay)
    {
        if (!CanMove() || !mOperateEnable[(int)OperateType.JUMPONE])
        {
            return;
        }
        StateName state = currentState;
        // Allowed from RunState or FallState, or from any other state while grounded, so a first
        // jump cannot start in the middle of another jump.
        if (state != StateName.RunState && state != StateName.FallState && !characterController.isGrounded)
        {
            return;
        }
        // The take-off speed loses the gravity of the delay: with delay 0.1, 11 - 30 × 0.1 = 8; a
        // negative delay counts as 0.
        mVerticalSpeed = jumpOnceSpeed - gravity * Mathf.Max(0f, delay);
        mDoubleJumped = false;
        mFSM.SetCurrentState(Character_JumpOnceState.Instance());
        SpawnEffect("JumpAnim", transform.position, EffectTime);
    }

    /// <summary>
    /// 二段跳：空中再跳一次；在地面上收到时按一段跳处理（联网时对方起跳前已落地）。
    /// </summary>
    public void JumpTwice()
    {
        if (!CanMove() || !mOperateEnable[(int)OperateType.JUMPTWO])
        {
            return;
        }
        StateName state = currentState;
        // One second jump per flight: mDoubleJumped is cleared again by JumpOnce, Bounce and Land.
        if ((state == StateName.JumpOnceState || state == StateName.FallState) && !mDoubleJumped)
        {
            mVerticalSpeed = jumpTwiceSpeed;
            mDoubleJumped = true;
            mFSM.SetCurrentState(Character_JumpTwiceState.Instance());
            SpawnEffect("JumpAnim", transform.position, EffectTime);
        }
        else if (state == StateName.RunState && characterController.isGrounded)
        {
            // Zero delay: the racer is already on the ground.
            JumpOnce(0f);
        }
    }

    /// <summary>
    /// 踩到弹簧，高高弹起（之后还能二段跳）。
    /// </summary>
    public void HighJump()
    {
        Bounce(highJumpSpeed);
    }

    /// <summary>
    /// 踩扁怪物、踩碎机关，小跳一下。
    /// </summary>
    public void ShortJump()
    {
        Bounce(shortJumpSpeed);
    }

    /// <summary>
    /// 头顶撞到地面：停止上升。
    /// </summary>
    public void HeadDeal()
    {
        if (mVerticalSpeed > 0f)
        {
            mVerticalSpeed = 0f;
        }
    }

    public void StartAccelerate(float speed)
    {
        // Skill accelerations stack: two skills of 2 give 4, and EndAccelerate takes each back
        // without going below 0.
        mAccelerate += speed;
    }

    public void EndAccelerate(float speed)
    {
        mAccelerate = Mathf.Max(0f, mAccelerate - speed);
    }

    /// <summary>
    /// 减益开关某个操作（跳跃、技能、宠物）。
    /// </summary>
    public void ApplyBuffOperateChange(OperateType operateType, bool enable)
    {
        // The flag is read by JumpOnce, JumpTwice, ReleaseSkill and ReleaseMount at the moment of
        // the action.
        mOperateEnable[(int)operateType] = enable;
    }

    private void Bounce(float speed)
    {
        // Dead or frozen racers are not bounced.
        if (currentState == StateName.DeathState || isfinal)
        {
            return;
        }
        mVerticalSpeed = speed;
        mDoubleJumped = false;
        // Before the start, after a stop or while held, only the vertical speed is set and the
        // state stays as it is.
        if (mStarted && !mStopped && currentState != StateName.HeartState)
        {
            mFSM.SetCurrentState(Character_JumpOnceState.Instance());
        }
    }

    /// <summary>
    /// 能被攻击：比赛中、活着、不在复活无敌中（被定住时也能被击杀）。
    /// </summary>
    private bool CanBeHit()
    {
        return mStarted && !mStopped && !isfinal && !isEndRace && !mInvincible && currentState != StateName.DeathState;
    }

    private bool CanMove()
    {
        StateName state = currentState;
        // Unlike CanBeHit, a held racer cannot act, and isEndRace does not stop movement.
        return mStarted && !mStopped && !isfinal && state != StateName.DeathState && state != StateName.HeartState;
    }

    public CharacterAnim Anim
    {
        get { return mAnim; }
    }

    public float AirTime
    {
        get { return mAirTime; }
        set { mAirTime = value; }
    }

    public float VerticalSpeed
    {
        get { return mVerticalSpeed; }
    }

    public DeathStyle LastDeathStyle
    {
        get { return mDeathStyle; }
    }

    public HeartStyle LastHeartStyle
    {
        get { return mHeartStyle; }
    }

    public bool FellOut
    {
        get { return mFellOut; }
    }

    /// <summary>
    /// 当前跑速：基础速度加上技能加速、增益、加速带和骑乘加成（不超过最高速度），再乘以减速比例（减速带、缠住；
    /// 减速抵抗可抵消一部分），冲线后逐渐减到 0。
    /// </summary>
    public float RunSpeed()
    {
        // Example: base 8, skill acceleration 2 and an acceleration belt give boost 4 and speed
        // 12; with maxVelocity 10 the cap gives min(12, max(10, 8)) = 10.
        float boost = mAccelerate + AddBuffSpeed + (mOnAccelerationBelt ? BeltBoost : 0f);
        if (mIsMount && characterAttribute.mountBean != null)
        {
            // 骑乘宠物时的速度加成
            boost += characterAttribute.mountBean.speedPlus;
        }
        float speed = characterConstantVelocity + boost;
        // The cap applies only when something boosts and never cuts below the base speed, so a
        // base above maxVelocity is kept.
        if (boost > 0f && characterAttribute.maxVelocity > 0f)
        {
            speed = Mathf.Min(speed, Mathf.Max(characterAttribute.maxVelocity, characterConstantVelocity));
        }
        // Slow factors multiply: a buff slow of 0.8 with no tie and no belt gives 0.8, and adding
        // a deceleration belt gives 0.4.
        float slow = Mathf.Clamp01(SubBuffSpeed) * mTiedFactor * (mOnDecelerationBelt ? BeltSlow : 1f);
        // Resistance removes that share of the slowdown: with decAvoidVelocity 0.5, 1 - (1 - 0.8)
        // × 0.5 = 0.9, so speed 10 becomes 9.
        slow = 1f - (1f - slow) * (1f - characterAttribute.decAvoidVelocity);
        speed *= slow;
        // After the finish, mFinishBrake scales the speed down to 0.
        if (isEndRace)
        {
            speed *= mFinishBrake;
        }
        return Mathf.Max(0f, speed);
    }

    /// <summary>
    /// 一帧的移动：水平按给定速度，竖直受重力；记录最后站立的位置，掉出地图就死亡。
    /// </summary>
    public void Simulate(float horizontalSpeed)
    {
        float dt = Time.deltaTime;
        // Nothing moves while deltaTime is 0, as when time is paused, or while a copy waits after
        // falling out.
        if (dt <= 0f || mLostOut)
        {
            return;
        }
        // Gravity takes 30 off the vertical speed each second, and falling is capped at 25: from
        // 11 the rise ends after about 0.37 s.
        mVerticalSpeed = Mathf.Max(mVerticalSpeed - gravity * dt, -maxFallSpeed);
        // The move has no z part, so the racer keeps its lane.
        CollisionFlags flags = characterController.Move(new Vector3(horizontalSpeed * dt, mVerticalSpeed * dt, 0f));
        // Touching ground while moving down stops the fall and records the spot as last ground;
        // hitting a ceiling while rising stops the rise.
        if ((flags & CollisionFlags.Below) != 0 && mVerticalSpeed < 0f)
        {
            mVerticalSpeed = 0f;
            mLastGroundPos = transform.position;
        }
        if ((flags & CollisionFlags.Above) != 0 && mVerticalSpeed > 0f)
        {
            mVerticalSpeed = 0f;
        }
        // With the last ground at y = 2 and fallOutDepth 15, the racer falls out once it drops
        // below -13.
        if (transform.position.y < mLastGroundPos.y - fallOutDepth && currentState != StateName.DeathState)
        {
            FallOut();
        }
    }

    /// <summary>
    /// 落地：回到跑动（比赛未开始或已结束时站立），联网时把落点告诉其他玩家。
    /// </summary>
    public void Land()
    {
        mDoubleJumped = false;
        if (IsNetworked && IsAuthority)
        {
            KBEMgr.Instance.reqTriggerEvent((int)SkillProcessType.JumpFinish, BotID, 0, KBEMgr.Instance.tomato.PosToString(transform.position));
        }
        // Before the start or after a stop the racer stands in ReadyState instead of running.
        if (!mStarted || mStopped)
        {
            mFSM.SetCurrentState(Character_ReadyState.Instance());
        }
        else
        {
            mFSM.SetCurrentState(Character_RunState.Instance());
        }
    }

    /// <summary>
    /// 冲线后在地面上减速，停下后站着做名次动作。
    /// </summary>
    public void CheckFinishStop()
    {
        if (!isEndRace || mStopped)
        {
            return;
        }
        // The brake drops by deltaTime / 1.2 each frame, so the racer slows from full speed to a
        // stop in about 1.2 seconds.
        mFinishBrake = Mathf.Max(0f, mFinishBrake - Time.deltaTime / FinishBrakeTime);
        if (mFinishBrake <= 0f)
        {
            // Stopping sets mStopped, which ends these checks, and plays the loop for the racer's
            // place; places above 3, and 0, share the fourth-place loop.
            mStopped = true;
            mFSM.SetCurrentState(Character_ReadyState.Instance());
            mAnim.PlaceLoop(rank);
        }
    }

    public float DeathSlideSpeed()
    {
        // Moves the slide toward 0 at 6 units per second each second, so the -4 knockback from Die
        // dies out after about 0.67 s.
        mDeathSlide = Mathf.MoveTowards(mDeathSlide, 0f, 6f * Time.deltaTime);
        return mDeathSlide;
    }
    #endregion

    #region 死亡与复活
    /// <summary>
    /// 被技能或陷阱击中：num 为额外的倒地时间，onlyID 为技能库里命中的技能物体。
    /// </summary>
    public void DeathEvent(DeathStyle deathStyle, Transform killer, SkillName skillName, float num = 0f, int onlyID = 0)
    {
        Hit(deathStyle, killer, skillName, num, onlyID, null);
    }

    /// <summary>
    /// 被场景里的机关（trap）击中。
    /// </summary>
    public void DeathEvent(DeathStyle deathStyle, Transform killer, SkillName skillName, Transform trap)
    {
        Hit(deathStyle, killer, skillName, 0f, 0, trap);
    }

    /// <summary>
    /// 服务器转发的死亡（其他客户端判定）：attackID 是击杀者的比赛编号，skillID 是技能。
    /// </summary>
    public void OnDeath(Vector3 pos, int deathStyle, Vector3 rebornPos, int objectID, int attackID, int skillID)
    {
        // The owner already died locally when it sent this, and a racer already dead ignores a
        // repeat.
        if (IsAuthority || currentState == StateName.DeathState)
        {
            return;
        }
        Transform killer = CharacterMessage.intance.GetCharacterByID(attackID);
        // Only x and y come from the server; the racer keeps its own z.
        transform.position = new Vector3(pos.x, pos.y, transform.position.z);
        // No countdown starts here; this copy revives when OnReBorn arrives.
        Die((DeathStyle)deathStyle, killer, (SkillName)skillID, 0f, objectID, rebornPos, null);
    }

    /// <summary>
    /// 服务器转发的复活。
    /// </summary>
    public void OnReBorn()
    {
        // The owner revives itself through RebirthCountDown, so the relayed rebirth is only for
        // copies.
        if (IsAuthority)
        {
            return;
        }
        Rebirth();
    }

    /// <summary>
    /// Order matters: protection and self-hits end it first, then non-owner copies online, then a
    /// shield, then a ridden pet; only after all of these does the racer die.
    /// </summary>
    private void Hit(DeathStyle deathStyle, Transform killer, SkillName skillName, float num, int onlyID, Transform trap)
    {
        if (!CanBeHit() || killer == transform)
        {
            return;
        }
        // Online, only the client that owns this racer decides; the others follow its OnDeath.
        if (IsNetworked && !IsAuthority)
        {
            return;
        }
        if (ShieldNum > 0)
        {
            UseShield();
            CauseDamage(onlyID);
            return;
        }
        if (mIsMount)
        {
            // The pet takes the hit instead of its rider.
            Dismount(true);
            CauseDamage(onlyID);
            return;
        }
        // The reborn point is taken before Die puts the racer in DeathState and is sent with the
        // death, so copies revive at the same point.
        Vector3 rebornPos = GetRebornPosition();
        SendDeath(deathStyle, rebornPos, onlyID, skillName, killer);
        Die(deathStyle, killer, skillName, num, onlyID, rebornPos, trap);
        // Started by name so Rebirth can stop it by name; with reviveTime 3 and num 1 the racer
        // revives after 4 seconds.
        StartCoroutine("RebirthCountDown", characterAttribute.reviveTime + num);
    }

    /// <summary>
    /// 掉出地图：不论是否无敌都要送回跑道。
    /// </summary>
    private void FallOut()
    {
        if (!IsAuthority)
        {
            // A copy of another player's racer waits for that player's own report.
            mLostOut = true;
            return;
        }
        mFellOut = true;
        if (mIsMount)
        {
            Dismount(true);
        }
        // The reborn point is the last ground plus 0.5 up at the current z; this path runs even
        // while invincible, since CanBeHit is not checked.
        Vector3 rebornPos = mLastGroundPos + Vector3.up * RebornHeight;
        rebornPos.z = transform.position.z;
        SendDeath(DeathStyle.OutScreen, rebornPos, 0, SkillName.Null, null);
        Die(DeathStyle.OutScreen, null, SkillName.Null, 0f, 0, rebornPos, null);
        StartCoroutine("RebirthCountDown", characterAttribute.reviveTime);
    }

    /// <summary>
    /// Shared by local hits, fall-outs and relayed deaths: it records how and where to revive,
    /// clears what the racer carried, enters DeathState and then raises the events.
    /// </summary>
    private void Die(DeathStyle deathStyle, Transform killer, SkillName skillName, float num, int onlyID, Vector3 rebornPos, Transform trap)
    {
        mDeathStyle = deathStyle;
        mRebornPos = rebornPos;
        mFellOut = deathStyle == DeathStyle.OutScreen;
        mLostOut = false;
        mDeathSlide = 0f;
        if (deathStyle == DeathStyle.LaunchBack || deathStyle == DeathStyle.Blowfly)
        {
            // Knocked back and up.
            mDeathSlide = -4f;
            mVerticalSpeed = 6f;
        }
        else if (mVerticalSpeed > 0f)
        {
            // Any other death only stops upward motion; a fall already under way continues.
            mVerticalSpeed = 0f;
        }
        // Everything the racer carried ends with the death: pet, skill form, tie, skill
        // acceleration, held timer, pending cast end, buffs and shields.
        Dismount(false);
        stateStyle = StateStyle.Normal;
        mTiedFactor = 1f;
        mAccelerate = 0f;
        StopCoroutine("HeartTime");
        CancelInvoke("EndCast");
        mBuffMgr.RemoveAllBuff();
        ShieldNum = 0;
        mFSM.SetCurrentState(Character_DeathState.Instance());

        // The hit effect plays at the trap when one is given, and on the racer otherwise.
        SpawnDeathEffect(deathStyle, trap != null ? trap.position : transform.position);
        // The reborn ring lasts reviveTime + num, the same time the owner's countdown waits.
        SpawnReborn(characterAttribute.reviveTime + num);

        // Events fire in this order: HeartEvent, then CharacterDeath, then DestoryEvent.
        if (HeartEvent != null)
        {
            HeartEvent();
        }
        if (CharacterDeath != null)
        {
            CharacterDeath();
        }
        if (DestoryEvent != null)
        {
            DestoryEvent();
        }
        CauseDamage(onlyID);
        CharacterAttributeOfMainPlayer.OnCharacterDeath(killer, transform);
    }

    IEnumerator RebirthCountDown(float time)
    {
        yield return new WaitForSeconds(time);
        // Online, the owner announces the rebirth before reviving, and copies follow through
        // OnReBorn.
        if (IsNetworked)
        {
            KBEMgr.Instance.reqTriggerEvent((int)SkillProcessType.RebornStart, BotID, 0, string.Empty);
        }
        Rebirth();
    }

    private void Rebirth()
    {
        // A racer that is not dead is left alone, so a second rebirth for the same death does
        // nothing.
        if (currentState != StateName.DeathState)
        {
            return;
        }
        // Stops a countdown still pending, so an early rebirth is not followed by another.
        StopCoroutine("RebirthCountDown");
        mFellOut = false;
        mLostOut = false;
        mDeathSlide = 0f;
        mVerticalSpeed = 0f;
        transform.position = mRebornPos;
        mLastGroundPos = mRebornPos;
        // A racer revived before the start or after a stop stands; otherwise it falls from the
        // reborn point, which sits 0.5 above the ground.
        if (!mStarted || mStopped)
        {
            mFSM.SetCurrentState(Character_ReadyState.Instance());
        }
        else
        {
            mFSM.SetCurrentState(Character_FallState.Instance());
        }
        // Invincibility restarts on every rebirth.
        StopCoroutine("InvincibleTime");
        StartCoroutine("InvincibleTime", characterAttribute.invincibleTime);
        if (ReviveEvent != null)
        {
            ReviveEvent();
        }
    }

    IEnumerator InvincibleTime(float time)
    {
        mInvincible = true;
        mAnim.Opacity(0.5f);
        yield return new WaitForSeconds(time);
        mInvincible = false;
        mAnim.Opacity(1f);
    }

    /// <summary>
    /// 复活点：站在地上被击杀就在原地，空中被击杀回到最后站立的地方。
    /// </summary>
    private Vector3 GetRebornPosition()
    {
        // Example: killed in mid-air at y = 6 with last ground at y = 1, the racer revives at y =
        // 1.5; killed on the ground, it revives 0.5 above where it stood.
        Vector3 pos = characterController.isGrounded ? transform.position : mLastGroundPos;
        pos.y += RebornHeight;
        pos.z = transform.position.z;
        return pos;
    }

    private void UseShield()
    {
        // One layer per blocked hit; the setter keeps ShieldNum at 0 or more.
        ShieldNum--;
        if (ShieldEvent != null)
        {
            ShieldEvent();
        }
    }

    /// <summary>
    /// 通知命中的技能物体（落地、爆炸、回收）。
    /// </summary>
    private void CauseDamage(int onlyID)
    {
        // onlyID 0 or below means no skill object; otherwise the object with that ID in
        // CharacterMessage's skill library is told it hit, if it still exists.
        if (onlyID <= 0)
        {
            return;
        }
        GameObject skill;
        if (CharacterMessage.intance.skillLibrary.TryGetValue(onlyID, out skill) && skill != null)
        {
            skill.GetComponent<SkillManager>().CauseDamage();
        }
    }

    private void SendDeath(DeathStyle deathStyle, Vector3 rebornPos, int onlyID, SkillName skillName, Transform killer)
    {
        if (!IsNetworked)
        {
            return;
        }
        // attackID stays -1 when there is no killer or the killer has no CharacterAttribute.
        int attackID = -1;
        if (killer != null && killer.GetComponent<CharacterAttribute>() != null)
        {
            attackID = killer.GetComponent<CharacterAttribute>().characterID;
        }
        TomatoTools tomato = KBEMgr.Instance.tomato;
        // Fields in order: position, death style, reborn point, skill object ID, skill name as a
        // number, attacker ID.
        string param = tomato.PosToString(transform.position) + "," + (int)deathStyle + "," + tomato.PosToString(rebornPos) + ","
            + onlyID + "," + (int)skillName + "," + attackID;
        KBEMgr.Instance.reqTriggerEvent((int)ServerEventType.OnDeath, BotID, 0, param);
    }

    private void SpawnDeathEffect(DeathStyle deathStyle, Vector3 pos)
    {
        // Death styles without a case here, such as Smashed and Quake, play no effect.
        switch (deathStyle)
        {
            case DeathStyle.CrashedBlood:
            case DeathStyle.Fire:
            case DeathStyle.Boom:
                // Random.Range with int bounds excludes the upper one, so this picks Blood2,
                // Blood3 or Blood4.
                SpawnEffect("Blood" + UnityEngine.Random.Range(2, 5), pos, EffectTime);
                break;
            case DeathStyle.ArrowMagic:
                // The arrow hit effect returns itself to the pool.
                SpawnEffect("ArrowEffect", pos, 0f);
                break;
            case DeathStyle.Nail:
            case DeathStyle.Hit:
            case DeathStyle.Physical:
            case DeathStyle.Blowfly:
            case DeathStyle.LaunchBack:
                SpawnEffect("Flash_Hit75", pos, EffectTime);
                break;
        }
    }

    /// <summary>
    /// 复活光圈：跟着倒地的角色，等到复活时爆开。
    /// </summary>
    private void SpawnReborn(float time)
    {
        GameObject prefab = Resources.Load(RebornPrefabPath) as GameObject;
        // RebornTime is written before Instantiate, so the new copy starts with it; the ring is
        // parented to the racer so it follows the body.
        prefab.GetComponent<Reborn>().RebornTime = time;
        GameObject reborn = Instantiate(prefab, transform.position, Quaternion.identity) as GameObject;
        reborn.transform.parent = transform;
    }
    #endregion

    #region 受击状态
    /// <summary>
    /// 被毛线、电击、树叶、沉默魔法击中：num/num2 为效果的数值，onlyID 为技能库里的技能物体，id 为受击者的数据库ID。
    /// </summary>
    public void Heart_NetWorkDone(HeartStyle heartStyle, float num, float num2, int onlyID, long id)
    {
        // Needs both: CanBeHit lets a held racer through, but GetIsNormal then excludes it, so a
        // held racer takes no new effect.
        if (!CanBeHit() || !GetIsNormal())
        {
            return;
        }
        if (IsNetworked && !IsAuthority)
        {
            return;
        }
        // A shield absorbs the effect, and unlike in Hit the skill object is not told.
        if (ShieldNum > 0)
        {
            UseShield();
            return;
        }
        if (IsNetworked)
        {
            TomatoTools tomato = KBEMgr.Instance.tomato;
            // Fields in order: position, effect style, num, num2 and the target's ID, with numbers
            // in the invariant culture so a decimal point survives any locale.
            string param = tomato.PosToString(transform.position) + "," + (int)heartStyle + "," + num.ToString(CultureInfo.InvariantCulture) + ","
                + num2.ToString(CultureInfo.InvariantCulture) + "," + id;
            KBEMgr.Instance.reqTriggerRoomEvent((int)ServerEventType.OnEffect, BotID, 0, param, onlyID);
        }
        // The owner applies the effect at once; other clients apply it in ActEvent.
        ApplyHeart(heartStyle, num, num2, onlyID);
    }

    /// <summary>
    /// 服务器转发的受击效果（其他客户端判定）。
    /// </summary>
    public void ActEvent(Vector3 pos, int hs, float num, float num2, int onlyID, long id)
    {
        // Owners ignore the relay, and a copy already dead or held ignores it too.
        if (IsAuthority || !GetIsNormal())
        {
            return;
        }
        ApplyHeart((HeartStyle)hs, num, num2, onlyID);
    }

    /// <summary>
    /// 停住不动（新手引导落地后等待讲解）。
    /// </summary>
    public void Heart()
    {
        if (currentState == StateName.DeathState)
        {
            return;
        }
        // This hold has no timer and HeartStyle.Null, so it lasts until RetrunHeart.
        mHeartStyle = HeartStyle.Null;
        StopCoroutine("HeartTime");
        mFSM.SetCurrentState(Character_HeartState.Instance());
        if (HeartEvent != null)
        {
            HeartEvent();
        }
    }

    /// <summary>
    /// 从停住状态恢复。
    /// </summary>
    public void RetrunHeart()
    {
        if (currentState != StateName.HeartState)
        {
            return;
        }
        StopCoroutine("HeartTime");
        // The next state follows the race phase and the ground: ReadyState outside the race, then
        // RunState on the ground or FallState in the air.
        if (!mStarted || mStopped)
        {
            mFSM.SetCurrentState(Character_ReadyState.Instance());
        }
        else if (characterController.isGrounded)
        {
            mFSM.SetCurrentState(Character_RunState.Instance());
        }
        else
        {
            mFSM.SetCurrentState(Character_FallState.Instance());
        }
    }

    /// <summary>
    /// 从缠住状态恢复。
    /// </summary>
    public void SetNormalFromTied()
    {
        if (stateStyle != StateStyle.Tied)
        {
            return;
        }
        // Only a tie ends here; a running racer switches its animation at once.
        stateStyle = StateStyle.Normal;
        mTiedFactor = 1f;
        RefreshRunAnimation();
    }

    /// <summary>
    /// 技能形态（滑板、冲撞）结束，恢复普通跑动。
    /// </summary>
    public void SetNormalState()
    {
        // A tie outlasts the skill form, so the end of a skill does not free a tied racer.
        if (stateStyle == StateStyle.Tied)
        {
            return;
        }
        stateStyle = StateStyle.Normal;
        RefreshRunAnimation();
    }

    private void ApplyHeart(HeartStyle heartStyle, float num, float num2, int onlyID)
    {
        // A new hit frees the racer from what held it before (a yarn ball lets go).
        if (HeartEvent != null)
        {
            HeartEvent();
        }
        mHeartStyle = heartStyle;
        switch (heartStyle)
        {
            case HeartStyle.Wool:
                // num is how much the yarn slows; the yarn itself ends the tie.
                stateStyle = StateStyle.Tied;
                // The tie keeps 1 - num of the speed: num 0.4 leaves 0.6, and num 1 or more stops
                // the racer.
                mTiedFactor = Mathf.Clamp01(1f - num);
                RefreshRunAnimation();
                GameObject woolObj;
                if (onlyID > 0 && CharacterMessage.intance.skillLibrary.TryGetValue(onlyID, out woolObj) && woolObj != null)
                {
                    Wool wool = woolObj.GetComponent<Wool>();
                    if (wool != null)
                    {
                        wool.CauseDamage(transform);
                    }
                }
                break;
            case HeartStyle.Electric:
                // num seconds of shock, standing still.
                StopCoroutine("HeartTime");
                mFSM.SetCurrentState(Character_HeartState.Instance());
                StartCoroutine("HeartTime", num);
                break;
            case HeartStyle.Leafattack:
                // num seconds slowed by the fraction num2.
                mBuffMgr.AddBuff(null, BuffID.SUBSPEED, num, num2.ToString(CultureInfo.InvariantCulture));
                Transform leaf = AssembleModel.Instance.Spawner("LeafEffect", transform.position, Quaternion.identity, string.Empty, Pool);
                leaf.parent = transform;
                leaf.GetComponent<Leafeffect>().Play(num, this);
                break;
            case HeartStyle.Silentmagic:
                // num is the caster's skill level; both skill buttons are silenced.
                float silentTime = 2f + num * 0.05f;
                mBuffMgr.AddBuff(null, BuffID.DISABLESKILLONE, silentTime, OperateType.SKILLONE.ToString());
                mBuffMgr.AddBuff(null, BuffID.DISABLESKILLTWO, silentTime, OperateType.SKILLTWO.ToString());
                Transform silent = AssembleModel.Instance.Spawner("SilentmagicEffect", transform.position, Quaternion.identity, string.Empty, Pool);
                silent.parent = transform;
                silent.GetComponent<SilentmagicEffect>().Play(silentTime, this);
                break;
        }
    }

    IEnumerator HeartTime(float time)
    {
        yield return new WaitForSeconds(time);
        RetrunHeart();
    }

    private void EndBuff(Buff buff)
    {
        // A finished buff is reset and no longer has an owner.
        if (buff.mOwner == this)
        {
            mBuffMgr.RemoveBuff(buff);
        }
    }
    #endregion

    #region 技能
    /// <summary>
    /// 释放技能：skillID 为角色的第几个技能（1~6），slot 为技能栏（1 或 2，用于沉默判断）。
    /// 不能释放时返回 false，调用方会稍后重试。
    /// </summary>
    public bool ReleaseSkill(int skillID, int slot)
    {
        if (!CanMove() || isEndRace)
        {
            return false;
        }
        // Any slot other than 2 counts as slot one.
        OperateType operate = slot == 2 ? OperateType.SKILLTWO : OperateType.SKILLONE;
        if (!mOperateEnable[(int)operate])
        {
            return false;
        }
        SkillName skillName;
        // Fails when the role has no such skill or the skill has no implementation, and then
        // nothing is reported.
        if (!TryGetSkillName(characterAttribute.roleID, skillID, out skillName) || !CastSkill(skillName))
        {
            return false;
        }
        // Only the main player's casts are reported to CharacterAttributeOfMainPlayer.
        if (IsMainPlayer)
        {
            CharacterAttributeOfMainPlayer.instance.GamePropEvent(0, skillID);
        }
        return true;
    }

    /// <summary>
    /// 释放技能时的动作：滑板进入滑行形态，电锯和冲撞进入冲击形态，其他技能做一个施法动作。
    /// </summary>
    public void AnimOfReleseSkill(SkillName skillName)
    {
        // A tied racer keeps its tie style, so it skips the skate and impact forms and only casts.
        if (stateStyle != StateStyle.Tied)
        {
            switch (skillName)
            {
                case SkillName.Skateboard:
                case SkillName.Skate:
                    stateStyle = StateStyle.Skate;
                    RefreshRunAnimation();
                    return;
                case SkillName.Chainsaw:
                case SkillName.BrutaImpact:
                    stateStyle = StateStyle.Impact;
                    RefreshRunAnimation();
                    return;
            }
        }
        // The cast pose shows only while running and not riding; a new cast cancels the pending
        // end, so the pose lasts 0.3 s from the latest cast.
        if (currentState == StateName.RunState && !mIsMount)
        {
            mAnim.Cast();
            CancelInvoke("EndCast");
            Invoke("EndCast", CastTime);
        }
    }

    void EndCast()
    {
        RefreshRunAnimation();
    }

    /// <summary>
    /// 角色的第 skillID 个技能：有角色时为 SkillName 中该角色的 6 个技能之一，电脑对手查 NpcSkills。
    /// </summary>
    public static bool TryGetSkillName(BaseCharacterID roleID, int skillID, out SkillName skillName)
    {
        if (roleID == BaseCharacterID.none)
        {
            return NpcSkills.TryGetValue(skillID, out skillName);
        }
        skillName = SkillName.Null;
        if (skillID < 1 || skillID > 6)
        {
            return false;
        }
        // Each role owns six consecutive values: Ninja (2) with skill 3 gives (2 - 1) × 6 + 3 = 9.
        skillName = (SkillName)(((int)roleID - 1) * 6 + skillID);
        return true;
    }

    /// <summary>
    /// 这个技能有实现，可以释放。
    /// </summary>
    public static bool CanRelease(SkillName skillName)
    {
        return SkillScripts.ContainsKey(skillName) || BuiltInSkills.Contains(skillName);
    }

    private bool CastSkill(SkillName skillName)
    {
        // Kaqiu, Arrowmagic and Machinegun are played here; every other skill needs an entry in
        // SkillScripts and a prefab at Skill/<name>.
        switch (skillName)
        {
            case SkillName.Kaqiu:
                CastKaqiu();
                return true;
            case SkillName.Arrowmagic:
                CastArrowmagic();
                return true;
            case SkillName.Machinegun:
                StartCoroutine("CastMachinegun");
                return true;
        }
        Type script;
        if (!SkillScripts.TryGetValue(skillName, out script))
        {
            return false;
        }
        // The skill object comes from Skill/<SkillName>, which carries the script.
        GameObject prefab = Resources.Load(SkillPrefabFolder + skillName) as GameObject;
        GameObject skillObj = Instantiate(prefab, transform.position, Quaternion.identity) as GameObject;
        // The object is named after its script type, so MasterBall gives MasterBalls, and Init is
        // given the caster.
        skillObj.name = script.Name;
        skillObj.GetComponent<SkillManager>().Init(transform, null);
        return true;
    }

    /// <summary>
    /// 大招：前方一屏内的对手全部被炸倒。
    /// </summary>
    private void CastKaqiu()
    {
        AnimOfReleseSkill(SkillName.Kaqiu);
        foreach (Transform other in CharacterMessage.intance.character.ToArray())
        {
            if (other == null || other == transform)
            {
                continue;
            }
            // Targets must be 0 to 20 units ahead in x and normal and unprotected; racers behind
            // the caster are never hit.
            float ahead = other.position.x - transform.position.x;
            Character target = other.GetComponent<Character>();
            if (ahead < 0f || ahead > KaqiuRange || !target.GetIsNormalNoProtected())
            {
                continue;
            }
            SpawnEffect("KaqiuBombEffect", other.position, EffectTime);
            // Each target still goes through its own DeathEvent, so its shield or pet can absorb
            // the blast.
            target.DeathEvent(DeathStyle.Kaqiu, transform, SkillName.Kaqiu);
        }
    }

    /// <summary>
    /// 箭魔法：一支箭从前方射回来，穿过路上所有对手。
    /// </summary>
    private void CastArrowmagic()
    {
        AnimOfReleseSkill(SkillName.Arrowmagic);
        // The arrow starts 12 ahead and 0.4 up, and its parameter, 24, is its flight length,
        // ending 12 behind the caster.
        Transform arrow = AssembleModel.Instance.Spawner("Arrow", transform.position + new Vector3(ArrowStart, 0.4f, 0f), Quaternion.identity, string.Empty, Pool);
        SkillManager skill = arrow.GetComponent<SkillManager>();
        skill.Init(transform, null, null, (ArrowStart + ArrowBehind).ToString(CultureInfo.InvariantCulture));
        skill.Fire();
    }

    /// <summary>
    /// 机枪：向前连射几发子弹。
    /// </summary>
    IEnumerator CastMachinegun()
    {
        AnimOfReleseSkill(SkillName.Machinegun);
        // Six bullets 0.12 s apart: the last leaves 0.6 s after the first, and the burst stops if
        // the caster dies.
        for (int i = 0; i < MachinegunBullets; i++)
        {
            if (currentState == StateName.DeathState)
            {
                break;
            }
            Transform bullet = AssembleModel.Instance.Spawner("MachinegunBullet", transform.position + new Vector3(0.5f, 0.4f, 0f), Quaternion.identity, string.Empty, Pool);
            SkillManager skill = bullet.GetComponent<SkillManager>();
            skill.conjure = transform;
            // Each bullet is given the caster, a range of 12 and a second attribute of 0.
            skill.attribute_1 = MachinegunRange;
            skill.attribute_2 = 0f;
            yield return new WaitForSeconds(MachinegunInterval);
        }
    }
    #endregion

    #region 宠物
    /// <summary>
    /// 召唤宠物骑乘（成功返回 true）；骑乘中再次召唤时，攻击型宠物（汽车、坦克）发动一次攻击，
    /// 此时返回 false 并把 attack 置为 true。
    /// </summary>
    public bool ReleaseMount(out bool attack)
    {
        attack = false;
        if (!CanMove() || isEndRace || !mOperateEnable[(int)OperateType.MOUNT])
        {
            return false;
        }
        // While riding, a Car or Tank gets one attack per ride; either way the call returns false.
        if (mIsMount)
        {
            if (!mMountAttackUsed && IsAttackMount(characterAttribute.mountID))
            {
                mMountAttackUsed = true;
                MountAttack();
                attack = true;
            }
            return false;
        }
        Mount();
        return true;
    }

    private static bool IsAttackMount(MOUNTID mountID)
    {
        return mountID == MOUNTID.Car || mountID == MOUNTID.Tank;
    }

    private void Mount()
    {
        mIsMount = true;
        mMountAttackUsed = false;
        // The pet prefab is loaded from Mount/<mountID>; its data and ride time come from
        // mountBean when there is one, otherwise the ride lasts 5 seconds.
        GameObject prefab = Resources.Load(MountPrefabFolder + characterAttribute.mountID) as GameObject;
        mMountObj = Instantiate(prefab, transform.position, Quaternion.identity) as GameObject;
        mMountObj.transform.parent = transform;
        mMountObj.transform.localPosition = Vector3.zero;
        if (characterAttribute.mountBean != null)
        {
            MountTools tools = mMountObj.GetComponent<MountTools>();
            tools.mountData = characterAttribute.mountBean;
            tools.Initial();
        }
        float time = characterAttribute.mountBean != null ? characterAttribute.mountBean.lastTime : DefaultMountTime;
        // Restarting the timer by name means only the latest ride's timer can end it.
        StopCoroutine("MountTime");
        StartCoroutine("MountTime", time);
        RefreshRunAnimation();
    }

    IEnumerator MountTime(float time)
    {
        yield return new WaitForSeconds(time);
        // A ride that runs out ends as a plain dismount, not as the pet's death.
        Dismount(false);
    }

    /// <summary>
    /// 下宠物：killed 为宠物替主人挡了攻击。
    /// </summary>
    private void Dismount(bool killed)
    {
        if (!mIsMount)
        {
            return;
        }
        mIsMount = false;
        // Ends the timer too, so a pet lost early does not cause a later dismount.
        StopCoroutine("MountTime");
        Destroy(mMountObj);
        mMountObj = null;
        // MountDeath fires only when the pet took a hit; MountCheck fires after it on every
        // dismount.
        if (killed && MountDeath != null)
        {
            MountDeath();
        }
        if (MountCheck != null)
        {
            MountCheck();
        }
        RefreshRunAnimation();
    }

    /// <summary>
    /// 宠物攻击：向前方最近的对手发射一枚炮弹。
    /// </summary>
    private void MountAttack()
    {
        // The attack animation plays even when no target is close enough.
        mMountObj.GetComponentInChildren<MountScriptLWF>().CarAttack();
        Transform target = CharacterMessage.intance.GetBehindTarget(transform, 1);
        // Only the upper bound is checked: the target may be at most 15 units ahead in x.
        if (target == null || target.position.x - transform.position.x > MountAttackRange)
        {
            return;
        }
        Transform shell = AssembleModel.Instance.Spawner("CarSheel", transform.position + Vector3.up * 0.5f, Quaternion.identity, string.Empty, Pool);
        // The shell tweens to the target in 0.3 s and is then despawned, while the hit on the
        // target is applied straight away.
        shell.DOMove(target.position, 0.3f).OnComplete(() => AssembleModel.Instance.Despawn(shell, Pool));
        target.GetComponent<Character>().DeathEvent(DeathStyle.Boom, transform, SkillName.Mount);
    }
    #endregion

    #region 名次
    /// <summary>
    /// 单机比赛冲线，rank 为名次。
    /// </summary>
    public void GetRank(int value)
    {
        // A racer already finished with a place ignores later ranks.
        if (isEndRace && rank > 0)
        {
            return;
        }
        rank = value;
        Finish();
    }

    /// <summary>
    /// 联网比赛：主角冲线，把冲线数据发给服务器，由服务器给出名次。
    /// </summary>
    public void SetRankMessage(int dbid)
    {
        TomatoTools tomato = KBEMgr.Instance.tomato;
        // The time sent is seconds since StartRun, written in the invariant culture.
        float spendTime = Time.time - mRaceStartTime;
        KBEMgr.Instance.reqTriggerRoomEvent((int)KBEngine.EEventType.EventType_RUNFINISH, dbid, 0,
            dbid + "," + tomato.PosToString(transform.position) + "," + tomato.PosToString(characterController.velocity) + ","
            + spendTime.ToString(CultureInfo.InvariantCulture), -2);
    }

    /// <summary>
    /// 联网比赛：服务器公布某个角色的冲线名次和冲线位置。
    /// </summary>
    public void GetRankMessage(int value, Vector3 pos, Vector3 velocity)
    {
        // Only the first place received calls Finish; later ones just update rank.
        bool first = rank <= 0;
        rank = value;
        // Copies move to the reported finish point in x and y; the owner keeps its own position.
        if (!IsAuthority)
        {
            transform.position = new Vector3(pos.x, pos.y, transform.position.z);
        }
        if (first)
        {
            Finish();
        }
    }

    private void Finish()
    {
        // The finish itself is set up once: isEndRace, a full brake and RoleArriveFinish.
        if (!isEndRace)
        {
            isEndRace = true;
            mFinishBrake = 1f;
            ShowRoleRankInGame.instance.RoleArriveFinish();
        }
        // The main player's result uses rank and the time since StartRun.
        if (IsMainPlayer)
        {
            CharacterAttributeOfMainPlayer.instance.RaceFinished(rank, Time.time - mRaceStartTime);
        }
    }
    #endregion

    #region 断线
    /// <summary>
    /// 本机断线：所有角色停下，主角结束比赛。
    /// </summary>
    public void OnDisableConnect()
    {
        // Runs once per racer; only the main player also ends the race for GameManager and the
        // camera.
        if (mDisconnected)
        {
            return;
        }
        mDisconnected = true;
        StopRace();
        if (IsMainPlayer)
        {
            GameManager.intance.OnForceToEnd();
            CameraMove_zh.Instance.ForceToEnd();
        }
    }
    #endregion

    #region 工具
    private static bool IsNetworked
    {
        // Only the two PvP modes count as networked; in every other mode this client owns every
        // racer.
        get { return GlobalData.gameModeType == GameModeType.PVPNormal || GlobalData.gameModeType == GameModeType.PVPLadder; }
    }

    /// <summary>
    /// 这个客户端掌管该角色：单机比赛的所有角色、联网比赛的主角、房主客户端上的机器人。
    /// </summary>
    private bool IsAuthority
    {
        get
        {
            if (!IsNetworked || isPlayer)
            {
                return true;
            }
            // Bots have a negative dbid and belong to the client that is the room's master; other
            // players' racers are not owned here.
            return characterAttribute.dbid < 0 && KBEMgr.Instance.PVPSystem.IsMaster();
        }
    }

    private int BotID
    {
        // The dbid is cast to int for the event calls.
        get { return (int)characterAttribute.dbid; }
    }

    private bool IsMainPlayer
    {
        get { return CharacterAttributeOfMainPlayer.instance.mainPlayer == transform; }
    }

    /// <summary>
    /// Racers made for a seat nobody took stay where they were put.
    /// </summary>
    private bool IsRegistered
    {
        get { return CharacterMessage.intance.character.Contains(transform); }
    }

    private void RefreshRunAnimation()
    {
        // Only a running racer changes animation here; other states keep theirs.
        if (currentState == StateName.RunState)
        {
            mAnim.Run(this);
        }
    }

    private void SpawnEffect(string effectName, Vector3 pos, float life)
    {
        Transform effect = AssembleModel.Instance.Spawner(effectName, pos, Quaternion.identity, string.Empty, Pool);
        // A life of 0 leaves the effect to return itself to the pool.
        if (life > 0f)
        {
            StartCoroutine(DespawnLater(effect, life));
        }
    }

    IEnumerator DespawnLater(Transform effect, float life)
    {
        yield return new WaitForSeconds(life);
        // Skipped when the effect was destroyed or is already inactive in the pool.
        if (effect != null && effect.gameObject.activeSelf)
        {
            AssembleModel.Instance.Despawn(effect, Pool);
        }
    }
    #endregion

    /// <summary>
    /// 角色动画：按状态播放角色身上 CharacterAnimation 的动作。角色所有组件启动之前的请求先记下，第一帧再播放。
    /// </summary>
    public class CharacterAnim
    {
        private Character mOwner;
        private CharacterAnimation mAnimation;
        /// <summary>
        /// The one request waiting for the first frame; a newer request replaces it.
        /// </summary>
        private Action mPending;
        private bool mReady;

        public CharacterAnim(Character owner)
        {
            mOwner = owner;
        }

        public void SetToFallAnimation(GameObject target)
        {
            Play(target, a => a.SetAnimationToFallJump());
        }

        public void SetAnimationToIdle(GameObject target)
        {
            Play(target, a => a.SetAnimationToIdle());
        }

        public void Flush()
        {
            // Runs the waiting request on the first call only; later calls return at once.
            if (mReady)
            {
                return;
            }
            mReady = true;
            if (mPending != null)
            {
                Action pending = mPending;
                mPending = null;
                pending();
            }
        }

        public void Idle(Character owner)
        {
            Play(owner.gameObject, a => a.SetAnimationToIdle());
        }

        public void Run(Character owner)
        {
            // Riding overrides every style; otherwise the style picks skate, impact, tied or plain
            // run.
            if (owner.isMount)
            {
                Play(owner.gameObject, a => a.SetAnimationToMounted());
                return;
            }
            switch (owner.stateStyle)
            {
                case StateStyle.Skate:
                    Play(owner.gameObject, a => a.SetAnimationToHoverBoard());
                    break;
                case StateStyle.Impact:
                    Play(owner.gameObject, a => a.SetAnimationToSuperdash());
                    break;
                case StateStyle.Tied:
                    Play(owner.gameObject, a => a.SetAniamtionToTiedRun());
                    break;
                default:
                    Play(owner.gameObject, a => a.SetAnimationToRun());
                    break;
            }
        }

        public void Jump(Character owner)
        {
            // While riding, jump and fall animations are skipped.
            if (owner.isMount)
            {
                return;
            }
            if (owner.stateStyle == StateStyle.Tied)
            {
                Play(owner.gameObject, a => a.SetAniamtionToTiedJump());
            }
            else
            {
                Play(owner.gameObject, a => a.SetAnimationToStartJump());
            }
        }

        public void DoubleJump(Character owner)
        {
            if (owner.isMount)
            {
                return;
            }
            if (owner.stateStyle == StateStyle.Tied)
            {
                Play(owner.gameObject, a => a.SetAniamtionToTiedJump());
            }
            else
            {
                Play(owner.gameObject, a => a.SetAnimationToStartDoubleJump());
            }
        }

        public void Fall(Character owner)
        {
            if (owner.isMount)
            {
                return;
            }
            Play(owner.gameObject, a => a.SetAnimationToFallJump());
        }

        public void Death(Character owner, DeathStyle deathStyle)
        {
            // Styles without a case here play the forward trip animation.
            switch (deathStyle)
            {
                case DeathStyle.CrashedBlood:
                    Play(owner.gameObject, a => a.SetAnimationToCrashedBlood());
                    break;
                case DeathStyle.LaunchBack:
                case DeathStyle.Blowfly:
                    Play(owner.gameObject, a => a.SetAniamtionToLaunchBack());
                    break;
                case DeathStyle.Smashed:
                case DeathStyle.Quake:
                    Play(owner.gameObject, a => a.SetAnimationToCrushed());
                    break;
                case DeathStyle.OutScreen:
                    Play(owner.gameObject, a => a.SetAniamtionToScreenCrash());
                    break;
                default:
                    Play(owner.gameObject, a => a.SetAniamtionToTridForward());
                    break;
            }
        }

        public void Heart(Character owner, HeartStyle heartStyle)
        {
            if (heartStyle == HeartStyle.Electric)
            {
                Play(owner.gameObject, a => a.SetAniamtionToElectric());
            }
            else
            {
                Play(owner.gameObject, a => a.SetAnimationToIdle());
            }
        }

        public void Cast()
        {
            Play(mOwner.gameObject, a => a.SetAnimationToCast());
        }

        public void PlaceLoop(int place)
        {
            switch (place)
            {
                case 1:
                    Play(mOwner.gameObject, a => a.SetAnimationToFirstPlaceLoop());
                    break;
                case 2:
                    Play(mOwner.gameObject, a => a.SetAnimationToSecondPlaceLoop());
                    break;
                case 3:
                    Play(mOwner.gameObject, a => a.SetAnimationToThirdPlaceLoop());
                    break;
                default:
                    Play(mOwner.gameObject, a => a.SetAnimationToFourthPlaceLoop());
                    break;
            }
        }

        public void Opacity(float opacity)
        {
            Play(mOwner.gameObject, a => a.SetCharacterOpacity(opacity));
        }

        private void Play(GameObject target, Action<CharacterAnimation> play)
        {
            // Requests for another object play at once; requests for the owner before the first
            // frame are held.
            CharacterAnimation animation = GetAnimation(target);
            if (animation == null)
            {
                return;
            }
            if (!mReady && target == mOwner.gameObject)
            {
                // Only the latest request matters once the racer is ready.
                mPending = () => play(animation);
                return;
            }
            play(animation);
        }

        private CharacterAnimation GetAnimation(GameObject target)
        {
            // The owner's CharacterAnimation is looked up once and cached; other targets are
            // looked up on every call.
            if (target == mOwner.gameObject)
            {
                if (mAnimation == null)
                {
                    mAnimation = target.GetComponentInChildren<CharacterAnimation>();
                }
                return mAnimation;
            }
            return target.GetComponentInChildren<CharacterAnimation>();
        }
    }
}
