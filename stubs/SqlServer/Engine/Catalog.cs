// Stand-in for Microsoft SQL Server (not the real server): the catalog of one database. SQL
// Server's objects (schemas, tables with their column types, views, procedures and functions with
// their text kept verbatim, primary keys and indexes, parameters) live in tables of the database's
// SQLite file (__schemas, __objects, __columns, __indexes, __index_columns, __parameters); the
// sys.* and INFORMATION_SCHEMA views are SQLite views over them, made on each connection.
using System.Globalization;
using Microsoft.Data.Sqlite;

namespace SqlServerStandIn.Engine;

public sealed class IndexDef
{
    public string Name;
    public bool Primary, Unique, Clustered;
    public List<string> Columns = new List<string>();
}

/// <summary>A schema-scoped object: U table, V view, P procedure, FN/IF/TF function, PK/UQ constraint.</summary>
public sealed class DbObject
{
    public long Id;
    public int SchemaId;
    public string Schema = "dbo", Name = "", Type = "U", Definition;
    public long ParentId;
    public DateTime Created = DateTime.Now, Modified = DateTime.Now;
    public List<ColumnInfo> Columns = new List<ColumnInfo>();
    public Dictionary<string, string> Defaults = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
    public Dictionary<string, string> DefaultNames = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
    public List<IndexDef> Indexes = new List<IndexDef>();
    /// <summary>The parsed procedure or function, kept while the definition stays the same.</summary>
    public object Parsed;

    /// <summary>The quoted SQLite name: the schema stays in the table name, "dbo.Users".</summary>
    public string SqlName => SqlNameOverride ?? Q(Schema + "." + Name);
    public string SqlNameOverride;
    public ColumnInfo Column(string Name) => Columns.FirstOrDefault(C => string.Equals(C.Name, Name, StringComparison.OrdinalIgnoreCase));
    public ColumnInfo Identity => Columns.FirstOrDefault(C => C.IsIdentity);
    public bool IsTable => Type == "U";

    public static string Q(string Name) => "\"" + Name.Replace("\"", "\"\"") + "\"";
}

public sealed class Database
{
    public readonly string Name, Path;
    /// <summary>Held while a batch runs on this database: one writer or reader at a time.</summary>
    public readonly object Gate = new object();
    public DateTime Created;
    /// <summary>The database-wide rowversion counter (@@DBTS).</summary>
    public long Dbts = -1;
    bool Loaded;
    readonly Dictionary<long, DbObject> ById = new Dictionary<long, DbObject>();
    readonly Dictionary<string, int> Schemas = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);
    readonly Dictionary<long, object> ParsedCache = new Dictionary<long, object>();

    public Database(string Name, string Path)
    {
        this.Name = Name;
        this.Path = Path;
        Created = File.Exists(Path) ? File.GetCreationTime(Path) : DateTime.Now;
    }

    public void Invalidate() => Loaded = false;

    /// <summary>
    /// Only four schemas are seeded here; a SQL Server database also has a schema for each fixed
    /// database role, such as db_owner, and sys.schemas in this stub never lists them.
    /// </summary>
    static readonly string[] Internal =
    {
        "CREATE TABLE IF NOT EXISTS __schemas(schema_id INTEGER PRIMARY KEY, name TEXT COLLATE NOCASE UNIQUE)",
        "INSERT OR IGNORE INTO __schemas VALUES (1,'dbo'),(2,'guest'),(3,'INFORMATION_SCHEMA'),(4,'sys')",
        "CREATE TABLE IF NOT EXISTS __objects(object_id INTEGER PRIMARY KEY AUTOINCREMENT, schema_id INTEGER, name TEXT COLLATE NOCASE, type TEXT, definition TEXT, parent_object_id INTEGER DEFAULT 0, create_date TEXT, modify_date TEXT)",
        "INSERT INTO sqlite_sequence(name, seq) SELECT '__objects', 1000000 WHERE NOT EXISTS (SELECT 1 FROM sqlite_sequence WHERE name='__objects')",
        "CREATE TABLE IF NOT EXISTS __columns(object_id INTEGER, column_id INTEGER, name TEXT COLLATE NOCASE, type_name TEXT, type_id INTEGER, max_length INTEGER, length INTEGER, precision INTEGER, scale INTEGER, is_nullable INTEGER, is_identity INTEGER, default_definition TEXT, default_name TEXT)",
        "CREATE TABLE IF NOT EXISTS __indexes(object_id INTEGER, index_id INTEGER, name TEXT COLLATE NOCASE, type INTEGER, type_desc TEXT, is_unique INTEGER, is_primary_key INTEGER, is_unique_constraint INTEGER)",
        "CREATE TABLE IF NOT EXISTS __index_columns(object_id INTEGER, index_id INTEGER, key_ordinal INTEGER, column_name TEXT COLLATE NOCASE)",
        "CREATE TABLE IF NOT EXISTS __parameters(object_id INTEGER, parameter_id INTEGER, name TEXT, type_name TEXT, type_id INTEGER, max_length INTEGER, precision INTEGER, scale INTEGER, is_output INTEGER, has_default_value INTEGER, default_value TEXT)",
        "CREATE TABLE IF NOT EXISTS __dbts(v INTEGER)",
        "INSERT INTO __dbts SELECT 2000 WHERE NOT EXISTS (SELECT 1 FROM __dbts)",
        "CREATE TABLE IF NOT EXISTS __backups(backup_set_id INTEGER PRIMARY KEY, database_name TEXT COLLATE NOCASE, backup_start_date TEXT, backup_finish_date TEXT, backup_size REAL, physical_device_name TEXT)"
    };

    /// <summary>Creates the catalog tables in a new file; cheap on an existing one.</summary>
    public static void EnsureInternal(SqliteConnection Conn)
    {
        using var Cmd = Conn.CreateCommand();
        Cmd.CommandText = "SELECT count(*) FROM sqlite_master WHERE name='__backups'";
        if ((long)Cmd.ExecuteScalar() > 0) return;
        foreach (string Sql in Internal)
        {
            Cmd.CommandText = Sql;
            Cmd.ExecuteNonQuery();
        }
    }

    public void Load(SqliteConnection Conn)
    {
        if (Loaded) return;
        ById.Clear();
        Schemas.Clear();
        using var Cmd = Conn.CreateCommand();
        Cmd.CommandText = "SELECT schema_id, name FROM main.__schemas";
        using (var R = Cmd.ExecuteReader())
            while (R.Read()) Schemas[R.GetString(1)] = R.GetInt32(0);
        Dictionary<int, string> SchemaNames = Schemas.ToDictionary(P => P.Value, P => P.Key);
        Cmd.CommandText = "SELECT object_id, schema_id, name, type, definition, parent_object_id, create_date, modify_date FROM main.__objects";
        using (var R = Cmd.ExecuteReader())
            while (R.Read())
            {
                DbObject O = new DbObject
                {
                    Id = R.GetInt64(0), SchemaId = R.GetInt32(1), Name = R.GetString(2), Type = R.GetString(3),
                    Definition = R.IsDBNull(4) ? null : R.GetString(4), ParentId = R.IsDBNull(5) ? 0 : R.GetInt64(5),
                    Created = DateTime.Parse(R.GetString(6), CultureInfo.InvariantCulture),
                    Modified = DateTime.Parse(R.GetString(7), CultureInfo.InvariantCulture)
                };
                O.Schema = SchemaNames.TryGetValue(O.SchemaId, out string S) ? S : "dbo";
                if (ParsedCache.TryGetValue(O.Id, out object P) && P is Tuple<string, object> T && T.Item1 == O.Definition) O.Parsed = T.Item2;
                ById[O.Id] = O;
            }
        Cmd.CommandText = "SELECT object_id, name, type_name, length, precision, scale, is_nullable, is_identity, default_definition, default_name FROM main.__columns ORDER BY object_id, column_id";
        using (var R = Cmd.ExecuteReader())
            while (R.Read())
            {
                if (!ById.TryGetValue(R.GetInt64(0), out DbObject O)) continue;
                string TypeName = R.GetString(2);
                List<int> Args = TypeName is "decimal" or "numeric" ? new List<int> { R.GetInt32(4), R.GetInt32(5) }
                    : TypeName.EndsWith("char") || TypeName.EndsWith("binary") ? new List<int> { R.GetInt32(3) } : new List<int>();
                ColumnInfo C = Types.FromName(TypeName, Args);
                C.Name = R.GetString(1);
                C.Precision = (byte)R.GetInt32(4);
                C.Scale = (byte)R.GetInt32(5);
                C.Nullable = R.GetInt32(6) != 0;
                C.IsIdentity = R.GetInt32(7) != 0;
                O.Columns.Add(C);
                if (!R.IsDBNull(8)) O.Defaults[C.Name] = R.GetString(8);
                if (!R.IsDBNull(9)) O.DefaultNames[C.Name] = R.GetString(9);
            }
        Cmd.CommandText = "SELECT i.object_id, i.name, i.is_primary_key, i.is_unique, i.type, c.column_name FROM main.__indexes i LEFT JOIN main.__index_columns c ON c.object_id = i.object_id AND c.index_id = i.index_id ORDER BY i.object_id, i.index_id, c.key_ordinal";
        using (var R = Cmd.ExecuteReader())
            while (R.Read())
            {
                if (!ById.TryGetValue(R.GetInt64(0), out DbObject O) || R.IsDBNull(1)) continue;
                IndexDef I = O.Indexes.LastOrDefault();
                if (I == null || I.Name != R.GetString(1))
                    O.Indexes.Add(I = new IndexDef { Name = R.GetString(1), Primary = R.GetInt32(2) != 0, Unique = R.GetInt32(3) != 0, Clustered = R.GetInt32(4) == 1 });
                if (!R.IsDBNull(5)) I.Columns.Add(R.GetString(5));
            }
        Cmd.CommandText = "SELECT v FROM main.__dbts";
        Dbts = (long)Cmd.ExecuteScalar();
        Loaded = true;
    }

    public IEnumerable<DbObject> Objects => ById.Values;
    public DbObject ById_(long Id) => ById.TryGetValue(Id, out DbObject O) ? O : null;
    public int? SchemaId(string Name) => Name != null && Schemas.TryGetValue(Name, out int Id) ? Id : null;
    public string SchemaName(long Id) => Schemas.FirstOrDefault(P => P.Value == Id).Key;

    /// <summary>An object by schema and name; without a schema dbo comes first, then any other schema.</summary>
    public DbObject Find(string Schema, string Name, Func<DbObject, bool> Kind = null)
    {
        Kind ??= O => O.Type is not ("PK" or "UQ");
        IEnumerable<DbObject> Named = ById.Values.Where(O => string.Equals(O.Name, Name, StringComparison.OrdinalIgnoreCase) && Kind(O));
        if (!string.IsNullOrEmpty(Schema)) return Named.FirstOrDefault(O => string.Equals(O.Schema, Schema, StringComparison.OrdinalIgnoreCase));
        // Without a schema this falls back to any schema after dbo, so an unqualified name finds
        // an object that lives only in some other schema. SQL Server looks only in the caller's
        // default schema and then dbo, and otherwise reports an invalid object name.
        return Named.OrderBy(O => O.SchemaId == 1 ? 0 : 1).ThenBy(O => O.SchemaId).FirstOrDefault();
    }

    public void CacheParsed(DbObject O, object Parsed)
    {
        O.Parsed = Parsed;
        ParsedCache[O.Id] = Tuple.Create(O.Definition, Parsed);
    }

    // ----- writes (the caller invalidates) -----

    static void Run(SqliteConnection Conn, string Sql, params object[] Args)
    {
        using var Cmd = Conn.CreateCommand();
        Cmd.CommandText = Sql;
        for (int I = 0; I < Args.Length; I++) Cmd.Parameters.AddWithValue("@a" + I, Args[I] ?? DBNull.Value);
        Cmd.ExecuteNonQuery();
    }

    public static string Now => DateTime.Now.ToString(Types.DateTimeFormat, CultureInfo.InvariantCulture);

    public long AddObject(SqliteConnection Conn, DbObject O)
    {
        using var Cmd = Conn.CreateCommand();
        Cmd.CommandText = "INSERT INTO main.__objects(schema_id, name, type, definition, parent_object_id, create_date, modify_date) VALUES (@s, @n, @t, @d, @p, @c, @c); SELECT last_insert_rowid()";
        Cmd.Parameters.AddWithValue("@s", O.SchemaId);
        Cmd.Parameters.AddWithValue("@n", O.Name);
        Cmd.Parameters.AddWithValue("@t", O.Type);
        Cmd.Parameters.AddWithValue("@d", (object)O.Definition ?? DBNull.Value);
        Cmd.Parameters.AddWithValue("@p", O.ParentId);
        Cmd.Parameters.AddWithValue("@c", Now);
        O.Id = (long)Cmd.ExecuteScalar();
        Invalidate();
        return O.Id;
    }

    public void SetDefinition(SqliteConnection Conn, DbObject O, string Definition)
    {
        Run(Conn, "UPDATE main.__objects SET definition=@a0, modify_date=@a1 WHERE object_id=@a2", Definition, Now, O.Id);
        Invalidate();
    }

    public void Rename(SqliteConnection Conn, DbObject O, int SchemaId, string Name)
    {
        Run(Conn, "UPDATE main.__objects SET schema_id=@a0, name=@a1, modify_date=@a2 WHERE object_id=@a3", SchemaId, Name, Now, O.Id);
        Run(Conn, "UPDATE main.__objects SET schema_id=@a0 WHERE parent_object_id=@a1", SchemaId, O.Id);
        Invalidate();
    }

    public void DropObject(SqliteConnection Conn, DbObject O)
    {
        foreach (string T in new[] { "__objects", "__columns", "__indexes", "__index_columns", "__parameters" })
            Run(Conn, "DELETE FROM main." + T + " WHERE object_id=@a0", O.Id);
        Run(Conn, "DELETE FROM main.__objects WHERE parent_object_id=@a0", O.Id);
        Invalidate();
    }

    public int AddSchema(SqliteConnection Conn, string Name)
    {
        Run(Conn, "INSERT INTO main.__schemas(schema_id, name) SELECT max(max(schema_id) + 1, 5), @a0 FROM main.__schemas", Name);
        Invalidate();
        Load(Conn);
        return Schemas[Name];
    }

    public void DropSchema(SqliteConnection Conn, string Name)
    {
        Run(Conn, "DELETE FROM main.__schemas WHERE name=@a0", Name);
        Invalidate();
    }

    /// <summary>Writes a table's or view's columns and indexes (and its constraint objects) to the catalog.</summary>
    public void SaveColumns(SqliteConnection Conn, DbObject O)
    {
        foreach (string T in new[] { "__columns", "__indexes", "__index_columns" })
            Run(Conn, "DELETE FROM main." + T + " WHERE object_id=@a0", O.Id);
        int Id = 0;
        foreach (ColumnInfo C in O.Columns)
        {
            Run(Conn, "INSERT INTO main.__columns VALUES (@a0,@a1,@a2,@a3,@a4,@a5,@a6,@a7,@a8,@a9,@a10,@a11,@a12)", O.Id, ++Id, C.Name,
                Types.BaseName(C.Type), Types.TypeId(C.Type), Types.MaxLength(C), C.Length,
                Types.IsString(C.Type) || Types.IsBinary(C.Type) || C.Type == SqlType.UniqueIdentifier ? 0 : C.Precision,
                C.Scale, C.Nullable ? 1 : 0, C.IsIdentity ? 1 : 0,
                O.Defaults.TryGetValue(C.Name, out string D) ? D : null, O.DefaultNames.TryGetValue(C.Name, out string DN) ? DN : null);
        }
        if (O.IsTable)
        {
            int Next = 2;
            if (!O.Indexes.Any(I => I.Clustered))
                Run(Conn, "INSERT INTO main.__indexes VALUES (@a0, 0, NULL, 0, 'HEAP', 0, 0, 0)", O.Id);
            foreach (IndexDef I in O.Indexes)
            {
                int IndexId = I.Clustered ? 1 : Next++;
                Run(Conn, "INSERT INTO main.__indexes VALUES (@a0,@a1,@a2,@a3,@a4,@a5,@a6,@a7)", O.Id, IndexId, I.Name, I.Clustered ? 1 : 2,
                    I.Clustered ? "CLUSTERED" : "NONCLUSTERED", I.Unique || I.Primary ? 1 : 0, I.Primary ? 1 : 0, I.Unique && !I.Primary ? 1 : 0);
                for (int K = 0; K < I.Columns.Count; K++)
                    Run(Conn, "INSERT INTO main.__index_columns VALUES (@a0,@a1,@a2,@a3)", O.Id, IndexId, K + 1, I.Columns[K]);
            }
        }
        Run(Conn, "UPDATE main.__objects SET modify_date=@a0 WHERE object_id=@a1", Now, O.Id);
        Invalidate();
    }

    public void SaveParameters(SqliteConnection Conn, long ObjectId, IEnumerable<(string Name, ColumnInfo Type, bool Output, string Default)> Parameters)
    {
        Run(Conn, "DELETE FROM main.__parameters WHERE object_id=@a0", ObjectId);
        int Id = 0;
        foreach (var P in Parameters)
            Run(Conn, "INSERT INTO main.__parameters VALUES (@a0,@a1,@a2,@a3,@a4,@a5,@a6,@a7,@a8,@a9,@a10)", ObjectId, P.Name == "" ? 0 : ++Id, P.Name,
                Types.BaseName(P.Type.Type), Types.TypeId(P.Type.Type), Types.MaxLength(P.Type), P.Type.Precision, P.Type.Scale,
                P.Output ? 1 : 0, P.Default != null ? 1 : 0, P.Default);
    }

    public long NextRowVersion(SqliteConnection Conn)
    {
        Dbts++;
        Run(Conn, "UPDATE main.__dbts SET v=@a0", Dbts);
        return Dbts;
    }

    // ----- the catalog views -----

    const string CI = "'SQL_Latin1_General_CP1_CI_AS'";
    const string ObjectColumns = "name sysname, object_id int, principal_id int, schema_id int, parent_object_id int, type char(2), type_desc nvarchar(60), create_date datetime, modify_date datetime, is_ms_shipped bit, is_published bit, is_schema_published bit";
    /// <summary>
    /// Every object gets is_ms_shipped, is_published and is_schema_published of 0. sys.all_objects
    /// reuses this same query, so it shows only the rows of __objects and none of the system
    /// objects SQL Server adds to that view.
    /// </summary>
    const string ObjectSelect = "SELECT name, object_id, NULL, schema_id, parent_object_id, type, CASE type WHEN 'U' THEN 'USER_TABLE' WHEN 'V' THEN 'VIEW' WHEN 'P' THEN 'SQL_STORED_PROCEDURE' WHEN 'FN' THEN 'SQL_SCALAR_FUNCTION' WHEN 'IF' THEN 'SQL_INLINE_TABLE_VALUED_FUNCTION' WHEN 'TF' THEN 'SQL_TABLE_VALUED_FUNCTION' WHEN 'PK' THEN 'PRIMARY_KEY_CONSTRAINT' WHEN 'UQ' THEN 'UNIQUE_CONSTRAINT' ELSE type END, create_date, modify_date, 0, 0, 0 FROM main.__objects";
    /// <summary>
    /// In the views below, sys.sql_expression_dependencies is always empty and sys.sql_modules
    /// always reports uses_ansi_nulls and uses_quoted_identifier as 1. sys.columns gives
    /// is_computed and default_object_id of 0 even for a column with a default, and
    /// sys.index_columns always gives is_descending_key 0. sys.databases shows compatibility level
    /// 160 and SIMPLE recovery for every database. SQL Server fills these from each object's real
    /// dependencies, SET options, constraints and database settings.
    /// </summary>
    const string IsNumericType = "type_name IN ('tinyint','smallint','int','bigint','decimal','numeric','money','smallmoney','float','real')";

    /// <summary>Each catalog view: its name, its columns with their SQL Server types, and its SQLite query.</summary>
    public static readonly (string Name, string Columns, string Select)[] Views =
    {
        ("sys.schemas", "name sysname, schema_id int, principal_id int", "SELECT name, schema_id, 1 FROM main.__schemas"),
        ("sys.objects", ObjectColumns, ObjectSelect),
        ("sys.all_objects", ObjectColumns, ObjectSelect),
        ("sys.tables", ObjectColumns, ObjectSelect + " WHERE type='U'"),
        ("sys.views", ObjectColumns, ObjectSelect + " WHERE type='V'"),
        ("sys.procedures", ObjectColumns, ObjectSelect + " WHERE type='P'"),
        ("sys.sysobjects", "name sysname, id int, xtype char(2), uid smallint, info smallint, status int, parent_obj int, crdate datetime, type char(2), userstat int, sysstat smallint, category int, refdate datetime",
            "SELECT name, object_id, type, schema_id, 0, 0, parent_object_id, create_date, type, 0, 0, 0, modify_date FROM main.__objects"),
        ("sys.sql_modules", "object_id int, definition nvarchar(max), uses_ansi_nulls bit, uses_quoted_identifier bit, is_schema_bound bit",
            "SELECT object_id, definition, 1, 1, 0 FROM main.__objects WHERE definition IS NOT NULL"),
        ("sys.columns", "object_id int, name sysname, column_id int, system_type_id tinyint, user_type_id int, max_length smallint, precision tinyint, scale tinyint, collation_name sysname, is_nullable bit, is_ansi_padded bit, is_rowguidcol bit, is_identity bit, is_computed bit, default_object_id int",
            "SELECT object_id, name, column_id, type_id, type_id, max_length, precision, scale, CASE WHEN type_id IN (35,99,167,175,231,239) THEN " + CI + " END, is_nullable, 1, 0, is_identity, 0, 0 FROM main.__columns"),
        ("sys.indexes", "object_id int, name sysname, index_id int, type tinyint, type_desc nvarchar(60), is_unique bit, is_primary_key bit, is_unique_constraint bit, is_disabled bit",
            "SELECT object_id, name, index_id, type, type_desc, is_unique, is_primary_key, is_unique_constraint, 0 FROM main.__indexes"),
        ("sys.index_columns", "object_id int, index_id int, index_column_id int, column_id int, key_ordinal tinyint, partition_ordinal tinyint, is_descending_key bit, is_included_column bit",
            "SELECT i.object_id, i.index_id, i.key_ordinal, c.column_id, i.key_ordinal, 0, 0, 0 FROM main.__index_columns i JOIN main.__columns c ON c.object_id = i.object_id AND c.name = i.column_name"),
        ("sys.parameters", "object_id int, name sysname, parameter_id int, system_type_id tinyint, user_type_id int, max_length smallint, precision tinyint, scale tinyint, is_output bit, has_default_value bit, default_value sql_variant, is_readonly bit",
            "SELECT object_id, name, parameter_id, type_id, type_id, max_length, precision, scale, is_output, has_default_value, default_value, 0 FROM main.__parameters"),
        ("sys.triggers", "name sysname, object_id int, parent_class tinyint, parent_id int, type char(2), create_date datetime, modify_date datetime, is_disabled bit",
            "SELECT name, object_id, 1, parent_object_id, type, create_date, modify_date, 0 FROM main.__objects WHERE type='TR'"),
        ("sys.sql_expression_dependencies", "referencing_id int, referencing_minor_id int, referenced_server_name sysname, referenced_database_name sysname, referenced_schema_name sysname, referenced_entity_name sysname, referenced_id int, referenced_minor_id int, is_caller_dependent bit, is_ambiguous bit",
            "SELECT 0, 0, NULL, NULL, NULL, NULL, 0, 0, 0, 0 WHERE 0"),
        ("sys.databases", "name sysname, database_id int, source_database_id int, create_date datetime, compatibility_level tinyint, collation_name sysname, user_access tinyint, user_access_desc nvarchar(60), is_read_only bit, state tinyint, state_desc nvarchar(60), recovery_model tinyint, recovery_model_desc nvarchar(60), owner_sid varbinary(85)",
            "SELECT name, database_id, NULL, create_date, 160, " + CI + ", 0, 'MULTI_USER', 0, 0, 'ONLINE', 3, 'SIMPLE', X'01' FROM temp.__databases"),
        ("sys.master_files", "database_id int, file_id int, file_guid uniqueidentifier, type tinyint, type_desc nvarchar(60), data_space_id int, name sysname, physical_name nvarchar(260), state tinyint, state_desc nvarchar(60), size int, max_size int, growth int",
            "SELECT database_id, file_id, NULL, type, type_desc, 1 - type, name, physical_name, 0, 'ONLINE', size, -1, 8192 FROM temp.__master_files"),
        ("INFORMATION_SCHEMA.COLUMNS", "TABLE_CATALOG nvarchar(128), TABLE_SCHEMA nvarchar(128), TABLE_NAME sysname, COLUMN_NAME sysname, ORDINAL_POSITION int, COLUMN_DEFAULT nvarchar(4000), IS_NULLABLE varchar(3), DATA_TYPE nvarchar(128), CHARACTER_MAXIMUM_LENGTH int, CHARACTER_OCTET_LENGTH int, NUMERIC_PRECISION tinyint, NUMERIC_PRECISION_RADIX smallint, NUMERIC_SCALE int, DATETIME_PRECISION smallint, CHARACTER_SET_NAME sysname, COLLATION_NAME sysname",
            "SELECT db_name(), s.name, o.name, c.name, c.column_id, CASE WHEN c.default_definition IS NOT NULL THEN '(' || c.default_definition || ')' END, CASE c.is_nullable WHEN 1 THEN 'YES' ELSE 'NO' END, c.type_name, " +
            "CASE WHEN c.type_id IN (35,99,167,175,231,239,165,173,34) THEN c.length END, CASE WHEN c.type_id IN (35,99,167,175,231,239,165,173,34) THEN c.max_length END, CASE WHEN " + IsNumericType + " THEN c.precision END, " +
            "CASE WHEN " + IsNumericType + " THEN CASE WHEN c.type_name IN ('float','real') THEN 2 ELSE 10 END END, CASE WHEN " + IsNumericType + " AND c.type_name NOT IN ('float','real') THEN c.scale END, " +
            "CASE WHEN c.type_id IN (40,41,42,43,58,61) THEN c.scale END, CASE WHEN c.type_id IN (35,167,175) THEN 'iso_1' WHEN c.type_id IN (99,231,239) THEN 'UNICODE' END, CASE WHEN c.type_id IN (35,99,167,175,231,239) THEN " + CI + " END " +
            "FROM main.__columns c JOIN main.__objects o ON o.object_id = c.object_id AND o.type IN ('U','V') JOIN main.__schemas s ON s.schema_id = o.schema_id"),
        ("INFORMATION_SCHEMA.TABLES", "TABLE_CATALOG nvarchar(128), TABLE_SCHEMA nvarchar(128), TABLE_NAME sysname, TABLE_TYPE varchar(10)",
            "SELECT db_name(), s.name, o.name, CASE o.type WHEN 'U' THEN 'BASE TABLE' ELSE 'VIEW' END FROM main.__objects o JOIN main.__schemas s ON s.schema_id = o.schema_id WHERE o.type IN ('U','V')"),
        ("INFORMATION_SCHEMA.ROUTINES", "SPECIFIC_CATALOG nvarchar(128), SPECIFIC_SCHEMA nvarchar(128), SPECIFIC_NAME sysname, ROUTINE_CATALOG nvarchar(128), ROUTINE_SCHEMA nvarchar(128), ROUTINE_NAME sysname, ROUTINE_TYPE nvarchar(20), ROUTINE_DEFINITION nvarchar(4000), CREATED datetime, LAST_ALTERED datetime",
            "SELECT db_name(), s.name, o.name, db_name(), s.name, o.name, CASE o.type WHEN 'P' THEN 'PROCEDURE' ELSE 'FUNCTION' END, substr(o.definition, 1, 4000), o.create_date, o.modify_date FROM main.__objects o JOIN main.__schemas s ON s.schema_id = o.schema_id WHERE o.type IN ('P','FN','IF','TF')"),
        ("INFORMATION_SCHEMA.VIEWS", "TABLE_CATALOG nvarchar(128), TABLE_SCHEMA nvarchar(128), TABLE_NAME sysname, VIEW_DEFINITION nvarchar(4000), CHECK_OPTION varchar(7), IS_UPDATABLE varchar(2)",
            "SELECT db_name(), s.name, o.name, substr(o.definition, 1, 4000), 'NONE', 'NO' FROM main.__objects o JOIN main.__schemas s ON s.schema_id = o.schema_id WHERE o.type = 'V'"),
        ("INFORMATION_SCHEMA.SCHEMATA", "CATALOG_NAME nvarchar(128), SCHEMA_NAME nvarchar(128), SCHEMA_OWNER nvarchar(128)",
            "SELECT db_name(), name, 'dbo' FROM main.__schemas"),
    };

    static Dictionary<string, List<ColumnInfo>> ViewColumnCache;

    /// <summary>The columns of a catalog view by its name (case-insensitive), or null.</summary>
    public static List<ColumnInfo> ViewColumns(string Name)
    {
        if (ViewColumnCache == null)
        {
            var D = new Dictionary<string, List<ColumnInfo>>(StringComparer.OrdinalIgnoreCase);
            foreach (var V in Views)
                D[V.Name] = V.Columns.Split(',').Select(Part =>
                {
                    string[] W = Part.Trim().Split(' ');
                    string T = W[1];
                    var Args = new List<int>();
                    int P = T.IndexOf('(');
                    if (P > 0)
                    {
                        Args = T[(P + 1)..^1].Split(',').Select(A => A == "max" ? -1 : int.Parse(A, CultureInfo.InvariantCulture)).ToList();
                        T = T[..P];
                    }
                    ColumnInfo C = Types.FromName(T, Args);
                    C.Name = W[0];
                    C.Nullable = true;
                    return C;
                }).ToList();
            ViewColumnCache = D;
        }
        return ViewColumnCache.TryGetValue(Name, out var L) ? L : null;
    }

    /// <summary>Makes the catalog views on a new connection (temporary views, so they always match this code).</summary>
    public static void CreateViews(SqliteConnection Conn)
    {
        using var Cmd = Conn.CreateCommand();
        var Sql = new System.Text.StringBuilder("CREATE TEMP TABLE IF NOT EXISTS __databases(name TEXT COLLATE NOCASE, database_id INTEGER, create_date TEXT);" +
            "CREATE TEMP TABLE IF NOT EXISTS __master_files(database_id INTEGER, file_id INTEGER, type INTEGER, type_desc TEXT, name TEXT, physical_name TEXT, size INTEGER);");
        foreach (var V in Views)
            Sql.Append("CREATE TEMP VIEW IF NOT EXISTS ").Append(DbObject.Q(V.Name)).Append('(')
                .Append(string.Join(",", ViewColumns(V.Name).Select(C => DbObject.Q(C.Name)))).Append(") AS ").Append(V.Select).Append(';');
        Cmd.CommandText = Sql.ToString();
        Cmd.ExecuteNonQuery();
    }
}
