/*
 * Holds at most one buff per BuffID for a character and drives them. Its Update raises
 * OnBuffUpdate, which every applied buff has subscribed to, and setting SubDebuffRate raises
 * OnBuffEvent so negative buffs rescale their duration. AddBuff first finishes and removes any
 * existing buff with the same id, except DECEMAGIC, which is refused while one is held.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class BuffMgr{
       private Character mCharacter;

       private Dictionary<BuffID, Buff> mBuff = new Dictionary<BuffID, Buff>();

       private float mSubDebuffRate;

       public float SubDebuffRate
       {
           get
           {
               return mSubDebuffRate;
           }
           // Every assignment raises OnBuffEvent with the new value, even when it is unchanged.
           set
           {
               mSubDebuffRate = value;
               if (OnBuffEvent != null)
               {
                OnBuffEvent(mSubDebuffRate);
               }
           }
       }

       public event Action OnBuffUpdate;

       public BuffMgr(Character character)
       {
           mCharacter = character;
       }

       public Buff AddBuff(Character giver, BuffID buffID, float buffTime, string buffValue, Action valueChangeCallBack = null, Action<Buff> finishCallBack = null)
       {
           if (mCharacter == null)
           {
               return null;
           }
           if (!CheckBuff(buffID))
           {
               return null;
           }

           // CheckBuff has already run, so an older buff with this id can be removed even when
           // this branch is skipped and null is returned.
           if (mCharacter.GetIsNormal())
           {
               Buff buff = Buff.CreateBuff(buffID);

               buff.Construct(mCharacter, giver, buffTime, buffValue, this, buffID, valueChangeCallBack, finishCallBack);

               // Dictionary.Add throws on a duplicate key; CheckBuff has just removed any existing
               // entry, and for DECEMAGIC it refuses instead.
               mBuff.Add(buffID, buff);

               buff.Apply();
               return buff;
           }

           return null;
       }

       public bool CheckBuff(BuffID buffID)
       {
           if (mBuff.ContainsKey(buffID))
           {
               if (buffID == BuffID.DECEMAGIC)
               {
                   return false;

               }
               else
               {
                RemoveBuffID(buffID);
               }
           }
           return true;
       }

       public void RemoveBuffID(BuffID buffID)
       {
           if (mBuff.ContainsKey(buffID))
           {
               // A subclass Finish calls RemoveBuff on itself, re-entering this method, which
               // finds the key, skips Finish because mFinished is set, and removes it; the outer
               // Remove then finds no key and does nothing.
               if (!mBuff[buffID].mFinished)
               {
                   mBuff[buffID].Finish();
               }

               mBuff.Remove(buffID);
           }
       }

       public void RemoveBuff(Buff buff)
       {
           RemoveBuffID(buff.mBuffID);
       }

       public void RemoveAllBuff()
       {
           if (mCharacter == null)
           {
               return;
           }

           if (mBuff.Count > 0)
           {
               // Finish on these buffs calls RemoveBuff, which edits mBuff, so a copy of its
               // values is walked here.
               foreach (Buff temp in new List<Buff>(mBuff.Values))
               {
                   if (!temp.mFinished)
                   {
                       temp.Finish();
                   }
               }
               mBuff.Clear();
           }
       }

       public event Action<float> OnBuffEvent; //刷新 

       public void Update()
       {
           if (OnBuffUpdate != null)
           {
               OnBuffUpdate();
           }
       }
   }
