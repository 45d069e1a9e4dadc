/*
 * Drives a ranking screen. On wake it asks KBEMgr for six rank lists. As RankSystem raises its
 * events, it hands each list to a scroll panel and shows the player's current and last-week rank.
 * Four main panels cover both rank types for both user types in the current period. Window panels
 * hold earlier-period lists and two reward lists of eight rows. Setting PanelIndex swaps the
 * visible main panel, and setting WindowPanelIndex opens a window panel.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class RankManager : SenceModuleMove {
	public RankScollBase[] rankPanels;
	public RankScollBase[] windowPanels;

	private int panelIndex = 0;
	public int PanelIndex {
		get {
			return panelIndex;
		}
		set {
			// SwitchPanel needs the old index to hide the previous panel, so it runs before the
			// field is overwritten.
			SwitchPanel(panelIndex, value);
			panelIndex = value;
		}
	}

	private int windowPanelIndex = 0;
	public int WindowPanelIndex {
		get {
			return windowPanelIndex;
		}
		set {
			windowPanelIndex = value;
			OpenWindowPanel(windowPanelIndex);
		}
	}

	public tk2dTextMesh curRankText;
	public TextMesh lastWeekRankText;
	public TextMesh nameText;
	public tk2dSprite headBG;

	public long dbidOfme;

	public static RankManager instance;
	void Awake() {
		instance = this;

		dbidOfme = KBEMgr.Instance.GetDBID();

		nameText.text = GlobalData.mainPlayerName;

		FreshData();

		// Reward windows 2 and 3 get the eight integers 0 to 7, one per row, instead of server
		// data.
		List<object> rankwards = new List<object>();
		for(int i = 0; i < 8; i++) {
			rankwards.Add(i);
		}

		windowPanels[2].SetDataBase(rankwards);
		windowPanels[3].SetDataBase(rankwards);
	}

	void OnEnable() {
		RankSystem.GetRankData += GetRankData;
		RankSystem.RankCallBack += GetRankCallBack;
	}

	void OnDisable() {
		RankSystem.GetRankData -= GetRankData;
		RankSystem.RankCallBack -= GetRankCallBack;
	}

	private void GetRankData(int rankType, int userType, int timeType) {
		// Current-period lists go to panel rankType + userType * 2. For example, rankType 1 with
		// userType 1 lands in panel 3. A panel's parity therefore equals its rankType, which
		// PanelIndex % 2 relies on. Other periods go to windowPanels[rankType].
		if(timeType == 0) {
			rankPanels[rankType + userType * 2].SetDataBase(RankSystem.rankData[rankType, userType, timeType]);
		} else {
			windowPanels[rankType].SetDataBase(RankSystem.rankData[rankType, userType, timeType]);
		}
	}

	private void GetRankCallBack() {
		// Row 0 of RankSystem.rank is the current rank and row 1 is last week's. The first index
		// is the rank type, taken from the panel's parity.
		int rank = RankSystem.rank[PanelIndex % 2, 0];
		if(rank <= 0) {
			curRankText.text = "无";
			headBG.SetSprite("RankHeadBG_3");
		} else {
			curRankText.text = rank.ToString();

			// Ranks 1 to 3 get their own head background, for example rank 2 uses RankHeadBG_1.
			// Any other rank, and no rank at all, uses RankHeadBG_3.
			if(rank > 0 && rank < 4) {
				headBG.SetSprite("RankHeadBG_" + (rank - 1));
			} else {
				headBG.SetSprite("RankHeadBG_3");
			}
		}

		if(RankSystem.rank[PanelIndex % 2, 1] <= 0) {
			lastWeekRankText.text = "无";
		} else {
			lastWeekRankText.text = RankSystem.rank[PanelIndex % 2, 1].ToString();
		}
	}

	public void ReqFreshData() {
		// Shows the network hint for 0.3 seconds, then sends the same six requests again.
		StartCoroutine("waitForFresh");
	}

	IEnumerator waitForFresh() {
		NetworkConnection.HasNetHint(true);
		yield return new WaitForSeconds(.3f);
		NetworkConnection.HasNetHint(false);
		FreshData();
	}


	private void FreshData() {
		// Arguments are rankType, userType and timeType. When replies arrive, GetRankData routes
		// these six to main panels 0 to 3 and window panels 0 and 1.
		KBEMgr.Instance.reqGetRankData(0, 0, 0);
		KBEMgr.Instance.reqGetRankData(1, 0, 0);
		KBEMgr.Instance.reqGetRankData(0, 1, 0);
		KBEMgr.Instance.reqGetRankData(1, 1, 0);
		KBEMgr.Instance.reqGetRankData(0, 0, 1);
		KBEMgr.Instance.reqGetRankData(1, 0, 1);
	}

	private void SwitchPanel(int oldPanelIndex, int newPanelIndex) {
		// An index outside rankPanels is skipped, so an out-of-range old or new index only shows
		// or only hides a panel.
		if(oldPanelIndex >= 0 && oldPanelIndex < rankPanels.Length) {
			rankPanels[oldPanelIndex].scoll.gameObject.SetActive(false);
		}

		if(newPanelIndex >= 0 && newPanelIndex < rankPanels.Length) {
			rankPanels[newPanelIndex].scoll.gameObject.SetActive(true);

			int rank = RankSystem.rank[newPanelIndex % 2, 0];
			if(rank <= 0) {
				curRankText.text = "无";
				headBG.SetSprite("RankHeadBG_3");
			} else {
				curRankText.text = rank.ToString();

				if(rank > 0 && rank < 4) {
					headBG.SetSprite("RankHeadBG_" + (rank - 1));
				} else {
					headBG.SetSprite("RankHeadBG_3");
				}
			}
			if(RankSystem.rank[newPanelIndex % 2, 1] <= 0) {
				lastWeekRankText.text = "无";
			} else {
				lastWeekRankText.text = RankSystem.rank[newPanelIndex % 2, 1].ToString();
			}
			// The last-week line is hidden for odd panels, which are rankType 1.
			lastWeekRankText.transform.parent.gameObject.SetActive(newPanelIndex % 2 != 1);
		}
	}

	private void OpenWindowPanel(int windowPanelIndex) {
		if(windowPanelIndex >= 0 && windowPanelIndex < windowPanels.Length) {
			windowPanels[windowPanelIndex].scoll.gameObject.SetActive(true);
		}
	}
}
