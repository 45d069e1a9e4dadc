/*
 * Keeps static per-plot data for the players in a room. The list is created with four empty
 * entries on first use, and each update refreshes the entry at the given plot from a string-keyed
 * dictionary. Plots at or past the list's length are ignored.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class TmpServerPlayersManager
{
    public static List<ServerPlayerData> PlayerList = new List<ServerPlayerData>();
    public static int MePlot = 1;

    //上一场游戏的玩家数据
    public static int RoomPlayerNum = 0;

    public static void Init()
    {
        PlayerList.Capacity = 4;
        for (int index = 0; index < 4; index++)
        {
            ServerPlayerData player = new ServerPlayerData();
            // Insert at an index equal to Count appends, so indexes 0–3 are filled in order.
            PlayerList.Insert(index, player);
        }
    }

    public static void UpdatePlayerList(int plot, object data)
    {
        if (PlayerList.Count == 0)
        {
            Init();
        }

        if (plot < PlayerList.Count)// 其他位置的数据
        {
            // Data that is not a Dictionary<string, object> is passed on as null.
            PlayerList[plot].RefreshServerData(data as Dictionary<string, object>);
        }
    }
}
