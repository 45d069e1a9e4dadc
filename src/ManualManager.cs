/*
 * Shows the player's energy against an upper limit, plus a countdown to the server's energy
 * cooldown stamp. Values are read from AccountInformation in Start and later from its
 * ValueUpdateEvent. Each new stamp starts FreshTime, which recomputes the time left from KBEMgr's
 * NetTime every second and hides the timer text once the stamp is reached.
 */
using UnityEngine;
using System.Collections;

public class ManualManager : MonoBehaviour
{
    private const int MinutesPerManual = 3;
    /// <summary>
    /// InitManual replaces this with the PlayerPrefs value; 60 applies only when the key is
    /// missing.
    /// </summary>
    private int ManualUpperLimit = 60;

    /// <summary>
    /// 是否为满体力
    /// </summary>
    public bool isFullManual
    {
        get
        {
            return manualValue >= ManualUpperLimit;
        }
    }
    /// <summary>
    /// 体力单例
    /// </summary>
    public static ManualManager instance;
    /// <summary>
    /// 当前体力值
    /// </summary>
    public int manualValue = 0;
    /// <summary>
    /// 当前剩余分
    /// </summary>
    public static int Minute = 0;
    /// <summary>
    /// 当前剩余秒
    /// </summary>
    public static int Second = 0;
    /// <summary>
    /// 剩余时间差（计时器应用）
    /// </summary>
    private int DateOffset = 0;
    public TextMesh ManualText;
    public TextMesh TimeText;
    private int svrTimeStamp;
    private int curNetTime { get { return KBEMgr.Instance.NetTime; } }


    void Awake()
    {
        instance = this;
    }

    void OnEnable()
    {
        AccountInformation.Instance.ValueUpdateEvent += OnValueUpdateEventArgs;
    }
    void OnDisable()
    {
        AccountInformation.Instance.ValueUpdateEvent -= OnValueUpdateEventArgs;
    }
    private void OnValueUpdateEventArgs(object obj, ValueUpdateEventArgs valueUpdateEventArgs)
    {
        // The key strings must match those the sender raises; other keys are ignored.
        if (valueUpdateEventArgs.key == "EnergyValue")
        {
            manualValue = (int)valueUpdateEventArgs.newValue;
            ManualText.text = manualValue + @"/" + ManualUpperLimit;
        }
        else if (valueUpdateEventArgs.key == "EnergyCdValue")
        {
            svrTimeStamp = (int)valueUpdateEventArgs.newValue;
            // Starts another loop. Earlier FreshTime loops read the same svrTimeStamp field, so
            // they also follow the new stamp.
            StartCoroutine(FreshTime());
        }
    }

    // Use this for initialization
    void Start()
    {
        InitManual();
    }
    private void InitManual()
    {
        ManualUpperLimit = PlayerPrefs.GetInt("ManualUpperLimit", ManualUpperLimit);
        manualValue = AccountInformation.Instance.Energy;
        svrTimeStamp = AccountInformation.Instance.EnergyCd;
        Debug.Log("svrTimeStamp:" + svrTimeStamp + ",curNetTime:" + curNetTime);
        ManualText.text = manualValue + @"/" + ManualUpperLimit;
        StartCoroutine(FreshTime());
    }
    /// <summary>
    /// 剩余时间计时器
    /// </summary>
    private IEnumerator FreshTime()
    {
        // DateOffset is the number of seconds left; the timer text is shown only while it is
        // positive.
        DateOffset = svrTimeStamp - curNetTime;
        TimerMove(DateOffset > 0);
        
        while (DateOffset > 0)
        {
            DateOffset = svrTimeStamp - curNetTime;
            // The minutes wrap at MinutesPerManual. With 250 s left, 250/60 = 4 and 4 % 3 = 1, and
            // 250 % 60 = 10, so the text reads "1:10".
            Minute = (DateOffset / 60) % MinutesPerManual;
            Second = DateOffset % 60;
            TimeText.text = Minute.ToString() + ":" + Second.ToString("00");

            yield return new WaitForSeconds(1);
        }
        // Reached once the offset drops to 0 or below.
        TimerMove(false);
    }
    private void TimerMove(bool isShow)
    {
        if (isShow)
        {
            TimeText.renderer.enabled = true;
        }
        else
        {
            TimeText.renderer.enabled = false;
        }
    }
}
