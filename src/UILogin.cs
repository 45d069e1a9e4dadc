/*
 * Runs the login screen. It shows a status line and a loading sprite, and shows or hides the login
 * buttons according to loginState. Clicks start one of several login paths: a device-ID login, a
 * channel SDK login, or fixed test accounts on the btns array. Each sends "login" or
 * "reLoginBaseapp" into KBEngine. A named countTime coroutine sets a timeout state if the state is
 * still IsLoggedIn when the timer ends. LoginSystem reports failures back through SetLoggedState,
 * which stores the error code before the state setter shows the matching message.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

public class UILogin : MonoBehaviour
{
    public enum UILoginState
    {
        NotLoggedIn,
        IsAuthorizing,
        IsLoggedIn,
        LoginSuccess,
        LogonFailure,
        LogonOverTime,
    }

    UILoginState _loginState;

    /// <summary>
    /// Setting the property updates the text, the sprite visibility and the button panel in one
    /// step. The text scale is reset first, so only IsAuthorizing ends up at 0.8.
    /// </summary>
    public UILoginState loginState
    {
        get { return _loginState; }
        set
        {
            _loginState = value;
            stateText.transform.localScale = Vector3.one;
            switch (_loginState)
            {
                case UILoginState.NotLoggedIn:
                    stateText.text = string.Empty;
                    loadingSprite.renderer.enabled = false;
                    btnContent.gameObject.SetActive(true);
                    break;
                case UILoginState.IsAuthorizing:
                    // If loadMode matches neither case, the previous text stays while the loading
                    // sprite is shown.
                    if (GlobalData.loadMode == LoginMode.Weixin)
                    {
                        stateText.text = "正在获取微信权限…";
                    }
                    else if (GlobalData.loadMode == LoginMode.QQ)
                    {
                        stateText.text = "正在获取QQ权限…";
                    }
                    stateText.transform.localScale = Vector3.one*0.8f;
                    loadingSprite.renderer.enabled = true;
                    btnContent.gameObject.SetActive(false);
                    break;
                case UILoginState.IsLoggedIn:
                    stateText.text = "正在登录中……";
                    loadingSprite.renderer.enabled = true;
                    btnContent.gameObject.SetActive(false);
                    break;
                case UILoginState.LoginSuccess:
                    stateText.text = "登录成功";
                    loadingSprite.renderer.enabled = true;
                    btnContent.gameObject.SetActive(false);
                    break;
                case UILoginState.LogonFailure:
                    // errorID is read here; SetLoggedState assigns it before this setter runs.
                    ShowErrorText(errorID);
                    loadingSprite.renderer.enabled = false;
                    btnContent.gameObject.SetActive(true);//登录失败将显示显示登录按钮
                    break;
                case UILoginState.LogonOverTime:
                    stateText.text = "登录超时，请重新登录...";
                    loadingSprite.renderer.enabled = false;
                    btnContent.gameObject.SetActive(true);
                    break;
            }
        }
    }
    public tk2dUIItem Btn_other;
    public tk2dUIItem Btn_qudao;
    public tk2dSprite loadingSprite;
    public TextMesh stateText;
    public TextMesh versionText;
    public TextMesh bundleVersionText;
    /// <summary>
    /// Set in Awake; other classes reach the screen through this static reference.
    /// </summary>
    public static UILogin instance;

    public tk2dUIItem[] btns;
    public GameObject btnContent;
    
    /// <summary>
    /// Indexed by the same position as btns, so btns may hold at most nine items.
    /// </summary>
    string[] loginAccounts = { "January", "February", "March", "April", "May", "June", "July", "August", "September" };

    int errorID;

    //初始化
    void Awake()
    {
        instance = this;
        ScreenAdaptation();
        Debuger.EnableLog = false;
    }

    void ScreenAdaptation()
    {
        //屏幕适配逻辑代码
        float offset = UISceneManager.screenOffsetScale;
        // Only a negative offset moves anything. For example, -0.5 moves Btn_other right by 0.2
        // and Btn_qudao left by 0.2.
        if (offset > 0)
        {

        }
        else if (offset < 0)
        {
            offset = -offset;
            Btn_other.transform.localPosition += Vector3.right * 0.4f * offset;
            Btn_qudao.transform.localPosition -= Vector3.right * 0.4f * offset;
        }
    }

    void OnEnable()
    {
        Btn_other.OnClickUIItem += OnBtnClick;
        Btn_qudao.OnClickUIItem += OnBtnClick;

        for (int i = 0; i < btns.Length; i++)
        {
            // Each button must have a child named "Text" with a TextMesh, which is labeled with
            // the account name at that index.
            btns[i].transform.FindChild("Text").GetComponent<TextMesh>().text = loginAccounts[i];
            btns[i].OnClickUIItem += SpeLoginGame;
        }

    }

    void OnDisable()
    {
        Btn_other.OnClickUIItem -= OnBtnClick;
        Btn_qudao.OnClickUIItem -= OnBtnClick;
        for (int i = 0; i < btns.Length; i++)
        {
            btns[i].OnClickUIItem -= SpeLoginGame;
        }
    }

    void Start()
    {
        Application.targetFrameRate = 60;

        bundleVersionText.text = "Version: " + BundleVersion.version;
        CharacterSpriteAnimationHelperLWF.ClearTextureCache();

        // In automated tests, the auto-test controller is told the login scene is active.
        if (GlobalData.isAutoTest)
        {
            MonoSingleton<AutoCtrl>.Instance.SetScene(ConstTools.Scene_Name.LOGIN_SCENE);
        }

    }
    //发送登陆消息；
    //发送虚拟账户登陆消息
    public void OnBtnClick(tk2dUIItem button)
    {
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            // Assigns the backing field directly, so the setter's sprite and button changes do not
            // run; only the text is replaced.
            _loginState = UILoginState.LogonFailure;
            stateText.text = "当前网络未连接，请连接网络后尝试重新登录！";
            return;
        }

        if (button == Btn_other)
        {
            Debuger.Log("other_login");
            StartCoroutine("OtherLoginSystem");
        }
        else if (button == Btn_qudao)
        {
            Debuger.Log("Qudao_login");
            GlobalData.loadMode = LoginMode.Qudao;
            MonoSingleton<LORVOTEC>.Instance.CallLogin();
            SetLoggedState(UILoginState.IsLoggedIn);
            // Gives the SDK login 20 seconds before countTime moves an unchanged IsLoggedIn state
            // to LogonOverTime.
            StartCountTime(20);
        }
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (GlobalData.loadMode == LoginMode.Qudao)
            {
                // On the channel path, Escape goes through the SDK's exit instead of quitting the
                // application directly.
                MonoSingleton<LORVOTEC>.Instance.YiJieSDK.Exit();
            }
            else
            {
                Application.Quit();
            }
        }
        if (Input.GetKeyDown(KeyCode.H))
        {
            CharacterSpriteAnimationHelperLWF.ClearTextureCache();
        }
    }

    //其他登录方式           
    IEnumerator OtherLoginSystem()
    {
        GlobalData.loadMode = LoginMode.Other;
        SetLoggedState(UILoginState.IsLoggedIn);
        //如果没有这行代码，登录之后 界面不会执行OnClick的之后的代码，任然在Update里面循环
        yield return 1;
        if (GlobalData.isAutoTest)
        {
            // Appending Time.time makes each automated-test account name different on every run.
            string userAccount = "ldkp" + SystemInfo.deviceUniqueIdentifier + Time.time;
            LoginGame(userAccount, userAccount);
        }
        else
        {
            LoginGame(SystemInfo.deviceUniqueIdentifier, SystemInfo.deviceUniqueIdentifier);
        }
    }

    //微信登录方式           
    IEnumerator WeixinLoginSystem()
    {
        GlobalData.loadMode = LoginMode.Weixin;
        SetLoggedState(UILoginState.IsAuthorizing);//登录权限获取中状态
        yield return 1;
        MonoSingleton<LORVOTEC>.Instance.CallWXLogin();
    }

    public void LoginGame(string strAccount, string strPasswd)
    {
        // 统计 账户
        MonoSingleton<LORVOTEC>.Instance.Collector.SetAccount(strAccount);

        if (MonoSingleton<KBEMgr>.Instance.SecondLoginFlag == false)
        {
            // The channel ID is sent as UTF-8 bytes of its text form, after the account and
            // password.
            KBEngine.Event.fireIn("login", new object[] { strAccount, strPasswd, System.Text.Encoding.UTF8.GetBytes(MonoSingleton<LORVOTEC>.Instance.ChannelID.ToString()) });
        }
        else
        {
            // The flag is cleared before the base-app relogin, so the next LoginGame sends a
            // normal login.
            MonoSingleton<KBEMgr>.Instance.SecondLoginFlag = false;
            KBEngine.Event.fireIn("reLoginBaseapp");
        }
        // Restarts the timer at 5 seconds, replacing any longer one started earlier.
        StartCountTime(5);
    }

    public void StartCountTime(float time)
    {
        // Stopping by name works because countTime is always started by name here, so only one
        // timer runs at a time.
        StopCoroutine("countTime");
        StartCoroutine("countTime", time);
    }

    IEnumerator countTime(float time)
    {
        yield return new WaitForSeconds(time);
        // A state that changed during the wait, such as to success or failure, is left alone.
        if (loginState == UILoginState.IsLoggedIn)
        {
            loginState = UILoginState.LogonOverTime;
        }
    }

    //具体登陆方式
    void SpeLoginGame(tk2dUIItem btn)
    {
        for (int i = 0; i < btns.Length; i++)
        {
            // The clicked button's index chooses the account, which is sent as both name and
            // password. This path does not use the second-login branch or the timeout from
            // LoginGame.
            if (btn == btns[i])
            {
                GlobalData.loadMode = LoginMode.Other;
                SetLoggedState(UILoginState.IsLoggedIn);
                // 统计 账户
                MonoSingleton<LORVOTEC>.Instance.Collector.SetAccount(loginAccounts[i]);
                KBEngine.Event.fireIn("login", new object[] { loginAccounts[i], loginAccounts[i], System.Text.Encoding.UTF8.GetBytes(MonoSingleton<LORVOTEC>.Instance.ChannelID.ToString()) });
            }
        }
    }

    /// <summary>
    /// 设置登陆按钮状态
    /// </summary>
    public void SetLoggedState(UILoginState state, int errorID = -1)
    {
        // errorID is stored before the state setter runs, so a failure shows the message for this code.
        this.errorID = errorID;
        loginState = state;
    }

    /// <summary>
    /// 错误打印
    /// </summary>
    /// <param name="errorCode"></param>
    public void ShowErrorText(int errorCode)
    {
        // Codes 1–19 have their own messages; any other code, including the default -1, shows the
        // unstable-network text.
        switch (errorCode)
        {
            case 1:
                stateText.text = "服务器没有准备好。";
                break;
            case 2:
                stateText.text = "服务器负载过重。";
                break;
            case 3:
                stateText.text = "非法登录。";
                break;
            case 4:
                stateText.text = "用户名或者密码不正确。";
                break;
            case 5:
                stateText.text = "用户名不正确。";
                break;
            case 6:
                stateText.text = "密码不正确。";
                break;
            case 7:
                stateText.text = "创建账号失败（已经存在一个相同的账号）。";
                break;
            case 8:
                stateText.text = "操作过于繁忙";
                break;
            case 9:
                stateText.text = "当前账号在另一处登录了。";
                break;
            case 10:
                stateText.text = "你已经登录了， 服务器拒绝再次登录。";
                break;
            case 11:
                stateText.text = "与客户端关联的proxy在服务器上已经销毁。";
                break;
            case 12:
                stateText.text = "entityDefs不匹配。";
                break;
            case 13:
                stateText.text = "服务器正在关闭中。";
                break;
            case 14:
                stateText.text = "email地址错误。";
                break;
            case 15:
                stateText.text = "账号被冻结。";
                break;
            case 16:
                stateText.text = "账号已过期。";
                break;
            case 17:
                stateText.text = "账号未激活。";
                break;
            case 18:
                stateText.text = "与服务端的版本不匹配。";
                break;
            case 19:
                stateText.text = "操作失败。";
                break;
            default:
                stateText.text = "网络不稳定，请重新登录。";
                break;
        }
    }
}
