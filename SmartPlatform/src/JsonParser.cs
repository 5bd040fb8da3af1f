/*
 * Turns JSON text into the platform's JsonList trees and, by copying, into DetailList trees.
 * Parser runs a private Reader, a single-pass recursive-descent cursor that keeps one Position.
 * ReadValue looks at the next character and hands off to ReadObject, ReadArray, ReadString,
 * ReadNumber or a word check, and these call ReadValue back for nested values. Every error is a
 * FormatException built by Reader.Error with the current position. ParserJson adds the root kind,
 * and the DetailList overloads pass the user's number format and copy the result through ToDetail.
 */
using System;
using System.Globalization;
using System.Text;

/// <summary>
/// Reads JSON text into JsonList / Json / DetailList trees. Objects become JsonObject (names kept),
/// arrays JsonArray (items named by their position). Numbers, true/false and null keep their kind in
/// JsonItem.Type so that writing the tree back gives the same JSON. Strings may use double or single
/// quotes. A parse failure gives null and an Error message whose Note says where it failed.
/// </summary>
public static class JsonParser
{
    /// <summary>
    /// The root must be an object or an array, so a lone scalar such as 42 is rejected. Empty or
    /// whitespace-only text fails with the note "empty text", which carries no position.
    /// </summary>
    public static JsonList Parser(string Text, NumberFormat NumberFormat, out ActionMessage Message)
    {
        try
        {
            Reader Source = new Reader(Text, NumberFormat);
            Source.SkipSpace();
            if (Source.End)
                throw new FormatException("empty text");

            JsonItem Root = Source.ReadValue();
            Source.SkipSpace();
            // Anything but whitespace after the root fails; e.g. "{} x" gives "JSON: unexpected
            // text after the end at position 3".
            if (!Source.End)
                throw Source.Error("unexpected text after the end");
            if (Root.Items == null)
                throw Source.Error("an object or an array was expected");

            Message = new ActionMessage(ResultType.Success);
            JsonList Result = Root.Items;
            // The list is detached from the root item before it is returned, so Root no longer
            // refers to it.
            Root.Items = null;
            return Result;
        }
        catch (FormatException err)
        {
            // Only FormatException is turned into a message; any other exception reaches the
            // caller.
            Message = new ActionMessage(ResultType.NotValid);
            Message.Note = err.Message;
            return null;
        }
    }

    public static JsonList Parser(string Text, out ActionMessage Message)
    {
        // With no number format, numbers are read with the invariant culture only.
        return Parser(Text, null, out Message);
    }

    /// <summary>
    /// The whole text as a document; Type tells whether the root was an object or an array.
    /// </summary>
    public static Json ParserJson(string Text, NumberFormat NumberFormat, out ActionMessage Message)
    {
        JsonList List = Parser(Text, NumberFormat, out Message);
        if (List == null)
            return null;

        Json Result = new Json(List is JsonArray ? DataType.Array : DataType.Object);
        Result.Items = List;
        return Result;
    }

    public static DetailList Parser(AdvUser User, RunOption RunOption, string Text, out string Message)
    {
        // The user's number format is passed only when both User and RunOption are given. The
        // parsed list is disposed when the using block ends, so the result must be the copy made
        // by ToDetail.
        using (JsonList List = Parser(Text, User != null && RunOption != null ? User.NumberFormat(RunOption) : null, out ActionMessage Result))
        {
            // Message receives the Note of the parse result, which holds the error text on
            // failure.
            Message = Result.Note;
            if (List == null)
                return null;

            return ToDetail(List);
        }
    }

    public static DetailList ParserDetail(AdvUser User, RunOption RunOption, string Text)
    {
        return Parser(User, RunOption, Text, out string _);
    }

    /// <summary>
    /// Copies a JSON tree into a DetailList tree: names, values, titles and nesting; DetailType
    /// records the JSON kind of each item.
    /// </summary>
    public static DetailList ToDetail(JsonList List)
    {
        DetailList Result = new DetailList();
        Result.DetailType = List is JsonArray ? DetailType.Array : DetailType.Object;
        foreach (JsonItem Item in List)
        {
            // Null entries are skipped, so the copy may hold fewer items than the source.
            if (Item == null)
                continue;
            // An empty title is passed as null, and ParentId is copied only when it is set.
            DetailItem Detail = Result.Append(Item.Name, Item.Value, string.IsNullOrEmpty(Item.Title) ? null : Item.Title, DetailSourceType.Normal, Item.FieldType);
            if (!string.IsNullOrEmpty(Item.ParentId))
                Detail.ParentId = Item.ParentId;
            if (Item.Items != null)
            {
                Detail.Detail = ToDetail(Item.Items);
                // A nested list is an Array when it is a JsonArray or its item is typed Array;
                // otherwise it is an Object.
                Detail.DetailType = Item.Items is JsonArray || Item.Type == DataType.Array ? DetailType.Array : DetailType.Object;
            }
            else
            {
                // Scalars map their JsonItem.Type: Integer and Float both become Number, and any
                // type not listed, strings included, becomes String.
                switch (Item.Type)
                {
                    case DataType.Integer:
                    case DataType.Float:
                        Detail.DetailType = DetailType.Number;
                        break;
                    case DataType.Boolean:
                        Detail.DetailType = DetailType.Boolean;
                        break;
                    case DataType.Null:
                        Detail.DetailType = DetailType.Null;
                        break;
                    default:
                        Detail.DetailType = DetailType.String;
                        break;
                }
            }
        }
        return Result;
    }

    /// <summary>
    /// Position is the index of the next unread character. It only moves forward, except where an
    /// error steps it back to point at the failing character.
    /// </summary>
    private class Reader
    {
        private readonly string Text;
        private readonly NumberFormat NumberFormat;
        private int Position;

        public Reader(string Text, NumberFormat NumberFormat)
        {
            // Null text is read as empty, which Parser then reports as empty text.
            this.Text = Text ?? string.Empty;
            this.NumberFormat = NumberFormat;
            // A byte order mark at the start is not part of the JSON.
            if (this.Text.Length > 0 && this.Text[0] == '\uFEFF')
                Position = 1;
        }

        public bool End => Position >= Text.Length;

        public FormatException Error(string Note)
        {
            // Position is a zero-based character index, as in "JSON: ':' was expected at position
            // 7".
            return new FormatException("JSON: " + Note + " at position " + Position.ToString());
        }

        public void SkipSpace()
        {
            while (Position < Text.Length && char.IsWhiteSpace(Text[Position]))
                Position++;
        }

        private char Peek()
        {
            // Every read past the end fails here, so truncated text such as [1, gives "unexpected
            // end of text".
            if (Position >= Text.Length)
                throw Error("unexpected end of text");
            return Text[Position];
        }

        /// <summary>
        /// Dispatches on the first non-space character; each branch leaves Position just after the
        /// value it read.
        /// </summary>
        public JsonItem ReadValue()
        {
            SkipSpace();
            char C = Peek();
            int Start = Position;
            JsonItem Item = new JsonItem();
            switch (C)
            {
                case '{':
                    Item.Items = ReadObject();
                    Item.Type = DataType.Object;
                    // The item's own value is its JSON text, so ToString gives the nested text.
                    Item.Value = Text.Substring(Start, Position - Start);
                    return Item;
                case '[':
                    Item.Items = ReadArray();
                    Item.Type = DataType.Array;
                    Item.Value = Text.Substring(Start, Position - Start);
                    return Item;
                case '"':
                case '\'':
                    Item.Value = ReadString();
                    Item.Type = DataType.String;
                    return Item;
            }

            // A leading sign, point or digit starts a number, so +5 and .5 are accepted.
            if (C == '-' || C == '+' || C == '.' || char.IsDigit(C))
                return ReadNumber(Item);

            string Word = ReadWord();
            // Only lower-case true, false and null are words. Anything else, or no word at all,
            // resets Position to the value's start for the error.
            switch (Word)
            {
                case "true":
                    Item.Value = true;
                    Item.Type = DataType.Boolean;
                    return Item;
                case "false":
                    Item.Value = false;
                    Item.Type = DataType.Boolean;
                    return Item;
                case "null":
                    Item.Value = null;
                    Item.Type = DataType.Null;
                    return Item;
            }
            Position = Start;
            throw Error("unexpected character '" + C + "'");
        }

        private string ReadWord()
        {
            int Start = Position;
            // Letters, digits, _ and $ make up a word, and the scan stops at the first other
            // character.
            while (Position < Text.Length && (char.IsLetterOrDigit(Text[Position]) || Text[Position] == '_' || Text[Position] == '$'))
                Position++;
            return Text.Substring(Start, Position - Start);
        }

        private JsonItem ReadNumber(JsonItem Item)
        {
            int Start = Position;
            // The scan takes every digit and every +, -, ., e or E in a row, so 1-2 is read as one
            // token and fails as a bad number.
            while (Position < Text.Length && ("+-.eE".IndexOf(Text[Position]) >= 0 || char.IsDigit(Text[Position])))
                Position++;
            string Number = Text.Substring(Start, Position - Start);

            // Text without a point or exponent becomes an int, or a long when it does not fit. For
            // example, 42 gives int 42 and 3000000000 gives a long; larger integers fall through
            // to decimal.
            if (Number.IndexOfAny(new[] { '.', 'e', 'E' }) < 0)
            {
                if (int.TryParse(Number, NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out int Integer))
                {
                    Item.Value = Integer;
                    Item.Type = DataType.Integer;
                    return Item;
                }
                if (long.TryParse(Number, NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out long Long))
                {
                    Item.Value = Long;
                    Item.Type = DataType.Integer;
                    return Item;
                }
            }
            // Other numbers try decimal first, so 2.5 is kept exactly as decimal 2.5. Double
            // serves values decimal cannot hold, such as 1e300.
            if (decimal.TryParse(Number, NumberStyles.Float, CultureInfo.InvariantCulture, out decimal Decimal))
            {
                Item.Value = Decimal;
                Item.Type = DataType.Float;
                return Item;
            }
            if (double.TryParse(Number, NumberStyles.Float, CultureInfo.InvariantCulture, out double Double))
            {
                Item.Value = Double;
                Item.Type = DataType.Float;
                return Item;
            }
            // A last try uses the caller's number format and styles, when one was given.
            if (NumberFormat != null && NumberFormat.Format != null && decimal.TryParse(Number, NumberFormat.NumberStyles, NumberFormat.Format, out Decimal))
            {
                Item.Value = Decimal;
                Item.Type = DataType.Float;
                return Item;
            }
            Position = Start;
            throw Error("bad number '" + Number + "'");
        }

        private string ReadString()
        {
            // The opening quote, double or single, is the only character that ends the string, so
            // the other quote kind may appear unescaped inside.
            char Quote = Text[Position++];
            StringBuilder Value = new StringBuilder();
            while (true)
            {
                if (Position >= Text.Length)
                    throw Error("unterminated string");
                char C = Text[Position++];
                if (C == Quote)
                    return Value.ToString();
                if (C != '\\')
                {
                    Value.Append(C);
                    continue;
                }
                if (Position >= Text.Length)
                    throw Error("unterminated string");
                char E = Text[Position++];
                switch (E)
                {
                    case 'n': Value.Append('\n'); break;
                    case 'r': Value.Append('\r'); break;
                    case 't': Value.Append('\t'); break;
                    case 'b': Value.Append('\b'); break;
                    case 'f': Value.Append('\f'); break;
                    case 'u':
                        if (Position + 4 > Text.Length || !int.TryParse(Text.Substring(Position, 4), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out int Code))
                            throw Error("bad \\u escape");
                        Value.Append((char)Code);
                        Position += 4;
                        break;
                    default:
                        // \" \' \\ \/ and any other escaped character stand for themselves.
                        Value.Append(E);
                        break;
                }
            }
        }

        private string ReadName()
        {
            SkipSpace();
            char C = Peek();
            // A name may be quoted with either quote kind or be a bare word, so {a:1} and {"a":1}
            // give the same item.
            if (C == '"' || C == '\'')
                return ReadString();

            // Bare names, as JavaScript object literals allow.
            string Word = ReadWord();
            if (Word.Length == 0)
                throw Error("a name was expected");
            return Word;
        }

        private JsonObject ReadObject()
        {
            Position++;
            JsonObject Result = new JsonObject();
            // An empty object still has its store, so it is written back as {}.
            Result.Items = new DisposableDictionary<string, JsonItem>(StringComparer.OrdinalIgnoreCase);
            SkipSpace();
            if (Peek() == '}')
            {
                Position++;
                return Result;
            }
            int Index = 0;
            while (true)
            {
                string Name = ReadName();
                SkipSpace();
                if (Peek() != ':')
                    throw Error("':' was expected");
                Position++;
                JsonItem Item = ReadValue();
                Item.Name = Name;
                // Index counts every member read, so in {a:1,b:2,a:3} the second a replaces the
                // first and takes index 2, b keeps 1, and index 0 is left unused. Names are
                // compared ignoring case, so "Id" and "id" are the same name.
                Item.Index = Index++;
                // A repeated name replaces the earlier value, as in JavaScript.
                if (Result.ContainsKey(Name) || Result.Items.ContainsKey(Name))
                    Result.Items[Name] = Item;
                else
                    Result.Add(Item);
                SkipSpace();
                char C = Peek();
                // Position moves past the separator before it is checked and steps back on error,
                // so the error points at the unexpected character.
                Position++;
                if (C == '}')
                    return Result;
                if (C != ',')
                {
                    Position--;
                    throw Error("',' or '}' was expected");
                }
                SkipSpace();
                // A trailing comma before the closing brace is allowed.
                if (Peek() == '}')
                {
                    Position++;
                    return Result;
                }
            }
        }

        private JsonArray ReadArray()
        {
            Position++;
            JsonArray Result = new JsonArray();
            // An empty array still gets its list, just as an empty object gets its store.
            Result.Items = new DisposableList<JsonItem>();
            SkipSpace();
            if (Peek() == ']')
            {
                Position++;
                return Result;
            }
            int Index = 0;
            while (true)
            {
                JsonItem Item = ReadValue();
                Item.Index = Index;
                // Array items are named by their zero-based position: the second item of ["a","b"]
                // has Name "1" and Index 1.
                Item.Name = Index.ToString();
                Index++;
                Result.Add(Item);
                SkipSpace();
                char C = Peek();
                Position++;
                if (C == ']')
                    return Result;
                if (C != ',')
                {
                    Position--;
                    throw Error("',' or ']' was expected");
                }
                SkipSpace();
                // A trailing comma before ] is allowed here too, as in [1,2,].
                if (Peek() == ']')
                {
                    Position++;
                    return Result;
                }
            }
        }
    }
}
