// Stand-in for Microsoft SQL Server (not the real server): the contract between the TDS listener
// (Tds/) and the engine that runs T-SQL on SQLite (Engine/). The listener decodes what the client
// sends into these calls and encodes what comes back as TDS tokens.
namespace SqlServerStandIn.Engine;

/// <summary>The SQL Server types that cross the wire, in columns and in RPC parameters.</summary>
public enum SqlType
{
    Bit, TinyInt, SmallInt, Int, BigInt, Decimal, Numeric, Money, SmallMoney, Float, Real,
    DateTime, SmallDateTime, Date, Time, DateTime2, DateTimeOffset, UniqueIdentifier,
    Char, VarChar, Text, NChar, NVarChar, NText, Binary, VarBinary, Image, Timestamp, Xml, SqlVariant
}

/// <summary>A column of a result set, or the declared type of a parameter.</summary>
public sealed class ColumnInfo
{
    public string Name = "";
    public SqlType Type = SqlType.NVarChar;
    /// <summary>Length in characters (N types) or bytes; -1 for max.</summary>
    public int Length = -1;
    public byte Precision;
    public byte Scale;
    public bool Nullable = true;
    public bool IsIdentity;
}

/// <summary>
/// A value of a row or a parameter, as a CLR value: null for NULL, bool (bit), byte, short, int,
/// long, decimal, double, float, DateTime, DateTimeOffset, TimeSpan (time), Guid, string, byte[].
/// </summary>
public sealed class Parameter
{
    /// <summary>Name as sent, with or without the leading @; empty for a positional argument.</summary>
    public string Name = "";
    public ColumnInfo Type = new ColumnInfo();
    public object Value;
    /// <summary>The RPC status flag fDefaultValue: use the procedure's default.</summary>
    public bool IsDefault;
}

/// <summary>What a batch or a call gives back, in order.</summary>
public abstract class EngineOutput { }

public sealed class ResultSet : EngineOutput
{
    public List<ColumnInfo> Columns = new List<ColumnInfo>();
    public List<object[]> Rows = new List<object[]>();
}

/// <summary>A statement that touched rows (INSERT, UPDATE, DELETE, SELECT INTO): DONE with its count.</summary>
public sealed class RowCount : EngineOutput
{
    public long Count;
}

/// <summary>An error (class 11-16 for the user's errors) or, with Class up to 10, an informational message.</summary>
public sealed class Message : EngineOutput
{
    public int Number;
    public byte State = 1;
    public byte Class = 16;
    public string Text = "";
    public string Procedure = "";
    public int Line = 1;
    public bool IsError => Class > 10;
}

/// <summary>USE, or the log-in's database: an ENVCHANGE of the database.</summary>
public sealed class DatabaseChanged : EngineOutput
{
    public string OldName = "";
    public string NewName = "";
}

/// <summary>The RETURN value of a procedure called by RPC.</summary>
public sealed class ReturnStatus : EngineOutput
{
    public int Value;
}

/// <summary>The engine: one per data folder, shared by all connections.</summary>
public interface IEngine
{
    /// <summary>A session for a log-in; the database is created empty when it does not exist yet.</summary>
    ISession OpenSession(string Database, string UserName);
}

/// <summary>One connection's state: its current database and whatever a batch leaves behind.</summary>
public interface ISession : IDisposable
{
    string Database { get; }

    /// <summary>A SQL batch, or sp_executesql's statement with its parameters (names with @).</summary>
    IEnumerable<EngineOutput> ExecuteBatch(string Sql, IReadOnlyList<Parameter> Parameters);

    /// <summary>An RPC call of a stored procedure (or a system procedure such as sp_rename) by name.</summary>
    IEnumerable<EngineOutput> ExecuteProcedure(string Name, IReadOnlyList<Parameter> Parameters);

    /// <summary>The RESETCONNECTION bit of a pooled connection: back to the log-in's state.</summary>
    void Reset();
}
