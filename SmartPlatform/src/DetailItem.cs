/*
 * Represents one node of a name/value tree. A DetailItem holds an index, name, value, title and
 * field type, and can own a child DetailList and a case-insensitive attribute Dictionary. Name and
 * index indexers and Add forward to the child list, creating it on demand for Add only. The typed
 * ToString overloads format the value for a field type and write the cleaned or truncated value
 * back into DetailValue. Once SourceType becomes Input, it can no longer be changed.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class DetailItem : Disposable {
    /// <summary>
    /// Mirrors the item's position in its owning DetailList, which renumbers it after Insert,
    /// Remove and Sort.
    /// </summary>
    public int DetailIndex { get; set; }
    public string DetailName { get; set; }
    public string DetailTitle { get; set; }
    public object DetailValue { get; set; }
    public string ParentId { set; get; }
    /// <summary>
    /// Defaults to nvarchar unless a constructor or a caller sets another type.
    /// </summary>
    public FieldType FieldType = FieldType.nvarchar;
    private DetailSourceType _SourceType;
    /// <summary>
    /// Acts as a one-way latch: while the stored value is Input, every assignment is ignored, so an
    /// item marked Input keeps that mark.
    /// </summary>
    public DetailSourceType SourceType {
        get { return _SourceType; }
        set {
            if (_SourceType != DetailSourceType.Input) _SourceType = value;
        }
    }
    public DetailType DetailType { get; set; }
    public DetailList Detail;
    public Dictionary Attributes;
    /// <summary>
    /// Copies into new containers: the child list through the DetailList copy constructor and the
    /// attributes into a new Dictionary. ParentId is not carried over, and a null BaseItem yields
    /// an item with all defaults.
    /// </summary>
    public DetailItem(DetailItem BaseItem) {
        if (BaseItem != null) {
            DetailIndex = BaseItem.DetailIndex;
            DetailName = BaseItem.DetailName;
            DetailValue = BaseItem.DetailValue;
            DetailTitle = BaseItem.DetailTitle;
            FieldType = BaseItem.FieldType;
            if (BaseItem.Detail != null) Detail = new DetailList(BaseItem.Detail);
            if (BaseItem.Attributes != null) Attributes = new Dictionary(BaseItem.Attributes);
            SourceType = BaseItem.SourceType;
            DetailType = BaseItem.DetailType;
        }
    }
    /// <summary>
    /// The SourceType assignment goes through the guarded setter, like any later assignment.
    /// </summary>
    public DetailItem(int DetailIndex, string DetailName, object DetailValue, string DetailTitle, DetailSourceType SourceType, FieldType FieldType) {
        this.DetailIndex = DetailIndex;
        this.DetailName = DetailName;
        this.DetailValue = DetailValue;
        this.DetailTitle = DetailTitle;
        this.SourceType = SourceType;
        this.FieldType = FieldType;
    }
    /// <summary>
    /// Creates the attribute dictionary lazily and overwrites an existing key, which is matched
    /// case-insensitively, instead of adding it twice.
    /// </summary>
    public DetailItem AddAttribute(string Name, string Value) {
        if (Attributes == null) Attributes = new Dictionary();
        if (Attributes.Contains(Name)) Attributes[Name] = Value; else Attributes.Add(Name, Value);
        return this;
    }
    /// <summary>
    /// Returns an empty string, never null, when there are no attributes or the key has a null
    /// value.
    /// </summary>
    public string Attribute(string Name) {
        if (Attributes != null && Attributes[Name] != null) return Attributes[Name].ToString();
        return string.Empty;
    }
    /// <summary>
    /// Delegates to the child list, so dotted paths and "#n" index names work here as well; with no
    /// child list it reads null and ignores writes.
    /// </summary>
    public DetailItem this[string name] {
        get {
            if (Detail != null) return Detail[name];
            return null;
        }
        set {
            if (Detail != null) Detail[name] = value;
        }
    }
    public DetailItem this[int Index] {
        get {
            if (Detail != null) return Detail[Index];
            return null;
        }
        // Only replaces a slot that already holds an item; it cannot append.
        set {
            if (Detail != null && Detail[Index] != null) Detail[Index] = value;
        }
    }
    /// <summary>
    /// Creates the child list on first use; if a child with that name already exists, that child is
    /// returned and its value is left unchanged.
    /// </summary>
    public DetailItem Add(string DetailName, string DetailValue) {
        if (Detail == null) Detail = new DetailList();
        return Detail.Add(DetailName, DetailValue);
    }
    public override string ToString() {
        if (DetailValue != null) return DetailValue.ToString();
        return null;
    }
    /// <summary>
    /// Side effect: quotes and double quotes are removed from DetailValue and the result is stored
    /// back. For example, a value of 'O"Neil' becomes ONeil. For Integer, anything that does not
    /// parse as int gives an empty string, so "4x" gives "" and " 7 " gives "7".
    /// </summary>
    public string ToString(FieldType FieldType) {
        if (DetailValue != null) {
            // Whitespace-only values return the empty string here, before any stripping happens.
            if (string.IsNullOrWhiteSpace(DetailValue.ToString())) return DetailValue.ToString().Trim();
            DetailValue = DetailValue.ToString().Replace("'", string.Empty).Replace("\"", string.Empty);
            if (FieldType == FieldType.Integer) {
                int IntegerValue;
                if (int.TryParse(DetailValue.ToString(), out IntegerValue)) return IntegerValue.ToString();
                return string.Empty;
            }
            return DetailValue.ToString();
        }
        return null;
    }
    /// <summary>
    /// Truncates DetailValue in place to Size characters before formatting: "abcdef" with Size 3
    /// stores and returns "abc". The stripping in ToString(FieldType) runs after the cut, so the
    /// result can be shorter than Size.
    /// </summary>
    public string ToString(FieldType FieldType, int Size) {
        if (DetailValue == null) return null;
        if (string.IsNullOrEmpty(DetailValue.ToString())) return string.Empty;
        if (DetailValue.ToString().Length > Size) DetailValue = DetailValue.ToString().Substring(0, Size);
        return ToString(FieldType);
    }
    public bool HasChild() {
        return Detail != null && Detail.Count > 0;
    }
    /// <summary>
    /// Searches the whole subtree through lookup, not only the direct children.
    /// </summary>
    public bool HasChild(DetailItem Child) {
        return Detail != null && Detail.Count > 0 && Detail.lookup(Child.DetailName) != null;
    }
    /// <summary>
    /// Releases the owned child list and attribute dictionary, then clears the text and value
    /// fields even when called without disposing.
    /// </summary>
    protected override void Dispose(bool disposing) {
        if (!disposed) {
            if (disposing) {
                if (Detail != null) {
                    Detail.Dispose();
                    Detail = null;
                }
                if (Attributes != null) {
                    Attributes.Dispose();
                    Attributes = null;
                }
            }
            DetailName = null;
            DetailValue = null;
            DetailTitle = null;
            disposed = true;
        }
        base.Dispose(true);
    }
}
