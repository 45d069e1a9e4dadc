// Stand-in for Tencent Bugly's Unity agent (BuglyAgent, global namespace), written from src/LORVOTEC.cs: it
// reports no crash anywhere.
public static class BuglyAgent
{
	public static void ConfigDebugMode(bool enable)
	{
	}

	public static void InitWithAppId(string appId)
	{
	}

	public static void EnableExceptionHandler()
	{
	}
}
