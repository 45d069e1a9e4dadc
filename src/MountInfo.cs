/// <summary>
/// 坐骑说明（配表 Data/MountInfo 的一行）
/// </summary>
public class MountInfo
{
	public MOUNTID mountID;

	public string Name;

	public string introduce;

	/// <summary>
	/// Row: mount (MOUNTID name),name,introduce.
	/// </summary>
	public MountInfo(string str)
	{
		string[] strs = str.Split(',');
		mountID = (MOUNTID)System.Enum.Parse(typeof(MOUNTID), strs[0]);
		Name = strs[1];
		introduce = strs[2];
	}
}
