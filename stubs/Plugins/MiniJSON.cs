// Stand-in for the MiniJSON plugin: decodes JSON into Hashtable/ArrayList/double/string/bool/null and
// encodes those (and other dictionaries, lists and numbers) back, handing the work on to System.Text.Json.
using System;
using System.Collections;
using System.IO;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

/// <summary>
/// JSON to and from plain collections: objects are Hashtable, arrays ArrayList, numbers double.
/// </summary>
public static class MiniJSON
{
    //---------------------------------------------------------------------------------------------------
    // Decoding
    //---------------------------------------------------------------------------------------------------

    /// <summary>
    /// Parses a JSON text: objects become Hashtable, arrays ArrayList, numbers double, plus string, bool
    /// and null. Returns null when the text is not valid JSON.
    /// </summary>
    public static object jsonDecode(string json)
    {
        if (json == null)
        {
            return null;
        }

        try
        {
            using (JsonDocument document = JsonDocument.Parse(json))
            {
                return ToValue(document.RootElement);
            }
        }
        catch (JsonException)
        {
            return null;
        }
    }

    private static object ToValue(JsonElement element)
    {
        switch (element.ValueKind)
        {
            case JsonValueKind.Object:
                Hashtable table = new Hashtable();
                foreach (JsonProperty property in element.EnumerateObject())
                {
                    table[property.Name] = ToValue(property.Value);
                }
                return table;

            case JsonValueKind.Array:
                ArrayList list = new ArrayList();
                foreach (JsonElement item in element.EnumerateArray())
                {
                    list.Add(ToValue(item));
                }
                return list;

            case JsonValueKind.Number:
                return element.GetDouble();

            case JsonValueKind.String:
                return element.GetString();

            case JsonValueKind.True:
                return true;

            case JsonValueKind.False:
                return false;

            default:
                return null;
        }
    }

    //---------------------------------------------------------------------------------------------------
    // Encoding
    //---------------------------------------------------------------------------------------------------

    /// <summary>
    /// Writes a value as JSON: dictionaries as objects (keys as text), other enumerables as arrays,
    /// strings, numbers, bools and null as themselves; anything else as System.Text.Json writes it.
    /// </summary>
    /// <param name="json">The value to write.</param>
    /// <param name="prettyPrint">Indent the output on several lines.</param>
    /// <param name="unusedFlag">Passed false by every caller; no effect.</param>
    public static string jsonEncode(object json, bool prettyPrint, bool unusedFlag)
    {
        JsonWriterOptions options = new JsonWriterOptions
        {
            Indented = prettyPrint,
            Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping
        };

        using (MemoryStream stream = new MemoryStream())
        {
            using (Utf8JsonWriter writer = new Utf8JsonWriter(stream, options))
            {
                WriteValue(writer, json);
            }
            return Encoding.UTF8.GetString(stream.ToArray());
        }
    }

    private static void WriteValue(Utf8JsonWriter writer, object value)
    {
        if (value == null)
        {
            writer.WriteNullValue();
        }
        else if (value is string)
        {
            writer.WriteStringValue((string)value);
        }
        else if (value is bool)
        {
            writer.WriteBooleanValue((bool)value);
        }
        else if (value is float)
        {
            writer.WriteNumberValue((float)value);
        }
        else if (value is double)
        {
            writer.WriteNumberValue((double)value);
        }
        else if (value is decimal)
        {
            writer.WriteNumberValue((decimal)value);
        }
        else if (value is int || value is long || value is short || value is sbyte
                 || value is uint || value is ushort || value is byte)
        {
            writer.WriteNumberValue(Convert.ToInt64(value));
        }
        else if (value is ulong)
        {
            writer.WriteNumberValue((ulong)value);
        }
        else if (value is IDictionary)
        {
            writer.WriteStartObject();
            foreach (DictionaryEntry entry in (IDictionary)value)
            {
                writer.WritePropertyName(entry.Key.ToString());
                WriteValue(writer, entry.Value);
            }
            writer.WriteEndObject();
        }
        else if (value is IEnumerable)
        {
            writer.WriteStartArray();
            foreach (object item in (IEnumerable)value)
            {
                WriteValue(writer, item);
            }
            writer.WriteEndArray();
        }
        else
        {
            JsonSerializer.Serialize(writer, value, value.GetType());
        }
    }
}
