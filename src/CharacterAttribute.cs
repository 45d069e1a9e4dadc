/*
 * Holds a racer's identity, looks, levels and costume bonuses, which the spawning code fills in
 * before calling Init. Init reads the role's level row and the pet's level row from the
 * LoadingResources singleton, combines their perks with the costume bonuses and the base
 * constants, and stores the resulting speed, revive, invincibility and pet-star values. It then
 * writes the run speed onto the required Character component and updates the name shown above the
 * head. Awake must run before Init because Init uses the Character component cached there.
 * GetSkillChance uses skillLevels and the costume bonuses to draw a weighted random skill number.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 赛车手的属性：身份（角色、编号、数据库ID、座位）、外观、等级、技能等级、宠物和装扮加成。
/// 生成角色的一方先填好这些字段，再调用 Init 按角色等级表算出速度、复活和无敌时间等比赛数值。
/// </summary>
[RequireComponent(typeof(Character))]
public class CharacterAttribute : MonoBehaviour
{
    #region 身份
    public BaseCharacterID roleID;                  //角色，电脑对手为 none
    public NPCID npc;                               //电脑对手的形象
    public int characterID;                         //比赛编号：单机时主角为 1，联网时为座位号
    public long dbid;                               //数据库ID，机器人为负数
    public int meplot;                              //联网比赛的座位号
    public string playerName = string.Empty;        //玩家名字
    public int playerLevel;                         //玩家等级
    #endregion

    #region 外观
    public ClothID clothID;                         //衣服
    public FaceAccessoryID faceAccessoryID;         //脸部装扮
    public HeadAccessoryID headAccessoryID;         //帽子
    public ExhaustAccessoryID exhaustAccessoryID;   //排气孔特效
    #endregion

    #region 等级与技能
    public int roleLevel;                           //角色等级
    public List<int> skillLevels;                   //技能等级，下标 i 为第 i+1 个技能，0 表示未解锁
    public MOUNTID mountID;                         //宠物
    public int mountLevel;                          //宠物等级
    public int mountSkillLevel;                     //宠物技能等级
    /// <summary>
    /// Init resets this to null and rebuilds it on every call, so it stays null when there is no
    /// pet, the pet level is zero or below, or the pet has no level rows.
    /// </summary>
    public MountBean mountBean;                     //宠物当前等级的数据，Init 里按宠物等级取得
    #endregion

    #region 装扮加成（TemporaryData.plus）
    public float attackSkill;                       //攻击类技能出现几率加成
    public float accerateSkill;                     //加速类技能出现几率加成
    public float decelerateSkill;                   //减速类技能出现几率加成
    public float dlbouns;                           //减速抵抗加成
    public float rtbouns;                           //复活时间缩短（秒）
    public float ptbouns;                           //无敌时间延长（秒）
    #endregion

    /// <summary>
    /// 平地跑速（单位/秒），Init 按角色等级表的 velocityFront 算出。
    /// </summary>
    public float velocity;

    /// <summary>
    /// Race values every racer starts from; a role's level row adds its own perks to them (a value of
    /// -1 in the row means the role has no such perk).
    /// </summary>
    private const float BaseVelocity = 5f;              //平地跑速
    /// <summary>
    /// Used only when the level row gives no top speed. For example, the base velocity of 5 gives a
    /// top speed of 8.
    /// </summary>
    private const float MaxVelocityRate = 1.6f;         //没有最高速度时，最高速度为跑速的倍数
    private const float BaseReviveTime = 3f;            //死亡到复活的时间
    /// <summary>
    /// This is the floor for reviveTime, however large the role cut and costume cut are together.
    /// </summary>
    private const float MinReviveTime = 0.5f;
    private const float BaseInvincibleTime = 2f;        //复活后的无敌时间
    private const int BaseMountStarNeed = 100;          //没有宠物数据时召唤宠物需要的星星（宠物能量星满格为 100）
    /// <summary>
    /// Stars needed for the pet in the tutorial, where the energy star holds 45.
    /// </summary>
    private const int GuideMountStarNeed = 45;
    /// <summary>
    /// Every role has six skills in a row in SkillName.
    /// </summary>
    private const int SkillsPerRole = 6;

    public float maxVelocity;           //加速后的最高速度
    public float decAvoidVelocity;      //减速抵抗，0~1
    public float invincibleTime;        //复活后的无敌时间
    public float reviveTime;            //死亡到复活的时间
    public int mountStarNeed;           //召唤宠物需要的星星数

    /// <summary>
    /// Cached in Awake. Init writes the computed run speed into it.
    /// </summary>
    private Character character;

    void Awake()
    {
        character = GetComponent<Character>();
    }

    /// <summary>
    /// 初始化：按角色和等级取出比赛数值，设置跑速、名字显示和宠物数据。
    /// </summary>
    public void Init()
    {
        velocity = BaseVelocity;
        maxVelocity = 0f;
        float decAvoidPercent = 0f;
        float invincibleBonus = 0f;
        float starEnergyPercent = 0f;
        float reviveCut = 0f;
        if (roleID != BaseCharacterID.none)
        {
            IList roleData = Singleton<LoadingResources>.Instance.roleSaveData[roleID].roleData;
            // Clamps the level into 1..Count and shifts it to a zero-based index. A level of 0 or
            // below uses the first row, and a level past the table uses the last row.
            int row = Mathf.Clamp(roleLevel, 1, Mathf.Max(1, roleData.Count)) - 1;
            RoleDataManager data = Singleton<LoadingResources>.Instance.roleSaveData[roleID].roleData[row];
            // A velocityFront of zero or below keeps BaseVelocity, which is 5.
            if (data.velocityFront > 0f)
            {
                velocity = data.velocityFront;
            }
            // Each perk goes through Perk, so a -1 (meaning the role lacks that perk) adds
            // nothing.
            maxVelocity = Perk(data.maxVelocityFront);
            decAvoidPercent = Perk(data.decAvoidVelocityPlus);
            invincibleBonus = Perk(data.invincibleTime);
            starEnergyPercent = Perk(data.mountStarNeed);
            reviveCut = Perk(data.reviveTime);
        }
        // A row top speed is raised to at least the run speed. Without one, the top speed is 1.6
        // times the run speed: velocity 6 gives 9.6. Without a role it is 5 × 1.6 = 8.
        maxVelocity = maxVelocity > 0f ? Mathf.Max(maxVelocity, velocity) : velocity * MaxVelocityRate;
        // 角色特长加上装扮加成（减速减免为百分比，时间为秒）
        decAvoidVelocity = Mathf.Clamp01((decAvoidPercent + dlbouns) / 100f);
        // The resistance above turns percents into 0..1: 20 + 10 gives 0.3, and totals past 100
        // give 1. Invincibility is 2 s plus the bonuses, so a bonus of 1 plus 0.5 gives 3.5, and a
        // negative total floors at 0.
        invincibleTime = Mathf.Max(0f, BaseInvincibleTime + invincibleBonus + ptbouns);
        // For example, 3 − 1 − 0.5 = 1.5 s. Cuts totalling 2.5 or more all end at the 0.5 s floor.
        reviveTime = Mathf.Max(MinReviveTime, BaseReviveTime - reviveCut - rtbouns);
        mountBean = null;
        if (mountID != MOUNTID.Null && mountLevel > 0)
        {
            IList mountLevels = Singleton<LoadingResources>.Instance.mountSaveData[mountID].mountLevel;
            if (mountLevels.Count > 0)
            {
                // Uses the same clamp-and-shift as the role row, so a pet level beyond the table
                // uses the top row.
                int row = Mathf.Clamp(mountLevel, 1, mountLevels.Count) - 1;
                mountBean = new MountBean(Singleton<LoadingResources>.Instance.mountSaveData[mountID].mountLevel[row]);
            }
        }

        // Tutorial mode fixes the need at 45 and ignores both the pet data and the role's star
        // perk.
        if (GlobalData.gameModeType == GameModeType.Guide)
        {
            mountStarNeed = GuideMountStarNeed;
        }
        else
        {
            // 宠物需要的星星，星星能量加成：每颗星星的能量多出这个百分比，需要的星星相应减少
            int starNeed = mountBean != null && mountBean.starNeed > 0 ? mountBean.starNeed : BaseMountStarNeed;
            // Each star carries extra energy, so fewer stars are needed. For example, 100 stars
            // with a 25 percent perk gives 100/1.25 = 80. Max(1) keeps the need at least one star.
            mountStarNeed = Mathf.Max(1, Mathf.RoundToInt(starNeed / (1f + starEnergyPercent / 100f)));
        }

        // Only the run speed is pushed to Character. maxVelocity and the other results stay in
        // public fields here for other code to read.
        character.characterConstantVelocity = velocity;
        ShowName();
    }

    /// <summary>
    /// 拾取道具箱时随机一个技能编号（1~6）：只在已解锁、能释放的技能里抽，
    /// 攻击、加速、减速类技能分别按装扮加成提高权重。没有可用技能时返回 0。
    /// </summary>
    public int GetSkillChance()
    {
        List<int> skillIDs = new List<int>();
        List<float> weights = new List<float>();
        float total = 0f;
        SkillType type = SkillType.GetInstance();
        // Skill numbers run 1 to 6. Index id−1 in skillLevels holds the level of skill id.
        for (int id = 1; id <= SkillsPerRole; id++)
        {
            // A null skillLevels treats all six skills as unlocked. A list that is too short, or a
            // level of zero or below, skips that skill.
            if (skillLevels != null && (skillLevels.Count < id || skillLevels[id - 1] <= 0))
            {
                continue;
            }
            SkillName name;
            // The skill must map to a SkillName for this role and be releasable right now, or it
            // stays out of the draw.
            if (!Character.TryGetSkillName(roleID, id, out name) || !Character.CanRelease(name))
            {
                continue;
            }
            // Weights start at 1, and each category the skill belongs to adds its bonus percent
            // divided by 100. A 50 attack bonus gives 1.5. A skill in several categories collects
            // every matching bonus.
            float weight = 1f;
            if (type.attackSkill.Contains(name))
            {
                weight += attackSkill / 100f;
            }
            if (type.accerateSkill.Contains(name))
            {
                weight += accerateSkill / 100f;
            }
            if (type.decelerateSkill.Contains(name))
            {
                weight += decelerateSkill / 100f;
            }
            // Negative bonuses could push a weight to zero or below. The 0.01 floor keeps every
            // listed skill drawable and keeps the total positive.
            weight = Mathf.Max(0.01f, weight);
            skillIDs.Add(id);
            weights.Add(weight);
            total += weight;
        }
        if (skillIDs.Count == 0)
        {
            return 0;
        }
        // Walks the running total of weights. For weights 1 and 1.5 (total 2.5), a pick of 1.2
        // leaves 0.2 after the first skill and −1.3 after the second, so the second id is
        // returned.
        float pick = Random.value * total;
        for (int i = 0; i < skillIDs.Count; i++)
        {
            pick -= weights[i];
            if (pick < 0f)
            {
                return skillIDs[i];
            }
        }
        // Reached only if pick never drops below zero, for example when Random.value is exactly 1.
        // The last listed skill is returned then.
        return skillIDs[skillIDs.Count - 1];
    }

    /// <summary>
    /// A perk of -1 (the role does not have it) counts as none.
    /// </summary>
    private static float Perk(float value)
    {
        // A stored value of 0 also counts as no perk.
        return value > 0f ? value : 0f;
    }

    /// <summary>
    /// 头顶名字：People/DisplayName 上的文字组件显示玩家名字。
    /// </summary>
    private void ShowName()
    {
        // Expects a People child with a DisplayName child that has a TextMesh. A tk2dTextMesh
        // there is updated too, and Commit makes it rebuild with the new text.
        Transform display = transform.FindChild("People").FindChild("DisplayName");
        display.GetComponent<TextMesh>().text = playerName;
        tk2dTextMesh tk2dText = display.GetComponent<tk2dTextMesh>();
        if (tk2dText != null)
        {
            tk2dText.text = playerName;
            tk2dText.Commit();
        }
    }
}
