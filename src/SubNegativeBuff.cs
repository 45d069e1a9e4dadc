/*
 * Positive buff that multiplies the manager's SubDebuffRate by (1 - value) on Apply and divides by
 * the same factor on Finish. Each assignment raises OnBuffEvent, which rescales the durations of
 * negative buffs.
 */
using UnityEngine;

public class SubNegativeBuff : Buff
{
    private float mSubNegativeIntensity;
    public SubNegativeBuff()
        : base()
    {
        mBuffCategory = BuffCategory.POSITIVE;
        Init();
    }


    public override void Init()
    {
        base.Init();
        mSubNegativeIntensity = 0f;
    }

    public override void Apply()
    {
        if (mBuffValue == null)
        {
            return;
        }
        mSubNegativeIntensity = (float.Parse(mBuffValue));

        base.Apply();

        if (mMgr != null)
        {
            mMgr.SubDebuffRate *= (1f - mSubNegativeIntensity);
        }
    }

    public override void Finish()
    {
        base.Finish();
        if (mFinished)
        {
            mMgr.SubDebuffRate /= (1f - mSubNegativeIntensity);
            mMgr.RemoveBuff(this);
            Init();
        }
    }
}
