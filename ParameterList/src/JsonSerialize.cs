using System;
using System.Collections;
using System.Globalization;
using System.Text;

/// <summary>
/// Writes JsonList trees as JSON text. Strings are enclosed in Quote (normally '"', or '\'' for
/// text placed inside HTML attributes or scripts); an object list writes "name":value pairs, an
/// array list writes the values only.
/// </summary>
public static class JsonSerialize
{
    /// <summary>
    /// Type Object writes the root as {...}, Array as [...]; any other type follows the list's
    /// own kind. A null list gives "{}" or "[]".
    /// </summary>
    public static string Serialize(JsonList List, DataType Type, char Quote = '"')
    {
        StringBuilder Text = new StringBuilder();
        bool AsArray = IsArray(Type) || (!IsObject(Type) && List is JsonArray);
        WriteList(Text, List, AsArray, Quote);
        return Text.ToString();
    }

    /// <summary>
    /// Array and its other names (JsonArray, Arr, JArray, ArrayList, ListOfObject) ask for an array
    /// root.
    /// </summary>
    public static bool IsArray(DataType Type)
    {
        switch (Type.ToString().ToLowerInvariant())
        {
            case "array":
            case "jsonarray":
            case "arr":
            case "jarray":
            case "arraylist":
            case "listofobject":
                return true;
        }
        return false;
    }

    /// <summary>
    /// Object and its other names (JsonObject, Json: a JSON document, as the services answer, Obj,
    /// JObject, and Body: an answer's body, as the upload answers) ask for an object root.
    /// </summary>
    public static bool IsObject(DataType Type)
    {
        switch (Type.ToString().ToLowerInvariant())
        {
            case "object":
            case "jsonobject":
            case "json":
            case "obj":
            case "jobject":
            case "body":
                return true;
        }
        return false;
    }

    public static string Serialize(JsonItem Item, char Quote = '"')
    {
        StringBuilder Text = new StringBuilder();
        if (Item != null)
            WriteItem(Text, Item, Quote);
        else
            Text.Append("null");
        return Text.ToString();
    }

    private static void WriteList(StringBuilder Text, JsonList List, bool AsArray, char Quote)
    {
        Text.Append(AsArray ? '[' : '{');
        bool First = true;
        if (List != null)
        {
            foreach (JsonItem Item in List)
            {
                if (Item == null)
                    continue;
                if (!First)
                    Text.Append(',');
                First = false;
                if (!AsArray)
                {
                    WriteString(Text, string.IsNullOrEmpty(Item.Name) ? Item.Index.ToString() : Item.Name, Quote);
                    Text.Append(':');
                }
                WriteItem(Text, Item, Quote);
            }
        }
        Text.Append(AsArray ? ']' : '}');
    }

    private static void WriteItem(StringBuilder Text, JsonItem Item, char Quote)
    {
        if (Item.Items != null)
        {
            bool AsArray = IsArray(Item.Type) || (!IsObject(Item.Type) && Item.Items is JsonArray);
            WriteList(Text, Item.Items, AsArray, Quote);
        }
        else
            WriteValue(Text, Item.Value, Item.Type, Quote);
    }

    /// <summary>
    /// A string value is written bare when the item's type says it is a number, boolean, null,
    /// object or array and the text really is one (ServiceJson's Result: a service's JSON answer),
    /// so parsed values keep their kind on the way back out.
    /// </summary>
    public static void WriteValue(StringBuilder Text, object Value, DataType Type, char Quote)
    {
        switch (Value)
        {
            case null:
                Text.Append("null");
                return;
            case string Data:
                if ((Type == DataType.Integer || Type == DataType.Float) && IsNumber(Data))
                    Text.Append(Data.Trim());
                else if (Type == DataType.Boolean && (Data.Trim().Equals("true", StringComparison.OrdinalIgnoreCase) || Data.Trim().Equals("false", StringComparison.OrdinalIgnoreCase)))
                    Text.Append(Data.Trim().ToLowerInvariant());
                else if (Type == DataType.Null && string.IsNullOrEmpty(Data))
                    Text.Append("null");
                else if (Type == DataType.Raw || (IsObject(Type) && Data.TrimStart().StartsWith('{')) || (IsArray(Type) && Data.TrimStart().StartsWith('[')))
                    Text.Append(Data);
                else
                    WriteString(Text, Data, Quote);
                return;
            case bool Flag:
                Text.Append(Flag ? "true" : "false");
                return;
            case DateTime Date:
                WriteString(Text, Date.ToString("yyyy-MM-ddTHH:mm:ss.FFFFFFF", CultureInfo.InvariantCulture), Quote);
                return;
            case Enum:
            case Guid:
            case TimeSpan:
            case char:
                WriteString(Text, Value.ToString(), Quote);
                return;
            case float Single:
                Text.Append(Single.ToString("R", CultureInfo.InvariantCulture));
                return;
            case double Double:
                Text.Append(Double.ToString("R", CultureInfo.InvariantCulture));
                return;
            case Json Document:
                WriteList(Text, Document.Items, IsArray(Document.Type), Quote);
                return;
            case JsonList List:
                WriteList(Text, List, List is JsonArray, Quote);
                return;
            case JsonItem Child:
                WriteItem(Text, Child, Quote);
                return;
        }

        if (Value.GetType().IsPrimitive || Value is decimal)
        {
            Text.Append(Convert.ToString(Value, CultureInfo.InvariantCulture));
            return;
        }

        if (Value is Disposable || Value is IEnumerable)
        {
            JsonItem Item = new JsonItem();
            Json.SetValue(Item, Value);
            WriteItem(Text, Item, Quote);
            return;
        }

        WriteString(Text, Value.ToString(), Quote);
    }

    private static bool IsNumber(string Data)
    {
        return decimal.TryParse(Data, NumberStyles.Float, CultureInfo.InvariantCulture, out _) || double.TryParse(Data, NumberStyles.Float, CultureInfo.InvariantCulture, out _);
    }

    /// <summary>
    /// Escapes the backslash, the quote in use and control characters; the other quote is left as
    /// it is.
    /// </summary>
    public static void WriteString(StringBuilder Text, string Value, char Quote)
    {
        Text.Append(Quote);
        if (Value != null)
        {
            foreach (char C in Value)
            {
                switch (C)
                {
                    case '\\': Text.Append("\\\\"); break;
                    case '\n': Text.Append("\\n"); break;
                    case '\r': Text.Append("\\r"); break;
                    case '\t': Text.Append("\\t"); break;
                    case '\b': Text.Append("\\b"); break;
                    case '\f': Text.Append("\\f"); break;
                    default:
                        if (C == Quote)
                            Text.Append('\\').Append(C);
                        else if (C < ' ')
                            Text.Append("\\u").Append(((int)C).ToString("x4"));
                        else
                            Text.Append(C);
                        break;
                }
            }
        }
        Text.Append(Quote);
    }
}
