using System;

public class ValueUpdateEventArgs : EventArgs
{
	/// <summary>
	/// 变化的值的名字，如 "CoinValue"、"RoleID"、"Level"
	/// </summary>
	public string key;

	/// <summary>
	/// 变化前的值（装箱，按 key 转回原类型）
	/// </summary>
	public object oldValue;

	public object newValue;

	/// <summary>
	/// true 表示这次没有成交（如货币不足），值并未改变
	/// </summary>
	public bool deal;
}
