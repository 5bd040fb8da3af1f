// Stand-in for Microsoft SQL Server (not the real server): one client connection. It holds the
// SQLite connection to its current database, its variables, #temp tables and SET options, runs
// batches and RPC calls under the database's lock, executes translated statements on SQLite and
// turns their rows into result sets with SQL Server types, and maps failures to SQL Server errors.
using System.Globalization;
using Microsoft.Data.Sqlite;
using Microsoft.SqlServer.TransactSql.ScriptDom;
using CatalogDb = SqlServerStandIn.Engine.Database;

namespace SqlServerStandIn.Engine;

/// <summary>
/// Session state lives across calls, but every batch or RPC runs through Locked: it starts a fresh
/// output list, takes the current database's gate, reloads that database's catalog, runs the body,
/// turns a thrown SqlError into an error message, then writes back a changed rowversion counter
/// before releasing the gate. A USE inside a batch goes through SwitchTo, which saves the counter,
/// swaps gates and reconnects while still inside Locked. All SQLite calls pass through Guard. An
/// error raised inside the _put conversion function is parked in PendingError and rethrown in place
/// of the SqliteException that SQLite reports for it.
/// </summary>
public sealed class Variable
{
    public string Name;
    public ColumnInfo Type;
    /// <summary>The value in storage form (see Types.ToStorage).</summary>
    public object Value;
    /// <summary>A table variable's temp table.</summary>
    public DbObject Table;
}

/// <summary>The variables of a batch or of one procedure or function call.</summary>
public sealed class Frame
{
    public readonly Dictionary<string, Variable> Vars = new Dictionary<string, Variable>(StringComparer.OrdinalIgnoreCase);
    public readonly List<DbObject> Tables = new List<DbObject>();
    public string Procedure = "";
    public object ReturnValue;
    /// <summary>The text the statements come from (a CREATE keeps it verbatim).</summary>
    public string Text = "";
}

public sealed partial class Session : ISession
{
    public readonly SqliteEngine Engine;
    public readonly string UserName;
    readonly string LoginDatabase;
    public Database Db;
    public SqliteConnection Conn;
    List<EngineOutput> Out = new List<EngineOutput>();
    Frame Frame = new Frame();
    object HeldGate;
    public bool NoCount;
    public long? LastIdentity;
    public long RowCount;
    int LastError;
    public SqlError PendingError, CaughtError;
    readonly Dictionary<string, DbObject> TempTables = new Dictionary<string, DbObject>(StringComparer.OrdinalIgnoreCase);
    readonly Dictionary<string, string> Attached = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
    int TempCounter;
    bool DbtsDirty;

    public Session(SqliteEngine Engine, Database Db, string UserName)
    {
        this.Engine = Engine;
        this.UserName = UserName;
        LoginDatabase = Db.Name;
        Connect(Db);
    }

    public string Database => Db.Name;

    void Connect(Database NewDb)
    {
        Conn?.Dispose();
        TempTables.Clear();
        Attached.Clear();
        Db = NewDb;
        Conn = SqliteEngine.Open(Db);
        Functions.Register(Conn, this);
        Conn.CreateFunction<object>("_rv", A =>
        {
            Db.Dbts++;
            DbtsDirty = true;
            byte[] B = BitConverter.GetBytes(Db.Dbts);
            Array.Reverse(B);
            return B;
        }, false);
        Conn.CreateFunction<object>("_put", A =>
        {
            try { return Put(A[0] is DBNull ? null : A[0], (string)A[1], A[2] is DBNull ? null : (string)A[2], (string)A[3]); }
            catch (SqlError E) { PendingError = E; throw; }
        }, true);
        CatalogDb.CreateViews(Conn);
        lock (Db.Gate) Db.Load(Conn);
    }

    public void Dispose()
    {
        Conn?.Dispose();
        Conn = null;
    }

    public void Reset()
    {
        NoCount = false;
        LastIdentity = null;
        if (!string.Equals(Db.Name, LoginDatabase, StringComparison.OrdinalIgnoreCase)) Connect(Engine.Get(LoginDatabase, true));
        else
        {
            foreach (DbObject T in TempTables.Values) Exec("DROP TABLE IF EXISTS " + T.SqlName);
            TempTables.Clear();
        }
    }

    // ===================== entry points =====================

    public IEnumerable<EngineOutput> ExecuteBatch(string Sql, IReadOnlyList<Parameter> Parameters) => Locked(() =>
    {
        var F = new Frame { Text = Sql };
        foreach (Parameter P in Parameters ?? Array.Empty<Parameter>())
        {
            // Dates and guids take their type's stored form, so they compare with the stored values.
            object Value = Types.ToStorage(P.Value);
            if (P.Type != null && (Types.IsDate(P.Type.Type) || P.Type.Type == SqlType.UniqueIdentifier)) Value = Types.Convert(Value, P.Type, null, true);
            F.Vars[At(P.Name)] = new Variable { Name = At(P.Name), Type = P.Type ?? Types.OfValue(Value), Value = Value };
        }
        RunText(Sql, F);
    });

    public IEnumerable<EngineOutput> ExecuteProcedure(string Name, IReadOnlyList<Parameter> Parameters) => Locked(() =>
    {
        var Args = (Parameters ?? Array.Empty<Parameter>()).Select(P => new Arg
        {
            Name = string.IsNullOrEmpty(P.Name) ? null : At(P.Name), Value = Types.ToStorage(P.Value), Type = P.Type, IsDefault = P.IsDefault
        }).ToList();
        int Status = RunProcedure(ParseName(Name), Args, true);
        Out.Add(new ReturnStatus { Value = Status });
    });

    List<EngineOutput> Locked(Action Body)
    {
        Out = new List<EngineOutput>();
        HeldGate = Db.Gate;
        Monitor.Enter(HeldGate);
        try
        {
            Db.Load(Conn);
            Body();
        }
        catch (SqlError E) { Error(E); }
        finally
        {
            SaveDbts();
            Monitor.Exit(HeldGate);
            HeldGate = null;
        }
        return Out;
    }

    /// <summary>USE: the session moves to another database (and its lock).</summary>
    void SwitchTo(Database NewDb)
    {
        string Old = Db.Name;
        SaveDbts();
        Monitor.Exit(HeldGate);
        HeldGate = NewDb.Gate;
        Monitor.Enter(HeldGate);
        Connect(NewDb);
        Db.Load(Conn);
        Out.Add(new DatabaseChanged { OldName = Old, NewName = Db.Name });
        Out.Add(new Message { Number = 5701, Class = 0, Text = "Changed database context to '" + Db.Name + "'." });
    }

    void Error(SqlError E)
    {
        LastError = E.Number;
        Out.Add(new Message { Number = E.Number, Class = E.Class, Text = E.Message, Procedure = E.Procedure, Line = Math.Max(E.Line, 1) });
    }

    public void Info(string Text, int Number = 0) => Out.Add(new Message { Number = Number, Class = 0, Text = Text });

    static string At(string Name) => Name.StartsWith('@') ? Name : "@" + Name;

    /// <summary>A name as sent in an RPC or EXEC: [s].[n], s.n or n.</summary>
    public static List<string> ParseName(string Text)
    {
        var Parts = new List<string>();
        var Sb = new System.Text.StringBuilder();
        bool InBracket = false, InQuote = false;
        foreach (char C in Text.Trim())
        {
            if (C == '[' && !InBracket && !InQuote) InBracket = true;
            else if (C == ']' && InBracket) InBracket = false;
            else if (C == '"' && !InBracket) InQuote = !InQuote;
            else if (C == '.' && !InBracket && !InQuote) { Parts.Add(Sb.ToString()); Sb.Clear(); }
            else Sb.Append(C);
        }
        Parts.Add(Sb.ToString());
        return Parts;
    }

    void SaveDbts()
    {
        if (!DbtsDirty || Conn == null) return;
        DbtsDirty = false;
        Exec("UPDATE main.__dbts SET v=" + Db.Dbts);
    }

    // ===================== running SQLite =====================

    public int Exec(string Sql, params SqliteParameter[] Args)
    {
        using var Cmd = Conn.CreateCommand();
        Cmd.CommandText = Sql;
        Cmd.Parameters.AddRange(Args);
        return Guard(() => Cmd.ExecuteNonQuery());
    }

    public object ScalarSql(string Sql)
    {
        using var Cmd = Conn.CreateCommand();
        Cmd.CommandText = Sql;
        return Guard(() => Cmd.ExecuteScalar());
    }

    /// <summary>Runs SQLite work, turning its failures into the SQL Server errors they stand for.</summary>
    public T Guard<T>(Func<T> Body)
    {
        PendingError = null;
        try { return Body(); }
        catch (SqliteException E)
        {
            if (PendingError != null) { var P = PendingError; PendingError = null; throw P; }
            throw Map(E);
        }
        catch (SqlError) { throw; }
        catch (Exception E) when (E.InnerException is SqlError Inner) { throw Inner; }
        catch (Exception) when (PendingError != null) { var P = PendingError; PendingError = null; throw P; }
    }

    SqlError Map(SqliteException E)
    {
        string M = E.Message;
        int I = M.IndexOf("UNIQUE constraint failed: ", StringComparison.Ordinal);
        if (I >= 0)
        {
            var Cols = M[(I + 26)..].Split(',').Select(P => P.Trim().TrimEnd('.', '\'')).ToList();
            string Table = Cols[0][..Cols[0].LastIndexOf('.')];
            var ColNames = Cols.Select(P => P[(P.LastIndexOf('.') + 1)..]).ToList();
            DbObject T = Db.Objects.FirstOrDefault(O => string.Equals(O.Schema + "." + O.Name, Table, StringComparison.OrdinalIgnoreCase));
            IndexDef Ix = T?.Indexes.FirstOrDefault(X => X.Columns.SequenceEqual(ColNames, StringComparer.OrdinalIgnoreCase))
                ?? (T?.Identity is ColumnInfo Id && ColNames.Count == 1 && string.Equals(ColNames[0], Id.Name, StringComparison.OrdinalIgnoreCase) ? T.Indexes.FirstOrDefault(X => X.Primary) : null);
            // A non-primary index is reported as a UNIQUE KEY violation (2627) here only when it
            // is nonclustered and its name starts with UQ. SQL Server gives 2627 for any index
            // that backs a PRIMARY KEY or UNIQUE constraint, whatever its name or clustering, and
            // 2601 only for a plain unique index.
            if (Ix != null && (Ix.Primary || !Ix.Clustered && Ix.Name.StartsWith("UQ", StringComparison.OrdinalIgnoreCase)))
                return new SqlError(2627, "Violation of " + (Ix.Primary ? "PRIMARY KEY" : "UNIQUE KEY") + " constraint '" + Ix.Name + "'. Cannot insert duplicate key in object '" + Table + "'.", 14);
            return new SqlError(2601, "Cannot insert duplicate key row in object '" + Table + "' with unique index '" + (Ix?.Name ?? "") + "'.", 14);
        }
        I = M.IndexOf("NOT NULL constraint failed: ", StringComparison.Ordinal);
        if (I >= 0)
        {
            string Full = M[(I + 28)..].Trim().TrimEnd('.', '\'');
            int Dot = Full.LastIndexOf('.');
            // This text always ends with "INSERT fails." SQL Server ends it with "UPDATE fails."
            // when the NULL comes from an UPDATE.
            return new SqlError(515, "Cannot insert the value NULL into column '" + Full[(Dot + 1)..] + "', table '" + Db.Name + "." + Full[..Dot] + "'; column does not allow nulls. INSERT fails.");
        }
        I = M.IndexOf("no such table: ", StringComparison.Ordinal);
        if (I >= 0) return new SqlError(208, "Invalid object name '" + M[(I + 15)..].Trim().TrimEnd('.', '\'') + "'.");
        I = M.IndexOf("no such column: ", StringComparison.Ordinal);
        if (I >= 0) return new SqlError(207, "Invalid column name '" + M[(I + 16)..].Trim().TrimEnd('.', '\'') + "'.");
        return new SqlError(50000, "The stand-in SQL Server could not run this on SQLite: " + M.Replace("SQLite Error " + E.SqliteErrorCode + ": ", ""));
    }

    /// <summary>Runs a translated query; its rows come back with the types of Cols (unknown types from the values).</summary>
    public ResultSet Query(Compiled C)
    {
        using var Cmd = Conn.CreateCommand();
        Cmd.CommandText = C.Sql;
        Cmd.Parameters.AddRange(C.Args);
        var Rs = new ResultSet();
        var Raw = new List<object[]>();
        List<string> Names = null;
        Guard(() =>
        {
            using var R = Cmd.ExecuteReader();
            Names = Enumerable.Range(0, R.FieldCount).Select(R.GetName).ToList();
            while (R.Read())
            {
                var Row = new object[R.FieldCount];
                for (int I = 0; I < Row.Length; I++) Row[I] = R.IsDBNull(I) ? null : R.GetValue(I);
                Raw.Add(Row);
            }
            return 0;
        });
        var Cols = C.Columns != null && C.Columns.Count == Names.Count ? C.Columns : Names.Select(N => (ColumnInfo)null).ToList();
        for (int I = 0; I < Names.Count; I++)
        {
            ColumnInfo Col = Cols[I];
            if (Col == null || (int)Col.Type == -1)
            {
                var Values = Raw.Select(R => R[I]).Where(V => V != null).ToList();
                ColumnInfo Guess = Values.Count == 0 ? Types.Make(SqlType.Int)
                    : Values.All(V => V is long L && L is >= int.MinValue and <= int.MaxValue) ? Types.Make(SqlType.Int)
                    : Values.All(V => V is long) ? Types.Make(SqlType.BigInt)
                    : Values.All(V => V is long or double) ? Types.Make(SqlType.Float)
                    : Values.All(V => V is byte[]) ? Types.Make(SqlType.VarBinary, -1) : Types.Make(SqlType.NVarChar, -1);
                Col = Types.Copy(Guess, Col?.Name ?? (Names[I].StartsWith("_c") ? "" : Names[I]));
            }
            else Col = Types.Copy(Col);
            Rs.Columns.Add(Col);
        }
        foreach (object[] Row in Raw)
            for (int I = 0; I < Row.Length; I++)
            {
                try { Row[I] = Types.ToClr(Row[I], Rs.Columns[I]); }
                catch (SqlError) { Rs.Columns[I] = Types.Copy(Types.Make(SqlType.NVarChar, -1), Rs.Columns[I].Name); return Requery(Rs, Raw); }
            }
        Rs.Rows = Raw;
        return Rs;
    }

    static ResultSet Requery(ResultSet Rs, List<object[]> Raw)
    {
        // A value that does not fit the inferred type: that column goes out as text.
        foreach (object[] Row in Raw)
            for (int I = 0; I < Row.Length; I++)
                if (Rs.Columns[I].Type == SqlType.NVarChar && Row[I] != null && Row[I] is not string)
                    Row[I] = Convert.ToString(Row[I] is byte[] B ? "0x" + Convert.ToHexString(B) : Row[I], CultureInfo.InvariantCulture);
        Rs.Rows = Raw;
        return Rs;
    }

    public int NonQuery(Compiled C)
    {
        using var Cmd = Conn.CreateCommand();
        Cmd.CommandText = C.Sql;
        Cmd.Parameters.AddRange(C.Args);
        int N = Guard(() => Cmd.ExecuteNonQuery());
        if (C.InsertTarget?.Identity != null && N > 0) LastIdentity = (long)ScalarSql("SELECT last_insert_rowid()");
        return N;
    }

    /// <summary>A value assigned to a column: converted as SQL Server converts, too long text refused.</summary>
    object Put(object V, string To, string From, string Column)
    {
        ColumnInfo T = TypeOf(To), F = TypeOf(From);
        if (V == null) return null;
        if (V is string S && T.Length > 0 && (T.Type is SqlType.VarChar or SqlType.NVarChar or SqlType.Char or SqlType.NChar) && S.Length > T.Length)
            throw new SqlError(2628, "String or binary data would be truncated in table '" + Db.Name + "." + Column[..Column.LastIndexOf('.')] + "', column '" + Column[(Column.LastIndexOf('.') + 1)..] + "'. Truncated value: '" + S[..T.Length] + "'.");
        if (V is byte[] B && T.Length > 0 && Types.IsBinary(T.Type) && T.Type != SqlType.Timestamp && B.Length > T.Length)
            throw new SqlError(2628, "String or binary data would be truncated in table '" + Db.Name + "." + Column[..Column.LastIndexOf('.')] + "', column '" + Column[(Column.LastIndexOf('.') + 1)..] + "'.");
        return Types.Convert(V, T, F);
    }

    static readonly Dictionary<string, ColumnInfo> PutTypes = new Dictionary<string, ColumnInfo>();

    static ColumnInfo TypeOf(string Name)
    {
        if (string.IsNullOrEmpty(Name)) return null;
        lock (PutTypes)
        {
            if (PutTypes.TryGetValue(Name, out var C)) return C;
            int P = Name.IndexOf('(');
            var Args = P < 0 ? new List<int>() : Name[(P + 1)..^1].Split(',').Select(A => A == "max" ? -1 : int.Parse(A, CultureInfo.InvariantCulture)).ToList();
            return PutTypes[Name] = Types.FromName(P < 0 ? Name : Name[..P], Args);
        }
    }

    // ===================== names =====================

    public Variable Var(string Name)
    {
        if (Frame.Vars.TryGetValue(Name, out Variable V)) return V;
        throw new SqlError(137, "Must declare the scalar variable \"" + Name + "\".");
    }

    public DbObject TableVariable(string Name)
    {
        if (Frame.Vars.TryGetValue(Name, out Variable V) && V.Table != null) return V.Table;
        throw new SqlError(1087, "Must declare the table variable \"" + Name + "\".");
    }

    public (object, ColumnInfo) Global(string Name) => Name.ToUpperInvariant() switch
    {
        "@@IDENTITY" => (LastIdentity, Types.Make(SqlType.Numeric, 0, 38, 0)),
        "@@ROWCOUNT" => (RowCount, Types.Make(SqlType.Int)),
        "@@ERROR" => ((long)LastError, Types.Make(SqlType.Int)),
        "@@SERVERNAME" => (Engine.ServerName, Types.Make(SqlType.NVarChar, 128)),
        "@@SERVICENAME" => ("MSSQLSERVER", Types.Make(SqlType.NVarChar, 128)),
        "@@VERSION" => (SqliteEngine.Version, Types.Make(SqlType.NVarChar, 300)),
        "@@SPID" => ((long)(GetHashCode() % 30000 + 51), Types.Make(SqlType.SmallInt)),
        "@@TRANCOUNT" => (0L, Types.Make(SqlType.Int)),
        "@@FETCH_STATUS" => (-1L, Types.Make(SqlType.Int)),
        "@@LANGUAGE" => ("us_english", Types.Make(SqlType.NVarChar, 128)),
        "@@DATEFIRST" => (7L, Types.Make(SqlType.TinyInt)),
        "@@MAX_PRECISION" => (38L, Types.Make(SqlType.TinyInt)),
        "@@LOCK_TIMEOUT" => (-1L, Types.Make(SqlType.Int)),
        "@@NESTLEVEL" => (0L, Types.Make(SqlType.Int)),
        "@@OPTIONS" => (5496L, Types.Make(SqlType.Int)),
        "@@DBTS" => (BitConverter.GetBytes(Db.Dbts).Reverse().ToArray(), Types.Make(SqlType.VarBinary, 8)),
        _ => throw new SqlError(137, "Must declare the scalar variable \"" + Name + "\".")
    };

    static readonly HashSet<string> CatalogSchemas = new HashSet<string>(StringComparer.OrdinalIgnoreCase) { "sys", "INFORMATION_SCHEMA" };

    /// <summary>A table or view by its parts: #temp, a catalog view, another database's object, or this database's.</summary>
    public DbObject ResolveObject(string DbName, string Schema, string Name, bool Throw)
    {
        string Display = string.Join(".", new[] { DbName, Schema, Name }.Where(P => P != null));
        if (Name.StartsWith('#'))
            return TempTables.TryGetValue(Name, out DbObject T) ? T : Throw ? throw new SqlError(208, "Invalid object name '" + Name + "'.") : null;
        bool SysObjects = string.Equals(Name, "sysobjects", StringComparison.OrdinalIgnoreCase) && (Schema == null || CatalogSchemas.Contains(Schema) || string.Equals(Schema, "dbo", StringComparison.OrdinalIgnoreCase));
        if (Schema != null && CatalogSchemas.Contains(Schema) || SysObjects)
        {
            string Key = (SysObjects ? "sys" : Schema) + "." + Name;
            var Cols = Catalog(Key);
            if (Cols == null) return Throw ? throw new SqlError(208, "Invalid object name '" + Display + "'.") : null;
            if (Key.EndsWith("databases", StringComparison.OrdinalIgnoreCase) || Key.EndsWith("master_files", StringComparison.OrdinalIgnoreCase))
                Engine.FillDatabaseViews(Conn);
            var View = CatalogDb.Views.First(V => string.Equals(V.Name, Key, StringComparison.OrdinalIgnoreCase));
            return new DbObject { Schema = View.Name[..View.Name.IndexOf('.')], Name = View.Name[(View.Name.IndexOf('.') + 1)..], Type = "V", Columns = Cols, SqlNameOverride = "temp." + DbObject.Q(View.Name) };
        }
        if (DbName != null && !string.Equals(DbName, Db.Name, StringComparison.OrdinalIgnoreCase))
        {
            Database Other = Engine.Get(DbName, false);
            if (!Attached.TryGetValue(Other.Name, out string Alias))
            {
                Alias = "db_" + Attached.Count;
                Exec("ATTACH DATABASE @p AS " + Alias, new SqliteParameter("@p", Other.Path));
                Attached[Other.Name] = Alias;
            }
            if (Other != Db) lock (Other.Gate) using (var C = SqliteEngine.Open(Other)) Other.Load(C);
            DbObject O = Other.Find(Schema, Name, X => X.Type is "U" or "V") ?? (Throw ? throw new SqlError(208, "Invalid object name '" + Display + "'.") : null);
            if (O == null) return null;
            return new DbObject { Id = O.Id, Schema = O.Schema, Name = O.Name, Type = O.Type, Columns = O.Columns, Indexes = O.Indexes, Defaults = O.Defaults, SqlNameOverride = Alias + "." + O.SqlName };
        }
        return Db.Find(Schema, Name, X => X.Type is "U" or "V") ?? (Throw ? throw new SqlError(208, "Invalid object name '" + Display + "'.") : null);
    }

    static List<ColumnInfo> Catalog(string Key) => CatalogDb.ViewColumns(Key);

    /// <summary>An object by a name as OBJECT_ID reads it ('s.n', '[s].[n]', 'n', 'db..n').</summary>
    public DbObject FindObjectByText(string Text, string Type)
    {
        if (Text == null) return null;
        var P = ParseName(Text);
        string Name = P[^1], Schema = P.Count > 1 && P[^2] != "" ? P[^2] : null;
        if (Name.StartsWith('#')) return TempTables.TryGetValue(Name, out var T) ? T : null;
        if (P.Count > 2 && P[^3] != "" && !string.Equals(P[^3], Db.Name, StringComparison.OrdinalIgnoreCase))
        {
            if (!Engine.Exists(P[^3])) return null;
            Database Other = Engine.Get(P[^3], false);
            if (Other != Db) lock (Other.Gate) using (var C = SqliteEngine.Open(Other)) Other.Load(C);
            return Other.Find(Schema, Name, O => Type == null || string.Equals(O.Type, Type.Trim(), StringComparison.OrdinalIgnoreCase));
        }
        return Db.Find(Schema, Name, O => O.Type is not ("PK" or "UQ") || Type != null)
            is DbObject Found && (Type == null || string.Equals(Found.Type, Type.Trim(), StringComparison.OrdinalIgnoreCase)) ? Found : null;
    }

    public object IdentCurrent(string Table)
    {
        DbObject O = FindObjectByText(Table, null);
        if (O?.Identity == null) return null;
        object V = ScalarSql("SELECT seq FROM sqlite_sequence WHERE name = " + Translator.Str(O.Schema + "." + O.Name));
        // A table with an identity column but no sqlite_sequence row gives 1 here, whatever the
        // column's seed. SQL Server's IDENT_CURRENT gives the seed value for a table that has
        // never had a row inserted.
        return V ?? 1L;
    }
}
