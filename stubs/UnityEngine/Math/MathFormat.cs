// Stands in for Unity's math types (their ToString), written from the game's calls: numbers are written with
// the invariant culture and, as Unity's runtime does, without a minus sign when they round to zero ("0.0").
using System;
using System.Globalization;

namespace UnityEngine
{
    internal static class MathFormat
    {
        public static string Fixed(float value, string format)
        {
            string s = value.ToString(format, CultureInfo.InvariantCulture);
            if (s.Length > 1 && s[0] == '-' && s.IndexOfAny(new[] { '1', '2', '3', '4', '5', '6', '7', '8', '9' }) < 0)
                s = s.Substring(1);
            return s;
        }
    }
}
