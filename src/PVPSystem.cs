/*
 * Keeps the PVP game configuration list and relays PVP-related server notifications to subscribers
 * through static events. SetPVPAllGameParam rebuilds PVPParamList from server dictionaries and
 * then raises PVPParamFresh. The other Trigger methods only forward their arguments to subscribers
 * of friend invites, room player updates, match completion, loading, load finish and ladder entry.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// One game configuration entry; each field is filled from the server key of the same name.
/// </summary>
public class PVPParam
{
    public int nGameID;  
    public int nEnabledRecommend;  
    public int nPlayMode;  
    public int nEntryType;  
    public int nEntryFee;  
    public string sGameName; 
    public int nBorderType;  
    public int nStartType;  
    public string sStartValues; 
    public string sStartInfo; 
    public string sAwardValues; 
    public int nGameOpen;  
}

public class PVPSystem
{
    public static List<PVPParam> PVPParamList = new List<PVPParam>();

    public delegate void OnFriendInviteEvent(Dictionary<string,object> friend);
    public static event OnFriendInviteEvent FriendInvite;
    /// <summary>
    /// Each Trigger method checks for subscribers first, because invoking a null event delegate
    /// throws.
    /// </summary>
    public static void TriggerOnFriendInvite(Dictionary<string,object> friend)
    {
        if (FriendInvite != null)
        {
            FriendInvite(friend);
        }
    }

    public delegate void OnUpdateRoomPlayerEvent(int msgID, long dbid, List<object> playerInfos);
    public static event OnUpdateRoomPlayerEvent UpdateRoomPlayer;
    public static void TriggerOnUpdateRoomPlayer(int msgID, long dbid, List<object> playerInfos)
    {
        if (UpdateRoomPlayer != null)
        {
            UpdateRoomPlayer(msgID, dbid, playerInfos);
        }
    }

    public delegate void OnCompleteMatchEvent();
    public static event OnCompleteMatchEvent CompleteMatch;
    public static void TriggerOnCompleteMatch()
    {
        if (CompleteMatch != null)
        {
            CompleteMatch();
        }
    }

    public delegate void OnPVPLoadingEvent(string param);
    public static event OnPVPLoadingEvent PVPLoading;
    public static void TriggerOnPVPLoading(string param)
    {
        if (PVPLoading != null)
        {
            PVPLoading(param);
        }
    }
    public delegate void OnPVPLoadFinishEvent();
    public static event OnPVPLoadFinishEvent PVPLoadFinish;
    public static void TriggerOnPVPLoadFinish()
    {
        if (PVPLoadFinish != null)
        {
            PVPLoadFinish();
        }
    }

    /// <summary>
    /// The list is cleared first, so it holds only the latest server data; numbers go through
    /// Convert.ToInt32 and strings through ToString. Each element must be a dictionary with all
    /// twelve keys, or a lookup throws and the list is left partly filled without the refresh
    /// event.
    /// </summary>
    public static void SetPVPAllGameParam(List<object> dataObj)
    {
        PVPParamList.Clear();
        foreach (object obj in dataObj)
        {
            Dictionary<string, object> data = obj as Dictionary<string, object>;
            PVPParam pvpParam = new PVPParam();
            pvpParam.nGameID = Convert.ToInt32(data["nGameID"]);
            pvpParam.nEnabledRecommend = Convert.ToInt32(data["nEnabledRecommend"]);
            pvpParam.nPlayMode = Convert.ToInt32(data["nPlayMode"]);
            pvpParam.nEntryType = Convert.ToInt32(data["nEntryType"]);
            pvpParam.nEntryFee = Convert.ToInt32(data["nEntryFee"]);
            pvpParam.nBorderType = Convert.ToInt32(data["nBorderType"]);
            pvpParam.nStartType = Convert.ToInt32(data["nStartType"]);
            pvpParam.nGameOpen = Convert.ToInt32(data["nGameOpen"]);
            pvpParam.sGameName = data["sGameName"].ToString();
            pvpParam.sStartValues = data["sStartValues"].ToString();
            pvpParam.sStartInfo = data["sStartInfo"].ToString();
            pvpParam.sAwardValues = data["sAwardValues"].ToString();
            PVPParamList.Add(pvpParam);
        }
        // Subscribers are notified only after the whole list has been rebuilt.
        TriggerOnPVPParamFresh();
    }

    public delegate void OnPVPParamFreshEvent();
    public static event OnPVPParamFreshEvent PVPParamFresh;
    public static void TriggerOnPVPParamFresh()
    {
        if (PVPParamFresh != null)
        {
            PVPParamFresh();
        }
    }
    public delegate void OnPVPEnterLadderEvent(int error);
    public static event OnPVPEnterLadderEvent PVPEnterLadder;
    public static void TriggerOnPVPEnterLadder(int error)
    {
        if (PVPEnterLadder != null)
        {
            PVPEnterLadder(error);
        }
    }
}
