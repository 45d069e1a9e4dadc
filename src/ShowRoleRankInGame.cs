/*
 * Keeps the on-screen race ranking. Once the race is ready, it reads the characters from
 * CharacterMessage, sorts them by world x so the one furthest along comes first, and moves each
 * name label to the screen slot for its rank. Sorting runs every frame once the ranking display is
 * switched on. It skips the places of roles that have finished and passes the main player's
 * one-based rank to TaskShowManager.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ShowRoleRankInGame : MonoBehaviour
{
    private Transform[] roleTrans;                          //所有角色的transform
    private MyRole myRole;                                  //用于初始化roleList
    private List<MyRole> roleList;                          //角色列表
    /// <summary>
    /// InitRank[slot] holds the role index currently drawn in that slot, so a label moves only when
    /// that value changes.
    /// </summary>
    private int[] InitRank;                                 //记录初始状态，进行角色顺序判定
    private myComparer RoleComparer;                        //比较函数
    public Vector3 Offset;                                  //角色名初始偏移
    public Transform[] roleNameTextPos;                     //角色名初始坐标数组  
    public TextMesh[] roleNameTexts;                        //角色名id数组
    private int RoleCount = 4;                              //角色总数
    public bool isShowRankText;                             //判断是否是玩家角色到达终点
    /// <summary>
    /// Number of finished roles at the front of roleList; their order is frozen and only the rest
    /// is sorted.
    /// </summary>
    private int rankIndex;                                  //排序skip值
    private int rankCount;                                  //排序长度
    public int offLineRank = 20;                            //掉线排名值

    int mainRoleIndex;
    private int _mainRoleRank;
    public int mainRoleRank
    {
        get { return _mainRoleRank; }
        // Stores the zero-based slot and passes slot + 1 to TaskShowManager, so slot 0 becomes
        // rank 1.
        set { _mainRoleRank = value; TaskShowManager.instance.mainRoleRank = _mainRoleRank + 1; }
    }

    public static ShowRoleRankInGame instance;

    void Awake() 
    {
        // The most recently awakened instance becomes the shared one.
        instance = this;
    }

    void Start()
    {
        GameManager.intance.ReadyRun += ReadyRun;
    }

    void OnDestroy()
    {
        GameManager.intance.ReadyRun -= ReadyRun;
    }

    void ReadyRun()
    {
        StartCoroutine(InitRole());
    }

    public void RoleOffLine(Transform trans)
    {
        for (int i = 0; i < roleTrans.Length; i++)
        {
            // Relabels the matching role with an offline marker in translucent blue and re-sorts
            // at once.
            if (trans == roleTrans[i])
            {
                roleNameTexts[i].text = roleTrans[i].GetComponent<CharacterAttribute>().playerName+"(离线)";
                roleNameTexts[i].color = new Color(0, 0, 1, 0.6f);
                RoleSort();
            }
        }
    }

    IEnumerator InitRole()
    {
        if (GlobalData.gameModeType == GameModeType.Practice && GlobalData.competitionModeType == CompetitionModeType.OffLine)
        {
            // Offline practice shows a star on the first three rank slots.
            for (int i = 0; i < 3; i++) 
            {
                roleNameTextPos[i].FindChild("Star").gameObject.SetActive(true);
            }
        }
        isShowRankText = false;

        // Waits one frame before reading the character list.
        yield return 1;
        
        RoleCount = CharacterMessage.intance.character.Count;
        roleList = new List<MyRole>();
        roleTrans = new Transform[RoleCount];
        InitRank = new int[RoleCount];
        // rankCount covers every role from rankIndex to the end of the list.
        rankCount = RoleCount - rankIndex;
        for (var i = 0; i < roleTrans.Length; i++)
        {
            roleTrans[i] = CharacterMessage.intance.character[i];
        }

        for (var i = 0; i < roleTrans.Length; i++)
        {
            myRole.roleTrans = roleTrans[i];
            myRole.rankNum = i;
            InitRank[i] = i;
            roleNameTexts[i].text = roleTrans[i].GetComponent<CharacterAttribute>().playerName;

            if (myRole.roleTrans == CharacterAttributeOfMainPlayer.instance.mainPlayer)
            {
                roleNameTexts[i].color = Color.white;
                mainRoleIndex = i;
                // mainRoleIndex stays fixed as the main player's role index, while mainRoleRank
                // follows its slot.
                mainRoleRank = i;
            }

            roleList.Add(myRole);
        }

            RoleComparer = new myComparer();
            RoleSort();

        for (var i = 0; i < roleList.Count; i++)
        {
            // Places every label once after the first sort and records that starting order in
            // InitRank.
            TextMove(roleList[i].rankNum, i);
            InitRank[i] = roleList[i].rankNum;
        }

        yield return new WaitForSeconds(1.0f);
        ShowRankText(true);
    }

    public void ShowRankText(bool isShow)
    {
        // Stopping by name first keeps only one showRankText running at a time.
        StopCoroutine("showRankText");
        StartCoroutine("showRankText",isShow);
    }

    IEnumerator showRankText(bool isShow) 
    {
        if (isShow) 
        {
            isShowRankText = true;
        }else 
        {
            yield return new WaitForSeconds(1f);
        }
    }

    void TextMove(int index, int Value)
    {
        // The label of role index goes to slot Value's anchor plus Offset.
        roleNameTexts[index].transform.position = roleNameTextPos[Value].position + Offset;
    }

    void Update()
    {
        if (isShowRankText)
        {
            RoleSort();
        }
    }

    void RoleSort()
    {
        // Sorts only from rankIndex to the end. With four roles and one finished, slots 1 to 3 are
        // reordered while slot 0 stays.
        roleList.Sort(rankIndex, rankCount, RoleComparer);

        for (var i = 0; i < roleList.Count; i++)
        {
            if (InitRank[i] != roleList[i].rankNum)
            {
                TextMove(roleList[i].rankNum, i);
                InitRank[i] = roleList[i].rankNum;

                // Updates the main role's rank whenever its label moves to a new slot.
                if (mainRoleIndex == InitRank[i])
                {
                    mainRoleRank = i;
                }
            }
        }
    }

    public void RoleArriveFinish()
    {
        // Guide mode never freezes places, and at least one role always stays in the sorted range.
        if (GlobalData.gameModeType != GameModeType.Guide && rankIndex < roleList.Count - 1)
        {
            rankIndex++;
            rankCount = roleList.Count - rankIndex;
        }
    }
}

class myComparer : IComparer<MyRole>
{
    /// <summary>
    /// 对结构排大小序（从大到小返回1，从小到大返回-1）（相同返回0）排序
    /// </summary>
    /// <param name="x"></param>
    /// <param name="y"></param>
    /// <returns></returns>
    public int Compare(MyRole x, MyRole y)
    {
        // Comparing y with x sorts larger x first, so the role furthest right leads.
        return y.roleTrans.position.x.CompareTo(x.roleTrans.position.x);//从前往后
    }
}

class starComparer : IComparer<Transform>
{
    public int Compare(Transform x, Transform y)
    {
        // Orders transforms by ascending local x.
        return x.localPosition.x.CompareTo(y.localPosition.x);
    }
}
