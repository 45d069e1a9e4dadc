/*
 * Keeps the main player's race statistics and acts as the race's kill-event hub. Awake stores the
 * single instance, and the static OnCharacterDeath reads it, so an instance must exist before any
 * death is reported. Twice a second, Update checks the main player's rank through
 * CharacterMessage. It fires MainPlayerBetter on reaching first place and MainPlayerRestore on
 * losing it, and it ends a kill streak once the kills in the last 10 s fall below 3. A hit that
 * does not kill is stored in lastHit, so a death without a killer within 3 s is credited to
 * whoever caused that hit. RaceFinished hands the counters to StatResultManager.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 主角的比赛数据：主角是谁、收集的星星、名次、击杀/死亡/技能/宠物次数，冲线时把战绩交给 StatResultManager。
/// 也是比赛里击杀事件的发布处：任何角色被击杀都会发出 KillEvent，
/// 主角领先、连续击杀、恢复常态时分别发出 MainPlayerBetter / MainPlayerKillMuch / MainPlayerRestore，供电脑对手调整难度。
/// </summary>
public class CharacterAttributeOfMainPlayer : MonoBehaviour
{
    /// <summary>
    /// The last Awake to run overwrites this. OnCharacterDeath reads it without a null check.
    /// </summary>
    public static CharacterAttributeOfMainPlayer instance;

    public delegate void KillDelegate(Transform killer, Transform deather);
    public delegate void MainPlayerEvent();

    /// <summary>
    /// 击杀：killer 击杀了 deather（killer 为 null 的死亡不发）。
    /// </summary>
    public static event KillDelegate KillEvent;
    /// <summary>
    /// 主角跑到第一名。
    /// </summary>
    public static event MainPlayerEvent MainPlayerBetter;
    /// <summary>
    /// 主角短时间内击杀多人。
    /// </summary>
    public static event MainPlayerEvent MainPlayerKillMuch;
    /// <summary>
    /// 主角失去领先或死亡，恢复常态。
    /// </summary>
    public static event MainPlayerEvent MainPlayerRestore;

    public Transform mainPlayer;    //主角
    public int starGet;             //宠物能量星星总数（含击杀奖励）
    public int getStar;             //拾取的星星数
    public int rank;                //冲线名次
    public bool mRunFinish;         //联网比赛已冲线

    /// <summary>
    /// 召唤宠物需要的星星数（由主角的角色等级决定，新手引导为 45）。
    /// </summary>
    public int starMountNeed
    {
        // Reads mountStarNeed again on each access, so it reflects the last Init of the main
        // player's CharacterAttribute. mainPlayer must already be assigned.
        get { return mainPlayer.GetComponent<CharacterAttribute>().mountStarNeed; }
    }

    /// <summary>
    /// A hit that does not kill (a tie, a slow) is remembered this long, so a death soon after is
    /// credited to the one who caused it.
    /// </summary>
    private const float AssistTime = 3f;
    /// <summary>
    /// MainPlayerKillMuch fires at this many kills within KillMuchTime seconds.
    /// </summary>
    private const int KillMuchCount = 3;
    private const float KillMuchTime = 10f;
    /// <summary>
    /// Rank and streak are checked every 0.5 s rather than every frame.
    /// </summary>
    private const float RankCheckTime = 0.5f;

    private int killNum;        //击杀数
    private int deathNum;       //死亡数
    private int skillCount;     //释放技能次数
    private int mountCount;     //召唤宠物次数
    /// <summary>
    /// Time.time of each main-player kill, trimmed to those within the last KillMuchTime seconds.
    /// </summary>
    private List<float> killTimes = new List<float>();
    /// <summary>
    /// Maps each target to the racer who last hit it without killing it, together with the time of
    /// that hit.
    /// </summary>
    private Dictionary<Transform, KeyValuePair<Transform, float>> lastHit = new Dictionary<Transform, KeyValuePair<Transform, float>>();
    /// <summary>
    /// isLeading and isKillMuch make each event fire once per change of state rather than on every
    /// check.
    /// </summary>
    private bool isLeading;
    private bool isKillMuch;
    private float rankCheckTimer;

    void Awake()
    {
        instance = this;
    }

    void Update()
    {
        rankCheckTimer += Time.deltaTime;
        if (rankCheckTimer < RankCheckTime)
        {
            return;
        }
        rankCheckTimer = 0f;
        Character main = mainPlayer.GetComponent<Character>();
        // Nothing happens when mainPlayer has no Character, the race is over, or there are fewer
        // than two racers.
        if (main == null || main.isEndRace || CharacterMessage.intance.character.Count < 2)
        {
            return;
        }
        // First place does not count while the main player is still in ReadyState.
        bool leading = CharacterMessage.intance.GetRank(mainPlayer) == 1 && main.currentState != StateName.ReadyState;
        if (leading && !isLeading)
        {
            isLeading = true;
            if (MainPlayerBetter != null)
            {
                MainPlayerBetter();
            }
        }
        else if (!leading && isLeading)
        {
            isLeading = false;
            Restore();
        }
        // A streak ends only when old kills age out, and this is checked on the same 0.5 s beat.
        // With kills at 0, 4 and 8 s, the check just after 10 s drops the first kill, leaving two,
        // so Restore fires.
        if (isKillMuch)
        {
            RemoveOldKills();
            if (killTimes.Count < KillMuchCount)
            {
                isKillMuch = false;
                Restore();
            }
        }
    }

    /// <summary>
    /// 比赛道具计数：type 0 为释放技能，1 为召唤宠物，value 为技能编号（宠物为 0）。
    /// </summary>
    public void GamePropEvent(int type, int value)
    {
        // Type values other than 0 and 1 are ignored.
        if (type == 0)
        {
            skillCount++;
        }
        else if (type == 1)
        {
            mountCount++;
        }
    }

    public void MainDeathEvent()
    {
        deathNum++;
        // Dying wipes the streak history and ends both leading and streak states with a single
        // Restore.
        killTimes.Clear();
        if (isLeading || isKillMuch)
        {
            isLeading = false;
            isKillMuch = false;
            Restore();
        }
    }

    /// <summary>
    /// 没有致死的命中（缠住、减速）：记下是谁造成的，目标随后死亡时算作他的击杀。
    /// </summary>
    public void TriggerNonKillEvent(Transform killer, Transform target)
    {
        // Missing or self-inflicted hits are ignored. A newer hit on the same target replaces the
        // older one.
        if (killer == null || target == null || killer == target)
        {
            return;
        }
        lastHit[target] = new KeyValuePair<Transform, float>(killer, Time.time);
    }

    /// <summary>
    /// 有角色死亡：找出击杀者（直接击杀者，或刚刚命中过它的人），发出击杀事件并计入主角的战绩。
    /// </summary>
    public static void OnCharacterDeath(Transform killer, Transform deather)
    {
        CharacterAttributeOfMainPlayer self = instance;
        KeyValuePair<Transform, float> hit;
        // A stored hit is used only when the death has no other killer or was self-caused, the
        // hitter still exists, and the hit is at most 3 s old. A hit at 10.0 is credited for a
        // death at 12.5 but not at 13.5.
        if ((killer == null || killer == deather) && self.lastHit.TryGetValue(deather, out hit) && hit.Key != null && Time.time - hit.Value <= AssistTime)
        {
            killer = hit.Key;
        }
        // The record is removed either way, so an old hit cannot credit a later death.
        self.lastHit.Remove(deather);
        if (killer == null || killer == deather)
        {
            return;
        }
        // Only the main player's kills count toward its statistics. KillEvent still fires for
        // every credited kill.
        if (killer == self.mainPlayer)
        {
            self.MainKill();
        }
        if (KillEvent != null)
        {
            KillEvent(killer, deather);
        }
    }

    /// <summary>
    /// 主角冲线：把名次和战绩交给结算。
    /// </summary>
    public void RaceFinished(int finishRank, float time)
    {
        rank = finishRank;
        // Reports getStar, the stars picked up, not starGet.
        StatResultManager.instance.SetResult(finishRank, getStar, killNum, deathNum, time, skillCount, mountCount);
    }

    private void MainKill()
    {
        killNum++;
        killTimes.Add(Time.time);
        RemoveOldKills();
        // With kills at 1, 5 and 9 s, the third kill reaches 3 and fires MainPlayerKillMuch once.
        // Further kills do not fire it again until the streak has ended.
        if (killTimes.Count >= KillMuchCount && !isKillMuch)
        {
            isKillMuch = true;
            if (MainPlayerKillMuch != null)
            {
                MainPlayerKillMuch();
            }
        }
    }

    private void RemoveOldKills()
    {
        // Removes only kills strictly older than 10 s. A kill exactly 10 s old still counts.
        killTimes.RemoveAll(t => Time.time - t > KillMuchTime);
    }

    private void Restore()
    {
        if (MainPlayerRestore != null)
        {
            MainPlayerRestore();
        }
    }
}
