#region Reference
using System;
#endregion

#pragma warning disable CS1591, CS1573, CS8603

/// <summary>
/// Provides details and attributes of a database used in the Smart Platform, including its name, size, ownership, creation date, status, version, collation, access level, recovery model, log size, row size, and total size.
/// </summary>
[Serializable]
public class DatabaseInfo : Disposable {
    /// <summary>
    /// Gets or sets the name associated with database information.
    /// </summary>
    public string Name { get; set; }

    /// <summary>
    /// Gets or sets the size of the database, which represents the total amount of storage space used by the database.
    /// </summary>
    public string Size { get; set; }

    /// <summary>
    /// Gets or sets the owner of the database. This typically refers to the login name of the database user who has ownership of the database.
    /// </summary>
    public string Owner { get; set; }

    /// <summary>
    /// Gets or sets the date and time when the database was created.
    /// </summary>
    public string Created { get; set; }

    /// <summary>
    /// Gets or sets the current status of the database, such as whether it is online, offline, or in maintenance mode.
    /// </summary>
    public string Status { get; set; }

    /// <summary>
    /// Gets or sets the version of the database.
    /// </summary>
    public string Version { get; set; }

    /// <summary>
    /// Gets or sets the collation setting of the database, which determines how data is sorted and compared.
    /// </summary>
    public string Collation { get; set; }

    /// <summary>
    /// Gets or sets the access level for the database, such as read-only or read-write.
    /// </summary>
    public string Access { get; set; }

    /// <summary>
    /// Gets the recovery model of the database, which determines how the database handles transaction logs.
    /// </summary>
    public string Recovery { get; }

    /// <summary>
    /// Gets the current size of the log file for the database in megabytes (MB).
    /// </summary>
    public string LogSize { get; }

    /// <summary>
    /// Gets the size of the rows in the database as a string.
    /// </summary>
    public string RowSize { get; }

    /// <summary>
    /// Gets the total size of all database files in megabytes.
    /// </summary>
    public string TotalSize { get; }

    /// <summary>
    /// Initializes a new instance of the DatabaseInfo class.
    /// </summary>
    public DatabaseInfo() {
    }

    /// <summary>
    /// Constructor for the DatabaseInfo class that initializes properties by querying information about a specific database.
    /// </summary>
    /// <param name="User">The user for whom the database information is being retrieved.</param>
    /// <param name="RunOption">The run option containing database connection information.</param>
    /// <param name="ProgramId">The unique identifier of the program for which the database information is needed.</param>
    public DatabaseInfo(AdvUser User, RunOption RunOption, int ProgramId) {
        // One platform SqlOption is shared by all three queries below and is disposed when the
        // constructor finishes.
        using (SqlOption sqlOption = new SqlOption(SqlSource.Platform)) {
            // DB_NAME() reports the database the program's query connection is actually using, so
            // it is read first and the later lookups follow from it.
            using (AdvData getDataBaseName = User.Program(RunOption, ProgramId).Query(User, RunOption).ExecSQL(User, RunOption, sqlOption, "Select DB_NAME() as DataBaseName")) {
                if (getDataBaseName.Read()) {
                    Name = getDataBaseName["DataBaseName"].ToString();
                }
            }
            // Without a resolved name no detail or size query runs, and every property except Name
            // stays null.
            if (!string.IsNullOrEmpty(Name)) {
                // The name is quoted with single quotes before being placed into the SQL text. The
                // loop keeps the values of the last row returned.
                using (AdvData databaseDetail = User.Program(RunOption, ProgramId).Query(User, RunOption).ExecSQL(User, RunOption, sqlOption, "select d.*, owner = SUSER_SNAME(d.owner_sid), status = d.state_desc, db_size = (select CAST(SUM(mf.size) * 8. / 1024 AS DECIMAL(8, 2)) from sys.master_files mf WHERE mf.database_id = d.database_id) from sys.databases d where d.name=" + Code.Quote(Name, "'"))) {
                    while (databaseDetail.Read()) {
                        // These null checks only skip missing columns. A DBNull value still passes
                        // and becomes its ToString() text.
                        if (databaseDetail["db_size"] != null) {
                            Size = databaseDetail["db_size"].ToString();
                        }
                        if (databaseDetail["owner"] != null) {
                            Owner = databaseDetail["owner"].ToString();
                        }
                        if (databaseDetail["create_date"] != null) {
                            Created = databaseDetail["create_date"].ToString();
                        }
                        if (databaseDetail["status"] != null) {
                            // Newlines in the status text are turned into HTML line breaks so the
                            // value can be shown directly in a page.
                            Status = databaseDetail["status"].ToString().Replace("\n", "<br/>");
                        }
                        if (databaseDetail["collation_name"] != null) {
                            Collation = databaseDetail["collation_name"].ToString();
                        }
                        if (databaseDetail["compatibility_level"] != null) {
                            // Version holds the compatibility level number, not the server product
                            // version.
                            Version = databaseDetail["compatibility_level"].ToString();
                        }
                        if (databaseDetail["user_access_desc"] != null) {
                            Access = databaseDetail["user_access_desc"].ToString();
                        }
                        if (databaseDetail["recovery_model_desc"] != null) {
                            // Recovery, LogSize, RowSize and TotalSize are get-only, so they can
                            // be assigned only here in the constructor.
                            Recovery = databaseDetail["recovery_model_desc"].ToString();
                        }
                    }
                }
                // sys.master_files stores size in 8 KB pages, so size * 8 / 1024 gives MB. For
                // example, 1280 pages * 8 / 1024 = 10.00 MB. DB_ID() limits the sum to the current
                // database. A file type that is absent sums to NULL, not zero.
                using (AdvData databaseSize = User.Program(RunOption, ProgramId).Query(User, RunOption).ExecSQL(User, RunOption, sqlOption, "select log_size_mb = CAST(SUM(CASE WHEN type_desc = 'LOG' THEN size END) * 8. / 1024 AS DECIMAL(8, 2)),row_size_mb = CAST(SUM(CASE WHEN type_desc = 'ROWS' THEN size END) * 8. / 1024 AS DECIMAL(8, 2)),total_size_mb = CAST(SUM(size) * 8. / 1024 AS DECIMAL(8, 2)) from sys.master_files WITH(NOWAIT) WHERE database_id = DB_ID() GROUP BY database_id")) {
                    if (databaseSize.Read()) {
                        if (databaseSize["log_size_mb"] != null) {
                            LogSize = databaseSize["log_size_mb"].ToString();
                        }
                        if (databaseSize["row_size_mb"] != null) {
                            RowSize = databaseSize["row_size_mb"].ToString();
                        }
                        if (databaseSize["total_size_mb"] != null) {
                            TotalSize = databaseSize["total_size_mb"].ToString();
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Retrieves the specified setting of the database based on the provided action.
    /// </summary>
    /// <param name="User">The user session information.</param>
    /// <param name="RunOption">The run options for the current operation.</param>
    /// <param name="ActionList">A list of available actions.</param>
    /// <param name="Action">The specific action or setting of the database to retrieve.</param>
    /// <param name="DataRow">Additional data row for external data support.</param>
    /// <param name="BaseDetail">Detailed information about the base entity.</param>
    /// <returns>A function result containing the database setting or an error message.</returns>
    public FunctionResult BaseSetting(AdvUser User, RunOption RunOption, JsonList ActionList, string Action, AdvDataRow DataRow, JsonList BaseDetail) {
        // Only the text before the first '.' selects the setting, so "size.anything" resolves the
        // same way as "size".
        string mainAction = Action;
        if (Action.Contains('.')) {
            mainAction = Action.Substring(0, Action.IndexOf('.'));
        }
        // Matching ignores case. Title and icon always return empty text, and any unknown key
        // returns an error result with an empty message.
        switch (mainAction.ToLower()) {
            case "help":
                return Help(User, RunOption);
            case "name":
                return new(Name);
            case "title":
                return new(string.Empty);
            case "icon":
                return new(string.Empty);
            case "size":
                return new(Size);
            case "owner":
                return new(Owner);
            case "created":
                return new(Created);
            case "status":
                return new(Status);
            case "version":
                return new(Version);
            default:
                return new(ResultType.MsgError, string.Empty);
        }
    }

    /// <summary>
    /// Function to provide help on editing the data setting
    /// </summary>
    /// <param name="User">User information requesting help</param>
    /// <param name="RunOption">Additional options for running the function</param>
    /// <returns>Function result containing help information as JSON or an error message</returns>
    private FunctionResult Help(AdvUser User, RunOption RunOption) {
        // The help keys listed here mirror the cases handled by BaseSetting. Add or remove keys in
        // both places together.
        using (AdvObjectItem createjsonsetting = new AdvObjectItem("List", ComponentType.ListView)) {
            using (JsonList jsonSetting = new JsonObject()) {
                jsonSetting.Add("name", "");
                jsonSetting.Add("title", "");
                jsonSetting.Add("icon", "");
                jsonSetting.Add("size", "");
                jsonSetting.Add("owner", "");
                jsonSetting.Add("created", "");
                jsonSetting.Add("status", "");
                jsonSetting.Add("version", "");
                return new(ElementCompiler.Compile(User, RunOption, createjsonsetting, RunOption.DrawOption, jsonSetting));
            }
        }
    }

    /// <summary>
    /// Releases the resources used by the DatabaseInfo class.
    /// </summary>
    /// <param name="disposing">Indicates whether to release resources explicitly or let the garbage collector do it automatically.</param>
    protected override void Dispose(bool disposing) {
        if (!disposed) {
            disposed = true;
        }
        // Nothing is owned by this class, so disposal only marks the flag and defers to the base
        // class.
        base.Dispose(true);
    }
}

/// <summary>
/// Provides a class for retrieving the last backup information of a database.
/// </summary>
internal static class DatabaseInfomation {
    /// <summary>
    /// Retrieves the last backup information of a database.
    /// </summary>
    /// <param name="User">The user for authentication and authorization.</param>
    /// <param name="RunOption">The run options for the database operation.</param>
    /// <param name="ProgramId">The ID of the program.</param>
    /// <returns>
    /// Returns the last backup information of the database as an `AdvData` object.
    /// The returned object contains the following columns:
    /// - database_name: The name of the database.
    /// - backup_start_date: The date and time when the last backup started.
    /// - physical_device_name: The physical device name where the backup is stored.
    /// If no data is found, returns an `AdvData` object with an error result.
    /// </returns>
    public static AdvData LastBackup(AdvUser User, RunOption RunOption, int ProgramId) {
        // The database name is resolved through the program's own connection so that the msdb
        // lookup targets the database that program actually uses.
        using (SqlOption sqlOption = new SqlOption(SqlSource.Platform)) {
            using (AdvData getDataBaseName = User.Program(RunOption, ProgramId).Query(User, RunOption).ExecSQL(User, RunOption, sqlOption, "Select DB_NAME() as DataBaseName")) {
                if (getDataBaseName.Read()) {
                    string dbname = getDataBaseName["DataBaseName"].ToString();
                    // Backups are matched by name, and the highest media_set_id is taken as the
                    // most recent. TOP 1 returns at most one row.
                    string sqlStr = "SELECT top 1 bs.database_name,bs.backup_start_date,bmf.physical_device_name from msdb.dbo.backupmediafamily bmf JOIN msdb.dbo.backupset bs ON bs.media_set_id = bmf.media_set_id WHERE bs.database_name = " + Code.Quote(dbname, "'") + " ORDER BY bmf.media_set_id DESC;";
                    // The returned AdvData is not disposed here. Ownership passes to the caller.
                    return User.Program(RunOption, ProgramId).Query(User, RunOption).ExecSQL(User, RunOption, sqlOption, sqlStr);
                } else {
                    // This path is reached only when DB_NAME() returns no row. An empty backup
                    // history instead comes back as an empty result from the query above.
                    return new AdvData(ResultType.MsgError, -1, User.Message(Messages.NoDataFound));
                }
            }
        }
    }
}
