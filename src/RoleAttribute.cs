using System;
using System.Collections.Generic;

/// <summary>
/// 角色动态数据（存档）：等级、技能等级、解锁、出战和当前装扮。
/// 存档串是 ConvertToSavedDictionary 生成的 JSON 对象，例如
/// {"baseCharacterID":1,"level":3,"level_skill":[2,2,1,1,0,0],"isUnlock":true,"isBattle":true,
///  "currentCloth":1,"currentHead":1,"currentFace":1,"currentExhaust":0,"currentMount":0}
/// 枚举按数值保存。服务器原样保存并在登录时随 onCharacterList 发回。
/// </summary>
public class RoleAttribute
{
	public const int SkillCount = 6;

	public BaseCharacterID baseCharacterID;

	/// <summary>
	/// 角色等级，从1开始
	/// </summary>
	public int level = 1;

	/// <summary>
	/// 每个技能的等级，0 表示技能尚未解锁
	/// </summary>
	public List<int> level_skill;

	/// <summary>
	/// 是否已拥有
	/// </summary>
	public bool isUnlock;

	/// <summary>
	/// 是否为出战角色
	/// </summary>
	public bool isBattle;

	public ClothID currentCloth;
	public HeadAccessoryID currentHead;
	public FaceAccessoryID currentFace;
	public ExhaustAccessoryID currentExhaust;

	/// <summary>
	/// 当前坐骑（坐骑列表的序号）
	/// </summary>
	public int currentMount;

	public RoleAttribute()
	{
		level_skill = new List<int>();
	}

	/// <summary>
	/// Copies every value; the skill list is copied too, so changing the copy leaves the original
	/// unchanged.
	/// </summary>
	public RoleAttribute(RoleAttribute other)
	{
		level_skill = new List<int>();
		CopyFrom(other);
	}

	/// <summary>
	/// Reads a save string made by ConvertToSavedDictionary.
	/// </summary>
	public RoleAttribute(string info)
	{
		Dictionary<string, object> dic = (Dictionary<string, object>)MiniJSON.Json.Deserialize(info);
		baseCharacterID = (BaseCharacterID)Convert.ToInt32(dic["baseCharacterID"]);
		level = Convert.ToInt32(dic["level"]);
		isUnlock = (bool)dic["isUnlock"];
		isBattle = (bool)dic["isBattle"];
		currentCloth = (ClothID)Convert.ToInt32(dic["currentCloth"]);
		currentHead = (HeadAccessoryID)Convert.ToInt32(dic["currentHead"]);
		currentFace = (FaceAccessoryID)Convert.ToInt32(dic["currentFace"]);
		currentExhaust = (ExhaustAccessoryID)Convert.ToInt32(dic["currentExhaust"]);
		currentMount = Convert.ToInt32(dic["currentMount"]);
		level_skill = LoadingSaveData.ReadIntList(dic, "level_skill");
	}

	/// <summary>
	/// 转成存档串（JSON 对象文本），上传服务器时用
	/// </summary>
	public string ConvertToSavedDictionary()
	{
		Dictionary<string, object> dic = new Dictionary<string, object>();
		dic["baseCharacterID"] = (int)baseCharacterID;
		dic["level"] = level;
		dic["level_skill"] = new List<int>(level_skill);
		dic["isUnlock"] = isUnlock;
		dic["isBattle"] = isBattle;
		dic["currentCloth"] = (int)currentCloth;
		dic["currentHead"] = (int)currentHead;
		dic["currentFace"] = (int)currentFace;
		dic["currentExhaust"] = (int)currentExhaust;
		dic["currentMount"] = currentMount;
		return MiniJSON.Json.Serialize(dic);
	}

	/// <summary>
	/// Overwrites this object with other's values, keeping this object (and its skill list) so
	/// holders of a reference see the new data.
	/// </summary>
	public void CopyFrom(RoleAttribute other)
	{
		baseCharacterID = other.baseCharacterID;
		level = other.level;
		isUnlock = other.isUnlock;
		isBattle = other.isBattle;
		currentCloth = other.currentCloth;
		currentHead = other.currentHead;
		currentFace = other.currentFace;
		currentExhaust = other.currentExhaust;
		currentMount = other.currentMount;
		if (!ReferenceEquals(level_skill, other.level_skill))
		{
			level_skill.Clear();
			level_skill.AddRange(other.level_skill);
		}
	}
}
