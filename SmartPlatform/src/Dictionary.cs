/*
 * Wraps a string-keyed map whose keys compare case-insensitively, so "Name" and "name" are the
 * same key. Add keeps the first value for a key, AddReplace inserts or overwrites, and the indexer
 * only updates keys that already exist, reading null for a missing key. Enumerating yields the
 * keys, and the copy constructor uses this to copy entries into a new map. After disposal the map
 * is null until Add or AddReplace creates a new one.
 */
using System;
using System.Collections;
using System.Collections .Generic;
using System.Text;

public class Dictionary : Disposable {
    public int Count {
        get {
            if (Items != null) {
                return Items.Count;
            }
            return 0;
        }
    }
    /// <summary>
    /// OrdinalIgnoreCase makes lookups culture-independent and ignore case.
    /// </summary>
    private System.Collections.Generic.Dictionary<string, object> Items = new System.Collections.Generic.Dictionary<string, object>(System.StringComparer.OrdinalIgnoreCase);
    public Dictionary() {
    }

    /// <summary>
    /// Copies key/value pairs into a new map; the values themselves are shared with Base.
    /// </summary>
    public Dictionary(Dictionary Base) {
        if (Base != null) {
            foreach (string item in Base) {
                Items.Add(item, Base[item]);
            }
        }
    }
    /// <summary>
    /// A missing key reads as null and a write to a missing key is ignored; use Add or AddReplace
    /// to create keys.
    /// </summary>
    public object this[string Key] {
        get {
            if (Items != null && Items.ContainsKey(Key)) {
                return Items[Key];
            }
            return null;
        }
        set {
            if (Items != null && Items.ContainsKey(Key)) {
                Items[Key] = value;
            }
        }
    }
    /// <summary>
    /// Enumerates keys only; callers read values back through the indexer.
    /// </summary>
    public IEnumerator<string> GetEnumerator() {
        if (Items != null) {
            return Items.Keys.GetEnumerator();
        }
        return System.Linq.Enumerable.Empty<string>().GetEnumerator();
    }
    public bool Contains(string Key) {
        return Items != null && Items.ContainsKey(Key);
    }
    /// <summary>
    /// Recreates the map after disposal; an existing key keeps its old value.
    /// </summary>
    public void Add(string Key, object Value) {
        if (Items == null) {
            Items = new System.Collections.Generic.Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
        }
        if (!Items.ContainsKey(Key)) {
            Items.Add(Key, Value);
        }
    }
    /// <summary>
    /// Inserts a missing key or overwrites an existing one, so it is the way to set a value
    /// regardless of what is present.
    /// </summary>
    public void AddReplace(string Key, object Value) {
        if (Items == null) {
            Items = new System.Collections.Generic.Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
        }
        if (!Items.ContainsKey(Key)) Items.Add(Key, Value); else Items[Key] = Value;
    }
    /// <summary>
    /// Removing a missing key, or removing after disposal, does nothing.
    /// </summary>
    public void Remove(string Key) {
        if (Items != null && Items.ContainsKey(Key)) {
            Items.Remove(Key);
        }
    }
    /// <summary>
    /// True when the key is empty, absent or the map is disposed, or when the stored value's text
    /// is empty.
    /// </summary>
    public bool IsNullOrEmpty(string Key) {
        return string.IsNullOrEmpty(Key) || ((Items == null) || (!Items.ContainsKey(Key)) || (string.IsNullOrEmpty(this[Key].ToString())));
    }
    /// <summary>
    /// Writes each entry as "key:value;" in the map's enumeration order.
    /// </summary>
    public override string ToString() {
        StringBuilder str = new StringBuilder();
        foreach (KeyValuePair<string, object> row in Items) {
            str.Append(row.Key + ":");
            str.Append(row.Value.ToString() + ";");
        }
        return str.ToString();
    }
    /// <summary>
    /// Clears and drops the map; a later Add or AddReplace starts a new, empty one.
    /// </summary>
    protected override void Dispose(bool disposing) {
        if (!disposed) {
            if (disposing) {
                if (Items != null) Items.Clear();
                Items = null;
            }
            disposed = true;
        }
        base.Dispose(true);
    }
}
