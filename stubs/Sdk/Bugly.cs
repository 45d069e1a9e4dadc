// Stand-in for Tencent Bugly's Unity agent (BuglyAgent, global namespace), written from src/LORVOTEC.cs: it
// reports no crash anywhere; it records how it was set up.
public static class BuglyAgent
{
	public static bool DebugMode { get; private set; }
	public static string AppId { get; private set; }
	public static bool ExceptionHandlerEnabled { get; private set; }

	public static void ConfigDebugMode(bool enable)
	{
		DebugMode = enable;
	}

	public static void InitWithAppId(string appId)
	{
		AppId = appId;
	}

	public static void EnableExceptionHandler()
	{
		ExceptionHandlerEnabled = true;
	}
}
