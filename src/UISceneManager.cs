/*
 * Drives the menu screens. Each EScene value indexes Sences, SwitchSceneInitPos and scenesName, so
 * those arrays must follow the enum order. A screen is shown by moving its module to the origin
 * and hidden by moving it back to the spot recorded in Awake. SwitchSence swaps screens, records
 * where the next screen came from, closes open panels and replays the top bar. BackBtnClick and
 * the Escape key walk that history back.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using JSONClass;
using ProtocClass;

public class UISceneManager : MonoBehaviour
{

	public SenceModuleMove[] Sences;
	string[] scenesName = new string[]{"主界面", "角色", "任务", "设置", "商城", "寻宝", "匹配房间", "排行榜"};
	public EScene currentSence = EScene.main;
	public tk2dSprite BG;

	Vector3 SwitchSceneShowOnPos = Vector3.zero;

	Vector3[] SwitchSceneInitPos;

	public AudioSource audioSource;

	public static bool _refuseExitScene;

	public ExitHint exitHintPre;
	public GameObject refuseInputPanel;

	/// <summary>
	/// 999 marks the value as not yet computed; the getter works it out once from the screen aspect
	/// ratio.
	/// </summary>
	static float _screenOffsetScale = 999f;
	/// <summary>
	/// 屏幕偏移比例
	/// </summary>
	/// <value>The screen offset scale.</value>
	public static float screenOffsetScale
	{
		get
		{
			if (_screenOffsetScale == 999)
			{
				float baseScceenScale = 1.5f;
				float standardScreenScale = 1.0f;
				// Ratio 1.5 maps to 0, 1.8 to 1 and 1.3 to -1. A 1920x1080 screen (1.778) gives
				// (1.778-1.5)/0.3 ≈ 0.93, and a 4:3 screen (1.333) gives (1.333-1.5)/0.2 ≈ -0.83.
				float testScreenScale = (float)Screen.width / (float)Screen.height;
				if (testScreenScale > baseScceenScale)
				{
					standardScreenScale = 1.8f;

					_screenOffsetScale = (testScreenScale - baseScceenScale) / (standardScreenScale - baseScceenScale);
				}
				else if (testScreenScale < baseScceenScale)
				{
					standardScreenScale = 1.3f;

					_screenOffsetScale = (testScreenScale - baseScceenScale) / (baseScceenScale - standardScreenScale);
				}
				else
				{
					_screenOffsetScale = 0f;
				}
			}

			return _screenOffsetScale;
		}
		set { _screenOffsetScale = value; }
	}

	public static bool refuseExitScene
	{
		get { return _refuseExitScene; }
		set 
		{
			_refuseExitScene = value;
			Debug.Log("refuseExitScene:"+refuseExitScene);
		}
	}

	/// <summary>
	/// The Instance of UISceneManager.
	/// </summary>
	public static UISceneManager Instance;

	/// <summary>
	/// Awake this instance.
	/// </summary>
	private void Awake()
	{
		Instance = this;
		refuseExitScene = false;

		TemporaryData.GetInstance().InitialData();
		AccountInformation.Instance.mInit();
		GlobalData.GetData();
		ResourceLoading.GetInstance();

		// Initial positions are recorded before any screen is moved, since hiding a screen later
		// restores it to exactly this spot.
		SwitchSceneInitPos = new Vector3[Sences.Length];
		for (int i = 0; i < Sences.Length; i++)
		{
			SwitchSceneInitPos[i] = Sences[i].transform.localPosition;
		}
		KBEMgr.Instance.reqEnterScene(0, -1);

		Transform Mask = transform.FindChild("Mask");
		Mask.gameObject.SetActive(true);
		Util_zh.AlphaTo(Mask.gameObject, 1.0f, 0.0f, 0.2f);


		Destroy(Mask.gameObject,0.3f);
		audioSource.Play();

		StartCoroutine("ShowMainScene");


		if(GlobalData.isAutoTest)
		{
			AutoCtrl.Instance.SetScene((int)EScene.character); //自动测试
			if (LoadingSaveData.GetInstance().mountData.Count == 0)
			{
				PetManager.instance.CreateNewPet(EggQuality.Level_C);
			}
		}
	}

	IEnumerator ShowMainScene()
	{
		yield return 1;

		currentSence = EScene.main;
		Sences[(int)currentSence].transform.localPosition = SwitchSceneShowOnPos;
		Sences[(int)currentSence].Move();
	}

	/// <summary>
	/// 切换场景操作方法
	/// </summary>
	/// <param name="NextSence">下个场景枚举类型</param>
	public void SwitchSence(EScene NextSence)
	{
		SwitchSence(currentSence, NextSence);
	}

	/// <summary>
	/// 切换场景操作方法
	/// </summary>
	/// <param name="PreviousScene">上个场景枚举类型</param>
	/// <param name="NextSence">下个场景枚举类型</param>
	public void SwitchSence(EScene PreviousScene, EScene NextSence)
	{
		SwitchSence(currentSence, NextSence, false);
	}

	/// <summary>
	/// 切换场景操作方法
	/// </summary>
	/// <param name="PreviousScene">上个场景枚举类型</param>
	/// <param name="NextSence">下个场景枚举类型</param>
	/// <param name="isBack">是否是返回按钮的调用</param>
	public void SwitchSence(EScene PreviousScene, EScene NextSence , bool isBack)
	{
		UpBarManager.instance.ShowSceneName(scenesName[(int)NextSence]);

		Sences[(int)PreviousScene].transform.localPosition = SwitchSceneInitPos[(int)PreviousScene];
		Sences[(int)PreviousScene].isShowOn = false;

		Sences[(int)NextSence].transform.localPosition = SwitchSceneShowOnPos;
		Sences[(int)NextSence].isShowOn = true;

		// Only an actual change updates the history, the 3D camera, the back button and the open
		// panels. Calling with the current screen just re-places it at the origin and replays the
		// bar.
		if (currentSence != NextSence)
		{
			currentSence = NextSence;
			// Forward moves store the origin screen for BackBtnClick; back moves keep the stored
			// value, so the history is not overwritten.
			if (!isBack)
			{ Sences[(int)NextSence].PreviousScene = PreviousScene; }
			else
			{
				if (PreviousScene == EScene.character)
				{
					if (CharacterSenceManager.instance.CurrentPageNum == 2)
					{
						CharacterShow.instance.HideEffect();
					}
				}
			}
	
			// Leaving the pvp room restores the 2D background and turns the 3D camera off;
			// entering it below does the reverse.
			if (PreviousScene == EScene.pvpRoom)
			{
				BG.renderer.enabled = true;
				Camera3DCtrl.instance.Camera3DEnable(false);
			}
			if (PreviousScene == EScene.luckyDraw)
			{
				LuckyDrawManager.instance.CloseAwardPanel();
			}
			
			Sences[(int)NextSence].Move();
			UpBarManager.instance.ShowBackButton(Sences[(int)NextSence].HasBackButton);
			
			if (currentSence == EScene.main)
			{
				MainSceneManager.instance.FreshCharacter();
			}
			else if (currentSence == EScene.pvpRoom)
			{
				BG.renderer.enabled = false;
				Camera3DCtrl.instance.Camera3DEnable(true);
			}
			
			CheckPanelClose();
		}
		UpBarManager.instance.ShowUpperMenuBar();
	}

	/// <summary>
	/// Closes every listed panel that is open rather than stopping at the first, so popups from the
	/// old screen do not stay up.
	/// </summary>
	void CheckPanelClose()
	{
		if (BuyHint.instance.isOpen)
		{
			BuyHint.instance.OnClick(BuyHint.instance.btn_fail);
		}
		if (GetAwardManager.instance.isOpen)
		{
			GetAwardManager.instance.ClosePanel();
		}
		if (FriendPanelControl.instance.isOpen)
		{
			FriendPanelControl.instance.ClosePanel();
		}
		if (ChatPanelManager.instance.GetComponent<PanelOnOffMove>().isShowPanel)
		{
			ChatPanelManager.instance.GetComponent<PanelOnOffMove>().ShowPanel(false);
		}
		if (ShowPlayerInfoMgr.instance.isOpen)
		{
			ShowPlayerInfoMgr.instance.CloseInfoPanel();
		}
		if (PromotionManager.instance.isOpen)
		{
			PromotionManager.instance.ClosePanel();	
		}
		if (MainSceneManager.instance.isLevelHintOpen)
		{
			MainSceneManager.instance.LevelHintCancelBtnClick();
		}
		if (UserInfoManager.instance.isOpen)
		{
			UserInfoManager.instance.CloseBtnClick();
		}
		if (MailManager.instance.isOpen)
		{
			MailManager.instance.CloseMailPanel();
		}
	}

	/// <summary>
	/// 返回按钮回调方法
	/// </summary>
	public void BackBtnClick()
	{
		//pvp 游戏场景
		if (currentSence == EScene.pvpRoom)
		{
		  // While refuseExitScene is set, back in the pvp room only shows a hint and stays put.
		  // Otherwise it leaves the room and falls through to the normal back step.
		  if (refuseExitScene)
	      {
				RoomControl.instance.RefuseExitHint();
				return;
		  }
		  else
		  {
				 RoomPlayerManager.instance.ReqLeaveRoom();
				 RoomControl.instance.ExitRoom();
		  }
		
		}



		EScene backScene = Sences[(int)currentSence].PreviousScene;
		if (currentSence == EScene.character)
		{
			// On character page 4, back is handled by PetBtnClick instead of leaving the screen.
			if (CharacterSenceManager.instance.CurrentPageNum == 4)
			{
				CharacterSenceManager.instance.PetBtnClick();
				return;
			}
		}
		// Guards against two screens pointing back at each other. If A came from B and B came from
		// A, back from A would bounce between them, so it goes to main instead.
		if (Sences[(int)backScene].PreviousScene == currentSence)
		{
			backScene = EScene.main;
		}
		SwitchSence(currentSence, backScene, true);

		// SwitchSence already closes panels when the screen changes; this call also covers the
		// case where backScene is the current screen.
		CheckPanelClose();
	}


	void Update()
	{
		//点击返回键
		if(Input.GetKeyDown(KeyCode.Escape)
			&& !refuseExitScene && !GuideUI.isGuide
			)
		{
			if (BuyHint.instance.isOpen)
			{
				BuyHint.instance.OnClick(BuyHint.instance.btn_fail);
				return;
			}
			
			if (GetAwardManager.instance.isOpen)
			{
				GetAwardManager.instance.ClosePanel();
				return;
			}
			
			if (FriendPanelControl.instance.isOpen)
			{
				FriendPanelControl.instance.ClosePanel();
				return;
			}
			
			if (ChatPanelManager.instance.GetComponent<PanelOnOffMove>().isShowPanel)
			{
				ChatPanelManager.instance.GetComponent<PanelOnOffMove>().ShowPanel(false);
				return;
			}
			if (ShowPlayerInfoMgr.instance.isOpen)
			{
				ShowPlayerInfoMgr.instance.CloseInfoPanel();
				return;
			}
			
			if (currentSence == EScene.main)
			{
				if (PVPOptionMgr.instance.isOpen)
				{
					PVPOptionMgr.instance.ClosePanel();
					return;
				}
				
				if (PromotionManager.instance.isOpen)
				{
					PromotionManager.instance.ClosePanel();
					return;
				}
				
				if (MainSceneManager.instance.isLevelHintOpen)
				{
					MainSceneManager.instance.LevelHintCancelBtnClick();
					return;
				}
				
				if (UserInfoManager.instance.isOpen)
				{
					UserInfoManager.instance.CloseBtnClick();
					return;
				}
				
				if (MailManager.instance.isOpen)
				{
					MailManager.instance.CloseMailPanel();
					return;
				}
				
				// In Qudao login mode the exit goes through the SDK; otherwise an exit hint popup
				// is spawned in front of the UI.
				if (GlobalData.loadMode == LoginMode.Qudao)
				{
					LORVOTEC.Instance.YiJieSDK.Exit();
				}
				else
				{
					var hint = exitHintPre.Spawn();
					hint.transform.position = new Vector3(0, 1.8f, -5f);
				}
			}
			else
			{
				BackBtnClick();
			}
		}
	}
	

}
