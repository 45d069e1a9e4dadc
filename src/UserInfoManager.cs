/*
 * Shows the player's own info panel. FreshInfo fills its texts and sprites from global account
 * data each time the panel opens. The head buttons store the picked avatar index and update both
 * this panel and the top bar.
 */
using UnityEngine;

/// <summary>
/// 玩家自己的信息面板（点击顶部头像打开）：昵称、ID、账号等级、天梯信用点和段位，以及头像选择。
/// 选的头像存在 PlayerPrefs "playerHeadIndex"，顶部的头像按钮也读它。
/// </summary>
public class UserInfoManager : MonoBehaviour
{
	public GameObject InfoPanel;
	public GameObject MaskBG;
	public tk2dUIItem CloseBtn;

	public TextMesh NameText;
	public TextMesh IDText;
	public tk2dTextMesh LevelText;

	//信用点及段位
	public tk2dTextMesh CreditText;
	public tk2dSprite CreditLevelSprite;
	public tk2dSprite CreditLevelNameSprite;

	//头像
	public tk2dSprite HeadSprite;
	public tk2dUIItem[] HeadBtns;
	public Transform HeadSelectFrame;

	public bool isOpen;

	public static UserInfoManager instance;

	void Awake()
	{
		instance = this;
	}

	void OnEnable()
	{
		CloseBtn.OnClick += CloseBtnClick;
		for (int i = 0; i < HeadBtns.Length; i++)
		{
			HeadBtns[i].OnClickUIItem += HeadBtnClick;
		}
	}

	void OnDisable()
	{
		CloseBtn.OnClick -= CloseBtnClick;
		for (int i = 0; i < HeadBtns.Length; i++)
		{
			HeadBtns[i].OnClickUIItem -= HeadBtnClick;
		}
	}

	public void OpenUserInfoPanel()
	{
		isOpen = true;
		FreshInfo();
		// The panel is put back at the origin before PanelMoveCtrl animates it open.
		transform.localPosition = Vector3.zero;
		PanelMoveCtrl.instance.OpenPanel(InfoPanel, 0.3f, MaskBG);
	}

	/// <summary>
	/// 关闭玩家信息面板
	/// </summary>
	public void CloseBtnClick()
	{
		isOpen = false;
		PanelMoveCtrl.instance.ClosePanel(InfoPanel, 0.3f, MaskBG, transform);
	}

	void FreshInfo()
	{
		NameText.text = GlobalData.mainPlayerName;
		// The shown ID is the encoded form of the database id, not the number itself.
		IDText.text = "ID:" + SymmetricMethod.EncryptID(KBEMgr.Instance.GetDBID());
		LevelText.text = AccountInformation.Instance.Level.ToString();

		int credit = AccountInformation.Instance.PvpCredit;
		int danNum = AccountInformation.GetPvpCreditDan(credit);
		CreditText.text = credit.ToString();
		// Sprite names are built from the dan number, so dan 3 uses "levelSprite_3" and
		// "levelText_3".
		CreditLevelSprite.SetSprite("levelSprite_" + danNum);
		CreditLevelNameSprite.SetSprite("levelText_" + danNum);

		ShowHead(PlayerPrefs.GetInt("playerHeadIndex", 0));
	}

	void HeadBtnClick(tk2dUIItem btn)
	{
		for (int i = 0; i < HeadBtns.Length; i++)
		{
			// A button's position in HeadBtns is the avatar index, and the avatar sprites are
			// named by that index.
			if (btn == HeadBtns[i])
			{
				PlayerPrefs.SetInt("playerHeadIndex", i);
				ShowHead(i);
				//顶部头像同步更换
				UpBarManager.instance.HeadBtn.GetComponent<tk2dSprite>().SetSprite(i.ToString());
				return;
			}
		}
	}

	void ShowHead(int headIndex)
	{
		HeadSprite.SetSprite(headIndex.ToString());
		// An index outside the buttons still sets the sprite but leaves the selection frame where
		// it was.
		if (headIndex >= 0 && headIndex < HeadBtns.Length)
		{
			HeadSelectFrame.SetParent(HeadBtns[headIndex].transform);
			HeadSelectFrame.localPosition = Vector3.back * 0.01f;
		}
	}
}
