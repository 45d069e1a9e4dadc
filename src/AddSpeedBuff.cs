/*
 * Positive buff that parses its value string as a float and adds it to the owner's AddBuffSpeed on
 * Apply. When it finishes, it subtracts the same amount, removes itself from the manager and
 * resets its fields.
 */
using UnityEngine;

public class AddSpeedBuff : Buff
{
    private float mSpeedValue;

    public AddSpeedBuff()
        : base()
    {
        mBuffCategory = BuffCategory.POSITIVE;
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

        mOwner.AddBuffSpeed += mSpeedValue;
    }

    public override void Finish()
    {
        base.Finish();

        if (mFinished)
        {
            mOwner.AddBuffSpeed -= mSpeedValue;
            mMgr.RemoveBuff(this);
            Init();
        }
    }
}
