/*
 * Counts down the hatch of the EggItem on the same object. It reads the target time from save data
 * by egg number and compares it each second with server time. The remaining time is shown as
 * HH:MM:SS. Once it reaches zero, the egg and MountSystemManager are set to the finished state,
 * and the info panel refreshes if this is the current egg.
 */
using UnityEngine;
using System;

public class EggHatchTimer : MonoBehaviour
{
    public TextMesh HatchRestTimeText;

	private int		   PetNumber;
    private DateTime	     HatchTargetTime;
    private TimeSpan        HatchRestTime;
    private int              HatchNeedSeconds;
	public bool			IsHatching;
	public bool			IsFinishHatch;
    private EggItem         petNest;
    private TimeSpan offTime = new TimeSpan(1L);
    void Start()
    {
        petNest = GetComponent<EggItem>();
        PetNumber = petNest.eggNum;
        JugeCountTime();
    }
    
    public void StartHatch()
	{
		IsHatching = true;
		IsFinishHatch = false;
		PetNumber = petNest.eggNum;
		NormalCountTime();
	}

    public void NormalCountTime()
    {
        HatchTargetTime = GetHatchTargetTime(PetNumber);

        // The method is invoked by its string name, so renaming JugeHatchRestTime would stop the
        // countdown without an error. The first check runs immediately because the delay is zero.
        InvokeRepeating("JugeHatchRestTime", 0, 1);
    }


    public void StopCountHatchRestTime(bool isFinished)
    {
        IsHatching = false;
        CancelInvoke("JugeHatchRestTime");
        IsFinishHatch = isFinished;
        // The finished state is set on both the item and MountSystemManager, whether or not the
        // hatch finished.
        petNest.SetStateNum(MountSystemManager.EggStateFinish);
        MountSystemManager.instance.SetEggState(petNest.eggNum, MountSystemManager.EggStateFinish);
        //此为孵化的当前蛋
        if (petNest == EggInfoManager.instance.GetCurEgg())
        {
            EggInfoManager.instance.FreshPanelInfo();
        }
    }

    void JugeCountTime()
    {
        // Only a hatching egg resumes its countdown on start.
        if (petNest.GetState() == MountSystemManager.EggStateHatching)
        {
            NormalCountTime();
        }
    }
    DateTime GetHatchTargetTime(int PetIndex)
    {
       	// This also overwrites the HatchTargetTime field directly, not only through the return
       	// value.
       	HatchTargetTime = LoadingSaveData.GetInstance().eggData[PetIndex].time;
        return HatchTargetTime;
    }
    public void JugeHatchRestTime()
    {
        HatchRestTime = HatchTargetTime - Util_zh.GetTimer(MonoSingleton<KBEMgr>.Instance.NetTime);
        if (HatchRestTime > TimeSpan.Zero)
        {
            IsHatching = true;
            HatchRestTimeText.text = HatchRestTime.Hours.ToString("00") + ":" + HatchRestTime.Minutes.ToString("00") + ":" + HatchRestTime.Seconds.ToString("00");
            //此为孵化的当前蛋
            if (petNest == EggInfoManager.instance.GetCurEgg())
            {
                EggInfoManager.instance.FreshPanelInfo();
            }
        }
        else
        {
            StopCountHatchRestTime(true);
        }
    }
    public int GetRestHours()
    {
        // offTime is one tick, so a remaining span of exactly 2:00:00 becomes 1:59:59.9999999 and
        // reports 1 hour.
        HatchRestTime = HatchTargetTime - Util_zh.GetTimer(MonoSingleton<KBEMgr>.Instance.NetTime) - offTime;

        return HatchRestTime.Hours;
    }
}
