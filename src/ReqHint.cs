/*
 * A request bar for friend requests and game invites from another player. Start plays a sound and
 * slides the bar in. Accepting or refusing sends the reply for its reqType, slides the bar out and
 * destroys it 0.5 s later, the same length as the slide.
 */
using UnityEngine;

public class ReqHint : MonoBehaviour {

    public ReqHintManager.ReqType reqType;

    /// <summary>
    /// reqType must be set before this name, because the setter picks the message from it; other
    /// request types leave the text unchanged.
    /// </summary>
    public string reqerName
    {
        set
        {
            _reqerName = value;
            if (reqType == ReqHintManager.ReqType.AddFriend)
            {
                msgText.text = "<color=#FF6347>" + _reqerName + "</color> 请求添加好友";
            }
            else if (reqType == ReqHintManager.ReqType.InviteFriend)
            {
                msgText.text = "<color=#FF6347>" + _reqerName + "</color> 邀请您一起游戏";
            }
        }
        get
        {
            return _reqerName;
        }
    }

    string _reqerName;
    public long dbID;           //请求来源玩家dbid

    public TextMesh msgText;    //请求内容
    public tk2dUIItem acceptBtn;//接受请求按钮
    public tk2dUIItem refuseBtn;//拒绝请求按钮


    void OnEnable()
    {
        acceptBtn.OnClick += AcceptBtnClick;
        refuseBtn.OnClick += RefuseBtnClick;
    }

    void OnDisable()
    {
        acceptBtn.OnClick -= AcceptBtnClick;
        refuseBtn.OnClick -= RefuseBtnClick;
    }

	void Start () {
        UISoundMgr.instance.PlayNewHintSound();
        ShowReqBar(true);
	}

    void ShowReqBar(bool isShow)
    {
        float distance = 3.6f;
        float time = 0.5f;
        if (isShow)
        {
            Util_zh.DoTweenHandle(mITweenType.MoveAdd, DG.Tweening.Ease.OutExpo, time, Vector3.left * distance, gameObject);
        }
        else
        {
            Util_zh.DoTweenHandle(mITweenType.MoveAdd, DG.Tweening.Ease.OutExpo, time, Vector3.right * distance, gameObject);
            ReycleSelf();
        }
    }

    void ReycleSelf()
    {
        // The delay matches the 0.5 s slide-out tween started just before.
        GameObject.Destroy(gameObject,0.5f);
    }

    void AcceptBtnClick()
    {
        UISoundMgr.instance.PlayerBtnSound();
        if (reqType == ReqHintManager.ReqType.AddFriend)
        {
            FriendApplyManager.instance.ResponseAddFriendReq(dbID, 1);//状态 1 同意
        }
        else if (reqType == ReqHintManager.ReqType.InviteFriend)
        {
            // Invite replies use code 2 for accept and 3 for refuse.
            FriendManager.instance.ReqAcceptFriendInvite(dbID, 2);
        }
        ShowReqBar(false);
    }

    void RefuseBtnClick()
    {
        UISoundMgr.instance.PlayerBtnSound();
        if (reqType == ReqHintManager.ReqType.AddFriend)
        {
            FriendApplyManager.instance.ResponseAddFriendReq(dbID,0); //状态 0 拒绝
        }
        else if (reqType == ReqHintManager.ReqType.InviteFriend)
        {
            // Refusing an invite sends the reply only with at least 3 energy; otherwise the
            // shortage event fires. The bar closes in both cases.
            if (AccountInformation.Instance.Energy >= 3)
            {
                FriendManager.instance.ReqAcceptFriendInvite(dbID, 3);
            }
            else
            {
                AccountInformation.Instance.NoEnoughEvent(CurrencyType.Physical);
            }
        }
        ShowReqBar(false);
    }

}
