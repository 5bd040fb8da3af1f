/*
 * Saves file details to the database and reads them back, and collects EXECUTE statements from
 * parsed T-SQL. FileControl.Insert and Confirm look up a file's metadata through the program's
 * Files, pack it with the current user's ids into one parameter list and send it to a stored
 * procedure, turning that call's result into an AdvResult. SelectTop reads the caller's newest
 * file rows into an AdvFiles collection. ExecVisitor is a ScriptDom visitor: when a parsed
 * fragment is walked with it, it keeps each EXECUTE statement it meets.
 */
using System;
using System.Collections.Generic;
using Microsoft.SqlServer.TransactSql.ScriptDom;

/// <summary>
/// جمع‌آوری دستورات اجرای موجود در متن اسکریپت
/// </summary>
internal class ExecVisitor : TSqlFragmentVisitor
{
    /// <summary>
    /// ScriptDom calls this once for each EXECUTE statement while the fragment is walked, so
    /// Statements ends up holding them in the order they are visited.
    /// </summary>
    public override void Visit(ExecuteStatement Statement)
    {
        // The list is only ever appended to, so walking more than one fragment with the same
        // visitor gathers the statements of all of them.
        Statements.Add(Statement);
    }

    /// <summary>
    /// دستورات اجرای یافت شده
    /// </summary>
    public IList<ExecuteStatement> Statements { get; set; } = new List<ExecuteStatement>();
}

/// <summary>
/// مدیریت اطلاعات فایل‌های کاربران
/// </summary>
public class FileControl : AdvBase
{
    /// <summary>
    /// ثبت اطلاعات فایل
    /// </summary>
    /// <param name="User"></param>
    /// <param name="RunOption"></param>
    /// <param name="FileAddress"></param>
    /// <param name="FileCode"></param>
    /// <returns></returns>
    public AdvResult Insert(AdvUser User, RunOption RunOption, string FileAddress, string FileCode)
    {
        // Metadata is read from the stored file first, because every parameter except the address,
        // code and user ids comes from it.
        var File = User.Program(RunOption).Files.FileInfo(User, RunOption, FileAddress);
        // A null lookup skips the database call entirely and falls through to the NotExist result
        // below.
        if (File != null)
        {
            using (DetailList Detail = new DetailList())
            {
                Detail.Add("FileName", File.FileName);
                Detail.Add("FileAddress", FileAddress);
                Detail.Add("FileCode", FileCode);
                Detail.Add("FileType", File.Extension);
                // Length is a long, but it is sent as a decimal tagged FieldType.Integer; the user
                // ids below are passed the same way.
                Detail.Add("FileSize", (decimal)File.Length, FieldType.Integer);
                Detail.Add("FileCreation", File.CreationTime, FieldType.DateTime);
                Detail.Add("FileLastWrite", File.LastWriteTime, FieldType.DateTime);
                Detail.Add("FileLastAccess", File.LastAccessTime, FieldType.DateTime);
                // Only IsReadOnly is taken from the file; the other attribute flags are always
                // sent as false.
                Detail.Add("FileIsDirectory", false, FieldType.Boolean);
                Detail.Add("FileIsOffline", false, FieldType.Boolean);
                Detail.Add("FileIsHidden", false, FieldType.Boolean);
                Detail.Add("FileIsReadonly", File.IsReadOnly, FieldType.Boolean);
                Detail.Add("FileIsArchive", false, FieldType.Boolean);
                Detail.Add("FileIsSystem", false, FieldType.Boolean);
                Detail.Add("FileIsTemporary", false, FieldType.Boolean);
                Detail.Add("UserId", (decimal)User.UserId, FieldType.Integer);
                Detail.Add("WebLogId", (decimal)User.WebLogId, FieldType.Integer);

                using (SqlOption SqlOption = new SqlOption())
                {
                    // The stored procedure receives all of the parameters above in one DetailList.
                    var Result = User.Business(RunOption).Query().RunPro(User, RunOption, SqlOption, "SpInsertFile", Detail);
                    // On success a bare Success result is returned and the procedure's message is
                    // dropped; any other outcome passes on both its type and its message.
                    if (Result.ResultType == ResultType.Success)
                        return new AdvResult(ResultType.Success);
                    else
                        return new AdvResult(Result.ResultType, Result.ResultMessage);
                }
            }
        }
        return new AdvResult(ResultType.NotExist, "Cannot find File");
    }

    /// <summary>
    /// حذف فایل
    /// </summary>
    /// <param name="User"></param>
    /// <param name="RunOption"></param>
    /// <param name="FileAddress"></param>
    /// <param name="BaseDetail"></param>
    /// <returns></returns>
    public AdvResult Delete(AdvUser User, RunOption RunOption, string FileAddress, DetailList BaseDetail)
    {
        using (DetailList Detail = new DetailList())
        {
            return new AdvResult(ResultType.NotExist, "Cannot find File");
        }
    }

    /// <summary>
    /// تایید اطلاعات فایل
    /// </summary>
    /// <param name="User"></param>
    /// <param name="RunOption"></param>
    /// <param name="FileAddress"></param>
    /// <param name="FileCode"></param>
    /// <returns></returns>
    public AdvResult Confirm(AdvUser User, RunOption RunOption, string FileAddress, string FileCode)
    {
        using (DetailList Detail = new DetailList())
        {
            // Same parameter set as Insert; only the stored procedure called differs.
            var File = User.Program(RunOption).Files.FileInfo(User, RunOption, FileAddress);
            if (File != null)
            {
                Detail.Add("FileName", File.FileName);
                Detail.Add("FileAddress", FileAddress);
                Detail.Add("FileCode", FileCode);
                Detail.Add("FileType", File.Extension);
                Detail.Add("FileSize", (decimal)File.Length, FieldType.Integer);
                Detail.Add("FileCreation", File.CreationTime, FieldType.DateTime);
                Detail.Add("FileLastWrite", File.LastWriteTime, FieldType.DateTime);
                Detail.Add("FileLastAccess", File.LastAccessTime, FieldType.DateTime);
                Detail.Add("FileIsDirectory", false, FieldType.Boolean);
                Detail.Add("FileIsOffline", false, FieldType.Boolean);
                Detail.Add("FileIsHidden", false, FieldType.Boolean);
                Detail.Add("FileIsReadonly", File.IsReadOnly, FieldType.Boolean);
                Detail.Add("FileIsArchive", false, FieldType.Boolean);
                Detail.Add("FileIsSystem", false, FieldType.Boolean);
                Detail.Add("FileIsTemporary", false, FieldType.Boolean);
                Detail.Add("UserId", (decimal)User.UserId, FieldType.Integer);
                Detail.Add("WebLogId", (decimal)User.WebLogId, FieldType.Integer);

                using (SqlOption SqlOption = new SqlOption())
                {
                    // The result is turned into an AdvResult the same way as in Insert.
                    var Result = User.Business(RunOption).Query().RunPro(User, RunOption, SqlOption, "SpConfirmFile", Detail);
                    if (Result.ResultType == ResultType.Success)
                        return new AdvResult(ResultType.Success);
                    else
                        return new AdvResult(Result.ResultType, Result.ResultMessage);
                }
            }
            return new AdvResult(ResultType.NotExist, "Cannot find File");
        }
    }

    /// <summary>
    /// دریافت آخرین فایل‌های کاربر
    /// </summary>
    /// <param name="User"></param>
    /// <param name="RunOption"></param>
    /// <param name="Top"></param>
    /// <param name="BaseDetail"></param>
    /// <returns></returns>
    public AdvFiles SelectTop(AdvUser User, RunOption RunOption, int Top, DetailList BaseDetail)
    {
        // Starts empty, so when no rows match the caller gets an empty collection rather than
        // null.
        var Files = new AdvFiles();
        // Only the current user's rows with Deleted = 0 are read, newest SaveDate first, limited
        // to Top rows; with Top = 0 SQL Server returns no rows.
        using (SqlOption SqlOption = new SqlOption())
        using (AdvData Data = User.Business(RunOption).Query().ExecSQL(User, RunOption, SqlOption, "Select top " + Top.ToString() + " * from Files where (Deleted = 0)and(UserId=" + User.UserId.ToString() + ") order by SaveDate Desc"))
        {
            while (Data.Read())
            {
                // Each row becomes one AdvFile built from its stored name and address.
                var Item = new AdvFile(Data["FileName"].ToString(), Data["FileAddress"].ToString());
                Item.FileCode = Data["FileCode"].ToString();
                Item.Extension = Data["FileType"].ToString();
                long FileSize;
                // FileSize is parsed from its text form: "2048" sets Length to 2048, while an
                // empty or non-numeric value leaves Length as the AdvFile constructor set it.
                if (long.TryParse(Data["FileSize"].ToString(), out FileSize))
                    Item.Length = FileSize;
                Files.Add(Item);
            }
        }
        return Files;
    }
}
