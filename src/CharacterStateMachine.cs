/// <summary>
/// 角色状态基类：每个状态是无数据的单例，进入、每帧执行、退出时都拿到所属角色。
/// </summary>
public abstract class CharacterState
{
    /// <summary>
    /// 状态名，Character.currentState 读的就是它。
    /// </summary>
    public abstract StateName Name { get; }

    /// <summary>
    /// The three hooks are empty by default, so a state overrides only the ones it needs.
    /// </summary>
    public virtual void Enter(Character owner)
    {
    }

    public virtual void Execute(Character owner)
    {
    }

    public virtual void Exit(Character owner)
    {
    }
}

/// <summary>
/// 角色状态机：Character.GetFSM() 返回它，SetCurrentState 切换状态（先退出旧状态再进入新状态），
/// Update 由角色每帧调用。
/// </summary>
public class CharacterStateMachine
{
    private Character mOwner;
    private CharacterState mCurrentState;

    public CharacterStateMachine(Character owner)
    {
        mOwner = owner;
    }

    public CharacterState CurrentState
    {
        get { return mCurrentState; }
    }

    /// <summary>
    /// Exit runs before the field changes, so during Exit CurrentState still returns the old state.
    /// On the first call there is nothing to exit.
    /// </summary>
    public void SetCurrentState(CharacterState state)
    {
        if (mCurrentState != null)
        {
            mCurrentState.Exit(mOwner);
        }
        mCurrentState = state;
        // Passing the state that is already current runs its Exit and then its Enter again.
        mCurrentState.Enter(mOwner);
    }

    public void Update()
    {
        // SetCurrentState must have been called at least once before the first Update.
        mCurrentState.Execute(mOwner);
    }
}
