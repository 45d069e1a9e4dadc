// Stand-in for the TalkingData Game Analytics Unity SDK (global namespace), written from src/LORVOTEC.cs and
// src/YiSDK.cs (TalkingDataGA.OnStart/OnEnd, AccountType) and the game's TJCollector (accounts, purchases,
// events). It sends and keeps nothing. The SDK's enum Gender is declared by the game itself (src/ClothID.cs).
using System.Collections.Generic;

public enum AccountType
{
	ANONYMOUS,
	REGISTERED,
	SINA_WEIBO,
	QQ,
	QQ_WEIBO,
	WEIXIN,
}

public static class TalkingDataGA
{
	public static void OnStart(string appId, string channelId)
	{
	}

	public static void OnEnd()
	{
	}

	public static void OnEvent(string actionId, Dictionary<string, object> parameters)
	{
	}
}

/// <summary>The SDK's account record, as the game's TJCollector reports it; not sent.</summary>
public class TDGAAccount
{
	public static TDGAAccount SetAccount(string accountId)
	{
		return new TDGAAccount();
	}

	public void SetAccountName(string accountName) { }
	public void SetAccountType(AccountType type) { }
	/// <summary>The game declares the SDK's Gender enum itself (src/ClothID.cs), so it arrives as its number.</summary>
	public void SetGender(int gender) { }
}

/// <summary>Virtual-currency purchases, as the game reports them; not sent.</summary>
public static class TDGAItem
{
	public static void OnPurchase(string item, int itemNumber, double priceInVirtualCurrency)
	{
	}
}
