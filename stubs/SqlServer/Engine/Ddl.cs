// Stand-in for Microsoft SQL Server (not the real server): DDL and the system procedures. Tables
// become SQLite tables (identity as INTEGER PRIMARY KEY AUTOINCREMENT, keys and indexes as SQLite
// indexes) with their SQL Server types in the catalog; ALTER TABLE rebuilds the SQLite table from
// the catalog. Views become SQLite views of the translated SELECT; procedures and functions are
// kept as their verbatim text. Also CREATE/ALTER SCHEMA, CREATE/USE/DROP DATABASE, BACKUP
// DATABASE (a copy of the file), DBCC SHRINKDATABASE (VACUUM), sp_rename, sp_helpdb, sp_helptext.
using System.Globalization;
using Microsoft.Data.Sqlite;
using Microsoft.SqlServer.TransactSql.ScriptDom;

namespace SqlServerStandIn.Engine;

public sealed partial class Session
{
    static string Text(TSqlFragment F) =>
        string.Concat(Enumerable.Range(F.FirstTokenIndex, F.LastTokenIndex - F.FirstTokenIndex + 1).Select(I => F.ScriptTokenStream[I].Text));

    Flow Ddl(TSqlStatement St)
    {
        switch (St)
        {
            case CreateTableStatement Ct:
                {
                    // CREATE TABLE AS NODE, AS EDGE and the CREATE TABLE AS SELECT form, all of
                    // which SQL Server accepts, fail here as not supported.
                    if (Ct.AsNode || Ct.AsEdge || Ct.SelectStatement != null) throw SqlError.NotSupported("this CREATE TABLE form");
                    string Name = Ct.SchemaObjectName.BaseIdentifier.Value;
                    DbObject T = TableFromDefinition(Ct.Definition, Ct.SchemaObjectName.SchemaIdentifier?.Value ?? "dbo", Name);
                    CreateTable(T);
                    return Flow.Next;
                }
            case AlterTableAddTableElementStatement Add: AlterAdd(Table(Add.SchemaObjectName), Add.Definition); return Flow.Next;
            case AlterTableDropTableElementStatement Drop: AlterDrop(Table(Drop.SchemaObjectName), Drop); return Flow.Next;
            case AlterTableAlterColumnStatement Alter:
                {
                    DbObject T = Table(Alter.SchemaObjectName);
                    ColumnInfo Old = T.Column(Alter.ColumnIdentifier.Value)
                        ?? throw new SqlError(4924, "ALTER TABLE ALTER COLUMN failed because column '" + Alter.ColumnIdentifier.Value + "' does not exist in table '" + T.Name + "'.");
                    if (Alter.DataType == null) throw SqlError.NotSupported("this ALTER COLUMN form");
                    ColumnInfo New = Types.FromReference(Alter.DataType);
                    New.Name = Old.Name;
                    New.IsIdentity = Old.IsIdentity;
                    New.Nullable = Alter.AlterTableAlterColumnOption != AlterTableAlterColumnOption.NotNull;
                    T.Columns[T.Columns.IndexOf(Old)] = New;
                    Rebuild(T, new Dictionary<string, ColumnInfo> { [New.Name] = Old });
                    return Flow.Next;
                }
            // ALTER TABLE CHECK/NOCHECK CONSTRAINT and ALTER TABLE SET succeed here but change
            // nothing, whereas SQL Server changes the constraint checking or the table option.
            case AlterTableConstraintModificationStatement: case AlterTableSetStatement: return Flow.Next;
            case DropTableStatement Dt:
                foreach (SchemaObjectName N in Dt.Objects)
                {
                    DbObject T = N.BaseIdentifier.Value.StartsWith('#') ? ResolveObject(null, null, N.BaseIdentifier.Value, false)
                        : Db.Find(N.SchemaIdentifier?.Value, N.BaseIdentifier.Value, O => O.Type == "U");
                    if (T == null)
                    {
                        if (Dt.IsIfExists) continue;
                        throw new SqlError(3701, "Cannot drop the table '" + Join(N) + "', because it does not exist or you do not have permission.");
                    }
                    Exec("DROP TABLE " + T.SqlName);
                    if (T.Name.StartsWith('#')) TempTables.Remove(T.Name);
                    else Db.DropObject(Conn, T);
                }
                return Flow.Next;
            case TruncateTableStatement Tt:
                {
                    DbObject T = Table(Tt.TableName);
                    Exec("DELETE FROM " + T.SqlName);
                    Exec("DELETE FROM sqlite_sequence WHERE name = " + Translator.Str(T.Schema + "." + T.Name));
                    return Flow.Next;
                }
            case CreateIndexStatement Ci:
                {
                    DbObject T = Table(Ci.OnName);
                    if (T.Indexes.Any(I => string.Equals(I.Name, Ci.Name.Value, StringComparison.OrdinalIgnoreCase)))
                        throw new SqlError(1913, "The operation failed because an index or statistics with name '" + Ci.Name.Value + "' already exists on table '" + Display(T) + "'.");
                    var Ix = new IndexDef { Name = Ci.Name.Value, Unique = Ci.Unique, Clustered = Ci.Clustered == true };
                    // Only each column's name is read, so a column's ASC or DESC, and the index's
                    // INCLUDE columns, filter and WITH options, are dropped. The index is kept
                    // ascending on its key columns alone, while SQL Server stores the sort
                    // direction and the included columns.
                    foreach (ColumnWithSortOrder C in Ci.Columns) Ix.Columns.Add(ColumnOf(T, C.Column).Name);
                    if (Ix.Clustered && T.Indexes.Any(I => I.Clustered)) throw new SqlError(1902, "Cannot create more than one clustered index on table '" + Display(T) + "'.");
                    T.Indexes.Add(Ix);
                    Exec(IndexSql(T, Ix, T.SqlName));
                    Db.SaveColumns(Conn, T);
                    return Flow.Next;
                }
            case DropIndexStatement Di:
                foreach (DropIndexClauseBase C in Di.DropIndexClauses)
                {
                    if (C is not DropIndexClause D) throw SqlError.NotSupported("this DROP INDEX form");
                    DbObject T = Table(D.Object);
                    IndexDef Ix = T.Indexes.FirstOrDefault(I => string.Equals(I.Name, D.Index.Value, StringComparison.OrdinalIgnoreCase));
                    if (Ix == null)
                    {
                        if (Di.IsIfExists) continue;
                        throw new SqlError(3701, "Cannot drop the index '" + Display(T) + "." + D.Index.Value + "', because it does not exist or you do not have permission.");
                    }
                    T.Indexes.Remove(Ix);
                    Exec("DROP INDEX IF EXISTS " + DbObject.Q(T.Schema + "." + T.Name + "$" + Ix.Name));
                    Db.SaveColumns(Conn, T);
                }
                return Flow.Next;
            case CreateOrAlterViewStatement Cav: SaveView(Cav.SchemaObjectName, Cav.Columns, Cav.SelectStatement, 2); return Flow.Next;
            case CreateOrAlterProcedureStatement Cap: SaveModule(Cap.ProcedureReference.Name, "P", Cap.Parameters, null, 2); return Flow.Next;
            case CreateOrAlterFunctionStatement Caf: SaveModule(Caf.Name, FunctionType(Caf.ReturnType), Caf.Parameters, Caf.ReturnType, 2); return Flow.Next;
            case CreateViewStatement Cv: SaveView(Cv.SchemaObjectName, Cv.Columns, Cv.SelectStatement, 0); return Flow.Next;
            case AlterViewStatement Av: SaveView(Av.SchemaObjectName, Av.Columns, Av.SelectStatement, 1); return Flow.Next;
            case CreateProcedureStatement Cp: SaveModule(Cp.ProcedureReference.Name, "P", Cp.Parameters, null, 0); return Flow.Next;
            case AlterProcedureStatement Ap: SaveModule(Ap.ProcedureReference.Name, "P", Ap.Parameters, null, 1); return Flow.Next;
            case CreateFunctionStatement Cf: SaveModule(Cf.Name, FunctionType(Cf.ReturnType), Cf.Parameters, Cf.ReturnType, 0); return Flow.Next;
            case AlterFunctionStatement Af: SaveModule(Af.Name, FunctionType(Af.ReturnType), Af.Parameters, Af.ReturnType, 1); return Flow.Next;
            case DropViewStatement Dv: DropModules(Dv.Objects, Dv.IsIfExists, "view", O => O.Type == "V"); return Flow.Next;
            case DropProcedureStatement Dp: DropModules(Dp.Objects, Dp.IsIfExists, "procedure", O => O.Type == "P"); return Flow.Next;
            case DropFunctionStatement Df: DropModules(Df.Objects, Df.IsIfExists, "function", O => O.Type is "FN" or "IF" or "TF"); return Flow.Next;
            case CreateSchemaStatement Cs:
                if (Cs.StatementList != null && Cs.StatementList.Statements.Count > 0) throw SqlError.NotSupported("CREATE SCHEMA with schema elements");
                if (Db.SchemaId(Cs.Name.Value) != null) throw new SqlError(2714, "There is already an object named '" + Cs.Name.Value + "' in the database.");
                Db.AddSchema(Conn, Cs.Name.Value);
                return Flow.Next;
            case DropSchemaStatement Ds:
                {
                    int? Id = Db.SchemaId(Ds.Schema.BaseIdentifier.Value);
                    if (Id == null)
                    {
                        if (Ds.IsIfExists) return Flow.Next;
                        throw new SqlError(3701, "Cannot drop the schema '" + Ds.Schema.BaseIdentifier.Value + "', because it does not exist or you do not have permission.");
                    }
                    if (Db.Objects.Any(O => O.SchemaId == Id)) throw new SqlError(3729, "Cannot drop schema '" + Ds.Schema.BaseIdentifier.Value + "' because it is being referenced by objects in it.");
                    Db.DropSchema(Conn, Ds.Schema.BaseIdentifier.Value);
                    return Flow.Next;
                }
            case AlterSchemaStatement As:
                {
                    int To = Db.SchemaId(As.Name.Value) ?? throw new SqlError(15151, "Cannot find the schema '" + As.Name.Value + "', because it does not exist or you do not have permission.");
                    DbObject O = Db.Find(As.ObjectName.SchemaIdentifier?.Value, As.ObjectName.BaseIdentifier.Value)
                        ?? throw new SqlError(15151, "Cannot find the object '" + Join(As.ObjectName) + "', because it does not exist or you do not have permission.");
                    Move(O, To, As.Name.Value, O.Name);
                    return Flow.Next;
                }
            case CreateDatabaseStatement Cd:
                if (Engine.Exists(Cd.DatabaseName.Value)) throw new SqlError(1801, "Database '" + Cd.DatabaseName.Value + "' already exists. Choose a different database name.");
                Engine.Get(Cd.DatabaseName.Value, true);
                return Flow.Next;
            case DropDatabaseStatement Dd:
                foreach (Identifier N in Dd.Databases)
                {
                    if (!Engine.Exists(N.Value)) { if (Dd.IsIfExists) continue; throw new SqlError(3701, "Cannot drop the database '" + N.Value + "', because it does not exist or you do not have permission."); }
                    if (string.Equals(N.Value, Db.Name, StringComparison.OrdinalIgnoreCase)) throw new SqlError(3702, "Cannot drop database \"" + N.Value + "\" because it is currently in use.");
                    Engine.Drop(N.Value);
                }
                return Flow.Next;
            case BackupDatabaseStatement Bk: Backup(Bk); return Flow.Next;
            case DbccStatement Dbcc:
                if (Dbcc.Command != DbccCommand.ShrinkDatabase && Dbcc.Command != DbccCommand.ShrinkFile) throw SqlError.NotSupported("DBCC " + Dbcc.Command);
                SaveDbts();
                Exec("VACUUM");
                Info("DBCC execution completed. If DBCC printed error messages, contact your system administrator.", 2528);
                return Flow.Next;
            case CreateTriggerStatement: throw SqlError.NotSupported("triggers");
            default:
                throw SqlError.NotSupported("the statement " + St.GetType().Name.Replace("Statement", ""));
        }
    }

    static string Join(SchemaObjectName N) => string.Join(".", N.Identifiers.Select(I => I.Value));
    static string Display(DbObject T) => T.Schema + "." + T.Name;

    DbObject Table(SchemaObjectName N)
    {
        DbObject T = ResolveObject(N.DatabaseIdentifier?.Value, N.SchemaIdentifier?.Value, N.BaseIdentifier.Value, true);
        if (T.Type != "U") throw new SqlError(4902, "Cannot find the object \"" + Join(N) + "\" because it does not exist or you do not have permissions.");
        return T;
    }

    static ColumnInfo ColumnOf(DbObject T, ColumnReferenceExpression C)
    {
        string Name = C.MultiPartIdentifier.Identifiers[^1].Value;
        return T.Column(Name) ?? throw new SqlError(1911, "Column name '" + Name + "' does not exist in the target table or view.");
    }

    // ===================== tables =====================

    /// <summary>A table's columns, defaults, key and indexes from CREATE TABLE's definition.</summary>
    public DbObject TableFromDefinition(TableDefinition Def, string Schema, string Name)
    {
        var T = new DbObject { Schema = Schema, Name = Name, Type = "U" };
        foreach (ColumnDefinition Cd in Def.ColumnDefinitions) AddColumn(T, Cd);
        foreach (ConstraintDefinition Con in Def.TableConstraints) AddConstraint(T, Con, null);
        if (Def.Indexes != null)
            foreach (IndexDefinition Id in Def.Indexes)
                T.Indexes.Add(new IndexDef { Name = Id.Name.Value, Unique = Id.Unique, Clustered = Id.IndexType?.IndexTypeKind == IndexTypeKind.Clustered, Columns = Id.Columns.Select(C => ColumnOf(T, C.Column).Name).ToList() });
        foreach (IndexDef I in T.Indexes.Where(I => I.Primary))
            foreach (string C in I.Columns) T.Column(C).Nullable = false;
        return T;
    }

    ColumnInfo AddColumn(DbObject T, ColumnDefinition Cd)
    {
        if (Cd.ComputedColumnExpression != null) throw SqlError.NotSupported("computed columns");
        if (T.Column(Cd.ColumnIdentifier.Value) != null)
            throw new SqlError(2705, "Column names in each table must be unique. Column name '" + Cd.ColumnIdentifier.Value + "' in table '" + T.Name + "' is specified more than once.");
        ColumnInfo C = Types.FromReference(Cd.DataType);
        C.Name = Cd.ColumnIdentifier.Value;
        C.Nullable = C.Type != SqlType.Timestamp;
        if (Cd.IdentityOptions != null)
        {
            if (T.Identity != null) throw new SqlError(2744, "Multiple identity columns specified for table '" + T.Name + "'. Only one identity column per table is allowed.");
            if (!Types.IsInteger(C.Type) && !(Types.IsExact(C.Type) && C.Scale == 0) || C.Type == SqlType.Bit)
                throw new SqlError(2749, "Identity column '" + C.Name + "' must be of data type int, bigint, smallint, tinyint, or decimal or numeric with a scale of 0, unencrypted, and constrained to be nonnullable.");
            // The seed and increment of IDENTITY(seed, increment) are never read. The column
            // becomes SQLite's AUTOINCREMENT key, whose sequence CreateSqliteTable starts at 0, so
            // rows get 1, 2, 3 and so on whatever the declaration says; SQL Server starts at the
            // seed and steps by the increment.
            C.IsIdentity = true;
            C.Nullable = false;
        }
        T.Columns.Add(C);
        if (Cd.DefaultConstraint != null) SetDefault(T, C, Cd.DefaultConstraint.Expression, Cd.DefaultConstraint.ConstraintIdentifier?.Value);
        foreach (ConstraintDefinition Con in Cd.Constraints) AddConstraint(T, Con, C);
        return C;
    }

    void SetDefault(DbObject T, ColumnInfo C, ScalarExpression E, string Name)
    {
        string Expr = Text(E).Trim();
        while (Expr.StartsWith('(') && Expr.EndsWith(')') && Balanced(Expr[1..^1])) Expr = Expr[1..^1].Trim();
        T.Defaults[C.Name] = Expr;
        // An unnamed default gets DF__table__column with no generated suffix, unlike SQL Server's
        // own names. It never becomes a row in sys.objects, since only PK and UQ constraints do,
        // whereas SQL Server lists each default constraint as an object of type D.
        T.DefaultNames[C.Name] = Name ?? "DF__" + T.Name + "__" + C.Name;
    }

    static bool Balanced(string S)
    {
        int Depth = 0;
        foreach (char C in S) { Depth += C == '(' ? 1 : C == ')' ? -1 : 0; if (Depth < 0) return false; }
        return Depth == 0;
    }

    void AddConstraint(DbObject T, ConstraintDefinition Con, ColumnInfo Col)
    {
        switch (Con)
        {
            case NullableConstraintDefinition N:
                if (Col.Type != SqlType.Timestamp) Col.Nullable = N.Nullable && !Col.IsIdentity;
                break;
            case UniqueConstraintDefinition U:
                {
                    var Ix = new IndexDef
                    {
                        Primary = U.IsPrimaryKey, Unique = true, Clustered = U.Clustered ?? U.IsPrimaryKey,
                        Name = U.ConstraintIdentifier?.Value ?? (U.IsPrimaryKey ? "PK__" : "UQ__") + T.Name + "__" + Guid.NewGuid().ToString("N")[..16].ToUpperInvariant()
                    };
                    Ix.Columns = U.Columns.Count > 0 ? U.Columns.Select(C => ColumnOf(T, C.Column).Name).ToList() : new List<string> { Col.Name };
                    if (Ix.Primary && T.Indexes.Any(I => I.Primary)) throw new SqlError(8110, "Cannot add multiple PRIMARY KEY constraints to table '" + T.Name + "'.");
                    if (Ix.Clustered && T.Indexes.Any(I => I.Clustered)) Ix.Clustered = false;
                    T.Indexes.Add(Ix);
                    break;
                }
            case DefaultConstraintDefinition D:
                {
                    ColumnInfo C = Col ?? T.Column(D.Column.Value) ?? throw new SqlError(1752, "Column '" + D.Column.Value + "' in table '" + T.Name + "' is invalid for creating a default constraint.");
                    if (T.DefaultNames.ContainsKey(C.Name) && Col == null) throw new SqlError(1781, "Column already has a DEFAULT bound to it.");
                    SetDefault(T, C, D.Expression, D.ConstraintIdentifier?.Value);
                    break;
                }
            case ForeignKeyConstraintDefinition: case CheckConstraintDefinition:
                throw SqlError.NotSupported(Con is CheckConstraintDefinition ? "CHECK constraints" : "FOREIGN KEY constraints");
            default:
                throw SqlError.NotSupported("the constraint " + Con.GetType().Name);
        }
    }

    /// <summary>Makes a new table: catalog rows (with its constraint objects) and the SQLite table.</summary>
    public void CreateTable(DbObject T)
    {
        if (T.Name.StartsWith('#'))
        {
            if (TempTables.ContainsKey(T.Name)) throw new SqlError(2714, "There is already an object named '" + T.Name + "' in the database.");
            T.Schema = "";
            T.SqlNameOverride = "temp." + DbObject.Q(T.Name);
            CreateSqliteTable(T, T.SqlNameOverride);
            TempTables[T.Name] = T;
            return;
        }
        T.SchemaId = Db.SchemaId(T.Schema) ?? throw new SqlError(2760, "The specified schema name \"" + T.Schema + "\" either does not exist or you do not have permission to use it.");
        T.Schema = Db.SchemaName(T.SchemaId);
        if (Db.Find(T.Schema, T.Name, O => true) != null) throw new SqlError(2714, "There is already an object named '" + T.Name + "' in the database.");
        foreach (IndexDef I in T.Indexes.Where(I => I.Primary || I.Name.StartsWith("UQ")))
            if (Db.Find(T.Schema, I.Name, O => true) != null)
            {
                Info("There is already an object named '" + I.Name + "' in the database.", 2714);
                throw new SqlError(1750, "Could not create constraint or index. See previous errors.");
            }
        CreateSqliteTable(T, T.SqlName);
        Db.AddObject(Conn, T);
        Db.SaveColumns(Conn, T);
        foreach (IndexDef I in T.Indexes.Where(I => I.Primary || I.Name.StartsWith("UQ")))
            Db.AddObject(Conn, new DbObject { SchemaId = T.SchemaId, Name = I.Name, Type = I.Primary ? "PK" : "UQ", ParentId = T.Id });
        Db.Load(Conn);
    }

    static string IndexSql(DbObject T, IndexDef I, string On) =>
        "CREATE " + (I.Unique || I.Primary ? "UNIQUE " : "") + "INDEX " + (On.StartsWith("temp.") ? "temp." : "") + DbObject.Q(T.Schema + "." + T.Name + "$" + I.Name)
        + " ON " + (On.StartsWith("temp.") ? On[5..] : On) + " (" + string.Join(", ", I.Columns.Select(DbObject.Q)) + ")";

    void CreateSqliteTable(DbObject T, string SqlName)
    {
        ColumnInfo Id = T.Identity;
        var Parts = T.Columns.Select(C => DbObject.Q(C.Name) + " " + (C == Id ? "INTEGER PRIMARY KEY AUTOINCREMENT"
            : Types.SqliteType(C) + (C.Nullable || C.Type == SqlType.Timestamp ? "" : " NOT NULL"))).ToList();
        Exec("CREATE TABLE " + SqlName + " (" + string.Join(", ", Parts) + ")");
        foreach (IndexDef I in T.Indexes)
            if (!(I.Primary && Id != null && I.Columns.Count == 1 && string.Equals(I.Columns[0], Id.Name, StringComparison.OrdinalIgnoreCase)))
                Exec(IndexSql(T, I, SqlName));
        if (Id != null) Exec("INSERT INTO " + (SqlName.StartsWith("temp.") ? "temp." : "") + "sqlite_sequence(name, seq) VALUES (" + Translator.Str(SqlName.StartsWith("temp.") ? SqlName[6..^1].Replace("\"\"", "\"") : T.Schema + "." + T.Name) + ", 0)");
    }

    /// <summary>Remakes the SQLite table from the catalog, copying the rows (OldOf maps a column to its former self).</summary>
    void Rebuild(DbObject T, Dictionary<string, ColumnInfo> OldOf, HashSet<string> FillDefaults = null)
    {
        string Tmp = DbObject.Q(T.Schema + "." + T.Name + "$rebuild");
        var Seq = ScalarSql("SELECT seq FROM sqlite_sequence WHERE name = " + Translator.Str(T.Schema + "." + T.Name));
        var Existing = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        using (var Cmd = Conn.CreateCommand())
        {
            Cmd.CommandText = "SELECT name FROM pragma_table_info(" + Translator.Str(T.Schema + "." + T.Name) + ")";
            using var R = Cmd.ExecuteReader();
            while (R.Read()) Existing.Add(R.GetString(0));
        }
        var Into = new List<string>();
        var From = new List<string>();
        foreach (ColumnInfo C in T.Columns)
        {
            ColumnInfo Old = OldOf.TryGetValue(C.Name, out var O) ? O : null;
            string Src = Old != null ? Old.Name : Existing.Contains(C.Name) ? C.Name : null;
            if (Src == null && !(FillDefaults?.Contains(C.Name) ?? false) && C.Type != SqlType.Timestamp) continue;
            Into.Add(DbObject.Q(C.Name));
            if (Src == null)
            {
                var Tr = new Translator(this);
                From.Add(C.Type == SqlType.Timestamp ? "_rv()" : T.Defaults.ContainsKey(C.Name) ? Tr.DefaultFor(T, C) : "NULL");
            }
            else From.Add(Old != null && Old.Type != C.Type || Old != null && Types.IsString(C.Type) && Old.Length != C.Length
                ? "_put(" + DbObject.Q(Src) + ", " + Translator.Str(Types.Name(C)) + ", " + Translator.Str(Types.Name(Old)) + ", " + Translator.Str(T.Schema + "." + T.Name + "." + C.Name) + ")"
                : DbObject.Q(Src));
        }
        foreach (IndexDef I in T.Indexes) Exec("DROP INDEX IF EXISTS " + DbObject.Q(T.Schema + "." + T.Name + "$" + I.Name));
        var Saved = T.Indexes;
        T.Indexes = new List<IndexDef>();
        CreateSqliteTable(T, Tmp);
        T.Indexes = Saved;
        Exec("DELETE FROM sqlite_sequence WHERE name = " + Translator.Str(T.Schema + "." + T.Name + "$rebuild"));
        Exec("INSERT INTO " + Tmp + " (" + string.Join(", ", Into) + ") SELECT " + string.Join(", ", From) + " FROM " + T.SqlName);
        Exec("DROP TABLE " + T.SqlName);
        Exec("ALTER TABLE " + Tmp + " RENAME TO " + T.SqlName);
        foreach (IndexDef I in T.Indexes)
            if (!(I.Primary && T.Identity != null && I.Columns.Count == 1 && string.Equals(I.Columns[0], T.Identity.Name, StringComparison.OrdinalIgnoreCase)))
                Exec(IndexSql(T, I, T.SqlName));
        if (Seq != null && T.Identity != null)
            Exec("UPDATE sqlite_sequence SET seq = max(seq, " + Convert.ToInt64(Seq) + ") WHERE name = " + Translator.Str(T.Schema + "." + T.Name));
        Db.SaveColumns(Conn, T);
        Db.Load(Conn);
    }

    void AlterAdd(DbObject T, TableDefinition Def)
    {
        long Rows = Convert.ToInt64(ScalarSql("SELECT count(*) FROM " + T.SqlName));
        var Fill = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        foreach (ColumnDefinition Cd in Def.ColumnDefinitions)
        {
            ColumnInfo C = AddColumn(T, Cd);
            if (!C.Nullable && !C.IsIdentity && !T.Defaults.ContainsKey(C.Name) && Rows > 0)
                throw new SqlError(4901, "ALTER TABLE only allows columns to be added that can contain nulls, or have a DEFAULT definition specified, or the column being added is an identity or timestamp column, or alternatively if none of the previous conditions are satisfied the table must be empty to allow addition of this column. Column '" + C.Name + "' cannot be added to non-empty table '" + T.Name + "' because it does not satisfy these conditions.");
            if (!C.Nullable || Cd.DefaultConstraint?.WithValues == true) Fill.Add(C.Name);
            if (C.IsIdentity) throw SqlError.NotSupported("adding an identity column to an existing table");
        }
        foreach (ConstraintDefinition Con in Def.TableConstraints) AddConstraint(T, Con, null);
        Rebuild(T, new Dictionary<string, ColumnInfo>(), Fill);
        foreach (IndexDef I in T.Indexes.Where(I => (I.Primary || I.Name.StartsWith("UQ")) && Db.Find(T.Schema, I.Name, O => true) == null))
            Db.AddObject(Conn, new DbObject { SchemaId = T.SchemaId, Name = I.Name, Type = I.Primary ? "PK" : "UQ", ParentId = T.Id });
        Db.Load(Conn);
    }

    void AlterDrop(DbObject T, AlterTableDropTableElementStatement St)
    {
        foreach (AlterTableDropTableElement E in St.AlterTableDropTableElements)
        {
            string Name = E.Name.Value;
            if (E.TableElementType == TableElementType.Column)
            {
                ColumnInfo C = T.Column(Name);
                if (C == null)
                {
                    if (E.IsIfExists) continue;
                    throw new SqlError(4924, "ALTER TABLE DROP COLUMN failed because column '" + Name + "' does not exist in table '" + T.Name + "'.");
                }
                if (T.Indexes.FirstOrDefault(I => I.Columns.Contains(C.Name, StringComparer.OrdinalIgnoreCase)) is IndexDef Ix)
                {
                    Info("The object '" + Ix.Name + "' is dependent on column '" + C.Name + "'.", 5074);
                    throw new SqlError(4922, "ALTER TABLE DROP COLUMN " + C.Name + " failed because one or more objects access this column.");
                }
                T.Columns.Remove(C);
                // Dropping a column here silently removes its DEFAULT. SQL Server refuses to drop
                // a column that still has a default constraint, reporting that the constraint
                // depends on the column (5074, then 4922) until that constraint is dropped.
                T.Defaults.Remove(C.Name);
                T.DefaultNames.Remove(C.Name);
            }
            else
            {
                IndexDef Ix = T.Indexes.FirstOrDefault(I => string.Equals(I.Name, Name, StringComparison.OrdinalIgnoreCase));
                string Df = T.DefaultNames.FirstOrDefault(P => string.Equals(P.Value, Name, StringComparison.OrdinalIgnoreCase)).Key;
                if (Ix != null)
                {
                    T.Indexes.Remove(Ix);
                    Exec("DROP INDEX IF EXISTS " + DbObject.Q(T.Schema + "." + T.Name + "$" + Ix.Name));
                    if (Db.Find(T.Schema, Ix.Name, O => O.ParentId == T.Id) is DbObject Con) Db.DropObject(Conn, Con);
                }
                else if (Df != null) { T.Defaults.Remove(Df); T.DefaultNames.Remove(Df); }
                else if (!E.IsIfExists) throw new SqlError(3728, "'" + Name + "' is not a constraint.");
            }
        }
        Rebuild(T, new Dictionary<string, ColumnInfo>());
    }

    /// <summary>ALTER SCHEMA ... TRANSFER and sp_rename of an object.</summary>
    void Move(DbObject O, int SchemaId, string Schema, string Name)
    {
        if (Db.Find(Schema, Name, X => true) is DbObject Clash && Clash != O) throw new SqlError(15023, "There is already an object named '" + Name + "' in the database.");
        string OldSql = O.SqlName;
        string NewSql = DbObject.Q(Schema + "." + Name);
        if (O.Type == "U")
        {
            Exec("ALTER TABLE " + OldSql + " RENAME TO " + NewSql);
            Exec("UPDATE sqlite_sequence SET name = " + Translator.Str(Schema + "." + Name) + " WHERE name = " + Translator.Str(O.Schema + "." + O.Name));
            foreach (IndexDef I in O.Indexes)
            {
                Exec("DROP INDEX IF EXISTS " + DbObject.Q(O.Schema + "." + O.Name + "$" + I.Name));
                var Moved = new DbObject { Schema = Schema, Name = Name };
                if (!(I.Primary && O.Identity != null && I.Columns.Count == 1)) Exec(IndexSql(Moved, I, NewSql));
            }
        }
        else if (O.Type == "V")
        {
            var Cv = Parse(O.Definition).Batches.SelectMany(B => B.Statements).OfType<ViewStatementBody>().First();
            Exec("DROP VIEW IF EXISTS " + OldSql);
            var Tr = new Translator(this) { ForView = true };
            Exec("CREATE VIEW " + NewSql + " AS " + Tr.QueryOnly(Cv.SelectStatement.QueryExpression, Cv.SelectStatement.WithCtesAndXmlNamespaces).Sql);
        }
        Db.Rename(Conn, O, SchemaId, Name);
        Db.Load(Conn);
    }

    // ===================== views, procedures, functions =====================

    static string FunctionType(FunctionReturnType R) => R switch
    {
        ScalarFunctionReturnType => "FN", SelectFunctionReturnType => "IF", _ => "TF"
    };

    /// <summary>Mode 0 CREATE, 1 ALTER, 2 CREATE OR ALTER.</summary>
    DbObject Existing(SchemaObjectName N, int Mode, Func<DbObject, bool> Kind, string What)
    {
        string Schema = N.SchemaIdentifier?.Value ?? "dbo";
        if (Db.SchemaId(Schema) == null) throw new SqlError(2760, "The specified schema name \"" + Schema + "\" either does not exist or you do not have permission to use it.");
        DbObject O = Db.Find(Schema, N.BaseIdentifier.Value, X => X.Type is not ("PK" or "UQ"));
        if (O != null && Mode == 0) throw new SqlError(2714, "There is already an object named '" + N.BaseIdentifier.Value + "' in the database.");
        if (O != null && !Kind(O)) throw new SqlError(2714, "There is already an object named '" + N.BaseIdentifier.Value + "' in the database.");
        if (O == null && Mode == 1) throw new SqlError(208, "Invalid object name '" + Join(N) + "'.");
        return O;
    }

    void SaveView(SchemaObjectName N, IList<Identifier> Names, SelectStatement Sel, int Mode)
    {
        DbObject O = Existing(N, Mode, X => X.Type == "V", "view");
        var Tr = new Translator(this) { ForView = true };
        Compiled C = Tr.QueryOnly(Sel.QueryExpression, Sel.WithCtesAndXmlNamespaces);
        string Schema = Db.SchemaName(Db.SchemaId(N.SchemaIdentifier?.Value ?? "dbo").Value);
        var V = O ?? new DbObject { Schema = Schema, SchemaId = Db.SchemaId(Schema).Value, Name = N.BaseIdentifier.Value, Type = "V" };
        // A view column whose type the translation leaves unknown is catalogued as nvarchar(max).
        // sys.columns and INFORMATION_SCHEMA.COLUMNS then report that type, where SQL Server
        // reports the type of the column's expression.
        V.Columns = C.Columns.Select((Col, I) => Types.Copy(Col == null || (int)Col.Type == -1 ? Types.Make(SqlType.NVarChar, -1) : Col, Names.Count > I ? Names[I].Value : Col?.Name ?? "")).ToList();
        foreach (ColumnInfo Col in V.Columns) Col.IsIdentity = false;
        if (V.Columns.Any(Col => Col.Name == "")) throw new SqlError(4511, "Create View or Function failed because no column name was specified for column " + (V.Columns.FindIndex(Col => Col.Name == "") + 1) + ".");
        var Dup = V.Columns.GroupBy(Col => Col.Name, StringComparer.OrdinalIgnoreCase).FirstOrDefault(G => G.Count() > 1);
        if (Dup != null) throw new SqlError(4506, "Column names in each view or function must be unique. Column name '" + Dup.Key + "' in view or function '" + V.Name + "' is specified more than once.");
        Exec("DROP VIEW IF EXISTS " + V.SqlName);
        Exec("CREATE VIEW " + V.SqlName + " (" + string.Join(", ", V.Columns.Select(Col => DbObject.Q(Col.Name))) + ") AS " + C.Sql);
        if (O == null) { V.Definition = Frame.Text; Db.AddObject(Conn, V); }
        else Db.SetDefinition(Conn, V, Frame.Text);
        Db.SaveColumns(Conn, V);
        Db.Load(Conn);
    }

    void SaveModule(SchemaObjectName N, string Type, IList<ProcedureParameter> Parameters, FunctionReturnType Returns, int Mode)
    {
        DbObject O = Existing(N, Mode, X => X.Type == Type || Type != "P" && X.Type is "FN" or "IF" or "TF", Type == "P" ? "procedure" : "function");
        var Params = Parameters.Select(P => (P.VariableName.Value, Types.FromReference(P.DataType), P.Modifier == ParameterModifier.Output, P.Value != null ? Text(P.Value) : null)).ToList();
        if (Returns is ScalarFunctionReturnType R) Params.Insert(0, ("", Types.FromReference(R.DataType), true, null));
        if (O == null)
        {
            string Schema = Db.SchemaName(Db.SchemaId(N.SchemaIdentifier?.Value ?? "dbo").Value);
            O = new DbObject { Schema = Schema, SchemaId = Db.SchemaId(Schema).Value, Name = N.BaseIdentifier.Value, Type = Type, Definition = Frame.Text };
            Db.AddObject(Conn, O);
        }
        else
        {
            Db.SetDefinition(Conn, O, Frame.Text);
            if (O.Type != Type) Exec("UPDATE main.__objects SET type = " + Translator.Str(Type) + " WHERE object_id = " + O.Id);
        }
        // For a parameter with a default, sys.parameters here gets has_default_value 1 and the
        // default's text. SQL Server keeps defaults in that view only for CLR modules, so for
        // T-SQL procedures and functions it shows 0 and NULL.
        Db.SaveParameters(Conn, O.Id, Params);
        Db.Load(Conn);
    }

    void DropModules(IList<SchemaObjectName> Names, bool IfExists, string What, Func<DbObject, bool> Kind)
    {
        foreach (SchemaObjectName N in Names)
        {
            DbObject O = Db.Find(N.SchemaIdentifier?.Value, N.BaseIdentifier.Value, Kind);
            if (O == null)
            {
                if (IfExists) continue;
                throw new SqlError(3701, "Cannot drop the " + What + " '" + Join(N) + "', because it does not exist or you do not have permission.");
            }
            if (O.Type == "V") Exec("DROP VIEW IF EXISTS " + O.SqlName);
            Db.DropObject(Conn, O);
        }
        Db.Load(Conn);
    }

    // ===================== BACKUP and system procedures =====================

    void Backup(BackupDatabaseStatement Bk)
    {
        if (Bk.Devices.Count != 1 || Bk.Devices[0].DeviceType != DeviceType.Disk || Bk.Devices[0].PhysicalDevice == null)
            throw SqlError.NotSupported("BACKUP to anything but one DISK file");
        string Name = Bk.DatabaseName.Value ?? Convert.ToString(Eval(Bk.DatabaseName.ValueExpression).Value);
        string PathName = Convert.ToString(Eval(Bk.Devices[0].PhysicalDevice).Value);
        Database Source = string.Equals(Name, Db.Name, StringComparison.OrdinalIgnoreCase) ? Db : Engine.Get(Name, false);
        DateTime Start = DateTime.Now;
        string Full = System.IO.Path.GetFullPath(PathName.Replace('\\', System.IO.Path.DirectorySeparatorChar));
        try
        {
            Directory.CreateDirectory(System.IO.Path.GetDirectoryName(Full));
            // An existing file at the path is deleted and replaced, and options such as INIT,
            // DIFFERENTIAL, COPY_ONLY or COMPRESSION are never read, so every backup is a full
            // copy. By default SQL Server appends a new backup set to existing media rather than
            // overwriting it.
            if (File.Exists(Full)) File.Delete(Full);
            SaveDbts();
            using (var Src = Source == Db ? null : SqliteEngine.Open(Source))
            using (var Dest = new SqliteConnection(new SqliteConnectionStringBuilder { DataSource = Full, Pooling = false }.ToString()))
            {
                Dest.Open();
                (Src ?? Conn).BackupDatabase(Dest);
            }
        }
        catch (Exception E) when (E is IOException or UnauthorizedAccessException or SqliteException)
        {
            Info("Cannot open backup device '" + PathName + "'. Operating system error: " + E.Message, 3201);
            throw new SqlError(3013, "BACKUP DATABASE is terminating abnormally.");
        }
        long Size = new FileInfo(Full).Length;
        Engine.RecordBackup(Source.Name, PathName, Start, Size);
        double Seconds = Math.Max((DateTime.Now - Start).TotalSeconds, 0.001);
        Info("Processed " + Size / 8192 + " pages for database '" + Source.Name + "', file '" + Source.Name + "' on file 1.", 4035);
        Info("BACKUP DATABASE successfully processed " + Size / 8192 + " pages in " + Seconds.ToString("0.000", CultureInfo.InvariantCulture) + " seconds ("
            + (Size / 1048576.0 / Seconds).ToString("0.000", CultureInfo.InvariantCulture) + " MB/sec).", 3014);
    }

    string ArgText(List<Arg> Args, int Index, string Name) =>
        (Args.FirstOrDefault(A => string.Equals(A.Name, Name, StringComparison.OrdinalIgnoreCase)) ?? (Index < Args.Count && Args[Index].Name == null ? Args[Index] : null)) is Arg A && !A.IsDefault && A.Value != null
            ? Convert.ToString(A.Value, CultureInfo.InvariantCulture) : null;

    static ResultSet Rows(string Columns, params object[][] Values)
    {
        var Rs = new ResultSet();
        foreach (string Part in Columns.Split(','))
        {
            string[] W = Part.Trim().Split(' ');
            int P = W[1].IndexOf('(');
            ColumnInfo C = Types.FromName(P < 0 ? W[1] : W[1][..P], P < 0 ? new List<int>() : new List<int> { int.Parse(W[1][(P + 1)..^1], CultureInfo.InvariantCulture) });
            C.Name = W[0];
            Rs.Columns.Add(C);
        }
        Rs.Rows.AddRange(Values);
        return Rs;
    }

    /// <summary>The system procedures the program calls; false when the name is no known one.</summary>
    bool SystemProcedure(string Name, List<Arg> Args)
    {
        switch (Name)
        {
            case "sp_executesql":
                {
                    string Sql = ArgText(Args, 0, "@stmt") ?? throw new SqlError(201, "Procedure or function 'sp_executesql' expects parameter '@statement', which was not supplied.");
                    var F = new Frame { Procedure = Frame.Procedure };
                    string Decl = ArgText(Args, 1, "@params");
                    var Declared = new List<ProcedureParameter>();
                    if (!string.IsNullOrWhiteSpace(Decl))
                        Declared = Parse("CREATE PROCEDURE __p " + Decl + " AS RETURN").Batches[0].Statements.OfType<ProcedureStatementBody>().First().Parameters.ToList();
                    var Rest = Args.Skip(Args.Count > 1 && Args[1].Name == null ? 2 : 1).Where(A => A.Name == null || !A.Name.Equals("@stmt", StringComparison.OrdinalIgnoreCase) && !A.Name.Equals("@params", StringComparison.OrdinalIgnoreCase)).ToList();
                    for (int I = 0; I < Declared.Count; I++)
                    {
                        ProcedureParameter P = Declared[I];
                        var V = new Variable { Name = P.VariableName.Value, Type = Types.FromReference(P.DataType) };
                        Arg A = Rest.FirstOrDefault(X => string.Equals(X.Name, V.Name, StringComparison.OrdinalIgnoreCase)) ?? (I < Rest.Count && Rest[I].Name == null ? Rest[I] : null);
                        if (A != null && !A.IsDefault) Assign(V, A.Value, A.Type);
                        else if (P.Value != null) { var (Val, T) = Eval(P.Value); Assign(V, Val, T); }
                        else throw new SqlError(8178, "The parameterized query '(" + Decl + ")' expects the parameter '" + V.Name + "', which was not supplied.");
                        F.Vars[V.Name] = V;
                    }
                    RunText(Sql, F);
                    return true;
                }
            case "sp_rename":
                {
                    string Object = ArgText(Args, 0, "@objname"), NewName = ArgText(Args, 1, "@newname"), Kind = ArgText(Args, 2, "@objtype")?.ToUpperInvariant();
                    if (Object == null || NewName == null) throw new SqlError(201, "Procedure or function 'sp_rename' expects parameter '@objname', which was not supplied.");
                    var P = ParseName(Object);
                    // Only the COLUMN and OBJECT kinds are handled; an INDEX, STATISTICS, DATABASE
                    // or USERDATATYPE rename, which SQL Server allows, fails as not supported.
                    // Without @objtype, a name of three or more parts is taken as a column.
                    if (Kind == "COLUMN" || Kind == null && P.Count >= 3)
                    {
                        if (P.Count < 2) throw new SqlError(15248, "Either the parameter @objname is ambiguous or the claimed @objtype (COLUMN) is wrong.");
                        DbObject T = Db.Find(P.Count > 2 ? P[^3] : null, P[^2], O => O.Type == "U");
                        ColumnInfo C = T?.Column(P[^1]) ?? throw new SqlError(15248, "Either the parameter @objname is ambiguous or the claimed @objtype (COLUMN) is wrong.");
                        if (T.Column(NewName) != null && !string.Equals(NewName, C.Name, StringComparison.OrdinalIgnoreCase))
                            throw new SqlError(15335, "Error: The new name '" + NewName + "' is already in use as a COLUMN name and would cause a duplicate that is not permitted.");
                        Exec("ALTER TABLE " + T.SqlName + " RENAME COLUMN " + DbObject.Q(C.Name) + " TO " + DbObject.Q(NewName));
                        foreach (var D in new[] { T.Defaults, T.DefaultNames })
                            if (D.Remove(C.Name, out string V)) D[NewName] = V;
                        foreach (IndexDef I in T.Indexes)
                            for (int K = 0; K < I.Columns.Count; K++)
                                if (string.Equals(I.Columns[K], C.Name, StringComparison.OrdinalIgnoreCase)) I.Columns[K] = NewName;
                        C.Name = NewName;
                        Db.SaveColumns(Conn, T);
                        Db.Load(Conn);
                    }
                    else if (Kind == null || Kind == "OBJECT")
                    {
                        DbObject O = Db.Find(P.Count > 1 ? P[^2] : null, P[^1]) ?? throw new SqlError(15248, "Either the parameter @objname is ambiguous or the claimed @objtype (OBJECT) is wrong.");
                        // Only the last part of @newname is used, so 'dbo.NewName' renames the
                        // object to NewName. SQL Server takes @newname literally and would name
                        // the object dbo.NewName, dot included.
                        Move(O, O.SchemaId, O.Schema, ParseName(NewName)[^1]);
                    }
                    else throw SqlError.NotSupported("sp_rename of an " + Kind);
                    Info("Caution: Changing any part of an object name could break scripts and stored procedures.", 15477);
                    return true;
                }
            case "sp_helpdb":
                {
                    string Name_ = ArgText(Args, 0, "@dbname");
                    var List = Engine.Names().Where(N => Name_ == null || string.Equals(N, Name_, StringComparison.OrdinalIgnoreCase)).ToList();
                    if (List.Count == 0) throw new SqlError(15010, "The database '" + Name_ + "' does not exist. Supply a valid database name. To see available databases, use sys.databases.");
                    var Rs = Rows("name nvarchar(128), db_size nvarchar(13), owner nvarchar(128), dbid smallint, created nvarchar(11), status nvarchar(600), compatibility_level tinyint");
                    foreach (string N in List)
                    {
                        Database D = Engine.Get(N, true);
                        double Mb = (File.Exists(D.Path) ? new FileInfo(D.Path).Length : 0) / 1048576.0;
                        // The owner is always sa, the status text is fixed as ONLINE, READ_WRITE
                        // and SIMPLE, and compatibility is 160. db_size is the size of the SQLite
                        // file alone, while SQL Server reports the real owner, state and recovery
                        // model, and counts the data and log files together.
                        Rs.Rows.Add(new object[] { D.Name, Mb.ToString("0.00", CultureInfo.InvariantCulture).PadLeft(10) + " MB", "sa", (short)(long)Engine.DatabaseId(N),
                            D.Created.ToString("MMM dd yyyy", CultureInfo.InvariantCulture), "Status=ONLINE, Updateability=READ_WRITE, UserAccess=MULTI_USER, Recovery=SIMPLE, Version=957, Collation=SQL_Latin1_General_CP1_CI_AS, SQLSortOrder=52", (byte)160 });
                    }
                    Out.Add(Rs);
                    if (Name_ != null)
                    {
                        Database D = Engine.Get(List[0], true);
                        long Kb = (File.Exists(D.Path) ? new FileInfo(D.Path).Length : 0) / 1024;
                        // The log row names the SQLite write-ahead file and always shows 0 KB,
                        // with fixed maxsize and growth, whatever that file holds. The data row's
                        // maxsize and growth are fixed too, unlike SQL Server's settings for each
                        // file.
                        Out.Add(Rows("name nchar(128), fileid smallint, filename nchar(260), filegroup nvarchar(128), size nvarchar(18), maxsize nvarchar(18), growth nvarchar(18), usage varchar(9)",
                            new object[] { D.Name, (short)1, D.Path, "PRIMARY", Kb + " KB", "Unlimited", "65536 KB", "data only" },
                            new object[] { D.Name + "_log", (short)2, D.Path + "-wal", null, "0 KB", "2147483648 KB", "65536 KB", "log only" }));
                    }
                    return true;
                }
            case "sp_helptext":
                {
                    DbObject O = FindObjectByText(ArgText(Args, 0, "@objname") ?? "", null);
                    if (O?.Definition == null) throw new SqlError(15197, "There is no text for object '" + ArgText(Args, 0, "@objname") + "'.");
                    var Rs = Rows("Text nvarchar(255)");
                    // Each line becomes one row however long it is, though the column is declared
                    // nvarchar(255). SQL Server's sp_helptext breaks a line longer than 255
                    // characters over several rows.
                    foreach (string Line in O.Definition.Split('\n')) Rs.Rows.Add(new object[] { Line + "\n" });
                    Out.Add(Rs);
                    return true;
                }
            default:
                return false;
        }
    }
}
