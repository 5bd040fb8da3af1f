/*
 * Holds an ordered list of DetailItem entries that can be looked up by position, by name ignoring
 * case, by a dotted path into children, or by '#' followed by the stored index. Entries arrive
 * through constructors that copy another list, a JsonList, an object's public properties or split
 * strings. Add keeps the first item of a name, Append always adds a new one and AddReplace
 * overwrites. UpdateIndex makes DetailIndex match the position after inserts, removals and sorts.
 * The list also renders itself as text or as a SQL value list, and converts implicitly to JsonList
 * and Parameters.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;

public class DetailList : Disposable
{
    public DetailType DetailType { get; set; }
    List<DetailItem> Items = new List<DetailItem>();
    /// <summary>
    /// When true, the string indexer reads dotted names as paths and "#n" names as index lookups.
    /// When false, every name is matched literally.
    /// </summary>
    public bool NormalData = true;

    public DetailList()
    {
    }

    /// <summary>
    /// Copies each non-null item with Append, so duplicate names are kept and children are copied
    /// deeply rather than shared.
    /// </summary>
    public DetailList(DetailList Base)
    {
        if (Base != null)
        {
            this.DetailType = Base.DetailType;
            if (Base.Items != null)
            {
                foreach (DetailItem Item in Base)
                    if (Item != null)
                        this.Append(Item);
            }
        }
    }

    /// <summary>
    /// The DetailList-based pages take the details that the JsonList-based handlers return: the items
    /// are copied (nested lists become nested details), so the page works on a copy.
    /// </summary>
    public DetailList(JsonList Base)
    {
        if (Base != null)
        {
            // Any JsonList that is not a JsonArray is treated as an object. Items are appended, so
            // duplicate names survive, and nested lists are converted recursively.
            this.DetailType = Base is JsonArray ? DetailType.Array : DetailType.Object;
            foreach (JsonItem Item in Base)
            {
                if (Item == null)
                    continue;
                DetailItem Res = this.Append(Item.Name, Item.Value, Item.FieldType);
                if (Item.Items != null)
                    Res.Detail = new DetailList(Item.Items);
            }
        }
    }

    /// <summary>
    /// Reads every public property through reflection and adds it by name. Add keeps the first item
    /// of a name, so a later property that differs only in case is dropped.
    /// </summary>
    public DetailList(object Base)
    {
        if (Base != null)
        {
            PropertyInfo[] Properties = Base.GetType().GetProperties();
            foreach (PropertyInfo property in Properties)
                this.Add(property.Name, property.GetValue(Base));
        }
    }

    /// <summary>
    /// Splits each entry at the first occurrence of Split; the value starts after it. Entries
    /// without Split, or all entries when Split is empty, are skipped.
    /// </summary>
    public DetailList(string[] Base, string Split = "")
    {
        // Splits at the first separator only: "a=1=2" with "=" gives name "a" and value "1=2". A
        // repeated name keeps its first value.
        foreach (string Value in Base)
            if (!string.IsNullOrEmpty(Split) && Value.Contains(Split))
                this.Add(Value.Substring(0,Value.IndexOf(Split)), Value.Substring(Value.IndexOf(Split) + Split.Length));
    }

    public int Count => (Items != null) ? Items.Count : 0;


    public DetailItem this[int Index]
    {
        // Out-of-range indices read as null and writes to them are ignored, so callers never get
        // an index exception here.
        get { if (Index >= 0 && Index < Items.Count) return Items[Index]; else return null; }
        set { if (Index >= 0 && Index < Items.Count) Items[Index] = value; }
    }
    /// <summary>
    /// Resolution order: a dotted name such as "a.b.c" finds "a" at this level and recurses into
    /// its children with "b.c". A name starting with '#' such as "#3" finds the item whose
    /// DetailIndex is 3. Any other name is matched directly.
    /// </summary>
    public DetailItem this[string name]
    {
        get
        {
            if (string.IsNullOrEmpty(name) || !Framework.CheckName(name, false))
                return null;
            else if (Count > 0)
            {
                if (NormalData && name.Contains('.'))
                {
                    string value = name.Substring(0, name.IndexOf('.'));
                    if (this[value, false] != null && this[value, false].Detail != null)
                        return this[value, false].Detail[name.Substring(name.IndexOf('.') + 1)];
                    else
                        return null;
                }
                else if (NormalData && name.StartsWith("#"))
                {
                    // Every '#' is removed before parsing, and a number that does not parse gives
                    // null instead of falling back to a name match.
                    if (int.TryParse(name.Replace("#", string.Empty), out int Index))
                        return Items.Find(x => x != null && x.DetailIndex == Index);
                    else
                        return null;
                }
                else return this[name, false];
            }
            else return null;
        }
        set
        {
            // Writes match the name literally at this level with no path handling, and only
            // replace an existing item; an unknown name adds nothing.
            this[name, false] = value;
        }
    }

    public DetailItem this[string name, bool SaveError]
    {
        get
        {
            if (string.IsNullOrEmpty(name) || !Framework.CheckName(name, false))
                return null;
            else if (Items != null && Items.Count > 0)
            {
                // Returns the first item whose name equals the given name ignoring case, searching
                // this level only.
                return Items.Find(x => x != null && x.DetailName != null && string.Equals(x.DetailName, name, StringComparison.OrdinalIgnoreCase));
            }
            else return null;
        }
        set
        {
            if (Items != null)
            {
                DetailItem item = this[name, SaveError];
                if (item != null) Items[Items.IndexOf(item)] = value;
            }
        }
    }

    public DetailItem this[string Name, string Title]
    {
        // Both the name and the title must match, each ignoring case. Writes only replace an item
        // that already matches.
        get { if (Items != null) return Items.Find(x => x != null && x.DetailName != null && string.Equals(x.DetailName, Name, StringComparison.OrdinalIgnoreCase) && string.Equals(x.DetailTitle, Title, StringComparison.OrdinalIgnoreCase)); else return null; }
        set { if (Items != null) { DetailItem item = this[Name, Title]; if (item != null) Items[Items.IndexOf(item)] = value; } }
    }

    /// <summary>
    /// Returns an empty string for a missing name; an item that exists but has a null value still
    /// yields null from its ToString.
    /// </summary>
    public string GetItem(string DetailName)
    {
        if (string.IsNullOrEmpty(DetailName)) return string.Empty;
        else if (!this.IsNull(DetailName)) return this[DetailName].ToString();
        else return string.Empty;
    }

    /// <summary>
    /// Depth-first search after removing every '&gt;' from the name. Each item's own name is
    /// checked before its children, so the first match in list order wins, even if it is several
    /// levels down.
    /// </summary>
    public DetailItem lookup(string name)
    {
        if (string.IsNullOrEmpty(name))
            return null;
        else
        {
            if (Items != null && Items.Count > 0)
            {
                name = name.Replace(">", "");
                foreach (DetailItem Item in Items)
                {
                    if (Item != null)
                    {
                        if (!string.IsNullOrEmpty(Item.DetailName) && string.Equals(Item.DetailName, name, StringComparison.OrdinalIgnoreCase))
                            return Item;
                        else if (Item.Detail != null)
                        {
                            DetailItem NestedItem = Item.Detail.lookup(name);
                            if (NestedItem != null)
                                return NestedItem;
                        }
                    }
                }
            }
            return null;
        }
    }

    /// <summary>
    /// Lets foreach walk the items in list order, and yields nothing when there is no backing list.
    /// </summary>
    public IEnumerator<DetailItem> GetEnumerator()
    {
        if (Items != null)
            return Items.GetEnumerator();
        else
            return Enumerable.Empty<DetailItem>().GetEnumerator();
    }

    /// <summary>
    /// Marks every item except Input items as Temp, which lets Append(DetailList) skip them in a
    /// later merge.
    /// </summary>
    public void ChangeType(DetailSourceType DetailType)
    {
        foreach (DetailItem Item in this)
            if (Item.SourceType != DetailSourceType.Input)
                Item.SourceType = DetailSourceType.Temp;
    }

    /// <summary>
    /// Goes through the name-deduplicating Add. If the name already exists, that existing item
    /// keeps its value but takes the copied children, attributes, ParentId and types. Any exception
    /// yields null.
    /// </summary>
    public DetailItem Add(DetailItem Item)
    {
        if (Item == null) return Item;
        else
        {
            try
            {
                DetailItem res = this.Add(Item.DetailName, Item.DetailValue, Item.DetailTitle, Item.FieldType);
                res.ParentId = Item.ParentId;
                if (Item.Detail != null) res.Detail = new DetailList(Item.Detail);
                if (Item.Attributes != null) res.Attributes = new Dictionary(Item.Attributes);
                res.SourceType = Item.SourceType;
                res.DetailType = Item.DetailType;
                return res;
            }
            catch (Exception) { return null; }
        }
    }

    /// <summary>
    /// Merges another list into this one with AddReplace, skipping items whose source type equals
    /// Type. With the default, Temp items are left out.
    /// </summary>
    public void Append(DetailList Base, DetailSourceType Type = DetailSourceType.Temp)
    {
        foreach (DetailItem Item in Base)
            if (Item.SourceType != Type)
                this.AddReplace(Item);
    }

    /// <summary>
    /// Always adds a new entry with deep-copied children and attributes, even if the name already
    /// exists. An exception yields null.
    /// </summary>
    public DetailItem Append(DetailItem Item)
    {
        try
        {
            if (Item != null)
            {
                DetailItem res = this.Append(Item.DetailName, Item.DetailValue, Item.DetailTitle, Item.SourceType, Item.FieldType);
                if (Item.Detail != null) res.Detail = new DetailList(Item.Detail);
                if (Item.Attributes != null) res.Attributes = new Dictionary(Item.Attributes);
                res.SourceType = Item.SourceType;
                res.DetailType = Item.DetailType;
                return res;
            }
        }
        catch (Exception) { }
        return null;
    }

    public DetailItem Add(string DetailName, object DetailValue, FieldType FieldType)
    {
        return this.Add(DetailName, DetailValue, null, FieldType);
    }

    public DetailItem Add(string DetailName, bool DetailValue, FieldType FieldType = FieldType.Boolean)
    {
        return this.Add(DetailName, DetailValue, null, FieldType);
    }

    public DetailItem Add(string DetailName, int DetailValue, FieldType FieldType = FieldType.Integer)
    {
        return this.Add(DetailName, DetailValue, null, FieldType);
    }

    public DetailItem Add(string DetailName, decimal DetailValue, FieldType FieldType = FieldType.Decimal)
    {
        return this.Add(DetailName, DetailValue, null, FieldType);
    }

    public DetailItem Add(string DetailName, DateTime DetailValue, FieldType FieldType = FieldType.DateTime)
    {
        return this.Add(DetailName, DetailValue, null, FieldType);
    }

    /// <summary>
    /// An existing item gets only its value replaced and keeps its FieldType. A missing name is
    /// added with the given type.
    /// </summary>
    public DetailItem AddReplace(string DetailName, object DetailValue, FieldType FieldType = FieldType.nvarchar)
    {
        if (this[DetailName] != null)
        {
            this[DetailName].DetailValue = DetailValue;
            return this[DetailName];
        }
        else
            return this.Add(DetailName, DetailValue, null, FieldType);
    }

    /// <summary>
    /// C# prefers this overload over the one with an optional FieldType, so Add(name, true)
    /// resolves here; both overloads store the item as Boolean.
    /// </summary>
    public DetailItem Add(string DetailName, bool DetailValue)
    {
        return this.Add(DetailName, DetailValue, null, FieldType.Boolean);
    }

    /// <summary>
    /// Overload resolution picks this over the optional-parameter version for Add(name, date), so
    /// the date is stored as its string form, not as a DateTime.
    /// </summary>
    public DetailItem Add(string DetailName, DateTime DetailValue)
    {
        return this.Add(DetailName, DetailValue.ToString(), null, FieldType.DateTime);
    }

    public DetailItem Add(string DetailName, object DetailValue)
    {
        return this.Add(DetailName, DetailValue, null, FieldType.nvarchar);
    }

    public DetailItem Add(string DetailName, object DetailValue, string DetailTitle)
    {
        return this.Add(DetailName, DetailValue, DetailTitle, FieldType.nvarchar);
    }

    /// <summary>
    /// Core of Add: if the name already exists, that item is returned with its value untouched.
    /// Otherwise a new Normal item gets DetailIndex equal to the current count.
    /// </summary>
    public DetailItem Add(string DetailName, object DetailValue, string DetailTitle, FieldType FieldType)
    {
        DetailItem res = this[DetailName];
        if (res == null)
        {
            res = new DetailItem(Items.Count, DetailName, DetailValue, DetailTitle, DetailSourceType.Normal, FieldType);
            if (Items != null) Items.Add(res);
        }
        return res;
    }

    /// <summary>
    /// Updates an existing item in place: value, title, copied children and attributes, and types.
    /// An Input item keeps its Input source type, because the setter refuses further changes. A new
    /// name is added as a copy.
    /// </summary>
    public DetailItem AddReplace(DetailItem BaseItem)
    {
        if (BaseItem != null)
        {
            DetailItem res = this[BaseItem.DetailName];
            if (res != null)
            {
                res.DetailValue = BaseItem.DetailValue;
                res.DetailTitle = BaseItem.DetailTitle;
                if (BaseItem.SourceType == DetailSourceType.Input)
                    res.SourceType = DetailSourceType.Input;
                else
                    res.SourceType = DetailSourceType.Normal;
                if (BaseItem.Detail != null) res.Detail = new DetailList(BaseItem.Detail);
                if (BaseItem.Attributes != null) res.Attributes = new Dictionary(BaseItem.Attributes);
                res.SourceType = BaseItem.SourceType;
                res.DetailType = BaseItem.DetailType;
                return res;
            }
            else return this.Add(new DetailItem(BaseItem));
        }
        else return null;
    }

    public DetailItem Append(string DetailName, object DetailValue)
    {
        return this.Append(DetailName, DetailValue, null, DetailSourceType.Normal, FieldType.nvarchar);
    }

    public DetailItem Append(string DetailName, object DetailValue, FieldType FieldType)
    {
        return this.Append(DetailName, DetailValue, null, DetailSourceType.Normal, FieldType);
    }

    public DetailItem Append(string DetailName, int DetailValue, FieldType FieldType = FieldType.Integer)
    {
        return this.Append(DetailName, DetailValue, null, DetailSourceType.Normal, FieldType);
    }

    public DetailItem Append(string DetailName, object DetailValue, string DetailTitle)
    {
        return this.Append(DetailName, DetailValue, DetailTitle, DetailSourceType.Normal, FieldType.nvarchar);
    }

    /// <summary>
    /// Core of Append: no check on the name, and DetailIndex is the count before adding, so a fresh
    /// list numbers its entries 0, 1, 2 and so on.
    /// </summary>
    public DetailItem Append(string DetailName, object DetailValue, string DetailTitle, DetailSourceType DetailType, FieldType FieldType)
    {
        DetailItem res = new DetailItem(Items.Count, DetailName, DetailValue, DetailTitle, DetailType, FieldType);
        if (Items != null) Items.Add(res);
        return res;
    }

    public DetailItem Insert(int Index, string DetailName, object DetailValue)
    {
        return this.Insert(Index, DetailName, DetailValue, "");
    }

    public DetailItem Insert(int Index, string DetailName, object DetailValue, string DetailTitle)
    {
        return this.Insert(Index, DetailName, DetailValue, DetailTitle, FieldType.nvarchar);
    }

    /// <summary>
    /// Inserting shifts later items, so UpdateIndex renumbers the whole list. Inserting at 1 in [a,
    /// b] gives [a, new, b] with indices 0, 1, 2.
    /// </summary>
    public DetailItem Insert(int Index, string DetailName, object DetailValue, string DetailTitle, FieldType FieldType)
    {
        DetailItem res = new DetailItem(Index, DetailName, DetailValue, DetailTitle, DetailSourceType.Normal, FieldType);
        Items.Insert(Index, res);
        UpdateIndex();
        return res;
    }

    public DetailItem Insert(int Index, DetailItem DetailItem)
    {
        Items.Insert(Index, DetailItem);
        UpdateIndex();
        return DetailItem;
    }

    /// <summary>
    /// Drops the entries without disposing their children or attributes.
    /// </summary>
    public void Clear()
    {
        Items.Clear();
    }

    /// <summary>
    /// Disposes the item's children and attributes before removing it, then renumbers the remaining
    /// items.
    /// </summary>
    public void Remove(int Index)
    {
        DetailItem Item = Items[Index];
        if (Item != null)
        {
            if (Item.Detail != null) Item.Detail.Dispose();
            if (Item.Attributes != null) Item.Attributes.Dispose();
            this.Remove(Item);
        }
    }

    /// <summary>
    /// The name goes through the full indexer, so a dotted path can select a descendant.
    /// RemoveNested then removes it from whichever nested list holds it.
    /// </summary>
    public void Remove(string name)
    {
        DetailItem Item = this[name];
        if (Item != null)
        {
            if (Item.Detail != null) Item.Detail.Dispose();
            if (Item.Attributes != null) Item.Attributes.Dispose();
            this.RemoveNested(Item);
        }
    }

    /// <summary>
    /// Removes the item from this list if it is here, or otherwise from the first descendant list
    /// that contains it. Only the list that held the item is renumbered.
    /// </summary>
    private bool RemoveNested(DetailItem Item)
    {
        if (Items == null) return false;
        if (Items.Contains(Item)) { this.Remove(Item); return true; }
        foreach (DetailItem x in Items)
            if (x != null && x.Detail != null && x.Detail.RemoveNested(Item))
                return true;
        return false;
    }

    public void Remove(DetailItem Item)
    {
        if (Items != null && Item != null) Items.Remove(Item);
        UpdateIndex();
    }

    /// <summary>
    /// Sets DetailIndex to the position 0..Count-1, which keeps '#n' lookups matching the current
    /// order.
    /// </summary>
    public void UpdateIndex()
    {
        int Index = 0;
        foreach (DetailItem item in Items)
            item.DetailIndex = Index++;
    }

    public void Sort()
    {
        // Orders the items by name with culture-sensitive string comparison, then renumbers them.
        if (Items != null) Items.Sort((x, y) => x.DetailName.CompareTo(y.DetailName));
        UpdateIndex();
    }

    /// <summary>
    /// Sorts the items by the value of their child named FieldName. The comparison kind follows x's
    /// child FieldType: dates and numbers are converted, and if either side fails to convert the
    /// pair counts as equal. Other types compare as strings.
    /// </summary>
    public void Sort(string FieldName)
    {
        if (Items != null)
            Items.Sort((x, y) =>
            {
                DetailItem curr = x.Detail[FieldName];
                switch (curr.FieldType)
                {
                    case FieldType.Date:
                    case FieldType.Time:
                    case FieldType.DateTime:
                        {
                            try { return Convert.ToDateTime(x.Detail[FieldName].ToString()).CompareTo(Convert.ToDateTime(y.Detail[FieldName].ToString())); }
                            catch (Exception) { return 0; }
                        }
                    case FieldType.Integer:
                    case FieldType.Decimal:
                    case FieldType.Money:
                    case FieldType.Numeric:
                        {
                            try { return Convert.ToDouble(x.Detail[FieldName].ToString()).CompareTo(Convert.ToDouble(y.Detail[FieldName].ToString())); } 
                            catch (Exception) { return 0; }
                        }
                    default: return x.Detail[FieldName].ToString().CompareTo(y.Detail[FieldName].ToString());
                }
            });
        UpdateIndex();
    }

    public override string ToString()
    {
        return ToString(false);
    }

    /// <summary>
    /// Writes "name:value;" for each item, using the index when there is no name; children are
    /// written inline without field types. Items a=1 and b with child c=2 give "a:1;b:c:2;;".
    /// ShowField adds "(type)" before each ';'.
    /// </summary>
    public string ToString(bool ShowField = false)
    {
        StringBuilder Text = new StringBuilder();
        if (Items != null && Items.Count > 0)
        {
            foreach (DetailItem Item in Items)
            {
                if (!string.IsNullOrEmpty(Item.DetailName))
                    Text.Append(Item.DetailName + ":");
                else
                    Text.Append(Item.DetailIndex.ToString() + ":");

                if (Item.Detail != null)
                    Text.Append(Item.Detail.ToString(false));
                else
                    Text.Append(Item.ToString());

                if (ShowField)
                    Text.Append("(" + Item.FieldType.ToString() + ")");

                Text.Append(";");
            }
        }
        return Text.ToString();
    }

    /// <summary>
    /// Builds a comma-separated SQL literal list that ends with a trailing comma, skipping null
    /// values. Dates are quoted, nvarchar gets N'..' with single quotes doubled, and other types
    /// are written as they are. Name O'Neil (nvarchar) and 5 (Integer) give "N'O''Neil',5,".
    /// </summary>
    public string ToStringValues()
    {
        StringBuilder Text = new StringBuilder();
        if (Items != null && Items.Count > 0)
        {
            foreach (DetailItem Item in Items)
                if (Item.DetailValue != null)
                {
                    switch (Item.FieldType)
                    {
                        case FieldType.DateTime:
                        case FieldType.Date:
                        case FieldType.Time:
                            if (!string.IsNullOrEmpty(Item.ToString()))
                                Text.Append("'" + Item.ToString().Replace("'", "''") + "',");
                            else
                                Text.Append("'',");
                            break;
                        case FieldType.nvarchar:
                            if (!string.IsNullOrEmpty(Item.ToString()))
                                Text.Append("N'" + Item.ToString().Replace("'", "''") + "',");
                            else
                                Text.Append("'',");
                            break;
                        default:
                            Text.Append(Item.ToString() + ",");
                            break;
                    }
                }
        }
        return Text.ToString();
    }

    public bool IsNull(string Name)
    {
        if (!string.IsNullOrEmpty(Name))
            return this[Name] == null;
        else
            return true;
    }

    public bool IsNullOrEmpty(string Name)
    {
        if (!string.IsNullOrEmpty(Name))
            return this[Name] == null || string.IsNullOrEmpty(this[Name].ToString());
        else
            return true;
    }

    /// <summary>
    /// Formats through ToString(FieldType), so under Integer a value such as "abc" counts as empty.
    /// </summary>
    public bool IsNullOrEmpty(string Name, FieldType FieldType)
    {
        if (!string.IsNullOrEmpty(Name))
            return this[Name] == null || string.IsNullOrEmpty(this[Name].ToString(FieldType));
        else
            return true;
    }

    /// <summary>
    /// Unlike the other checks, an empty Name is passed on to the indexer, which returns null for
    /// it, so the result is still true.
    /// </summary>
    public bool IsNullOrWhiteSpace(string Name)
    {
        return this[Name] == null || string.IsNullOrWhiteSpace(this[Name].ToString());
    }

    /// <summary>
    /// Returns the first item whose name is a prefix of Name, ignoring case: Name "userId" matches
    /// an item named "user".
    /// </summary>
    public DetailItem StartsWith(string Name)
    {
        foreach (DetailItem Item in Items)
            if (!string.IsNullOrEmpty(Item.DetailName) && Name.StartsWith(Item.DetailName, StringComparison.OrdinalIgnoreCase))
                return Item;
        return null;
    }

    /// <summary>
    /// Returns Result when the name is absent; otherwise the value is formatted for FieldType.
    /// </summary>
    public string Check(string DetailName, FieldType FieldType, string Result)
    {
        if (this[DetailName] != null)
            return this[DetailName].ToString(FieldType);
        else
            return Result;
    }

    /// <summary>
    /// True only when Item is the last entry. An item that is not in the list gives index -1, which
    /// equals Count-1 only when the list is empty.
    /// </summary>
    public bool End(DetailItem Item)
    {
        return this.Items.Count - 1 == this.Items.FindIndex(x => x != null && x == Item);
    }

    public string Get(string Name)
    {
        if (!this.IsNull(Name)) return this[Name].ToString();
        return string.Empty;
    }

    /// <summary>
    /// Only marks the list as disposed; its items and their children are left as they are.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (!this.disposed)
        {
            this.disposed = true;
        }
        base.Dispose(true);
    }
    /// <summary>
    /// The JsonList-based handlers take the details that the DetailList-based pages pass: the items
    /// are copied (nested details become nested lists), so the handler works on a copy.
    /// </summary>
    public static implicit operator JsonList(DetailList Base)
    {
        if (Base == null)
            return null;
        // The list's DetailType chooses between JsonArray and JsonObject. Only the name and value
        // of each item are passed to Append, and nested details are converted through this same
        // operator.
        JsonList Result = Base.DetailType == DetailType.Array ? new JsonArray() : new JsonObject();
        foreach (DetailItem Item in Base)
        {
            if (Item == null)
                continue;
            JsonItem vItem = Result.Append(Item.DetailName, Item.DetailValue);
            if (Item.Detail != null)
                vItem.Items = Item.Detail;
        }
        return Result;
    }

    public static implicit operator Parameters(DetailList Base)
    {
        // Converts to JsonList first, so Parameters receives the fully converted tree.
        return Base == null ? null : new Parameters((JsonList)Base);
    }
}
