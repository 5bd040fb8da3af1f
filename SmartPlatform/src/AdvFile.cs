/*
 * Describes a single file by name, address and metadata, such as extension, size, timestamps,
 * read-only flag, hash and optional raw bytes. An AdvFile can be built from a name and address,
 * from a FileInfo, or from a DetailList. ToJson writes back exactly the three fields the
 * DetailList constructor reads: FileName, FileAddress and FileHash.
 */
using System;
using System.IO;

public class AdvFile : Disposable {
    public string Code { get; set; }
    public string FileName { get; }
    public string FileAddress { get; set; }
    public string Image { get; set; }
    public string Extension { get; set; }
    public long Length { get; set; }
    public int? DirectoryId { get; set; }
    public DateTime CreationTime { get; set; }
    public DateTime LastAccessTime { get; set; }
    public DateTime LastWriteTime { get; set; }
    public byte[] FileStream { get; set; }
    public string FileHash { get; set; }
    /// <summary>
    /// Only the FileInfo constructor sets this, and only for a file that exists; otherwise it stays
    /// false.
    /// </summary>
    public bool IsReadOnly { private set; get; }

    /// <summary>
    /// Sets only the name and address; every other property keeps its default until assigned.
    /// </summary>
    public AdvFile(string Name, string Address) {
        FileName = Name;
        FileAddress = Address;
    }
    /// <summary>
    /// Metadata is read from the given FileInfo, and only its name is used to build the address.
    /// </summary>
    public AdvFile(string BaseAddress, System.IO.FileInfo Info) {
        FileName = Info.Name;
        // Plain concatenation with no separator added, so BaseAddress must end with one: "/docs/"
        // plus "a.txt" gives "/docs/a.txt", while "/docs" would give "/docsa.txt".
        FileAddress = BaseAddress + Info.Name;
        Extension = Info.Extension;
        // For a missing file only the name, address and extension are set; length and times stay
        // at their defaults.
        if (Info.Exists) {
            this.Length = Info.Length;
            this.CreationTime = Info.CreationTime;
            this.IsReadOnly = Info.IsReadOnly;
            this.LastAccessTime = Info.LastAccessTime;
            this.LastWriteTime = Info.LastWriteTime;
        }
    }
    /// <summary>
    /// Fields absent from Base (IsNull true) stay null, so a partial list still yields an AdvFile.
    /// </summary>
    public AdvFile(DetailList Base) {
        if (!Base.IsNull("FileName")) { FileName = Base["FileName"].ToString(); }
        if (!Base.IsNull("FileAddress")) { FileAddress = Base["FileAddress"].ToString(); }
        if (!Base.IsNull("FileHash")) { FileHash = Base["FileHash"].ToString(); }
    }
    /// <summary>
    /// Emits only name, address and hash, which is the same set the DetailList constructor accepts.
    /// </summary>
    public override Json ToJson() {
        Json D = new Json();
        D.Add("FileName", FileName);
        D.Add("FileAddress", FileAddress);
        D.Add("FileHash", FileHash);
        return D;
    }
    public override string ToString() {
        return FileName;
    }
    /// <summary>
    /// Owns no disposable members, so disposal only flips the flag.
    /// </summary>
    protected override void Dispose(bool disposing) {
        if ( ! disposed ) {
            disposed = true;
        }
        base.Dispose(true);
    }
}
