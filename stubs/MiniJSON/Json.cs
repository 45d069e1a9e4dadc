// Stands in for the MiniJSON script (MiniJSON.Json), written from the game's calls: it hands on to
// System.Text.Json and gives back what MiniJSON callers expect: objects as Dictionary<string, object>, arrays as
// List<object>, whole numbers as long, other numbers as double, strings, bools and null.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace MiniJSON
{
    /// <summary>
    /// Deserialize parses the whole text with JsonDocument and converts it recursively through
    /// ToObject, which copies every value out before the document is disposed. Serialize feeds the
    /// value recursively through WriteValue into a UTF-8 buffer and decodes that buffer to a string
    /// once the writer is disposed and flushed. WriteValue checks string before IDictionary and
    /// IDictionary before IEnumerable, so a string is written as text and a dictionary as an
    /// object. Any value of another type ends up as its ToString() text.
    /// </summary>
    public static class Json
    {
        /// <summary>Parses JSON text; null when the text is null or not valid JSON.</summary>
        public static object Deserialize(string json)
        {
            if (json == null)
                return null;
            try
            {
                using (JsonDocument doc = JsonDocument.Parse(json))
                {
                    return ToObject(doc.RootElement);
                }
            }
            catch (JsonException)
            {
                return null;
            }
            catch (ArgumentException)
            {
                return null;
            }
        }

        /// <summary>Writes a value (dictionaries, lists, strings, numbers, bools, null...) as JSON text.</summary>
        public static string Serialize(object obj)
        {
            JsonWriterOptions options = new JsonWriterOptions
            {
                // Keep Chinese and other text readable instead of \u escapes; control characters are still escaped.
                Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping,
            };
            using (MemoryStream stream = new MemoryStream())
            {
                using (Utf8JsonWriter writer = new Utf8JsonWriter(stream, options))
                {
                    WriteValue(writer, obj);
                }
                return Encoding.UTF8.GetString(stream.ToArray());
            }
        }

        private static object ToObject(JsonElement element)
        {
            switch (element.ValueKind)
            {
                case JsonValueKind.Object:
                    Dictionary<string, object> table = new Dictionary<string, object>();
                    foreach (JsonProperty property in element.EnumerateObject())
                        table[property.Name] = ToObject(property.Value);
                    return table;
                case JsonValueKind.Array:
                    List<object> array = new List<object>();
                    foreach (JsonElement item in element.EnumerateArray())
                        array.Add(ToObject(item));
                    return array;
                case JsonValueKind.String:
                    return element.GetString();
                case JsonValueKind.Number:
                    string raw = element.GetRawText();
                    long whole;
                    if (raw.IndexOfAny(new[] { '.', 'e', 'E' }) < 0 && element.TryGetInt64(out whole))
                        return whole;
                    return element.GetDouble();
                case JsonValueKind.True:
                    return true;
                case JsonValueKind.False:
                    return false;
                default:
                    return null;
            }
        }

        private static void WriteValue(Utf8JsonWriter writer, object value)
        {
            if (value == null)
            {
                writer.WriteNullValue();
                return;
            }
            string s = value as string;
            if (s != null)
            {
                writer.WriteStringValue(s);
                return;
            }
            if (value is bool)
            {
                writer.WriteBooleanValue((bool)value);
                return;
            }
            if (value is char)
            {
                writer.WriteStringValue(value.ToString());
                return;
            }
            if (value is Enum)
            {
                // An enum goes out as its number.
                Type underlying = Enum.GetUnderlyingType(value.GetType());
                if (underlying == typeof(ulong))
                    writer.WriteNumberValue(Convert.ToUInt64(value));
                else
                    writer.WriteNumberValue(Convert.ToInt64(value));
                return;
            }
            if (value is sbyte || value is byte || value is short || value is ushort || value is int || value is long)
            {
                writer.WriteNumberValue(Convert.ToInt64(value));
                return;
            }
            if (value is uint || value is ulong)
            {
                writer.WriteNumberValue(Convert.ToUInt64(value));
                return;
            }
            if (value is float)
            {
                WriteFloating(writer, (float)value, ((float)value).ToString("R", CultureInfo.InvariantCulture));
                return;
            }
            if (value is double)
            {
                WriteFloating(writer, (double)value, ((double)value).ToString("R", CultureInfo.InvariantCulture));
                return;
            }
            if (value is decimal)
            {
                writer.WriteNumberValue((decimal)value);
                return;
            }
            IDictionary dict = value as IDictionary;
            if (dict != null)
            {
                writer.WriteStartObject();
                foreach (DictionaryEntry entry in dict)
                {
                    writer.WritePropertyName(entry.Key.ToString());
                    WriteValue(writer, entry.Value);
                }
                writer.WriteEndObject();
                return;
            }
            IEnumerable list = value as IEnumerable;
            if (list != null)
            {
                writer.WriteStartArray();
                foreach (object item in list)
                    WriteValue(writer, item);
                writer.WriteEndArray();
                return;
            }
            writer.WriteStringValue(value.ToString());
        }

        private static void WriteFloating(Utf8JsonWriter writer, double value, string text)
        {
            if (double.IsNaN(value) || double.IsInfinity(value))
            {
                // JSON has no number for these; they go out as the named strings System.Text.Json reads back.
                writer.WriteStringValue(text);
                return;
            }
            writer.WriteRawValue(text, true);
        }
    }
}
