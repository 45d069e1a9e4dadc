/*
 * Writes an id as short text: XOR with a fixed constant, then base 32 over the Digits alphabet.
 */
using System.Text;

public static class SymmetricMethod
{
    const long Key = 0x5A3C96;
    const string Digits = "23456789ABCDEFGHJKLMNPQRSTUVWXYZ";

    /// <summary>
    /// 把玩家 dbid 变成不直接暴露编号的短字符串（用于默认昵称）：与密钥异或后按 32 进制书写。
    /// </summary>
    public static string EncryptID(long dbid)
    {
        long value = dbid ^ Key;
        if (value < 0) value = -value;
        StringBuilder sb = new StringBuilder();
        // The do-while emits at least one digit, so zero gives "2".
        do
        {
            sb.Insert(0, Digits[(int)(value % Digits.Length)]);
            value /= Digits.Length;
        } while (value > 0);
        return sb.ToString();
    }
}
