/*
 * Declares the JSON token kinds and an abstract base whose containers report a count and accept
 * either a named value or a ready-made item.
 */
using System;

public enum JsonTokenType : int
{
    None = 0,
    Object = 1,
    Array = 2,
    Constructor = 3,
    Property = 4,
    Comment = 5,
    Integer = 6,
    Float = 7,
    String = 8,
    Boolean = 9,
    Null = 10,
    Undefined = 11,
    Date = 12,
    Raw = 13,
    Bytes = 14,
    Guid = 15,
    Uri = 16,
    TimeSpan = 17,
}

public abstract class JsonToken : Disposable
{
    public abstract int Count { get; }
    public abstract void Add(string Name, object objectName);
    public abstract void Add(JsonItem Item);
}
