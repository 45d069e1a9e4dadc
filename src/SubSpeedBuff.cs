/*
 * Negative buff that multiplies the owner's SubBuffSpeed by (1 - value), e.g. 0.2 gives 0.8, and
 * divides by the same factor on Finish before removing itself from the manager and resetting.
 */
using UnityEngine;

public class SubSpeedBuff : Buff
{
    private float mSpeedValue;
    public SubSpeedBuff()
        : base()
    {
        mBuffCategory = BuffCategory.NEGATIVE;
        Init();
    }


    public override void Init()
    {
        base.Init();
        mSpeedValue = 0f;
    }

    public override void Apply()
    {
        if (mBuffValue == null)
        {
            return;
        }
        mSpeedValue = float.Parse(mBuffValue);

        base.Apply();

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
}
