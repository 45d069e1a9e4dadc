/// <summary>
/// Extension methods that both return their input string unchanged, converting nothing.
/// </summary>
public static class StringToUniCode {
    public static string ToUnicodeString(this string str) {
		return str;
    }

	public static string FromUnicodeString(this string str) {
		return str;
    }
}
