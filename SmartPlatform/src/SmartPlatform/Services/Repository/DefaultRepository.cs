/*
 * Wraps calls to a remote repository web service rooted at PlatformDefault.WebSiteApp.
 * BaseRepository is a generic JSON caller: it unwraps the reply's Result and turns a Status other
 * than ok into InProcess. RepositoryBusiness builds one request per endpoint, mostly keyed by
 * BusinessGuid. Get, GetPlatform, GetApplication and GetPrograms turn a successful reply into info
 * objects; all but Get also require a Status of OK. They catch exceptions and report failures
 * through an out ActionMessage. The Check and Sync methods compare those server copies with local
 * state and list differing fields as Syncs, and Check caches each list in the static SyncResult.
 * SendStatus, GetEmergencyTaskFromServer and GetNotification push status, run server-listed tasks
 * and pull notifications, reporting through SqlResult codes.
 */
using System;
using System.Collections.Generic;
#region UsingList
#endregion
namespace SmartPlatform.Services.Repository;
#region Web Service Start
public static class BaseRepository
{
    #region BaseUrl

    /// <summary>
    /// Built by plain concatenation, not UltraUrl.Combine, so the Action passed to
    /// GetInformWebService is appended exactly as given.
    /// </summary>
    static readonly string BaseUrl = PlatformDefault.WebSiteApp + "/Services/Repository/";

    #endregion

    #region GetInformWebService
    /// <summary>
    /// Runs a JSON call against BaseUrl + Action, passing Action as the action name and Parameters
    /// as the body. It then normalizes a successful reply in place, so the returned object may
    /// differ from the raw reply in both Result and ResultType. Non-success results pass through
    /// untouched.
    /// </summary>
    public static WebServiceResult GetInformWebService(AdvUser User, RunOption RunOption, JsonList BaseDetail, string Action, string Parameters)
    {
        WebService webService = new(WebServiceType.JSON, BaseUrl + Action, Action, Parameters);
        WebServiceResult result = webService.Run(User, RunOption, BaseDetail);
        if (result.ResultType == ResultType.Success)
        {
            // Unwraps a nested Result object so callers and the status check below read its inner
            // items directly.
            if (result.Result["Result"] != null && result.Result["Result"].Items != null)
            {
                result.Result = result.Result["Result"].Items;
            }
            // This runs after the unwrap, so Status is read from the inner items when a nested
            // Result existed. The comparison ignores case, so "OK" and "ok" both count as success.
            // Example: a Result holding Status "Error" and Message "x" ends as InProcess with Note
            // "x". A reply with no Status keeps Success.
            if (result.Result["Status"] != null && !string.Equals(result.Result["Status"].ToString(), "ok", StringComparison.OrdinalIgnoreCase))
            {
                result.ResultType = ResultType.InProcess;
                if (result.Result["Message"] != null)
                    result.Note = result.Result["Message"].ToString();
            }
        }
        return result;
    }
    #endregion
    #region DefaultDetail
    /// <summary>
    /// Builds request detail with the user's language name added first, then merges every
    /// BaseDetail item through AddReplace, in enumeration order.
    /// </summary>
    public static JsonList DefaultDetail(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        JsonList Result = new JsonArray();
        Result.Add("Language", User.Language.LanguageName);
        foreach (JsonItem item in BaseDetail)
            Result.AddReplace(item);
        return Result;

    }
    #endregion
}
#endregion
#region Repository Start
public static class RepositoryBusiness
{
    #region BaseUrl

    /// <summary>
    /// Public and mutable, so it can be reassigned at run time. Every RepositoryBusiness endpoint
    /// combines onto it; Get posts to it directly.
    /// </summary>
    public static string BaseUrl = UltraUrl.Combine(PlatformDefault.WebSiteApp, "/Services/Repository/Business/");

    #endregion

    #region Public Variable
    /// <summary>
    /// Only code in this assembly can set it. GetOption reads it to answer the "release" option.
    /// </summary>
    public static bool ReleaseCheck { get; internal set; }
    #endregion

    #region Function

    #region Information

    /// <summary>
    /// Asks the server for the business identified by BusinessCode. Unlike the sibling fetch
    /// methods, it does not inspect a Status field. Any Success result with a non-null Result
    /// becomes a BusinessInfo. On every other path it returns null and explains why through
    /// Message. Exceptions are caught and reported as InProcess without logging.
    /// </summary>
    public static BusinessInfo Get(AdvUser User, RunOption RunOption, string BusinessCode, out ActionMessage Message)
    {
        try
        {
            using var jValue = new JsonObject();
            jValue.Add("BusinessGuid", BusinessCode);
            WebService webService = new(WebServiceType.JSON, BaseUrl, "", DetailCompiler.SaveToJson(jValue))
            {
                IsCompile = false,
                ResultTag = "Result"
            };

            using WebServiceResult result = webService.Run(User, RunOption, new JsonObject());
            if (result != null)
            {
                if (result.ResultType == ResultType.Success && result.Result != null)
                {
                    Message = new ActionMessage(ResultType.Success, Messages.Success);
                    return new BusinessInfo(result.Result);
                }
                // A reply that exists but did not succeed is turned into a message built from the
                // result itself, so its own type and note reach the caller.
                Message = new ActionMessage(result);
                return null;
            }
            else
            {
                Message = new ActionMessage(ResultType.InProcess, Messages.ErrorInProcess, "Result is Null");
                return null;
            }
        }
        catch (Exception ex)
        {
            Message = new ActionMessage(ResultType.InProcess, Messages.ErrorInProcess, ex.Message);
            return null;
        }
    }

    /// <summary>
    /// Sends BusinessGuid and the local Platform.PlatformCode. It builds a PlatformInfo only when
    /// the call succeeds and Status equals OK, ignoring case. A non-OK reply forwards the server's
    /// Message, or "Result is Null" when there is none. Exceptions are logged through
    /// Application.Savelog before being returned as InProcess.
    /// </summary>
    public static PlatformInfo GetPlatform(AdvUser User, RunOption RunOption, string BusinessCode, out ActionMessage Message)
    {
        try
        {
            using var jValue = new JsonArray();
            jValue.Add("BusinessGuid", BusinessCode);
            jValue.Add("PlatformCode", Platform.PlatformCode);
            WebService webService = new(WebServiceType.JSON, UltraUrl.Combine(BaseUrl, "/platform/"), "", DetailCompiler.SaveToJson(jValue))
            {
                IsCompile = false,
                ResultTag = "Result"
            };
            var result = webService.Run(User, RunOption, new JsonObject());
            if (result.ResultType == ResultType.Success)
            {
                if (result.Result["Status"] != null && string.Equals(result.Result["Status"].ToString(), "OK", StringComparison.OrdinalIgnoreCase))
                {
                    Message = new ActionMessage(ResultType.Success, Messages.Success);
                    return new PlatformInfo(result.Result);
                }
                if (result.Result["Message"] != null)
                {
                    Message = new ActionMessage(ResultType.InProcess, Messages.ErrorInProcess, result.Result["Message"].ToString());
                }
                else
                {
                    Message = new ActionMessage(ResultType.InProcess, Messages.ErrorInProcess, "Result is Null");
                }
                return null;
            }
            Message = new ActionMessage(ResultType.InProcess, Messages.ErrorInProcess, "Result is Null");
            return null;
        }
        catch (Exception ex)
        {
            Application.Savelog(User, RunOption, LogType.Error, ResultType.InternalServerError, "Error In Run Web Service ", "Error in Apps", ex.Message);
            Message = new ActionMessage(ResultType.InProcess, Messages.ErrorInProcess, ex.Message);
            return null;
        }
    }

    /// <summary>
    /// Same flow as GetPlatform against the Application endpoint, sending only BusinessGuid. It
    /// also returns null with "Result is Null" when the run returns no result at all.
    /// </summary>
    public static ApplicationInfo GetApplication(AdvUser User, RunOption RunOption, string BusinessCode, out ActionMessage Message)
    {
        try
        {
            using var jValue = new JsonArray();
            jValue.Add("BusinessGuid", BusinessCode);
            WebService webService = new(WebServiceType.JSON, UltraUrl.Combine(BaseUrl, "/Application/"), "", DetailCompiler.SaveToJson(jValue))
            {
                IsCompile = false,
                ResultTag = "Result"
            };
            var result = webService.Run(User, RunOption, new JsonObject());
            if (result != null && result.ResultType == ResultType.Success)
            {
                if (result.Result["Status"] != null && string.Equals(result.Result["Status"].ToString(), "OK", StringComparison.OrdinalIgnoreCase))
                {
                    Message = new ActionMessage(ResultType.Success, Messages.Success);
                    return new ApplicationInfo(result.Result);
                }
                if (result.Result["Message"] != null)
                {
                    Message = new ActionMessage(ResultType.InProcess, Messages.ErrorInProcess, result.Result["Message"].ToString());
                }
                else
                {
                    Message = new ActionMessage(ResultType.InProcess, Messages.ErrorInProcess, "Result is Null");
                }
                return null;
            }
            Message = new ActionMessage(ResultType.InProcess, Messages.ErrorInProcess, "Result is Null");
            return null;
        }
        catch (Exception ex)
        {
            Application.Savelog(User, RunOption, LogType.Error, ResultType.InternalServerError, "Error In Run Web Service ", "Error in Apps", ex.Message);
            Message = new ActionMessage(ResultType.InProcess, Messages.ErrorInProcess, ex.Message);
            return null;
        }
    }

    /// <summary>
    /// Same request shape as GetApplication against the Programs endpoint. When Status is OK, each
    /// element of the reply's Programs list becomes one ProgramInfo built from that element's
    /// items. An OK reply without a Programs entry still returns null with "Result is Null". An
    /// empty Programs list returns an empty collection with Success.
    /// </summary>
    public static Programs GetPrograms(AdvUser User, RunOption RunOption, string BusinessCode, out ActionMessage Message)
    {
        try
        {
            using var jValue = new JsonArray();
            jValue.Add("BusinessGuid", BusinessCode);
            WebService webService = new(WebServiceType.JSON, UltraUrl.Combine(BaseUrl, "/Programs/"), "", DetailCompiler.SaveToJson(jValue))
            {
                IsCompile = false,
                ResultTag = "Result"
            };
            var result = webService.Run(User, RunOption, new JsonObject());
            if (result.ResultType == ResultType.Success)
            {
                if (result.Result["Status"] != null && string.Equals(result.Result["Status"].ToString(), "OK", StringComparison.OrdinalIgnoreCase))
                {
                    Programs programs = new Programs();
                    if (result.Result["Programs"] != null)
                    {
                        foreach (var item in result.Result["Programs"].Items)
                        {
                            programs.Add(new ProgramInfo(item.Items));
                        }
                        Message = new ActionMessage(ResultType.Success, Messages.Success);
                        return programs;
                    }
                    Message = new ActionMessage(ResultType.InProcess, Messages.ErrorInProcess, "Result is Null");
                    return null;
                }

                if (result.Result["Message"] != null)
                {
                    Message = new ActionMessage(ResultType.InProcess, Messages.ErrorInProcess, result.Result["Message"].ToString());
                }
                else
                {
                    Message = new ActionMessage(ResultType.InProcess, Messages.ErrorInProcess, "Result is Null");
                }
                return null;
            }
            Message = new ActionMessage(ResultType.InProcess, Messages.ErrorInProcess, "Result is Null");
            return null;
        }
        catch (Exception ex)
        {
            Application.Savelog(User, RunOption, LogType.Error, ResultType.InternalServerError, "Error In Run Web Service ", "Error in Apps", ex.Message);
            Message = new ActionMessage(ResultType.InProcess, Messages.ErrorInProcess, ex.Message);
            return null;
        }
    }
    #endregion

    #region Plugin

    /// <summary>
    /// Goes through BaseRepository, so a non-ok Status has already been mapped to InProcess there.
    /// BaseDetail serves both as the run detail and, serialized, as the request body. On exception
    /// it logs and returns null rather than a failed result, so callers must check for null.
    /// </summary>
    public static WebServiceResult Plugin(AdvUser User, RunOption RunOption, JsonList BaseDetail)
    {
        try
        {
            WebServiceResult result = BaseRepository.GetInformWebService(User, RunOption, BaseDetail, "/business/Plugin/", DetailCompiler.SaveToJson(BaseDetail));
            if (result.ResultType == ResultType.Success && result.Result["Plugins"] != null)
            {
                // Narrows the result to the Plugins list only on success, so callers receive the
                // list items rather than the whole reply.
                result.Result = result.Result["Plugins"].Items;
            }
            return result;
        }
        catch (Exception ex)
        {
            Application.Savelog(User, RunOption, LogType.Error, ResultType.InternalServerError, "Error In Run Web Service ", "Error in Apps", ex.Message);
            return null;
        }
    }

    #endregion

    #region GetOption

    /// <summary>
    /// Answers option queries locally without calling the server. "release", in any letter case,
    /// returns ReleaseCheck as "True" or "False". Any other action returns InProcess carrying the
    /// action name.
    /// </summary>
    public static FunctionResult GetOption(AdvUser User, RunOption RunOption, string Action, JsonList ActionList, AdvDataRow DataRow, JsonList BaseDetail)
    {
        if (Action.Contains('.'))
            _ = Action[..Action.IndexOf('.')];

        if (Action.ToLower() == "release")
            return new FunctionResult(ReleaseCheck.ToString());

        return new FunctionResult(ResultType.InProcess, Action);
    }

    #endregion
    #endregion

    #region SyncResult
    /// <summary>
    /// Process-wide cache filled by Check, keyed "Release", "Platform", "Application" and
    /// "Programs". It is shared by all users and businesses that call Check.
    /// </summary>
    public static SyncResult SyncResult = [];
    #endregion

    #region ServerInfo
    public static ApplicationInfo ServerAppInfo = new();
    #endregion

    #region CheckRelease

    /// <summary>
    /// Compares the server's business record with the user's current business and lists each field
    /// named in the comparison's Modifies as a Change with status NotEqual. If the fetch fails, the
    /// result is an empty list marked InProcess, and the fetch's message is discarded. The fetched
    /// object is disposed when the method returns.
    /// </summary>
    public static Syncs CheckRelease(AdvUser User, RunOption RunOption, string BusinessCode)
    {
        Syncs Result = [];
        using var serverInfo = Get(User, RunOption, BusinessCode, out var Message);
        if (serverInfo == null)
        {
            Result.ResultType = ResultType.InProcess;
            return Result;
        }
        foreach (var ser in serverInfo.Equals(User.Business(RunOption)).Modifies)
        {
            Result.Add(new(ser.FieldName, SyncType.Change, SyncStatus.NotEqual));
        }
        return Result;
    }
    #endregion
    #region SyncPlatform
    /// <summary>
    /// Same comparison as CheckRelease, between the server's platform record and
    /// Platform.Information().
    /// </summary>
    public static Syncs SyncPlatform(AdvUser User, RunOption RunOption, string BusinessCode)
    {
        Syncs Result = [];
        using var serverInfo = GetPlatform(User, RunOption, BusinessCode, out var Message);
        if (serverInfo == null)
        {
            Result.ResultType = ResultType.InProcess;
            return Result;
        }
        foreach (var ser in serverInfo.Equals(Platform.Information()).Modifies)
        {
            Result.Add(new(ser.FieldName, SyncType.Change, SyncStatus.NotEqual));
        }
        return Result;
    }
    #endregion
    #region SyncApplication
    /// <summary>
    /// Same comparison as CheckRelease, between the server's application record and
    /// Application.ApplicationInfo.
    /// </summary>
    public static Syncs SyncApplication(AdvUser User, RunOption RunOption, string BusinessCode)
    {
        Syncs Result = [];
        using var serverInfo = GetApplication(User, RunOption, BusinessCode, out var Message);
        if (serverInfo == null)
        {
            Result.ResultType = ResultType.InProcess;
            return Result;
        }
        foreach (var ser in serverInfo.Equals(Application.ApplicationInfo).Modifies)
        {
            Result.Add(new(ser.FieldName, SyncType.Change, SyncStatus.NotEqual));
        }
        return Result;
    }
    #endregion
    #region SendStatus
    /// <summary>
    /// Reports the current business's usage counters and logs, plus RAM, disk and internal IP data
    /// from Systemic, to the Status/Save endpoint. A reply whose Message is ok yields Successfull
    /// with the returned BusinessStatusId. Any other Message yields InProcess with that id. A
    /// missing Message or a failed call yields ServerError, and an exception yields ServerError30
    /// carrying its text.
    /// </summary>
    public static SqlResult SendStatus(AdvUser User, RunOption RunOption, BusinessStatus Status)
    {
        try
        {
            using var jValue = new JsonObject();
            var Business = User.Business(RunOption);
            jValue.Add("BusinessGuid", Business.BusinessCode);
            jValue.Add("BusinessId", Business.BusinessId.ToString());
            jValue.Add("BusinessFiles", Status.BusinessFiles);
            jValue.Add("ObjectCount", Status.ObjectCount);
            jValue.Add("UserCount", Status.UserCount);
            jValue.Add("ProgramLog", Status.ProgramLog);
            jValue.Add("ServiceLog", Status.ServiceLog);
            jValue.Add("TaskLog", Status.TaskLog);
            jValue.Add("UserLog", Status.UserLog);
            jValue.Add("ObjectLog", Status.ObjectLog);
            jValue.Add("UserSession", Status.UserSession);
            jValue.Add("WebLogs", Status.WebLogs);
            jValue.Add("RamInfo", Systemic.GetRamInfo());
            jValue.Add("DiskInfo", Systemic.GetDiskInfo());
            jValue.Add("IpInfo", Systemic.GetInternalIp());

            // Send Status Server
            using WebService webService = new(WebServiceType.JSON, UltraUrl.Combine(BaseUrl, "/Status/Save/"), "", DetailCompiler.SaveToJson(jValue))
            {
                IsCompile = false,
                ResultTag = "Result"
            };
            WebServiceResult Wsr = webService.Run(User, RunOption, new JsonObject());
            if (Wsr != null && Wsr.ResultType == ResultType.Success && Wsr.Result["Message"] != null)
            {
                if (string.Equals(Wsr.Result.Get("Message"), "ok", StringComparison.OrdinalIgnoreCase))
                {
                    return new SqlResult(ResultType.Successfull, Wsr.Result.Get("BusinessStatusId").ToString());
                }
                else
                {
                    return new SqlResult(ResultType.InProcess, Wsr.Result.Get("BusinessStatusId").ToString(), "Error in Saving on WebService");
                }
            }
            return new SqlResult(ResultType.ServerError, "InternalServer Error");
        }
        catch (Exception ex)
        {
            return new SqlResult(ResultType.ServerError30, ex.Message);
        }
    }
    #endregion

    #region GetEmergencyTaskFromServer
    /// <summary>
    /// Fetches the emergency task list for the business and runs each listed task in order. The
    /// method returns Successfull once the loop finishes, whatever the individual tasks did. An
    /// exception from any fetch or run ends the loop early and returns ServerError30. Replies whose
    /// Message is missing or not ok return InProcess with distinct texts.
    /// </summary>
    public static SqlResult GetEmergencyTaskFromServer(AdvUser user, RunOption runOption, Business Business)
    {
        try
        {
            using var jValue = new JsonObject();
            // BusinessId is sent typed as Int64 rather than as a string.
            jValue.Add("BusinessId", Business.BusinessId, FieldType.Int64);
            WebService webService = new(WebServiceType.JSON, UltraUrl.Combine(BaseUrl, "/EmergencyTask/List/"), "", DetailCompiler.SaveToJson(jValue))
            {
                IsCompile = false,
                ResultTag = "Result"
            };
            WebServiceResult Wsr = webService.Run(user, runOption, new JsonObject());
            if (Wsr != null && Wsr.ResultType == ResultType.Success)
            {
                if (Wsr.Result["Message"] != null)
                {
                    if (string.Equals(Wsr.Result.Get("Message"), "ok", StringComparison.OrdinalIgnoreCase))
                    {
                        foreach (var item in Wsr.Result["Tasks"].Items)
                        {
                            // Entries without a TaskCode are skipped silently.
                            var TaskCode = item.Items["TaskCode"]?.ToString() ?? "";
                            if (!string.IsNullOrEmpty(TaskCode))
                            {
                                var itask = global::Repository.GetTask(user, runOption, Business, TaskCode, out var _);
                                // Tasks with TaskValue "-1", or whose code reads "error" after
                                // trimming and lowering, are not run. For example, a code of "
                                // Error " is skipped.
                                if (itask.TaskValue != "-1" && itask.TaskCode.Trim().ToLower() != "error")
                                {
                                    PlatformUpdate.RunTask(user, runOption, itask);
                                }
                            }
                        }
                        return new SqlResult(ResultType.Successfull, "");
                    }
                    return new SqlResult(ResultType.InProcess, "WebService Result is not Ok");
                }
                return new SqlResult(ResultType.InProcess, "WebService Result is Null");
            }
            return new SqlResult(ResultType.InProcess, "WebService Result is not Success");
        }
        catch (Exception ex)
        {
            return new SqlResult(ResultType.ServerError30, ex.Message);
        }
    }
    #endregion

    #region GetNotification
    /// <summary>
    /// Pulls public notifications. With an empty or null syncDate the request has no body;
    /// otherwise it sends the date as SyncDate. Both paths accept the reply only when its Message
    /// is ok and then return the raw result with Successfull "Ok". Otherwise the first element is
    /// null.
    /// </summary>
    public static (WebServiceResult, SqlResult) GetNotification(AdvUser user, RunOption runOption, string syncDate)
    {
        try
        {
            if (string.IsNullOrEmpty(syncDate))
            {
                WebService webService = new(WebServiceType.JSON, UltraUrl.Combine(BaseUrl, "/BusinessPublicNotifications/"), "", "")
                {
                    IsCompile = false,
                    ResultTag = "Result"
                };
                WebServiceResult wsResult = webService.Run(user, runOption, new JsonObject());
                if (wsResult != null && wsResult.ResultType == ResultType.Success)
                {
                    if (wsResult.Result["Message"] != null)
                    {
                        if (string.Equals(wsResult.Result.Get("Message"), "ok", StringComparison.OrdinalIgnoreCase))
                        {
                            return (wsResult, new SqlResult(ResultType.Successfull, "Ok"));
                        }
                        return (null, new SqlResult(ResultType.InProcess, "WebService Result is not Ok"));
                    }
                    return (null, new SqlResult(ResultType.InProcess, "WebService Result is Null"));
                }
                return (null, new SqlResult(ResultType.InProcess, "WebService Result is not Success"));
            }
            using var jValue = new JsonObject();
            jValue.Add("SyncDate", syncDate);
            WebService webService2 = new(WebServiceType.JSON, UltraUrl.Combine(BaseUrl, "/BusinessPublicNotifications/"), "", DetailCompiler.SaveToJson(jValue))
            {
                IsCompile = false,
                ResultTag = "Result"
            };
            WebServiceResult wsResult2 = webService2.Run(user, runOption, new JsonObject());
            if (wsResult2 != null && wsResult2.ResultType == ResultType.Success)
            {
                if (wsResult2.Result["Message"] != null)
                {
                    if (string.Equals(wsResult2.Result.Get("Message"), "ok", StringComparison.OrdinalIgnoreCase))
                    {
                        return (wsResult2, new SqlResult(ResultType.Successfull, "Ok"));
                    }
                    return (null, new SqlResult(ResultType.InProcess, "WebService Result is not Ok"));
                }
                return (null, new SqlResult(ResultType.InProcess, "WebService Result is Null"));
            }
            return (null, new SqlResult(ResultType.InProcess, "WebService Result is not Success"));
        }
        catch (Exception)
        {
            // An exception is reported with the same text as a reply that was not ok, so the two
            // cases cannot be told apart from the result.
            return (null, new SqlResult(ResultType.InProcess, "WebService Result is not Ok"));

        }
    }
    #endregion


    #region CheckPrograms
    /// <summary>
    /// Same comparison as CheckRelease, between the server's program list and Application.Programs.
    /// </summary>
    public static Syncs CheckPrograms(AdvUser User, RunOption RunOption, string BusinessCode)
    {
        Syncs Result = [];
        using var serverInfo = GetPrograms(User, RunOption, BusinessCode, out var Message);
        if (serverInfo == null)
        {
            Result.ResultType = ResultType.InProcess;
            return Result;
        }
        foreach (var ser in serverInfo.Equals(Application.Programs).Modifies)
        {
            Result.Add(new(ser.FieldName, SyncType.Change, SyncStatus.NotEqual));
        }
        return Result;
    }
    #endregion
    #region  Check
    /// <summary>
    /// Runs each of the four comparisons only when its key is absent, so once an entry exists it is
    /// returned as stored, even for a different BusinessCode. A failed comparison is cached too, as
    /// an empty InProcess list. Returns the shared dictionary itself, not a copy.
    /// </summary>
    public static SyncResult Check(AdvUser User, RunOption RunOption, string BusinessCode)
    {
        if (!SyncResult.ContainsKey("Release"))
            SyncResult.Add("Release", CheckRelease(User, RunOption, BusinessCode));
        if (!SyncResult.ContainsKey("Platform"))
            SyncResult.Add("Platform", SyncPlatform(User, RunOption, BusinessCode));
        if (!SyncResult.ContainsKey("Application"))
            SyncResult.Add("Application", SyncApplication(User, RunOption, BusinessCode));
        if (!SyncResult.ContainsKey("Programs"))
            SyncResult.Add("Programs", CheckPrograms(User, RunOption, BusinessCode));
        return SyncResult;
    }
    #endregion
}
#endregion
