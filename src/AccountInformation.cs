/*
 * Keeps one in-memory copy of the player's account: profile fields, coins, diamonds, energy, draw
 * tickets, vouchers, mount pieces and per-character pieces. The shared instance is built on first
 * access, and its constructor copies the starting values from KBEMgr.Instance. Init(List<object>)
 * fills the item counts without raising events or sending requests. The item setters push each new
 * value back through reqUpdateHasPropInfo. Coin and diamond writes take two routes: Coin and
 * Diamond only send a spend request, while svrCoin and svrDiamond store the value and raise a
 * value-update event through DispatchValueUpdateEvent. The two new-player flags travel as a
 * comma-joined pair through SomeDataDeal and SetSomeData.
 */
using System.Collections.Generic;

/// <summary>
/// 账号信息
/// </summary>
public class AccountInformation : BaseModel
{
    /// <summary>
    /// Backing field for Instance; it stays null until the first read of Instance creates the
    /// object.
    /// </summary>
    private static AccountInformation mInstance = null;

    #region []成员变量
    /// <summary>
    /// 数据库ID
    /// </summary>
    public long DBID = 0;

    /// <summary>
    /// 账户名
    /// </summary>
    public string name;

    /// <summary>
    /// 性别
    /// </summary>
    public string sex;

    /// <summary>
    /// 城市
    /// </summary>
    public string city;

    /// <summary>
    /// 头像URL
    /// </summary>
    public string headImg;

    /// <summary>
    /// 个性签名
    /// </summary>
    public string signature;

    /// <summary>
    /// 账户等级
    /// </summary>
    private int level;

    /// <summary>
    /// 账户经验
    /// </summary>
    private float exp;

    /// <summary>
    /// 战功
    /// </summary>
    private int cupNum;

    /// <summary>
    /// 中级抽卡券
    /// </summary>
    private int ticket_1000g;

    /// <summary>
    /// 高级抽卡券
    /// </summary>
    private int ticket_10d;

    /// <summary>
    /// 普通vip卡片
    /// </summary>
    private int vouchers_common;

    /// <summary>
    /// 高级vip卡片
    /// </summary>
    private int vouchers_senior;

    /// <summary>
    /// 人物碎片
    /// </summary>
    private List<int> characterPieces;

    /// <summary>
    /// 累计消耗钻石
    /// </summary>
    private int diamonds_used;

    /// <summary>
    /// 累计消耗金币
    /// </summary>
    private int gold_used;

    /// <summary>
    /// 累计购买钻石
    /// </summary>
    private int diamond_buy;

    /// <summary>
    /// 钻石
    /// </summary>
    int diamond;

    /// <summary>
    /// 金币
    /// </summary>
    int coin;

    /// <summary>
    /// 体力
    /// </summary>
    int energy;

    /// <summary>
    /// 体力回复时间（毫秒）
    /// </summary>
    int energyCd;
    #endregion

    //坐骑金币碎片
    int mountGoldenPieces = 10000;

    /// <summary>
    /// 是否为新玩家
    /// </summary>
    int _isNewPlayer_practise = 1;
    /// <summary>
    /// Both flags start at 1. They are sent and read as one "practise,ui" string by SomeDataDeal
    /// and SetSomeData.
    /// </summary>
    int _isNewPlayer_ui = 1;



    /// <summary>
    /// 单例
    /// </summary>
    /// <value>The instance.</value>
    public static AccountInformation Instance
    {
        get
        {
            if (mInstance == null)
            {
                // The constructor copies its values once, so the moment of first access decides
                // the starting profile, coin, diamond and energy values.
                mInstance = new AccountInformation();
            }
            return mInstance;
        }
    }

    #region []构造方法
    public AccountInformation()
    {
        this.DBID = (KBEMgr.Instance.GetDBID());
        this.name = KBEMgr.Instance.GetName();
        this.headImg = KBEMgr.Instance.GetHeadImg();
        this.signature = KBEMgr.Instance.GetSignature();
        coin = KBEMgr.Instance.GetGold();
        diamond = KBEMgr.Instance.GetDiamond();
        // level and exp are copied here, but the Level and Exp properties read KBEMgr live and
        // never use these two fields.
        this.level = KBEMgr.Instance.GetLevel();
        this.exp = KBEMgr.Instance.GetExp();
        this.energy = KBEMgr.Instance.GetEnergy();
        this.energyCd = KBEMgr.Instance.GetEnergyCd();
    }
    #endregion

    //是否为新玩家
    public int isNewPlayer_practise
    {
        get { return this._isNewPlayer_practise; }
        set { this._isNewPlayer_practise = value; }
    }

    public int isNewPlayer_ui
    {
        get { return this._isNewPlayer_ui; }
        set { this._isNewPlayer_ui = value; }
    }

    #region 成员变量交互
    public int Ticket_1000g
    {
        get
        {
            return ticket_1000g;
        }
        set
        {
            ticket_1000g = value;
            // Each ticket and voucher setter stores the value and then sends it as a string under
            // its MYDICTIONARY index. No value-update event is raised.
            KBEMgr.Instance.reqUpdateHasPropInfo((int)MYDICTIONARY.Ticket_1000g, ticket_1000g.ToString());
        }
    }

    public int Ticket_10d
    {
        get
        {
            return ticket_10d;
        }
        set
        {
            ticket_10d = value;
            KBEMgr.Instance.reqUpdateHasPropInfo((int)MYDICTIONARY.Ticket_10d, ticket_10d.ToString());
        }
    }

    public int Vouchers_common
    {
        get
        {
            return vouchers_common;
        }
        set
        {
            vouchers_common = value;
            KBEMgr.Instance.reqUpdateHasPropInfo((int)MYDICTIONARY.Vouchers_common, vouchers_common.ToString());
        }
    }

    public int Vouchers_senior
    {
        get
        {
            return vouchers_senior;
        }
        set
        {
            vouchers_senior = value;
            KBEMgr.Instance.reqUpdateHasPropInfo((int)MYDICTIONARY.Vouchers_senior, vouchers_senior.ToString());
        }
    }

    //获取某个人物的碎片
    public int GetCharacterPiece(int characterID)
    {
        //除去0号人物
        return characterPieces[characterID - 1];
    }
    //设置某个人物的碎片
    public void SetCharacterPiece(int characterID , int value)
    {
        //除去0号人物
        if (characterID - 1 >= 0 && characterID - 1 < characterPieces.Count)
        {
            // characterPieces is null until one of the Init methods runs. IDs are 1-based, so ID 1
            // maps to index 0.
            this.characterPieces[characterID - 1] = value;
        }
        else
        {
            // Any ID outside 1..Count appends to the end instead. For example, with four entries,
            // ID 9 becomes the fifth entry, so the list position, not the ID, decides where the
            // value lands.
            this.characterPieces.Add(value);
        }

        // The whole list is resent on every change, joined with commas. For example, [3,0,5] gives
        // "3,0,5", the same format that Init(List<object>) splits.
        string tempStr = string.Empty;
        //发送给网络
        for (int i = 0; i < characterPieces.Count; i++)
        {
            tempStr += characterPieces[i].ToString();
            if (i != characterPieces.Count - 1)
            {
                tempStr += ",";
            }
        }
        KBEMgr.Instance.reqUpdateHasPropInfo((int)MYDICTIONARY.CharacterPieces, tempStr);
    }
    #endregion

    public int svrDiamond
    {
        get { return this.diamond; }
        set
        {
            // An unchanged value returns here, so no event fires and Diamonds_used is left alone.
            if (value == this.diamond) return;

            ValueUpdateEventArgs earg = new ValueUpdateEventArgs();
            earg.key = "DiamondValue";
            earg.oldValue = this.diamond;
            earg.newValue = value;
            earg.deal = false;

            // A drop adds the difference to Diamonds_used, for example 100 to 70 adds 30. That
            // setter fires its own "Diamond_used" event before the "DiamondValue" event below.
            if (value < this.diamond) Diamonds_used += this.diamond - value;
            this.diamond = value;
            this.DispatchValueUpdateEvent(earg);
        }
    }

    public int Diamond
    {
        get { return this.diamond; }
        set
        {
            if (value == this.diamond) return;
            // This setter never writes diamond. It sends the amount spent and the target value:
            // 100 to 70 sends 30 and 70, while 100 to 120 sends -20 and 120. Only svrDiamond
            // changes the stored value.
            KBEMgr.Instance.reqUseDiamond(-(value - this.diamond), value);
        }
    }

    public int svrCoin
    {
        get { return this.coin; }
        set
        {
            // Mirrors svrDiamond, except that a drop in coins does not update Gold_used.
            if (value == this.coin) return;

            ValueUpdateEventArgs earg = new ValueUpdateEventArgs();
            earg.key = "CoinValue";
            earg.oldValue = this.coin;
            earg.newValue = value;
            earg.deal = false;

            this.coin = value;
            this.DispatchValueUpdateEvent(earg);
        }
    }

    public void NoEnoughEvent(CurrencyType crt)
    {
        string key = string.Empty;
        if (crt == CurrencyType.Coin)
            key = "CoinValue";
        else if (crt == CurrencyType.Diamonds)
            key = "DiamondValue";
        else if (crt == CurrencyType.Physical)
            key = "EnergyValue";

        ValueUpdateEventArgs earg = new ValueUpdateEventArgs();
        earg.key = key;
        earg.oldValue = earg.newValue = crt == CurrencyType.Coin ? this.coin : crt == CurrencyType.Diamonds ? this.diamond : this.energy;
        // deal is set to true with old and new values equal, whereas normal updates set deal to
        // false.
        earg.deal = true;
        this.DispatchValueUpdateEvent(earg);
    }

    public int Coin
    {
        get { return this.coin; }
        set
        {
            if (value == this.coin) return;
            // Works like Diamond but calls reqUseGold. For example, 500 to 450 sends 50 and 450,
            // and the local coin value is left unchanged.
            KBEMgr.Instance.reqUseGold(-(value - this.coin), value);
        }
    }

    public int Energy
    {
        get { return this.energy; }
        set
        {
            // Unlike svrCoin and svrDiamond, Energy and EnergyCd dispatch their event even when
            // the value has not changed.
            ValueUpdateEventArgs earg = new ValueUpdateEventArgs();
            earg.key = "EnergyValue";
            earg.oldValue = this.energy;
            earg.newValue = value;
            earg.deal = false;

            this.energy = value;
            this.DispatchValueUpdateEvent(earg);
        }
    }

    public int EnergyCd
    {
        get { return this.energyCd; }
        set
        {
            ValueUpdateEventArgs earg = new ValueUpdateEventArgs();
            earg.key = "EnergyCdValue";
            earg.oldValue = this.energyCd;
            earg.newValue = value;
            earg.deal = false;

            this.energyCd = value;
            this.DispatchValueUpdateEvent(earg);
        }
    }

    public int PvpCredit
    {
        get
        {
            return KBEMgr.Instance.GetPvpCredit();
        }
    }

    public static int GetPvpCreditDan(int creditValue)
    {
        // Integer division then a clamp to 0..5. For example, 1400 gives 1500/500-2 = 1, 900 gives
        // 0, and 3000 gives 6-2 = 4.
        int creditDan = (creditValue + 100) / 500 - 2;

        if (creditDan < 0)
            creditDan = 0;
        else if (creditDan > 5)
            creditDan = 5;
            
        return creditDan;
    }

    public static int GetPvpCreditDanLevel(int creditValue)
    {
        // Counts down the hundreds inside each block of 500. For example, 1400 gives 1500%500 = 0,
        // so the level is 5, and 1650 gives 1750%500 = 250, so 250/100 = 2 and the level is 3.
        int left = (creditValue + 100) % 500 / 100;
        int creditDanLevel = 5 - left;
        return creditDanLevel;
    }

    public int CupNum
    {
        get { return cupNum; }
    }

    public int Diamonds_used
    {
        get { return diamonds_used; }
        set
        {
            ValueUpdateEventArgs earg = new ValueUpdateEventArgs();
            earg.key = "Diamond_used";
            earg.oldValue = this.diamonds_used;
            earg.newValue = value;
            earg.deal = false;
            this.diamonds_used = value;
            this.DispatchValueUpdateEvent(earg);
        }
    }

    public int Gold_used
    {
        get { return gold_used; }
        set
        {
            ValueUpdateEventArgs earg = new ValueUpdateEventArgs();
            earg.key = "Gold_used";
            earg.oldValue = this.gold_used;
            earg.newValue = value;
            earg.deal = false;
            this.gold_used = value;
            this.DispatchValueUpdateEvent(earg);
        }
    }

    public int Diamond_buy
    {
        get { return this.diamond_buy; }
        set
        {
            ValueUpdateEventArgs earg = new ValueUpdateEventArgs();
            earg.key = "Diamond_buy";
            earg.oldValue = this.diamond_buy;
            earg.newValue = value;
            earg.deal = false;
            this.diamond_buy = value;
            this.DispatchValueUpdateEvent(earg);
        }
    }

    public int Level
    {
        get { return KBEMgr.Instance.GetLevel(); }
    }

    public float Exp
    {
        get { return KBEMgr.Instance.GetExp(); }
    }

    public int MountGoldenPieces
    {
        get
        {
            return mountGoldenPieces;
        }
        set
        {
            #region 坐骑碎片改变事件
            ValueUpdateEventArgs earg = new ValueUpdateEventArgs();
            earg.key = "MountGoldenPieces";

            earg.oldValue = this.mountGoldenPieces;
            // The assigned value is added to the stored count. For example, stored 100 plus value
            // -30 gives 70, and "70" is sent. Value -150 would drop below zero, so the count stays
            // 100 and the event carries deal true with the old and new values equal.
            earg.newValue = this.mountGoldenPieces + value;
            if (this.mountGoldenPieces + value >= 0)
            {
                mountGoldenPieces += value;
                earg.newValue = this.mountGoldenPieces;
                KBEMgr.Instance.reqUpdateHasPropInfo((int)MYDICTIONARY.MountPieces, this.mountGoldenPieces.ToString());
                earg.deal = false;
            }
            else
            {
                earg.newValue = earg.oldValue;
                earg.deal = true;
            }
            this.DispatchValueUpdateEvent(earg);
            #endregion
        }
    }


    #region ### 一般一次性请求数据 ###
    /// <summary>
    /// 初始化道具信息
    /// </summary>
    public void Init(List<object> propList)
    {
        // Writes the fields directly, so no request or event is produced. Each entry must be a
        // string holding an integer at its MYDICTIONARY index.
        this.ticket_1000g = int.Parse(propList[(int)MYDICTIONARY.Ticket_1000g] as string);
        this.ticket_10d = int.Parse(propList[(int)MYDICTIONARY.Ticket_10d] as string);
        this.vouchers_common = int.Parse(propList[(int)MYDICTIONARY.Vouchers_common] as string);
        this.vouchers_senior = int.Parse(propList[(int)MYDICTIONARY.Vouchers_senior] as string);
        this.mountGoldenPieces = int.Parse(propList[(int)MYDICTIONARY.MountPieces] as string);

        string massage = propList[(int)MYDICTIONARY.CharacterPieces] as string;
        // The list is rebuilt from the comma string, for example "2,0,7" gives [2,0,7]. An empty
        // string splits into one empty entry, which int.Parse rejects.
        string[] mp = massage.Split(',');
        this.characterPieces = new List<int>();
        for (int i = 0; i < mp.Length; i++)
        {
            this.characterPieces.Add(int.Parse(mp[i]));
        }

    }

    public void SomeDataDeal()
    {
        string str = string.Empty;
        // Produces a string such as "1,0": the practise flag first, then the ui flag.
        str += this.isNewPlayer_practise.ToString() + ",";
        str += this.isNewPlayer_ui.ToString();
        KBEMgr.Instance.reqSpecialData(str);
    }
    public void SetSomeData(string str)
    {
        // Expects the SomeDataDeal format, with at least two comma-separated integers.
        string[] strs = str.Split(',');
        this.isNewPlayer_practise = int.Parse(strs[0]);
        this.isNewPlayer_ui = int.Parse(strs[1]);
    }
    public void SomeDataInit()
    {
        // Resets both flags to 1 and immediately sends the pair.
        isNewPlayer_practise = 1;
        isNewPlayer_ui = 1;
        SomeDataDeal();
    }
    #endregion

    public void mInit()
    {

    }
    //初始化：用于新玩家道具信息的初始化
    public void Init() 
    {
        // These assignments go through the property setters, so each one sends its own update
        // request.
        Ticket_1000g = 0;
        Ticket_10d = 0;
        Vouchers_common = 0;
        Vouchers_senior = 0;
        MountGoldenPieces = 0;
        // Starting from an empty list, every SetCharacterPiece call below has an out-of-range
        // index and appends. The list grows to four zeros, and "0", "0,0", "0,0,0" and "0,0,0,0"
        // are sent in turn.
        this.characterPieces = new List<int>();
        for (int i = 0; i < 4; i++ )
        {
            SetCharacterPiece(i + 1, 0);
        }

    }

}
