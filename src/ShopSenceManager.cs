/*
 * Builds a tabbed shop screen of three item pages and turns item clicks into purchase requests.
 * Awake pools the item prefab and fills page contents 0, 1 and 2 with diamond, coin and Manual
 * entries, laying them out in a three-column grid. Each entry's amount and price come from
 * parallel arrays. Menu buttons switch pages through currentPageNum, which swaps page visibility
 * and button sprites. ShopItemClick sends a server event for the clicked item, and
 * ShopItemClickCallBack shows a hint when the reply flag is 0.
 */
using UnityEngine;

public class ShopSenceManager : SenceModuleMove
{
    /// <summary>
    /// Reward amounts per item. Each array is read index for index with the matching payFor array
    /// below, so each pair must have the same length.
    /// </summary>
    private int[] getCoin = new int[] { 600, 3800, 6600, 13800, 36000, 75000, 152000 };
    private int[] getDiamond = new int[] { 60, 198, 348, 818, 2068, 4128, 8428 };
    private int[] getManual = new int[] { 15, 55, 138, 248 };

    /// <summary>
    /// Prices per item, aligned by index with the get arrays. For diamonds the price is multiplied
    /// by 100 before it is passed to CallPay.
    /// </summary>
    private int[] payForCoin = new int[] { 10, 60, 100, 200, 500, 1000, 2000 };
    private int[] payForDiamond = new int[] { 6, 18, 30, 68, 168, 328, 648 };
    private int[] payForManual = new int[] { 20, 68, 168, 288 };

    private int _currentPageNum = 0;
    /// <summary>
    /// Setting a new page hides the old page and resets its button to SwitchBtnBG_0, then stores
    /// the index and shows the new page with SwitchBtnBG_1. Setting the current index again does
    /// nothing.
    /// </summary>
    public int currentPageNum
    {
        set
        {
            if (_currentPageNum != value)
            {
                ShopPages[_currentPageNum].SetActive(false);
                ShopMenuBtns[_currentPageNum].GetComponent<tk2dSprite>().SetSprite("SwitchBtnBG_0");

                _currentPageNum = value;

                ShopPages[_currentPageNum].SetActive(true);
                ShopMenuBtns[_currentPageNum].GetComponent<tk2dSprite>().SetSprite("SwitchBtnBG_1");
            }
        }

        get
        {
            return _currentPageNum;
        }
    }

    /// <summary>
    /// ShopPages, ShopContents and ShopMenuBtns share one page index: 0 diamonds, 1 coins, 2
    /// Manual, as filled by InitItem.
    /// </summary>
    public GameObject[] ShopPages;
    public Transform[] ShopContents;
    public tk2dUIItem[] ShopMenuBtns;

    public ShopItem shopItemPre;
    private ShopItem tmpShopItem;

    public Transform BG;

    public static ShopSenceManager instance;

    /// <summary>
    /// The pool is created before InitItem, which spawns every shop item from it.
    /// </summary>
    void Awake()
    {
        instance = this;
        ScreenAdaptation();

        shopItemPre.CreatePool();

        InitItem();
    }

    /// <summary>
    /// A positive screenOffsetScale widens BG horizontally by 0.2 per unit, so 0.5 adds 0.1 to its
    /// x scale. A negative one shrinks the Scene child uniformly by 0.1 per unit of its magnitude,
    /// and zero changes nothing.
    /// </summary>
    void ScreenAdaptation()
    {
        float dif = UISceneManager.screenOffsetScale;
        if (dif > 0)
        {
            BG.localScale += Vector3.right * 0.2f * dif;
        }
        else if (dif < 0)
        {
            dif = -dif;
            transform.FindChild("Scene").localScale -= Vector3.one * 0.1f * dif;
        }
    }

    /// <summary>
    /// Handlers are added here and removed in OnDisable, so enabling the screen again does not
    /// stack duplicate subscriptions.
    /// </summary>
    void OnEnable()
    {
        for (int i = 0; i < ShopMenuBtns.Length; i++)
        {
            ShopMenuBtns[i].OnDownUIItem += ShopMenuBtnClick;
        }
    }

    void OnDisable()
    {
        for (int i = 0; i < ShopMenuBtns.Length; i++)
        {
            ShopMenuBtns[i].OnDownUIItem -= ShopMenuBtnClick;
        }
    }

    /// <summary>
    /// Runs three identical passes, one per page. Each item gets its amount, price, type and index,
    /// then its first-buy flag from the PlayerPrefs key BuyDiamond_, BuyCoin_ or BuyManual_ plus
    /// the index. Only then does the item's own InitItem apply these values.
    /// </summary>
    void InitItem()
    {
        bool boolValue = false;

        for (int i = 0; i < getDiamond.Length; i++)
        {
            tmpShopItem = shopItemPre.Spawn();
            tmpShopItem.transform.SetParent(ShopContents[0]);

            tmpShopItem.transform.localPosition = GetItemPos(i);

            tmpShopItem.buyValue = getDiamond[i];
            tmpShopItem.priceValue = payForDiamond[i];
            tmpShopItem.shopType = ShopType.Diamond;
            tmpShopItem.shopIndex = i;
            // With no saved key the default is the string form of false, so bool.Parse yields
            // false. A saved string that is not a boolean makes bool.Parse throw FormatException.
            tmpShopItem.isFirstBuy = bool.Parse(PlayerPrefs.GetString("BuyDiamond_" + i, boolValue.ToString()));
            tmpShopItem.InitItem();
        }

        for (int i = 0; i < getCoin.Length; i++)
        {
            tmpShopItem = shopItemPre.Spawn();
            tmpShopItem.transform.SetParent(ShopContents[1]);

            tmpShopItem.transform.localPosition = GetItemPos(i);

            tmpShopItem.buyValue = getCoin[i];
            tmpShopItem.priceValue = payForCoin[i];
            tmpShopItem.shopType = ShopType.Coin;
            tmpShopItem.shopIndex = i;
            tmpShopItem.isFirstBuy = bool.Parse(PlayerPrefs.GetString("BuyCoin_" + i, boolValue.ToString()));
            tmpShopItem.InitItem();
        }

        for (int i = 0; i < getManual.Length; i++)
        {
            tmpShopItem = shopItemPre.Spawn();
            tmpShopItem.transform.SetParent(ShopContents[2]);

            tmpShopItem.transform.localPosition = GetItemPos(i);

            tmpShopItem.buyValue = getManual[i];
            tmpShopItem.priceValue = payForManual[i];
            tmpShopItem.shopType = ShopType.Manual;
            tmpShopItem.shopIndex = i;
            tmpShopItem.isFirstBuy = bool.Parse(PlayerPrefs.GetString("BuyManual_" + i, boolValue.ToString()));
            tmpShopItem.InitItem();
        }
    }

    Vector3 tmpPos = Vector3.zero;
    /// <summary>
    /// Places three items per row. index % 3 picks column x of -2.63, 0 or 2.63, and index / 3
    /// picks the row, each 1.87 lower than the last, starting at 0.98. Index 4 gives (0, -0.89).
    /// Vector3 is a struct, so each returned position is a copy of tmpPos.
    /// </summary>
    Vector3 GetItemPos(int index)
    {
        tmpPos.x = 2.63f * (index % 3 - 1);
        tmpPos.y = -1.87f * (index / 3) + 0.98f;

        return tmpPos;
    }

    public void SwitchPage(int index)
    {
        currentPageNum = index;
    }

    /// <summary>
    /// Maps an index to its button and then uses the same button search as a menu press.
    /// </summary>
    public void ShopMenuBtnClick(int Index)
    {
        ShopMenuBtnClick(ShopMenuBtns[Index]);
    }

    /// <summary>
    /// Switches to the page whose position in ShopMenuBtns matches the pressed button. A button not
    /// in the array changes nothing.
    /// </summary>
    void ShopMenuBtnClick(tk2dUIItem button)
    {
        for (int i = 0; i < ShopMenuBtns.Length; i++)
        {
            if (button == ShopMenuBtns[i])
            {
                SwitchPage(i);
            }
        }
    }

    /// <summary>
    /// For diamond items, only when PayFlag is set, calls CallPay with the price times 100 (price 6
    /// sends 600) and the item's buy text, then requests that item's server event; without PayFlag
    /// a hint is shown instead. Coin and Manual items only send their event. The string tag sent
    /// with each request comes back as the callback's param.
    /// </summary>
    public void ShopItemClick(ShopItem shopItem, bool isFirstBuy = false)
    {
        UISoundMgr.instance.PlayBuyThingsSound();
        int shopVaule = shopItem.buyValue;
        if (isFirstBuy) shopVaule *= 2;
        if (shopItem.shopType == ShopType.Diamond)
        {
            if (MonoSingleton<KBEMgr>.Instance.PlayerSystem.PayFlag)
            {
                MonoSingleton<LORVOTEC>.Instance.CallPay(shopItem.priceValue * 100, shopItem.buyText.text);
                SvrEventReceiver.ReqEvent(SvrEventReceiver.BuyShopDiamond + shopItem.shopIndex, ShopItemClickCallBack, "Diamond");
            }
            else
            {
                UIHintManager.instance.CreateHint("<size=30><color=#ff5500>此功能尚未开通！！！</color></size>");
            }
        }
        else if (shopItem.shopType == ShopType.Coin)
        {
            SvrEventReceiver.ReqEvent(SvrEventReceiver.BuyShopCoin + shopItem.shopIndex, ShopItemClickCallBack, "Coin");
        }
        else if (shopItem.shopType == ShopType.Manual)
        {
            SvrEventReceiver.ReqEvent(SvrEventReceiver.BuyShopManual + shopItem.shopIndex, ShopItemClickCallBack, "Manual");
        }
    }
    /// <summary>
    /// Only a flag of 0 shows a hint, chosen by the tag sent with the request. Any other flag shows
    /// nothing.
    /// </summary>
    void ShopItemClickCallBack(int flag, string param)
    {
        if (flag == 0)
        {
            if (param == "Diamond")
            {
                UIHintManager.instance.CreateHint("暂未开放钻石购买！");
            }
            else if (param == "Coin")
            {
                UIHintManager.instance.CreateHint("可兑换钻石不足！");
            }
            else if (param == "Manual")
            {
                UIHintManager.instance.CreateHint("可兑换钻石不足！");
            }
        }
    }
}
