/*
 * Bit-flag log levels with one bit each, so levels combine.
 */
namespace VELMENEX.Util
{
	/// <summary>
	/// 打印工具级别。
	/// </summary>
	[System.Flags]
	public enum LogLevel
	{
		NONE = 0x00,
		DEBUG = 0x01,
		INFO = 0x02,
		WARNING = 0x04,
		ERROR = 0x08,
		EXCEPT = 0x10,
		CRITICAL = 0x20,
	}
}
