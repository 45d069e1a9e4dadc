[System.Serializable]
public enum BaseCharacterID
{
	/// <summary>
	/// Character ids start at 1, so a 0-based list index i stands for (BaseCharacterID)(i + 1).
	/// The order follows the "<character>Base" members of ClothID, HeadAccessoryID and
	/// FaceAccessoryID, whose names are built from these names.
	/// </summary>
	none,       //无角色（新手引导的土著NPC）
	Dust,       //丑萌天使
	Ninja,      //大头忍者
	Chip,       //闪电小子
	MonkeyKing, //猴王
	/// <summary>
	/// The first character without base costumes: the character screens only show the ones
	/// before it.
	/// </summary>
	Star,       //星星（未开放）
}
