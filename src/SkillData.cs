/*
 * Parses one skill's table row. SkillData skips the first three fields and turns each later field
 * into a SkillAttribute, one per level. Each SkillAttribute splits its comma-separated string into
 * upgrade costs, UI values and gameplay parameters.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class SkillData
{
    /// <summary>
    /// 技能所有走级数据
    /// </summary>
    public List<SkillAttribute> skilldata;
    public SkillData(string[] strs)
    {
        skilldata = new List<SkillAttribute>();
        for (int i = 3; i < strs.Length; i++)
        {
            SkillAttribute skillattribute = new SkillAttribute(strs[i]);
            skilldata.Add(skillattribute);
        }
    }
}

/// <summary>
/// 技能单级数据结构
/// </summary>
public class SkillAttribute
{
	public string[] attribute_ui;//ui显示的数值
	
	public CurrencyType currency_1;//升级需要的货币1
	public int num_1;//升级需要的的货币1 数量
	public CurrencyType currency_2;//升级需要的货币2
	public int num_2;//升级需要的的货币2 数量

    public List<string> skillAttribute;
    
	public SkillAttribute(string str)
	{
		skillAttribute = new List<string>();
		string[] strs = str.Split(',');
		
		// Field 1 holds one or two cost pairs, such as "2:500;3:10", which gives currency 2
		// costing 500 and currency 3 costing 10; with only one pair, the second currency keeps its
		// default.
		string[] currencys = strs[1].Split(';');
		currency_1 = (CurrencyType)int.Parse(currencys[0].Split(':')[0]);
		num_1 = int.Parse(currencys[0].Split(':')[1]);
		if(currencys.Length == 2) {
            currency_2 = (CurrencyType)int.Parse(currencys[1].Split(':')[0]);
			num_2 = int.Parse(currencys[1].Split(':')[1]);
		}
		
		attribute_ui = strs[2].Split(';');
		
		// Fields from index 3 onward form the list that skills read as skillParam, so field 3
		// becomes skillParam[0].
		for(int i = 3;i < strs.Length; ++i){
            skillAttribute.Add(strs[i]);
		}
	}
}
