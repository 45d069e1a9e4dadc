/*
 * Static holder for session-wide game state: debug flags, the selected character, pet and
 * accessories, level and mode choices, and the player name. Some setters push their change to the
 * server through KBEMgr as they store it. SaveData and GetData copy the two-slot equipment arrays
 * to and from the role records in LoadingSaveData. The name methods normalise mainPlayerName
 * before submitting it to the server and the LORVOTEC collector. Scene changes go through
 * LoadLevel, which can also leave a follow-up scene name in TargetLoadLevelName.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class GlobalData
{
    #region 调试辅助字段

    public static bool isLocalNet = false;
    public static bool isAutoTest = false;
    public static bool isAITest = false;
    public static bool isLogError = false;
    public static bool isLogCommon = false;
    public static int count = 0;

    #endregion

    #region 基础游戏数据

    public static bool BackUI = false;
    public static string GameName = string.Empty;

    private static int characterTypeNum = 1;
    public static int CharacterLevel = 1;
    public static int ClothID = 0;
    public static int HatID = 0;
    public static int FaceID = 0;
    public static int EffectID = 0;

    //登录2套装备，切换时使用
    public static int[] ClothIDs = new int[2];
    /// <summary>
    /// As with ClothIDs, index i of each array belongs to BaseCharacterID i+1 in SaveData and
    /// GetData.
    /// </summary>
    public static int[] HatIDs = new int[2];
    public static int[] FaceIDs = new int[2];
    public static int[] EffectIDs = new int[2];

    public static string loginID;

    private static int petType = 1;
    public static int PetLevel = 1;
    private static int petNum = 0;

    public static int levelIndex = 0;
    public static GameModeType gameModeType = GameModeType.PVPNormal;
    public static MapTheme mapTheme = MapTheme.Forest;
    public static LevelModeDifficultyType levelDifficulty = LevelModeDifficultyType.Common;
    public static CompetitionModeType competitionModeType = CompetitionModeType.Ranking;

    public static int[] level_Maps;
    /// <summary>
    /// 关卡模式传入地图长度（单位：米）
    /// </summary>
    public static int mapLength = 300;
    /// <summary>
    /// 关卡模式传入地图难度（1天险，2能者，3噩梦）
    /// </summary>
    public static int mapDifficulty = 0;
    public static int seed;

    public static string mainPlayerName = "未命名";

    public static List<int> network = new List<int>();

    #endregion

    #region 坐骑

    /// <summary>
    /// Plain accessor with no server call, unlike PetNum.
    /// </summary>
    public static int PetType
    {
        set
        {
            petType = value;
        }
        get
        {
            return petType;
        }
    }
    public static int PetNum
    {
        set
        {
            // Every assignment sends a selection update with category 2, even when the value has
            // not changed.
            petNum = value;
            //通知后台发装备同步协议
            KBEMgr.Instance.reqUpdateSelectedItem(2, value);
        }
        get
        {
            return petNum;
        }
    }

    #endregion

    #region 角色
    public static int CharacterTypeNum
    {
        set
        {
            // Values below 1 are raised to 1 before storing and sending: assigning 0 stores 1 and
            // sends category 1 with 1.
            if (value < 1)
            {
                value = 1;
            }
            characterTypeNum = value;
            //通知后台发装备同步协议
            KBEMgr.Instance.reqUpdateSelectedItem(1, value);
        }
        get
        {
            return characterTypeNum;
        }
    }
    #endregion

    #region readme
    /* 跳转案例
     * LoadLevel("sceneName");
     * LoadLevel("sceneName", "targetSceneName");
     */
    #endregion
    public static LoginMode loadMode;
    public static void LoadLevel(string loadLevelName, string targetLoadLevelName = null)
    {
        // A null target leaves any earlier TargetLoadLevelName in place.
        if(targetLoadLevelName != null){
            TargetLoadLevelName = targetLoadLevelName;
        }
        Application.LoadLevel(loadLevelName);
    }

    public static string GetCurrentLevelName()
    {
        return Application.loadedLevelName;
    }

    public static float g, j1, j2;
    public static bool isOpenTX = false;

    public static List<object> activitys;

    public static int curTimeTicks;

    public static string TargetLoadLevelName = null;
    /// <summary>
    /// For role IDs 1 and 2, writes the matching slot of each equipment array into roleDynamicData
    /// and gives both roles the same mount, PetNum. Only the role equal to CharacterTypeNum is
    /// marked in battle: with CharacterTypeNum 2, role 1 gets isBattle false and role 2 gets true.
    /// Both role keys must exist in the dictionary.
    /// </summary>
    public static void SaveData()
    {
        Dictionary<BaseCharacterID, RoleAttribute> roleData = LoadingSaveData.GetInstance().roleDynamicData;
        for (int i = 0; i < ClothIDs.Length; i++)
        {
            roleData[(BaseCharacterID)(i + 1)].currentMount = PetNum;
            roleData[(BaseCharacterID)(i + 1)].currentCloth = (ClothID)ClothIDs[i];
            roleData[(BaseCharacterID)(i + 1)].currentHead = (HeadAccessoryID)HatIDs[i];
            roleData[(BaseCharacterID)(i + 1)].currentFace = (FaceAccessoryID)FaceIDs[i];
            roleData[(BaseCharacterID)(i + 1)].currentExhaust = (ExhaustAccessoryID)EffectIDs[i];
            if (CharacterTypeNum == i + 1)
            {
                roleData[(BaseCharacterID)(i + 1)].isBattle = true;
            }
            else
            {
                roleData[(BaseCharacterID)(i + 1)].isBattle = false;
            }
        }
    }

    /// <summary>
    /// Reverse of SaveData for the four accessory arrays only; the mount and the battle role are
    /// not read back.
    /// </summary>
    public static void GetData()
    {
        Dictionary<BaseCharacterID, RoleAttribute> roleData = LoadingSaveData.GetInstance().roleDynamicData;
        for (int i = 0; i < 2; i++)
        {
            ClothIDs[i] = (int)roleData[(BaseCharacterID)(i + 1)].currentCloth;
            HatIDs[i] = (int)roleData[(BaseCharacterID)(i + 1)].currentHead;
            FaceIDs[i] = (int)roleData[(BaseCharacterID)(i + 1)].currentFace;
            EffectIDs[i] = (int)roleData[(BaseCharacterID)(i + 1)].currentExhaust;
        }
    }
    /// <summary>
    /// In Other mode the name is built from the encrypted database ID, and in Qudao mode it comes
    /// from the SDK user name. Any other mode leaves the name unchanged and sends nothing.
    /// </summary>
    public static void InitTmpName()
    {
        if (loadMode == LoginMode.Other)
        {
            mainPlayerName = "新手" + SymmetricMethod.EncryptID(KBEMgr.Instance.GetDBID()); ;
            CommitServerData("未知", "1", 2);
        }
        else if (loadMode == LoginMode.Qudao)
        {
            mainPlayerName = LORVOTEC.Instance.YiJieSDK.User.getUserName();
            CommitServerData(string.Empty, string.Empty, 0);
        }
    }

    public static void SetPlayerName(string newName)
    {
        mainPlayerName = newName;
        if (loadMode == LoginMode.Other)
        {
            CommitServerData("未知", "1", 2);
        }
        else if (loadMode == LoginMode.Qudao)
        {
            CommitServerData(string.Empty, string.Empty, 0);
        }
    }

    /// <summary>
    /// A null or empty name becomes the fallback text, and longer names are cut to their first 14
    /// characters (a 20-character name keeps 14). The same final name then goes to both the server
    /// and the collector.
    /// </summary>
    private static void CommitServerData(string city, string headImg, int gender)
    {
        if(mainPlayerName == null || mainPlayerName == string.Empty)
        {
            mainPlayerName = "未知";
        }
        if(mainPlayerName.Length > 14)
        {
            mainPlayerName = mainPlayerName.Substring(0,14);
        }
        KBEMgr.Instance.reqUpdatePlayerInfo(mainPlayerName, city, headImg, string.Empty, gender);
        LORVOTEC.Instance.Collector.SetAccountName(GlobalData.mainPlayerName);
    }

    /// <summary>
    /// Resets the friend, mail, activity, rank and rolling data holders.
    /// </summary>
    public static void UIDataInit()
    {
        FriendSystem.Init();
        MailSystem.Init();
        PrmDataSystem.Init();
        RankSystem.Init();
        RollingMgr.Init();
    }

    public static void TestWarning()
    {
        Debuger.Log("<color=#ff0000>这里在测试！！！</color>");
    }
}
