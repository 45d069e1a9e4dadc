/*
 * Loads the body costume table once in Awake into a dictionary keyed by ClothID and builds the
 * assort list, the order used for reward indexes. A row whose ID is another row's ID plus "F" is
 * the female variant and is left out of that list. GetTableDataId picks the female row when the
 * active character's base row says female, and GetItem grants the listed ID and, when present, its
 * female variant.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 衣服（身体装扮）：衣服表 Data/CostumeBody（每行用 CostumeBodyData(行) 读），衣服的分类顺序，
/// 以及得到衣服（奖励、抽奖）。同一款衣服可能有男女两件：女款的 ClothID 是男款名字加 "F"，
/// 分类里只算一款（用男款的 ID）；GetTableDataId 按当前出战角色的性别取该穿的那一件。
/// </summary>
public class ClothesManager : MonoBehaviour {

	public static ClothesManager instance = null;

	//装扮格子预制，奖励界面借用它的图集
	public ClothesItem ClothesPrefab;

	public Dictionary<ClothID, CostumeBodyData> costumeBodyData = new Dictionary<ClothID, CostumeBodyData>();

	private const string TablePath = "Data/CostumeBody";
	//衣服表的性别列
	private const int SexFemale = 2;
	//女款衣服名字的后缀
	private const string FemaleSuffix = "F";
	//CostumeDeal 的衣服种类
	private const int CostumeBody = 2;

	//分类顺序：每款衣服一个（男款或通用款的ID）
	private List<ClothID> assortIDs = new List<ClothID>();

	void Awake () {
		instance = this;
		LoadTable();
	}

	/// <summary>
	/// 读衣服表：以 "//" 开头的是注释，第一行是列名，之后每行一件衣服，表的顺序就是分类顺序
	/// </summary>
	private void LoadTable () {
		costumeBodyData.Clear();
		assortIDs.Clear();
		TextAsset asset = Resources.Load<TextAsset>(TablePath);
		bool header = true;
		// Splitting on newline and trimming a trailing carriage return reads both Unix and Windows
		// line endings.
		string[] lines = asset.text.Split('\n');
		for(int i = 0; i < lines.Length; i++){
			string line = lines[i].TrimEnd('\r');
			if(line.Trim().Length == 0 || line.TrimStart().StartsWith("//")){
				continue;
			}
			// The first non-blank, non-comment line is the header and is skipped.
			if(header){
				header = false;
				continue;
			}
			CostumeBodyData data = new CostumeBodyData(line);
			// A later row with the same ID replaces the earlier one.
			costumeBodyData[data.bodyAccessoryID] = data;
		}
		foreach(ClothID id in costumeBodyData.Keys){
			ClothID maleID;
			//有男款的女款不单独算一款
			if(TryGetMaleID(id, out maleID) && costumeBodyData.ContainsKey(maleID)){
				continue;
			}
			assortIDs.Add(id);
		}
	}

	private static bool TryGetMaleID (ClothID id, out ClothID maleID) {
		maleID = id;
		string name = id.ToString();
		// A name that does not end in "F", or is only "F", has no male counterpart.
		if(!name.EndsWith(FemaleSuffix) || name.Length <= FemaleSuffix.Length){
			return false;
		}
		string maleName = name.Substring(0, name.Length - FemaleSuffix.Length);
		if(!System.Enum.IsDefined(typeof(ClothID), maleName)){
			return false;
		}
		maleID = (ClothID)System.Enum.Parse(typeof(ClothID), maleName);
		return true;
	}

	private static bool TryGetFemaleID (ClothID id, out ClothID femaleID) {
		femaleID = id;
		string femaleName = id.ToString() + FemaleSuffix;
		if(!System.Enum.IsDefined(typeof(ClothID), femaleName)){
			return false;
		}
		femaleID = (ClothID)System.Enum.Parse(typeof(ClothID), femaleName);
		return true;
	}

	/// <summary>
	/// 分类里第 index 款衣服（从0开始）
	/// </summary>
	public ClothID GetClothIDFromAssort (int index) {
		// An out-of-range index logs an error and returns ClothID.none, which GetItem treats as
		// nothing to grant.
		if(index < 0 || index >= assortIDs.Count){
			Debuger.LogError("ClothesManager: no clothes at assort index " + index);
			return ClothID.none;
		}
		return assortIDs[index];
	}

	/// <summary>
	/// 一款衣服在衣服表里该用的那一行：出战角色是女性且有女款时取女款，否则就是它自己
	/// </summary>
	public int GetTableDataId (int clothID) {
		ClothID id = (ClothID)clothID;
		ClothID femaleID;
		// With a female character, an ID "Dress" returns "DressF" when that row exists; otherwise
		// the ID is returned unchanged.
		if(GetCharacterSex() == SexFemale && TryGetFemaleID(id, out femaleID) && costumeBodyData.ContainsKey(femaleID)){
			return (int)femaleID;
		}
		return clothID;
	}

	/// <summary>
	/// 出战角色的性别：它自带衣服（角色名+Base）那一行的性别，没有时按通用
	/// </summary>
	private int GetCharacterSex () {
		string baseName = ((BaseCharacterID)GlobalData.CharacterTypeNum).ToString() + "Base";
		if(!System.Enum.IsDefined(typeof(ClothID), baseName)){
			// 0 is returned when the base name or its row is missing, so the non-female row is
			// used.
			return 0;
		}
		CostumeBodyData data;
		if(costumeBodyData.TryGetValue((ClothID)System.Enum.Parse(typeof(ClothID), baseName), out data)){
			return data.sex;
		}
		return 0;
	}

	/// <summary>
	/// 得到分类里第 index 款衣服（从1开始，与奖励的编号一致），男女款都算拥有，并上传
	/// </summary>
	public void GetItem (int index) {
		// Reward numbers start at 1, so reward 1 is assort entry 0.
		ClothID id = GetClothIDFromAssort(index - 1);
		if(id == ClothID.none){
			return;
		}
		GiveCloth(id);
		ClothID femaleID;
		if(TryGetFemaleID(id, out femaleID) && costumeBodyData.ContainsKey(femaleID)){
			GiveCloth(femaleID);
		}
	}

	private void GiveCloth (ClothID id) {
		// Also reports the grant through Collector.OnPurchase with a quantity of 1 and the row's
		// currencyNumber.
		LoadingSaveData.GetInstance().CostumeDeal(CostumeBody, (int)id);
		MonoSingleton<LORVOTEC>.Instance.Collector.OnPurchase(id.ToString(), 1, costumeBodyData[id].currencyNumber);
	}
}
