// Stand-in for 2D Toolkit's UI item (tk2dUIItem, a button) and scroll bar (tk2dUIScrollbar), written from
// the game's calls. There is no touch input: the host's `click` command calls SimulateClick, which raises
// the events a press and release on the item would raise (`press` and `release` raise them apart, for a
// finger held on the item: SimulatePress, SimulateRelease). As in 2D Toolkit, each event can also be sent
// as a message (named in the Inspector: SendMessageOn...MethodName) to sendMessageTarget; the game wires
// a few handlers that way (e.g. CharacterMainPlayrtInputAndOutput.SkillReleaseBtnClickDown/Up,
// SettingSenceManager.SetSliderVolume), which its builders set.
using System;
using UnityEngine;

public class tk2dUIItem : MonoBehaviour
{
	public GameObject sendMessageTarget;
	public string SendMessageOnDownMethodName = "";
	public string SendMessageOnUpMethodName = "";
	public string SendMessageOnClickMethodName = "";
	public string SendMessageOnReleaseMethodName = "";

	public event Action OnDown;
	public event Action OnUp;
	public event Action OnClick;
	public event Action OnRelease;

	public event Action<tk2dUIItem> OnDownUIItem;
	public event Action<tk2dUIItem> OnUpUIItem;
	public event Action<tk2dUIItem> OnClickUIItem;
	public event Action<tk2dUIItem> OnReleaseUIItem;

	/// <summary>True between the press and the release.</summary>
	public bool IsPressed { get; private set; }

	/// <summary>A press and release on the item, as a touch would make: when the item is active in the hierarchy
	/// and enabled it raises, in this order, OnDown, OnRelease, OnUp and OnClick (each first the plain event, then
	/// the one with the item, then the message). A touch finds an item through its collider, so an item whose
	/// collider is switched off cannot be pressed. Returns whether it was clicked.</summary>
	public bool SimulateClick()
	{
		if (!SimulatePress()) return false;
		SimulateRelease();
		return true;
	}

	/// <summary>The press alone, a finger put on the item and held: raises OnDown, as SimulateClick would. Returns
	/// whether it was pressed.</summary>
	public bool SimulatePress()
	{
		if (!isActiveAndEnabled) return false;
		Collider hit = GetComponent<Collider>();
		if (hit != null && !hit.enabled) return false;
		IsPressed = true;
		Raise(OnDown, OnDownUIItem, SendMessageOnDownMethodName);
		return true;
	}

	/// <summary>The finger held since SimulatePress lifted from the item: raises OnRelease, OnUp and OnClick.</summary>
	public void SimulateRelease()
	{
		if (!IsPressed) return;
		IsPressed = false;
		Raise(OnRelease, OnReleaseUIItem, SendMessageOnReleaseMethodName);
		Raise(OnUp, OnUpUIItem, SendMessageOnUpMethodName);
		Raise(OnClick, OnClickUIItem, SendMessageOnClickMethodName);
	}

	/// <summary>The UI manager raises the events from its Update, so a handler's exception is logged, as Unity does
	/// for any script, and the click goes on.</summary>
	void Raise(Action plain, Action<tk2dUIItem> withItem, string methodName)
	{
		try
		{
			if (plain != null) plain();
			if (withItem != null) withItem(this);
			if (sendMessageTarget != null && !string.IsNullOrEmpty(methodName))
				sendMessageTarget.SendMessage(methodName, this, SendMessageOptions.RequireReceiver);
		}
		catch (Exception e)
		{
			Debug.LogException(e);
		}
	}
}

public class tk2dUIScrollbar : MonoBehaviour
{
	[SerializeField] float m_Value;
	[SerializeField] tk2dUIItem m_BarUIItem;
	[SerializeField] tk2dUIItem m_ThumbBtn;

	public GameObject sendMessageTarget;
	public string SendMessageOnScrollMethodName = "";

	/// <summary>Raised when Value changes.</summary>
	public event Action<tk2dUIScrollbar> OnScroll;

	/// <summary>The position of the thumb, 0..1; a change raises OnScroll and sends the scroll message.</summary>
	public float Value
	{
		get { return m_Value; }
		set
		{
			value = Mathf.Clamp01(value);
			if (value == m_Value) return;
			m_Value = value;
			Action<tk2dUIScrollbar> scroll = OnScroll;
			if (scroll != null) scroll(this);
			if (sendMessageTarget != null && !string.IsNullOrEmpty(SendMessageOnScrollMethodName))
				sendMessageTarget.SendMessage(SendMessageOnScrollMethodName, this, SendMessageOptions.RequireReceiver);
		}
	}

	/// <summary>The bar that takes presses. The Inspector sets it in 2D Toolkit; without a scene file a child "Bar"
	/// carrying one is made the first time it is asked for.</summary>
	public tk2dUIItem barUIItem
	{
		get { if (m_BarUIItem == null) m_BarUIItem = MakeItem("Bar"); return m_BarUIItem; }
		set { m_BarUIItem = value; }
	}

	/// <summary>The thumb button; made as a child "Thumb" the first time it is asked for when unset.</summary>
	public tk2dUIItem thumbBtn
	{
		get { if (m_ThumbBtn == null) m_ThumbBtn = MakeItem("Thumb"); return m_ThumbBtn; }
		set { m_ThumbBtn = value; }
	}

	tk2dUIItem MakeItem(string childName)
	{
		Transform child = transform.Find(childName);
		GameObject go = child != null ? child.gameObject : new GameObject(childName);
		if (child == null) go.transform.SetParent(transform, false);
		tk2dUIItem item = go.GetComponent<tk2dUIItem>();
		return item != null ? item : go.AddComponent<tk2dUIItem>();
	}
}
