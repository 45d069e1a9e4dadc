/*
 * Negative buff that parses its value string as an OperateType name, asks the owner to disable
 * that operation on Apply and re-enables it on Finish. For SKILLONE and SKILLTWO on the player, it
 * also calls SkillChenMoStart and SkillChenMoStop on the player input object.
 */
using UnityEngine;
using System;

public class DisableOperateBuff : Buff
{
    public OperateType mOperateType;
    public DisableOperateBuff()
        : base()
    {
        mBuffCategory = BuffCategory.NEGATIVE;
        Init();
    }

   
    public override void Init()
    {
        base.Init();
    }

    public override void Apply()
    {
        if (mBuffValue == null)
        {
            return;
        }
        mOperateType = (OperateType)Enum.Parse(typeof(OperateType), mBuffValue);


        base.Apply();

        mOwner.ApplyBuffOperateChange(mOperateType, false);

        if(mOperateType == OperateType.SKILLONE || mOperateType == OperateType.SKILLTWO)
        {
            if(mOwner.isPlayer)
            {
                // Passes the OperateType's integer value minus 2 as the index; Finish passes the
                // same index to the stop call.
                CharacterMainPlayrtInputAndOutput.intance.SkillChenMoStart((int)mOperateType-2);
            }
        }
    }

    public override void Finish()
    {
        base.Finish();
        if (mFinished)
        {
            mOwner.ApplyBuffOperateChange(mOperateType, true);

            if (mOperateType == OperateType.SKILLONE || mOperateType == OperateType.SKILLTWO)
            {
                if (mOwner.isPlayer)
                {
                    CharacterMainPlayrtInputAndOutput.intance.SkillChenMoStop((int)mOperateType-2);
                }
            }
            mMgr.RemoveBuff(this);
            Init();
        }
    }
}
