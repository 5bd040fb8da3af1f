/*
 * Performs remote file operations over FTP with FtpWebRequest, opening a new connection for every
 * command. Each public method builds its request through Request, which joins the stored host with
 * a normalized path and attaches the shared credentials; Text, Run, Download and Upload then carry
 * out the command. Listings are parsed from the server's detailed text, filtered by a wildcard
 * pattern and turned into info objects. Existence checks and size queries turn a WebException into
 * false or null, and the delete methods turn it into an error result; most other methods let it
 * reach the caller.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

/// <summary>
/// The FTP side of FileFtp: each call is one request to the server given as "host[:port]", with
/// the user's name and password. Paths are the file system's addresses ("/files/a.png").
/// Listings name the remote files and folders (their FileInfo/DirectoryInfo point at no local
/// file). Built on FtpWebRequest.
/// </summary>
public class FtpClient
{
    /// <summary>
    /// Kept without surrounding spaces or trailing slashes, so Request can join it to the path with
    /// a single "/".
    /// </summary>
    private readonly string Host;
    private readonly NetworkCredential Credential;

    public FtpClient(string Host, string User, string Password)
    {
        this.Host = (Host ?? "").Trim().TrimEnd('/');
        Credential = new NetworkCredential(User ?? "", Password ?? "");
    }

    private FtpWebRequest Request(string Path, string Method)
    {
        FtpWebRequest Request = (FtpWebRequest)WebRequest.Create(new Uri("ftp://" + Host + "/" + (Path ?? "").Replace('\\', '/').TrimStart('/')));
        Request.Method = Method;
        Request.Credentials = Credential;
        Request.UseBinary = true;
        Request.KeepAlive = false;
        return Request;
    }

    /// <summary>
    /// Reads the whole response body as UTF-8 and closes the response before returning.
    /// </summary>
    private string Text(string Path, string Method)
    {
        using (FtpWebResponse Response = (FtpWebResponse)Request(Path, Method).GetResponse())
        using (StreamReader Reader = new StreamReader(Response.GetResponseStream(), Encoding.UTF8))
        {
            return Reader.ReadToEnd();
        }
    }

    /// <summary>
    /// For commands whose only output is success or failure: GetResponse throws a WebException when
    /// the server refuses, and the empty using block closes the response at once.
    /// </summary>
    private void Run(string Path, string Method)
    {
        using (Request(Path, Method).GetResponse())
        {
        }
    }

    public bool ExistsDirectory(FileSystem Files, string Path)
    {
        try
        {
            // The trailing slash asks for the folder's contents; any WebException, whatever its
            // cause, is read as the folder not existing.
            Text(Path.EndsWith("/") ? Path : Path + "/", WebRequestMethods.Ftp.ListDirectory);
            return true;
        }
        catch (WebException)
        {
            return false;
        }
    }

    public bool Exists(FileSystem Files, string Path)
    {
        try
        {
            // The size command is used as the probe, so anything the server will not report a size
            // for counts as missing.
            Run(Path, WebRequestMethods.Ftp.GetFileSize);
            return true;
        }
        catch (WebException)
        {
            return false;
        }
    }

    /// <summary>
    /// The entries of a folder listing as name and whether it is a folder; the Unix ("drwxr-xr-x
    /// ... name") and the Windows ("01-02-24 10:00AM &lt;DIR&gt; name") forms are read.
    /// </summary>
    private List<KeyValuePair<string, bool>> List(string Path)
    {
        List<KeyValuePair<string, bool>> Entries = new List<KeyValuePair<string, bool>>();
        string Listing = Text(Path.EndsWith("/") ? Path : Path + "/", WebRequestMethods.Ftp.ListDirectoryDetails);
        foreach (string Line in Listing.Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries))
        {
            // Group 1 is the type letter (d for a folder, l for a link, - for a file). Group 2 is
            // everything after the time-or-year field, so names containing spaces stay whole.
            Match Unix = Regex.Match(Line, @"^([dl-])[rwxsStT-]{9}\S*\s+\S+\s+\S+\s+\S+\s+\d+\s+\w{3}\s+\d{1,2}\s+[\d:]{4,5}\s+(.+)$");
            Match Windows = Regex.Match(Line, @"^\d{2}-\d{2}-\d{2,4}\s+\d{1,2}:\d{2}(AM|PM)?\s+(<DIR>|\d+)\s+(.+)$", RegexOptions.IgnoreCase);
            if (Unix.Success)
            {
                string Name = Unix.Groups[2].Value;
                // A link is listed as "name -> target"; only the part before the first " -> " is
                // kept. Links count as files, because only "d" marks a folder.
                if (Unix.Groups[1].Value == "l" && Name.Contains(" -> "))
                {
                    Name = Name.Substring(0, Name.IndexOf(" -> ", StringComparison.Ordinal));
                }
                Entries.Add(new KeyValuePair<string, bool>(Name, Unix.Groups[1].Value == "d"));
            }
            else if (Windows.Success)
            {
                // Group 2 is either <DIR> or a byte count, so only <DIR> entries are folders;
                // lines that match neither form are skipped.
                Entries.Add(new KeyValuePair<string, bool>(Windows.Groups[3].Value, Windows.Groups[2].Value == "<DIR>"));
            }
        }
        // Self and parent entries are dropped, so DeleteDirectory never recurses into "." or "..".
        Entries.RemoveAll(x => x.Key == "." || x.Key == "..");
        return Entries;
    }

    private static bool Like(string Name, string Pattern)
    {
        // An empty pattern, "*" and "*.*" all match every name, including names that have no dot.
        if (string.IsNullOrEmpty(Pattern) || Pattern == "*" || Pattern == "*.*")
        {
            return true;
        }
        // Any other pattern becomes an anchored, case-insensitive regex: "*.png" escapes to
        // "\*\.png" and then becomes "^.*\.png$", which matches "A.PNG" but not "a.png.bak".
        return Regex.IsMatch(Name, "^" + Regex.Escape(Pattern).Replace("\\*", ".*").Replace("\\?", ".") + "$", RegexOptions.IgnoreCase);
    }

    private static string Listed(string Name)
    {
        // Supplies a full path only so that FileInfo and DirectoryInfo can be built; their Name is
        // the listed name, and nothing is read or written at that path.
        return System.IO.Path.Combine(System.IO.Path.GetTempPath(), "smartportal-ftp-listing", Name);
    }

    public IEnumerable<FileInfo> GetFiles(AdvUser User, RunOption RunOption, FileSystem Files, string Path, string FileName)
    {
        List<FileInfo> Result = new List<FileInfo>();
        foreach (KeyValuePair<string, bool> Entry in List(Path))
        {
            // This skips folders, and GetDirectories skips files; both filter the same listing
            // with the same wildcard rule.
            if (!Entry.Value && Like(Entry.Key, FileName))
            {
                Result.Add(new FileInfo(Listed(Entry.Key)));
            }
        }
        return Result;
    }

    public IEnumerable<DirectoryInfo> GetDirectories(AdvUser User, RunOption RunOption, FileSystem Files, string Path, string SearchPattern)
    {
        List<DirectoryInfo> Result = new List<DirectoryInfo>();
        foreach (KeyValuePair<string, bool> Entry in List(Path))
        {
            if (Entry.Value && Like(Entry.Key, SearchPattern))
            {
                Result.Add(new DirectoryInfo(Listed(Entry.Key)));
            }
        }
        return Result;
    }

    /// <summary>
    /// Removes the folder with everything in it.
    /// </summary>
    public AdvResult DeleteDirectory(AdvUser User, RunOption RunOption, FileSystem Files, string Path)
    {
        try
        {
            string Folder = Path.EndsWith("/") ? Path : Path + "/";
            // Entries are handled in listing order. A subfolder is emptied and removed by the
            // recursive call before the next entry is handled, and this folder is removed only
            // after all of its entries.
            foreach (KeyValuePair<string, bool> Entry in List(Folder))
            {
                if (Entry.Value)
                {
                    AdvResult Inner = DeleteDirectory(User, RunOption, Files, Folder + Entry.Key + "/");
                    if (Inner.ResultType != ResultType.Success)
                    {
                        // The first subfolder that fails stops the walk; anything deleted before
                        // it stays deleted.
                        return Inner;
                    }
                }
                else
                {
                    Run(Folder + Entry.Key, WebRequestMethods.Ftp.DeleteFile);
                }
            }
            Run(Folder.TrimEnd('/'), WebRequestMethods.Ftp.RemoveDirectory);
            return new AdvResult(ResultType.Success);
        }
        catch (WebException ex)
        {
            // Only a WebException becomes an error result; any other exception reaches the caller.
            return new AdvResult(ResultType.Error, ex.Message);
        }
    }

    public AdvResult DeleteFile(AdvUser User, RunOption RunOption, FileSystem Files, string Path)
    {
        try
        {
            Run(Path, WebRequestMethods.Ftp.DeleteFile);
            return new AdvResult(ResultType.Success);
        }
        catch (WebException ex)
        {
            return new AdvResult(ResultType.Error, ex.Message);
        }
    }

    /// <summary>
    /// FTP has no copy: the file is read and written again.
    /// </summary>
    public void Copy(string OldPath, string NewPath)
    {
        // The whole file passes through memory, and a failure in either step is thrown to the
        // caller.
        Upload(NewPath, Download(OldPath));
    }

    public void Move(string OldPath, string NewPath)
    {
        Rename(OldPath, NewPath);
    }

    public void Rename(AdvUser User, RunOption RunOption, FileSystem Files, string OldPath, string NewPath)
    {
        Rename(OldPath, NewPath);
    }

    private void Rename(string OldPath, string NewPath)
    {
        FtpWebRequest Rename = Request(OldPath, WebRequestMethods.Ftp.Rename);
        // The target is sent as an absolute path with forward slashes, so "dir\\b.txt" becomes
        // "/dir/b.txt".
        Rename.RenameTo = "/" + NewPath.Replace('\\', '/').TrimStart('/');
        using (Rename.GetResponse())
        {
        }
    }

    /// <summary>
    /// The size of the file in bytes, as text; null when it is not there.
    /// </summary>
    public string getFileSize(AdvUser User, RunOption RunOption, FileSystem Files, string Path)
    {
        try
        {
            using (FtpWebResponse Response = (FtpWebResponse)Request(Path, WebRequestMethods.Ftp.GetFileSize).GetResponse())
            {
                return Response.ContentLength.ToString();
            }
        }
        catch (WebException)
        {
            return null;
        }
    }

    public string ReadAllText(AdvUser User, RunOption RunOption, FileSystem Files, string Path)
    {
        return Encoding.UTF8.GetString(Download(Path));
    }

    public byte[] ReadAllByte(AdvUser User, RunOption RunOption, FileSystem Files, string Path)
    {
        return Download(Path);
    }

    public void WriteAllBytes(AdvUser User, RunOption RunOption, FileSystem Files, string Path, byte[] Data)
    {
        Upload(Path, Data);
    }

    /// <summary>
    /// Sends the file in the background; the caller does not wait for it.
    /// </summary>
    public void WriteAsync(AdvUser User, RunOption RunOption, FileSystem Files, string Path, byte[] Data)
    {
        // The bytes are copied first, so later changes to the caller's array cannot alter what is
        // sent. The task is not returned, so an upload failure never reaches the caller.
        byte[] Copy = (byte[])Data.Clone();
        Task.Run(() => Upload(Path, Copy));
    }

    /// <summary>
    /// Makes the folder and any missing folder above it.
    /// </summary>
    public void CreateDirectory(AdvUser User, RunOption RunOption, FileSystem Files, string Path)
    {
        string Folder = "";
        // Builds the path one segment at a time: "a\\b/c" checks "/a", "/a/b" and then "/a/b/c",
        // and creates only those that are missing. Each check costs one listing request.
        foreach (string Part in Path.Replace('\\', '/').Split('/', StringSplitOptions.RemoveEmptyEntries))
        {
            Folder += "/" + Part;
            if (!ExistsDirectory(Files, Folder))
            {
                Run(Folder, WebRequestMethods.Ftp.MakeDirectory);
            }
        }
    }

    private byte[] Download(string Path)
    {
        using (FtpWebResponse Response = (FtpWebResponse)Request(Path, WebRequestMethods.Ftp.DownloadFile).GetResponse())
        using (Stream Stream = Response.GetResponseStream())
        using (MemoryStream Memory = new MemoryStream())
        {
            // The whole download is buffered in memory before the array is returned.
            Stream.CopyTo(Memory);
            return Memory.ToArray();
        }
    }

    private void Upload(string Path, byte[] Data)
    {
        FtpWebRequest Upload = Request(Path, WebRequestMethods.Ftp.UploadFile);
        // The length is set before the request stream is opened. The response is fetched only
        // after that stream is closed, which completes the upload and turns a server refusal into
        // a WebException.
        Upload.ContentLength = Data.Length;
        using (Stream Stream = Upload.GetRequestStream())
        {
            Stream.Write(Data, 0, Data.Length);
        }
        using (Upload.GetResponse())
        {
        }
    }
}
