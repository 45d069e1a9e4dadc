/*
 * Negative buff that multiplies the owner's SubBuffSpeed by (1 - value) while active and divides
 * by the same factor on finish, e.g. 0.3 scales it by 0.7. Every frame it also adds up elapsed
 * time and lowers the owner's ShieldNum by one each time the total reaches one second.
 */
using UnityEngine;

public class DecemagicBuff : Buff
{
    private float mSpeedValue;
    private float heartTick;
    public DecemagicBuff() : base() { mBuffCategory = BuffCategory.NEGATIVE; Init();}

    public override void Init() { base.Init(); mSpeedValue = 0f;}

    public void OnDestory(){
        Debug.Log("HandleDestory");
        if (!mFinished)
        {
            Finish();
        }
    }

    public override void Apply()
    {
        if (mBuffValue == null){ return; }

        mSpeedValue = float.Parse(mBuffValue);

        base.Apply();
        heartTick = 0;
        mOwner.SubBuffSpeed *= (1f - mSpeedValue);
    }

    public override void Finish()
    {
        base.Finish();
        if (mFinished)
        {
            mOwner.SubBuffSpeed /= (1f - mSpeedValue);
            mMgr.RemoveBuff(this);
            Init();
        }
    }

    public override void OnFrame()
    {
        heartTick += UnityEngine.Time.deltaTime;
        // Resetting to zero drops the fraction past one second, so each count starts fresh.
        if ((int)heartTick == 1)
        {
            heartTick = 0;
            if (mOwner != null)
            {
                mOwner.ShieldNum--;
            }
        }
    }
}
