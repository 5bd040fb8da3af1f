/*
 * Describes script functions and keeps them in a registry. A Function carries its name, source,
 * type, value, note and parameters, plus one of two delegates: FunctionRun for ordinary functions
 * or FunctionWhile for loop-style ones. FunctionParam describes one parameter, and FunctionDetail
 * holds a code, an option and a result built from a string. FunctionList stores functions by name,
 * ignoring case, and only the first registration of a name is kept. Its Equals walks two lists and
 * collects the differences into an AdvCompare.
 */
using System.Collections.Generic;
using System.Text;
using System;
using System.Collections;
using System.Linq;
using System.Text.Json.Serialization;

/// <summary>
/// Describes one script function; it runs either through FunctionRun or, for loop-style functions,
/// through FunctionWhile. Members marked Equal take part in comparison.
/// </summary>
public class Function : Disposable
{
    [Equal]
    public String FunctionCode { get; set; }
    [Equal]
    public FunctionSource FunctionSource { get; private set; } = FunctionSource.Platform;
    [Equal]
    public FunctionType FunctionType { get; private set; } = FunctionType.String;
    [Equal]
    public String FunctionName { get; private set; }
    [Equal]
    public String FunctionTitle { get; private set; }
    [Equal]
    public String FunctionValue { get; private set; }
    [Equal]
    public String FunctionNote { get; set; }
    /// <summary>
    /// JsonIgnore keeps these runtime objects out of JSON output, and the JsonList constructor does
    /// not set either delegate itself.
    /// </summary>
    [LoadIgnore, JsonIgnore]
    public BaseOnFunction FunctionRun { get; set; }
    [LoadIgnore, JsonIgnore]
    public BaseOnWhile FunctionWhile { get; set; }
    [LoadIgnore, JsonIgnore]
    public UltraItems UltraItems { get; set; }
    /// <summary>
    /// Params starts as an empty list, so the constructors can add to it without a null check. The
    /// private setter means callers can change the contents but cannot replace the list.
    /// </summary>
    [LoadIgnore]
    public List<FunctionParam> Params { get; private set; } = new ();

    /// <summary>
    /// Starts at -1 and is left out of JSON. Nothing in this file assigns it.
    /// </summary>
    [JsonIgnore]
    public Int32 ApplicationFunctionId { get; set; } = -1;

    /// <summary>
    /// Each parameter name is also used as its type. A null FuncParam throws in the loop.
    /// </summary>
    public Function(FunctionSource FunctionSource, FunctionType FuncType, String FunctionName, String FuncValue, BaseOnFunction FuncRun, String[] FuncParam, String FuncHint, String FunctionCode)
    {
        this.FunctionSource = FunctionSource;
        this.FunctionType = FuncType;
        this.FunctionName = FunctionName;
        this.FunctionValue = FuncValue;
        this.FunctionRun = FuncRun;
        this.FunctionNote = FuncHint;
        this.FunctionCode = FunctionCode;

        foreach (String I in FuncParam)
            this.Params.Add(new FunctionParam(I, I));
    }

    public Function(JsonList Base) 
    {
        // With a null Base every member keeps its default: Platform source, String type, an empty
        // Params list and ApplicationFunctionId -1.
        if(Base != null)
        this.Load(Base);
    }

    /// <summary>
    /// Loop-style function; FunctionType keeps its default of String.
    /// </summary>
    public Function(FunctionSource FunctionSource, String FuncName, String FuncValue, BaseOnWhile BaseWhile, String[] FuncParam, String FunctionHint, String FunctionCode)
    {
        this.FunctionSource = FunctionSource;
        this.FunctionName = FuncName;
        this.FunctionValue = FuncValue;
        this.FunctionWhile = BaseWhile;
        this.FunctionNote = FunctionHint;
        this.FunctionCode = FunctionCode;

        foreach (String I in FuncParam)
            this.Params.Add(new FunctionParam(I, I));
    }

    protected override void Dispose(Boolean disposing)
    {
        if (!this.disposed)
        {
            if (disposing && this.Params != null)
            {
                // Clear only removes the references. The FunctionParam objects in the list are not
                // disposed here.
                this.Params.Clear();
            }
            this.disposed = true;
        }
        base.Dispose(true);
    }
}

public class FunctionDetail : Disposable
{
    public String Code { get; set; }
    public ActionResult Data { get; set; }
    public UltraItems Items { get; set; }

    public String Option { get; set; }

    public FunctionDetail(String Code, String Data, string Option)
    {
        this.Code = Code;
        // The raw Data string is wrapped in an ActionResult, so the Data property never holds the
        // string itself.
        this.Data = new ActionResult(Data);
        this.Option = Option;
    }

    protected override void Dispose(Boolean disposing)
    {
        if (!this.disposed)
        {
            // Dispose only sets the flag here. Items is not touched.
            this.disposed = true;
        }
        base.Dispose(true);
    }
}

public class FunctionParam : Disposable
{
    public String Name { get; set; }
    public String Type { get; set; }
    /// <summary>
    /// Neither constructor sets Hint, so it stays empty unless a caller assigns it.
    /// </summary>
    public String Hint { get; set; } = "";
    public FunctionParam(String Name, String Type)
    {
        this.Name = Name;
        this.Type = Type;
    }

    protected override void Dispose(Boolean disposing)
    {
        if (!this.disposed)
        {
            this.disposed = true;
        }
        base.Dispose(true);
    }
}

/// <summary>
/// Functions keyed by name case-insensitively and kept in sorted order, so enumeration and ToString
/// follow name order.
/// </summary>
public class FunctionList : Disposable, ICompare<FunctionList>
{
    /// <summary>
    /// Keyed by FunctionName. Because the comparer ignores case, "Len" and "LEN" share one entry,
    /// and the first casing added is the one stored.
    /// </summary>
    private SortedDictionary<String, Function> Items;


    public Int32 Count
    {
        get
        {
            return Items.Count;
        }
    }

    public FunctionList()
    {
        Items = new (StringComparer.OrdinalIgnoreCase);
    }

    public Function this[String name]
    {
        get
        {
            // An unknown name returns null instead of throwing KeyNotFoundException. A null name
            // still throws, because SortedDictionary rejects null keys.
            if (Items.ContainsKey(name))
            {
                return this.Items[name];
            }
            return null;
        }
    }

    /// <summary>
    /// An existing name is not replaced, yet the passed-in Base is still returned, so the caller
    /// may hold an object that is not in the list.
    /// </summary>
    public Function Add(FunctionSource FunctionSource, Function Base)
    { 
        if(Base != null)
        {
            // A Base whose FunctionName is null throws ArgumentNullException here.
            if (!Items.ContainsKey(Base.FunctionName))
            {
                Items.Add(Base.FunctionName, Base);
            }
             return Base;
        }
        return null;
    }

    public Function Add(FunctionType FuncType, String FuncName, BaseOnFunction FuncRun, String[] FuncParam, String FuncHint = "")
    {
        // This shortcut always registers with the Platform source and an empty value, so a
        // duplicate name is silently ignored.
        return Add(FunctionSource.Platform, FuncType, FuncName, "", FuncRun, FuncParam, FuncHint);
    }

    /// <summary>
    /// The first registration of a name wins. A duplicate returns the stored function; only
    /// duplicates from a non-Platform source are logged, so Platform re-registration stays silent.
    /// </summary>
    public Function Add(FunctionSource FuncSource, FunctionType FuncType, String FuncName, String FuncValue, BaseOnFunction FuncRun, String[] FuncParam, String FuncHint)
    {
        if (!Items.ContainsKey(FuncName))
        {
            // FunctionCode is always stored as an empty string on this path.
            Function Func = new Function(FuncSource, FuncType, FuncName, FuncValue, FuncRun, FuncParam, FuncHint, "");
            Items.Add(FuncName, Func);
            return Func;
        }
        else
        {
            Function Func = this[FuncName];
            if (FuncSource != FunctionSource.Platform)
            {
                // A throwaway user and run option are created only to write the log entry, and
                // both are disposed right after it.
                using (AdvUser OnlyRead = new())
                {
                    using (RunOption Option = new("Function", ActType.Manager))
                    {
                        Application.Savelog(OnlyRead, Option, LogType.Error, ResultType.Failed, Application.Title(Titles.Function),"Duplicate Function" , Application.Title(Titles.Function) + ":" + FuncName);
                    }
                }
            }
            return Func;
        }
    }

    public Function AddWhile(String FuncName, BaseOnWhile BaseWhile, String[] FuncParam, String FuncHint)
    {
        return AddWhile(FunctionSource.Platform , FuncName, "", BaseWhile, FuncParam, FuncHint);
    }
    /// <summary>
    /// Unlike Add, duplicates here are never logged; the stored function is returned as is.
    /// </summary>
    public Function AddWhile(FunctionSource FuncSource, String FuncName, String FuncValue, BaseOnWhile BaseWhile, String[] FuncParam, String FuncHint)
    {
        Function Func;
        if (!Items.ContainsKey(FuncName))
        {
            // The loop-style constructor is used here, so FunctionType stays at its default of
            // String, whatever the caller registers.
            Func = new (FuncSource, FuncName, FuncValue, BaseWhile, FuncParam, FuncHint, "");
            Items.Add(FuncName, Func);
        }
        else
        {
            Func = this[FuncName];
        }
        return Func;
    }

    public IEnumerator<Function> GetEnumerator()
    {
        // After Dispose, Items is null and enumeration yields nothing. Count, the indexer, Add and
        // Remove throw at that point.
        if (Items != null && Items.Values != null)
            return this.Items.Values.GetEnumerator();
        else
            return Enumerable.Empty<Function>().GetEnumerator();
    }

    public void Remove(String funcName)
    {
        if (Items.ContainsKey(funcName))
        {
            Items.Remove(funcName);
        }
    }

    public void Clear()
    {
        Items.Clear();
    }

    public override String ToString()
    {
        StringBuilder sb = new();
        if (Items != null && Items.Count > 0)
        {
            foreach (String fname in this.Items.Keys)
            {
                // Keys come out in sorted order, each followed by the separator. For keys "abs"
                // and "Len" the result is "abs | Len | ", with a trailing separator.
                sb.Append(fname + " | ");
            }
        }
        return sb.ToString();
    }

    /// <summary>
    /// Functions only in this list are reported as Extra, those only in Other as Deficit; names in
    /// both are compared field by field.
    /// </summary>
    public AdvCompare Equals(FunctionList Other)
    {
        AdvCompare Result = new AdvCompare();
        foreach (Function I in Items.Values)
        {
            // The lookup uses Other's indexer, so names are matched without regard to case.
            Function Temp = Other[I.FunctionName];
            if (Temp != null)
            {
                Result.Append(new AdvCompare(I, Temp));
            }
            else
            {
                Result.Extra(new AdvCompareItem(I.FunctionName, I, null));
            }
        }
        // Other.Items is private but reachable because Other is the same class. A null Other
        // throws at the first loop.
        foreach (Function I in Other.Items.Values)
        {
            if (this[I.FunctionName] == null)
            {
                // Deficit entries are built like Extra entries: the function from Other, with null
                // as the second side.
                Result.Deficit(new AdvCompareItem(I.FunctionName, I, null));
            }
        }
        return Result;
    }

    protected override void Dispose(Boolean disposing)
    {
        if (!this.disposed)
        {
            if (disposing)
            {
                if (this.Items != null)
                {
                    this.Items.Clear();
                }
                // Items is set to null only when disposing is true. Finalizer-style calls leave
                // the dictionary in place.
                this.Items = null;
            }
            disposed = true;
        }
        base.Dispose(true);
    }
}
