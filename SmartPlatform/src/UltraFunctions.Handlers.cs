/*
 * Runs the script-based functions that UltraFunctions.Initial registers under codes such as Sql,
 * Data, Json, JsonParser, View, JavaScript, Web, WebService, Script and Run. Each handler has the
 * same signature and takes its script from FunctionDetail.Data. Most pass FunctionDetail.Option
 * through GetOption to get a target name: they either store their output in a RunOption variable
 * or data set under that name, or return the output directly. Scripts are expanded through
 * UltraCompiler.CompileUltra, ShortCodes.Compile or UltraData.Compile against the current DataRow
 * and BaseDetail, and several handlers write values back into BaseDetail for later steps to read.
 * The Web and WebService handlers first strip bracketed option tags from the script, then send
 * what remains as the request body.
 */
using System.Net.Http;

public static partial class UltraFunctions
{
    #region function
    /// <summary>
    /// Execute sql script
    /// </summary>
    /// <param name="User"></param>
    /// <param name="RunOption"></param>
    /// <param name="Base"></param>
    /// <param name="UltraItem"></param>
    /// <param name="FunctionDetail"></param>
    /// <param name="DataRow"></param>
    /// <param name="BaseDetail"></param>
    /// <returns></returns>
    public static ActionResult UltraSql(AdvUser User, RunOption RunOption, Ultra Base, UltraItem UltraItem, FunctionDetail FunctionDetail, AdvDataRow DataRow, JsonList BaseDetail)
    {
        // The program defaults to the user's program; a code of the form "sql<number>" picks
        // another one, while a bare "sql" keeps the default.
        int ProgramId = Code.UserProgram;
        string key = FunctionDetail.Code;
        if (key.StartsWith("sql", StringComparison.OrdinalIgnoreCase) && !string.Equals(key, "sql", StringComparison.OrdinalIgnoreCase))
        {
            // Every "sql" is removed, ignoring case, and the rest is parsed, so "SQL7" gives
            // ProgramId 7. If the rest is not a number, TryParse sets ProgramId to 0.
            int.TryParse(key.Replace("sql", "", StringComparison.OrdinalIgnoreCase), out ProgramId);
        }
        // The script is expanded before the program check below, so this compile runs even when no
        // query is executed.
        string script = UltraCompiler.CompileUltra(User, RunOption, Base, UltraItem, FunctionDetail.Data.ToString().Trim(), DataRow, BaseDetail).ToString();

        // The query runs only when User.Program returns a program for ProgramId. Otherwise the
        // method skips to the option step and still reports success.
        if (User.Program(RunOption, ProgramId) != null)
        {
            using (SqlOption DataSource = new SqlOption(SqlSource.Program))
            {
                using (AdvData Data = global::UltraData.Compile(User, RunOption, DataSource, script, DataRow, BaseDetail))
                {
                    // Each result table is visited in turn by switching TableIndex, because Read
                    // works on the current table.
                    for (int i = 0; i < Data.Tables.Count; i++)
                    {
                        Data.TableIndex = i;
                        // Only the first row of each table is read. A table with no rows adds
                        // nothing.
                        if (Data.Read())
                        {
                            for (int j = 0; j < Data.Columns.Count; j++)
                            {
                                // Column values go into BaseDetail by column name, in table order,
                                // so the return option below can refer to them.
                                BaseDetail.AddReplace(Data.Columns[j], Data[j].ToString());
                            }
                        }
                    }

                }
            }
        }

        // The registered option is "return [fieldName]": GetOption strips "return " and leaves
        // "[fieldName]", which is expanded against BaseDetail after the query has filled it. For
        // example, "return [Total]" yields the Total column from the first row.
        string Option = GetOption(FunctionDetail, "");
        if (!string.IsNullOrEmpty(Option))
        {
            return new ActionResult(ShortCodes.Compile(User, RunOption, Option, DataRow, BaseDetail));
        }
        return new ActionResult(ResultType.Success);
    }
    /// <summary>
    /// Read datatable script use UltraSelect
    /// </summary>
    /// <param name="User"></param>
    /// <param name="RunOption"></param>
    /// <param name="Base"></param>
    /// <param name="UltraItem"></param>
    /// <param name="FunctionDetail"></param>
    /// <param name="DataRow"></param>
    /// <param name="BaseDetail"></param>
    /// <returns></returns>
    public static ActionResult UltraData(AdvUser User, RunOption RunOption, Ultra Base, UltraItem UltraItem, FunctionDetail FunctionDetail, AdvDataRow DataRow, JsonList BaseDetail)
    {
        string key = FunctionDetail.Code;
        // Without a current program nothing is compiled, and the user gets the ErrorSelectProgram
        // message.
        if (User.Program(RunOption) != null)
        {
            string script = UltraCompiler.CompileUltra(User, RunOption, Base, UltraItem, FunctionDetail.Data.ToString().Trim(), DataRow, BaseDetail).ToString();
            using (SqlOption DataSource = new SqlOption(SqlSource.Program))
            {
                // Paging starts at row 0 and is capped at Application.MaxRowCount rows, so large
                // queries are truncated to that many rows.
                SqlPaging Paging = new SqlPaging(0, Application.MaxRowCount);
                using (Paging)
                {
                    // When no name or return option is given, the data set is stored under
                    // "Global". Otherwise it is stored under the option name, which is lowercased
                    // for a "name" option.
                    string Option = GetOption(FunctionDetail, "Global");
                    RunOption.AddData(Option, global::UltraData.Compile(User, RunOption, DataSource, Paging, script, DataRow, BaseDetail));
                }
            }
            return new ActionResult(ResultType.Success);
        }
        return new ActionResult(User.Message(Messages.ErrorSelectProgram));
    }
    /// <summary>
    /// Read script into json string
    /// </summary>
    /// <param name="User"></param>
    /// <param name="RunOption"></param>
    /// <param name="Base"></param>
    /// <param name="UltraItem"></param>
    /// <param name="FunctionDetail"></param>
    /// <param name="DataRow"></param>
    /// <param name="BaseDetail"></param>
    /// <returns></returns>
    public static ActionResult UltraJson(AdvUser User, RunOption RunOption, Ultra Base, UltraItem UltraItem, FunctionDetail FunctionDetail, AdvDataRow DataRow, JsonList BaseDetail)
    {
        // Program selection follows the same "sql<number>" rule as UltraSql. ProgramId and key are
        // computed here, but the query below does not use them.
        int ProgramId = Code.UserProgram;
        string key = FunctionDetail.Code;
        if (key.StartsWith("sql", StringComparison.OrdinalIgnoreCase) && key.ToLower() != "sql")
        {
            int.TryParse(key.Replace("sql", "", StringComparison.OrdinalIgnoreCase), out ProgramId);
        }

        ActionResult Result = new ActionResult(ResultType.Success);
        // The JSON wraps the rows under "Data" unless the option starts with "name". In that case
        // the option is lowercased and "name " or "name=" is removed, so "Name=Orders" gives the
        // key "orders".
        string ObjectName = "Data";
        if (FunctionDetail.Option != null)
        {
            if (FunctionDetail.Option.ToString().StartsWith("name", StringComparison.OrdinalIgnoreCase))
            {
                ObjectName = FunctionDetail.Option.ToString().ToLower().Replace("name ", string.Empty).Replace("name=", string.Empty);
            }
        }

        // The JSON is built by hand as {"<name>":[ ...rows... ]}, and every column value is
        // written as a quoted string.
        Result.Append("{\"" + ObjectName + "\":[");
        string script = UltraCompiler.CompileUltra(User, RunOption, Base, UltraItem, FunctionDetail.Data.ToString().Trim(), DataRow, BaseDetail).ToString();
        using (SqlOption DataSource = new SqlOption(SqlSource.Program))
        {
            using (AdvData Data = global::UltraData.Compile(User, RunOption, DataSource, script, DataRow, BaseDetail))
            {
                // AddRow is true only before the first row, so a comma goes in front of every row
                // after the first. With no rows the output is {"Data":[]}.
                bool AddRow = true;
                // Rows are read with Data.Read() without setting TableIndex, so only the table
                // Data is positioned on at this point is emitted.
                while (Data.Read())
                {
                    if (!AddRow)
                    {
                        Result.Append(",");
                    }
                    Result.Append("{");
                    for (int i = 0; i < Data.Columns.Count; i++)
                    {
                        // Each value is converted with ToString and passed through Code.Json
                        // before it is quoted. The comma check after it keeps a trailing comma off
                        // the last column.
                        Result.Append("\"" + Data.Columns[i] + "\":\"" + Code.Json(Data[i].ToString(), false) + "\"");
                        if (i < Data.Columns.Count - 1)
                        {
                            Result.Append(",");
                        }
                    }
                    Result.Append("}");
                    AddRow = false;
                }
            }
        }
        Result.Append("]}");
        // With a return or name option, the JSON text is stored as a string variable and an empty
        // ResultType.None result is returned instead of the text.
        string Option = GetOption(FunctionDetail, "");
        if (!string.IsNullOrEmpty(Option))
        {
            RunOption.ReplaceVariable(Option, Result.ToString(), FieldType.String);
            return new ActionResult(ResultType.None, string.Empty);
        }

        return Result;
    }
    /// <summary>
    /// Complies json string by parser
    /// </summary>
    /// <param name="User"></param>
    /// <param name="RunOption"></param>
    /// <param name="Base"></param>
    /// <param name="UltraItem"></param>
    /// <param name="FunctionDetail"></param>
    /// <param name="DataRow"></param>
    /// <param name="BaseDetail"></param>
    /// <returns></returns>
    public static ActionResult UltraJsonParser(AdvUser User, RunOption RunOption, Ultra Base, UltraItem UltraItem, FunctionDetail FunctionDetail, AdvDataRow DataRow, JsonList BaseDetail)
    {
        // FunctionDetail.Data is parsed as JSON using the user's number format. A null result
        // means the parse failed and leads to the InvalidModel "ERROR-JsonParser" result below.
        using (JsonList result = JsonParser.Parser(FunctionDetail.Data.ToString(), User.NumberFormat(RunOption), out ActionMessage Note))
        {
            if (result != null)
            {
                // With an option, the whole parsed tree is attached to one variable. Its Type is
                // Object when the root is a JsonObject and Array for any other root.
                string Option = GetOption(FunctionDetail, "");
                if (!string.IsNullOrEmpty(Option))
                {
                    JsonItem Item = RunOption.ReplaceVariable(Option, "", FieldType.String);
                    Item.Items = result;

                    if (result is JsonObject)
                    {
                        Item.Type = DataType.Object;
                    }
                    else
                    {
                        Item.Type = DataType.Array;
                    }
                }
                else
                {
                    // Without an option, each top-level item of the parsed JSON becomes its own
                    // variable, so {"a":1,"b":2} sets both a and b.
                    foreach (JsonItem item in result)
                    {
                        RunOption.ReplaceVariable(item);
                    }
                }
                return new ActionResult(ResultType.Success);
            }
            return new ActionResult(ResultType.InvalidModel, "ERROR-JsonParser");
        }
    }
    /// <summary>
    /// Read script in miniview
    /// </summary>
    /// <param name="User"></param>
    /// <param name="RunOption"></param>
    /// <param name="Base"></param>
    /// <param name="UltraItem"></param>
    /// <param name="FunctionDetail"></param>
    /// <param name="DataRow"></param>
    /// <param name="BaseDetail"></param>
    /// <returns></returns>
    public static ActionResult UltraView(AdvUser User, RunOption RunOption, Ultra Base, UltraItem UltraItem, FunctionDetail FunctionDetail, AdvDataRow DataRow, JsonList BaseDetail)
    {
        // The element index, row index and session group values below are only passed to a new
        // Ultra section when one is created.
        string script = FunctionDetail.Data.ToString();
        int ElementIndex = 1;
        int RowIndex = 1;
        int SessionGroupId = 0;
        ActionResult Result;
        // The markers are checked in order: [SQL first, then [DATABASE], then [SECTION; any other
        // script is only short-code expanded. A script that contains both [SQL and [DATABASE]
        // takes the SQL path.
        if (script.Contains("[SQL"))
        {
            // An opening [SQL without [/SQL] is logged and denied: a page gets a support note, and
            // any other caller gets only the message.
            if (!script.Contains("[/SQL]"))
            {
                Application.Savelog(User, RunOption, LogType.UltraRender, ResultType.Error, "ObjectView", "Can not parser function view", User.Message(Messages.ErrorFindUltraTag) + "[/SQL]");
                if (RunOption.IsPage())
                {
                    Result = UltraPage.ShowNote(User, RunOption, ResultType.Denied, Titles.Ultra, Messages.ErrorFindUltraTag, new Enum[] { Suggestions.CallWithSupport }, "", "");
                }
                else
                {
                    Result = new ActionResult(ResultType.Denied, User.Message(Messages.ErrorFindUltraTag));
                }
            }
            else
            {
                string querysource = "";
                // queryIndex of -1 means the block was not found. In that case no option is parsed
                // and the query text stays as returned.
                string queryscript = Code.GetInBetween(script, "[SQL", "[/SQL]", 0, out int queryIndex);
                if (queryIndex != -1)
                {
                    // The text before the first ']' holds the options and the rest is the query.
                    // For " programid=3]SELECT *", sqloption is "programid=3" and queryscript is
                    // "SELECT *".
                    string sqloption = queryscript.Substring(0, queryscript.IndexOf("]")).Replace("]", "").Trim();
                    queryscript = queryscript.Substring(queryscript.IndexOf("]") + 1);
                    // Short codes in the query are expanded before it is handed to CompileQuery.
                    queryscript = ShortCodes.Compile(User, RunOption, queryscript, DataRow, BaseDetail);

                    if (!string.IsNullOrEmpty(sqloption))
                    {
                        // Options are lowercased and split on single spaces. Both querysource= and
                        // programid= set the same value, and when both appear the later one wins.
                        string[] sqloptions = sqloption.ToLower().Split(' ');
                        foreach (string opt in sqloptions)
                        {
                            if (opt.Contains('=') && string.Equals(opt.Substring(0, opt.IndexOf('=')), "querysource", StringComparison.OrdinalIgnoreCase))
                            {
                                querysource = opt.Substring(opt.IndexOf('=') + 1);
                            }
                            if (opt.Contains('=') && string.Equals(opt.Substring(0, opt.IndexOf('=')), "programid", StringComparison.OrdinalIgnoreCase))
                            {
                                querysource = opt.Substring(opt.IndexOf('=') + 1);
                            }
                        }
                    }
                }
                // Everything up to and including the last [/SQL] (6 characters) is dropped. What
                // follows is the template rendered for the query result.
                script = script.Substring(script.LastIndexOf("[/SQL]") + 6);
                if (UltraItem.Section == null)
                {
                    // The section is built only once and cached on UltraItem. Later calls reuse
                    // it, and the script text read here is ignored when a section already exists.
                    UltraItem.Section = new Ultra(script, RunOption.Object, ElementIndex, RowIndex, SessionGroupId, 0);
                }
                if (!string.IsNullOrEmpty(querysource))
                {
                    // A non-numeric source is ignored, and the section keeps its current
                    // ProgramId.
                    if (int.TryParse(querysource, out int source))
                    {
                        UltraItem.Section.ProgramId = source;
                    }
                }
                // The section takes the run's minify setting on every call, including when it is
                // cached.
                UltraItem.Section.ResultMinify = RunOption.ResultMinify;
                Result = UltraCompiler.CompileQuery(User, RunOption, UltraItem.Section, queryscript.Trim(), DataRow, BaseDetail);
            }
        }
        else if (script.Contains("[DATABASE]") && script.Contains("[/DATABASE]"))
        {
            // The full [DATABASE]...[/DATABASE] block, tags included, is sent to
            // UltraData.Compile, and the same block is removed from the script so only the
            // template remains.
            string DatabaseCode = "[DATABASE]" + Code.GetInBetween(script, "[DATABASE]", "[/DATABASE]", 0, out int databaseIndex) + "[/DATABASE]";
            script = script.Replace(DatabaseCode, string.Empty);
            using (SqlOption DataSource = new SqlOption(SqlSource.Program))
            {
                using (AdvData Data = global::UltraData.Compile(User, RunOption, DataSource, DatabaseCode, DataRow, BaseDetail))
                {
                    if (UltraItem.Section == null)
                    {
                        UltraItem.Section = new Ultra(script, RunOption.Object, ElementIndex, RowIndex, SessionGroupId, 0);
                    }
                    UltraItem.Section.ResultMinify = RunOption.ResultMinify;
                    // The section is rendered against the rows returned from the database block.
                    Result = UltraItem.Section.Compile(User, RunOption, Data, DataRow, BaseDetail);
                }
            }
        }
        else if (script.Contains("[SECTION") && script.Contains("[/SECTION]"))
        {
            if (UltraItem.Section == null)
            {
                UltraItem.Section = new Ultra(script, RunOption.Object, ElementIndex, RowIndex, SessionGroupId, 0);
            }
            UltraItem.Section.ResultMinify = RunOption.ResultMinify;
            // A SECTION template is rendered with no data set (null), only the current row and
            // BaseDetail.
            Result = UltraItem.Section.Compile(User, RunOption, null, DataRow, BaseDetail);
        }
        else
        {
            // A plain script is short-code expanded and trimmed.
            Result = new ActionResult(ShortCodes.Compile(User, RunOption, script, DataRow, BaseDetail).Trim());
        }

        // As in UltraJson, an option stores the rendered output as a string variable, and the call
        // then returns an empty ResultType.None result.
        string Option = GetOption(FunctionDetail, "");
        if (!string.IsNullOrEmpty(Option))
        {
            RunOption.ReplaceVariable(Option, Result.ToString(), FieldType.String);
            return new ActionResult(ResultType.None, string.Empty);
        }
        return Result;
    } 
    /// <summary>
    /// Execute javascript in header
    /// </summary>
    /// <param name="User"></param>
    /// <param name="RunOption"></param>
    /// <param name="Base"></param>
    /// <param name="UltraItem"></param>
    /// <param name="FunctionDetail"></param>
    /// <param name="DataRow"></param>
    /// <param name="BaseDetail"></param>
    /// <returns></returns>
    public static ActionResult UltraJavascript(AdvUser User, RunOption RunOption, Ultra Base, UltraItem UltraItem, FunctionDetail FunctionDetail, AdvDataRow DataRow, JsonList BaseDetail)
    {
        ActionResult Result = UltraCompiler.CompileUltra(User, RunOption, Base, UltraItem, FunctionDetail.Data.ToString().Trim(), DataRow, BaseDetail);
        // Output that already contains a <script tag, in any case, is kept as it is. Other output
        // is passed to JavaScript.ShowScript, and its result is used instead.
        if (!Result.ToString().Contains("<script", StringComparison.OrdinalIgnoreCase))
        {
            Result = JavaScript.ShowScript(Result.ToString());
        }

        string Option = GetOption(FunctionDetail, "");
        if (!string.IsNullOrEmpty(Option))
        {
            RunOption.ReplaceVariable(Option, Result.ToString(), FieldType.String);
            return new ActionResult(ResultType.None, string.Empty);
        }
        return Result;
    }
    /// <summary>
    /// Get json by web service
    /// </summary>
    /// <param name="User"></param>
    /// <param name="RunOption"></param>
    /// <param name="Base"></param>
    /// <param name="UltraItem"></param>
    /// <param name="FunctionDetail"></param>
    /// <param name="DataRow"></param>
    /// <param name="BaseDetail"></param>
    /// <returns></returns>
    public static ActionResult UltraWeb(AdvUser User, RunOption RunOption, Ultra Base, UltraItem UltraItem, FunctionDetail FunctionDetail, AdvDataRow DataRow, JsonList BaseDetail)
    {
        // The tags below are each read once and then removed from script, so that after all of
        // them only the request body is left.
        string script = FunctionDetail.Data.ToString().Trim();
        using JsonArray URLParams = new JsonArray();
        string website = "";
        // Both the opening and closing tags must be present. The extracted value is short-code
        // expanded only when CheckShortCode reports short codes in it.
        if (script.Contains("[WEBSITE]") && script.Contains("[/WEBSITE]"))
        {
            website = Code.GetInBetween(script, "[WEBSITE]", "[/WEBSITE]", 0, out int websiteIndex);
            if (websiteIndex != -1)
            {
                script = script.Replace("[WEBSITE]" + website + "[/WEBSITE]", string.Empty).Trim();
            }
            if (Code.CheckShortCode(website))
            {
                website = ShortCodes.Compile(User, RunOption, website, DataRow, BaseDetail);
            }
        }
        // The default is GET. A non-empty [METHOD] value becomes a new HttpMethod with that text.
        var methodType = HttpMethod.Get;
        if (script.Contains("[METHOD]") && script.Contains("[/METHOD]"))
        {
            string method = Code.GetInBetween(script, "[METHOD]", "[/METHOD]", 0, out int methodIndex);
            if (methodIndex != -1)
            {
                script = script.Replace("[METHOD]" + method + "[/METHOD]", string.Empty).Trim();
            }
            if (Code.CheckShortCode(method))
            {
                method = ShortCodes.Compile(User, RunOption, method, DataRow, BaseDetail);
            }
            if (!string.IsNullOrEmpty(method))
            {
                methodType = new HttpMethod(method);
            }
        }
        // The default timeout is 12000 ms. A [TIMEOUT] value that is not an integer leaves the
        // default in place.
        int TimeOut = 12000;
        if (script.Contains("[TIMEOUT]") && script.Contains("[/TIMEOUT]"))
        {
            string timeout = Code.GetInBetween(script, "[TIMEOUT]", "[/TIMEOUT]", 0, out int timeoutIndex);
            if (timeoutIndex != -1)
            {
                script = script.Replace("[TIMEOUT]" + timeout + "[/TIMEOUT]", string.Empty).Trim();
            }
            if (Code.CheckShortCode(timeout))
            {
                timeout = ShortCodes.Compile(User, RunOption, timeout, DataRow, BaseDetail);
            }
            if (int.TryParse(timeout, out int ntimeout))
            {
                TimeOut = ntimeout;
            }
        }

        string HeaderEncode = ""; ;
        if (script.Contains("[HEADER]") && script.Contains("[/HEADER]"))
        {
            HeaderEncode = Code.GetInBetween(script, "[HEADER]", "[/HEADER]", 0, out int headerIndex);
            if (headerIndex != -1)
            {
                script = script.Replace("[HEADER]" + HeaderEncode + "[/HEADER]", string.Empty).Trim();
            }
            if (Code.CheckShortCode(HeaderEncode))
            {
                HeaderEncode = ShortCodes.Compile(User, RunOption, HeaderEncode, DataRow, BaseDetail);
            }
        }

        string ContentType = ""; ;
        if (script.Contains("[CONTENTTYPE]") && script.Contains("[/CONTENTTYPE]"))
        {
            ContentType = Code.GetInBetween(script, "[CONTENTTYPE]", "[/CONTENTTYPE]", 0, out int contentTypeIndex);
            if (contentTypeIndex != -1)
            {
                script = script.Replace("[CONTENTTYPE]" + ContentType + "[/CONTENTTYPE]", string.Empty).Trim();
            }
            if (Code.CheckShortCode(ContentType))
            {
                ContentType = ShortCodes.Compile(User, RunOption, ContentType, DataRow, BaseDetail);
            }
            if (ContentType.Contains(';'))
            {
                // The content type is cut after the first ';', so "application/json;
                // charset=utf-8" becomes "application/json;". The charset removal below therefore
                // only changes values that have no ';'.
                ContentType = ContentType.Substring(0, ContentType.IndexOf(';') + 1);
            }
            if (ContentType.Contains("charset=utf-8"))
            {
                ContentType = ContentType.Replace("charset=utf-8", string.Empty);
            }
        }

        try
        {
            // Each header line is split as "key: value" or "key=value". When a line has both, the
            // separator that comes first is used. Lines with an empty key or value are skipped.
            string[] headers = HeaderEncode.Split('\n');
            using JsonObject headerObject = new JsonObject();

            for (int i = 0; i < headers.Length; i++)
            {
                string key = "";
                string value = "";

                if (headers[i].Contains(':'))
                {
                    // Example: "Authorization: Bearer a=b" splits at the ':' because it comes
                    // before the '=', giving key "Authorization" and value " Bearer a=b". Neither
                    // part is trimmed.
                    key = headers[i].Substring(0, headers[i].IndexOf(':'));
                    value = headers[i].Substring(headers[i].IndexOf(':') + 1);
                }
                if (headers[i].Contains('=') && (!headers[i].Contains(':') || headers[i].IndexOf('=') < headers[i].IndexOf(':')))
                {
                    key = headers[i].Substring(0, headers[i].IndexOf('='));
                    value = headers[i].Substring(headers[i].IndexOf('=') + 1);
                }

                // A line without a separator, or one like "key:" with nothing after it, is
                // dropped.
                if (!string.IsNullOrEmpty(key) && !string.IsNullOrEmpty(value))
                {
                    headerObject.Add(key, value);
                }
            }

            using (AdvWeb advWeb = new AdvWeb())
            {
                advWeb.Method = methodType;
                advWeb.Header = headerObject;
                // ContentType is set on AdvWeb only when a non-empty value was given.
                if (!string.IsNullOrEmpty(ContentType))
                {
                    advWeb.ContentType = ContentType;
                }
                // The body is expanded only after all tags have been removed, so tag values are
                // not expanded twice.
                if (Code.CheckShortCode(script))
                {
                    script = ShortCodes.Compile(User, RunOption, script, DataRow, BaseDetail);
                }

                // An empty or relative website makes the Uri constructor throw. The catch below
                // then turns that into an InvalidModel result carrying the exception message.
                WebResult webResult = advWeb.Load(User, RunOption, new Uri(website), script.Trim(), TimeSpan.FromMilliseconds(TimeOut), BaseDetail);
                // With an option, the response text is stored as a string variable and an empty
                // ResultType.None result is returned. Otherwise the result keeps the web call's
                // ResultType.
                string Option = GetOption(FunctionDetail, "");
                if (!string.IsNullOrEmpty(Option))
                {
                    RunOption.ReplaceVariable(Option, webResult.ToString(), FieldType.String);
                    return new ActionResult(ResultType.None, string.Empty);
                }
                return new ActionResult(webResult.ResultType, webResult.ToString());
            }
        }
        catch (Exception ex)
        {
            // Any exception in the try block, such as a bad Uri or a failure inside AdvWeb,
            // becomes an InvalidModel result with the exception message.
            return new ActionResult(ResultType.InvalidModel, ex.Message);
        }
    }
    /// <summary>
    /// Get json by webs service
    /// </summary>
    /// <param name="User"></param>
    /// <param name="RunOption"></param>
    /// <param name="Base"></param>
    /// <param name="UltraItem"></param>
    /// <param name="FunctionDetail"></param>
    /// <param name="DataRow"></param>
    /// <param name="BaseDetail"></param>
    /// <returns></returns>
    public static ActionResult UltraWebservice(AdvUser User, RunOption RunOption, Ultra Base, UltraItem UltraItem, FunctionDetail FunctionDetail, AdvDataRow DataRow, JsonList BaseDetail)
    {
        string script = FunctionDetail.Data.ToString().Trim();
        using JsonArray URLParams = new JsonArray();
        // The defaults describe a SOAP POST with content type "application/soap+xml;" and encoding
        // "utf8". The tags below override them.
        WebServiceType webServiceType = WebServiceType.SOAP;
        HttpMethod methodType = HttpMethod.Post;
        string website = "";
        string action = "";
        string resultTag = "";
        DataType resultDataType = DataType.None;

        string contentType = "application/soap+xml;";
        string encoding = "utf8";
        if (script.Contains("[TYPE]") && script.Contains("[/TYPE]"))
        {
            string type = Code.GetInBetween(script, "[TYPE]", "[/TYPE]", 0, out int typeIndex);
            if (typeIndex != -1)
            {
                // The [TYPE] value is matched in lowercase and is not short-code expanded. An
                // unknown type keeps SOAP, and soap or soap2 keep the SOAP content type.
                script = script.Replace("[TYPE]" + type + "[/TYPE]", string.Empty);
                switch (type.ToLower())
                {
                    case "soap":
                        webServiceType = WebServiceType.SOAP;
                        break;
                    case "soap2":
                        webServiceType = WebServiceType.SOAP2;
                        break;
                    case "json":
                        webServiceType = WebServiceType.JSON;
                        contentType = "application/json;charset=\"utf-8\"";
                        break;
                    case "json2":
                        webServiceType = WebServiceType.JSON2;
                        contentType = "application/json;charset=\"utf-8\"";
                        break;
                    case "xml":
                        webServiceType = WebServiceType.XML;
                        contentType = "text/xml;charset=\"utf-8\"";
                        break;
                }
            }
        }
        if (script.Contains("[METHOD]") && script.Contains("[/METHOD]"))
        {
            string method = Code.GetInBetween(script, "[METHOD]", "[/METHOD]", 0, out int methodIndex);
            if (methodIndex != -1)
            {
                script = script.Replace("[METHOD]" + method + "[/METHOD]", string.Empty).Trim();
            }
            if (Code.CheckShortCode(method))
            {
                method = ShortCodes.Compile(User, RunOption, method, DataRow, BaseDetail);
            }
            // The [METHOD] value is expanded and then parsed with HttpMethod.Parse. Without the
            // tag the default stays POST.
            methodType = HttpMethod.Parse(method);
        }
        if (script.Contains("[WEBSITE]") && script.Contains("[/WEBSITE]"))
        {
            website = Code.GetInBetween(script, "[WEBSITE]", "[/WEBSITE]", 0, out int websiteIndex);
            if (websiteIndex != -1)
            {
                script = script.Replace("[WEBSITE]" + website + "[/WEBSITE]", string.Empty).Trim();
            }
            if (Code.CheckShortCode(website))
            {
                website = ShortCodes.Compile(User, RunOption, website, DataRow, BaseDetail);
            }

        }
        if (script.Contains("[ACTION]") && script.Contains("[/ACTION]"))
        {
            action = Code.GetInBetween(script, "[ACTION]", "[/ACTION]", 0, out int actionIndex);
            if (actionIndex != -1)
            {
                script = script.Replace("[ACTION]" + action + "[/ACTION]", string.Empty).Trim();
            }
            if (Code.CheckShortCode(action))
            {
                action = ShortCodes.Compile(User, RunOption, action, DataRow, BaseDetail);
            }
        }
        // An explicit [CONTENTTYPE] replaces the one chosen by [TYPE], and it is not short-code
        // expanded. It gets the same cut after the first ';' as in UltraWeb.
        if (script.Contains("[CONTENTTYPE]") && script.Contains("[/CONTENTTYPE]"))
        {
            contentType = Code.GetInBetween(script, "[CONTENTTYPE]", "[/CONTENTTYPE]", 0, out int contentTypeIndex);
            if (contentTypeIndex != -1)
            {
                script = script.Replace("[CONTENTTYPE]" + contentType + "[/CONTENTTYPE]", string.Empty).Trim();
            }
            if (contentType.Contains(';'))
            {
                contentType = contentType.Substring(0, contentType.IndexOf(';') + 1);
            }
            if (contentType.Contains("charset=utf-8"))
            {
                contentType = contentType.Replace("charset=utf-8", string.Empty);
            }
        }
        // The encoding text is kept as written. Only "utf8", in any case, sets UTF-8 on the
        // service below; for any other value no encoding is set here.
        if (script.Contains("[ENCODING]") && script.Contains("[/ENCODING]"))
        {
            encoding = Code.GetInBetween(script, "[ENCODING]", "[/ENCODING]", 0, out int encodingIndex);
            if (encodingIndex != -1)
            {
                script = script.Replace("[ENCODING]" + encoding + "[/ENCODING]", string.Empty).Trim();
            }
        }

        // When [RESULTTAG] is missing or empty, the action name is used as the result tag.
        if (script.Contains("[RESULTTAG]") && script.Contains("[/RESULTTAG]"))
        {
            resultTag = Code.GetInBetween(script, "[RESULTTAG]", "[/RESULTTAG]", 0, out int resultTagIndex);
            if (resultTagIndex != -1)
            {
                script = script.Replace("[RESULTTAG]" + resultTag + "[/RESULTTAG]", string.Empty).Trim();
            }
        }

        if (script.Contains("[RESULTTYPE]") && script.Contains("[/RESULTTYPE]"))
        {
            string dataType = Code.GetInBetween(script, "[RESULTTYPE]", "[/RESULTTYPE]", 0, out int resultTypeIndex);
            if (resultTypeIndex != -1)
            {
                script = script.Replace("[RESULTTYPE]" + dataType + "[/RESULTTYPE]", string.Empty).Trim();
            }
            if (Code.CheckShortCode(dataType))
            {
                dataType = ShortCodes.Compile(User, RunOption, dataType, DataRow, BaseDetail);
            }
            // The expanded [RESULTTYPE] text is converted with Code.ToEnum, with DataType.None
            // passed as the default. None means the type is taken from the response later.
            resultDataType = Code.ToEnum(dataType, DataType.None);
        }
        string header = "";
        if (script.Contains("[HEADER]") && script.Contains("[/HEADER]"))
        {
            header = Code.GetInBetween(script, "[HEADER]", "[/HEADER]", 0, out int headerIndex);
            if (headerIndex != -1)
            {
                script = script.Replace("[HEADER]" + header + "[/HEADER]", string.Empty).Trim();
            }
            if (Code.CheckShortCode(header))
            {
                header = ShortCodes.Compile(User, RunOption, header, DataRow, BaseDetail);
            }
        }
        // Any '[' left in the body after the tags are removed makes the whole body go through
        // short-code expansion.
        if (script.Contains('['))
        {
            script = ShortCodes.Compile(User, RunOption, script, DataRow, BaseDetail);
        }

        string[] headers = header.Split('\n');
        using JsonObject headerObject = new JsonObject();

        if (headers != null && headers.Length > 0)
        {
            foreach (string hd in headers)
            {
                string key = "";
                string value = "";

                // Unlike UltraWeb, a ':' is preferred whenever present, so "a=b:c" gives key "a=b"
                // and value "c". Each header value is short-code expanded on its own.
                if (hd.Contains(':'))
                {
                    key = hd.Substring(0, hd.IndexOf(':'));
                    value = hd.Substring(hd.IndexOf(':') + 1);
                }
                else if (hd.Contains('='))
                {
                    key = hd.Substring(0, hd.IndexOf('='));
                    value = hd.Substring(hd.IndexOf('=') + 1);
                }

                if (!string.IsNullOrEmpty(key) && !string.IsNullOrEmpty(value))
                {
                    if (Code.CheckShortCode(value))
                    {
                        value = ShortCodes.Compile(User, RunOption, value, DataRow, BaseDetail);
                    }
                    headerObject.Add(key, value);
                }
            }
        }

        using (WebService webService = new WebService(webServiceType, website, action, script))
        {
            webService.Method = methodType;
            webService.ContentType = contentType;
            webService.Header = headerObject;
            if (!string.IsNullOrEmpty(resultTag))
            {
                webService.ResultTag = resultTag;
            }
            else
            {
                webService.ResultTag = action;
            }
            // The comparison is case-insensitive, so "UTF8" also selects UTF-8. A value such as
            // "utf-8" does not match.
            if (encoding.ToLower() == "utf8")
            {
                webService.Encoding = System.Text.Encoding.UTF8;
            }

            using (WebServiceResult webResult = webService.Run(User, RunOption, BaseDetail))
            {
                // On success the result goes into a variable, named "Result" unless a return or
                // name option is given. Its Items are a new JsonArray when the response result is
                // a JsonArray, and a new JsonObject otherwise.
                string Option = GetOption(FunctionDetail, "Result");
                if (webResult.ResultType == ResultType.Success)
                {
                    JsonItem Item = RunOption.ReplaceVariable(Option, "", FieldType.String);
                    if (webResult.Result is JsonArray)
                    {
                        Item.Items = new JsonArray(webResult.Result);
                    }
                    else
                    {
                        Item.Items = new JsonObject(webResult.Result);
                    }

                    // An explicit [RESULTTYPE] overrides the type reported by the service.
                    if (resultDataType != DataType.None)
                    {
                        Item.Type = resultDataType;
                    }
                    else
                    {
                        Item.Type = webResult.DetailType;
                    }

                    // A non-empty note on a successful call is returned as the output text in
                    // place of a plain success.
                    if (!string.IsNullOrEmpty(webResult.Note))
                    {
                        return new ActionResult(webResult.Note.Trim());
                    }
                    return new ActionResult(ResultType.Success);
                }
                // A failed call returns InvalidModel with the note and the raw content joined by a
                // space. The content part is empty when Content is null.
                return new ActionResult(ResultType.InvalidModel, webResult.Note + " " + webResult.Content?.ToString());
            }
        }
    }
    /// <summary>
    /// Run some script actions
    /// </summary>
    /// <param name="User"></param>
    /// <param name="RunOption"></param>
    /// <param name="Base"></param>
    /// <param name="UltraItem"></param>
    /// <param name="FunctionDetail"></param>
    /// <param name="DataRow"></param>
    /// <param name="BaseDetail"></param>
    /// <returns></returns>
    public static ActionResult UltraScript(AdvUser User, RunOption RunOption, Ultra Base, UltraItem UltraItem, FunctionDetail FunctionDetail, AdvDataRow DataRow, JsonList BaseDetail)
    {
        ActionResult Result = new ActionResult(ResultType.Success);
        // Each non-blank line is trimmed and run as a separate function call, with a null
        // UltraItem, and the outputs are appended in order.
        string[] lines = FunctionDetail.Data.ToString().Trim().Split('\n');
        for (int i = 0; i < lines.Length; i++)
        {
            if (!string.IsNullOrWhiteSpace(lines[i]))
            {
                Result.Append(UltraCompiler.RunFunction(User, RunOption, Base, null, lines[i].Trim(), DataRow, BaseDetail, false));
            }
        }

        // With an option, the combined output is stored as a string variable. Unlike View or Json,
        // this returns Success rather than an empty None result.
        string Option = GetOption(FunctionDetail, "");
        if (!string.IsNullOrEmpty(Option))
        {
            RunOption.ReplaceVariable(Option, Result.ToString(), FieldType.String);
            return new ActionResult(ResultType.Success);
        }
        return Result;
    }
    /// <summary>
    /// Run another action from url or object
    /// </summary>
    /// <param name="User"></param>
    /// <param name="RunOption"></param>
    /// <param name="Base"></param>
    /// <param name="UltraItem"></param>
    /// <param name="FunctionDetail"></param>
    /// <param name="DataRow"></param>
    /// <param name="BaseDetail"></param>
    /// <returns></returns>
    public static ActionResult UltraRun(AdvUser User, RunOption RunOption, Ultra Base, UltraItem UltraItem, FunctionDetail FunctionDetail, AdvDataRow DataRow, JsonList BaseDetail)
    {
        ActionResult Result = new ActionResult(ResultType.Success);
        // The parameters for the nested run are built from BaseDetail, and query-style pairs in
        // the URL are added on top of them.
        using (Parameters runParameters = new Parameters(BaseDetail))
        {
            string URL = FunctionDetail.Data.ToString().Trim();
            string Action;
            // The action name is the text before the first '?'. When there is no '?', it is the
            // text before the first '&'.
            if (URL.Contains('&') || URL.Contains("?"))
            {
                int start = 0;
                if (URL.Contains('?'))
                {
                    start = URL.IndexOf('?', start);
                }
                else
                {
                    start = URL.IndexOf('&', start);
                }
                Action = URL.Substring(0, start).Trim();
                while (start != -1)
                {
                    // Each pair runs from the character after start up to the next '&'. Trace for
                    // "Report?id=5&name=[x]": start=6, '=' at 9 and '&' at 11 give id=5. Next,
                    // start=11, '=' at 16 and no '&' (end=20) give name=[x].
                    int index = URL.IndexOf('=', start);
                    int end = URL.IndexOf('&', start + 1);
                    if (end == -1)
                    {
                        end = URL.Length;
                    }
                    string FieldName = URL.Substring(start + 1, index - start - 1);
                    string FieldValue = URL.Substring(index + 1, end - index - 1);
                    // Values that contain '[' are short-code expanded before they are added. Every
                    // value is added as a string.
                    if (FieldValue.Contains('['))
                    {
                        runParameters.AddReplace(FieldName, ShortCodes.Compile(User, RunOption, FieldValue, DataRow, BaseDetail), FieldType.String);
                    }
                    else
                    {
                        runParameters.AddReplace(FieldName, FieldValue, FieldType.String);
                    }

                    start = URL.IndexOf('&', start + 1);
                }
            }
            else
            {
                Action = URL.Trim();
            }

            if (runParameters != null)
            {
                if (runParameters.Count > 0)
                {
                    // Every parameter is marked as an argument before the run, so that after it
                    // only entries whose source type is then Static or Web are written back.
                    foreach (JsonItem item in runParameters)
                    {
                        item.SourceType = DataSource.Argument;
                    }
                }
            }

            // The nested run uses the current program when there is one, and Code.UserProgram
            // otherwise.
            int programId = Code.UserProgram;
            if (User.Program(RunOption) != null)
            {
                programId = User.Program(RunOption).ProgramId;
            }

            // The action runs in a child RunOption of type RunSystem, and its output is appended
            // to Result.
            using (RunOption System = new RunOption(RunOption, programId, Action, ActType.General))
            {
                System.RunType = RunType.RunSystem;
                Result.Append(Application.Run(User, System, Action, runParameters));
            }

            if (runParameters != null)
            {
                if (runParameters.Count > 0)
                {
                    foreach (JsonItem item in runParameters)
                    {
                        // Only parameters whose source type is Static or Web after the run are
                        // copied into BaseDetail. Entries still marked Argument are not copied
                        // back.
                        if (item.SourceType == DataSource.Static || item.SourceType == DataSource.Web)
                        {
                            BaseDetail.AddReplace(item);
                        }
                    }

                }
            }
            // With an option, the output of the nested run is stored as a string variable and the
            // call returns Success.
            string Option = GetOption(FunctionDetail, "");
            if (!string.IsNullOrEmpty(Option))
            {
                RunOption.ReplaceVariable(Option, Result.ToString(), FieldType.String);
                return new ActionResult(ResultType.Success);
            }
            return Result;
        }
    }
    #endregion
}
