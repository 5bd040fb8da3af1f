/*
 * Abstract menu collection tied to a ProgramId; subclasses supply the count and enumeration.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text.Json.Serialization;

public abstract class BaseMenus : Disposable
{
    [JsonIgnore]
    [LoadIgnore]
    public abstract int Count { get; }

    public int ProgramId { get; set; }

    public BaseMenus()
    {
    }

    public abstract IEnumerator<BaseMenu> GetEnumerator();
}
