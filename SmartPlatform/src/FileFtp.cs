/*
 * Implements the platform's FileSystem contract on an FTP server by sending every file and
 * directory operation through one FtpClient built from the application's FTP settings. Most
 * methods collapse doubled slashes in the path, pass the call to the client, and turn exceptions
 * into log entries with a failure value. Upload is the main entry point: it checks the caller,
 * works out the target path, collects the bytes from one of three request sources, and writes them
 * with Write, which it shares with WriteText. Exists gates Upload, ReadText and ReadBytes. Some
 * overrides return fixed results and do no work.
 */
using System;
using Microsoft.AspNetCore.Http;
using System.IO;
using Microsoft.Net.Http.Headers;

public class FileFtp : FileSystem
{
    /// <summary>
    /// Created once in the constructor and used by every operation afterwards, so all calls on this
    /// instance share one connection setup.
    /// </summary>
    private FtpClient client;
    public FileFtp(ProgramBase Program, string BaseAddress, string DefaultUrl) : base(BaseAddress, DefaultUrl)
    {
        // Host, user and password stay empty strings unless a host setting exists; the port, user
        // and password settings are read only when a host is set.
        string host = "", user = "", pass = "";
        if (!Program.Settings.IsNullOrEmpty(SettingBase.AppFtpHost))
        {
            host = Program.Settings.Get(SettingBase.AppFtpHost).ToString();
            if (!Program.Settings.IsNullOrEmpty(SettingBase.AppFtpPort))
            {
                // The port is added to the host text, so host "h" and port "21" give "h:21".
                host = host + ":" + Program.Settings.Get(SettingBase.AppFtpPort).ToString();
            }
            if (!Program.Settings.IsNullOrEmpty(SettingBase.AppFtpUserName))
            {
                user = Program.Settings.Get(SettingBase.AppFtpUserName).ToString();
            }
            if (!Program.Settings.IsNullOrEmpty(SettingBase.AppFtpUserPass))
            {
                pass = Program.Settings.Get(SettingBase.AppFtpUserPass).ToString();
            }
        }
        client = new FtpClient(host, user, pass);
    }
    /// <summary>
    /// Addresses are returned unchanged because FTP paths are used as both the physical path and
    /// the URL.
    /// </summary>
    public override string MapPath(UserBase User, string Address)
    {
        return Address;
    }
    public override string GetUrl(UserBase User, string Address)
    {
        return Address;
    }
    public override bool DirectoryExists(AdvUser User, RunOption RunOption, string path)
    {
        try
        {
            // Only absolute paths that begin with '/' are sent to the server; a relative path
            // returns false without a call.
            if (path.StartsWith('/'))
            {
                return client.ExistsDirectory(this, path);
            }
            return false;
        }
        catch (Exception ex)
        {
            // A failing client call is logged and reported as a missing directory, so callers
            // cannot tell an error from absence.
            Application.Savelog(User, RunOption, LogType.Info, ResultType.ERROR, "DirectoryExists", Application.Title(Titles.FtpSystem) + "P:11000:Cannot Find Directory:" + path, ex.Message);
            return false;
        }
    }
    public override bool Exists(AdvUser User, RunOption RunOption, string FileAddress)
    {
        try
        {
            // Same rule as DirectoryExists: a relative address returns false and any exception is
            // logged and also gives false.
            if (FileAddress.StartsWith('/'))
            {
                return client.Exists(this, FileAddress);
            }
            return false;
        }
        catch (Exception ex)
        {
            Application.Savelog(User, RunOption, LogType.Info, ResultType.ERROR, "ExistFile", Application.Title(Titles.FtpSystem) + "P:11000:not Find File:" + FileAddress, ex.Message);
            return false;
        }
    }

    public override AdvFiles Files(AdvUser User, RunOption RunOption, string path, string FileName, System.IO.SearchOption SearchOption)
    {
        try
        {
            // Each entry the client returns is wrapped with the requested path as its parent; when
            // anything throws, the error is logged and null is returned instead of a partial list.
            AdvFiles Files = new AdvFiles();
            var info = new System.IO.DirectoryInfo(path);
            foreach (System.IO.FileInfo fileInfo in client.GetFiles(User, RunOption, this, path, FileName))
            {
                AdvFile item = new AdvFile(path, fileInfo);
                item.Extension = fileInfo.ToString();
                Files.Add(item);
            }
            return Files;
        }
        catch (Exception ex)
        {
            Application.Savelog(User, RunOption, LogType.ERROR, ResultType.ERROR, Application.Title(Titles.FtpSystem), "Error in GetFile", "Directory:" + path + " FileName:" + FileName + " Error" + ex.Message);
            return null;
        }
    }

    /// <summary>
    /// Walks the tree depth-first down to Level levels. Level 2 lists the children of path, then
    /// their children, and stops there. It returns null, not an empty list, when Level is 0 or
    /// below or when no directory survives the filter.
    /// </summary>
    public override AdvDirectories Directories(AdvUser User, RunOption RunOption, string path, string SearchPattern, int Level)
    {
        AdvDirectories Directories = null;
        if (Level > 0)
        {
            foreach (System.IO.DirectoryInfo info in client.GetDirectories(User, RunOption, this, path, SearchPattern))
            {
                // Skips the "__thumb" and "__history" entries, so they never show in the tree and
                // are never descended into.
                if ((info.ToString() != "__thumb") && (info.ToString() != "__history"))
                {
                    if (Directories == null)
                    {
                        Directories = new AdvDirectories();
                    }
                    AdvDirectory directory = new AdvDirectory(info.Name, path + info.Name, "");
                    // The child path ends with "/" so the next level can add names straight onto
                    // it, for example "/a/" plus "b" gives "/a/b/".
                    directory.Items = this.Directories(User, RunOption, path + info.Name + "/", SearchPattern, Level - 1);
                    Directories.Add(directory);
                }
            }
        }
        return Directories;
    }
    public override AdvResult Delete(AdvUser User, RunOption RunOption, string Path)
    {
        // A trailing slash is what marks the target as a directory; without it the path is deleted
        // as a file.
        if (Path.EndsWith("/"))
        {
            // Replace("//", "/") replaces each pair of slashes once, so "a//b" becomes "a/b" but
            // "a///b" becomes "a//b".
            return client.DeleteDirectory(User, RunOption, this, Path.Replace("//", "/"));
        }
        return client.DeleteFile(User, RunOption, this, Path.Replace("//", "/"));
    }
    public override AdvResult Copy(AdvUser User, RunOption RunOption, string OldPath, string NewPath)
    {
        OldPath = OldPath.Replace("//", "/");
        NewPath = NewPath.Replace("//", "/");
        // The result is always SUCCESS, because nothing from the client call is checked; only an
        // exception stops it.
        client.Copy(OldPath, NewPath);
        return new AdvResult(ResultType.SUCCESS);
    }

    public override AdvResult Move(AdvUser User, RunOption RunOption, string OldPath, string NewPath)
    {
        OldPath = OldPath.Replace("//", "/");
        NewPath = NewPath.Replace("//", "/");
        // Same as Copy: SUCCESS is returned whatever the client does, unless it throws.
        client.Move(OldPath, NewPath);
        return new AdvResult(ResultType.SUCCESS);
    }

    public override AdvResult Rename(AdvUser User, RunOption RunOption, string OldPath, string NewPath)
    {
        OldPath = OldPath.Replace("//", "/");
        NewPath = NewPath.Replace("//", "/");
        // Reports SUCCESS in the same way after the client rename returns.
        client.Rename(User, RunOption, this, OldPath, NewPath);
        return new AdvResult(ResultType.SUCCESS);
    }

    public override ActionResult Upload(AdvUser User, RunOption RunOption, byte[] Bytes, out string FileAddress, JsonList BaseDetail)
    {
        // Theme output is turned off because the answer is a short status text such as
        // "success:<address>" or "Error:...".
        RunOption.Page.ShowThemes = false;
        // A file name is required before anything else, because the extension and, in "fix" mode,
        // the stored name both come from it.
        if (BaseDetail["FileName"] == null)
        {
            Application.Savelog(User, RunOption, LogType.Warning, ResultType.ERROR, "UploadGuest", User.Message(Messages.ErrorNotEnoughParam), "Error:can not Find File Name");
            FileAddress = "";
            return new ActionResult("Error:" + User.Message(Messages.ErrorFindFileName));
        }
        // Guests, meaning UserId 0 or below, must pass a captcha when the AppIsShowCaptcha setting
        // is on; captcha display defaults to on when that setting is empty.
        if (User.UserId <= 0)
        {
            bool IsShowCaptcha = true, IsCompileCaptcha1= false;
            if (!Application.Settings.IsNullOrEmpty(SettingBase.AppIsShowCaptcha))
            {
                IsShowCaptcha = Code.CheckBoolean(Application.Settings.Get(SettingBase.AppIsShowCaptcha).ToString());
            }
            if (User.HasSettings("captcha") && BaseDetail["captcha"] != null)
            {
                // A wrong captcha answer ends the upload at once with the checker's message; a
                // correct one marks the captcha as done.
                if (!UserHandler.CheckCaptcha(User, RunOption, "captcha", BaseDetail, out ActionMessage Message1))
                {
                    FileAddress = "";
                    return new ActionResult(Message1.ToString());
                }
                IsCompileCaptcha1 = true;
            }
            if (IsShowCaptcha && !IsCompileCaptcha1)
            {
                Application.Savelog(User, RunOption, LogType.Warning, ResultType.ERROR, "Upload", Application.Title(Titles.FtpSystem) + "CompleteCaptcha", "");
                FileAddress = "";
                return new ActionResult("Warning:" + User.Message(Messages.CompleteCaptcha));
            }
        }
        else
        {
            // Signed-in users need insert access on the "ManageMedia" action; when that action is
            // not registered, the upload is refused as well.
            ActionItem ActionItem = Application.Actions[0, "ManageMedia"];
            if (ActionItem != null)
            {
                using var Access = ProgramAccessHandler.Load(User, RunOption, ActionItem);
                if (Access.CanInsert != true)
                {
                    Application.Savelog(User, RunOption, LogType.Warning, ResultType.ERROR, "ErrorAccess", Application.Title(Titles.FtpSystem) + ":User:" + User.UserId, "Can not Insert Access ManageMedia");
                    FileAddress = "";
                    return new ActionResult("Warning:" + User.Message(Messages.ErrorInUpload) + User.Message(Messages.ErrorInsertAccess));
                }
            }
            else
            {
                Application.Savelog(User, RunOption, LogType.Warning, ResultType.ERROR, Titles.FtpSystem, Messages.ErrorInsertAccess, RunOption.SaveToJson(User));
                FileAddress = "";
                return new ActionResult("Error:" + User.Message(Messages.ErrorInUpload) + User.Message(Messages.ErrorInsertAccess));
            }
        }
        string OriginalFileName = BaseDetail["FileName"].ToString();
        // A file with no extension is treated as ".zip", so it goes to the "Zip" folder and must
        // pass the refused-extension check as ".zip".
        string Extension = Path.GetExtension(OriginalFileName).ToLower();
        if (string.IsNullOrEmpty(Extension))
        {
            Extension = ".zip";
        }
        if (BusinessFileHandler.IsRefusedExtension(User, Extension))
        {
            FileAddress = "";
            return new ActionResult("Error:Can not support this Extension");
        }
        string folder;
        // The lowercased extension picks a type folder passed to GetRandomFileName: ".png" goes to
        // "Img" and ".pdf" goes to "Doc"; anything not listed goes to "File".
        switch (Extension)
        {
            case ".bmp":
            case ".jpg":
            case ".png":
            case ".gif":
            case ".jpeg":
                folder = "Img";
                break;
            case ".xls":
            case ".xlsx":
                folder = "Excel";
                break;
            case ".txt":
            case ".kml":
            case ".docx":
            case ".doc":
            case ".pdf":
                folder = "Doc";
                break;
            case ".kmz":
            case ".rar":
            case ".zip":
            case ".apk":
                folder = "Zip";
                break;
            case ".mp3":
            case ".wav":
            case ".ogg":
                folder = "Wav";
                break;
            default:
                folder = "File";
                break;
        }
        if (User.UserId <= 0)
        {
            // Guest files always go under RootDirectory + "Guest/" with a random name, and any
            // Address or "fix" request is ignored.
            FileAddress = Application.GetRandomFileName(User, RunOption, RootDirectory + "Guest/", folder, Extension);
        }
        else
        {
            string Directory = User.Directory(RunOption);
            // An Address with no '.' is taken as a folder. Text with a dot is treated as a file
            // name and ignored, so the user's own directory is kept.
            if (!BaseDetail.IsNullOrEmpty("Address") && !BaseDetail["Address"].ToString().Contains('.'))
            {
                var FullPath = BaseDetail["Address"].ToString();
                // Only admin-group users may target a path under the default themes URL, and that
                // path is used as the directory just as given.
                if (FullPath.StartsWith(Application.DefaultThemesUrl) && User.IsAdminGroup)
                {
                    Directory = FullPath;
                }
                else
                {
                    if (FullPath.StartsWith(RootDirectory, System.StringComparison.OrdinalIgnoreCase))
                    {
                        // A RootDirectory prefix, matched without regard to case, is cut off so
                        // the address becomes relative to the user's directory: with RootDirectory
                        // "/r/" and Address "/r/a", the directory becomes "<userdir>/a/" after
                        // doubled slashes are collapsed.
                        FullPath = FullPath.Substring(RootDirectory.Length);
                    }
                    Directory = Directory + "/" + FullPath + "/";
                    Directory = Directory.Replace("//", "/");
                }
            }
            if (Directory.Contains('['))
            {
                // A '[' marks short codes in the directory, which are compiled against the request
                // details before the path is used.
                Directory = ShortCodes.Compile(User, RunOption, Directory, null, BaseDetail);
            }
            // This check and create use System.IO on the local file system, not the FTP client.
            if (!System.IO.Directory.Exists(Directory))
            {
                System.IO.Directory.CreateDirectory(Directory);
            }
            if (BaseDetail["Name"] != null && string.Equals(BaseDetail["Name"].ToString(), "fix", System.StringComparison.OrdinalIgnoreCase))
            {
                // In "fix" mode the last segment of the original name is kept: "C:\x\y.png"
                // becomes "C:/x/y.png" and then "y.png", placed in the target directory.
                OriginalFileName = OriginalFileName.Replace("\\", "/");
                FileAddress = Directory + OriginalFileName.Substring(OriginalFileName.LastIndexOf('/') + 1);
            }
            else
            {
                FileAddress = Application.GetRandomFileName(User, RunOption, Directory, folder, Extension);
            }
        }
        FileAddress = FileAddress.Replace("//", "/");
        // Bytes come from the first source present: a base64 "Data" field, then an uploaded form
        // file named "Data", then the raw request body.
        byte[] PData = new byte[0];
        if (BaseDetail["Data"] != null)
        {
            try
            {
                string Cache = BaseDetail["Data"].ToString();
                // Everything after the "base64," marker is kept, so "data:image/png;base64,AAAA"
                // leaves "AAAA".
                Cache = Cache.Substring(Cache.IndexOf("base64,") + 7, Cache.Length - Cache.IndexOf("base64,") - 7);
                // Spaces go back to '+', because form encoding can turn '+' in base64 text into
                // spaces.
                Cache = Cache.Trim().Replace(" ", "+");
                PData = Convert.FromBase64String(Cache);
            }
            catch (Exception ex)
            {
                Application.Savelog(User, RunOption, LogType.Warning, ResultType.ERROR, Titles.FtpSystem, Messages.ErrorInParser, "Error In Decode Data" + ex.Message);
                FileAddress = "";
                return new ActionResult("Error:" + User.Message(Messages.ErrorInUpload));
            }
        }
        else if (RunOption.Page.Context.Request.Form.Files != null && RunOption.Page.Context.Request.Form.Files["Data"] != null)
        {
            try
            {
                // The buffer matches the declared file length, and the loop reads until it is full
                // because one Read call may return fewer bytes than asked for.
                PData = new byte[(int)RunOption.Page.Context.Request.Form.Files["Data"].Length];
                using (System.IO.BinaryReader reader = new System.IO.BinaryReader(RunOption.Page.Context.Request.Form.Files["Data"].OpenReadStream()))
                {
                    int total = 0, count;
                    while (total < PData.Length && (count = reader.Read(PData, total, PData.Length - total)) > 0) total += count;
                }
            }
            catch (Exception ex)
            {
                Application.Savelog(User, RunOption, LogType.Warning, ResultType.ERROR, Titles.FtpSystem, Messages.ErrorInParser, "Error In Get File" + ex.Message);
                // This path returns without setting FileAddress to "", so it keeps the target
                // address already worked out.
                return new ActionResult("Error:" + User.Message(Messages.ErrorInUpload));
            }
        }
        else
        {
            try
            {
                // The buffer size comes from the request's Content-Length; the cast to int limits
                // it to int range.
                PData = new byte[(int)RunOption.Page.Context.Request.ContentLength];
                using System.IO.BinaryReader reader = new System.IO.BinaryReader(RunOption.Page.Context.Request.Body);
                int total = 0, count;
                while (total < PData.Length && (count = reader.Read(PData, total, PData.Length - total)) > 0) total += count;
            }
            catch (Exception ex)
            {
                Application.Savelog(User, RunOption, LogType.Warning, ResultType.ERROR, Titles.FtpSystem, Messages.ErrorNotEnoughParam, ex.Message);
                FileAddress = "";
                return new ActionResult("Error:" + User.Message(Messages.ErrorFindFileName));
            }
        }
        bool ClearBefore = false;
        // "Replace" lets an existing file be overwritten; without it, an existing file ends with
        // the exists warning at the end.
        if (BaseDetail["Replace"] != null && Code.CheckBoolean(BaseDetail["Replace"].ToString()))
        {
            ClearBefore = true;
        }
        // Exists is called with the already normalized address, so the write only happens when
        // that exact path is missing or Replace is set.
        if (!Exists(User, RunOption, FileAddress) || ClearBefore)
        {
            // A zero-length payload is refused before any write, whichever source it came from.
            if (PData.Length == 0)
            {
                Application.Savelog(User, RunOption, LogType.Info, ResultType.ERROR, Titles.FtpSystem, Messages.ErrorInSaveFile, User.Message(Messages.ErrorEmptyFile) + FileAddress + OriginalFileName);
                return new ActionResult(User.Title(Titles.Warning) + ":" + User.Message(Messages.ErrorEmptyFile));
            }
            else
            {
                // Write returns WARNING on failure, so any result other than SUCCESS is reported
                // as an upload error.
                if (Write(User, RunOption, FileAddress, PData, false).ResultType == ResultType.SUCCESS)
                {
                    return new ActionResult("success:" + FileAddress);
                }
                else
                {
                    return new ActionResult("Error:" + User.Message(Messages.ErrorInUpload));
                }
            }
        }
        return new ActionResult(User.Title(Titles.Warning) + ":" + User.Message(Messages.ErrorExistFile));
    }
    public override AdvFile FileInfo(AdvUser User, RunOption RunOption, string Path)
    {
        // The string the client returns is used both as the name and as the extension, and its
        // character count is stored as Length; null from the client gives null.
        var name = client.getFileSize(User, RunOption, this, Path.Replace("//", "/"));
        if (name != null)
        {
            return new AdvFile(name, Path + name)
            {
                Extension = name,
                Length = name.Length
            };
        }
        return null;
    }
    public override string ReadText(AdvUser User, RunOption RunOption, string Path)
    {
        // Existence is checked with the path as given, and only then are doubled slashes collapsed
        // before reading; a missing file gives an empty string.
        if (Exists(User, RunOption, Path))
        {
            Path = Path.Replace("//", "/");
            return client.ReadAllText(User, RunOption, this, Path);
        }
        return string.Empty;
    }
    public override byte[] ReadBytes(AdvUser User, RunOption RunOption, string Path)
    {
        // Same order as ReadText, but a missing file gives null instead of an empty array.
        if (Exists(User, RunOption, Path))
        {
            Path = Path.Replace("//", "/");
            return client.ReadAllByte(User, RunOption, this, Path);
        }
        return null;
    }
    public override AdvResult Write(AdvUser User, RunOption RunOption, string Path, byte[] Data, bool Append)
    {
        // The Append flag is not passed on; the client always gets the full byte array for the
        // path.
        try
        {
            client.WriteAllBytes(User, RunOption, this, Path.Replace("//", "/"), Data);
            return new AdvResult(ResultType.SUCCESS);
        }
        catch (Exception ex)
        {
            // Failures are logged and returned as WARNING with the exception message, and Upload
            // counts that as an error.
            Application.Savelog(User, RunOption, LogType.Info, ResultType.ERROR, Titles.FtpSystem, Messages.ErrorInParser, "Can not write" + ex.Message);
            return new AdvResult(ResultType.WARNING, ex.Message);
        }
    }
    public override AdvResult WriteAsync(AdvUser User, RunOption RunOption, string Path, byte[] Data)
    {
        try
        {
            // SUCCESS means only that the client call returned without throwing.
            client.WriteAsync(User, RunOption, this, Path.Replace("//", "/"), Data);
            return new AdvResult(ResultType.SUCCESS);
        }
        catch (Exception ex)
        {
            Application.Savelog(User, RunOption, LogType.Info, ResultType.ERROR, Titles.FtpSystem, Messages.ErrorInParser, "Can not write" + ex.Message);
            return new AdvResult(ResultType.WARNING, ex.Message);
        }
    }
    public override AdvResult WriteText(AdvUser User, RunOption RunOption, string Path, string Data)
    {
        // Text is encoded as UTF-8 and written through Write, so it fails in the same way and
        // never appends.
        return Write(User, RunOption, Path, System.Text.Encoding.UTF8.GetBytes(Data), false);
    }
    public override System.IO.DirectoryInfo CreateDirectory(AdvUser User, RunOption RunOption, string path)
    {
        client.CreateDirectory(User, RunOption, this, path.Replace("//", "/"));
        // The returned DirectoryInfo wraps the path as given, including any doubled slashes the
        // FTP call did not use.
        return new System.IO.DirectoryInfo(path);
    }
    public override AdvResult CopyDirectory(AdvUser User, RunOption RunOption, string Oldpath, string NewPath)
    {
        return new AdvResult(ResultType.WARNING);
    }
    public override Stream Open(AdvUser User, RunOption RunOption, string Path, FileMode FileMode)
    {
        return null;
    }
    public override ActionResult OpenFile(AdvUser User, RunOption RunOption, string PageAddress, ActionCache ActionCache, out ActionMessage Message)
    {
        Message = new ActionMessage(ResultType.NotAcceptable, Messages.ComingSoon);
        return null;
    }
    public override AdvResult SaveFile(AdvUser User, RunOption RunOption, ActionResult Contents, string FileAddress, bool CreateDirectory = false, bool ClearCache = false, bool OnUpload = true, bool Append = false)
    {
        return null;
    }
    public override AdvResult SaveFile(AdvUser User, RunOption RunOption, byte[] bytes, string FileAddress, Parameters BaseDetail, bool CreateDirectory = false, bool ClearCache = false, bool OnUpload = true, bool Append = false)
    {
        return null;
    }
    public override AdvResult SaveHistory(AdvUser User, RunOption RunOption, string FileName)
    {
        return null;
    }
}
