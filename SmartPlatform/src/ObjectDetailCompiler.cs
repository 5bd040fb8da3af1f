/*
 * Runs the form lifecycle for a data object: loading a record for edit, preparing a new record,
 * saving the form, and soft-deleting a record. Every operation first checks the access rights in
 * RunOption. Each one then lets a configured action or event replace its built-in SQL. CheckEvent
 * decides whether such a handler exists, and RunAction or RunEvent invoke it through
 * ObjectCompiler. BaseDetail is the shared field-value list: callers pass it in, the methods read
 * keys from it, and they write loaded or saved values back into it, so handlers that run later see
 * those values. Each method also sets RunOption.FormMode, which EditForm reads back when it has no
 * table name.
 */
using System;
using System.Linq;
using System.Text;
using System.Data;
using System.Collections.Concurrent;
using System.Management;
using System.Net.Mail;
using System.Net.NetworkInformation;
using System.Web;
using System.IO.Compression;
using System.Security.Cryptography;
/// <summary>
/// Form operations share no state of their own; everything they read or change arrives through
/// their parameters, mainly RunOption and BaseDetail.
/// </summary>
static class ObjectDetailCompiler
{
    /// <summary>
    /// Decides whether an object option is configured. An option counts only when it exists and
    /// either its text is non-empty or its structure is something other than None. A present but
    /// empty option with structure None returns false, the same as a missing one.
    /// </summary>
    public static bool CheckEvent(RunOption RunOption, AdvObjectOptions Options, ObjectEvent EventName)
    {
        //زمانی که از هر دلیلی آپشن های آبجکت نال باشند، به صورت خودکار فلگ تابع برمی گردد
        if (Options != null)
        {
            // The options collection is indexed by the enum member's name, so ObjectEvent.OnSave
            // looks up the key "OnSave".
            AdvObjectOption AdvObjectOption = Options[EventName.ToString()];
            return AdvObjectOption != null && (AdvObjectOption.ToString() != "" || AdvObjectOption.OptionStructure != ObjectOptionStructure.None);
        }
        return false;
    }

    /// <summary>
    /// The same test as the overload above, applied to item-level events instead of object options,
    /// using EventStructure in place of OptionStructure.
    /// </summary>
    public static bool CheckEvent(RunOption RunOption, AdvObjectEvents Events, ObjectEvent EventName)
    {
        //زمانی که از هر دلیلی ایونت های آبجکت نال باشند، به صورت خودکار فلگ تابع برمی گردد
        if (Events != null)
        {
            AdvObjectEvent AdvObjectEvent = Events[EventName.ToString()];
            return AdvObjectEvent != null && (AdvObjectEvent.ToString() != "" || AdvObjectEvent.EventStructure != ObjectOptionStructure.None);
        }
        return false;
    }

    /// <summary>
    /// Callers normally check CheckEvent first. When Options is null, this returns an OK result, so
    /// the caller's flow carries on as if the action had succeeded.
    /// </summary>
    public static ActionResult RunAction(AdvUser User, RunOption RunOption, AdvObjectOptions Options, ObjectEvent ActionName, JsonList BaseDetail)
    {
        if (Options != null)
        {
            return ObjectCompiler.RunObjectAction(User, RunOption, Options, ActionName.ToString(), null, BaseDetail, true);
        }
        else
        {
            return new ActionResult(ResultType.OK);
        }
    }

    /// <summary>
    /// The event counterpart of RunAction. It dispatches to ObjectCompiler.RunObjectEvent, and a
    /// null Events also yields an OK result.
    /// </summary>
    public static ActionResult RunEvent(AdvUser User, RunOption RunOption, AdvObjectEvents Events, ObjectEvent ActionName, JsonList BaseDetail)
    {
        if (Events != null)
        {
            return ObjectCompiler.RunObjectEvent(User, RunOption, Events, ActionName.ToString(), null, BaseDetail, true);
        }
        else
        {
            return new ActionResult(ResultType.OK);
        }
    }

    /// <summary>
    /// Validates the submitted form and saves it. The save goes either to a configured OnSave
    /// action or to a built-in update or insert on TableName, and the method returns script and
    /// message text for the client. The order of steps is: captcha and custom fields, validation,
    /// then the OnBeforeSave check or the duplicate check, then the save, then copying values back
    /// into BaseDetail, and finally the OnError or OnExit handler.
    /// </summary>
    public static ActionResult SaveForm(AdvUser User, RunOption RunOption, ObjectItem Item, AdvObjectOptions Options, string TableName, JsonList BaseDetail)
    {
        AdvObjectItems Items = new AdvObjectItems(Item.GetItems());
        // With no items, the method has no key field and nothing to validate, so it stops before
        // Items[0] is read below.
        if (Items.Count == 0)
        {
            string ObjectName = string.Empty;
            if (RunOption.Object != null)
            {
                ObjectName = RunOption.Object.ObjectName;
            }
            Application.Savelog(User, RunOption, LogType.Error, ResultType.ErrorInParameter, ObjectName, Application.Message(Messages.ErrorEnoughColumn), "Don't find data column");
            return new ActionResult(User.Message(Messages.ErrorNotSetColumn));
        }

        // An empty table name is rejected here only when OnSave is not configured. With OnSave, the
        // method continues with the empty name.
        if (string.IsNullOrEmpty(TableName) && !CheckEvent(RunOption, Options, ObjectEvent.OnSave))
        {
            string ObjectName = string.Empty;
            if (RunOption.Object != null)
            {
                ObjectName = RunOption.Object.ObjectName;
            }
            Application.Savelog(User, RunOption, LogType.Error, ResultType.ErrorInParameter, ObjectName, Application.Message(Messages.ErrorEnoughTable), "Don't find Table Name");
            return new ActionResult(User.Message(Messages.ErrorNotSetTable));
        }

        // The first item's field name is the record key. It picks update versus insert, and it
        // receives the result of an insert.
        string KeyItem = Items[0].FieldName;
        ActionResult SecurityCode = new ActionResult(ResultType.OK);
        if (Items != null && Items.Count > 0)
        {
            foreach (AdvObjectItem MyItem in Items)
            {
                string CurrentBaseItemName = MyItem.FieldName;
                //زمانی که آبجکت آیتم ، یک کپچا می باشد باید ابتدا بلافاصله اعتبار آن بررسی شود
                if (MyItem.ElementId == (int)ComponentType.Captcha)
                {
                    ActionMessage Resultt;
                    bool Result = UserHandler.CheckCaptcha(User, RunOption, CurrentBaseItemName, BaseDetail, out Resultt);
                    if (Result)
                    {
                        continue;
                    }
                    else
                    {
                        return new ActionResult(Resultt.ToString() + JavaScript.ShowNotice(LogType.Warn, User.Title(Titles.Warning), Resultt.ToString(), ""));
                    }
                }
                else if (MyItem.ElementId == (int)ComponentType.Custom)
                {
                    // A Custom element is filled server-side by compiling its value against BaseDetail.
                    // It is stored back under its field name so that validation and any later
                    // short code see the computed value.
                    string BaseValue = ShortCodes.Compile(User, RunOption, MyItem.Value, null, BaseDetail).ToString();
                    // AddReplace is not used here, so the code checks whether the field already
                    // exists: a missing field is added, and an existing one has its value
                    // overwritten.
                    if (BaseDetail[CurrentBaseItemName] == null)
                    {
                        BaseDetail.Add(MyItem.FieldName, BaseValue);
                    }
                    else
                    {
                        BaseDetail[MyItem.FieldName].Value = BaseValue;
                    }
                }
            }
        }

        using (Validate Validate = new Validate())
        {
            if (Items != null && Items.Count > 0)
            {
                // Items are flattened so nested items are validated too. Only value items that are
                // not labels contribute fields to the save.
                foreach (AdvObjectItem MyItem in ObjectItemHandler.ToFlat(Items))
                {
                    // Items whose matter is something other than Data, such as Calculator or
                    // SecurityCode, are not validated here. Calculator values are merged into the
                    // result further down.
                    if (MyItem.ItemMatter == (int)InputMatter.Data && MyItem.ElementId != (int)ComponentType.Label)
                    {
                        Validate.Add(ElementCompiler.Validate(User, RunOption, MyItem, RunOption.DrawOption, null, BaseDetail));
                    }
                }
            }
            // Everything inside this block runs only when every validated field passed. Otherwise
            // the method falls through to the log call and returns Validate.Hint.
            if (Validate.IsValidate)
            {
                SqlResult SqlResult = new SqlResult();
                bool Exit = true;
                if (CheckEvent(RunOption, Options, ObjectEvent.OnBeforeSave))
                {
                    // Any result other than "0", after trimming, is taken as a refusal. For
                    // example, "0" or " 0 " continues the save, while "1" logs a warning and
                    // returns either the OnBeforeError result or the existing-record message.
                    string BaseActionResult = RunAction(User, RunOption, Options, ObjectEvent.OnBeforeSave, Validate.ToDetail()).ToString().Trim();
                    if (BaseActionResult != "0")
                    {
                        Application.Savelog(User, RunOption, LogType.Warn, ResultType.Unknown, ObjectEvent.OnBeforeSave.ToString(), User.Title(Titles.Result) + ":" + BaseActionResult, DetailCompiler.SaveToJson(Validate.ToDetail()));
                        if (CheckEvent(RunOption, Options, ObjectEvent.OnBeforeError))
                        {
                            return RunAction(User, RunOption, Options, ObjectEvent.OnBeforeError, Validate.ToDetail());
                        }
                        else
                        {
                            return new ActionResult(User.Message(Messages.ErrorExistRecord));
                        }
                    }
                }
                else
                {
                    // Without an OnBeforeSave action, the alternative pre-check runs only when the
                    // key field exists in BaseDetail with an empty value, which is the case for a
                    // new record.
                    if (SecurityCode.Length != 0 && BaseDetail[KeyItem] != null && string.IsNullOrEmpty(BaseDetail[KeyItem].ToString()))
                    {
                        using (SqlOption SqlOption = new SqlOption(SqlSource.Program))
                        {
                            SecurityCode = new ActionResult("Select Count(1) as ACount from " + TableName + " Where " + SecurityCode);
                            // Exit stays true only when the count query returns exactly "0". Any
                            // other count means a matching row already exists, and the save is
                            // stopped.
                            Exit = User.Query(RunOption).ExecSQLScaler(User, RunOption, SqlOption, SecurityCode.ToString(), "ACount").Result.ToString() == "0";
                            if (!Exit)
                            {
                                Application.Savelog(User, RunOption, LogType.Warn, ResultType.Unknown, ObjectEvent.OnBeforeSave.ToString(), User.Title(Titles.Result) + ":" + User.Message(Messages.ErrorExistData), DetailCompiler.SaveToJson(Validate.ToDetail()));
                                if (CheckEvent(RunOption, Options, ObjectEvent.OnBeforeError))
                                {
                                    return RunAction(User, RunOption, Options, ObjectEvent.OnBeforeError, Validate.ToDetail());
                                }
                                else
                                {
                                    return new ActionResult(User.Message(Messages.ErrorExistRecord));
                                }
                            }
                        }
                    }
                }
                if (Exit)
                {
                    // A configured OnSave action takes over the whole write. When Access is set,
                    // the user needs either the insert right or the edit right, because the action
                    // may do either.
                    if (CheckEvent(RunOption, Options, ObjectEvent.OnSave))
                    {
                        if (RunOption.Access != null)
                        {
                            if (!RunOption.CheckAccess(User, AccessRole.CanInsert) && !RunOption.CheckAccess(User, AccessRole.CanEdit))
                            {
                                Application.Savelog(User, RunOption, LogType.Warn, ResultType.ErrorInParameter, Titles.Access, Messages.ErrorNotEditAccess, RunOption.SaveToJson(User));
                                return new ActionResult(User.Message(Messages.ErrorNotEditAccess));
                            }
                        }
                        return RunAction(User, RunOption, Options, ObjectEvent.OnSave, Validate.ToDetail());
                    }
                    else
                    {
                        // Count is zero when no Data item reached the validator, which leaves no
                        // fields to write.
                        if (Validate == null || Validate.Count == 0)
                        {
                            Application.Savelog(User, RunOption, LogType.Error, ResultType.ErrorInParameter, Titles.Validation, Messages.ErrorFindItem, RunOption.SaveToJson(User));
                            return UltraPage.ShowError(User, RunOption, Messages.Error, User.Message(Messages.ErrorFindItem), Suggestions.PleaseControlData);
                        }
                        //زمانی که ما نیاز به ذخیره سازی نداشته باشیم اطلاعات را بر اساس
                        //آبجکت آیتم اصلی که که یک مقدار که کلید است آماده شده باشد، با استفاده از فرم جاری بروز کرده و یا 
                        //در صورتی که موفقیت آمیز باشد مجدد به دیتابیس درج می گردیم
                        using (SqlOption SqlOption = new SqlOption(SqlSource.Program))
                        {
                            // A key that is present and not "-1" selects an update. An empty or
                            // missing key, or "-1", selects an insert. For example, a key value of
                            // "15" updates that row, while "-1" inserts a new one.
                            if (!BaseDetail.IsNullOrEmpty(KeyItem) && BaseDetail[KeyItem].ToString() != "-1")
                            {
                                if (RunOption.Access != null)
                                {
                                    if (!RunOption.CheckAccess(User, AccessRole.CanEdit))
                                    {
                                        Application.Savelog(User, RunOption, LogType.Warn, ResultType.ErrorInParameter, Titles.Access, Messages.ErrorNotEditAccess, RunOption.SaveToJson(User));
                                        return UltraPage.ShowError(User, RunOption, Messages.Error, User.Message(Messages.ErrorNotEditAccess), Suggestions.CheckAccess);
                                    }
                                }
                                // The key is put at the front of the field list so that ProUpdate
                                // receives the key's value along with the other fields. KeyItem is
                                // passed separately as the name of the key column.
                                Validate.Insert(0, new ValidateItem(KeyItem, BaseDetail[KeyItem].ToString(), FieldType.Number));
                                SqlResult = User.Query(RunOption).ProUpdate(User, RunOption, SqlOption, TableName, Validate.ToDetail(), KeyItem);
                            }
                            else
                            {
                                if (RunOption.Access != null)
                                {
                                    if (!RunOption.CheckAccess(User, AccessRole.CanInsert))
                                    {
                                        Application.Savelog(User, RunOption, LogType.Warn, ResultType.ErrorInParameter, Titles.Insert, Messages.ErrorNotInsertAccess, RunOption.SaveToJson(User));
                                        return UltraPage.ShowError(User, RunOption, Messages.Error, User.Message(Messages.ErrorNotInsertAccess), Suggestions.CheckAccess);
                                    }
                                }
                                // New rows are written with Deleted set to false. DeleteForm later
                                // marks rows by setting Deleted to 1 instead of removing them.
                                Validate.Add(new ValidateItem("Deleted", "false", FieldType.Bool));
                                SqlResult = User.Query(RunOption).ProInsert(User, RunOption, SqlOption, TableName, Validate.ToDetail(), KeyItem);
                                Application.Savelog(User, RunOption, LogType.Debug, ResultType.Unknown, "", "add->" + KeyItem,Code.Message(SqlResult.ResultType).ToString());
                                if (SqlResult.ResultType == ResultType.OK)
                                {
                                    // After a successful insert, the text of the insert result
                                    // replaces the key's value in Validate. That value then
                                    // reaches BaseDetail in the copy below, so later handlers see
                                    // it.
                                    Validate.Replace(KeyItem, SqlResult.ToString(), FieldType.Number);
                                }
                            }
                        }
                    }
                }
                if (RunOption.Object != null && RunOption.Object.Items != null && RunOption.Object.Items.Count > 0)
                {
                    foreach (AdvObjectItem CurrentItem in RunOption.Object.Items)
                    {
                        // Calculator items are read from BaseDetail by ItemName but written into
                        // Validate under FieldName, so the two names may differ.
                        if (CurrentItem.ItemMatter == (int)InputMatter.Calculator && BaseDetail[CurrentItem.ItemName] != null)
                        {
                            Validate.Replace(CurrentItem.FieldName, BaseDetail[CurrentItem.ItemName].ToString(), CurrentItem.FieldType);
                        }
                    }
                }
                if (Validate != null && Validate.Count>0)
                {
                    foreach (ValidateItem CurrentValidateItem in Validate)
                    {
                        // Every saved value, including the key and the calculator values, is
                        // written back into BaseDetail with its field type. The OnError and OnExit
                        // handlers and the caller then work on the saved state.
                        BaseDetail.AddReplace(CurrentValidateItem.FieldName, CurrentValidateItem.Value).FieldType = CurrentValidateItem.FieldType;
                    }
                }
                // This check comes before the result check, so a form that asks for "Output"
                // receives the raw SQL result text even when the save failed. It also bypasses the
                // success notice and OnExit.
                if (BaseDetail["Output"] != null)
                {
                    //برای فرم هایی که تقاضای بازگشت اطلاعات خاصی را دارند. توجه داشته باشید که این بازگشت داده به جای
                    //گزارش ثبت نتیجه درج می گردد
                    return new ActionResult(SqlResult.ToString());
                }
                if (SqlResult.ResultType != ResultType.OK)
                {
                    Application.Savelog(User, RunOption, LogType.Error, ResultType.Unknown, ObjectEvent.OnSave.ToString(), "Error In Save Data ResultId:" + SqlResult.ToString(), User.Title(Titles.TableName) + ":" + TableName + "Values" + DetailCompiler.SaveToJson(Validate.ToDetail()));
                    if (CheckEvent(RunOption, Options, ObjectEvent.OnError))
                    {
                        // The OnError handler receives BaseDetail, which now holds the values that
                        // were attempted, rather than the validator's detail list.
                        return RunAction(User, RunOption, Options, ObjectEvent.OnError, BaseDetail);
                    }
                    return JavaScript.ShowNotice(LogType.Error, User.Title(Titles.Error), User.Message(Messages.ErrorInSave), "").Append(User.Message(Messages.ErrorInSave) + Validate.Hint);
                }
                // On success, an OnExit action replaces the default success notice. This path is
                // also reached after an OnSave action has been taken, because that branch returns
                // directly and never gets here.
                if (CheckEvent(RunOption, Options, ObjectEvent.OnExit))
                {
                    return RunAction(User, RunOption, Options, ObjectEvent.OnExit, BaseDetail);
                }
                return JavaScript.ShowNotice(LogType.Success, User.Title(Titles.Result), User.Message(Messages.SuccessSave), "").Append(User.Message(Messages.SuccessSave));
            }
            // Reached only when validation failed. The validator's hint, which holds the field
            // messages, is both logged and returned to the client.
            Application.Savelog(User, RunOption, LogType.Error, ResultType.Unknown, Application.Title(Titles.OnSave), User.Message(Messages.ErrorNoValidate), Validate.Hint.ToString());
            return Validate.Hint;
        }
    }

    /// <summary>
    /// Prepares a form for editing by merging a record's columns into BaseDetail. It returns true
    /// on success; on failure it returns false and puts the reason in Message. An OnEdit handler
    /// can take the place of loading.
    /// </summary>
    public static bool EditForm(AdvUser User, RunOption RunOption, ObjectItem Item, AdvObjectOptions Options, string TableName, ref JsonList BaseDetail, out string Message)
    {
        if (RunOption.Access != null)
        {
            if (!RunOption.CheckAccess(User, AccessRole.CanEdit))
            {
                Application.Savelog(User, RunOption, LogType.Warn, ResultType.ErrorInParameter, Titles.Edit, Messages.ErrorNotEditAccess, RunOption.SaveToJson(User));
                Message = User.Message(Messages.ErrorNotEditAccess);
                return false;
            }
        }

        // OnEnter runs before any loading. Its result is discarded and it cannot stop the edit.
        if (CheckEvent(RunOption, Options, ObjectEvent.OnEnter))
        {
            RunAction(User, RunOption, Options, ObjectEvent.OnEnter, BaseDetail);
        }
        // An item-level OnEdit event takes precedence over an object-level OnEdit option. Either
        // one switches to Edit mode, returns its result as Message, and skips the query below
        // completely.
        if (CheckEvent(RunOption, Item.GetEvents(), ObjectEvent.OnEdit))
        {
            Message = RunEvent(User, RunOption, Item.GetEvents(), ObjectEvent.OnEdit, BaseDetail).ToString();
            RunOption.FormMode = FormMode.Edit;
            return true;
        }
        else if (CheckEvent(RunOption, Options, ObjectEvent.OnEdit))
        {
            Message = RunAction(User, RunOption, Options, ObjectEvent.OnEdit, BaseDetail).ToString();
            RunOption.FormMode = FormMode.Edit;
            return true;
        }
        string Query = "";
        // When TableName passes Code.CheckQuery, it is treated as a full query and compiled as
        // short code against BaseDetail, instead of being used as a table name.
        if (Code.CheckQuery(TableName))
        {
            Query = ShortCodes.Compile(User, RunOption, TableName, null, BaseDetail);
        }
        else
        {
            if (string.IsNullOrWhiteSpace(TableName))
            {
                // An empty table name is accepted only when the form is already in Edit mode. The
                // method then succeeds without a query, and BaseDetail is left as it is.
                if (RunOption.FormMode != FormMode.Edit)
                {
                    Application.Savelog(User, RunOption, LogType.Warn, ResultType.ErrorInParameter, User.Title(Titles.Edit), User.Message(Messages.EmptyQuery), "");
                    Message = User.Message(Messages.EmptyQuery);
                    return false;
                }
            }
            else
            {
                string KeyItem = "";
                if (RunOption.Object != null)
                {
                    // As in SaveForm, the first object item is the key field. When
                    // RunOption.Object is null, the key name stays empty.
                    KeyItem = RunOption.Object.Items[0].FieldName;
                }
                JsonItem JsonItem = RunOption.SelectDetail(KeyItem, null, BaseDetail);
                // The key must parse as a long integer. A value of "42" produces the filter
                // "(Id=42)" for a key named Id, while "abc" or a missing value logs a warning and
                // fails.
                if (JsonItem == null || !long.TryParse(JsonItem.ToString(), out _))
                {
                    Application.Savelog(User, RunOption, LogType.Warn, ResultType.ErrorInParameter, Titles.Edit, Messages.ErrorNotEnoughParam, User.Title(Titles.Parameter) + ":" + KeyItem);
                    Message = User.Message(Messages.ErrorNotEnoughParam);
                    return false;
                }
                StringBuilder Filter = new StringBuilder("(" + KeyItem + "=" + JsonItem + ")");
                string SecurityCode = "";
                if (RunOption.Object != null && RunOption.Object.Items.Count > 0)
                {
                    // Every SecurityCode item is visited and each one overwrites the name, so the
                    // last matching item is the one that adds a filter.
                    foreach (ObjectItem MyItem in RunOption.Object.Items.Cast<ObjectItem>().Where(x => x.ItemMatter == (int)InputMatter.SecurityCode))
                    {
                        SecurityCode = MyItem.FieldName;
                    }
                }
                if (!string.IsNullOrEmpty(SecurityCode))
                {
                    JsonItem = RunOption.SelectDetail(SecurityCode, null, BaseDetail);
                    if (JsonItem != null)
                    {
                        // Unlike the numeric key, the security code value goes through Code.Quote
                        // before it is appended as a second condition. A configured security code
                        // with no value fails the edit.
                        Filter.Append("and(" + SecurityCode + "=" + Code.Quote(JsonItem.ToString()) + ")");
                    }
                    else
                    {
                        Application.Savelog(User, RunOption, LogType.Warn, ResultType.ErrorInParameter, User.Title(Titles.Edit), User.Message(Messages.ErrorFindSecurityCode), User.Title(Titles.Parameter) + ":" + SecurityCode);
                        Message = User.Message(Messages.ErrorFindSecurityCode);
                        return false;
                    }
                }
                Query = "Select * from " + TableName + " where " + Filter.ToString();
            }
        }
        // Query is empty only on the empty-table-name path allowed in Edit mode above, or when a
        // compiled short-code query produces nothing. In either case no database read happens.
        if (!string.IsNullOrEmpty(Query))
        {
            using (SqlOption SqlOption = new SqlOption(SqlSource.Program))
            {
                using (AdvData AdvData = User.Query(RunOption).ExecSQL(User, RunOption, SqlOption, Query))
                {
                    // Only the first returned row is read. Its columns are merged into BaseDetail
                    // with AddReplace, which overwrites any values already there. When no row
                    // comes back, the edit fails with a not-found message.
                    if (AdvData.Read())
                    {
                        foreach (JsonItem JsonItem in AdvData.RowToDetail())
                        {
                            BaseDetail.AddReplace(JsonItem);
                        }
                    }
                    else
                    {
                        Message = User.Message(Messages.ErrorNotFindData);
                        return false;

                    }
                }
            }
        }
        RunOption.FormMode = FormMode.Edit;
        Message = string.Empty;
        return true;
    }

    /// <summary>
    /// Checks the insert right and marks the form as new. It loads no data and does not change
    /// BaseDetail.
    /// </summary>
    public static bool InsertForm(AdvUser User, RunOption RunOption, ObjectItem Item, string TableName, ref JsonList BaseDetail, out string Message)
    {
        if (RunOption.Access != null)
        {
            if (!RunOption.CheckAccess(User, AccessRole.CanInsert))
            {
                Application.Savelog(User, RunOption, LogType.Warn, ResultType.ErrorInParameter, User.Title(Titles.Insert), User.Message(Messages.ErrorNotInsertAccess), DetailCompiler.SaveToJson(BaseDetail));
                Message = User.Message(Messages.ErrorNotInsertAccess);
                return false;
            }
        }
        // The mode becomes New only when no mode is set yet. A form that is already in Edit or
        // another mode keeps that mode.
        if (RunOption.FormMode == FormMode.None)
        {
            RunOption.FormMode = FormMode.New;
        }
        Message = string.Empty;
        return true;
    }

    /// <summary>
    /// Deletes the record identified by the key field in BaseDetail, either through a configured
    /// OnDelete handler or by setting Deleted to 1. It returns true on success, and Message carries
    /// the resulting text or script.
    /// </summary>
    public static bool DeleteForm(AdvUser User, RunOption RunOption, ObjectItem Item, AdvObjectOptions Options, string TableName, ref JsonList BaseDetail, out string Message)
    {
        if (RunOption.Access != null)
        {
            if (!RunOption.CheckAccess(User, AccessRole.CanDelete))
            {
                Application.Savelog(User, RunOption, LogType.Warn, ResultType.ErrorInParameter, User.Title(Titles.Delete), User.Message(Messages.ErrorNotDeleteAccess), DetailCompiler.SaveToJson(BaseDetail));
                Message = User.Message(Messages.ErrorNotDeleteAccess);
                return false;
            }
        }
        // Delete mode is set before the key is checked, so it stays set even when the method fails
        // on a missing key below.
        RunOption.FormMode = FormMode.Delete;

        string KeyItem = string.Empty;
        if (RunOption.Object != null)
        {
            KeyItem = RunOption.Object.Items[0].FieldName;
        }
        // The key value must parse as a long integer, as it does in EditForm. Otherwise nothing
        // runs and the method returns false.
        if (BaseDetail[KeyItem] == null || !long.TryParse(BaseDetail[KeyItem].ToString(), out _))
        {
            Application.Savelog(User, RunOption, LogType.Warn, ResultType.ErrorInParameter, User.Title(Titles.Delete), User.Message(Messages.ErrorNotEnoughParam), User.Title(Titles.Parameter) + ":" + KeyItem);
            Message = User.Message(Messages.ErrorNotEnoughParam);
            return false;
        }
        // The item-level OnDelete event comes before the object-level action. After the item
        // event, the mode is set back to Edit, while the object action leaves it in Delete mode.
        if (CheckEvent(RunOption, Item.GetEvents(), ObjectEvent.OnDelete))
        {
            Message = RunEvent(User, RunOption, Item.GetEvents(), ObjectEvent.OnDelete, BaseDetail).ToString();
            RunOption.FormMode = FormMode.Edit;
            return true;
        }
        else if (CheckEvent(RunOption, Options, ObjectEvent.OnDelete))
        {
            Message = RunAction(User, RunOption, Options, ObjectEvent.OnDelete, BaseDetail).ToString();
            return true;
        }
        else
        {
            if (string.IsNullOrEmpty(TableName))
            {
                Message = User.Message(Messages.ErrorNotSetTable) + JavaScript.ShowNotice(User, LogType.Error, Titles.Error, Messages.ErrorNotSetTable, "", "");
                return false;
            }
            using (SqlOption SqlOption = new SqlOption(SqlSource.Program))
            {
                // This is a soft delete that flags at most one row. With table T, key Id and key
                // value 7, the statement is "Update top(1) T Set Deleted = 1 where (Id=7)".
                SqlResult SqlResult = User.Query(RunOption).RunSQL(User, RunOption, SqlOption, "Update top(1) " + TableName + " Set Deleted = 1 where (" + KeyItem + "=" + BaseDetail[KeyItem].ToString() + ")");
                if (SqlResult.ResultType == ResultType.OK)
                {
                    // Only a successful delete is written to the data log, together with the
                    // table, the key value and the ResultId from the database.
                    Application.SaveDbLog(User, RunOption, UserLogType.DeleteData, TableName, BaseDetail[KeyItem].ToString(), SqlResult.ResultId);
                }
                if (SqlResult.ResultType != ResultType.OK)
                {
                    string ObjectName = string.Empty;
                    if (RunOption.Object != null)
                    {
                        ObjectName = RunOption.Object.ObjectName;
                    }
                    Application.Savelog(User, RunOption, LogType.Error, SqlResult.ResultType, ObjectName, User.Message(Messages.ErrorInDelete), SqlResult.Note);
                    if (CheckEvent(RunOption, Options, ObjectEvent.OnError))
                    {
                        // Even when an OnError handler runs, the method still returns false, and
                        // the handler's output becomes Message.
                        Message = RunAction(User, RunOption, Options, ObjectEvent.OnError, BaseDetail).ToString();
                        return false;
                    }
                    else
                    {
                        Message = User.Message(Messages.ErrorInSave) + JavaScript.ShowNotice(User, LogType.Error, Titles.Error, Messages.ErrorInDelete, SqlResult.Note, "");
                        return false;
                    }
                }
                else
                {
                    if (CheckEvent(RunOption, Options, ObjectEvent.OnExit))
                    {
                        Message = RunAction(User, RunOption, Options, ObjectEvent.OnExit, BaseDetail).ToString();
                        return true;
                    }
                    else
                    {
                        // The default success output passes "-1" to JavaScript.CloseDialog, along
                        // with the success notice. A configured OnExit action replaces all of it.
                        Message = User.Message(Messages.SuccessDelete) + JavaScript.CloseDialog("-1") + JavaScript.ShowNotice(LogType.Success, User.Message(Messages.Result), User.Message(Messages.SuccessDelete), "");
                        return true;
                    }
                }
            }
        }
    }
}
