/*
 * Defines the concrete racer states as lazily created singletons with no fields, so per-racer data
 * such as AirTime and vertical speed lives on Character. Each Execute moves the owner through one
 * Simulate call per frame: RunSpeed for running and the air states, zero for ready and hit, and
 * DeathSlideSpeed for death. Run switches to Fall after more than Character.FallDelay seconds off
 * the ground. The three air states hand off to owner.Land once the racer is grounded and not
 * rising. Enter only starts the matching animation through owner.Anim.
 */
using UnityEngine;

/// <summary>
/// 跑动：按当前速度向前跑；离开地面超过一小段时间就转为下落。
/// </summary>
public class Character_RunState : CharacterState
{
    /// <summary>
    /// One shared instance serves every racer, which is why the state stores nothing about its
    /// owner.
    /// </summary>
    private static Character_RunState instance;

    public static Character_RunState Instance()
    {
        if (instance == null)
        {
            instance = new Character_RunState();
        }
        return instance;
    }

    public override StateName Name
    {
        get { return StateName.RunState; }
    }

    public override void Enter(Character owner)
    {
        // Resetting the timer on entry keeps air time from an earlier state from counting toward a
        // fall.
        owner.AirTime = 0f;
        owner.Anim.Run(owner);
    }

    public override void Execute(Character owner)
    {
        owner.Simulate(owner.RunSpeed());
        if (owner.characterController.isGrounded)
        {
            owner.AirTime = 0f;
            // The finish check runs only on grounded frames of the run state.
            owner.CheckFinishStop();
        }
        else
        {
            // Small gaps and slopes do not count as falling; only a longer time in the air does.
            owner.AirTime += Time.deltaTime;
            // The comparison is strict, so air time exactly equal to FallDelay still counts as
            // running. Any grounded frame resets the timer to zero.
            if (owner.AirTime > Character.FallDelay)
            {
                owner.GetFSM().SetCurrentState(Character_FallState.Instance());
            }
        }
    }
}

/// <summary>
/// 准备：比赛开始前或冲线停下后原地站立，只受重力。
/// </summary>
public class Character_ReadyState : CharacterState
{
    private static Character_ReadyState instance;

    public static Character_ReadyState Instance()
    {
        if (instance == null)
        {
            instance = new Character_ReadyState();
        }
        return instance;
    }

    public override StateName Name
    {
        get { return StateName.ReadyState; }
    }

    public override void Enter(Character owner)
    {
        owner.Anim.Idle(owner);
    }

    public override void Execute(Character owner)
    {
        // Simulate still runs with zero speed instead of being skipped, so the racer keeps its
        // vertical movement while standing.
        owner.Simulate(0f);
    }
}

/// <summary>
/// 一段跳：起跳后继续向前，落地回到跑动。
/// </summary>
public class Character_JumpOnceState : CharacterState
{
    private static Character_JumpOnceState instance;

    public static Character_JumpOnceState Instance()
    {
        if (instance == null)
        {
            instance = new Character_JumpOnceState();
        }
        return instance;
    }

    public override StateName Name
    {
        get { return StateName.JumpOnceState; }
    }

    public override void Enter(Character owner)
    {
        owner.Anim.Jump(owner);
    }

    public override void Execute(Character owner)
    {
        owner.Simulate(owner.RunSpeed());
        // Being grounded is not enough. While VerticalSpeed is positive, as on the takeoff frame,
        // the jump goes on.
        if (owner.characterController.isGrounded && owner.VerticalSpeed <= 0f)
        {
            owner.Land();
        }
    }
}

/// <summary>
/// 二段跳：空中再跳一次，落地回到跑动。
/// </summary>
public class Character_JumpTwiceState : CharacterState
{
    private static Character_JumpTwiceState instance;

    public static Character_JumpTwiceState Instance()
    {
        if (instance == null)
        {
            instance = new Character_JumpTwiceState();
        }
        return instance;
    }

    public override StateName Name
    {
        get { return StateName.JumpTwiceState; }
    }

    public override void Enter(Character owner)
    {
        owner.Anim.DoubleJump(owner);
    }

    public override void Execute(Character owner)
    {
        // Uses the same landing rule as the single jump; only the animation started in Enter
        // differs.
        owner.Simulate(owner.RunSpeed());
        if (owner.characterController.isGrounded && owner.VerticalSpeed <= 0f)
        {
            owner.Land();
        }
    }
}

/// <summary>
/// 下落：没有起跳就离开了地面（跑出台阶），仍可二段跳，落地回到跑动。
/// </summary>
public class Character_FallState : CharacterState
{
    private static Character_FallState instance;

    public static Character_FallState Instance()
    {
        if (instance == null)
        {
            instance = new Character_FallState();
        }
        return instance;
    }

    public override StateName Name
    {
        get { return StateName.FallState; }
    }

    public override void Enter(Character owner)
    {
        owner.Anim.Fall(owner);
    }

    public override void Execute(Character owner)
    {
        // Forward speed is kept while falling, so running off a ledge does not stop the racer.
        owner.Simulate(owner.RunSpeed());
        if (owner.characterController.isGrounded && owner.VerticalSpeed <= 0f)
        {
            owner.Land();
        }
    }
}

/// <summary>
/// 死亡：按死法播放动画，被击飞的向后滑出一段，等待复活。
/// </summary>
public class Character_DeathState : CharacterState
{
    private static Character_DeathState instance;

    public static Character_DeathState Instance()
    {
        if (instance == null)
        {
            instance = new Character_DeathState();
        }
        return instance;
    }

    public override StateName Name
    {
        get { return StateName.DeathState; }
    }

    public override void Enter(Character owner)
    {
        // The death animation depends on LastDeathStyle, which has to be set before switching to
        // this state.
        owner.Anim.Death(owner, owner.LastDeathStyle);
    }

    public override void Execute(Character owner)
    {
        // A racer that fell out of the world stays where it is until it is reborn.
        if (!owner.FellOut)
        {
            // Once FellOut is set, Simulate is not called at all, so the racer does not move until
            // something else changes its state.
            owner.Simulate(owner.DeathSlideSpeed());
        }
    }
}

/// <summary>
/// 受击（触电、被定住）：原地不动，只受重力，时间到或 RetrunHeart 后回到跑动。
/// </summary>
public class Character_HeartState : CharacterState
{
    private static Character_HeartState instance;

    public static Character_HeartState Instance()
    {
        if (instance == null)
        {
            instance = new Character_HeartState();
        }
        return instance;
    }

    public override StateName Name
    {
        get { return StateName.HeartState; }
    }

    public override void Enter(Character owner)
    {
        // The hit animation depends on LastHeartStyle, which has to be set before the switch.
        // Execute never changes state, so leaving this state is up to other code.
        owner.Anim.Heart(owner, owner.LastHeartStyle);
    }

    public override void Execute(Character owner)
    {
        owner.Simulate(0f);
    }
}
