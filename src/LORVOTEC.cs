/*
 * Sets up the third-party SDKs when the object starts, then passes login, payment and update calls
 * between the game and those SDKs. Start resets the analytics channel string to the bundle
 * version. InitChannel then reads the Android channel ID to prefix that string and set ChannelID,
 * after which Start starts WXLogin, TalkingData with that string, the YiSDK wrapper and Bugly. The
 * same channel string is reused whenever the app resumes from pause. A WXLogin result becomes a
 * KBEngine "login" event plus collector account data, while login and pay calls go through the
 * lazily created YiSDK.
 */
using UnityEngine;
using System.Diagnostics;
using System.Text;
using DG.Tweening;
using UnityEngine.UI;
using BridaTix.CSharp;
using System.IO;

/// <summary>
/// 用来初始化，初始化第三方SDK
/// </summary>
public class LORVOTEC : MonoSingleton<LORVOTEC>
{
    public const string WXAppID = "YOUR_WX_APP_ID";
    public const string WXAppSecret = "YOUR_WX_APP_SECRET";
    //Taking data appID
    public const string TakingDataAppID = "YOUR_TALKINGDATA_APP_ID";
    public string TakingDataChannelID = BundleVersion.version;

    private string BuglyAppId = "YOUR_BUGLY_APP_ID";

    public ChannelID ChannelID;

    TJCollector tjCollector;
    /// <summary>
    /// Built on first read and reused after, so every caller shares the one collector that
    /// OnWXLoginResult fills with account data.
    /// </summary>
    public TJCollector Collector
    {
        get
        {
            if (tjCollector == null)
                tjCollector = new TJCollector();
            return tjCollector;
        }
    }

    YiSDK yiSDK; 
    /// <summary>
    /// Created on first read; Start's call to Init creates it unless something read it earlier, and
    /// CallLogin and CallPay reuse the same object.
    /// </summary>
    public YiSDK YiJieSDK
    {
        get
        {
            if (yiSDK == null)
                yiSDK = new YiSDK();
            return yiSDK;
        }
    }

    void Start()
    {
        // InitChannel prepends a prefix to whatever this field holds, so it starts from the bare
        // version, and TalkingDataGA.OnStart comes after so the session gets the prefixed string.
        TakingDataChannelID = BundleVersion.version;
        InitChannel();
        Singleton<WXLogin>.Instance.Init(this, WXAppID, WXAppSecret);
        TalkingDataGA.OnStart(TakingDataAppID, TakingDataChannelID);

        YiJieSDK.Init();
        InitBugly();

    }
    private void OnApplicationPause(bool isPause)
    {
        // Pausing ends the TalkingData session and resuming starts a new one with the channel
        // string computed in Start.
        if (isPause == true)
        {
            UnityEngine.Debug.Log("游戏暂停 一切停止");
            TalkingDataGA.OnEnd();
        }
        else
        {
            UnityEngine.Debug.Log("游戏开始 万物生机");
            TalkingDataGA.OnStart(TakingDataAppID, TakingDataChannelID);
        }
    }
    void InitBugly()
    {
        // Debug mode is set before init, and the exception handler is enabled only after the app
        // ID is registered.
        BuglyAgent.ConfigDebugMode(true);
        BuglyAgent.InitWithAppId(BuglyAppId);
        BuglyAgent.EnableExceptionHandler();
    }

    void InitChannel()
    {
        //渠道ID的获得
        string uuid = null;
        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                // Appending to a null string yields the returned text; a null return leaves an
                // empty string, which matches no case and falls to default.
                uuid += jo.Call<string>("getChannelID");
            }
        }

        // Example: with bundle version 1.0 and an ID matching no case, TakingDataChannelID becomes
        // 母包1.0 and ChannelID becomes SYS.
        switch (uuid)
        {
            case "{DD72FEA8-BCEE13F4}":
                TakingDataChannelID = "小米" + TakingDataChannelID;
                ChannelID = ChannelID.XIAOMI;
                break;
            case "{F52F35C5-A04A1876}":
                TakingDataChannelID = "UC" + TakingDataChannelID;
                ChannelID = ChannelID.UC;
                break;
            case "{E7FDED80-15C8FD56}":
                TakingDataChannelID = "360" + TakingDataChannelID;
                ChannelID = ChannelID.QIHOO;
                break;
            case "{164B940D-82A0EC42}":
                TakingDataChannelID = "OPPO" + TakingDataChannelID;
                ChannelID = ChannelID.OPPO;
                break;
            case "{CE1EC100-25C4FE44}":
                TakingDataChannelID = "MIGU" + TakingDataChannelID;
                ChannelID = ChannelID.MIGU;
                break;
            default:
                TakingDataChannelID = "母包" + TakingDataChannelID;
                ChannelID = ChannelID.SYS;
                break;
        }
    }
    void Update()
    {
        // Key H fetches an image and saves it as a PNG named HeadImgTex under persistentDataPath,
        // skipping the write if that file already exists.
        if (Input.GetKeyDown(KeyCode.H))
        {
            var getUrl = "http://avatar.example/mmopen/headimg/0";

            StartCoroutine(HttpManager.RequestURL(getUrl, (www) =>
                {
                    if (www != null)
                    {
                        Debuger.Log("DownLoadImg Complete");
                        Debuger.Log(Application.persistentDataPath);
                        if (File.Exists(Application.persistentDataPath + "/" + "HeadImgTex"))
                            return;

                        byte[] bytes = www.texture.EncodeToPNG();
                        FileStream file = File.Open(Application.persistentDataPath + "/" + "HeadImgTex", FileMode.Create);
                        BinaryWriter writer = new BinaryWriter(file);
                        writer.Write(bytes);
                        file.Close();
                    }
                }
                )
            );

        }
        // Key J logs the two lottery times from KBEMgr, and key K sends reqUseEvent with fixed
        // arguments.
        if (Input.GetKeyDown(KeyCode.J))
        {
            UnityEngine.Debug.Log("reqGetAccountInfoByIDorName : " + KBEMgr.Instance.GetLotteryTime()
                + ", advaceTime : " + KBEMgr.Instance.GetAdvancedLotteryTime());
        }
        if (Input.GetKeyDown(KeyCode.K))
        {
            KBEMgr.Instance.reqUseEvent("2", 1, "friendbattle");
        }
    }

    public void CallWXLogin()
    {
        Singleton<WXLogin>.Instance.LoginWithWeixin();
    }

    public void OnWXLoginResult(string code)
    {
        Debuger.Log("code : " + code);
        // Any code other than the three listed error values is treated as a login code and handed
        // to HandleWXLoginResult with the callback below.
        if (code != WXLogin.WXERRCOD_IDLE && code != WXLogin.WXERRCOD_USER_CANCEL && code != WXLogin.WXERRCOD_AUTH_DENIED)
        {
            Singleton<WXLogin>.Instance.HandleWXLoginResult(code, () =>
                {
                    Debuger.Log("Login Account : " + Singleton<WXLogin>.Instance.mWXAppOpenID);
                    UILogin.instance.SetLoggedState(UILogin.UILoginState.IsLoggedIn, -1);
                    // The open ID is passed twice, followed by the UTF-8 bytes of the channel
                    // enum's name, for example SYS for the default channel.
                    KBEngine.Event.fireIn("login", Singleton<WXLogin>.Instance.mWXAppOpenID, Singleton<WXLogin>.Instance.mWXAppOpenID, Encoding.UTF8.GetBytes(LORVOTEC.Instance.ChannelID.ToString()));
                    Collector.SetAccount(Singleton<WXLogin>.Instance.mWXAppOpenID);
                    Collector.SetAccountType(AccountType.REGISTERED);
                    Collector.SetAccountName(Singleton<WXLogin>.Instance.mUserName);
                    // mSex is cast straight to Gender, so its numeric values must line up with
                    // that enum.
                    Collector.SetGender((Gender)Singleton<WXLogin>.Instance.mSex);
                }
            );
        }
        else
        {
            // WXERRCOD_IDLE matches neither branch and leaves the login UI unchanged.
            if (code == WXLogin.WXERRCOD_AUTH_DENIED)
            {
                UILogin.instance.SetLoggedState(UILogin.UILoginState.LogonFailure, -1);
            }
            else if (code == WXLogin.WXERRCOD_USER_CANCEL)
            {
                UILogin.instance.SetLoggedState(UILogin.UILoginState.NotLoggedIn, -1);
            }
        }
    }

    /// <summary>
    /// Ends the analytics session when this object is destroyed, pairing with the OnStart call in
    /// Start.
    /// </summary>
    void OnDestroy()
    {
        TalkingDataGA.OnEnd();
    }

    public void CallLogin()
    {
        YiJieSDK.Login();
    }

    /// <summary>
    /// Passes the raw result string to YiSDK without reading it here, as ExitResult and PayResult
    /// also do.
    /// </summary>
    void LoginResult(string result)
    {
        YiJieSDK.LoginResult(result);
    }

    void ExitResult(string result)
    {
        YiJieSDK.ExitResult(result);
    }

    public void CallPay(int unitprice, string unitname)
    {
        // The KBEMgr DBID becomes a string by concatenation onto string.Empty and is sent as the
        // third argument.
        YiJieSDK.Pay(unitprice, unitname, string.Empty + KBEMgr.Instance.GetDBID());
    }

    void PayResult(string result)
    {
        YiJieSDK.PayResult(result);
    }

    void InitResult(string result)
    {
        Debuger.Log("YiJieSDK init result : " + result);
    }

    public void QueryUpdate()
    {
        //转发到安卓平台
        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            // The activity reference lives outside the using block, so the runnable can still call
            // queryUpdate on it after jc is disposed.
            AndroidJavaObject javaObject = jc.GetStatic<AndroidJavaObject>("currentActivity");
            // runOnUiThread runs queryUpdate on the Android UI thread rather than on the thread
            // that called this method.
            javaObject.Call("runOnUiThread", new AndroidJavaRunnable(() =>
            {
                javaObject.Call("queryUpdate");
            }));
        }
    }
}
