/*
 * A rank award row: SetData takes a boxed int, and Index's setter shows the sprite
 * "WeekRankAwardRangeText_" followed by that number.
 */
using UnityEngine;

public class RankAwardBar : RankBar {

	int index;
	public tk2dSprite rankRankSprite;
	public Transform BG;

	public int Index {
		get {
			return index;
		}
		set {
			index = value;
			rankRankSprite.SetSprite("WeekRankAwardRangeText_"+index);
		}
	}

	public override void SetData (object data)
	{
		Index = (int)data;
	}
}
