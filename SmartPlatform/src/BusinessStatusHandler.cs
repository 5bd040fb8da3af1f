/*
 * Records daily platform status snapshots and pulls public notifications from a remote service
 * into local tables. Status rows in Logs.BusinessStatus carry today's date as a Persian-calendar
 * string; they are inserted in the starting state and later moved to in progress or complete by
 * id. Notification sync reads the single sync record to choose between a full first download and
 * an incremental one since the last sync date. It then saves or updates each notification by its
 * server id and writes or updates the sync record. A static flag makes a call that arrives during
 * a running sync return without syncing.
 */
using SmartFramework;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

public static class BusinessStatusHandler
{
    /// <summary>
    /// True only when the query layer is ready and at least one live status row carries today's
    /// date as yyyy/MM/dd in the Persian calendar. SaveStatus builds the date the same way, so the
    /// two formats must stay matched.
    /// </summary>
    public static bool HasData(AdvUser User, RunOption RunOption)
    {
        if (Application.ReadyQuery(User, RunOption))
        {
            string Date = AdvDate.ToString(User, RunOption, CalendarType.Persian, DateTime.Now, "yyyy/MM/dd");
            string Query = "Select top 1 * from Logs.BusinessStatus where StatusDate= '" + Date + "' and Deleted=0";
            using (SqlOption Option = new SqlOption(SqlSource.Platform))
            using (AdvData v_Result = Application.Query.ExecSQL(User, RunOption, Option, Query))
            {
                if (v_Result != null)
                {
                    return v_Result.Count > 0;
                }
            }
        }
        return false;
    }
    /// <summary>
    /// Inserts one snapshot with every count from Status and today's Persian date, starting at
    /// status type 1. It returns Failed with "Not Ready Query" when the query layer is not ready.
    /// </summary>
    public static SqlResult SaveStatus(AdvUser User, RunOption RunOption, Business Business, BusinessStatus Status)
    {
        if (Application.ReadyQuery(User, RunOption))
        {
            using (JsonList Values = new JsonArray())
            {
                Values.Add("BusinessGuid", Business.BusinessCode, FieldType.String);
                Values.Add("BusinessId", Business.BusinessId, FieldType.Int);
                Values.Add("BusinessFiles", Status.BusinessFiles, FieldType.Int);
                Values.Add("ObjectCount", Status.ObjectCount, FieldType.Int);
                Values.Add("UserCount", Status.UserCount, FieldType.Int);
                Values.Add("ProgramLog", Status.ProgramLog, FieldType.Int);
                Values.Add("ServiceLog", Status.ServiceLog, FieldType.Int);
                Values.Add("TaskLog", Status.TaskLog, FieldType.Int);
                Values.Add("UserLog", Status.UserLog, FieldType.Int);
                Values.Add("ObjectLog", Status.ObjectLog, FieldType.Int);
                Values.Add("UserSession", Status.UserSession, FieldType.Int);
                Values.Add("WebLogs", Status.WebLogs, FieldType.Int);
                string Date = AdvDate.ToString(User, RunOption, CalendarType.Persian, DateTime.Now, "yyyy/MM/dd");
                Values.Add("StatusDate", Date, FieldType.Date);
                Values.Add("Deleted", "false", FieldType.Boolean);
                using (SqlOption Option = new SqlOption(SqlSource.Platform))
                {
                    //	1:Starting, 2:In Progress, 3: Complete
                    Values.Add("BusinessStatusType", 1, FieldType.Int);
                    return Application.Query.ProInsert(User, RunOption, Option, "Logs.BusinessStatus", Values, "BusinessStatusId");
                }
            }
        }
        return new SqlResult(ResultType.Failed, "Not Ready Query");
    }
    /// <summary>
    /// Moves an existing snapshot forward: to type 3 once Status.ResultBusinessId is positive,
    /// otherwise to type 2. A BusinessStatusId of zero or less updates nothing and returns
    /// Failed_Duplicated_Data.
    /// </summary>
    public static SqlResult UpdateStatus(AdvUser User, RunOption RunOption, BusinessStatus Status)
    {
        SqlResult result;
        if (Status.BusinessStatusId > 0)
        {
            using (JsonList Values = new JsonArray())
            {
                using (SqlOption Option = new SqlOption(SqlSource.Platform))
                {
                    Values.Add("BusinessStatusId", Status.BusinessStatusId, FieldType.NoCheck);

                    //	1:Starting, 2:In Progress, 3: Complete
                    if (Status.ResultBusinessId > 0)
                    {
                        Values.Add("BusinessStatusType", 3, FieldType.Int);
                        result = Application.Query.ProUpdate(User, RunOption, Option, "Logs.BusinessStatus", Values, "BusinessStatusId");
                        return result;
                    }
                    Values.Add("BusinessStatusType", 2, FieldType.Int);
                    result = Application.Query.ProUpdate(User, RunOption, Option, "Logs.BusinessStatus", Values, "BusinessStatusId");
                    return result;
                }
            }
        }
        result = new SqlResult(ResultType.Failed_Duplicated_Data, "Saving Process is already Started");
        return result;
    }

    #region Save Notification

    /// <summary>
    /// Re-entry guard shared by every caller in the process. It is a plain static bool with no
    /// lock, and the finally block of the call that set it resets it.
    /// </summary>
    private static bool _notificationSavingStatus;

    /// <summary>
    /// Get And Save Notifications which are Public for any Business.
    /// </summary>
    public static SqlResult GetAndSavePublicBusinessNotifications(AdvUser user, RunOption runOption, Business Business)
    {
        // Set only when this call takes the flag, so the finally block never clears a flag held by
        // another call.
        bool ownsFlag = false;
        try
        {
            // When the flag is already set, nothing is synced and the method falls through to a
            // SuccessOperation result with an empty note.
            if (!_notificationSavingStatus)
            {
                _notificationSavingStatus = true;
                ownsFlag = true;

                (bool HasSyncData, int SyncId, string LastSyncDate) = GetSyncDate(user, runOption);
                // No sync record means this client has never synced, so the whole list is fetched
                // with an empty date and each item is inserted without a lookup.
                if (!HasSyncData)
                {
                    // First Sync With Server, Ignore Actived and Executed and Use Sync ID = 0
                    (WebServiceResult? serviceResult, SqlResult sqlResult) = RepositoryBusiness.GetNotification(user, runOption, "");
                    if (sqlResult.ResultType != ResultType.SuccessOperation)
                    {
                        return new SqlResult(sqlResult.ResultType, sqlResult.Note);
                    }
                    JsonList ServerNotificationsList = serviceResult.Result["Notifications"].Items;
                    if (ServerNotificationsList.Count <= 0)
                    {
                        return new SqlResult(ResultType.SuccessOperation, "There are no Notifications");
                    }
                    // The sync record is written only after every item is saved. An exception in
                    // between leaves no record, so the next call repeats the full first sync.
                    SaveAllNotificationInClient(user, runOption, ServerNotificationsList, isFirstTime: true);
                    BusinessNotificationHandler.SaveSyncDate(user, runOption);
                }
                else
                {
                    // Then Sync With Server, Ignore Actived and Executed Records , Use Sync ID =  sync id from Backup Table
                    (WebServiceResult? serviceResult, SqlResult sqlResult) = RepositoryBusiness.GetNotification(user, runOption, LastSyncDate);
                    // Step 3 - Iterate on JsonList and Save in BusinessNotification Table
                    JsonList ServerNotificationsList15Day = serviceResult.Result["Notifications"].Items;
                    if (ServerNotificationsList15Day.Count <= 0)
                    {
                        return new SqlResult(ResultType.SuccessOperation, "There are no Notifications");
                    }
                    // Incremental items are matched against local rows by server id, and then the
                    // existing sync record is updated by its SyncId.
                    SaveAllNotificationInClient(user, runOption, ServerNotificationsList15Day, isFirstTime: false);
                    BusinessNotificationHandler.UpdateSyncDate(user, runOption, SyncId);
                }
            }
            return new SqlResult(ResultType.SuccessOperation, "");
        }
        catch (Exception e)
        {
            return new SqlResult(ResultType.Failed_Exception, e.Message);
        }
        finally
        {
            // The call that set the flag resets it even on early returns and exceptions, so a
            // failed run never blocks later calls.
            if (ownsFlag)
            {
                _notificationSavingStatus = false;
            }
        }
    }

    /// <summary>
    /// Copies each server notification into the local table, moving the server's
    /// BusinessNotificationId into BusinessNotificationServerId so it is not used as the local key.
    /// Items with a missing or non-positive id are skipped. A non-numeric id throws from int.Parse
    /// and ends the sync through the caller's catch.
    /// </summary>
    private static void SaveAllNotificationInClient(AdvUser user, RunOption runOption, JsonList serverNotificationsList, bool isFirstTime)
    {
        foreach (JsonItem? jsonItem in serverNotificationsList)
        {
            string? currentId = jsonItem.Items["BusinessNotificationId"]?.ToString() ?? "";
            if (string.IsNullOrEmpty(currentId) || int.Parse(currentId) <= 0)
            {
                continue;
            }

            if (isFirstTime)
            {
                jsonItem.Items.Remove("BusinessNotificationId");
                jsonItem.Items.AddReplace("BusinessNotificationServerId", currentId);
                BusinessNotificationHandler.Save(user, runOption, jsonItem.Items);
            }
            else
            {
                (bool IsAlreadySaved, int NoticationId) = IsAlreadySavedNotification(user, runOption, int.Parse(currentId));
                // On incremental runs, an item found locally is updated through its local
                // BusinessNotificationUserId; otherwise it is saved as new.
                if (IsAlreadySaved)
                {
                    if (NoticationId != -1)
                    {
                        jsonItem.Items.Remove("BusinessNotificationId");
                        jsonItem.Items.AddReplace("BusinessNotificationUserId", NoticationId);
                        jsonItem.Items.AddReplace("BusinessNotificationServerId", currentId);
                        BusinessNotificationHandler.Update(user, runOption, jsonItem.Items);
                    }
                }
                else
                {
                    jsonItem.Items.Remove("BusinessNotificationId");
                    jsonItem.Items.AddReplace("BusinessNotificationServerId", currentId);
                    BusinessNotificationHandler.Save(user, runOption, jsonItem.Items);
                }
            }
        }
    }

    /// <summary>
    /// Looks up a live, unexecuted local notification by server id and returns its
    /// BusinessNotificationUserId, or (false, -1) when none matches. Executed or deleted local
    /// copies therefore do not count as saved.
    /// </summary>
    private static (bool IsAlreadySaved, int NoticationId) IsAlreadySavedNotification(AdvUser user, RunOption runOption, int id)
    {
        using SqlOption? option = new SqlOption(SqlSource.Platform);
        string Query = $"Select top 1 * from [dbo].[UserBusinessNotifications] where BusinessNotificationServerId= '{id}' and Deleted=0 and IsExecuted=0";
        using AdvData result = Application.Query.ExecSQL(user, runOption, option, Query);
        if (result.Read())
        {
            int serverId = int.Parse(result["BusinessNotificationUserId"].ToString() ?? "-1");
            return (result.Count > 0, serverId);
        }
        return (false, -1);
    }

    /// <summary>
    /// Reads the first live sync record. It returns HasData false with ID -1 when the query layer
    /// is not ready or no record exists, which sends the caller into a first-time sync.
    /// </summary>
    private static (bool HasData, int ID, string LastDate) GetSyncDate(AdvUser User, RunOption runOption)
    {
        if (Application.ReadyQuery(User, runOption))
        {
            string Query = "Select top 1 * from [Logs].[BusinessNotificationSyncDate] where Deleted=0";
            using SqlOption? option = new SqlOption(SqlSource.Platform);
            using AdvData result = Application.Query.ExecSQL(User, runOption, option, Query);
            if (result.Read())
            {
                int Id = int.Parse(result["SyncId"].ToString() ?? "-1");
                string sync = result["LastSyncDate"].ToString();
                return (result.Count > 0, Id, sync);
            }
        }
        return (false, -1, "");
    }
    #endregion
}
