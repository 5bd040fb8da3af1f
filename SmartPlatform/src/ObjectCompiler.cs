
/// <summary>
/// Resolves and runs actions configured on a platform object, and converts object items into data
/// rows. RunActionType picks the action name and first fires any OnSmartUrl option when the page
/// has a path. The RunAction, ShowAlert and RunObjectAction overloads all lead into the
/// string-named RunObjectAction. That method checks Platform.Ready, looks the name up in the
/// object's options and dispatches by the option's structure. RunObjectEvent follows the same steps
/// against an event collection and always runs a script. Both script paths run in a child RunOption
/// over a copy of the detail list, then merge the detail and status back into the caller.
/// </summary>
public static class ObjectCompiler
{
    /// <summary>
    /// Returns the action name for the current request, or an empty string. A preset
    /// RunOption.ActionType is returned as is. Otherwise the name is derived from the object's URL.
    /// When Checked is true the name is kept only if the object has an option with that name, if it
    /// is one of four built-in names, or if BaseAction accepts it.
    /// </summary>
    public static string RunActionType(AdvUser User, RunOption RunOption, UltraObjectActions? BaseAction, JsonList BaseDetail, bool Checked)
    {
        // OnSmartUrl runs before any name is chosen, so it can change RunOption or BaseDetail
        // first. Its ActionResult is discarded, and ReplaceDetail is true. CheckOption has already
        // confirmed that RunOption.Object is set, which RunAction requires.
        if (!string.IsNullOrEmpty(RunOption.Page.Path(RunOption)) && CheckOption(RunOption, ObjectEvent.OnSmartUrl))
        {
            RunAction(User, RunOption, ObjectEvent.OnSmartUrl, null, BaseDetail, true);
        }

        // A preset action type skips everything below, but only after the OnSmartUrl step has run.
        if (!string.IsNullOrEmpty(RunOption.ActionType))
        {
            return RunOption.ActionType;
        }

        // Without an object no name can be derived, so the result is empty.
        if (RunOption.Object != null)
        {
            string Result = Code.GetActionType(User, RunOption, BaseDetail, RunOption.Object.GetObjectUrl(RunOption, false));

            if (Checked && !string.IsNullOrEmpty(Result))
            {
                if (CheckOption(RunOption, Result))
                {
                    return Result;
                }
                else if (Array.IndexOf(new string[] { "object", "platform", "setting", "event" }, Result.ToLower()) != -1)
                {
                    return Result;
                }
                else if (BaseAction != null && BaseAction.Check(Result))
                {
                    return Result;
                }
                else
                {
                    return string.Empty;
                }
            }

            // With Checked false the derived name is returned without validation and may be empty.
            return Result;
        }
        else
        {
            return string.Empty;
        }
    }

    /// <summary>
    /// Checks by the enum member's name; for example, ObjectEvent.OnAlert looks for an option keyed
    /// "OnAlert".
    /// </summary>
    public static bool CheckOption(RunOption RunOption, ObjectEvent OptionName)
    {
        return CheckOption(RunOption, OptionName.ToString());
    }

    /// <summary>
    /// Returns true only when the object exists, has options, and the option indexer returns
    /// non-null for the name. A missing object or option table gives false instead of throwing.
    /// </summary>
    public static bool CheckOption(RunOption RunOption, string OptionName)
    {
        if (RunOption.Object == null || RunOption.Object.Options == null)
        {
            return false;
        }

        return RunOption.Object.Options[OptionName.ToString()] != null;
    }

    /// <summary>
    /// Every listed name must be present, and the first missing one returns false. An empty array
    /// returns true as long as the object and its options exist.
    /// </summary>
    public static bool CheckOption(RunOption RunOption, string[] OptionNames)
    {
        if (RunOption.Object != null && RunOption.Object.Options != null)
        {
            for (int i = 0; i < OptionNames.Length; i++)
            {
                if (RunOption.Object.Options[OptionNames[i]] == null)
                {
                    return false;
                }
            }
            return true;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Both RunAction overloads read RunOption.Object.Options before RunObjectAction makes its own
    /// null check, so the caller must ensure RunOption.Object is set.
    /// </summary>
    public static ActionResult RunAction(AdvUser User, RunOption RunOption, ObjectEvent ActionName, AdvDataRow? DataRow, JsonList BaseDetail, bool ReplaceDetail = false)
    {
        return RunObjectAction(User, RunOption, RunOption.Object.Options, ActionName.ToString(), DataRow, BaseDetail, ReplaceDetail, false);
    }

    public static ActionResult RunAction(AdvUser User, RunOption RunOption, string ActionName, AdvDataRow? DataRow, JsonList BaseDetail, bool ReplaceDetail = false)
    {
        return RunObjectAction(User, RunOption, RunOption.Object.Options, ActionName, DataRow, BaseDetail, ReplaceDetail, false);
    }

    /// <summary>
    /// Runs OnAlert only when the object defines it. Otherwise it reports success, so callers can
    /// call it without checking first.
    /// </summary>
    public static ActionResult ShowAlert(AdvUser User, RunOption RunOption, JsonList BaseDetail)
    {
        if (CheckOption(RunOption, ObjectEvent.OnAlert))
        {
            return RunObjectAction(User, RunOption, RunOption.Object.Options, ObjectEvent.OnAlert, null, BaseDetail, false, false);
        }
        else
        {
            return new ActionResult(ResultType.Successfuly);
        }
    }

    /// <summary>
    /// Converts the event to its member name and forwards to the string overload.
    /// </summary>
    public static ActionResult RunObjectAction(AdvUser User, RunOption RunOption, AdvObjectOptions Options, ObjectEvent ObjectEvent, AdvDataRow? DataRow, JsonList BaseDetail, bool ReplaceDetail, bool ResultMinify)
    {
        return RunObjectAction(User, RunOption, Options, ObjectEvent.ToString(), DataRow, BaseDetail, ReplaceDetail, false);
    }

    /// <summary>
    /// Uses the object's own options and passes no data row.
    /// </summary>
    public static ActionResult RunObjectAction(AdvUser User, RunOption RunOption, ObjectEvent ActionName, JsonList BaseDetail, bool ReplaceDetail)
    {
        return RunObjectAction(User, RunOption, RunOption.Object.Options, ActionName.ToString(), null, BaseDetail, ReplaceDetail, false);
    }

    /// <summary>
    /// Returns ErrorHappend when there is no object or option table. Returns the Platform.Ready
    /// result when the platform refuses the run at the current DeepLevel. The name is trimmed and
    /// cut at the first comma before lookup; an unknown name is logged and returns ObjectNotExist.
    /// </summary>
    public static ActionResult RunObjectAction(AdvUser User, RunOption RunOption, AdvObjectOptions Options, string ActionType, AdvDataRow? DataRow, JsonList BaseDetail, bool ReplaceDetail, bool ResultMinify = false)
    {
        if (RunOption.Object == null || Options == null)
        {
            return new ActionResult(ResultType.ErrorHappend, User.Message(Messages.ErrorObjectIsNull));
        }

        ActionMessage Result;
        // Platform.Ready is consulted before any lookup or logging, and its ResultType and note
        // are passed straight back on refusal.
        if (!Platform.Ready(User, RunOption, BaseDetail, RunOption.DeepLevel, out Result))
        {
            return new ActionResult(Result.ResultType, Result.Note.ToString());
        }

        ActionType = ActionType.Trim();
        // ActionValue keeps the full trimmed text, including anything after the comma, for the
        // Script case.
        string ActionValue = ActionType;

        // Example: " Save,Step2 " is trimmed, then cut to "Save"; the Script case takes "Step2"
        // from the uncut ActionValue.
        if (ActionType.Contains(','))
        {
            ActionType = ActionType.Substring(0, ActionType.IndexOf(','));
        }

        // The lookup key is only the text before the first comma.
        AdvObjectOption? ObjectOption = Options[ActionType];
        if (ObjectOption != null)
        {
            // OptionLog records the caller's detail list, serialised as SQL-formatted JSON, under
            // this option's id. This happens before the security check and before execution.
            if (ObjectOption.OptionLog)
            {
                ObjectLogHandler.SaveLog(User, RunOption, ObjectOption.ObjectOptionId, DetailCompiler.SaveToJson(BaseDetail, DataType.FormatSql, '"'));
            }

            // For OptionSecure options, any non-zero error from Application.CheckSecurity logs the
            // attempt with the serialised RunOption and returns SECURITYERROR without running the
            // option.
            if (ObjectOption.OptionSecure)
            {
                if (Application.CheckSecurity(User, RunOption).Error != 0)
                {
                    Application.Savelog(User, RunOption, LogType.Error, ResultType.NOTACCESS, Titles.NotAccess, Messages.ErrorNotAccess, RunOption.SaveToJson(User));
                    return new ActionResult(ResultType.SECURITYERROR, User.Message(Messages.ErrorSecurity));
                }
            }

            switch (ObjectOption.OptionStructure)
            {
                case ObjectOptionStructure.Script:
                    // An option whose text form is empty returns JavaScriptError with "Option Is
                    // Empty" instead of running.
                    if (!string.IsNullOrEmpty($"{ObjectOption}"))
                    {
                        // With no comma, ActionType stays equal to the lookup key, and the script
                        // sees that name.
                        if (ActionValue.Contains(','))
                        {
                            ActionType = ActionValue.Substring(ActionValue.IndexOf(',') + 1);
                        }

                        // The child RunOption and the detail copy are disposed when these using
                        // blocks end. For that reason the detail merge and RunOption.Update both
                        // happen inside them.
                        using (RunOption ChildOption = new RunOption(RunOption, ActType.Event))
                        {
                            // The script works on a copy of BaseDetail. Its entries reach the
                            // caller only through the AddReplace merge below.
                            using (JsonList detail = new JsonArray(BaseDetail))
                            {
                                // OptionDebug switches on debug mode for this child only; the
                                // parent's mode is unchanged.
                                if (ObjectOption.OptionDebug)
                                {
                                    ChildOption.DebugMode = DebugMode.Debug;
                                }

                                // ObjectAction and the debug console entry both use this possibly
                                // rewritten name.
                                ChildOption.ObjectAction = ActionType;
                                ChildOption.RunType = RunType.RunSystem;

                                AdvConsoleItem? system = null;
                                // A console entry is created only when the parent run is in debug
                                // mode. It is saved after compilation with the result type and the
                                // detail as the script left it.
                                if (RunOption.IsDebugMode())
                                {
                                    system = Application.CreateConsole(User, ChildOption, DebugType.Function, ActionType, RunOption.SaveToJson(User), ObjectOption.OptionValue.ToString());
                                }

                                // The option's text is parsed only while UltraItems is null. The
                                // parsed items are stored on the option, and later calls reuse
                                // them without reparsing.
                                if (ObjectOption.UltraItems == null)
                                {
                                    ObjectOption.UltraItems = UltraCompiler.ParserFunction(User, ChildOption, ObjectOption.OptionValue.ToString());
                                }

                                // The compile runs in the child option against the caller's
                                // DataRow and the detail copy.
                                ActionResult result = UltraCompiler.CompileFunction(User, ChildOption, null, null, ObjectOption.UltraItems, DataRow, detail);
                                
                                if (system != null)
                                {
                                    Application.SaveConsole(User, ChildOption, system, result.ResultType, RunOption.SaveToJson(User), DetailCompiler.SaveToJson(detail, DataType.FormatSql, '"'));
                                }

                                // Each entry of the script's detail is merged into BaseDetail with
                                // AddReplace. A null BaseDetail or an empty detail skips the
                                // merge.
                                if (BaseDetail != null && detail != null && detail.Count > 0)
                                {
                                    foreach (JsonItem detailItem in detail)
                                    {
                                        BaseDetail.AddReplace(detailItem);
                                    }
                                }

                                // Copies the child's state back into the caller, passing
                                // ReplaceDetail through. This must run before ChildOption is
                                // disposed.
                                RunOption.Update(ChildOption, ReplaceDetail);

                                // Any result other than Successfuly marks the caller's run:
                                // ErrorHappend becomes RunStatus.Error and anything else becomes
                                // RunStatus.Warning. Success leaves RunStatus as it was.
                                if (result.ResultType != ResultType.Successfuly)
                                {
                                    if (result.ResultType == ResultType.ErrorHappend)
                                    {
                                        RunOption.RunStatus = RunStatus.Error;
                                    }
                                    else
                                    {
                                        RunOption.RunStatus = RunStatus.Warning;
                                    }
                                }

                                return result;
                            }
                        }
                    }
                    else
                    {
                        return new ActionResult(ResultType.JavaScriptError, "Option Is Empty");
                    }
                case ObjectOptionStructure.Item:
                    {
                        if (ObjectOption.Items != null)
                        {
                            // RootUrl is swapped for the compile so elements resolve under
                            // "/Event/<name>/", which is "/Event/Save/" for "Save,Step2". It is
                            // put back before returning.
                            string RootUrl = RunOption.DrawOption.RootUrl;
                            RunOption.DrawOption.RootUrl = "/Event/" + ActionType + "/";
                            // BaseDetail itself is passed here, not a copy, so no merge step
                            // follows.
                            var result = ElementCompiler.Compiles(User, RunOption, ObjectOption.Items, RunOption.DrawOption, DataRow, BaseDetail);
                            RunOption.DrawOption.RootUrl = RootUrl;
                            return result;
                        }
                        // An Item option without items returns JavaScriptError with "Empty_Items".
                        return new ActionResult(ResultType.JavaScriptError, "Empty_Items");
                    }
                case ObjectOptionStructure.Frame:
                    {
                        // The frame is chosen by the text before the comma. It gets parameters
                        // built from BaseDetail, which are disposed once RunFrame returns.
                        using (Parameters parameter = new Parameters(BaseDetail))
                        {
                            return Application.RunFrame(User, RunOption, ActionType, parameter);
                        }
                    }
                // Any other structure value is rejected with PHPError.
                default: return new ActionResult(ResultType.PHPError, "ERROR in option structure");
            }
        }
        else
        {
            // A missing action is logged as FinishSuccessfuly with an UnKnown result, naming the
            // object and the action, while the caller receives ObjectNotExist.
            Application.Savelog(User, RunOption, LogType.FinishSuccessfuly, ResultType.UnKnown, Application.Title(Titles.Download),
                Application.Message(Messages.ErrorNotFindAction), "Action Into " + RunOption.Object.ObjectName + " : " + ActionType);

            return new ActionResult(ResultType.ObjectNotExist, User.Message(Messages.ErrorFindOption) + " (Object) : " + ActionType);
        }
    }

    /// <summary>
    /// Follows the same steps as RunObjectAction but looks the name up in an event collection and
    /// has no structure switch. A found, non-empty event always runs as a parsed script in a child
    /// RunOption, with detail merged back and status set the same way.
    /// </summary>
    public static ActionResult RunObjectEvent(AdvUser User, RunOption RunOption, AdvObjectEvents Events, string ActionType, AdvDataRow? DataRow, JsonList BaseDetail, bool ReplaceDetail, bool ResultMinify = false)
    {
        if (RunOption.Object == null || Events == null)
        {
            return new ActionResult(ResultType.ErrorHappend, User.Message(Messages.ErrorObjectIsNull));
        }

        ActionMessage Result;
        if (!Platform.Ready(User, RunOption, BaseDetail, RunOption.DeepLevel, out Result))
        {
            return new ActionResult(Result.ResultType, Result.Note.ToString());
        }

        ActionType = ActionType.Trim();
        string ActionValue = ActionType;

        if (ActionType.Contains(','))
        {
            ActionType = ActionType.Substring(0, ActionType.IndexOf(','));
        }

        AdvObjectEvent? ObjectEvent = Events[ActionType];
        if (ObjectEvent != null)
        {
            if (ObjectEvent.EventLog)
            {
                // Event logs are saved with an option id of 0.
                ObjectLogHandler.SaveLog(User, RunOption, 0, DetailCompiler.SaveToJson(BaseDetail, DataType.FormatSql, '"'));
            }

            if (ObjectEvent.EventSecure)
            {
                if (Application.CheckSecurity(User, RunOption).Error != 0)
                {
                    Application.Savelog(User, RunOption, LogType.Error, ResultType.NOTACCESS, Titles.NotAccess, Messages.ErrorNotAccess, RunOption.SaveToJson(User));
                    return new ActionResult(ResultType.SECURITYERROR, User.Message(Messages.ErrorSecurity));
                }
            }

            if (!string.IsNullOrEmpty($"{ObjectEvent}"))
            {
                if (ActionValue.Contains(','))
                {
                    ActionType = ActionValue.Substring(ActionValue.IndexOf(',') + 1);
                }

                using (RunOption ChildOption = new RunOption(RunOption, ActType.Event))
                {
                    using (JsonList detail = new JsonArray(BaseDetail))
                    {
                        if (ObjectEvent.EventDebug)
                        {
                            ChildOption.DebugMode = DebugMode.Debug;
                        }

                        ChildOption.ObjectAction = ActionType;
                        ChildOption.RunType = RunType.RunSystem;

                        AdvConsoleItem? system = null;
                        if (RunOption.IsDebugMode())
                        {
                            system = Application.CreateConsole(User, ChildOption, DebugType.Function, ActionType, RunOption.SaveToJson(User), ObjectEvent.EventValue.ToString());
                        }

                        // As with options, the parsed script items are stored on the event on
                        // first run and reused afterwards.
                        if (ObjectEvent.UltraItems == null)
                        {
                            ObjectEvent.UltraItems = UltraCompiler.ParserFunction(User, ChildOption, ObjectEvent.EventValue.ToString());
                        }

                        ActionResult result = UltraCompiler.CompileFunction(User, ChildOption, null, null, ObjectEvent.UltraItems, DataRow, detail);
                        if (system != null)
                        {
                            Application.SaveConsole(User, ChildOption, system, result.ResultType, RunOption.SaveToJson(User), DetailCompiler.SaveToJson(detail, DataType.FormatSql, '"'));
                        }

                        if (BaseDetail != null && detail != null && detail.Count > 0)
                        {
                            foreach (JsonItem detailItem in detail)
                            {
                                BaseDetail.AddReplace(detailItem);
                            }
                        }

                        // State flows back to the caller before the child is disposed, as in
                        // RunObjectAction.
                        RunOption.Update(ChildOption, ReplaceDetail);

                        if (result.ResultType != ResultType.Successfuly)
                        {
                            if (result.ResultType == ResultType.ErrorHappend)
                            {
                                RunOption.RunStatus = RunStatus.Error;
                            }
                            else
                            {
                                RunOption.RunStatus = RunStatus.Warning;
                            }
                        }

                        return result;
                    }
                }
            }
            else
            {
                // An event whose text form is empty returns the same JavaScriptError used for an
                // empty option.
                return new ActionResult(ResultType.JavaScriptError, "Option Is Empty");
            }
        }
        else
        {
            Application.Savelog(User, RunOption, LogType.FinishSuccessfuly, ResultType.UnKnown, Application.Title(Titles.Download),
                Application.Message(Messages.ErrorNotFindAction), "Action Into " + RunOption.Object.ObjectName + " : " + ActionType);

            // An unknown event is logged and reported exactly like an unknown option, including
            // the "(Object)" label.
            return new ActionResult(ResultType.ObjectNotExist, User.Message(Messages.ErrorFindOption) + " (Object) : " + ActionType);
        }
    }

    /// <summary>
    /// Builds an HTML select from a platform query. Values and titles are HTML-encoded.
    /// </summary>
    public static string CreateSelectInput(AdvUser User, RunOption RunOption, string Sql, string ValueName, string TitleName, string SelName, string SelValue, bool EmptyOption)
    {
        // The markup is collected in an ActionResult buffer, closed after the query rows and
        // returned as a string.
        using (ActionResult result = new ActionResult("<select id=\"" + SelName + "\">"))
        {
            using (SqlOption option = new SqlOption(SqlSource.Platform))
            {
                // The query runs against the platform source, and V is disposed once all rows have
                // been read.
                using (AdvData V = Application.Query.ExecSQL(User, RunOption, option, Sql))
                {
                    // When requested, an empty entry with value "0" comes first.
                    if (EmptyOption)
                    {
                        result.Append("<option value=\"0\"></option>");
                    }

                    while (V.Read())
                    {
                        // The selected entry is matched by exact string comparison of the raw
                        // value with SelValue, before encoding. Several rows with the same value
                        // are all marked selected.
                        if (V[ValueName].ToString() == SelValue)
                        {
                            result.Append("<option value=\"" + System.Net.WebUtility.HtmlEncode(V[ValueName]?.ToString()) + "\" selected=\"True\">" + System.Net.WebUtility.HtmlEncode(V[TitleName]?.ToString()) + "</option>");
                        }
                        else
                        {
                            result.Append("<option value=\"" + System.Net.WebUtility.HtmlEncode(V[ValueName]?.ToString()) + "\">" + System.Net.WebUtility.HtmlEncode(V[TitleName]?.ToString()) + "</option>");
                        }
                    }
                }
            }

            result.Append("</select>");
            return result.ToString();
        }
    }

    /// <summary>
    /// Flattens object items into an AdvData table with one row per item, nesting child items
    /// through Row.Detail. Null or empty input returns an empty table marked Successfuly.
    /// </summary>
    public static AdvData ToData(AdvUser User, RunOption RunOption, ObjectItems? Items)
    {
        AdvData result = new AdvData();
        try
        {
            if (Items != null && Items.Count > 0)
            {
                foreach (AdvObjectItem OperationItem in Items)
                {
                    AdvDataRow Row = new AdvDataRow();
                    // Most column names come from the property names through nameof. Id is stored
                    // as "ItemId" and ElementId as "ItemType".
                    Row.Add("ItemId", OperationItem.Id);
                    Row.Add(nameof(OperationItem.ItemName), OperationItem.ItemName);
                    Row.Add(nameof(OperationItem.ParentId), OperationItem.ParentId);
                    Row.Add(nameof(OperationItem.ItemCode), OperationItem.ItemCode);
                    Row.Add(nameof(OperationItem.FieldName), OperationItem.FieldName);
                    Row.Add(nameof(OperationItem.FieldType), OperationItem.FieldType);
                    Row.Add(nameof(OperationItem.ItemLocation), OperationItem.ItemLocation);
                    Row.Add(nameof(OperationItem.ItemLoading), OperationItem.ItemLoading);
                    Row.Add(nameof(OperationItem.ItemLoadingUrl), OperationItem.ItemLoadingUrl);
                    Row.Add("ItemType", OperationItem.ElementId);
                    Row.Add(nameof(OperationItem.ItemAlignment), OperationItem.ItemAlignment);
                    Row.Add(nameof(OperationItem.ItemConfirm), OperationItem.ItemConfirm);
                    // Title, Footer, Action, Value, Hint, Note, Class, Style, Image and UpdateDate
                    // are added only when present, so rows can differ in their columns.
                    if (OperationItem.Title != null)
                    {
                        Row.Add("ItemTitle", OperationItem.Title.Value);
                    }
                    if (OperationItem.Footer != null)
                    {
                        Row.Add("ItemFooter", OperationItem.Footer.Value);
                    }
                    Row.Add("ItemDefault", OperationItem.ItemDefault);
                    if (OperationItem.Action != null)
                    {
                        Row.Add("ItemAction", OperationItem.Action.ToString());
                    }
                    if (OperationItem.Value != null)
                    {
                        Row.Add("ItemValue", OperationItem.Value.ToString());
                    }
                    Row.Add(nameof(OperationItem.ItemIsCompiled), OperationItem.ItemIsCompiled);
                    Row.Add(nameof(OperationItem.ItemIsReadOnly), OperationItem.ItemIsReadOnly);
                    Row.Add(nameof(OperationItem.ItemIsDisabled), OperationItem.ItemIsDisabled);
                    Row.Add(nameof(OperationItem.ItemIsRequired), OperationItem.ItemIsRequired);
                    Row.Add(nameof(OperationItem.ItemIsHidden), OperationItem.ItemIsHidden);
                    Row.Add(nameof(OperationItem.ItemMatter), OperationItem.ItemMatter);
                    Row.Add(nameof(OperationItem.ItemMinLength), OperationItem.ItemMinLength);
                    Row.Add(nameof(OperationItem.ItemMaxLength), OperationItem.ItemMaxLength);
                    Row.Add(nameof(OperationItem.ItemMinValue), OperationItem.ItemMinValue);
                    Row.Add(nameof(OperationItem.ItemMaxValue), OperationItem.ItemMaxValue);
                    Row.Add(nameof(OperationItem.ItemMinWidth), OperationItem.ItemMinWidth);
                    Row.Add(nameof(OperationItem.ItemLeft), OperationItem.ItemLeft);
                    Row.Add(nameof(OperationItem.ItemRight), OperationItem.ItemRight);
                    Row.Add(nameof(OperationItem.ItemWidth), OperationItem.ItemWidth);
                    Row.Add(nameof(OperationItem.ItemHeight), OperationItem.ItemHeight);
                    Row.Add(nameof(OperationItem.ItemFormat), OperationItem.ItemFormat);
                    Row.Add(nameof(OperationItem.ItemRule), OperationItem.ItemRule);
                    Row.Add(nameof(OperationItem.ItemOrder), OperationItem.ItemOrder);
                    Row.Add(nameof(OperationItem.ItemTabIndex), OperationItem.ItemTabIndex);
                    if (OperationItem.Hint != null)
                    {
                        Row.Add("ItemHint", $"{OperationItem.Hint}");
                    }

                    if (OperationItem.Note != null)
                    {
                        Row.Add("ItemNote", OperationItem.Note.Value);
                    }

                    Row.Add(nameof(OperationItem.ItemPlaceHolder), OperationItem.ItemPlaceHolder);

                    if (OperationItem.Class != null)
                    {
                        Row.Add("ItemClass", $"{OperationItem.Class}");
                    }

                    if (OperationItem.Style != null)
                    {
                        Row.Add("ItemStyle", $"{OperationItem.Style}");
                    }
                    if (OperationItem.Image != null)
                    {
                        Row.Add("ItemImage", $"{OperationItem.Image}");
                    }
                    Row.Add(nameof(OperationItem.ItemValidate), OperationItem.ItemValidate);
                    Row.Add("ItemVisible", OperationItem.ItemVisible);
                    Row.Add(nameof(OperationItem.ItemShow), OperationItem.ItemShow);
                    Row.Add(nameof(OperationItem.ItemReadOnly), OperationItem.ItemReadOnly);
                    Row.Add(nameof(OperationItem.ItemExist), OperationItem.ItemExist);
                    Row.Add(nameof(OperationItem.ItemMandatory), OperationItem.ItemMandatory);
                    // ItemOption is always present, as an empty string when there are no
                    // attributes.
                    if (OperationItem.Attributes != null)
                    {
                        Row.Add("ItemOption", $"{OperationItem.Attributes}");
                    }
                    else
                    {
                        Row.Add("ItemOption", "");
                    }

                    Row.Add("ItemMode", OperationItem.ItemMode);

                    if (OperationItem.UpdateDate != null)
                    {
                        Row.Add("UpdateDate", OperationItem.UpdateDate.ToString());
                    }

                    // The recursive call catches its own errors. A failing child logs the error
                    // and contributes the rows it built so far, without marking this result as an
                    // error.
                    if (OperationItem.Items != null && OperationItem.Items.Count > 0)
                    {
                        // Children nest under their parent row rather than appearing as separate
                        // rows of this table.
                        Row.Detail = ToData(User, RunOption, OperationItem.Items).Table;
                    }

                    result.Table.Add(Row);
                }
            }

            result.SqlResult.ResultType = ResultType.Successfuly;
        }
        catch (Exception ex)
        {
            Application.Savelog(User, RunOption, LogType.Error, ResultType.UnKnown, string.Empty,
                Application.Message(Messages.ErrorConvertData), ex.Message);
            // Rows added before the failure stay in the table, while SqlResult is replaced with
            // ErrorHappend, -1 and the exception message.
            result.SqlResult = new SqlResult(ResultType.ErrorHappend, -1, ex.Message);
        }
        return result;
    }

    /// <summary>
    /// Decides whether an item is drawn.
    /// </summary>
    public static bool CheckShow(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow? DataRow, JsonList BaseDetail)
    {
        bool Result = !Item.ItemIsHidden;
        // A hidden item starts as false and never reaches the condition. A visible item with an
        // empty ItemShow is shown, and a non-empty ItemShow is trimmed and evaluated against the
        // data row and detail.
        if (Result && !string.IsNullOrEmpty(Item.ItemShow))
        {
            Result = ConditionCompiler.Parser(User, RunOption, Item.ItemShow.Trim(), DataRow, BaseDetail);
        }

        return Result;
    }
}
