using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

/// <summary>
/// A JSON document: a root list of items (Items) and the kind of the root (Type, Object or Array).
/// Items is created on first Add as a JsonArray when Type is Array, otherwise as a JsonObject.
/// </summary>
public class Json : Disposable, IEnumerable<JsonItem>
{
    [ThreadStatic]
    private static int Depth;

    public JsonList Items { get; set; }

    public DataType Type { get; set; } = DataType.Object;

    public int Count
    {
        get
        {
            if (Items != null)
                return Items.Count;

            return 0;
        }
    }

    public JsonItem this[string Name]
    {
        get
        {
            if (Items != null)
                return Items[Name];

            return null;
        }
    }

    public JsonItem this[int Index]
    {
        get
        {
            if (Items != null)
                return Items[Index];

            return null;
        }
    }

    public Json()
    {
    }

    public Json(DataType Type)
    {
        this.Type = Type;
    }

    /// <summary>
    /// Deep copy of Base, keeping its kind.
    /// </summary>
    public Json(Json Base)
    {
        if (Base != null)
        {
            Type = Base.Type;
            if (Base.Items != null)
                Items = CopyList(Base.Items);
        }
    }

    /// <summary>
    /// Deep copy of a list; an array list gives an Array document, anything else an Object.
    /// </summary>
    public Json(JsonList Base)
    {
        if (Base != null)
        {
            Type = Base is JsonArray ? DataType.Array : DataType.Object;
            Items = CopyList(Base);
        }
    }

    /// <summary>
    /// One item per readable public property of Base, in declaration order. Properties marked
    /// JsonIgnore are left out. Values that are lists, documents or other Disposable objects become
    /// child lists (the latter through their own ToJson), so an override of ToJson decides how a
    /// nested object is written.
    /// </summary>
    public Json(object Base)
    {
        if (Base is Json BaseJson)
        {
            Type = BaseJson.Type;
            if (BaseJson.Items != null)
                Items = CopyList(BaseJson.Items);
            return;
        }
        if (Base is JsonList BaseList)
        {
            Type = BaseList is JsonArray ? DataType.Array : DataType.Object;
            Items = CopyList(BaseList);
            return;
        }

        Type = DataType.Object;
        Items = new JsonObject();
        if (Base == null)
            return;

        Depth++;
        try
        {
            foreach (PropertyInfo Property in Base.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                if (!Property.CanRead || Property.GetIndexParameters().Length > 0)
                    continue;
                if (Property.GetCustomAttributes(true).Any(x => x.GetType().Name == "JsonIgnoreAttribute"))
                    continue;
                if (Items.ContainsKey(Property.Name))
                    continue;

                object Value;
                try
                {
                    Value = Property.GetValue(Base);
                }
                catch (Exception)
                {
                    continue;
                }
                JsonItem Item = new JsonItem(Property.Name, null);
                SetValue(Item, Value);
                Items.Add(Item);
            }
        }
        finally
        {
            Depth--;
        }
    }

    /// <summary>
    /// Puts Value into Item: plain values stay as they are, lists and objects become child lists.
    /// </summary>
    internal static void SetValue(JsonItem Item, object Value)
    {
        switch (Value)
        {
            case null:
                Item.Value = null;
                Item.Type = DataType.Null;
                return;
            case string Text:
                Item.Value = Text;
                Item.Type = DataType.String;
                return;
            case bool:
                Item.Value = Value;
                Item.Type = DataType.Boolean;
                return;
            case Enum:
            case DateTime:
            case Guid:
            case TimeSpan:
            case char:
                Item.Value = Value;
                Item.Type = DataType.String;
                return;
            case Json Document:
                Item.Value = string.Empty;
                Item.Type = JsonSerialize.IsArray(Document.Type) ? DataType.Array : DataType.Object;
                Item.Items = Document.Items != null ? CopyList(Document.Items) : (Item.Type == DataType.Array ? new JsonArray() : new JsonObject());
                return;
            case JsonList List:
                Item.Value = string.Empty;
                Item.Type = List is JsonArray ? DataType.Array : DataType.Object;
                Item.Items = CopyList(List);
                return;
        }

        if (Value.GetType().IsPrimitive || Value is decimal)
        {
            Item.Value = Value;
            Item.Type = Value is float || Value is double || Value is decimal ? DataType.Float : DataType.Integer;
            return;
        }

        // Deep or circular object graphs stop here and are written as text.
        if (Depth > 8)
        {
            Item.Value = Value.ToString();
            Item.Type = DataType.String;
            return;
        }

        if (Value is IDictionary Map)
        {
            Item.Value = string.Empty;
            Item.Type = DataType.Object;
            JsonObject Children = new JsonObject();
            foreach (DictionaryEntry Entry in Map)
            {
                if (Entry.Key == null || Children.ContainsKey(Entry.Key.ToString()))
                    continue;
                JsonItem ChildItem = new JsonItem(Entry.Key.ToString(), null);
                Depth++;
                try { SetValue(ChildItem, Entry.Value); } finally { Depth--; }
                Children.Add(ChildItem);
            }
            Item.Items = Children;
            return;
        }

        if (Value is Dictionary Words)
        {
            Item.Value = string.Empty;
            Item.Type = DataType.Object;
            JsonObject Children = new JsonObject();
            foreach (string Key in Words)
            {
                JsonItem ChildItem = new JsonItem(Key, null);
                SetValue(ChildItem, Words[Key]);
                Children.Add(ChildItem);
            }
            Item.Items = Children;
            return;
        }

        if (Value is DetailList Details)
        {
            Item.Value = string.Empty;
            Item.Type = Details.DetailType == DetailType.Array ? DataType.Array : DataType.Object;
            Item.Items = DetailToJson(Details, Item.Type == DataType.Array);
            return;
        }

        if (Value is Disposable Child && !(Value is IEnumerable))
        {
            Depth++;
            try
            {
                // Not disposed: an override of ToJson may hand back a document the object keeps.
                Json ChildJson = Child.ToJson();
                if (ChildJson == null)
                {
                    Item.Value = null;
                    Item.Type = DataType.Null;
                }
                else
                    SetValue(Item, ChildJson);
            }
            finally
            {
                Depth--;
            }
            return;
        }

        if (Value is IEnumerable Values)
        {
            Item.Value = string.Empty;
            Item.Type = DataType.Array;
            JsonArray Children = new JsonArray();
            int Index = 0;
            Depth++;
            try
            {
                foreach (object Element in Values)
                {
                    JsonItem ChildItem = new JsonItem(Index.ToString(), null) { Index = Index };
                    SetValue(ChildItem, Element);
                    Children.Add(ChildItem);
                    Index++;
                }
            }
            finally
            {
                Depth--;
            }
            Item.Items = Children;
            return;
        }

        Item.Value = Value.ToString();
        Item.Type = DataType.String;
    }

    /// <summary>
    /// Turns a DetailList tree into JSON items with the same names, values and nesting.
    /// </summary>
    internal static JsonList DetailToJson(DetailList Base, bool AsArray)
    {
        JsonList Result = AsArray ? new JsonArray() : new JsonObject();
        if (Base == null)
            return Result;

        foreach (DetailItem Detail in Base)
        {
            if (Detail == null)
                continue;
            string Name = string.IsNullOrEmpty(Detail.DetailName) ? Detail.DetailIndex.ToString() : Detail.DetailName;
            JsonItem Item = new JsonItem(Name, null) { Index = Detail.DetailIndex };
            if (Detail.Detail != null)
            {
                bool ChildArray = Detail.DetailType == DetailType.Array || Detail.Detail.DetailType == DetailType.Array;
                Item.Type = ChildArray ? DataType.Array : DataType.Object;
                Item.Value = string.Empty;
                Item.Items = DetailToJson(Detail.Detail, ChildArray);
            }
            else
            {
                SetValue(Item, Detail.DetailValue);
                switch (Detail.DetailType)
                {
                    case DetailType.Number:
                        if (Detail.DetailValue is string)
                            Item.Type = DataType.Float;
                        break;
                    case DetailType.Boolean:
                        if (Detail.DetailValue is string)
                            Item.Type = DataType.Boolean;
                        break;
                }
            }
            if (!string.IsNullOrEmpty(Detail.DetailTitle))
                Item.AddAttribute("_Title", Detail.DetailTitle);
            if (!string.IsNullOrEmpty(Detail.ParentId))
                Item.AddAttribute("_ParentId", Detail.ParentId);
            if (AsArray || !Result.ContainsKey(Name))
                Result.Add(Item);
        }
        return Result;
    }

    private static JsonList CopyList(JsonList Base)
    {
        if (Base is JsonArray)
            return new JsonArray(Base);

        return new JsonObject(Base);
    }

    private JsonList List()
    {
        if (Items == null)
        {
            if (JsonSerialize.IsArray(Type))
                Items = new JsonArray();
            else
                Items = new JsonObject();
        }
        return Items;
    }

    public IEnumerator<JsonItem> GetEnumerator()
    {
        if (Items != null)
            return Items.GetEnumerator();

        return Enumerable.Empty<JsonItem>().GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return GetEnumerator();
    }

    /// <summary>
    /// A document is used where text is expected as its JSON text.
    /// </summary>
    public static implicit operator string(Json Base)
    {
        return Base?.ToString();
    }

    /// <summary>
    /// A list used as a document is wrapped, not copied.
    /// </summary>
    public static implicit operator Json(JsonList Base)
    {
        if (Base == null)
            return null;

        Json Result = new Json(Base is JsonArray ? DataType.Array : DataType.Object);
        Result.Items = Base;
        return Result;
    }

    /// <summary>
    /// A document used as a list gives its root items (created empty, of the document's kind,
    /// when missing).
    /// </summary>
    public static implicit operator JsonList(Json Base)
    {
        return Base?.List();
    }

    public JsonItem Add(JsonItem Item)
    {
        return List().Add(Item);
    }

    /// <summary>
    /// An item that only names a child list: its Items start as an empty object list.
    /// </summary>
    public JsonItem Add(string Name)
    {
        JsonItem Item = Add(Name, string.Empty);
        if (Item != null && Item.Items == null)
            Item.Items = new JsonObject();
        return Item;
    }

    /// <summary>
    /// An unnamed entry makes the document an ordered list (Type Array, its items kept in their
    /// order) and is appended to it, as UserGroups and UserInitials build theirs; a named one is
    /// added to the root list as it is.
    /// </summary>
    public JsonItem Add(string Name, object Value)
    {
        if (!string.IsNullOrEmpty(Name))
            return List().Add(Name, Value);
        if (!(Items is JsonArray))
        {
            DisposableList<JsonItem> Ordered = new DisposableList<JsonItem>();
            Ordered.AddRange(this);
            Items = new JsonArray { Items = Ordered };
        }
        Type = DataType.Array;
        return Items.Append(Name, Value);
    }

    public JsonItem Add(string Name, object Value, FieldType FieldType)
    {
        return List().Add(Name, Value, FieldType);
    }

    public JsonItem Add(string Name, object Value, string Title)
    {
        return List().Add(Name, Value, Title);
    }

    public JsonItem Append(JsonItem Item)
    {
        return List().Append(Item);
    }

    public JsonItem Append(string Name, object Value)
    {
        return List().Append(Name, Value);
    }

    public JsonItem Append(string Name, object Value, FieldType FieldType)
    {
        return List().Append(Name, Value, FieldType);
    }

    public void Append(JsonList Base)
    {
        if (Base != null)
            List().Append(Base);
    }

    public JsonItem AddReplace(JsonItem Item)
    {
        return List().AddReplace(Item);
    }

    public JsonItem AddReplace(string Name, object Value)
    {
        return List().AddReplace(Name, Value);
    }

    public JsonItem Lookup(string Name)
    {
        if (Items != null)
            return Items.Lookup(Name);

        return null;
    }

    public bool ContainsKey(string Name)
    {
        return Items != null && Items.ContainsKey(Name);
    }

    public bool IsNull(string Name)
    {
        return Items == null || Items.IsNull(Name);
    }

    public bool IsNullOrEmpty(string Name)
    {
        return Items == null || Items.IsNullOrEmpty(Name);
    }

    public string Get(string Name)
    {
        if (Items != null)
            return Items.Get(Name);

        return string.Empty;
    }

    public bool Remove(string Name)
    {
        return Items != null && Items.Remove(Name);
    }

    public bool Clear()
    {
        return Items != null && Items.Clear();
    }

    /// <summary>
    /// The root items as an array list (a copy when the root is an object).
    /// </summary>
    public JsonArray ToArray()
    {
        if (Items is JsonArray Array)
            return Array;

        return new JsonArray(Items);
    }

    /// <summary>
    /// The root items as an object list (a copy when the root is an array).
    /// </summary>
    public JsonObject ToObject()
    {
        if (Items is JsonObject Object)
            return Object;

        JsonObject Result = new JsonObject();
        if (Items != null)
            Result.Append(Items);
        return Result;
    }

    public override JsonList ToDetail()
    {
        return List();
    }

    public override Json ToJson()
    {
        return this;
    }

    /// <summary>
    /// JSON text of the document written as Type (Object or Array); other values follow the
    /// document's own Type.
    /// </summary>
    public string SaveToJson(DataType Type, char Quote = '"')
    {
        if (!JsonSerialize.IsObject(Type) && !JsonSerialize.IsArray(Type))
            Type = JsonSerialize.IsArray(this.Type) ? DataType.Array : DataType.Object;

        return JsonSerialize.Serialize(Items, Type, Quote);
    }

    public string SaveToJson()
    {
        return SaveToJson(Type);
    }

    public string SaveToString()
    {
        return SaveToJson(Type);
    }

    public override string ToString()
    {
        return SaveToJson(Type);
    }

    protected override void Dispose(bool disposing)
    {
        if (!disposed)
        {
            if (disposing && Items != null)
            {
                Items.Dispose();
                Items = null;
            }
            disposed = true;
        }
        base.Dispose(true);
    }
}
