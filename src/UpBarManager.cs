/*
 * Runs the top bar: player head, level progress, scene name, coin and diamond counts, back button
 * and shop shortcuts. Awake adapts the layout to the screen shape and records the bar's resting
 * position, which ShowUpperMenuBar slides back to after each SwitchSence call. Account changes
 * arrive through ValueUpdateEvent while the bar is enabled. Coin and diamond counts then roll to
 * their new values, and a level change redraws the progress bar.
 */
using UnityEngine;
using System.Collections;

public class UpBarManager : MonoBehaviour
{
	public tk2dUIItem HeadBtn;
	public tk2dUIItem BackBtn;

	/// <summary>
	/// 货币条
	/// </summary>
	public Transform currencyBar;
	public TextMesh PlayerNameText;
	public TextMesh PlayerLevelText;

	public tk2dClippedSprite progressClip;
	public int PlayerMaxLevel = 100;
	public Transform lightDot;

	public TextMesh SceneNameText;
	public TextMesh CoinValueText;
	public TextMesh DiamondValueText;
	
	public tk2dUIItem BuyManualBtn;
	public tk2dUIItem BuyCoinBtn;
	public tk2dUIItem BuyDiamondBtn;


	
	/// <summary>
	/// 初始位置（方便滚动动画）
	/// </summary>
	private Vector3 InitPos;

	public static UpBarManager instance;

	void Awake()
	{
		instance = this;

		ScreenAdaptation();

		PlayerNameText.text = GlobalData.mainPlayerName;

		InitPos = transform.localPosition;
	}

	void ScreenAdaptation()
	{
		float screenOffsetScale = UISceneManager.screenOffsetScale;


		if (screenOffsetScale > 0.0f)
		{
			// On a wide screen (scale 0.93 for 16:9) the currency bar moves right by 0.12 × 0.93 ≈
			// 0.11 units.
			currencyBar.localPosition += new Vector3(0.12f, 0, 0f) * screenOffsetScale;
		}
		else if (screenOffsetScale < 0.0f)
		{
			// For narrow screens the scale is negated so the offsets below grow with how narrow
			// the screen is. A 4:3 screen gives 0.83, which shrinks the currency bar by about 0.04
			// and moves the head group left and up.
			screenOffsetScale = -screenOffsetScale;
			
			HeadBtn.transform.parent.localPosition += new Vector3(-0.08f, .03f,  0f) * screenOffsetScale;

			currencyBar.localScale -= new Vector3(0.05f, 0.05f, 0f) * screenOffsetScale;
			currencyBar.localPosition += new Vector3(0.25f, 0.03f, 0f) * screenOffsetScale;
		}
	}


	void OnEnable()
	{
		// Every subscription made here is removed in OnDisable, so a disabled bar gets no value
		// events or clicks.
		AccountInformation.Instance.ValueUpdateEvent += OnValueUpdateEventArgs;

		HeadBtn.OnClick += HeadBtnClick;
		BackBtn.OnClick += BackBtnClick;
		BuyManualBtn.OnClick += BuyManualBtnClick;
		BuyCoinBtn.OnClick += BuyCoinBtnClick;
		BuyDiamondBtn.OnClick += BuyDiamondBtnClick;
		
	}
	
	void OnDisable()
	{
		AccountInformation.Instance.ValueUpdateEvent -= OnValueUpdateEventArgs;

		HeadBtn.OnClick -= HeadBtnClick;
		BackBtn.OnClick -= BackBtnClick;

		BuyManualBtn.OnClick -= BuyManualBtnClick;
		BuyCoinBtn.OnClick -= BuyCoinBtnClick;
		BuyDiamondBtn.OnClick -= BuyDiamondBtnClick;
	}

	private void Start()
	{
		ShowPlayerLevel();
		FreshText();

		ShowUpperMenuBar();
	}

	private void HeadBtnClick()
	{
		UserInfoManager.instance.OpenUserInfoPanel();
	}

	private void BackBtnClick()
	{
		UISceneManager.Instance.BackBtnClick();
	}

	public void BuyManualBtnClick()
	{
		// Inside the shop the shortcut does nothing. Otherwise it switches to the shop first and
		// then selects shop tab 2; the coin button uses tab 1 and the diamond button tab 0.
		if (UISceneManager.Instance.currentSence == EScene.shop)
		{
			return;
		}
		
		UISceneManager.Instance.SwitchSence(EScene.shop);
		UISceneManager.Instance.Sences[(int)EScene.shop].GetComponent<ShopSenceManager>().ShopMenuBtnClick(2);
	}

	public void BuyCoinBtnClick()
	{
		if (UISceneManager.Instance.currentSence == EScene.shop) 
		{
			return;
		}
		
		UISceneManager.Instance.SwitchSence(EScene.shop);
		UISceneManager.Instance.Sences[(int)EScene.shop].GetComponent<ShopSenceManager>().ShopMenuBtnClick(1);
	}

	
	public void BuyDiamondBtnClick()
	{
		if (UISceneManager.Instance.currentSence == EScene.shop) 
		{
			return;
		}
		
		UISceneManager.Instance.SwitchSence(EScene.shop);
		UISceneManager.Instance.Sences[(int)EScene.shop].GetComponent<ShopSenceManager>().ShopMenuBtnClick(0);
	}



	public void ShowSceneName(string scenceName)
	{
		if (scenceName == "主界面")
		{
			SceneNameText.renderer.enabled = false;
		}
		else
		{
			SceneNameText.text = scenceName;
			SceneNameText.renderer.enabled = true;
		}
	}

	public void ShowBackButton(bool isShowBackButton)
	{
		// After this call exactly one of the back button and the head group is active.
		BackBtn.gameObject.SetActive(isShowBackButton);
		HeadBtn.transform.parent.gameObject.SetActive(!isShowBackButton);
	}

	/// <summary>
	/// 展示顶部的菜单条
	/// </summary>
	public void ShowUpperMenuBar()
	{
		// Running tweens are killed first so repeated calls restart cleanly. The bar then jumps
		// one unit above its resting spot and eases back over 0.6 s with OutBack.
		DG.Tweening.DOTween.Kill(gameObject);

		transform.localPosition = new Vector3(0, 1, 0f) + InitPos;
		Util_zh.DoTweenHandle(mITweenType.MoveTo,
			DG.Tweening.Ease.OutBack,
			0.6f, InitPos, gameObject, true, 0f);
	}

	private void ShowPlayerLevel()
	{
		int headIndex = PlayerPrefs.GetInt("playerHeadIndex", 0);
		HeadBtn.GetComponent<tk2dSprite>().SetSprite(headIndex.ToString());
		PlayerLevelText.text = AccountInformation.Instance.Level.ToString();

		// Level over PlayerMaxLevel gives the fill fraction. Level 50 of 100 gives 0.5, so the
		// clip rect starts at -0.5 and the dot sits at -0.74 + 0.74 = 0, the middle of a 1.48-unit
		// track. The dot shows only from 5% to 95%.
		float progress = (float)AccountInformation.Instance.Level / (float)PlayerMaxLevel;
		progressClip.ClipRect = new Rect(progress - 1.0f, 0f, 1f, 1f);
		lightDot.transform.localPosition = new Vector3(-.74f + progress * 1.48f, 0f, -0.01f);
		Debug.Log("progress:" + progress);

		if (progress >= 0.05f && progress <= 0.95f)
		{
			lightDot.gameObject.SetActive(true);
		}
		else
		{
			lightDot.gameObject.SetActive(false);
		}

		//设置成长任务的值
		LoadingSaveData.GetInstance().growthTaskSaveData.SetGrowthTaskData(GrowThTaskType.accountLevel, AccountInformation.Instance.Level);
	}

	private void OnValueUpdateEventArgs(object obj, ValueUpdateEventArgs valueUpdateEventArgs)
	{
		// Values are cast to int for the roll, and nothing happens when old and new are equal.
		if (valueUpdateEventArgs.key == "CoinValue")
		{
			if (valueUpdateEventArgs.oldValue != valueUpdateEventArgs.newValue)
			{
				StartCoroutine(CoinValueChange((int)valueUpdateEventArgs.oldValue, (int)valueUpdateEventArgs.newValue, CoinValueText));
			}
		}
		else if (valueUpdateEventArgs.key == "DiamondValue")
		{
			if (valueUpdateEventArgs.oldValue != valueUpdateEventArgs.newValue)
			{
				StartCoroutine(CoinValueChange((int)valueUpdateEventArgs.oldValue, (int)valueUpdateEventArgs.newValue, DiamondValueText));
			}
		}
		else if (valueUpdateEventArgs.key == "AccountLevel")
		{
			if (valueUpdateEventArgs.oldValue != valueUpdateEventArgs.newValue)
			{
				ShowPlayerLevel();
			}
		}
	}

	private void FreshText()
	{
		CoinValueText.text = AccountInformation.Instance.Coin.ToString("f0");
		DiamondValueText.text = AccountInformation.Instance.Diamond.ToString("f0");
	}

	IEnumerator CoinValueChange(int oldValue, int newValue, TextMesh ValueText)
	{
		int temp = 0;
		int count = 20;
		// 21 steps 0.02 s apart roll the text from old to new in about 0.4 s. For example, 100 to
		// 300 shows 100, 110, 120 and so on, ending exactly on 300.
		for (int i = 0; i < count + 1; i++)
		{
			temp = (int)(oldValue + (newValue - oldValue) * i / (float)count);
			ValueText.text = temp.ToString();
			yield return new WaitForSeconds(0.02f);
		}
	}

}
