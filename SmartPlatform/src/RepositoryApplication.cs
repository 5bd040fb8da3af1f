/*
 * Talks to the repository service under BaseUrl to fetch and send application releases, data
 * models and objects, and compares or synchronizes the local application with what the server
 * holds. Each remote call builds a JSON request, runs a WebService with a result tag, and turns
 * the reply into platform objects or an action message. Check caches the release, database and
 * object comparisons in the static SyncResult. SyncData stores server-to-client differences in the
 * static Differences. SyncClientObject later applies one kind of those differences to local
 * tables, then sets RefreshClientData so the next SyncData reloads local settings first. This
 * static state is shared by all callers, so SyncData must run before SyncClientObject.
 */
using System;
using System.ComponentModel;
using System.Configuration;
using System.Data;
using System.Data.Odbc;
using System.Diagnostics;
using System.Drawing;
using System.IO.Compression;
using System.Linq;
using System.Management;
using System.Net.Mail;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Web;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Primitives;
using System.Net.Http;
using System.CodeDom.Compiler;


/// <summary>
/// All members are static, so the cached results and differences below are shared by every caller
/// in the process.
/// </summary>
public static class RepositoryApplication
{
    /// <summary>
    /// Built once when the type is first used, so a later change to PlatformDefault.WebSiteApp does
    /// not move these endpoints.
    /// </summary>
    public static string BaseUrl = UltraUrl.Combine(PlatformDefault.WebSiteApp, "/Services/Repository/Application/");
    /// <summary>
    /// Asks the server for one release of an application and builds an ApplicationInfo from it. It
    /// returns null when the call fails, the response is empty, or an exception is thrown, and
    /// Message always says why.
    /// </summary>
    public static ApplicationInfo GetRelease(AdvUser User,RunOption RunOption, string BusinessCode, string ApplicationCode, string ApplicationVersion, out ActionMessage Message)
    {
        // Any exception, including one while building the ApplicationInfo, becomes a null result
        // with the exception text in Message.
        try
        {
            // The request body holds only the application code and version, written as JSON with
            // double quotes.
            using (JsonObject InputParameters = new JsonObject())
            {
                InputParameters.Add("ApplicationCode", ApplicationCode);
                InputParameters.Add("ApplicationVersion", ApplicationVersion);

                // ResultTag Result makes the reply's Result node available as
                // webServiceResult.Result, which every check below reads.
                WebServiceResult webServiceResult = new WebService(
                    WebServiceType.JSON,
                    UltraUrl.Combine(BaseUrl, "/release/"),
                    "", 
                    DetailCompiler.SaveToJson(InputParameters,DataType.Json, '"')
                )
                {
                    IsCompile = false,
                    ResultTag = "Result"
                }.Run(User, RunOption, new JsonObject());


                // A null service result is reported as Result is Null, the same text used for a
                // missing release.
                if (webServiceResult != null)
                {
                    // A call that did not succeed reaches the caller through an ActionMessage
                    // built from the service result itself.
                    if (webServiceResult.ResultType == ResultType.Success)
                    {
                        // A Status of "ok" is compared without regard to case. Any other status
                        // falls through to the message branches below.
                        if (string.Equals(webServiceResult.Result.Get("Status"), "ok", StringComparison.OrdinalIgnoreCase))
                        {
                            // A Status of ok without a ReleaseJson node that holds items is also
                            // reported as a null result.
                            if (webServiceResult.Result["ReleaseJson"]!= null && webServiceResult.Result["ReleaseJson"].Items != null)
                            {
                                // Result is replaced by the nested ReleaseJson items. From here
                                // on, keys such as "Application" are read from the release itself,
                                // not from the response wrapper.
                                webServiceResult.Result = webServiceResult.Result["ReleaseJson"].Items;

                                // Without an Application node the release cannot be built, so this
                                // also counts as a null result.
                                if (webServiceResult.Result["Application"] != null )
                                {
                                    ApplicationInfo Result = new ApplicationInfo(webServiceResult.Result["Application"].Items);
                                    // The whole release tree is passed to Load, not just the
                                    // Application node, so the related lists are filled as well.
                                    Result.Load(User, RunOption, webServiceResult.Result);
                                    Message = new ActionMessage(ResultType.Success, Messages.Success);
                                    return Result;
                                }
                                else
                                {
                                    Message = new ActionMessage(ResultType.Fail, Messages.ErrorObjectIsNull, "Result is Null");
                                    return null;
                                }
                            }
                            else
                            {
                                Message = new ActionMessage(ResultType.Fail, Messages.ErrorObjectIsNull, "Result is Null");
                                return null;
                            }



                        }
                        else if(!webServiceResult.Result.IsNullOrEmpty("Message"))
                        {
                            // A Message from the server is passed on as compile-error text.
                            // Without one, the reply is treated as a parse error.
                            Message = new ActionMessage(ResultType.Fail, Messages.ErrorInCompile,webServiceResult.Result.Get("Message"));
                        }
                        else
                        {
                            Message = new ActionMessage(ResultType.Fail, Messages.ErrorInParser);
                        }

                        // When the status is not ok, this returns null together with a Fail
                        // message.
                        return null;
                    }
                    else
                    {
                        Message = new ActionMessage(webServiceResult);
                        return null;
                    }
                }
                else
                {
                    Message = new ActionMessage(ResultType.Fail, Messages.ErrorObjectIsNull, "Result is Null");
                    return null;
                }

            }
        }
        catch (Exception ex)
        {
            // The exception is caught here so the out Message is assigned on every path.
            Message = new ActionMessage(ResultType.Fail,Messages.ErrorInProcess,ex.Message);
            return null;
        }
    }
    /// <summary>
    /// Sends the local application info to the server. Any exception becomes a Fail result carrying
    /// the exception text instead of being thrown.
    /// </summary>
    public static WebServiceResult SendApplication(AdvUser User,RunOption RunOption)
    {
        // Any exception from building or sending the payload is caught below.
        try
        {
            using (Json InputParameters = new Json())
            {
                InputParameters.Add("ApplicationCode", Application.ApplicationCode);
                InputParameters.Add("ApplicationVersion", Application.ApplicationVersion.ToString());
                JsonItem ApplicationJson = InputParameters.Add("ApplicationJson", "");
                // Marked as Json so the nested items are written as a JSON object rather than as
                // an empty string value.
                ApplicationJson.Type = DataType.Json;
                // The whole local ApplicationInfo goes under ApplicationJson as nested JSON items,
                // beside the code and version.
                ApplicationJson.Items = Application.ApplicationInfo.ToJson().ToArray();

                // Run receives null rather than an empty JsonObject. The raw WebServiceResult is
                // returned without checking its status, so callers inspect ResultType and Result
                // themselves.
                WebServiceResult Result = new WebService(WebServiceType.JSON, UltraUrl.Combine(BaseUrl , "/send/"), "", InputParameters.ToString())
                {
                    IsCompile = false,
                    ResultTag = "Result"
                }.Run(User, RunOption, null);


                return Result;

            }
        }
        catch (Exception ex)
        {
            return new WebServiceResult(ResultType.Fail, null, ex.Message);

        }


    }
     
    /// <summary>
    /// Uploads one data model with its script and a hash of it. Success is only a Message of "OK",
    /// compared without regard to case. Anything else is returned as Fail with the server message.
    /// </summary>
    public static ActionResult SendModel(AdvUser User,RunOption RunOption, ProgramModel Model)
    {
        // Nothing in this method catches exceptions, so a failing serialization or Run reaches the
        // caller.
        using (Json InputParameters = new Json())
        {
            InputParameters.Add("ApplicationCode", Application.ApplicationCode);
            InputParameters.Add("ApplicationVersion", Application.ApplicationVersion.ToString());
            InputParameters.Add("ModelCode",Model.ModelCode);
            InputParameters.Add("ModelType",(int)Model.ModelType);
            InputParameters.Add("ModelSchema", Model.ModelSchema);
            InputParameters.Add("ModelName", Model.ModelName);
            // The model is serialized once, and the same JSON feeds both the hash and the
            // ModelScript items, so the hash matches the script that is sent.
            Json TableJson = Model.SaveToJson();
            // MD5 of the serialized model JSON. SyncDataBase hashes local models the same way, so
            // the two sides produce equal hashes only if the serialization stays identical.
            InputParameters.Add("ModelHash", Code.Md5 (TableJson.ToString()));
            JsonItem ModelScript = InputParameters.Add("ModelScript", "");
            ModelScript.Items = TableJson.ToArray();
            ModelScript.Type = DataType.Json;

            // The WebService and its result are disposed by these using blocks once the reply has
            // been read.
            using (WebService webservice = new WebService(WebServiceType.JSON, UltraUrl.Combine(BaseUrl, "/database/Send/"), "", InputParameters.ToString()))
            {
                webservice.IsCompile = false;
                webservice.ResultTag = "Result";
                using (WebServiceResult webServiceResult = webservice.Run(User, RunOption, null))
                {
                    if (webServiceResult != null)
                    {
                        if (webServiceResult.ResultType == ResultType.Success && webServiceResult.Result != null)
                        {
                            // On success, the ActionResult text is the result type name. Any other
                            // Message, or none, gives Fail with the server's message.
                            if (!webServiceResult.Result.IsNullOrEmpty("Message") && string.Equals(webServiceResult.Result["Message"].ToString(), "OK", StringComparison.OrdinalIgnoreCase))
                            {
                                return new ActionResult(webServiceResult.ResultType.ToString());
                            }
                            else
                            {
                                return new ActionResult(ResultType.Fail, webServiceResult.Result.Get("Message"));
                            }
                        }
                        else
                        {
                            // The call did not succeed, or returned no body. The service result
                            // type is passed through as both the type and the text.
                            return new ActionResult(webServiceResult.ResultType,webServiceResult.ResultType.ToString());
                        }
                    }
                    else
                    {
                        // A null service result gives Fail with a fixed text.
                        return new ActionResult(ResultType.Fail, "Error-WebService");
                    }
                }

            }


        }
    }

    /// <summary>
    /// Returns every server data model for the given application version. It returns null when the
    /// service returns nothing or an exception is thrown.
    /// </summary>
    public static ProgramModels GetDataModels(AdvUser User,RunOption RunOption, string BusinessCode, string ApplicationCode, string ApplicationVersion)
    {
        // Any exception yields null, just as a null service result does, so a null return does not
        // say which of the two happened.
        try
        {
            using (JsonObject InputParameters = new JsonObject())
            {
                InputParameters.Add("ApplicationCode", ApplicationCode);
                InputParameters.Add("ApplicationVersion", ApplicationVersion);

                using (WebService webservice = new WebService(
                    WebServiceType.JSON, 
                    UltraUrl.Combine(BaseUrl, "/database/list/"), 
                    "", 
                    DetailCompiler.SaveToJson(InputParameters,DataType.Json,'"')
                ))
                {
                    webservice.IsCompile = false;
                    // The tag points at the item list, so Result can be enumerated directly as one
                    // entry per model.
                    webservice.ResultTag = "Result.Items";
                    using (WebServiceResult webServiceResult = webservice.Run(User, RunOption, new JsonObject()))
                    {
                        // The result type is not checked. Any non-null result is enumerated.
                        if (webServiceResult != null)
                        {
                            ProgramModels models = new ProgramModels();
                            AdvDataRow Row = new AdvDataRow();
                            foreach (JsonItem dataRowItem in webServiceResult.Result)
                            {

                                // Each entry's nested items build one ProgramModel, so a reply
                                // with no entries gives an empty collection.
                                models.Add(new ProgramModel(dataRowItem.Items));

                            }
                            return models;
                        }
                        else
                        {
                            return null;
                        }
                    }

                }
            }
        }
        catch (Exception ex)
        {
            return null;
        }
    }
    /// <summary>
    /// Fetches one model by schema and name. It returns null unless the call succeeds with a
    /// Message of "Ok".
    /// </summary>
    public static ProgramModel GetDataModel(AdvUser User,RunOption RunOption, string BusinessCode, string ApplicationCode, string ApplicationVersion,string ModelSchema,string ModelName)
    {
        // A failed call, a Message other than Ok, or an exception all yield null.
        try
        {
            using (JsonObject InputParameters = new JsonObject())
            {
                InputParameters.Add("ApplicationCode", ApplicationCode);
                InputParameters.Add("ApplicationVersion", ApplicationVersion);
                InputParameters.Add("ModelSchema", ModelSchema);
                InputParameters.Add("ModelName", ModelName);

                WebServiceResult webServiceResult = new WebService(
                    WebServiceType.JSON, 
                    UltraUrl.Combine(BaseUrl , "/database/detail/"),
                    "", 
                    DetailCompiler.SaveToJson(InputParameters,DataType.Json,'"')
                )
                {
                    IsCompile = false,
                    ResultTag = "Result"
                }.Run(User, RunOption, new JsonObject());

                if (webServiceResult != null)
                {
                    if (webServiceResult.ResultType == ResultType.Success)
                    {
                        // Ok is compared without regard to case.
                        if (string.Equals(webServiceResult.Result.Get("Message"), "Ok", StringComparison.OrdinalIgnoreCase))
                        {
                            // If a ModelScript is present, it is parsed as text and the model is
                            // built from it. Otherwise the model is built from the response fields
                            // themselves.
                            if (!webServiceResult.Result.IsNull("ModelScript"))
                            {
                                // The script text is parsed with the number format of this user
                                // and run, and the model is built from the parsed list.
                                using (JsonList TableJson = JsonParser.Parser(webServiceResult.Result["ModelScript"].ToString(), User.NumberFormat(RunOption), out ActionMessage Message))
                                {
                                    return new ProgramModel(TableJson);
                                }
                            } 
                            // Reached when ModelScript is null. The response fields themselves
                            // then describe the model.
                            return new ProgramModel(webServiceResult.Result);
                        }

                    return null;
                    }
                    else
                    {
                        return null;
                    }
                }
                else
                {
                    return null;
                }

            }
        }
        catch (Exception ex)
        {
            return null;
        }
    }

    /// <summary>
    /// Fetches one page of server objects. The page size is the business MaxRowCount, and
    /// ObjectCount carries the total on the server.
    /// </summary>
    public static ObjectSyncs GetObjects(AdvUser User,RunOption RunOption, string BusinessCode, string ApplicationCode, string ApplicationVersion, int PageIndex)
    {
        // Nothing here catches exceptions, so network or parsing errors reach the caller.
        using (JsonObject InputParameters = new JsonObject())
        {
            InputParameters.Add("ApplicationCode", ApplicationCode);
            InputParameters.Add("ApplicationVersion", ApplicationVersion);
            // The business's MaxRowCount is sent as PagingCount, and PageIndex picks the page.
            InputParameters.Add("PagingCount", User.Business(RunOption).MaxRowCount);
            InputParameters.Add("PageIndex", PageIndex);
            WebServiceResult webServiceResult = new WebService(
                WebServiceType.JSON,
                UltraUrl.Combine(BaseUrl,"/Object/list/"), 
                "",
                DetailCompiler.SaveToJson(InputParameters,DataType.Json,'"')
            )
            {
                IsCompile = false,
                ResultTag = "Result"
            }.Run(User, RunOption, InputParameters);

            // The result type is not checked, only that a Result is present.
            if (webServiceResult != null && webServiceResult.Result != null)
            {
                ObjectSyncs objects = new ObjectSyncs();
                // ObjectCount keeps its default when the field is missing or not an integer.
                if (!webServiceResult.Result.IsNullOrEmpty("ObjectCount") && int.TryParse(webServiceResult.Result["ObjectCount"].ToString(), out int result))
                {
                    objects.ObjectCount = result;
                }
                // A response without Items gives an empty list, not null.
                if (webServiceResult.Result["Items"] != null && webServiceResult.Result["Items"].Items != null)
                {
                    foreach (JsonItem dataRowItem  in webServiceResult.Result["Items"].Items)
                    {
                        // Each item becomes an ObjectSync built with the user and run options.
                        objects.Add(new ObjectSync(User, RunOption,dataRowItem.Items));
                    }
                }


                return objects;
            }
            else
            {
                return null;
            }

        }
    }
    /// <summary>
    /// Loads one object from the server. ObjectJson may arrive either as nested items or as a JSON
    /// string that has to be parsed first.
    /// </summary>
    public static AdvObject GetObject(AdvUser User, RunOption RunOption, string BusinessCode, string ApplicationCode, string ApplicationVersion , string ObjectCode,out ActionMessage Message)
    {
        // Every path assigns Message, including the exception path below.
        try
        {
            using (JsonObject InputParameters = new JsonObject())
            {
                InputParameters.Add("ApplicationCode", ApplicationCode);
                InputParameters.Add("ApplicationVersion", ApplicationVersion);
                InputParameters.Add("ObjectCode", ObjectCode );

                WebServiceResult webServiceResult = new WebService(
                    WebServiceType.JSON, 
                    UltraUrl.Combine(BaseUrl, "/Object/detail/"),
                    "", 
                    DetailCompiler.SaveToJson(InputParameters,DataType.Json,'"' )
                )
                {
                    IsCompile = false,
                    ResultTag = "Result"
                }.Run(User, RunOption, new JsonObject());

                // A failed call and a null result share the Result is null message.
                if (webServiceResult != null && webServiceResult.ResultType == ResultType.Success)
                {
                    JsonItem? ObjectJson = webServiceResult.Result["ObjectJson"];
                    if (ObjectJson != null)
                    {

                        // Nested items are used as they are. An empty or flat value is treated as
                        // text and parsed.
                        if (ObjectJson.Items != null && ObjectJson.Items.Count>0)
                        {
                            return ObjectHandler.LoadFromJson(User, RunOption, ObjectJson.Items, out Message);
                        }
                        else
                        {
                            // The parser assigns Message first, and a successful parse then lets
                            // LoadFromJson replace it with its own message.
                            using (Json? jsonList = JsonParser.ParserJson(ObjectJson.ToString(), User.NumberFormat(RunOption), out Message))
                            {
                                if (jsonList != null)
                                {
                                    return ObjectHandler.LoadFromJson(User, RunOption, jsonList.Items, out Message);

                                }
                                Message = new ActionMessage(ResultType.Fail, Messages.ErrorInProcess, "Can not Find Json");
                                return null;
                            }
                           
                        }

                    }
                    // Reached when the reply has no ObjectJson node.
                    Message = new ActionMessage(ResultType.Fail, Messages.ErrorFindParameter, "Can not Find Json");
                    return null;
                }
                Message = new ActionMessage(ResultType.Fail, Messages.ErrorInProcess, "Result is null");
                return null;
            }
        }
        catch (Exception ex)
        {
            Message = new ActionMessage(ResultType.Fail, Messages.ErrorInProcess, ex.Message);
            return null;
        }
    }
    /// <summary>
    /// Serializes the object and sends it with its hash. If the freshly computed hash differs from
    /// Object.ObjectHash, it returns "Update Hash" and sends nothing.
    /// </summary>
    public static ActionResult SendObject(AdvUser User, RunOption RunOption, string BusinessCode, string ApplicationCode, string ApplicationVersion, AdvObject Object)
    {

        // If the object cannot be serialized, the error page result for the serializer's message
        // is returned and the server is not contacted.
        Json? json = ObjectHandler.SaveToJson(User, RunOption, Object, out ActionMessage message);

        if (json == null)
        {
            return UltraPage.ShowError(User, RunOption, message);
        }

        // MD5 of the object's JSON. Any change to the object changes this value.
        string hash = Code.Md5(json.SaveToJson(DataType.Json));

        // Only an object whose stored ObjectHash equals the hash of its current JSON is uploaded.
        // Example: after an edit that leaves ObjectHash at its earlier value, the two hashes
        // differ and nothing is sent.
        if (hash != Object.ObjectHash)
        {
            return new ActionResult("Update Hash");
        }

        // The serialized object is sent under ObjectJson, marked as JSON, beside its codes, name
        // and the fresh hash.
        using (Json? jsonList = new Json())
        {
            jsonList.Add("ApplicationCode",ApplicationCode);
            jsonList.Add("ApplicationVersion",ApplicationVersion);
            jsonList.Add("ObjectCode", Object.ObjectCode);
            jsonList.Add("ObjectName", Object.ObjectName);
            jsonList.Add("ObjectHash", hash);
            JsonItem ObjectJson = jsonList.Add("ObjectJson","");
            ObjectJson.Items = json.ToArray();
            ObjectJson.Type = DataType.Json;

            WebServiceResult webServiceResult = new WebService(
                WebServiceType.JSON, 
                UltraUrl.Combine(BaseUrl, "/Object/Send/"),
                "", 
                jsonList.SaveToJson(DataType.Json)
            )
            {
                IsCompile = false,
                ResultTag = "Result"
            }.Run(User, RunOption, null);


            // Same reply rules as SendModel: only a Message of OK, ignoring case, counts as
            // success.
            if (webServiceResult != null)
            {
                if (webServiceResult.ResultType == ResultType.Success && webServiceResult.Result != null)
                {
                    if (!webServiceResult.Result.IsNullOrEmpty("Message") && string.Equals(webServiceResult.Result["Message"].ToString(), "OK", StringComparison.OrdinalIgnoreCase))
                    {
                        return new ActionResult(webServiceResult.ResultType.ToString());
                    }
                    else
                    {
                        return new ActionResult(ResultType.Fail, webServiceResult.Result.Get("Message"));
                    }
                }
                else
                {
                    // When the call failed or returned no body, the service result type is used as
                    // both the type and the text.
                    return new ActionResult(webServiceResult.ResultType, webServiceResult.ResultType.ToString());
                }
            }
            else
            {
                return new ActionResult(ResultType.Fail, "Error-Webservice");
            }
        }
    }

    /// <summary>
    /// Compares the server data models with the local database models. Local hashes are computed
    /// first, so the checker can compare them against the server hashes.
    /// </summary>
    public static DataModelSyncs SyncDataBase(AdvUser User,RunOption RunOption)
    {
        // Server models come from the repository for this business and application. Client models
        // come from the local database for the application program. Both are disposed after the
        // check. A failed fetch passes a null server collection on to the checker.
        using (ProgramModels serverModels = RepositoryApplication.GetDataModels(User, RunOption,User.Business(RunOption).BusinessCode,Application.ApplicationCode,Application.ApplicationVersion ))
        using (ProgramModels clientModels = ProgramModelHandler.LoadFormDataBase(User, RunOption, Application.ApplicationProgram))
        {
            // Every local model is hashed from its current JSON, the same way SendModel hashes, so
            // equal content gives equal hashes on both sides.
            foreach (ProgramModel model in clientModels)
            {
                Json Tablejson = model.SaveToJson();
                model.ModelHash = Code.Md5(Tablejson.ToString());
            }

            return DataModelChecker.Check(User, RunOption, serverModels, clientModels);
        }
    }
    /// <summary>
    /// Turns each field that differs between the server release and the local application info into
    /// a Change entry. A failed fetch gives an empty list marked Fail.
    /// </summary>
    public static Syncs SyncRelease(AdvUser User,RunOption RunOption)
    {
        // The list keeps its default result type and is marked Fail only when the release cannot
        // be fetched. The message from GetRelease is not kept.
        Syncs syncs = new Syncs();

        using (ApplicationInfo ReleaseInfo = GetRelease(User, RunOption, User.Business(RunOption).BusinessCode, Application.ApplicationCode, Application.ApplicationVersion, out ActionMessage message))
        {

            if (ReleaseInfo == null)
            {
                syncs.ResultType = ResultType.Fail;
                return syncs;
            }
            // Each Modifies entry from comparing the release with the local info becomes one
            // NotEqual Change entry named after its field.
            foreach (AdvCompareItem advCompareItem in ReleaseInfo.Equals(Application.ApplicationInfo).Modifies)
            {
                syncs.Add(new Sync(advCompareItem.FieldName, SyncType.Change, SyncStatus.NotEqual));
            }
        }

        return syncs;
    }

    /// <summary>
    /// Compares the first page of server objects with the local objects of the application program,
    /// which are loaded with all four flags false.
    /// </summary>
    public static ObjectSyncs SyncObjects(AdvUser User,RunOption RunOption)
    {

        // Only page 0 is requested, so at most MaxRowCount server objects take part in the
        // comparison.
        using (ObjectSyncs Servers = RepositoryApplication.GetObjects(User, RunOption, User.Business(RunOption).BusinessCode, Application.ApplicationCode, Application.ApplicationVersion, 0))
        using (AdvObjects Clients = ObjectHandler.Loads(User, RunOption, Application.ApplicationProgram,false,false,false,false))
        {
            return ObjectChecker.Check(User, RunOption,Servers, Clients);
        }
    }

    /// <summary>
    /// These results are cached for the life of the process and shared by every caller. Check only
    /// fills keys that are missing, so a section is computed once and reused until something
    /// removes its key.
    /// </summary>
    public static SyncResult SyncResult = new SyncResult();
    /// <summary>
    /// Written by SyncData and read by SyncClientObject. SyncData must run first, or
    /// SyncClientObject applies an empty or outdated set of changes.
    /// </summary>
    public static AnalyzedData Differences = new AnalyzedData(); 
    /// <summary>
    /// Set by SyncClientObject after it writes local records. SyncData reads it so the next
    /// comparison reloads local settings and does not compare against the pre-write snapshot.
    /// </summary>
    private static bool RefreshClientData = false;
    /// <summary>
    /// Fills the Release, DataBase and Objects sections in that order, each only when it is
    /// missing. Repeated calls return the cached results without calling the server again.
    /// </summary>
    public static SyncResult Check(AdvUser User, RunOption RunOption)
    {
        // Example: the first call fills all three sections. If only Objects is later removed, the
        // next call recomputes only Objects and returns the cached Release and DataBase.
        if (!SyncResult.ContainsKey("Release"))
        {
            // Release holds the field differences between the server release and the local
            // application info.
            SyncResult.Add("Release", SyncRelease(User, RunOption));
        }
        if (!SyncResult.ContainsKey("DataBase"))
        {
            // DataBase holds the model comparison made by DataModelChecker.
            SyncResult.Add("DataBase", SyncDataBase(User, RunOption));
        }

        if (!SyncResult.ContainsKey("Objects"))
        {
            // Objects holds the object comparison made by ObjectChecker.
            SyncResult.Add("Objects", SyncObjects(User, RunOption));
        }
        // The shared cache itself is returned, so changes made by the caller affect every later
        // reader.
        return SyncResult;
    }
    /// <summary>
    /// Action must be one of the keys filled by Check. The section's own Check result is returned
    /// as text.
    /// </summary>
    public static FunctionResult GetOption(AdvUser User, RunOption RunOption, string Action, JsonList ActionList, AdvDataRow DataRow, JsonList BaseDetail)
    {
        // Action is the cache key, so only a section filled by Check is found. Any other key gives
        // Fail carrying the action name.
        if (SyncResult[Action] != null)
        {
            // The section's own Check runs on every call. Only the section object is cached.
            return new FunctionResult(SyncResult[Action].Check().ToString());
        }
        else
        {
            return new FunctionResult(ResultType.Fail, Action);
        }
    }



    /// <summary>
    /// The server side is fetched with the codes in RepositoryBusiness.ServerAppInfo, not with the
    /// local application's codes.
    /// </summary>
    public static AdvCompare GetDifferences(AdvUser User, RunOption RunOption)
    {
        // The server release is fetched with the server app codes, while the client side is the
        // local ApplicationInfo.
        using (ApplicationInfo ServerInformation = GetRelease(User, RunOption, User.Business(RunOption).BusinessCode, RepositoryBusiness.ServerAppInfo.ApplicationCode, RepositoryBusiness.ServerAppInfo.ApplicationVersion, out ActionMessage message))
        {
            if (ServerInformation == null)
            {
                // AreEqual false together with zero differences and Message "Error" marks a failed
                // fetch, not a real comparison.
                return new AdvCompare { AreEqual = false, CountOfDifferences = 0, Message = "Error" };
            }

            // Both sides are turned into comparable DTO lists, and the server list's Equals
            // against the client list gives the comparison returned.
            ApplicationInfoDto AInfoDto = ApplicationInfoDto.ConvertToListForCompare(ServerInformation);
            ApplicationInfoDto CInfoDto = ApplicationInfoDto.ConvertToListForCompare(Application.ApplicationInfo);
            return AInfoDto.Equals(CInfoDto);
        }
    }

    /// <summary>
    /// Builds the server-to-client difference and stores the resulting delete and upsert sets in
    /// Differences for SyncClientObject.
    /// </summary>
    public static AdvCompareApplication SyncData(AdvUser User, RunOption RunOption)
    {
        // Fetches the release for the local application's own code and version.
        using (ApplicationInfo Server = GetRelease(User, RunOption, User.Business(RunOption).BusinessCode, Application.ApplicationInfo.ApplicationCode, Application.ApplicationInfo.ApplicationVersion, out ActionMessage message))
        {
            if (Server == null)
            {
                // A failed fetch returns early and leaves the previous Differences in place.
                return new AdvCompareApplication { AreEqual = false, CountOfDifferences = 0, Message = "Error" };
            }
            // The server side is converted before any local reload takes place.
            ApplicationInfoDto ServerData = ApplicationInfoDto.ConvertToListForCompare(Server);
   
            // Reloads local settings before the client snapshot is taken, so records written by
            // the last SyncClientObject call take part in this comparison.
            if (RefreshClientData == true) 
            {
                ApplicationInitial.InitialSetting(User, RunOption);
                // The flag is cleared right after the reload, so each batch of client writes
                // causes one reload.
                RefreshClientData = false;
            }

            ApplicationInfoDto ClientData = ApplicationInfoDto.ConvertToListForCompare(Application.ApplicationInfo); // Client
            // The server and client lists are split by code. Items only on the server must be
            // added, and items only on the client must be deleted. For example, server codes A,B,C
            // and client codes B,C,D give A to add and D to delete.
            var (MustBeAddedList, MustBeDeletedList) = ApplicationInfoMapper.ExtraCodes(ServerData, ClientData);
            // Removes the add-only items from the server list and the delete-only items from the
            // client list, so the comparison below sees only codes present on both sides. In the
            // example, only B and C are compared field by field.
            FilterData( ServerData, MustBeAddedList, ClientData, MustBeDeletedList);

            // The Equals result is cast to AdvCompareApplication with "as". AnalyzeDifferences is
            // then called on it directly, so Equals must return that type here.
            AdvCompareApplication Difference = ServerData.Equals(ClientData) as AdvCompareApplication;
            // Combines the field-level changes with the add and delete lists into the DeleteData
            // and Upsert sets that SyncClientObject consumes.
            Difference.AnalyzeDifferences(MustBeAddedList, MustBeDeletedList);
            // The shared Differences is replaced as a whole, so later SyncClientObject calls read
            // only the sets from this comparison.
            Differences = Difference.DifferencesObject;
            return Difference;
        }
    }
    /// <summary>
    /// Mutates SourceObjects and DestinationObjects in place. Each kind is matched by its own code
    /// field, and AppInfo is matched by ApplicationCode. The Any checks skip the scan when either
    /// list is empty.
    /// </summary>
    private static void FilterData(ApplicationInfoDto SourceObjects, ApplicationInfoDto MustBeAddedList, ApplicationInfoDto DestinationObjects, ApplicationInfoDto MustBeDeletedList)
    {
        // فیلتر Function
        if (SourceObjects.FunctionList.Any() && MustBeAddedList.FunctionList.Any())
            SourceObjects.FunctionList.RemoveAll(item => MustBeAddedList.FunctionList.Exists(x => x.FunctionCode == item.FunctionCode));

        // فیلتر Class
        if (SourceObjects.Classes.Any() && MustBeAddedList.Classes.Any())
            SourceObjects.Classes.RemoveAll(item => MustBeAddedList.Classes.Exists(x => x.ClassCode == item.ClassCode));

        // فیلتر Setting
        if (SourceObjects.SettingList.Any() && MustBeAddedList.SettingList.Any())
            SourceObjects.SettingList.RemoveAll(item => MustBeAddedList.SettingList.Exists(x => x.SettingCode == item.SettingCode));

        // فیلتر Start
        if (SourceObjects.StartList.Any() && MustBeAddedList.StartList.Any())
            SourceObjects.StartList.RemoveAll(item => MustBeAddedList.StartList.Exists(x => x.StartCode == item.StartCode));

        // فیلتر Parameter
        if (SourceObjects.ParameterList.Any() && MustBeAddedList.ParameterList.Any())
            SourceObjects.ParameterList.RemoveAll(item => MustBeAddedList.ParameterList.Exists(x => x.ParameterCode == item.ParameterCode));

        // فیلتر AppInfo
        if (SourceObjects.AppInfoList.Any() && MustBeAddedList.AppInfoList.Any())
            SourceObjects.AppInfoList.RemoveAll(item => MustBeAddedList.AppInfoList.Exists(x => x.ApplicationCode == item.ApplicationCode));

        // فیلتر Begin
        if (SourceObjects.BeginList.Any() && MustBeAddedList.BeginList.Any())
            SourceObjects.BeginList.RemoveAll(item => MustBeAddedList.BeginList.Exists(x => x.BeginCode == item.BeginCode));

        // فیلتر Role
        if (SourceObjects.RoleList.Any() && MustBeAddedList.RoleList.Any())
            SourceObjects.RoleList.RemoveAll(item => MustBeAddedList.RoleList.Exists(x => x.RoleCode == item.RoleCode));

        // فیلتر Icon
        if (SourceObjects.IconList.Any() && MustBeAddedList.IconList.Any())
            SourceObjects.IconList.RemoveAll(item => MustBeAddedList.IconList.Exists(x => x.IconCode == item.IconCode));

        // فیلتر Manifest
        if (SourceObjects.ManifestList.Any() && MustBeAddedList.ManifestList.Any())
            SourceObjects.ManifestList.RemoveAll(item => MustBeAddedList.ManifestList.Exists(x => x.ManifestCode == item.ManifestCode));

        // فیلتر Tag
        if (SourceObjects.TagList.Any() && MustBeAddedList.TagList.Any())
            SourceObjects.TagList.RemoveAll(item => MustBeAddedList.TagList.Exists(x => x.TagCode == item.TagCode));

        // فیلتر ObjectCategory
        if (SourceObjects.ObjectCategoryList.Any() && MustBeAddedList.ObjectCategoryList.Any())
            SourceObjects.ObjectCategoryList.RemoveAll(item => MustBeAddedList.ObjectCategoryList.Exists(x => x.CategoryCode == item.CategoryCode));

        //مقایسه لیست دوم
        // فیلتر Function
        if (DestinationObjects.FunctionList.Any() && MustBeDeletedList.FunctionList.Any())
            DestinationObjects.FunctionList.RemoveAll(item => MustBeDeletedList.FunctionList.Exists(x => x.FunctionCode == item.FunctionCode));

        // فیلتر Class
        if (DestinationObjects.Classes.Any() && MustBeDeletedList.Classes.Any())
            DestinationObjects.Classes.RemoveAll(item => MustBeDeletedList.Classes.Exists(x => x.ClassCode == item.ClassCode));

        // فیلتر Setting
        if (DestinationObjects.SettingList.Any() && MustBeDeletedList.SettingList.Any())
            DestinationObjects.SettingList.RemoveAll(item => MustBeDeletedList.SettingList.Exists(x => x.SettingCode == item.SettingCode));

        // فیلتر Start
        if (DestinationObjects.StartList.Any() && MustBeDeletedList.StartList.Any())
            DestinationObjects.StartList.RemoveAll(item => MustBeDeletedList.StartList.Exists(x => x.StartCode == item.StartCode));

        // فیلتر Parameter
        if (DestinationObjects.ParameterList.Any() && MustBeDeletedList.ParameterList.Any())
            DestinationObjects.ParameterList.RemoveAll(item => MustBeDeletedList.ParameterList.Exists(x => x.ParameterCode == item.ParameterCode));

        // فیلتر AppInfo
        if (DestinationObjects.AppInfoList.Any() && MustBeDeletedList.AppInfoList.Any())
            DestinationObjects.AppInfoList.RemoveAll(item => MustBeDeletedList.AppInfoList.Exists(x => x.ApplicationCode == item.ApplicationCode));

        // فیلتر Begin
        if (DestinationObjects.BeginList.Any() && MustBeDeletedList.BeginList.Any())
            DestinationObjects.BeginList.RemoveAll(item => MustBeDeletedList.BeginList.Exists(x => x.BeginCode == item.BeginCode));

        // فیلتر Role
        if (DestinationObjects.RoleList.Any() && MustBeDeletedList.RoleList.Any())
            DestinationObjects.RoleList.RemoveAll(item => MustBeDeletedList.RoleList.Exists(x => x.RoleCode == item.RoleCode));

        // فیلتر Icon
        if (DestinationObjects.IconList.Any() && MustBeDeletedList.IconList.Any())
            DestinationObjects.IconList.RemoveAll(item => MustBeDeletedList.IconList.Exists(x => x.IconCode == item.IconCode));

        // فیلتر Manifest
        if (DestinationObjects.ManifestList.Any() && MustBeDeletedList.ManifestList.Any())
            DestinationObjects.ManifestList.RemoveAll(item => MustBeDeletedList.ManifestList.Exists(x => x.ManifestCode == item.ManifestCode));

        // فیلتر Tag
        if (DestinationObjects.TagList.Any() && MustBeDeletedList.TagList.Any())
            DestinationObjects.TagList.RemoveAll(item => MustBeDeletedList.TagList.Exists(x => x.TagCode == item.TagCode));

        // فیلتر ObjectCategory
        if (DestinationObjects.ObjectCategoryList.Any() && MustBeDeletedList.ObjectCategoryList.Any())
            DestinationObjects.ObjectCategoryList.RemoveAll(item => MustBeDeletedList.ObjectCategoryList.Exists(x => x.CategoryCode == item.CategoryCode));

    }

    /// <summary>
    /// Applies the differences stored by SyncData to the local database for one kind, chosen by
    /// BaseDetail["Source"]. The match ignores case. Within each kind, deletes run before inserts
    /// and updates.
    /// </summary>
    public static bool SyncClientObject(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        // Lowercased so the case labels below match whatever casing the caller sends. A Source
        // with no matching label changes nothing, but still returns true.
        string Source = BaseDetail.Get("_Source").ToLower();

        // Each case handles one kind. It first deletes the local rows listed in
        // Differences.DeleteData, then saves each item of Differences.Upsert, updating when a
        // local row with the same code exists and inserting otherwise. Outcomes are written only
        // to the console.
        switch (Source)
        {
            // Classes: deletes look up by code or by positive id, and upserts are matched by
            // ClassCode.
            case "classes":
                Console.WriteLine("Classes.....");
                // An empty delete set or upsert set skips its loop.
                if (Differences.DeleteData.Classes.Any())
                {

                    Console.WriteLine("Classes : Deleting " + Differences.DeleteData.Classes.Count());

                    foreach (ClassDto item in Differences.DeleteData.Classes)
                    {
                        ApplicationClass? ClientItem = null;
                        // Delete lookup prefers the code. Without a code it falls back to the id,
                        // but only when the id is positive. Otherwise the item is not found and
                        // only a console line is written.
                        if (string.IsNullOrEmpty(item.ClassCode))
                        {
                            if (item.ApplicationClassId > 0)
                            {
                                // LoadById takes the id as text.
                                ClientItem = ApplicationClassHandler.LoadById(User,RunOption,item.ApplicationClassId.ToString());
                            }
                        }
                        else
                        {
                            ClientItem = ApplicationClassHandler.GetByCode(User, RunOption, item.ClassCode);
                        }

                        // A row is deleted only when it was found locally with a positive id. A
                        // row that is already missing counts as a logged miss, not a failure.
                        if (ClientItem != null && ClientItem.ApplicationClassId > 0)
                        {
                            // The delete uses the local id found by the lookup, not the id carried
                            // by the server item.
                            SqlResult dr = ApplicationClassHandler.Delete(User, RunOption, ClientItem.ApplicationClassId);
                            Console.WriteLine($"{item.ClassCode}:{dr.ResultId} Deleted");
                        }
                        else
                        {
                            Console.WriteLine("Errror in Finding Item with " +  item.ClassCode);
                        }

                    }

                }
                // Upserts run after the deletes of the same kind in this call.
                if (Differences.Upsert.Classes.Any())
                {

                    Console.WriteLine("Classes : Upsert " + Differences.Upsert.Classes.Count());

                    foreach (ClassDto item in Differences.Upsert.Classes)
                    {
                        Console.WriteLine("Classes Called : ");
                        // Each item gets its own JsonObject, which is disposed at the end of the
                        // iteration, including when continue skips the item.
                        using (JsonObject jsonObject = new JsonObject())
                        {
                            // Upserts are matched by code, so an item without a code cannot be
                            // located or saved and is skipped.
                            if (string.IsNullOrEmpty(item.ClassCode)) { continue; }

                            ApplicationClass? ClientItem =  ApplicationClassHandler.GetByCode(User, RunOption, item.ClassCode);

                            // The local id is added only for an existing row. Its presence tells
                            // Save to update that row rather than insert a new one.
                            if (ClientItem!=null && ClientItem.ApplicationClassId>0)
                            {
                                jsonObject.Add("ApplicationClassId", ClientItem.ApplicationClassId,FieldType.Number);
                            }

                            jsonObject.Add("ClassCode", item.ClassCode);
                            jsonObject.Add("ClassName", item.ClassName);
                            jsonObject.Add("ClassTitle", item.ClassTitle);


                            // Only code, name and title are carried over from the server item.
                            // Other class fields come from the ApplicationClass defaults.
                            ApplicationClass application = new ApplicationClass(jsonObject);


                            // Save receives the class built from the JSON, and its ResultId is
                            // printed beside the code.
                            SqlResult dr = ApplicationClassHandler.Save(User, RunOption, application);
                            Console.WriteLine($"{item.ClassCode}:{dr.ResultId}");
                        }

                    }

                }


                break;
            // Starts: a delete needs a local start with its class loaded, and an upsert needs the
            // class to exist locally.
            case "start":
                Console.WriteLine("Start Items .....");

                if (Differences.DeleteData.StartList.Any())
                {

                    Console.WriteLine("Count of Delete Starts : " + Differences.DeleteData.StartList.Count());
                    foreach (StartDto item in Differences.DeleteData.StartList)
                    {
                        ApplicationStart? ClientItem = null;


                        // Without a start code, the row is loaded by ApplicationStartId alone.
                        // There is no positive-id check here, unlike the other kinds.
                        if (string.IsNullOrEmpty(item.StartCode))
                        {
                            ClientItem = ApplicationStartHandler.Load(User, RunOption, item.ApplicationStartId);
                        }
                        else
                        {
                            ClientItem = ApplicationStartHandler.LoadByStartCode(User, RunOption, item.StartCode);
                        }

                        // A start row is deleted only when its ApplicationClass is loaded as well.
                        if (ClientItem != null && ClientItem.ApplicationClass != null)
                        {
                            // The delete uses the local start id.
                            SqlResult sqlResult = ApplicationStartHandler.Delete(User, RunOption, ClientItem.ApplicationStartId);

                            // The console line shows the class code of the deleted start.
                            Console.WriteLine($"{item.ClassCode}:{sqlResult.ResultId}");
                        }
                        else
                        {
                            Console.WriteLine("Error in Deleting Start item with " + item.StartCode);
                        }

                    }

                }

                if (Differences.Upsert.StartList.Any())
                {
                    Console.WriteLine("Upsert Start Called");
                    foreach (StartDto StartDto in Differences.Upsert.StartList)
                    {
                        using (JsonObject jsonObject = new JsonObject())
                        {

                            // A start cannot be saved without both its own code and the code of
                            // the class it belongs to.
                            if (string.IsNullOrEmpty(StartDto.StartCode) || string.IsNullOrEmpty(StartDto.ClassCode))
                            {
                                continue;
                            }

                            // The start is matched by StartCode, and its class is found separately
                            // by ClassCode.
                            ApplicationStart? ClientItem = ApplicationStartHandler.LoadByStartCode(User,RunOption,StartDto.StartCode);
                            // The class is looked up locally by code, so classes must already be
                            // synced before starts. Otherwise every start whose class is new is
                            // skipped.
                            ApplicationClass? ClassItem = ApplicationClassHandler.GetByCode(User, RunOption, StartDto.ClassCode);

                            // If the class is missing locally or has no positive id, the start is
                            // skipped entirely.
                            if (ClassItem == null || ClassItem.ApplicationClassId <= 0)
                            {
                                continue;
                            }

                            // A local start whose class is null is not treated as existing, so a
                            // new start row is built.
                            if (ClientItem != null && ClientItem.ApplicationStartId > 0 && ClientItem.ApplicationClass != null)
                            {
                                Console.WriteLine("Start Updating");
                                jsonObject.Add("ApplicationStartId", ClientItem.ApplicationStartId,FieldType.Number);
                            }
                            else
                            {
                                Console.WriteLine("Start Inserting");
                            }


                            // The server class code is replaced by the local class id, because ids
                            // differ between server and client.
                            jsonObject.Add("ApplicationClass", ClassItem.ApplicationClassId);

                            // The remaining start fields are copied from the server item as they
                            // are.
                            jsonObject.Add("StartBegin", StartDto.StartBegin);
                            jsonObject.Add("StartService", StartDto.StartService);
                            jsonObject.Add("StartProgram", StartDto.StartProgram);
                            jsonObject.Add("StartCode", StartDto.StartCode);
                            jsonObject.Add("StartAppBusinessPage", StartDto.StartAppBusinessPage);
                            jsonObject.Add("StartKeyTime", StartDto.StartKeyTime);
                            jsonObject.Add("StartBusiness", StartDto.StartBusiness);
                            jsonObject.Add("StartAppBusiness", StartDto.StartAppBusiness);
                            jsonObject.Add("StartAppProgram", StartDto.StartAppProgram);
                            jsonObject.Add("StartSecurity", StartDto.StartSecurity);
                            jsonObject.Add("StartBusinessPage", StartDto.StartBusinessPage);
                            jsonObject.Add("StartLogin", StartDto.StartLogin);
                            jsonObject.Add("StartNotification", StartDto.StartNotification);
                            jsonObject.Add("StartAppProgramPage", StartDto.StartAppProgramPage);
                            jsonObject.Add("StartProgramPage", StartDto.StartProgramPage);
                            jsonObject.Add("StartKeyActive", StartDto.StartKeyActive);




                            ApplicationStart start = new ApplicationStart(jsonObject);

                            // The class id is passed again next to the start object for Save to
                            // use.
                            SqlResult dr = ApplicationStartHandler.Save(User, RunOption, ClassItem.ApplicationClassId, start);
                            Console.WriteLine($"{StartDto.ClassCode}:{dr.ResultId}");
                        }

                    }

                }

                break;
            // Settings: deletes use the same lookup rule as classes, and upserts are matched by
            // SettingCode.
            case "settings":

                Console.WriteLine("Settings:......");
                if (Differences.DeleteData.SettingList.Any())
                {

                    Console.WriteLine("Count of Delete Settings : " + Differences.DeleteData.SettingList.Count());
                    foreach (SettingDto item in Differences.DeleteData.SettingList)
                    {
                        ApplicationSetting? ClientItem = null;


                        // Same lookup rule as classes: code first, then a positive id.
                        if (string.IsNullOrEmpty(item.SettingCode))
                        {
                            if (item.ApplicationSettingId > 0)
                            {
                                ClientItem = ApplicationSettingHandler.LoadById(User, RunOption, item.ApplicationSettingId.ToString());
                            }
                        }
                        else
                        {
                            ClientItem = ApplicationSettingHandler.LoadBySettingCode(User, RunOption, item.SettingCode);
                        }

                        if (ClientItem != null && ClientItem.ApplicationSettingId > 0)
                        {
                            // DeleteSetting takes the id as text.
                            SqlResult dr = ApplicationSettingHandler.DeleteSetting(User, RunOption, ClientItem.ApplicationSettingId.ToString());
                            Console.WriteLine($"{item.SettingCode}:{dr.ResultId}");
                        }
                        else
                        {
                            Console.WriteLine("Error in Finding Item with " + item.SettingCode);
                        }



                    }

                }
                if (Differences.Upsert.SettingList.Any())
                {

                    Console.WriteLine("Count of Upsert Settings : " + Differences.Upsert.SettingList.Count());
                    foreach (SettingDto item in Differences.Upsert.SettingList)
                    {
                        using (JsonObject jsonObject = new JsonObject())
                        {
                            if (string.IsNullOrEmpty(item.SettingCode)) { continue; }
                            // Empty codes were skipped above, so this lookup always has a code.
                            ApplicationSetting? ClientItem = ApplicationSettingHandler.LoadBySettingCode(User,RunOption,item.SettingCode);

                            if (ClientItem != null && ClientItem.ApplicationSettingId > 0)
                            {
                                Console.WriteLine("Setting Updating");
                                jsonObject.Add("ApplicationSettingId", ClientItem.ApplicationSettingId,FieldType.Number);
                                
                            }
                            else
                            {
                                Console.WriteLine("Setting Inserting");
                            }

                            // AddReplace keeps a single entry per key in the object built for this
                            // item.
                            jsonObject.AddReplace("SettingCode", item.SettingCode);
                            jsonObject.AddReplace("SettingName", item.SettingName);
                            jsonObject.AddReplace("SettingValue", item.SettingValue);
                            ApplicationSetting application = new ApplicationSetting(jsonObject);
                            // Settings from the server go through SaveSettingFromServer rather
                            // than the ordinary save.
                            SqlResult dr = ApplicationSettingHandler.SaveSettingFromServer(User, RunOption, application);
                            Console.WriteLine($"{item.SettingCode}:{dr.ResultId}");
                        }

                    }

                }
                break;
            // Application info: deleted and upserted only by ApplicationCode.
            case "appinfo":
                Console.WriteLine("Application Info....");

                if (Differences.DeleteData.AppInfoList.Any())
                {

                    Console.WriteLine("Count of Delete AppInfo : " + Differences.DeleteData.AppInfoList.Count());
                    foreach (AppInfoDto item in Differences.DeleteData.AppInfoList)
                    {
                        // Application info is deleted only by code. An entry without a code is
                        // skipped silently, with no id fallback.
                        if (!string.IsNullOrEmpty(item.ApplicationCode))
                        {
                            ApplicationInfo? ClientItem = ApplicationHandler.LoadByCode(User, RunOption, item.ApplicationCode);
                            if (ClientItem != null && ClientItem.ApplicationId > 0)
                            {
                                SqlResult dr = ApplicationHandler.Delete(User, RunOption, ClientItem.ApplicationId);
                                Console.WriteLine($"{item.ApplicationCode}:{dr.ResultId}");
                            }
                            else
                            {
                                Console.WriteLine("Error Finding item to delete " + item.ApplicationCode);
                            }
                        }

                    }

                }
                if (Differences.Upsert.AppInfoList.Any())
                {

                    Console.WriteLine("Upsert AppInfo");
                    foreach (AppInfoDto item in Differences.Upsert.AppInfoList)
                    {

                        using (JsonObject jsonObject = new JsonObject())
                        {
                            // An entry without a code is skipped silently, with no console line.
                            if (!string.IsNullOrEmpty(item.ApplicationCode))
                            {

                                ApplicationInfo? ClientItem = ApplicationHandler.LoadByCode(User, RunOption, item.ApplicationCode);
                                if (ClientItem != null && ClientItem.ApplicationId > 0)
                                {
                                    Console.WriteLine("updateing AppInfo");
                                    // Here the id is added without a number field type, unlike
                                    // classes, starts and settings.
                                    jsonObject.Add("ApplicationId", ClientItem.ApplicationId);
                                }
                                else
                                {
                                    Console.WriteLine("Inserting AppInfo");
                                }

                                jsonObject.Add("ApplicationCode", item.ApplicationCode);
                                jsonObject.Add("ApplicationName", item.ApplicationName);
                                jsonObject.Add("ApplicationTitle", item.ApplicationTitle);
                                jsonObject.Add("ApplicationVersion", item.ApplicationVersion);
                                jsonObject.Add("ApplicationSlogon", item.ApplicationSlogon);

                                // Only the code, name, title, version and slogan come from the
                                // server item.
                                ApplicationInfo application = new ApplicationInfo(jsonObject);
                                SqlResult dr = ApplicationHandler.Save(User, RunOption, application);
                                Console.WriteLine($"{item.ApplicationCode}:{dr.ResultId}");
                            }
                        }

                    }

                }
                break;
            // Functions: deletes use the same lookup rule as classes, and upserts are matched by
            // FunctionCode.
            case "functions":
                Console.WriteLine("Functions.....");
                if (Differences.DeleteData.FunctionList.Any())
                {

                    Console.WriteLine("Functions : Deleting " + Differences.DeleteData.FunctionList.Count());

                    foreach (FunctionDto item in Differences.DeleteData.FunctionList)
                    {
                        Function? ClientItem = null;

                        // Same lookup rule as classes: code first, then a positive id.
                        if (string.IsNullOrEmpty(item.FunctionCode))
                        {
                            if (item.ApplicationFunctionId > 0)
                            {
                                ClientItem = ApplicationFunctionHandler.LoadById(User, RunOption, item.ApplicationFunctionId.ToString());
                            }
                        }
                        else
                        {
                            ClientItem = ApplicationFunctionHandler.LoadByFunctionCode(User, RunOption, item.FunctionCode);
                        }

                        if (ClientItem != null && ClientItem.ApplicationFunctionId > 0)
                        {
                            // Delete takes the function id as text.
                            SqlResult dr = ApplicationFunctionHandler.Delete(User, RunOption, ClientItem.ApplicationFunctionId.ToString());
                            Console.WriteLine($"{item.FunctionCode}:{dr.ResultId} Deleted");
                        }
                        else
                        {
                            Console.WriteLine("Errror in Finding Item with " + item.FunctionCode);
                        }


                    }


                }

                if (Differences.Upsert.FunctionList.Any())
                {

                    Console.WriteLine("Functions : Upsert " + Differences.Upsert.FunctionList.Count());

                    foreach (FunctionDto item in Differences.Upsert.FunctionList)
                    {

                        using (JsonObject jsonObject = new JsonObject())
                        {
                            if (string.IsNullOrEmpty(item.FunctionCode)) { continue; }


                            Function? ClientItem = ApplicationFunctionHandler.LoadByFunctionCode(User, RunOption, item.FunctionCode);

                            // The id is present only for an existing function, which turns the
                            // save into an update.
                            if (ClientItem!=null && ClientItem.ApplicationFunctionId>0)
                            {
                                Console.WriteLine("Item is available : Updating");
                                jsonObject.Add("ApplicationFunctionId",ClientItem.ApplicationFunctionId,FieldType.Number);
                            }
                            else
                            {
                                Console.WriteLine("Item is Not available : Inseting");
                            }

                            // The function fields, including Params, are copied from the server
                            // item as they are.
                            jsonObject.Add("FunctionName", item.FunctionName);
                            jsonObject.Add("FunctionType", item.FunctionType);
                            jsonObject.Add("FunctionNote", item.FunctionNote);
                            jsonObject.Add("FunctionCode", item.FunctionCode);
                            jsonObject.Add("FunctionSource", item.FunctionSource);
                            jsonObject.Add("FunctionValue", item.FunctionValue);
                            jsonObject.Add("FunctionTitle", item.FunctionTitle);
                            jsonObject.Add("Params", item.Params);


                            Function function = new Function(jsonObject);

                                SqlResult dr = ApplicationFunctionHandler.Save(User, RunOption, function);
                                Console.WriteLine($"{item.FunctionCode}:{dr.ResultId}");
                        }

                    }
                }


                break;
            // Begins: deletes use the same lookup rule as classes, and upserts are matched by
            // BeginCode.
            case "begin":
                Console.WriteLine("Begings....");
                if (Differences.DeleteData.BeginList.Any())
                {

                    Console.WriteLine("Count of Delete Begins : " + Differences.DeleteData.BeginList.Count());
                    foreach (ApplicationBeginDto item in Differences.DeleteData.BeginList)
                    {
                        ApplicationBegin? ClientItem = null;


                        // Same lookup rule as classes: code first, then a positive id.
                        if (string.IsNullOrEmpty(item.BeginCode))
                        {
                            if (item.ApplicationBeginId > 0)
                            {
                                // The nullable id is passed as 0 when missing, a value that the
                                // positive check above already rules out.
                                ClientItem = ApplicationBeginHandler.Load(User, RunOption, item.ApplicationBeginId ?? 0);
                            }
                        }
                        else
                        {
                            ClientItem = ApplicationBeginHandler.LoadByBeginCode(User, RunOption, item.BeginCode);
                        }

                        if (ClientItem != null && ClientItem.ApplicationBeginId > 0)
                        {
                            SqlResult dr = ApplicationBeginHandler.Delete(User, RunOption, ClientItem.ApplicationBeginId);
                            Console.WriteLine($"{item.BeginCode}:{dr.ResultId}");
                        }
                        else
                        {
                            Console.WriteLine("Error in Begin Deleting with Item " + item.BeginCode);
                        }


                    }

                }

                if (Differences.Upsert.BeginList.Any())
                {

                    Console.WriteLine("BeginList Upsert Called :");
                    foreach (ApplicationBeginDto item in Differences.Upsert.BeginList)
                    {
                        using (JsonObject jsonObject = new JsonObject())
                        {
                            if (string.IsNullOrEmpty(item.BeginCode)) { continue; }


                            // Begin rows are matched by BeginCode. The id is taken from the local
                            // row when one exists.
                            ApplicationBegin? ClientItem = ApplicationBeginHandler.LoadByBeginCode(User, RunOption, item.BeginCode);

                            if (ClientItem != null && ClientItem.ApplicationBeginId > 0 )
                            {
                                Console.WriteLine("Updating Begin");
                                // The id is added without a number field type.
                                jsonObject.Add("ApplicationBeginId", ClientItem.ApplicationBeginId);
                            }
                            else
                            {
                                Console.WriteLine("Inserting Begin");
                            }

                            // Every begin field, from the page tags to Status, is copied from the
                            // server item.
                            jsonObject.Add("BeginRobots", item.BeginRobots);
                            jsonObject.Add("IsSearchTag", item.IsSearchTag);
                            jsonObject.Add("BeginName", item.BeginName);
                            jsonObject.Add("BeginEditor", item.BeginEditor);
                            jsonObject.Add("BeginThemes", item.BeginThemes);
                            jsonObject.Add("BeginCode", item.BeginCode);
                            jsonObject.Add("LanguageActive", item.LanguageActive);
                            jsonObject.Add("IsCompatibleHTML5", item.IsCompatibleHTML5);
                            jsonObject.Add("IsShowOtherLanguage", item.IsShowOtherLanguage);
                            jsonObject.Add("IsOpenGraphTag", item.IsOpenGraphTag);
                            jsonObject.Add("IsKeywordTag", item.IsKeywordTag);
                            jsonObject.Add("BeginStatistics", item.BeginStatistics);
                            jsonObject.Add("BeginPage", item.BeginPage);
                            jsonObject.Add("IsLanguageTag", item.IsLanguageTag);
                            jsonObject.Add("IsCompatibleEdge", item.IsCompatibleEdge);
                            jsonObject.Add("BeginTitle", item.BeginTitle);
                            jsonObject.Add("SmartKeyword", item.SmartKeyword);
                            jsonObject.Add("IsCanonicalTag", item.IsCanonicalTag);
                            jsonObject.Add("IsTwitterTag", item.IsTwitterTag);
                            jsonObject.Add("SmartDescription", item.SmartDescription);
                            jsonObject.Add("BeginGenerator", item.BeginGenerator);
                            jsonObject.Add("IsBaseTag", item.IsBaseTag);
                            jsonObject.Add("Language", item.Language);
                            jsonObject.Add("BeginAccess", item.BeginAccess);
                            jsonObject.Add("BeginDescription", item.BeginDescription);
                            jsonObject.Add("IsViewPortTag", item.IsViewPortTag);
                            jsonObject.Add("BeginKeywords", item.BeginKeywords);
                            jsonObject.Add("IsRssTag", item.IsRssTag);
                            jsonObject.Add("BeginProgram", item.BeginProgram);
                            jsonObject.Add("Status", item.Status);
                            jsonObject.Add("IsShortLinkTag", item.IsShortLinkTag);


                            ApplicationBegin application = new ApplicationBegin(jsonObject);

                            SqlResult dr = ApplicationBeginHandler.Save(User, RunOption, application);
                            Console.WriteLine($"{item.BeginCode}:{dr.ResultId}");
                        }

                    }

                }
                break;
            // Roles: deletes use the same lookup rule as classes, and upserts are matched by
            // RoleCode.
            case "role":
                Console.WriteLine("Role Section");
                if (Differences.DeleteData.RoleList.Any())
                {

                    Console.WriteLine("Count of Delete Roles : " + Differences.DeleteData.RoleList.Count());
                    foreach (RoleDto item in Differences.DeleteData.RoleList)
                    {
                        ApplicationRole? ClientItem = null;


                        // Same lookup rule as classes: code first, then a positive role id.
                        if (string.IsNullOrEmpty(item.RoleCode))
                        {
                            if (item.ApplicationRoleId > 0)
                            {
                                // LoadByRoleId takes the id as text.
                                ClientItem = ApplicationRoleHandler.LoadByRoleId(User, RunOption, item.ApplicationRoleId.ToString());
                            }
                        }
                        else
                        {
                            ClientItem = ApplicationRoleHandler.LoadByRoleCode(User, RunOption, item.RoleCode);
                        }

                        if (ClientItem != null && ClientItem.ApplicationRoleId > 0)
                        {
                            SqlResult dr = ApplicationRoleHandler.Delete(User, RunOption, ClientItem.ApplicationRoleId);
                            Console.WriteLine($"{item.RoleCode}:{dr.ResultId}");
                        }
                        else
                        {
                            Console.WriteLine("Error in deleting Role with this Id " + item.RoleCode);
                        }



                    }

                }

                if (Differences.Upsert.RoleList.Any())
                {

                    Console.WriteLine("Roles Called");
                    foreach (RoleDto item in Differences.Upsert.RoleList)
                    {
                        using (JsonObject jsonObject = new JsonObject())
                        {
                            if (string.IsNullOrEmpty(item.RoleCode)) { continue; }
                            ApplicationRole clientItem = ApplicationRoleHandler.LoadByRoleCode(User, RunOption, item.RoleCode);

                            if (clientItem != null && clientItem.ApplicationRoleId > 0)
                            {
                                Console.WriteLine("Updating");
                                jsonObject.Add("ApplicationRoleId", clientItem.ApplicationRoleId,FieldType.Number);
                            }
                            else
                            {
                                Console.WriteLine("Inserting");
                            }

                            // Only the code, name and title are carried over from the server role.
                            jsonObject.AddReplace("RoleCode", item.RoleCode);
                            jsonObject.AddReplace("RoleName", item.RoleName);
                            jsonObject.AddReplace("RoleTitle", item.RoleTitle);
                            ApplicationRole application = new ApplicationRole(jsonObject);


                            SqlResult dr = ApplicationRoleHandler.Save(User, RunOption, application);
                            Console.WriteLine($"{item.RoleCode}:{dr.ResultId}");
                        }

                    }

                }


                break;
            // Icons: deletes use the same lookup rule as classes, and upserts are matched by
            // IconCode.
            case "icon":
                Console.WriteLine("Icon Section");
                if (Differences.DeleteData.IconList.Any())
                {
                    Console.WriteLine("Count of Delete Icons : " + Differences.DeleteData.IconList.Count());

                    foreach (IconDto item in Differences.DeleteData.IconList)
                    {
                        ApplicationIcon? ClientItem = null;


                        // Same lookup rule as classes: code first, then a positive icon id.
                        if (string.IsNullOrEmpty(item.IconCode))
                        {
                            if (item.ApplicationIconId > 0)
                            {
                                // Open takes the nullable id, with 0 when it is missing.
                                ClientItem = ApplicationIconHandler.Open(User, RunOption, item.ApplicationIconId ?? 0);
                            }
                        }
                        else
                        {
                            ClientItem = ApplicationIconHandler.LoadByCode(User, RunOption, item.IconCode);
                        }

                        if (ClientItem != null && ClientItem.ApplicationIconId > 0)
                        {
                            SqlResult dr = ApplicationIconHandler.Delete(User, RunOption, ClientItem.ApplicationIconId);
                            Console.WriteLine($"{item.IconCode}:{dr.ResultId}");
                        }
                        else
                        {
                            Console.WriteLine("Error in Deleting icon with : " + item.IconCode);
                        }



                    }


                }

                if (Differences.Upsert.IconList.Any())
                {

                    foreach (IconDto item in Differences.Upsert.IconList)
                    {
                        using (JsonObject jsonObject = new JsonObject())
                        {
                            if (string.IsNullOrEmpty(item.IconCode)) { continue; }
                            ApplicationIcon clientItem = ApplicationIconHandler.LoadByCode(User, RunOption, item.IconCode);

                            if (clientItem != null && clientItem.ApplicationIconId > 0)
                            {
                                Console.WriteLine("Update Icon " + item.IconCode);
                                // The id is typed as a number so it is stored as a number rather
                                // than as text.
                                jsonObject.AddReplace("ApplicationIconId", clientItem.ApplicationIconId).FieldType = FieldType.Number;
                            }
                            else
                            {
                                Console.WriteLine("Insert Icon");
                            }

                            // The code, size, source and type are copied from the server icon.
                            jsonObject.AddReplace("IconCode", item.IconCode);
                            jsonObject.AddReplace("IconSize", item.IconSize);
                            jsonObject.AddReplace("IconSource", item.IconSource);
                            jsonObject.AddReplace("IconType", item.IconType);

                            ApplicationIcon application = new ApplicationIcon(jsonObject);

                            SqlResult dr = ApplicationIconHandler.Save(User, RunOption, application);
                            Console.WriteLine($"{item.IconCode}:{dr.ResultId}");
                        }

                    }

                }

                break;
            // Parameters: each delete entry is first resolved to a local row, and only a row with
            // a positive id is deleted. Upserts are matched by ParameterCode.
            case "parameters":
                Console.WriteLine("Parameters Section");
                if (Differences.DeleteData.ParameterList.Any())
                {

                    Console.WriteLine("Count of Delete Icons : " + Differences.DeleteData.ParameterList.Count());
                    foreach (ParameterDto item in Differences.DeleteData.ParameterList)
                    {
                        ApplicationParameter? ClientItem = null;


                        if (item.ApplicationParameterId == 0)
                        {
                            ClientItem = ApplicationParameterHandler.Open(User, RunOption, item.ApplicationParameterId ?? 0);
                        }
                        else
                        {
                            ClientItem = ApplicationParameterHandler.GetByCode(User, RunOption, item.ParameterCode);
                        }

                        if (ClientItem != null && ClientItem.ApplicationParameterId > 0)
                        {
                            SqlResult dr = ApplicationParameterHandler.Delete(User, RunOption, ClientItem.ApplicationParameterId);
                            Console.WriteLine($"{item.ParameterCode}:{dr.ResultId}");
                        }
                        else
                        {
                            Console.WriteLine("Error Deleteing Parameter with " + item.ParameterCode);
                        }




                    }


                }

                if (Differences.Upsert.ParameterList.Any())
                {

                    Console.WriteLine("Parameters Called");
                    foreach (ParameterDto item in Differences.Upsert.ParameterList)
                    {
                        using (JsonObject jsonObject = new JsonObject())
                        {

                            if (string.IsNullOrEmpty(item.ParameterCode)) { continue; }
                            // The lookup by ParameterCode decides between update and insert.
                            ApplicationParameter? clientItem = ApplicationParameterHandler.GetByCode(User, RunOption, item.ParameterCode);

                            if (clientItem != null && clientItem.ApplicationParameterId > 0)
                            {
                                Console.WriteLine("Updating Parameter");
                                jsonObject.AddReplace("ApplicationParameterId", clientItem.ApplicationParameterId,FieldType.Number);
                            }
                            else
                            {
                                Console.WriteLine("inserting Parameter");
                            }
                            jsonObject.AddReplace("ParameterCode", item.ParameterCode);
                            jsonObject.AddReplace("ParameterName", item.ParameterName);
                            jsonObject.AddReplace("ParameterType", item.ParameterType);
                            jsonObject.AddReplace("ParameterValue", item.ParameterValue);

                            ApplicationParameter application = new ApplicationParameter(jsonObject);

                            SqlResult dr = ApplicationParameterHandler.Save(User, RunOption, application);
                            Console.WriteLine($"{item.ParameterCode}:{dr.ResultId}");
                        }



                    }

                }

                break;
            // Manifests: a delete removes a local row only when it is found with a positive id.
            // Upserts are matched by ManifestCode.
            case "manifest":
                Console.WriteLine("Manifest Section...");
                if (Differences.DeleteData.ManifestList.Any())
                {

                    Console.WriteLine("Count of Delete Manifests : " + Differences.DeleteData.ManifestList.Count());
                    foreach (ManifestDto item in Differences.DeleteData.ManifestList)
                    {
                        ApplicationManifest? ClientItem = null;


                        if (string.IsNullOrEmpty(item.ManifestCode))
                        {
                            if (item.ApplicationManifestId > 0)
                            {
                                ClientItem = ApplicationManifestHandler.GetByCode(User, RunOption, item.ManifestCode);
                            }
                        }
                        else
                        {
                            ClientItem = ApplicationManifestHandler.LoadByCode(User, RunOption, item.ManifestCode);
                        }

                        if (ClientItem != null && ClientItem.ApplicationManifestId > 0)
                        {
                            SqlResult dr = ApplicationManifestHandler.Delete(User, RunOption, ClientItem.ApplicationManifestId);
                            Console.WriteLine($"{item.ManifestCode}:{dr.ResultId}");
                        }
                        else
                        {
                            Console.WriteLine("Error Deleting Manifest " + item.ManifestCode);
                        }



                    }


                }

                if (Differences.Upsert.ManifestList.Any())
                {

                    Console.WriteLine("Manifest Called");
                    foreach (ManifestDto item in Differences.Upsert.ManifestList)
                    {
                        using (JsonObject jsonObject = new JsonObject())
                        {


                            if (string.IsNullOrEmpty(item.ManifestCode)) { continue; }
                            ApplicationManifest? clientItem = ApplicationManifestHandler.LoadByCode(User, RunOption, item.ManifestCode);

                            if (clientItem != null && clientItem.ApplicationManifestId > 0)
                            {
                                Console.WriteLine("Updating Manifest");
                                jsonObject.AddReplace("ApplicationManifestId", clientItem.ApplicationManifestId,FieldType.Number);
                            }
                            else
                            {
                                Console.WriteLine("Inserting Msanifest");
                            }

                            jsonObject.AddReplace("ManifestCode", item.ManifestCode);
                            jsonObject.AddReplace("ManifestPrefer", item.ManifestPrefer);
                            jsonObject.AddReplace("ManifestDescription", item.ManifestDescription);
                            jsonObject.AddReplace("ManifestDisplay", item.ManifestDisplay);
                            jsonObject.AddReplace("ManifestOrientation", item.ManifestOrientation);
                            jsonObject.AddReplace("ManifestIdentity", item.ManifestIdentity);
                            // Colors are written as HTML color text, and a null color is written
                            // as Color.Empty in that form.
                            jsonObject.AddReplace("ManifestTheme", Colors.ToHtml(item.ManifestTheme ?? Color.Empty));
                            jsonObject.AddReplace("screenshots", item.ManifestCode);
                            jsonObject.AddReplace("ManifestDevice", item.ManifestDevice);
                            jsonObject.AddReplace("ManifestDirectory", item.ManifestDirectory);
                            jsonObject.AddReplace("ManifestScope", item.ManifestScope);
                            jsonObject.AddReplace("ManifestShort", item.ManifestShort);
                            jsonObject.AddReplace("ManifestName", item.ManifestName);
                            jsonObject.AddReplace("ManifestBackground", Colors.ToHtml(item.ManifestBackground ?? Color.Empty));
                            jsonObject.AddReplace("ManifestRelated", item.ManifestRelated);
                            jsonObject.AddReplace("ManifestUrl", item.ManifestUrl);
                            jsonObject.AddReplace("ManifestLanguage", item.ManifestLanguage);
                            jsonObject.AddReplace("shortcuts", item.ManifestCode);



                            // The empty initializer sets nothing more, so the manifest is built
                            // from the JSON alone.
                            SqlResult dr = ApplicationManifestHandler.Save(User, RunOption, new ApplicationManifest(jsonObject)
                            {
                            });
                            Console.WriteLine($"{item.ManifestCode}:{dr.ResultId}");
                        }

                    }

                }



                break;
            // Tags: deletes look up by code or by ObjectTagId, and upserts are matched by TagCode.
            case "tag":
                Console.WriteLine("Tags Section");
                if (Differences.DeleteData.TagList.Any())
                {

                    Console.WriteLine("Count of Delete Tags : " + Differences.DeleteData.TagList.Count());
                    foreach (TagDto item in Differences.DeleteData.TagList)
                    {
                        AdvObjectTag ClientItem = null;


                        // Without a tag code, the row is opened by ObjectTagId with no positive-id
                        // check.
                        if (string.IsNullOrEmpty(item.TagCode))
                        {
                            ClientItem = ObjectTagHandler.Open(User, RunOption, item.ObjectTagId);
                        }
                        else
                        {
                            ClientItem = ObjectTagHandler.LoadByCode(User, RunOption, item.TagCode);
                        }

                        if (ClientItem != null && ClientItem.ObjectTagId > 0)
                        {
                            SqlResult dr = ObjectTagHandler.Delete(User, RunOption, ClientItem.ObjectTagId);
                            Console.WriteLine($"{item.TagCode}:{dr.ResultId}");
                        }
                        else
                        {
                            Console.WriteLine("Error Deleting " + item.TagCode);
                        }



                    }


                }

                if (Differences.Upsert.TagList.Any())
                {

                    Console.WriteLine("Tag Called");
                    foreach (TagDto item in Differences.Upsert.TagList)
                    {
                        // Tag fields are collected in a JsonArray with AddReplace, where the other
                        // kinds use a JsonObject.
                        using (JsonArray jsonArray = new JsonArray())
                        {
                            if (string.IsNullOrEmpty(item.TagCode)) { continue; }
                            AdvObjectTag clientItem = ObjectTagHandler.LoadByCode(User, RunOption, item.TagCode);

                            // An existing tag is reused only when both its id and its ProgramId
                            // are positive.
                            if (clientItem != null && clientItem.ObjectTagId > 0 && clientItem.ProgramId > 0)
                            {
                                Console.WriteLine("Inserting tags");
                                jsonArray.AddReplace("ObjectTagId", clientItem.ObjectTagId).FieldType=FieldType.Number;
                            }
                            else
                            {
                                Console.WriteLine("Updating Tags");
                            }

                            // ProgramId is taken from the local tag when one was found, and is 0
                            // for a new tag.
                            jsonArray.AddReplace("ProgramId", clientItem != null ? clientItem.ProgramId : 0);
                            jsonArray.AddReplace("TagCode", item.TagCode);
                            jsonArray.AddReplace("TagType", item.TagType);
                            jsonArray.AddReplace("TagName", item.TagName);
                            jsonArray.AddReplace("TagTitle", item.TagTitle);
                            jsonArray.AddReplace("TagUrl", item.TagUrl);
                            jsonArray.AddReplace("TagNote", item.TagNote);
                            jsonArray.AddReplace("TagOrder", item.TagOrder);
                            jsonArray.AddReplace("UpdateDate", item.UpdateDate);


                            // The tag is built from the array alone, since the empty initializer
                            // sets nothing more.
                            SqlResult dr = ObjectTagHandler.Save(User, RunOption, new AdvObjectTag(jsonArray)
                            {

                            });
                            Console.WriteLine($"{item.TagCode}:{dr.ResultId}");
                        }




                    }

                }

                break;
            // Categories: deletes use the same lookup rule as classes, and upserts are matched by
            // CategoryCode.
            case "category":
                Console.WriteLine("Category Section");
                if (Differences.DeleteData.ObjectCategoryList.Any())
                {

                    Console.WriteLine("Count of Delete Categories : " + Differences.DeleteData.ObjectCategoryList.Count());
                    foreach (ObjectCategoryDto item in Differences.DeleteData.ObjectCategoryList)
                    {
                        AdvObjectCategory ClientItem = null;


                        // Same lookup rule as classes: code first, then a positive category id.
                        if (string.IsNullOrEmpty(item.CategoryCode))
                        {
                            if (item.ObjectCategoryId > 0)
                            {
                                // Both the load and the delete take the id as text.
                                ClientItem = ObjectCategoryHandler.LoadById(User, RunOption, item.ObjectCategoryId.ToString());
                            }
                        }
                        else
                        {
                            ClientItem = ObjectCategoryHandler.LoadByCode(User, RunOption, item.CategoryCode);
                        }

                        if (ClientItem != null && ClientItem.ObjectCategoryId > 0)
                        {
                            SqlResult dr = ObjectCategoryHandler.Delete(User, RunOption, ClientItem.ObjectCategoryId.ToString());
                            Console.WriteLine($"{item.CategoryCode}:{dr.ResultId}");
                        }
                        else
                        {
                            Console.WriteLine("Error in Delete Tags " + item.CategoryCode);
                        }



                    }

                }

                if (Differences.Upsert.ObjectCategoryList.Any())
                {


                    Console.WriteLine("ObjectCategory Called");
                    foreach (ObjectCategoryDto item in Differences.Upsert.ObjectCategoryList)
                    {
                        using (JsonObject jsonObject = new JsonObject())
                        {
                            if (string.IsNullOrEmpty(item.CategoryCode)) { continue; }
                            AdvObjectCategory clientItem = ObjectCategoryHandler.LoadByCode(User, RunOption, item.CategoryCode);

                            if (clientItem != null && clientItem.ObjectCategoryId > 0)
                            {
                                Console.WriteLine("Updating");
                                // The id is added without a number field type.
                                jsonObject.AddReplace("ObjectCategoryId", clientItem.ObjectCategoryId);
                            }
                            else
                            {
                                Console.WriteLine("inserting");
                            }

                            // Categories from the server are always saved with ProgramId 0.
                            jsonObject.AddReplace("ProgramId", 0);
                            jsonObject.AddReplace("CategoryCode", item.CategoryCode);
                            jsonObject.AddReplace("CategoryName", item.CategoryName);
                            jsonObject.AddReplace("CategoryOrder", item.CategoryOrder);
                            jsonObject.AddReplace("CategoryStatus", item.CategoryStatus);
                            jsonObject.AddReplace("UpdateDate", item.UpdateDate);
                            jsonObject.AddReplace("CategoryTitle", item.CategoryTitle);


                            SqlResult dr = ObjectCategoryHandler.Save(User, RunOption, new AdvObjectCategory(jsonObject)
                            {

                            });
                            Console.WriteLine($"{item.CategoryCode}:{dr.ResultId}");
                        }


                    }

                }

                break;


        }
        // Set after every call, even when nothing was written, so the next SyncData reloads local
        // settings.
        RefreshClientData = true;
        // Always true. Individual failures are only written to the console, so the return value
        // does not report whether records were saved.
        return true;

    }

}
