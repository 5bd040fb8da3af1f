/*
 * Keeps an ordered list of named JsonItem entries in a JsonArray, with two ways to grow it. The
 * Add family returns an existing entry when the name already resolves, while the Append family
 * always adds a new entry, so duplicates are possible. Name lookups go through the string indexer,
 * which, when NormalData is set, follows a dotted path into child lists and reads "#n" as a
 * position. Each entry carries an Index set to its position when it is added, and Insert and
 * Remove(JsonItem) renumber all entries through UpdateIndex. Output is either name:value text or a
 * comma-separated list of SQL-style literals.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

public class Parameters : Disposable
{
    /// <summary>
    /// Reads zero, rather than failing, once Items is null.
    /// </summary>
    public int Count
    {
        get
        {
            if (this.Items != null)
            {
                return Items.Count;
            }
            else
            {
                return 0;
            }
        }
    }
    #region "Methods"

    /// <summary>
    /// Starts empty; Add, Append and Insert create a new array if this is ever null, so callers
    /// need no check before adding.
    /// </summary>
    private JsonArray Items = new JsonArray();
    /// <summary>
    /// Stays Array unless the JsonList constructor receives a list that is not a JsonArray, in
    /// which case it becomes Object.
    /// </summary>
    public DataType DetailType { get; set; } = DataType.Array;
    /// <summary>
    /// When true, the string indexer treats '.' as a path separator and a leading '#' as a
    /// position; when false, every name is looked up literally.
    /// </summary>
    public bool NormalData = true;

    public Parameters()
    {
    }

    /// <summary>
    /// Copies each entry of Base through Append, so entries are new JsonItem objects, names
    /// repeated in Base stay repeated and SourceType is kept; null entries are dropped.
    /// </summary>
    public Parameters(Parameters Base)
    {
        if (Base != null)
        {
            Items = new JsonArray();
            foreach (JsonItem item in Base)
            {
                if (item != null)
                    this.Append(item);
            }
        }
    }

    public Parameters(JsonArray Base)
    {
        if (Base != null)
        {
            Items = new JsonArray();
            foreach (JsonItem item in Base)
            {
                if (item != null)
                    this.Append(item);
            }
        }
    }

    /// <summary>
    /// Copies the same way as the JsonArray constructor, and also records in DetailType whether the
    /// source was an array or an object.
    /// </summary>
    public Parameters(JsonList Base)
    {
        if (Base != null)
        {
            Items = new JsonArray();
            if (Base is JsonArray)
            {
                DetailType = DataType.Array;
            }
            else
            {
                DetailType = DataType.Object;
            }

            foreach (JsonItem item in Base)
            {
                if (item != null)
                    this.Append(item);
            }
        }
    }

    /// <summary>
    /// Splits each string at the first occurrence of Split into a name and a value, e.g. "a=b=c"
    /// with "=" gives name "a" and value "b=c". Strings without Split are skipped, and so is every
    /// string when Split is empty. Because Add keeps the first entry for a name, {"x=1","x=2"}
    /// leaves x as "1".
    /// </summary>
    public Parameters(string[] Base, string Split = "")
    {
        if (Base != null)
        {
            Items = new JsonArray();
            foreach (string item in Base)
            {
                if (!string.IsNullOrEmpty(Split) && item.Contains(Split))
                {
                    Add(item.Substring(0, item.IndexOf(Split)), item.Substring(item.IndexOf(Split) + Split.Length));
                }
            }
            DetailType = DataType.Array;
        }
    }

    /// <summary>
    /// Returns null, instead of throwing, for a negative index or one at or beyond Count.
    /// </summary>
    public JsonItem this[int Index]
    {
        get
        {
            if (Index >= 0)
            {
                if (Items != null)
                {
                    if (Index < Items.Count)
                    {
                        return Items[Index];
                    }
                }
            }

            return null;
        }
    }

    /// <summary>
    /// Returns null for names that Framework.CheckName refuses. With NormalData set, a dot is
    /// checked before '#'. "user.name" resolves "user" through this indexer and then passes
    /// everything after the first dot to that entry's child list indexer; the result is null if
    /// "user" is missing or has no children. For a name starting with '#', every '#' is removed and
    /// the rest is parsed as a position, so "#2" reads Items[2]; text that does not parse gives
    /// null.
    /// </summary>
    public JsonItem this[string Name]
    {
        get
        {
            if (!Framework.CheckName(Name, false))
                return null;
            if (Items != null)
            {
                if (NormalData)
                {
                    if (Name.Contains('.'))
                    {
                        string main = Name.Substring(0, Name.IndexOf('.'));
                        if (this[main] != null)
                        {
                            if (this[main].Items != null)
                            {
                                return this[main].Items[Name.Substring(Name.IndexOf('.') + 1)];
                            }
                        }

                        return null;
                    }
                    else if (Name.StartsWith("#"))
                    {
                        int index;
                        if (int.TryParse(Name.Replace("#", string.Empty), out index))
                        {
                            return Items[index];
                        }

                        return null;
                    }
                    else
                        return Items[Name];
                }

                // With NormalData off, the name goes to the array exactly as written, dots and '#'
                // included.
                return Items[Name];
            }

            return null;
        }
    }

    /// <summary>
    /// Removes every '&gt;' from the name first, so "a&gt;b" is searched as "ab". Entries are
    /// walked in order: each entry's own name is compared ignoring case, and then its child list is
    /// searched through JsonList.Lookup. A match deep inside an earlier entry therefore wins over a
    /// later top-level one.
    /// </summary>
    public JsonItem Lookup(string Name)
    {
        if (!Framework.CheckName(Name, false))
            return null;
        if (Items != null)
        {
            if (Items.Count > 0)
            {
                Name = Name.Replace(">", "");
                foreach (JsonItem item in Items)
                {
                    if (item != null)
                    {
                        if (!string.IsNullOrEmpty(item.Name))
                        {
                            if (string.Equals(item.Name, Name, StringComparison.OrdinalIgnoreCase))
                            {
                                return item;
                            }
                        }

                        if (item.Items != null)
                        {
                            if (item.Items != null)
                            {
                                JsonItem _OData = item.Items.Lookup(Name);
                                if (_OData != null)
                                {
                                    return _OData;
                                }
                            }
                        }
                    }
                }
            }
        }

        return null;
    }

    #endregion

    #region "Methods System"

    /// <summary>
    /// Lets foreach walk a Parameters object directly, as the copy constructor does; once Items is
    /// null it yields nothing.
    /// </summary>
    public IEnumerator<JsonItem> GetEnumerator()
    {
        return Items == null ? Enumerable.Empty<JsonItem>().GetEnumerator() : Items.GetEnumerator();
    }

    /// <summary>
    /// Marks every top-level entry as Temp except those already tagged Input; child lists are not
    /// visited.
    /// </summary>
    public void ChangeType(DataSource DetailType)
    {
        if (Items != null)
        {
            foreach (JsonItem Item in Items)
            {
                if (Item.SourceType != DataSource.Input)
                {
                    Item.SourceType = DataSource.Temp;
                }
            }
        }
    }

    #endregion

    #region "Methods Add"

    /// <summary>
    /// Goes through the four-argument Add. When the name already resolves, the existing entry is
    /// returned with its value untouched, but its children, attributes, SourceType and Type are
    /// replaced by copies from Item. Child lists are always copied as JsonArray here. A null Item
    /// is returned as it is, and any exception yields null.
    /// </summary>
    public JsonItem Add(JsonItem Item)
    {
        if (Item == null)
            return Item;
        try
        {
            if (Items == null)
            {
                Items = new JsonArray();
            }

            JsonItem ReturnResult = Add(Item.Name, Item.Value, Item.Title, Item.FieldType);
            if (Item.Items != null)
            {
                ReturnResult.Items = new JsonArray(Item.Items);
            }

            if (Item.Attributes != null)
            {
                ReturnResult.Attributes = new JsonObject(Item.Attributes);
            }

            ReturnResult.SourceType = Item.SourceType;
            ReturnResult.Type = Item.Type;

            return ReturnResult;
        }
        catch (Exception ex)
        {
            return null;
        }
    }

    /// <summary>
    /// Copies every entry of Base except those whose SourceType equals Type, so by default Temp
    /// entries are left out.
    /// </summary>
    public void Append(JsonList Base, DataSource Type = DataSource.Temp)
    {
        foreach (JsonItem Item in Base)
        {
            if (Item.SourceType != Type)
            {
                Append(Item);
            }
        }
    }

    /// <summary>
    /// Always adds a new entry built from Item's name, value, title, source and field type.
    /// Children are first copied as a JsonArray and then copied again in Item's own kind, so an
    /// object child list ends up as a JsonObject. A null Item or any exception yields null.
    /// </summary>
    public JsonItem Append(JsonItem Item)
    {
        try
        {
            if (Items == null)
            {
                Items = new JsonArray();
            }

            if (Item != null)
            {
                JsonItem new_item = Append(Item.Name, Item.Value, Item.Title, Item.SourceType, Item.FieldType);
                if (Item.Items != null)
                {
                    new_item.Items = new JsonArray(Item.Items);
                }

                if (Item.Attributes != null)
                {
                    new_item.Attributes = new JsonObject(Item.Attributes);
                }

                new_item.SourceType = Item.SourceType;
                new_item.Type = Item.Type;

                if (Item.Items != null)
                {
                    if (Item.Items is JsonObject)
                    {
                        new_item.Items = new JsonObject(Item.Items);
                    }
                    else
                    {
                        new_item.Items = new JsonArray(Item.Items);
                    }
                }

                return new_item;
            }
        }
        catch (Exception ex)
        {
        }

        return null;
    }

    public JsonItem Add(string DetailName, object DetailValue, FieldType FieldType)
    {
        return Add(DetailName, DetailValue, null, FieldType);
    }

    /// <summary>
    /// The typed overloads differ only in the default FieldType they pass to the four-argument Add.
    /// </summary>
    public JsonItem Add(string DetailName, bool DetailValue, FieldType FieldType = global::FieldType.Boolean)
    {
        return Add(DetailName, DetailValue, null, FieldType);
    }

    public JsonItem Add(string DetailName, int DetailValue, FieldType FieldType = global::FieldType.Integer)
    {
        return Add(DetailName, DetailValue, null, FieldType);
    }

    public JsonItem Add(string DetailName, decimal DetailValue, FieldType FieldType = global::FieldType.Decimal)
    {
        return Add(DetailName, DetailValue, null, FieldType);
    }

    public JsonItem Add(string DetailName, DateTime DetailValue, FieldType FieldType = global::FieldType.DateTime)
    {
        return Add(DetailName, DetailValue, null, FieldType);
    }

    /// <summary>
    /// Updates the entry that Base.Name resolves to, or adds one first. The value is always
    /// overwritten, a non-empty Title goes into the "_Title" attribute, and SourceType, Type and
    /// FieldType end up equal to Base's. Children are copied in their array or object kind, but
    /// when Base has no children or attributes the entry keeps its own. A null Base gives null.
    /// </summary>
    public virtual JsonItem AddReplace(JsonItem Base)
    {
        if (Base != null)
        {
            JsonItem ReturnResult = this[Base.Name];
            if (ReturnResult == null)
            {
                ReturnResult = Add(Base.Name, Base.Value);
            }

            if (ReturnResult != null)
            {
                ReturnResult.Value = Base.Value;
                if (!string.IsNullOrEmpty(Base.Title))
                {
                    ReturnResult.AddAttribute("_Title", Base.Title);
                }

                if (Base.SourceType == DataSource.Input)
                {
                    ReturnResult.SourceType = DataSource.Input;
                }
                else
                {
                    ReturnResult.SourceType = DataSource.Normal;
                }

                if (Base.Items != null)
                {
                    if (Base.Items is JsonArray)
                    {
                        ReturnResult.Items = new JsonArray(Base.Items);
                    }
                    else
                    {
                        ReturnResult.Items = new JsonObject(Base.Items);
                    }
                }

                if (Base.Attributes != null)
                {
                    ReturnResult.Attributes = new JsonObject(Base.Attributes);
                }

                ReturnResult.SourceType = Base.SourceType;
                ReturnResult.Type = Base.Type;
                ReturnResult.FieldType = Base.FieldType;

                return ReturnResult;
            }

            return null;
        }

        return null;
    }

    /// <summary>
    /// On an existing entry only the value and field type change; its title attribute, children and
    /// source stay as they were.
    /// </summary>
    public JsonItem AddReplace(string DetailName, object DetailValue, FieldType FieldType = global::FieldType.nvarchar)
    {
        JsonItem Item = this[DetailName];
        if (Item != null)
        {
            Item.Value = DetailValue;
            Item.FieldType = FieldType;
            return Item;
        }

        return Add(DetailName, DetailValue, null, FieldType);
    }

    public JsonItem Add(string DetailName, bool DetailValue)
    {
        return Add(DetailName, DetailValue, null, FieldType.Boolean);
    }

    /// <summary>
    /// Stores the DateTime's ToString text, not the DateTime itself. A two-argument call with a
    /// DateTime binds here rather than to the overload with an optional FieldType, and that
    /// overload stores the value unconverted.
    /// </summary>
    public JsonItem Add(string DetailName, DateTime DetailValue)
    {
        return Add(DetailName, DetailValue.ToString(), null, FieldType.DateTime);
    }

    public JsonItem Add(string DetailName, object DetailValue)
    {
        return Add(DetailName, DetailValue, null, FieldType.nvarchar);
    }

    public JsonItem Add(string DetailName, object DetailValue, string Title)
    {
        return Add(DetailName, DetailValue, Title, FieldType.nvarchar);
    }

    /// <summary>
    /// Core of the Add family. If the name already resolves through the string indexer, the
    /// existing entry is returned unchanged, so later values for the same name are ignored.
    /// Otherwise a new entry is made with SourceType Normal and Index set to its position, e.g. 3
    /// when three entries exist. Because lookup follows dots, "a.b" returns a nested entry if one
    /// exists, and otherwise creates a top-level entry literally named "a.b".
    /// </summary>
    public JsonItem Add(string DetailName, object DetailValue, string Title, FieldType FieldType)
    {
        JsonItem Item = this[DetailName];
        if (Item == null)
        {
            if (Items == null)
            {
                Items = new JsonArray();
            }

            Item = new JsonItem(DetailName, DetailValue);
            // The title is kept as a "_Title" attribute rather than a field; every method here
            // that takes a title uses the same key.
            if (!string.IsNullOrEmpty(Title))
            {
                Item.AddAttribute("_Title", Title);
            }

            Item.SourceType = DataSource.Normal;
            Item.FieldType = FieldType;
            Item.Index = Items.Count;

            Items.Add(Item);
        }

        return Item;
    }

    public JsonItem Append(string DetailName, object DetailValue)
    {
        return Append(DetailName, DetailValue, null, DataSource.Normal, FieldType.nvarchar);
    }

    public JsonItem Append(string DetailName, object DetailValue, FieldType FieldType)
    {
        return Append(DetailName, DetailValue, null, DataSource.Normal, FieldType);
    }

    public JsonItem Append(string DetailName, int DetailValue, FieldType FieldType = global::FieldType.Integer)
    {
        return Append(DetailName, DetailValue, null, DataSource.Normal, FieldType);
    }

    public JsonItem Append(string DetailName, object DetailValue, string Title)
    {
        return Append(DetailName, DetailValue, Title, DataSource.Normal, FieldType.nvarchar);
    }

    /// <summary>
    /// Core of the Append family: there is no name check, so a repeated name gives a second entry,
    /// and the caller chooses SourceType, unlike Add, which always uses Normal.
    /// </summary>
    public JsonItem Append(string DetailName, object DetailValue, string Title, DataSource DetailType, FieldType FieldType)
    {
        if (Items == null)
        {
            Items = new JsonArray();
        }

        JsonItem Item = new JsonItem(DetailName, DetailValue);
        if (!string.IsNullOrEmpty(Title))
        {
            Item.AddAttribute("_Title", Title);
        }

        Item.SourceType = DetailType;
        Item.FieldType = FieldType;
        Item.Index = Items.Count;

        if (Items != null)
        {
            Items.Add(Item);
        }

        return Item;
    }

    public JsonItem Insert(int Index, string DetailName, object DetailValue)
    {
        return Insert(Index, DetailName, DetailValue, "");
    }

    public JsonItem Insert(int Index, string DetailName, object DetailValue, string Title)
    {
        return Insert(Index, DetailName, DetailValue, Title, FieldType.nvarchar);
    }

    /// <summary>
    /// The new entry's Index is first set to Count, and then UpdateIndex renumbers every entry by
    /// position; inserting at 0 into [a, b] gives new=0, a=1, b=2.
    /// </summary>
    public JsonItem Insert(int Index, string DetailName, object DetailValue, string Title, FieldType FieldType)
    {
        if (Items == null)
        {
            Items = new JsonArray();
        }

        JsonItem Item;
        Item = new JsonItem(DetailName, DetailValue);
        if (!string.IsNullOrEmpty(Title))
        {
            Item.AddAttribute("_Title", Title);
        }

        Item.SourceType = DataSource.Normal;
        Item.FieldType = FieldType;
        Item.Index = Items.Count;

        Items.Insert(Index, Item);
        UpdateIndex();

        return Item;
    }

    /// <summary>
    /// Inserts the given object itself rather than building a new JsonItem as Add and Append do, so
    /// changes made through either reference affect the same entry.
    /// </summary>
    public JsonItem Insert(int Index, JsonItem JsonItem)
    {
        if (Items == null)
        {
            Items = new JsonArray();
        }

        Items.Insert(Index, JsonItem);
        UpdateIndex();

        return JsonItem;
    }

    /// <summary>
    /// Disposes the entry's children and attributes before taking it out. The remaining entries
    /// keep their previous Index values, since only Insert and Remove(JsonItem) call UpdateIndex.
    /// </summary>
    public void Remove(int Index)
    {
        if (Items != null)
        {
            JsonItem DataRemove = Items[Index];
            if (DataRemove != null)
            {
                if (DataRemove.Items != null)
                {
                    DataRemove.Items.Dispose();
                }

                if (DataRemove.Attributes != null)
                {
                    DataRemove.Attributes.Dispose();
                }

                Items.Remove(DataRemove);
            }
        }
    }

    /// <summary>
    /// Resolves the name through the string indexer, so dotted names and "#n" positions work, and
    /// returns false when nothing resolves. The entry's children and attributes are disposed before
    /// it is removed.
    /// </summary>
    public bool Remove(string name)
    {
        if (Items != null)
        {
            JsonItem DataRemove = this[name];
            if (DataRemove != null)
            {
                if (DataRemove.Items != null)
                {
                    DataRemove.Items.Dispose();
                }

                if (DataRemove.Attributes != null)
                {
                    DataRemove.Attributes.Dispose();
                }

                // A dotted path's entry is removed from its parent's child list.
                (NormalData && name.Contains('.') ? this[name.Substring(0, name.LastIndexOf('.'))].Items : Items).Remove(DataRemove);
                return true;
            }
            else
            {
                return false;
            }
        }

        return false;
    }

    /// <summary>
    /// Renumbers the remaining entries through UpdateIndex; true means only that both Items and
    /// Item were non-null.
    /// </summary>
    public bool Remove(JsonItem Item)
    {
        if (Items != null)
        {
            if (Item != null)
            {
                Items.Remove(Item);
                UpdateIndex();
                return true;
            }
        }

        return false;
    }

    #endregion

    #region "Methods Other"

    /// <summary>
    /// Sets Index to 0, 1, 2 and so on in enumeration order, so it matches each entry's position
    /// again.
    /// </summary>
    public void UpdateIndex()
    {
        if (Items != null)
        {
            int i = 0;
            foreach (JsonItem JR in Items)
            {
                JR.Index = i++;
            }
        }
    }

    public override string ToString()
    {
        return ToString(false);
    }

    /// <summary>
    /// Writes each entry as name:text; and uses the Index when the name is empty. When the entry
    /// has children, the child list's own text takes the place of the entry's. With ShowField, the
    /// field type follows in parentheses, e.g. a:&lt;text&gt;(Integer);. A null Items gives an
    /// empty string.
    /// </summary>
    public string ToString(bool ShowField = false)
    {
        if (Items != null)
        {
            System.Text.StringBuilder builder = new System.Text.StringBuilder();
            if (Items != null)
            {
                if (Items.Count > 0)
                {
                    foreach (JsonItem Item in Items)
                    {
                        if (!string.IsNullOrEmpty(Item.Name))
                        {
                            builder.Append(Item.Name + ":");
                        }
                        else
                        {
                            builder.Append(Item.Index.ToString() + ":");
                        }

                        if (Item.Items != null)
                        {
                            builder.Append(Item.Items.ToString());
                        }
                        else
                        {
                            builder.Append(Item.ToString());
                        }

                        if (ShowField)
                            builder.Append("(" + Item.FieldType.ToString() + ")");

                        builder.Append(";");
                    }
                }
            }

            return builder.ToString();
        }

        return string.Empty;
    }

    /// <summary>
    /// Renders entry values as a comma-separated list of SQL-style literals and keeps the trailing
    /// comma. Date, Time and DateTime values are quoted, nvarchar values get an N prefix, and in
    /// both cases single quotes are doubled, so O'Neil becomes N'O''Neil',. Empty text in these
    /// types becomes ''. Other types are written unquoted, and entries whose Value is null are
    /// skipped entirely.
    /// </summary>
    public string ToStringValues()
    {
        if (Items != null)
        {
            System.Text.StringBuilder builder = new System.Text.StringBuilder();
            if (Items != null)
            {
                if (Items.Count > 0)
                {
                    foreach (JsonItem Item in Items)
                    {
                        if (Item.Value != null)
                        {
                            switch (Item.FieldType)
                            {
                                case FieldType.Date:
                                case FieldType.Time:
                                case FieldType.DateTime:
                                    {
                                        if (!string.IsNullOrEmpty(Item.ToString()))
                                        {
                                            builder.Append("'" + Item.ToString().Replace("'", "''") + "',");
                                        }
                                        else
                                        {
                                            builder.Append("'',");
                                        }

                                        break;
                                    }

                                case FieldType.nvarchar:
                                    {
                                        if (!string.IsNullOrEmpty(Item.ToString()))
                                        {
                                            builder.Append("N'" + Item.ToString().Replace("'", "''") + "',");
                                        }
                                        else
                                        {
                                            builder.Append("'',");
                                        }

                                        break;
                                    }

                                default:
                                    {
                                        builder.Append(Item.ToString() + ",");
                                        break;
                                    }
                            }
                        }
                    }
                }
            }

            return builder.ToString();
        }

        return string.Empty;
    }

    /// <summary>
    /// An empty name counts as missing; otherwise the string indexer decides.
    /// </summary>
    public bool IsNull(string Name)
    {
        return string.IsNullOrEmpty(Name) || this[Name] == null;
    }

    /// <summary>
    /// Also true when the entry exists but its text is empty.
    /// </summary>
    public bool IsNullOrEmpty(string Name)
    {
        return string.IsNullOrEmpty(Name) || this[Name] == null || string.IsNullOrEmpty(this[Name].ToString());
    }
    #endregion


    #region "Methods &Dispose"

    /// <summary>
    /// Disposes the backing array during Dispose; the reference itself is kept.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (!disposed)
        {
            if (disposing)
            {
                if (Items != null)
                {
                    Items.Dispose();
                }
            }

            disposed = true;
        }

        base.Dispose(true);
    }
    #endregion

    /// <summary>
    /// Returns the backing array itself, so changes made through it change this collection.
    /// </summary>
    public JsonArray GetList()
    {
        return Items;
    }

    /// <summary>
    /// Asks the array directly, bypassing the dotted-path and "#n" handling of the string indexer.
    /// </summary>
    public bool ContainsKey(string Name)
    {
        return (Items != null && Items.ContainsKey(Name));
    }

    /// <summary>
    /// Returns the entry's text, or an empty string when ContainsKey finds no such name.
    /// </summary>
    public string Get(string Name)
    {
        if (ContainsKey(Name))
        {
            return this[Name].ToString();
        }

        return string.Empty;
    }

    /// <summary>
    /// Returns false only when Items is null; unlike Remove, nothing is disposed here.
    /// </summary>
    public bool Clear()
    {
        if (Items is not null)
        {
            Items.Clear();
            return true;
        }

        return false;
    }
}
