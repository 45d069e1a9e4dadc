/*
 * Receives PVP room and match events from the KBEngine event bus and keeps the client's match
 * state: the player list, ready and finish bookkeeping, and phase flags. onRoomCallBack fills
 * seating and map data and sets IsMatch, which opens the gate in onTriggerRoomEvent and
 * onTriggerEvent. Per-entity events go to the account's render object, or to a CharacterMessage
 * robot when the bot ID is not positive. Ready reports start the run once every player has
 * reported. Finish reports fill mFinishPlayers until the countdown settles ranks and sets
 * mGameEndFlag, after which events are ignored; Init resets everything for the next match.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using KBEngine;

public class KBEPVP : KBEBase
{
	/// <summary>
	/// Compared with the local DBID in IsMaster; the master client drives robot AI itself instead
	/// of replaying it.
	/// </summary>
	public long MasterDBID;
	public int MasterPlot = -1;
	
	/// <summary>
	/// Backing list for mPlayers, created on first access.
	/// </summary>
	private List<KBEPVPPlayerInfo> players;

	/// <summary>
	/// Set when a Ready event arrives for the local player's account; until then, other players'
	/// plots are queued in mReadyPlots.
	/// </summary>
	public bool mReadyFlag;

	/// <summary>
	/// Set when the run starts through OnReadyRun, so HandleLeave does not start it a second time.
	/// </summary>
	public bool mGameFlag;

	/// <summary>
	/// True once finish records cover every player; HandleFinishCountDown uses it to choose the
	/// results screen or HandleUnReachDel.
	/// </summary>
	public bool mGameOverFlag;

	/// <summary>
	/// Set at the end of the countdown; both trigger handlers return early while it is true.
	/// </summary>
	public bool mGameEndFlag;

	/// <summary>
	/// Makes sure the end-game countdown starts only for the first rank-1 finish.
	/// </summary>
	public bool mGameCountDownFlag;

	public int mLoadCount;

	public List<int> mReadyPlots = new List<int>();

	public List<long> mReadyFinishDbids = new List<long>();

	/// <summary>
	/// Each entry has the keys dbid (boxed int), name, rank, spendTime, winCount and reward, in the
	/// order players finished.
	/// </summary>
	public List<Dictionary<string,object>> mFinishPlayers = new List<Dictionary<string,object>>();

	public bool IsMatch = false;

	public string GameName = string.Empty;

	public KBEPVP()
	{
		
	}
	
	/// <summary>
	/// registerOut binds each server event name to the public method of the same name on this
	/// object, so renaming a method breaks its event.
	/// </summary>
	public override void InstallEvents()
	{
		KBEngine.Event.registerOut("onTriggerEvent", this, "onTriggerEvent");
		KBEngine.Event.registerOut("onTriggerRoomEvent", this, "onTriggerRoomEvent");

		KBEngine.Event.registerOut("onFriendInvite", this, "onFriendInvite");
		KBEngine.Event.registerOut("onUpdateRoomPlayer", this, "onUpdateRoomPlayer");
		KBEngine.Event.registerOut("onRoomCallBack", this, "onRoomCallBack");
	}
	
	public void onFriendInvite(System.Collections.Generic.Dictionary<string,object> friend, int error)
	{
		Debuger.Log("onFriendInvite");
		PVPSystem.TriggerOnFriendInvite(friend);
	}
	
	public void onUpdateRoomPlayer(int msgID, Int64 dbid, List<object> playerInfos)
	{
		Debuger.Log("onUpdateRoomPlayer:" + msgID + "dbid : " + dbid + "playerInfos : " + MiniJSON.Json.Serialize(playerInfos));
		// Message 7 also resets the room status to 0 before the update is forwarded.
		if (msgID == 7)
		{
			RoomPlayerManager.instance.onRoomStatus(0);
		}
		PVPSystem.TriggerOnUpdateRoomPlayer(msgID, dbid, playerInfos);
	}

	#region callback from other player's action
	
	/// <summary>
	/// Nothing is processed before a match completes or after the game has ended. Parameters arrive
	/// as a comma-separated string.
	/// </summary>
	public void onTriggerRoomEvent(Account account, int eventID, int botID,string param, int onlyID)
	{
		if (mGameEndFlag || !IsMatch)
		{
			return;
		}
		string[] paramList = param.Split(',');
		if (eventID == (int)ServerEventType.OnEffect)
		{
			// A positive botID means a real player's account; otherwise the robot index is -botID
			// - 1, so botID -1 gives robot[0] and -3 gives robot[2].
			if (botID > 0)
			{
				GameObject obj = (GameObject)account.renderObj;
				Character chr = obj.GetComponent<Character>();
				// Field 0 is a position string converted by tomato.StringToPos, followed by an
				// int, two floats and a long.
				chr.ActEvent(MonoSingleton<KBEMgr>.Instance.tomato.StringToPos(paramList[0]),
					int.Parse(paramList[1]), float.Parse(paramList[2]), float.Parse(paramList[3]), onlyID,
					long.Parse(paramList[4]));
			}
			else
			{
                CharacterMessage.intance.robot[(-botID - 1)].GetComponent<Character>() .ActEvent(MonoSingleton<KBEMgr>.Instance.tomato.StringToPos(paramList[0]),
                    int.Parse(paramList[1]), float.Parse(paramList[2]), float.Parse(paramList[3]), onlyID, long.Parse(paramList[4]));
			}
		}
		else if (eventID == (int)ServerEventType.PVPLoading)
		{
			PVPSystem.TriggerOnPVPLoading(param);
		}
		else if (eventID == (int)ServerEventType.Ready)
		{
			HandleReady(account, param);
		}
		else if (eventID == (int)ServerEventType.ReadyFinish)
		{
			HandleReadyFinish(account, param);
		}
		else if (eventID == (int)ServerEventType.GameFinish)
		{
			HandleGameFinish(account, botID, param);
		}
	}

	/// <summary>
	/// The eventID is compared with values from both SkillProcessType and ServerEventType. The same
	/// match gate as onTriggerRoomEvent applies.
	/// </summary>
	public void onTriggerEvent(Account account, int eventID, int botID,string param, float time)
	{
		if (mGameEndFlag || !IsMatch)
		{
			return;
		}
		string[] paramList = param.Split(',');
		if (eventID == (int)SkillProcessType.Jump)
		{
			if (botID > 0)
			{
				// "1" triggers a single jump and "2" a double jump; any other value does nothing.
				if (paramList[0] == "1")
				{
					GameObject obj = (GameObject)account.renderObj;
					Character chr = obj.GetComponent<Character>();
					chr.JumpOnce(0f);
				}
				else if (paramList[0] == "2")
				{
					GameObject obj = (GameObject)account.renderObj;
					Character chr = obj.GetComponent<Character>();
					chr.JumpTwice();
				}
			}
			else
			{
			   //robot
				if (paramList[0] == "1")
				{
                    CharacterMessage.intance.robot[(-botID - 1)].GetComponent<Character>() .JumpOnce(0f);
				}
				else if (paramList[0] == "2")
				{
                    CharacterMessage.intance.robot[(-botID - 1)].GetComponent<Character>() .JumpTwice();
				}
			}
		}
		else if (eventID == (int)SkillProcessType.JumpFinish)
		{
			if (botID > 0)
			{
				GameObject obj = (GameObject)account.renderObj;
				CharacterControlOfServerPlayer CCC = obj.GetComponent<CharacterControlOfServerPlayer>();
				CCC.JumpFinish(MonoSingleton<KBEMgr>.Instance.tomato.StringToPos(paramList[0]), time);
			}
			else
			{
				CharacterControlOfServerPlayer CCC = CharacterMessage.intance.robot[(-botID - 1)].GetComponent<CharacterControlOfServerPlayer>();
				CCC.JumpFinish(MonoSingleton<KBEMgr>.Instance.tomato.StringToPos(paramList[0]), time);
			}
		}
		else if (eventID == (int)SkillProcessType.Skill)
		{
			if (botID > 0)
			{
				// The local player's own account goes to its CharacterControlOfMianPlayer, while
				// other accounts are replayed through the server-player controller.
				if (account.isPlayer())
				{
					GameObject obj = (GameObject)account.renderObj;
					CharacterControlOfMianPlayer CCC = obj.GetComponent<CharacterControlOfMianPlayer>();
					CCC.OnSkillRelase(int.Parse(paramList[0]));
				}
				else
				{
					GameObject obj = (GameObject)account.renderObj;
					CharacterControlOfServerPlayer CCC = obj.GetComponent<CharacterControlOfServerPlayer>();
					CCC.ReleaseSkill(int.Parse(paramList[0]));
				}
			}
            else 
            {
                // On the master client a robot skill runs through its AI component; other clients
                // only replay it.
                if (MonoSingleton<KBEMgr>.Instance.PVPSystem.IsMaster())
                {
                    AIInteractiveType ai = CharacterMessage.intance.robot[(-botID - 1)].GetComponent<AIInteractiveType>();
                    ai.SkillRel(int.Parse(paramList[0]));
                }
                else
                {
                    CharacterControlOfServerPlayer player = CharacterMessage.intance.robot[(-botID - 1)].GetComponent<CharacterControlOfServerPlayer>();
			        player.ReleaseSkill(int.Parse(paramList[0]));
                }
            }
		}
		else if (eventID == (int)SkillProcessType.Pet)
		{
			if (botID > 0)
			{
				if (account.isPlayer())
				{
					GameObject obj = (GameObject)account.renderObj;
					CharacterControlOfMianPlayer CCC = obj.GetComponent<CharacterControlOfMianPlayer>();
					CCC.OnPetRelease();
				}
				else
				{
					GameObject obj = (GameObject)account.renderObj;
					CharacterControlOfServerPlayer CCC = obj.GetComponent<CharacterControlOfServerPlayer>();
					CCC.ReleasePet();
				}
			}
            else
            {
                if (MonoSingleton<KBEMgr>.Instance.PVPSystem.IsMaster())
                {
                    AIInteractiveType ai = CharacterMessage.intance.robot[(-botID - 1)].GetComponent<AIInteractiveType>();
                    ai.MountRel();
                }
                else
                {
                    CharacterControlOfServerPlayer player = CharacterMessage.intance.robot[(-botID - 1)].GetComponent<CharacterControlOfServerPlayer>();
                    player.ReleasePet();
                }
            }
		}
		else if (eventID == (int)ServerEventType.OnDeath)
		{
			if (botID > 0)
			{
				GameObject obj = (GameObject)account.renderObj;
				Character chr = obj.GetComponent<Character>();
				// The event needs at least six fields: both positions are converted by
				// tomato.StringToPos, and field 5 is passed before field 4.
				chr.OnDeath(MonoSingleton<KBEMgr>.Instance.tomato.StringToPos(paramList[0]), int.Parse(paramList[1]),
					MonoSingleton<KBEMgr>.Instance.tomato.StringToPos(paramList[2]), int.Parse(paramList[3]), int.Parse(paramList[5]),
					int.Parse(paramList[4]));
			}
			else
			{
				//robot
                CharacterMessage.intance.robot[(-botID - 1)].GetComponent<Character>() .OnDeath(MonoSingleton<KBEMgr>.Instance.tomato.StringToPos(paramList[0]), int.Parse(paramList[1]),
					MonoSingleton<KBEMgr>.Instance.tomato.StringToPos(paramList[2]), int.Parse(paramList[3]), int.Parse(paramList[5]),
					int.Parse(paramList[4]));
			}
		}
		else if (eventID == (int)SkillProcessType.RebornStart)
		{
			if (botID > 0)
			{
				GameObject obj = (GameObject)account.renderObj;
				Character chr = obj.GetComponent<Character>();
				chr.OnReBorn();
			}
			else
			{
                CharacterMessage.intance.robot[(-botID - 1)].GetComponent<Character>().OnReBorn();
			}
		}
	}

    public void onRoomCallBack(int msgID, string param)
    {
        // Message 8 carries "dbid order;map info". Seats and map are set before the completion
        // event and IsMatch, so event handlers see them ready.
        if (msgID == 8)
        {
            string[] paramList = param.Split(';');
            SortPlayers(paramList[0]);
            DecidePvpMapInfo(paramList[1]);
            PVPSystem.TriggerOnCompleteMatch();
            IsMatch = true;
        }
        else if (msgID == 10)
        {
            PVPSystem.TriggerOnPVPLoadFinish();
        }
        else if (msgID == 14)
        {
            HandleFinishCountDown(param);
        }
        else if (msgID == 15)
        {
            HandleLeave(param);
        }
    }
    #endregion
	
#region PVP 信息

	/// <summary>
	/// All fields live on this object across matches, so this must run before a new match starts.
	/// </summary>
	public void Init()
	{
		MasterDBID = 0L;
		mPlayers.Clear();
		mReadyFlag = false;
		mGameFlag = false;
		mGameOverFlag = false;
		mReadyPlots.Clear();
		mLoadCount = 0;
		mReadyFinishDbids.Clear();
		mFinishPlayers.Clear();
		mGameEndFlag = false;
        mGameCountDownFlag = false;
        MasterPlot = -1;
        IsMatch = false;
        GameName = string.Empty;
	}
	
	public List<KBEPVPPlayerInfo> mPlayers
	{
		get
		{
			if (players == null)
			{
				players = new List<KBEPVPPlayerInfo>();
			}
			return players;
		}
	}

	/// <summary>
	/// The character and mount are parsed before the duplicate check, so a repeated dbid is parsed
	/// and then dropped. The keys character, mount, dbid, name, level and point must all be
	/// present.
	/// </summary>
	public void AddPlayerInfo(Dictionary<string, object> playerInfo)
	{
		Debuger.Log("AddPlayerInfo : " + MiniJSON.Json.Serialize(playerInfo));
		KBEServerCharacter character = new KBEServerCharacter();
		KBEServerMount mount = new KBEServerMount();
		KBEPVPPlayerInfo pvpInfo = new KBEPVPPlayerInfo();
		character.ParseData(playerInfo["character"].ToString());
		mount.ParseData(playerInfo["mount"].ToString());
		pvpInfo.mCharacter = character;
		pvpInfo.mMount = mount;
		pvpInfo.mDbid = Convert.ToInt64(playerInfo["dbid"]);
		if (CheckPlayerDbid(pvpInfo.mDbid))
		{
			return;
		}
		pvpInfo.mName = playerInfo["name"].ToString();
		pvpInfo.mLevel = Convert.ToInt32(playerInfo["level"]);
		pvpInfo.mPoint = Convert.ToInt32(playerInfo["point"]);
		mPlayers.Add(pvpInfo);
	}

	/// <summary>
	/// Scans the whole list and reports true if any entry has this dbid.
	/// </summary>
	private bool CheckPlayerDbid(Int64 dbid)
	{
		bool checkValue = false;
		for (int i = 0; i < mPlayers.Count; i++)
		{
			if (mPlayers[i].mDbid == dbid)
			{
				checkValue = true;
			}
		}
		return checkValue;
	}

	/// <summary>
	/// A player's plot is its position in the comma list: "5,-1,9" gives dbid 5 plot 0, robot -1
	/// plot 1 and dbid 9 plot 2. Players not in the list keep their old plot.
	/// </summary>
	public void SortPlayers(string param)
	{
		Debuger.Log("SortPlayers : " + param);
		string[] valueList = param.Split(',');
		for (int i = 0; i < valueList.Length; i++)
		{
			int dbid = int.Parse(valueList[i]);
			for (int j = 0; j < mPlayers.Count; j++)
			{
				if (mPlayers[j].mDbid == dbid)
				{
					mPlayers[j].mPlotID = i;
					Debuger.Log("SortPlayers dbid : " + mPlayers[j].mDbid + ", plot : " + mPlayers[j].mPlotID);
				}
			}
		}
	}

	/// <summary>
	/// Expects four comma-separated ints, written to GlobalData as theme, difficulty, length and
	/// seed.
	/// </summary>
	public void DecidePvpMapInfo(string mapParam)
	{
		string[] valueList = mapParam.Split(',');
		GlobalData.mapTheme = (MapTheme)int.Parse(valueList[0]);
		GlobalData.mapDifficulty = int.Parse(valueList[1]);
		GlobalData.mapLength = int.Parse(valueList[2]);
		GlobalData.seed = int.Parse(valueList[3]);
	}

    
	
	/// <summary>
	/// Returns the first player seated at this plot, or null if there is none.
	/// </summary>
	public KBEPVPPlayerInfo GetPlayerInfoByPlot(int plot)
	{
		for (int i =0; i < mPlayers.Count; i++)
		{
			if (mPlayers[i].mPlotID == plot)
			{
				return mPlayers[i];
			}
		}
		return null;
	}
	
	public bool IsMaster()
	{
		if (MasterDBID == MonoSingleton<KBEMgr>.Instance.GetDBID())
		{
			return true;
		}
		return false;	
	}
	
	/// <summary>
	/// Robots are the players whose dbid is negative.
	/// </summary>
	public List<KBEPVPPlayerInfo> GetRobotInfo()
	{
		List<KBEPVPPlayerInfo> robotInfoList = new List<KBEPVPPlayerInfo>();
		for (int i =0; i < mPlayers.Count; i++)
		{
			if (mPlayers[i].mDbid < 0)
			{
				robotInfoList.Add(mPlayers[i]);
			}
		}
		return robotInfoList;
	}

	public KBEPVPPlayerInfo GetPlayerInfoByDbid(Int64 dbid)
	{
		for (int i =0; i < mPlayers.Count; i++)
		{
			if (dbid == mPlayers[i].mDbid)
			{
				return mPlayers[i];
			}
		}
		return null;
	}
	
	/// <summary>
	/// Returns a new list, so callers can change it without touching mPlayers.
	/// </summary>
	public List<KBEPVPPlayerInfo> GetPlayerInfoList()
	{
		List<KBEPVPPlayerInfo> playerInfoList = new List<KBEPVPPlayerInfo>();
		for (int i =0; i < mPlayers.Count; i++)
		{
			playerInfoList.Add(mPlayers[i]);
		}
		return playerInfoList;
	}
	
	/// <summary>
	/// The param is "plot,dbid". Until the local player is ready, each sender's plot is queued and
	/// its account attached to its player info. After that, queued plots are joined first, and then
	/// the sender is joined unless it is a robot seen by the master or the local player itself.
	/// </summary>
	public void HandleReady(Account account, string param)
	{
		string[] valueList = param.Split(',');
		int plot = int.Parse(valueList[0]);
		Int64 dbid = Convert.ToInt64(valueList[1]);
		Debuger.Log("HandleReady dbid : " + dbid);
		if (account.isPlayer())
		{
			mReadyFlag = true;
		}
		if (mReadyFlag)
		{
			if (mReadyPlots.Count > 0)
			{
				for (int i = 0; i < mReadyPlots.Count; i++)
				{
					KBEPVPPlayerInfo playerInfo = GetPlayerInfoByPlot(mReadyPlots[i]);
					GameEnterInitialize.instance.OnJoinGame(playerInfo.mAccount, playerInfo.mPlotID);
				}
				mReadyPlots.Clear();
			}
			if (IsMaster() && dbid < 0)
			{
				return;
			}
			if (dbid == MonoSingleton<KBEMgr>.Instance.GetDBID())
			{
				return;
			}
			GameEnterInitialize.instance.OnJoinGame(account, plot);
		}
		else
		{
			// The account is stored here because the later flush joins through
			// playerInfo.mAccount.
			mReadyPlots.Add(plot);
			GetPlayerInfoByPlot(plot).mAccount = account;
		}
	}
	
	
	
	/// <summary>
	/// The param is one dbid, and a repeated dbid is counted again. With three players, the third
	/// report sets mGameFlag and starts the run.
	/// </summary>
	public void HandleReadyFinish(Account account, string param)
	{
		Int64 dbid = Convert.ToInt64(param);
		Debuger.Log("HandleReadyFinish dbid : " + dbid);
		mReadyFinishDbids.Add(dbid);
		if (mReadyFinishDbids.Count == mPlayers.Count)
		{
			mGameFlag = true;
			GameManager.intance.OnReadyRun();
		}
	}

	/// <summary>
	/// The param is "dbid,pos,velocity,distance,rank,winCount"; the distance is stored as
	/// spendTime. The record is added once per dbid.
	/// </summary>
	public void HandleGameFinish(Account account, int botID, string param)
	{
		Debuger.Log("HandleGameFinish:" + param);
		string[] valueList = param.Split(',');
		int dbid = int.Parse(valueList[0]);
		Vector3 pos = MonoSingleton<KBEMgr>.Instance.tomato.StringToPos(valueList[1]);
		Vector3 velocity = MonoSingleton<KBEMgr>.Instance.tomato.StringToPos(valueList[2]);
		float distance = float.Parse(valueList[3]);
		int rank = int.Parse(valueList[4]);
		int winCount = 0;
		winCount = int.Parse(valueList[5]);
		AddFinishPlayerInfo(rank, dbid, distance, winCount, string.Empty);

		// The sign of the dbid chooses between the account's render object and the robot at -botID
		// - 1.
		if (dbid > 0)
		{
			GameObject obj = (GameObject)account.renderObj;
			Character player = obj.GetComponent<Character>();
            player.GetRankMessage(rank, pos, velocity);
		}
		else 
		{
			//robot
            CharacterMessage.intance.robot[(-botID - 1)].GetComponent<Character>().GetRankMessage(rank, pos, velocity);
		}
		Debuger.Log("HandleGameFinish");
		Debuger.Log("rank:" + rank);
		if (rank == 1 && !mGameCountDownFlag)
		{
            mGameCountDownFlag = true;
            CharacterMessage.intance.StartGameEndCountDown();
		}
		// The game is over once every player in mPlayers has a finish record.
		if (mFinishPlayers.Count == mPlayers.Count)
		{
			mGameOverFlag = true;
		}
		Debuger.Log("GameOverFlag" + mGameOverFlag);
	}
	
	/// <summary>
	/// The param is "d1,d2,...;reward1;reward2;...", where the i-th dbid gets rank i + 1 and reward
	/// valueList[i + 1]. Records beyond those already held are added with zero time; earlier ones
	/// have their reward edited by index. This assumes record i belongs to the i-th dbid. Example:
	/// with one record held and "7,-1;a;b", record 0 gets reward "a", and robot -1 is added with
	/// rank 2 and reward "b".
	/// </summary>
	public void HandleFinishCountDown(string param)
	{
		Debuger.Log("HandleFinishCountDown:" + param);
		string[] valueList = param.Split(';');
		string[] dbidList = valueList[0].Split(',');
		int finishPlayerCount = mFinishPlayers.Count;
		for (int i = 0; i < dbidList.Length; i++)
		{
			int tempDbid = int.Parse(dbidList[i]);
			Debuger.Log("dbid :" + tempDbid + ", rank :" + dbidList[i]);
			if (tempDbid > 0)
			{
				for (int j = 0; j < CharacterMessage.intance.character.Count; j ++)
				{
					if (CharacterMessage.intance.character[j].GetComponent<CharacterAttribute>().dbid == tempDbid)
					{
						CharacterMessage.intance.character[j].GetComponent<Character>().rank = i + 1;
						if (i >= finishPlayerCount)
						{
							AddFinishPlayerInfo(i + 1, tempDbid, 0f, 0, valueList[i + 1]);
						}
						else
						{
							EditFinishPlayerInfo(i, valueList[i + 1]);
						}
					}
				}
			}
			else 
			{
				//robot
                CharacterMessage.intance.robot[(-tempDbid - 1)].GetComponent<Character>().rank = i + 1;
				if (i >= finishPlayerCount)
				{
					AddFinishPlayerInfo(i + 1, tempDbid, 0f, 0, valueList[i + 1]);
				}
				else
				{
					EditFinishPlayerInfo(i, valueList[i + 1]);
				}
			}
		}
		Debuger.Log("HandleUnReachDel");
		// Players who had not finished are handled by HandleUnReachDel; otherwise the PVP results
		// are triggered. Either way, later events are then ignored.
		if (mGameOverFlag == false)
		{
            CharacterMessage.intance.HandleUnReachDel();
		}
		else 
		{
			StatResultManager.TriggerOnPVPStateResult();
		}
		mGameEndFlag = true;
	}
	
	/// <summary>
	/// If several entries share the dbid, the last match is removed.
	/// </summary>
	public void PlayerLeave(Int64 dbid)
	{
		int i = -1;
		for (int j = 0; j < mPlayers.Count; j++)
		{
			if (mPlayers[j].mDbid == dbid)
			{
				i = j;
			}
		}
		if (i != -1)
		{
			mPlayers.RemoveAt(i);
		}
	}
	
	/// <summary>
	/// Matches are collected first and removed afterwards, so mPlayers is not changed while it is
	/// being scanned. Leavers are also dropped from the ready plots and the ready-finish dbids.
	/// </summary>
	public void HandleLeave(string param)
	{
		string[] valueList = param.Split(',');
		List<KBEPVPPlayerInfo> removeIndexList = new List<KBEPVPPlayerInfo>();
		List<long> removeReadyDbidList = new List<long>();
		List<int> removeReadyPlotList = new List<int>();
		
		for (int i = 0; i < valueList.Length; i++)
		{
			int tempLeaveDbid = int.Parse(valueList[i]);
			Debuger.Log("HandleLeave : " + tempLeaveDbid);
			for (int j = 0; j < mPlayers.Count; j++)
			{
				if (mPlayers[j].mDbid == tempLeaveDbid)
				{
					Debuger.Log("HandleLeave Index : " + j);
					removeIndexList.Add(mPlayers[j]);
					removeReadyDbidList.Add(mPlayers[j].mDbid);
					removeReadyPlotList.Add(mPlayers[j].mPlotID);
				}
			}
		}
        Debuger.Log("mPlayers : " + mPlayers.Count);
		for (int i = 0; i < removeIndexList.Count; i++)
		{
            Debuger.Log("removeIndexList : " +  i);
			mPlayers.Remove(removeIndexList[i]);
		}

        for (int i = 0; i < removeReadyPlotList.Count; i++)
        {
            mReadyPlots.Remove(removeReadyPlotList[i]);
        }

        for (int i = 0; i < removeReadyDbidList.Count; i++)
        {
            mReadyFinishDbids.Remove(removeReadyDbidList[i]);
        }

        if (mReadyFlag)
        {

            // Every server-player controller is told about every plot that left.
            for (int j = 0; j < removeReadyPlotList.Count; j++)
            {
                for (int i = 0; i < CharacterMessage.intance.character.Count; i++)
                {
                    CharacterControlOfServerPlayer charControl = CharacterMessage.intance.character[i].GetComponent<CharacterControlOfServerPlayer>();
                    if (charControl!=null)
                    charControl.onLeaveRoom(removeReadyPlotList[j]);
                }
            }
            if (mGameFlag == false)
            {
                Debug.Log("mplayer count" + mPlayers.Count + ", mReadyFinishDbids : " + mReadyFinishDbids.Count + ", mReadyPlots : " + mReadyPlots.Count);
                // The run starts once all remaining players have reported ready-finish, or when
                // only one player is left.
                if (mPlayers.Count == mReadyFinishDbids.Count || mPlayers.Count == 1)
                {
                    mGameFlag = true;
                    GameManager.intance.OnReadyRun();
                }
            }
        }
	}

	private bool CheckFinishPlayer(int dbid)
	{
		bool checkFlag = false;
		for (int i = 0; i < mFinishPlayers.Count; i++)
		{
			// Unboxes the stored dbid as int, which works because AddFinishPlayerInfo stores an
			// int.
			if ((int)mFinishPlayers[i]["dbid"] == dbid)
			{
				checkFlag = true;
			}
		}
		return checkFlag;
	}

    private void AddFinishPlayerInfo(int rank, int dbid, float spendTime, int winCount, string reward = "")
    {
        Debuger.Log(string.Format("AddFinishPlayerInfo {0} , {1}, {2}", rank, dbid, reward));
        if (CheckFinishPlayer(dbid) == false)
        {
            Dictionary<string, object> finishPlayerInfo = new Dictionary<string, object>();
            finishPlayerInfo.Add("dbid", dbid);
            // The dbid must still be in mPlayers, because the name is read from
            // GetPlayerInfoByDbid.
            finishPlayerInfo.Add("name", GetPlayerInfoByDbid(dbid).mName);
            finishPlayerInfo.Add("rank", rank);
            finishPlayerInfo.Add("spendTime", spendTime);
            finishPlayerInfo.Add("winCount", winCount);
            finishPlayerInfo.Add("reward", reward);
            mFinishPlayers.Add(finishPlayerInfo);
        }
    }

	private void EditFinishPlayerInfo(int index, string reward)
	{
		Debuger.Log("EditFinishPlayerInfo index : " + index + ",reward " + reward);
		// The index is a position in mFinishPlayers, not a rank or dbid.
		mFinishPlayers[index]["reward"] = reward;
	}
#endregion

}
