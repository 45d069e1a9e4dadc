/*
 * Shows broadcast messages as RollingBar items that scroll across a strip. Messages arrive through
 * the static RollingMsg event while this component is enabled, or wait in the static msgList and
 * are replayed in Start. Each message spawns a bar chained after the last one in rollingBarList.
 * The background fades in with the first bar and fades out when the last one is recycled. Awake
 * sets instance and initX, which RollingBar reads.
 */
using UnityEngine;
using System.Collections.Generic;

public class RollingMgr : MonoBehaviour 
{

	public RollingBar rollingBarPre;
	RollingBar rollingBarTmp;
	/// <summary>
	/// Bars in spawn order; new bars are placed after the last entry.
	/// </summary>
	List<RollingBar> rollingBarList = new List<RollingBar>();

    /// <summary>
    /// Pending messages shared across instances; GetStr removes a message once it has a bar.
    /// </summary>
    public static List<string> msgList = new List<string>();

    bool isShow;
    public Transform barContent;
    public tk2dSlicedSprite barBg;

    public delegate void OnRollingMsgEvent(string msg);
    public static event OnRollingMsgEvent RollingMsg;
    /// <summary>
    /// Does nothing when no RollingMgr is enabled, so the message is dropped unless it is also in
    /// msgList.
    /// </summary>
    public static void TriggerOnRollingMsg(string msg)
    {
        if (RollingMsg != null)
        {
            RollingMsg(msg);
        }
    }

    /// <summary>
    /// Local x where bars start; Awake sets it to 6 plus the screen offset, so an offset of 0.5
    /// gives 6.5.
    /// </summary>
    public static float initX = 6;

    public static RollingMgr instance;
    void Awake()
    {
        instance = this;
        ScreenAdaptation();
		rollingBarPre.CreatePool();
	}
    //屏幕自适应
    private void ScreenAdaptation()
    {
        initX = 6 + UISceneManager.screenOffsetScale;
    }
    void OnEnable()
    {
        RollingMsg += GetStr;
    }
    void OnDisable()
    {
        RollingMsg -= GetStr;
    }

    void Start()
    {
        if (msgList.Count != 0)
        {
            // Works on a copy because GetStr removes entries from msgList during the loop.
            List<string> pending = new List<string>(msgList);
            for (int i = 0; i < pending.Count; i++)
            {
                GetStr(pending[i]);
            }
        }
    }
    public static void Init()
    {
        msgList.Clear();
    }

    void GetStr(string msg)
    {
        rollingBarTmp = rollingBarPre.Spawn();
        rollingBarTmp.SetStr(msg);
        if (rollingBarList.Count > 0)
        {
            rollingBarTmp.SetLocalPos(rollingBarList[rollingBarList.Count - 1]);
        }
        else
        {
            rollingBarTmp.SetLocalPos(null);
        }

        rollingBarList.Add(rollingBarTmp);
        
        StartShow();

        // Remove drops only the first equal entry, so duplicate queued texts each need their own
        // call.
        if (msgList.Contains(msg))
        {
            msgList.Remove(msg);
        }

	}

    void StartShow()
    {
        if (!isShow)
        {
            isShow = true;
            // Fades from the current alpha, so a fade that is still running continues without a
            // jump.
            Util_zh.AlphaTo(barBg.gameObject, barBg.color.a, 0.5f, 0.3f);
        }
    }

    void EndShow()
    {
        if (isShow)
        {
            isShow = false;
            Util_zh.AlphaTo(barBg.gameObject, barBg.color.a, 0, 0.3f);
        }
    }
	
    /// <summary>
    /// Linear search; a bar not in the list is neither removed nor destroyed.
    /// </summary>
    public void RecycleBar(RollingBar recyclebar)
    {
        for (int i = 0; i < rollingBarList.Count; i++)
        {
            if (recyclebar == rollingBarList[i])
            {
                rollingBarList.RemoveAt(i);
                Destroy(recyclebar.gameObject);

                if (rollingBarList.Count == 0)//隐藏
                {
                    EndShow();
                }
                return;
            }
        }
    }
}
