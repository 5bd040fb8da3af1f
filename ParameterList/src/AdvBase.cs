/*
 * Compares two objects property by property and collects the differences. The AdvCompare(object,
 * object) constructor walks the public properties of Base's type that carry EqualAttribute and
 * records each mismatch as an AdvCompareItem in Modifies. Deficits and Extras are filled only
 * through Deficit, Extra and Append. HasEqual looks at Modifies alone. AdvCompares keeps many
 * comparisons under keys that are matched ignoring case.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

/// <summary>
/// Class ฐานนของ ความเหมือนกันของ คลาส ใช้เช็คกันว่าเหมือนกันกี่จุด ต่างกันกี่จุด เป็น Infomation Of Different
/// </summary>
public class AdvCompare: Disposable
{

    public string? Message { get; set; }

    /// <summary>
    /// ว่าเหมือนกันหรือไม่
    /// </summary>
    public bool AreEqual { get; set; }

    /// <summary>
    /// การแก้ไขข้อมูล (ตรงกับ Base แต่ ค่า แตกต่างจาก Desc)
    /// </summary>
    public AdvCompareItems Modifies = new AdvCompareItems();

    /// <summary>
    /// ขาดข้อมูล (หรือ ไม่ตรง กับ Base แต่ ค่า ตรงกับ Desc)
    /// </summary>
    public AdvCompareItems Deficits = new AdvCompareItems();

    /// <summary>
    /// ข้อมูลเพิ่มเติม (หรือ ไม่ตรง กับ Base แต่ ค่า ไม่ตรงกับ Desc)
    /// </summary>
    public AdvCompareItems Extras = new AdvCompareItems();

    /// <summary>
    /// จำนวนของความไม่เหมือนกัน
    /// </summary>
    public int CountOfDifferences { get; set; }

    /// <summary>
    /// ความแตกต่าง (ในกรณะที่ ข้อมูลเป็น List)
    /// </summary>
    public AdvCompareItems Differences = new AdvCompareItems();

    public AdvCompare()
    {
    }

    /// <summary>
    /// ตรวจสอบความเหมือนกันของ property ที่อยู่ใน EqualAttribute
    /// </summary>
    /// <param name="Base">Class ต้นฉบับ</param>
    /// <param name="Desc">Class เป้าหมาย</param>
    public AdvCompare(object Base, object Desc)
    {
        // Properties come from Base's type and are also read from Desc. Desc must therefore be an
        // instance of that type, or GetValue throws.
        foreach (var prop in Base.GetType().GetProperties().Where(q => q.GetCustomAttributes<EqualAttribute>().Any()))
        {
            // When both values are non-null they are compared by property type below. Otherwise
            // the final else-if runs.
            if (prop.GetValue(Base) is not null && prop.GetValue(Desc) is not null)
            {
                // The Name of the string type is "String", and the match ignores case, so this
                // branch catches it. The string, Color, Boolean, Int32 and DateTime branches all
                // compare ToString() text ignoring case, so "abc" and "ABC" count as equal.
                if (string.Equals(prop.PropertyType.Name, "string", StringComparison.OrdinalIgnoreCase))
                {
                    if (!string.Equals(prop.GetValue(Base).ToString(), prop.GetValue(Desc).ToString(), StringComparison.OrdinalIgnoreCase))
                    {
                        Modifies.Add(new AdvCompareItem(prop.Name, prop.GetValue(Base), prop.GetValue(Desc)));
                    }
                }
                else if (string.Equals(prop.PropertyType.Name, "Color", StringComparison.OrdinalIgnoreCase))
                {
                    if (!string.Equals(prop.GetValue(Base).ToString(), prop.GetValue(Desc).ToString(), StringComparison.OrdinalIgnoreCase))
                    {
                        Modifies.Add(new AdvCompareItem(prop.Name, prop.GetValue(Base), prop.GetValue(Desc)));
                    }
                }
                else if (string.Equals(prop.PropertyType.Name, "Boolean", StringComparison.OrdinalIgnoreCase))
                {
                    if (!string.Equals(prop.GetValue(Base).ToString(), prop.GetValue(Desc).ToString(), StringComparison.OrdinalIgnoreCase))
                    {
                        Modifies.Add(new AdvCompareItem(prop.Name, prop.GetValue(Base), prop.GetValue(Desc)));
                    }
                }
                else if (string.Equals(prop.PropertyType.Name, "Int32", StringComparison.OrdinalIgnoreCase))
                {
                    if (!string.Equals(prop.GetValue(Base).ToString(), prop.GetValue(Desc).ToString(), StringComparison.OrdinalIgnoreCase))
                    {
                        Modifies.Add(new AdvCompareItem(prop.Name, prop.GetValue(Base), prop.GetValue(Desc)));
                    }
                }
                else if (string.Equals(prop.PropertyType.Name, "DateTime", StringComparison.OrdinalIgnoreCase))
                {
                    if (!string.Equals(prop.GetValue(Base).ToString(), prop.GetValue(Desc).ToString(), StringComparison.OrdinalIgnoreCase))
                    {
                        Modifies.Add(new AdvCompareItem(prop.Name, prop.GetValue(Base), prop.GetValue(Desc)));
                    }
                }
                else if (prop.PropertyType.IsEnum)
                {
                    // Enums use object.Equals on the boxed values, so both the type and the
                    // underlying value must match.
                    if (!Equals(prop.GetValue(Base), prop.GetValue(Desc)))
                    {
                        Modifies.Add(new AdvCompareItem(prop.Name, prop.GetValue(Base), prop.GetValue(Desc)));
                    }
                }
                else
                {
                    // Value types compare by value; == on object is reference equality for all other types.
                    if (!(prop.PropertyType.IsValueType ? Equals(prop.GetValue(Base), prop.GetValue(Desc)) : prop.GetValue(Base) == prop.GetValue(Desc)))
                    {
                        Modifies.Add(new AdvCompareItem(prop.Name, prop.GetValue(Base), prop.GetValue(Desc)));
                    }
                }
            }
            else if (!(prop.GetValue(Base) == prop.GetValue(Desc)))
            {
                // Reached when at least one side is null. == on object compares references, so two
                // nulls match, while a null against a value is recorded.
                Modifies.Add(new AdvCompareItem(prop.Name, prop.GetValue(Base), prop.GetValue(Desc)));
            }
        }
    }

    /// <summary>
    /// True when no property changed; Deficits and Extras are not consulted.
    /// </summary>
    public bool HasEqual()
    {
        return !(Modifies.Count > 0);
    }

    /// <summary>
    /// Adds the item references from all three lists of Compare to this one. CountOfDifferences and
    /// AreEqual are left unchanged, and a null Compare does nothing.
    /// </summary>
    public void Append(AdvCompare Compare)
    {
        if (Compare is not null)
        {
            if (Compare.Modifies is not null)
            {
                foreach (AdvCompareItem item in Compare.Modifies)
                {
                    Modifies.Add(item);
                }
            }
            if (Compare.Deficits is not null)
            {
                foreach (AdvCompareItem item in Compare.Deficits)
                {
                    Deficits.Add(item);
                }
            }
            if (Compare.Extras is not null)
            {
                foreach (AdvCompareItem item in Compare.Extras)
                {
                    Extras.Add(item);
                }
            }
        }
    }

    /// <summary>
    /// Null items are ignored here and in Extra.
    /// </summary>
    public void Deficit(AdvCompareItem? Item)
    {
        if (Item is not null)
            Deficits.Add(Item);
    }

    public void Extra(AdvCompareItem? Item)
    {
        if (Item is not null)
            Extras.Add(Item);
    }

}

/// <summary>
/// The default Equals(T) body is empty, so implementers that do not declare their own get a call
/// that does nothing.
/// </summary>
public interface ICopyable<T>
{
    void Equals(T Other)
    {
    }
}

/// <summary>
/// One recorded difference: the property name and the value from each side, stored as object
/// references.
/// </summary>
public class AdvCompareItem: Disposable
{

    public string FieldName { get; set; }

    public object BaseValue { get; set; }

    public object DescValue { get; set; }

    public AdvCompareItem(string FieldName, object BaseValue, object DescValue)
    {
        this.FieldName = FieldName;
        this.BaseValue = BaseValue;
        this.DescValue = DescValue;
    }

}

/// <summary>
/// Wraps a list of AdvCompareItem. The inner field is named Modifies in every instance, whether it
/// holds Modifies, Deficits, Extras or Differences entries.
/// </summary>
public class AdvCompareItems: Disposable
{

    public List<AdvCompareItem> Modifies = new List<AdvCompareItem>();

    public int Count
    {
        get
        {
            if (Modifies is not null)
                return Modifies.Count;
            return 0;
        }
    }

    public void Add(AdvCompareItem advCompareItem)
    {
        Modifies.Add(advCompareItem);
    }

    /// <summary>
    /// Get Enumerator แบบ Foreach
    /// </summary>
    /// <returns></returns>
    public IEnumerator<AdvCompareItem> GetEnumerator()
    {
        // The cast boxes List's struct enumerator so that foreach over this class works.
        if (Modifies is not null)
            return (IEnumerator<AdvCompareItem>)Modifies.GetEnumerator();
        else
            return Enumerable.Empty<AdvCompareItem>().GetEnumerator();
    }

}
/// <summary>
/// The constructor runs the parameterless AdvCompare constructor and leaves every list empty.
/// </summary>
public class AdvCompareList : AdvCompare
{

    public AdvCompareList(IEnumerator<object> Base, IEnumerator<object> Desc, Type Type)
    {

    }

}

/// <summary>
/// Class สำหรับ Collect วน เรียกใช้ Compare
/// </summary>
public class AdvCompares : Disposable
{

    /// <summary>
    /// รายการข้อมูล
    /// </summary>
    private Dictionary<string, AdvCompare> Items = new Dictionary<string, AdvCompare>(StringComparer.OrdinalIgnoreCase);

    public int Count
    {
        get
        {
            if (Items is not null)
                return Items.Count;
            return 0;
        }
    }

    /// <summary>
    /// Get Enumerator แบบ Foreach
    /// </summary>
    /// <returns></returns>
    public IEnumerator<AdvCompare> GetEnumerator()
    {
        if (Items is not null)
            return (IEnumerator<AdvCompare>)Items.Values.GetEnumerator();
        else
            return Enumerable.Empty<AdvCompare>().GetEnumerator();
    }

    /// <summary>
    /// Keys are matched ignoring case. A duplicate key keeps the first comparison, a null Compare
    /// is ignored, and a null Key makes ContainsKey throw.
    /// </summary>
    public void Add(string Key, AdvCompare Compare)
    {
        if (Compare is not null && !Items.ContainsKey(Key))
        {
            Items.Add(Key, Compare);
        }
    }

    /// <summary>
    /// Joins each stored comparison's ToString() through an ActionResult, in dictionary order.
    /// </summary>
    public override string ToString()
    {
        ActionResult Result = new ActionResult(ResultType.Success);
        foreach (AdvCompare Compare in Items.Values)
        {
            Result.Append(Compare.ToString());
        }
        return Result.ToString();
    }

    /// <summary>
    /// Clears and drops the dictionary once; later calls go straight to the base.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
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

/// <summary>
/// Class สำหรับ การเปรียบเทียบ property ที่อยู่ใน EqualAttribute
/// </summary>
public class EqualAttribute : Attribute
{
    /// <summary>
    /// กำหนดการทำงาน สำหรับ ความเหมือน
    /// </summary>
    public EqualAttribute()
    {
    }
}
