/*
 * Coordinates what happens after a match ends. Raising the static PVPStateResult event through
 * TriggerOnPVPStateResult makes the enabled manager stop its countdown and, one second later, pass
 * the finished-player list to PVPEndStat. SetResult appends a record to a local text file, stores
 * the role and mount for daily tasks outside Guide mode, and routes to the practice, guide or PVP
 * end flow. In PVP modes two timers, one after SetResult and one after the countdown, quit through
 * the camera unless PVPEndStat.isShow has been set.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Stat result manager. 结果统计以及展示
/// </summary>
public class StatResultManager : MonoBehaviour
{
    public CountDownEffect countDownPre;  //倒计时预设
    public Transform progress;

    public delegate void OnPVPStateResultEvent();
    /// <summary>
    /// Static, so it outlives any one manager; a manager subscribes only while it is enabled.
    /// </summary>
    public static event OnPVPStateResultEvent PVPStateResult;
    /// <summary>
    /// The null check skips raising when no manager is subscribed.
    /// </summary>
    public static void TriggerOnPVPStateResult()
    {
        if (PVPStateResult != null)
        {
            PVPStateResult();
        }
    }

    public static StatResultManager instance;
    void Awake()
    {
        instance = this;
        ObjectPoolExtensions.CreatePool(countDownPre);//倒计时对象池
    }

    void OnEnable()
    {
        PVPStateResult += SetPVPResult;
    }

    void OnDisable()
    {
        PVPStateResult -= SetPVPResult;
    }

    void SetPVPResult()
    {
        // Stopping by name works because Countdown is only ever started with the string overload,
        // in ShowCountDown.
        StopCoroutine("Countdown");
        StartCoroutine("waitForStat");
    }

    IEnumerator waitForStat()
    {
        yield return new WaitForSeconds(1);
        PVPEndStat.instance.StatResult(KBEMgr.Instance.PVPSystem.mFinishPlayers);
    }
    /// <summary>
    /// Sets the result. 设置战绩信息
    /// </summary>
    /// <param name="rank">Rank.</param> 	//竞技排名
    /// <param name="starNumber">Star number.</param> //关卡模式星星才有
    /// <param name="killNum">Kill number.</param> 	//击杀排行
    /// <param name="deathNum">Death number.</param> 	//死亡次数
    /// <param name="time">Time.</param> 		//时间
    public void SetResult(int rank, int starNumber, int killNum, int deathNum, float time, int skillcount, int mountCount)
    {
        WriteResult(rank, starNumber, killNum, deathNum, time, skillcount, mountCount);
        if (GlobalData.gameModeType != GameModeType.Guide)
        {
            LoadingSaveData.GetInstance().dailyTaskSaveData.setUseRole_Game(CharacterAttributeOfMainPlayer.instance.mainPlayer.GetComponent<CharacterAttribute>().roleID);
            LoadingSaveData.GetInstance().dailyTaskSaveData.setUseMount_Game(CharacterAttributeOfMainPlayer.instance.mainPlayer.GetComponent<CharacterAttribute>().mountID);
        }
        if (GlobalData.gameModeType == GameModeType.Practice)
        {
            LevelEndStat.instance.StatResult(rank, starNumber, killNum, deathNum, time, skillcount, mountCount);
        }
        else if (GlobalData.gameModeType == GameModeType.Guide)
        {
            NovicePractise.intance.GetEndEvent();
        }
        else if (GlobalData.gameModeType == GameModeType.PVPNormal || GlobalData.gameModeType == GameModeType.PVPLadder)
        {
            StartCoroutine("WaitForPVPBackToUI");
        }
    }

    IEnumerator WaitForPVPBackToUI()
    {
        // Fallback exit: if the result panel has not been shown 18 s after SetResult, the match
        // quits through the camera on its own.
        yield return new WaitForSeconds(18);
        if (!PVPEndStat.instance.isShow)
        {
            CameraMove_zh.Instance.Quit();
        }
    }

    public void ShowCountDown()  //开启倒计时协程
    {
        StartCoroutine("Countdown");
    }

    /// <summary>
    /// Countdown 倒计时
    /// </summary>
    IEnumerator Countdown()
    {
        CountDownEffect temp = null;
        for (int i = 0; i < 10; i++)
        {
            temp = ObjectPoolExtensions.Spawn(countDownPre);
            temp.transform.SetParent(transform);
            temp.transform.localPosition = new Vector3(0, 2.24f, 0);

            temp.NumValue = 9 - i;
            yield return new WaitForSeconds(1);
        }
        
        if (GlobalData.gameModeType == GameModeType.PVPNormal || GlobalData.gameModeType == GameModeType.PVPLadder)
        {
            yield return new WaitForSeconds(5);
            if (!PVPEndStat.instance.isShow)
            {
                CameraMove_zh.Instance.Quit();
            }
        }
    }

    /// <summary>
    /// Appends to LDKP_Result.txt under the persistent data path: a blank separator line, then
    /// timestamp, mode, rank, stars, kills, deaths and time. Each line reopens the file in append
    /// mode as UTF-8.
    /// </summary>
    void WriteResult(int rank, int starNumber, int killNum, int deathNum, float time, int skillcount, int mountCount) //输出测试 20151118
    {
        string path = Application.persistentDataPath + "/LDKP_Result.txt";
        List<string> strs = new List<string>();

        string str = null;

        str = "记录时间：" + System.DateTime.Now;
        strs.Add(str);

        if (GlobalData.gameModeType == GameModeType.Practice)
        {
            str = "比赛模式：关卡模式";
        }
        else if (GlobalData.gameModeType == GameModeType.PVPNormal)
        {
            str = "比赛模式：常规模式";
        }
        else if (GlobalData.gameModeType == GameModeType.PVPLadder)
        {
            str = "比赛模式：天梯模式";
        }
        strs.Add(str);
        str = "名次：" + "第 " + rank + " 名";
        strs.Add(str);
        str = "星星数量：" + starNumber;
        strs.Add(str);
        str = "击杀数量：" + killNum;
        strs.Add(str);
        str = "死亡次数：" + deathNum;
        strs.Add(str);
        // Two decimals, e.g. 83.456 is written as 83.46.
        str = "完成时间：" + time.ToString("F2");
        strs.Add(str);
        string[] ss = strs.ToArray();
        
        using (System.IO.StreamWriter sw = new System.IO.StreamWriter(path, true, System.Text.Encoding.UTF8))//不覆盖原有文本
        {
            sw.WriteLine(string.Empty);
        }
        foreach (string s in ss)
        {
            using (System.IO.StreamWriter sw = new System.IO.StreamWriter(path, true, System.Text.Encoding.UTF8))//不覆盖原有文本
            {
                sw.WriteLine(s);
            }
        }
    }
}
