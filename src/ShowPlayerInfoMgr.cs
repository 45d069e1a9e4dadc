/*
 * Shows another player's profile. ReqPlayerInfo sends the request. When the reply arrives,
 * TriggerOnGetPalyerInfo raises GetPalyerInfo, and the enabled instance handles it in
 * GetAndHandleData. That method opens the panel, clears the previous icons, dresses the character
 * model, fills the character and mount scroll lists, sets the name and PvP credit, and decides
 * which buttons to show. Awake creates the pools that Start and each reply spawn from. The chat
 * and add-friend buttons use the dbid and name kept from the last reply, and closing shrinks the
 * panel before moving it off screen.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using MiniJSON;
public class ShowPlayerInfoMgr : MonoBehaviour
{
    public CharacterAnimationControl characterPre;
    CharacterAnimationControl characterTmp;
    public Transform characterTrans;
    public TextMesh mainCharacterLevelText;
    public tk2dTextMesh accountLevelText;
    public TextMesh accountNameText;
    public tk2dSprite creditSprite;
    public tk2dSprite creditNameSprite;
    public tk2dTextMesh creditValueText;
    public tk2dUIItem addFriendBtn;
    public tk2dUIItem chatBtn;
    public tk2dUIItem closeBtn;
    public UIScrollableArea_zh headScroll;
    public UIScrollableArea_zh petScroll;
    public tk2dSprite headSpritePre;
    public tk2dSprite petSpritePre;
    tk2dSprite headSpriteTmp;
    tk2dSprite petSpriteTmp;
    /// <summary>
    /// Icons spawned for the current profile; they are destroyed and cleared when the next profile
    /// arrives.
    /// </summary>
    List<tk2dSprite> headSpriteList = new List<tk2dSprite>();
    List<tk2dSprite> petSpriteList = new List<tk2dSprite>();
    /// <summary>
    /// Icon i goes at x = -1.4 + 0.65 i, so the third icon sits at -0.1.
    /// </summary>
    Vector3 initPos = new Vector3(-1.4f,0f,0f);
    float offset = 0.65f;
    long playerDbid;
    string playerName = string.Empty;
    public static event OnGetPalyerInfoEvent GetPalyerInfo;
    /// <summary>
    /// Does nothing when no instance is enabled, because the event then has no handler.
    /// </summary>
    public static void TriggerOnGetPalyerInfo(Dictionary<string, object> accountInfo)
    {
        if (GetPalyerInfo != null)
        {
            GetPalyerInfo(accountInfo);
        }
    }
    public GameObject MaskBG;
    public GameObject InfoPanel;
    public bool isOpen = false;

    public static ShowPlayerInfoMgr instance = null;
    void Awake()
    {
        instance = this;

        characterPre.CreatePool();
        headSpritePre.CreatePool();
        petSpritePre.CreatePool();
    }
    void OnEnable()
    {
        // A new delegate for the same method and target compares equal, so the matching removal in
        // OnDisable detaches this handler.
        GetPalyerInfo += new OnGetPalyerInfoEvent(GetAndHandleData);
        closeBtn.OnClick += CloseInfoPanel;
        addFriendBtn.OnClick += AddFriendBtn_OnClick;
        chatBtn.OnClick += ChatBtn_OnClick;
    }
    void OnDisable()
    {
        GetPalyerInfo -= new OnGetPalyerInfoEvent(GetAndHandleData);
        closeBtn.OnClick -= CloseInfoPanel;
        addFriendBtn.OnClick -= AddFriendBtn_OnClick;
        chatBtn.OnClick -= ChatBtn_OnClick;
    }
    void Start()
    {
        CreateCharacter();
    }
    void CreateCharacter()
    {
        // Spawned at Vector3.forward; FreshCharacter sets its local position and scale under
        // characterTrans a frame later.
        characterTmp = characterPre.Spawn(Vector3.forward);
        characterTmp.transform.parent = characterTrans;
        characterTmp.characterType = CharacterAnimationControl.CharacterType.click;
        StartCoroutine(FreshCharacter());
    }
    IEnumerator FreshCharacter()
    {
        // Each yield return 1 waits one frame. After the second wait, the model shows character 1
        // with all part IDs 0 until a profile arrives.
        yield return 1;

        characterTmp.transform.parent = characterTrans;
        characterTmp.transform.localPosition = new Vector3(0.3f, -1.15f, -0.03f);
        characterTmp.transform.localScale = new Vector3(0.8f, 0.8f, 0.01f);
        yield return 1;
        characterTmp.SetCharacterNum(1);
        characterTmp.InitCharacter(1, 0, 0, 0, 0);
    }
    public static void ReqPlayerInfo(long dbid)
    {
        // Only sends the request; the panel opens when the reply comes back through
        // TriggerOnGetPalyerInfo.
        KBEMgr.Instance.reqGetAccountInfoByIDorName(0,dbid,"未知");
    }

    /// <summary>
    /// 玩家信息GUI处理和和相应网络请求数据
    /// </summary>
    void GetAndHandleData(Dictionary<string, object> accountInfo)
    {
        OpenInfoPanel();
        for (int i = 0; i < headSpriteList.Count; i++)
        {
            Destroy(headSpriteList[i].gameObject);
        }
        for (int i = 0; i < petSpriteList.Count; i++)
        {
            Destroy(petSpriteList[i].gameObject);
        }
        headSpriteList.Clear();
        petSpriteList.Clear();

        // Reads values[0] and expects the keys selectedCharacter, characters, mounts, name,
        // pvpCredit and dbid. A missing key makes the indexer throw before the rest of the panel
        // is filled.
        List<object> values = accountInfo["values"] as List<object>;

        Dictionary<string, object> values0 = values[0] as Dictionary<string, object>;
        Debug.Log(Json.Serialize(values0));
        int selectedCharacter = System.Convert.ToInt32(values0["selectedCharacter"]);
       

        List<object> characters = values0["characters"] as List<object>;
        List<RoleAttribute> roleList = new List<RoleAttribute>();
        List<playerAsset> characterList = new List<playerAsset>();
        for (int i = 0; i < characters.Count; i++)
        {
            roleList.Add(new RoleAttribute(characters[i].ToString()));
            // The role whose baseCharacterID equals selectedCharacter sets the model's cloth,
            // face, head and exhaust parts and the level text.
            if (selectedCharacter == (int)roleList[i].baseCharacterID)
            {
                #region 主角模型件和等级
                int characterNum = (int)roleList[i].baseCharacterID;
                int clothID = (int)roleList[i].currentCloth;
                int faceID = (int)roleList[i].currentFace;
                int headID = (int)roleList[i].currentHead;
                int TailID = (int)roleList[i].currentExhaust;
                characterTmp.InitCharacter(characterNum, clothID, faceID, headID, TailID);
                int level = roleList[i].level;
                mainCharacterLevelText.text = "Lv." + level.ToString();
                #endregion
            }
            if (roleList[i].isUnlock)
            {
                playerAsset playerAst = new playerAsset();
                // Head sprite names count from 0, so ID 1 shows CharacterHead_0. Locked roles get
                // no icon.
                playerAst.type = (int)roleList[i].baseCharacterID -1;
                playerAst.level = roleList[i].level;
                characterList.Add(playerAst);
            }
        }

        //解析玩家坐骑信息
        List<MountData> petList = new List<MountData>();
        List<object> petInfos = values0["mounts"] as List<object>;
        List<playerAsset> playerPetList = new List<playerAsset>();
        for (int i = 0; i < petInfos.Count; i++)
        {
            petList.Add(new MountData(petInfos[i].ToString()));
            playerAsset playerAst = new playerAsset();
            // Every mount gets an icon, using the same minus-one mapping to PetHead sprite names.
            playerAst.type = (int)petList[i].mountId - 1;
            playerAst.level = petList[i].level;
            playerPetList.Add(playerAst);
        }

        playerName = values0["name"] as string;
        accountNameText.text = playerName;

        int creditValue = System.Convert.ToInt32(values0["pvpCredit"]);
        creditValueText.text = creditValue.ToString();
        // The credit value becomes a dan level, which picks both the badge sprite and its title
        // sprite.
        int creditLv = AccountInformation.GetPvpCreditDan(creditValue);
        creditSprite.SetSprite("levelSprite_" + (creditLv) + " 1");
        creditNameSprite.SetSprite("levelText_" + (creditLv));
        for (int i = 0; i < characterList.Count; i++)
        {
            headSpriteTmp = headSpritePre.Spawn();
            headSpriteTmp.transform.parent = headScroll.transform.FindChild("Content");
            headSpriteTmp.transform.localScale = Vector3.one;
            headSpriteTmp.transform.localPosition = initPos + offset * Vector3.right * i;
            headSpriteTmp.SetSprite("CharacterHead_" + characterList[i].type);
            headSpriteTmp.transform.FindChild("LevelText").GetComponent<tk2dTextMesh>().text = characterList[i].level.ToString();
            headSpriteList.Add(headSpriteTmp);
        }
        // Up to 5 icons use a fixed length of 1.01. Beyond that, the length is 0.8 plus 0.65 per
        // extra icon, so 7 icons give 0.8 + 1.3 = 2.1.
        if (headSpriteList.Count <= 5)
        {
            headScroll.ContentLength = 1.01f;
        }
        else
        {
            headScroll.ContentLength = 0.8f + offset * (headSpriteList.Count - 5);
        }
        // Scrolls back to the start for each new profile.
        headScroll.Value = 0f;
        for (int i = 0; i < playerPetList.Count; i++)
        {
            petSpriteTmp = petSpritePre.Spawn();
            petSpriteTmp.transform.parent = petScroll.transform.FindChild("Content");
            petSpriteTmp.transform.localScale = Vector3.one;
            petSpriteTmp.transform.localPosition = initPos + offset * Vector3.right * i;
            petSpriteTmp.SetSprite("PetHead_" + playerPetList[i].type);
            petSpriteTmp.transform.FindChild("LevelText").GetComponent<tk2dTextMesh>().text = playerPetList[i].level.ToString();
            petSpriteList.Add(petSpriteTmp);
        }
        if (petSpriteList.Count <= 5)
        {
            petScroll.ContentLength = 1.01f;
        }
        else
        {
            petScroll.ContentLength = 0.8f + offset * (petSpriteList.Count - 5);
        }
        petScroll.Value = 0f;

        playerDbid = System.Convert.ToInt64(values0["dbid"]);
        // Hidden for the player's own profile and for players already in the friend list.
        if (FriendSystem.friendDBIDList.Contains(playerDbid) || playerDbid == KBEMgr.Instance.GetDBID())
        {
            addFriendBtn.gameObject.SetActive(false);
        }
        else
        {
            addFriendBtn.gameObject.SetActive(true);
        }

        // Hidden for the player's own profile and shown only in UIScene; in other scenes the
        // button keeps whatever state it had.
        if (playerDbid == KBEMgr.Instance.GetDBID())
        {
            chatBtn.gameObject.SetActive(false);
        }
        else if (Application.loadedLevelName == "UIScene")
        {
            chatBtn.gameObject.SetActive(true);
        }
    }

    void AddFriendBtn_OnClick()
    {
        // Hidden at once so the request cannot be sent twice for this profile.
        addFriendBtn.gameObject.SetActive(false);
        KBEMgr.Instance.reqFriendAdd(playerDbid);
        UIHintManager.instance.CreateHint("已发送加好友消息！", new Vector3(0f, 0.5f, -1f));
    }

    void ChatBtn_OnClick()
    {
        CloseInfoPanel();
        // Uses the dbid and name from the last profile shown.
        FriendManager.TriggerSelectFriend(playerDbid, playerName);
    }

    void OpenInfoPanel()
    {
        isOpen = true;
        float time = 0.3f;
        if (Application.loadedLevelName == "PVPLoadingScene")
        {
            // In PVPLoadingScene the open and close tweens take zero time.
            time = 0.0f;
        }
        // Starts at 0.2 scale, the size CloseInfoPanel shrinks to, and pops up to full size.
        InfoPanel.transform.localScale = new Vector3(0.2f, 0.2f, 1f);
        transform.localPosition = Vector3.back * 1.5f;
        // GameScene places the panel further forward, at z -6 instead of -1.5.
        if (Application.loadedLevelName == "GameScene")
        {
            transform.localPosition = Vector3.back * 6.0f;
        }
        Util_zh.AlphaTo(MaskBG, 0.0f, 0.5f, time);
        Util_zh.DoTweenHandle(mITweenType.ScaleTo, DG.Tweening.Ease.OutBack, time, Vector3.one, InfoPanel);
    }
    /// <summary>
    /// 玩家信息界面关闭
    /// </summary>
    public void CloseInfoPanel()
    {
        isOpen = false;
        float time = 0.3f;
        if (Application.loadedLevelName == "PVPLoadingScene")
        {
            time = 0.0f;
        }
        Util_zh.AlphaTo(MaskBG.gameObject, 0.5f, 0.0f, time);
        Hashtable ht = new Hashtable();
        ht.Add("easeType", iTween.EaseType.easeInBack);
        ht.Add("time", time);
        ht.Add("scale", new Vector3(0.2f, 0.2f, 1f));
        // HidePanel runs when the shrink ends and moves the root to x -20, z 1; isOpen is already
        // false by then.
        ht.Add("oncomplete", "HidePanel");
        ht.Add("oncompletetarget", gameObject);
        iTween.ScaleTo(InfoPanel, ht);
    }

    void HidePanel()
    {
        transform.localPosition = new Vector3(-20.0f, 0, 1f);
    }

    public delegate void OnGetPalyerInfoEvent(Dictionary<string,object> accountInfo);
}
