/*
 * Builds the quick-chat buttons once in Start from quickWordStr and quickImgNum, laying them out
 * in a column and a grid under quickChatPanel, then hides the panel. Each button's position in its
 * list gives the code it sends, so list order must match creation order. Messages go through
 * ChatControl.SendChatMessage, and the panel closes only when that call returns true.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 快捷聊天：常用语和表情。点一个就发到当前聊天频道，发出的是编码 ":/QW_nn"（常用语）或 ":/QI_nn"（表情 QImg_nn），
/// 收到的一方（RoomChatBubble、ChatControl）再按这里的表换回文字或图片。
/// </summary>
public class QuickChatControl : MonoBehaviour
{
	public static QuickChatControl instance;

	/// <summary>
	/// 常用语，下标就是 ":/QW_nn" 的 nn，只能往后加，不能改顺序
	/// </summary>
	public static string[] quickWordStr = new string[]
	{
		"大家好！",
		"快准备，马上开始啦！",
		"等我一下~",
		"我准备好了！",
		"来比一比谁跑得快！",
		"我一定会赢的！",
		"厉害厉害！",
		"哈哈，太好玩了！",
		"再来一局吧！",
		"加个好友吧！",
		"谢谢！",
		"再见啦！",
	};

	/// <summary>
	/// 表情数量：QImg_0 到 QImg_19（QImg_20 是戳一下的图标）
	/// </summary>
	public static int quickImgNum = 20;

	public GameObject quickChatPanel;	//快捷聊天面板，常用语和表情按钮都生成在它下面
	public tk2dUIItem quickChatBtn;		//打开 / 关闭快捷聊天（不在面板里）
	public tk2dUIItem quickWordBtnPre;	//常用语按钮，子物体上有 TextMesh
	public tk2dUIItem quickImgBtnPre;	//表情按钮，子物体上有 tk2dSprite

	private Vector3 wordInitPos = new Vector3(-1.2f, 1.2f, 0f);
	private float wordOffsetY = -0.4f;
	private Vector3 imgInitPos = new Vector3(0.6f, 1.2f, 0f);
	private Vector2 imgOffset = new Vector2(0.5f, -0.5f);
	/// <summary>
	/// With five per row, image i sits in column i % 5 and row i / 5.
	/// </summary>
	private int imgLineNum = 5;			//每行表情数

	private List<tk2dUIItem> quickWordBtnList = new List<tk2dUIItem>();
	private List<tk2dUIItem> quickImgBtnList = new List<tk2dUIItem>();
	private bool isOpen;

	void Awake()
	{
		instance = this;
	}

	void OnEnable()
	{
		quickChatBtn.OnClick += QuickChatBtnClick;
	}

	void OnDisable()
	{
		quickChatBtn.OnClick -= QuickChatBtnClick;
	}

	void Start()
	{
		InitQuickBtns();
		CloseQuickChatPanel();
	}

	void InitQuickBtns()
	{
		tk2dUIItem tmpBtn = null;
		for (int i = 0; i < quickWordStr.Length; i++)
		{
			// Word 3 sits at y = 1.2 + (-0.4 × 3) = 0.0, below the first word at y = 1.2.
			tmpBtn = CreateBtn(quickWordBtnPre, "QW_" + i.ToString("00"), wordInitPos + Vector3.up * wordOffsetY * i);
			tmpBtn.GetComponentInChildren<TextMesh>().text = quickWordStr[i];
			tmpBtn.OnClickUIItem += QuickWordBtnClick;
			quickWordBtnList.Add(tmpBtn);
		}
		for (int i = 0; i < quickImgNum; i++)
		{
			// Image 7 lands in column 2, row 1: x = 0.6 + 0.5 × 2 = 1.6 and y = 1.2 - 0.5 = 0.7.
			tmpBtn = CreateBtn(quickImgBtnPre, "QI_" + i.ToString("00"),
				imgInitPos + Vector3.right * imgOffset.x * (i % imgLineNum) + Vector3.up * imgOffset.y * (i / imgLineNum));
			tmpBtn.GetComponentInChildren<tk2dSprite>().SetSprite("QImg_" + i);
			tmpBtn.OnClickUIItem += QuickImgBtnClick;
			quickImgBtnList.Add(tmpBtn);
		}
	}

	tk2dUIItem CreateBtn(tk2dUIItem btnPre, string btnName, Vector3 localPos)
	{
		// Each copy is switched on explicitly, so the template itself may stay inactive.
		GameObject btnObj = (GameObject)Instantiate(btnPre.gameObject);
		btnObj.name = btnName;
		btnObj.SetActive(true);
		btnObj.transform.SetParent(quickChatPanel.transform);
		btnObj.transform.localPosition = localPos;
		btnObj.transform.localScale = Vector3.one;
		return btnObj.GetComponent<tk2dUIItem>();
	}

	void QuickChatBtnClick()
	{
		UISoundMgr.instance.PlayerBtnSound();
		if (isOpen)
		{
			CloseQuickChatPanel();
		}
		else
		{
			isOpen = true;
			quickChatPanel.SetActive(true);
		}
	}

	public void CloseQuickChatPanel()
	{
		isOpen = false;
		quickChatPanel.SetActive(false);
	}

	void QuickWordBtnClick(tk2dUIItem btn)
	{
		// IndexOf gives the button's creation index; a button not in the list sends nothing.
		int index = quickWordBtnList.IndexOf(btn);
		if (index >= 0)
		{
			// The "00" format pads to two digits, so word 3 sends ":/QW_03" and word 11 sends
			// ":/QW_11".
			SendQuickMsg(":/QW_" + index.ToString("00"));
		}
	}

	void QuickImgBtnClick(tk2dUIItem btn)
	{
		int index = quickImgBtnList.IndexOf(btn);
		if (index >= 0)
		{
			SendQuickMsg(":/QI_" + index.ToString("00"));
		}
	}

	//发出后收起快捷聊天
	void SendQuickMsg(string quickStr)
	{
		UISoundMgr.instance.PlayerBtnSound();
		// If sending fails, the panel stays open.
		if (ChatControl.instance.SendChatMessage(quickStr))
		{
			CloseQuickChatPanel();
		}
	}
}
