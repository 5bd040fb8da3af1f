/*
 * Wraps a file entry and adds ZipAddress, which is the file address with every "/files/" segment
 * removed, ignoring case. It is built either from a name and address or by copying an existing
 * AdvFile.
 */
using System;

public class AdvZipFile : AdvFile
{
    #region "Public properties"
    public string ZipAddress { get; set; }
    #endregion

    public AdvZipFile(string Name, string Address) : base(Name, Address)
    {
        if (!string.IsNullOrEmpty(Address))
        {
            // For example, "/Files/a/b.zip" becomes "a/b.zip".
            ZipAddress = Address.Replace("/files/", "", StringComparison.OrdinalIgnoreCase);
        }
    }
    /// <summary>
    /// A null Base passes a null name and address to the base constructor and skips the copy.
    /// </summary>
    public AdvZipFile(AdvFile Base) : base(Base?.FileName, Base?.FileAddress) {
        if (Base != null) {
            FileAddress = Base.FileAddress;
            CreationTime = Base.CreationTime;
            LastWriteTime = Base.LastWriteTime;
            Length = Base.Length;
            IsReadOnly = Base.IsReadOnly;
            LastAccessTime = Base.LastAccessTime;
        }
        if (!string.IsNullOrEmpty(FileAddress))
        {
            ZipAddress = FileAddress.Replace("/files/", "", StringComparison.OrdinalIgnoreCase);
        }
    }
}
