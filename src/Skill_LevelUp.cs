using System.Collections.Generic;

/// <summary>
/// 技能升级规则。角色的第 i 个技能（0 起）是 SkillName 中第 (角色ID - 1) * 6 + i + 1 个技能，与比赛中技能图标的编号相同。
/// 技能等级存在角色存档的 level_skill 中，0 表示未解锁；技能等级不能超过角色等级，也不能超过技能表的等级数。
/// </summary>
public class Skill_LevelUp
{
	private static Skill_LevelUp mInstance;

	public static Skill_LevelUp GetInstance()
	{
		if (mInstance == null)
		{
			mInstance = new Skill_LevelUp();
		}
		return mInstance;
	}

	private SkillName GetSkillName(BaseCharacterID id, int index)
	{
		return (SkillName)(((int)id - 1) * RoleAttribute.SkillCount + index + 1);
	}

	private RoleAttribute GetRole(BaseCharacterID id)
	{
		return LoadingSaveData.GetInstance().roleDynamicData[id];
	}

	private List<SkillAttribute> GetLevels(BaseCharacterID id, int index)
	{
		return Singleton<LoadingResources>.Instance.skillData[GetSkillName(id, index)].skilldata;
	}

	/// <summary>
	/// 技能当前等级（0 为未解锁）
	/// </summary>
	public int GetSkillLevel(BaseCharacterID id, int index)
	{
		return GetRole(id).level_skill[index];
	}

	/// <summary>
	/// 技能在当前角色等级下能升到的最高等级
	/// </summary>
	public int GetLimitlevel(BaseCharacterID id, int index)
	{
		return System.Math.Min(GetRole(id).level, GetLevels(id, index).Count);
	}

	/// <summary>
	/// 技能已达到技能表的最高等级
	/// </summary>
	public bool IsMaxLevel(BaseCharacterID id, int index)
	{
		return GetSkillLevel(id, index) >= GetLevels(id, index).Count;
	}

	/// <summary>
	/// 现在能否升级：角色已拥有、角色等级达到技能的解锁等级，且技能等级低于角色等级允许的上限
	/// </summary>
	public bool IsLevelUpEnable(BaseCharacterID id, int index)
	{
		if (index < 0 || index >= RoleAttribute.SkillCount)
		{
			return false;
		}
		RoleAttribute role = GetRole(id);
		if (!role.isUnlock || role.level < UnlockLevel(id, index))
		{
			return false;
		}
		return GetSkillLevel(id, index) < GetLimitlevel(id, index);
	}

	/// <summary>
	/// 当前等级的数据：升到下一级的价格和界面显示的数值。未解锁的技能按 1 级取。
	/// </summary>
	public SkillAttribute GetCurrency(BaseCharacterID id, int index)
	{
		List<SkillAttribute> levels = GetLevels(id, index);
		int level = UnityEngine.Mathf.Clamp(GetSkillLevel(id, index), 1, levels.Count);
		return levels[level - 1];
	}

	/// <summary>
	/// 当前等级界面显示的数值
	/// </summary>
	public string[] GetWord_CurrentData(BaseCharacterID id, int index)
	{
		return GetCurrency(id, index).attribute_ui;
	}

	/// <summary>
	/// 下一等级界面显示的数值（已满级时为当前等级的）
	/// </summary>
	public string[] GetWord_NextData(BaseCharacterID id, int index)
	{
		List<SkillAttribute> levels = GetLevels(id, index);
		int next = UnityEngine.Mathf.Clamp(GetSkillLevel(id, index) + 1, 1, levels.Count);
		return levels[next - 1].attribute_ui;
	}

	/// <summary>
	/// Skill text with the intro filled in: "{0}", "{1}"... in the intro become the current
	/// level's values. The intro is left unbroken: the callers wrap it to their text's width
	/// (Util_zh.TextOfNewline), and a second break by character count would split its lines again.
	/// </summary>
	public SkillStr GetWord(BaseCharacterID id, int index, int lineLength)
	{
		SkillStr source = Singleton<LoadingResources>.Instance.skillIntroduceData[GetSkillName(id, index)];
		SkillStr word = new SkillStr();
		word.skillID = source.skillID;
		word.name = source.name;
		word.property = source.property;
		word.unlockLevel = source.unlockLevel;
		word.AttributeStr = new List<string>(GetWord_CurrentData(id, index));
		string intro = source.intro;
		for (int i = 0; i < word.AttributeStr.Count; i++)
		{
			intro = intro.Replace("{" + i + "}", word.AttributeStr[i]);
		}
		word.intro = intro;
		return word;
	}

	/// <summary>
	/// 技能升一级（付款成功后调用），并上传角色存档
	/// </summary>
	public void OnLevelUp(BaseCharacterID id, int index)
	{
		if (!IsLevelUpEnable(id, index))
		{
			return;
		}
		RoleAttribute role = GetRole(id);
		role.level_skill[index]++;
		MonoSingleton<KBEMgr>.Instance.reqUpdateCharacterInfo((int)id - 1, role.ConvertToSavedDictionary(), role);
	}

	private int UnlockLevel(BaseCharacterID id, int index)
	{
		return int.Parse(Singleton<LoadingResources>.Instance.skillIntroduceData[GetSkillName(id, index)].unlockLevel);
	}
}
