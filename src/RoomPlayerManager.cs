/*
 * Manages the four player slots of a PVP room. Four RoomPlayerObj instances are spawned once into
 * a hidden storage transform, moved into a slot position when a player joins and moved back when
 * they leave. Server room updates arrive through PVPSystem.UpdateRoomPlayer and are dispatched by
 * message ID to join, leave, owner-change and state handlers. tempStorages and roomPlayerObjs
 * share indices, so slot i always shows tempStorages[i]. Requests to enter or leave rooms also
 * switch the chat panel between room chat and world chat.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class RoomPlayerManager : SenceModuleMove
{
    public RoomPlayerObj roomPlayerPrefab;

    public Transform[] roomPlayerPos = new Transform[4];

    public ParticleSystem[] lightParticles;

    public Transform tempStoragePos;
    /// <summary>
    /// Index i holds the object for slot i for the whole scene; objects are parked here rather than
    /// despawned.
    /// </summary>
    private RoomPlayerObj[] tempStorages = new RoomPlayerObj[4];
    /// <summary>
    /// A null entry marks an empty slot; occupied entries reference the same object as tempStorages
    /// at that index.
    /// </summary>
    private RoomPlayerObj[] roomPlayerObjs = new RoomPlayerObj[4];

    private long dbidOfMe;

    private int _roomID;
    int roomID
    {
        get { return _roomID; }
        set {_roomID = value;}
    }

    public int plotOfMe{ get;set; }
    public static RoomPlayerManager instance;
    /// <summary>
    /// The pool must exist before CreatePlayerObjs spawns from it. dbidOfMe is read here so later
    /// handlers can tell the local player from others.
    /// </summary>
    void Awake()
    {
        instance = this;
        ScreenAdaptation();
        roomPlayerPrefab.CreatePool();

        dbidOfMe = MonoSingleton<KBEMgr>.Instance.GetDBID();

        StartCoroutine(CreatePlayerObjs());
    }

    /// <summary>
    /// Shifts the slot layout by screenOffsetScale. With 0.5, the slot parent grows by 0.05 in x
    /// and y and moves up 0.1, and the button row moves down 0.1. With -0.5, the value is negated,
    /// so the parent shrinks by 0.05 and still moves up, by 0.125.
    /// </summary>
    void ScreenAdaptation()
    {
        float sAdj = UISceneManager.screenOffsetScale;

        if (sAdj > 0)
        {
            roomPlayerPos[0].transform.parent.localScale += new Vector3(0.1f, 0.1f, 0) * sAdj;
            roomPlayerPos[0].transform.parent.parent.localPosition += Vector3.up * 0.2f * sAdj;
            transform.FindChild("RoomInfoPanel/Buttons").localPosition += Vector3.down * 0.2f * sAdj;
        }
        else if (sAdj < 0)
        {
            sAdj = -sAdj;

            roomPlayerPos[0].transform.parent.localScale -= new Vector3(0.1f, 0.1f, 0) * sAdj;
            roomPlayerPos[0].transform.parent.parent.localPosition += Vector3.up * 0.25f * sAdj;
        }
    }

    /// <summary>
    /// Invite, room-update and friend events are handled only while this object is active.
    /// </summary>
    void OnEnable()
    {
        FriendSystem.AddFriend += CheckRoomFriend;
        PVPSystem.FriendInvite += onFriendInvite;
        PVPSystem.UpdateRoomPlayer += onUpdateRoomPlayer;
    }

    void OnDisable()
    {
        FriendSystem.AddFriend -= CheckRoomFriend;
        PVPSystem.FriendInvite -= onFriendInvite;
        PVPSystem.UpdateRoomPlayer -= onUpdateRoomPlayer;
    }

    IEnumerator CreatePlayerObjs()
    {
        // Per-slot centres for the kick button's collider, indexed the same way as the slots.
        Vector3[] kitBtnCenter = new Vector3[] 
        { 
            new Vector3(0.5f, -0.3f, 0), 
            new Vector3(0.1f, -0.45f, 0), 
            new Vector3(-0.4f, -0.4f, 0), 
            new Vector3(-0.4f, -0.2f, 0), 
        };

        for (int i = 0; i < 4; i++)
        {
            tempStorages[i] = roomPlayerPrefab.Spawn();
            // Yielding an object waits one frame, so the four objects are set up over four frames.
            yield return tempStorages[i];

            tempStorages[i].name = "Player_" + i;
            tempStorages[i].transform.parent = tempStoragePos;
            tempStorages[i].transform.localPosition = Vector3.zero;
            tempStorages[i].transform.localEulerAngles = Vector3.zero;
            tempStorages[i].transform.localScale = Vector3.one;

            tempStorages[i].kickFriendBtn.GetComponent<BoxCollider>().center = kitBtnCenter[i];
        }
    }

    /// <summary>
    /// This only clears the slot and returns the object to storage with a reset transform; the
    /// caller resets the background and particles.
    /// </summary>
    void RecoveryPlayerObj(int index)
    {
        roomPlayerObjs[index] = null;

        tempStorages[index].transform.parent = tempStoragePos;
        tempStorages[index].transform.localPosition = Vector3.zero;
        tempStorages[index].transform.localEulerAngles = Vector3.zero;
        tempStorages[index].transform.localScale = Vector3.one;
    }

    /// <summary>
    /// LeaveRoom is called for every known player; when it reaches the local player's dbid, it
    /// empties all slots and exits the room.
    /// </summary>
    void ClearRoom()
    {
        for (int i = 0; i < MonoSingleton<KBEMgr>.Instance.PVPSystem.mPlayers.Count; i++)
            LeaveRoom(MonoSingleton<KBEMgr>.Instance.PVPSystem.mPlayers[i].mDbid);
    }

    /// <summary>
    /// dbid is the room owner's: it becomes MasterDBID and decides which new player gets
    /// isRoomOwner.
    /// </summary>
    void CreatePlayer(long dbid,List<object> playersList)
    {
        MonoSingleton<KBEMgr>.Instance.PVPSystem.MasterDBID = dbid;

        List<FriendData> friends = new List<FriendData>();
        friends = FriendSystem.friendInfoList;

        KBEServerCharacter serverCharacter = new KBEServerCharacter();
        KBEServerMount serverMount = new KBEServerMount();

        int tempStorageIndex = 0;
        // All players are registered with PVPSystem before any slot is filled.
        for (int i = 0; i < playersList.Count; i++)
        {
            MonoSingleton<KBEMgr>.Instance.PVPSystem.AddPlayerInfo(playersList[i] as Dictionary<string, object>);
        }

        for (int i = 0; i < playersList.Count; i++)
        {
            Dictionary<string, object> playerInfo = playersList[i] as Dictionary<string, object>;

            // Picks the lowest free slot, so with slots 0 and 2 occupied, the next player lands in
            // slot 1.
            for (int j = 0; j < roomPlayerObjs.Length; j++)
            {
                if (roomPlayerObjs[j] == null)
                {
                    tempStorageIndex = j;
                    break;
                }
            }

            serverCharacter.ParseData(playerInfo["character"] as string);
            serverMount.ParseData(playerInfo["mount"] as string);

            roomPlayerObjs[tempStorageIndex] = tempStorages[tempStorageIndex];

            roomPlayerObjs[tempStorageIndex].transform.parent = roomPlayerPos[tempStorageIndex];
            roomPlayerObjs[tempStorageIndex].transform.localPosition = Vector3.zero;
            roomPlayerObjs[tempStorageIndex].transform.localEulerAngles = Vector3.zero;
            roomPlayerObjs[tempStorageIndex].transform.localScale = Vector3.one;

            // Lights the slot and swaps its background to the occupied variant; LeaveRoom reverses
            // both.
            lightParticles[tempStorageIndex].Play(true);
            roomPlayerPos[tempStorageIndex].FindChild("BG").GetComponent<tk2dSprite>().SetSprite("CharacterBG_1");

            roomPlayerObjs[tempStorageIndex].playerLevel = serverCharacter.level;
            roomPlayerObjs[tempStorageIndex].pvpCredit = System.Convert.ToInt32(playerInfo["point"]);
            roomPlayerObjs[tempStorageIndex].playerName = playerInfo["name"] as string;

            roomPlayerObjs[tempStorageIndex].roomPlot = tempStorageIndex;
            roomPlayerObjs[tempStorageIndex].DBID = System.Convert.ToInt64(playerInfo["dbid"]);
            roomPlayerObjs[tempStorageIndex].isRoomOwner = (dbid == roomPlayerObjs[tempStorageIndex].DBID);

            roomPlayerObjs[tempStorageIndex].roleID = (int)serverCharacter.baseCharacterID;

            roomPlayerObjs[tempStorageIndex].clothID = (int)serverCharacter.currentCloth;
            roomPlayerObjs[tempStorageIndex].faceAccessoryID = (int)serverCharacter.currentFace;
            roomPlayerObjs[tempStorageIndex].headAccessoryID = (int)serverCharacter.currentHead;

            roomPlayerObjs[tempStorageIndex].mountID = (int)serverMount.mountId;

            roomPlayerObjs[tempStorageIndex].isPlayer = false;
            roomPlayerObjs[tempStorageIndex].isFriend = false;

            // The local player's slot is written to TmpServerPlayersManager.MePlot and plotOfMe;
            // only other players are checked against the friend list.
            if (roomPlayerObjs[tempStorageIndex].DBID == dbidOfMe)
            {
                roomPlayerObjs[tempStorageIndex].isPlayer = true;

                TmpServerPlayersManager.MePlot = tempStorageIndex;
                plotOfMe = tempStorageIndex;
            }
            else
            {
                for (int j = 0; j < friends.Count; j++)
                {
                    if (friends[j].dbID == roomPlayerObjs[tempStorageIndex].DBID)
                    {
                        roomPlayerObjs[tempStorageIndex].isFriend = true;
                        break;
                    }
                }
            }

            roomPlayerObjs[tempStorageIndex].InitPlayerInfo();
            
        }
    }

    /// <summary>
    /// PVPSystem is reset first. In normal mode only the owner sends reqEnterScene with the game
    /// ID; a joining player, as entered from onRoomStatus(0), sends none. Ladder mode sends no
    /// scene request here.
    /// </summary>
    public void ReqEnterRoom(PVPMODE mode, bool isRoomOwner = true ,int gameID = 1)
    {
        MonoSingleton<KBEMgr>.Instance.PVPSystem.Init();

        switch (mode)
        {
            case PVPMODE.normal:
                RoomControl.instance.EnterNormalRoom(isRoomOwner);

                if (isRoomOwner)
                    MonoSingleton<KBEMgr>.Instance.reqEnterScene(1, gameID);

                break;
            case PVPMODE.ladder:
                RoomControl.instance.EnterLadderRoom();
                break;
        }
        ChatPanelManager.instance.panelState = ChatPanelState.RoomChat;
        ChatControl.instance.EnterOrLeaveRoom(true);
    }

    public void ReqLeaveRoom()
    {
        // The leave request goes out with MasterDBID before the local slots are cleared.
        MonoSingleton<KBEMgr>.Instance.reqLeaveTeam(MonoSingleton<KBEMgr>.Instance.PVPSystem.MasterDBID);
        ClearRoom();

        ChatPanelManager.instance.panelState = ChatPanelState.WorldChat;
        ChatControl.instance.EnterOrLeaveRoom(false);
    }

    void onFriendInvite(Dictionary<string, object> friend)
    {
        string name = friend["name"] as string;
        long dbid = System.Convert.ToInt64(friend["dbid"]);

        ReqHintManager.instance.InviteFriendReq(name, dbid);
    }

    /// <summary>
    /// IDs 1, 2 and 7 add players through CreateRoom, and 3 removes the listed players. 4 and 10
    /// empty the room locally and show the disbanded or kicked message, and 10 also goes back a
    /// screen and requests scene 0. 5 changes the owner, and 8 and 9 set the matching or ready
    /// state. Other IDs are ignored.
    /// </summary>
    void onUpdateRoomPlayer(int msgID,long dbid,List<object> playerInfos)
    {
        switch (msgID)
        {
            case 1:
                CreateRoom(dbid, playerInfos);
                break;
            case 2:
                CreateRoom(dbid, playerInfos);
                break;
            case 3:
                PlayersLeaveRoom(playerInfos);
                break;
            case 4:
                
                LeaveRoom(dbidOfMe);

                onRoomStatus(3);
                break;
            case 5:
                ReplaceRoomOwner(dbid);
                break;
            case 7:
                CreateRoom(dbid, playerInfos);
                break;
            case 8:
                RoomControl.instance.RoomState = ROOMSTATE.isMatching;
                break;
            case 9:
                RoomControl.instance.RoomState = ROOMSTATE.readyMatch;
                break;
            case 10:
                LeaveRoom(dbidOfMe);

                onRoomStatus(4);
                UISceneManager.Instance.BackBtnClick();
                MonoSingleton<KBEMgr>.Instance.reqEnterScene(0, -1);
                break;
        }
    }

    /// <summary>
    /// Status 0 switches to the PVP room scene and joins as a non-owner. Statuses 1 to 4 only show
    /// a message: room full, game already started, room disbanded, or kicked by the owner. Other
    /// values do nothing.
    /// </summary>
    public void onRoomStatus(int status)
    {
        if (status == 0)
        {
            UISceneManager.Instance.SwitchSence(EScene.pvpRoom);

            instance.ReqEnterRoom(PVPMODE.normal, false);
        }
        else if (status == 1)
        {
            MsgHintManager.instance.CreateMsg("房间已满");
        }
        else if (status == 2)
        {
            MsgHintManager.instance.CreateMsg("房间已开始游戏");
        }
        else if (status == 3)
        {
            MsgHintManager.instance.CreateMsg("房间已被解散");
        }
        else if (status == 4)
        {
            MsgHintManager.instance.CreateMsg("您被房主踢出房间");
        }
    }

    public void ReplaceRoomOwner( long dbid)
    {
        MonoSingleton<KBEMgr>.Instance.PVPSystem.MasterDBID = dbid;

        // Only when the local player becomes owner are RoomControl's owner flag, normal mode and
        // ready state set; losing ownership changes nothing there.
        if (dbid == dbidOfMe)
        {
            RoomControl.instance.isRoomOwner = true;
            RoomControl.instance.pvpMode = PVPMODE.normal;
            RoomControl.instance.RoomState = ROOMSTATE.readyMatch;
        }

        // The new owner's slot is set and refreshed. A previous owner's flag is cleared and refreshed.
        for (int i = 0; i < roomPlayerObjs.Length; i++)
        {
            if (roomPlayerObjs[i] != null )
            {
                if (roomPlayerObjs[i].DBID == dbid)
                {
                    roomPlayerObjs[i].isRoomOwner = true;
                    roomPlayerObjs[i].InitPlayerInfo();
                }
                else if (roomPlayerObjs[i].isRoomOwner)
                {
                    roomPlayerObjs[i].isRoomOwner = false;
                    roomPlayerObjs[i].InitPlayerInfo();
                }
            }
        }
    }

    public void CreateRoom( long dbid, List<object> playersList)
    {
        CreatePlayer(dbid, playersList);
    }

    /// <summary>
    /// Each player's slot is cleared before PVPSystem drops them. A room that was matching drops
    /// back to ready after anyone leaves.
    /// </summary>
    public void PlayersLeaveRoom(List<object> playerInfos)
    {
        for (int i = 0; i < playerInfos.Count; i++)
        {
            Dictionary<string, object> playerInfo = playerInfos[i] as Dictionary<string, object>;
            long playerDBID = System.Convert.ToInt64(playerInfo["dbid"]);
            LeaveRoom(playerDBID);
            MonoSingleton<KBEMgr>.Instance.PVPSystem.PlayerLeave(playerDBID);
        }

        if (RoomControl.instance.RoomState == ROOMSTATE.isMatching)
            RoomControl.instance.RoomState = ROOMSTATE.readyMatch;
    }

    /// <summary>
    /// The local player's dbid clears every occupied slot and calls RoomControl.ExitRoom; any other
    /// dbid clears only the slots holding that dbid.
    /// </summary>
    public void LeaveRoom( long dbid)
    {
        if (dbid == dbidOfMe)
        {
            for (int i = 0; i < roomPlayerObjs.Length; i++)
            {
                if (roomPlayerObjs[i] != null)
                {
                    RecoveryPlayerObj(i);

                    roomPlayerPos[i].FindChild("BG").GetComponent<tk2dSprite>().SetSprite("CharacterBG_0");
                    lightParticles[i].Stop(true);
                }

            }
            RoomControl.instance.ExitRoom();
        }
        else
        {
            for (int i = 0; i < roomPlayerObjs.Length; i++)
            {
                if (roomPlayerObjs[i] != null && roomPlayerObjs[i].DBID == dbid)
                {
                    RecoveryPlayerObj(i);

                    roomPlayerPos[i].FindChild("BG").GetComponent<tk2dSprite>().SetSprite("CharacterBG_0");
                    lightParticles[i].Stop(true);
                }

            }
        }
    }

    /// <summary>
    /// Only the flag is set; InitPlayerInfo is not called, so nothing on screen refreshes here.
    /// </summary>
    public void CheckRoomFriend(FriendData friendData)
    {
        for (int i = 0; i < roomPlayerObjs.Length; i++)
        {
            if (roomPlayerObjs[i] != null && roomPlayerObjs[i].DBID == friendData.dbID)
            {
                roomPlayerObjs[i].isFriend = true;
                return;
            }
        }
    }

    /// <summary>
    /// plot must be 0 to 3; an empty slot yields null.
    /// </summary>
    public string GetRoomPlayerName(int plot)
    {
        if (roomPlayerObjs[plot] != null)
        {
            return roomPlayerObjs[plot].playerName;
        }

        return null;
    }

    public RoomPlayerObj GetRoomPlayerObj(int plot)
    {
        if (roomPlayerObjs[plot] != null)
        {
            return roomPlayerObjs[plot];
        }

        return null;
    }

    /// <summary>
    /// Returns 0 when no slot holds the dbid, the same value as for a player in the first slot.
    /// </summary>
    public int GetPlotByDbid(long dbid) {
        for (int i = 0; i < roomPlayerObjs.Length; i++) {
            if (roomPlayerObjs[i] != null && roomPlayerObjs[i].DBID == dbid) {
                return roomPlayerObjs[i].roomPlot;
            }
        }
        return 0;
    }

    /// <summary>
    /// Returns the first slot flagged as owner, logging its name, or 0 when no occupied slot has
    /// the flag.
    /// </summary>
    public long GetRoomOwnerDbid()
    {
        for (int i = 0; i < roomPlayerObjs.Length; i++)
        {
            if (roomPlayerObjs[i] != null  )
            {
                if (roomPlayerObjs[i].isRoomOwner)
                {
                    Debug.Log(roomPlayerObjs[i].playerName);
                    return roomPlayerObjs[i].DBID;
                }
            }
        }

        return 0;
    }

    /// <summary>
    /// The camera changes state first; empty slots are skipped.
    /// </summary>
    public void ChangeRoomState(ROOMSTATE state)
    {
        Camera3DCtrl.instance.ChangeState(state);

        for (int i = 0; i < roomPlayerObjs.Length; i++)
        {
            if (roomPlayerObjs[i] != null)
            {
                roomPlayerObjs[i].SetState(state);
            }
        }
    }
}
