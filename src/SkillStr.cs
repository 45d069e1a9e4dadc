/*
 * Holds one skill's display text parsed from a comma-separated row: field 1 names the SkillName
 * member, and fields 2 to 5 give the name, intro, semicolon-split properties and unlock level.
 */
using UnityEngine;
using System.Collections.Generic;

public class SkillStr
{
	public SkillName skillID;
	
	public string name;
	
	public List<string> AttributeStr;//数值变化
	
	public string intro;
	
	public string[] property;
	
	public string unlockLevel;
	
	public SkillStr ()
	{
		
	}
	
	public SkillStr (string str)
	{
		string[] strings = str.Split(',');
		skillID = (SkillName)System.Enum.Parse(typeof(SkillName),strings[1]);
		name = strings[2];
		intro = strings[3];
		property = strings[4].Split(';');
		unlockLevel = strings[5];
	}
    
}
