/// <summary>
/// Backend used to store files.
/// </summary>
public enum FileSystemType
{
    WindowsSystem = 0,
    FtpSystem = 1,
    DataBaseSystem = 2,
    Database = 3,
    Ftp = 4,
    Local = 5,
    Windows = 6
}
