using UnityEngine;
using System.Collections.Generic;
using System;
using UnityEngine.UI;
using MiniJSON;

public class WXLogin : Singleton<WXLogin>
{
    #region  常量
    //以下微信URL地址参考微信开发文档：
    //https://api.weixin.qq.com/sns/oauth2/access_token?appid=APPID&secret=SECRET&code=CODE&grant_type=authorization_code ：
    //第二步：通过code获取access_token
    //https://api.weixin.qq.com/sns/oauth2/refresh_token?appid=APPID&grant_type=refresh_token&refresh_token=REFRESH_TOKEN：
    //第三步：刷新或续期access_token使用
    //https://api.weixin.qq.com/sns/auth?access_token=ACCESS_TOKEN&openid=OPENID：
    //附: 检验授权凭证（access_token）是否有效
    public const string mWXAccessTokenUrl = "https://api.weixin.qq.com/sns/oauth2/access_token?";
    public const string mWXRefreshTokenUrl = "https://api.weixin.qq.com/sns/oauth2/refresh_token?";
    public const string mWXCheckTokenUrl = "https://api.weixin.qq.com/sns/auth?";
    public const string mWXGetUserInfoUrl = "https://api.weixin.qq.com/sns/userinfo?";

    public static string WXERRCOD_AUTH_DENIED = "-4"; //用户拒绝授权
    public static string WXERRCOD_USER_CANCEL = "-2"; //用户取消	
    public static string WXERRCOD_IDLE = "-1";

    #endregion

    #region  变量
    protected MonoBehaviour mContext;

    // 微信ID  
    protected string mWXAppID;
    protected string mWXAppSercet;
    protected string mWXAppCode;
    protected string mWXAppToken;
    public string mWXAppOpenID;

    protected Action OnCompelete;

    //微信用户信息
    public string mUserName;
    public string mHeadimgUrl;
    public string mProvince;
    public string mCity;
    public int mSex = -1;
    #endregion
    #region 登陆
    public void Init(MonoBehaviour context, string appid, string appsercet)
    {
        mWXAppID = appid;
        mWXAppSercet = appsercet;
        mContext = context;

    }
    /// <summary>
    /// 开始登陆
    /// </summary>
    public void LoginWithWeixin()
    {
        if (mWXAppID == null)
        {
            Debuger.LogError("WXLogin is not init");
            return;
        }
#if UNITY_EDITOR
        Debuger.Log("WXLogin is Editor Status");
#elif UNITY_ANDROID
        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
            jo.Call("loginWithWeixin", mWXAppID);
        }
#endif
    }

    //微信登陆回调入口    
    public void HandleWXLoginResult(string code, Action onFinish)
    {
        if (this.mContext == null)
        {
            Debuger.LogError("WXLogin is not init");
            return;
        }
        this.OnCompelete = onFinish;
        this.GetToken(code);
    }
    //获取认证（Token）
    protected void GetToken(string code)
    {
        string getTokenUrl = mWXAccessTokenUrl + "appid=" + mWXAppID + "&secret=" + mWXAppSercet + "&code=" + code + "&grant_type=authorization_code";
        Debuger.Log("GetTokenUrl : " + mWXAccessTokenUrl + "appid=" + mWXAppID + "&secret=***&code=" + code + "&grant_type=authorization_code");
        mContext.StartCoroutine(HttpManager.RequestURL(getTokenUrl, (www) =>
        {
            if (www != null)
            {
                AnalyToken(www.text);
            }
        }));
    }
    //解析认证数据
    protected void AnalyToken(string rootStr)
    {
        if (rootStr != null)
        {
            Dictionary<string, object> dic = Json.Deserialize(rootStr) as Dictionary<string, object>;
            if (!dic.ContainsKey("errcode"))
            {
                mWXAppToken = dic["access_token"].ToString();
                mWXAppOpenID = dic["openid"].ToString();
                if ((mWXAppToken != null) && (mWXAppOpenID != null))
                {
                    GetUserInfo();
                }
            }
            else
            {
                Debuger.LogError("Get Token Error");
            }
        }
    }
    //刷新认证对象
    protected void RefreshToken()
    {
        string refreshTokenUrl = mWXRefreshTokenUrl + "appid=" + mWXAppID + "&grant_type=refresh_token" + "&refresh_token=" + mWXAppToken;
        Debuger.Log("RefreshTokenUrl : " + mWXRefreshTokenUrl + "appid=" + mWXAppID + "&grant_type=refresh_token" + "&refresh_token=***");
        mContext.StartCoroutine(HttpManager.RequestURL(refreshTokenUrl, (www) =>
        {

        }));
    }
    //校验认证对象
    protected void CheckToken()
    {
        string checkTokenUrl = mWXCheckTokenUrl + "access_token=" + mWXAppToken + "&openid=" + mWXAppOpenID;
        Debuger.Log("CheckTokenUrl : " + mWXCheckTokenUrl + "access_token=***&openid=" + mWXAppOpenID);
        mContext.StartCoroutine(HttpManager.RequestURL(checkTokenUrl, (www) =>
        {

        }));
    }
    //获取用户信息
    protected void GetUserInfo()
    {
        string getUserInfoUrl = mWXGetUserInfoUrl + "access_token=" + mWXAppToken + "&openid=" + mWXAppOpenID;
        Debuger.Log("GetUserInfoUrl : " + mWXGetUserInfoUrl + "access_token=***&openid=" + mWXAppOpenID);
        mContext.StartCoroutine(HttpManager.RequestURL(getUserInfoUrl, (www) =>
        {
            if (www != null)
            {
                AnalyUserInfo(www.text);
            }
        }));
    }
    protected void AnalyUserInfo(string rootStr)
    {
        Debuger.Log(rootStr);
        if (rootStr != null)
        {
            Dictionary<string, object> dic = Json.Deserialize(rootStr) as Dictionary<string, object>;
            if (!dic.ContainsKey("errcode"))
            {
                mUserName = dic["nickname"].ToString();
                mHeadimgUrl = dic["headimgurl"].ToString();
                mSex = int.Parse(dic["sex"].ToString());
                mCity = dic["city"].ToString();
                mProvince = dic["province"].ToString();

                if (OnCompelete != null)
                {
                    OnCompelete();
                }
            }
            else
            {
                Debuger.LogError("Get UserInfo Error");
            }
        }
    }

    #endregion
}
