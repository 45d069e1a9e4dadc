/*
 * Every table property builds its dictionary on first read and caches it in its private field, so
 * a file is parsed once and later reads return the same object. Loading runs through ReadLines,
 * which drops comment lines and carriage returns, and then either ReadRows for single tables or
 * ReadBlocks for tables split by blank lines. Single tables key each row by an id its constructor
 * reads; level tables group rows per id into ordered lists and only log rows that arrive out of
 * order.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 配表数据：每张表在第一次读取时从 Resources/Data 下的文本表载入。
/// 文本表约定：以 "//" 开头的行是注释；单表的第一行是列名，之后每行一条数据；
/// 分块的表（关卡、每日任务、技能）用空行分块，每块交给对应的解析构造函数，块头由它们自己跳过。
/// 文字列里不能有半角逗号和分号。
/// </summary>
public class LoadingResources : Singleton<LoadingResources>
{
	private Dictionary<int, AccountLevelData> _accountLevelData;
	private Dictionary<LevelModeDifficultyType, List<CheckPointData>> _checkPoint;
	private Dictionary<HeadAccessoryID, CostumeHeadData> _costumeHeadData;
	private Dictionary<FaceAccessoryID, CostumeFaceData> _costumeFaceData;
	private Dictionary<ExhaustAccessoryID, CostumeExhaustData> _costumeExhaustData;
	private Dictionary<int, Daily> _dailyTaskData;
	private Dictionary<int, List<GrowthTaskData>> _growthTaskData;
	private Dictionary<MOUNTID, MountInfo> _mountInfoData;
	private Dictionary<MOUNTID, MountSaveData> _mountSaveData;
	private Dictionary<BaseCharacterID, RoleSaveData> _roleSaveData;
	private Dictionary<SkillName, SkillData> _skillData;
	private Dictionary<SkillName, SkillStr> _skillIntroduceData;

	public LoadingResources()
	{
	}

	#region 配表
	/// <summary>
	/// 账号等级表，键为账号等级
	/// </summary>
	public Dictionary<int, AccountLevelData> accountLevelData
	{
		get
		{
			if (_accountLevelData == null)
			{
				_accountLevelData = new Dictionary<int, AccountLevelData>();
				foreach (string row in ReadRows("Data/AccountLevel"))
				{
					AccountLevelData data = new AccountLevelData(row);
					// The indexer, not Add, is used, so a repeated key replaces the earlier row
					// instead of throwing; the other single tables work the same way.
					_accountLevelData[data.level] = data;
				}
			}
			return _accountLevelData;
		}
	}

	/// <summary>
	/// 关卡表：每种难度一串关卡，按 GlobalData.levelIndex 取
	/// </summary>
	public Dictionary<LevelModeDifficultyType, List<CheckPointData>> checkPoint
	{
		get
		{
			if (_checkPoint == null)
			{
				_checkPoint = new Dictionary<LevelModeDifficultyType, List<CheckPointData>>();
				foreach (LevelModeDifficultyType type in Enum.GetValues(typeof(LevelModeDifficultyType)))
				{
					// Every difficulty gets a list up front, so a difficulty with no blocks yields
					// an empty list rather than a missing key.
					_checkPoint[type] = new List<CheckPointData>();
				}
				// A block is the level row followed by one row per computer rival; the level row
				// doubles as the header line CheckPointData skips in the rival rows.
				foreach (string[] block in ReadBlocks("Data/CheckPoint"))
				{
					// The difficulty is the first field of the block's first line; Enum.Parse
					// throws on a name the enum does not define.
					LevelModeDifficultyType type = (LevelModeDifficultyType)Enum.Parse(typeof(LevelModeDifficultyType), block[0].Split(',')[0]);
					// Blocks are appended in file order, so a level's position in its difficulty
					// list is its order among that difficulty's blocks.
					_checkPoint[type].Add(new CheckPointData(block[0], block));
				}
			}
			return _checkPoint;
		}
	}

	public Dictionary<HeadAccessoryID, CostumeHeadData> costumeHeadData
	{
		get
		{
			if (_costumeHeadData == null)
			{
				_costumeHeadData = new Dictionary<HeadAccessoryID, CostumeHeadData>();
				foreach (string row in ReadRows("Data/CostumeHead"))
				{
					CostumeHeadData data = new CostumeHeadData(row);
					_costumeHeadData[data.headAccessoryID] = data;
				}
			}
			return _costumeHeadData;
		}
	}

	public Dictionary<FaceAccessoryID, CostumeFaceData> costumeFaceData
	{
		get
		{
			if (_costumeFaceData == null)
			{
				_costumeFaceData = new Dictionary<FaceAccessoryID, CostumeFaceData>();
				foreach (string row in ReadRows("Data/CostumeFace"))
				{
					CostumeFaceData data = new CostumeFaceData(row);
					_costumeFaceData[data.faceAccessoryID] = data;
				}
			}
			return _costumeFaceData;
		}
	}

	/// <summary>
	/// The exhaust rows read their start position through KBEMgr.tomato, so this table is first
	/// read after KBEMgr.Setup has run.
	/// </summary>
	public Dictionary<ExhaustAccessoryID, CostumeExhaustData> costumeExhaustData
	{
		get
		{
			if (_costumeExhaustData == null)
			{
				_costumeExhaustData = new Dictionary<ExhaustAccessoryID, CostumeExhaustData>();
				foreach (string row in ReadRows("Data/CostumeExhaust"))
				{
					CostumeExhaustData data = new CostumeExhaustData(row);
					_costumeExhaustData[data.exhaustAccessoryID] = data;
				}
			}
			return _costumeExhaustData;
		}
	}

	/// <summary>
	/// 每日任务表：键为任务类型 0..n-1，每种类型若干个任务，每天每类随机一个。最后一类是活跃宝箱。
	/// </summary>
	public Dictionary<int, Daily> dailyTaskData
	{
		get
		{
			if (_dailyTaskData == null)
			{
				_dailyTaskData = new Dictionary<int, Daily>();
				// The block's first line is "type,name"; Daily skips it and reads the task rows.
				foreach (string[] block in ReadBlocks("Data/DailyTask"))
				{
					// A repeated type number replaces the earlier block.
					_dailyTaskData[int.Parse(block[0].Split(',')[0])] = new Daily(block);
				}
			}
			return _dailyTaskData;
		}
	}

	/// <summary>
	/// 成长任务表：键为成长任务类型（GrowThTaskType 的值），值为按顺序的各阶段
	/// </summary>
	public Dictionary<int, List<GrowthTaskData>> growthTaskData
	{
		get
		{
			if (_growthTaskData == null)
			{
				_growthTaskData = new Dictionary<int, List<GrowthTaskData>>();
				foreach (string row in ReadRows("Data/GrowthTask"))
				{
					string[] strs = row.Split(',');
					// The name is parsed to the enum and stored by its numeric value, so lookups
					// use the number, not the text.
					int type = (int)(GrowThTaskType)Enum.Parse(typeof(GrowThTaskType), strs[0]);
					int stage = int.Parse(strs[1]);
					List<GrowthTaskData> stages;
					if (!_growthTaskData.TryGetValue(type, out stages))
					{
						stages = new List<GrowthTaskData>();
						_growthTaskData.Add(type, stages);
					}
					// Stages are expected to number from 0 in file order. A mismatch is only
					// logged and the row is still appended, so rows with stages 0, 1, 3 log an
					// error on the third and put it at index 2.
					if (stage != stages.Count)
					{
						Debuger.LogError("GrowthTask: " + strs[0] + " stage " + stage + " is out of order");
					}
					stages.Add(new GrowthTaskData(row));
				}
			}
			return _growthTaskData;
		}
	}

	/// <summary>
	/// 坐骑说明表
	/// </summary>
	public Dictionary<MOUNTID, MountInfo> MountInfoData
	{
		get
		{
			if (_mountInfoData == null)
			{
				_mountInfoData = new Dictionary<MOUNTID, MountInfo>();
				foreach (string row in ReadRows("Data/MountInfo"))
				{
					MountInfo data = new MountInfo(row);
					_mountInfoData[data.mountID] = data;
				}
			}
			return _mountInfoData;
		}
	}

	/// <summary>
	/// 坐骑等级表
	/// </summary>
	public Dictionary<MOUNTID, MountSaveData> mountSaveData
	{
		get
		{
			if (_mountSaveData == null)
			{
				_mountSaveData = new Dictionary<MOUNTID, MountSaveData>();
				foreach (string row in ReadRows("Data/MountLevel"))
				{
					string[] strs = row.Split(',');
					MOUNTID id = (MOUNTID)Enum.Parse(typeof(MOUNTID), strs[0]);
					MountSaveData data;
					if (!_mountSaveData.TryGetValue(id, out data))
					{
						data = new MountSaveData(id);
						_mountSaveData.Add(id, data);
					}
					// Levels are expected to start at 1 and rise by one per row: after two rows
					// for a mount the next must be level 3. A mismatch is logged and the row is
					// still appended.
					if (int.Parse(strs[1]) != data.mountLevel.Count + 1)
					{
						Debuger.LogError("MountLevel: " + strs[0] + " level " + strs[1] + " is out of order");
					}
					// The raw row text is stored, unparsed.
					data.mountLevel.Add(row);
				}
			}
			return _mountSaveData;
		}
	}

	/// <summary>
	/// 角色等级表
	/// </summary>
	public Dictionary<BaseCharacterID, RoleSaveData> roleSaveData
	{
		get
		{
			if (_roleSaveData == null)
			{
				_roleSaveData = new Dictionary<BaseCharacterID, RoleSaveData>();
				foreach (string row in ReadRows("Data/RoleData"))
				{
					string[] strs = row.Split(',');
					BaseCharacterID id = (BaseCharacterID)Enum.Parse(typeof(BaseCharacterID), strs[0]);
					RoleSaveData data;
					if (!_roleSaveData.TryGetValue(id, out data))
					{
						data = new RoleSaveData(id);
						_roleSaveData.Add(id, data);
					}
					// Same ordering check as the mount level table, counting from 1.
					if (int.Parse(strs[1]) != data.roleData.Count + 1)
					{
						Debuger.LogError("RoleData: " + strs[0] + " level " + strs[1] + " is out of order");
					}
					// Unlike mount levels, role rows are parsed here into RoleDataManager objects.
					data.roleData.Add(new RoleDataManager(row));
				}
			}
			return _roleSaveData;
		}
	}

	/// <summary>
	/// 技能等级表：skilldata[level - 1] 是该等级的数据
	/// </summary>
	public Dictionary<SkillName, SkillData> skillData
	{
		get
		{
			if (_skillData == null)
			{
				_skillData = new Dictionary<SkillName, SkillData>();
				// Each block has three header lines (skill name, column names, column notes) that
				// SkillData skips, then one row per level.
				foreach (string[] block in ReadBlocks("Data/Skill"))
				{
					// The first field of the block's first line names the skill.
					SkillName name = (SkillName)Enum.Parse(typeof(SkillName), block[0].Split(',')[0]);
					_skillData[name] = new SkillData(block);
				}
			}
			return _skillData;
		}
	}

	/// <summary>
	/// 技能说明表
	/// </summary>
	public Dictionary<SkillName, SkillStr> skillIntroduceData
	{
		get
		{
			if (_skillIntroduceData == null)
			{
				_skillIntroduceData = new Dictionary<SkillName, SkillStr>();
				foreach (string row in ReadRows("Data/SkillIntroduce"))
				{
					SkillStr str = new SkillStr(row);
					_skillIntroduceData[str.skillID] = str;
				}
			}
			return _skillIntroduceData;
		}
	}
	#endregion

	#region 文本表读取
	/// <summary>
	/// The lines of a text table without comment lines, trimmed of line ends.
	/// </summary>
	private static List<string> ReadLines(string path)
	{
		List<string> lines = new List<string>();
		// The path is relative to a Resources folder and has no file extension.
		TextAsset asset = Resources.Load<TextAsset>(path);
		// Splitting on '\n' and trimming '\r' reads LF and CRLF files the same way.
		string[] raw = asset.text.Split('\n');
		for (int i = 0; i < raw.Length; i++)
		{
			string line = raw[i].TrimEnd('\r');
			// Indented comment lines are dropped too. Blank lines are kept here because ReadBlocks
			// needs them as separators.
			if (line.TrimStart().StartsWith("//"))
			{
				continue;
			}
			lines.Add(line);
		}
		return lines;
	}

	/// <summary>
	/// The data rows of a single table: every non-blank line after the column header line.
	/// </summary>
	private static List<string> ReadRows(string path)
	{
		List<string> rows = new List<string>();
		bool header = true;
		foreach (string line in ReadLines(path))
		{
			// Whitespace-only lines count as blank and are skipped, including any before the
			// header.
			if (line.Trim().Length == 0)
			{
				continue;
			}
			// The first non-blank line is the header and is dropped, so a file holding only a
			// header gives no rows.
			if (header)
			{
				header = false;
				continue;
			}
			rows.Add(line);
		}
		return rows;
	}

	/// <summary>
	/// The blocks of a table: runs of non-blank lines separated by blank lines.
	/// </summary>
	private static List<string[]> ReadBlocks(string path)
	{
		List<string[]> blocks = new List<string[]>();
		List<string> block = new List<string>();
		foreach (string line in ReadLines(path))
		{
			if (line.Trim().Length == 0)
			{
				// A run of blank lines closes at most one block, so no empty blocks appear.
				if (block.Count > 0)
				{
					blocks.Add(block.ToArray());
					// ToArray copies the lines, so clearing the list for the next block leaves the
					// stored block intact.
					block.Clear();
				}
				continue;
			}
			block.Add(line);
		}
		// Flushes the last block when the file does not end with a blank line.
		if (block.Count > 0)
		{
			blocks.Add(block.ToArray());
		}
		return blocks;
	}
	#endregion
}
