/*
 * Keeps the content position and CharacterShow.CurShowEleNum in step. The buttons and the drag
 * release both go through SlideTo, which clamps the index and sets CurShowEleNum. CharacterShow's
 * events then call ShowNumChange, which updates the battle markers and tweens content unless a
 * drag is in progress. A drag starts on clickArea's down event, and Update tracks it until no
 * mouse button or touch is held.
 */
using UnityEngine;

/// <summary>
/// 角色界面的角色滑动列表：左右滑动（或点左右按钮）切换查看的角色，松手后对齐到最近的角色；
/// 点击区域（或双击角色）把查看中的已解锁角色设为出战角色。
/// content 里每个角色一格，沿 x 相隔 eleOffset：content 在 x = -i * eleOffset 时第 i 个角色居中。
/// </summary>
public class ScrollViewSlide_zh : MonoBehaviour
{
	public Transform content;
	public float eleOffset = 4f;
	public float moveTime = 0.3f;

	/// <summary>
	/// 滑动超过该距离（世界坐标）即切换到相邻角色
	/// </summary>
	public float slideDistance = 0.5f;

	/// <summary>
	/// 滑动和点击区域
	/// </summary>
	public tk2dUIItem clickArea;
	public tk2dUIItem leftBtn;
	public tk2dUIItem rightBtn;

	/// <summary>
	/// 已出战标记
	/// </summary>
	public Transform pitchOnTextSprite;

	/// <summary>
	/// 点击出战提示
	/// </summary>
	public Transform clickPitchOnTrans;

	private bool isDragging;
	/// <summary>
	/// Set once the pointer moves more than 0.05 world units; it blocks the click that follows a
	/// slide.
	/// </summary>
	private bool isSlid;
	private float dragStartX;
	private float contentStartX;

	public static ScrollViewSlide_zh instance;

	void Awake()
	{
		instance = this;
	}

	void OnEnable()
	{
		CharacterShow.CurShowNumEvent += ShowNumChange;
		CharacterShow.SelectCharacterNumEvent += ShowNumChange;
		clickArea.OnDown += ClickAreaDown;
		clickArea.OnClick += ClickAreaClick;
		leftBtn.OnClick += LeftBtnClick;
		rightBtn.OnClick += RightBtnClick;
	}

	void OnDisable()
	{
		CharacterShow.CurShowNumEvent -= ShowNumChange;
		CharacterShow.SelectCharacterNumEvent -= ShowNumChange;
		clickArea.OnDown -= ClickAreaDown;
		clickArea.OnClick -= ClickAreaClick;
		leftBtn.OnClick -= LeftBtnClick;
		rightBtn.OnClick -= RightBtnClick;
		isDragging = false;
	}

	void Start()
	{
		MoveContent(CharacterShow.instance.CurShowEleNum, false);
		ShowNumChange(CharacterShow.instance.CurShowEleNum);
	}

	/// <summary>
	/// 点击区域：把查看中的角色设为出战角色（未解锁的角色不能出战）
	/// </summary>
	public void ClickAreaButtonClick()
	{
		// 主界面的角色也会双击，只在角色界面响应
		if (UISceneManager.Instance.currentSence != EScene.character)
		{
			return;
		}
		CharacterShow show = CharacterShow.instance;
		// Viewing the character already in battle does nothing.
		if (show.CurShowEleNum == show.SelectCharacterNum || !show.RoleAttributes.isUnlock)
		{
			return;
		}
		CharacterAttribute_UI.instance.PitchOnBtnClick();
	}

	void ClickAreaClick()
	{
		// 滑动结束时的抬起不算点击
		if (!isSlid)
		{
			ClickAreaButtonClick();
		}
	}

	void LeftBtnClick()
	{
		SlideTo(CharacterShow.instance.CurShowEleNum - 1);
	}

	void RightBtnClick()
	{
		SlideTo(CharacterShow.instance.CurShowEleNum + 1);
	}

	void SlideTo(int index)
	{
		CharacterShow show = CharacterShow.instance;
		int count = GlobalData.ClothIDs.Length;
		// The character count is GlobalData.ClothIDs.Length; with 5 characters, index -1 clamps to
		// 0 and index 7 clamps to 4.
		index = Mathf.Clamp(index, 0, count - 1);
		MoveContent(index, true);
		// MoveContent still runs at either end, which snaps content back after a drag past the
		// edge.
		if (index != show.CurShowEleNum)
		{
			show.CurShowEleNum = index;
		}
	}

	void MoveContent(int index, bool tween)
	{
		Vector3 target = content.localPosition;
		// Index 2 with eleOffset 4 gives x = -8.
		target.x = -index * eleOffset;
		// Any running tween is killed first, so the new target replaces it instead of competing
		// with it.
		Util_zh.DoTweenKill(content.gameObject);
		if (tween && moveTime > 0f)
		{
			Util_zh.DoTweenHandle(mITweenType.MoveTo, DG.Tweening.Ease.OutCubic, moveTime, target, content.gameObject, true);
		}
		else
		{
			content.localPosition = target;
		}
	}

	void ShowNumChange(int num)
	{
		CharacterShow show = CharacterShow.instance;
		bool isSelect = show.CurShowEleNum == show.SelectCharacterNum;
		pitchOnTextSprite.renderer.enabled = isSelect;
		clickPitchOnTrans.renderer.enabled = !isSelect && show.RoleAttributes.isUnlock;
		// During a drag the pointer sets the position; the release then calls SlideTo, which
		// tweens to the final spot.
		if (!isDragging)
		{
			MoveContent(show.CurShowEleNum, true);
		}
	}

	#region 滑动

	void ClickAreaDown()
	{
		isDragging = true;
		isSlid = false;
		dragStartX = PointerWorldX();
		contentStartX = content.localPosition.x;
		// Stops a running snap tween, so the drag starts from where content actually is.
		Util_zh.DoTweenKill(content.gameObject);
	}

	float PointerWorldX()
	{
		// Uses the first touch when there is one, and the mouse otherwise.
		Vector3 screenPos = Input.touchCount > 0 ? new Vector3(Input.GetTouch(0).position.x, Input.GetTouch(0).position.y, 0f) : Input.mousePosition;
		return Camera.main.ScreenToWorldPoint(screenPos).x;
	}

	void Update()
	{
		if (!isDragging)
		{
			return;
		}
		float delta = PointerWorldX() - dragStartX;
		// While input is held the drag continues, and content follows the pointer one-to-one from
		// its start position.
		if (Input.GetMouseButton(0) || Input.touchCount > 0)
		{
			if (Mathf.Abs(delta) > 0.05f)
			{
				isSlid = true;
			}
			if (isSlid)
			{
				Vector3 pos = content.localPosition;
				pos.x = contentStartX + delta;
				content.localPosition = pos;
			}
			return;
		}
		// 松手：滑动距离够大就切换到相邻角色，否则回到原位
		isDragging = false;
		if (!isSlid)
		{
			return;
		}
		int index = CharacterShow.instance.CurShowEleNum;
		// With slideDistance 0.5, dragging left by 0.6 gives delta -0.6 and shows the next
		// character, a drag of +0.6 shows the previous one, and anything shorter snaps back to the
		// current one.
		if (delta <= -slideDistance)
		{
			index++;
		}
		else if (delta >= slideDistance)
		{
			index--;
		}
		SlideTo(index);
	}

	#endregion
}
