/*
 * Scrollable rank list that keeps at most baseBarNum pooled RankBar objects and reuses them,
 * rather than building one bar per entry. SetDataBase replaces the list, resizes the scroll
 * content and rebuilds the bars from row 0. RankBarMove later jumps a single bar a whole block
 * forward or back. Subclasses may change the layout fields.
 */
using UnityEngine;
using System.Collections.Generic;

public class RankScollBase : MonoBehaviour {
	public RankType rankType;

	protected Vector3 initPos = Vector3.up * 1.59f;
	protected Vector3 offset = Vector3.down * 0.77f;
	protected float initScollLength = 1.01f;

	protected float singlePanelLine = 5;
	protected int baseBarNum = 7;

	private List<object> dataBase;

	public UIScrollableArea_zh scoll;
	public Transform barContent;
	private Vector3 tmpPos;
	public RankBar rankBarPre;
	private RankBar rankBarTmp;

	public Transform upTrigger;
	public Transform downTrigger;

	private List<RankBar> RankBarList = new List<RankBar>();

	void Awake() {
	}
	void Start() {
		rankBarPre.CreatePool();
	}
	public void SetDataBase(List<object> data) {
		dataBase = data;
		FreshBar();
	}

	private void FreshBar() {
		if(dataBase.Count <= singlePanelLine) {
			scoll.ContentLength = initScollLength;
		} else {
			// Content grows by one row height for every entry beyond the first screen. With the
			// defaults and 12 entries, (12 - 5) * 0.77 + 1.01 - 0.7 = 5.70.
			scoll.ContentLength = (dataBase.Count - singlePanelLine) * -offset.y + initScollLength - .7f;
		}
		scoll.Value = 0;

		int barNum = Mathf.Min(dataBase.Count, baseBarNum);
		if(RankBarList != null) {
			for(int i = 0; i < RankBarList.Count; i++) {
				Destroy(RankBarList[i].gameObject);
			}
			RankBarList.Clear();
		}
		// Bar i starts on entry i at initPos + offset * i. posIndex tracks the entry it shows, and
		// initIndex keeps its fixed slot.
		for(int i = 0; i < barNum; i++) {
			rankBarTmp = rankBarPre.Spawn();
			tmpPos = initPos + offset * i;
			rankBarTmp.transform.SetParent(barContent);
			rankBarTmp.transform.localPosition = tmpPos;
			rankBarTmp.transform.localScale = Vector3.one;
			rankBarTmp.SetData(dataBase[i]);
			rankBarTmp.posIndex = i;
			rankBarTmp.name = "RankBar_" + i;
			rankBarTmp.initIndex = i;
			rankBarTmp.scroll = this;
			RankBarList.Add(rankBarTmp);
		}
	}

	/// <summary>
	/// Moves the bar at this slot of RankBarList by one block of baseBarNum entries. With 12
	/// entries and 7 bars, moving bar 0 up gives posIndex 7 at y = 1.59 - 0.77 * 7 = -3.80. A jump
	/// past either end returns early, and the bar keeps its entry.
	/// </summary>
	public void RankBarMove(bool isTouchUp, int index) {
		if(isTouchUp) {
			if(RankBarList[index].posIndex + baseBarNum >= dataBase.Count) {
				return;
			}
			RankBarList[index].posIndex += baseBarNum;
		} else {
			if(RankBarList[index].posIndex - baseBarNum < 0) {
				return;
			}
			RankBarList[index].posIndex -= baseBarNum;
		}

		RankBarList[index].SetData(dataBase[RankBarList[index].posIndex]);
		tmpPos = initPos + offset * RankBarList[index].posIndex;
		RankBarList[index].transform.localPosition = tmpPos;
	}
}
