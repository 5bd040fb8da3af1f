/*
 * Keeps an ordered list of DetailItem entries. An entry can be found by position, by
 * case-insensitive name, by a dotted path into child lists, by "#" plus its DetailIndex, by name
 * and title together, or by a depth-first search over the whole tree. Add returns an existing item
 * with the same name instead of duplicating it, and AddReplace overwrites it, while Append and
 * Insert always add a new entry. DetailIndex is set when an item is created, and Insert, Remove
 * and both Sort overloads renumber it through UpdateIndex. Copying a list copies child lists into
 * new lists, and text helpers produce a name:value dump or a quoted SQL value list.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Collections.Concurrent;
using System.Linq;
using System.Reflection;

public class DetailList : Disposable {
    public DetailType DetailType { get; set; }
    /// <summary>
    /// Set to null on disposal; Count, enumeration and several lookups check for this, but indexers
    /// by position, Insert, Clear and the Add/Append paths read Items.Count or Items without a
    /// check.
    /// </summary>
    private DisposableList<DetailItem> Items = new DisposableList<DetailItem>();
    /// <summary>
    /// When false, the name indexer treats "." and "#" as ordinary characters and only does a plain
    /// name match.
    /// </summary>
    public bool NormalData = true;
    public DetailList() { }

    /// <summary>
    /// Uses Append, so duplicate names in Base are kept, and each child list is copied into a new
    /// DetailList recursively.
    /// </summary>
    public DetailList(DetailList Base) {
        if (Base != null) {
            DetailType = Base.DetailType;
            if (Base.Items != null) {
                foreach (DetailItem Item in Base) {
                    if (Item != null) {
                        Append(Item);
                    }
                }
            }
        }
    }


    /// <summary>
    /// Adds one nvarchar entry per public property of the object's runtime type, storing the
    /// property's value as is; a second property with the same name, compared case-insensitively,
    /// is dropped by Add.
    /// </summary>
    public DetailList(object Base) {
        if (Base != null) {
            foreach (System.Reflection.PropertyInfo P in Base.GetType().GetProperties()) { Add(P.Name, P.GetValue(Base)); }
        }
    }

    /// <summary>
    /// Entries without the separator, or any entry when Split is empty, are skipped; only the first
    /// occurrence of the separator splits.
    /// </summary>
    public DetailList(string[] Base, string Split = "") {
        foreach (string item in Base) {
            // The value starts after the separator; e.g. "a=1" with "=" gives a with value "1".
            if (!string.IsNullOrEmpty(Split) && item.Contains(Split)) this.Add(item.Substring(0, item.IndexOf(Split)), item.Substring(item.IndexOf(Split) + Split.Length));
        }
    }
    public int Count {
        get {
            if (Items != null) {
                return Items.Count;
            }
            return 0;
        }
    }
    /// <summary>
    /// An out-of-range index reads as null and is ignored on write.
    /// </summary>
    public DetailItem this[int Index] {
        get {
            if (Index >= 0 && Index < Items.Count) {
                return Items[Index];
            }
            return null;
        }
        set {
            if (Index >= 0 && Index < Items.Count) {
                Items[Index] = value;
            }
        }
    }
    /// <summary>
    /// Resolves, in order: an empty name or one rejected by Code.CheckName gives null; with
    /// NormalData on, "a.b" looks up a and then b in a's child list, so deeper paths recurse; "#2"
    /// finds the item whose DetailIndex is 2; anything else is a plain case-insensitive name match.
    /// </summary>
    public DetailItem this[string name] {
        get
        {
            if (string.IsNullOrEmpty(name) || !Code.CheckName(name)) return null;
            if (Count > 0)
            {
                if (NormalData && name.Contains('.'))
                {
                    string Key = name.Substring(0, name.IndexOf('.'));
                    // Only the part before the first dot names the parent; the rest, dots
                    // included, is resolved again by the child list.
                    if (this[Key, false] != null && this[Key, false].Detail != null) return this[Key, false].Detail[name.Substring(name.IndexOf('.') + 1)];
                    return null;
                }
                else if (NormalData && name.StartsWith("#"))
                {
                    int Index;
                    // All "#" characters are removed before parsing, and text that does not parse
                    // as an int gives null.
                    if (int.TryParse(name.Replace("#", string.Empty), out Index))
                        return Items.Find(x => x != null && x.DetailIndex == Index);
                    return null;
                }
                else
                    return this[name, false];
            }
            return null;
        }
        // Writes go through the two-argument indexer with logging off, so setting a name that is
        // not present does nothing.
        set
        {
            this[name, false] = value;
        }
    }
    /// <summary>
    /// Plain case-insensitive name match with no path or "#" handling; with SaveError on, a miss is
    /// logged before null is returned.
    /// </summary>
    public DetailItem this[string name, bool SaveError] {
        get {
            if (string.IsNullOrEmpty(name) || !Code.CheckName(name)) return null;
            if (Items != null && Items.Count > 0) {
                DetailItem Result = Items.Find(x => x != null && x.DetailName != null && string.Equals(x.DetailName, name, StringComparison.OrdinalIgnoreCase));
                if (Result == null & SaveError) {
                    using (RunOption RunOption = new RunOption("DetailList", ActType.none)) { Application.Savelog(null, RunOption, LogType.Error, ResultType.UnKnown, "System", "Detail", "Can not Found Detail " + name); }
                }
                return Result;
            }
            return null;
        }
        // Only replaces an existing item, in its current slot; the new item keeps whatever
        // DetailIndex it already had, and a missing name is logged when SaveError is on.
        set {
            if (Items != null) {
                // Found through the one-argument indexer, so path and "#" names are looked up here
                // too.
                DetailItem Result = this[name];
                // Replaces the stored item at its position in this list.
                if (Result != null) Items[Items.FindIndex(x => x == Result)] = value;
                else {
                    if (SaveError) {
                        using (RunOption RunOption = new RunOption("DetailList", ActType.none)) { Application.Savelog(null, RunOption, LogType.Error, ResultType.UnKnown, "Detail", "Can not Found Detail " + name, ""); }
                    }
                }
            }
        }
    }
    /// <summary>
    /// Both name and title must match, case-insensitively; the setter replaces only an existing
    /// match and never adds.
    /// </summary>
    public DetailItem this[string Name, string Title] {
        get {
            if (Items != null) {
                return Items.Find(x => x != null && x.DetailName != null && string.Equals(x.DetailName, Name, StringComparison.OrdinalIgnoreCase) && string.Equals(x.DetailTitle, Title, StringComparison.OrdinalIgnoreCase));
            }
            return null;
        }
        set {
            if (Items != null) {
                DetailItem Result = this[Name, Title];
                // Replaces the stored item at its position in this list.
                if (Result != null) { Items[Items.FindIndex(x => x == Result)] = value; }
            }
        }
    }

    /// <summary>
    /// Returns the item's text value, or an empty string when the name is empty or missing.
    /// </summary>
    public string GetItem(string DetailName) {
        if (string.IsNullOrEmpty(DetailName)) return string.Empty;
        if (!IsNull(DetailName)) return this[DetailName].ToString();
        return string.Empty;
    }
    /// <summary>
    /// Depth-first search over the whole tree: each item's own name is tested before its children,
    /// and the first hit wins.
    /// </summary>
    public DetailItem lookup(string name) {
        if (string.IsNullOrEmpty(name)) return null;
        if (Items != null && Items.Count > 0) {
            // Every ">" is removed from the name before matching, so "a>b" searches for "ab".
            name = name.Replace(">", "");
            foreach (DetailItem Item in Items) {
                if (Item != null) {
                    if (!string.IsNullOrEmpty(Item.DetailName) && string.Equals(Item.DetailName, name, StringComparison.OrdinalIgnoreCase)) { return Item; }
                    if (Item.Detail != null) {
                        DetailItem SubItem = Item.Detail.lookup(name);
                        if (SubItem != null) return SubItem;
                    }
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Gives foreach support; after disposal it yields nothing.
    /// </summary>
    public IEnumerator<DetailItem> GetEnumerator() {
        if (Items != null) {
            return Items.GetEnumerator();
        }
        return System.Linq.Enumerable.Empty<DetailItem>().GetEnumerator();
    }
    /// <summary>
    /// Moves every item that is not Input to Temp; the SourceType setter already blocks changes to
    /// Input items.
    /// </summary>
    public void ChangeType(DetailSourceType DetailType) {
        foreach (DetailItem Item in this) {
            if (Item.SourceType != DetailSourceType.Input) Item.SourceType = DetailSourceType.Temp;
        }
    }
    /// <summary>
    /// Goes through Add(name, ...), so if the name already exists, the existing item is returned
    /// and gets this item's ParentId, child list, attributes and types while keeping its own value
    /// and title. Any exception gives null.
    /// </summary>
    public DetailItem Add(DetailItem Item) {
        if (Item == null) return Item;
        try {
            DetailItem i = Add(Item.DetailName, Item.DetailValue, Item.DetailTitle, Item.FieldType);
            i.ParentId = Item.ParentId;
            // The child list and attributes are copied into new containers, so later edits do not
            // reach the source item.
            if (Item.Detail != null) i.Detail = new DetailList(Item.Detail);
            if (Item.Attributes != null) i.Attributes = new Dictionary(Item.Attributes);
            i.SourceType = Item.SourceType;
            i.DetailType = Item.DetailType;
            return i;
        } catch (Exception) { }
        return null;
    }
    /// <summary>
    /// Merges Base into this list by name through AddReplace, skipping every item whose SourceType
    /// equals Type; with the default, Temp items are not merged.
    /// </summary>
    public void Append(DetailList Base, DetailSourceType Type = DetailSourceType.Temp) {
        foreach (DetailItem Item in Base) {
            if (Item.SourceType != Type) AddReplace(Item);
        }
    }
    /// <summary>
    /// Always adds a new entry, even when the name already exists, copying children and attributes
    /// into new containers. A null item or an exception gives null.
    /// </summary>
    public DetailItem Append(DetailItem Item) {
        try {
            if (Item != null) {
                DetailItem r = Append(Item.DetailName, Item.DetailValue, Item.DetailTitle, Item.SourceType, Item.FieldType);
                if (Item.Detail != null) r.Detail = new DetailList(Item.Detail);
                if (Item.Attributes != null) r.Attributes = new Dictionary(Item.Attributes);
                r.SourceType = Item.SourceType;
                r.DetailType = Item.DetailType;
                return r;
            }
        } catch (Exception) { }
        return null;
    }
    /// <summary>
    /// Typed overloads only choose a default FieldType; they share the Add rule that an existing
    /// name is returned unchanged.
    /// </summary>
    public DetailItem Add(string DetailName, object DetailValue, FieldType FieldType) { return Add(DetailName, DetailValue, null, FieldType); }
    public DetailItem Add(string DetailName, bool DetailValue, FieldType FieldType = FieldType.Boolean) { return Add(DetailName, DetailValue, null, FieldType); }
    public DetailItem Add(string DetailName, int DetailValue, FieldType FieldType = FieldType.Integer) { return Add(DetailName, DetailValue, null, FieldType); }
    public DetailItem Add(string DetailName, decimal DetailValue, FieldType FieldType = FieldType.Decimal) { return Add(DetailName, DetailValue, null, FieldType); }
    public DetailItem Add(string DetailName, DateTime DetailValue, FieldType FieldType = FieldType.DateTime) { return Add(DetailName, DetailValue, null, FieldType); }
    /// <summary>
    /// Overwrites only the value of an existing item, keeping its FieldType and title; if the name
    /// is missing, a new item is added with the given type.
    /// </summary>
    public DetailItem AddReplace(string DetailName, object DetailValue, FieldType FieldType = FieldType.nvarchar) {
        DetailItem Result = this[DetailName];
        if (Result != null) {
            Result.DetailValue = DetailValue;
            return Result;
        } else {
            return Add(DetailName, DetailValue, null, FieldType);
        }
    }
    public DetailItem Add(string DetailName, bool DetailValue) { return Add(DetailName, DetailValue, null, FieldType.Boolean); }
    /// <summary>
    /// Unlike the overload above, this one stores the DateTime as its string form.
    /// </summary>
    public DetailItem Add(string DetailName, DateTime DetailValue) { return Add(DetailName, DetailValue.ToString(), null, FieldType.DateTime); }
    public DetailItem Add(string DetailName, object DetailValue) { return Add(DetailName, DetailValue, null, FieldType.nvarchar); }
    public DetailItem Add(string DetailName, object DetailValue, string DetailTitle) { return Add(DetailName, DetailValue, DetailTitle, FieldType.nvarchar); }
    /// <summary>
    /// Never creates a duplicate: if the name already resolves, even through a path or "#n" form,
    /// the existing item comes back untouched and the new value is discarded.
    /// </summary>
    public DetailItem Add(string DetailName, object DetailValue, string DetailTitle, FieldType FieldType) {
        DetailItem Result = this[DetailName];
        if (Result == null) {
            // The new item's DetailIndex is the current count, which matches its position only
            // while indexes are kept up to date.
            Result = new DetailItem(Items.Count, DetailName, DetailValue, DetailTitle, DetailSourceType.Normal, FieldType);
            if (Items != null) Items.Add(Result);
        }
        return Result;
    }

    /// <summary>
    /// Updates an existing item in place, copying value, title, a new child list, new attributes
    /// and DetailType. Unless the item was already Input, its SourceType ends up as BaseItem's,
    /// since the second assignment wins. If no item has that name, a copy is added.
    /// </summary>
    public DetailItem AddReplace(DetailItem BaseItem) {
        if (BaseItem != null) {
            DetailItem Item = this[BaseItem.DetailName];
            if (Item != null) {
                Item.DetailValue = BaseItem.DetailValue;
                Item.DetailTitle = BaseItem.DetailTitle;
                if (BaseItem.SourceType == DetailSourceType.Input) Item.SourceType = DetailSourceType.Input; else Item.SourceType = DetailSourceType.Normal;
                if (BaseItem.Detail != null) Item.Detail = new DetailList(BaseItem.Detail);
                if (BaseItem.Attributes != null) Item.Attributes = new Dictionary(BaseItem.Attributes);
                Item.SourceType = BaseItem.SourceType;
                Item.DetailType = BaseItem.DetailType;
                return Item;
            } else {
                // The item is copied twice, once by the DetailItem constructor and again inside
                // Add.
                return Add(new DetailItem(BaseItem));
            }
        }
        return null;
    }
    public DetailItem Append(string DetailName, object DetailValue) { return Append(DetailName, DetailValue, null, DetailSourceType.Normal, FieldType.nvarchar); }
    public DetailItem Append(string DetailName, object DetailValue, FieldType FieldType) { return Append(DetailName, DetailValue, null, DetailSourceType.Normal, FieldType); }
    public DetailItem Append(string DetailName, int DetailValue, FieldType FieldType = FieldType.Integer) { return Append(DetailName, DetailValue, null, DetailSourceType.Normal, FieldType); }
    public DetailItem Append(string DetailName, object DetailValue, string DetailTitle) { return Append(DetailName, DetailValue, DetailTitle, DetailSourceType.Normal, FieldType.nvarchar); }
    /// <summary>
    /// Always appends; the index is taken from the current count, and the source type goes through
    /// the Input-latching setter.
    /// </summary>
    public DetailItem Append(string DetailName, object DetailValue, string DetailTitle, DetailSourceType DetailType, FieldType FieldType) {
        DetailItem Result = new DetailItem(Items.Count, DetailName, DetailValue, DetailTitle, DetailType, FieldType);
        if (Items != null) Items.Add(Result);
        return Result;
    }
    public DetailItem Insert(int Index, string DetailName, object DetailValue) { return Insert(Index, DetailName, DetailValue, ""); }
    public DetailItem Insert(int Index, string DetailName, object DetailValue, string DetailTitle) { return Insert(Index, DetailName, DetailValue, DetailTitle, FieldType.nvarchar); }
    /// <summary>
    /// Inserts at Index, which must be between 0 and Count, and then renumbers every item.
    /// Inserting at 0 into [a(0), b(1)] gives new(0), a(1), b(2).
    /// </summary>
    public DetailItem Insert(int Index, string DetailName, object DetailValue, string DetailTitle, FieldType FieldType) {
        DetailItem Result = new DetailItem(Index, DetailName, DetailValue, DetailTitle, DetailSourceType.Normal, FieldType);
        Items.Insert(Index, Result);
        UpdateIndex();
        return Result;
    }
    /// <summary>
    /// Stores the given instance itself, not a copy, and renumbers all items.
    /// </summary>
    public DetailItem Insert(int Index, DetailItem DetailItem) {
        Items.Insert(Index, DetailItem);
        UpdateIndex();
        return DetailItem;
    }
    /// <summary>
    /// Empties the list without renumbering anything.
    /// </summary>
    public void Clear() {
        Items.Clear();
    }
    /// <summary>
    /// Disposes the removed item's child list and attributes before taking it out and renumbering.
    /// </summary>
    public void Remove(int Index) {
        DetailItem Result = Items[Index];
        if (Result != null) {
            if (Result.Detail != null) Result.Detail.Dispose();
            if (Result.Attributes != null) Result.Attributes.Dispose();
            Remove(Result);
        }
    }
    /// <summary>
    /// Looks the name up with the full indexer, so path and "#n" names also work; a missing name
    /// does nothing.
    /// </summary>
    public void Remove(string name) {
        DetailItem Result = this[name];
        if (Result != null) {
            if (Result.Detail != null) Result.Detail.Dispose();
            if (Result.Attributes != null) Result.Attributes.Dispose();
            Remove(Result);
        }
    }
    /// <summary>
    /// Renumbers even when nothing was removed.
    /// </summary>
    public void Remove(DetailItem Item) {
        if (Items != null && Item != null) Items.Remove(Item);
        UpdateIndex();
    }
    /// <summary>
    /// Sets DetailIndex to the position of each item, from 0 upward, restoring the rule that the
    /// index equals the position.
    /// </summary>
    public void UpdateIndex() {
        int Index = 0;
        foreach (DetailItem Item in Items) { Item.DetailIndex = Index++; }
    }
    /// <summary>
    /// Orders by DetailName using string.CompareTo, which is culture-sensitive, and then renumbers.
    /// </summary>
    public void Sort() {
        if (Items != null) Items.Sort((x, y) => x.DetailName.CompareTo(y.DetailName));
        UpdateIndex();
    }
    /// <summary>
    /// Sorts parent items by the value of the child named FieldName. The comparison kind comes from
    /// x's child FieldType: dates and times are parsed as DateTime, numeric types as double, and
    /// anything else is compared as text.
    /// </summary>
    public void Sort(string FieldName) {
        if (Items != null) Items.Sort((x, y) => {
            DetailItem Detail = x.Detail[FieldName];
            FieldType DataType = Detail.FieldType;
            switch (DataType) {
                case FieldType.Date:
                case FieldType.Time:
                case FieldType.DateTime:
                    // If either value fails to convert, the pair compares as equal and keeps no
                    // defined order.
                    try {
                        DateTime x1 = Convert.ToDateTime(x.Detail[FieldName].ToString());
                        return x1.CompareTo(Convert.ToDateTime(y.Detail[FieldName].ToString()));
                    } catch (Exception) { return 0; }
                case FieldType.Integer:
                case FieldType.Decimal:
                case FieldType.Money:
                case FieldType.Numeric:
                    try {
                        return Convert.ToDouble(x.Detail[FieldName].ToString()).CompareTo(Convert.ToDouble(y.Detail[FieldName].ToString()));
                    } catch (Exception) { return 0; }
                default: return x.Detail[FieldName].ToString().CompareTo(y.Detail[FieldName].ToString());
            }
        });
        UpdateIndex();
    }
    public override string ToString() { return ToString(false); }
    /// <summary>
    /// Writes "name:value;" for each item, using the index when the name is empty, and nests child
    /// lists inline. For example, a=1 plus b with child c=2 gives "a:1;b:c:2;;". With ShowField on,
    /// "(type)" follows each value.
    /// </summary>
    public string ToString(bool ShowField = false) {
        ActionResult Result = new ActionResult(ResultType.Success);
        if (Items != null && Items.Count > 0) {
            foreach (DetailItem item in Items) {
                if (!string.IsNullOrEmpty(item.DetailName)) Result.Append(item.DetailName + ":"); else Result.Append(item.DetailIndex.ToString() + ":");
                if (item.Detail != null) Result.Append(item.Detail.ToString(false)); else Result.Append(item.ToString());
                if (ShowField) Result.Append("(" + item.FieldType.ToString() + ")");
                Result.Append(";");
            }
        }
        return Result.ToString();
    }
    /// <summary>
    /// Builds a list of SQL literals, each followed by a comma, including the last one. Single
    /// quotes are doubled, nvarchar values get an N prefix, empty values become '', and items with
    /// a null value are left out. For example, O'Neil as nvarchar gives N'O''Neil', and 5 as
    /// Integer gives '5',.
    /// </summary>
    public string ToStringValues() {
        ActionResult Result = new ActionResult(ResultType.Success);
        if (Items != null && Items.Count > 0) {
            foreach (DetailItem item in Items) {
                if (item.DetailValue != null) {
                    switch (item.FieldType) {
                        case FieldType.Integer:
                        case FieldType.Money:
                        case FieldType.Decimal:
                            if (!string.IsNullOrEmpty(item.ToString())) Result.Append("'" + item.ToString().Replace("'", "''") + "',"); else Result.Append("'',");
                            break;
                        case FieldType.nvarchar: if (!string.IsNullOrEmpty(item.ToString())) Result.Append("N'" + item.ToString().Replace("'", "''") + "',"); else Result.Append("'',"); break;
                        // Other field types are quoted as text even when empty, which gives ''.
                        default: Result.Append("'" + item.ToString().Replace("'", "''") + "',"); break;
                    }
                }
            }
        }
        return Result.ToString();
    }
    /// <summary>
    /// True for an empty name or one that does not resolve through the name indexer; an item whose
    /// value is null still counts as present.
    /// </summary>
    public bool IsNull(string Name) {
        return string.IsNullOrEmpty(Name) || this[Name] == null;
    }
    public bool IsNullOrEmpty(string Name) {
        return string.IsNullOrEmpty(Name) || ((this[Name] == null) || (string.IsNullOrEmpty(this[Name].ToString())));
    }
    /// <summary>
    /// Calls ToString(FieldType), which strips quotes from the stored value as a side effect.
    /// </summary>
    public bool IsNullOrEmpty(string Name, FieldType FieldType) {
        return string.IsNullOrEmpty(Name) || ((this[Name] == null) || (string.IsNullOrEmpty(this[Name].ToString(FieldType))));
    }
    public bool IsNullOrWhiteSpace(string Name) {
        return (this[Name] == null) || (string.IsNullOrWhiteSpace(this[Name].ToString()));
    }
    /// <summary>
    /// Returns the first item whose name is a prefix of Name, case-insensitively, not items that
    /// start with Name. For example, Name "Address2" matches an item named "Address", so list order
    /// decides between overlapping prefixes.
    /// </summary>
    public DetailItem StartsWith(string Name) {
        foreach (DetailItem item in Items) {
            if (!string.IsNullOrEmpty(item.DetailName) && Name.StartsWith(item.DetailName, StringComparison.OrdinalIgnoreCase))
                return item;
        }
        return null;
    }
    /// <summary>
    /// Returns the typed text of the named item, or the fallback Result when it is missing.
    /// </summary>
    public string Check(string DetailName, FieldType FieldType, string Result) {
        if (this[DetailName] != null) return this[DetailName].ToString(FieldType);
        return Result;
    }
    /// <summary>
    /// True when Item is the last entry; on an empty list FindIndex gives -1, which equals Count -
    /// 1, so any item counts as last.
    /// </summary>
    public bool End(DetailItem Item) {
        int FindeIndex = Items.FindIndex(delegate (DetailItem x) { return x != null && x == Item; });
        return (Items.Count - 1) == FindeIndex;
    }
    /// <summary>
    /// Returns the item's ToString, which is null when the item exists but its value is null.
    /// </summary>
    public string Get(string Name) {
        if (!IsNull(Name)) return this[Name].ToString();
        return string.Empty;
    }
    /// <summary>
    /// JSON conversion is handled entirely by DetailCompiler.ToJson.
    /// </summary>
    public override Json ToJson() {
        return DetailCompiler.ToJson(this);
    }
    /// <summary>
    /// Disposes the item list, and through it the contained items, then nulls it so Count reads 0.
    /// </summary>
    protected override void Dispose(bool disposing) {
        if (!disposed) {
            if (disposing) {
                if (Items != null) { Items.Dispose(); Items = null; }
            }
            disposed = true;
        }
        base.Dispose(true);
    }
}
