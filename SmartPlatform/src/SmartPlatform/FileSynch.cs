/*
 * Describes file synchronisation records and lists them as table rows. FileSync exposes the code,
 * name and hash held by Sync under file-specific names and adds a settable FileAddress. FileSyncs
 * turns its items into AdvData rows numbered from 0 in item order.
 */
using System;
using System.Collections.Generic;
using System.Web;

namespace SmartPlatform
{
    public class FileSync : Sync
    {
        /// <summary>
        /// Read-only aliases: the values live in Sync and can change only through it.
        /// </summary>
        public string FileCode { get { return SyncCode; } }
        public string FileName { get { return SyncName; } }
        public string FileHash { get { return SyncHash; } }

        public string FileAddress { get; set; }
        public FileSync(string FileName, string FileCode) : base(FileName, FileCode)
        {

        }
    }

    public class FileSyncs : Syncs
    {
        public int ObjectCount { get; set; }

        public FileSyncs()
        {

        }

        public FileSyncs(ActionMessage Message) : base(Message)
        {

        }

        public override AdvData ToData(AdvUser User, RunOption RunOption)
        {
            AdvData List = new AdvData();
            int Index = 0;
            try
            {
                // The foreach casts each item to FileSync, so an item of another type throws; the
                // catch logs it and returns the rows added so far with a failed SqlResult.
                foreach (FileSync Node in Items)
                {
                    AdvDataRow Row = new AdvDataRow();
                    Row.Add("Index", Index++);
                    Row.Add("FileCode", Node.FileCode);
                    Row.Add("FileAddress", Node.FileAddress);
                    Row.Add("FileName", Node.FileName);
                    Row.Add("FileHash", Node.FileHash);
                    Row.Add("SyncStatus", Node.SyncStatus);
                    Row.Add("SyncType", Node.SyncType);
                    Row.Add("SyncNote", Node.SyncNote);
                    Row.Add("SaveDate", Node.SaveDate);
                    List.Table.Add(Row);
                }
                List.SqlResult.ResultType = ResultType.OK;
            }
            catch (Exception e)
            {
                Application.Savelog(User, RunOption, LogType.Error, ResultType.Unknown, "", Application.Message(Messages.ErrorConvertData), e.Message);
                List.SqlResult = new SqlResult(ResultType.Failed, e.Message);
            }
            return List;
        }

    }
}
