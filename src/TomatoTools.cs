/*
 * Random number helpers and conversion between Vector3 and "x|y|z" text for race messages.
 */
using System.Globalization;
using UnityEngine;

/// <summary>
/// 随机数与坐标字符串的小工具。坐标写成 "x|y|z"，因为比赛消息的参数本身用逗号分隔。
/// </summary>
public class TomatoTools
{
    public int GetIntRandom(int min, int max)
    {
        // The int overload excludes max: (1, 4) yields 1, 2 or 3.
        return Random.Range(min, max);
    }

    public float GetFloatRandom(float min, float max)
    {
        return Random.Range(min, max);
    }

    public string PosToString(Vector3 pos)
    {
        // Round-trip format and invariant culture let StringToPos rebuild the same floats on any
        // device locale.
        return pos.x.ToString("R", CultureInfo.InvariantCulture) + "|" + pos.y.ToString("R", CultureInfo.InvariantCulture) + "|" + pos.z.ToString("R", CultureInfo.InvariantCulture);
    }

    public Vector3 StringToPos(string str)
    {
        string[] parts = str.Split('|');
        return new Vector3(float.Parse(parts[0], CultureInfo.InvariantCulture), float.Parse(parts[1], CultureInfo.InvariantCulture), float.Parse(parts[2], CultureInfo.InvariantCulture));
    }
}
