/*
 * Defines the buff kinds and an abstract timed buff that a BuffMgr drives frame by frame.
 * CreateBuff maps a BuffID to a subclass, Construct fills in owner, giver, duration, value string
 * and manager, and Apply subscribes Update and OnBuffEvent to the manager's events. Each Update
 * adds the frame time to a counter and calls Finish once the duration is used up, otherwise
 * OnFrame. Finish fires the finish callback and unsubscribes both handlers; subclasses then undo
 * their effect, remove themselves and call Init.
 */
using UnityEngine;
using System;

public enum BuffID
{
    NULL,
    /// <summary>
    /// 加速
    /// </summary>
    ADDSPEED,   
    /// <summary>
    /// 减速
    /// </summary>
    SUBSPEED,   
    /// <summary>
    /// 获得护盾
    /// </summary>
    SHIELD,
    /// <summary>
    /// 减少负面状态持续时间
    /// </summary>
    SUBNEGATIVE,
    /// <summary>
    /// 禁用一段技能II操作
    /// </summary>
    DISABLEJUMPONE,
    /// <summary>
    /// 禁用一段技能II操作
    /// </summary>
    DISABLEJUMPTWO,
    /// <summary>
    /// 禁用二段技能I操作
    /// </summary>
    DISABLESKILLONE,
    /// <summary>
    /// 禁用二段技能II操作
    /// </summary>
    DISABLESKILLTWO,
    /// <summary>
    /// 减益魔法
    /// </summary>
    DECEMAGIC,
    END
}

public enum BuffCategory
{
    NULL,
    POSITIVE,    //getGood
    NEGATIVE     //counterBuff
}

public abstract class Buff
   {

    protected BuffMgr mMgr;

       public BuffID mBuffID;

       public BuffCategory mBuffCategory;

       protected float mOriginBuffTime;

       protected float mBuffTime;

       protected string mBuffValue;

       /// <summary>
       /// Seconds elapsed since Apply, reset by Init; Update compares it against mBuffTime rather
       /// than counting mBuffTime down.
       /// </summary>
       private float tick = 0f;

       public bool mFinished = false;

       public Character mOwner;

       public Character mGiver;

       public Action ValueChangeCallBack;

       public Action<Buff> FinishCallBack;

       protected Buff()
       {

       }

       public virtual void Construct(Character owner,Character giver, float buffTime, string buffValue, BuffMgr mgr, BuffID buffID, Action valueChangeCallBack = null, Action<Buff> finishCallBack = null)
       {
           mGiver = giver;
           mOwner = owner;
           mBuffTime = buffTime;
           mBuffValue = buffValue;
		   mMgr = mgr;
           mBuffID = buffID;
           // Keeps the starting duration, because OnBuffEvent can later scale mBuffTime.
           mOriginBuffTime = mBuffTime;
           // A null argument leaves any callback already held in place instead of clearing it.
           if (valueChangeCallBack != null)
           {
               ValueChangeCallBack = valueChangeCallBack;
           }
           if (finishCallBack != null)
           {
               FinishCallBack = finishCallBack;
           }
       }

       public virtual void Init()  //变量归零
       {
           mBuffTime = 0;
           mBuffValue = null;
           tick = 0;
           mFinished = false;
           mOwner = null;
           mGiver = null;
       }

       public virtual void Apply()  //应用
       {
           if (mMgr != null)
           {
               mMgr.OnBuffUpdate += Update;
           }
           if (mMgr != null)
           {
               mMgr.OnBuffEvent += OnBuffEvent;
           }
       }

       public void Update()
       {
           tick += Time.deltaTime;
           // E.g. mBuffTime 3 with frames of 0.05 s: tick reaches 3 on the 60th frame, 3 - 3 <= 0,
           // so Finish runs; the mFinished check skips Finish if it has already run.
           if (mBuffTime - tick <= 0 && !mFinished)
           {

               Finish();

           }
           else
           {
               OnFrame();
           }
       }

       public virtual void OnDestroy()
       {
           
       }
       public virtual void OnFrame() { }

       public virtual void Finish()
       {
           mFinished = true;
           if (FinishCallBack != null)
           {
               FinishCallBack(this);
           }
           // Cleared after the call so a later Finish on the same object does not fire it again.
           FinishCallBack = null;
           if (mMgr != null)
           {
               mMgr.OnBuffUpdate -= Update;
           }
           if (mMgr != null)
           {
               mMgr.OnBuffEvent -= OnBuffEvent;
           }
       }

       /// <summary>
       /// Returns null for NULL and for any id without a case, such as END. All four DISABLE ids
       /// share DisableOperateBuff, which reads the operation to disable from its value string.
       /// </summary>
       static public Buff CreateBuff(BuffID type)  //工厂模式
       {
           Buff buff = null;
           switch (type)
           {
               case BuffID.NULL:
                   break;
               case BuffID.ADDSPEED:
                   buff = new AddSpeedBuff();
                   break;
               case BuffID.SUBSPEED:
                   buff = new SubSpeedBuff();
				   break;
               case BuffID.SHIELD:
                   buff = new ShieldBuff();
                   break;
               case BuffID.SUBNEGATIVE:
                   buff = new SubNegativeBuff();
                   break;
               case BuffID.DISABLEJUMPONE:
                   buff = new DisableOperateBuff();
                   break;
               case BuffID.DISABLEJUMPTWO:
                    buff = new DisableOperateBuff();
                    break;
               case BuffID.DISABLESKILLONE:
                    buff = new DisableOperateBuff();
                    break;
               case BuffID.DISABLESKILLTWO:
                    buff = new DisableOperateBuff();
                    break;
               case BuffID.DECEMAGIC:
                   buff = new DecemagicBuff();
                   break;
           }
           return buff;
       }

       /// <summary>
       /// Only negative buffs react, scaling their total duration, e.g. 4 s with value 0.5 becomes
       /// 2 s; tick is untouched, so time already elapsed still counts.
       /// </summary>
       public void OnBuffEvent(float value)
       {
          if(mBuffCategory == BuffCategory.NEGATIVE)
          {
               mBuffTime *= value;  
          }
       }
    }
