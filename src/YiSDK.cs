/*
 * Bridges the game to a native Android SDK plugin for login, logout, exit, payment and role
 * reporting. Each outgoing call looks up the current Unity activity through
 * UnityPlayer.currentActivity and hands its raw JNI pointer to a DllImport function. Replies
 * arrive later as JSON strings passed to LoginResult, ExitResult or PayResult, which are
 * registered by name together with the "LORVOTEC" object name, and each reply is branched on its
 * "result" field. Init should run first, so that the login listener is registered and the
 * pending-purchase fields start at -1. A purchase credits diamonds only when Pay and
 * SetDiamondValue have both run before a successful PayResult arrives.
 */
using System;
using System.Net;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// 意盟SDK功能类
/// </summary>
public class YiSDK
{
	
	// 独代服login校验url
	public const string CP_LOGIN_CHECK_URL = "http://sdk-test.example:5555/cp/user/paylog/checkLoginP";

	// 独代服pay校验url
	public const string CP_PAY_CHECK_URL = "http://sdk-test.example:5555/cp/user/paylog/get?orderId=";

	// 订单状态校验url
	public const string CP_PAY_SYNC_URL  = "http://pay-sync.example:30040/";

	/// <summary>
	/// Written only by LoginCheck, which sets it true at once while bDebuger is on.
	/// </summary>
	private bool                bLogined;
	/// <summary>
	/// Assigned by LoginResult when a code "1" reply carries userinfo; createLoginURL returns null
	/// while it is still null.
	/// </summary>
	public  SFOnlineUser        User;			// 包含用户基本信息的变量

	/// <summary>
	/// -1 means no purchase is pending; Pay sets it to the unit price and PayResult resets it.
	/// </summary>
	public int currentPayment;
	/// <summary>
	/// -1 means no diamond amount is pending; SetDiamondValue sets it, and PayResult credits it and
	/// then resets it.
	/// </summary>
	public int currentDiamond;
	
	/// <summary>
	/// While true, LoginCheck marks the user logged in without any HTTP verification.
	/// </summary>
	private bool 				bDebuger = true;		// 是否打开debuger
	
    // 读取当前用户音乐开关
    [DllImport ("gangaOnlineUnityHelper")]
    private static extern bool isMusicEnabled(IntPtr context);
	
    /*********************************************************************
	 * 意盟SDK_C#方法
	 *********************************************************************/
	
	[DllImport("gangaOnlineUnityHelper")]
	private static extern void exit(IntPtr context,string gameObject, string listener);
	
	[DllImport("gangaOnlineUnityHelper")]
	private static extern void onCreate_listener(IntPtr context,string gameObject,string listener);
	
	[DllImport("gangaOnlineUnityHelper")]
    private static extern void login(IntPtr context,string customParams);
    
    [DllImport("gangaOnlineUnityHelper")]
    private static extern void logout(IntPtr context,string customParams);

	// 购买道具_v1
    [DllImport("gangaOnlineUnityHelper")]
    private static extern void charge(IntPtr context, string gameObject, string itemName, int unitPrice, int count, string callBackInfo,
                                      string callBackUrl, string payResultListener);

	// 购买道具_v2
    [DllImport("gangaOnlineUnityHelper")]
    private static extern void pay(IntPtr context, string gameObject, int unitPrice, string unitName, int count, string callBackInfo,
                                      string callBackUrl, string payResultListener);
	
	// 购买道具_v3
    [DllImport("gangaOnlineUnityHelper")]
    private static extern void payExtend(IntPtr context, string gameObject, int unitPrice, string unitName,string itemCode,string remain, int count, string callBackInfo,
                                      string callBackUrl, string payResultListener);
	
    [DllImport("gangaOnlineUnityHelper")]
    private static extern void setRoleData(IntPtr context, string roleId, string roleName, string roleLevel, string zoneId, string zoneName);
    
    [DllImport("gangaOnlineUnityHelper")]
    private static extern void setData(IntPtr context, string key, string value);
    
    // 登录回调监听
    [DllImport("gangaOnlineUnityHelper")]
    private static extern void setLoginListener(IntPtr context,string gameObject,string listener);

    /***********异常拓展方法****/
    [DllImport("gangaOnlineUnityHelper")]
    private static extern void extend(IntPtr context, string data, string gameObject, string listener);

    #region Public SDK Methods

	// 初始化SDK
	public void Init() {
		// Login replies are sent to the method named LoginResult, paired with the "LORVOTEC"
		// object name.
		SetLoginListener("LORVOTEC", "LoginResult");
		// Resetting both to -1 means a success reply that arrives without a prior Pay and
		// SetDiamondValue credits nothing.
		this.currentPayment = -1;
		this.currentDiamond = -1;
	}
	
	// 调出登录 json->设置当前对象
	public void Login()
    {
        // The raw pointer belongs to jo, so the native call must stay inside these using blocks,
        // which release the Java references once it returns.
        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                Debuger.Log("login");
                // "Login" is passed as the custom parameter string; LoginResult reads a
                // customParams field from the reply.
                login(jo.GetRawObject(), "Login");
            }
        }
	}
	
	// 登出
    public void Logout()
    {
        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                Debuger.Log("logout");

                logout(jo.GetRawObject(), string.Empty);
            }
        }
    }

	// 退出游戏
	public void Exit()
    {
        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                // The exit reply goes to ExitResult.
                exit(jo.GetRawObject(), "LORVOTEC", "ExitResult");
            }
        }
    }

	// 退出回调方法
	public void ExitResult(string result) 
	{
		Debuger.Log("------------ExitResult=" + result);
		SFJSONObject resultJson = new SFJSONObject(result);
		string code = (string) resultJson.get("result");
		string data = (string) resultJson.get("data");
		// Code "0" quits only when data is "true", and "false" keeps the game running; code "1"
		// quits unconditionally, and any other code is ignored.
		if ("0" == code) {
			if(data.Equals("true")){
				//点击确定退出 成功
				Application.Quit();
			} else if(data.Equals("false")){
				//点击确定退出 失败
			}
		} else if("1" == code) {
			// 退出成功
			Application.Quit();
		}
	}
	
    // 支付操作
    public void Pay(int unitPrice, string unitName, string callBackInfo)
    {
        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                Debuger.Log("pay");
                // The count is fixed at 1, and the result goes to PayResult; currentPayment is
                // recorded only after the native call returns.
                pay(jo.GetRawObject(), "LORVOTEC", unitPrice, unitName, 1, callBackInfo, CP_PAY_SYNC_URL, "PayResult");
                currentPayment = unitPrice;

            }
        }

    }

	public void SetCreateListener(string objName,string funcName) 
    {
        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                onCreate_listener(jo.GetRawObject(), objName, funcName);
            }
        }
	}
	
	// 登录方法回调监听
	public void SetLoginListener(string objName, string funcName) {
        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                setLoginListener(jo.GetRawObject(), objName, funcName);
            }
        }
	}

	// 注销、登录的回调方法
	public void LoginResult(string result) {
		Debuger.Log("------------loginResult=" + result);
		string msg = null;
		SFJSONObject resultJson = new SFJSONObject(result);
		string code = (string) resultJson.get("result");
		string customParams = (string) resultJson.get("customParams");
		// Code "0" takes no action, code "1" builds User and logs into the game, and code "2"
		// shows a login failure; any other code does nothing.
		if ("0" == code) {
			// 退出
		} else if ("1" == code) {
			SFJSONObject userinfo = (SFJSONObject) resultJson.get("userinfo");
			string userName = null;
			string channelUserId = null;
			if (userinfo != null) {
				// long.Parse throws if the id field is missing or not numeric, so a malformed
				// userinfo aborts the rest of this branch.
				long id = long.Parse((string) userinfo.get("id"));
				string channelId = (String) userinfo.get("channelid");
				channelUserId = (String) userinfo.get("channeluserid");
				userName = (String) userinfo.get("username");
				string token = (String) userinfo.get("token");
				string productCode = (String) userinfo.get("productcode");
				User = new SFOnlineUser(id, channelId, channelUserId, userName, token, productCode);
				Debuger.Log("## id:" + id + " channelId:" + channelId + " ChannelUserId:" +channelUserId + " UserName:" + userName + " ProductCode:" + productCode);
			}
			
			// 添加数据采集
			MonoSingleton<LORVOTEC>.Instance.Collector.SetAccount(channelUserId);
			MonoSingleton<LORVOTEC>.Instance.Collector.SetAccountName(userName);
			MonoSingleton<LORVOTEC>.Instance.Collector.SetAccountType(AccountType.REGISTERED);
			
			msg = "login result = login success" + customParams;

			// The channel user id is passed as both arguments to LoginGame.
			UILogin.instance.LoginGame(User.getChannelUserId(), User.getChannelUserId());
			// Reports the login through SetUCData under the key "loginGameRole", with level "1".
			SetUCData("loginGameRole", "1");
		} else if ("2" == code) {
			UILogin.instance.SetLoggedState(UILogin.UILoginState.LogonFailure, -1);
			msg = "login result = login failed" + customParams;
		}
	}
	
	/// <summary>
	/// Reports the role twice, once through setRoleData and once as a "gameinfo" JSON entry, then
	/// calls SetUCData("levelup", roleLevel), which performs its own activity lookup after this one
	/// is released.
	/// </summary>
	public void SetData(String roleLevel, String roleId = "1", String roleName = "avater", String zoneId = "1", String zoneName = "world")
    {
        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                setRoleData(jo.GetRawObject(), roleId, roleName, roleLevel, zoneId, zoneName);
                SFJSONObject gameinfo = new SFJSONObject();
                gameinfo.put("roleId", roleId);
                gameinfo.put("roleName", roleName);
                gameinfo.put("roleLevel", roleLevel);
                gameinfo.put("zoneId", zoneId);
                gameinfo.put("zoneName", zoneName);
                setData(jo.GetRawObject(), "gameinfo", gameinfo.ToString());
            }
        }
		this.SetUCData("levelup", roleLevel);
	}

    /// <summary>
    /// Builds fixed role fields with only roleLevel taken from the caller and uses opr as the
    /// setData key; for example, SetData("5") ends with setData(activity, "levelup", {...
    /// "roleLevel":"5" ...}).
    /// </summary>
    public void SetUCData(String opr, String level)
    {
        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                SFJSONObject gameinfo = new SFJSONObject();
                gameinfo.put("roleId", "1");
                gameinfo.put("roleName", "avater");
                gameinfo.put("roleLevel", level);
                gameinfo.put("zoneId", "1");
                gameinfo.put("zoneName", "world");
                gameinfo.put("balance", "0");
                gameinfo.put("vip", "1");
                gameinfo.put("partyName", "无帮派");
                gameinfo.put("roleCTime", "21322222");//普通 
                gameinfo.put("roleLevelMTime", "54456556");//普通
                setData(jo.GetRawObject(), opr, gameinfo.ToString());
            }
        }
    }

    /*********************************************************************
     *意盟SDK_后处理
     *********************************************************************/

	// 登录校验
	private void LoginCheck() {
			
        // 测试模式
        if (this.bDebuger) {
        	// In debug mode the HTTP check is skipped entirely.
        	bLogined = true;
            return;
        }

        // 正式环境
		string loginURL = createLoginURL();
		Debuger.Log("LoginCheck url:" + loginURL);
		
		// With no User yet, bLogined is left unchanged.
		if (loginURL == null){
			return;
		}

        // The request runs synchronously on the calling thread, and a network failure throws out
        // of LoginCheck.
        string str = ExecuteHttpGet (loginURL);
        Debuger.Log("LoginCheck result:" + str);
        
		// Any reply other than exactly "SUCCESS" marks the user as not logged in.
		if ((str == null) || (str != "SUCCESS")){
			bLogined = false;
		} else {
			bLogined = true;
			
			// 登录成功，初始玩家登录信息
	        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
	        {
	            using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
	            {
	                // Fixed placeholder role values are reported after a successful check, again
	                // through both setRoleData and a "gameinfo" JSON entry.
	                setRoleData(jo.GetRawObject(), "1", "avater", "30", "1", "1");
	                SFJSONObject gameinfo = new SFJSONObject();
	                gameinfo.put("roleId", "1");
	                gameinfo.put("roleName", "猎人");
	                gameinfo.put("roleLevel", "100");
	                gameinfo.put("zoneId", "1");
	                gameinfo.put("zoneName", "阿狸一区");
	                setData(jo.GetRawObject(), "gameinfo", gameinfo.ToString());
	            }
	        }
		}
	}

	// 生成登录url
  	private string createLoginURL() { 
	    if (User == null) {
			return null;
		}
		
		// 拼接用于访问OMsevice的URL
		StringBuilder buffer = new StringBuilder();;
        // Builds the query string app=, sdk=, uin= and sess=; only uin and sess pass through
        // ToUrlEncode.
        buffer.Append(CP_LOGIN_CHECK_URL);
        buffer.Append("?app=");
        buffer.Append(User.getProductCode());
        buffer.Append("&sdk=");
        buffer.Append(User.getChannelId());
        buffer.Append("&uin=");
        buffer.Append(ToUrlEncode(User.getChannelUserId()));
        buffer.Append("&sess=");
        buffer.Append(ToUrlEncode(User.getToken()));
 
        return buffer.ToString();
	}

	/** 
	 * 执行访问URL并获取访问返回结果
	 * 
	 * @param interfaceUrl 请求访问的URL
	 * @return 请求返回结果
	 * 
	 */
	private string ExecuteHttpGet(string str) {  
        // Blocks until the whole body has downloaded, then decodes it as UTF-8.
        WebClient mywebclient = new WebClient();
        byte[] Result = mywebclient.DownloadData(@str);
        return Encoding.UTF8.GetString(Result);
	}
	
	/**
	 * 编码
	 * @param strCode
	 * @return
	 */
	public string ToUrlEncode(string strCode)
	{
		// Works byte by byte on the UTF-8 form, keeping ASCII letters and digits and writing every
		// other byte as % followed by lowercase hex. For example, a space (0x20) becomes "%20" and
		// "é" (C3 A9) becomes "%c3%a9". Bytes below 16 yield a single hex digit, so a newline
		// gives "%a". A null input throws from GetBytes.
		StringBuilder strBuilder = new StringBuilder();
		byte[] byteArray = Encoding.UTF8.GetBytes(strCode);
		Regex regex = new Regex(@"^[A-Za-z0-9]+$");

		for (int i = 0; i < byteArray.Length; i++)
		{
			// Bytes of 0x80 and above map to non-ASCII chars that the pattern rejects, so they are
			// always percent-encoded.
			string dd = Convert.ToChar(byteArray[i]).ToString();
			if (regex.IsMatch(dd))
			{
				strBuilder.Append(dd);
			}
			else
			{
				strBuilder.Append("%" + Convert.ToString(byteArray[i], 16));//16进制后的编码
			}
		}
		return strBuilder.ToString();
	}
	
	/// <summary>
	/// For a purchase to be credited, this must be called before the success reply reaches
	/// PayResult.
	/// </summary>
	public void SetDiamondValue (int diamond)
	{
		currentDiamond = diamond;
	}

	public void PayResult(string result) {
		Debuger.Log("------------PayResult=" + result);
		string resultMsg = null;
		SFJSONObject resultJson = new SFJSONObject(result);
		string code = (string) resultJson.get("result");
		string data = (string) resultJson.get("data");
		// On success, diamonds are credited only when both pending values are set. For example,
		// Pay(600, ...) followed by SetDiamondValue(60) adds 60 to Diamond and resets both fields
		// to -1, so a repeated success reply adds nothing.
		if ("0" == code) {
			resultMsg = "pay result = pay success " + data;
			if (currentPayment != -1 && currentDiamond != -1)
			{
				AccountInformation.Instance.Diamond += currentDiamond;
				// The Power update fires only when that type exists, and it receives the credited
				// amount.
				if (PrmDataSystem.ExistPrmType(PrmPopType.Power))
				{
					PrmDataSystem.TriggerPrmDataUpdate(PrmPopType.Power, currentDiamond);
				}
				currentPayment = -1;
				currentDiamond = -1;
			}
		} else if ("1" == code) {
			// A failure clears the pending purchase, so a later success reply credits nothing.
			resultMsg = "pay result = pay failure" + data;
			currentPayment = -1;
			currentDiamond = -1;
		} else if ("2" == code) {
			// Code "2" leaves currentPayment and currentDiamond as they were.
			resultMsg = "pay result = pay order No" + data;
		}
		Debuger.Log("pay result = pay " + resultMsg);
	}
    #endregion
}
