/*
 * Keeps the race roster and works out standings from it. The racer, robot and skill collections
 * are public, so other code fills them; offLine is filled here by OnDisableConnect and keeps a
 * racer out of both ranking paths. GetRank counts the racers ahead of one racer directly.
 * GetRanking builds a whole sorted list, which GetRankTarget and GetBehindTarget read. Both put
 * finishers first and break ties in x by position in character. HandleUnReachDel ends the race
 * when the countdown runs out: it stops every unfinished racer, then calls the game, camera and
 * result code in that order.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 比赛中所有赛车手的登记处：character 是参赛的全部角色，robot 按机器人编号（-dbid-1）存放机器人，
/// skillLibrary 按唯一ID存放场上的技能物体（联网时按这个ID找到命中的技能）。
/// 也负责名次：已冲线的按冲线名次排在前面，其余按跑过的距离（x）排序，掉线的排在最后。
/// </summary>
public class CharacterMessage : MonoBehaviour
{
    public static CharacterMessage intance;

    public List<Transform> character = new List<Transform>();           //所有参赛角色
    public List<Transform> robot = new List<Transform>();               //机器人，下标为 -dbid-1
    public Dictionary<int, GameObject> skillLibrary = new Dictionary<int, GameObject>();  //技能库

    /// <summary>
    /// Only OnDisableConnect adds to this list and nothing here removes an entry, so a racer that
    /// leaves stays out of the rankings for the rest of this object's life.
    /// </summary>
    private List<Transform> offLine = new List<Transform>();            //掉线离开的角色

    void Awake()
    {
        intance = this;
    }

    void OnDestroy()
    {
        // The check stops an older object that is destroyed later from clearing a newer instance
        // that has already taken the static.
        if (intance == this)
        {
            intance = null;
        }
    }

    /// <summary>
    /// 名次（从 1 开始）：已冲线的用冲线名次；其余的排在所有已冲线者之后，按 x 从前往后。
    /// </summary>
    public int GetRank(Transform value)
    {
        // A racer that has crossed the line keeps its finishing rank, so the count below only runs
        // for racers still on the course.
        Character self = value.GetComponent<Character>();
        if (self.rank > 0)
        {
            return self.rank;
        }
        int rank = 1;
        // This is -1 when value is not in character. In that case, every other racer with the same
        // x counts as ahead of it.
        int selfIndex = character.IndexOf(value);
        for (int i = 0; i < character.Count; i++)
        {
            Transform other = character[i];
            if (other == null || other == value || offLine.Contains(other))
            {
                continue;
            }
            // A finisher is ahead of any running racer, whatever its x. Example: two finishers
            // plus one unfinished racer at a larger x give rank 1 + 2 + 1 = 4.
            if (other.GetComponent<Character>().rank > 0)
            {
                rank++;
            }
            else if (other.position.x > value.position.x || (other.position.x == value.position.x && (selfIndex < 0 || i < selfIndex)))
            {
                // Level racers keep the order they joined in, so no two share a place.
                rank++;
            }
        }
        return rank;
    }

    /// <summary>
    /// 第 index 名（从 0 开始）的角色，没有这么多人时返回 null。
    /// </summary>
    public Transform GetRankTarget(int index)
    {
        // The full list puts finishers first, so index 0 is the winner once anyone has finished.
        List<Transform> ranking = GetRanking(false);
        if (index < 0 || index >= ranking.Count)
        {
            return null;
        }
        return ranking[index];
    }

    /// <summary>
    /// 还在比赛中的角色里，排在 value 前面第 num 位的那个（value 的追击目标）；value 已经领先时返回 null。
    /// </summary>
    public Transform GetBehindTarget(Transform value, int num)
    {
        List<Transform> ranking = GetRanking(true);
        int index = ranking.IndexOf(value);
        if (index < 0)
        {
            // The caster has finished or left: aim at the last racer still running.
            index = ranking.Count;
        }
        // Example: with value at index 2, num 1 returns ranking[1], while num 3 gives -1 and
        // returns null. A caster missing from a list of 4 gets index 4, so num 1 returns
        // ranking[3].
        int target = index - num;
        if (target < 0 || target >= ranking.Count)
        {
            return null;
        }
        return ranking[target];
    }

    /// <summary>
    /// 远端玩家掉线离开：记下它，名次排到最后，名字标为离线。
    /// </summary>
    public void OnDisableConnect(Transform value)
    {
        // The duplicate check keeps one entry per racer when a disconnect is reported more than
        // once. The rank display is still told every time.
        if (!offLine.Contains(value))
        {
            offLine.Add(value);
        }
        ShowRoleRankInGame.instance.RoleOffLine(value);
    }

    /// <summary>
    /// 第一名冲线后开始比赛结束倒计时。
    /// </summary>
    public void StartGameEndCountDown()
    {
        StatResultManager.instance.ShowCountDown();
    }

    /// <summary>
    /// 倒计时结束还有人没到终点：没到的角色全部停下，强制结束比赛并展示结果。
    /// </summary>
    public void HandleUnReachDel()
    {
        // Only the main player's camera is forced to the end, and only when that player had not
        // finished.
        bool mainUnreached = false;
        for (int i = 0; i < character.Count; i++)
        {
            if (character[i] == null)
            {
                continue;
            }
            Character racer = character[i].GetComponent<Character>();
            if (!racer.isEndRace)
            {
                if (character[i] == CharacterAttributeOfMainPlayer.instance.mainPlayer)
                {
                    mainUnreached = true;
                }
                racer.StopRace();
            }
        }
        // Racers are stopped before the game-end handler runs, and the PvP result is triggered
        // last, after the camera move.
        GameManager.intance.OnForceToEnd();
        if (mainUnreached)
        {
            CameraMove_zh.Instance.ForceToEnd();
        }
        StatResultManager.TriggerOnPVPStateResult();
    }

    /// <summary>
    /// 按比赛编号找角色（联网时为座位号），找不到返回 null。
    /// </summary>
    public Transform GetCharacterByID(int characterID)
    {
        for (int i = 0; i < character.Count; i++)
        {
            if (character[i] == null)
            {
                continue;
            }
            // Returns the first match in list order, skipping null slots.
            if (character[i].GetComponent<CharacterAttribute>().characterID == characterID)
            {
                return character[i];
            }
        }
        return null;
    }

    /// <summary>
    /// 当前排名：已冲线的按名次在前，其余按 x 从前往后；onlyRunning 时只算还在比赛中的角色。
    /// </summary>
    private List<Transform> GetRanking(bool onlyRunning)
    {
        List<Transform> finished = new List<Transform>();
        List<Transform> running = new List<Transform>();
        for (int i = 0; i < character.Count; i++)
        {
            Transform t = character[i];
            // Disconnected and inactive racers are left out entirely, so indices in the returned
            // list are not indices into character.
            if (t == null || offLine.Contains(t) || !t.gameObject.activeInHierarchy)
            {
                continue;
            }
            Character racer = t.GetComponent<Character>();
            // A racer with isEndRace but no rank also counts as finished, and CompareFinish sorts
            // such racers after every ranked one.
            if (racer.rank > 0 || racer.isEndRace)
            {
                if (!onlyRunning)
                {
                    finished.Add(t);
                }
            }
            else
            {
                running.Add(t);
            }
        }
        finished.Sort(CompareFinish);
        // List.Sort is not stable: level racers are put back in the order they joined.
        running.Sort((a, b) =>
        {
            int result = CompareDistance(a, b);
            // IndexOf is a linear scan, so each tie costs one pass over character per side.
            return result != 0 ? result : character.IndexOf(a).CompareTo(character.IndexOf(b));
        });
        finished.AddRange(running);
        return finished;
    }

    private static int CompareFinish(Transform a, Transform b)
    {
        int ra = a.GetComponent<Character>().rank;
        int rb = b.GetComponent<Character>().rank;
        // A missing rank becomes int.MaxValue so it sorts last. A tie, such as two unranked
        // finishers, falls back to distance.
        if (ra <= 0) ra = int.MaxValue;
        if (rb <= 0) rb = int.MaxValue;
        int result = ra.CompareTo(rb);
        return result != 0 ? result : CompareDistance(a, b);
    }

    private static int CompareDistance(Transform a, Transform b)
    {
        // The arguments are swapped so a larger x sorts first, which gives descending order.
        // Example: x 10 and x 4 compare as -1, so the racer at x 10 comes first.
        return b.position.x.CompareTo(a.position.x);
    }
}
