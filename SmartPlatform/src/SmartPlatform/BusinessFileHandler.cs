/*
 * Keeps the BusinessFiles table in step with uploaded and stored files. Its methods build named
 * parameter lists and run stored procedures (insert, confirm, copy, search) or plain SQL text
 * against the platform source, then map the rows to AdvFile or BusinessFile objects. Records are
 * never removed here: deleting sets the Deleted flag, and every lookup filters on Deleted = 0.
 * GetAddress is the gate for an upload. It checks captcha or insert access, refuses server-run
 * extensions, sorts the file into a type, and picks the target address, creating the folder on
 * disk. String values placed into SQL text go through SqlText first.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.AspNetCore.Http;

namespace SmartPlatform;

/// <summary>
/// Holds no state; every method opens its own SqlOption on the platform source and disposes it
/// before returning.
/// </summary>
public static class BusinessFileHandler
{
    /// <summary>
    /// An extension that no upload takes: server-run types, and markup from users outside the
    /// administrators' group (theme pages are .htm files). FileFtp's upload checks the same list.
    /// </summary>
    internal static bool IsRefusedExtension(AdvUser User, string Extension)
    {
        // Matching is exact and case-sensitive, so callers lower-case the extension and keep its
        // leading dot first, as GetAddress does.
        switch (Extension)
        {
            case ".htm":
            case ".html":
            case ".xhtml":
                // Markup passes only for the administrators' group; everyone else is refused.
                return !User.IsAdminGroup;
            case ".jsp":
            case ".php":
            case ".asax":
            case ".ascx":
            case ".htaccess":
            case ".ps1":
            case ".dll":
            case ".asp":
            case ".exe":
            case ".aspx":
            case ".ashx":
            case ".asmx":
            case ".axd":
            case ".asa":
            case ".cer":
            case ".cshtml":
            case ".vbhtml":
            case ".config":
            case ".svc":
            case ".shtml":
            case ".phtml":
            case ".jspx":
            case ".cgi":
            case ".pl":
            case ".bat":
            case ".cmd":
                return true;
            // Anything not listed, an empty string included, is accepted.
            default:
                return false;
        }
    }

    /// <summary>
    /// Records a file that already exists in BaseSystem. Its disk attributes are read through
    /// FileInfo and passed with the caller's code to SpInsertFile. Any exception becomes an Error
    /// result carrying its message.
    /// </summary>
    public static AdvResult Insert(AdvUser User, RunOption RunOption, FileSystem BaseSystem, string FileAddress,
        string FileCode)
    {
        AdvFile file = BaseSystem.FileInfo(User, RunOption, FileAddress);
        // A missing file and a query layer that isn't ready both give the same NotFound message.
        if (file == null || !Application.ReadyQuery(User, RunOption))
            return new AdvResult(ResultType.NotFound, User.Message(Messages.ErrorFindFile));

        try
        {
            using JsonList BParams = new JsonArray();
            // Of the attribute flags, only FileIsReadonly comes from the file; every other flag is
            // always sent as false.
            BParams.Add("FileName", file.FileName);
            BParams.Add("FileAddress", FileAddress);
            BParams.Add("FileCode", FileCode);
            BParams.Add("FileType", file.Extension);
            BParams.Add("FileSize", file.Length, FieldType.Integer);
            BParams.Add("FileCreation", file.CreationTime, FieldType.DateTime);
            BParams.Add("FileLastWrite", file.LastWriteTime, FieldType.DateTime);
            BParams.Add("FileLastAccess", file.LastAccessTime, FieldType.DateTime);
            BParams.Add("FileIsDirectory", false, FieldType.Boolean);
            BParams.Add("FileIsOffline", false, FieldType.Boolean);
            BParams.Add("FileIsHidden", false, FieldType.Boolean);
            BParams.Add("FileIsReadonly", file.IsReadOnly, FieldType.Boolean);
            BParams.Add("FileIsArchive", false, FieldType.Boolean);
            BParams.Add("FileIsSystem", false, FieldType.Boolean);
            BParams.Add("FileIsTemporary", false, FieldType.Boolean);
            BParams.Add("UserId", User.UserId, FieldType.Integer);
            BParams.Add("WebLogId", User.WebLogId, FieldType.Integer);
            using SqlOption BSqlOption = new(SqlSource.Platform);
            SqlResult res = Application.Query.RunPro(User, RunOption, BSqlOption, "SpInsertFile", BParams);
            // On success the procedure's note is dropped; any other result type is passed on
            // together with it.
            return res.ResultType == ResultType.Success
                ? new AdvResult(ResultType.Success)
                : new AdvResult(res.ResultType, res.Note);
        }
        catch (Exception e)
        {
            return new AdvResult(ResultType.Error, "Error in Inserting File: " + e.Message);
        }
    }

    /// <summary>
    /// Stores the file's bytes themselves through SpInsertFileInDB, with FileSize taken from the
    /// array length. Unlike Insert, this method catches no exceptions.
    /// </summary>
    public static AdvResult InsertInDb(AdvUser User, RunOption RunOption, string FileCode, int DirectoryId,
        string FileName, string FileExtension, string FileAddress, byte[] Bytes)
    {
        using JsonList BParams = new JsonArray();
        BParams.Add("FileName", FileName);
        BParams.Add("FileCode", FileCode);
        BParams.Add("DirectoryId", DirectoryId);
        BParams.Add("FileStream", Bytes, FieldType.Binary);
        BParams.Add("UserId", User.UserId, FieldType.Integer);
        BParams.Add("WebLogId", User.WebLogId, FieldType.Integer);
        BParams.Add("FileSize", Bytes.Length);
        // FileExtension is expected without its dot, since one is added here: "png" becomes
        // ".png".
        BParams.Add("FileType", "." + FileExtension, FieldType.String);
        BParams.Add("FileAddress", FileAddress, FieldType.String);

        using SqlOption BSqlOption = new(SqlSource.Platform);
        SqlResult res = Application.Query.RunPro(User, RunOption, BSqlOption, "SpInsertFileInDB", BParams);
        return res.ResultType == ResultType.Success
            ? new AdvResult(ResultType.Success)
            : new AdvResult(res.ResultType, res.Note);
    }

    public static AdvResult Delete(AdvUser User, RunOption RunOption, string FileAddress, JsonList BaseDetail)
    {
        // The file is already gone from disk: its record, if it has one, is marked deleted (the
        // address as it was stored, with single slashes).
        using JsonList JObject = new JsonArray();
        JObject.Add("Deleted", true, FieldType.Boolean);
        // Runs of slashes collapse to one, so "files//a///b.png" becomes "files/a/b.png". The
        // update then matches rows on FileAddress.
        JObject.Add("FileAddress", System.Text.RegularExpressions.Regex.Replace(FileAddress, "/+", "/"));
        using SqlOption BSqlOption = new(SqlSource.Platform);
        // The update's result is not looked at, so Success is returned whether or not a row
        // matched.
        Application.Query.ProUpdate(User, RunOption, BSqlOption, "BusinessFiles", JObject, "FileAddress");
        return new AdvResult(ResultType.Success);
    }

    /// <summary>
    /// Marks a stored file deleted, finding it by the name DatabaseFileName derives from its
    /// address: "/files/File-12.png" gives "File-12.png". The record is looked up by that name and
    /// updated by its id.
    /// </summary>
    public static AdvResult DeleteFromDb(AdvUser User, RunOption RunOption, string FileAddress)
    {
        using JsonList BParams = new JsonArray();

        string fileName = DatabaseFileName(FileAddress);
        BusinessFile businessFile = GetBusinessFileByFileName(User, RunOption, fileName);
        // The record must have an id other than -1 and must not already be flagged deleted;
        // otherwise an Error result comes back.
        if (businessFile.FileId != -1 && !businessFile.Deleted)
        {
            BParams.Add("Deleted", true, FieldType.Boolean);

            using SqlOption BSqlOption = new(SqlSource.Platform);
            BParams.Add("BusinessFileId", businessFile.FileId, FieldType.Integer);
            return Application.Query.ProUpdate(User, RunOption, BSqlOption, "BusinessFiles", BParams,
                "BusinessFileId");
        }

        return new SqlResult(ResultType.Error, "Error in Deleting File");
    }

    /// <summary>
    /// Sends the same parameters as Insert to SpConfirmFile. The file is read from the user's
    /// program file system instead of a passed one. It neither checks ReadyQuery nor catches
    /// exceptions, and a missing file gives NotFound.
    /// </summary>
    public static AdvResult Confirm(AdvUser User, RunOption RunOption, string FileAddress, string FileCode)
    {
        using JsonList BParams = new JsonArray();
        AdvFile fInfo = User.Program(RunOption).Files.FileInfo(User, RunOption, FileAddress);

        if (fInfo != null)
        {
            BParams.Add("FileName", fInfo.FileName);
            BParams.Add("FileAddress", FileAddress);
            BParams.Add("FileCode", FileCode);
            BParams.Add("FileType", fInfo.Extension);
            BParams.Add("FileSize", fInfo.Length, FieldType.Integer);
            BParams.Add("FileCreation", fInfo.CreationTime, FieldType.DateTime);
            BParams.Add("FileLastWrite", fInfo.LastWriteTime, FieldType.DateTime);
            BParams.Add("FileLastAccess", fInfo.LastAccessTime, FieldType.DateTime);
            BParams.Add("FileIsDirectory", false, FieldType.Boolean);
            BParams.Add("FileIsOffline", false, FieldType.Boolean);
            BParams.Add("FileIsHidden", false, FieldType.Boolean);
            BParams.Add("FileIsReadonly", fInfo.IsReadOnly, FieldType.Boolean);
            BParams.Add("FileIsArchive", false, FieldType.Boolean);
            BParams.Add("FileIsSystem", false, FieldType.Boolean);
            BParams.Add("FileIsTemporary", false, FieldType.Boolean);
            BParams.Add("UserId", User.UserId, FieldType.Integer);
            BParams.Add("WebLogId", User.WebLogId, FieldType.Integer);

            using SqlOption BSqlOption = new(SqlSource.Platform);
            var res = Application.Query.RunPro(User, RunOption, BSqlOption, "SpConfirmFile", BParams);
            return res.ResultType == ResultType.Success
                ? new AdvResult(ResultType.Success)
                : new AdvResult(res.ResultType, res.Note);
        }

        return new AdvResult(ResultType.NotFound, User.Message(Messages.ErrorFindFile));
    }

    /// <summary>
    /// Lists the user's Top most recent undeleted records, newest SaveDate first. Top and UserId
    /// are ints, so the SQL text holds only their digits, and a Top of 0 returns an empty list.
    /// </summary>
    public static AdvFiles SelectTop(AdvUser User, RunOption RunOption, int Top)
    {
        AdvFiles Files = new();
        using SqlOption BSqlOption = new(SqlSource.Platform);
        using AdvData getData = Application.Query.ExecSQL(User, RunOption, BSqlOption,
            "Select top " + Top + " * from BusinessFiles where (Deleted = 0)and(UserId=" + User.UserId +
            ") order by SaveDate Desc");

        while (getData.Read())
        {
            AdvFile file = new(getData["FileName"].ToString(), getData["FileAddress"].ToString())
            {
                FileCode = getData["FileCode"].ToString(), Extension = getData["FileType"].ToString()
            };
            long a;
            // A NULL or non-numeric FileSize fails TryParse and leaves Length at its default.
            if (long.TryParse(getData["FileSize"].ToString(), out a)) file.Length = a;
            Files.Add(file);
        }

        return Files;
    }

    /// <summary>
    /// Returns every undeleted record in the table as an open AdvData. It is not wrapped in using
    /// here, so the caller owns it and must dispose it.
    /// </summary>
    public static AdvData Loads(AdvUser User, RunOption RunOption, int businessId)
    {
        using SqlOption BSqlOption = new(SqlSource.Platform);
        return Application.Query.ExecSQL(User, RunOption, BSqlOption,
            "Select * From BusinessFiles where (Deleted=0)");
    }

    /// <summary>
    /// Inserts a posted form file as a new record under a code from Code.GetGuid, keyed on
    /// BusinessFileId. The whole upload is copied into memory and its bytes are stored; no address,
    /// size or type is set.
    /// </summary>
    private static AdvResult UploadFile(AdvUser user, RunOption runOption, IFormFile file, int directoryId)
    {
        using JsonList BParams = new JsonArray();
        BParams.Add("FileCode", Code.GetGuid(0, ""), FieldType.String);
        BParams.Add("FileName", file.FileName, FieldType.String);
        BParams.Add("DirectoryId", directoryId, FieldType.Integer);
        BParams.Add("UserId", user.UserId, FieldType.Integer);

        using MemoryStream stream = new();
        file.CopyTo(stream);

        BParams.Add("FileStream", stream.ToArray(), FieldType.Image);

        using SqlOption BSqlOption = new(SqlSource.Platform);
        return Application.Query.ProInsert(user, runOption, BSqlOption, "BusinessFiles", BParams, "BusinessFileId");
    }

    /// <summary>
    /// Returns the ids of undeleted records directly in one folder, 1 by default. directoryId is an
    /// int, so only its digits enter the SQL text.
    /// </summary>
    public static List<int> GetFilesIdByDirectoryId(AdvUser user, RunOption runOption, int directoryId = 1)
    {
        List<int> filesId = new List<int>();
        using SqlOption BSqlOption = new(SqlSource.Platform);
        var query = $"SELECT BusinessFileId FROM BusinessFiles WHERE Deleted = 0 AND DirectoryId = {directoryId}";
        using AdvData data =
            Application.Query.ExecSQL(user, runOption, BSqlOption, query.ToString());
        while (data.Read())
        {
            // int.Parse throws if an id value isn't numeric text.
            filesId.Add(int.Parse(data["BusinessFileId"].ToString()));
        }

        return filesId;
    }

    /// <summary>
    /// Searches through the SearchFilesInDirectory procedure. SearchTopLevel is 1 for
    /// TopDirectoryOnly and 0 otherwise, and an empty fileName is passed to the procedure as is.
    /// </summary>
    public static AdvFiles GetFilesByDirectoryId(AdvUser user, RunOption runOption, int directoryId = 1,
        string fileName = "", SearchOption searchOption = SearchOption.TopDirectoryOnly)
    {
        AdvFiles files = new AdvFiles();
        using SqlOption BSqlOption = new(SqlSource.Platform);
        using JsonList BParams = new JsonArray();
        BParams.Add("FileName", fileName, FieldType.String);
        BParams.Add("DirectoryId", directoryId, FieldType.Integer);
        BParams.Add("SearchTopLevel", searchOption == SearchOption.TopDirectoryOnly ? 1 : 0);
        using AdvData data =
            Application.Query.ExecPro(user, runOption, BSqlOption, "SearchFilesInDirectory", BParams);
        if (!data.Empty())
        {
            foreach (AdvDataRow row in data)
            {
                // A null FileAddress becomes an empty string, and DirectoryId must parse as an int
                // or the loop throws.
                AdvFile file = new(row["FileName"].ToString(), row["FileAddress"]?.ToString() ?? "")
                {
                    FileCode = row["FileCode"].ToString(),
                    Extension = row["FileType"].ToString(),
                    DirectoryId = int.Parse(row["DirectoryId"].ToString())
                };
                long j;
                if (long.TryParse(row["FileSize"].ToString(), out j))
                {
                    file.Length = j;
                }

                file.Extension = row["FileType"]?.ToString() ?? "";
                file.FileAddress = row["FileAddress"]?.ToString() ?? "";

                files.Add(file);
            }
        }

        return files;
    }

    /// <summary>
    /// Returns the first undeleted record with that exact name, bytes included, or null when none
    /// matches. Because of Top 1 and the break, at most one row is read.
    /// </summary>
    public static AdvFile? GetDatabaseFileByFileName(AdvUser user, RunOption runOption, string fileName)
    {
        AdvFile? file = null;
        using SqlOption BSqlOption = new(SqlSource.Platform);
        var query = "SELECT Top 1 * FROM BusinessFiles WHERE FileName = '" + SqlText(fileName) + "' AND Deleted = 0";
        using AdvData data = Application.Query.ExecSQL(user, runOption, BSqlOption, query.ToString());
        if (data != null)
        {
            while (data.Read())
            {
                file = new AdvFile(data["FileName"].ToString(), data["FileAddress"]?.ToString() ?? "")
                {
                    FileCode = data["FileCode"].ToString(),
                    Extension = data["FileType"].ToString(),
                    DirectoryId = int.Parse(data["DirectoryId"].ToString())
                };

                long i;

                if (long.TryParse(data["FileSize"].ToString(), out i))
                {
                    file.Length = i;
                }

                file.Extension = data["FileType"]?.ToString() ?? "";
                file.FileAddress = data["FileAddress"]?.ToString() ?? "";
                // A database NULL in FileStream leaves FileStream null rather than an empty array.
                file.FileStream = data["FileStream"] != DBNull.Value ? (byte[])data["FileStream"] : null;
                break;
            }
        }

        return file;
    }

    /// <summary>
    /// Reads the id, name and bytes of the first undeleted record with that name. When no row is
    /// read it still returns a fresh BusinessFile with default values, so callers judge "not found"
    /// by FileId, as DeleteFromDb does. Null comes back only when the query yields no data object.
    /// </summary>
    public static BusinessFile? GetBusinessFileByFileName(AdvUser user, RunOption runOption, string fileName)
    {
        using SqlOption BSqlOption = new(SqlSource.Platform);
        var query =
            "SELECT Top 1 BusinessFileId,FileName,FileStream,Deleted FROM BusinessFiles WHERE FileName = '" +
            SqlText(fileName) + "' AND Deleted = 0";
        using AdvData data = Application.Query.ExecSQL(user, runOption, BSqlOption, query.ToString());
        if (data != null)
        {
            BusinessFile file = new();
            while (data.Read())
            {
                file.FileId = int.Parse(data["BusinessFileId"].ToString());
                file.FileName = data["FileName"].ToString();
                file.FileAddress = data["FileAddress"]?.ToString() ?? "";
                file.FileStream = data["FileStream"] != DBNull.Value ? (byte[])data["FileStream"] : null;
                break;
            }

            return file;
        }

        return null;
    }

    /// <summary>
    /// Cuts the path down to the part that starts at the first "/File-", matched without case, and
    /// drops the leading slash. "/Uploads/file-7.PNG" gives "file-7.PNG" with its casing kept.
    /// Null, empty, or a path without that marker gives an empty string.
    /// </summary>
    public static string DatabaseFileName(string path)
    {
        if (string.IsNullOrEmpty(path))
        {
            return "";
        }

        // The index is found in a lower-cased copy but is used to cut the original path, so the
        // result keeps the original letters.
        int index = path.ToLower().IndexOf("/File-".ToLower(), StringComparison.Ordinal);
        if (index != -1)
        {
            return path[index..].TrimStart('/');
        }

        return "";
    }

    /// <summary>
    /// Returns true when at least one undeleted record sits in that folder.
    /// </summary>
    public static bool IsThereAnyFile(AdvUser user, RunOption runOption, int directoryId)
    {
        string sql = $"SELECT Top 1 BusinessFileId FROM BusinessFiles WHERE DirectoryId = '{directoryId}' AND Deleted = 0";
        using SqlOption BSqlOption = new(SqlSource.Platform);
        using AdvData data =
            Application.Query.ExecSQL(user, runOption, BSqlOption, sql);

        return data.Read();
    }

    /// <summary>
    /// Asks CopyFileToNewDirectory to copy record fileId into directoryId. The owner and blog ids
    /// come from userId and webLogId, not from user. NewFileName is sent only when one is given and
    /// is left out otherwise. Exceptions become an Error result.
    /// </summary>
    public static SqlResult FileCopier(AdvUser user, RunOption runOption, int fileId, string fileAddress, int userId,
        int directoryId, int webLogId, string newFileName = "")
    {
        try
        {
            using JsonList BParams = new JsonArray();
            BParams.Add("SourceBusinessFileId", fileId, FieldType.Integer);
            BParams.Add("NewDirectoryId", directoryId, FieldType.Integer);
            BParams.Add("UserId", userId, FieldType.Integer);
            BParams.Add("WebLogId", webLogId, FieldType.Integer);
            BParams.Add("FileAddress", fileAddress, FieldType.String);
            if (!string.IsNullOrEmpty(newFileName)) BParams.Add("NewFileName", newFileName, FieldType.String);

            using SqlOption BSqlOption = new(SqlSource.Platform);
            return Application.Query.ExecPro(user, runOption, BSqlOption, "CopyFileToNewDirectory", BParams)
                .SqlResult;
        }
        catch (Exception ex)
        {
            return new SqlResult(ResultType.Error,
                "Error in Creating Directory, Unable to save in Database," + ex.Message);
        }
    }

    /// <summary>
    /// Moves a record to another folder by rewriting its FileAddress and DirectoryId; nothing on
    /// disk is touched. newPath is lower-cased, loses its leading slash and gains one trailing
    /// slash, so " /Docs/Reports " becomes "docs/reports/" before its folder id is looked up.
    /// </summary>
    public static AdvResult MoveFile(AdvUser user, RunOption runOption, string oldPath, string newPath)
    {
        // A path ending in a slash has no last part, so it stops at "File Name is Empty".
        var fileName = GetLastPartOfPath(oldPath).ToLower().Trim('/');
        if (string.IsNullOrEmpty(fileName))
        {
            return new AdvResult(ResultType.Error, "File Name is Empty");
        }

        // Refuses an oldPath that is nothing but the name itself, such as "a.png".
        if (string.IsNullOrEmpty(oldPath.Replace(fileName, "")))
        {
            return new AdvResult(ResultType.Error, "File Address is Empty");
        }

        if (string.IsNullOrEmpty(newPath))
        {
            return new AdvResult(ResultType.Error, "New Path is Empty");
        }

        newPath = newPath.Trim().TrimStart('/').ToLower();
        if (!newPath.EndsWith("/")) newPath = newPath + "/";
        var directoryId = BusinessFileDirectoryHandler.GetDirectoryIdByPath(user, runOption, newPath);
        // A value of -1 from GetDirectoryIdByPath means no folder matches the path.
        if (directoryId == -1)
        {
            return new AdvResult(ResultType.Error, "New Path is not Exist");
        }

        // The record is matched on its name alone, across all folders, so with duplicate names the
        // first row the query returns is the one moved.
        var file = FileExistsAndIdByFileName(user, runOption, fileName);
        if (file.Item1)
        {
            using SqlOption BSqlOption = new(SqlSource.Platform);
            using JsonList BParams = new JsonArray();
            BParams.Add("BusinessFileId", file.Item2, FieldType.Auto);
            BParams.Add("FileAddress", newPath, FieldType.String);
            BParams.Add("DirectoryId", directoryId, FieldType.String);
            return Application.Query.ProUpdate(user, runOption, BSqlOption, "BusinessFiles", BParams,
                "BusinessFileId");
        }

        return new AdvResult(ResultType.Error, "File Not Found");
    }

    /// <summary>
    /// Returns true when an undeleted record has both this address (trimmed, with no leading slash)
    /// and this name. Empty inputs give false without a query.
    /// </summary>
    public static bool FileExistsByPath(AdvUser user, RunOption runOption, string fileAddress, string fileName)
    {
        if (string.IsNullOrEmpty(fileName) || string.IsNullOrEmpty(fileAddress))
        {
            return false;
        }

        fileAddress = fileAddress.Trim().TrimStart('/');
        using SqlOption BSqlOption = new(SqlSource.Platform);
        var query = $"select BusinessFileId from BusinessFiles where (FileAddress='{SqlText(fileAddress)}') and (FileName='{SqlText(fileName)}') and (Deleted=0)";
        using AdvData data = Application.Query.ExecSQL(user, runOption, BSqlOption, query);

        return data.Read();
    }

    /// <summary>
    /// Returns true when any undeleted record has exactly this name; an empty name gives false
    /// without a query.
    /// </summary>
    public static bool FileExistsByFileName(AdvUser user, RunOption runOption, string fileName)
    {
        if (string.IsNullOrEmpty(fileName))
        {
            return false;
        }

        var query = "Select BusinessFileId from BusinessFiles Where FileName='" + SqlText(fileName) + "' And Deleted=0";
        using SqlOption BSqlOption = new(SqlSource.Platform);
        using AdvData data =
            Application.Query.ExecSQL(user, runOption, BSqlOption, query);

        return data.Read();
    }

    /// <summary>
    /// Trims and lower-cases the name, then reports whether an undeleted record has it and the id
    /// of the first one read. When there is none it returns (false, -1).
    /// </summary>
    public static (bool, int) FileExistsAndIdByFileName(AdvUser user, RunOption runOption, string fileName)
    {
        if (string.IsNullOrEmpty(fileName))
        {
            return (false, -1);
        }

        fileName = fileName.Trim().ToLower();
        using SqlOption BSqlOption = new(SqlSource.Platform);
        using AdvData data =
            Application.Query.ExecSQL(user, runOption, BSqlOption,
                "select BusinessFileId from BusinessFiles where (FileName = '" + SqlText(fileName) + "') and (Deleted = 0)");
        if (data.Read())
        {
            return (true, int.Parse(data["BusinessFileId"].ToString()));
        }

        return (false, -1);
    }

    /// <summary>
    /// Path.GetFileName returns the text after the last separator: "files/a.png" gives "a.png". On
    /// Windows the backslash counts as a separator too.
    /// </summary>
    public static string GetLastPartOfPath(string fullPath)
    {
        return Path.GetFileName(fullPath);
    }

    /// <summary>
    /// Returns the id of the first undeleted record with this name, or -1 when there is none; the
    /// loop returns on its first row.
    /// </summary>
    public static int GetFileIdByFileName(AdvUser user, RunOption runOption, string fileName)
    {
        using SqlOption BSqlOption = new(SqlSource.Platform);
        var query =
            "SELECT BusinessFileId FROM BusinessFiles WHERE FileName = '" + SqlText(fileName) + "' AND Deleted = 0";
        using AdvData data = Application.Query.ExecSQL(user, runOption, BSqlOption, query);
        if (data != null)
        {
            while (data.Read())
            {
                return int.Parse(data["BusinessFileId"].ToString());
            }
        }

        return -1;
    }

    /// <summary>
    /// Soft-deletes a record by id. An id of -1, the not-found value of the lookups above, gives
    /// Error without a query. The update's result type is passed on without its note.
    /// </summary>
    public static AdvResult DeleteFileFormDatabaseById(AdvUser user, RunOption runOption, int fileId)
    {
        if (fileId != -1)
        {
            using JsonList BParams = new JsonArray();
            BParams.Add("BusinessFileId", fileId, FieldType.Integer);
            BParams.Add("Deleted", true, FieldType.Boolean);

            using SqlOption BSqlOption = new(SqlSource.Platform);
            SqlResult sqlResult = Application.Query.ProUpdate(user, runOption, BSqlOption, "BusinessFiles", BParams,
                "BusinessFileId");
            return new AdvResult(sqlResult.ResultType);
        }

        return new AdvResult(ResultType.Error);
    }

    /// <summary>
    /// When several undeleted records share the name, the loop keeps reading and the bytes of the
    /// last row win, whereas GetDatabaseFileByFileName stops at the first. Returns null when no row
    /// matches or the column is NULL.
    /// </summary>
    public static byte[]? GetFileFromDatabaseByFileName(AdvUser user, RunOption runOption, string fileName)
    {
        byte[]? bytes = null;
        using SqlOption BSqlOption = new(SqlSource.Platform);
        var query =
            "SELECT FileStream FROM BusinessFiles WHERE FileName = '" + SqlText(fileName) + "' AND Deleted = 0";
        using AdvData data = Application.Query.ExecSQL(user, runOption, BSqlOption, query);
        if (data != null)
        {
            while (data.Read())
            {
                bytes = data["FileStream"] != DBNull.Value ? (byte[])data["FileStream"] : null;
            }
        }

        return bytes;
    }

    /// <summary>
    /// Fills one BusinessFile from every matching row, so the last row read wins. With no match the
    /// object keeps its defaults rather than being null. Deleted always reads false here, since the
    /// query filters on it.
    /// </summary>
    public static BusinessFile GetBusinessFileFromDatabaseByFileName(AdvUser user, RunOption runOption, string fileName)
    {
        BusinessFile source = new();
        using SqlOption BSqlOption = new(SqlSource.Platform);
        var query = "SELECT * FROM BusinessFiles WHERE FileName = '" + SqlText(fileName) + "' AND Deleted = 0";
        using AdvData data = Application.Query.ExecSQL(user, runOption, BSqlOption, query);
        if (data != null)
        {
            while (data.Read())
            {
                source.FileStream = data["FileStream"] != DBNull.Value ? (byte[])data["FileStream"] : null;
                source.Deleted = bool.Parse(data["Deleted"].ToString());
                source.FileCode = data["FileCode"].ToString();
                source.FileId = int.Parse(data["BusinessFileId"].ToString());
            }
        }

        return source;
    }

    /// <summary>
    /// Counts undeleted records over the whole table, not per user. A result of -1 means the query
    /// layer wasn't ready, the scalar query failed, or an exception was thrown.
    /// </summary>
    public static int Count(AdvUser user, RunOption runOption)
    {
        try
        {
            if (Application.ReadyQuery(user, runOption))
            {
                using SqlOption BSqlOption = new(SqlSource.Platform);
                var res = Application.Query.ExecSQLScaler(user, runOption, BSqlOption,
                    "Select Count(1) as ACount from BusinessFiles where Deleted=0", "ACount");
                if (res.ResultType == ResultType.Success) return (int)res.ResultId;
            }

            return -1;
        }
        catch (Exception)
        {
            return -1;
        }
    }

    /// <summary>
    /// Turns a file list into an AdvData table with one row per file. FileType is always the
    /// literal "File", and the real extension goes under FileExtension.
    /// </summary>
    public static AdvData ToData(AdvUser User, RunOption RunOption, AdvFiles Files)
    {
        AdvData Data = new();
        try
        {
            // An empty list still gives an empty table marked Success.
            if (Files.Count > 0)
            {
                foreach (AdvFile file in Files)
                {
                    AdvDataRow TRow = new();
                    TRow.Add("FileType", "File");
                    TRow.Add("FileCode", file.FileCode);
                    TRow.Add("FileName", file.FileName);
                    TRow.Add("FileAddress", file.FileAddress);
                    TRow.Add("FileLength", file.Length);
                    TRow.Add("FileExtension", file.Extension);
                    TRow.Add("FileCreationTime", file.CreationTime);
                    TRow.Add("FileIsReadOnly", file.IsReadOnly);
                    TRow.Add("FileLastAccessTime", file.LastAccessTime);
                    TRow.Add("FileLastWriteTime", file.LastWriteTime);

                    Data.Table.Add(TRow);
                }
            }

            Data.SqlResult.ResultType = ResultType.Success;
        }
        catch (Exception e)
        {
            Application.Savelog(User, RunOption, LogType.ModuleError, ResultType.None, Titles.File,
                Messages.ErrorInCreateData, e.Message);
            // On an exception the error is logged, and the result carries it with id -1.
            Data.SqlResult = new SqlResult(ResultType.Error, -1, e.Message);
        }

        return Data;
    }

    /// <summary>
    /// Decides whether an upload may go ahead and where it is written. Guests (UserId &lt;= 0) must
    /// pass captcha when the site shows it. Signed-in users need insert access on the ManageMedia
    /// action unless they are administrators. The extension is then checked, a type chosen and the
    /// address built. Any refusal returns false with a prefixed Message, and so does an address
    /// that already exists when Replace isn't set.
    /// </summary>
    public static bool GetAddress(AdvUser User, RunOption RunOption, FileSystem FileSys, JsonList BaseDetail,
        out string FileAddress, out string Message)
    {
        if (BaseDetail["FileName"] == null)
        {
            Application.Savelog(User, RunOption, LogType.ModuleError, ResultType.BadRequest, Titles.Update,
                Messages.ErrorNotEnoughParam, Application.Message(Messages.ErrorFindFileName));
            Message = "ERROR:" + User.Message(Messages.ErrorFindFileName);
            FileAddress = "";
            return false;
        }

        var Replace = false;
        // Replace is true only when the field is present and Code.CheckBoolean accepts its text.
        if (BaseDetail["Replace"] != null && Code.CheckBoolean(BaseDetail["Replace"].ToString())) Replace = true;
        if (User.UserId <= 0)
        {
            var ShowCaptcha = Application.Option.IsShowCaptcha;
            var ValidCaptcha = false;
            // Captcha is checked only when the user has captcha settings and the field was sent. A
            // failed check returns at once, with the notice script appended to the message.
            if (User.HasSettings("captcha"))
            {
                if (BaseDetail["captcha"] != null)
                {
                    if (!UserHandler.CheckCaptcha(User, RunOption, "captcha", BaseDetail, out ActionMessage actionMessage))
                    {
                        Message = actionMessage.ToString() + JavaScript.ShowNotice(LogType.Alert,
                            User.Title(Titles.Warning), actionMessage.ToString(), "")?.ToString();
                        FileAddress = string.Empty;
                        return false;
                    }

                    ValidCaptcha = true;
                }
            }

            // A guest without a validated captcha is refused whenever the site option shows
            // captcha; when the option is off, guests go on without one.
            if (ShowCaptcha && !ValidCaptcha)
            {
                Application.Savelog(User, RunOption, LogType.ModuleError, ResultType.BadRequest, Titles.Upload,
                    Messages.CompleteCaptcha, DetailCompiler.SaveToJson(BaseDetail, DataType.Json, '"'));
                Message = "Warning:" + User.Message(Messages.CompleteCaptcha);
                FileAddress = string.Empty;
                return false;
            }
        }
        else
        {
            // The indexer [0, name] looks up the action. Without a ManageMedia action, no
            // signed-in user can upload at all.
            ActionItem Action = Application.Actions[0, "ManageMedia"];
            if (Action != null)
            {
                using ProgramAccess Access = ProgramAccessHandler.Load(User, RunOption, Action);
                // Administrators pass, as they pass RunOption.CheckAccess.
                if (Access.CanInsert != true && !User.IsAdministrator)
                {
                    Application.Savelog(User, RunOption, LogType.ModuleError, ResultType.BadRequest, Titles.Upload,
                        Messages.ErrorNotInsertAccess, RunOption.SaveToJson(User));
                    Message = "Warning:" + User.Message(Messages.ErrorInUpload) +
                              User.Message(Messages.ErrorInsertAccess);
                    FileAddress = "";
                    return false;
                }
            }
            else
            {
                Application.Savelog(User, RunOption, LogType.ModuleError, ResultType.BadRequest, Titles.Upload,
                    Messages.ErrorNotFindAction, RunOption.SaveToJson(User));
                Message = "Error:" + User.Message(Messages.ErrorInUpload) +
                          User.Message(Messages.ErrorInsertAccess);
                FileAddress = "";
                return false;
            }
        }

        var FileName = BaseDetail["FileName"].ToString();
        var extension = Path.GetExtension(FileName).ToLower();
        // A name without an extension is treated as .zip, so it is stored and typed as an archive.
        if (string.IsNullOrEmpty(extension)) extension = ".zip";
        if (IsRefusedExtension(User, extension))
        {
            Message = "Error:Can not support this Extension";
            FileAddress = "";
            return false;
        }
        string type;
        // The type only feeds GetRandomFileName, so an upload that keeps its original name ignores
        // it. Unknown extensions fall to "File".
        switch (extension)
        {
            case ".bmp":
            case ".jpg":
            case ".png":
            case ".gif":
            case ".svg":
            case ".jpeg":
            case ".icon":
            case ".webp":
                type = "Img";
                break;
            case ".xls":
            case ".xlsx":
                type = "Excel";
                break;
            case ".pdf":
            case ".doc":
            case ".txt":
            case ".kml":
            case ".docx":
                type = "Doc";
                break;
            case ".kmz":
            case ".rar":
            case ".zip":
            case ".apk":
                type = "Zip";
                break;
            case ".mp3":
            case ".wav":
            case ".ogg":
                type = "Wav";
                break;
            default:
                type = "File";
                break;
        }

        if (User.UserId <= 0)
        {
            Message = "";
            // Guests always get a random name under Guest/ in the root, ignoring Directory and
            // Naming. The guest folder is not created here.
            FileAddress = Application.GetRandomFileName(User, RunOption, FileSys.RootDirectory + "Guest/", type,
                extension, 0);
        }
        else
        {
            var folder = User.Directory(RunOption);
            if (!BaseDetail.IsNullOrEmpty("Directory"))
            {
                var newFolder = BaseDetail["Directory"].ToString();
                // Refuses any folder with a ".." segment, checked after backslashes become
                // slashes, since such a segment would step above the user's directory.
                if (Array.IndexOf(newFolder.Replace('\\', '/').Split('/'), "..") >= 0)
                {
                    Message = "Error:Invalid Directory";
                    FileAddress = "";
                    return false;
                }
                // The administrators' group may name a themes folder directly. It then replaces
                // the user's directory instead of being placed under it.
                if (newFolder.StartsWith(Application.DefaultThemesUrl) && User.IsAdminGroup)
                {
                    folder = newFolder;
                }
                else
                {
                    // A folder given with the root prefix has that prefix removed without case, so
                    // it isn't doubled. With root "/files/" and user folder "/u5", "/files/docs"
                    // becomes "/u5/docs/".
                    if (newFolder.StartsWith(FileSys.RootDirectory, StringComparison.OrdinalIgnoreCase))
                        newFolder = newFolder.Substring(FileSys.RootDirectory.Length);

                    folder = folder + "/" + newFolder + "/";
                    // One pass of Replace turns "//" into "/" but leaves a double slash behind
                    // from a longer run: "///" becomes "//".
                    folder = folder.Replace("//", "/");
                }
            }
            // Without a folder an upload goes under the files folder that is served (/files/), not the content root.
            else if (folder == "/") folder = Application.DefaultFilesUrl;

            if (folder.Contains('['))
            {
                // Square brackets mark short codes, which are expanded with BaseDetail before the
                // folder is used.
                folder = ShortCodes.Compile(User, RunOption, folder, null, BaseDetail);
            }

            // The folder is made where the file is written (a theme folder under wwwroot, FileSys.OnValidateDirectory).
            var writtenFolder = FileSys.OnValidateDirectory != null ? FileSys.OnValidateDirectory(User, RunOption, folder) : folder;
            // Existence is tested on the mapped physical path of the written folder, which may
            // differ from the address folder.
            if (!Directory.Exists(FileSys.MapPath(User, writtenFolder)))
            {
                Directory.CreateDirectory(FileSys.MapPath(User, writtenFolder));
            }

            // With Naming "original" the uploaded name is kept, cut after its last slash or
            // backslash: "C:\pics\a.png" gives "a.png". Its letter case is kept, though the
            // extension used for the checks was lower-cased.
            if (BaseDetail["Naming"] != null &&
                string.Equals(BaseDetail["Naming"].ToString(), "original", StringComparison.OrdinalIgnoreCase))
            {
                FileAddress = folder +
                              FileName.Replace("\\", "/")
                                  .Substring(FileName.Replace("\\", "/").LastIndexOf('/') + 1);
            }
            else
            {
                FileAddress = Application.GetRandomFileName(User, RunOption, folder, type, extension, 0);
            }

            FileAddress = FileAddress.Replace("//", "/");
        }

        // The non-short-circuit | evaluates Exists even when Replace is set. The address is
        // accepted when it is free or when Replace allows overwriting.
        if (!FileSys.Exists(User, RunOption, FileAddress) | Replace)
        {
            Message = "";
            return true;
        }

        // FileAddress stays set on this path, so a caller reading it after false still sees the
        // taken address.
        Message = User.Title(Titles.Warning) + ":" + User.Message(Messages.ErrorExistFile);
        return false;
    }

    /// <summary>
    /// Maps a directory to an address. Themes and secure URLs keep their prefix. Anything else has
    /// the root prefix replaced by nothing through Code.ReplaceFirst and is put after the user's
    /// directory.
    /// </summary>
    public static string ValidateDirectory(AdvUser User, RunOption RunOption, FileSystem BaseSystem,
        string BaseDirectory)
    {
        string Address;
        if (BaseDirectory.StartsWith(Application.DefaultThemesUrl, StringComparison.OrdinalIgnoreCase))
        {
            Address = Application.DefaultThemesUrl +
                         Code.ReplaceFirst(BaseDirectory, Application.DefaultThemesUrl, string.Empty);
        }
        else if (BaseDirectory.StartsWith(Application.DefaultSecureUrl, StringComparison.OrdinalIgnoreCase))
        {
            Address = Application.DefaultSecureUrl +
                         Code.ReplaceFirst(BaseDirectory, Application.DefaultSecureUrl, string.Empty);
        }
        else
        {
            Address = User.Directory(RunOption) +
                         Code.ReplaceFirst(BaseDirectory, BaseSystem.RootDirectory, string.Empty);
        }

        // A handler on BaseSystem replaces all of the above, and it receives the unmodified
        // BaseDirectory.
        if (BaseSystem.OnValidateDirectory != null)
        {
            return BaseSystem.OnValidateDirectory(User, RunOption, BaseDirectory);
        }

        return Address;
    }

    /// <summary>
    /// Returns true for any directory under the themes or secure URLs, compared without case, or
    /// under the user's own directory, compared with case.
    /// </summary>
    public static bool Validate(AdvUser User, RunOption RunOption, FileSystem BaseSystem, string BaseDirectory)
    {
        if (BaseDirectory.StartsWith(Application.DefaultThemesUrl, StringComparison.OrdinalIgnoreCase))
        {
            return true;
        }

        if (BaseDirectory.StartsWith(Application.DefaultSecureUrl, StringComparison.OrdinalIgnoreCase))
        {
            return true;
        }

        return BaseDirectory.StartsWith(User.Directory(RunOption));
    }

    public static AdvResult ReName(AdvUser user, RunOption runOption, string oldPath, string newPath)
    {
        return new AdvResult(ResultType.Success);
    }

    /// <summary>
    /// Doubles each single quote so a value can sit inside a quoted SQL literal: it's becomes
    /// it''s. Null stays null, which string concatenation turns into an empty literal.
    /// </summary>
    private static string SqlText(string value)
    {
        return value?.Replace("'", "''");
    }
}
