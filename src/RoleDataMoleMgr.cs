/*
 * Holds the selected role ID and level. Each setter raises a value-update event carrying the key
 * and the old and new values, but only when the value actually changes; assigning the same value
 * is ignored.
 */
using UnityEngine;

public class RoleDataMoleMgr : BaseModel {
	private BaseCharacterID roleID;
	private int level;
	
	public RoleDataMoleMgr() {
	}

	public BaseCharacterID RoleID 
	{
		get
		{
			return roleID;
		}
		set
		{
			if(roleID == value)
			{
				return;
			}

			// The event arguments are filled before the field is overwritten, so oldValue holds
			// the previous value.
			ValueUpdateEventArgs valueUpdateEventArgs = new ValueUpdateEventArgs();
			valueUpdateEventArgs.key = "RoleID";
			valueUpdateEventArgs.oldValue = roleID;
			valueUpdateEventArgs.newValue = value;

			roleID = value;

			DispatchValueUpdateEvent(valueUpdateEventArgs);
		}
	}

	public int Level 
	{
		get
		{
			return level;
		}
		set
		{
			if(level == value)
			{
				return;
			}

			ValueUpdateEventArgs valueUpdateEventArgs = new ValueUpdateEventArgs();
			valueUpdateEventArgs.key = "Level";
			valueUpdateEventArgs.oldValue = level;
			valueUpdateEventArgs.newValue = value;
			
			level = value;

			DispatchValueUpdateEvent(valueUpdateEventArgs);
		}
	}
}
