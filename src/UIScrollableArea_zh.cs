/*
 * Moves a content object along one axis from its starting local position by Value times the
 * overflow length. The scrollbar, dragging on the background and inertia after release all drive
 * it. SetValue keeps Value, the scrollbar and the content position in step.
 */
using UnityEngine;

/// <summary>
/// 滚动区域（2D Toolkit tk2dUIScrollableArea 的修改版）。
/// 内容沿一个方向移动 Value * (ContentLength - VisibleAreaLength)：Value 0 显示开头，1 显示结尾；
/// 内容不超过可见区域时不滚动，并隐藏滚动条。
/// </summary>
public class UIScrollableArea_zh : MonoBehaviour
{
	public enum Axes
	{
		XAxis,
		YAxis
	}

	public Axes scrollAxes = Axes.YAxis;

	/// <summary>
	/// 可见区域长度（与ContentLength同单位）
	/// </summary>
	public float visibleAreaLength = 1f;

	public GameObject contentContainer;

	public tk2dUIScrollbar scrollBar;

	/// <summary>
	/// 拖拽区域
	/// </summary>
	public tk2dUIItem backgroundUIItem;

	/// <summary>
	/// 松手后是否继续惯性滚动
	/// </summary>
	public bool allowSwipeScrollingInertia = true;

	[SerializeField] float contentLength = 1f;
	float percent;

	Transform contentTrans;
	Vector3 contentInitPos;

	bool isDragging;
	Vector3 dragStartPointer;
	float dragStartValue;
	float lastDragValue;
	float swipeVelocity;
	bool isUpdatingScrollBar;

	const float InertiaDamping = 5f;
	const float MinInertiaVelocity = 0.01f;

	/// <summary>
	/// 内容长度。改变长度时内容保持在原来的位置（Value 按新长度换算）。
	/// </summary>
	public float ContentLength
	{
		get { return contentLength; }
		set
		{
			// Keeps the scrolled distance: length 10, visible 4 and Value 0.5 give offset 3; at
			// length 7 the range is 3, so Value becomes 1 and the offset stays 3.
			float prevRange = contentLength - visibleAreaLength;
			float newRange = value - visibleAreaLength;
			float newValue = 0f;
			if (newRange > 0f && prevRange > 0f)
			{
				newValue = prevRange * percent / newRange;
			}
			contentLength = value;
			UpdateScrollBarActiveState();
			// Forced, because the offset depends on the range even when Value is unchanged.
			SetValue(newValue, true);
		}
	}

	/// <summary>
	/// 滚动位置 0..1
	/// </summary>
	public float Value
	{
		get { return percent; }
		set { SetValue(value, false); }
	}

	void Awake()
	{
		FindContent();
		UpdateScrollBarActiveState();
		UpdateContentPosition();
	}

	void OnEnable()
	{
		scrollBar.OnScroll += ScrollBarMove;
		backgroundUIItem.OnDown += BackgroundDown;
	}

	void OnDisable()
	{
		scrollBar.OnScroll -= ScrollBarMove;
		backgroundUIItem.OnDown -= BackgroundDown;
		// Disabling drops any drag in progress and any inertia, so neither resumes on re-enable.
		isDragging = false;
		swipeVelocity = 0f;
	}

	void FindContent()
	{
		if (contentTrans != null)
		{
			return;
		}
		contentTrans = contentContainer.transform;
		contentInitPos = contentTrans.localPosition;
	}

	float ScrollRange
	{
		get { return Mathf.Max(0f, contentLength - visibleAreaLength); }
	}

	void SetValue(float value, bool forceUpdate)
	{
		value = Mathf.Clamp01(value);
		if (ScrollRange <= 0f)
		{
			value = 0f;
		}
		if (value == percent && !forceUpdate)
		{
			return;
		}
		percent = value;
		UpdateContentPosition();
		// Writing scrollBar.Value can raise OnScroll; the flag stops ScrollBarMove from feeding it
		// back into SetValue.
		if (!isUpdatingScrollBar)
		{
			isUpdatingScrollBar = true;
			scrollBar.Value = percent;
			isUpdatingScrollBar = false;
		}
	}

	void UpdateContentPosition()
	{
		FindContent();
		float offset = percent * ScrollRange;
		Vector3 pos = contentInitPos;
		if (scrollAxes == Axes.YAxis)
		{
			// 往下滚动时内容向上移动
			pos.y += offset;
		}
		else
		{
			// 往右滚动时内容向左移动
			pos.x -= offset;
		}
		contentTrans.localPosition = pos;
	}

	void UpdateScrollBarActiveState()
	{
		scrollBar.gameObject.SetActive(contentLength > visibleAreaLength);
	}

	void ScrollBarMove(tk2dUIScrollbar bar)
	{
		if (isUpdatingScrollBar)
		{
			return;
		}
		isUpdatingScrollBar = true;
		SetValue(bar.Value, false);
		isUpdatingScrollBar = false;
	}

	#region 拖拽

	void BackgroundDown()
	{
		// Nothing to scroll, so no drag starts.
		if (ScrollRange <= 0f)
		{
			return;
		}
		isDragging = true;
		swipeVelocity = 0f;
		dragStartPointer = PointerWorldPos();
		dragStartValue = percent;
		lastDragValue = percent;
	}

	bool IsPointerHeld()
	{
		// Any touch or the left mouse button counts as still holding.
		return Input.GetMouseButton(0) || Input.touchCount > 0;
	}

	Vector3 PointerWorldPos()
	{
		Vector3 screenPos = Input.touchCount > 0 ? (Vector3)Input.GetTouch(0).position : Input.mousePosition;
		return Camera.main.ScreenToWorldPoint(screenPos);
	}

	void Update()
	{
		if (isDragging)
		{
			if (IsPointerHeld())
			{
				Vector3 delta = PointerWorldPos() - dragStartPointer;
				// Pointer movement is in world units; dividing by the lossy scale converts it to
				// the content's length units.
				Vector3 scale = transform.lossyScale;
				float move;
				if (scrollAxes == Axes.YAxis)
				{
					// 向上拖动内容上移，Value变大
					move = scale.y != 0f ? delta.y / scale.y : 0f;
				}
				else
				{
					// 向左拖动内容左移，Value变大
					move = scale.x != 0f ? -delta.x / scale.x : 0f;
				}
				float range = ScrollRange;
				if (range > 0f)
				{
					// Example: a range of 6 and a move of 1.5 units add 0.25 to the Value held at
					// drag start.
					Value = dragStartValue + move / range;
				}
				if (Time.deltaTime > 0f)
				{
					// Velocity is Value per second over the last frame, and inertia continues with
					// it after release.
					swipeVelocity = (percent - lastDragValue) / Time.deltaTime;
				}
				lastDragValue = percent;
			}
			else
			{
				isDragging = false;
				if (!allowSwipeScrollingInertia)
				{
					swipeVelocity = 0f;
				}
			}
		}
		else if (swipeVelocity != 0f)
		{
			// 惯性滚动，速度逐渐衰减，到两端时停止
			float before = percent;
			Value = percent + swipeVelocity * Time.deltaTime;
			// The velocity loses 5 × deltaTime of its speed each frame, about 8% at 60 fps, and
			// all of it when a frame lasts 0.2 s or more.
			swipeVelocity -= swipeVelocity * Mathf.Min(1f, InertiaDamping * Time.deltaTime);
			// Also stops when clamping at either end left Value unchanged.
			if (Mathf.Abs(swipeVelocity) < MinInertiaVelocity || percent == before)
			{
				swipeVelocity = 0f;
			}
		}
	}

	#endregion
}
