/*
 * Holds static helpers for entering detail data for any UltraObject passed in as Base.
 * _EnterDetail turns the event from LoadAndAction into insert, edit, save, delete or cancel
 * handling and otherwise renders the form; DeleteEnterData and CancelEnterData are also called
 * directly from UltraObjectForm. Deletion takes two requests. The first request has no "Confirm"
 * field and gets ShowDeleteForm: a read-only view of the record with hidden key and Confirm fields
 * and a Delete button. The resubmitted request carries Confirm and reaches
 * ObjectDetailCompiler.DeleteForm. Every method reads RunOption.Object, so the caller must have
 * set it beforehand.
 */
using SmartPlatform.Object;
using System;

namespace SmartPlatform.Ultras
{
    internal static class UltraObjectFormDetail
    {
        /// <summary>
        /// Base is the UltraObject whose actions LoadAndAction checks and which UltraPage.Show and
        /// DeleteEnterData receive. CreateForm decides whether items are wrapped in a posting
        /// ObjectForm when ObjectValue is empty.
        /// </summary>
        internal static ActionResult _EnterDetail(AdvUser User, RunOption RunOption, Parameters BaseDetail, bool CreateForm, UltraObject Base)
        {
            string Event, Query = "";
            ActionResult App = UltraObjectHandler.LoadAndAction(User, RunOption, Base, BaseDetail.GetList(), out Event);
            if (App != null)
            {
                return App;
            }
            // An empty event becomes "insert". Events with no case here, "insert" included, fall
            // through to rendering with Event unchanged.
            switch (Event)
            {
                case "":
                    {
                        Event = "insert";
                        using (AdvObjectItem ObjectForm = new AdvObjectItem("ObjectDetail", OrganismType.ObjectDetail))
                        {
                            ObjectForm.Items = new AdvObjectItems(RunOption.Object.Items);
                            JsonList Detail = new JsonObject(BaseDetail.GetList());
                            // If InsertForm fails, a server-error note with the object's title and
                            // InsertForm's message is returned instead of the page.
                            if (!ObjectDetailCompiler.InsertForm(User, RunOption, ObjectForm, RunOption.Object.ObjectQuery, ref Detail, out string Message))
                            {
                                string Title = RunOption.Object.ObjectTitle.ToString(User, RunOption, RunOption.DrawOption, null, BaseDetail.GetList());
                                return UltraPage.ShowNote(User, RunOption, ResultType.InternalServerError, Title, Message, "", "", "");
                            }
                        }
                        break;
                    }
                case "edit":
                    {
                        using (AdvObjectItem ObjectForm = new AdvObjectItem("ObjectDetail", OrganismType.ObjectDetail))
                        {
                            ObjectForm.Items = new AdvObjectItems(RunOption.Object.Items);
                            JsonList Detail = new JsonObject(BaseDetail.GetList());
                            try
                            {
                                if (!ObjectDetailCompiler.EditForm(User, RunOption, ObjectForm, RunOption.Object.Options, RunOption.Object.ObjectQuery, ref Detail, out string Message))
                                {
                                    string Title = RunOption.Object.ObjectTitle.ToString(User, RunOption, RunOption.DrawOption, null, Detail);
                                    return UltraPage.ShowNote(User, RunOption, ResultType.InternalServerError, Title, Message, "", "", "");
                                }
                                // The edited Detail is merged into BaseDetail as Program-sourced
                                // data before Detail is disposed in the finally block, so the
                                // rendering below can use its values.
                                BaseDetail.Append(Detail, DataSource.Program);
                            }
                            finally
                            {
                                Detail.Dispose();
                            }
                        }
                        break;
                    }
                case "save":
                    {
                        using (AdvObjectItem ObjectForm = new AdvObjectItem("ObjectDetail", OrganismType.ObjectDetail))
                        {
                            ObjectForm.Items = new AdvObjectItems(RunOption.Object.Items);
                            // Save returns SaveForm's result directly, with no page header or page
                            // wrapper.
                            return ObjectDetailCompiler.SaveForm(User, RunOption, ObjectForm, RunOption.Object.Options, RunOption.Object.ObjectQuery, BaseDetail.GetList());
                        }
                    }
                case "delete":
                    {
                        return DeleteEnterData(User, RunOption, BaseDetail, Base);
                    }
                case "cancel":
                    {
                        return CancelEnterData(User, RunOption, BaseDetail);
                    }
            }
            using (ActionResult Result = UltraPage.PageHeader(User, RunOption, BaseDetail.GetList()))
            {
                // An empty ObjectValue means the page is built from the object's items; otherwise
                // ObjectValue is compiled as an Ultra template.
                if (RunOption.Object.ObjectValue.IsNullOrEmpty())
                {
                    if (CreateForm)
                    {
                        using (JsonList TmpDetail = new JsonObject(BaseDetail.GetList()))
                        {
                            if (RunOption.Object is not null && RunOption.Object.ObjectValue.IsNullOrEmpty())
                            {
                                using (AdvObjectItem ObjectForm = new AdvObjectItem(RunOption.Object.ObjectName, OrganismType.ObjectForm))
                                {
                                    if (RunOption.CheckAttribute(ObjectAttribute.Class))
                                    {
                                        ObjectForm.Class.Append(RunOption.GetAttribute(ObjectAttribute.Class));
                                    }
                                    if (RunOption.CheckAttribute(ItemAttribute.ClassContainer))
                                    {
                                        ObjectForm.AddAttribute(ItemAttribute.ClassContainer, RunOption.GetAttribute(ItemAttribute.ClassContainer));
                                    }
                                    ObjectForm.Items = RunOption.Object.Items;
                                    // The form posts back to the object's own URL, so submitting
                                    // it comes back through LoadAndAction with the next event.
                                    ObjectForm.Action = User.CreateUrl(RunOption, RunOption.Object.GetObjectUrl(RunOption, false));
                                    using (DrawOption LocalDrawOption = new DrawOption(DrawType.Default))
                                    {
                                        // The event goes into a local DrawOption so the form
                                        // renders in insert or edit mode without changing
                                        // RunOption.DrawOption.
                                        LocalDrawOption.Event = Event;
                                        Result.Append(ElementCompiler.Compile(User, RunOption, ObjectForm, LocalDrawOption, TmpDetail));
                                    }
                                }
                            }
                            else
                            {
                                Result.Append(ShortCodes.Compile(User, RunOption, RunOption.Object.ObjectValue.ToString(), null, TmpDetail));
                            }
                        }
                    }
                    else
                    {
                        Result.Append(ElementCompiler.Compiles(User, RunOption, RunOption.Object.Items, RunOption.DrawOption, BaseDetail.GetList()));
                    }
                }
                else
                {
                    if (!string.IsNullOrEmpty(Query))
                    {
                        using (SqlOption Option = new SqlOption(SqlSource.Program))
                        {
                            using (AdvData Data = User.Query(RunOption).ExecSQL(User, RunOption, Option, Query))
                            {
                                if (Data.Read())
                                {
                                    foreach (JsonItem Item in Data.RowToDetail())
                                    {
                                        BaseDetail.Append(Item);
                                    }
                                }
                            }
                        }
                    }
                    using (Ultra ObjectUltra = new Ultra(RunOption.Object.ObjectValue.ToString(), RunOption.Object, 1, 1, 0, 0))
                    {
                        Result.Append(ObjectUltra.Compile(User, RunOption, null, null, BaseDetail.GetList()));
                    }
                    // Outside edit, each "[FieldName]" placeholder left in the output is removed.
                    // For example, FieldName "Price" clears every "[Price]".
                    if (!string.Equals(Event, "edit", StringComparison.OrdinalIgnoreCase) && (RunOption.Object is not null && RunOption.Object.Items is not null))
                    {
                        foreach (AdvObjectItem item in RunOption.Object.Items)
                        {
                            Result.Replace("[" + item.FieldName + "]", "");
                        }
                    }
                }
                return UltraPage.Show(User, RunOption, Base, Result, BaseDetail);
            }
        }

        /// <summary>
        /// Checks run in a fixed order: delete access, the OnBeforeDelete hook, the key field,
        /// Confirm, and the security code field. Only then is the record deleted, or the user's
        /// cancel reported. The key field is always the FieldName of the first item in
        /// RunOption.Object.Items.
        /// </summary>
        public static ActionResult DeleteEnterData(AdvUser User, RunOption RunOption, Parameters BaseDetail, UltraObject Base)
        {
            string FieldName;
            string SecurityItem;

            // Access is checked only when RunOption.Access is set, and then only CanDelete equal
            // to true lets the delete go on.
            if (RunOption.Access is not null)
            {
                if (RunOption.Access.CanDelete != true)
                {
                    return Application.ShowProlog(User, RunOption, LogType.Error, ResultType.ApplicationError, RunOption.Object.ObjectName, User.Message(Messages.ErrorNotDeleteAccess), User.Message(Messages.ErrorNotDeleteAccess));
                }
            }
            if (ObjectCompiler.CheckOption(RunOption, ObjectEvent.OnBeforeDelete))
            {
                // The OnBeforeDelete action runs against TmpDetail, which is built from BaseDetail
                // and disposed once this check ends.
                using (Parameters TmpDetail = new Parameters(BaseDetail))
                {
                    string Result = ObjectCompiler.RunAction(User, RunOption, ObjectEvent.OnBeforeDelete, null, TmpDetail.GetList(), true).ToString();
                    // If the action returns nothing, a "Result" field in TmpDetail is used as its
                    // answer instead. If that field is missing too, the problem is logged and the
                    // delete is refused with a notice.
                    if (string.IsNullOrEmpty(Result))
                    {
                        if (TmpDetail["Result"] is not null)
                        {
                            Result = TmpDetail["Result"].ToString();
                        }
                        else
                        {
                            Application.Savelog(User, RunOption, LogType.Error, ResultType.ApplicationError, "OnBeforeDelete", User.Message(Messages.ErrorNotEnoughParam), "Result in Fields");
                            return JavaScript.ShowNotice(LogType.Error, User.Title(Titles.Warning), User.Message(Messages.CanNotDeleted), "");
                        }
                    }
                    // The delete continues only when the result is "0" or "ok" in any letter case,
                    // so "OK" passes and "1" or "no" stop it. When stopped, an OnBeforeDeleteError
                    // action's output is returned if one is defined; otherwise a CanNotDeleted
                    // notice is returned.
                    if (Result != "0" && Result.ToLower() != "ok")
                    {
                        if (ObjectCompiler.CheckOption(RunOption, ObjectEvent.OnBeforeDeleteError))
                        {
                            return ObjectCompiler.RunAction(User, RunOption, ObjectEvent.OnBeforeDeleteError, null, TmpDetail.GetList(), false);
                        }
                        return JavaScript.ShowNotice(LogType.Error, User.Title(Titles.Warning), User.Message(Messages.CanNotDeleted), "");
                    }
                }
            }
            // The first item has to name the key field. If it is null or has no FieldName, a
            // warning prolog is returned.
            if (RunOption.Object.Items[0] is null || RunOption.Object.Items[0].FieldName is null)
            {
                return Application.ShowProlog(User, RunOption, LogType.Warning, ResultType.ApplicationError, User.Title(Titles.Delete), "DeleteEnterData", User.Message(Messages.ErrorFindItem) + "Base Data");
            }
            FieldName = RunOption.Object.Items[0].FieldName;
            // The request must carry a value for the key field, otherwise an error prolog names
            // the missing parameter.
            if (BaseDetail[FieldName] is null)
            {
                return Application.ShowProlog(User, RunOption, LogType.Error, ResultType.ApplicationError, User.Title(Titles.Delete), User.Message(Messages.ErrorNotEnoughParam), "Parameter:" + FieldName);
            }
            // The first request arrives without Confirm and gets the confirmation form. That form
            // resubmits with Confirm set, and the second request continues past this check.
            if (BaseDetail["Confirm"] is null)
            {
                return ShowDeleteForm(User, RunOption, BaseDetail, Base);
            }

            SecurityItem = "";
            // The loop does not stop at the first match, so when several items are SecurityCode
            // components, the last one's FieldName is used.
            foreach (AdvObjectItem item in RunOption.Object.Items)
            {
                if (item.ElementId == (int)ComponentType.SecurityCode)
                {
                    SecurityItem = item.FieldName;
                }
            }
            string Filters = "";
            if (!string.IsNullOrEmpty(SecurityItem))
            {
                // When the object has a SecurityCode item, the request must carry its value,
                // otherwise the delete stops with an error prolog naming that field.
                if (BaseDetail[SecurityItem] is not null)
                {
                    Filters += "and(" + SecurityItem + "=" + Code.Quote(BaseDetail[SecurityItem].ToString(), "'") + ")";
                }
                else
                {
                    return Application.ShowProlog(User, RunOption, LogType.Error, ResultType.ApplicationError, User.Title(Titles.Delete), "Cannot find SecurityCode", User.Title(Titles.SecurityCode) + ":" + SecurityItem);
                }
            }

            // Confirm is read through Code.CheckBoolean. A true value runs DeleteForm and returns
            // its Message as the response; any other value returns the Cancel title followed by a
            // user-cancel notice.
            if (Code.CheckBoolean(BaseDetail["Confirm"].ToString()))
            {
                using (AdvObjectItem ObjectForm = new AdvObjectItem("ObjectDetail", OrganismType.ObjectDetail))
                {
                    ObjectForm.Items = new AdvObjectItems(RunOption.Object.Items);
                    if (RunOption.CheckAttribute(ObjectAttribute.Class))
                    {
                        ObjectForm.Class.Append(RunOption.GetAttribute(ObjectAttribute.Class));
                    }
                    if (RunOption.CheckAttribute(ItemAttribute.ClassContainer))
                    {
                        ObjectForm.AddAttribute(ItemAttribute.ClassContainer, RunOption.GetAttribute(ItemAttribute.ClassContainer));
                    }
                    // DeleteForm receives a JsonObject built from BaseDetail by ref, together with
                    // the object's items, options and query, and its Message is what gets
                    // returned.
                    JsonList Detail = new JsonObject(BaseDetail.GetList());
                    ObjectDetailCompiler.DeleteForm(User, RunOption, ObjectForm, RunOption.Object.Options, RunOption.Object.ObjectQuery, ref Detail, out string Message);
                    return new ActionResult(Message);
                }
            }
            else
            {
                return new ActionResult(User.Title(Titles.Cancel) + JavaScript.ShowNotice(LogType.Error, User.Title(Titles.Cancel), User.Message(Messages.UserCancel), ""));
            }
        }

        /// <summary>
        /// Builds the confirmation page: a form holding the hidden key and Confirm fields, a
        /// read-only label for each visible item filled from the stored record, the Command-sourced
        /// parameters as hidden fields, and a Delete button.
        /// </summary>
        private static ActionResult ShowDeleteForm(AdvUser User, RunOption RunOption, Parameters BaseDetail, UltraObject Base)
        {
            string FieldName = RunOption.Object.Items[0].FieldName;
            // The key value is checked again here, and its absence is reported with ResultType.Ok
            // rather than ApplicationError.
            if (BaseDetail[FieldName] is null)
            {
                return Application.ShowProlog(User, RunOption, LogType.Error, ResultType.Ok, User.Title(Titles.Delete), User.Message(Messages.ErrorNotEnoughParam), User.Title(Titles.Parameter) + ":" + FieldName);
            }
            using (AdvObjectItem Form = new AdvObjectItem("Form", ComponentType.Form))
            {
                Form.Action = User.CreateUrl(RunOption, RunOption.Object.GetObjectUrl(RunOption, false));
                Form.Items = new AdvObjectItems();
                if (RunOption.CheckAttribute(ObjectAttribute.Class))
                {
                    Form.Class.Append(RunOption.GetAttribute(ObjectAttribute.Class));
                }
                if (RunOption.CheckAttribute(ItemAttribute.ClassContainer))
                {
                    Form.AddAttribute(ItemAttribute.ClassContainer, RunOption.GetAttribute(ItemAttribute.ClassContainer));
                }
                // The key field is posted back under its BaseDetail name, and Confirm is set to
                // true.ToString(), so the resubmitted request carries a Confirm field and goes on
                // past the check in DeleteEnterData.
                Form.Items.Add(BaseDetail[FieldName].Name, ComponentType.Hidden).Value = new ActionResult(BaseDetail[FieldName].ToString());
                Form.Items.Add("Confirm", ComponentType.Hidden).Value = new ActionResult(true.ToString());
                string SQLCommand = "";
                // When Code.CheckQuery accepts ObjectQuery, it is expanded with short codes
                // against BaseDetail. Otherwise ObjectQuery is used as a table name. For example,
                // "Orders" with key field "Id" gives "Select * from Orders where (Id=" + the
                // quoted key value + ")".
                if (Code.CheckQuery(RunOption.Object.ObjectQuery))
                {
                    SQLCommand = ShortCodes.Compile(User, RunOption, RunOption.Object.ObjectQuery, null, BaseDetail.GetList());
                }
                else
                {
                    SQLCommand = "Select * from " + RunOption.Object.ObjectQuery + " where (" + FieldName + "=" + Code.Quote(BaseDetail[FieldName].ToString(), "'") + ")";
                }
                using (SqlOption Option = new SqlOption(SqlSource.Program))
                {
                    // The query's result is read into RecValues, and each item's value is looked
                    // up there by FieldName. An item with no matching field shows an empty value.
                    using (JsonList RecValues = User.Query(RunOption).ExecSQL(User, RunOption, Option, SQLCommand).ToDetailByRead())
                    {
                        if (RunOption.Object is not null)
                        {
                            foreach (AdvObjectItem item in RunOption.Object.Items)
                            {
                                string Value = "";
                                if (RecValues[item.FieldName] is not null)
                                {
                                    Value = RecValues[item.FieldName].ToString();
                                }
                                // Items marked ItemIsHidden are left out of the confirmation form
                                // entirely.
                                if (!item.ItemIsHidden)
                                {
                                    if (Code.IsDateTime(item.FieldType) && !string.IsNullOrEmpty(Value))
                                    {
                                        // Date values are parsed as Gregorian and reformatted for
                                        // the user's zone and calendar. DateTime fields pass true
                                        // and other date types pass false. A parse that returns
                                        // DateTime.MinValue keeps the raw string.
                                        DateTime ODT = AdvDate.StringToDate(User, RunOption, CalendarType.Gregorian, Value, out ActionMessage OActionMessage);
                                        if (ODT != System.DateTime.MinValue)
                                        {
                                            if (item.FieldType == FieldType.DateTime)
                                            {
                                                Value = AdvDate.ToString(User.Zone, User.CalendarType(RunOption), ODT, true);
                                            }
                                            else
                                            {
                                                Value = AdvDate.ToString(User.Zone, User.CalendarType(RunOption), ODT, false);
                                            }
                                        }
                                    }
                                    if (item.ElementId == (int)ComponentType.Hidden)
                                    {
                                        // The key field was already added as a hidden input above,
                                        // so it is skipped here to avoid a second field with the
                                        // same name.
                                        if (item.ItemName != FieldName)
                                        {
                                            Form.Items.Add(item.ItemName, ComponentType.Hidden).Value = new ActionResult(Value);
                                        }
                                    }
                                    else
                                    {
                                        // Non-hidden components are shown as labels with the
                                        // item's title and stored value, which makes the
                                        // confirmation view read-only.
                                        AdvObjectItem Item = Form.Items.Add(item.ItemName, ComponentType.Label);
                                        Item.Title = new AdvObjectPart(item.Title);
                                        Item.Value = new ActionResult(Value);
                                    }
                                }
                            }
                        }
                    }
                }
                foreach (JsonItem Local in BaseDetail)
                {
                    // Command-sourced parameters other than the key are carried as hidden fields,
                    // so the confirming submission resends them.
                    if (Local.SourceType == DataSource.Command && Local.Name != FieldName)
                    {
                        Form.Items.Add(Local.Name, ComponentType.Hidden).Value = new ActionResult(Local.ToString());
                    }
                }

                // The Delete button posts to "/delete/" as a Run action, and its output goes to
                // the division added right after it. For example, ObjectName "Orders" targets
                // "divOrders".
                AdvObjectItem DeleteItem = Form.Items.Add("Delete", ComponentType.Button, HtmlButtonType.Form);
                DeleteItem.Title = new AdvObjectPart(User.Title(Titles.Delete));
                DeleteItem.Class.Append(PlatformClass.sp_btn);
                DeleteItem.Class.Append("sp-btn-delete");
                DeleteItem.Action = new ActionResult("/delete/");
                DeleteItem.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Run);
                DeleteItem.AddAttribute(ItemAttribute.Ultra_Target, "div" + RunOption.Object.ObjectName);
                Form.Items.Add("div" + RunOption.Object.ObjectName, ComponentType.Division);
                return UltraPage.Show(User, RunOption, Base, ElementCompiler.Compile(User, RunOption, Form, RunOption.DrawOption, BaseDetail.GetList()), BaseDetail);
            }
        }

        /// <summary>
        /// Returns the OnCancel action's result when the object defines one, otherwise just the
        /// Cancel title text.
        /// </summary>
        public static ActionResult CancelEnterData(AdvUser User, RunOption RunOption, Parameters BaseDetail)
        {
            if (ObjectCompiler.CheckOption(RunOption, ObjectEvent.OnCancel))
            {
                return ObjectCompiler.RunAction(User, RunOption, ObjectEvent.OnCancel, null, BaseDetail.GetList(), false);
            }
            return new ActionResult(User.Title(Titles.Cancel));
        }

    }



}
