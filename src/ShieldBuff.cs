/*
 * Positive buff that adds an integer shield count to the owner on Apply, records the total right
 * after, and may subscribe a callback to the owner's ShieldEvent. On Finish it removes only the
 * part of its grant not yet used up and unsubscribes the callback.
 */
using UnityEngine;

public class ShieldBuff : Buff
{
    private int mShieldValue;
    private int mOriginVaule;
    public ShieldBuff()
        : base()
    {
        mBuffCategory = BuffCategory.POSITIVE;
        Init();
    }

    public override void Init()
    {
        base.Init();
        mShieldValue = 0;
    }

    public override void Apply()
    {
        if (mBuffValue == null)
        {
            return;
        }
        mShieldValue = int.Parse(mBuffValue);

        base.Apply();

        mOwner.ShieldNum += mShieldValue;

        // Any drop from this total by Finish is counted as shields already spent.
        mOriginVaule = mOwner.ShieldNum;

        if (ValueChangeCallBack != null)
        {
            mOwner.ShieldEvent += ValueChangeCallBack;
        }
    }

    public override void Finish()
    {
        base.Finish();
        if (mFinished)
        {

            // e.g. 3 granted with a total of 5, and 2 used leaving 3: remove 3 - 2 = 1, never below 0.
            int differenceVaule = mOriginVaule - mOwner.ShieldNum;

            mOwner.ShieldNum -= Mathf.Max(0, mShieldValue - differenceVaule);

            if (ValueChangeCallBack != null)
            {
                mOwner.ShieldEvent -= ValueChangeCallBack;
            }
            ValueChangeCallBack = null;

            mMgr.RemoveBuff(this);
            Init();
        }
    }
}
