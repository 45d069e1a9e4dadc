/*
 * Slides a panel along x between two positions with a tween, toggled by a button or by ShowPanel.
 */
using UnityEngine;

/// <summary>
/// 面板滑入滑出（如聊天面板）：显示时滑到 showOnPosX，隐藏时滑回 showOffPosX。
/// 聊天面板显示时打开聊天，隐藏时收起快捷聊天，与 PlayerInfoPanelMove 相同。
/// </summary>
public class PanelOnOffMove : MonoBehaviour
{
	public float showOffPosX;
	public float showOnPosX;
	public float moveTime = 0.4f;
	public bool isShowPanel;

	public tk2dUIItem OnOffBtn;

	void Awake()
	{
		Vector3 pos = transform.localPosition;
		// Awake puts the panel in its starting state at once, without a tween.
		pos.x = isShowPanel ? showOnPosX : showOffPosX;
		transform.localPosition = pos;
	}

	void OnEnable()
	{
		OnOffBtn.OnClick += OnOffBtnClick;
	}

	void OnDisable()
	{
		OnOffBtn.OnClick -= OnOffBtnClick;
	}

	void OnOffBtnClick()
	{
		// ShowPanel stores the new state before tweening, so repeated clicks alternate between
		// shown and hidden.
		ShowPanel(!isShowPanel);
	}

	public void ShowPanel(bool isShow)
	{
		isShowPanel = isShow;

		Vector3 targetPos = transform.localPosition;
		targetPos.x = isShow ? showOnPosX : showOffPosX;
		// 先停止正在进行的滑动，快速连点时不会互相干扰
		DG.Tweening.DOTween.Kill(gameObject, false);
		Util_zh.DoTweenHandle(mITweenType.MoveTo, DG.Tweening.Ease.OutExpo, moveTime, targetPos, gameObject, true, 0);

		// Only the chat panel triggers chat side effects; any other panel using this script only
		// slides.
		if (GetComponent<ChatPanelManager>())
		{
			if (isShow)
			{
				ChatControl.instance.OpenPanel();
			}
			else
			{
				QuickChatControl.instance.CloseQuickChatPanel();
			}
		}
	}
}
