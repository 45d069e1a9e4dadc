using UnityEngine;

/// <summary>
/// 面板滑入滑出（如聊天面板）：显示时滑到 showOnPosX，隐藏时滑回 showOffPosX。
/// The panel starts where isShowPanel says, without a tween. The optional OnOffBtn toggles it. On a
/// chat panel, showing opens the chat and hiding closes the quick chat, as PlayerInfoPanelMove does.
/// </summary>
public class PanelOnOffMove : MonoBehaviour
{
	public float showOffPosX;
	public float showOnPosX;
	public float moveTime = 0.4f;
	public bool isShowPanel;

	/// <summary>
	/// 开关按钮（可选）
	/// </summary>
	public tk2dUIItem OnOffBtn;

	void Awake()
	{
		Vector3 pos = transform.localPosition;
		pos.x = isShowPanel ? showOnPosX : showOffPosX;
		transform.localPosition = pos;
	}

	void OnEnable()
	{
		if (OnOffBtn != null)
		{
			OnOffBtn.OnClick += OnOffBtnClick;
		}
	}

	void OnDisable()
	{
		if (OnOffBtn != null)
		{
			OnOffBtn.OnClick -= OnOffBtnClick;
		}
	}

	void OnOffBtnClick()
	{
		ShowPanel(!isShowPanel);
	}

	/// <summary>
	/// 显示或隐藏面板
	/// </summary>
	public void ShowPanel(bool isShow)
	{
		isShowPanel = isShow;

		Vector3 targetPos = transform.localPosition;
		targetPos.x = isShow ? showOnPosX : showOffPosX;
		// 先停止正在进行的滑动，快速连点时不会互相干扰
		DG.Tweening.DOTween.Kill(gameObject, false);
		Util_zh.DoTweenHandle(mITweenType.MoveTo, DG.Tweening.Ease.OutExpo, moveTime, targetPos, gameObject, true, 0);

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
