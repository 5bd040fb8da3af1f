/*
 * Compares two ProgramContents sets by content name and produces a ContentSyncs report. A source
 * item found in Desc is marked Equal when both hashes are non-empty and match, or Change when they
 * differ. A source item missing from Desc is an Addition, and a Desc item missing from Source is a
 * Lack. ResultType is True when both passes finish, Error when either set is null or an exception
 * is thrown.
 */
using System;

using Smart;

/// <summary>
/// ProgramContentChecker
/// </summary>
public static class ProgramContentChecker
{
    public static ContentSyncs Check(AdvUser User, RunOption RunOption, ProgramContents Source, ProgramContents Desc)
    {
        ContentSyncs ret = new ContentSyncs();
        try
        {
            if (Source == null || Desc == null)
            {
                ret.ResultType = ResultType.Error;
                return ret;
            }
            foreach (ProgramContent sSource in Source)
            {
                // Lookup uses the ProgramContents name indexer, so names match ignoring case. A
                // matched pair where either hash is empty adds no record at all.
                if (Desc[sSource.ContentName] is ProgramContent sDesc)
                {
                    if (!string.IsNullOrEmpty(sDesc.ContentHash) && !string.IsNullOrEmpty(sSource.ContentHash))
                    {
                        // Case is ignored, so hashes "ABC" and "abc" count as equal.
                        if (string.Equals(sSource.ContentHash, sDesc.ContentHash, StringComparison.OrdinalIgnoreCase))
                        {
                            //一致
                            ContentSync sSync = new ContentSync(sSource.ContentName,sSource.ContentCode, sSource.ContentHash);
                            sSync.SyncStatus = SyncStatus.Equal;
                            sSync.SyncType = SyncType.Equal;
                            sSync.SyncNote = "";
                            ret.Add(sSync);
                        }
                        else
                        {
                            ContentSync sSync = new ContentSync(sSource.ContentName, sSource.ContentCode, sSource.ContentHash);
                            //不一致
                            sSync.SyncStatus = SyncStatus.NotEqual;
                            sSync.SyncType = SyncType.Change;
                            sSync.SyncNote = "Hash check NotValid";
                            ret.Add(sSync);
                        }
                    }
                }
                else
                {
                    // The record carries the source item's code and hash, because Desc has no
                    // entry to take them from.
                    ContentSync sSync = new ContentSync(sSource.ContentName, sSource.ContentCode, sSource.ContentHash);
                    //sSource的Hash資訊
                    //Desc未發現
                    sSync.SyncNote = "Not find Model";
                    sSync.SyncStatus = SyncStatus.NotEqual;
                    sSync.SyncType = SyncType.Addition;
                    ret.Add(sSync);
                }
            }
            // The second pass only adds Lack records. Names present in both sets were already
            // handled in the first pass, and the Source indexer returns null when no name matches.
            foreach (ProgramContent sDesc in Desc)
            {
                if (Source[sDesc.ContentName] == null)
                {
                    ContentSync sSync = new ContentSync(sDesc.ContentName, sDesc.ContentCode, sDesc.ContentHash);
                    //Desc的Hash資訊
                    //Source未發現
                    sSync.SyncNote = "Not find";
                    sSync.SyncStatus=SyncStatus.NotEqual;
                    sSync.SyncType = SyncType.Lack;
                    ret.Add(sSync);
                }
            }
            ret.ResultType = ResultType.True;
            return ret;
        }
        catch (Exception)
        {
            // Records added before the exception stay in ret; only ResultType marks the failure.
            ret.ResultType = ResultType.Error;
            return ret;
        }
    }
}
