// Stand-in for the TalkingData Game Analytics Unity SDK (global namespace), written from src/LORVOTEC.cs and
// src/YiSDK.cs (TalkingDataGA.OnStart/OnEnd, AccountType) and the game's TJCollector (accounts, purchases, events). It sends nothing: it records the calls, so a
// test can see them. The SDK's enum Gender is declared by the game itself (src/ClothID.cs).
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
	/// <summary>Each OnStart's app id and channel id, in order.</summary>
	public static readonly List<KeyValuePair<string, string>> Starts = new List<KeyValuePair<string, string>>();

	/// <summary>True between OnStart and OnEnd.</summary>
	public static bool SessionOpen { get; private set; }

	public static int Ends { get; private set; }

	public static void OnStart(string appId, string channelId)
	{
		Starts.Add(new KeyValuePair<string, string>(appId, channelId));
		SessionOpen = true;
	}

	public static void OnEnd()
	{
		SessionOpen = false;
		Ends++;
	}

	/// <summary>Each custom event's name and parameters, in order.</summary>
	public static readonly List<KeyValuePair<string, Dictionary<string, object>>> Events = new List<KeyValuePair<string, Dictionary<string, object>>>();

	public static void OnEvent(string actionId, Dictionary<string, object> parameters)
	{
		Events.Add(new KeyValuePair<string, Dictionary<string, object>>(actionId, parameters));
	}
}

/// <summary>The SDK's account record, as the game's TJCollector reports it; kept, not sent.</summary>
public class TDGAAccount
{
	public static TDGAAccount Current { get; private set; }

	public string AccountId { get; private set; }
	public string AccountName { get; private set; }
	public AccountType Type { get; private set; }

	/// <summary>The game declares the SDK's Gender enum itself (src/ClothID.cs), so it arrives as its number.</summary>
	public int Gender { get; private set; }

	public static TDGAAccount SetAccount(string accountId)
	{
		Current = new TDGAAccount { AccountId = accountId };
		return Current;
	}

	public void SetAccountName(string accountName) { AccountName = accountName; }
	public void SetAccountType(AccountType type) { Type = type; }
	public void SetGender(int gender) { Gender = gender; }
}

/// <summary>Virtual-currency purchases, as the game reports them; kept, not sent.</summary>
public static class TDGAItem
{
	public static readonly List<string> Purchases = new List<string>();

	public static void OnPurchase(string item, int itemNumber, double priceInVirtualCurrency)
	{
		Purchases.Add(item + " x" + itemNumber + " @" + priceInVirtualCurrency);
	}
}
