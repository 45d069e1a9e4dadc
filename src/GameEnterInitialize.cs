/*
 * Builds the four racers when a race scene loads and connects each one to local input, AI or
 * network control. Awake reads the game mode and level data from GlobalData and spawns four
 * characters off to the side. In practice and guide modes it then places them at random start
 * points; in PVP it puts each at the slot given by its plot ID from the KBEngine PVP system. In
 * PVP, the local player, the robots the room master sets up, and each joining player add their
 * plot to current_polt, and CheckAllReady sends ReadyFinish once that count matches the room's
 * player count. Start preloads skills and prefabs and subscribes StartRun, so KBEngine events are
 * dropped once the race begins.
 */
using System.Collections;
using System.Collections.Generic;
using KBEngine;
using UnityEngine;

/// <summary>
/// Awake stores itself in instance so other code can reach OnJoinGame through it; a second copy in
/// the scene would replace the first.
/// </summary>
public class GameEnterInitialize : MonoBehaviour
{
    /// <summary>
    /// Awake reads indices 0 to 3, so this array needs at least four points.
    /// </summary>
    public Vector3[] positionInitial;//四个位置
    public CharacterAttribute gamePlayer;
    /// <summary>
    /// Working copy of the start points. In practice and guide modes entries are removed as they
    /// are handed out, so no two racers share one; in PVP the list stays full and is indexed by
    /// plot.
    /// </summary>
    private List<Vector3> gamerPosition;
    private TomatoTools tomatoTools;
    /// <summary>
    /// Total racers including the main player: practice adds one to the level's computer count,
    /// guide uses 4, and PVP uses the room size; any other mode leaves it 0, so no racer is set up
    /// in the non-PVP branch.
    /// </summary>
    private int numberComputerGamers;
    public GameObject jiantou;
    public GameObject NewPlayer;
    /// <summary>
    /// Level table for the current difficulty, indexed by GlobalData.levelIndex.
    /// </summary>
    private List<CheckPointData> checkPointData;
    public static GameEnterInitialize instance;
    public int ServerPlayerNum;
    /// <summary>
    /// Pool of roles not yet taken, seeded with enum values 1 to n. MainPlayerInitial removes the
    /// player's role, and computer racers take roles from the front.
    /// </summary>
    private List<BaseCharacterID> baseCharacterID = new List<BaseCharacterID>();//玩家角色id
    /// <summary>
    /// Plot IDs set up so far in PVP; CheckAllReady compares its count with the room's player list.
    /// </summary>
    List<int> current_polt = new List<int>();
    /// <summary>
    /// The four spawned racers, indexed by plot in PVP and by spawn order otherwise.
    /// </summary>
    List<CharacterAttribute> character = new List<CharacterAttribute>();
    private BaseCharacterID[] NoviceNpcIDs = new BaseCharacterID[] { BaseCharacterID.Ninja, BaseCharacterID.Chip, BaseCharacterID.Ninja };
    private string[] NoviceNpcNames = new string[] { "樱1", "机器人", "樱2" };

    private void Awake()
    {
        instance = this;

        // The flag is cleared before Quit is called, so the camera reset happens only for this one
        // scene load.
        if (GlobalData.BackUI)
        {
            GlobalData.BackUI = false;
            CameraMove_zh.Instance.Quit();
        }
        tomatoTools = new TomatoTools();
        this.gamerPosition = new List<Vector3>();
        this.checkPointData = Singleton<LoadingResources>.Instance.checkPoint[GlobalData.levelDifficulty];

        switch (GlobalData.gameModeType)
        {
            case GameModeType.Practice:
                // Example: a level with 3 computers gives 4 racers, and slot 0 is the main player.
                this.numberComputerGamers = checkPointData[GlobalData.levelIndex].computerNumbers + 1;
                break;
            case GameModeType.PVPNormal:
                this.numberComputerGamers = TmpServerPlayersManager.RoomPlayerNum;
                break;
            case GameModeType.PVPLadder:
                this.numberComputerGamers = TmpServerPlayersManager.RoomPlayerNum;
                break;
            case GameModeType.Guide:
                this.numberComputerGamers = 4;
                break;
        }

        // With 4 racers the pool holds the roles cast from 1, 2, 3 and 4.
        for (int i = 0; i < this.numberComputerGamers; i++)
        {
            this.baseCharacterID.Add((BaseCharacterID)(i + 1));
        }

        // Four characters are spawned whatever the racer count, parked at x = -20 so that unused
        // ones stay off the track.
        for (int i = 0; i < 4; i++)
        {
            this.gamerPosition.Add(this.positionInitial[i]);
            CharacterAttribute Character = Instantiate(this.gamePlayer, Vector3.left * 20, Quaternion.identity) as CharacterAttribute;
            character.Add(Character);
        }

        if (GlobalData.gameModeType == GameModeType.PVPNormal || GlobalData.gameModeType == GameModeType.PVPLadder)
        {
            // This client's own entry, looked up by its database ID; the entry's plot ID picks
            // both the character slot and the start point.
            KBEPVPPlayerInfo info = KBEMgr.Instance.PVPSystem.GetPlayerInfoByDbid(KBEMgr.Instance.GetDBID());
            int plotID = info.mPlotID;

            Debuger.Log("plotID:" + plotID);
            CharacterAttribute mainPlayer = character[plotID];
            mainPlayer.meplot = plotID;
            mainPlayer.dbid = info.mDbid;
            // Each slot is nudged 0.03 along z per plot index, so plot 2 sits 0.06 ahead of its
            // start point.
            mainPlayer.transform.position = this.gamerPosition[plotID] + Vector3.forward * 0.03f * plotID;
            KBEMgr.Instance.Player.renderObj = mainPlayer.gameObject;
            KBEMgr.Instance.PVPSystem.GetPlayerInfoByDbid(KBEMgr.Instance.GetDBID()).mAccount = KBEMgr.Instance.Player;
            KBEMgr.Instance.PVPSystem.MasterPlot = plotID;
            // meplot must already be set here, because MainPlayerInitial copies it into
            // characterID in PVP modes.
            this.MainPlayerInitial(mainPlayer);
            // Records the local plot; the ready check needs one entry per room player.
            this.current_polt.Add(plotID);
            // Tells the server this plot is ready. The payload is "plot,dbid", so plot 2 with dbid
            // 15 sends "2,15".
            KBEMgr.Instance.reqTriggerRoomEvent((int)ServerEventType.Ready, -1, 0, plotID + "," + info.mDbid, -1);
            // Robots and the first ready check run in a coroutine so that robot setups can be
            // spaced 0.1 s apart.
            StartCoroutine("AddRobot");
        }
        else
        {
            for (int i = 0; i < this.numberComputerGamers; i++)//角色初始化
            {
                // Picks an index among the points still left; removing it afterward shrinks the
                // list so each start point goes to one racer. The upper bound n - i falls by one
                // each pass, for example 4, 3, 2, 1 with four racers.
                int intRandom = this.tomatoTools.GetIntRandom(0, this.numberComputerGamers - i);
                CharacterAttribute gamePlayer = character[i];
                gamePlayer.transform.position = this.gamerPosition[intRandom];
                this.gamerPosition.RemoveAt(intRandom);
                // Slot 0 is the local player; slots 1 and up become computer racers, which read
                // level data at index i - 1.
                if (i == 0)
                {
                    this.MainPlayerInitial(gamePlayer);
                }
                else
                    this.ComputerPlayerInitial(gamePlayer, i);
            }
        }

    }


    /// <summary>
    /// 房主生成机器人角色
    /// </summary>
    /// <returns></returns>
    IEnumerator AddRobot()
    {
        // Only the room master sets up robots here, and ServerPlayerInitial gives robots AI
        // control only on the master.
        if (KBEMgr.Instance.PVPSystem.IsMaster())
        {
            var mRobots = KBEMgr.Instance.PVPSystem.GetRobotInfo();
            for(int i = 0; i < mRobots.Count; i++)
            {
                var info = mRobots[i];
                int plot = info.mPlotID;
                Debuger.Log("AddRobot plot : " + plot);
                CharacterAttribute gamerPlayer = character[plot];
                gamerPlayer.transform.position = this.gamerPosition[plot] + Vector3.forward * 0.03f * plot;
                gamerPlayer.dbid = info.mDbid;
                gamerPlayer.meplot = plot;
                this.current_polt.Add(plot);
                ServerPlayerInitial(gamerPlayer, plot, info);
                // Robots report Ready with 0 as the second argument, where the local player sends
                // -1.
                KBEMgr.Instance.reqTriggerRoomEvent((int)ServerEventType.Ready, 0, 0, plot + "," + info.mDbid, -1);
                yield return new WaitForSeconds(0.1f);
            }

        }
        // Waits one frame and then runs the ready check on every client, master or not.
        yield return null;
        CheckAllReady();
    }

    /// <summary>
    /// Sends ReadyFinish once every room player has a plot in current_polt; for example, 4 room
    /// players need 4 entries. It is called at the end of AddRobot and after each OnJoinGame, so
    /// whichever of these completes the set triggers it.
    /// </summary>
    void CheckAllReady()
    {
        Debuger.Log("CheckAllReady current_polt : " + current_polt.Count + ", mPlayers : " + KBEMgr.Instance.PVPSystem.mPlayers.Count);
        if(current_polt.Count == KBEMgr.Instance.PVPSystem.mPlayers.Count)
        {
            Debuger.Log("reqTriggerRoomEvent : ROOM_EVENT_READYFINISH");
            KBEMgr.Instance.reqTriggerRoomEvent((int)ServerEventType.ReadyFinish, -1, 0, "" + KBEMgr.Instance.GetDBID(), -1);

            // The master also reports ReadyFinish on behalf of each robot, using that robot's
            // dbid.
            if (KBEMgr.Instance.PVPSystem.IsMaster())
            {
                var mRobots = KBEMgr.Instance.PVPSystem.GetRobotInfo();
                for (int i = 0; i < mRobots.Count; i++)
                {
                    KBEMgr.Instance.reqTriggerRoomEvent((int)ServerEventType.ReadyFinish, -1, 0, "" + mRobots[i].mDbid, -1);
                }
            }
        }
    }



    /// <summary>
    /// For objects present when the scene loads, Start runs after every Awake, so
    /// GameManager.intance is already set when StartRun is subscribed.
    /// </summary>
    private void Start()
    {
        //技能脚本载入
        PrefabNeeds.LoadingSkill();
        LoadingPrefabs();
        GameManager.intance.StartRun += StartRun;
        if (GlobalData.isAutoTest)
        {
            AutoCtrl.Instance.SetScene(2);
        }
    }

    /// <summary>
    /// Runs when the countdown ends. It stops KBEngine events for this object and unsubscribes
    /// itself, so it runs only once.
    /// </summary>
    void StartRun()
    {
        KBEngine.Event.deregisterOut(this);
        GameManager.intance.StartRun -= StartRun;
    }

    public void onLeaveRoom(uint plot)
    {

    }

    /// <summary>
    /// Sets up the racer at plot id from the PVP system's info and adds it to the ready count. Only
    /// positive dbids make this character the account's render object, since robots carry negative
    /// dbids. A mismatch between id and the info's plot is logged, but setup continues, using id
    /// for the slot and the info's plot for characterID.
    /// </summary>
    public void OnJoinGame(Account account, int id)
    {
        Debuger.Log("OnJoinGame : id " + id);
        KBEPVPPlayerInfo info = KBEMgr.Instance.PVPSystem.GetPlayerInfoByPlot(id);
        CharacterAttribute gamePlayer = character[id];
        gamePlayer.transform.position = this.gamerPosition[id] + Vector3.forward * 0.03f * id;
        if (info.mDbid > 0)
        {
            account.renderObj = gamePlayer.gameObject;
        }
        gamePlayer.dbid = info.mDbid;
        gamePlayer.meplot = info.mPlotID;
        if(id != info.mPlotID)
        {
            Debuger.LogError("id is not equal plotID");
        }
        this.ServerPlayerInitial(gamePlayer, info.mPlotID, info);
        this.current_polt.Add(id);
        CheckAllReady();
    }

    /// <summary>
    /// Turns a spawned character into the locally controlled racer. It adds the arrow marker,
    /// camera follow and the input component, and then sets the stats.
    /// </summary>
    private void MainPlayerInitial(CharacterAttribute mainPlayer)//主角初始化
    {
        GetComponent<CharacterAttributeOfMainPlayer>().mainPlayer = mainPlayer.transform;
        // The arrow rides on the People child, 5 units up, at unit scale.
        jiantou.transform.parent = mainPlayer.transform.FindChild("People");
        jiantou.transform.localPosition = new Vector3(0.1f, 5f, 0);
        jiantou.transform.localScale = Vector3.one;

        Camera.main.GetComponent<CameraMove_zh>().SetCharacter(mainPlayer.transform);//相机跟随
        GetComponent<CharacterMessage>().character.Add(mainPlayer.transform);
        mainPlayer.gameObject.AddComponent<CharacterControlOfMianPlayer>();
        // Outside the guide, the loadout comes from GlobalData and saved data; the guide uses a
        // fixed level-1 Dust setup.
        if (GlobalData.gameModeType != GameModeType.Guide)
        {
            //主角数据
            mainPlayer.characterID = 1;
            mainPlayer.roleID = (BaseCharacterID)(GlobalData.CharacterTypeNum);//角色
            // Removing the chosen role from the pool stops computer racers from getting the same
            // one.
            this.baseCharacterID.Remove(mainPlayer.roleID);
            mainPlayer.clothID = (ClothID)GlobalData.ClothID;//衣服
            mainPlayer.faceAccessoryID = (FaceAccessoryID)GlobalData.FaceID;//脸部装扮
            mainPlayer.headAccessoryID = (HeadAccessoryID)GlobalData.HatID;//帽子
            mainPlayer.exhaustAccessoryID = (ExhaustAccessoryID)GlobalData.EffectID;//排气孔特效
            mainPlayer.mountID = (MOUNTID)GlobalData.PetType;//宠物样子
            mainPlayer.playerLevel = AccountInformation.Instance.Level;//玩家等级
            mainPlayer.playerName = GlobalData.mainPlayerName;//玩家名字
            mainPlayer.roleLevel = GlobalData.CharacterLevel;//角色等级
            mainPlayer.mountLevel = LoadingSaveData.GetInstance().mountData[GlobalData.PetNum].level;//宠物等级
            mainPlayer.attackSkill = TemporaryData.GetInstance().plus[AttributeBounsType.ATSCBouns];
            mainPlayer.accerateSkill = TemporaryData.GetInstance().plus[AttributeBounsType.ASCBouns];
            mainPlayer.decelerateSkill = TemporaryData.GetInstance().plus[AttributeBounsType.DSCBouns];
            mainPlayer.dlbouns = TemporaryData.GetInstance().plus[AttributeBounsType.DLBouns];
            mainPlayer.rtbouns = TemporaryData.GetInstance().plus[AttributeBounsType.RTBouns];
            mainPlayer.ptbouns = TemporaryData.GetInstance().plus[AttributeBounsType.PTBouns];
            // skillLevels is looked up by roleID, so roleID must be set before this line.
            mainPlayer.skillLevels = LoadingSaveData.GetInstance().roleDynamicData[mainPlayer.roleID].level_skill;
            mainPlayer.transform.FindChild("People").FindChild("DisplayName").gameObject.SetActive(false);

            //计算玩家属性
            if (GlobalData.gameModeType == GameModeType.PVPNormal || GlobalData.gameModeType == GameModeType.PVPLadder)
            {
                mainPlayer.gameObject.GetComponent<Character>().isPlayer = true;
                // In PVP, characterID becomes the plot and overrides the 1 set above; Init comes
                // after this so it sees the final ID.
                mainPlayer.characterID = mainPlayer.meplot;
                mainPlayer.Init();
            }
            else
            {
                mainPlayer.Init();
                GameObject tmpMainNoviceTutorialFirstTrigger;
                // Non-PVP runs attach the tutorial trigger collider at the player's origin.
                tmpMainNoviceTutorialFirstTrigger = Instantiate(Resources.Load("NoviceTutorial/NoviceTutorial_Collider")) as GameObject;
                tmpMainNoviceTutorialFirstTrigger.transform.parent = mainPlayer.transform;
                tmpMainNoviceTutorialFirstTrigger.transform.localPosition = Vector3.zero;
            }
            // Test runs add an AI component alongside the player control component.
            if (GlobalData.isAutoTest || GlobalData.isAITest)
            {
                mainPlayer.gameObject.AddComponent<AIInteractiveType>();
            }
        }
        else
        {
            //主角数据
            mainPlayer.characterID = 1;
            mainPlayer.roleID = BaseCharacterID.Dust;//角色
            this.baseCharacterID.Remove(mainPlayer.roleID);
            mainPlayer.clothID = ClothID.DustBase;//衣服
            mainPlayer.faceAccessoryID = FaceAccessoryID.none;//脸部装扮
            mainPlayer.headAccessoryID = HeadAccessoryID.none;//帽子
            mainPlayer.exhaustAccessoryID = ExhaustAccessoryID.None;//排气孔特效
            mainPlayer.mountID = MOUNTID.Car;//宠物样子
            mainPlayer.playerLevel = 1;//玩家等级
            mainPlayer.playerName = GlobalData.mainPlayerName;//玩家名字
            mainPlayer.roleLevel = 1;//角色等级
            mainPlayer.mountLevel = 1;//宠物等级
            mainPlayer.skillLevels = LoadingSaveData.GetInstance().roleDynamicData[mainPlayer.roleID].level_skill;
            mainPlayer.Init();

            GameObject tmpMainNoviceTutorialFirstTrigger;
            tmpMainNoviceTutorialFirstTrigger = Instantiate(Resources.Load("NoviceTutorial/NoviceTutorial_Collider")) as GameObject;
            tmpMainNoviceTutorialFirstTrigger.transform.parent = mainPlayer.transform;
            tmpMainNoviceTutorialFirstTrigger.transform.localPosition = Vector3.zero;
        }
        mainPlayer.gameObject.name = mainPlayer.playerName;

    }

    /// <summary>
    /// Configures a PVP racer from its KBEPVPPlayerInfo. Every field is set before Init, which
    /// computes stats from them.
    /// </summary>
    private void ServerPlayerInitial(CharacterAttribute serverPlayer, int id, KBEPVPPlayerInfo data)//远程电脑角色初始化
    {
        GetComponent<CharacterMessage>().character.Add(serverPlayer.transform);
        serverPlayer.roleID = data.mCharacter.baseCharacterID;//角色
        serverPlayer.clothID = data.mCharacter.currentCloth;//衣服
        serverPlayer.faceAccessoryID = data.mCharacter.currentFace;//脸部装扮
        serverPlayer.headAccessoryID = data.mCharacter.currentHead;//帽子
        serverPlayer.exhaustAccessoryID = data.mCharacter.currentExhaust;//排气孔特效
        serverPlayer.mountID = data.mMount.mountId;//宠物样子
        // Role level is capped at 30 + 10 × (role - 1): role 1 caps at 30 and role 3 at 50, so a
        // level-45 role 2 becomes 40.
        serverPlayer.roleLevel = System.Math.Min(data.mCharacter.level, 30 + 10 * ((int)serverPlayer.roleID - 1));//角色等級
        serverPlayer.mountLevel = data.mMount.level;//宠物等級
        serverPlayer.mountSkillLevel = data.mMount.skillLevel;//宠物技能等级
        serverPlayer.playerName = data.mName;//玩家名字
        serverPlayer.characterID = id;
        serverPlayer.skillLevels = data.mCharacter.level_skill;

        serverPlayer.Init();//初始化 包含计算属性

        // Negative dbids mark robots: dbid -1 goes to robot index 0 and -2 to index 1. Only the
        // master drives robots with AI; other clients, and all human players, get
        // CharacterControlOfServerPlayer instead.
        if (data.mDbid < 0)
        {
            CharacterMessage.intance.robot.Insert(((int)data.mDbid * -1 - 1), serverPlayer.transform);
            if (KBEMgr.Instance.PVPSystem.IsMaster())
            {
                serverPlayer.gameObject.AddComponent<AIInteractiveType>();
            }
            else
            {
                serverPlayer.gameObject.AddComponent<CharacterControlOfServerPlayer>();
            }
        }
        else
        {
            serverPlayer.gameObject.AddComponent<CharacterControlOfServerPlayer>();
        }
    }

    /// <summary>
    /// Sets up a computer racer outside PVP; id is its spawn slot, 1 or more.
    /// </summary>
    private void ComputerPlayerInitial(CharacterAttribute ComputerPlayer, int id)//ai角色初始化
    {
        GetComponent<CharacterMessage>().character.Add(ComputerPlayer.transform);

        // Guide racers are NPC residents. Jump level rises with the slot, giving 5, 7 and 9 for
        // ids 1 to 3, and each one still takes a role from the pool while roleID stays none.
        if (GlobalData.gameModeType == GameModeType.Guide)
        {
            NPCControl tmpNPCControl = ComputerPlayer.gameObject.AddComponent<NPCControl>();
            tmpNPCControl.AISkillLevel = 10;//ai智能水平
            tmpNPCControl.JumpLevel = 3 + id * 2;
            ComputerPlayer.roleID = BaseCharacterID.none;
            ComputerPlayer.npc = NPCID.Resident_1;
            this.baseCharacterID.RemoveAt(0);
            ComputerPlayer.clothID = ClothID.none;//衣服
            ComputerPlayer.faceAccessoryID = FaceAccessoryID.none;//脸部装扮
            ComputerPlayer.headAccessoryID = HeadAccessoryID.none;//帽子
            ComputerPlayer.exhaustAccessoryID = ExhaustAccessoryID.None;//排气孔特效
            ComputerPlayer.mountID = MOUNTID.Dragon;//宠物样子
            ComputerPlayer.mountLevel = 20;//宠物等级
            ComputerPlayer.playerName = "土著" + id.ToString() + "号";//玩家名字
            ComputerPlayer.characterID = id + 1;
            tmpNPCControl.SetSpeed(4.1f, 0.5f, 10, 10);
            ComputerPlayer.characterID = id + 1;
        }
        else
        {
            //个性化的名称和头像跟换
            if (GlobalData.gameModeType == GameModeType.Practice)
            {
                NPCControl tmpNPCControl = ComputerPlayer.gameObject.AddComponent<NPCControl>();

                // Practice opponents come from the level table, where entry id - 1 belongs to slot
                // id; for example, slot 1 reads entry 0.
                ComputerPlayer.npc = checkPointData[GlobalData.levelIndex].levelComputers[id - 1].npc;
                ComputerPlayer.clothID = checkPointData[GlobalData.levelIndex].levelComputers[id - 1].clothID;//衣服
                ComputerPlayer.faceAccessoryID = checkPointData[GlobalData.levelIndex].levelComputers[id - 1].faceAccessoryID;//脸部装扮
                ComputerPlayer.headAccessoryID = checkPointData[GlobalData.levelIndex].levelComputers[id - 1].headAccessoryID;//帽子
                ComputerPlayer.exhaustAccessoryID = checkPointData[GlobalData.levelIndex].levelComputers[id - 1].exhaustAccessoryID;//排气孔特效
                ComputerPlayer.mountID = checkPointData[GlobalData.levelIndex].levelComputers[id - 1].mountID;//宠物样子
                ComputerPlayer.roleLevel = checkPointData[GlobalData.levelIndex].levelComputers[id - 1].roleLevel;//角色等级
                ComputerPlayer.playerName = checkPointData[GlobalData.levelIndex].levelComputers[id - 1].roleName;//玩家名字
                ComputerPlayer.mountLevel = checkPointData[GlobalData.levelIndex].levelComputers[id - 1].mountLevel;//宠物等级
            }
            else
            {
                // Other modes take the next free role and random cosmetics. Unity's int
                // Random.Range excludes its max, so the IDs fall in 1 to 9.
                CharacterConTrolOfAI tmpCharacterConTrolOfAI = ComputerPlayer.gameObject.AddComponent<CharacterConTrolOfAI>();
                tmpCharacterConTrolOfAI.AISkillLevel = 10;//ai智能水平
                tmpCharacterConTrolOfAI.JumpLevel = UnityEngine.Random.Range(3, 10);
                ComputerPlayer.roleID = this.baseCharacterID[0];//角色
                this.baseCharacterID.RemoveAt(0);
                ComputerPlayer.clothID = (ClothID)UnityEngine.Random.Range(1, 10);//衣服
                ComputerPlayer.faceAccessoryID = (FaceAccessoryID)UnityEngine.Random.Range(1, 10);//脸部装扮
                ComputerPlayer.headAccessoryID = (HeadAccessoryID)UnityEngine.Random.Range(1, 10);//帽子
                ComputerPlayer.exhaustAccessoryID = (ExhaustAccessoryID)UnityEngine.Random.Range(1, 10);//排气孔特效
                ComputerPlayer.mountID = MOUNTID.Bear;//宠物样子
                ComputerPlayer.roleLevel = GlobalData.CharacterLevel;//角色等级
                // Dust and Ninja are capped at level 30.
                if (ComputerPlayer.roleID == BaseCharacterID.Dust || ComputerPlayer.roleID == BaseCharacterID.Ninja)
                {
                    if (GlobalData.CharacterLevel >= 30)//角色等级不低于30时，限制为30
                    {
                        ComputerPlayer.roleLevel = 30;
                    }
                }
                ComputerPlayer.mountLevel = GlobalData.PetLevel;//宠物等级
                ComputerPlayer.playerName = (id + 1).ToString();//玩家名字
            }
            // The main player holds characterID 1, so slot 1 becomes 2 and slot 2 becomes 3.
            ComputerPlayer.characterID = id + 1;
        }
        ComputerPlayer.gameObject.name = ComputerPlayer.playerName;

        // Init comes last so that it computes stats from every field set above.
        ComputerPlayer.Init();//初始化 包含计算属性
    }

    /// <summary>
    /// 生成游戏预设体
    /// </summary>
    private void LoadingPrefabs()
    {
        AssembleModel.Instance.SpawnInitial("Prefab/MasterBall", "prefabs");
        AssembleModel.Instance.SpawnInitial("Prefab/Electrode", "prefabs");
        AssembleModel.Instance.SpawnInitial("Prefab/Leafattack", "prefabs");
        AssembleModel.Instance.SpawnInitial("Prefab/LeafEffect", "prefabs");
        AssembleModel.Instance.SpawnInitial("Prefab/KaqiuBombEffect", "prefabs");
        AssembleModel.Instance.SpawnInitial("Prefab/Shuriken", "prefabs");
        AssembleModel.Instance.SpawnInitial("Prefab/ShurikenShadow", "prefabs");
        AssembleModel.Instance.SpawnInitial("Prefab/Decemagic", "prefabs");
        AssembleModel.Instance.SpawnInitial("Prefab/SilentmagicEffect", "prefabs");
        AssembleModel.Instance.SpawnInitial("Prefab/DoublemagicRole", "prefabs");
        AssembleModel.Instance.SpawnInitial("Prefab/ArrowmagicRoll", "prefabs");
        AssembleModel.Instance.SpawnInitial("Prefab/Arrow", "prefabs");
        AssembleModel.Instance.SpawnInitial("Prefab/Messfiled", "prefabs");
        AssembleModel.Instance.SpawnInitial("Prefab/Doublegear", "prefabs");
        AssembleModel.Instance.SpawnInitial("Prefab/DoublegearShadow", "prefabs");
        AssembleModel.Instance.SpawnInitial("Prefab/MachinegunBullet", "prefabs");
        //magic
        AssembleModel.Instance.SpawnInitial("Prefab/MasterBallEffect", "prefabs");
        AssembleModel.Instance.SpawnInitial("Prefab/ElectrodeEffect", "prefabs");
        AssembleModel.Instance.SpawnInitial("Prefab/ArrowEffect", "prefabs");
        AssembleModel.Instance.SpawnInitial("Prefab/PodunEffect", "prefabs");
        //uniqued
        AssembleModel.Instance.SpawnInitial("Effect/Blood2", "prefabs");
        AssembleModel.Instance.SpawnInitial("Effect/Blood3", "prefabs");
        AssembleModel.Instance.SpawnInitial("Effect/Blood4", "prefabs");
        AssembleModel.Instance.SpawnInitial("Prefab/Bamboo", "prefabs");
        AssembleModel.Instance.SpawnInitial("Prefab/BadEgg", "prefabs");
        AssembleModel.Instance.SpawnInitial("Prefab/Bullet", "prefabs");
        AssembleModel.Instance.SpawnInitial("Prefab/Fist", "prefabs");
        AssembleModel.Instance.SpawnInitial("Prefab/Totem", "prefabs");
        AssembleModel.Instance.SpawnInitial("Prefab/GoldenCudgel", "prefabs");
        AssembleModel.Instance.SpawnInitial("Prefab/Bubble", "prefabs");
        AssembleModel.Instance.SpawnInitial("Prefab/Mine", "prefabs");
        AssembleModel.Instance.SpawnInitial("Prefab/Bomb", "prefabs");
        AssembleModel.Instance.SpawnInitial("CarSheel/CarSheel", "prefabs");
        //common
        AssembleModel.Instance.SpawnInitial("Effect/Flash_Hit75", "prefabs");

        //道具特效
        AssembleModel.Instance.SpawnInitial("PropBoxParticle", "prefabs");
        AssembleModel.Instance.SpawnInitial("PropStarParticle", "prefabs");

        //跳跃特效
        AssembleModel.Instance.SpawnInitial("JumpAnim", "prefabs");

        //瞄准方向线
        AssembleModel.Instance.SpawnInitial("Prefab/Aimed", "prefabs");
        //回旋镖阴影
        AssembleModel.Instance.SpawnInitial("Prefab/BoomerangShadow", "prefabs");
    }
}
