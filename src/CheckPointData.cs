/*
 * Holds one checkpoint's map, competition rules and computer-opponent settings. It is built either
 * empty through the default constructor or from comma-separated text rows. The text constructor
 * reads the checkpoint row itself and hands every further row of the string array to
 * LevelComputers, which parses one computer opponent. Chance and ChanceNumber nest float lists two
 * levels deep. Each parse call throws on a missing column or a value that does not convert, so one
 * bad row stops the whole checkpoint from loading.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class CheckPointData
{
    //-----地图-----
    public List<string> mapBlock;
    public float mapLength;

    //比赛
    public MainCompetitionType mainCompetitionType;
    public List<float> mainCompetitionTypeCondition;
    public List<MinorCompetitionType> minorCompetitionType;
    public List<float> minorCompetitionTypeCondition;
    public List<bool> isUpper;


    //-----玩家----
    public int computerNumbers;                 //电脑数量
    public List<BaseCharacterID> roleID;        //角色编号
    public List<NPCID> npc;
    public List<string> roleName;               //角色名称
    public List<ClothID> clothID;               //衣服编号
    public List<FaceAccessoryID> faceAccessoryID;            //配饰编号
    public List<HeadAccessoryID> headAccessoryID;
    public List<ExhaustAccessoryID> exhaustAccessoryID;
    public List<MOUNTID> mountID;               //坐骑编号
    public List<int> characterID;               //角色ID
    public List<int> roleLevel;                 //角色等级
    public List<int> mountLevel;                //坐骑等级
    public List<float> averageSpeed;                 //平均速度
    public List<float> rangeSpeed;                   //速度波动范围
    public List<float> fallMeetDistance;             //减速遭遇距离
    public List<float> exceedMeetDistance;           //追赶遭遇距离
    public List<Chance> chance;                 //出现概率(一维电脑数组，二维5个)
    public List<int> playerLevel;                   //玩家历史最高等级
    public List<int> jumpLevel;                   //玩家跳跃水平

    public List<LevelComputers> levelComputers;



    /// <summary>
    /// Creates empty lists for most collections so callers can add to them at once; isUpper,
    /// roleName, exhaustAccessoryID and levelComputers are not created here and stay null until
    /// assigned.
    /// </summary>
    public CheckPointData()
    {
        mapBlock = new List<string>();
        mainCompetitionTypeCondition = new List<float>();
        minorCompetitionType = new List<MinorCompetitionType>();
        minorCompetitionTypeCondition = new List<float>();
        roleID = new List<BaseCharacterID>();
        npc = new List<NPCID>();

        clothID = new List<ClothID>();
        faceAccessoryID = new List<FaceAccessoryID>();
        headAccessoryID = new List<HeadAccessoryID>();
        mountID = new List<MOUNTID>();

        characterID = new List<int>();
        roleLevel = new List<int>();
        mountLevel = new List<int>();
        averageSpeed = new List<float>();
        rangeSpeed = new List<float>();
        fallMeetDistance = new List<float>();
        exceedMeetDistance = new List<float>();


        chance = new List<Chance>();
        playerLevel = new List<int>();
        jumpLevel = new List<int>();
    }

    //----读取txt文件----
    public CheckPointData(string str, string[] strs)
    {
        // Column 0 is never read. Columns 1 to 3 are the map length, the map blocks and the
        // computer count, and everything after them is minor competition data.
        string[] CpD = str.Split(',');

        mapLength = float.Parse(CpD[1]);

        // Map blocks share column 2, separated by semicolons, so "a;b" yields two entries in that
        // order.
        string[] mapBlockMC = CpD[2].Split(';');
        mapBlock = new List<string>();
        for (int i = 0; i < mapBlockMC.Length; i++)
        {
            mapBlock.Add(mapBlockMC[i]);
        }

        computerNumbers = int.Parse(CpD[3]);

        minorCompetitionTypeCondition = new List<float>();
        minorCompetitionType = new List<MinorCompetitionType>();
        isUpper = new List<bool>();
        // Columns from 4 on come in groups of three, chosen by index modulo 3: 4, 7, 10 are
        // competition types, 5, 8, 11 their conditions and 6, 9, 12 the upper flags. A trailing
        // incomplete group leaves the three lists with different lengths.
        for (int i = 4; i < CpD.Length; i++)
        {
            if (i % 3 == 1)
            {
                minorCompetitionType.Add((MinorCompetitionType)System.Enum.Parse(typeof(MinorCompetitionType), CpD[i]));                
            }
            else if (i % 3 == 2)
            {
                minorCompetitionTypeCondition.Add(float.Parse(CpD[i]));
            }
            else
            {
                isUpper.Add(bool.Parse(CpD[i]));
            }
        }

        levelComputers = new List<LevelComputers>();
        // Starts at 1, so element 0 of strs is never parsed; each later element becomes one
        // LevelComputers, kept in the same order.
        for (int j = 1; j < strs.Length; j++)
        {
            LevelComputers lc = new LevelComputers(strs[j]);
            levelComputers.Add(lc);
        }

    }

    /// <summary>
    /// Splits a comma list into a typed list, using Enum.Parse when T is an enum and
    /// Convert.ChangeType for any other type.
    /// </summary>
    private List<T> SetType<T>(string str)
    {
        List<T> t = new List<T>();
        string[] str1 = str.Split(',');
        for (int i = 0; i < str1.Length; i++)
        {
            if (typeof(T).IsEnum)
            {
                t.Add((T)System.Enum.Parse(typeof(T), str1[i]));
            }
            else
            {
                t.Add((T)System.Convert.ChangeType(str1[i], typeof(T)));
            }
        }
        return t;
    }

}

[System.Serializable]
public class LevelComputers
{
    public NPCID npc;
    public string roleName;
    public ClothID clothID;
    public FaceAccessoryID faceAccessoryID;
    public HeadAccessoryID headAccessoryID;
    public ExhaustAccessoryID exhaustAccessoryID;
    public MOUNTID mountID;
    public int roleLevel;
    public int mountLevel;
    public float averageSpeed;
    public float rangeSpeed;
    public float fallMeetDistance;
    public float exceedMeetDistance;
    public int playerLevel;
    public int jumpLevel;


	public LevelComputers()
	{
	}
	/// <summary>
	/// Column 0 is skipped, and columns 1 to 15 must all be present. NPC and mount go through
	/// Enum.Parse, while cloth, face, head and exhaust are parsed as integers and cast, so a number
	/// not defined in those enums still becomes a value without error.
	/// </summary>
	public LevelComputers(string str)
	{
		string[] f = str.Split(',');
		npc = (NPCID)System.Enum.Parse(typeof(NPCID), f[1]);
		roleName = f[2];
		clothID = (ClothID)int.Parse(f[3]);
		faceAccessoryID = (FaceAccessoryID)int.Parse(f[4]);
        headAccessoryID = (HeadAccessoryID)int.Parse(f[5]);
        exhaustAccessoryID = (ExhaustAccessoryID)int.Parse(f[6]);
		mountID = (MOUNTID)System.Enum.Parse(typeof(MOUNTID), f[7]);
		roleLevel = int.Parse(f[8]);
		mountLevel = int.Parse(f[9]);
		averageSpeed = float.Parse(f[10]);
		rangeSpeed = float.Parse(f[11]);
		fallMeetDistance = float.Parse(f[12]);
		exceedMeetDistance = float.Parse(f[13]);
		playerLevel = int.Parse(f[14]);
		jumpLevel = int.Parse(f[15]);
	}

}

[System.Serializable]
public class Chance
{
    /// <summary>
    /// Outer list of ChanceNumber entries, each holding its own list of floats.
    /// </summary>
    public List<ChanceNumber> chance;
    public Chance()
    {
        chance = new List<ChanceNumber>();
    }
}

[System.Serializable]
public class ChanceNumber
{
    public List<float> chance;
    public ChanceNumber()
    {
        chance = new List<float>();
    }
}
