/// <summary>
/// Compares a repository file list (Source) with the local files (Desc) by address and hash, the
/// same way PluginChecker compares a plugin's files. Error is returned when either side is null
/// or the comparison throws.
/// </summary>
public static class FileChecker
{
    public static FileSyncs Check(AdvUser User, RunOption RunOption, AdvFiles Source, AdvFiles Desc)
    {
        FileSyncs Result = new FileSyncs();
        try
        {
            if (Source == null || Desc == null)
            {
                Result.ResultType = ResultType.Error;
                return Result;
            }
            foreach (AdvFile item in Source)
            {
                AdvFile Compare = Desc[item.FileAddress];
                FileSync Sync = new FileSync(item.FileName, item.FileCode);
                Sync.FileAddress = item.FileAddress;
                if (Compare == null)
                {
                    // In the repository but not here: to be added.
                    Sync.SyncNote = User.Message(Messages.ErrorFindFile);
                    Sync.SyncStatus = SyncStatus.NotEqual;
                    Sync.SyncType = SyncType.Addition;
                }
                else if (string.Equals(Compare.FileHash, item.FileHash, System.StringComparison.OrdinalIgnoreCase))
                {
                    Sync.SyncStatus = SyncStatus.Equal;
                    Sync.SyncType = SyncType.Equal;
                    Sync.SyncNote = "";
                }
                else
                {
                    Sync.SyncStatus = SyncStatus.NotEqual;
                    Sync.SyncType = SyncType.Change;
                    Sync.SyncNote = "Hash check NotValid";
                }
                Result.Add(Sync);
            }
            // Local files the repository does not list.
            foreach (AdvFile item in Desc)
            {
                if (Source[item.FileAddress] == null)
                {
                    FileSync Sync = new FileSync(item.FileName, "");
                    Sync.FileAddress = item.FileAddress;
                    Sync.SyncNote = "Not find";
                    Sync.SyncStatus = SyncStatus.NotEqual;
                    Sync.SyncType = SyncType.Lack;
                    Result.Add(Sync);
                }
            }
            Result.ResultType = ResultType.Success;
            return Result;
        }
        catch (System.Exception)
        {
            Result.ResultType = ResultType.Error;
            return Result;
        }
    }
}
