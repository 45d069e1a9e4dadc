/*
 * Drives the login flow on the KBEngine side and reports the results to the login UI. Awake labels
 * internal test builds, Start registers four server callbacks by method name, and OnDestroy
 * removes them. A login failure logs the server's error and moves UILogin into its failure state
 * with the code. The download link from the server is kept in a static field.
 */
using UnityEngine;
using System;
using KBEngine;

public class LoginSystem : MonoBehaviour
{      
    public string localVersion = "16.01.01";
    public static string downloadURL;
    Account account;
    void Awake()
    {
        //初始化main
        KBEMain e = GetComponent<KBEMain>();
        // Requires a KBEMain component on the same GameObject; only the Range address changes the
        // version label, and only if the login UI already exists.
        if (e.ip == KBEMain.IP.Range) 
        {
            if (UILogin.instance != null)
            {
                UILogin.instance.versionText.text = "乱斗酷跑内网测试版";
               
            }
        }
    }

    // Use this for initialization
    void Start()
    {
        InstallEvents();
    }

    /// <summary>
    /// 安装需要的事件监听。
    /// </summary>
    private void InstallEvents()
    {
        Event.registerOut("onCreateAccountResult", this, "onCreateAccountResult");
        Event.registerOut("onLoginFailed", this, "onLoginFailed");
        Event.registerOut("onLoginSuccessfully", this, "onLoginSuccessfully");
        Event.registerOut("onAppDownLoadLink", this, "onAppDownLoadLink");
    }

    void OnDestroy()
    {
        //注销该类所有绑定成员函数到事件。
        Event.deregisterOut(this);
    }

    /// <summary>
    /// 创建账号的结果
    /// </summary>
    /// <param name="retcode"></param>
    /// <param name="datas"></param>
    public void onCreateAccountResult(UInt16 retcode, Byte[] datas)
    {
        Debuger.Log("onCreateAccountResult");
        // A code of 0 means success and is not logged; any other code is logged with the server's
        // text for it.
        if (retcode != 0)
        {
            Debuger.LogError("createAccount is error(注册账号错误)! err=" + KBEngineApp.app.serverErr(retcode));
            return ;
        }
    }
    

    /// <summary>
    /// 登陆失败
    /// </summary>
    /// <param name="failedcode"></param>
    public void onLoginFailed(UInt16 failedcode)
    {
        // Code 20 also logs the extra data the server sent, decoded as ASCII.
        if (failedcode == 20)
        {
            Debuger.LogError("login is failed(登陆失败), err=" + KBEngineApp.app.serverErr(failedcode) + ", " +
                              System.Text.Encoding.ASCII.GetString(KBEngineApp.app.serverdatas()));
        }
        else
        {
            Debuger.LogError("login is failed(登陆失败), err=" + KBEngineApp.app.serverErr(failedcode));
        }

        //设置登陆按钮状态
        UILogin.instance.SetLoggedState(UILogin.UILoginState.LogonFailure, failedcode);
    }

    /// <summary>
    /// 登陆成功
    /// </summary>
	public void onLoginSuccessfully(UInt64 rndUUID, Int32 eid, String serverVersion, Account accountEntity)
    {
        Debuger.Log("login is successfully!(登陆成功!)");
        // The player entity is stored before the isPlayer check, so it is kept even when the
        // method returns early.
        account = (Account)KBEngineApp.app.player();
        if (!accountEntity.isPlayer())
            return;

        Debuger.Log("login is successfully!(登陆成功!)");
    }

    private void ReqAppDownLoadLink()
    {
    }


    public void onAppDownLoadLink(string downloadlink)
    {
        // The link is stored in a static field, so other classes can read it without a reference
        // to this component.
        downloadURL = downloadlink;

    }
}
