/*
 * Keeps the active role's attributes in step with the role model. A RoleID change saves the
 * current attributes back under the old ID and loads the new role's attributes and per-level data.
 * It then tells the UI and passes on the level. A Level change sends that level's data entry to
 * the UI.
 */
using UnityEngine;
using System.Collections.Generic;

public class RoleManager : MonoBehaviour {
	#region 成员属性

	private List<RoleDataManager> roleData;
	private RoleAttribute roleAttribute;
	private RoleDataMoleMgr roleDataModelMgr;
	private bool isHasIntance;
	#endregion

	void Start () {
		isHasIntance = false;
		roleDataModelMgr = ModelMgr.GetInstance ().GetModel<RoleDataMoleMgr>();
		roleDataModelMgr.ValueUpdateEvent += new System.EventHandler<ValueUpdateEventArgs>(OnValueUpdateEventArgs);
	}

	private void OnValueUpdateEventArgs(object obj, ValueUpdateEventArgs valueUpdateEventArgs)
	{
		if(valueUpdateEventArgs.key == "RoleID")
		{
			RoleIDChanage((BaseCharacterID)valueUpdateEventArgs.oldValue , (BaseCharacterID)valueUpdateEventArgs.newValue);
		}

		if(valueUpdateEventArgs.key == "Level")
		{
			LevelChange((int)valueUpdateEventArgs.oldValue , (int)valueUpdateEventArgs.newValue);
		}
	}

	private void RoleIDChanage(BaseCharacterID oldValue , BaseCharacterID newValue)
	{
		// On the first role change there is no earlier attribute set to save, so only the flag is
		// set.
		if (isHasIntance) {
			LoadingSaveData.GetInstance().roleDynamicData [oldValue] = roleAttribute;
		} else {
			isHasIntance = true;
		}

		roleAttribute = new RoleAttribute (LoadingSaveData.GetInstance().roleDynamicData[newValue]);
		roleData = Singleton<LoadingResources>.Instance.roleSaveData[newValue].roleData;

		UIShowManager.OnTriggerRoleEvent (roleAttribute);
		// This assignment raises a Level event that reaches LevelChange, but only when the level
		// differs from the one already held; otherwise LevelChange is called directly.
		if (roleDataModelMgr.Level == roleAttribute.level) {
			LevelChange (roleAttribute.level, roleAttribute.level);
		} else {
			roleDataModelMgr.Level = roleAttribute.level;
		}
	}

	private void LevelChange(int oldValue , int newValue)
	{
		// The level is used directly as an index into roleData, so it must lie within that list's
		// range.
		UIShowManager.OnTriggerRoleLevelEvent (roleData[newValue]);
	}

	private void GetLevelData()
	{
		
	}
}
