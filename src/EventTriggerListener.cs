using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// uGUI 点击监听：挂在按钮物体上，把点击转给 onClick，回调参数是被点的物体，
/// 这样一个回调可以分辨多个按钮（GMCharacter / GMMount 测试场景使用）。
/// </summary>
public class EventTriggerListener : EventTrigger
{
	public delegate void VoidDelegate(GameObject go);

	public VoidDelegate onClick;

	/// <summary>
	/// 取得物体上的监听组件，没有就加一个。同一物体只会有一个监听，
	/// 所以重复 Get 后赋值 onClick 会替换之前的回调。
	/// </summary>
	public static EventTriggerListener Get(GameObject go)
	{
		EventTriggerListener listener = go.GetComponent<EventTriggerListener>();
		if (listener == null)
		{
			listener = go.AddComponent<EventTriggerListener>();
		}
		return listener;
	}

	public override void OnPointerClick(PointerEventData eventData)
	{
		if (onClick != null)
		{
			onClick(gameObject);
		}
	}
}
