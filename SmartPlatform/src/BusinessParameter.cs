/*
 * Holds named, typed parameter values for a business in a dictionary keyed by name without regard
 * to case, and turns them into row data. BusinessParameters takes entries through its Add
 * overloads. These refuse a name already present and return null instead of replacing it. Entries
 * are then served by name, by enumeration, or as an AdvData table through ToData. Dispose empties
 * the dictionary and sets it to null, after which Count reports 0 and enumeration yields nothing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Data.SqlClient;
using System.ComponentModel.DataAnnotations;
using System.Text.Json.Serialization;

public class BusinessParameter : BaseParameter
{
    #region Declarations

    /// <summary>
    /// Both ids are kept out of JSON output by the JsonIgnore attribute.
    /// </summary>
    [JsonIgnore]
    public int BusinessParameterId { get; set; }
    [JsonIgnore]
    public int BusinessId { get; set; }

    #endregion
    #region Constructors

    public BusinessParameter(String name, String value, FieldType fieldType)
    {
        ParameterName = name;
        ParameterValue = value;
        ParameterType = fieldType;
    }
    public BusinessParameter(BaseParameter Base)
    {
        if (Base != null)
            Copy(Base);
    }
    public BusinessParameter(JsonList Base)
    {
        if (Base != null)
            Load(Base);
    }
    /// <summary>
    /// Returns the raw value text, so printing a parameter shows its value rather than its name.
    /// </summary>
    public override string ToString()
    {
        return ParameterValue;
    }

    public override AdvDataRow ToData(int Index)
    {
        return new AdvDataRow(this, Index);
    }
    /// <summary>
    /// Marks the object disposed once, and always passes true to the base whatever disposing was.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (disposed != true)
        {
            disposed = true;
        }
        base.Dispose(true);
    }
    #endregion
}

public class BusinessParameters : BaseParameters
{
    #region Declarations

    /// <summary>
    /// Keys use StringComparer.OrdinalIgnoreCase, so "Rate" and "rate" address the same entry.
    /// </summary>
    Dictionary<string, BusinessParameter> Items = new Dictionary<string, BusinessParameter>(StringComparer.OrdinalIgnoreCase);

    #endregion
    #region Constructors
    public BusinessParameters()
    {

    }
    /// <summary>
    /// Adds the very parameter objects held by Base, not copies, so a change made through either
    /// collection shows in both.
    /// </summary>
    public BusinessParameters(BusinessParameters Base)
    {
        if (Base != null && Base.Count > 0)
        {
            foreach (BusinessParameter businessParameter in Base)
            {
                Items.Add(businessParameter.ParameterName, businessParameter);
            }
        }
    }
    #endregion
    #region Properties
    public override int Count
    {
        get
        {
            if (Items != null)
                return Items.Count;
            else
                return 0;
        }
    }
    public BusinessParameter this[String name]
    {
        get
        {
            if (Items.ContainsKey(name))
                return Items[name];
            else
                return null;
        }
    }

    #endregion
    #region Methods
    /// <summary>
    /// The null-or-empty test runs before the indexer because Dictionary.ContainsKey throws on a
    /// null key; this way a null name gives true instead of an exception.
    /// </summary>
    public bool IsNull(String Name)
    {
        if (String.IsNullOrEmpty(Name) || this[Name] == null)
            return true;
        else
            return false;
    }
    public override IEnumerator<BaseParameter> GetEnumerator()
    {
        if (Items != null)
            return Items.Values.GetEnumerator();
        else
            return Enumerable.Empty<BaseParameter>().GetEnumerator();
    }
    /// <summary>
    /// Stores a new BusinessParameter built from Base rather than Base itself. Returns null when
    /// Base is null or its name already exists, and in that case the existing entry is left
    /// unchanged.
    /// </summary>
    public BusinessParameter Add(BaseParameter Base)
    {

        if (Base != null)
        {
            if (!Items.ContainsKey(Base.ParameterName))
            {
                BusinessParameter Parameter = new BusinessParameter(Base);
                Items.Add(Parameter.ParameterName, Parameter);
                return Parameter;
            }
            else
                return null;
        }
        else
            return null;
    }
    public BusinessParameter Add(string Name, string Value, FieldType FieldType)
    {
        if (!Items.ContainsKey(Name))
        {
            BusinessParameter Parameter = new BusinessParameter(Name, Value, FieldType);
            Items.Add(Parameter.ParameterName, Parameter);
            return Parameter;
        }
        else
            return null;
    }

    /// <summary>
    /// Rows are numbered from 0 in the dictionary's enumeration order. Any exception is logged and
    /// reported as an Error SqlResult with code -1 instead of being thrown, so callers must check
    /// SqlResult rather than catch.
    /// </summary>
    internal AdvData ToData(AdvUser User, RunOption RunOption)
    {
        AdvData Data = new AdvData();
        try
        {
            if (Items != null && Items.Count > 0)
            {
                var Index = 0;
                foreach (Disposable item in Items.Values)
                {
                    Data.Table.Add(item.ToData(Index++));
                }
            }
            Data.SqlResult.ResultType = ResultType.Success;
        }
        catch (Exception ex)
        {
            Application.Savelog(User, RunOption, LogType.System, ResultType.None, "", Application.Message(Messages.ErrorConvertData), ex.Message);
            Data.SqlResult = new SqlResult(ResultType.Error, -1, ex.Message);
        }
        return Data;
    }

    public void Clear()
    {
        if (Items != null)
            Items.Clear();
    }
    #endregion
    #region IDisposable
    protected override void Dispose(bool disposing)
    {
        if (disposed != true)
        {
            if (disposing == true)
            {
                if (Items != null)
                {
                    Items.Clear();
                }
                Items = null;
            }
            disposed = true;
        }
        base.Dispose(true);
    }
    #endregion
}
