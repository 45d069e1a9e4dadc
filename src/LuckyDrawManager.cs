/*
 * Runs a two-pool prize draw screen. On wake it requests draw info, lays out the prize grids and
 * starts a countdown per pool to its next free draw. Replies arrive through the static
 * GetLotteryInfo event: state 0 fills the prize grids and state 1 reveals a won prize. A draw
 * click either requests a free draw or first requests a diamond payment, whose callback sends the
 * paid draw request. ShowAward and PlayEffect run side by side: the reveal animation blocks input
 * until it ends, and ShowAward grants each prize after its two-second display.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class LuckyDrawManager : SenceModuleMove
{
    //在Unity上指定的Object
    public tk2dUIItem[] LuckyDrawBtnArr;    
    //积分兑换
    public tk2dUIItem AwardListBtn;
    public tk2dUIItem AwardListCloseBtn;
    public LuckyDrawAwardItem itemPre;
    /// <summary>
    /// Scratch reference that CreateItem reuses for the item it is spawning; it is only meaningful
    /// during that call.
    /// </summary>
    private LuckyDrawAwardItem itemTmp;    
    public Transform awardPanel;
    public NewMsgHintDot hintDots;
    /// <summary>
    /// Reused by FreshState to turn the remaining seconds into an hh:mm:ss label.
    /// </summary>
    private TimeSpan offTime;    
    /// <summary>
    /// Shared position buffer; z stays 0 because only x and y are ever written.
    /// </summary>
    private Vector3 tmpPos = Vector3.zero;

    #region 这是老版的扭蛋东西
    //两个准备抽奖的按钮
    public tk2dUIItem[] LuckyDrawBtns;
    //特效盒子
    public GameObject effectBox_tong, effectBox_jin;
    //遮罩背景
    public tk2dSprite MaskBG;
    //最终展示的奖品图片
    public tk2dSprite awardSprite;
    //最终展示的奖品名称
    public TextMesh valueText;
    #endregion

    //单例
    public static LuckyDrawManager instance;    

    /// <summary>
    /// Prize items placed in the first pool's panel; its Count decides the grid slot of the next
    /// item.
    /// </summary>
    private List<LuckyDrawAwardItem> itemListA = new List<LuckyDrawAwardItem>();

    /// <summary>
    /// Same as itemListA, for the second pool's panel.
    /// </summary>
    private List<LuckyDrawAwardItem> itemListB = new List<LuckyDrawAwardItem>();    
    
    void Awake()
    {
        // Set first so other code can reach this manager through the static instance.
        instance = this;        
        // The pool must exist before CreateItem spawns from itemPre.
        ObjectPoolExtensions.CreatePool<LuckyDrawAwardItem>(itemPre);

        //查询扭蛋信息
        KBEMgr.Instance.reqGetLotteryInfo(0, 1);

        //能抽中的奖励类型       
        AwardPanel[0] = awardPanel.FindChild("NormalAwardPanel");
        // CreateItem parents spawned items under AwardPanel[type], so index 0 is the first pool's
        // panel and index 1 the second's.
        AwardPanel[1] = awardPanel.FindChild("HigherAwardPanel");
        // Countdown labels, indexed like the pools: 0 normal, 1 higher.
        timeTexts[0] = transform.FindChild("Panel/NormalPanel/Text").GetComponent<TextMesh>();
        timeTexts[1] = transform.FindChild("Panel/HigherPanel/Text").GetComponent<TextMesh>();
        for (int i = 0; i < LuckyDrawBtns.Length; i++)
        {            
            // Each button shows the currency sprite named after curType and its price from
            // payForOpen at the same index, so payForOpen needs at least as many entries as
            // LuckyDrawBtns.
            LuckyDrawBtns[i].transform.FindChild("PriceSprite").GetComponent<tk2dSprite>().SetSprite(curType.ToString());
            LuckyDrawBtns[i].transform.FindChild("PriceSprite/Value").GetComponent<tk2dTextMesh>().text = payForOpen[i].ToString();            
        }

        // Starts the countdowns from the static TargetTime values as they stand at wake-up.
        InitTime();
    }    

    /// <summary>
    /// Current time from KBEMgr, read fresh on each access; its difference from TargetTime is used
    /// as a number of seconds.
    /// </summary>
    int netTime
    {
        get { return KBEMgr.Instance.NetTime; }
    }

    /// <summary>
    /// Seconds left until each pool's free draw; zero or below means the draw is free now.
    /// </summary>
    int[] RestTime = new int[2];

    /// <summary>
    /// Static, so its values are shared by every instance; FreshTime re-reads them when
    /// FreshTargetTime is raised.
    /// </summary>
    public static int[] TargetTime = new int[2]; //0为普通，1为高级
    
    bool[] _isFree = new bool[2];

    /// <summary>
    /// Records whether a pool's draw is free and lights the hint dot while at least one pool is
    /// free. For example, flags false and true give ValueOfMsg 1.
    /// </summary>
    void SetFree(int index, bool value)
    {
        _isFree[index] = value;
        if (_isFree[0] || _isFree[1])
        {
            hintDots.ValueOfMsg = 1;            
        }
        else
        {
            hintDots.ValueOfMsg = 0;
        }
    }

    bool GetFree(int index)
    {
        return _isFree[index];
    }
    Transform[] AwardPanel = new Transform[2];
    TextMesh[] timeTexts = new TextMesh[2];
    #region 各种需付费钻石表
    /// <summary>
    /// Prices by button index. Paid draws only use the first two, because clicks on buttons past
    /// index 1 return with a hint.
    /// </summary>
    int[] payForOpen = new int[] { 20, 40, 180, 360 };
    #endregion
    CurrencyType curType = CurrencyType.Diamonds;

    /// <summary>
    /// Handlers are attached here and removed in OnDisable, so a disabled manager neither reacts to
    /// clicks nor receives the static events.
    /// </summary>
    void OnEnable()
    {
        AwardListBtn.OnClick += OpenAwardPanel;
        AwardListCloseBtn.OnClick += CloseAwardPanel;
        for (int i = 0; i < LuckyDrawBtns.Length; i++)
        {
            LuckyDrawBtns[i].OnClickUIItem += LuckyDrawBtnsClick;
        }

        // Static events hold a handler until it is removed, so the matching -= in OnDisable stops
        // calls to this manager.
        GetLotteryInfo += GetInfo;
        LuckyDrawManager.FreshTargetTime += this.FreshTime;
    }
    void OnDisable()
    {
        AwardListBtn.OnClick -= OpenAwardPanel;
        AwardListCloseBtn.OnClick -= CloseAwardPanel;
        for (int i = 0; i < LuckyDrawBtns.Length; i++)
        {
            LuckyDrawBtns[i].OnClickUIItem -= LuckyDrawBtnsClick;                        
        }

        GetLotteryInfo -= GetInfo;
        LuckyDrawManager.FreshTargetTime -= this.FreshTime;
    }

    /// <summary>
    /// Handler for FreshTargetTime; restarts both countdowns after TargetTime changes.
    /// </summary>
    void FreshTime()
    {
        InitTime();
    }

    #region 更新扭蛋信息
    private List<object> alowawards = new List<object>();
    private List<object> amidawards = new List<object>();
    private List<object> ahighawards = new List<object>();
    private List<object> blowawards = new List<object>();
    private List<object> bmidawards = new List<object>();
    private List<object> bhighawards = new List<object>();

    public delegate void OnGetLotteryInfoEvent(int state, List<object> alowawards, List<object> amidawards, List<object> ahighawards,
            List<object> blowawards, List<object> bmidawards, List<object> bhighawards);

    public static event OnGetLotteryInfoEvent GetLotteryInfo;
    /// <summary>
    /// Passes a draw reply to every enabled manager. The null check skips the call when none is
    /// subscribed.
    /// </summary>
    public static void TriggerOnGetLotteryInfo(int state, List<object> alowawards, List<object> amidawards, List<object> ahighawards,
            List<object> blowawards, List<object> bmidawards, List<object> bhighawards)
    {
        if (GetLotteryInfo != null)
        {
            GetLotteryInfo(state, alowawards, amidawards, ahighawards, blowawards, bmidawards, bhighawards);
        }
    }

    public delegate void OnFreshTargetTimeEvent();
    public static event OnFreshTargetTimeEvent FreshTargetTime;
    /// <summary>
    /// Asks every enabled manager to recompute its countdowns.
    /// </summary>
    public static void TriggerOnFreshTargetTime()
    {
        if (FreshTargetTime != null)
        {
            FreshTargetTime();
        }
    }
    
    /// <summary>
    /// Handles a draw reply by state: 0 lays out every prize and 1 reveals the prize won. Each list
    /// entry is a string of the form type:number.
    /// </summary>
    void GetInfo(int state, List<object> alowawards, List<object> amidawards, List<object> ahighawards,
                                                List<object> blowawards, List<object> bmidawards, List<object> bhighawards)
    {
        //获取信息
        if (state == 0)
        {
            //刷奖品池            
            for (int i = 0; i < ahighawards.Count; i++)
            {
                // High prizes are created first, so they take the first grid slots. Quality 2, 1
                // and 0 mark high, mid and low, and the last argument picks pool 0 or 1.
                CreateItem(ahighawards[i], 2, 0);
            }
            for (int i = 0; i < amidawards.Count; i++)
            {
                CreateItem(amidawards[i], 1, 0);
            }
            for (int i = 0; i < alowawards.Count; i++)
            {
                CreateItem(alowawards[i], 0, 0);
            }

            for (int i = 0; i < bhighawards.Count; i++)
            {
                CreateItem(bhighawards[i], 2, 1);
            }
            for (int i = 0; i < bmidawards.Count; i++)
            {
                CreateItem(bmidawards[i], 1, 1);
            }
            for (int i = 0; i < blowawards.Count; i++)
            {
                CreateItem(blowawards[i], 0, 1);
            }
        }
        //抽奖
        else if (state == 1)
        {
            // Only the first non-empty list is shown. r encodes pool times three plus quality, so
            // a mid prize from the second pool gives 4, and ShowAward then reads 4 % 3 = 1 for its
            // colour and 4 >= 3 for the second box.
            List<object> draw = null;
            int r = -1;
            if (alowawards.Count > 0)
            {
                draw = alowawards;
                r = 0;
            }
            else if (amidawards.Count > 0)
            {
                draw = amidawards;
                r = 1;
            }
            else if (ahighawards.Count > 0)
            {
                draw = ahighawards;
                r = 2;
            }
            else if (blowawards.Count > 0)
            {
                draw = blowawards;
                r = 3;
            }
            else if (bmidawards.Count > 0)
            {
                draw = bmidawards;
                r = 4;
            }
            else if (bhighawards.Count > 0)
            {
                draw = bhighawards;
                r = 5;
            }
            StartCoroutine(this.ShowAward(r,draw));
        }
    }

    //生成物品 type种类， 1 金币、2 钻石、3 体力、4 美味食材、5 宠物、 6 装备 
    void CreateItem(object obj ,int quality, int type)
    {
        // Splits an entry such as 2:50 into dic[0] = 2 and dic[1] = 50.
        string[] dic = (obj as String).Split(':');
        itemTmp = ObjectPoolExtensions.Spawn<LuckyDrawAwardItem>(itemPre);
        itemTmp.transform.SetParent(AwardPanel[type]);        
        if (type == 0)
        {
            // Nine items per row, 0.75 apart starting at x = -3, with each row 0.82 below y =
            // 0.46. The 11th item (Count 10) lands at x = -2.25, y = -0.36.
            tmpPos.x = (itemListA.Count % 9 * 0.75f) - 3f;
            tmpPos.y = ((itemListA.Count / 9) * (-0.82f)) + (0.46f);
        }
        else if (type == 1)
        {            
            // Same layout, counted separately for the second pool's panel.
            tmpPos.x = (itemListB.Count % 9 * 0.75f) - 3f;
            tmpPos.y = ((itemListB.Count / 9) * (-0.82f)) + (0.46f);
        }
        itemTmp.transform.localPosition = tmpPos;
        itemTmp.transform.localScale = Vector3.one;
        // The first field is cast straight to AwardType and the second is parsed as the count or
        // id.
        itemTmp.crt = (AwardType)int.Parse(dic[0]);
        itemTmp.numValue = System.Convert.ToInt32(dic[1]);
        itemTmp.quality = quality;

        if (type == 0)
        {
            // Adding only after positioning is what moves the next item into the next slot.
            itemListA.Add(itemTmp);
        }
        else if (type == 1)
        {
            itemListB.Add(itemTmp);
        }
    }    

    #endregion

    #region 更新扭蛋界面倒计时
    //初始化时间
    void InitTime()
    {
        // Both countdowns were started by name, so stopping them by name works. This keeps a
        // repeated InitTime call from running two loops for one pool.
        StopCoroutine("FreshNormalTime");
        StopCoroutine("FreshHigherTime");

        // Example: TargetTime 1000 and netTime 940 give 60, so the countdown runs; 1000 and 1000
        // give 0, so the pool is marked free at once.
        RestTime[0] = TargetTime[0] - netTime;
        RestTime[1] = TargetTime[1] - netTime;

        if (RestTime[0] > 0)
        {
            StartCoroutine("FreshNormalTime");            
        }
        else
        {
            FreshState(0, 2, RestTime[0]);
        }

        if (RestTime[1] > 0)
        {
            StartCoroutine("FreshHigherTime");
        }
        else
        {
            FreshState(1, 2, RestTime[1]);
        }
    }

    /// <summary>
    /// Counts down the normal pool once per second. Each tick recomputes the value from netTime
    /// instead of decrementing it, so a jump in server time is picked up. The loop exits at zero or
    /// below and switches the pool to free.
    /// </summary>
    IEnumerator FreshNormalTime()
    {
        FreshState(0, 0, RestTime[0]);
        while (RestTime[0] > 0)
        {
            yield return new WaitForSeconds(1f);
            RestTime[0] = TargetTime[0] - netTime;
            FreshState(0, 1, RestTime[0]);
        }
        FreshState(0, 2, RestTime[0]);
    }    

    /// <summary>
    /// Same countdown for the higher pool, index 1.
    /// </summary>
    IEnumerator FreshHigherTime()
    {
        FreshState(1, 0, RestTime[1]);
        while (RestTime[1] > 0)
        {
            yield return new WaitForSeconds(1f);
            RestTime[1] = TargetTime[1] - netTime;
            FreshState(1, 1, RestTime[1]);
        }
        FreshState(1, 2, RestTime[1]);
    }

    /// <summary>
    /// Applies a countdown phase to pool target: 0 locks it and shows the price, 1 updates the
    /// label, and 2 unlocks it with the free label, hides the price and raises the text from -0.07
    /// to 0.03.
    /// </summary>
    void FreshState(int target, int type, int offsetTime)
    {
        if (type == 0)
        {
            SetFree(target, false);
            LuckyDrawBtns[target].transform.FindChild("PriceSprite").gameObject.SetActive(true);

            Util_zh.SetLocalY(LuckyDrawBtns[target].transform.FindChild("Text"), -0.07f);

        }
        else if (type == 1)
        {
            // The label is built from RestTime[target]; 60 seconds shows as 00:01:00 followed by
            // the suffix.
            offTime = new TimeSpan(0, 0, RestTime[target]);
            timeTexts[target].text = offTime.ToString() + "后免费";
        }
        else if (type == 2)
        {
            SetFree(target, true);
            timeTexts[target].text = "可免费打开";

            LuckyDrawBtns[target].transform.FindChild("PriceSprite").gameObject.SetActive(false);

            Util_zh.SetLocalY(LuckyDrawBtns[target].transform.FindChild("Text"), 0.03f);
        }
    }
    #endregion

    #region 免费及扣钻抽取
    /// <summary>
    /// Finds the clicked button's index; buttons past index 1 only show a hint. A free pool goes
    /// straight to the draw request. Otherwise a payment of payForOpen[i] in curType is requested,
    /// and the index travels as a string to the callback.
    /// </summary>
    void LuckyDrawBtnsClick(tk2dUIItem btn)
    {
        for (int i = 0; i < LuckyDrawBtns.Length; i++)
        {
            if (btn == LuckyDrawBtns[i])
            {
                if (i > 1)
                {                    
                    UIHintManager.instance.CreateHint("此功能尚未开启");
                    return;
                }

                if (!GetFree(i))
                {
                    //购买抽奖的池子
                    SvrEventReceiver.ReqPayEvent(curType, payForOpen[i], LuckyDrawBtnsClickCallBack, i.ToString());
                }
                else
                {
                    if (i == 0)
                    {
                        KBEMgr.Instance.reqGetLotteryInfo(1, 0);
                        // Input stays blocked until PlayEffect finishes the reveal and clears this
                        // panel.
                        UISceneManager.Instance.refuseInputPanel.SetActive(true);
                    }
                    else if (i == 1)
                    {
                        KBEMgr.Instance.reqGetLotteryInfo(1, 2);
                        UISceneManager.Instance.refuseInputPanel.SetActive(true);                        
                    }
                }
            }
        }
    }

    /// <summary>
    /// Payment result: flag 1 sends the paid draw request for the pool index passed back in param,
    /// and flag 0 shows an error hint.
    /// </summary>
    void LuckyDrawBtnsClickCallBack(int flag, string param)
    {
        if (flag == 1)
        {
            //参数为选择了哪个池        
            int _type = int.Parse(param);
            if (_type == 0)
            {
                KBEMgr.Instance.reqGetLotteryInfo(1, 10);
                UISceneManager.Instance.refuseInputPanel.SetActive(true);
            }
            else if (_type == 1)
            {
                KBEMgr.Instance.reqGetLotteryInfo(1, 12);
                UISceneManager.Instance.refuseInputPanel.SetActive(true);
            }
        }
        else if (flag == 0)
        {
            UIHintManager.instance.CreateHint("抽奖数据有误！");
        }
    }
    #endregion

    #region 展示奖品
    /// <summary>
    /// Reveals and grants each prize string in award in turn, two seconds apart, while PlayEffect
    /// runs alongside. index % 3 picks the name colour: 0 white, 1 blue, 2 magenta.
    /// </summary>
    IEnumerator ShowAward( int index, List<object> award)
    {
        StartCoroutine(PlayEffect(index));
        string colorStr = string.Empty;
        Color colorT = Color.white;
        if (index % 3 == 0)
        {
            colorStr = "<color=#ffffff>";
            // Alpha starts at 0, so the name stays hidden until PlayEffect sets it to white.
            colorT = new Color(1f, 1f, 1f, 0f);
        }
        else if (index % 3 == 1)
        {
            colorStr = "<color=#64d1f5>";
            colorT = new Color(0.39f, 0.82f, 0.96f, 0f);
        }
        else if (index % 3 == 2)
        {
            colorStr = "<color=#ff00f6>";
            colorT = new Color(1f, 0f, 0.96f, 0f);
        }
        valueText.color = colorT;
        for (int i = 0; i < award.Count; i++ )
        {
            string[] dic = (award[i] as String).Split(':');
            Award awardItem = new Award();
            awardItem.awardType = (AwardType)int.Parse(dic[0]);
            awardItem.awardNum = System.Convert.ToInt32(dic[1]);
            if (awardItem.awardType == AwardType.coin)
            {
                // Coins, diamonds and manual prizes share the sprite collection of BuyHint's
                // btn_fail.
                awardSprite.Collection = BuyHint.instance.btn_fail.GetComponent<tk2dSprite>().Collection;
                awardSprite.SetSprite("coin");
                valueText.text = "x" + awardItem.awardNum.ToString();
            }
            else if (awardItem.awardType == AwardType.diamond)
            {
                awardSprite.Collection = BuyHint.instance.btn_fail.GetComponent<tk2dSprite>().Collection;
                awardSprite.SetSprite("diamond");
                valueText.text = "x" + awardItem.awardNum.ToString();
            }
            else if (awardItem.awardType == AwardType.manual)
            {
                awardSprite.Collection = BuyHint.instance.btn_fail.GetComponent<tk2dSprite>().Collection;
                awardSprite.SetSprite("manual");
                valueText.text = "x" + awardItem.awardNum.ToString();
            }  
            else if (awardItem.awardType == AwardType.pet)
            {
                awardSprite.Collection = PetManager.instance.petItemPre.petSprite.Collection;
                // Pet, clothing and egg prizes set their own scale. Coin, diamond and manual
                // prizes leave the scale from any earlier reveal unchanged.
                awardSprite.scale = new Vector3(1.18f, 1.18f, 1f);                              
                awardSprite.SetSprite("PetHead_" + awardItem.awardNum);
                // Pet numbers are shifted up by one into MOUNTID, the same shift used when the pet
                // is created below.
                valueText.text = LoadingResources.Instance.MountInfoData[(MOUNTID)(awardItem.awardNum + 1)].Name;
            }
            else if (awardItem.awardType == AwardType.cloth)
            {
                awardSprite.Collection = ClothesManager.instance.ClothesPrefab.img.Collection;
                awardSprite.scale = new Vector3(0.84f, 0.84f, 1f);
                awardSprite.SetSprite("Clothes_" + awardItem.awardNum);
                // Clothing numbers start at 1: awardNum - 1 is the assortment index, which is
                // mapped to a display id and then to the table id whose name is shown.
                ClothID showID = ClothesManager.instance.GetClothIDFromAssort(awardItem.awardNum - 1);
                ClothID dataID = (ClothID)(ClothesManager.instance.GetTableDataId((int)showID)); 
                valueText.text = ClothesManager.instance.costumeBodyData[dataID].name;
            }
            else if (awardItem.awardType == AwardType.hat)
            {
                awardSprite.Collection = ClothesManager.instance.ClothesPrefab.img.Collection;
                awardSprite.scale = new Vector3(0.84f, 0.84f, 1f);
                awardSprite.SetSprite("Hat_" + awardItem.awardNum);
                // Hats and faces are also looked up by awardNum - 1 in headIDs and faceIDs;
                // effects cast the number directly.
                valueText.text = LoadingResources.Instance.costumeHeadData[HatsManager.instance.headIDs[awardItem.awardNum - 1]].name;
            }
            else if (awardItem.awardType == AwardType.face)
            {
                awardSprite.Collection = ClothesManager.instance.ClothesPrefab.img.Collection;
                awardSprite.scale = new Vector3(0.84f, 0.84f, 1f);
                awardSprite.SetSprite("HeadWear_" + awardItem.awardNum);
                valueText.text = LoadingResources.Instance.costumeFaceData[FacesManager.instance.faceIDs[awardItem.awardNum - 1]].name;
            }
            else if (awardItem.awardType == AwardType.effect)
            {
                awardSprite.Collection = ClothesManager.instance.ClothesPrefab.img.Collection;
                awardSprite.scale = new Vector3(0.84f, 0.84f, 1f);
                awardSprite.SetSprite("Effect_" + awardItem.awardNum);
                valueText.text = LoadingResources.Instance.costumeExhaustData[(ExhaustAccessoryID)awardItem.awardNum].name;
            }
            else if (awardItem.awardType == AwardType.egg)
            {
                awardSprite.Collection = EggManager.instance.eggItemPre.eggSprite.Collection;
                awardSprite.scale = Vector3.one;
                awardSprite.SetSprite("egg_s_" + awardItem.awardNum);
                // Numbers up to 1 read as C, 2 as B, and 3 or more as A. The grant below passes
                // awardNum - 1 as the EggQuality.
                if (awardItem.awardNum <= 1)
                {
                    valueText.text = "C级蛋";
                }
                else if (awardItem.awardNum == 2)
                {
                    valueText.text = "B级蛋";
                }
                else if (awardItem.awardNum >= 3)
                {
                    valueText.text = "A级蛋";
                }
            }

            // The prize is granted only after its two-second display, so a coroutine stopped
            // earlier shows the prize without granting it.
            yield return new WaitForSeconds(2f);
            
            if (awardItem.awardType == AwardType.coin)
            {
                // Coins and diamonds are added straight to the account; manual prizes are shown
                // but add nothing here.
                AccountInformation.Instance.Coin += awardItem.awardNum;
            }
            else if (awardItem.awardType == AwardType.diamond)
            {
                AccountInformation.Instance.Diamond += awardItem.awardNum;
            }
            else if (awardItem.awardType == AwardType.manual)
            {
            }
            else if (awardItem.awardType == AwardType.pet)
            {                
                PetManager.instance.CreateNewPet((MOUNTID)(awardItem.awardNum + 1));
            }
            else if (awardItem.awardType == AwardType.cloth)
            {
                ClothesManager.instance.GetItem(awardItem.awardNum);
            }
            else if (awardItem.awardType == AwardType.hat)
            {
                HatsManager.instance.GetItem(awardItem.awardNum);
            }
            else if (awardItem.awardType == AwardType.face)
            {
                FacesManager.instance.GetItem(awardItem.awardNum);
            }
            else if (awardItem.awardType == AwardType.effect)
            {
                EffectsManager.instance.GetItem(awardItem.awardNum);
            }
            else if (awardItem.awardType == AwardType.egg)
            {
                EggManager.instance.AddEgg((EggQuality)(awardItem.awardNum - 1));
            }
        }
    }

    /// <summary>
    /// Plays the reveal: it blocks input and scene exit, fades in the mask, opens a box, pops the
    /// prize frame up to 1.5 scale, fades it out, and releases everything about 6.45 seconds after
    /// starting.
    /// </summary>
    IEnumerator PlayEffect(int index)
    {        
        UISceneManager.Instance.refuseInputPanel.SetActive(true);
        UISceneManager.refuseExitScene = true;
        GameObject effect = null;
        //遮罩背景渐渐出现，保持30%透明度
        MaskBG.color = new Color(1f, 1f, 1f, 0f);
        MaskBG.gameObject.SetActive(true);        
        // Mask alpha goes from 0 to 0.8 over 0.2 seconds.
        Util_zh.AlphaTo(MaskBG.gameObject, 0f, 0.8f, 0.2f);
        yield return new WaitForSeconds(0.15f);
        //开箱子动画，并等一会
        if (index < 3)
        {
            // Indexes 0 to 2 use the first pool's box, and 3 to 5 use the second pool's box.
            effect = Instantiate(effectBox_tong) as GameObject;
        }
        else if (index < 6)
        {
            effect = Instantiate(effectBox_jin) as GameObject;
        }        
        effect.transform.SetParent(transform.FindChild("Panel"));
        effect.transform.localScale = new Vector3(1f, 1f, 0.01f);
        effect.transform.localPosition = new Vector3(0f, -0.45f, -0.1f);
        //最终展示的奖品，移动到中间然后放大    
        yield return new WaitForSeconds(2f);

        // Scale starts at zero so the tween grows the frame from nothing to 1.5 times its size.
        awardSprite.transform.parent.localScale = Vector3.zero;             
        awardSprite.color = Color.white;
        valueText.color = Color.white;        
        awardSprite.transform.parent.FindChild("Frame").GetComponent<tk2dSprite>().color = Color.white;
        Util_zh.DoTweenHandle(mITweenType.ScaleTo, DG.Tweening.Ease.OutBack, 0.2f, Vector3.one * 1.5f, awardSprite.transform.parent.gameObject, false, 0f);
        // After 2.7 seconds the prize, its name and the frame fade out.
        yield return new WaitForSeconds(2.7f);
        Util_zh.AlphaTo(awardSprite.gameObject, 1f, 0f, 0.3f);
        Util_zh.AlphaTo(valueText.gameObject, 1f, 0f, 0.3f);
        Util_zh.AlphaTo(awardSprite.transform.parent.FindChild("Frame").gameObject, 1f, 0f, 0.2f);
        yield return new WaitForSeconds(1.3f);
        Destroy(effect);

        // Fades from the mask's current alpha rather than a fixed value.
        Util_zh.AlphaTo(MaskBG.gameObject, MaskBG.color.a, 0f, 0.3f);
        
        yield return new WaitForSeconds(0.3f);
        // Input and scene exit are released only here, after the mask is hidden.
        MaskBG.gameObject.SetActive(false);
        UISceneManager.Instance.refuseInputPanel.SetActive(false);
        UISceneManager.refuseExitScene = false;
    }
    #endregion

    #region 页面切换
    void OpenAwardPanel()
    {
        awardPanel.gameObject.SetActive(true);
    }

    /// <summary>
    /// Public, unlike OpenAwardPanel, so other code can close the prize list.
    /// </summary>
    public void CloseAwardPanel()
    {
        awardPanel.gameObject.SetActive(false);        
    }
    #endregion
}
