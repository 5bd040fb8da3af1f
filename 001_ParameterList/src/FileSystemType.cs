/// <summary>
/// Backend used to store files.
/// </summary>
public enum FileSystemType
{
    WindowsSystem = 0,
    FtpSystem = 1,
    DataBaseSystem = 2
}
