/*
 * Runs backup actions driven by an UltraCode script. Draw reads the [ACTIONTYPE] tag and
 * CreateBackup reads [BACKUPTYPE] to choose a database backup, a file archive or both. Each
 * creator writes its artifact under \Files\Backup\ and then calls SaveBackup, which inserts a row
 * into BusinessBackups. BackupList reads those rows back, newest first. Every step reports through
 * ActionResult rather than by throwing.
 */
using System;
using System.IO;
public static class UltraBackup
{
    public static ActionResult Draw(AdvUser User, RunOption RunOption, string UltraCode, AdvDataRow DataRow, DetailList BaseDetail)
    {
        string ActionType = Code.GetTagBetween(UltraCode, "[ACTIONTYPE]", "[/ACTIONTYPE]"); ;
        // Tag values are compared lower-cased, so "Create" and "CREATE" both match; any other
        // value returns ErrorFindParameter.
        switch (ActionType.ToLower())
        {
            case "create":
                return CreateBackup(User, RunOption, UltraCode, BaseDetail);
            case "delete":
                return DeleteBackup(User, RunOption);
            default:
                {
                    return new ActionResult(User.Message(Messages.ErrorFindParameter));
                }
        }
    }
    public static AdvData BackupList(AdvUser User, RunOption RunOption, SqlPaging SqlPaging)
    {
        using (AdvSql Sql = new AdvSql(SqlSource.Platform, "BusinessBackupsInfo"))
        {
            // Only rows whose Deleted flag is false are listed, and the descending id order puts
            // the latest backup on the first page.
            Sql.Append("Deleted", false, FieldType.Boolean);
            Sql.OrderBy = "BusinessBackupId desc";
            return User.Business(RunOption).Query().ExecSQL(User, RunOption, Sql.SqlOption, SqlPaging, Sql.Create());
        }
    }
    public static ActionResult CreateBackup(AdvUser User, RunOption RunOption, string UltraCode, DetailList BaseDetail)
    {
        string BackupType = Code.GetTagBetween(UltraCode, "[BACKUPTYPE]", "[/BACKUPTYPE]"); ;
        switch (BackupType.ToLower())
        {
            case "database":
                return CreateDataBase(User, RunOption, BaseDetail);
            case "file":
                return CreateFile(User, RunOption, BaseDetail);
            case "databasefile":
                // Both creators always run, so the file archive is still attempted when the
                // database backup fails, and their two results are appended into one message.
                ActionResult ActionResult = new ActionResult(ResultType.Success);
                ActionResult.Append(CreateDataBase(User, RunOption, BaseDetail));
                ActionResult.Append(CreateFile(User, RunOption, BaseDetail));
                return ActionResult;
            default:
                return new ActionResult(ResultType.Error, User.Message(Messages.ErrorNotEnoughParam));
        }
    }
    public static ActionResult CreateDataBase(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        string BackupFolder = "";
        string DatabaseName = "";
        string ConnectionString = Application.GetDecryptConnection(User.Business(RunOption).ConnectionString);
        // The database name is read from the decrypted connection string: find "database" in any
        // case, stop at the next ';' or at the end, and skip 9 characters for "database=".
        int ConnectionPosition = ConnectionString.IndexOf("database", StringComparison.OrdinalIgnoreCase);
        if (ConnectionPosition < 0) return new ActionResult(ResultType.Error, User.Message(Messages.ErrorInBackup));
        int ConnectionEndPosition = ConnectionString.IndexOf(";", ConnectionPosition);
        if (ConnectionEndPosition < 0) ConnectionEndPosition = ConnectionString.Length;
        // Example: in "Server=x;Database=Shop;User Id=y", "Database" starts at 9 and ';' is at 22,
        // so Substring(18, 4) gives "Shop".
        DatabaseName = ConnectionString.Substring(9 + ConnectionPosition, ConnectionEndPosition - ConnectionPosition - 9);
        // The date uses the Persian calendar at day precision, so a second run on the same day
        // reuses the file name.
        string BackupName = "Data" + AdvDate.ToString(User, RunOption, CalendarType.Persian, DateTime.Now, "yyyy-MM-dd");
        BackupFolder = @"\Files\Backup\";
        string BackupPath = BackupFolder + DatabaseName + "_" + BackupName + ".bak";
        try
        {
            FileInfo ServerFile = new FileInfo(BackupPath);
            // Any earlier backup with the same name is removed first, so the newest run on a day
            // replaces the older file.
            if (ServerFile.Exists) ServerFile.Delete();
        }
        catch (Exception ex)
        {
            return new ActionResult(User.Message(Messages.ErrorInBackup) + ex.Message);
        }
        try
        {
            if (!Application.Files.DirectoryExists(User, RunOption, BackupFolder))
            {
                DirectoryInfo CreateDirectory = Application.Files.CreateDirectory(User, RunOption, BackupFolder);
            }
            string MapPath = Application.Files.MapPath(User, BackupPath);
            SqlResult BackupResult = DatabaseHandler.Backup(User, RunOption, User.Query(RunOption), DatabaseName, MapPath);
            // The backup result counts as success when it is Success or when it is still the
            // enum's zero value.
            if (BackupResult.ResultType == ResultType.Success || BackupResult.ResultType == 0)
            {
                // The stored address is the virtual BackupPath, not the mapped physical path
                // handed to the database.
                return SaveBackup(User, RunOption, UltraBackupType.DataBase, BackupPath);
            }
            else
            {
                return new ActionResult(ResultType.Error, User.Message(BackupResult.Message));
            }
        }
        catch (Exception ex)
        {
            return new ActionResult(ResultType.Error, User.Message(Messages.ErrorInBackup) + ex.Message);
        }
    }
    public static ActionResult CreateFile(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        // The archive is named "File" plus the Persian date and ".zip", so it also repeats once
        // per day.
        string FileName = "File" + AdvDate.ToString(User, RunOption, CalendarType.Persian, DateTime.Now, "yyyy-MM-dd") + ".zip";
        string FilePath = @"\Files\Backup\";
        try
        {
            if (!Application.Files.DirectoryExists(User, RunOption, FilePath))
            {
                DirectoryInfo CreateDirectory = Application.Files.CreateDirectory(User, RunOption, FilePath);
            }
            using (AdvZip AdvZip = new AdvZip(Application.Files))
            {
                // Every file under the program's root directory, across all subfolders, goes into
                // the archive.
                AdvZip.Items = User.Program(RunOption).Files.Files(User, RunOption, User.Program(RunOption).Files.RootDirectory, "*.*", System.IO.SearchOption.AllDirectories);
                ResultType CompressResult = AdvZip.Compress(User, RunOption, FilePath, FileName);
                if (CompressResult == ResultType.Success)
                {
                    return SaveBackup(User, RunOption, UltraBackupType.Files, FilePath + FileName);
                }
                else
                {
                    return new ActionResult(ResultType.Error, User.Message(Messages.ErrorInBackup));
                }


            }
        }
        catch (Exception ex)
        {
            // The exception text goes only to the log; the caller gets the generic ErrorInBackup
            // message.
            Application.Savelog(User, RunOption, LogType.Error, ResultType.Error, Titles.BackUp, Messages.ErrorInBackup, ex.Message);
            return new ActionResult(ResultType.Error, User.Message(Messages.ErrorInBackup));
        }
    }
    public static ActionResult SaveBackup(AdvUser User, RunOption RunOption, UltraBackupType BackupType, string BackupAddress)
    {
        using (DetailList Detail = new DetailList())
        {
            // The size defaults to 1 so that a row is still written when the file lookup returns
            // null.
            long FileSize = 1;
            AdvFile FileInfo = Application.Files.FileInfo(User, RunOption, BackupAddress);
            if (FileInfo != null) FileSize = FileInfo.Length;
            Detail.Add("UserId", User.UserId, FieldType.Integer);
            Detail.Add("BusinessId", User.BusinessId, FieldType.Integer);
            Detail.Add("ProgramId", 0, FieldType.Integer);
            Detail.Add("BackupType", (int)BackupType, FieldType.Integer);
            // BackupName holds the current timestamp text, not the file name; the file path is
            // kept in BackupAddress.
            Detail.Add("BackupName", DateTime.Now.ToString(), FieldType.nvarchar);
            Detail.Add("BackupAddress", BackupAddress, FieldType.nvarchar);
            Detail.Add("BackupDate", DateTime.Now.ToString(), FieldType.DateTime);
            // New records always get ProgramId 0 and BackupStatus 1.
            Detail.Add("BackupStatus", 1, FieldType.Integer);
            Detail.Add("BackupSize", FileSize, FieldType.Integer);
            Detail.Add("Deleted", false, FieldType.Boolean);
            using (SqlOption SqlOption = new SqlOption(SqlSource.Platform))
            {
                // The insert goes to the platform source, with BusinessBackupId as the generated
                // key.
                SqlResult SqlResult = User.Business(RunOption).Query().ProInsert(User, RunOption, SqlOption, "BusinessBackups", Detail, "BusinessBackupId");
                if (SqlResult.ResultType == ResultType.Success)
                {
                    return new ActionResult(User.Message(Messages.SuccessSave));
                }
                else
                {
                    return new ActionResult(ResultType.Error, User.Message(Messages.ErrorInSave));
                }
            }
        }
    }
    public static ActionResult DeleteBackup(AdvUser User, RunOption RunOption)
    {
        return new ActionResult(User.Message(Messages.ErrorInSave));
    }
}
