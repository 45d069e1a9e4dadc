/*
 * Stores ranking lists, the player's own ranks and grade by rank type, and announces each update
 * through static events. SetRankData and SetRankCallBack store server results and then raise
 * GetRankData or RankCallBack.
 */
using System.Collections.Generic;

public class RankSystem
{
    public static List<object>[,,] rankData = new List<object>[2, 2, 2];//ForRank-UserType-TimeType, Grade-UserType-TimeType
    public static int[] grade = new int[2];
    public static int[,] rank = new int[2, 2];

    public delegate void OnGetRankDataEvent(int rankType, int userType, int timeType);
    public static event OnGetRankDataEvent GetRankData;
    public static void TriggerOnGetRankData(int rankType, int userType, int timeType)
    {
        if (GetRankData != null)
        {
            GetRankData(rankType, userType, timeType);
        }
    }

    public delegate void OnRankCallBackEvent();
    public static event OnRankCallBackEvent RankCallBack;
    public static void TriggerOnRankCallBack()
    {
        if (RankCallBack != null)
        {
            RankCallBack();
        }
    }

    /// <summary>
    /// Allocates new arrays, so references taken before Init no longer see later updates.
    /// </summary>
    public static void Init()
    {
        rankData = new List<object>[2, 2, 2];
        grade = new int[2];
        rank = new int[2, 2];
    }

    public static void SetRankData(int rankType, int userType, int timeType, List<object> datas)
    {
        rankData[rankType, userType, timeType] = datas;
        TriggerOnGetRankData(rankType, userType, timeType);
    }

    /// <summary>
    /// 获取个人，排位积分（自己的名次为索引+1）
    /// </summary>
    /// <param name="param"></param>
    public static void SetRankCallBack(int rankType, string param)
    {
        // Expects at least three comma-separated integers: "0,4,1200" stores ranks 1 and 5 and
        // grade 1200.
        string[] strArr = param.Split(',');
        rank[rankType, 0] = int.Parse(strArr[0]) + 1;
        rank[rankType, 1] = int.Parse(strArr[1]) + 1;
        grade[rankType] = int.Parse(strArr[2]);

        TriggerOnRankCallBack();
    }
}
