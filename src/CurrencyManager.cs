/// <summary>
/// 货币管理的单例类，负责金币、钻石及坐骑碎片的增减
/// </summary>
public class CurrencyManager
{
    private static CurrencyManager mInstance = null;

    public static CurrencyManager GetInstance()
    {
        // Lazy creation on first call; later calls return the same object.
        if (!hasInstance)
        {
            mInstance = new CurrencyManager();
        }
        return mInstance;
    }

    public static bool hasInstance
    {
        get
        {
            return (mInstance != null);
        }
    }

    /// <summary>
    /// 货币添加方法
    /// </summary>
    /// <param name="currencyType">货币类型</param>
    /// <param name="currencyNumber">货币数目</param>
    public bool CurrencyAdd(CurrencyType currencyType, int currencyNumber)
    {
        // The result reports whether the current balance covered a negative amount, checked before
        // the change. A positive amount always returns true, and any other currency type returns
        // false with nothing changed.
        bool isenough = false;
        switch (currencyType)
        {
            case CurrencyType.Coin:
                // The Coin and Diamond setters only send spend requests, so the balance read here
                // is the value before the server answers. For example, coins 50 with amount -80
                // returns false, but the request is still sent.
                if (AccountInformation.Instance.Coin >= -currencyNumber) isenough = true;
                AccountInformation.Instance.Coin += currencyNumber;
                break;
            case CurrencyType.Diamonds:
                if (AccountInformation.Instance.Diamond >= -currencyNumber) isenough = true;
                AccountInformation.Instance.Diamond += currencyNumber;
                break;
            case CurrencyType.MountGoldenPieces:
                if (AccountInformation.Instance.MountGoldenPieces >= -currencyNumber) isenough = true;
                AccountInformation.Instance.MountGoldenPieces += currencyNumber;
                break;
        }
        return isenough;
    }

}
