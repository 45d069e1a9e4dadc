/*
 * Tracks the activities currently open for the player and keeps their per-user progress data in
 * step with the server. onActivityInfoReq fills four parallel lists (ID, type, state, user data)
 * that share one index per activity. The Fresh methods look up an activity by type, change its
 * user data and send the whole re-serialised JSON back through KBEMgr. ReceiveSvrFreshData applies
 * server-side changes by ID and raises SvrFreshData.
 */
using System;
using System.Collections.Generic;
using MiniJSON;

public class PrmDataSystem
{
    /// <summary>
    /// The enum names double as JSON keys in the user data: type 2 uses "buyDiamondValue".
    /// </summary>
    private enum PrmProgressKey
    {
        signIn = 0,
        loginArr,
        buyDiamondValue,
        giveGiftValue,
        contentValue,
        getFirstValue,
        addGroup,
        question
    }
    public delegate void OnUpdatePrmDataEvent(int prmType, float newData);
    public static event OnUpdatePrmDataEvent UpdatePrmData;
    public static void TriggerPrmDataUpdate(int prmType, float newData)
    {
        // The local value and the server request are updated before subscribers run, so handlers
        // see the new total.
        FreshUserProgressData(prmType, newData);
        if (UpdatePrmData != null)
        {
            UpdatePrmData(prmType, newData);
        }
    }

    public delegate void OnSvrFreshDataEvent(long prmID, Dictionary<string, object> userData);
    public static event OnSvrFreshDataEvent SvrFreshData;
    public static void TriggerSvrFreshData(long prmID, Dictionary<string, object> userData)
    {
        if (SvrFreshData != null)
        {
            SvrFreshData(prmID, userData);
        }
    }

    /// <summary>
    /// 防止和收到服务器数据重复叠加（单次可请求活动）
    /// </summary>
    private static List<Dictionary<string, object>> prmList = new List<Dictionary<string, object>>();
    /// <summary>
    /// The same index in these four lists refers to the same activity; they are always cleared and
    /// filled together.
    /// </summary>
    private static List<long> prmIDList = new List<long>();
    private static List<int> prmTypeList = new List<int>();
    private static List<int> prmStateList = new List<int>();
    private static List<Dictionary<string, object>> prmUserDataList = new List<Dictionary<string, object>>();

    /// <summary>
    /// 初始化活动数据
    /// </summary>
    public static void Init()
    {
        prmList.Clear();

        prmIDList.Clear();
        prmTypeList.Clear();
        prmStateList.Clear();
        prmUserDataList.Clear();
    }

    /// <summary>
    /// 刷新本地活动数据
    /// </summary>
    /// <param name="prmType"></param>
    /// <param name="value"></param>
    public static void FreshUserProgressData(int prmType, float value)
    {
        // A type outside the enum converts to its number as text, so 9 gives the key "9".
        string key = ((PrmProgressKey)prmType).ToString();
        if (prmTypeList.Contains(prmType))//为该活动数据提交发送数据字段（每次需要重新序列化后重新提交尽管json格式只改变一个字段）
        {
            // Adds the increment to the stored value, so a stored 10 plus 5 becomes 15. With
            // duplicate types, IndexOf picks only the first match. The key must already exist in
            // that activity's user data.
            float originValue = float.Parse(prmUserDataList[prmTypeList.IndexOf(prmType)][key].ToString());
            originValue += value;
            int index = prmTypeList.IndexOf(prmType);
            prmUserDataList[index][key] = originValue;
            KBEMgr.Instance.reqUpdateActivityData(prmIDList[index], prmStateList[index], MiniJSON.Json.Serialize(prmUserDataList[index]));
        }
    }

    /// <summary>
    /// 刷新活动其他需要存储的数据
    /// </summary>
    /// <param name="prmType">活动类型</param>
    /// <param name="key">存储键</param>
    /// <param name="value">存储值</param>
    public static void FreshUserOtherData(int prmType, string key, object value)
    {
        if (prmTypeList.Contains(prmType))
        {
            // Any key is set or replaced, then the full user data is sent with the activity's
            // current state.
            int index = prmTypeList.IndexOf(prmType);
            prmUserDataList[index][key] = value;
            KBEMgr.Instance.reqUpdateActivityData(prmIDList[index], prmStateList[index], MiniJSON.Json.Serialize(prmUserDataList[index]));
        }
    }

    /// <summary>
    /// 防止服务器修改数据后以不改变状态的方式提交状态数据到服务器
    /// </summary>
    /// <param name="prmType"></param>
    public static void FreshPrmStatedate(int prmType, int prmState)
    {
        // Only the local state changes; it reaches the server with the next data update for that
        // type.
        if (prmTypeList.Contains(prmType))
        {
            prmStateList[prmTypeList.IndexOf(prmType)] = prmState;
        }
    }

    /// <summary>
    /// 服务器更新数据客户端本地处理
    /// </summary>
    /// <param name="prmID"></param>
    /// <param name="userData"></param>
    public static void ReceiveSvrFreshData(long prmID, int prmState, string userData)
    {
        // Unknown IDs are ignored, and prmList keeps the original dictionary either way.
        if (prmIDList.Contains(prmID))
        {
            int index = prmIDList.IndexOf(prmID);
            prmStateList[index] = prmState;
            prmUserDataList[index] = Json.Deserialize(userData) as Dictionary<string, object>;
            TriggerSvrFreshData(prmID, prmUserDataList[index]);
        }
    }

    /// <summary>
    /// 判断是否存在该类型的活动当前可请求
    /// </summary>
    /// <param name="prmType"></param>
    /// <returns></returns>
    public static bool ExistPrmType(int prmType)
    {
        return prmTypeList.Contains(prmType);
    }

    /// <summary>
    /// 活动数据
    /// </summary>
    /// <param name="prmData"></param>
    public static void onActivityInfoReq(List<object> prmData)
    {
        prmList.Clear();

        prmIDList.Clear();
        prmTypeList.Clear();
        prmStateList.Clear();
        prmUserDataList.Clear();
        for (int i = 0; i < prmData.Count; i++)
        {
            Dictionary<string, object> prm = prmData[i] as Dictionary<string, object>;
            long prmID = Convert.ToInt64(prm["id"]);
            int state = Convert.ToInt32(prm["state"]);
            int prmType = Convert.ToInt32(prm["type"]);
            // Only activities in state 0 are kept; every entry is logged whether kept or not.
            if (state == 0)
            {
                prmList.Add(prm);

                prmIDList.Add(prmID);
                prmTypeList.Add(prmType);
                prmStateList.Add(state);
                prmUserDataList.Add(Json.Deserialize(prm["userData"].ToString()) as Dictionary<string, object>);
            }

            Debuger.Log(">>>活动数据已接收！" + Json.Serialize(prm));
        }
    }

    /// <summary>
    /// 获取活动列表（ID.Type.userData）
    /// </summary>
    /// <returns></returns>
    public static List<Dictionary<string, object>> GetPrmList()
    {
        // These getters return the live lists, so later updates show through and changes made by
        // callers affect this class's data.
        return prmList;
    }

    public static List<int> GetPrmTypeList()
    {
        return prmTypeList;
    }

    public static List<Dictionary<string, object>> GetPrmUserDataList()
    {
        return prmUserDataList;
    }
}
