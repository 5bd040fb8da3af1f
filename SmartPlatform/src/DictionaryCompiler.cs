using System;
using System.Text;

/// <summary>
/// Dictionary to and from text: .ini "Name=Value" lines (language word files) and JSON objects.
/// </summary>
public static class DictionaryCompiler
{
    /// <summary>
    /// Same line rules as DetailCompiler.LoadFromText; section headers are skipped and a later
    /// name replaces the earlier value. Null text gives an empty dictionary.
    /// </summary>
    public static Dictionary LoadFromText(AdvUser User, RunOption RunOption, string Text)
    {
        Dictionary Result = new Dictionary();
        if (Text == null)
            return Result;

        foreach (string Source in Text.Replace("\r\n", "\n").Replace('\r', '\n').Split('\n'))
        {
            string Line = Source.Trim();
            if (Line.Length == 0 || Line.StartsWith(";") || Line.StartsWith("#") || (Line.StartsWith("[") && Line.EndsWith("]")))
                continue;

            int Split = Line.IndexOf('=');
            if (Split <= 0)
                continue;

            string Value = Line.Substring(Split + 1).Trim();
            if (Value.Length >= 2 && Value.StartsWith("\"") && Value.EndsWith("\""))
                Value = Value.Substring(1, Value.Length - 2);
            Result.AddReplace(Line.Substring(0, Split).Trim(), Value);
        }
        return Result;
    }

    /// <summary>
    /// "Name=Value" lines in the dictionary's order; FilePath is where the caller will write them.
    /// </summary>
    public static ActionResult SaveToText(AdvUser User, RunOption RunOption, Dictionary Base, string FilePath)
    {
        StringBuilder Text = new StringBuilder();
        if (Base != null)
        {
            foreach (string Key in Base)
                Text.Append(Key).Append('=').Append(Base[Key]?.ToString()).Append("\r\n");
        }
        return new ActionResult(Text.ToString());
    }

    /// <summary>
    /// A JSON object of the dictionary's keys and values; a null dictionary gives "{}".
    /// </summary>
    public static string SaveToJson(Dictionary Base, char Quote = '"')
    {
        StringBuilder Text = new StringBuilder("{");
        if (Base != null)
        {
            bool First = true;
            foreach (string Key in Base)
            {
                if (!First)
                    Text.Append(',');
                First = false;
                JsonSerialize.WriteString(Text, Key, Quote);
                Text.Append(':');
                JsonSerialize.WriteValue(Text, Base[Key], DataType.String, Quote);
            }
        }
        return Text.Append('}').ToString();
    }
}
