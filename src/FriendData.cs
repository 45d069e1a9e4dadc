/*
 * Plain data records for a listed friend and for a friend being added.
 */
using UnityEngine;

public class FriendData
{
	public string name;
	public long dbID;
	public int state;
	public int level;
	public int friendBarIndex;
	public System.DateTime giftTime;
}

public class FriendAddData
{
	public string name;
	public long dbID;
	public int level;
}
