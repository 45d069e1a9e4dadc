/*
 * Displays one player in a PVP room slot. RoomPlayerManager fills the public fields, then
 * InitPlayerInfo writes the name, level, credit rank, mount and character to the visuals and
 * applies the current room state. SetState decides whether the owner badge and kick button show.
 * The two buttons send kick or player-info requests for DBID. Sorting orders are fixed on Awake so
 * the character parts draw above the frame.
 */
using UnityEngine;
using System.Collections;

public class RoomPlayerObj : MonoBehaviour
{
    public int roomPlot, roleID;
    public int clothID, faceAccessoryID, headAccessoryID;
    public int mountID = 1;

    public int playerLevel = 1;
    public string playerName = string.Empty;
    public int pvpCredit, roleLevel;

    private bool _isFriend;
    public bool isFriend
    {
        get { return _isFriend; }
        set { _isFriend = value; }
    }

    /// <summary>
    /// Starts true, so an object counts as owner until RoomPlayerManager assigns the flag.
    /// </summary>
    private bool _isRoomOwner = true;
    public bool isRoomOwner
    {
        get { return _isRoomOwner; }
        set { _isRoomOwner = value; }
    }

    private bool _isPlayer;
    public bool isPlayer
    {
        get { return _isPlayer; }
        // The setter also swaps the frame sprite, BGFrame_1 for the local player and BGFrame_0
        // otherwise, so FrameSprite must already be assigned.
        set { 
            _isPlayer = value;
            if (_isPlayer)
            {
                FrameSprite.SetSprite("BGFrame_1");
            }
            else
            {
                FrameSprite.SetSprite("BGFrame_0");
            }
        }
    }
    public long DBID;

    public tk2dSprite pvpCreditLevelNameSprite;
    public tk2dSprite pvpCreditLevelNumSprite;
    public tk2dSprite roomOwnerSprite;
    public TextMesh playerNameText;
    public TextMesh roleLevelText;
    public tk2dSprite mountSprite;
    public tk2dSprite FrameSprite;
    public tk2dUIItem kickFriendBtn;
    public tk2dUIItem infoBtn;

    public CharacterAnimationControl roleObj;

    void Awake()
    {
        StartCoroutine(SetLayer());
    }

    /// <summary>
    /// The frame and kick sprite sit at -4, the badge and shadow at -3, and the texts and mount at
    /// 0. The four character-part renderers are set one frame later, body at 1 up to hat at 4, so
    /// the hat draws on top.
    /// </summary>
    IEnumerator SetLayer()
    {
        FrameSprite.SortingOrder = -4;

        kickFriendBtn.transform.FindChild("Sprite").GetComponent<tk2dSprite>().SortingOrder = -4;
        roomOwnerSprite.SortingOrder = -3;

        mountSprite.SortingOrder = 0;
        playerNameText.renderer.sortingOrder = 0;
        roleLevelText.renderer.sortingOrder = 0;

        roleObj.transform.FindChild("Shadow").renderer.sortingOrder = -3;

        yield return 1;

        roleObj.transform.FindChild("BodyAnimatedLWFSprite").renderer.sortingOrder = 1;
        roleObj.transform.FindChild("HeadAnimatedLWFSprite").renderer.sortingOrder = 2;
        roleObj.transform.FindChild("FaceAnimatedLWFSprite").renderer.sortingOrder = 3;
        roleObj.transform.FindChild("HatAnimatedLwfSprite").renderer.sortingOrder = 4;
    }

    void OnEnable()
    {
        kickFriendBtn.OnClick += KickFriendBtnClick;
        infoBtn.OnClick += InfoBtn_OnClick;
    }

    void OnDisable()
    {
        kickFriendBtn.OnClick -= KickFriendBtnClick;
        infoBtn.OnClick -= InfoBtn_OnClick;
    }

    public void InitPlayerInfo()
    {
        playerNameText.text = playerName;
        roleLevelText.text = "Lv. " + playerLevel + "   积分: " + pvpCredit;

        // Rank sprite names come from the credit: dan 2 at level 3 gives levelText_2 and
        // levelNum_2_3. A dan of 5 or more hides the number sprite instead.
        int dan = AccountInformation.GetPvpCreditDan(pvpCredit);
        int danLevel = AccountInformation.GetPvpCreditDanLevel(pvpCredit);

        pvpCreditLevelNameSprite.SetSprite("levelText_" + dan);
        if (dan < 5)
        {
            pvpCreditLevelNumSprite.SetSprite("levelNum_" + dan + "_" + danLevel);
        }
        else
        {
            pvpCreditLevelNumSprite.renderer.enabled = false;
        }

        // mountID is one-based against the sprite names, so mount 1 uses Pet_0.
        mountSprite.SetSprite("Pet_" + (mountID - 1));

        roleObj.InitCharacter(roleID, clothID, faceAccessoryID, headAccessoryID, 0);

        SetState(RoomControl.instance.RoomState);
       
    }

    void AddFriendBtnClick()
    {
        FriendAddManager.instance.ReqAddFriend(DBID);
    }

    void KickFriendBtnClick()
    {
        // Sends a request to remove this slot's player, identified by DBID, from the team.
        MonoSingleton<KBEMgr>.Instance.reqSubFriendToTeam(DBID);
    }

    public void CharacterClick(int animIndex, int tapIndex)
    {
        RoomControl.instance.TriggerCharacterClick(roomPlot, animIndex, tapIndex);
    }

    /// <summary>
    /// default(ROOMSTATE) is the enum's zero value and leaves the display untouched. In the ready
    /// state, the kick button shows only to a local room owner on other players' slots. In any
    /// other state, both the badge and the button are hidden.
    /// </summary>
    public void SetState(ROOMSTATE state)
    {
        if (state == default(ROOMSTATE))
            return;

        if (state == ROOMSTATE.readyMatch)
        {
            roomOwnerSprite.renderer.enabled = _isRoomOwner;

            if (RoomControl.instance.isRoomOwner && !isRoomOwner)
            {
                kickFriendBtn.gameObject.SetActive(true);
            }
            else
            {
                kickFriendBtn.gameObject.SetActive(false);
            }

        }
        else
        {
            roomOwnerSprite.renderer.enabled = false;

            kickFriendBtn.gameObject.SetActive(false);
        }
    }

    void InfoBtn_OnClick()
    {
        ShowPlayerInfoMgr.ReqPlayerInfo(DBID);
        UISoundMgr.instance.PlayerBtnSound();
    }


}
