/*
 * Provides disposal and reflection-based loading helpers. Disposable is the common base:
 * subclasses override Dispose(bool), and Load and Copy fill writable public properties by name
 * from a JsonList or from another object. Both pass each value through SetValue, which converts it
 * to the property's type. DisposableDictionary and DisposableList dispose the elements they hold.
 * Both hide the inherited GetEnumerator, so foreach over a variable of their own type yields
 * elements; for the dictionary these are values, not key/value pairs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

/// <summary>
/// Class เกี่ยวกับการทำลายคลาส
/// </summary>
/// <typeparam name="K"></typeparam>
/// <typeparam name="T"></typeparam>
public class DisposableDictionary<K, T> : Dictionary<K, T>, IDisposable
    where T : IDisposable
{

    protected bool disposed;

    public DisposableDictionary() : base()
    {
    }

    public DisposableDictionary(IEqualityComparer<K> comparer) : base(comparer)
    {
    }

    /// <summary>
    /// Values are disposed first and then the Dispose(bool) hook runs. The finalizer calls only the
    /// hook, so values are never disposed from the finalizer, and items stay in the dictionary
    /// either way.
    /// </summary>
    public void Dispose()
    {
        foreach (var item in Values)
        {
            item.Dispose();
        }
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    public new IEnumerator<T> GetEnumerator()
    {
        if (Count > 0)
            return (IEnumerator<T>)Values.GetEnumerator();
        else
            return Enumerable.Empty<T>().GetEnumerator();
    }

    ~DisposableDictionary()
    {
        Dispose(false);
    }

    protected virtual void Dispose(bool disposing)
    {
    }

}


/// <summary>
/// Class เกี่ยวกับการทำลายคลาส
/// </summary>
public abstract class Disposable : IDisposable
{

    /// <summary>
    /// ให้ค่าจริง หาก คลาส นัั้น ถูกกำจัด
    /// </summary>
    protected bool disposed;

    /// <summary>
    /// กำหนดค่าให้คลาส ตาม JSON ที่กำหนด เช่น การกำจัด และ กำหนดค่าใหม่ โดยการโหลดคลาสขึ้นมาใหม่ เป็นต้น
    /// </summary>
    /// <param name="Base"></param>
    public virtual bool Load(JsonList Base)
    {

        if (Base is null)
            return false;

        string Message = "";
        try
        {
            // LoadIgnoreAttribute keeps a property out of both Load and Copy.
            foreach (System.Reflection.PropertyInfo? Property in GetType().GetProperties().Where(p => !p.GetCustomAttributes<LoadIgnoreAttribute>().Any()).ToArray())
            {
                if (Property.CanWrite is true)
                {
                    // Holds the name of the property being processed so the catch can report where
                    // loading stopped.
                    Message = Property.Name;
                    if (Base.ContainsKey(Property.Name))
                    {
                        JsonItem? Column = Base[Property.Name];
                        if (Column is not null)
                        {
                            SetValue(Property, Column.Value);
                        }
                    }
                }
            }
            // Returns true even when some values could not be converted, because SetValue swallows
            // its own errors. False means an exception escaped the loop, and properties set before
            // it keep their new values.
            return true;
        }
        catch (Exception err)
        {
            Console.WriteLine(Message + err.Message);
            return false;
        }
    }

    public virtual bool Copy(object? Base)
    {

        if (Base is null)
            return false;

        try
        {
            // Source properties are indexed by name. Duplicate names, such as a hiding property
            // beside the one it hides, make ToDictionary throw, and Copy then returns false.
            Dictionary<string, System.Reflection.PropertyInfo> Sources = Base.GetType().GetProperties().Where(p => !p.GetCustomAttributes<LoadIgnoreAttribute>().Any()).ToDictionary(p => p.Name, p => p);
            foreach (System.Reflection.PropertyInfo? Property in GetType().GetProperties().Where(p => !p.GetCustomAttributes<LoadIgnoreAttribute>().Any()).ToArray())
            {
                if (Property.CanWrite is true)
                {
                    string Name = Property.Name;
                    if (Sources.TryGetValue(Name, out System.Reflection.PropertyInfo? Source))
                    {
                        object? Value = Source.GetValue(Base);
                        // A null source value leaves the target property unchanged rather than
                        // clearing it.
                        if (Value is not null)
                        {
                            SetValue(Property, Value);
                        }
                    }
                }
            }
            return true;
        }
        catch (Exception err)
        {
            Console.WriteLine(err.Message);
            return false;
        }

    }

    private void SetValue(System.Reflection.PropertyInfo targetProperty, object? value)
    {
        try
        {
            if (value is not null)
            {
                Type propertyType = targetProperty.PropertyType;

                // Unwraps Nullable<T> so that int? is treated like int. An int? property given
                // "42" reaches the Int32 case and is set to 42; given "abc", the parse fails and
                // the property keeps its value.
                if (propertyType.IsGenericType && propertyType.GetGenericTypeDefinition() == typeof(Nullable<>))
                {
                    propertyType = propertyType.GetGenericArguments()[0];
                }

                // Enums are parsed from the value's text, by member name or number, ignoring case.
                // A failed parse leaves the property unchanged.
                if (propertyType.BaseType == typeof(Enum))
                {
                    if (Enum.TryParse(propertyType, value.ToString(), true, out object? Result))
                    {
                        targetProperty.SetValue(this, Result);
                    }
                }
                else
                {
                    // Numeric and DateTime parses use the current culture, and a failed TryParse
                    // sets nothing. Types without a case here, such as Double, fall to default.
                    switch (Type.GetTypeCode(propertyType))
                    {
                        case TypeCode.String:
                            targetProperty.SetValue(this, value.ToString());
                            break;
                        case TypeCode.Int32:
                            if (int.TryParse(value.ToString(), out int Result))
                                targetProperty.SetValue(this, Result);
                            break;
                        case TypeCode.Int64:
                            if (long.TryParse(value.ToString(), out long Result64))
                                targetProperty.SetValue(this, Result64);
                            break;
                        case TypeCode.Decimal:
                            if (decimal.TryParse(value.ToString(), out decimal ResultD))
                                targetProperty.SetValue(this, ResultD);
                            break;
                        case TypeCode.Single:
                            if (float.TryParse(value.ToString(), out float ResultF))
                                targetProperty.SetValue(this, ResultF);
                            break;
                        case TypeCode.Boolean:
                            targetProperty.SetValue(this, Framework.ToBool(value.ToString()));
                            break;
                        case TypeCode.DateTime:
                            if (DateTime.TryParse(value.ToString(), out DateTime ResultDT))
                                targetProperty.SetValue(this, ResultDT);
                            break;
                        default:
                            // Color and FieldType are converted from text through Framework
                            // helpers. Any other type gets the value as is, and a value of an
                            // incompatible type throws into the catch below.
                            if (propertyType == typeof(System.Drawing.Color))
                                targetProperty.SetValue(this, Framework.FromHtml(value.ToString()));
                            else if (propertyType == typeof(FieldType))
                                targetProperty.SetValue(this, Framework.StrToFieldType(value.ToString()));
                            else
                                targetProperty.SetValue(this, value);
                            break;

                    }
                }
            }
        }
        catch (Exception err)
        {
            // Errors are only written to the console; the caller is not told.
            Console.WriteLine(err.Message);
        }
    }

    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    protected virtual void Dispose(bool disposing)
    {
    }

    public virtual Json ToJson()
    {
        return new Json(this);
    }

    public virtual AdvDataRow ToData(int Index)
    {
        return new AdvDataRow(this, Index);
    }

    public virtual JsonList ToDetail()
    {
        return new JsonObject(this);
    }

    ~Disposable()
    {
        Dispose(false);
    }
}

public class DisposableList<T> : List<T>, IDisposable where T : IDisposable
{

    /// <summary>
    /// Disposes each item but leaves it in the list and keeps no flag, so a second call disposes
    /// the items again.
    /// </summary>
    public void Dispose()
    {
        foreach (T item in this)
        {
            item.Dispose();
        }
    }

    /// <summary>
    /// Hides List's GetEnumerator so that foreach on this type goes through IEnumerator&lt;T&gt;.
    /// </summary>
    public new IEnumerator<T> GetEnumerator()
    {
        if (Count > 0)
            return (IEnumerator<T>)base.GetEnumerator();
        else
            return Enumerable.Empty<T>().GetEnumerator();
    }

}
