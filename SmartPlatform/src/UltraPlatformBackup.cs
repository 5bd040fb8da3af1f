/*
 * Creates backups of a business's databases and files under \files\backup\ and records each one in
 * the BusinessBackups table. Draw reads the action from the [ACTIONTYPE] tag of the command text,
 * and CreateBackup reads the backup kind from [BACKUPTYPE]. Database backups go through
 * UltraConnections, which gathers the business's distinct connection strings, derives a .bak name
 * per database and collects the per-connection results. File backups zip the application's file
 * tree. Both paths end in SaveBackup, which inserts the record, and failures are logged and
 * returned as information-window messages.
 */
using System.IO;
public static class UltraPlatformBackup
{
    public static FunctionResult Draw(AdvUser User, RunOption RunOption,
                             string UltraCode, AdvDataRow DataRow, JsonList BaseDetail)
    {
        // Tag contents are lowercased, so "Create" and "CREATE" both match. An unknown or missing
        // action yields the ErrorFindParameter message.
        switch (Code.GetTagBetween(UltraCode, "[ACTIONTYPE]", "[/ACTIONTYPE]").ToLower())
        {
            case "create":
                return CreateBackup(User, RunOption, UltraCode, BaseDetail);
            case "delete":
                return DeleteBackup(User, RunOption);
            default:
                return new FunctionResult(User.Message(Messages.ErrorFindParameter));
        }
    }


    public static AdvData BackupList(AdvUser User, RunOption RunOption, SqlPaging SqlPaging)
    {
        using (AdvSql Sql = new AdvSql(SqlSource.Platform, "BusinessBackupsInfo"))
        {
            // Lists only rows whose Deleted field is false, highest BusinessBackupId first, using
            // the business's own query object and the given paging.
            Sql.Append("Deleted", false, FieldType.NotDelete);
            Sql.OrderBy = "BusinessBackupId desc";

            return User.Business(RunOption).Query().ExecSQL(User, RunOption, Sql.SqlOption, SqlPaging, Sql.Create());
        }
    }

    public static FunctionResult CreateBackup(AdvUser User, RunOption RunOption, string UltraCode, JsonList BaseDetail)
    {
        switch (Code.GetTagBetween(UltraCode, "[BACKUPTYPE]", "[/BACKUPTYPE]").ToLower())
        {
            case "database":
                return CreateDataBase(User, RunOption, User.Business(RunOption));
            case "file":
                return CreateFile(User, RunOption, User.Business(RunOption));
            // Runs the database backup before the file backup and merges both results into one.
            // The file backup runs even if the database backup failed.
            case "databasefile":
                FunctionResult FunctionResult = new FunctionResult();

                FunctionResult.Append(CreateDataBase(User, RunOption, User.Business(RunOption)));
                FunctionResult.Append(CreateFile(User, RunOption, User.Business(RunOption)));

                return FunctionResult;
            default:
                return new FunctionResult(ResultType.InformationWindow, User.Message(Messages.ErrorNotEnoughParam));
        }
    }

    public static FunctionResult CreateDataBase(AdvUser User, RunOption RunOption, Business SelectBusiness)

    {
        var Connections = new UltraConnections();

        // A business-wide database connection wins. Program connections are examined only when it
        // is empty.
        if (!string.IsNullOrEmpty(SelectBusiness.BusinessDataBase))
        {
            Connections.Add("Business", Application.GetDecryptConnection(SelectBusiness.BusinessDataBase));
        }
        else
        {
            foreach (BusinessProgram BusinessProgram in SelectBusiness.Programs)
            {
                // بدست آوردن۲ نواقع همه برنامه های قابل دسترس
                string Connection = Application.GetDecryptConnection(BusinessProgram.ProgramConnection).Trim();

                if (!string.IsNullOrEmpty(Connection))
                {
                    // Connections are deduplicated ignoring case, so programs sharing one database
                    // are backed up once, under the first program's name.
                    if (!Connections.ContainsValue(Connection))
                    {
                        Connections.Add(BusinessProgram.ProgramName, Connection);
                    }
                }
            }
        }

        // With nothing to back up, the failure is logged and returned before any file is touched.
        if (Connections.Count == 0)
        {
            Application.Savelog(User, RunOption, LogType.Backup, ResultType.InformationWindow, Titles.BackUp, Messages.ErrorInBackup, "Empty Connection");
            return new FunctionResult(ResultType.InformationWindow, User.Message(Messages.ErrorInBackup) + "Empty Connection");
        }

        // تعداد لینک هایی که تکراری می باشد حذف گردیده است
        // حال استخراج نام انگلیسی هر اتصال یا
        // database address
        // همچنین استخراح نام هر دیتابیس  که نام فایل می باشد
        string BackupPath = @"\files\backup\";
        // Each connection's file address is built from the virtual backup folder, the database
        // name and the date.
        foreach (UltraConnection Connection in Connections)
        {
            //جدا سازی رشته اتصال و مشخص سازی آدرس مسیر و نام پایگاه داده
            string DataBaseConnection = Connection.Connection;

            // The search for "database" ignores case and takes the 9 characters after its
            // start as "database=". For example "database=Shop;" gives "Shop". Without a following
            // ';' the name and address stay null.
            int idbname = DataBaseConnection.IndexOf("database", StringComparison.OrdinalIgnoreCase);

            if (idbname > -1)
            {
                int idbnameend = DataBaseConnection.IndexOf(";", idbname);

                if (idbnameend > -1)
                {
                    Connection.DataBaseName = DataBaseConnection.Substring(9 + idbname, idbnameend - idbname - 9);

                    // The Gregorian date is formatted yyyy-MM-dd, so the file is
                    // name_yyyy-MM-dd.bak. A second run on the same day targets the same file,
                    // which the deletion step below removes first.
                    string DateString = AdvDate.ToString(User, RunOption, CalendarType.Gregorian, DateTime.Now, "yyyy-MM-dd");

                    Connection.DataBaseAddress = BackupPath + Connection.DataBaseName + "_" + DateString + ".bak";
                }
            }
        }

        // حذف همه فایل هایی که از نوع بک آپ باشد از دایرکتوری بک آپ
        try
        {
            // Any failure here aborts the whole run before any backup is taken.
            foreach (UltraConnection Connection in Connections)
            {
                var FileInfo = new FileInfo(Connection.DataBaseAddress);

                if (FileInfo.Exists)
                {
                    FileInfo.Delete();
                }
            }
        }
        catch (Exception ex)
        {
            Application.Savelog(User, RunOption, LogType.Backup, ResultType.InformationWindow, Titles.BackUp, Messages.ErrorInBackup, ex.Message);
            return new FunctionResult(ResultType.InformationWindow, User.Message(Messages.ErrorInBackup) + ex.Message);
        }

        // ایجاد بک آپ
        // حال گرفتن بک آپ از همه اتصالات مختلف و ثبت آدرس واقعی آنها
        try
        {
            // The backup folder is created on demand.
            if (!Application.Files.DirectoryExists(User, RunOption, BackupPath))
            {
                Application.Files.CreateDirectory(User, RunOption, BackupPath);
            }

            foreach (UltraConnection Connection in Connections)
            {
                // The stored address is virtual. MapPath yields the physical path that is given to
                // the database backup.
                string BackupRealAddress = Application.Files.MapPath(User, Connection.DataBaseAddress);

                // Each database is backed up through the current user's query object, passing only
                // the database name and the physical path.
                Connection.Result = DatabaseHandler.Backup(User, RunOption, User.Query(RunOption), Connection.DataBaseName, BackupRealAddress);

                // A Successfull or NotSet backup result is replaced by the result of inserting the
                // record. Connections.Result then reports either the backup failure or the record
                // failure, and a failing connection does not stop the others.
                if (Connection.Result.ResultType == ResultType.Successfull || Connection.Result.ResultType == ResultType.NotSet)
                {
                    Connection.Result = SaveBackup(User, RunOption, SelectBusiness, UltraBackupType.DataBase, BackupStatus.Success, Connection.DataBaseAddress);
                }
            }

            return Connections.Result(User);
        }
        catch (Exception ex)
        {
            Application.Savelog(User, RunOption, LogType.Backup, ResultType.InformationWindow,
                Titles.BackUp, Messages.ErrorInBackup, ex.Message);
            return new FunctionResult(ResultType.InformationWindow, User.Message(Messages.ErrorInBackup) + ex.Message);
        }
    }

    public static FunctionResult CreateFile(AdvUser User, RunOption RunOption, Business SelectBusiness)
    {
        //File2016 - 01 - 22.zip خط زیر نام گذاری می کند و
        //در آدرس زیر ذخیره می کند
        string filename = "File" + AdvDate.ToString(User, RunOption, CalendarType.Gregorian, DateTime.Now, "yyyy-MM-dd") + ".zip";

        //در اینجا تعیین می شود که فایل زیپ در کدام دایرکتوری ذخیره شود
        string BackupPath = @"\files\backup\";

        try
        {
            if (!Application.Files.DirectoryExists(User, RunOption, BackupPath))
            {
                Application.Files.CreateDirectory(User, RunOption, BackupPath);
            }

            //حذف فایل zip قبلی
            try
            {
                // An existing zip with today's name is removed first. If that fails, the run stops
                // with the exception text appended to the message.
                if (Application.Files.Exists(User, RunOption, BackupPath + filename))
                {
                    Application.Files.Delete(User, RunOption, BackupPath + filename);
                }
            }
            catch (Exception ex)
            {
                Application.Savelog(User, RunOption, LogType.Backup, ResultType.InformationWindow, Titles.BackUp, Messages.ErrorInBackup, ex.Message);
                return new FunctionResult(ResultType.InformationWindow, User.Message(Messages.ErrorInBackup) + ex.Message);
            }

            using (AdvZip AdvZip = new AdvZip(Application.Files))
            {
                AdvZip.Items = new AdvFiles();

                // گرفتن بک آپ فایل 
                foreach (var FileInfo in Application.Files.Files(User, RunOption, Application.Files.RootDirectory, "*.*", SearchOption.AllDirectories))
                {
                    if (!FileInfo.FileAddress.StartsWith("/files/backup/", StringComparison.OrdinalIgnoreCase) &&
                       !FileInfo.FileAddress.Contains("__history", StringComparison.OrdinalIgnoreCase) &&
                       !FileInfo.FileAddress.Contains("__thumb", StringComparison.OrdinalIgnoreCase))
                        AdvZip.Items.Add(FileInfo);
                }

                // Only a successful compression is recorded. Any other result returns the plain
                // ErrorInBackup message.
                if (AdvZip.Compress(User, RunOption, BackupPath, filename) == ResultType.Successfull)
                {
                    SqlResult SqlResult = SaveBackup(User, RunOption, SelectBusiness, UltraBackupType.Files, BackupStatus.Success, BackupPath + filename);

                    return FunctionBase.ToResult(User, RunOption, SqlResult);
                }
                else
                {
                    return new FunctionResult(ResultType.InformationWindow, User.Message(Messages.ErrorInBackup));
                }
            }
        }
        catch (Exception ex)
        {
            Application.Savelog(User, RunOption, LogType.Backup, ResultType.InformationWindow, Titles.BackUp, Messages.ErrorInBackup, ex.Message);
            // The exception is logged with its message, but the returned text carries only the
            // generic ErrorInBackup message.
            return new FunctionResult(ResultType.InformationWindow, User.Message(Messages.ErrorInBackup));

        }

    }

    public static SqlResult SaveBackup(AdvUser User, RunOption RunOption, Business SelectBusiness, UltraBackupType BackupType, BackupStatus BackupStatus, string BackupAddress)
    {
        using (SqlOption SqlOption = new SqlOption(SqlSource.Platform))
        {
            using (var Param = new JsonArray())
            {
                // The size defaults to 1 when no file info is found at the address.
                long BackupSize = 1;
                AdvFile SelectedFile = Application.Files.FileInfo(User, RunOption, BackupAddress);
                if (SelectedFile != null)
                    BackupSize = SelectedFile.Length;

                Param.Add("UserId", User.UserId, FieldType.Numeric);
                Param.Add("BusinessId", SelectBusiness.BusinessId, FieldType.Numeric);
                // The record is tied to the business with program id 0. BackupCode is a new GUID,
                // and both the backup name and the date are the current time as text.
                Param.Add("ProgramId", 0, FieldType.Numeric);
                Param.Add("BackupCode", Code.GetGuid(), FieldType.Text);
                Param.Add("BackupType", (int)BackupType, FieldType.Numeric);
                Param.Add("BackupName", DateTime.Now.ToString(), FieldType.Text);
                Param.Add("BackupAddress", BackupAddress, FieldType.Text);
                Param.Add("BackupDate", DateTime.Now.ToString(), FieldType.Date);
                Param.Add("BackupStatus", (int)BackupStatus, FieldType.Numeric);
                Param.Add("BackupSize", BackupSize, FieldType.Numeric);
                Param.Add("Deleted", false, FieldType.NotDelete);

                // Inserts the row into BusinessBackups on the platform source, naming
                // BusinessBackupId, the column that BackupList sorts by.
                return Application.Query.ProInsert(User, RunOption, SqlOption, "BusinessBackups", Param, "BusinessBackupId");
            }
        }
    }

    public static FunctionResult DeleteBackup(AdvUser User, RunOption RunOption)
    {
        // Performs no deletion; it returns a result carrying the ErrorInSave message.
        return new FunctionResult(User.Message(Messages.ErrorInSave));
    }
}
