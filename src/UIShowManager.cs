/*
 * Static relay for role change and role level change: raising one calls every subscribed UI
 * handler synchronously, and raising with no subscribers does nothing.
 */
using System;

/// <summary>
/// 界面显示事件中心：角色切换、角色等级变化时由 RoleManager 通知界面刷新。
/// </summary>
public static class UIShowManager
{
	/// <summary>
	/// 当前角色变化（新角色的属性）
	/// </summary>
	public static event Action<RoleAttribute> RoleEvent;

	/// <summary>
	/// 当前角色等级变化（该等级的数据）
	/// </summary>
	public static event Action<RoleDataManager> RoleLevelEvent;

	public static void OnTriggerRoleEvent(RoleAttribute roleAttribute)
	{
		if (RoleEvent != null)
		{
			RoleEvent(roleAttribute);
		}
	}

	public static void OnTriggerRoleLevelEvent(RoleDataManager roleData)
	{
		if (RoleLevelEvent != null)
		{
			RoleLevelEvent(roleData);
		}
	}
}
