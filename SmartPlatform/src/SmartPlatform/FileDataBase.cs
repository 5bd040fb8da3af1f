/*
 * Keeps file bytes and folders as records reached through BusinessFileHandler and
 * BusinessFileDirectoryHandler, behind the same FileSystem operations callers use elsewhere. Paths
 * are plain strings: a trailing '/' marks a folder and anything else a file, as IsFile decides
 * from the text alone. Most methods turn the folder part of a path into a directory id and stop
 * when the id is -1. File content and existence are looked up by the bare file name after the last
 * '/'. Writes insert a new record under a generated name in the folder found. OpenFile and
 * SaveFile add memory caching, history copies and an optional upload action on top of these
 * lookups.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Security.Cryptography;

/* File Data Base
 * برای استفاده از بانک اطلاعاتی در ذخیره فایلها از این کلاس استفاده می شود
*/

namespace SmartPlatform
{
    public class FileDataBase : FileSystem
    {
        /// <summary>
        /// Both arguments go straight to FileSystem: BaseAddress becomes a DirectoryInfo and
        /// DefaultUrl becomes RootDirectory.
        /// </summary>
        public FileDataBase(string BaseAddress, string DefaultUrl) : base(BaseAddress, DefaultUrl)
        {
        }
        /// <summary>
        /// Normalises an address to the form the lookups use: trimmed, lower-cased and without
        /// leading slashes, so " /Files/Doc.TXT" becomes "files/doc.txt".
        /// </summary>
        public override string MapPath(UserBase User, string Address)
        {
            Address = Address.Trim().ToLower().TrimStart('/');
            // The folder test reads IsFile's note as a boolean, so the address must not be empty:
            // an empty address gives a failed result whose note is message text, and bool.Parse
            // throws on it.
            if (!bool.Parse(IsFile(Address).Note) && !Address.EndsWith('/'))
            {
                Address += "/";
            }
            return Address;
        }
        /// <summary>
        /// Same normalisation as MapPath but without Trim, so surrounding spaces survive; "/Docs/"
        /// gives "docs/".
        /// </summary>
        public override string GetUrl(UserBase User, string Address)
        {
            Address = Address.ToLower().TrimStart('/');
            if (!bool.Parse(IsFile(Address).Note) && !Address.EndsWith('/'))
            {
                Address += "/";
            }
            return Address;
        }
        public override AdvDirectories Directories(AdvUser user, RunOption runOption, string path, string pattern, int Level = 1)
        {
            // Resolves the path to the parent folder's id; any negative id means the path is
            // unknown and ends the call with an exception.
            int ParentDirecroryId = BusinessFileDirectoryHandler.GetDirectoryIdByPath(user, runOption, path);

            if (ParentDirecroryId < 0)
            {
                throw new Exception("Error");
            }

            ActionMessage actionMessage;
            var Directories = BusinessFileDirectoryHandler.GetBusinessFileDirectories(user, runOption, out actionMessage, ParentDirecroryId, Level);
            // Stays null until the first row arrives, so a folder with no subfolders yields null
            // rather than an empty collection, and callers must check for null.
            AdvDirectories dbAdvDirectories = null;
            foreach (AdvDataRow Row in Directories)
            {
                if (dbAdvDirectories == null)
                {
                    dbAdvDirectories = new();
                }
                // Each row gives one entry built from its DirectoryName and BusinessDirectoryId
                // columns and an empty third argument; a null column value stays null through the
                // ?. operator.
                AdvDirectory advDirectory = new AdvDirectory(Row["DirectoryName"]?.ToString(), Row["BusinessDirectoryId"]?.ToString(), "");
                dbAdvDirectories.Add(advDirectory);
            }

            return dbAdvDirectories;
        }
        /// <summary>
        /// Stores uploaded bytes as a new file record and reports the outcome as JSON text with
        /// Status, Message and URL fields; the out fileAddress receives the target folder, not a
        /// file name.
        /// </summary>
        public override ActionResult Upload(AdvUser user, RunOption runOption, byte[] bytes, out string fileAddress, JsonList BaseDetail)
        {
            // An empty upload is logged as a warning and answered with a warning status and icon
            // before any lookup, and fileAddress is set to the empty string.
            if (bytes.Length == 0)
            {
                Application.Savelog(user, runOption, LogType.Warning, ResultType.Warning, Application.Title(Titles.Upload), user.Message(Messages.ErrorInUpload), user.Message(Messages.ErrorEmptyData));

                using (var jsonList = new JsonArray())
                {
                    jsonList.Add("Status", "Warning");
                    jsonList.Add("Message", user.Message(Messages.ErrorEmptyFile));
                    jsonList.Add("PreviewUrl", user.GetIcon(runOption, "/image/warning.png"));
                    fileAddress = "";
                    return new ActionResult(DetailCompiler.SaveToJson(jsonList, DataType.String));
                }
            }

            var FileCode = Code.GetGuid();

            // A FileCode supplied in BaseDetail replaces the generated GUID as the record's code.
            if (BaseDetail["FileCode"] != null)
            {
                FileCode = BaseDetail["FileCode"].ToString();
            }

            // Leading slashes are stripped from the requested folder; when BaseDetail has none,
            // the upload goes to "files/".
            var directory = (BaseDetail["directory"])?.ToString().TrimStart('/') ?? "files/";
            fileAddress = directory;

            var DirectoryId = BusinessFileDirectoryHandler.GetDirectoryIdByPath(user, runOption, directory);

            // Only the extension of the client's file name is kept: "photo.JPG" gives the stored
            // name "File-<yyyyMMdd>-<32 hex digits>.JPG" with extension "JPG", while the fallback
            // "File" has no extension, so the name ends in a bare dot.
            var filename = BaseDetail["filename"]?.ToString() ?? "File";

            if (BusinessFileHandler.InsertInDb(user, runOption, FileCode, DirectoryId, FileNameGeneratorInDb(FileExtension(filename)), FileExtension(filename), directory, bytes).ResultType == ResultType.Success)
            {
                using (var jsonList = new JsonArray())
                {
                    jsonList.Add("Status", "success");
                    jsonList.Add("Message", "");
                    // FileUrl carries the folder path, because the generated file name is not
                    // handed back by this method.
                    jsonList.Add("FileUrl", directory);
                    jsonList.Add("PreviewUrl", "");
                    return new ActionResult(DetailCompiler.SaveToJson(jsonList, DataType.String));
                }
            }
            else
            {
                using (var jsonList = new JsonArray())
                {
                    jsonList.Add("Status", ResultType.Failed);
                    jsonList.Add("Message", user.Message(Messages.ErrorInUpload));
                    jsonList.Add("PreviewUrl", user.GetIcon(runOption, "/image/warning.png"));
                    return new ActionResult(DetailCompiler.SaveToJson(jsonList, DataType.String));
                }
            }
        }

        /// <summary>
        /// Copies one file record into another folder and maps the handler's result to an
        /// AdvResult; any exception is logged and returned as Failed with its message.
        /// </summary>
        public override AdvResult Copy(AdvUser User, RunOption RunOption, string OldPath, string NewPath)
        {
            try
            {
                // The source is found by its bare file name only, so the folder part of OldPath
                // plays no role: "a/b/x.txt" and "c/x.txt" both send "x.txt" to the handler.
                string fileName = GetFileNameFormPath(OldPath);
                int FileId = BusinessFileHandler.GetFileIdByFileName(User, RunOption, fileName);

                // A target without a trailing '/' is cut back to its folder path.
                if (!NewPath.EndsWith("/"))
                {
                    NewPath = GetDirectoryPathFormFilePath(NewPath);
                }

                // The target folder must already exist; an id of -1 gives NotFind and nothing is
                // copied.
                int Did = BusinessFileDirectoryHandler.GetDirectoryIdByPath(User, RunOption, NewPath);

                if (Did == -1)
                {
                    return new AdvResult(ResultType.NotFind);
                }

                // The acting user's id and web log id are passed as ints together with the new
                // folder path and its id.
                return new AdvResult(BusinessFileHandler.FileCopier(User, RunOption, FileId, NewPath, (int)User.UserId, Did, (int)User.WebLogId).ResultType);
            }
            catch (Exception e)
            {
                Application.Savelog(User, RunOption, LogType.Error, ResultType.Unknown, Application.Title(Titles.CopyFile), Application.Message(Messages.ErrorInCopyFile), e.Message);
                return new AdvResult(ResultType.Failed, e.Message);
            }
        }
        public override AdvResult CopyDirectory(AdvUser User, RunOption RunOption, string Oldpath, string NewPath)
        {
            // Whole-folder copying, contents included, is left to the directory handler with the
            // paths exactly as given, without the trimming or lower-casing other methods apply.
            return BusinessFileDirectoryHandler.CopyDirectoryWithContents(User, RunOption, Oldpath, NewPath);
        }

        /// <summary>
        /// Create a directory
        /// </summary>
        public override DirectoryInfo CreateDirectory(AdvUser user, RunOption runOption, string path)
        {
            // For "/a/b/c" the leading slash goes, the new folder's name comes from
            // GetLastPartOfPath, and the parent path becomes "a/b/"; a single segment such as "c"
            // is passed on unchanged as the parent argument.
            path = path.Trim().TrimStart('/');
            string directoryName = BusinessFileHandler.GetLastPartOfPath(path);
            if (path.Contains('/'))
            {
                path = path.Substring(0, path.LastIndexOf('/') + 1);
            }

            // The returned DirectoryInfo wraps the result type's name rather than a folder path,
            // so its Name holds the outcome text.
            return new DirectoryInfo(BusinessFileDirectoryHandler.CreateDirectory(user, runOption, directoryName, path).ResultType.ToString());
        }
        /// <summary>
        /// Delete a directory OR file
        /// </summary>
        public override AdvResult Delete(AdvUser user, RunOption runOption, string path)
        {
            try
            {
                // A null or empty path is refused before IsFile is consulted.
                if (string.IsNullOrEmpty(path))
                {
                    return new AdvResult(ResultType.Failed);
                }

                // IsFile splits the work: a path without a trailing '/' deletes one file record,
                // while a path ending in '/' deletes the folder and everything under it.
                AdvResult IsFileResult = IsFile(path);

                if (IsFileResult.ResultType == ResultType.Success && bool.Parse(IsFileResult.Note.ToString()))
                {
                    return BusinessFileHandler.DeleteFromDb(user, runOption, path);
                }
                else if (IsFileResult.ResultType == ResultType.Success && !bool.Parse(IsFileResult.Note.ToString()))
                {
                    return BusinessFileDirectoryHandler.DeleteDirectoryWithContents(user, runOption, path);
                }
                else
                {
                    // Reached when IsFile fails or its result type is not Success.
                    return new AdvResult(ResultType.Failed);
                }
            }
            catch (Exception ex)
            {
                // Failures are logged under the directory-exists title, with "P:11000:" in front
                // of the path and the exception text.
                Application.Savelog(user, runOption, LogType.Warning, ResultType.Warning, Titles.Exist, Messages.ErrorExistDirectory, "P:11000:" + path + ex.Message);
                return new AdvResult(ResultType.Failed);
            }
        }

        /// <summary>
        /// Check if directory exists
        /// </summary>
        public override bool DirectoryExists(AdvUser User, RunOption RunOption, string path)
        {
            try
            {
                // Null or empty paths answer false without a lookup, and an exception from the
                // handler is logged and also answers false, so false does not tell a missing
                // folder from an error.
                if (!string.IsNullOrEmpty(path))
                {
                    return BusinessFileDirectoryHandler.DirectoryExistsByPath(User, RunOption, path);
                }
                return false;
            }
            catch (Exception ex)
            {
                Application.Savelog(User, RunOption, LogType.Warning, ResultType.Warning, Titles.Exist, Messages.ErrorExistDirectory, "P:11000:" + path + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Check if a file exists
        /// </summary>
        public override bool Exists(AdvUser User, RunOption RunOption, string path)
        {
            // An address that is empty after trimming spaces and leading slashes, such as "/" or "
            // ", counts as the root and answers true.
            if (!string.IsNullOrEmpty(path.Trim().TrimStart('/')))
            {
                path = path.Trim().TrimStart('/');
                // Only the bare name reaches the handler: a folder path ending in '/' gives an
                // empty name and answers false, and for "a/x.txt" only "x.txt" is checked,
                // whatever folder precedes it.
                string fileName = GetFileNameFormPath(path);
                if (string.IsNullOrEmpty(fileName))
                {
                    //اگر نام فایل وجود نداشته باشد
                    return false;
                }
                return BusinessFileHandler.FileExistsByFileName(User, RunOption, fileName);
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Get AdvFiles
        /// </summary>
        public override AdvFiles Files(AdvUser User, RunOption RunOption, string path, string FileName, System.IO.SearchOption SearchOption)
        {
            try
            {
                // The path must resolve to a folder id; an unknown path (-1) returns an empty
                // collection rather than null.
                var directoryId = BusinessFileDirectoryHandler.GetDirectoryIdByPath(User, RunOption, path);
                if (directoryId != -1)
                {
                    return BusinessFileHandler.GetFilesByDirectoryId(User, RunOption, directoryId, FileName, SearchOption);
                }
                return new AdvFiles();
            }
            catch (Exception ex)
            {
                // On an exception the method logs with LogType.Test and a null RunOption and
                // returns null, so null comes back only on errors.
                Application.Savelog(User, null, LogType.Test, ResultType.Warning, Titles.GetFile, Messages.ErrorInGetFile, Application.Title(Titles.Directory) + ":" + path + ":" + Application.Title(Titles.FileName) + ":" + FileName + ":" + ex.Message);
                return null;
            }
        }
        /// <summary>
        /// Get AdvFile
        /// </summary>
        public override AdvFile FileInfo(AdvUser User, RunOption RunOption, string Path)
        {
            // Only paths that IsFile reads as files are looked up; folder paths return null.
            if (bool.Parse(IsFile(Path).Note))
            {
                string fileName = GetFileNameFormPath(Path);
                var file = BusinessFileHandler.GetBusinessFileFromDatabaseByFileName(User, RunOption, fileName);
                // The FileInfo is built from the bare name alone, so it describes a path relative
                // to the process's current directory; the stored record only decides between a
                // result and null.
                FileInfo fileinfo = new FileInfo(fileName);
                if (file != null)
                {
                    return new AdvFile(Path, fileinfo);
                }
            }
            return null;
        }

        public override AdvResult Move(AdvUser User, RunOption RunOption, string OldPath, string NewPath)
        {
            try
            {
                // Both paths are normalised by MapPath first, so the handlers receive lower-cased
                // text without leading slashes.
                OldPath = MapPath(User, OldPath);
                NewPath = MapPath(User, NewPath);

                var resultIsFile = IsFile(OldPath);
                AdvResult resultFileMove = null;
                // For a folder, the old folder and its contents are deleted only after
                // MoveDirectory succeeds, so a failed move leaves the source in place.
                if (!bool.Parse(resultIsFile.Note))
                {
                    resultFileMove = BusinessFileDirectoryHandler.MoveDirectory(User, RunOption, OldPath, NewPath);
                    if (resultFileMove.ResultType == ResultType.Success)
                    {
                        // The result returned is the delete's, so a successful move followed by a
                        // failed delete reports the delete's failure.
                        resultFileMove = BusinessFileDirectoryHandler.DeleteDirectoryWithContents(User, RunOption, OldPath);
                    }
                }
                else
                {
                    resultFileMove = BusinessFileHandler.MoveFile(User, RunOption, OldPath, NewPath);
                }

                return resultFileMove;
            }
            catch (Exception ex)
            {
                Application.Savelog(User, RunOption, LogType.Error, ResultType.Unknown, Application.Title(Titles.MoveFile), Application.Message(Messages.ErrorInMoveFile), ex.Message);
                return new AdvResult(ResultType.Failed, ex.Message);
            }
        }

        public override Stream Open(AdvUser User, RunOption RunOption, string Path, FileMode FileMode)
        {
            // Folder paths and unknown names return null; a found file comes back as a
            // MemoryStream over the stored bytes, positioned at the start.
            if (bool.Parse(IsFile(Path).Note))
            {
                string fileName = GetFileNameFormPath(Path);

                byte[] file = BusinessFileHandler.GetFileFromDatabaseByFileName(User, RunOption, fileName);
                if (file != null)
                {
                    return new MemoryStream(file);
                }
            }
            return null;
        }

        public override ActionResult OpenFile(AdvUser User, RunOption RunOption, string PageAddress, ActionCache ActionCache, out ActionMessage Message)
        {
            // The address is normalised once here, and the same lower-cased text serves as both
            // the cache key and the storage path.
            PageAddress = PageAddress.Trim().ToLower().TrimStart('/');
            try
            {
                // FetchFile counts each request, served from cache or not, while LoadFile below
                // counts only reads from storage; both counters move only when the user has a
                // business.
                if (User.Business(RunOption) != null) User.Business(RunOption).RequestCount.FetchFile++;

                // Memory is tried only when the application is running, memory caching is on, the
                // caller asked for ActionCache.Full_Memory and the key is present.
                if (Application.ApplicationState == ApplicationState.Run && Application.IsCachingMemory && ActionCache == ActionCache.Full_Memory && !Application.Cache.IsNullOrEmpty(PageAddress.ToLower()))
                {
                    //Loading from Memory
                    var PageCache = Application.Cache[PageAddress.ToLower()];
                    // Message is set before the content check, so the out parameter is already
                    // assigned when the cached value turns out empty and control falls through to
                    // storage.
                    Message = new ActionMessage(ResultType.OK, Messages.Success);
                    if (PageCache != null && !PageCache.IsNullOrEmpty())
                    {
                        return new ActionResult(PageCache.ToString());
                    }
                }

                //Load from Database;
                if (Exists(User, RunOption, PageAddress))
                {
                    if (User.Business(RunOption) != null) User.Business(RunOption).RequestCount.LoadFile++;
                    Message = new ActionMessage(ResultType.OK, Messages.Success);
                    // ReadText receives only the file name, so the cache key is the full address
                    // while the storage lookup uses only its last segment.
                    ActionResult contents = new ActionResult(ReadText(User, RunOption, GetFileNameFormPath(PageAddress)));


                    // Only non-empty content is cached, under the same conditions as the read, so
                    // an empty file is fetched from storage on every call.
                    if (Application.ApplicationState == ApplicationState.Run && Application.IsCachingMemory && ActionCache == ActionCache.Full_Memory && !contents.IsNullOrEmpty())
                    {
                        Application.Cache.AddReplace(RunOption, null, PageAddress.ToLower(), contents);
                    }
                    return contents;
                }
                else
                {
                    Application.Savelog(User, RunOption, LogType.Warning, ResultType.Warning, Application.Title(Titles.OpenFile), Messages.ErrorFindFile + ":" + PageAddress, Application.Files.MapPath(User, PageAddress));
                    Message = new ActionMessage(ResultType.Failed, Messages.ErrorFindPage, User.Message(Messages.ErrorFindPage));
                    // A missing page returns NotFind with an HTML comment naming the address, so
                    // nothing visible appears if the text is placed in a page.
                    return new ActionResult(ResultType.NotFind, "<!-- " + User.Message(Messages.ErrorFindPage) + " : " + PageAddress + " -->");
                }
            }
            catch (Exception ex)
            {
                // Exceptions return Failed with a similar HTML comment and a failed Message.
                Application.Savelog(User, RunOption, LogType.Warning, ResultType.Warning, Application.Title(Titles.OpenFile), Application.Message(Messages.ErrorOpenFile) + ":" + PageAddress, ex.Message);
                Message = new ActionMessage(ResultType.Failed, Messages.ErrorOpenPage, User.Message(Messages.ErrorOpenPage));
                return new ActionResult(ResultType.Failed, "<!-- " + User.Message(Messages.ErrorOpenPage) + " : " + PageAddress + " -->");
            }
        }

        public override byte[] ReadBytes(AdvUser User, RunOption RunOption, string Path)
        {
            // A folder path gives an empty file name here, because GetFileNameFormPath returns ""
            // for a trailing '/'.
            return BusinessFileHandler.GetFileFromDatabaseByFileName(User, RunOption, GetFileNameFormPath(Path));
        }

        public override string ReadText(AdvUser User, RunOption RunOption, string Path)
        {
            byte[] file = BusinessFileHandler.GetFileFromDatabaseByFileName(User, RunOption, GetFileNameFormPath(Path));
            // A missing file yields an empty string rather than null, so callers cannot tell it
            // apart from an empty file.
            if (file != null)
            {
                return Encoding.UTF8.GetString(file);
            }
            return string.Empty;
        }
        public override AdvResult Rename(AdvUser User, RunOption RunOption, string OldPath, string NewPath)
        {
            // Only folders can be renamed: OldPath must resolve to a directory id, otherwise the
            // result is BadRequest.
            int directoryId = BusinessFileDirectoryHandler.GetDirectoryIdByPath(User, RunOption, OldPath);
            if (directoryId != -1)
            {
                // For paths ending in '/', the last folder name is taken: "files/old/" gives "old"
                // and "files/new/" gives "new", and the handler receives the new name first.
                string newpath = GetDirectoryNameFromPath(NewPath);
                string oldput = GetDirectoryNameFromPath(OldPath);
                if (!string.IsNullOrEmpty(newpath) && !string.IsNullOrEmpty(oldput))
                {
                    return new AdvResult(BusinessFileDirectoryHandler.RenameDirectory(User, RunOption, newpath, oldput, directoryId).ResultType);
                }
            }
            return new AdvResult(ResultType.BadRequest);
        }

        public override AdvResult WriteText(AdvUser User, RunOption RunOption, string Path, string Data)
        {
            try
            {
                // Empty text and empty paths are refused with a message before any encoding or
                // lookup.
                if (string.IsNullOrEmpty(Data))
                {
                    return new AdvResult(ResultType.Failed, "Data is Empty");
                }

                if (string.IsNullOrEmpty(Path))
                {
                    return new AdvResult(ResultType.Failed, "Path is Empty");
                }
                // Encoding.UTF8.GetBytes does not emit a byte-order mark, so the stored bytes
                // start with the text itself.
                byte[] result = Encoding.UTF8.GetBytes(Data);
                if (result.Length != 0)
                {
                    // The directory is looked up by the folder part of the path, up to the last '/'.
                    int DirectoryId = BusinessFileDirectoryHandler.GetDirectoryIdByPath(User, RunOption, GetDirectoryPathFormFilePath(Path));
                    // The generated name takes the path's own extension while the stored extension
                    // is always ".txt": "notes/a.md" gives a name ending ".md" and extension
                    // ".txt".
                    if (DirectoryId != -1)
                    {
                        // Insertion happens only when the directory lookup found the directory; a
                        // missing directory makes the write return Failed.
                        return BusinessFileHandler.InsertInDb(User, RunOption, Code.GetGuid(), DirectoryId, FileNameGeneratorInDb(FileExtension(Path)), ".txt", Path, result);
                    }
                }
                // Reached when the folder is unknown.
                return new AdvResult(ResultType.Failed);

            }
            catch (Exception ex)
            {
                Application.Savelog(User, RunOption, LogType.Warning, ResultType.Warning, Titles.WriteFile, Messages.ErrorInWriteFile, ex.Message);
                return new AdvResult(ResultType.Failed, ex.Message);
            }
        }
        public override AdvResult Write(AdvUser User, RunOption RunOption, string Path, byte[] Data, bool Append)
        {
            try
            {
                // Only a null array is refused; an empty array passes on to the insert.
                if (Data == null)
                {
                    return new AdvResult(ResultType.Failed, "Data is Empty");
                }

                if (string.IsNullOrEmpty(Path))
                {
                    return new AdvResult(ResultType.Failed, "Path is Empty");
                }

                // extension stays empty when Path already ends in '/', so bytes written straight
                // to a folder path carry no extension.
                String extension = "";
                if (!Path.EndsWith("/"))
                {
                    // For "docs/a.png" the extension becomes "png" and the path "docs/"; the file
                    // name after the last '/' is cut off.
                    extension = FileExtension(GetFileNameFormPath(Path)).ToLower();
                    Path = GetDirectoryPathFormFilePath(Path);
                    // A bare name with no folder, such as "a.png", is cut down to "" and becomes
                    // "/" here.
                    if (!Path.EndsWith("/")) Path += "/";
                }

                int DirectoryId = BusinessFileDirectoryHandler.GetDirectoryIdByPath(User, RunOption, Path);

                // An unknown folder (-1) gives Failed without a message; otherwise each call
                // passes a fresh Code.GetGuid() code and the folder path to the insert.
                if (DirectoryId != -1)
                {
                    return BusinessFileHandler.InsertInDb(User, RunOption, Code.GetGuid(), DirectoryId, FileNameGeneratorInDb(FileExtension(Path)), extension, Path, Data);
                }
                return new AdvResult(ResultType.Failed);

            }
            catch (Exception ex)
            {
                Application.Savelog(User, RunOption, LogType.Warning, ResultType.Warning, Titles.WriteFile, Messages.ErrorInWriteFile, ex.Message);
                return new AdvResult(ResultType.Failed, ex.Message);
            }
        }
        /// <summary>
        /// Repeats Write's steps without an Append flag and completes synchronously, returning the
        /// AdvResult directly rather than a task.
        /// </summary>
        public override AdvResult WriteAsync(AdvUser User, RunOption RunOption, string Path, byte[] Data)
        {
            try
            {
                if (Data == null)
                {
                    return new AdvResult(ResultType.Failed, "Data is Empty");
                }

                if (string.IsNullOrEmpty(Path))
                {
                    return new AdvResult(ResultType.Failed, "Path is Empty");
                }

                String extension = "";
                // Same split as in Write: "docs/a.png" becomes extension "png" and folder "docs/".
                if (!Path.EndsWith("/"))
                {
                    extension = FileExtension(GetFileNameFormPath(Path)).ToLower();
                    Path = GetDirectoryPathFormFilePath(Path);
                    if (!Path.EndsWith("/")) Path += "/";
                }

                int DirectoryId = BusinessFileDirectoryHandler.GetDirectoryIdByPath(User, RunOption, Path);

                if (DirectoryId != -1)
                {
                    return BusinessFileHandler.InsertInDb(User, RunOption, Code.GetGuid(), DirectoryId, FileNameGeneratorInDb(FileExtension(Path)), extension, Path, Data);
                }
                return new AdvResult(ResultType.Failed);

            }
            catch (Exception ex)
            {
                Application.Savelog(User, RunOption, LogType.Warning, ResultType.Warning, Titles.WriteFile, Messages.ErrorInWriteFile, ex.Message);
                return new AdvResult(ResultType.Failed, ex.Message);
            }
        }

        public override AdvResult SaveHistory(AdvUser User, RunOption RunOption, string FileName)
        {
            // The history folder is "__history" beside the file: "docs/page.html" gives
            // "docs/__history/" and the name "page.html". The path must contain '/', or Substring
            // receives a negative length and throws.
            string directory = FileName.Substring(0, FileName.LastIndexOf('/')) + "/__history/";
            string contents = FileName.Substring(FileName.LastIndexOf('/') + 1, FileName.Length - FileName.LastIndexOf('/') - 1);

            // A local timestamp goes before the last dot, so "page.html" becomes
            // "page-yyMMdd-HHmmss.html" with the digits filled in; a name without a dot throws
            // here.
            contents = contents.Substring(0, contents.LastIndexOf('.')) + DateTime.Now.ToString("-yyMMdd-HHmmss") + contents.Substring(contents.LastIndexOf('.'), contents.Length - contents.LastIndexOf('.'));
            if (Exists(User, RunOption, FileName))
            {
                ActionMessage actionMessage;
                // The current content is read through OpenFile without caching and saved with
                // folder creation on, cache clearing off and the upload action off, so taking
                // history never runs OnUpload.
                return SaveFile(User, RunOption, OpenFile(User, RunOption, FileName, ActionCache.None, out actionMessage), directory + contents, true, false, false);
            }
            // No history is written for a file that does not exist.
            return new AdvResult(ResultType.NotFind);
        }

        /// <summary>
        /// ذخیره سازی فایل
        /// </summary>
        public override AdvResult SaveFile(AdvUser User, RunOption RunOption, ActionResult Contents, string FileAddress, bool CreateDirectory = false, bool ClearCache = false, bool OnUpload = true, bool Append = false)
        {
            // The content is turned into text and encoded as UTF-8; GetBytes does not add the
            // byte-order mark even though the encoding is created with it. BaseDetail is null, so
            // only the business-level OnUpload action can apply.
            byte[]? bytes = new UTF8Encoding(true).GetBytes(Contents.ToString());
            return SaveFile(User, RunOption, bytes, FileAddress, null, CreateDirectory, ClearCache, OnUpload, Append);
        }

        public override AdvResult SaveFile(AdvUser User, RunOption RunOption, byte[] bytes, string FileAddress, Parameters BaseDetail, bool CreateDirectory = false, bool ClearCache = false, bool OnUpload = true, bool Append = false)
        {
            // Empty or null input is logged as an error but the save goes on; Write then refuses
            // null, while an empty array is passed through.
            if (bytes == null || bytes.Length == 0)
            {
                Application.Savelog(User, RunOption, LogType.Error, ResultType.Warning, Titles.SaveFile, Messages.ErrorInSaveFile, Application.Message(Messages.ErrorEmptyFile));
            }

            try
            {
                // The folder part excludes the final '/': "docs/a.png" gives "docs". An address
                // without '/' makes Substring throw, and the outer catch turns that into Failed.
                string DirectoryAddress = FileAddress.Substring(0, FileAddress.LastIndexOf('/'));
                if (CreateDirectory)
                {
                    //Create Directory if not exists
                    if (!DirectoryExists(User, RunOption, DirectoryAddress))
                    {
                        // The folder is created only on request and only when it is missing; the
                        // creation result is not checked, so a failed creation shows up as a
                        // failed Write.
                        this.CreateDirectory(User, RunOption, DirectoryAddress);
                    }
                }
                // A failed write is returned unchanged and skips both cache clearing and the
                // upload action.
                AdvResult ResultWriteFile = Write(User, RunOption, FileAddress, bytes, Append);

                if (ResultWriteFile.ResultType != ResultType.Success)
                {
                    return ResultWriteFile;
                }

                if (ClearCache)
                {
                    // The key is the lower-cased address, which matches OpenFile's keys only when
                    // it has no leading slash, because OpenFile strips those: "/docs/a.html" here
                    // versus "docs/a.html" there.
                    if (Application.Cache.Contain(FileAddress.ToLower()))
                    {
                        Application.Cache.Remove(FileAddress.ToLower());
                    }
                }

                if (OnUpload)
                {
                    //فراخوانی اکشن برای انجام اقدام
                    string UploadAction = string.Empty;

                    // The upload action defaults to the business's OnUpload option.
                    if (User.Business(RunOption) != null && !string.IsNullOrEmpty(User.Business(RunOption).Option.OnUpload))
                    {
                        UploadAction = User.Business(RunOption).Option.OnUpload;
                    }

                    // Actions are looked up per program; Code.UserProgram is used when the user
                    // has no program.
                    int ThisProgram = Code.UserProgram;
                    if (User != null && User.Program(RunOption) != null)
                    {
                        ThisProgram = User.Program(RunOption).ProgramId;
                    }

                    // BaseDetail can override the action, but only with a name that exists in the
                    // program's action list and carries ActionType.Internal; any other name is
                    // ignored and the business default stays.
                    if (BaseDetail != null && !BaseDetail.IsNullOrEmpty("OnUpload"))
                    {
                        var ac = Application.Actions[ThisProgram, BaseDetail["OnUpload"].ToString()];
                        if (ac != null && ac.ActType != null && Array.IndexOf(ac.ActType, ActionType.Internal) > -1)
                        {
                            UploadAction = BaseDetail["OnUpload"].ToString();
                        }
                    }

                    // With no action configured, the save counts as OK once the write has
                    // succeeded.
                    if (string.IsNullOrEmpty(UploadAction))
                    {
                        return new AdvResult(ResultType.OK);
                    }
                    else
                    {
                        try
                        {
                            string ex = Path.GetExtension(FileAddress).ToLower();
                            if (string.IsNullOrEmpty(ex))
                            {
                                // A file with no extension is treated as ".zip", which keeps it
                                // out of the image branch.
                                ex = ".zip";
                            }

                            // For the five image types, the saved file is reopened through the
                            // program's file system. Its width, height and horizontal resolution
                            // give the user a new canvas, and the image is drawn onto it at 0,0
                            // before the action runs.
                            if (ex == ".bmp" || ex == ".jpg" || ex == ".jpeg" || ex == ".png" || ex == ".gif")
                            {
                                var faddress = FileAddress;
                                using (var image = new System.Drawing.Bitmap(User.Program(RunOption).Files.Open(User, RunOption, faddress, FileMode.Open)))
                                {
                                    User.Canvas = new AdvCanvas(image.Width, image.Height, ex.Replace(".", string.Empty), image.HorizontalResolution);
                                }
                                User.Canvas.DrawImage(User, RunOption, faddress, 0, 0);
                            }

                            // The action receives a single parameter, FileAddress, holding the
                            // address as given.
                            using (Parameters parameters = new Parameters())
                            {
                                parameters.Add("FileAddress", FileAddress);
                                Application.Run(User, RunOption, UploadAction, parameters);
                                return new AdvResult(ResultType.OK);
                            }
                        }
                        catch (Exception ex)
                        {
                            // Errors in the image step or the action are logged under OnUpload and
                            // returned as Failed, even though the file itself was already written.
                            Application.Savelog(User, RunOption, LogType.Error, ResultType.Warning, Titles.OnUpload, Messages.ErrorOnUpload, ex.Message);
                            return new AdvResult(ResultType.Failed, ex.Message);
                        }
                    }
                }
                return new AdvResult(ResultType.OK);
            }
            catch (Exception ex)
            {
                Application.Savelog(User, RunOption, LogType.Error, ResultType.Warning, Titles.Upload, Messages.ErrorInSave, ex.Message);
                return new AdvResult(ResultType.Failed, ex.Message);
            }
        }

        public static string FileNameGeneratorInDb(string extension)
        {
            // Names take the form "File-<yyyyMMdd>-<32 hex digits>.<extension>", using the local
            // date and a GUID with its dashes removed; an empty extension leaves a trailing dot.
            string fileCode = Guid.NewGuid().ToString().Replace("-", "");
            string date = DateTime.Now.ToString("yyyyMMdd");
            return $"File-{date}-{fileCode}.{extension}";
        }

        public static string FileExtension(string fileName)
        {
            // The extension comes back without its dot: "a.tar.gz" gives "gz", while "docs/" and
            // "readme" give the empty string.
            return Path.GetExtension(fileName).TrimStart('.');
        }

        public static string GetDirectoryNameFromPath(string fullPath)
        {
            // For a path ending in '/', this is the last folder name: "files/old/" gives "old";
            // for "files/a.txt" it is "files".
            return Path.GetFileName(Path.GetDirectoryName(fullPath));
        }

        public static string GetFileNameFormPath(string fullPathFileName)
        {
            // A trailing '/' marks a folder and yields ""; otherwise the text after the last
            // separator is returned, so "docs/a.png" gives "a.png".
            if (!fullPathFileName.EndsWith('/'))
            {
                return Path.GetFileName(fullPathFileName);
            }
            return "";
        }

        /// <summary>
        /// The folder part of a path, up to and including its last '/': "a/b/c.txt" and "a/b/"
        /// both give "a/b/".
        /// </summary>
        public static string GetDirectoryPathFormFilePath(string fullPathFileName)
        {
            // A path with no '/' gives the empty string, since LastIndexOf returns -1 and the
            // length becomes 0.
            return fullPathFileName.Substring(0, fullPathFileName.LastIndexOf('/') + 1);
        }

        /// <summary>
        /// Classifies by text alone, without any lookup: the note is "true" for a file, "false" for
        /// a folder and a message on failure, which is why callers parse it with bool.Parse.
        /// </summary>
        public static AdvResult IsFile(string path)
        {
            if (!string.IsNullOrEmpty(path))
            {
                // بررسی اینکه آدرس به یک فایل خاص اشاره می کند یا پوشه
                // بر اساس آخر مسیر داده شده تعیین میکنیم که پوشه است یا یک فایل
                if (!path.EndsWith('/')) // مسیر به پوشه اشاره نمی کند یک فایل خاصی است مانند index.txt
                {
                    // Path.GetFileName can still be empty when the path ends in another separator
                    // the platform recognises, such as '\' on Windows; such input fails with
                    // ErrorFindFileName.
                    if (!string.IsNullOrEmpty(Path.GetFileName(path)))
                    {
                        return new AdvResult(ResultType.OK, "true");
                    }
                    else
                    {
                        return new AdvResult(ResultType.Failed, Messages.ErrorFindFileName.ToString());
                    }
                }
                else
                {
                    return new AdvResult(ResultType.OK, "false");
                }
            }
            else
            {
                return new AdvResult(ResultType.Failed, Messages.ErrorEmptyData.ToString());
            }
        }
    }
}
