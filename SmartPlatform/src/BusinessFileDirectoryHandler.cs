/*
 * Keeps a folder tree for business files as rows of the BusinessFileDirectory table. Each row
 * holds a slash-separated DirectoryPath, a DirectoryName and a ParentDirectoryId, and deleting a
 * row only sets its Deleted flag. Most public methods first turn a path into a row id through
 * GetDirectoryIdByPath, which returns -1 when no live row matches, and then branch on that value.
 * Whole subtrees are read through the GetRecursiveDirectories and GetDirectoryTree stored
 * procedures. The copy and delete-with-contents methods walk those rows to create or soft-delete
 * directories, then hand each directory's file ids to BusinessFileHandler.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using SmartFramework;


public static class BusinessFileDirectoryHandler
{
    /// <summary>
    /// Builds the new path from the parent row found by id. With a parent path of "files/docs", the
    /// name " /Reports" becomes "reports" and the path becomes "files/docs/reports", with no
    /// trailing slash appended, unlike the string overload. When no live parent row exists the path
    /// is built under "files", but the given parentDirectoryId is still stored. DirectoryName keeps
    /// the caller's untrimmed text.
    /// </summary>
    public static SqlResult CreateDirectory(AdvUser user, RunOption runOption, string directoryName, int parentDirectoryId = 1)
    {
        string directoryInFolderName = directoryName.Trim().ToLower().TrimStart('/');
        BusinessFileDirectory ParentDirectory = GetDirectoryIdByPath(user, runOption, parentDirectoryId);
        // Path.Combine uses the platform separator, so backslashes are turned into '/' to keep
        // stored paths in one form on every operating system.
        string directoryPath = Path.Combine((ParentDirectory == null ? "files" : ParentDirectory.DirectoryPath), directoryInFolderName).Replace("\\", "/");
        using (JsonList fieldsAndData = new JsonArray())
        {
            fieldsAndData.Add("DirectoryPath", directoryPath, FieldType.String);
            fieldsAndData.Add("DirectoryName", directoryName, FieldType.String);
            fieldsAndData.Add("ParentDirectoryId", parentDirectoryId.ToString(), FieldType.Int);
            using SqlOption Option = new SqlOption(SqlSource.Platform);
            return Application.Query.ProInsert(user, runOption, Option, "BusinessFileDirectory", fieldsAndData, "DirectoryId");
        }
    }
    /// <summary>
    /// Inserts a row with a path already computed by the caller, without looking up the parent.
    /// CopyDirectoryWithContents uses it so copied folders keep their relative layout under the
    /// destination.
    /// </summary>
    public static SqlResult CreateDirectoryForCopy(AdvUser user, RunOption runOption, string directoryName, string directoryPath, int parentDirectoryId)
    {
        using (JsonList fieldsAndData = new JsonArray())
        {
            fieldsAndData.Add("DirectoryPath", directoryPath, FieldType.String);
            fieldsAndData.Add("DirectoryName", directoryName, FieldType.String);
            fieldsAndData.Add("ParentDirectoryId", parentDirectoryId.ToString(), FieldType.Int);
            using SqlOption Option = new SqlOption(SqlSource.Platform);
            return Application.Query.ProInsert(user, runOption, Option, "BusinessFileDirectory", fieldsAndData, "DirectoryId");
        }
    }
    /// <summary>
    /// Resolves the parent by path, then stores a path ending in '/'. For path "/files/docs" and
    /// name "x", the parent is looked up as "files/docs" and the new row gets "files/docs/x/". If
    /// the parent has no live row, a Failed result is returned instead of inserting. Any exception
    /// from the insert becomes a Failed result carrying its message.
    /// </summary>
    public static SqlResult CreateDirectory(AdvUser user, RunOption runOption, string directoryName, string path)
    {
        int parentDirectoryId = GetDirectoryIdByPath(user, runOption, path);

        if (parentDirectoryId != -1)
        {
            try
            {
                string directoryPath = Path.Combine(path.Trim().TrimStart('/'), directoryName).Replace("\\", "/") + "/";
                using (JsonList fieldsAndData = new JsonArray())
                {
                    fieldsAndData.Add("DirectoryPath", directoryPath, FieldType.String);
                    fieldsAndData.Add("DirectoryName", directoryName, FieldType.String);
                    fieldsAndData.Add("ParentDirectoryId", parentDirectoryId.ToString(), FieldType.Int);
                    using SqlOption Option = new SqlOption(SqlSource.Platform);
                    return Application.Query.ProInsert(user, runOption, Option, "BusinessFileDirectory", fieldsAndData, "DirectoryId");
                }
            }
            catch (Exception exception)
            {
                return new SqlResult(ResultType.Failed, "Error in Creating Directory, Unable to save in Database," + exception.Message);
            }
        }
        else
        {
            return new SqlResult(ResultType.Failed, "Error in Creating Directory, ParentDirectory doesn't Exist!");
        }
    }
    /// <summary>
    /// Runs GetRecursiveDirectories from directoryId down to deepLevel and reports three outcomes
    /// through Message. Rows come back with SuccessOperation. An empty result gives an empty
    /// AdvData with FailedValidation. A failed call gives an empty AdvData with Failed plus the
    /// database note.
    /// </summary>
    public static AdvData GetBusinessFileDirectories(AdvUser user, RunOption runOption, out ActionMessage Message, int directoryId, int deepLevel)
    {
        using SqlOption Option = new SqlOption(SqlSource.Platform);

        using JsonList Values = new JsonArray();
        Values.Add("BusinessDirectoryId", directoryId);
        Values.Add("DeepLevel", deepLevel);
        using AdvData result = Application.Query.ExecPro(user, runOption, Option, "GetRecursiveDirectories", Values);
        if (result.SqlResult.ResultType == ResultType.SuccessOperation)
        {
            if (!result.Empty())
            {
                Message = new ActionMessage(ResultType.SuccessOperation, Messages.Success);
                return new AdvData(result);
            }
            Message = new ActionMessage(ResultType.FailedValidation, Messages.ErrorEmptyData);
            return new AdvData();
        }
        Message = new ActionMessage(ResultType.Failed, Messages.ErrorDatabase, result.SqlResult.Note);
        return new AdvData();
    }
    /// <summary>
    /// Handles results the same three ways as GetBusinessFileDirectories, but always starts the
    /// recursion at directory id 1. It returns the rows as a JsonList, with null in both failure
    /// cases.
    /// </summary>
    public static JsonList GetDirectoryByPath(AdvUser user, RunOption runOption, string path, int deepLevel, out ActionMessage message)
    {
        using SqlOption Option = new SqlOption(SqlSource.Platform);

        using JsonList Values = new JsonArray();
        Values.Add("BusinessDirectoryId", 1);
        Values.Add("DeepLevel", deepLevel);
        using AdvData result = Application.Query.ExecPro(user, runOption, Option, "GetRecursiveDirectories", Values);
        if (result.SqlResult.ResultType == ResultType.SuccessOperation)
        {
            if (!result.Empty())
            {
                message = new ActionMessage(ResultType.SuccessOperation, Messages.Success);

                return result.ToDetailByRead();
            }
            message = new ActionMessage(ResultType.FailedValidation, Messages.ErrorEmptyData);
            return null;
        }
        message = new ActionMessage(ResultType.Failed, Messages.ErrorDatabase, result.SqlResult.Note);
        return null;
    }
    /// <summary>
    /// Whitespace and leading slashes are trimmed first, so "/files/docs/" and "files/docs/" find
    /// the same row. The match is against the exact stored DirectoryPath, so a missing trailing
    /// slash can miss.
    /// </summary>
    public static bool DirectoryExistsByPath(AdvUser user, RunOption runOption, string directoryPath)
    {
        directoryPath = directoryPath.Trim().TrimStart('/');
        // Single quotes are doubled so a quote inside the path stays part of the SQL string
        // literal.
        string query = "Select BusinessDirectoryId from BusinessFileDirectory where DirectoryPath='" + directoryPath.Replace("'", "''") + "' And Deleted=0";
        using SqlOption Option = new SqlOption(SqlSource.Platform);
        using AdvData result = Application.Query.ExecSQL(user, runOption, Option, query);
        return result.Read();
    }
    /// <summary>
    /// Compares directoryName with the names of the live children of the parent found by path,
    /// using case-sensitive ordinal equality. It throws rather than returning false when the parent
    /// path does not resolve.
    /// </summary>
    public static bool DirectoryExistsByName(AdvUser user, RunOption runOption, string directoryName, string path)
    {
        int parentDirectoryId = GetDirectoryIdByPath(user, runOption, path);
        using SqlOption Option = new SqlOption(SqlSource.Platform);


        if (parentDirectoryId != -1)
        {
            using (JsonList directoriesInPath = Application.Query.ExecSQL(user, runOption, Option, $"select DirectoryName from BusinessFileDirectory where (ParentDirectoryId={parentDirectoryId})and(Deleted=0)").ToDetail())
            {
                if (directoriesInPath != null && directoriesInPath.Count > 0)
                {
                    foreach (JsonItem? item in directoriesInPath)
                    {
                        if (directoryName.Equals(item.Items["DirectoryName"].ToString()))
                        {
                            return true;
                        }
                    }
                }
                return false;
            }
        }
        else
        {
            throw new Exception("Error in Checking Existence of Directory");
        }
    }
    /// <summary>
    /// Returns the BusinessDirectoryId of the first live row whose DirectoryPath equals the trimmed
    /// path, or -1, which the other methods test as not found.
    /// </summary>
    public static int GetDirectoryIdByPath(AdvUser user, RunOption runOption, string directoryPath)
    {
        directoryPath = directoryPath.Trim().TrimStart('/');
        string query = "Select BusinessDirectoryId from BusinessFileDirectory where DirectoryPath='" + directoryPath.Replace("'", "''") + "' And Deleted=0";
        using SqlOption Option = new SqlOption(SqlSource.Platform);
        using AdvData result = Application.Query.ExecSQL(user, runOption, Option, query);
        if (result.Read())
        {
            return int.Parse(result["BusinessDirectoryId"].ToString());
        }
        return -1;
    }
    /// <summary>
    /// Loads the full live row for directoryId into a BusinessFileDirectory, or returns null when
    /// the row is missing or deleted. A blank ParentDirectoryId column maps to 0.
    /// </summary>
    public static BusinessFileDirectory GetDirectoryIdByPath(AdvUser user, RunOption runOption, int directoryId)
    {
        using SqlOption Option = new SqlOption(SqlSource.Platform);
        using AdvData result = Application.Query.ExecSQL(user, runOption, Option, $"select * from BusinessFileDirectory where (BusinessDirectoryId={directoryId})and(Deleted=0)");
        if (result.Read())
        {
            BusinessFileDirectory directory = new BusinessFileDirectory
            {
                DirectoryId = int.Parse(result["BusinessDirectoryId"].ToString()),
                DirectoryName = result["DirectoryName"].ToString(),
                DirectoryPath = result["DirectoryPath"].ToString(),
                ParentDirectoryId = (string.IsNullOrEmpty(result["ParentDirectoryId"].ToString()) ? 0 : int.Parse(result["ParentDirectoryId"].ToString()))
            };
            return directory;
        }
        return null;
    }
    /// <summary>
    /// Soft-deletes one directory found by path, but only when BusinessFileHandler reports that it
    /// holds no files. It returns DeleteDepenedOnDataFailed when files exist and Failed when the
    /// path has no live row.
    /// </summary>
    public static AdvResult DeleteDirectoryByPath(AdvUser user, RunOption runOption, string path)
    {
        int directoryId = GetDirectoryIdByPath(user, runOption, path.TrimStart('/'));
        if (directoryId != -1)
        {

            if (!BusinessFileHandler.IsThereAnyFile(user, runOption, directoryId))
            {
                using JsonList fieldsAndData = new JsonArray();

                fieldsAndData.Add("BusinessDirectoryId", directoryId, FieldType.Int);
                fieldsAndData.Add("Deleted", true, FieldType.Boolean);

                using SqlOption Option = new SqlOption(SqlSource.Platform);
                // The update is keyed by BusinessDirectoryId, and only the database result type is
                // passed back.
                return new AdvResult(Application.Query.ProUpdate(user, runOption, Option, "BusinessFileDirectory", fieldsAndData, "BusinessDirectoryId").ResultType);
            }
            return new AdvResult(ResultType.DeleteDepenedOnDataFailed);
        }
        return new AdvResult(ResultType.Failed);
    }

    /// <summary>
    /// Soft-deletes by id without checking for files or children. An empty or non-numeric id gives
    /// Failed. So does the text "-1", because -1 doubles as the parse-failure value.
    /// </summary>
    public static AdvResult DeleteDirectoryByDirectoryId(AdvUser user, RunOption runOption, string dirId)
    {
        if (string.IsNullOrEmpty(dirId))
        {
            return new AdvResult(ResultType.Failed);
        }
        int directoryId = (int.TryParse(dirId, out int result)) ? result : -1;
        if (directoryId != -1)
        {
            using JsonList fieldsAndData = new JsonArray();

            fieldsAndData.Add("BusinessDirectoryId", directoryId, FieldType.Int);
            fieldsAndData.Add("Deleted", true, FieldType.Boolean);

            using SqlOption Option = new SqlOption(SqlSource.Platform);
            return new AdvResult(Application.Query.ProUpdate(user, runOption, Option, "BusinessFileDirectory", fieldsAndData, "BusinessDirectoryId").ResultType);
        }
        return new AdvResult(ResultType.Failed);
    }
    /// <summary>
    /// Unlike DirectoryExistsByPath, the path is matched without trimming, so a leading '/' or
    /// surrounding whitespace makes the lookup miss.
    /// </summary>
    public static bool Exists(AdvUser user, RunOption runOption, string path)
    {
        string query = "Select * from BusinessFileDirectory where DirectoryPath='" + path?.Replace("'", "''") + "' And Deleted=0";
        using SqlOption Option = new SqlOption(SqlSource.Platform);
        using AdvData result = Application.Query.ExecSQL(user, runOption, Option, query);
        return result.Read();
    }
    /// <summary>
    /// oldName is passed to ChangeDirectoryPath as a full stored path. For example,
    /// "files/docs/old/" with newName "new" stores "files/docs/new/". When that call yields an
    /// empty string, nothing is updated and Failed is returned.
    /// </summary>
    public static SqlResult RenameDirectory(AdvUser user, RunOption runOption, string newName, string oldName, int directoryId)
    {

        if (!string.IsNullOrEmpty(ChangeDirectoryPath(oldName, newName)))
        {
            using SqlOption Option = new SqlOption(SqlSource.Platform);
            using JsonList dataFields = new JsonArray();
            dataFields.Add("BusinessDirectoryId", directoryId, FieldType.NoCheck);
            dataFields.Add("DirectoryName", newName, FieldType.String);
            dataFields.Add("DirectoryPath", ChangeDirectoryPath(oldName, newName), FieldType.String);
            return Application.Query.ProUpdate(user, runOption, Option, "BusinessFileDirectory", dataFields, "BusinessDirectoryId");
        }
        return new SqlResult(ResultType.Failed, user.Message(Messages.ErrorEmptyData));
    }
    /// <summary>
    /// Replaces the last segment, taken as the text between the last two slashes: "files/a/b/" with
    /// "c" gives "files/a/c/". Without a trailing slash, "files/a/b" with "c" gives "files/c/".
    /// Fewer than two slashes, as in "files/", gives an empty string.
    /// </summary>
    public static string ChangeDirectoryPath(string oldPath, string newName)
    {
        int lastIndex = oldPath.LastIndexOf('/');
        if (lastIndex != -1)
        {
            int secondLastIndex = oldPath.LastIndexOf('/', lastIndex - 1);
            if (secondLastIndex != -1)
            {
                return oldPath.Substring(0, secondLastIndex) + "/" + newName + "/";
            }
        }
        return "";
    }
    /// <summary>
    /// Uses the same slash search as ChangeDirectoryPath but drops the last segment, giving the
    /// parent path. "files/a/b/" becomes "files/a/", and fewer than two slashes gives an empty
    /// string.
    /// </summary>
    public static string RemoveDirectoryPath(string oldPath)
    {
        int lastIndex = oldPath.LastIndexOf('/');
        if (lastIndex != -1)
        {
            int secondLastIndex = oldPath.LastIndexOf('/', lastIndex - 1);
            if (secondLastIndex != -1)
            {
                return oldPath.Substring(0, secondLastIndex) + "/";
            }
        }
        return "";
    }

    /// <summary>
    /// Calls GetDirectoryTree for one source id, with the same three-way result handling as
    /// GetBusinessFileDirectories. The copy and delete-with-contents methods read
    /// BusinessDirectoryId, ParentDirectoryId, DirectoryName and DirectoryPath from its rows.
    /// </summary>
    public static AdvData GetDirectoryTree(AdvUser user, RunOption runOption, int sourceDirectoryId, out ActionMessage message)
    {
        using SqlOption Option = new SqlOption(SqlSource.Platform);

        using JsonList Values = new JsonArray();
        Values.Add("BusinessDirectoryId", sourceDirectoryId);
        using AdvData result = Application.Query.ExecPro(user, runOption, Option, "GetDirectoryTree", Values);
        if (result.SqlResult.ResultType == ResultType.SuccessOperation)
        {
            if (!result.Empty())
            {
                message = new ActionMessage(ResultType.SuccessOperation, Messages.Success);

                return new AdvData(result);
            }
            message = new ActionMessage(ResultType.FailedValidation, Messages.ErrorEmptyData);
            return new AdvData();
        }
        message = new ActionMessage(ResultType.Failed, Messages.ErrorDatabase, result.SqlResult.Note);
        return new AdvData();
    }

    public static AdvResult MoveDirectory(AdvUser user, RunOption runOption, string oldPath, string newPath)
    {
        return new AdvResult(ResultType.Failed, "Not Implemented");
    }

    /// <summary>
    /// Copies a subtree in two passes. First it creates a row for every source directory and
    /// records the old id, new id and new path. Then it copies each source directory's files into
    /// the matching new directory. Both paths must already be live rows. result.ResultType is
    /// overwritten at each step, so the returned type reflects the last insert or copy, and any
    /// exception becomes Failed with its message.
    /// </summary>
    public static AdvResult CopyDirectoryWithContents(AdvUser User, RunOption RunOption, string Oldpath, string NewPath)
    {

        try
        {
            var result = new AdvResult(ResultType.Failed);

            if (string.IsNullOrEmpty(Oldpath) || string.IsNullOrEmpty(NewPath))
            {
                return new AdvResult(ResultType.Failed, User.Message(Messages.ErrorEmptyData));
            }

            var sourceDirId = GetDirectoryIdByPath(User, RunOption, Oldpath.Trim().TrimStart('/'));

            if (sourceDirId < 0)
            {
                return new AdvResult(ResultType.Failed, User.Message(Messages.ErrorBadData));
            }

            var desDirId = GetDirectoryIdByPath(User, RunOption, NewPath.Trim().TrimStart('/'));

            if (desDirId < 0)
            {
                return new AdvResult(ResultType.Failed, User.Message(Messages.ErrorBadData));
            }


            #region Creating Directories

            // A failed or empty tree leaves allDirs empty, so no directory or file is copied.
            var sourceDirs = GetDirectoryTree(User, RunOption, sourceDirId, out var message);
            result.ResultType = sourceDirs.SqlResult.ResultType;

            List<BusinessFileDirectory> allDirs = new List<BusinessFileDirectory>();

            if (message.ResultType is ResultType.SuccessOperation)
            {

                foreach (AdvDataRow row in sourceDirs)
                {
                    // int.Parse throws on a missing ParentDirectoryId, and the outer catch turns
                    // that into a Failed result.
                    allDirs.Add(new BusinessFileDirectory
                    {
                        DirectoryId = int.Parse(row["BusinessDirectoryId"]?.ToString()),
                        ParentDirectoryId = int.Parse(row["ParentDirectoryId"]?.ToString()),
                        DirectoryName = row["DirectoryName"]?.ToString(),
                        DirectoryPath = row["DirectoryPath"]?.ToString()
                    });
                }
            }

            int newDirId = 0;
            List<Tuple<int, int, string>> newDirIdsWithPath = new List<Tuple<int, int, string>>();

            if (allDirs.Any())
            {
                // Rows are processed in the order GetDirectoryTree returns them. A parent's copy
                // can be found only when the parent came earlier in that order.
                foreach (BusinessFileDirectory item in allDirs)
                {
                    // Joins NewPath directly, with no separator, to the source path minus its
                    // leading "files/". NewPath "files/backup/" and source "files/docs/a/" give
                    // "files/backup/docs/a/".
                    string desPath = NewPath.Trim().TrimStart('/') + (item.DirectoryPath.StartsWith("files/") ? item.DirectoryPath.Substring("files/".Length) : item.DirectoryPath);
                    // The source root is attached to the destination directory, and its new id
                    // becomes the fallback parent for every later row.
                    if (item.DirectoryId == sourceDirId)
                    {
                        SqlResult sqlResult = CreateDirectoryForCopy(User, RunOption, item.DirectoryName, desPath, desDirId);
                        // The new id comes from the insert's ResultId and is recorded against the
                        // source id so that children can find their new parent.
                        newDirId = (int)sqlResult.ResultId;
                        newDirIdsWithPath.Add(Tuple.Create(item.DirectoryId, newDirId, desPath));
                        result.ResultType = sqlResult.ResultType;
                        continue;
                    }

                    // Every non-root folder is created under the copy of its own parent, falling
                    // back to the new root when that copy is not found.
                    int newParentId = newDirIdsWithPath.FirstOrDefault(t => t.Item1 == item.ParentDirectoryId)?.Item2 ?? newDirId;
                    var sqlResult1 = CreateDirectoryForCopy(User, RunOption, item.DirectoryName, desPath, newParentId);
                    var dirId = (int)sqlResult1.ResultId;
                    newDirIdsWithPath.Add(Tuple.Create(item.DirectoryId, dirId, desPath));
                    result.ResultType = sqlResult1.ResultType;
                }
            }

            #endregion


            #region Copying Doc Files

            // Each entry pairs a new directory id and path with the file ids of its source
            // directory, all gathered before any file is copied.
            var files = new List<Tuple<int, List<int>, string>>();
            if (newDirIdsWithPath.Count > 0)
            {
                foreach (Tuple<int, int, string> item in newDirIdsWithPath)
                {
                    var f = BusinessFileHandler.GetFilesIdByDirectoryId(User, RunOption, item.Item1);
                    files.Add(Tuple.Create(item.Item2, f, item.Item3));
                }
            }

            if (files.Count > 0)
            {
                foreach (Tuple<int, List<int>, string> file in files)
                {
                    if (file.Item2.Count > 0)
                    {
                        foreach (var id in file.Item2)
                        {
                            // Each file is copied into the new directory's path and id under the
                            // current user and web log id.
                            result.ResultType = BusinessFileHandler.FileCopier(User, RunOption, id, file.Item3, (int)User.UserId, file.Item1, (int)User.WebLogId).ResultType;
                        }
                    }
                }
            }



            #endregion



            return result;
        }
        catch (Exception e)
        {
            return new AdvResult(ResultType.Failed, e.Message);
        }
    }

    /// <summary>
    /// Soft-deletes every directory row in the subtree, then deletes from the database every file
    /// found in those directories. Individual delete results are not checked: once the path
    /// resolves, the method returns SuccessOperation unless something throws.
    /// </summary>
    public static AdvResult DeleteDirectoryWithContents(AdvUser User, RunOption RunOption, string Oldpath)
    {
        try
        {
            if (string.IsNullOrEmpty(Oldpath))
            {
                return new AdvResult(ResultType.Failed, User.Message(Messages.ErrorEmptyData));
            }

            var dirId = GetDirectoryIdByPath(User, RunOption, Oldpath.Trim().TrimStart('/'));

            if (dirId < 0)
            {
                return new AdvResult(ResultType.Failed, User.Message(Messages.ErrorBadData));
            }


            var allDirs = GetDirectoryTree(User, RunOption, dirId, out var message);
            List<int> allId = new List<int>();
            if (message.ResultType is ResultType.SuccessOperation)
            {

                foreach (AdvDataRow row in allDirs)
                {
                    allId.Add(int.Parse(row["BusinessDirectoryId"]?.ToString()));
                    // Each id is kept for the file pass, and its row is soft-deleted at once.
                    DeleteDirectoryByDirectoryId(User, RunOption, row["BusinessDirectoryId"]?.ToString());
                }
            }

            List<int> allFileId = new List<int>();
            if (allId.Count > 0)
            {
                foreach (var id in allId)
                {
                    // File ids from all directories are collected into one list before any file is
                    // deleted.
                    allFileId.AddRange(BusinessFileHandler.GetFilesIdByDirectoryId(User, RunOption, id));
                }
            }

            if (allFileId.Count > 0)
            {
                foreach (var id in allFileId)
                {
                    BusinessFileHandler.DeleteFileFormDatabaseById(User, RunOption, id);
                }
            }

            return new AdvResult(ResultType.SuccessOperation);
        }
        catch (Exception e)
        {
            return new AdvResult(ResultType.Failed, e.Message);
        }


    }


}
