/*
 * Abstract watermark collection; subclasses supply the count, which is left out of JSON, and the
 * enumeration.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text.Json.Serialization;

public abstract class BaseWaterMarks : Disposable
{
    [JsonIgnore]
    [LoadIgnore]
    public abstract int Count { get; }

    protected BaseWaterMarks()
    {
    }

    public abstract IEnumerator<BaseWaterMark> GetEnumerator();
}
