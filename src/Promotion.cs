/*
 * Base class for promotion panels. AnalysisData copies the server's info fields, deserializes the
 * prmData JSON into prmDataDic, stores the user data and converts both timestamps, then calls the
 * subclass's InitData. After Start, each PrmDataSystem.SvrFreshData event whose id matches prmID
 * swaps in the new user data and calls FreshData. The CompleteNum setter keeps the NewHint marker
 * on this promotion's button in PromotionManager in step with the count.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class Promotion : MonoBehaviour
{
    public int PrmIndex;
    protected long prmID;
    protected int prmState;
    protected int prmType;
    protected string prmName;
    protected string prmTitle;
    protected string prmContent;
    protected DateTime startTime;
    protected DateTime endTime;
    protected object prmData;
    protected object userData;  
    protected object extern_info;
    protected Dictionary<string, object> userDataDic;
    protected Dictionary<string, object> prmDataDic;
    public int completeNum = 0;
    /// <summary>
    /// Negative values are ignored. Any other value refreshes the manager's hint state and shows
    /// this button's NewHint when the count is above 0; for example, 0 hides it and 3 shows it.
    /// </summary>
    public int CompleteNum
    {
        get
        {
            return completeNum;
        }
        set
        {
            if(value >= 0)
            {
                completeNum = value;
                PromotionManager.instance.JudgeShowNewHint();
                if(completeNum>0)
                {
                    PromotionManager.instance.GetPrmBtnList()[PrmIndex].transform.FindChild("NewHint").renderer.enabled = true;
                }
                else
                {
                    PromotionManager.instance.GetPrmBtnList()[PrmIndex].transform.FindChild("NewHint").renderer.enabled = false;
                }
            }
        }
    }

	void Start()
	{
		PrmDataSystem.SvrFreshData += JudgeFreshData;
	}

	void OnDestroy()
	{
		PrmDataSystem.SvrFreshData -= JudgeFreshData;
	}

	void JudgeFreshData(long id,Dictionary<string,object> userDT)
	{
		// Until AnalysisData has run, prmID is 0, so only an event carrying id 0 would match.
		if(id == prmID)
		{
			userDataDic = userDT;
			FreshData();
		}
	}
    public void AnalysisData(Dictionary<string,object> info,Dictionary<string,object> userDataInfo)
    {
        prmID = Convert.ToInt64(info["id"]);
        prmType = Convert.ToInt32(info["type"]);
        prmName = info["name"] as string;
        prmTitle = info["title"] as string;
        prmContent = info["text"] as string;
        prmData = info["prmData"];
        userDataDic = userDataInfo;
        // prmData must stringify to a JSON object; otherwise the cast yields null and the
        // subclass's InitData would read from null.
        prmDataDic = MiniJSON.Json.Deserialize(prmData.ToString()) as Dictionary<string, object>;
        int startT = Convert.ToInt32(info["time"]);
        int endT = Convert.ToInt32(info["timeout"]);
        // Both times are built from the integer "time" and "timeout" fields by Util_zh.GetTimer.
        startTime = Util_zh.GetTimer(startT);
        endTime = Util_zh.GetTimer(endT);

        InitData();
    }

    protected virtual void InitData()
    {

    }

    public virtual void ShowPanel(bool isShow)
    {

    }

    protected virtual void FreshData()
    {

    }
    /// <summary>
    /// Marks this promotion with state 2 and reports its type and state to PrmDataSystem.
    /// </summary>
    public void CompletePrm()
    {
        prmState = 2;
        PrmDataSystem.FreshPrmStatedate(prmType, prmState);
    }

}
