/*
 * Switches the character screen between tab panels. Panels are never disabled; the hidden ones are
 * pushed back along z from the base z each one had in Awake. Tab buttons map to pages by array
 * position plus one. The egg page has no tab and is reached through EggBtn. Click handlers are
 * attached on enable and removed on disable.
 */
using UnityEngine;

/// <summary>
/// 角色界面：分页 1角色，2服饰，3宠物，4宠物蛋（从宠物页进入，返回时回到宠物页）。
/// 显示的页在自己的 z 上，其他页往后推 HideOffsetZ（和任务界面一样不关闭，每页的回调和数据都保留）。
/// </summary>
public class CharacterSenceManager : SenceModuleMove
{
	public GameObject[] Panels;
	public tk2dUIItem[] PanelBtns;
	public tk2dUIItem EggBtn;

	const float HideOffsetZ = 1f;
	float[] panelInitZ;

	private int _currentPageNum;
	/// <summary>
	/// 当前页（1角色，2服饰，3宠物，4宠物蛋）
	/// </summary>
	public int CurrentPageNum
	{
		get { return _currentPageNum; }
	}

	public static CharacterSenceManager instance;

	void Awake()
	{
		instance = this;

		// The base z values must be recorded before the first SwitchPanel, because it offsets from
		// them. Page 1 starts in front.
		panelInitZ = new float[Panels.Length];
		for (int i = 0; i < Panels.Length; i++)
		{
			panelInitZ[i] = Panels[i].transform.localPosition.z;
		}
		SwitchPanel(1);
	}

	void OnEnable()
	{
		for (int i = 0; i < PanelBtns.Length; i++)
		{
			PanelBtns[i].OnClickUIItem += PanelBtnClick;
		}
		EggBtn.OnClick += EggBtnClick;
	}

	void OnDisable()
	{
		for (int i = 0; i < PanelBtns.Length; i++)
		{
			PanelBtns[i].OnClickUIItem -= PanelBtnClick;
		}
		EggBtn.OnClick -= EggBtnClick;
	}

	void PanelBtnClick(tk2dUIItem btn)
	{
		for (int i = 0; i < PanelBtns.Length; i++)
		{
			if (btn == PanelBtns[i])
			{
				SwitchPanel(i + 1);
				return;
			}
		}
	}

	/// <summary>
	/// 宠物页
	/// </summary>
	public void PetBtnClick()
	{
		SwitchPanel(3);
	}

	/// <summary>
	/// 宠物蛋页
	/// </summary>
	public void EggBtnClick()
	{
		SwitchPanel(4);
	}

	public void SwitchPanel(int pageNum)
	{
		if (pageNum < 1 || pageNum > Panels.Length)
		{
			return;
		}
		// 离开服饰页时收起尾气特效预览
		if (_currentPageNum == 2 && pageNum != 2)
		{
			CharacterShow.instance.HideEffect();
		}
		_currentPageNum = pageNum;

		for (int i = 0; i < Panels.Length; i++)
		{
			Vector3 pos = Panels[i].transform.localPosition;
			// Example: with every base z at 0 and page 3 shown, panel index 2 stays at 0 and every
			// other panel moves to 1.
			pos.z = panelInitZ[i] + (i == pageNum - 1 ? 0f : HideOffsetZ);
			Panels[i].transform.localPosition = pos;
		}

		// 宠物蛋页没有自己的标签，亮宠物页的标签
		int tabIndex = Mathf.Min(pageNum, PanelBtns.Length) - 1;
		for (int i = 0; i < PanelBtns.Length; i++)
		{
			PanelBtns[i].GetComponent<tk2dSprite>().SetSprite(i == tabIndex ? "MenuBtn_1" : "MenuBtn_0");
		}
	}
}
