/*
 * Builds a tree of named values in memory and adds small holders for directory and file details.
 * JsonItem is a node carrying a value, optional child items and an attribute object, and JsonList
 * is the shared base with two forms: JsonArray keeps items in order in a list and can hold
 * repeated names, while JsonObject keys items by name in a case-insensitive dictionary. Lookups by
 * name accept "parent.child" paths and "#n" forms, and Lookup searches the whole tree depth-first.
 * Copy constructors rebuild child lists and attributes as new objects. Dispose on a list or item
 * calls Dispose on its child collections and then sets them to null.
 */
using System;
using System.IO;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using System.Text.Json.Serialization;

/// <summary>
/// Ordered list of items in which the same name may occur more than once. Items stays null until
/// the first add or insert, and every member treats a null Items as an empty list. Add(Name, Value)
/// refuses a repeated name and hands back the existing item instead, while Append always adds, so
/// only Append creates duplicates.
/// </summary>
public class JsonArray : JsonList
{
    public DisposableList<JsonItem> Items;
    public override int Count
    {
        get
        {
            if (Items != null)
                return Items.Count;

            return 0;
        }
    }
    /// <summary>
    /// Returns null rather than throwing when the index is negative, too large, or the list was
    /// never created.
    /// </summary>
    public override JsonItem this[int Index]
    {
        get
        {
            if (Index >= 0 && Items != null && Index < Items.Count)
                return Items[Index];

            return null;
        }
    }

    /// <summary>
    /// Accepts three forms: "a.b" descends into the children of item "a" and looks up "b" there
    /// (recursively, so "a.b.c" works too); "#3" finds the item whose Index property is 3, not the
    /// item at position 3; any other name returns the first case-insensitive match, so after Append
    /// adds duplicates the earliest one wins.
    /// </summary>
    public override JsonItem this[string Name]
    {
        get
        {
            // The name check is skipped for an empty name, so only a non-empty name that fails
            // Framework.CheckName is rejected here.
            if (!string.IsNullOrEmpty(Name) && !Framework.CheckName(Name, false))
                return null;

            if (Items != null && Items.Count > 0)
            {
                // The name is split at the first dot only; the remainder, which may contain
                // further dots, is resolved by the child list's own indexer.
                if (Name.Contains('.'))
                {
                    string P = Name.Substring(0, Name.IndexOf('.'));
                    if (this[P] != null && this[P].Items != null)
                        return this[P].Items[Name.Substring(Name.IndexOf('.') + 1)];
                    else
                        return null;
                }
                else if (Name.StartsWith("#"))
                {
                    // Every '#' is removed before parsing, so "#1#2" parses as 12, and a value
                    // that is not an integer returns null.
                    if (int.TryParse(Name.Replace("#",string.Empty), out int Index))
                        return Items.Find(x => x != null && x.Index == Index);
                    else
                        return null;
                }
                else
                    return Items.FirstOrDefault(x => x != null && x.Name != null && string.Equals(x.Name, Name, StringComparison.OrdinalIgnoreCase));
            }
            return null;
        }
    }
    public JsonArray()
    {

    }
    /// <summary>
    /// Copies each entry of Base through the JsonItem copy constructor, so the new list shares no
    /// item objects with Base. A null Base leaves Items null, and for a JsonObject base the order
    /// is the order in which its dictionary enumerates.
    /// </summary>
    public JsonArray(JsonList Base)
    {
        if (Base != null)
        {
            Items = new DisposableList<JsonItem>();
            foreach (var M in Base)
                Items.Add(new JsonItem(M));
        }
    }

    /// <summary>
    /// Returns the same sequence as GetEnumerator, empty when no list exists.
    /// </summary>
    public IEnumerator<JsonItem> Enumerator()
    {
        if (Items != null)
            return Items.GetEnumerator();

        return Enumerable.Empty<JsonItem>().GetEnumerator();
    }
    /// <summary>
    /// Stores the given instance itself, without a copy and without checking for an existing name;
    /// a null item is ignored and null is returned.
    /// </summary>
    public override JsonItem Add(JsonItem Base)
    {
        if (Base != null)
        {
            if (Items == null)
                Items = new DisposableList<JsonItem>();

            Items.Add(Base);

            return Base;
        }
        return null;
    }
    /// <summary>
    /// When the name already exists (case-insensitive), nothing is added and the existing item is
    /// returned with its value unchanged.
    /// </summary>
    public override JsonItem Add(string Name, object Value)
    {
        if (!ContainsKey(Name))
        {
            if (Items == null)
                Items = new DisposableList<JsonItem>();

            JsonItem M = new JsonItem(Name, Value);
            Items.Add(M);
            return M;
        }
        else
            return this[Name];
    }
    public override IEnumerator<JsonItem> GetEnumerator()
    {
        if (Items != null)
            return Items.GetEnumerator();

        return Enumerable.Empty<JsonItem>().GetEnumerator();
    }
    /// <summary>
    /// Compares the whole string against item names, with no dot or "#" handling, so
    /// ContainsKey("a.b") is true only for an item literally named "a.b".
    /// </summary>
    public override bool ContainsKey(string Name)
    {
        return Items != null && Framework.CheckName(Name, false) && Items.Exists(x => x != null && string.Equals(x.Name, Name, StringComparison.OrdinalIgnoreCase));
    }
    /// <summary>
    /// The exact negation of ContainsKey: true when no item has the name, not when an item's value
    /// is null.
    /// </summary>
    public override bool IsNull(string Name)
    {
        return Items == null || !Framework.CheckName(Name, false) || !Items.Exists(x => x != null && string.Equals(x.Name, Name, StringComparison.OrdinalIgnoreCase));
    }
    /// <summary>
    /// Goes through the indexer, so dotted and "#n" names work here. Returns true when the item is
    /// missing, its value is null, or the value's ToString() is empty.
    /// </summary>
    public override bool IsNullOrEmpty(string Name)
    {
        if (Items != null && Framework.CheckName(Name, false))
        {
            var M = this[Name];
            return M == null || M.Value == null || string.IsNullOrEmpty(M.Value.ToString());
        }
        else
            return true;
    }
    /// <summary>
    /// The indexer resolves dotted names, so "a.b" updates the nested item when it exists; when it
    /// does not, a new top-level item whose name is literally "a.b" is added.
    /// </summary>
    public override JsonItem AddReplace(string Name, object Value)
    {
        var M = this[Name];
        if (M != null)
        {
            M.Value = Value;
            return M;
        }
        else
        {
            if (Items == null)
                Items = new DisposableList<JsonItem>();

            JsonItem N = new JsonItem(Name, Value);
            Items.Add(N);
            return N;
        }
    }
    /// <summary>
    /// Adds even when the name already exists; later lookups by that name still return the earlier
    /// item.
    /// </summary>
    public override JsonItem Append(string Name, object Value)
    {
        JsonItem M = new JsonItem(Name, Value);
        if (Items == null)
            Items = new DisposableList<JsonItem>();

        Items.Add(M);

        return M;
    }
    /// <summary>
    /// Each item of Base is copied before being added; a null Base throws at the foreach.
    /// </summary>
    public override void Append(JsonList Base)
    {
        if (Items == null)
            Items = new DisposableList<JsonItem>();

        foreach (var Item in Base)
            Items.Add(new JsonItem(Item));
    }
    /// <summary>
    /// Searches depth-first: each item's own name is checked before its children, so the first
    /// match in list order wins at any depth. Every '&gt;' is removed from the name first, so
    /// "a&gt;b" is searched as "ab".
    /// </summary>
    public override JsonItem Lookup(string Name)
    {
        if (string.IsNullOrEmpty(Name))
            return null;

        if (Items != null && Items.Count > 0)
        {
            Name = Name.Replace(">", "");
            foreach (var item in Items)
            {
                if (item != null)
                {
                    if (!string.IsNullOrEmpty(item.Name) && string.Equals(item.Name, Name, StringComparison.OrdinalIgnoreCase))
                        return item;
                    else if (item.Items != null)
                    {
                        var M = item.Items.Lookup(Name);
                        if (M != null)
                            return M;
                    }
                }
            }
        }

        return null;
    }
    /// <summary>
    /// An index outside 0 to Count is ignored without an error, yet the item is still returned as
    /// though it had been inserted; Items is created even in that case.
    /// </summary>
    internal JsonItem Insert(int index, JsonItem item)
    {
        if (Items == null)
            Items = new DisposableList<JsonItem>();

        if (index >= 0 && index <= this.Count)
            Items.Insert(index, item);
        return item;
    }
    /// <summary>
    /// Valid positions run from 0 to Count, and Count places the item at the end. The first string
    /// becomes the new item's Name and the second its Value, and an out-of-range index returns null
    /// without creating anything.
    /// </summary>
    public JsonItem Insert(int index,string emptyValue,string emptyTitle)
    {
        if (index >= 0 && index <= this.Count)
        {
            if (Items == null)
                Items = new DisposableList<JsonItem>();

            var ji = new JsonItem(emptyValue, emptyTitle);
            Items.Insert(index, ji);
            return ji;
        }
        return null;
    }
    /// <summary>
    /// Returns false only when the list was never created; an empty existing list still returns
    /// true.
    /// </summary>
    public override bool Clear()
    {
        if (Items != null)
        {
            Items.Clear();
            return true;
        }
        else
            return false;
    }
    /// <summary>
    /// Returns true whenever the list exists, whether or not a matching item was found and removed.
    /// </summary>
    public override bool Remove(string Name)
    {
        if (Items != null)
        {
            JsonItem N = this[Name];
            if (N != null)
                Items.Remove(N);

            return true;
        }
        else
            return false;
    }
    /// <summary>
    /// Like the name overload, the result reports only whether the list exists, not whether the
    /// item was in it.
    /// </summary>
    public override bool Remove(JsonItem Name)
    {
        if (Items != null)
        {
            Items.Remove(Name);
            return true;
        }
        else
            return false;
    }
    /// <summary>
    /// The disposed flag keeps Items from being disposed twice. The base class is always called
    /// with true, whatever disposing was.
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
                    Items = null;
                }
            }

            disposed = true;
        }

        base.Dispose(true);
    }
}
/// <summary>
/// A node of the tree. Value holds the data and Items the optional children, either an array or an
/// object. Title and ParentId are read from the "_Title" and "_ParentId" attributes and are empty
/// strings when those are absent.
/// </summary>
public class JsonItem : Disposable
{
    /// <summary>
    /// 子项
    /// </summary>
    [JsonIgnore, LoadIgnore]
    public JsonList Items { get; set; }

    /// <summary>
    /// 特性
    /// </summary>
    [JsonIgnore, LoadIgnore]
    public JsonObject Attributes { get; set; }

    /// <summary>
    /// 索引
    /// </summary>
    [Equal]
    public int Index { get; set; }

    /// <summary>
    /// 名称
    /// </summary>
    [Equal]
    public string Name { get; set; }

    /// <summary>
    /// 值
    /// </summary>
    [Equal]
    public object Value { get; set; }

    /// <summary>
    /// 数据类型
    /// </summary>
    [Equal]
    public DataType Type { get; set; } = DataType.String;

    /// <summary>
    /// 字段类型
    /// 将以此类型将数据作为参数保存至数据库
    /// </summary>
    [Equal]
    public FieldType FieldType { get; set; } = FieldType.nvarchar;

    /// <summary>
    /// 数据标题
    /// 将以该参数作为标题用于显示
    /// 如Name为"Url"，Title可为"超链接"
    /// </summary>
    [LoadIgnore]
    public string Title { get { return Attribute("_Title"); } }

    /// <summary>
    /// 数所属的结构
    /// </summary>
    [LoadIgnore]
    public string ParentId { get { return Attribute("_ParentId"); } }

    /// <summary>
    /// 数据源类型
    /// </summary>
    [Equal]
    public DataSource SourceType { get; set; }

    /// <summary>
    /// 子项中包含的元素数
    /// </summary>
    [LoadIgnore]
    public int Count
    {
        get
        {
            if (Items != null)
                return Items.Count;

            return 0;
        }
    }
    public JsonItem()
    {
    }
    /// <summary>
    /// After Copy(Base), the children are rebuilt with the same concrete kind: a JsonArray stays an
    /// array and any other list becomes a JsonObject. Each copy recurses through this constructor,
    /// so the whole subtree and the attributes are new objects.
    /// </summary>
    public JsonItem(JsonItem Base)
    {
        if (Base != null)
        {
            Copy(Base);

            if (Base.Items != null)
            {
                if (Base.Items is JsonArray)
                    Items = new JsonArray(Base.Items);
                else
                    Items = new JsonObject(Base.Items);
            }

            if (Base.Attributes != null)
                Attributes = new JsonObject(Base.Attributes);
        }
    }
    public JsonItem(string name, object value)
    {
        Name = name;
        Value = value;
    }
    /// <summary>
    /// Returns null, not an empty string, when Value is null, so JsonList.Get can return null for
    /// an item that exists but has no value.
    /// </summary>
    public override string ToString()
    {
        if (Value != null)
            return Value.ToString();

        return null;
    }
    /// <summary>
    /// Returns string.Empty when there are no attributes or the name is missing, but null when the
    /// attribute exists with a null value.
    /// </summary>
    public string Attribute(string Name)
    {
        if (Attributes != null && Attributes.ContainsKey(Name))
            return Attributes[Name].ToString();
        else
            return string.Empty;
    }
    /// <summary>
    /// JsonObject.Add does not replace an existing key, so a second AddAttribute with the same
    /// name, such as "_Title", leaves the first value in place.
    /// </summary>
    public void AddAttribute(string Name, object Value)
    {
        if (Attributes == null)
            Attributes = new JsonObject();
        Attributes.Add(Name, Value);
    }
    public bool HasChild()
    {
        return Items != null && Items.Count > 0;
    }
    /// <summary>
    /// Matches by name at any depth through the recursive Lookup, not by reference; Child must be
    /// non-null whenever this item has children.
    /// </summary>
    public bool HasChild(JsonItem Child)
    {
        return Items != null && Items.Count > 0 && Items.Lookup(Child.Name) != null;
    }
    /// <summary>
    /// Name and Value are cleared even when disposing is false; child items and attributes are
    /// disposed only when disposing is true.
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
                    Items = null;
                }
                if (Attributes != null)
                {
                    Attributes.Dispose();
                    Attributes = null;
                }
            }

            Name = null;
            Value = null;

            disposed = true;
        }

        base.Dispose(true);
    }
}
/// <summary>
/// Base for both list forms. The shared helpers here are built only on the abstract Add, indexer
/// and ContainsKey, so their exact behaviour depends on which subclass runs them.
/// </summary>
public abstract class JsonList : Disposable, System.Collections.IEnumerable
{
    /// <summary>
    /// 集合中包含数据项数目
    /// </summary>
    public abstract int Count { get; }

    /// <summary>
    /// 获取指定的数据项
    /// </summary>
    /// <param name="Name">数据项名称</param>
    /// <returns></returns>
    public abstract JsonItem this[string Name] { get; }

    /// <summary>
    /// 获取指定的数据项
    /// </summary>
    /// <param name="Index">数据项索引</param>
    /// <returns></returns>
    public abstract JsonItem this[int Index] { get; }

    /// <summary>
    /// 添加数据项
    /// </summary>
    /// <param name="Item">数据项</param>
    public abstract JsonItem Add(JsonItem Item);

    /// <summary>
    /// 添加数据项
    /// </summary>
    /// <param name="Name">数据项名称</param>
    /// <param name="Value">值</param>
    public abstract JsonItem Add(string Name, object Value);

    /// <summary>
    /// An item with an empty value, to hold child items: List.Add("Items").Items = ...
    /// </summary>
    public JsonItem Add(string Name)
    {
        // The empty-string value keeps IsNullOrEmpty true for this item while its children are
        // filled in.
        return Add(Name, string.Empty);
    }

    /// <summary>
    /// 添加数据项
    /// 该方式无论是否存在相同Name的数据项都将添加，强制重复添加的时候使用该方法，添加用于保存相同名称的实体
    /// </summary>
    /// <param name="Name">数据项名称</param>
    /// <param name="Value">值</param>
    public abstract JsonItem Append(string Name, object Value);

    /// <summary>
    /// 添加数据项
    /// 该方式无论是否存在相同Name的数据项都将添加，强制重复添加的时候使用该方法，添加用于保存相同名称的实体
    /// </summary>
    /// <param name="Base">要添加的集合</param>
    public abstract void Append(JsonList Base);

    /// <summary>
    /// 递归查找指定名称的数据项
    /// </summary>
    /// <param name="Name"></param>
    /// <returns></returns>
    public abstract JsonItem Lookup(string Name);

    public abstract IEnumerator<JsonItem> GetEnumerator();
    // Lets pages fill a list with a collection initializer: new JsonObject { { "Name", Value } }.
    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();

    /// <summary>
    /// 判断指定的数据项是否为null
    /// </summary>
    /// <param name="Name">数据项名称</param>
    /// <returns></returns>
    public abstract bool IsNull(string Name);

    /// <summary>
    /// 判断指定的数据项是否为null或空
    /// </summary>
    /// <param name="Name">数据项名称</param>
    /// <returns></returns>
    public abstract bool IsNullOrEmpty(string Name);

    /// <summary>
    /// 清除所有数据项
    /// </summary>
    /// <returns></returns>
    public abstract bool Clear();

    /// <summary>
    /// 删除指定的数据项
    /// </summary>
    /// <param name="Name"></param>
    /// <returns></returns>
    public abstract bool Remove(string Name);

    /// <summary>
    /// 删除指定的数据项
    /// </summary>
    /// <param name="Name"></param>
    /// <returns></returns>
    public abstract bool Remove(JsonItem Name);

    /// <summary>
    /// 测试是否存在指定的数据项
    /// </summary>
    /// <param name="name">数据项名称</param>
    /// <returns></returns>
    public abstract bool ContainsKey(string name);

    /// <summary>
    /// 添加数据项
    /// </summary>
    /// <param name="Name">数据项名称</param>
    /// <param name="Value">值</param>
    /// <param name="FieldType">字段类型</param>
    public virtual JsonItem Add(string Name, object Value, FieldType FieldType)
    {
        // On a JsonArray, an existing item with the same name is returned and its FieldType is
        // overwritten. JsonObject overrides this method because its Add returns null for an
        // existing name.
        var M = Add(Name, Value);
        M.FieldType = FieldType;
        return M;
    }
    /// <summary>
    /// 添加数据项
    /// </summary>
    /// <param name="Name">数据项名称</param>
    /// <param name="Value">值</param>
    /// <param name="Title">数据项的特殊标题</param>
    public virtual JsonItem Add(string Name, object Value,string Title)
    {
        // The title is stored as the "_Title" attribute only for a non-empty title; if the item
        // already had a title, AddAttribute leaves the old one.
        var M = Add(Name, Value);
        if (M != null && !string.IsNullOrEmpty(Title))
            M.AddAttribute("_Title", Title);
        return M;
    }
    /// <summary>
    /// 添加或替换数据项
    /// </summary>
    /// <param name="Base"></param>
    public virtual JsonItem AddReplace(JsonItem Base)
    {
        // Finds the target by Base.Name (creating it if missing) and copies Base's value, children
        // and attributes into it. Children are replaced only when Base has some, so a Base without
        // children leaves the target's existing children untouched.
        if (Base != null)
        {
            var M = this[Base.Name];
            if (M == null)
                M = Add(Base.Name, Base.Value);

            if (M != null)
            {
                M.Value = Base.Value;

                // Because AddAttribute does not overwrite, an existing "_Title" on the target
                // survives this step.
                if (!string.IsNullOrEmpty(Base.Title))
                    M.AddAttribute("_Title", Base.Title);

                if (Base.SourceType == DataSource.Input)
                    M.SourceType = DataSource.Input;
                else
                    M.SourceType = DataSource.Normal;

                // The children are copied, not shared, using the same array-or-object rule as the
                // JsonItem copy constructor.
                if (Base.Items != null)
                {
                    if (Base.Items is JsonArray)
                        M.Items = new JsonArray(Base.Items);
                    else
                        M.Items = new JsonObject(Base.Items);
                }

                // Assigning a fresh copy replaces the target's whole attribute object, including
                // any "_Title" set just above, with Base's attributes.
                if (Base.Attributes != null)
                    M.Attributes = new JsonObject(Base.Attributes);

                // Whatever was chosen above, SourceType, Type and FieldType end equal to Base's
                // values.
                M.SourceType = Base.SourceType;
                M.Type = Base.Type;
                M.FieldType = Base.FieldType;
                return M;
            }
            else
                return null;
        }
        else
            return null;
    }
    /// <summary>
    /// 添加或替换数据项
    /// </summary>
    /// <param name="Name">数据项名称</param>
    /// <param name="Value">值</param>
    public virtual JsonItem AddReplace(string Name, object Value)
    {
        // Default path-aware replace; both subclasses override it with their own lookup rules.
        var M = this[Name];
        if (M != null)
        {
            M.Value = Value;
            return M;
        }

        return Add(Name, Value);
    }

    /// <summary>
    /// 添加数据项
    /// 该方式无论是否存在相同Name的数据项都将添加，强制重复添加的时候使用该方法，添加用于保存相同名称的实体
    /// </summary>
    /// <param name="Name">数据项名称</param>
    /// <param name="Value">值</param>
    /// <param name="FieldType">字段类型</param>
    public virtual JsonItem Append(string Name, object Value,FieldType FieldType)
    {
        var M=Append(Name, Value);
        M.FieldType = FieldType;
        return M;
    }
    /// <summary>
    /// Delegates to Add, so on a JsonObject an item whose name already exists is refused and null
    /// is returned, unlike Append(Name, Value), which overwrites there.
    /// </summary>
    public virtual JsonItem Append(JsonItem Base)
    {
        return Add(Base);
    }

    /// <summary>
    /// 获取指定数据项的值
    /// 若数据项不存在则返回string.Empty
    /// </summary>
    /// <param name="Name"></param>
    /// <returns></returns>
    public virtual string Get(string Name)
    {
        // ContainsKey ignores dot paths, so Get("a.b") returns string.Empty unless an item is
        // literally named "a.b". It returns null when the item exists but its value is null.
        if (ContainsKey(Name))
            return this[Name].ToString();
        else
            return string.Empty;
    }

    /// <summary>
    /// 改变类型
    /// </summary>
    public virtual void ChangeType(DataSource DataSource)
    {
        // The parameter is not read. Every top-level item not marked Input becomes Temp, and
        // children are left unchanged. The global:: prefix is needed because the parameter's name
        // hides the DataSource type.
        foreach (var el in this)
        {
            if (el.SourceType != global::DataSource.Input)
                el.SourceType = global::DataSource.Temp;
        }
    }
}
/// <summary>
/// Name-keyed form of the list. The dictionary rejects a second key that differs only in case, and
/// Append overwrites the existing item's value instead of adding a duplicate. Positional access is
/// not supported.
/// </summary>
public class JsonObject : JsonList
{
    /// <summary>
    /// Every path that creates this dictionary uses OrdinalIgnoreCase. Keys are fixed when items
    /// are added, so renaming a JsonItem afterwards does not change its key.
    /// </summary>
    public DisposableDictionary<string, JsonItem> Items;
    public override int Count
    {
        get
        {
            if (Items != null)
                return Items.Count;

            return 0;
        }
    }
    /// <summary>
    /// Unlike JsonArray, the name check applies to every name here, including empty ones.
    /// </summary>
    public override JsonItem this[string Name]
    {
        get
        {
            if (!Framework.CheckName(Name, false))
                return null;

            if (Items != null && Items.Count > 0)
            {
                if (Name.Contains('.'))
                {
                    string P = Name.Substring(0, Name.IndexOf('.'));
                    if (this[P] != null && this[P].Items != null)
                        return this[P].Items[Name.Substring(Name.IndexOf('.') + 1)];
                    else
                        return null;
                }
                else if (Name.StartsWith("#"))
                {
                    // "#n" matches the Index property, scanning the values in dictionary order.
                    if (int.TryParse(Name.Replace("#", string.Empty), out int Index))
                        return Items.Values.FirstOrDefault(x => x != null && x.Index == Index);
                    else
                        return null;
                }
                else if (Items != null && Items.ContainsKey(Name))
                    return Items[Name];
                else
                    return null;
            }
            return null;
        }
    }
    /// <summary>
    /// Returns null for every index; items are reached by name or by the "#n" form.
    /// </summary>
    public override JsonItem this[int Index]
    {
        get
        {
            return null;
        }
    }
    public JsonObject()
    {

    }
    /// <summary>
    /// Add(JsonItem) skips names already present, so copying an array holding "a" and then "A"
    /// keeps only the first.
    /// </summary>
    public JsonObject(JsonList Base)
    {
        if (Base != null)
        {
            Items = new DisposableDictionary<string, JsonItem>(StringComparer.OrdinalIgnoreCase);
            foreach (var M in Base)
                Add(new JsonItem(M));
        }
    }
    /// <summary>
    /// Each public property of Base's runtime type becomes an item named after the property,
    /// holding its current value. A JsonList argument binds to the other constructor only when its
    /// static type is JsonList.
    /// </summary>
    public JsonObject(object Base)
    {
        if (Base != null)
        {
            Items = new DisposableDictionary<string, JsonItem>(StringComparer.OrdinalIgnoreCase);
            foreach (var M in Base.GetType().GetProperties())
                Add(M.Name, M.GetValue(Base));
        }
    }
    public override IEnumerator<JsonItem> GetEnumerator()
    {
        if (Items != null)
            return Items.Values.GetEnumerator();

        return Enumerable.Empty<JsonItem>().GetEnumerator();
    }
    /// <summary>
    /// Yields key/item pairs, where the key is the name under which the item was stored.
    /// </summary>
    public IDictionaryEnumerator GetDirectory()
    {
        if (Items != null)
            return ((IDictionary)Items).GetEnumerator();

        return ((IDictionary)new Dictionary<string, JsonItem>()).GetEnumerator();
    }
    /// <summary>
    /// Dictionary<string, JsonItem>.Keys
    /// </summary>
    public IEnumerable<string> Keys
    {
        get
        {
            if (Items != null)
                return Items.Keys;

            return Enumerable.Empty<string>();
        }
    }
    /// <summary>
    /// For an existing name this returns null and leaves the stored item alone, whereas JsonArray
    /// returns the existing item.
    /// </summary>
    public override JsonItem Add(string Name, object value)
    {
        if (Items == null)
            Items = new DisposableDictionary<string, JsonItem>(StringComparer.OrdinalIgnoreCase);

        if (!Items.ContainsKey(Name))
        {
            JsonItem M = new JsonItem(Name, value);
            Items.Add(Name, M);
            return M;
        }
        else
            return null;
    }
    /// <summary>
    /// Overridden so a duplicate name returns null instead of throwing on the null item, as the
    /// base version would.
    /// </summary>
    public override JsonItem Add(string Name, object value, FieldType FieldType)
    {
        if (Items == null)
            Items = new DisposableDictionary<string, JsonItem>(StringComparer.OrdinalIgnoreCase);

        if (!Items.ContainsKey(Name))
        {
            JsonItem M = new JsonItem(Name, value);
            M.FieldType = FieldType;
            Items.Add(Name, M);
            return M;
        }
        else
            return null;
    }
    /// <summary>
    /// The item is stored under its own Name as it stands at this moment; a duplicate returns null
    /// and the item is not kept.
    /// </summary>
    public override JsonItem Add(JsonItem Base)
    {
        if (Items == null)
            Items = new DisposableDictionary<string, JsonItem>(StringComparer.OrdinalIgnoreCase);

        if (Base != null && !Items.ContainsKey(Base.Name))
        {
            Items.Add(Base.Name, Base);
            return Base;
        }
        else
            return null;
    }
    public override bool ContainsKey(string Name)
    {
        return Items != null && Framework.CheckName(Name, false) && Items.ContainsKey(Name);
    }
    public override bool IsNull(string Name)
    {
        return Items == null || !Framework.CheckName(Name, false) || !Items.ContainsKey(Name);
    }
    /// <summary>
    /// Literal key only, with no dot path. JsonItem.ToString returns null for a null value, which
    /// string.IsNullOrEmpty treats as empty.
    /// </summary>
    public override bool IsNullOrEmpty(string Name)
    {
        return Items == null || !Framework.CheckName(Name, false) || (!Items.ContainsKey(Name) || string.IsNullOrEmpty(Items[Name].ToString()));
    }
    public override JsonItem AddReplace(string Name, object Value)
    {
        if (Items == null)
            Items = new DisposableDictionary<string, JsonItem>(StringComparer.OrdinalIgnoreCase);

        // Both branches end with the named item holding Value; only the missing-key branch creates
        // a new item.
        if (Items.ContainsKey(Name))
        {
            var M = Items[Name];
            M.Value = Value;
            return M;
        }
        else
            return Add(Name, Value);
    }
    /// <summary>
    /// The same as AddReplace(Name, Value), but FieldType is set on the existing or new item as
    /// well.
    /// </summary>
    public JsonItem AddReplace(string Name, object Value, FieldType FieldType)
    {
        if (Items == null)
            Items = new DisposableDictionary<string, JsonItem>(StringComparer.OrdinalIgnoreCase);

        if (Items.ContainsKey(Name))
        {
            var M = Items[Name];
            M.Value = Value;
            M.FieldType = FieldType;
            return M;
        }
        else
        {
            var M=Add(Name, Value);
            M.FieldType = FieldType;
            return M;
        }
    }
    /// <summary>
    /// Behaves like AddReplace here, because a dictionary cannot hold two items under one key.
    /// </summary>
    public override JsonItem Append(string Name, object Value)
    {
        if (Items == null)
            Items = new DisposableDictionary<string, JsonItem>(StringComparer.OrdinalIgnoreCase);

        if (Items.ContainsKey(Name))
        {
            var M = Items[Name];
            M.Value = Value;
            return M;
        }
        else
        {
            JsonItem M = new JsonItem(Name, Value);
            Items.Add(Name, M);
            return M;
        }
    }
    /// <summary>
    /// Unlike the JsonArray version, true means an item was actually removed.
    /// </summary>
    public override bool Remove(string Name)
    {
        if (Items != null && Items.ContainsKey(Name))
        {
            Items.Remove(Name);
            return true;
        }
        else
            return false;
    }
    public override bool Clear()
    {
        if (Items != null)
        {
            Items.Clear();
            return true;
        }
        else
            return false;
    }
    /// <summary>
    /// Items whose names already exist are silently skipped; a null Base throws at the foreach.
    /// </summary>
    public override void Append(JsonList Base)
    {
        if (Items == null)
            Items = new DisposableDictionary<string, JsonItem>(StringComparer.OrdinalIgnoreCase);

        foreach (var Item in Base)
            Add(new JsonItem(Item));
    }
    /// <summary>
    /// The same depth-first search as JsonArray.Lookup, but it compares each item's own Name rather
    /// than its dictionary key.
    /// </summary>
    public override JsonItem Lookup(string Name)
    {
        if (string.IsNullOrEmpty(Name))
            return null;

        if (Items != null && Items.Count > 0)
        {
            Name = Name.Replace(">", "");
            foreach (var item in (Dictionary<string, JsonItem>)this.Items)
            {
                if (item.Value != null)
                {
                    if (!string.IsNullOrEmpty(item.Value.Name) && string.Equals(item.Value.Name, Name, StringComparison.OrdinalIgnoreCase))
                        return item.Value;
                    else if (item.Value.Items != null)
                    {
                        var M = item.Value.Items.Lookup(Name);
                        if (M != null)
                            return M;
                    }
                }
            }
            return null;
        }
        return null;
    }
    /// <summary>
    /// Serializes the whole object using the double-quote character, and returns an empty string
    /// when the object was never filled.
    /// </summary>
    public override string ToString()
    {
        if (Items != null)
            return JsonSerialize.Serialize(this, DataType.Object, '\"');

        return string.Empty;
    }
    /// <summary>
    /// Removes whatever item is stored under the given item's Name, even if it is a different
    /// instance.
    /// </summary>
    public override bool Remove(JsonItem Name)
    {
        if (Items != null && Items.ContainsKey(Name.Name))
        {
            Items.Remove(Name.Name);
            return true;
        }
        else
            return false;
    }
    protected override void Dispose(bool disposing)
    {
        if (!disposed)
        {
            if (disposing)
            {
                if (Items != null)
                {
                    Items.Dispose();
                    Items = null;
                }
            }

            disposed = true;
        }

        base.Dispose(true);
    }
}
/// <summary>
/// Holds directory entries in a list created at construction. Add must not be called after Dispose,
/// which sets the list to null.
/// </summary>
public class AdvDirectories : Disposable
{
    /// <summary>
    /// 文件夹集合
    /// </summary>
    private DisposableList<AdvDirectory> Items = new DisposableList<AdvDirectory>();
    /// <summary>
    /// 文件夹数量
    /// </summary>
    public int Count
    {
        get
        {
            if (Items != null)
                return Items.Count;

            return 0;
        }
    }
    public AdvDirectories()
    {

    }
    /// <summary>
    /// 添加文件夹
    /// </summary>
    /// <param name="directory"></param>
    public void Add(AdvDirectory directory)
    {
        Items.Add(directory);
    }
    /// <summary>
    /// 枚举器
    /// </summary>
    /// <returns></returns>
    public IEnumerator<AdvDirectory> GetEnumerator()
    {
        if (Items != null)
            return Items.GetEnumerator();

        return Enumerable.Empty<AdvDirectory>().GetEnumerator();
    }

    protected override void Dispose(bool disposing)
    {
        if (!disposed)
        {
            if (disposing)
            {
                if (Items != null)
                {
                    Items.Dispose();
                    Items = null;
                }
            }

            disposed = true;
        }

        base.Dispose(true);
    }
}
/// <summary>
/// One directory entry. Items holds child directories and stays null until a caller assigns it.
/// </summary>
public class AdvDirectory : Disposable
{
    /// <summary>
    /// 文件夹名称
    /// </summary>
    public string Name { get; set; }
    /// <summary>
    /// 文件夹地址
    /// </summary>
    public string Address { get; set; }
    /// <summary>
    /// 文件夹图标
    /// </summary>
    public string Icon { get; set; }
    /// <summary>
    /// 子项目
    /// </summary>
    public AdvDirectories Items { get; set; }

    public AdvDirectory(string Name, string Address, string Icon)
    {
        this.Name = Name;
        this.Address = Address;
        // A null or empty icon falls back to the built-in default path.
        if (string.IsNullOrEmpty(Icon))
            this.Icon = "/themes/base/images/Directory.png";
        else
            this.Icon = Icon;
    }
    protected override void Dispose(bool disposing)
    {
        if (!disposed)
        {
            if (disposing)
            {
                if (Items != null)
                {
                    Items.Dispose();
                    Items = null;
                }
            }

            disposed = true;
        }

        base.Dispose(true);
    }
}
/// <summary>
/// Holds one file's name, address, size, timestamps and optional content bytes. FileName has no
/// setter, so only the constructors give it a value.
/// </summary>
public class AdvFile : Disposable
{
    /// <summary>
    /// 文件所属的Id
    /// </summary>
    [JsonIgnore, LoadIgnore]
    public int? DirectoryId { get; set; }

    /// <summary>
    /// 文件Code
    /// </summary>
    [Equal]
    public string FileCode { get; set; }
    /// <summary>
    /// 文件名称
    /// </summary>
    [Equal]
    public string FileName { get; }

    /// <summary>
    /// 文件地址
    /// </summary>
    [Equal]
    public string FileAddress { get; set; }

    /// <summary>
    /// 图像地址
    /// 现只有图片文件含有效该属性
    /// </summary>
    [Equal]
    public string Image { get; set; }

    /// <summary>
    /// 扩展名
    /// </summary>
    [Equal]
    public string Extension { get; set; }

    /// <summary>
    /// 大小
    /// </summary>
    [Equal]
    public long Length { get; set; }

    /// <summary>
    /// 创建时间
    /// </summary>
    [Equal]
    public DateTime CreationTime { get; set; }

    /// <summary>
    /// 最后访问时间
    /// </summary>
    [Equal]
    public DateTime LastAccessTime { get; set; }

    /// <summary>
    /// 最后写入时间
    /// </summary>
    [Equal]
    public DateTime LastWriteTime { get; set; }

    /// <summary>
    /// 文件流
    /// </summary>
    [JsonIgnore, LoadIgnore]
    public byte[] FileStream { get; set; }

    /// <summary>
    /// 文件哈希字符串
    /// </summary>
    [Equal]
    public string FileHash { get; set; }

    /// <summary>
    /// 是否只读
    /// </summary>
    [Equal]
    public bool IsReadOnly { get; protected set; }

    public AdvFile(string Name, string Address)
    {
        FileName = Name;
        FileAddress = Address;
    }

    /// <summary>
    /// The address is plain concatenation, so BaseAddress needs its own trailing separator:
    /// "/upload/" plus "a.png" gives "/upload/a.png". For a file that does not exist, only the
    /// name, address and extension are filled in; length stays 0, the times stay DateTime.MinValue
    /// and IsReadOnly stays false.
    /// </summary>
    public AdvFile(string BaseAddress, FileInfo Info)
    {
        FileName = Info.Name;
        FileAddress = BaseAddress + Info.Name;
        Extension = Info.Extension;

        if (Info.Exists)
        {
            Length = Info.Length;
            CreationTime = Info.CreationTime;
            IsReadOnly = Info.IsReadOnly;
            LastAccessTime = Info.LastAccessTime;
            LastWriteTime = Info.LastWriteTime;
            return;
        }
        return;
    }

    public AdvFile(JsonList Base)
    {
        if (Base != null)
        {
            Load(Base);
        }
    }

    /// <summary>
    /// The cast to object makes the compiler choose the Json constructor that takes an object.
    /// </summary>
    public override Json ToJson()
    {
        return new Json((object)this);
    }
    public override string ToString()
    {
        return FileName;
    }
    /// <summary>
    /// Only the disposed flag is set; FileStream and the other fields keep their values.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (!disposed)
        {
            disposed = true;
        }

        base.Dispose(true);
    }
}
/// <summary>
/// Holds files in a list created at construction; null files are never added.
/// </summary>
public class AdvFiles : Disposable
{
    /// <summary>
    /// 文件集
    /// </summary>
    private DisposableList<AdvFile> Items = new DisposableList<AdvFile>();

    /// <summary>
    /// 文件数量
    /// </summary>
    public int Count
    {
        get
        {
            if (Items != null)
                return Items.Count;

            return 0;
        }
    }

    public AdvFiles()
    {

    }
    /// <summary>
    /// 文件索引器
    /// </summary>
    /// <param name="Address"></param>
    /// <returns></returns>
    public AdvFile this[string Address]
    {
        // Uses an exact, case-sensitive match on FileAddress and returns the first match, or null
        // when there is none.
        get
        {

            return Items.Find(x => x.FileAddress == Address);
        }
    }
    /// <summary>
    /// 添加文件
    /// </summary>
    /// <param name="File"></param>
    public void Add(AdvFile File)
    {
        if (File != null)
        {
            Items.Add(File);
        }
    }
    /// <summary>
    /// 枚举器
    /// </summary>
    /// <returns></returns>
    public IEnumerator<AdvFile> GetEnumerator()
    {
        if (Items != null)
            return Items.GetEnumerator();

        return Enumerable.Empty<AdvFile>().GetEnumerator();
    }


    /// <summary>
    /// Builds an array with one unnamed Object item per file, and each file's own ToJson output,
    /// converted to an array, becomes that item's children.
    /// </summary>
    public override Json ToJson()
    {
        Json Result = new Json();
        Result.Type = DataType.Array;
        foreach (var el in this)
        {
            JsonItem M = new JsonItem();
            M.Type = DataType.Object;
            M.Items = el.ToJson().ToArray();
            Result.Add(M);
        }

        return Result;
    }

    protected override void Dispose(bool disposing)
    {
        if (!disposed)
        {
            if (disposing)
            {
                if (Items != null)
                {
                    Items.Dispose();
                    Items = null;
                }
            }

            disposed = true;
        }

        base.Dispose(true);
    }
}
/// <summary>
/// Two abstract operations, each taking a user and an address and returning a string; the subclass
/// decides how each is worked out.
/// </summary>
public abstract class FileSystemBase
{
    public abstract string MapPath(UserBase User, string Address);
    public abstract string GetUrl(UserBase User, string Address);
}
