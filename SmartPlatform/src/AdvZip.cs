using System;
using System.IO;
using System.IO.Compression;
using System.Text;

/// <summary>
/// Zip archives kept in a FileSystem: Compress packs Items into a new archive, Files lists an
/// archive, OpenFile reads the text of one entry and Decompress unpacks an archive into a folder.
/// Paths are the file system's addresses (e.g. "/plugins/Name/").
/// </summary>
public class AdvZip : Disposable
{
    private readonly FileSystem Storage;

    /// <summary>
    /// The files Compress packs; each is stored under its address without the leading "/".
    /// </summary>
    public AdvFiles Items { get; set; }

    public AdvZip(FileSystem Files)
    {
        Storage = Files;
    }

    /// <summary>
    /// Writes the archive FilePath + FileName holding every file of Items.
    /// </summary>
    public ResultType Compress(AdvUser User, RunOption RunOption, string FilePath, string FileName)
    {
        using (MemoryStream Memory = new MemoryStream())
        {
            using (ZipArchive Zip = new ZipArchive(Memory, ZipArchiveMode.Create, true))
            {
                if (Items != null)
                {
                    foreach (AdvFile Item in Items)
                    {
                        byte[] Bytes = Storage.ReadBytes(User, RunOption, Item.FileAddress);
                        if (Bytes == null)
                        {
                            continue;
                        }
                        ZipArchiveEntry Entry = Zip.CreateEntry(Item.FileAddress.TrimStart('/', '\\').Replace('\\', '/'), CompressionLevel.Optimal);
                        using (Stream Stream = Entry.Open())
                        {
                            Stream.Write(Bytes, 0, Bytes.Length);
                        }
                    }
                }
            }
            AdvResult Result = Storage.Write(User, RunOption, FilePath + FileName, Memory.ToArray(), false);
            return Result != null ? Result.ResultType : ResultType.Error;
        }
    }

    /// <summary>
    /// One row per entry of the archive: Type, Name, Address (the entry's path), Extension, Length,
    /// LastWriteTime.
    /// </summary>
    public AdvData Files(AdvUser User, RunOption RunOption, string ZipFile)
    {
        AdvData Result = new AdvData();
        using (Stream Stream = Storage.Open(User, RunOption, ZipFile, FileMode.Open))
        using (ZipArchive Zip = new ZipArchive(Stream, ZipArchiveMode.Read))
        {
            foreach (ZipArchiveEntry Entry in Zip.Entries)
            {
                bool IsDirectory = Entry.FullName.EndsWith("/");
                AdvDataRow Row = new AdvDataRow();
                Row.Add("Type", IsDirectory ? "Directory" : "File");
                Row.Add("Name", IsDirectory ? Entry.FullName.TrimEnd('/') : Entry.Name);
                Row.Add("Address", Entry.FullName);
                Row.Add("Extension", IsDirectory ? "" : Path.GetExtension(Entry.Name));
                Row.Add("Length", Entry.Length);
                Row.Add("LastWriteTime", Entry.LastWriteTime.DateTime);
                Result.Table.Add(Row);
            }
        }
        return Result;
    }

    /// <summary>
    /// The text (UTF-8) of the entry EntryName of the archive; "" when there is no such entry.
    /// </summary>
    public string OpenFile(AdvUser User, RunOption RunOption, string ZipFile, string EntryName)
    {
        using (Stream Stream = Storage.Open(User, RunOption, ZipFile, FileMode.Open))
        using (ZipArchive Zip = new ZipArchive(Stream, ZipArchiveMode.Read))
        {
            ZipArchiveEntry Entry = Zip.GetEntry(EntryName) ?? Zip.GetEntry(EntryName.TrimStart('/'));
            if (Entry == null)
            {
                return "";
            }
            using (StreamReader Reader = new StreamReader(Entry.Open(), Encoding.UTF8))
            {
                return Reader.ReadToEnd();
            }
        }
    }

    public string OpenFile(AdvUser User, string ZipFile, string EntryName)
    {
        return OpenFile(User, null, ZipFile, EntryName);
    }

    /// <summary>
    /// Unpacks every file of the archive under Folder; a file that is there already is kept unless
    /// Overwrite. Entries that would land outside Folder ("..") are left out. The result holds the
    /// number of files written.
    /// </summary>
    public SqlResult Decompress(AdvUser User, RunOption RunOption, string ZipFile, string Folder, bool Overwrite)
    {
        int Count = 0;
        string Root = Folder.EndsWith("/") ? Folder : Folder + "/";
        using (Stream Stream = Storage.Open(User, RunOption, ZipFile, FileMode.Open))
        using (ZipArchive Zip = new ZipArchive(Stream, ZipArchiveMode.Read))
        {
            foreach (ZipArchiveEntry Entry in Zip.Entries)
            {
                string Name = Entry.FullName.Replace('\\', '/').TrimStart('/');
                if (Name.Length == 0 || Name.EndsWith("/") || Array.IndexOf(Name.Split('/'), "..") >= 0)
                {
                    continue;
                }
                string Target = Root + Name;
                if (!Overwrite && Storage.Exists(User, RunOption, Target))
                {
                    continue;
                }
                string Directory = Target.Substring(0, Target.LastIndexOf('/') + 1);
                if (!Storage.DirectoryExists(User, RunOption, Directory))
                {
                    Storage.CreateDirectory(User, RunOption, Directory);
                }
                using (MemoryStream Memory = new MemoryStream())
                {
                    using (Stream Source = Entry.Open())
                    {
                        Source.CopyTo(Memory);
                    }
                    AdvResult Written = Storage.Write(User, RunOption, Target, Memory.ToArray(), false);
                    if (Written == null || Written.ResultType != ResultType.Success)
                    {
                        return new SqlResult(ResultType.Error, Count, 0, "Cannot write " + Target);
                    }
                }
                Count++;
            }
        }
        return new SqlResult(ResultType.Success, Count, "");
    }

    public SqlResult Decompress(AdvUser User, string ZipFile, string Folder, bool Overwrite)
    {
        return Decompress(User, null, ZipFile, Folder, Overwrite);
    }

    protected override void Dispose(bool disposing)
    {
        if (!disposed)
        {
            disposed = true;
        }
        base.Dispose(true);
    }
}
