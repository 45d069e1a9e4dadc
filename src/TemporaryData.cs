using System;
using System.Collections.Generic;

/// <summary>
/// 临时属性加成：装扮、账号等级等来源带来的加成，按来源登记，plus 是每种加成的总和。
/// 进入大厅时清零，各来源重新登记（同一来源先 DecBouns 再 AddBouns，避免叠加）。
/// </summary>
public class TemporaryData
{
	private static TemporaryData mInstance;

	/// <summary>
	/// 每种加成的当前总和；所有种类都有值（没有加成时为 0）
	/// </summary>
	public Dictionary<AttributeBounsType, float> plus;

	/// <summary>
	/// The bonuses each source added, so DecBouns can take back exactly those.
	/// </summary>
	private Dictionary<Type, List<KeyValuePair<AttributeBounsType, float>>> sources;

	public static TemporaryData GetInstance()
	{
		if (mInstance == null)
		{
			mInstance = new TemporaryData();
		}
		return mInstance;
	}

	public TemporaryData()
	{
		InitialData();
	}

	/// <summary>
	/// 清空所有加成
	/// </summary>
	public void InitialData()
	{
		plus = new Dictionary<AttributeBounsType, float>();
		foreach (AttributeBounsType type in Enum.GetValues(typeof(AttributeBounsType)))
		{
			plus.Add(type, 0f);
		}
		sources = new Dictionary<Type, List<KeyValuePair<AttributeBounsType, float>>>();
	}

	/// <summary>
	/// 登记来源 source 的一项加成
	/// </summary>
	public void AddBouns(AttributeBounsType type, Type source, float value)
	{
		List<KeyValuePair<AttributeBounsType, float>> list;
		if (!sources.TryGetValue(source, out list))
		{
			list = new List<KeyValuePair<AttributeBounsType, float>>();
			sources.Add(source, list);
		}
		list.Add(new KeyValuePair<AttributeBounsType, float>(type, value));
		plus[type] += value;
	}

	/// <summary>
	/// 去掉来源 source 登记的全部加成
	/// </summary>
	public void DecBouns(Type source)
	{
		List<KeyValuePair<AttributeBounsType, float>> list;
		if (!sources.TryGetValue(source, out list))
		{
			return;
		}
		for (int i = 0; i < list.Count; i++)
		{
			plus[list[i].Key] -= list[i].Value;
		}
		sources.Remove(source);
	}
}
