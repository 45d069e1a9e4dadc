using System;

/// <summary>
/// 数据模型基类：值变化时派发 ValueUpdateEvent，界面订阅后刷新。
/// </summary>
public class BaseModel
{
	/// <summary>
	/// The sender passed to handlers is the model itself.
	/// </summary>
	public event EventHandler<ValueUpdateEventArgs> ValueUpdateEvent;

	protected void DispatchValueUpdateEvent(ValueUpdateEventArgs args)
	{
		EventHandler<ValueUpdateEventArgs> handler = ValueUpdateEvent;
		if (handler != null)
		{
			handler(this, args);
		}
	}
}
