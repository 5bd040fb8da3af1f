/*
 * Collects a snapshot of counts for a business (objects, users, files, sessions and several logs)
 * plus the start date of its last backup. Initial fills these fields from handler queries in a
 * single pass. Its return value tells whether that pass finished without an exception.
 */
using System;
using Microsoft.Data.SqlClient;
using System.ComponentModel.DataAnnotations;

public class BusinessStatus : BaseStatus
{
    #region Declarations

    public ResultType ResultType { get; set; }
    public int BusinessStatusId { get; set; }
    public int BusinessId { get; set; }
    public string BusinessGuid { get; set; }
    public BusinessStatusType StatusType { get; set; }

    public int ResultBusinessId { get; set; }
    public int BusinessCount { get; set; }
    public int BusinessFiles { get; set; }
    public int ObjectCount { get; set; }
    public int UserCount { get; set; }

    public int ProgramLog { get; set; }
    public int ServiceLog { get; set; }
    public int TaskLog { get; set; }
    public int UserLog { get; set; }
    public int ObjectLog { get; set; }
    public int UserSession { get; set; }
    public int WebLogs { get; set; }
    
    public DateTime StatusDate { get; set; }
    public DateTime SaveDate { get; set; }
    public DateTime LastBackup { get; set; }

    #endregion
    #region Call Methods
    /// <summary>
    /// Returns true even when ReadyQuery is false, in which case nothing is filled. Any exception
    /// gives false and leaves the fields assigned before it in place, so a partial snapshot is
    /// possible.
    /// </summary>
    public bool Initial(AdvUser User, RunOption RunOption)
    {
        try
        {
            if (Application.ReadyQuery(User, RunOption))
            {
                this.ObjectLog = ObjectLogHandler.Count(User, RunOption);
                this.BusinessFiles = BusinessFileHandler.Count(User, RunOption);
                this.ObjectCount = ObjectHandler.CountOfObjects(User, RunOption);
                this.UserCount = UserHandler.CountOfOUsers(User, RunOption);
                this.ProgramLog = ProgramLogHandler.Count(User, RunOption);
                this.ServiceLog = ServiceLogHandler.Count(User, RunOption);
                this.TaskLog = TaskLogHandler.CountOfTaskLogs(User, RunOption);
                this.UserLog = UserLogHandler.Count(User, RunOption);
                this.UserSession = UserSessionHandler.Count(User, RunOption);
                this.WebLogs = WebLogHandler.CountOfWbLogs(User, RunOption);
                // The backup date is read only when a current program exists. Only the first row
                // is used, and a value that DateTime.TryParse rejects leaves LastBackup at its
                // prior value.
                if (User.Program(RunOption) != null)
                {
                    using (var data = DatabaseInfomation.LastBackup(User, RunOption, User.Program(RunOption).ProgramId))
                    {
                        if (data.Read() && data["backup_start_date"] != null)
                        {
                            DateTime result;
                            if (DateTime.TryParse(data["backup_start_date"].ToString(), out result))
                            {
                                this.LastBackup = result;
                            }
                        }
                    }
                }
            }
            return true;
        }catch(Exception)
        {
            return false;
        }
    }
    #endregion
}
