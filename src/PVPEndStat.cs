/*
 * Builds and animates the end-of-match PVP result panel. StatResult spawns one pooled
 * PVPPlayerResultBar per finished player and marks the local player and friends. StatData then
 * credits the local player's coin and diamond awards and ladder score to the account, and picks
 * the intro: the dan-up effect when the ladder dan rose since Awake, otherwise Move at once. Move
 * reveals the background, title, info and the hidden bars in a timed sequence, fills the
 * experience bar in parallel, and ends by showing the confirm and add-all-friends buttons. The
 * static instance lets each bar call back into FreshAddAllFriendBtn.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;


public class PVPEndStat : MonoBehaviour
{
    public Transform panel;

    public tk2dSprite headSprite; //战绩头衔
    public tk2dSprite titleTextBG; //战绩标题背景
    public tk2dSprite titleText; //战绩标题
    public tk2dSprite titleTextBGLight; //战绩标题背景扫光
    public Transform BG; //背景
    public Transform midInfo; //中间玩家战绩详情
    public Transform midUpInfo; //中间玩家战绩上层升级信息
    public tk2dUIItem confirmBtn; //确定退出按钮
    public tk2dUIItem addAllFriend;//增加全部好友

    public TextMesh expText; //经验提示 
    public tk2dClippedSprite expClip; //控制经验条的Sprite
    public Transform expClipLight; //经验光

    public PVPPlayerResultBar pvpPlayerResultBarPre; //玩家战绩预设
    PVPPlayerResultBar tmpResult; //临时战绩变量
    private PVPPlayerResultBar barOfme; //自己的战绩信息
    /// <summary>
    /// Set in Awake; PVPPlayerResultBar reaches this panel through it after a single add-friend
    /// click.
    /// </summary>
    public static PVPEndStat instance;
    List<PVPPlayerResultBar> playerResultList = new List<PVPPlayerResultBar>();
    /// <summary>
    /// Ladder dan computed from the credit at Awake time; StatData compares it with the dan
    /// computed after the result to detect a rise.
    /// </summary>
    private int oPvpCreditDan;
    /// <summary>
    /// Only assigned in ladder mode, inside StatData.
    /// </summary>
    private int nPvpCreditDan;
    /// <summary>
    /// When true, Move skips its opening 1 s wait because the dan-up effect has already delayed the
    /// reveal.
    /// </summary>
    private bool isPvpCreditDanGradeUp;
    public tk2dUIItem PvpCreditDanBtn;
    /// <summary>
    /// Set at the end of StatData; the fallback timers in StatResultManager check it before forcing
    /// a quit.
    /// </summary>
    public bool isShow; //是否已点击确定按钮
    public TextMesh GameName;
    void Awake()
    {
        instance = this;
        // The pool has to exist before StatResult spawns bars from it.
        ObjectPoolExtensions.CreatePool(pvpPlayerResultBarPre);
        oPvpCreditDan = AccountInformation.GetPvpCreditDan(KBEMgr.Instance.GetPvpCredit());
    }

    void OnEnable()
    {
        confirmBtn.OnClick += ConfirmBtnClick;
        PvpCreditDanBtn.OnClick += ShowMove;
        addAllFriend.OnClick += AddAllFriendBtnClick;
        // GameName is consumed once: it is cleared right after being copied into the label.
        GameName.text = GlobalData.GameName;
        GlobalData.GameName = null;
    }

    void OnDisable()
    {
        confirmBtn.OnClick -= ConfirmBtnClick;
        PvpCreditDanBtn.OnClick -= ShowMove;
        addAllFriend.OnClick -= AddAllFriendBtnClick;
    }

    /// <summary>
    /// Each entry needs the keys dbid, name, rank, spendTime, winCount and reward. Bars are placed
    /// 0.74 units apart downward (the third at y -1.48) and left inactive until Move reveals them.
    /// </summary>
    public void StatResult(List<Dictionary<string, object>> result)
    {
        for (int i = 0; i < result.Count; i++)
        {
            tmpResult = ObjectPoolExtensions.Spawn(pvpPlayerResultBarPre);
            tmpResult.transform.SetParent(transform.FindChild("Panel/MainInfo"));
            tmpResult.transform.localPosition = Vector3.down * i * 0.74f;
            tmpResult.dbid = Convert.ToInt64(result[i]["dbid"]);
            tmpResult.name = result[i]["name"].ToString();
            tmpResult.rank = Convert.ToInt32(result[i]["rank"]);
            tmpResult.spendTime = (float)Convert.ToDouble(result[i]["spendTime"]);
            tmpResult.winCount = Convert.ToInt32(result[i]["winCount"]);
            tmpResult.awardInfo = result[i]["reward"].ToString();
            // The character id comes from the match player with the same dbid; if several match,
            // the last one wins.
            for (int j = 0; j < KBEMgr.Instance.PVPSystem.mPlayers.Count; j++)
            {
                if (tmpResult.dbid == KBEMgr.Instance.PVPSystem.mPlayers[j].mDbid)
                {
                    tmpResult.characterIndex = (int)KBEMgr.Instance.PVPSystem.mPlayers[j].mCharacter.baseCharacterID;
                }
            }


            // The local player's bar is kept in barOfme, which StatData and Move read for awards,
            // ladder credit and experience.
            if (tmpResult.dbid == KBEMgr.Instance.GetDBID()) //是自己
            {
                tmpResult.isMe = true;
                barOfme = tmpResult;
            }
            else if (FriendSystem.friendDBIDList.Contains(tmpResult.dbid)) //是好友
            {
                tmpResult.isFriend = true;
            }
            // InitBar parses awardInfo and reads isMe and isFriend, so every field above must be
            // set before this call.
            tmpResult.InitBar();
            tmpResult.gameObject.SetActive(false);
            playerResultList.Add(tmpResult);
        }
        StatData();
    }

    void ConfirmBtnClick()
    {
        CameraMove_zh.Instance.Quit();
    }

    /// <summary>
    /// Applies only the local player's awards: coins and diamonds go into the account and, in
    /// ladder mode, into the daily task totals as well; manual awards change nothing here.
    /// </summary>
    void StatData()
    {
        //动态添加玩家经验 金币 宝石

        midUpInfo.FindChild("Level").GetComponent<TextMesh>().text = AccountInformation.Instance.Level.ToString();


        for (int i = 0; i < barOfme.awardList.Count; i++)
        {
            if (barOfme.awardList[i].awardType == AwardType.coin)
            {
                AccountInformation.Instance.Coin += barOfme.awardList[i].awardNum;
                if (GlobalData.gameModeType == GameModeType.PVPLadder)
                {
                    LoadingSaveData.GetInstance().dailyTaskSaveData.getCoins_PVPLadder += barOfme.awardList[i].awardNum;
                }
            }
            else if (barOfme.awardList[i].awardType == AwardType.diamond)
            {
                AccountInformation.Instance.Diamond += barOfme.awardList[i].awardNum;
                if (GlobalData.gameModeType == GameModeType.PVPLadder)
                {
                    LoadingSaveData.GetInstance().dailyTaskSaveData.getDiamonds_PVPLadder += barOfme.awardList[i].awardNum;
                }
            }
            else if (barOfme.awardList[i].awardType == AwardType.manual)
            {
            }
        }

        if (GlobalData.gameModeType == GameModeType.PVPLadder)
        {
            // A change of zero or less leaves the AddGrade label untouched and adds nothing to the
            // daily score.
            if (barOfme.changePvpCredit > 0)
            {
                //天梯分数
                LoadingSaveData.GetInstance().dailyTaskSaveData.getScores_PVPLadder += barOfme.changePvpCredit;
                transform.FindChild("Panel/Title/AddGrade").GetComponent<TextMesh>().text = "+" + barOfme.changePvpCredit;
            }
            // E.g. dan 2 at Awake and dan 3 now starts the dan-up effect; an equal or lower dan
            // goes straight to Move.
            nPvpCreditDan = AccountInformation.GetPvpCreditDan(KBEMgr.Instance.GetPvpCredit());
            isPvpCreditDanGradeUp = nPvpCreditDan > oPvpCreditDan;
        }
        if (nPvpCreditDan > oPvpCreditDan)
        {
            StartCoroutine("ShowPvpCreditGradeUpEffect");
        }
        else
        {
            StartCoroutine("Move");
        }
        isShow = true;
    }

    /// <summary>
    /// Sets the flag so Move skips its own 1 s delay. The dan button is disabled during its 0.5 s
    /// alpha tween so it cannot be clicked early, then gets the effect prefab named after the new
    /// dan, e.g. dan 3 loads GameScene/Effect_3, placed 0.03 back along z.
    /// </summary>
    IEnumerator ShowPvpCreditGradeUpEffect()
    {
        isPvpCreditDanGradeUp = true;
        yield return new WaitForSeconds(0.5f);
        PvpCreditDanBtn.gameObject.SetActive(true);
        PvpCreditDanBtn.enabled = false;
        Util_zh.AlphaTo(PvpCreditDanBtn.gameObject, 0f, 0.7f, 0.5f);
        yield return new WaitForSeconds(0.5f);
        PvpCreditDanBtn.enabled = true;
        GameObject effect = Instantiate(Resources.Load("GameScene/Effect_" + nPvpCreditDan)) as GameObject;
        effect.transform.SetParent(PvpCreditDanBtn.transform);
        effect.transform.localPosition = Vector3.back * 0.03f;
        yield return new WaitForSeconds(2.0f);
        // A click during the 2 s wait already ran ShowMove and hid the button, so Move is not started again.
        if (PvpCreditDanBtn.gameObject.activeSelf)
        {
            ShowMove();
        }
    }
    /// <summary>
    /// Serves both as the dan button's click handler and as the effect coroutine's timeout path.
    /// </summary>
    void ShowMove()
    {
        PvpCreditDanBtn.gameObject.SetActive(false);
        StartCoroutine("Move");
    }

    /// <summary>
    /// Each wait matches the tween before it, so elements appear one after another: head 0.5 s,
    /// title background 0.2 s, title 0.2 s, light 0.3 s, info 0.2 s, then 0.2 s per bar.
    /// </summary>
    IEnumerator Move()
    {
        if (!isPvpCreditDanGradeUp)
        {
            yield return new WaitForSeconds(1f);
        }
        StatResultManager.instance.progress.gameObject.SetActive(false);
        BG.gameObject.SetActive(true);
        Util_zh.AlphaTo(BG.gameObject, 0f, 0.8f, 0.3f);
        panel.gameObject.SetActive(true);
        // The head is first moved down 2 and halved in scale, then tweened up 2 and back to full
        // scale, so it ends where the scene placed it.
        headSprite.transform.localPosition += Vector3.down * 2;
        headSprite.transform.localScale = Vector3.one * 0.5f;
        headSprite.gameObject.SetActive(true);
        Ease easeType = Ease.OutBack;
        float time = 0.5f;
        Util_zh.DoTweenHandle(mITweenType.MoveAdd, easeType, time, Vector3.up * 2, headSprite.gameObject, true);
        Util_zh.DoTweenHandle(mITweenType.ScaleTo, Ease.InCirc, time, Vector3.one, headSprite.gameObject, false);
        yield return new WaitForSeconds(0.5f);
        // A y scale of 0 hides the title background until the tween grows it back to 1.
        titleTextBG.transform.localScale = new Vector3(1, 0, 1);
        titleTextBG.renderer.enabled = true;
        Util_zh.DoTweenHandle(mITweenType.ScaleTo, Ease.OutCirc, 0.2f, Vector3.one, titleTextBG.gameObject, false);
        yield return new WaitForSeconds(0.2f);
        titleText.color = new Color(1, 1, 1, 0);
        titleText.renderer.enabled = true;
        Util_zh.AlphaTo(titleText.gameObject, 0f, 1f, 0.2f);
        yield return new WaitForSeconds(0.2f);
        titleTextBGLight.color = new Color(1, 1, 1, 0);
        titleTextBGLight.renderer.enabled = true;
        Util_zh.AlphaTo(titleTextBGLight.gameObject, 0f, 1f, 0.5f);
        yield return new WaitForSeconds(0.3f);
        // Same trick as the head: shifted down 0.2, then tweened up 0.2 to its placed position.
        midUpInfo.localPosition += Vector3.down * 0.2f;
        midInfo.gameObject.SetActive(true);
        Util_zh.DoTweenHandle(mITweenType.MoveAdd, easeType, 0.2f, Vector3.up * 0.2f, midUpInfo.gameObject, true);
        yield return new WaitForSeconds(0.2f);
        // Not awaited, so the experience bar fills while the bars slide in; experience is measured
        // against a fixed total of 1000.
        StartCoroutine(AddEXP(barOfme.EXPValue, 1000));
        for (int i = 0; i < playerResultList.Count; i++)
        {
            // Bars start stacked at the origin, each 0.1 further along z, and slide to the same
            // 0.74 spacing that StatResult used.
            playerResultList[i].transform.localPosition = new Vector3(0, 0, 0.1f * i);
            playerResultList[i].gameObject.SetActive(true);
            Util_zh.DoTweenHandle(mITweenType.MoveTo, easeType, 0.4f, new Vector3(0, -0.74f * i, 0), playerResultList[i].gameObject, true);
            yield return new WaitForSeconds(0.2f);
        }
        confirmBtn.gameObject.SetActive(true);

        // The add-all button appears only if at least one bar belongs to another player who is not
        // in the friend list.
        for (int i = 0; i < playerResultList.Count; i++)
        {
            if (playerResultList[i].dbid != KBEMgr.Instance.GetDBID() && !FriendSystem.friendDBIDList.Contains(playerResultList[i].dbid))
            {
                addAllFriend.gameObject.SetActive(true);
                break;
            }
        }
    }

    /// <summary>
    /// Fills the label and bar in 21 steps of 5%, each held for two frames. E.g. value 300:
    /// progress is 0.3, and at step 10 the text reads +150, the clip rect starts at x -0.85 and the
    /// light sits at 1.3775 * 0.15 - 0.57125 = -0.3646.
    /// </summary>
    IEnumerator AddEXP(float value, float total)
    {
        float progress = value / total;
        float tmpValue = 0;
        float tmpProgress = 0;
        for (int i = 0; i < 21; i++)
        {
            tmpValue = value * i * 0.05f;
            tmpProgress = progress * i * 0.05f;
            expText.text = "+" + (int)tmpValue;
            expClip.ClipRect = new Rect(tmpProgress - 1, 0, 1, 1);
            expClipLight.localPosition = new Vector3(1.3775f * tmpProgress - 0.57125f, 0, -0.02f);
            yield return 1;
            yield return 1;
        }
    }

    /// <summary>
    /// Sends a request for every bar that is neither the local player nor already a friend, and
    /// hides those bars' own add buttons.
    /// </summary>
    void AddAllFriendBtnClick()
    {
        addAllFriend.gameObject.SetActive(false);
        for (int i = 0; i < playerResultList.Count; i++)
        {
            if (FriendSystem.friendDBIDList.Contains(playerResultList[i].dbid) || playerResultList[i].dbid == KBEMgr.Instance.GetDBID())
            {
                continue;
            }
            KBEMgr.Instance.reqFriendAdd(playerResultList[i].dbid);
            playerResultList[i].addFriendBtn.gameObject.SetActive(false);
        }
        UIHintManager.instance.CreateHint("已发送加好友消息！", new Vector3(0, 0.5f, -5), Space.World);
    }

    /// <summary>
    /// Called after a single bar's friend request. Keeps the add-all button while any other
    /// non-friend still has a visible add button, and hides it otherwise.
    /// </summary>
    public void FreshAddAllFriendBtn() //刷新加好友按钮
    {
        for (int i = 0; i < playerResultList.Count; i++)
        {
            if (playerResultList[i].dbid != KBEMgr.Instance.GetDBID() && !FriendSystem.friendDBIDList.Contains(playerResultList[i].dbid) && playerResultList[i].addFriendBtn.gameObject.activeSelf)
            {
                Debug.Log("i:" + playerResultList[i].name);
                return;
            }
        }
        addAllFriend.gameObject.SetActive(false);
    }
}
