/*
 * Opens and closes the friend panel and switches between its tabs. When closed, the root sits off
 * to the side at x = 12, with the mask transparent and the frame at 0.2 scale. Opening moves it
 * in, fades the mask up and scales the frame to full size. Closing reverses the tweens, and then
 * HidePanel moves the panel away and ends any invite mode. Tabs are switched by z depth rather
 * than by enabling objects.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;

public class FriendPanelControl : MonoBehaviour {
	public GameObject friendFrame;

	public tk2dSprite BGMask;

	public tk2dUIItem closeBtn;

	public tk2dUIItem panelCloseBtn;

	public tk2dUIItem[] panelSwitchBtns;

	public Transform[] panels;

	int curPanelIndex;

	int CurPanelIndex
	{
		get
		{
			return curPanelIndex;
		}
		set
		{
			// Pushes the old panel to z = 1, updates both tab buttons and brings the new panel to
			// z = 0. Setting the index the panel already shows does nothing.
			if(curPanelIndex != value)
			{
				panels[curPanelIndex].localPosition = new Vector3(panels[curPanelIndex].localPosition.x,panels[curPanelIndex].localPosition.y,1.0f);

				SwitchBtn(curPanelIndex,value);

				curPanelIndex = value;
				panels[curPanelIndex].localPosition = new Vector3(panels[curPanelIndex].localPosition.x,panels[curPanelIndex].localPosition.y,0.0f);
			}
		}
	}

	public static FriendPanelControl instance;

	public bool isOpen;

	void Awake()
	{
		instance = this;
		// Starts in the same state ClosePanel leaves, so the first OpenPanel tweens from it.
		transform.localPosition = new Vector3 (12f, 0f, 1f);

		BGMask.color = new Color(1.0f,1.0f,1.0f,0.0f);

		friendFrame.transform.localScale = Vector3.one * 0.2f;
	}

	void OnEnable()
	{
		closeBtn.OnClick += ClosePanel;
		panelCloseBtn.OnClick += ClosePanel;

		for(int i=0;i<panelSwitchBtns.Length;i++)
		{
			// Tabs react on press through OnDownUIItem, while the close buttons use OnClick.
			panelSwitchBtns[i].OnDownUIItem += PanelSwitchBtnClick;
		}
	}

	void OnDisable()
	{
		closeBtn.OnClick -= ClosePanel;
		panelCloseBtn.OnClick -= ClosePanel;

		for(int i=0;i<panelSwitchBtns.Length;i++)
		{
			panelSwitchBtns[i].OnDownUIItem -= PanelSwitchBtnClick;
		}
	}

	void PanelSwitchBtnClick(tk2dUIItem btn)
	{
		for(int i=0;i<panelSwitchBtns.Length;i++)
		{
			if(btn == panelSwitchBtns[i])
			{
				CurPanelIndex = i;
			}
		}
	}

	void SwitchBtn(int oldValue, int newValue)
	{
		//旧按钮状态设置
		panelSwitchBtns[oldValue].transform.FindChild("BG").GetComponent<tk2dSprite>().SetSprite("SwitchBtnBG_0");
		// Icon names join the index and a 0/1 state; for example, tab 2 becoming active uses
		// friendPanelBtn_2_1.
		panelSwitchBtns[oldValue].transform.FindChild("Sprite").GetComponent<tk2dSprite>().SetSprite("friendPanelBtn_"+oldValue+"_0");
		//新按钮状态设置
		panelSwitchBtns[newValue].transform.FindChild("BG").GetComponent<tk2dSprite>().SetSprite("SwitchBtnBG_1");
		panelSwitchBtns[newValue].transform.FindChild("Sprite").GetComponent<tk2dSprite>().SetSprite("friendPanelBtn_"+newValue+"_1");
	}
	
	public void OpenPanel () 
	{
		isOpen = true;
		transform.localPosition = -Vector3.forward * 0.55f;
		
		Util_zh.AlphaTo(BGMask.gameObject,0f,0.7f,0.1f);
		Util_zh.DoTweenHandle(mITweenType.ScaleTo,Ease.OutBack,0.35f,Vector3.one,friendFrame,false);
	}

	public void ClosePanel()
	{
		isOpen = false ;
		Util_zh.AlphaTo(BGMask.gameObject,0.7f,0f,0.3f);
		Hashtable tweenHT = new Hashtable();
		tweenHT.Add("easeType",iTween.EaseType.easeInBack);
		tweenHT.Add("time",0.2f);
		tweenHT.Add("scale",Vector3.one * 0.2f);
		// iTween calls HidePanel by name on this object when the scale-down ends, so renaming that
		// method stops the panel from moving away.
		tweenHT.Add("oncomplete","HidePanel");
		tweenHT.Add("oncompletetarget",gameObject);
		
		iTween.ScaleTo(friendFrame, tweenHT);

	}

	void HidePanel () 
	{
		transform.localPosition = new Vector3 (12f, 0f, 1f);
		if (FriendManager.instance.IsInviting) {
			FriendManager.instance.IsInviting = false;
			FriendManager.instance.IsInviteAll = false;
		}
	}

	public void SetPanel(int panelIndex,bool isOpen = false)
	{
		CurPanelIndex = panelIndex;
		if(isOpen)
		{
			OpenPanel();
		}
	}

}
