/*
 * Abstract base for a parameter whose code, name, title, value and type are all marked [Equal] and
 * compared through AdvCompare, plus an abstract countable, enumerable parameter collection.
 */
using System.Text.Json.Serialization;

public abstract class BaseParameter : Disposable, ICompare<BaseParameter>
{
    [Equal]
    public string ParameterCode { get; set; }
    [Equal]
    public string ParameterName { get; set; }
    [Equal]
    public string ParameterTitle { get; set; }
    [Equal]
    public string ParameterValue { get; set; }
    [Equal]
    public FieldType ParameterType { get; set; }
    public BaseParameter() { }
    /// <summary>
    /// Copy is called only for a non-null source, so passing null yields an instance with every
    /// property unset.
    /// </summary>
    public BaseParameter(BaseParameter Base)
    {
        if (Base != null)
        {
            Copy(Base);
        }
    }
    /// <summary>
    /// Returns ParameterValue, which may be null.
    /// </summary>
    public override string ToString()
    {
        return ParameterValue;
    }
    public AdvCompare Equals(BaseParameter Other)
    {
        return new AdvCompare(this, Other);
    }
}
public abstract class BaseParameters : Disposable
{
    public abstract int Count { get; }
    public abstract System.Collections.Generic.IEnumerator<BaseParameter> GetEnumerator();
}
