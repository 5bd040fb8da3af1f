/*
 * Client for the program repository service under BaseUrl. It lists and downloads programs,
 * releases, data models, objects and contents, uploads them, and compares the local copies with
 * the remote ones. Most methods build a JSON request, post it through WebService, or through
 * BaseRepository.GetInformWebService for releases, and map the tagged part of the reply to a
 * domain type. The Sync methods pair one remote listing with the local copy and recompute each
 * local item's MD5 hash in the form the matching Send method uses before handing both sides to a
 * checker. Check caches the four checker results per program name in the static SyncResult
 * dictionary, and GetOption reads that cache to answer a named action.
 */
using System;
using System.Collections.Generic;
using System.IO.Compression;
using System.Linq;
using System.Security.AccessControl;

public static class RepositoryProgram
{
    #region Programs

    /// <summary>
    /// Endpoint root for every direct WebService call below; paths such as "/list/" and
    /// "/database/detail/" are combined onto it. The release calls do not use it and go through
    /// BaseRepository instead.
    /// </summary>
    public static string BaseUrl = UltraUrl.Combine(PlatformDefault.WebSiteApp, "/Services/Repository/Program/");

    /// <summary>
    /// Lists the business's programs. ResultTag "Result.Programs" makes the result the program
    /// array, which JsonCompiler.ToData turns into an AdvData, with the array's count passed along.
    /// A reply that is not Successful, or a null reply, becomes an AdvData carrying the result type
    /// and -1. An exception is not logged; only its message is returned.
    /// </summary>
    public static AdvData GetPrograms(AdvUser User, RunOption RunOption, Business SelectBusiness)
    {
        try
        {
            using (JsonList JsonData = new JsonObject { { "BusinessGuid", SelectBusiness.BusinessCode } })
            {
                WebServiceResult WebResult = new WebService(WebServiceType.JSON, UltraUrl.Combine(BaseUrl, "/list/"), "", DetailCompiler.SaveToJson(JsonData, DataType.Object, '\"')) { IsCompile = false, ResultTag = "Result.Programs" }.Run(User, RunOption, new JsonObject());
                if (WebResult != null)
                {
                    if (WebResult.ResultType == ResultType.Successful)
                    {
                        return JsonCompiler.ToData(User, RunOption, WebResult.Result, WebResult.Result.Count);
                    }
                    return new AdvData(WebResult.ResultType, -1, User.Message(Code.Message(WebResult.ResultType)));
                }
                return new AdvData(ResultType.Error, -1, "Result is Null");
            }
        }
        catch (Exception ex)
        {
            return new AdvData(ResultType.Error, -1, ex.Message);
        }
    }

    /// <summary>
    /// Asks /detail/ for one program by business, code and version. Success is decided by the reply
    /// holding a non-empty "Program" entry, whose items build the ProgramInfo. Otherwise the
    /// message carries the reply's result type and its note.
    /// </summary>
    public static ProgramInfo GetProgram(AdvUser User, RunOption RunOption, Business SelectBusiness, ProgramInfo SelectProgram, out ActionMessage Message)
    {
        try
        {
            using (JsonList JsonData = new JsonArray { { "BusinessGuid", SelectBusiness.BusinessCode }, { "ProgramCode", SelectProgram.ProgramCode }, { "ProgramVersion", SelectProgram.ProgramVersion } })
            {
                WebServiceResult WebResult = new WebService(WebServiceType.JSON, UltraUrl.Combine(BaseUrl, "/detail/"), "", DetailCompiler.SaveToJson(JsonData, DataType.Object, '\"')) { IsCompile = false, ResultTag = "Result" }.Run(User, RunOption, new JsonObject());
                if (WebResult != null)
                {
                    var ProgramItem = WebResult.Result["Program"];
                    if (ProgramItem != null && ProgramItem.Items != null && ProgramItem.Items.Count > 0)
                    {
                        Message = new ActionMessage(ResultType.Successful, Messages.Success);
                        return new ProgramInfo(ProgramItem.Items);
                    }
                    Message = new ActionMessage(WebResult.ResultType, Code.Message(WebResult.ResultType), WebResult.Note);
                    return null;
                }
                Message = new ActionMessage(ResultType.Error, Messages.ErrorInProcess, "Result is Null");
                return null;
            }
        }
        catch (Exception ex)
        {
            Message = new ActionMessage(ResultType.Error, Messages.ErrorInProcess, ex.Message);
            return null;
        }
    }

    /// <summary>
    /// Sends the same /detail/ request as GetProgram, but from plain codes, and can load the whole
    /// release rather than only the program header.
    /// </summary>
    public static ProgramInfo Get(AdvUser User, RunOption RunOption, string BusinessCode, string ProgramCode, string ProgramVersion, out ActionMessage Message)
    {
        try
        {
            using (JsonList JsonData = new JsonObject { { "BusinessGuid", BusinessCode }, { "ProgramCode", ProgramCode }, { "ProgramVersion", ProgramVersion } })
            {
                WebServiceResult WebResult = new WebService(WebServiceType.JSON, UltraUrl.Combine(BaseUrl, "/detail/"), "", DetailCompiler.SaveToJson(JsonData, DataType.Object, '\"')) { IsCompile = false, ResultTag = "Result" }.Run(User, RunOption, new JsonObject());
                if (WebResult != null)
                {
                    if (WebResult.ResultType == ResultType.Successful)
                    {
                        // When the reply wraps the release in "ReleaseJson", Result is replaced by
                        // that inner list. The program header must then sit under its "Program"
                        // key, and Program.Load reads the rest of the release from the same list.
                        if (WebResult.Result["ReleaseJson"] != null && WebResult.Result["ReleaseJson"].Items != null)
                        {
                            WebResult.Result = WebResult.Result["ReleaseJson"].Items;

                            if (WebResult.Result["Program"] != null)
                            {
                                Message = new ActionMessage(ResultType.Successful, Messages.Success);

                                var Program = new ProgramInfo(WebResult.Result["Program"].Items);
                                Program.Load(User, RunOption, WebResult.Result);

                                return Program;
                            }
                            else
                            {
                                Message = new ActionMessage(WebResult.ResultType, Code.Message(WebResult.ResultType), User.Message(Code.Message(WebResult.ResultType)));
                                return null;
                            }
                        }
                        else
                        {
                            // Without a ReleaseJson wrapper, the reply itself is taken as the
                            // program's fields and nothing further is loaded.
                            Message = new ActionMessage(ResultType.Successful, Messages.Success);

                            return new ProgramInfo(WebResult.Result);
                        }
                    }
                    Message = new ActionMessage(WebResult.ResultType, Code.Message(WebResult.ResultType), User.Message(Code.Message(WebResult.ResultType)));
                    return null;
                }
                Message = new ActionMessage(ResultType.Error, Messages.ErrorInProcess, "Result is Null");
                return null;
            }
        }
        catch (Exception ex)
        {
            // Unlike GetProgram, this path logs the exception before returning null.
            Application.Savelog(User, RunOption, LogType.Error, ResultType.StatusError, "Error In Run Web Service ", "Error in Apps", ex.Message);
            Message = new ActionMessage(ResultType.Error, Messages.ErrorInProcess, ex.Message);
            return null;
        }
    }

    /// <summary>
    /// Lists a program's releases through BaseRepository.GetInformWebService. On a Successful reply
    /// with a "Releases" entry, the result is narrowed to that entry's items; any other reply is
    /// returned unchanged. An exception is logged and gives null.
    /// </summary>
    public static WebServiceResult ProgramReleases(AdvUser User, RunOption RunOption, ProgramInfo SelectProgram)
    {
        try
        {
            using (JsonList JsonData = new JsonObject { { "ProgramCode", SelectProgram.ProgramCode } })
            {
                WebServiceResult WebResult = BaseRepository.GetInformWebService(User, RunOption, JsonData, "/Business/Program/Releases/", DetailCompiler.SaveToJson(JsonData, DataType.Object, '\"'));
                if (WebResult.ResultType == ResultType.Successful && WebResult.Result["Releases"] != null)
                {
                    WebResult.Result = WebResult.Result["Releases"].Items;
                }
                return WebResult;
            }
        }
        catch (Exception ex)
        {
            Application.Savelog(User, RunOption, LogType.Error, ResultType.StatusError, "Error In Run Web Service ", "Error in Apps", ex.Message);
            return null;
        }
    }

    /// <summary>
    /// Fetches the release of one program for a business and returns the raw service result. An
    /// exception is logged and gives null.
    /// </summary>
    public static WebServiceResult ProgramRelease(AdvUser User, RunOption RunOption, Business SelectBusiness, ProgramBase SelectProgram)
    {
        try
        {
            using (JsonList JsonData = new JsonObject { { "BusinessGuid", SelectBusiness.BusinessCode }, { "ProgramCode", SelectProgram.ProgramCode } })
            {
                return BaseRepository.GetInformWebService(User, RunOption, JsonData, "/Business/Program/Release/", DetailCompiler.SaveToJson(JsonData, DataType.Object, '\"'));
            }
        }
        catch (Exception ex)
        {
            Application.Savelog(User, RunOption, LogType.Error, ResultType.StatusError, "Error In Run Web Service ", "Error in Apps", ex.Message);
            return null;
        }
    }

    #endregion

    #region DataBaseModels

    /// <summary>
    /// Downloads the data-model list for one program version, which SyncDataBase uses as the remote
    /// side. ResultTag "Result.Items" makes each element of Result one model, built by ProgramModel
    /// from its Items. Any non-null reply is walked into a ProgramModels, while a null reply or an
    /// exception gives null.
    /// </summary>
    internal static ProgramModels GetDataModels(AdvUser User, RunOption RunOption, string BusinessCode, string ProgramCode, string ProgramVersion)
    {
        try
        {
            using (JsonList JsonData = new JsonObject { { "BusinessGuid", BusinessCode }, { "ProgramCode", ProgramCode }, { "ProgramVersion", ProgramVersion } })
            {
                WebServiceResult WebResult = new WebService(WebServiceType.JSON, UltraUrl.Combine(BaseUrl, "/database/list/"), "", DetailCompiler.SaveToJson(JsonData, DataType.Object, '\"')) { IsCompile = false, ResultTag = "Result.Items" }.Run(User, RunOption, new JsonObject());
                if (WebResult != null)
                {
                    var Models = new ProgramModels();
                    AdvDataRow DataRow = new AdvDataRow();
                    foreach (var Item in WebResult.Result)
                    {
                        Models.Add(new ProgramModel(Item.Items));
                    }
                    return Models;
                }
                return null;
            }
        }
        catch (Exception)
        {
            return null;
        }
    }

    /// <summary>
    /// Fetches one model by schema and name. The reply must be Successful and carry a Message of
    /// "Ok" in any letter case; otherwise, and on an exception, the result is null.
    /// </summary>
    public static ProgramModel GetDataModel(AdvUser User, RunOption RunOption, string BusinessCode, string ProgramCode, string ProgramVersion, string ModelSchema, string ModelName)
    {
        try
        {
            using (JsonList JsonData = new JsonArray { { "BusinessGuid", BusinessCode }, { "ProgramCode", ProgramCode }, { "ProgramVersion", ProgramVersion }, { "ModelSchema", ModelSchema }, { "ModelName", ModelName } })
            {
                using (WebService WebService = new WebService(WebServiceType.JSON, UltraUrl.Combine(BaseUrl, "/database/detail/"), "", DetailCompiler.SaveToJson(JsonData, DataType.Object, '\"')))
                {
                    WebService.IsCompile = false;
                    WebService.ResultTag = "Result";
                    using (WebServiceResult WebResult = WebService.Run(User, RunOption, new JsonObject()))
                    {
                        if (WebResult != null)
                        {
                            if (WebResult.ResultType == ResultType.Successful)
                            {
                                if (string.Equals(WebResult.Result.Get("Message"), "Ok", StringComparison.OrdinalIgnoreCase))
                                {
                                    // When ModelScript is present, it holds the model as JSON text
                                    // and is parsed with the user's number format before the model
                                    // is built. Without it, the result's own fields are used.
                                    if (!WebResult.Result.IsNull("ModelScript"))
                                    {
                                        using (JsonList Objects = JsonParser.Parser(WebResult.Result["ModelScript"].ToString(), User.NumberFormat(RunOption), out ActionMessage Message))
                                        {
                                            return new ProgramModel(Objects);
                                        }
                                    }
                                    return new ProgramModel(WebResult.Result);
                                }
                                return null;
                            }
                            return null;
                        }
                        return null;
                    }
                }
            }
        }
        catch (Exception)
        {
            return null;
        }
    }

    #endregion

    #region Send

    /// <summary>
    /// Uploads a whole program: its code, its version string and the compiled program JSON from
    /// ProgramCompiler under ProgramJson. No ResultTag is set, the raw WebServiceResult goes back
    /// to the caller, and exceptions propagate.
    /// </summary>
    public static WebServiceResult Send(AdvUser User, RunOption RunOption, ProgramInfo SelectProgram)
    {
        using (Json JsonData = new Json())
        {
            JsonData.Add("ProgramCode", SelectProgram.ProgramCode);
            // ProgramVersion is sent through ToString, so SelectProgram.ProgramVersion must be set
            // before this call.
            JsonData.Add("ProgramVersion", SelectProgram.ProgramVersion.ToString());

            var ProgramJson = JsonData.Add("ProgramJson", "");
            ProgramJson.Type = DataType.Object;
            ProgramJson.Items = ProgramCompiler.SaveToJson(User, RunOption, SelectProgram).ToArray();

            using (WebService WebService = new WebService(WebServiceType.JSON, UltraUrl.Combine(BaseUrl, "/send/"), "", JsonData.SaveToString()))
            {
                WebService.IsCompile = false;
                return WebService.Run(User, RunOption, new JsonObject());
            }
        }
    }

    /// <summary>
    /// Uploads one data model. ModelHash is Code.Md5 over SaveToJson().ToString(), the same form
    /// SyncDataBase uses for local models, so equal model JSON gives equal hashes on both sides.
    /// </summary>
    public static ActionResult SendModel(AdvUser User, RunOption RunOption, ProgramInfo SelectProgram, ProgramModel Model)
    {
        using (Json JsonData = new Json())
        {
            JsonData.Add("ProgramCode", SelectProgram.ProgramCode);
            JsonData.Add("ProgramVersion", SelectProgram.ProgramVersion.ToString());

            JsonData.Add("ModelCode", Model.ModelCode);
            // ModelType is sent as its integer value.
            JsonData.Add("ModelType", (int)Model.ModelType);
            JsonData.Add("ModelSchema", Model.ModelSchema);
            JsonData.Add("ModelName", Model.ModelName);

            var Json = Model.SaveToJson();
            JsonData.Add("ModelHash", Code.Md5(Json.ToString()));

            var ModelScript = JsonData.Add("ModelScript", "");
            ModelScript.Items = Json.ToArray();
            ModelScript.Type = DataType.Object;

            WebServiceResult WebResult = new WebService(WebServiceType.JSON, UltraUrl.Combine(BaseUrl, "/Database/Send/"), "", JsonData.ToString()) { IsCompile = false, ResultTag = "Result" }.Run(User, RunOption, new JsonObject());
            if (WebResult != null)
            {
                // The ActionResult carries only the name of the reply's result type, for example
                // "Successful".
                return new ActionResult(WebResult.ResultType.ToString());
            }
            return new ActionResult(ResultType.Error, User.Message(Messages.ErrorObjectIsNull));
        }
    }

    #endregion

    #region Objects

    /// <summary>
    /// Reads one page of the program's remote objects. The page size is the current business's
    /// MaxRowCount, and PageIndex selects the page, with 0 as the first. ObjectCount is copied only
    /// when it is present and parses as an int; otherwise it keeps its default. A null reply gives
    /// null.
    /// </summary>
    public static ObjectSyncs GetObjects(AdvUser User, RunOption RunOption, string ProgramCode, string ProgramVersion, int PageIndex)
    {
        using (Json JsonData = new Json())
        {
            JsonData.Add("ProgramCode", ProgramCode);
            JsonData.Add("ProgramVersion", ProgramVersion);
            JsonData.Add("PagingCount", User.Business(RunOption).MaxRowCount);
            JsonData.Add("PageIndex", PageIndex);

            var Result = new WebService(WebServiceType.JSON, UltraUrl.Combine(BaseUrl, "/object/list/"), "", JsonData.ToString()) { IsCompile = false, ResultTag = "Result" }.Run(User, RunOption, new JsonObject());
            if (Result != null)
            {
                var Objects = new ObjectSyncs();
                if (!Result.Result.IsNullOrEmpty("ObjectCount") && int.TryParse(Result.Result["ObjectCount"].ToString(), out int ObjectCount))
                {
                    Objects.ObjectCount = ObjectCount;
                }
                // A missing or empty Items entry leaves the collection empty, but it is still
                // returned.
                if (Result.Result["Items"] != null)
                {
                    if (Result.Result["Items"].Items != null)
                    {
                        foreach (var Item in Result.Result["Items"].Items)
                        {
                            Objects.Add(new ObjectSync(User, RunOption, Item.Items));
                        }
                    }
                }
                return Objects;
            }
            return null;
        }
    }

    /// <summary>
    /// Downloads one object's definition. ObjectJson may arrive as structured items, which are used
    /// directly, or as a JSON string, which is parsed with the user's number format; both forms go
    /// through ObjectHandler.LoadFromJson. Any failure along the way, including an exception,
    /// yields null.
    /// </summary>
    public static AdvObject GetObject(AdvUser User, RunOption RunOption, string ProgramCode, string ProgramVersion, string ObjectCode)
    {
        try
        {
            using (JsonList JsonData = new JsonArray { { "ProgramCode", ProgramCode }, { "ProgramVersion", ProgramVersion }, { "ObjectCode", ObjectCode } })
            {
                using (WebService WebService = new WebService(WebServiceType.JSON, UltraUrl.Combine(BaseUrl, "/object/detail/"), "", DetailCompiler.SaveToJson(JsonData, DataType.Object, '\"')))
                {
                    WebService.IsCompile = false;
                    WebService.ResultTag = "Result";
                    using (WebServiceResult WebResult = WebService.Run(User, RunOption, new JsonArray()))
                    {
                        if (WebResult != null && WebResult.ResultType == ResultType.Successful)
                        {
                            var Object = WebResult.Result["ObjectJson"];
                            if (Object != null)
                            {
                                if (Object.Items != null && Object.Items.Count > 0)
                                {
                                    return ObjectHandler.LoadFromJson(User, RunOption, Object.Items, out ActionMessage Message);
                                }
                                using (JsonList Objects = JsonParser.Parser(Object.ToString(), User.NumberFormat(RunOption), out ActionMessage Message))
                                {
                                    if (Objects != null)
                                    {
                                        return ObjectHandler.LoadFromJson(User, RunOption, Objects, out Message);
                                    }
                                    return null;
                                }
                            }
                            return null;
                        }
                        return null;
                    }
                }
            }
        }
        catch (Exception)
        {
            return null;
        }
    }

    /// <summary>
    /// Uploads one object. It first serializes the object and hashes it with Code.Md5. If that hash
    /// differs from the stored ObjectHash, it returns an "Update Hash" result and sends nothing, so
    /// the stored hash must match the current JSON before the object can be sent.
    /// </summary>
    public static ActionResult SendObject(AdvUser User, RunOption RunOption, AdvObject Object, ProgramInfo SelectProgram)
    {
        var ObjectJson = ObjectHandler.SaveToJson(User, RunOption, Object, out ActionMessage OutMessage);
        if (ObjectJson == null)
        {
            // A failed serialization returns the error page built from the handler's message.
            return UltraPage.ShowError(User, RunOption, OutMessage);
        }

        var Md5Hash = Code.Md5(ObjectJson.SaveToJson(DataType.Object));
        if (Md5Hash != Object.ObjectHash)
        {
            return new ActionResult("Update Hash");
        }

        using (Json JsonData = new Json())
        {
            JsonData.Add("ProgramCode", SelectProgram.ProgramCode);
            JsonData.Add("ProgramVersion", SelectProgram.ProgramVersion.ToString());
            JsonData.Add("ObjectCode", Object.ObjectCode);
            JsonData.Add("ObjectName", Object.ObjectName);
            JsonData.Add("ObjectHash", Md5Hash);
            var ObjectScript = JsonData.Add("ObjectJson", "");
            ObjectScript.Type = DataType.Object;
            ObjectScript.Items = ObjectJson.ToArray();

            using (WebService WebService = new WebService(WebServiceType.JSON, UltraUrl.Combine(BaseUrl, "/object/Send/"), "", JsonData.SaveToJson(DataType.Object)))
            {
                WebService.IsCompile = false;
                WebService.ResultTag = "Result";
                using (WebServiceResult WebResult = WebService.Run(User, RunOption, new JsonArray()))
                {
                    if (WebResult != null)
                    {
                        return new ActionResult(WebResult.ResultType.ToString());
                    }
                    return new ActionResult(ResultType.Error, User.Message(Messages.ErrorObjectIsNull));
                }
            }
        }
    }

    #endregion

    #region Content

    /// <summary>
    /// Reads one page of remote contents, sized by the business's MaxRowCount. The request list is
    /// also passed as the run argument of WebService.Run. A null reply gives null, and a reply
    /// without Items gives an empty ProgramContents.
    /// </summary>
    public static ProgramContents GetContents(AdvUser User, RunOption RunOption, ProgramInfo SelectProgram, int PageIndex)
    {
        using (JsonList JsonData = new JsonArray())
        {
            JsonData.Add("ProgramCode", SelectProgram.ProgramCode);
            JsonData.Add("ProgramVersion", SelectProgram.ProgramVersion.ToString());
            JsonData.Add("PagingCount", User.Business(RunOption).MaxRowCount);
            JsonData.Add("PageIndex", PageIndex);
            WebServiceResult WebResult = new WebService(WebServiceType.JSON, UltraUrl.Combine(BaseUrl, "/content/list/"), "", DetailCompiler.SaveToJson(JsonData, DataType.Object, '\"')) { IsCompile = false, ResultTag = "Result" }.Run(User, RunOption, JsonData);
            if (WebResult != null)
            {
                var Contents = new ProgramContents();
                if (WebResult.Result["Items"] != null)
                {
                    if (WebResult.Result["Items"].Items != null)
                    {
                        foreach (var Item in WebResult.Result["Items"].Items)
                        {
                            Contents.Add(new ProgramContent(Item.Items));
                        }
                    }
                }
                return Contents;
            }
            return null;
        }
    }

    /// <summary>
    /// Uploads one content item with its plain fields plus its full JSON under ContentJson.
    /// ContentHash is Code.Md5 over ToJson().SaveToJson(DataType.Object), the same form SyncContent
    /// uses to hash local contents.
    /// </summary>
    public static ActionResult SendContent(AdvUser User, RunOption RunOption, ProgramContent Contect, ProgramInfo SelectProgram)
    {
        using (Json JsonData = new Json())
        {
            JsonData.Add("ProgramCode", SelectProgram.ProgramCode);
            JsonData.Add("ProgramVersion", SelectProgram.ProgramVersion.ToString());

            JsonData.Add("ContentCode", Contect.ContentCode);
            JsonData.Add("ContentName", Contect.ContentName);
            JsonData.Add("ContentText", Contect.ContentText);
            JsonData.Add("ContentDate", Contect.ContentDate);

            var Json = Contect.ToJson();
            var Md5 = Code.Md5(Json.SaveToJson(DataType.Object));
            JsonData.Add("ContentHash", Md5);
            var ContentScript = JsonData.Add("ContentJson", "");
            ContentScript.Type = DataType.Object;
            ContentScript.Items = Json.ToArray();

            WebServiceResult WebResult = new WebService(WebServiceType.JSON, UltraUrl.Combine(BaseUrl, "/content/Send/"), "", JsonData.SaveToJson(DataType.Object)) { IsCompile = false, ResultTag = "Result" }.Run(User, RunOption, new JsonObject());
            if (WebResult != null)
            {
                return new ActionResult(WebResult.ResultType, WebResult.ResultType.ToString());
            }
            return new ActionResult(ResultType.Error, User.Message(Messages.ErrorObjectIsNull));
        }
    }

    #endregion

    #region Checker

    /// <summary>
    /// Builds the database comparison between the remote model list for the current business and
    /// program version and the models loaded from the local database. Each local ModelHash is
    /// recomputed first in the form SendModel sends, so the checker compares hashes made the same
    /// way.
    /// </summary>
    public static DataModelSyncs SyncDataBase(AdvUser User, RunOption RunOption, ProgramBase SelectProgram)
    {
        using (ProgramModels CurrentDataModels = GetDataModels(User, RunOption, User.Business(RunOption).BusinessCode, SelectProgram.ProgramCode, SelectProgram.ProgramVersion.ToString()))
        {
            using (ProgramModels ProgramModels = ProgramModelHandler.LoadFormDataBase(User, RunOption, SelectProgram))
            {
                foreach (ProgramModel Model in ProgramModels)
                {
                    var Json = Model.SaveToJson();
                    Model.ModelHash = Code.Md5(Json.ToString());
                }

                return DataModelChecker.Check(User, RunOption, CurrentDataModels, ProgramModels);
            }
        }
    }

    /// <summary>
    /// Compares the program held on the service, fetched with GetProgram for the user's current
    /// business, with the local SelectProgram.
    /// </summary>
    public static Syncs SyncRelease(AdvUser User, RunOption RunOption, ProgramInfo SelectProgram)
    {
        using (var Program = GetProgram(User, RunOption, User.Business(RunOption), SelectProgram, out ActionMessage Message))
        {
            return ProgramChecker.Check(User, RunOption, Program, SelectProgram);
        }
    }

    /// <summary>
    /// Compares only the first page (index 0) of remote contents with the first page of local
    /// contents. Each local content is rehashed the way SendContent does before the comparison.
    /// </summary>
    public static ContentSyncs SyncContent(AdvUser User, RunOption RunOption, ProgramInfo SelectProgram)
    {
        using (var Contents = GetContents(User, RunOption, SelectProgram, 0))
        {
            using (var ProgramContents = ProgramContentHandler.Loads(User, RunOption, SelectProgram, 0, out int ObjectCount))
            {
                foreach (var Content in ProgramContents)
                {
                    var Json = Content.ToJson();
                    var Md5 = Code.Md5(Json.SaveToJson(DataType.Object));
                    Content.ContentHash = Md5;
                }
                return ProgramContentChecker.Check(User, RunOption, Contents, ProgramContents);
            }
        }
    }

    /// <summary>
    /// Compares the first page of remote objects with the program's local objects. A local object
    /// with no stored hash is opened in full, its hash is saved through
    /// ObjectHandler.UpdateObjectHash, and the returned value is copied onto the listed object so
    /// the checker sees it. Objects that already have a hash keep it.
    /// </summary>
    public static ObjectSyncs SyncObjects(AdvUser User, RunOption RunOption, ProgramBase SelectProgram)
    {
        using (var Objects = GetObjects(User, RunOption, SelectProgram.ProgramCode, SelectProgram.ProgramVersion.ToString(), 0))
        {
            using (var ProgramObjects = ObjectHandler.Loads(User, RunOption, SelectProgram, false, false, false, false))
            {
                foreach (var Object in ProgramObjects)
                {
                    if (string.IsNullOrEmpty(Object.ObjectHash))
                    {
                        ObjectHandler.UpdateObjectHash(User, RunOption, ObjectHandler.Open(User, RunOption, Object.ObjectId, true, true), out string Hash);
                        Object.ObjectHash = Hash;
                    }
                }
                return ObjectChecker.Check(User, RunOption, Objects, ProgramObjects);
            }
        }
    }

    /// <summary>
    /// Returns the cached comparison for a program and fills in whichever of the Release, DataBase,
    /// Objects and Content parts are missing. Parts already present are not recomputed, so a later
    /// call for the same program name, in any letter case, returns the earlier results. All of
    /// this, including the remote calls, runs inside SyncResultLock, so concurrent checks wait for
    /// one another.
    /// </summary>
    public static SyncResult Check(AdvUser User, RunOption RunOption, ProgramBase SelectProgram)
    {
        SyncResult Result;
        lock (SyncResultLock)
        {
            if (!SyncResult.ContainsKey(SelectProgram.ProgramName))
            {
                Result = new SyncResult();
                SyncResult.Add(SelectProgram.ProgramName, Result);
            }
            else
            {
                Result = SyncResult[SelectProgram.ProgramName];
            }

            if (!Result.ContainsKey("Release"))
            {
                Result.Add("Release", SyncRelease(User, RunOption, SelectProgram));
            }
            if (!Result.ContainsKey("DataBase"))
            {
                Result.Add("DataBase", SyncDataBase(User, RunOption, SelectProgram));
            }
            if (!Result.ContainsKey("Objects"))
            {
                Result.Add("Objects", SyncObjects(User, RunOption, SelectProgram));
            }
            if (!Result.ContainsKey("Content"))
            {
                Result.Add("Content", SyncContent(User, RunOption, SelectProgram));
            }
        }
        return Result;
    }

    /// <summary>
    /// Guards SyncResult and the per-program SyncResult entries while Check fills them.
    /// </summary>
    private static readonly object SyncResultLock = new object();

    /// <summary>
    /// Shared by all users and calls. Nothing in this class removes entries; Check writes it under
    /// SyncResultLock, since Dictionary is not safe for concurrent writes.
    /// </summary>
    public static Dictionary<string, SyncResult> SyncResult = new Dictionary<string, SyncResult>(StringComparer.OrdinalIgnoreCase);

    /// <summary>
    /// Answers an action from the cache that Check filled. The part of Action before the first dot
    /// picks the entry, so "Objects.Count" looks up "Objects", and an action without a dot is used
    /// whole. A program or entry missing from the cache gives an error result naming the action;
    /// otherwise the entry's Check() value is returned as text.
    /// </summary>
    public static FunctionResult GetOption(AdvUser User, RunOption RunOption, string ProgramName, string Action, JsonList ActionList, AdvDataRow DataRow)
    {
        string FunctionAction = null;
        if (Action.Contains('.'))
        {
            FunctionAction = Action.Substring(0, Action.IndexOf('.'));
        }

        if (SyncResult.ContainsKey(ProgramName))
        {
            SyncResult MyResult = SyncResult[ProgramName];
            if (MyResult != null)
            {
                var Result = MyResult[FunctionAction ?? Action];
                if (Result != null)
                {
                    return new FunctionResult(Result.Check().ToString());
                }
            }
        }
        return new FunctionResult(ResultType.Error, Action);
    }
    #endregion
}
