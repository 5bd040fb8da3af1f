// Stand-in for Microsoft SQL Server (not the real server): the engine. Each database is a SQLite
// file <name>.sqlite in the data folder (made empty on first use); sessions share one Database
// object per file, whose lock lets one batch at a time run on it.
using System.Globalization;
using Microsoft.Data.Sqlite;

namespace SqlServerStandIn.Engine;

public sealed class SqliteEngine : IEngine
{
    public readonly string DataFolder;
    readonly Dictionary<string, Database> Databases = new Dictionary<string, Database>(StringComparer.OrdinalIgnoreCase);
    public const string Version = "Microsoft SQL Server 2022 (RTM) - 16.0.1000.6 (X64) \n\tStand-in for SQL Server: T-SQL run on SQLite " + "\n";
    public string ServerName => Environment.MachineName.ToUpperInvariant();

    public SqliteEngine(string DataFolder)
    {
        this.DataFolder = Path.GetFullPath(DataFolder);
        Directory.CreateDirectory(this.DataFolder);
    }

    public ISession OpenSession(string Database, string UserName) =>
        new Session(this, Get(string.IsNullOrEmpty(Database) ? "master" : Database, true), UserName ?? "sa");

    static readonly string[] SystemDatabases = { "master", "tempdb", "model", "msdb" };

    /// <summary>The names of the databases: the system ones, then the others in the order they were made.</summary>
    public List<string> Names()
    {
        var Files = Directory.GetFiles(DataFolder, "*.sqlite").OrderBy(F => File.GetCreationTimeUtc(F)).ThenBy(F => F, StringComparer.Ordinal)
            .Select(F => Path.GetFileNameWithoutExtension(F)).ToList();
        return SystemDatabases.Concat(Files.Where(F => !SystemDatabases.Contains(F, StringComparer.OrdinalIgnoreCase))).ToList();
    }

    public bool Exists(string Name) => SystemDatabases.Contains(Name, StringComparer.OrdinalIgnoreCase) || FindFile(Name) != null;

    string FindFile(string Name) => Directory.GetFiles(DataFolder, "*.sqlite")
        .FirstOrDefault(F => string.Equals(Path.GetFileNameWithoutExtension(F), Name, StringComparison.OrdinalIgnoreCase));

    /// <summary>
    /// Ids come from each database's position in Names(), so dropping a database renumbers every
    /// later one, while SQL Server keeps a database_id fixed for the life of the database.
    /// </summary>
    public object DatabaseId(string Name)
    {
        int I = Names().FindIndex(N => string.Equals(N, Name, StringComparison.OrdinalIgnoreCase));
        return I < 0 ? null : (long)(I + 1);
    }

    public object DatabaseName(long Id)
    {
        var L = Names();
        return Id >= 1 && Id <= L.Count ? L[(int)Id - 1] : null;
    }

    /// <summary>The database of that name; Create makes its file when it is missing, else error 911.</summary>
    public Database Get(string Name, bool Create)
    {
        lock (Databases)
        {
            if (Databases.TryGetValue(Name, out Database Db) && File.Exists(Db.Path)) return Db;
            string File_ = FindFile(Name);
            if (File_ == null)
            {
                if (!Create && !SystemDatabases.Contains(Name, StringComparer.OrdinalIgnoreCase))
                    throw new SqlError(911, "Database '" + Name + "' does not exist. Make sure that the name is entered correctly.");
                File_ = Path.Combine(DataFolder, Name + ".sqlite");
            }
            Db = new Database(Path.GetFileNameWithoutExtension(File_), File_);
            using (var Conn = Open(Db)) { }
            Databases[Name] = Db;
            if (string.Equals(Db.Name, "msdb", StringComparison.OrdinalIgnoreCase)) MakeMsdb();
            return Db;
        }
    }

    /// <summary>A SQLite connection to the database's file, with its catalog tables.</summary>
    public static SqliteConnection Open(Database Db)
    {
        var Conn = new SqliteConnection(new SqliteConnectionStringBuilder { DataSource = Db.Path, Pooling = false, DefaultTimeout = 120 }.ToString());
        Conn.Open();
        using var Cmd = Conn.CreateCommand();
        Cmd.CommandText = "PRAGMA journal_mode=WAL; PRAGMA synchronous=NORMAL; PRAGMA busy_timeout=30000; PRAGMA legacy_alter_table=ON;";
        Cmd.ExecuteNonQuery();
        Database.EnsureInternal(Conn);
        return Conn;
    }

    public void Drop(string Name)
    {
        // The files are deleted without checking whether other sessions still use the database,
        // and a system database such as master can be dropped here too; SQL Server refuses the
        // first with error 3702 and the second with error 3708.
        lock (Databases)
        {
            Database Db = Get(Name, false);
            lock (Db.Gate)
            {
                SqliteConnection.ClearAllPools();
                foreach (string F in new[] { Db.Path, Db.Path + "-wal", Db.Path + "-shm" }) if (File.Exists(F)) File.Delete(F);
                Databases.Remove(Name);
            }
        }
    }

    /// <summary>msdb's backup history tables, read by the backup pages.</summary>
    void MakeMsdb()
    {
        using var S = new Session(this, Databases["msdb"], "sa");
        foreach (var O in S.ExecuteBatch(
            "IF OBJECT_ID('dbo.backupset') IS NULL CREATE TABLE dbo.backupset(backup_set_id int IDENTITY(1,1) PRIMARY KEY, media_set_id int, " +
            "database_name nvarchar(128), backup_start_date datetime, backup_finish_date datetime, type char(1), backup_size numeric(20,0), " +
            "compressed_backup_size numeric(20,0), server_name nvarchar(128), machine_name nvarchar(128), collation_name nvarchar(128), user_name nvarchar(128));" +
            "IF OBJECT_ID('dbo.backupmediafamily') IS NULL CREATE TABLE dbo.backupmediafamily(media_set_id int IDENTITY(1,1) PRIMARY KEY, " +
            "family_sequence_number tinyint, physical_device_name nvarchar(260), device_type tinyint);", Array.Empty<Parameter>()))
            if (O is Message M && M.IsError) throw new InvalidOperationException(M.Text);
    }

    /// <summary>Writes a finished backup into msdb's history.</summary>
    public void RecordBackup(string Database, string PathName, DateTime Start, long Size)
    {
        Get("msdb", true);
        using var S = new Session(this, Databases["msdb"], "sa");
        var P = new List<Parameter>
        {
            new Parameter { Name = "@db", Value = Database }, new Parameter { Name = "@path", Value = PathName },
            new Parameter { Name = "@start", Value = Start, Type = Types.Make(SqlType.DateTime) },
            new Parameter { Name = "@size", Value = Size, Type = Types.Make(SqlType.BigInt) },
            new Parameter { Name = "@server", Value = ServerName }
        };
        foreach (var O in S.ExecuteBatch("INSERT INTO dbo.backupmediafamily(family_sequence_number, physical_device_name, device_type) VALUES (1, @path, 2);" +
            "INSERT INTO dbo.backupset(media_set_id, database_name, backup_start_date, backup_finish_date, type, backup_size, compressed_backup_size, server_name, machine_name, collation_name, user_name) " +
            "VALUES (SCOPE_IDENTITY(), @db, @start, getdate(), 'D', @size, @size, @server, @server, 'SQL_Latin1_General_CP1_CI_AS', 'sa')", P))
            if (O is Message M && M.IsError) throw new InvalidOperationException(M.Text);
    }

    /// <summary>
    /// Every value is a string or null, while SQL Server returns int for EngineEdition,
    /// IsClustered, IsSingleUser and IsFullTextInstalled, so comparisons against these values can
    /// differ.
    /// </summary>
    public object ServerProperty(string Name) => Name?.ToLowerInvariant() switch
    {
        "productversion" => "16.0.1000.6", "productlevel" => "RTM", "edition" => "Developer Edition (64-bit)", "engineedition" => "3",
        "servername" or "machinename" => ServerName, "collation" => "SQL_Latin1_General_CP1_CI_AS", "isfulltextinstalled" => "0",
        "instancename" => null, "productmajorversion" => "16", "isclustered" => "0", "issingleuser" => "0",
        _ => null
    };

    /// <summary>Fills the connection's temp tables behind sys.databases and sys.master_files.</summary>
    public void FillDatabaseViews(SqliteConnection Conn)
    {
        using var Cmd = Conn.CreateCommand();
        var Sb = new System.Text.StringBuilder("DELETE FROM temp.__databases; DELETE FROM temp.__master_files;");
        var L = Names();
        for (int I = 0; I < L.Count; I++)
        {
            string F = FindFile(L[I]);
            string Created = (F != null ? File.GetCreationTime(F) : DateTime.Today).ToString(Types.DateTimeFormat, CultureInfo.InvariantCulture);
            long Size = F != null ? new FileInfo(F).Length : 0, Log = F != null && File.Exists(F + "-wal") ? new FileInfo(F + "-wal").Length : 0;
            string N = L[I].Replace("'", "''");
            Sb.Append($"INSERT INTO temp.__databases VALUES ('{N}', {I + 1}, '{Created}');");
            Sb.Append($"INSERT INTO temp.__master_files VALUES ({I + 1}, 1, 0, 'ROWS', '{N}', '{(F ?? "").Replace("'", "''")}', {Math.Max(1, Size / 8192)});");
            Sb.Append($"INSERT INTO temp.__master_files VALUES ({I + 1}, 2, 1, 'LOG', '{N}_log', '{(F ?? "").Replace("'", "''")}-wal', {Math.Max(1, Log / 8192)});");
        }
        Cmd.CommandText = Sb.ToString();
        Cmd.ExecuteNonQuery();
    }
}
