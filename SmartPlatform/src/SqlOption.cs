using System;
using System.Collections.Generic;

/// <summary>
/// Settings of one run of SQL through AdvQuery: which source it is for, the command time limit,
/// the row cap, whether the run is logged, which program's database it targets, and the values
/// that the SQL text names as parameters (@p0, @p1, ...; filled by AdvSql).
/// </summary>
public class SqlOption : Disposable
{
    /// <summary>
    /// Command time limit in seconds when none is given (the SqlCommand default).
    /// </summary>
    public const int DefaultTimeOut = 30;

    public SqlSource SqlSource { get; set; }

    private int _TimeOut = DefaultTimeOut;

    /// <summary>
    /// Seconds the command may run. A negative value means no limit, which SqlCommand takes as 0.
    /// </summary>
    public int TimeOut
    {
        get
        {
            return _TimeOut < 0 ? 0 : _TimeOut;
        }
        set
        {
            _TimeOut = value;
        }
    }

    /// <summary>
    /// Row cap of each result table: 0 takes the application's MaxDataCount, -1 means no cap.
    /// </summary>
    public int MaxCount { get; set; }

    public LogMode LogMode { get; set; }

    /// <summary>
    /// When true, inserts, updates and deletes that succeed are written to the data log.
    /// </summary>
    public bool LogSave { get; set; } = true;

    /// <summary>
    /// The program whose database is used; 0 is the platform's own.
    /// </summary>
    public int ProgramId { get; set; }

    /// <summary>
    /// Values of the parameters that the SQL text names, by name (with the leading @).
    /// </summary>
    public Dictionary<string, object> Parameters { get; } = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);

    public SqlOption()
    {
    }

    /// <summary>
    /// MaxCount caps the rows of each table (0 the application's MaxDataCount, -1 no cap); TimeOut
    /// is in seconds (negative: no limit).
    /// </summary>
    public SqlOption(SqlSource SqlSource, int MaxCount = 0, int TimeOut = DefaultTimeOut)
    {
        this.SqlSource = SqlSource;
        this.MaxCount = MaxCount;
        this.TimeOut = TimeOut;
    }

    /// <summary>
    /// Keeps Value under a new parameter name and returns that name for the SQL text. A null
    /// value is sent as NULL; values that are not plain data are sent as their text.
    /// </summary>
    public string AddParameter(object Value)
    {
        string Name = "@p" + Parameters.Count.ToString();
        Parameters[Name] = ToParameterValue(Value);
        return Name;
    }

    /// <summary>
    /// Hands the kept parameters to Command, replacing any of the same name.
    /// </summary>
    public void SetParameters(Microsoft.Data.SqlClient.SqlCommand Command)
    {
        if (Command == null)
        {
            return;
        }
        foreach (KeyValuePair<string, object> Item in Parameters)
        {
            if (Command.Parameters.Contains(Item.Key))
            {
                Command.Parameters.RemoveAt(Item.Key);
            }
            Command.Parameters.AddWithValue(Item.Key, Item.Value);
        }
    }

    private static object ToParameterValue(object Value)
    {
        if (Value == null || Value is DBNull)
        {
            return DBNull.Value;
        }
        if (Value is Enum)
        {
            return Convert.ToInt64(Value);
        }
        if (Value is string || Value is bool || Value is DateTime || Value is DateTimeOffset || Value is TimeSpan
            || Value is Guid || Value is byte[] || Value is decimal || Value is double || Value is float
            || Value is long || Value is int || Value is short || Value is byte)
        {
            return Value;
        }
        return Value.ToString() ?? "";
    }

    protected override void Dispose(bool disposing)
    {
        if (!disposed)
        {
            if (disposing)
            {
                Parameters.Clear();
            }
            disposed = true;
        }
        base.Dispose(disposing);
    }
}
