/// <summary>
/// Backend used to store files.
/// </summary>
public enum FileSystemType
{
    WindowsSystem = 0,
    FtpSystem = 1,
    DataBaseSystem = 2,
    // The other names the code reads the three by.
    Database = DataBaseSystem,
    Ftp = FtpSystem,
    Local = WindowsSystem,
    Windows = WindowsSystem
}
