/*
 * Sends account data, purchases and character or mount snapshots to the TalkingData analytics SDK,
 * holding one account object for the profile setters.
 */
using System.Collections.Generic;

/// <summary>
/// 数据统计：把账号、购买和角色/宠物成长报给 TalkingData。
/// </summary>
public class TJCollector
{
    TDGAAccount account;

    TDGAAccount Account
    {
        get
        {
            // Profile setters called before SetAccount use an account registered with an empty id;
            // a later SetAccount replaces the held object.
            if (account == null)
            {
                account = TDGAAccount.SetAccount(string.Empty);
            }
            return account;
        }
    }

    public void SetAccount(string accountId)
    {
        account = TDGAAccount.SetAccount(accountId);
    }

    public void SetAccountName(string accountName)
    {
        Account.SetAccountName(accountName);
    }

    public void SetAccountType(AccountType type)
    {
        Account.SetAccountType(type);
    }

    public void SetGender(Gender gender)
    {
        // The SDK takes gender as a number, so the enum is passed as its integer value.
        Account.SetGender((int)gender);
    }

    /// <summary>
    /// 虚拟币购买：物品名、数量、单价。
    /// </summary>
    public void OnPurchase(string item, int number, int price)
    {
        TDGAItem.OnPurchase(item, number, price);
    }

    public void OnCharacterInfo(string characterID, string level, string skillLevels)
    {
        // Each snapshot is one custom event whose three values travel as strings under fixed keys.
        Dictionary<string, object> info = new Dictionary<string, object>();
        info.Add("character", characterID);
        info.Add("level", level);
        info.Add("skill", skillLevels);
        TalkingDataGA.OnEvent("CharacterInfo", info);
    }

    public void OnMountInfo(string mountID, string level, string skillLevel)
    {
        Dictionary<string, object> info = new Dictionary<string, object>();
        info.Add("mount", mountID);
        info.Add("level", level);
        info.Add("skill", skillLevel);
        TalkingDataGA.OnEvent("MountInfo", info);
    }
}
