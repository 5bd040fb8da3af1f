using System;
using System.Linq;
using System.Text;
using System.Xml;

/// <summary>
/// Conversions of detail lists: to JSON text, from .ini text and from XML, back to .ini text, into
/// AdvData tables and into trees. LoadFromText and LoadFromXml give a DetailCompiler, which is the
/// JsonObject that holds what was read.
/// </summary>
public class DetailCompiler : JsonObject
{
    public DetailCompiler()
    {
    }

    /// <summary>
    /// JSON text of List. Type Object or Array forces the root kind; any other type follows the
    /// list (JsonArray gives an array). Quote is the string quote, '"' or '\''.
    /// </summary>
    public static string SaveToJson(JsonList List, DataType Type = DataType.None, char Quote = '"')
    {
        return JsonSerialize.Serialize(List, Type, Quote);
    }

    /// <summary>
    /// A document (Json) given here arrives as its root list; this keeps the document's own kind.
    /// </summary>
    private static string SaveJson(Json Base, DataType Type, char Quote)
    {
        if (Base == null)
            return JsonSerialize.Serialize((JsonList)null, Type, Quote);

        if (!JsonSerialize.IsObject(Type) && !JsonSerialize.IsArray(Type))
            Type = JsonSerialize.IsArray(Base.Type) ? DataType.Array : DataType.Object;
        return JsonSerialize.Serialize(Base.Items, Type, Quote);
    }

    public static string SaveToJson(DetailList Base, DataType Type = DataType.None, char Quote = '"')
    {
        bool AsArray = JsonSerialize.IsArray(Type) || (!JsonSerialize.IsObject(Type) && Base != null && Base.DetailType == DetailType.Array);
        using (JsonList List = Json.DetailToJson(Base, AsArray))
            return JsonSerialize.Serialize(List, AsArray ? DataType.Array : DataType.Object, Quote);
    }

    public static string SaveToJson(JsonItem Item, DataType Type = DataType.None, char Quote = '"')
    {
        if (Item != null && Item.Items != null)
            return SaveToJson(Item.Items, Type, Quote);

        return JsonSerialize.Serialize(Item, Quote);
    }

    /// <summary>
    /// Parameters are written as their list; any other object through its ToJson (Disposable) or
    /// its public properties.
    /// </summary>
    public static string SaveToJson(object Base, DataType Type = DataType.None, char Quote = '"')
    {
        switch (Base)
        {
            case JsonList List:
                return SaveToJson(List, Type, Quote);
            case Json Document:
                return SaveJson(Document, Type, Quote);
            case DetailList Details:
                return SaveToJson(Details, Type, Quote);
            case JsonItem Item:
                return SaveToJson(Item, Type, Quote);
            case Parameters Items:
                return SaveToJson(Items.GetList(), Type, Quote);
            case Disposable Value:
                return SaveJson(Value.ToJson(), Type, Quote);
        }
        using (Json Document = new Json(Base))
            return SaveJson(Document, Type, Quote);
    }

    public static string SaveToJson(object Base, DetailType Type, char Quote = '"')
    {
        return SaveToJson(Base, Type == DetailType.Array ? DataType.Array : Type == DetailType.Object ? DataType.Object : DataType.None, Quote);
    }

    public static Json ToJson(DetailList Base)
    {
        Json Result = new Json(Base != null && Base.DetailType == DetailType.Array ? DataType.Array : DataType.Object);
        Result.Items = Json.DetailToJson(Base, Result.Type == DataType.Array);
        return Result;
    }

    /// <summary>
    /// Reads .ini text: "Name=Value" lines (the value is everything after the first '='), blank
    /// lines and lines starting with ';' or '#' are skipped, and a "[Section]" line puts the
    /// following names under an item of that name, so List["Section.Name"] finds them. A later
    /// line with the same name replaces the earlier value. Null text gives null.
    /// </summary>
    public static DetailCompiler LoadFromText(AdvUser User, RunOption RunOption, string Text)
    {
        return LoadFromText(Text);
    }

    public static DetailCompiler LoadFromText(string Text)
    {
        if (Text == null)
            return null;

        DetailCompiler Result = new DetailCompiler();
        JsonList Section = Result;
        foreach (string Source in Text.Replace("\r\n", "\n").Replace('\r', '\n').Split('\n'))
        {
            string Line = Source.Trim();
            if (Line.Length == 0 || Line.StartsWith(";") || Line.StartsWith("#"))
                continue;

            if (Line.StartsWith("[") && Line.EndsWith("]"))
            {
                string SectionName = Line.Substring(1, Line.Length - 2).Trim();
                JsonItem SectionItem = Result.AddReplace(SectionName, string.Empty);
                if (SectionItem.Items == null)
                    SectionItem.Items = new JsonObject();
                SectionItem.Type = DataType.Object;
                Section = SectionItem.Items;
                continue;
            }

            int Split = Line.IndexOf('=');
            if (Split <= 0)
                continue;

            string Name = Line.Substring(0, Split).Trim();
            string Value = Line.Substring(Split + 1).Trim();
            if (Value.Length >= 2 && Value.StartsWith("\"") && Value.EndsWith("\""))
                Value = Value.Substring(1, Value.Length - 2);
            Section.AddReplace(Name, Value);
        }
        return Result;
    }

    /// <summary>
    /// The reverse of LoadFromText: plain items first as "Name=Value" lines, then one "[Name]"
    /// section per item that holds child items.
    /// </summary>
    public static ActionResult SaveToText(AdvUser User, RunOption RunOption, JsonList List)
    {
        return new ActionResult(SaveToText(List));
    }

    public static string SaveToText(JsonList List)
    {
        StringBuilder Text = new StringBuilder();
        if (List == null)
            return string.Empty;

        foreach (JsonItem Item in List)
            if (Item != null && Item.Items == null)
                Text.Append(Item.Name).Append('=').Append(Item.ToString()).Append("\r\n");

        foreach (JsonItem Item in List)
        {
            if (Item == null || Item.Items == null)
                continue;
            Text.Append('[').Append(Item.Name).Append("]\r\n");
            foreach (JsonItem Child in Item.Items)
                if (Child != null)
                    Text.Append(Child.Name).Append('=').Append(Child.ToString()).Append("\r\n");
        }
        return Text.ToString();
    }

    /// <summary>
    /// Reads XML: each element becomes an item named after the element, holding its text, with
    /// its attributes (as "@name" children) and child elements as Items. IgnoreCase lower-cases
    /// names; IgnoreMarkSigh drops namespace prefixes ("x:Name" becomes "Name"). Text that is not
    /// XML throws XmlException.
    /// </summary>
    public static DetailCompiler LoadFromXml(string Text, bool IgnoreCase, bool IgnoreMarkSigh)
    {
        DetailCompiler Result = new DetailCompiler();
        if (string.IsNullOrWhiteSpace(Text))
            return Result;

        XmlDocument Document = new XmlDocument();
        Document.LoadXml(Text);
        if (Document.DocumentElement != null)
            Result.Append(XmlItem(Document.DocumentElement, IgnoreCase, IgnoreMarkSigh));
        return Result;
    }

    private static string XmlName(string Name, bool IgnoreCase, bool IgnoreMarkSigh)
    {
        if (IgnoreMarkSigh && Name.Contains(':'))
            Name = Name.Substring(Name.LastIndexOf(':') + 1);
        if (IgnoreCase)
            Name = Name.ToLowerInvariant();
        return Name;
    }

    private static JsonItem XmlItem(XmlElement Element, bool IgnoreCase, bool IgnoreMarkSigh)
    {
        JsonItem Item = new JsonItem(XmlName(Element.Name, IgnoreCase, IgnoreMarkSigh), null);
        JsonArray Children = new JsonArray();
        foreach (XmlAttribute Attribute in Element.Attributes)
        {
            string Name = XmlName(Attribute.Name, IgnoreCase, IgnoreMarkSigh);
            Children.Append("@" + Name, Attribute.Value);
            Item.AddAttribute(Name, Attribute.Value);
        }
        StringBuilder Text = new StringBuilder();
        foreach (XmlNode Node in Element.ChildNodes)
        {
            if (Node is XmlElement Child)
                Children.Add(XmlItem(Child, IgnoreCase, IgnoreMarkSigh));
            else if (Node is XmlText || Node is XmlCDataSection)
                Text.Append(Node.Value);
        }
        Item.Value = Text.ToString().Trim();
        if (Children.Count > 0)
        {
            Item.Items = Children;
            Item.Type = DataType.Array;
        }
        return Item;
    }

    /// <summary>
    /// Rows of a table from the list's items (see AdvDataTable(JsonList, int)).
    /// </summary>
    public static AdvData ToData(AdvUser User, RunOption RunOption, JsonList List)
    {
        if (List == null)
            return new AdvData(ResultType.EmptyData, -1, string.Empty);

        using (AdvDataTable Table = new AdvDataTable(List, List.Count))
            return new AdvData(Table);
    }

    public static AdvData ToData(AdvUser User, RunOption RunOption, object Base)
    {
        switch (Base)
        {
            case JsonList List:
                return ToData(User, RunOption, List);
            case Json Document:
                return ToData(User, RunOption, Document.Items);
            case null:
                return new AdvData(ResultType.EmptyData, -1, string.Empty);
        }
        using (JsonList Parsed = JsonParser.Parser(Base.ToString(), null, out ActionMessage Message))
        {
            if (Parsed == null)
                return new AdvData(ResultType.NotValid, -1, Message.Note);
            return ToData(User, RunOption, Parsed);
        }
    }

    /// <summary>
    /// Nests a flat list in place: every item whose ParentId (the "_ParentId" attribute) names
    /// another item of the list is moved into that item's Items. Items without a known parent stay
    /// at the top, in their order. Returns the same list.
    /// </summary>
    public static JsonList ToTree(JsonList List)
    {
        if (List == null || List.Count == 0)
            return List;

        System.Collections.Generic.List<JsonItem> Items = new System.Collections.Generic.List<JsonItem>();
        foreach (JsonItem Item in List)
            if (Item != null)
                Items.Add(Item);
        JsonItem[] All = Items.ToArray();
        foreach (JsonItem Item in All)
        {
            string ParentId = Item.ParentId;
            if (string.IsNullOrEmpty(ParentId) || string.Equals(ParentId, Item.Name, StringComparison.OrdinalIgnoreCase))
                continue;

            JsonItem Parent = All.FirstOrDefault(x => x != Item && string.Equals(x.Name, ParentId, StringComparison.OrdinalIgnoreCase));
            if (Parent == null || IsBelow(Parent, Item, All))
                continue;

            List.Remove(Item);
            if (Parent.Items == null)
                Parent.Items = new JsonArray();
            Parent.Items.Append(Item);
        }
        return List;
    }

    /// <summary>
    /// True when Item is an ancestor of Parent, which would make a loop.
    /// </summary>
    private static bool IsBelow(JsonItem Parent, JsonItem Item, JsonItem[] All)
    {
        JsonItem Current = Parent;
        for (int Step = 0; Current != null && Step <= All.Length; Step++)
        {
            if (Current == Item)
                return true;
            string ParentId = Current.ParentId;
            if (string.IsNullOrEmpty(ParentId))
                return false;
            Current = All.FirstOrDefault(x => x != Current && string.Equals(x.Name, ParentId, StringComparison.OrdinalIgnoreCase));
        }
        return false;
    }
}
