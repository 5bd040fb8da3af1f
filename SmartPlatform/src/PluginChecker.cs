/// <summary>
/// Compares two plugin descriptions file by file, matching on FileAddress, and returns one FileSync
/// per finding. First each Source file is looked up in Desc and marked Equal, Change or Addition.
/// Then each Desc file missing from Source is marked Lack. A null Source or Desc, or any exception,
/// gives a result marked Error.
/// </summary>
public static class PluginChecker
{
    public static PluginSyncs Check(AdvUser User,RunOption RunOption,PluginInfo Source,PluginInfo Desc)
    {
        PluginSyncs Result=new PluginSyncs();
        try
        {
            if(Source==null || Desc==null)
            {
                Result.ResultType=ResultType.Error;
                return Result;
            }
            
            // When either file list is null, the loop throws and the catch turns the whole result
            // into Error.
            foreach (AdvFile item in Source.Files)
            {
                AdvFile Compare=Desc.Files[item.FileAddress];
                if(Compare!=null)
                {
                    // A matched pair with an empty hash on either side yields no entry, so it
                    // counts as neither equal nor changed.
                    if(!string.IsNullOrEmpty(Compare.FileHash) && !string.IsNullOrEmpty(item.FileHash))
                    {
                        FileSync Sync=new FileSync(item.FileName,item.FileCode);
                        Sync.FileAddress=item.FileAddress;
                        // The hashes are compared without regard to case, so upper- and lower-case
                        // hex digests match.
                        if(string.Equals(Compare.FileHash,item.FileHash,System.StringComparison.OrdinalIgnoreCase))
                        {
                            Sync.SyncStatus= SyncStatus.Equal;
                            Sync.SyncType= SyncType.Equal;
                            Sync.SyncNote="";
                            
                        }
                        else
                        {
                            Sync.SyncStatus= SyncStatus.NotEqual;
                            Sync.SyncType= SyncType.Change;
                            Sync.SyncNote="Hash check NotValid";
                        }
                        Result.Add(Sync);
                    }
                }
                else
                {
                    // A Source file absent from Desc is recorded as an Addition, with the user's
                    // localized message as its note.
                    FileSync Sync=new FileSync(item.FileName,item.FileCode);
                    Sync.FileAddress=item.FileAddress;
                    Sync.SyncNote=User.Message(Messages.ErrorFindFile);
                    Sync.SyncStatus= SyncStatus.NotEqual;
                    Sync.SyncType= SyncType.Addition;
                    Result.Add(Sync);
                }
            }

            foreach (AdvFile item in Desc.Files)
            {
                AdvFile Compare=Source.Files[item.FileAddress];
                if(Compare==null)
                {
                    // A Lack entry carries an empty file code because only the Desc side has the
                    // file.
                    FileSync Sync=new FileSync(item.FileName,"");
                    Sync.FileAddress=item.FileAddress;
                    Sync.SyncNote="Not find";
                    Sync.SyncStatus= SyncStatus.NotEqual;
                    Sync.SyncType= SyncType.Lack;
                    Result.Add(Sync);
                }
            }
            
            
            Result.ResultType=ResultType.Success;
            return Result;
        }
        catch (System.Exception)
        {
            Result.ResultType=ResultType.Error;
            return Result;
        }
    }
}
