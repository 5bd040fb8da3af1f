/*
 * Serves a master form object and handles saving its data. _ServiceMaster builds RunOption.Object
 * and resolves an action type from the object URL. It runs and strips any "onsmarturl" marker,
 * then dispatches "delete" and "save" to their methods and any other non-empty value to
 * ObjectCompiler.RunAction. An empty or "edit" action type falls through to a JSON form
 * description listing the title, a save URL, optional help/boarding URLs, the top-level items, and
 * a Details array for each SubDetail or Frame item. SaveData validates fields, checks for
 * duplicates or an OnBeforeSave veto, then updates or inserts, reporting the outcome as JSON or
 * through events.
 */
using System;
using System.Web;


namespace SmartPlatform;

public static class ServiceMaster
{
    public static void Initial()
    {
        // Adds _ServiceMaster to Application.ServiceObjects under UltraObjectType.ServiceMaster,
        // together with a fixed GUID string.
        Application.ServiceObjects.Add(UltraObjectType.ServiceMaster, _ServiceMaster, "0F2F7F0E-5D89-4E28-AE31-5341C5BB3905", 5);
    }
    public static ActionResult _ServiceMaster(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        // The instance is kept in a local so the finally block disposes it; SaveData and
        // DeleteData run inside the try and still see the live object.
        AdvObject ObjectValue = RunOption.Object = new AdvObject(User, RunOption, BaseDetail.GetList());
        try
        {
            if (RunOption.Object == null)
            {
                return UltraPage.ShowNote(User, RunOption, ResultType.Incomplete, Titles.Object, Messages.ErrorEmptyData, [Suggestions.PleaseControlData]);
            }
            // The action type comes from the request parameters and the object's URL; an empty
            // result renders the form.
            string ActionType = Code.GetActionType(User, RunOption, BaseDetail.GetList(), RunOption.Object.GetObjectUrl(RunOption));
            if (!string.IsNullOrEmpty(ActionType))
            {
                // For "onsmarturl,save", the whole string is first passed to RunAction, then
                // stripped to "save", which goes to SaveData; a bare "onsmarturl" becomes "" and
                // renders the form.
                if (ActionType.Contains("onsmarturl"))
                {
                    ObjectCompiler.RunAction(User, RunOption, ActionType, null, BaseDetail.GetList(), false);
                    if (ActionType.Contains("onsmarturl,"))
                        ActionType = ActionType.Replace("onsmarturl,", "");
                    else
                        ActionType = ActionType.Replace("onsmarturl", "");
                }
                // Both "" (set to "insert") and "edit" break out of the switch and reach the same
                // form rendering below; the reassigned value isn't read again.
                switch (ActionType)
                {
                    case "":
                        ActionType = "insert";
                        break;
                    case "edit":
                        ActionType = "edit";
                        break;
                    case "delete":
                        return DeleteData(User, RunOption, BaseDetail);
                    case "save":
                        return SaveData(User, RunOption, BaseDetail);
                    default:
                        return ObjectCompiler.RunAction(User, RunOption, ActionType, null, BaseDetail.GetList(), false);
                }
            }
            // One DrawType.Control option is used for the title and all item parsing, and it is
            // disposed once the JSON is built.
            using (DrawOption Draws = new DrawOption(DrawType.Control))
            {
                using (JsonList JsonObject = new JsonArray())
                {
                    JsonObject.Add("PageType", "ServiceMaster");
                    JsonObject.Add("PageTitle", RunOption.Object.ObjectTitle.ToString(User, RunOption, Draws, null, BaseDetail.GetList()));
                    // PageResult gives the client the object URL plus /save/ as the target for
                    // submitting the form.
                    JsonObject.Add("PageResult", UltraUrl.Combine(RunOption.Object.GetObjectUrl(RunOption), "/save/"));
                    if (RunOption.ActionItem != null && RunOption.ActionItem.ActHelpType != HelpType.None)
                    {
                        JsonObject.Add("PageHelp", UltraUrl.Combine(RunOption.Object.GetObjectUrl(RunOption), "/help/"));
                    }
                    if (RunOption.ActionItem != null && RunOption.ActionItem.ActBoardingType != BoardingType.None)
                    {
                        JsonObject.Add("PageBoarding", UltraUrl.Combine(RunOption.Object.GetObjectUrl(RunOption), "/boarding/"));
                    }
                    JsonItem ItemTabs = JsonObject.Add("Items", "");
                    ItemTabs.Type = DataType.Array;
                    // Items holds the parsed top-level items, whether or not they are SubDetail or
                    // Frame containers.
                    ItemTabs.Items = ElementCompiler.ParserJsons(User, RunOption, RunOption.Object.Items, Draws, null, BaseDetail.GetList());
                    if (RunOption.Object.Items != null && RunOption.Object.Items.Count > 0)
                    {
                        foreach (AdvObjectItem Item in RunOption.Object.Items)
                        {
                            // Only SubDetail and Frame items contribute Details arrays, each
                            // added under the same "Details" key, one per matching item.
                            if (Item.ElementId == (int)ComponentType.SubDetail || Item.ElementId == (int)ComponentType.Frame)
                            {
                                JsonItem ItemDetail = JsonObject.Add("Details", "");
                                ItemDetail.Type = DataType.Array;
                                ItemDetail.Items = ElementCompiler.ParserJsons(User, RunOption, Item.Items, Draws, null, BaseDetail.GetList());
                            }
                        }
                    }
                    return new ActionResult(DetailCompiler.SaveToJson(JsonObject, DataType.Json, '\"'));
                }
            }
        }
        finally
        {
            if (ObjectValue != null)
            {
                ObjectValue.Dispose();
            }
        }
    }

    public static ActionResult DeleteData(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        return new ActionResult(ResultType.Result);
    }
    public static ActionResult SaveData(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        // ObjectQuery is used here as the table name, and the first item's FieldName as the key
        // column, so at least one item must exist.
        string SQlTable = RunOption.Object.ObjectQuery;
        string Key = RunOption.Object.Items[0].FieldName;
        ActionResult Result = new ActionResult(ResultType.Result);
        ServiceInput serviceInput = new ServiceInput();
        // The request parameters are passed to ServiceInput.ServiceData before any validation
        // runs.
        serviceInput.ServiceData(User, RunOption, BaseDetail.GetList());
        using (Validate Validate = new Validate())
        {
            if (RunOption.Object.Items != null && RunOption.Object.Items.Count > 0)
            {
                // The items are flattened so that nested items are also checked, and only those
                // with ItemMatter 1 and a non-zero ElementId are validated.
                foreach (var Item in ObjectItemHandler.ToFlat(RunOption.Object.Items))
                {
                    if (Item.ItemMatter == 1 && Item.ElementId != 0)
                    {
                        Validate.Add(ElementCompiler.Validate(User, RunOption, Item, RunOption.DrawOption, null, BaseDetail.GetList()));
                    }
                }
            }
            if (Validate.IsValidate)
            {
                SqlResult DataResult = new SqlResult();
                bool TrueRecord = true;
                if (RunOption.CheckEvent(ObjectEvent.OnBeforeSave))
                {
                    // The OnBeforeSave result must trim to "0" for the save to go ahead; any other
                    // value is a veto, answered by OnBeforeError or an "exists" message.
                    TrueRecord = ObjectCompiler.RunAction(User, RunOption, ObjectEvent.OnBeforeSave, null, Validate.ToDetail(), false).ToString().Trim() == "0";
                    if (!TrueRecord)
                    {
                        if (RunOption.CheckEvent(ObjectEvent.OnBeforeError))
                        {
                            return ObjectCompiler.RunAction(User, RunOption, ObjectEvent.OnBeforeError, null, Validate.ToDetail(), false);
                        }
                        return new ActionResult("{\"Message\":\"" + User.Message(Messages.ErrorExistRecord) + "\"}");
                    }
                }
                else if (!Result.IsNullOrEmpty() && BaseDetail[Key] != null && BaseDetail[Key].ToString() == "")
                {
                    // This runs only when there is no OnBeforeSave handler, Result has content and
                    // the key parameter is present but empty; the text becomes "Select Count(*) as
                    // ACount from <table> Where <Result>".
                    Result = new ActionResult("Select Count(*) as ACount from " + SQlTable + " Where " + Result);
                    using (SqlOption SqlOption = new SqlOption(SqlSource.Program))
                    {
                        // Any count other than "0" rejects the save as an existing record.
                        TrueRecord = User.Query(RunOption).ExecSQLScaler(User, RunOption, SqlOption, Result.ToString(), "ACount").Result.ToString() == "0";
                        if (!TrueRecord)
                        {
                            return new ActionResult("{\"Message\":\"" + User.Message(Messages.ErrorExistRecord) + "\"}");
                        }
                    }
                }
                if (TrueRecord)
                {
                    // An OnSave handler replaces the built-in update or insert entirely and
                    // receives the validated fields.
                    if (ObjectCompiler.CheckOption(RunOption, ObjectEvent.OnSave))
                    {
                        return ObjectCompiler.RunAction(User, RunOption, ObjectEvent.OnSave, null, Validate.ToDetail(), false);
                    }
                    else
                    {
                        // With no validated fields there is nothing to write, so the setup error
                        // is logged with the request parameters and returned.
                        if (Validate.Count == 0)
                        {
                            Application.Savelog(User, RunOption, LogType.Error, ResultType.Void, RunOption.ActionItem.ActAction, Application.Message(Messages.ErrorInSetting), DetailCompiler.SaveToJson(BaseDetail.GetList(), DataType.Json, '\"'));
                            return new ActionResult(User.Message(Messages.ErrorInSetting));
                        }
                        using (SqlOption SqlOption = new SqlOption(SqlSource.Program))
                        {

                            // A key that is present and not "-1" means update; for example Id=15
                            // is prepended as a number and passed to ProUpdate keyed on Id. A
                            // missing, empty or "-1" key means insert.
                            if (!BaseDetail.IsNullOrEmpty(Key) && BaseDetail[Key].ToString().Trim() != "-1")
                            {
                                Validate.Insert(0, new ValidateItem(Key, BaseDetail[Key].ToString(), FieldType.Number));

                                Application.Savelog(User, RunOption, LogType.Information, ResultType.Error, "", "Update", (Key + ":" + BaseDetail[Key].ToString().Trim()));
                                DataResult = User.Query(RunOption).ProUpdate(User, RunOption, SqlOption, SQlTable, Validate.ToDetail(), Key);


                            }
                            else
                            {
                                // Inserts always add Deleted=false, and the key field is then set
                                // to the insert's result.
                                Validate.Add(new ValidateItem("Deleted", "false", FieldType.Boolean));

                                DataResult = User.Query(RunOption).ProInsert(User, RunOption, SqlOption, SQlTable, Validate.ToDetail(), Key);

                                Application.Savelog(User, RunOption, LogType.Information, ResultType.Error, "", "", "Add->" + (Key + ":" + DataResult));

                                Validate.Replace(Key, DataResult.ToString(), FieldType.Number);
                            }
                        }
                    }

                }

                // Setting Hidden With Request
                if (RunOption.Object.Items != null && RunOption.Object.Items.Count > 0)
                {
                    // Fields with ItemMatter 2 take their value from the request parameter named
                    // by ItemName and overwrite any validated value under their FieldName.
                    foreach (var Item in RunOption.Object.Items)
                    {
                        if (Item.ItemMatter == 2 && BaseDetail[Item.ItemName] != null)
                        {
                            Validate.Replace(Item.FieldName, BaseDetail[Item.ItemName].ToString(), Item.FieldType);
                        }
                    }
                }
                // Output All Fields
                foreach (ValidateItem ValidateValue in Validate)
                {
                    // Every validated field is copied back into BaseDetail as a string and then
                    // retyped, so the OnError and OnExit actions receive the final values.
                    BaseDetail.AddReplace(ValidateValue.FieldName, ValidateValue.Value, FieldType.String).FieldType = ValidateValue.FieldType;
                }
                // Check Result
                if (BaseDetail["Output"] != null)
                {
                    // When the request carries "Output", the raw save result is returned even if
                    // it failed, skipping OnError and OnExit.
                    return new ActionResult(DataResult.ToString());
                }
                else if (DataResult.ResultType != ResultType.Success)
                {
                    // A failed save goes to OnError if one is configured; otherwise it is logged
                    // with the validation hint and the parameters, and a save-error message is
                    // returned.
                    if (ObjectCompiler.CheckOption(RunOption, ObjectEvent.OnError))
                    {
                        return ObjectCompiler.RunAction(User, RunOption, ObjectEvent.OnError, null, BaseDetail.GetList(), false);
                    }
                    else
                    {
                        Application.Savelog(User, RunOption, LogType.Error, ResultType.Error, RunOption.ActionItem.ActAction, Application.Message(Messages.ErrorInSave), (Validate.Hint?.ToString()) + DetailCompiler.SaveToJson(BaseDetail.GetList(), DataType.Json, '\"'));

                        return new ActionResult(User.Message(Messages.ErrorInSave));
                    }
                }
                else
                {
                    // On Event
                    if (ObjectCompiler.CheckOption(RunOption, ObjectEvent.OnExit))
                    {
                        // On success, the OnExit result is returned when that event is configured,
                        // otherwise a plain {"Message":"Ok"}.
                        return ObjectCompiler.RunAction(User, RunOption, ObjectEvent.OnExit, null, BaseDetail.GetList(), false);

                    }
                    else
                    {
                        return new ActionResult("{\"Message\":\"Ok\"}");
                    }
                }
            }
            else
            {
                // When validation fails, the hint is logged together with the parameters, and the
                // hint text itself becomes the response.
                Application.Savelog(User, RunOption, LogType.Error, ResultType.Void, RunOption.ActionItem.ActAction
                    , Application.Message(Messages.ErrorInSave), Validate.Hint.ToString() + DetailCompiler.SaveToJson(BaseDetail, DataType.Json, '\"'));
                return new ActionResult(Validate.Hint.ToString());
            }
        }
    }
}
