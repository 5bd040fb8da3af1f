/*
 * Wraps the platform repository web service. Each method builds a JSON request carrying the static
 * Platform code and version, plus business, file, plugin or release details where needed, and
 * posts it to a path under BaseUrl. The reply is turned into a PlatformInfo, AdvFiles, AdvData,
 * AdvResult or an out ActionMessage. Thrown errors are caught and returned as unsuccessful
 * results, and some methods also log them. The check region compares repository state with local
 * data models and files, and Check caches each comparison in the shared static SyncResult, which
 * GetOption later reads by action name.
 */
using System;
using System.Linq;

public static class RepositoryPlatform {
    /// <summary>
    /// Root path for every request in this class except PlatformAnalyze, which passes its own path
    /// to BaseRepository; each method appends its endpoint with UltraUrl.Combine. As a public
    /// static field that is not readonly, assigning it redirects all later calls.
    /// </summary>
    public static string BaseUrl =
        UltraUrl.Combine(PlatformDefault.WebSiteApp, "/Services/Repository/platform/");

    #region base
    /// <summary>
    /// Requests the platform detail for the current Platform code and version. Only a Successful
    /// reply yields a PlatformInfo built from Result.Result, with a Success message; any other
    /// result type gives null and ErrorInProcess. Exceptions, including any thrown while the
    /// request is built, are logged through Application.Savelog and returned as null with the
    /// exception text in Message.
    /// </summary>
    public static PlatformInfo Get(AdvUser User, RunOption RunOption, out ActionMessage Message) {
        JsonList JsonPost;
        WebService WebService;
        WebServiceResult Result;
        try {
            // The request list is serialized into the WebService body inside this block. It is
            // disposed when the block exits, including on the early returns.
            using (JsonPost = new JsonArray()) {
                JsonPost.Add("PlatformCode", Platform.PlatformCode);
                JsonPost.Add("PlatformVersion", Platform.PlatformVersion);
                // IsCompile is false and ResultTag is "Result", as in most calls here; SendFile
                // and SendPlugin leave ResultTag unset.
                WebService = new WebService(WebServiceType.JSON, UltraUrl.Combine(BaseUrl, "/detail/"), "",
                    DetailCompiler.SaveToJson(JsonPost, DataType.PureJson, '"')) {
                    IsCompile = false,
                    ResultTag = "Result"
                };
                // The request data goes in through the serialized body given to the constructor,
                // while Run itself receives only an empty JsonObject.
                if ((Result = WebService.Run(User, RunOption, new JsonObject())).ResultType == ResultType.Successful) {
                    Message = new ActionMessage(ResultType.Successful, Messages.Success);
                    return new PlatformInfo(Result.Result);
                } else {
                    Message = new ActionMessage(ResultType.UnSuccessful, Messages.ErrorInProcess,
                        "Result is Null");
                    return null;
                }
            }
        } catch (Exception Ex) {
            Application.Savelog(User, RunOption, LogType.Execution, ResultType.ErrorSystemProcess,
                "Error In Run Web Service ", "Error in Apps", Ex.Message);
            Message = new ActionMessage(ResultType.UnSuccessful, Messages.ErrorInProcess, Ex.Message);
            return null;
        }
    }
    /// <summary>
    /// Posts the default detail that BaseRepository.DefaultDetail builds from BaseDetail to the
    /// check endpoint. It returns the raw WebServiceResult without inspecting its type, so the
    /// caller decides what counts as success. On exception it logs and returns null, so callers
    /// must handle null.
    /// </summary>
    public static WebServiceResult CheckPlatform(AdvUser User, RunOption RunOption, Parameters BaseDetail) {
        JsonList JsonSend;
        WebService WebService;
        WebServiceResult Result;
        try {
            using (JsonSend = BaseRepository.DefaultDetail(User, RunOption, BaseDetail)) {
                WebService = new WebService(WebServiceType.JSON, UltraUrl.Combine(BaseUrl, "/check/"), "",
                    DetailCompiler.SaveToJson(JsonSend, DataType.PureJson, '"')) {
                    IsCompile = false,
                    ResultTag = "Result"
                };
                return Result = WebService.Run(User, RunOption, new JsonObject());
            }
        } catch (Exception Ex) {
            Application.Savelog(User, RunOption, LogType.Execution, ResultType.ErrorSystemProcess,
                "Error In Run Web Service ", "Error in Apps", Ex.Message);
            return null;
        }
    }
    /// <summary>
    /// Forwards BaseDetail, serialized as pure JSON, to BaseRepository.GetInformWebService with the
    /// business analyze path rather than a path under BaseUrl. Errors are logged and give null.
    /// </summary>
    public static WebServiceResult PlatformAnalyze(AdvUser User, RunOption RunOption, JsonList BaseDetail) {
        try {
            return BaseRepository.GetInformWebService(User, RunOption, BaseDetail, "/business/platform/Analyze/",
                DetailCompiler.SaveToJson(BaseDetail, DataType.PureJson, '"'));
        } catch (Exception Ex) {
            Application.Savelog(User, RunOption, LogType.Execution, ResultType.ErrorSystemProcess,
                "Error In Run Web Service ", "Error in Apps", Ex.Message);
            return null;
        }
    }
    #endregion base
    #region file function
    /// <summary>
    /// Lists repository files of one AdvFileType for the current platform. A null or empty
    /// PlatformCode returns null with ErrorNotEnoughParam before any request is made. Success needs
    /// a non-null Successful reply whose Result has a "Files" entry with non-null Items, and each
    /// child item becomes one AdvFile. Example: a Files entry with two items gives an AdvFiles of
    /// two and a Success message, and an empty Items list gives an empty AdvFiles, still marked
    /// Success.
    /// </summary>
    public static AdvFiles GetFiles(AdvUser User, RunOption RunOption, AdvFileType FileType, out ActionMessage Message) {
        JsonList JsonPost;
        WebService WebService;
        WebServiceResult Result;
        JsonItem Items;
        AdvFiles LocalFiles;
        try {
            if (string.IsNullOrEmpty(Platform.PlatformCode)) {
                Message = new ActionMessage(ResultType.UnSuccessful, Messages.ErrorNotEnoughParam,
                    "PlatformCode is empty");
                return null;
            } else {
                using (JsonPost = new JsonArray()) {
                    JsonPost.Add("PlatformCode", Platform.PlatformCode);
                    JsonPost.Add("PlatformVersion", Platform.PlatformVersion);
                    // The enum is cast to its integer value and tagged numeric, so the request
                    // carries a number, not the enum name.
                    JsonPost.Add("FileType", (int) FileType, FieldType.Numeric);
                    WebService = new WebService(WebServiceType.JSON, UltraUrl.Combine(BaseUrl, "/file/list/"),
                        "", DetailCompiler.SaveToJson(JsonPost, DataType.PureJson, '"')) {
                        IsCompile = false,
                        ResultTag = "Result"
                    };
                    if ((Result = WebService.Run(User, RunOption, new JsonObject())) != null) {
                        if (Result.ResultType == ResultType.Successful) {
                            // A missing "Files" entry and a "Files" entry with null Items are both
                            // reported as ErrorEmptyData, with the text taken from User.Message.
                            if ((Items = Result.Result["Files"]) != null) {
                                if (Items.Items != null) {
                                    LocalFiles = new AdvFiles();
                                    foreach (JsonItem Json in Items.Items) {
                                        LocalFiles.Add(new AdvFile(Json.Items));
                                    }
                                    Message = new ActionMessage(ResultType.Successful, Messages.Success);
                                    return LocalFiles;
                                } else {
                                    Message = new ActionMessage(ResultType.UnSuccessful, Messages.ErrorEmptyData,
                                        User.Message(Messages.ErrorEmptyData));
                                    return null;
                                }
                            } else {
                                Message = new ActionMessage(ResultType.UnSuccessful, Messages.ErrorEmptyData,
                                    User.Message(Messages.ErrorEmptyData));
                                return null;
                            }
                        } else {
                            // A reply that is not Successful is handed whole to the ActionMessage
                            // constructor, which builds the message from the result itself.
                            Message = new ActionMessage(Result);
                            return null;
                        }
                    } else {
                        Message = new ActionMessage(ResultType.UnSuccessful, Messages.ErrorEmptyData,
                            "Result is Null");
                        return null;
                    }
                }
            }
        } catch (Exception Ex) {
            // Exceptions here are reported as ErrorEmptyData rather than ErrorInProcess as in Get,
            // and nothing is logged.
            Message = new ActionMessage(ResultType.UnSuccessful, Messages.ErrorEmptyData, Ex.Message);
            return null;
        }
    }
    /// <summary>
    /// Sends one file's metadata to the file send endpoint. The metadata includes the MD5 of the
    /// file content and, as FileCode, the MD5 of the file name. Success is judged by the reply's
    /// Message field equalling "Ok" ignoring case; in that case the reply's own ResultType is kept.
    /// Any other message becomes UnSuccessful with that message text, a null reply gives
    /// "SendError", and an exception gives its text.
    /// </summary>
    public static AdvResult SendFile(AdvUser User, RunOption RunOption, FileSystem SendSystem, AdvFileType FileType,
        AdvFile File) {
        JsonList JsonSend;
        WebService WebService;
        WebServiceResult Result;
        try {
            string fileHash;
            using (JsonSend = new JsonObject()) {
                // The content hash is read from the path SendSystem.MapPath resolves for this
                // user, while FileAddress is sent exactly as stored on the AdvFile.
                fileHash = Code.Md5File(SendSystem.MapPath(User, File.FileAddress));
                JsonSend.Add("BusinessGuid", User.Business(RunOption).BusinessCode);
                JsonSend.Add("PlatformCode", Platform.PlatformCode, FieldType.Text);
                JsonSend.Add("PlatformVersion", Platform.PlatformVersion, FieldType.Text);
                // FileCode depends only on FileName, so equal names give equal codes whatever
                // folder the files sit in.
                JsonSend.Add("FileCode", Code.Md5(File.FileName), FieldType.Text);
                JsonSend.Add("FileType", (int) FileType, FieldType.Numeric);
                JsonSend.Add("FileAddress", File.FileAddress, FieldType.Text);
                JsonSend.Add("FileHash", fileHash, FieldType.Text);
                WebService = new WebService(WebServiceType.JSON, UltraUrl.Combine(BaseUrl, "/file/Send/"), "",
                    DetailCompiler.SaveToJson(JsonSend, DataType.PureJson, '"')) {
                    IsCompile = false
                };
                // Unlike the other calls, JsonSend itself is passed to Run as well as being
                // serialized into the body.
                if ((Result = WebService.Run(User, RunOption, JsonSend)) != null) {
                    if (string.Equals(Result.Result.Get("Message"), "Ok", StringComparison.OrdinalIgnoreCase)) {
                        return new AdvResult(Result.ResultType, Result.Result.Get("Message"));
                    } else {
                        return new AdvResult(ResultType.UnSuccessful, Result.Result.Get("Message"));
                    }
                } else {
                    return new AdvResult(ResultType.UnSuccessful, "SendError");
                }
            }
        } catch (Exception Ex) {
            return new AdvResult(ResultType.UnSuccessful, Ex.Message);
        }
    }
    #endregion file function
    #region plugin function
    /// <summary>
    /// Publishes a plugin. PluginHandler serializes it, the MD5 of that pure-JSON text becomes
    /// PluginHash, and the serialized items are embedded under "PluginJson". PluginCode is the MD5
    /// of the plugin name, and a null PluginVersion is sent as "01.01.01". The reply is handled as
    /// in SendFile.
    /// </summary>
    public static AdvResult SendPlugin(AdvUser User, RunOption RunOption, FileSystem SendSystem, PluginInfo Plugin) {
        Json JsonPost;
        Json JsonSend;
        WebService WebService;
        WebServiceResult Result;
        try {
            using (JsonSend = new Json()) {
                JsonPost = PluginHandler.SaveToJson(User, RunOption, Plugin);
                string fileHash = Code.Md5(JsonPost.SaveToJson(DataType.PureJson));
                JsonSend.Add("BusinessGuid", User.Business(RunOption).BusinessCode);
                JsonSend.Add("PlatformCode", Platform.PlatformCode);
                JsonSend.Add("PlatformVersion", Platform.PlatformVersion);
                JsonSend.Add("PluginCode", Code.Md5(Plugin.PluginName));
                JsonSend.Add("PluginName", Plugin.PluginName);
                JsonSend.Add("PluginDate", Plugin.PluginDate);
                JsonSend.Add("PluginVersion", Plugin.PluginVersion != null ? Plugin.PluginVersion : "01.01.01");
                JsonSend.Add("PluginHash", fileHash);
                // The entry is added with an empty value, then retyped as PureJson and given the
                // plugin's items, so the plugin is written as JSON items rather than as a text
                // value.
                JsonItem JsonItem = JsonSend.Add("PluginJson", "");
                JsonItem.Type = DataType.PureJson;
                JsonItem.Items = JsonPost.ToArray();
                // Here both the WebService and its result sit in using blocks, so they are
                // disposed after the AdvResult has been built from the reply.
                using (WebService = new WebService(WebServiceType.JSON,
                    UltraUrl.Combine(BaseUrl, "/plugin/Send/"), "", JsonSend.SaveToJson(DataType.PureJson)) {
                    IsCompile = false
                }) {
                    using (Result = WebService.Run(User, RunOption, new JsonArray())) {
                        if (Result != null) {
                            if (string.Equals(Result.Result.Get("Message"), "Ok", StringComparison.OrdinalIgnoreCase)) {
                                return new AdvResult(Result.ResultType, Result.Result.Get("Message"));
                            } else {
                                return new AdvResult(ResultType.UnSuccessful, Result.Result.Get("Message"));
                            }
                        } else {
                            return new AdvResult(ResultType.UnSuccessful, "SendError");
                        }
                    }
                }
            }
        } catch (Exception Ex) {
            return new AdvResult(ResultType.UnSuccessful, Ex.Message);
        }
    }
    /// <summary>
    /// Fetches one plugin's detail by name. The plugin is identified by the MD5 of the name as
    /// PluginCode, together with the business and platform. A Successful reply becomes a
    /// PluginInfo; otherwise Message carries the text Code.Message gives for the result type.
    /// Exceptions give null, and Message carries ErrorInProcess with the exception text.
    /// </summary>
    public static PluginInfo GetPlugin(AdvUser User, RunOption RunOption, string PluginName,
        out ActionMessage Message) {
        Json JsonPost;
        WebService WebService;
        WebServiceResult Result;
        try {
            using (JsonPost = new Json()) {
                JsonPost.Add("BusinessGuid", User.Business(RunOption).BusinessCode);
                JsonPost.Add("PlatformCode", Platform.PlatformCode);
                JsonPost.Add("PlatformVersion", Platform.PlatformVersion);
                JsonPost.Add("PluginCode", Code.Md5(PluginName));
                JsonPost.Add("PluginName", PluginName);
                WebService = new WebService(WebServiceType.JSON,
                    UltraUrl.Combine(BaseUrl, "/plugin/detail/"), "", JsonPost.SaveToJson(DataType.PureJson)) {
                    IsCompile = false,
                    ResultTag = "Result"
                };
                // Only a non-null result of type Successful is treated as success.
                if ((Result = WebService.Run(User, RunOption, new JsonObject())) != null &&
                    Result.ResultType == ResultType.Successful) {
                    Message = new ActionMessage(ResultType.Successful, Messages.Success);
                    return new PluginInfo(Result.Result);
                } else {
                    Message = new ActionMessage(ResultType.UnSuccessful, Code.Message(Result.ResultType));
                    return null;
                }
            }
        } catch (Exception Ex) {
            Message = new ActionMessage(ResultType.UnSuccessful, Messages.ErrorInProcess, Ex.Message);
            return null;
        }
    }
    #endregion plugin function
    #region release function
    /// <summary>
    /// Lists the platform's releases as an AdvData table by passing the children of the "Releases"
    /// item, with their count, to JsonCompiler.ToData. Each failure returns an AdvData with -1 and
    /// a reason: an empty PlatformCode, a null reply, the reply's Note for a non-Successful type,
    /// or the ErrorEmptyData text when Releases or its items are missing.
    /// </summary>
    public static AdvData GetRelease(AdvUser User, RunOption RunOption, Parameters BaseDetail,
        Business selectBusiness) {
        JsonList JsonPost;
        WebService WebService;
        WebServiceResult Result;
        JsonItem Items;
        try {
            if (string.IsNullOrEmpty(Platform.PlatformCode)) {
                return new AdvData(ResultType.UnSuccessful, -1, "PlatformCode is empty");
            } else {
                using (JsonPost = new JsonArray()) {
                    JsonPost.Add("PlatformCode", Platform.PlatformCode);
                    JsonPost.Add("PlatformVersion", Platform.PlatformVersion);
                    WebService = new WebService(WebServiceType.JSON,
                        UltraUrl.Combine(BaseUrl, "/release/"), "", DetailCompiler.SaveToJson(JsonPost, DataType.PureJson, '"')) {
                        IsCompile = false,
                        ResultTag = "Result"
                    };
                    if ((Result = WebService.Run(User, RunOption, new JsonObject())) != null) {
                        if (Result.ResultType == ResultType.Successful) {
                            if ((Items = Result.Result["Releases"]) != null) {
                                if (Items.Items != null) {
                                    return JsonCompiler.ToData(User, RunOption, Items.Items, Items.Items.Count);
                                } else {
                                    return new AdvData(Result.ResultType, -1, User.Message(Messages.ErrorEmptyData));
                                }
                            } else {
                                return new AdvData(Result.ResultType, -1, User.Message(Messages.ErrorEmptyData));
                            }
                        } else {
                            return new AdvData(Result.ResultType, -1, Result.Note);
                        }
                    } else {
                        return new AdvData(ResultType.UnSuccessful, -1, "Result is Null");
                    }
                }
            }
        } catch (Exception Ex) {
            return new AdvData(ResultType.UnSuccessful, -1, Ex.Message);
        }
    }
    /// <summary>
    /// Publishes the current platform as a new release. Platform.SaveToJson serializes the whole
    /// platform; its MD5 becomes ReleaseHash, and the same list is embedded under ReleaseJson as
    /// pure JSON. Each call makes a fresh ReleaseCode from Code.GetGuid(32, ""), so sending the
    /// same version twice gives two different codes. Success needs a Successful reply whose Message
    /// is "Ok" ignoring case, and the returned text then comes from User.Message for that result
    /// type.
    /// </summary>
    public static AdvResult SendRelease(AdvUser User, RunOption RunOption, Parameters BaseDetail,
        Business selectBusiness) {
        JsonList JsonPost;
        WebService WebService;
        WebServiceResult Result;
        try {
            if (string.IsNullOrEmpty(Platform.PlatformCode)) {
                return new AdvResult(ResultType.UnSuccessful, "Platform Code is empty");
            } else {
                using (JsonPost = new JsonArray())
                using (JsonList JsonRelease = Platform.SaveToJson(User, RunOption)) {
                    JsonPost.Add("PlatformCode", Platform.PlatformCode);
                    // The platform's version and date are sent under the release names
                    // ReleaseVersion and ReleaseDate.
                    JsonPost.Add("ReleaseVersion", Platform.PlatformVersion, FieldType.Text);
                    JsonPost.Add("ReleaseCode", Code.GetGuid(32, ""), FieldType.Text);
                    JsonPost.Add("ReleaseDate", Platform.PlatformDate, FieldType.Text);
                    JsonPost.Add("ReleaseHash", Code.Md5(DetailCompiler.SaveToJson(JsonRelease, DataType.PureJson, '"')), FieldType.Text);
                    JsonItem Json = JsonPost.Add("ReleaseJson", "");
                    Json.Items = JsonRelease;
                    Json.Type = DataType.PureJson;
                    WebService = new WebService(WebServiceType.JSON,
                        UltraUrl.Combine(BaseUrl, "/release/send/"), "", DetailCompiler.SaveToJson(JsonPost, DataType.PureJson, '"')) {
                        IsCompile = false,
                        ResultTag = "Result"
                    };
                    if ((Result = WebService.Run(User, RunOption, new JsonObject())) != null) {
                        if (Result.ResultType == ResultType.Successful) {
                            if (string.Equals(Result.Result.Get("Message"), "Ok", StringComparison.OrdinalIgnoreCase)) {
                                return new AdvResult(Result.ResultType,
                                    User.Message(Code.Message(Result.ResultType)));
                            } else {
                                return new AdvResult(ResultType.UnSuccessful, Result.Result.Get("Message"));
                            }
                        } else {
                            return new AdvResult(Result.ResultType, User.Message(Code.Message(Result.ResultType)));
                        }
                    } else {
                        return new AdvResult(ResultType.UnSuccessful, "Result is Null");
                    }
                }
            }
        } catch (Exception Ex) {
            return new AdvResult(ResultType.UnSuccessful, Ex.Message);
        }
    }
    #endregion release function
    #region check function
    /// <summary>
    /// Compares data models. PlatformDataModels is initialised and its local models read. Next, the
    /// program models stored in the database for Platform.PlatformProgram are loaded, and each gets
    /// ModelHash set to the MD5 of its JSON text. DataModelChecker.Check then compares the two
    /// sets, so the hashes are already in place when Check receives the models.
    /// </summary>
    public static DataModelSyncs SyncDataBase(AdvUser User, RunOption RunOption) {
        PlatformDataModels.Initial();
        PlatformModels LocalPlatformModels = PlatformDataModels.GetItems();
        using (ProgramModels RepositoryPlatformModels =
            ProgramModelHandler.LoadFormDataBase(User, RunOption, Platform.PlatformProgram)) {
            foreach (ProgramModel Model in RepositoryPlatformModels) {
                Json Json = Model.SaveToJson();
                Model.ModelHash = Code.Md5(Json.ToString());
            }

            return DataModelChecker.Check(User, RunOption, LocalPlatformModels, RepositoryPlatformModels);
        }
    }
    /// <summary>
    /// Compares the repository's File-type list from GetFiles with the files directly in the local
    /// platform root, without subfolders. When GetFiles returns null, its message becomes the
    /// FileSyncs result. Each local FileHash is set to the MD5 of the file at its FileAddress
    /// before FileChecker.Check runs.
    /// </summary>
    public static FileSyncs SyncFile(AdvUser User, RunOption RunOption) {
        using (AdvFiles RepositoryPlatformFile = GetFiles(User, RunOption, AdvFileType.File, out ActionMessage Message)) {
            if (RepositoryPlatformFile == null) {
                return new FileSyncs(Message);
            } else {
                using (AdvFiles LocalFile = Platform.PlatformFiles.Files(User, RunOption, "/", "*.*",
                    System.IO.SearchOption.TopDirectoryOnly)) {
                    foreach (AdvFile File in LocalFile) {
                        File.FileHash = Code.Md5File(File.FileAddress);
                    }

                    return FileChecker.Check(User, RunOption, RepositoryPlatformFile, LocalFile);
                }
            }
        }
    }
    /// <summary>
    /// Makes no request and always returns an unsuccessful Syncs carrying ComingSoon.
    /// </summary>
    public static Syncs CheckRelease(AdvUser User, RunOption RunOption) {
        return new Syncs(new ActionMessage(ResultType.UnSuccessful, Messages.ComingSoon));
    }
    /// <summary>
    /// Compares the Javascript repository list with the local javascript folder; Check stores it
    /// under "Javascript".
    /// </summary>
    public static FileSyncs CheckThemes(AdvUser User, RunOption RunOption) {
        using (AdvFiles RepositoryPlatformFile = GetFiles(User, RunOption, AdvFileType.Javascript, out ActionMessage Message)) {
            if (RepositoryPlatformFile == null) {
                return new FileSyncs(Message);
            } else {
                // Unlike SyncFile, this walks every subdirectory below the folder.
                using (AdvFiles LocalFile = Platform.PlatformFiles.Files(User, RunOption, "/wwwroot/javascript/",
                    "*.*", System.IO.SearchOption.AllDirectories)) {
                    foreach (AdvFile File in LocalFile) {
                        File.FileHash = Code.Md5File(File.FileAddress);
                    }

                    return FileChecker.Check(User, RunOption, RepositoryPlatformFile, LocalFile);
                }
            }
        }
    }
    /// <summary>
    /// Compares the Themes repository list with the local themes folder; Check stores it under
    /// "Themes".
    /// </summary>
    public static FileSyncs CheckJavascript(AdvUser User, RunOption RunOption) {
        using (AdvFiles RepositoryPlatformFile = GetFiles(User, RunOption, AdvFileType.Themes, out ActionMessage Message)) {
            if (RepositoryPlatformFile == null) {
                return new FileSyncs(Message);
            } else {
                // Like the javascript scan, this walks every subdirectory below the folder.
                using (AdvFiles LocalFile = Platform.PlatformFiles.Files(User, RunOption, "/wwwroot/themes/", "*.*",
                    System.IO.SearchOption.AllDirectories)) {
                    foreach (AdvFile File in LocalFile) {
                        File.FileHash = Code.Md5File(File.FileAddress);
                    }

                    return FileChecker.Check(User, RunOption, RepositoryPlatformFile, LocalFile);
                }
            }
        }
    }
    /// <summary>
    /// Like CheckRelease, this returns a fixed ComingSoon result without any request.
    /// </summary>
    public static Syncs CheckLanguage(AdvUser User, RunOption RunOption) {
        return new Syncs(new ActionMessage(ResultType.UnSuccessful, Messages.ComingSoon));
    }
    /// <summary>
    /// Fills the shared static SyncResult lazily, computing each key only if it is absent. The
    /// first call therefore runs all six checks, and later calls return the cached entries
    /// unchanged. Nothing in this class removes keys, so getting fresh results means removing
    /// entries from SyncResult first.
    /// </summary>
    public static SyncResult Check(AdvUser User, RunOption RunOption) {
        if (!SyncResult.ContainsKey("Release")) {
            SyncResult.Add("Release", CheckRelease(User, RunOption));
        }

        if (!SyncResult.ContainsKey("DataBase")) {
            SyncResult.Add("DataBase", SyncDataBase(User, RunOption));
        }

        if (!SyncResult.ContainsKey("File")) {
            SyncResult.Add("File", SyncFile(User, RunOption));
        }

        // "Themes" is filled by CheckJavascript, which fetches the Themes file type, and
        // "Javascript" is filled by CheckThemes, which fetches the Javascript type.
        if (!SyncResult.ContainsKey("Themes")) {
            SyncResult.Add("Themes", CheckJavascript(User, RunOption));
        }

        if (!SyncResult.ContainsKey("Javascript")) {
            SyncResult.Add("Javascript", CheckThemes(User, RunOption));
        }

        if (!SyncResult.ContainsKey("Language")) {
            SyncResult.Add("Language", CheckLanguage(User, RunOption));
        }

        return SyncResult;
    }
    /// <summary>
    /// Looks up the cached sync entry under Action in lower case, so "File" is looked up as "file",
    /// and returns the text of its Check() as a FunctionResult. If the entry is null, the result is
    /// UnSuccessful and carries the action name.
    /// </summary>
    public static FunctionResult GetOption(AdvUser User, RunOption RunOption, string Action, JsonList ActionList,
        AdvDataRow DataRow, JsonList BaseDetail) {
        if (SyncResult[Action.ToLower()] != null) {
            return new FunctionResult(SyncResult[Action.ToLower()].Check().ToString());
        }

        return new FunctionResult(ResultType.UnSuccessful, Action);
    }
    #endregion check function
    /// <summary>
    /// Cache shared by Check and GetOption. Being static, its entries last for the life of the
    /// process and are shared by every user and call.
    /// </summary>
    public static SyncResult SyncResult = new SyncResult();
}
