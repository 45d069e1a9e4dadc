/*
 * Downloads announcement JSON from NoticeURL in Start and chooses between a maintenance popup and
 * a notice. A serverState other than 0 shows the maintenance panel, whose button exits the app.
 * With serverState 0, the notice appears only when noticeState is 1 and only on the first parse in
 * the process. Both popups scale up from 0.2. The notice closes with an iTween scale-down whose
 * completion callback moves it away and hides the mask.
 */
using UnityEngine;
using System.Collections;
using MiniJSON;
using System;
using System.Collections.Generic;

public class NoticeManager : MonoBehaviour
{
    /// <summary>
    /// Static, so it stays false for every later instance in the same run.
    /// </summary>
    private static bool isFirstLogin = true;
    /// <summary>
    /// The serialized Inspector value replaces this default.
    /// </summary>
    public string NoticeURL = "http://203.0.113.10:8000/Announcements/";
    #region/*公告面板*/
    public Transform serverMaintenance;//服务器维护
    public TextMesh serverMaintenanceTitleText;
    public TextMesh serverMaintenanceContentText;
    public tk2dUIItem serverMaintenanceBtn;
    void OnEnable()
    {
        noticeCloseBtn.OnClick += CloseNoticePanel;
        serverMaintenanceBtn.OnClick += ServerMaintenanceBtnClick;
    }
    void OnDisable()
    {
        noticeCloseBtn.OnClick -= CloseNoticePanel;
        serverMaintenanceBtn.OnClick -= ServerMaintenanceBtnClick;
    }


    public Transform noticePanel;
    public TextMesh noticeTitleText;
    public TextMesh noticeContentText;
    public tk2dUIItem noticeCloseBtn;
    public UIScrollableArea_zh scroll;
    public tk2dSlicedSprite maskBG;
    #endregion
    void Start()
    {
        StartCoroutine(ReqData());
    }

    IEnumerator ReqData()
    {
        WWW www = new WWW(NoticeURL);
        while (!www.isDone)
        {
            // Yielding the WWW waits until the download ends, so the body runs once; a null error
            // means success.
            yield return www;
            if (www.error == null)
            {
                //公告数据请求成功
                Debuger.Log("获取网络成功");
                Debuger.Log(www.text);
                GetData(www.text);
            }
            else
            {
                Debuger.Log("<color=#ff5500>获取网络失败!</color>");
            }
        }
    }
    /// <summary>
    /// 处理header数据
    /// </summary>
    /// <param name="dataStr"></param>
    private void GetData(string dataStr)
    {
        object data = MiniJSON.Json.Deserialize(dataStr);
        Dictionary<string, object> datach = data as Dictionary<string, object>;
        // Expects a top-level "Announcements" object that holds serverState and, depending on it,
        // the notice or maintenance keys.
        Dictionary<string, object> chdata = datach["Announcements"] as Dictionary<string, object>;
        UnityEngine.Debug.Log(MiniJSON.Json.Serialize(data));
        int serverState = Convert.ToInt32(chdata["serverState"]);
        if (serverState == 0)
        {
            if (isFirstLogin)
            {
                isFirstLogin = false;
                int noticeState = Convert.ToInt32(chdata["noticeState"]);
                if (noticeState == 1)
                {
                    string noticeTitle = chdata["noticeTitle"] as string;
                    string noticeContent = chdata["noticeContent"] as string;

                    noticeTitleText.text = noticeTitle;
                    noticeContentText.text = noticeContent;

                    OpenNoticePanel();
                }
            }
        }
        else
        {
            string serverTitle = chdata["serverTitle"] as string;
            string serverContent = chdata["serverContent"] as string;

            serverMaintenanceTitleText.text = serverTitle;
            // The maintenance text is passed through Util_zh.TextOfNewline with a width of 400.
            serverMaintenanceContentText.text = Util_zh.TextOfNewline(serverMaintenanceContentText, serverContent, 400);

            OpenServerMaintenance();
        }
    }

    public void OpenServerMaintenance()
    {
        maskBG.gameObject.SetActive(true);
        // The maintenance mask is set to half-transparent black at once, while the notice panel
        // fades it in.
        maskBG.color = new Color(0, 0, 0, 0.5f);

        serverMaintenance.localScale = new Vector3(0.2f, 0.2f, 1);
        serverMaintenance.localPosition = Vector3.back;
        serverMaintenance.gameObject.SetActive(true);

        Util_zh.DoTweenHandle(mITweenType.ScaleTo, DG.Tweening.Ease.OutBack, 0.35f, Vector3.one, serverMaintenance.gameObject);
    }
    /// <summary>
    /// 停服维护界面按钮
    /// </summary>
    public void ServerMaintenanceBtnClick()
    {
        // In Qudao login mode the exit goes through the SDK object; otherwise Application.Quit is
        // called.
        if (GlobalData.loadMode == LoginMode.Qudao)
        {
            LORVOTEC.Instance.YiJieSDK.Exit();
        }
        else
        {
            Application.Quit();
        }
    }

    public void OpenNoticePanel()
    {
        maskBG.gameObject.SetActive(true);
        // Fades the mask from its current alpha to 0.5 over 0.3 s.
        Util_zh.AlphaTo(maskBG.gameObject, maskBG.color.a, 0.5f, 0.3f);

        noticePanel.localScale = new Vector3(0.2f, 0.2f, 1);
        noticePanel.localPosition = Vector3.back;
        noticePanel.gameObject.SetActive(true);

        Util_zh.DoTweenHandle(mITweenType.ScaleTo, DG.Tweening.Ease.OutBack, 0.35f, Vector3.one, noticePanel.gameObject);
    }
    public void CloseNoticePanel()
    {
        Hashtable paraTable = new Hashtable();
        paraTable.Add("easeType", iTween.EaseType.easeInBack);
        paraTable.Add("time", 0.2f);
        paraTable.Add("scale", new Vector3(0.2f, 0.2f, 1));
        // iTween calls HideNoticePanel by name on oncompletetarget, so the method name must stay
        // in sync.
        paraTable.Add("oncomplete", "HideNoticePanel");
        paraTable.Add("oncompletetarget", gameObject);
        iTween.ScaleTo(noticePanel.gameObject, paraTable);
    }
    private void HideNoticePanel()
    {
        // The panel is moved to z 3 instead of deactivated. OpenNoticePanel brings it back to z
        // -1.
        noticePanel.localPosition = Vector3.forward * 3;
        maskBG.gameObject.SetActive(false);
    }
}
