// Stand-in for the MiniJSON plugin: decodes JSON into Hashtable/ArrayList/double/string/bool/null and
// encodes those (and other dictionaries, lists and numbers) back, handing the work on to System.Text.Json.
using System;
using System.Collections;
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

    private static readonly JsonSerializerOptions s_Compact = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
    private static readonly JsonSerializerOptions s_Indented = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping, WriteIndented = true };

    /// <summary>
    /// Writes a value as JSON, as System.Text.Json writes it: dictionaries as objects (keys as text), other
    /// enumerables as arrays, strings, numbers, bools and null as themselves.
    /// </summary>
    /// <param name="json">The value to write.</param>
    /// <param name="prettyPrint">Indent the output on several lines.</param>
    /// <param name="unusedFlag">Passed false by every caller; no effect.</param>
    public static string jsonEncode(object json, bool prettyPrint, bool unusedFlag)
    {
        return JsonSerializer.Serialize<object>(json, prettyPrint ? s_Indented : s_Compact);
    }
}
