/*
 * Keeps the client's friend data in static lists and turns server replies into entries and events
 * for listeners. Server handlers read dictionaries keyed by name, dbid, level, state and giftTime,
 * fill FriendData or FriendApplyData, and raise the matching static event. Each Trigger method
 * skips its event when nobody has subscribed. friendInfoList and friendDBIDList are kept parallel
 * by FriendListAdd and FriendListRemove, so an index found in the id list points to the same
 * friend in the info list. onFriendListResp appends without clearing, so Init is what empties the
 * lists before a fresh load.
 */
using System.Collections.Generic; 
using System;

public class FriendSystem
{
	/// <summary>
	/// Local time of the Unix epoch. It is recomputed on each list reply and used as the base for
	/// giftTime second offsets.
	/// </summary>
	private static DateTime dtStart;
	
	public delegate void OnApplyFriendReqEvent(FriendApplyData applyData);
	public delegate void OnAddFriendEvent(FriendData friendData);
	public delegate void OnDeleteFriendEvent(string playerName, long dbID);
	public delegate void OnSearchFriendEvent(List<object> searchDataList);
	public delegate void OnFriendStatusEvent(int friendIDX, int status);
	
	public static event OnApplyFriendReqEvent ApplyFriendReq;
	public static event OnAddFriendEvent AddFriend;
	public static event OnDeleteFriendEvent DeleteFriend;
	public static event OnSearchFriendEvent SearchFriend;
	public static event OnFriendStatusEvent FriendStatus;
	
	public static List<FriendData>friendInfoList = new List<FriendData>();
	public static List<long> friendDBIDList = new List<long>();
	public static List<FriendApplyData> friendApplyList = new List<FriendApplyData>();
	public static List<FriendAddData> recentPlayerDataList = new List<FriendAddData>();

	#region 触发事件
	public static void TriggerOnApplyFriendReq(FriendApplyData applyData)
	{
		if (ApplyFriendReq != null)
		{
			ApplyFriendReq(applyData);
		}
	}

	public static void TriggerOnAddFriend(FriendData friendData)
	{
		if (AddFriend != null)
		{
			AddFriend(friendData);
		}
	}

	public static void TriggerOnDeleteFriend(string playerName, long dbID)
	{
		if (DeleteFriend != null)
		{
			DeleteFriend(playerName, dbID);
		}
	}
	
	public static void TriggerOnSearchFriend(List<object> searchDataList)
	{
		if (SearchFriend != null)
		{
			SearchFriend(searchDataList);
		}
	}

	public static void TriggerOnFriendStatus(int friendIDX, int status)
	{
		if (FriendStatus != null)
		{
			FriendStatus(friendIDX, status);
		}
	}
	#endregion

	/// <summary>
	/// 重置信息
	/// </summary>
	public static void Init()
	{
		friendInfoList.Clear();
		friendDBIDList.Clear();
		friendApplyList.Clear();
		recentPlayerDataList.Clear();
	}
	
	/// <summary>
	/// 服务器返回的好友列表
	/// </summary>
	/// <param name="friends">Friends.</param>
	public static void onFriendListResp(List<object> friends)
	{
		// The epoch is converted to local time, so giftTime maps to a local calendar day. For
		// example, an offset of 90000 seconds is dtStart plus 25 hours, and only the day part of
		// that result is kept.
		dtStart = TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1));
		
		string name = null;
		long dbID = 0;
		int level = 0;
		int state = 0;
		DateTime dtResult = dtStart;
		for (int i = 0; i<friends.Count; i++)
		{
			// Each entry must be a dictionary holding all five keys. A missing key throws
			// KeyNotFoundException, and a non-dictionary entry becomes null and fails at the
			// indexer.
			Dictionary<string, object> data = friends[i] as Dictionary<string, object>;
			FriendData friendData = new FriendData();
			name = data["name"] as string;
			dbID = Convert.ToInt64(data["dbid"]);
			level = Convert.ToInt32(data["level"]);
			state = Convert.ToInt32(data["state"]);
			int timeOffset = Convert.ToInt32(data["giftTime"]);
			dtResult = dtStart.AddSeconds(timeOffset);
			// Only year, month and day are kept, so the time of day of the gift is dropped.
			friendData.giftTime = new DateTime(dtResult.Year, dtResult.Month, dtResult.Day);
			
			friendData.name = name;
			friendData.dbID = dbID;
			friendData.level = level;
			friendData.state = state;

			// friendBarIndex is the position within this reply, not within friendInfoList, so the
			// two match only when the lists were empty beforehand.
			friendData.friendBarIndex = i;
			FriendListAdd(friendData);
		}
	}
	
	/// <summary>
	/// 当一个好友添加成功时会调用，此函数包括自已主动添加别人，也包括别人添加自己
	/// </summary>
	/// <param name="friendData">Friend data.</param>
	public static void FriendListAdd(FriendData friendData)
	{
		friendInfoList.Add(friendData);
		// Both lists grow together. Lookups by dbID search this list and then use the same index
		// in friendInfoList.
		friendDBIDList.Add(friendData.dbID);
	}

	public static void FriendListRemove(FriendData friendData)
	{
		// Each list drops its first matching entry. The id list matches by value, which keeps the
		// two lists aligned when dbIDs are unique.
		friendInfoList.Remove(friendData);
		friendDBIDList.Remove(friendData.dbID);
	}
	
	/// <summary>
	/// 当一个申请好友添加时会调用
	/// </summary>
	/// <param name="resp">Resp.</param>
	public static void OnApplyFriendReq(object resp)
	{
		Dictionary<string, object> data = resp as Dictionary<string, object>;
		FriendApplyData applyData = new FriendApplyData();
		applyData.name = data["name"] as string;
		applyData.dbID = Convert.ToInt64(data["dbid"]);
		applyData.level = Convert.ToInt32(data["level"]);
		
		// A repeat application from the same dbID still raises the event but is not stored a
		// second time.
		for(int i = 0; i < friendApplyList.Count; i++)
		{
			if(applyData.dbID == friendApplyList[i].dbID)
			{
				TriggerOnApplyFriendReq(applyData);
				return;
			}
		}
		friendApplyList.Add(applyData);
		TriggerOnApplyFriendReq(applyData);
	}

	/// <summary>
	/// 当一个好友添加成功时会调用，此函数包括自已主动添加别人，也包括别人添加自己
	/// </summary>
	/// <param name="friends">Friends.</param>
	public static void onFriendListAddResp(List<object> friends)
	{
		dtStart = TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1));
		
		DateTime dtResult = dtStart;
		for (int i = 0; i<friends.Count; i++)
		{
			Dictionary<string, object> data = friends[i] as Dictionary<string, object>;
			FriendData friendData = new FriendData();
			string name = data["name"] as string;
			long dbID = Convert.ToInt64(data["dbid"]);
			int level = Convert.ToInt32(data["level"]);
			int state = Convert.ToInt32(data["state"]);
			int timeOffset = Convert.ToInt32(data["giftTime"]);
			dtResult = dtStart.AddSeconds(timeOffset);
			friendData.giftTime = new DateTime(dtResult.Year, dtResult.Month, dtResult.Day);
			
			friendData.name = name;
			friendData.dbID = dbID;
			friendData.level = level;
			friendData.state = state;
			// The count is taken before adding, which is the index the new friend takes in
			// friendInfoList.
			friendData.friendBarIndex = friendInfoList.Count;
			
			if (friendDBIDList.Contains(friendData.dbID))
			{
				// A dbID already in the list is skipped; later entries in the same reply are still
				// handled.
				continue;
			}
			
			FriendListAdd(friendData);
			TriggerOnAddFriend(friendData);
		}
	}

	/// <summary>
	/// 当一个好友删除成功时会调用，此函数包括自已主动删除对方，也包括被对方删除
	/// </summary>
	/// <param name="dbID">D b I.</param>
	public static void onFriendListRemoveResp(long dbID)
	{
		if (friendDBIDList.Contains(dbID))
		{
			// The delete event fires before removal, so listeners can still find the friend's
			// entry in both lists.
			int index = friendDBIDList.IndexOf(dbID);
			TriggerOnDeleteFriend(friendInfoList[index].name,dbID);
			FriendListRemove(friendInfoList[index]);
		}
	}

	/// <summary>
	/// 好友状态改变触发
	/// </summary>
	/// <param name="dbid">D b I.</param>
	/// <param name="status">Status.</param>
	public static void onFriendStatus(long dbid, int status)
	{
		if (friendDBIDList.Contains(dbid))
		{
			int index = friendDBIDList.IndexOf(dbid);
			// Listeners receive the list index rather than the dbID. The event fires before state
			// is overwritten, so the old state is still readable from friendInfoList.
			TriggerOnFriendStatus(index, status);
			friendInfoList[index].state = status;
		}
	}
}
