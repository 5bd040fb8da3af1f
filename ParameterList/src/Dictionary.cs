/*
 * Stores objects under string keys that match ignoring case. Add keeps the first value for a key,
 * AddReplace overwrites it, and the indexer only reads or updates keys that already exist. Foreach
 * yields keys, and the copy constructor relies on that.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

/// <summary>
/// Class สำหรับเก็บข้อมูลตาม Key และสามารถเรียกตามลำดับการเพิ่มได้ทันที
/// </summary>
public class Dictionary : Disposable
{

    /// <summary>
    /// รายการข้อมูล
    /// </summary>
    private Dictionary<string, object> Items = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);

    public int Count
    {
        get
        {
            if (Items is not null)
                return Items.Count;
            return 0;
        }
    }

    public Dictionary()
    {

    }

    public Dictionary(Dictionary Base)
    {
        if (Base is not null)
        {
            // Walks Base's keys and copies each value reference, so the stored objects are shared.
            foreach (string key in Base)
            {
                Items.Add(key, Base[key]);
            }
        }
    }

    /// <summary>
    /// แทนค่า
    /// </summary>
    /// <param name="Key"></param>
    public object? this[string Key]
    {
        get
        {
            if (Items is not null && Items.ContainsKey(Key))
                return Items[Key];
            return null;
        }
        // Setting a key that is not present does nothing; Add or AddReplace creates it.
        set
        {
            if (Items is not null && Items.ContainsKey(Key))
                Items[Key] = value;
        }

    }

    /// <summary>
    /// Get Enumerator แบบ Foreach
    /// </summary>
    /// <returns></returns>
    public IEnumerator<string> GetEnumerator()
    {
        if (Items is not null)
            return (IEnumerator<string>)Items.Keys.GetEnumerator();
        else
            return Enumerable.Empty<string>().GetEnumerator();
    }

    public bool ContainsKey(string Key)
    {
        return Items is not null && Items.ContainsKey(Key);
    }

    public bool ContainsValue(string Value)
    {
        // Compares with object.Equals, so a stored int 5 does not match "5".
        return Items is not null && Items.ContainsValue(Value);
    }

    /// <summary>
    /// กำหนดค่า และหรือ สร้าง รายการใหม่
    /// </summary>
    /// <param name="Key"></param>
    /// <param name="Value"></param>
    public void Add(string Key, object? Value)
    {

        // Recreates the store if Dispose has set it to null; AddReplace does the same.
        if (Items is null)
        {
            Items = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
        }
        if (!Items.ContainsKey(Key))
        {
            Items.Add(Key, Value);
        }
    }

    public void AddReplace(string Key, object? Value)
    {
        if (Items is null)
        {
            Items = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
        }
        if (!Items.ContainsKey(Key))
        {
            Items.Add(Key, Value);
        }
        else
        {
            Items[Key] = Value;
        }
    }

    /// <summary>
    /// ลบ รายการ ออกจาก Dictionary
    /// </summary>
    /// <param name="Key"></param>
    public void Remove(string Key)
    {
        if (Items is not null && Items.ContainsKey(Key))
        {
            Items.Remove(Key);
        }
    }

    /// <summary>
    /// เช็ครายการอ้างอิงจากคีย์ ว่า มีหรือไม่ และ ค่าต้องไม่เป็นสตริงค่าว่าง หากไม่มี หรือ ค่าเป็นสตริงค่าว่าง จะคืนค่า จริง
    /// </summary>
    /// <param name="Key"></param>
    /// <returns></returns>
    public bool IsNullOrEmpty(string Key)
    {
        // A value of 0 gives "0" and returns false. A value of "" or null, a missing key, or an
        // empty key returns true.
        return (string.IsNullOrEmpty(Key) || (Items is null || !Items.ContainsKey(Key) || string.IsNullOrEmpty(this[Key]?.ToString())));
    }

    /// <summary>
    /// Input ทั้งหมด ในรูปแบบสตริง
    /// </summary>
    /// <returns></returns>
    public override string ToString()
    {
        // Each entry is written as key:value; so a=1 and b=null give "a:1;b:;".
        StringBuilder Result = new StringBuilder();
        foreach (KeyValuePair<string, object> Item in Items)
        {
            Result.Append(Item.Key + ":");
            Result.Append(Item.Value?.ToString() + ";");
        }
        return Result.ToString();
    }

    /// <summary>
    /// ลบทรัพยากรออกจากเครื่อง ติดตั้งเพื่อ ความปลอดภัย
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        // Clears and releases the store once.
        if (!disposed)
        {
            if (disposing)
            {
                if (Items is not null)
                    Items.Clear();

                Items = null;
            }
            disposed = true;
        }
        base.Dispose(true);
    }

}
