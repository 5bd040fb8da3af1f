/*
 * Defines a named value node that can carry a title, a field type, a string attribute map and a
 * nested DetailList of children, so items form a tree. The item's indexers and Add pass through to
 * that child list, and Add creates the list on first use. The source type records where a value
 * came from, and once it is Input it can no longer be changed. Copying an item copies its children
 * and attributes into new containers, and disposing it releases them.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public enum DetailSourceType
{
    Normal,
    Variable,
    Input,
    Temp
}

public enum DetailType
{
    String,
    Number,
    Object,
    Array,
    Boolean,
    Null,
    List,
    One,
}

public class DetailItem : Disposable
{
    /// <summary>
    /// Backing field for SourceType: once it holds Input, the setter ignores every later
    /// assignment, so an Input item keeps that mark through copies, merges and ChangeType.
    /// </summary>
    private DetailSourceType _SourceType = DetailSourceType.Normal;
    public DetailSourceType SourceType
    {
        get { return _SourceType; }
        set { if (_SourceType != DetailSourceType.Input) _SourceType = value; }
    }
    public int DetailIndex { get; set; } = 0;
    public string ParentId { get; set; }
    public string DetailName { get; set; }
    public string DetailTitle { get; set; }
    public object DetailValue { get; set; }
    public FieldType FieldType = FieldType.nvarchar;
    public DetailList Detail;
    public Dictionary Attributes;
    public DetailType DetailType { get; set; }

    /// <summary>
    /// Copy constructor: the children and attributes are copied into new containers, and ParentId
    /// is not carried over. A null BaseItem gives an item with default values.
    /// </summary>
    public DetailItem(DetailItem BaseItem)
    {
        if (BaseItem != null)
        {
            this.DetailIndex = BaseItem.DetailIndex;
            this.DetailName = BaseItem.DetailName;
            this.DetailValue = BaseItem.DetailValue;
            this.DetailTitle = BaseItem.DetailTitle;
            this.FieldType = BaseItem.FieldType;
            if (BaseItem.Detail != null) Detail = new DetailList(BaseItem.Detail);
            if (BaseItem.Attributes != null) Attributes = new Dictionary(BaseItem.Attributes);
            this.SourceType = BaseItem.SourceType;
            this.DetailType = BaseItem.DetailType;
        }
    }

    public DetailItem(int DetailIndex, string DetailName, object DetailValue, string DetailTitle, DetailSourceType SourceType, FieldType FieldType)
    {
        this.DetailIndex = DetailIndex;
        this.DetailName = DetailName;
        this.DetailValue = DetailValue;
        this.DetailTitle = DetailTitle;
        this.SourceType = SourceType;
        this.FieldType = FieldType;
    }

    /// <summary>
    /// Overwrites an existing attribute or adds a new one, and returns the item so calls can be
    /// chained.
    /// </summary>
    public DetailItem AddAttribute(string Name, string Value)
    {
        if (Attributes == null) Attributes = new Dictionary();
        if (Attributes.ContainsKey(Name))
            Attributes[Name] = Value;
        else
            Attributes.Add(Name, Value);
        return this;
    }

    /// <summary>
    /// Returns an empty string rather than null when there is no attribute map or the entry is
    /// null.
    /// </summary>
    public string Attribute(string Name)
    {
        if (Attributes != null && Attributes[Name] != null) return Attributes[Name].ToString(); else return string.Empty;
    }

    /// <summary>
    /// Resolves through the child list, so dotted paths and '#index' names work here too. An item
    /// without children reads as null and ignores writes.
    /// </summary>
    public DetailItem this[string name]
    {
        get { return Detail?[name]; }
        set { if (Detail != null) Detail[name] = value; }
    }

    public DetailItem this[int Index]
    {
        get { return Detail?[Index]; }
        // Only replaces an existing child position; an index out of range or an item without
        // children leaves everything as it is.
        set {  if (Detail != null && Detail[Index] != null) Detail[Index] = value; }
    }

    /// <summary>
    /// DetailList.Add returns an existing child of the same name unchanged, so adding a name twice
    /// keeps the first value.
    /// </summary>
    public DetailItem Add(string DetailName, string DetailValue)
    {
        if (Detail == null) Detail = new DetailList();
        return Detail.Add(DetailName, (object)DetailValue);
    }

    public override string ToString()
    {
        if (this.DetailValue != null) return DetailValue.ToString(); else return null;
    }

    /// <summary>
    /// Strips single and double quotes. For Integer, the rest must parse: "'42'" gives "42" and
    /// "4a" gives an empty string. Blank or whitespace values come back unchanged, and a null value
    /// gives null.
    /// </summary>
    public string ToString(FieldType FieldType)
    {
        if (this.DetailValue != null)
        { 
            if (string.IsNullOrWhiteSpace(DetailValue.ToString()))
                return DetailValue.ToString();
            else
            {
                string Text = DetailValue.ToString()?.Replace("'", string.Empty).Replace("\"", string.Empty);
                if (FieldType == FieldType.Integer)
                {
                    if (int.TryParse(Text, out int pInt))
                        return pInt.ToString();
                    else
                        return string.Empty;
                }
                else return Text;
            }
        }
        else return null; 
    }

    /// <summary>
    /// Truncates the stored value itself, not only the result: "abcdef" with Size 3 leaves "abc" in
    /// DetailValue and then formats it with ToString(FieldType).
    /// </summary>
    public string ToString(FieldType FieldType, int Size)
    {
        if (this.DetailValue == null) return null;
        else if (string.IsNullOrEmpty(this.DetailValue.ToString())) return string.Empty;
        else { if (this.DetailValue.ToString().Length > Size) this.DetailValue = this.DetailValue.ToString().Substring(0, Size); return ToString(FieldType); }
    }

    public bool HasChild()
    {
        return Detail != null && Detail.Count > 0;
    }

    public bool HasChild(DetailItem Child)
    {
        if (Detail != null && Detail.Count > 0)
        {
            // Uses lookup, so the match is by name ignoring case and also finds descendants at any
            // depth.
            return Detail.lookup(Child.DetailName) != null;
        }
            return false;

    }

    /// <summary>
    /// The child list and attributes are disposed and dropped only when disposing is true; the
    /// name, value and title are cleared in either case.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (!this.disposed)
        {
            if (disposing)
            {
                if (Detail != null)
                {
                    Detail.Dispose();
                    Detail = null;
                }

                if (Attributes != null)
                {
                    Attributes.Dispose();
                    Attributes = null;
                }
            }

            this.DetailName = null;
            this.DetailValue = null;
            this.DetailTitle = null;
            this.disposed = true;
        }
        base.Dispose(true);
    }
}
