/*
 * Serves the platform's file operations from the local disk. Each site address first passes
 * through the optional OnValidateDirectory hook; MapPath then turns it into a disk path under
 * BaseAddress and rejects any path that resolves outside that folder. Reads, writes, moves and
 * listings call System.IO directly, and Delete, Rename and Upload also update records through
 * BusinessFileHandler. Most operations catch their exceptions, log them through
 * Application.Savelog and return an error result instead of throwing. SaveFile adds folder
 * creation, cache eviction and an OnUpload action to Write, and OpenFile adds request counters, a
 * memory cache and a case-insensitive lookup to ReadText.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Linq;

/// <summary>
/// Local-disk FileSystem. Both constructor arguments go to the base class, and BaseAddress is the
/// folder that every mapped path must stay inside.
/// </summary>
public class FileWindows:FileSystem
{
    public FileWindows(String BaseAddress, String RootDirectory) :
        base(BaseAddress, RootDirectory)
    {
    }

    /// <summary>
    /// Maps a site address to a disk path under BaseAddress. For example, base "C:\site\" and
    /// "~/img//a.png" give "img/a.png", then "img\a.png", then "C:\site\img\a.png"; on a system
    /// whose separator is '/', both '/' and '\' in the address become '/'. The result is always
    /// checked against the root before it is returned.
    /// </summary>
    public override String MapPath(UserBase User, String Address)
    {
        String Separator = System.IO.Path.DirectorySeparatorChar.ToString();
        System.Text.StringBuilder sb = new System.Text.StringBuilder(BaseAddress.ToString());
        // The replacements run in a fixed order. "~/" is stripped, backslashes become '/', then
        // doubled slashes are halved, and only after that does '/' become the platform separator.
        sb.Append(Address.Replace("~/", String.Empty).Replace("\\", "/").Replace("//", "/").Replace("/", Separator));
        // Each Replace pass halves a run of separators, so two passes collapse runs left by
        // joining the base and the address.
        String Mapped = sb.Replace(Separator + Separator, Separator).Replace(Separator + Separator, Separator).ToString();
        // The check runs on the final string, so a "..", a doubled separator or a rooted address
        // is judged only after it has been joined to the base. The exception is not caught here;
        // GetDirectories, CreateDirectory, FileInfo and Open let it reach their callers.
        EnsureInsideBase(Mapped);
        return Mapped;
    }

    /// <summary>
    /// Throws UnauthorizedAccessException unless the fully resolved path is the root itself or lies
    /// below it. For example, root "C:\site\" resolves to "C:\site", and "C:\site\..\x" resolves to
    /// "C:\x", which throws.
    /// </summary>
    private void EnsureInsideBase(String Mapped)
    {
        String Root = BaseAddress.ToString();
        // When BaseAddress gives empty text, there is no root to compare against and every path is
        // accepted.
        if (String.IsNullOrEmpty(Root))
        {
            return;
        }
        // GetFullPath resolves "." and ".." segments. Trimming trailing separators lets "C:\site\"
        // and "C:\site" compare equal.
        String FullRoot = System.IO.Path.GetFullPath(Root).TrimEnd('\\', '/');
        String FullPath = System.IO.Path.GetFullPath(Mapped).TrimEnd('\\', '/');
        // The prefix test appends a separator, so a sibling such as "C:\site2\a" does not pass as
        // being inside "C:\site". The comparison ignores letter case.
        if (!FullPath.Equals(FullRoot, StringComparison.OrdinalIgnoreCase)
            && !FullPath.StartsWith(FullRoot + System.IO.Path.DirectorySeparatorChar, StringComparison.OrdinalIgnoreCase))
        {
            throw new UnauthorizedAccessException("Address is outside the root directory.");
        }
    }

    /// <summary>
    /// Turns a disk folder path into a site URL that always starts and ends with '/'. The backslash
    /// is appended first so that a folder given without its trailing separator, such as "C:\site"
    /// under base "C:\site\", still matches the base prefix.
    /// </summary>
    public override string GetUrl(UserBase User, string Address)
    {
        if (Address.EndsWith("\\") == false)
        {
            Address += "\\";
        }
        // Only an address that begins with the base text has the base removed. Any other address
        // keeps its full text and is only normalised below.
        if (Address.ToString().StartsWith(BaseAddress.ToString()))
        {
            Address = Code.ReplaceFirst(Address, BaseAddress.ToString(), String.Empty);
        }
        Address = Address.Replace("\\", "/");
        if (Address.EndsWith('/') == false)
        {
            Address += "/";
        }
        if (Address.StartsWith('/') == false)
        {
            Address = "/" + Address;
        }
        return Address;
    }

    /// <summary>
    /// Unlike Exists, this answers true only for addresses that begin with
    /// Application.AppVirtualHost. Any other address, an empty one, or one that throws while
    /// mapping gives false, and an exception is also logged.
    /// </summary>
    public override Boolean DirectoryExists(AdvUser User, RunOption RunOption, String Directory)
    {
        try
        {
            if (OnValidateDirectory != null)
            {
                Directory = OnValidateDirectory(User, RunOption, Directory);
            }
            if (!String.IsNullOrEmpty(Directory) && Directory.StartsWith(Application.AppVirtualHost))
            {
                return System.IO.Directory.Exists(MapPath(User, Directory));
            }
            return false;
        }
        catch (Exception ex)
        {
            Application.Savelog(User, RunOption, LogType.Error, ResultType.System, Titles.Exist, Messages.ErrorExistDirectory, "P:11000:" + Directory + ex.Message);
            return false;
        }
    }

    /// <summary>
    /// Returns false for an empty address, and also when validation or mapping throws, for example
    /// for an address outside the root. The exception is logged rather than rethrown.
    /// </summary>
    public override Boolean Exists(AdvUser User, RunOption RunOption, String FileAddress)
    {
        try
        {
            if (OnValidateDirectory != null)
            {
                FileAddress = OnValidateDirectory(User, RunOption, FileAddress);
            }
            if (!String.IsNullOrEmpty(FileAddress))
            {
                return System.IO.File.Exists(MapPath(User, FileAddress));
            }
            return false;
        }
        catch (Exception ex)
        {
            Application.Savelog(User, RunOption, LogType.Error, ResultType.System, Titles.File, Messages.ErrorExistFile, "P:11000:" + FileAddress + ex.Message);
            return false;
        }
    }

    /// <summary>
    /// Runs no OnValidateDirectory hook itself; Directories applies it before calling here. A
    /// missing folder gives an empty array, not null, and an empty or null pattern lists every
    /// subfolder.
    /// </summary>
    public DirectoryInfo[] GetDirectories(AdvUser User, RunOption RunOption, String Directory, String SearchPattern)
    {
        DirectoryInfo dir = new DirectoryInfo(MapPath(User, Directory));
        if (dir.Exists)
        {
            DirectoryInfo[] d;
            if (string.IsNullOrEmpty(SearchPattern))
            {
                d = dir.GetDirectories();
            }
            else
            {
                d = dir.GetDirectories(SearchPattern);
            }
            return d;
        }
        return new DirectoryInfo[0];
    }

    public override DirectoryInfo CreateDirectory(AdvUser User, RunOption RunOption, string path)
    {
        return System.IO.Directory.CreateDirectory(MapPath(User, path));
    }

    /// <summary>
    /// Returns null when anything throws, but an empty collection when the folder does not exist.
    /// Each entry's URL is that of the folder holding the file, made by GetUrl, so
    /// SearchOption.AllDirectories yields files under several URLs.
    /// </summary>
    public override AdvFiles Files(AdvUser User, RunOption RunOption, String Url, String FileName, SearchOption SearchOption)
    {
        try
        {
            if (OnValidateDirectory != null)
            {
                Url = OnValidateDirectory(User, RunOption, Url);
            }
            AdvFiles Files = new AdvFiles();
            DirectoryInfo files;
            files = new DirectoryInfo(MapPath(User, Url));
            if (files.Exists)
            {
                foreach (System.IO.FileInfo file in files.GetFiles(FileName, SearchOption))
                {
                    Files.Add(new AdvFile(GetUrl(User, file.Directory.ToString()), file));
                }
            }
            return Files;
        }
        catch (Exception ex)
        {
            Application.Savelog(User, null, LogType.System, ResultType.System, Titles.GetFile, Messages.ErrorInGetFile, Application.Title(Titles.Directory) + ":" + Url + ":" + Application.Title(Titles.FileName) + ":" + FileName + ":" + ex.Message);
            return null;
        }
    }

    /// <summary>
    /// Builds a folder tree Level deep. Level 0 or less, or no remaining subfolders, gives null
    /// rather than an empty collection. Directory should end in '/', because names are appended to
    /// it directly. For example, "/img/" with Level 2 lists "/img/a" and then recurses into
    /// "/img/a/" with Level 1, whose children get null Items.
    /// </summary>
    public override AdvDirectories Directories(AdvUser User, RunOption RunOption, String Directory, String SearchPattern, Int32 Level)
    {
        AdvDirectories Directories = null;
        if (Level > 0)
        {
            if (OnValidateDirectory != null)
            {
                Directory = OnValidateDirectory(User, RunOption, Directory);
            }
            foreach (var d in GetDirectories(User, RunOption, Directory, SearchPattern))
            {
                // The thumbnail and history folders are hidden from the tree; SaveHistory writes
                // the "__history" copies.
                if (!d.Name.Equals("__thumb", StringComparison.OrdinalIgnoreCase)
                    && !d.Name.Equals("__history", StringComparison.OrdinalIgnoreCase))
                {
                    if (Directories == null)
                    {
                        Directories = new AdvDirectories();
                    }
                    AdvDirectory AddDir = new AdvDirectory(d.Name, Directory + d.Name, "");
                    // The recursive call runs the validator again on the child address at every
                    // level.
                    AddDir.Items = this.Directories(User, RunOption, Directory + d.Name + "/", SearchPattern, Level - 1);
                    Directories.Add(AddDir);
                }
            }
        }
        return Directories;
    }

    public override AdvResult Delete(AdvUser User, RunOption RunOption, String FileAddress)
    {
        try
        {
            if (OnValidateDirectory != null)
            {
                FileAddress = OnValidateDirectory(User, RunOption, FileAddress);
            }
            // A path ending in '/' is a folder, deleted with what it holds (as FileFtp deletes it).
            if (FileAddress.EndsWith("/"))
            {
                // A folder delete returns Success directly; only single-file deletes are reported
                // to BusinessFileHandler.
                System.IO.Directory.Delete(MapPath(User, FileAddress), true);
                return new AdvResult(ResultType.Success);
            }
            System.IO.File.Delete(MapPath(User, FileAddress));
            // The business record is removed only after the disk delete succeeds, and its result
            // becomes the method's result.
            return BusinessFileHandler.Delete(User, RunOption, FileAddress, new JsonObject());
        }
        catch (Exception ex)
        {
            Application.Savelog(User, RunOption, LogType.Delete, ResultType.Unknown, Application.Title(Titles.DeleteFile), Application.Message(Messages.ErrorInDeleteFile), ex.Message);
            return new AdvResult(ResultType.Error, ex.Message);
        }
    }

    public override AdvResult Copy(AdvUser User, RunOption RunOption, String OldPath, String NewPath)
    {
        try
        {
            if (OnValidateDirectory != null)
            {
                OldPath = OnValidateDirectory(User, RunOption, OldPath);
                NewPath = OnValidateDirectory(User, RunOption, NewPath);
            }
            // File.Copy is called without overwrite, so an existing target throws and is returned
            // as an Error result.
            System.IO.File.Copy(MapPath(User, OldPath), MapPath(User, NewPath));
            return new AdvResult(ResultType.Success);
        }
        catch (Exception ex)
        {
            Application.Savelog(User, RunOption, LogType.Delete, ResultType.Unknown, Application.Title(Titles.CopyFile), Application.Message(Messages.ErrorInCopyFile), ex.Message);
            return new AdvResult(ResultType.Error, ex.Message);
        }
    }

    public override AdvResult Move(AdvUser User, RunOption RunOption, String OldPath, String NewPath)
    {
        try
        {
            if (OnValidateDirectory != null)
            {
                OldPath = OnValidateDirectory(User, RunOption, OldPath);
                NewPath = OnValidateDirectory(User, RunOption, NewPath);
            }
            OldPath = MapPath(User, OldPath);
            NewPath = MapPath(User, NewPath);
            // A trailing separator on the mapped source marks a folder. Anything else is moved as
            // a file.
            if (OldPath.EndsWith(System.IO.Path.DirectorySeparatorChar))
            {
                System.IO.Directory.Move(OldPath, NewPath);
            }
            else
            {
                // The destination folder is cut at the last separator of the mapped path, so
                // "C:\site\a\b.txt" gives "C:\site\a", which is created when missing. Folder moves
                // get no such step.
                String Directory = NewPath.Substring(0, NewPath.LastIndexOf(System.IO.Path.DirectorySeparatorChar));
                if (System.IO.Directory.Exists(Directory) == false)
                {
                    System.IO.Directory.CreateDirectory(Directory);
                }
                // The overwrite flag lets a file move replace an existing target. Rename uses no
                // such flag.
                System.IO.File.Move(OldPath, NewPath, true);
            }
            return new AdvResult(ResultType.Success);
        }
        catch (Exception ex)
        {
            Application.Savelog(User, RunOption, LogType.Delete, ResultType.Unknown, Application.Title(Titles.MoveFile), Application.Message(Messages.ErrorInMoveFile), ex.Message);
            return new AdvResult(ResultType.Error, ex.Message);
        }
    }

    public override AdvResult Rename(AdvUser User, RunOption RunOption, String OldPath, String NewPath)
    {
        try
        {
            if (OnValidateDirectory != null)
            {
                OldPath = OnValidateDirectory(User, RunOption, OldPath);
                NewPath = OnValidateDirectory(User, RunOption, NewPath);
            }
            OldPath = MapPath(User, OldPath);
            NewPath = MapPath(User, NewPath);
            // A trailing separator marks a folder, as in Move. The business record is renamed only
            // after the disk rename succeeds.
            if (OldPath.EndsWith(System.IO.Path.DirectorySeparatorChar))
            {
                System.IO.Directory.Move(OldPath, NewPath);
            }
            else
            {
                System.IO.File.Move(OldPath, NewPath);
            }
            // BusinessFileHandler.ReName receives the mapped disk paths, not the site addresses,
            // because the parameters were reassigned above.
            return BusinessFileHandler.ReName(User, RunOption, OldPath, NewPath);
        }
        catch (Exception ex)
        {
            Application.Savelog(User, RunOption, LogType.Delete, ResultType.Unknown, Application.Title(Titles.RenameFile), Application.Message(Messages.ErrorInRenameFile), ex.Message);
            return new AdvResult(ResultType.Error, ex.Message);
        }
    }

    /// <summary>
    /// GetAddress chooses FileAddress from BaseDetail. Upload then writes the bytes, records the
    /// file with a FileCode and answers with a JSON body holding Status, Message, FileUrl and
    /// PreviewUrl. Every outcome is returned as an ActionResult; none throws from this method.
    /// </summary>
    public override ActionResult Upload(AdvUser User, RunOption RunOption, byte[] bytes, out String FileAddress, JsonList BaseDetail)
    {
        String ErrorMessage;

        if (BusinessFileHandler.GetAddress(User, RunOption, this, BaseDetail, out FileAddress, out ErrorMessage))
        {
            // Empty uploads are logged and answered with a warning, and nothing is written or
            // recorded.
            if (bytes.Length == 0)
            {
                Application.Savelog(User, RunOption, LogType.Error, ResultType.System, Application.Title(Titles.Upload), User.Message(Messages.ErrorInUpload), User.Message(Messages.ErrorEmptyData) + ":" + FileAddress);
                using (var Json = new JsonArray())
                {
                    Json.Add("Status", "Warning");
                    Json.Add("Message", User.Message(Messages.ErrorEmptyFile));
                    Json.Add("PreviewUrl", User.GetIcon(RunOption, "/image/warning.png"));
                    return new ActionResult(DetailCompiler.SaveToJson(Json, DataType.Body));
                }
            }
            // WriteAsync blocks until the write ends, so the record below is inserted only for a
            // file that is on disk.
            if (WriteAsync(User, RunOption, FileAddress, bytes).ResultType == ResultType.Success)
            {
                // A caller-supplied FileCode in BaseDetail takes precedence over a fresh GUID.
                String FileCode = Code.GetGuid(0, "");
                if (BaseDetail["FileCode"] != null)
                {
                    FileCode = BaseDetail["FileCode"].ToString();
                }
                BusinessFileHandler.Insert(User, RunOption, this, FileAddress, FileCode);
                String PreviewUrl = "";
                // The preview stays empty when no ExtensionItem matches the file's extension.
                ExtensionItem Extension = Extensions.GetByFile(FileAddress);
                if (Extension != null)
                {
                    PreviewUrl = Extension.Thumbnail(User, RunOption, FileAddress, BaseDetail).ToString();
                }
                using (var Json = new JsonArray())
                {
                    Json.Add("Status", "success");
                    Json.Add("Message", "");
                    Json.Add("FileUrl", FileAddress);
                    Json.Add("PreviewUrl", PreviewUrl);
                    return new ActionResult(DetailCompiler.SaveToJson(Json, DataType.Body));
                }
            }
            else
            {
                using (var Json = new JsonArray())
                {
                    Json.Add("Status", ResultType.Error);
                    Json.Add("Message", User.Message(Messages.ErrorInUpload));
                    Json.Add("PreviewUrl", User.GetIcon(RunOption, "/image/warning.png"));
                    return new ActionResult(DetailCompiler.SaveToJson(Json, DataType.Body));
                }
            }
        }
        else
        {
            using (Parameters Parameters = new Parameters())
            {
                Parameters.Add("Status", ResultType.Error);
                Parameters.Add("Message", ErrorMessage);
                Parameters.Add("FileUrl", FileAddress);
                Parameters.Add("PreviewUrl", User.GetIcon(RunOption, "/image/warning.png"));
                return new ActionResult(DetailCompiler.SaveToJson(Parameters, DataType.Body));
            }
        }
    }

    /// <summary>
    /// The FileInfo is built whether or not the file exists, so callers must check its Exists. The
    /// address handed to AdvFile is cut to its folder part with the trailing '/', for example
    /// "/img/a.png" to "/img/".
    /// </summary>
    public override AdvFile FileInfo(AdvUser User, RunOption RunOption, String FileAddress)
    {
        if (OnValidateDirectory != null)
        {
            FileAddress = OnValidateDirectory(User, RunOption, FileAddress);
        }
        System.IO.FileInfo file;
        file = new System.IO.FileInfo(MapPath(User, FileAddress));
        if (FileAddress.Contains('/'))
        {
            FileAddress = FileAddress.Substring(0, FileAddress.LastIndexOf('/') + 1);
        }
        if (file != null)
        {
            return new AdvFile(FileAddress, file);
        }
        else
        {
            return null;
        }
    }

    public override String ReadText(AdvUser User, RunOption RunOption, String FileAddress)
    {
        if (OnValidateDirectory != null)
        {
            FileAddress = OnValidateDirectory(User, RunOption, FileAddress);
        }
        // Exists runs the validator again on the address that has already been validated. A
        // missing file gives an empty string, while ReadBytes gives null.
        if (Exists(User, RunOption, FileAddress))
        {
            // ReadAllText detects a byte-order mark, so the UTF-16 text written by WriteText is
            // read back correctly.
            return System.IO.File.ReadAllText(MapPath(User, FileAddress));
        }
        else
        {
            return String.Empty;
        }
    }

    public override Byte[] ReadBytes(AdvUser User, RunOption RunOption, String FileAddress)
    {
        if (OnValidateDirectory != null)
        {
            FileAddress = OnValidateDirectory(User, RunOption, FileAddress);
        }
        if (Exists(User, RunOption, FileAddress))
        {
            return System.IO.File.ReadAllBytes(MapPath(User, FileAddress));
        }
        return null;
    }

    /// <summary>
    /// Neither branch creates the folder; SaveFile creates it first when asked. Append adds to an
    /// existing file, and otherwise the file is replaced.
    /// </summary>
    public override AdvResult Write(AdvUser User, RunOption RunOption, String FileAddress, byte[] Data, Boolean Append)
    {
        try
        {
            if (OnValidateDirectory != null)
            {
                FileAddress = OnValidateDirectory(User, RunOption, FileAddress);
            }
            if (Append)
            {
                System.IO.File.AppendAllBytes(MapPath(User, FileAddress), Data);
            }
            else
            {
                System.IO.File.WriteAllBytes(MapPath(User, FileAddress), Data);
            }
            return new AdvResult(ResultType.Success);
        }
        catch (Exception ex)
        {
            Application.Savelog(User, RunOption, LogType.Error, ResultType.System, Titles.WriteFile, Messages.ErrorInWriteFile, ex.Message);
            return new AdvResult(ResultType.Error, ex.Message);
        }
    }

    public override AdvResult WriteAsync(AdvUser User, RunOption RunOption, String FileAddress, Byte[] Data)
    {
        try
        {
            if (OnValidateDirectory != null)
            {
                FileAddress = OnValidateDirectory(User, RunOption, FileAddress);
            }
            // Blocking on the task makes the call synchronous, and GetResult rethrows the original
            // exception, so the catch below sees it unwrapped.
            System.IO.File.WriteAllBytesAsync(MapPath(User, FileAddress), Data).GetAwaiter().GetResult();
            return new AdvResult(ResultType.Success);
        }
        catch (Exception ex)
        {
            Application.Savelog(User, RunOption, LogType.Error, ResultType.System, Titles.WriteFile, Messages.ErrorInWriteFile, ex.Message);
            return new AdvResult(ResultType.Error, ex.Message);
        }
    }

    public override AdvResult WriteText(AdvUser User, RunOption RunOption, String FileAddress, String Data)
    {
        try
        {
            if (OnValidateDirectory != null)
            {
                FileAddress = OnValidateDirectory(User, RunOption, FileAddress);
            }
            // Text is written as UTF-16 (Encoding.Unicode), not UTF-8, into its folder, made first
            // as Move makes it (a new language's word file).
            System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(MapPath(User, FileAddress)));
            System.IO.File.WriteAllText(MapPath(User, FileAddress), Data, Encoding.Unicode);
            return new AdvResult(ResultType.Success);
        }
        catch (Exception ex)
        {
            Application.Savelog(User, RunOption, LogType.Error, ResultType.System, Titles.WriteFile, Messages.ErrorInWriteFile, ex.Message);
            return new AdvResult(ResultType.Error, ex.Message);
        }
    }

    public override AdvResult CopyDirectory(AdvUser User, RunOption RunOption, String Oldpath, String NewPath)
    {

        return new AdvResult(ResultType.Error);
    }

    /// <summary>
    /// The caller owns the returned stream and must dispose it. The mapping check throws before any
    /// stream is opened.
    /// </summary>
    public override Stream Open(AdvUser User, RunOption RunOption, String Path, FileMode FileMode)
    {
        return new FileStream(MapPath(User, Path), FileMode);
    }

    public override AdvResult SaveFile(AdvUser User, RunOption RunOption, ActionResult Contents, String FileAddress, bool CreateDirectory = false, bool ClearCache = false, bool OnUpload = true, bool Append = false)
    {
        // The text is encoded as UTF-8 without a byte-order mark. BaseDetail is passed as null, so
        // no per-call OnUpload override applies.
        var Bytes = new System.Text.UTF8Encoding().GetBytes(Contents.ToString());
        return SaveFile(User, RunOption, Bytes, FileAddress, null, CreateDirectory, ClearCache, OnUpload, Append);
    }

    /// <summary>
    /// The order is: validate the address, optionally create the folder, write, optionally evict
    /// the cache entry, then optionally run an OnUpload action. A failed write returns its own
    /// result before the cache or the action is touched.
    /// </summary>
    public override AdvResult SaveFile(AdvUser User, RunOption RunOption, Byte[] bytes, String FileAddress, Parameters BaseDetail, bool CreateDirectory = false, bool ClearCache = false, bool OnUpload = true, bool Append = false)
    {
        // Empty data is only logged here; the write still goes ahead.
        if (bytes == null || bytes.Length == 0)
        {
            Application.Savelog(User, RunOption, LogType.Delete, ResultType.System, Titles.SaveFile, Messages.ErrorInSaveFile, Application.Message(Messages.ErrorEmptyFile));
        }
        try
        {
            if (OnValidateDirectory != null)
            {
                FileAddress = OnValidateDirectory(User, RunOption, FileAddress);
            }
            // The folder part is everything before the last '/', for example "/img/a.png" gives
            // "/img".
            var NewAddress = FileAddress.Substring(0, FileAddress.LastIndexOf('/'));
            // DirectoryExists answers false for addresses outside AppVirtualHost, so
            // CreateDirectory is called for them too; creating a folder that already exists does
            // nothing.
            if (CreateDirectory && !DirectoryExists(User, RunOption, NewAddress))
            {
                this.CreateDirectory(User, RunOption, NewAddress);
            }
            var Result = Write(User, RunOption, FileAddress, bytes, Append);
            if (Result.ResultType != ResultType.Success)
            {
                return Result;
            }
            // Cache keys are lower-cased, matching the keys OpenFile stores under.
            if (ClearCache && Application.Cache.Contain(FileAddress.ToLower()))
            {
                Application.Cache.Remove(FileAddress.ToLower());
            }
            if (OnUpload == true)
            {
                String ActionKey = String.Empty;
                if (User.Business(RunOption) != null && String.IsNullOrEmpty(User.Business(RunOption).Option.OnUpload) == false)
                {
                    ActionKey = User.Business(RunOption).Option.OnUpload;
                }
                int ProgramId = Code.UserProgram;
                if (User != null && User.Program(RunOption) != null)
                {
                    ProgramId = User.Program(RunOption).ProgramId;
                }
                // A per-call OnUpload in BaseDetail replaces the business default only when the
                // action found under ProgramId lists ActionType.Internal.
                if (BaseDetail != null && !BaseDetail.IsNullOrEmpty("OnUpload"))
                {
                    ActionItem Item = Application.Actions[ProgramId, BaseDetail["OnUpload"].ToString()];
                    if (Item != null && Item.ActType != null && Array.IndexOf(Item.ActType, ActionType.Internal) > -1)
                    {
                        ActionKey = BaseDetail["OnUpload"].ToString();
                    }
                }
                // With no action to run, the save counts as complete.
                if (String.IsNullOrEmpty(ActionKey))
                {
                    return new AdvResult(ResultType.Success);
                }
                try
                {
                    var Extension = System.IO.Path.GetExtension(FileAddress).ToLower();
                    // An address without an extension is treated as ".zip", so it skips the image
                    // step.
                    if (String.IsNullOrEmpty(Extension))
                    {
                        Extension = ".zip";
                    }
                    // For images, the saved file is decoded once to size a new canvas on the user
                    // with its width, height, format and resolution, and then drawn onto that
                    // canvas before the action runs.
                    if (Extension == ".bmp" || Extension == ".jpg" || Extension == ".jpeg" || Extension == ".png" || Extension == ".gif")
                    {
                        var Path = FileAddress;
                        using (var Bitmap = new System.Drawing.Bitmap(Open(User, RunOption, Path, FileMode.Open)))
                        {
                            User.Canvas = new AdvCanvas(Bitmap.Width, Bitmap.Height, Extension.Replace(".", String.Empty), Bitmap.HorizontalResolution, String.Empty);
                        }
                        User.Canvas.DrawImage(User, RunOption, Path, 0, 0);
                    }

                    using (Parameters Parameters = new Parameters())
                    {
                        Parameters.Add("FileAddress", FileAddress);
                        // The action receives only the address, so it reads the saved file itself.
                        Application.Run(User, RunOption, ActionKey, Parameters);
                        return new AdvResult(ResultType.Success);
                    }
                }
                catch (Exception ex)
                {
                    Application.Savelog(User, RunOption, LogType.Delete, ResultType.System, Titles.OnUpload, Messages.ErrorOnUpload, ex.Message);
                    return new AdvResult(ResultType.Error, ex.Message);
                }
            }
            else
            {
                return new AdvResult(ResultType.Success);
            }
        }
        catch (Exception ex)
        {
            Application.Savelog(User, RunOption, LogType.Delete, ResultType.System, Titles.Upload, Messages.ErrorInSave, ex.Message);
            return new AdvResult(ResultType.Error, ex.Message);
        }
    }

    public override AdvResult SaveHistory(AdvUser User, RunOption RunOption, String FileAddress)
    {
        // The copy goes into a "__history" folder beside the file, with a time stamp before the
        // extension, for example "/pages/home.html" to "/pages/__history/home-yyMMdd-HHmmss.html".
        var History = FileAddress.Substring(0, FileAddress.LastIndexOf('/')) + "/__history/";
        var Name = FileAddress.Substring(FileAddress.LastIndexOf('/') + 1, FileAddress.Length - FileAddress.LastIndexOf('/') - 1);
        Name = Name.Substring(0, Name.LastIndexOf('.')) + DateTime.Now.ToString("-yyMMdd-HHmmss") + Name.Substring(Name.LastIndexOf('.'), Name.Length - Name.LastIndexOf('.'));
        if (Exists(User, RunOption, FileAddress))
        {
            ActionMessage Message;
            // Content is read with ActionCache.None, so it comes from disk rather than the memory
            // cache. It is saved with CreateDirectory true and OnUpload false, so no upload action
            // runs for history copies.
            return SaveFile(User, RunOption, OpenFile(User, RunOption, FileAddress, ActionCache.None, out Message), History + Name, true, false, false, false);
        }
        else
        {
            return new AdvResult(ResultType.NotFound);
        }
    }

    /// <summary>
    /// Message is assigned on every path. FetchFile counts every request and LoadFile counts only
    /// those found on disk. The memory cache is used only while the application is running, memory
    /// caching is on and the caller asks for Full_Memory.
    /// </summary>
    public override ActionResult OpenFile(AdvUser User, RunOption RunOption, String FileAddress, ActionCache ActionCache, out ActionMessage Message)
    {
        FileAddress = FileAddress.Replace("//", "/");
        if (OnValidateDirectory != null)
        {
            FileAddress = OnValidateDirectory(User, RunOption, FileAddress);
        }
        try
        {
            if (User.Business(RunOption) != null)
            {
                User.Business(RunOption).RequestCount.FetchFile++;
            }
            if (Application.ApplicationState == ApplicationState.Run)
            {
                if (Application.IsCachingMemory && ActionCache == ActionCache.Full_Memory)
                {
                    // A cache entry that exists but is empty falls through to the disk read.
                    if (!Application.Cache.IsNullOrEmpty(FileAddress.ToLower()))
                    {
                        CacheItem Item = Application.Cache[FileAddress.ToLower()];
                        Message = new ActionMessage(ResultType.Success, Messages.Success);
                        if (Item != null && !Item.IsNullOrEmpty())
                        {
                            return new ActionResult(Item.ToString());
                        }
                    }
                }
            }

            // Pages name their files in any letter case (Object/, object/), as a file system that
            // ignores it read them: an address not found as written is read under its files' case.
            bool Found = Exists(User, RunOption, FileAddress);
            if (!Found)
            {
                // When a match is found, the address is rebuilt relative to BaseAddress with '/'
                // separators. For example, "/Object/a.html" matched as "C:\site\object\a.html"
                // becomes "/object/a.html", and later reads and the cache key use that form.
                string Match = SmartPortal.Startup.FindIgnoringCase(BaseAddress.FullName, FileAddress.Trim('/').Split('/'), 0);
                if (Match != null)
                {
                    FileAddress = "/" + System.IO.Path.GetRelativePath(BaseAddress.FullName, Match).Replace('\\', '/');
                    Found = Exists(User, RunOption, FileAddress);
                }
            }
            if (Found)
            {
                if (User.Business(RunOption) != null)
                {
                    User.Business(RunOption).RequestCount.LoadFile++;
                }
                Message = new ActionMessage(ResultType.Success, Messages.Success);
                var Result = new ActionResult(ReadText(User, RunOption, FileAddress));
                if (Application.ApplicationState == ApplicationState.Run)
                {
                    if (Application.IsCachingMemory && ActionCache == ActionCache.Full_Memory)
                    {
                        // Empty results are not cached, so a missing or empty file is read from
                        // disk again next time.
                        if (!Result.IsNullOrEmpty())
                        {
                            Application.Cache.AddReplace(RunOption, null, FileAddress.ToLower(), Result);
                        }
                    }
                }
                return Result;
            }
            else
            {
                // The log records the mapped disk path beside the address, to show where the file
                // was sought.
                Application.Savelog(User, RunOption, LogType.Error, ResultType.System, Application.Title(Titles.OpenFile)
                    , Messages.ErrorFindFile.ToString() + ":" + FileAddress
                    , Application.Files.MapPath(User, FileAddress));
                Message = new ActionMessage(ResultType.Error, Messages.ErrorFindPage, User.Message(Messages.ErrorFindPage));
                // The NotFound result carries an HTML comment, so a page that includes the file
                // shows no visible text.
                return new ActionResult(ResultType.NotFound, "<!-- " + User.Message(Messages.ErrorFindPage) + " : " + FileAddress + " -->");
            }
        }
        catch (Exception ex)
        {
            Application.Savelog(User, RunOption, LogType.Error, ResultType.System, Application.Title(Titles.OpenFile), Application.Message(Messages.ErrorOpenFile) + ":" + FileAddress, ex.Message);
            Message = new ActionMessage(ResultType.Error, Messages.ErrorOpenPage, User.Message(Messages.ErrorOpenPage));
            return new ActionResult(ResultType.Error, "<!-- " + User.Message(Messages.ErrorOpenPage) + " : " + FileAddress + " -->");
        }
    }
}
