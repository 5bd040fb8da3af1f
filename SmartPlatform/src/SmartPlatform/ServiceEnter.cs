/*
 * Serves a data-entry form object and routes each request by its action. An empty action shows a
 * blank form, "edit" loads one record by the object's key field and shows it, "delete" goes to
 * DeleteEnterData, "save" goes to SaveEnterData, and any other name runs as an object action. Draw
 * returns either a JSON page description, when the object has no template value, or the compiled
 * template. DeleteEnterData first returns a confirmation page and marks the record deleted only on
 * a later request that carries Confirm. SaveEnterData validates the posted fields, updates or
 * inserts by the key field, then copies the saved values back into the request parameters for the
 * exit and error events.
 */
using System;
using System.Text;

namespace SmartPlatform
{
    public class ServiceEnter : UltraObject {

        /// <summary>
        /// Only insert is registered as true among the base actions. Draw is then registered under
        /// UltraObjectType.ServiceEnter so the application can dispatch requests for this object
        /// type to it.
        /// </summary>
        public ServiceEnter() {
            BaseActions.Add("insert", true);
            BaseActions.Add("edit", false);
            BaseActions.Add("save", false);
            BaseActions.Add("delete", false);
            BaseActions.Add("cancel", false);
            BaseActions.Add("catch", false);
            Application.ServiceObjects.Add(UltraObjectType.ServiceEnter, Draw, "CA6F5BF2-A595-4EC5-82C2-4721071AE978", 3);
        }

        //  陈列输入对象

        /// <summary>
        /// Display the input object
        /// </summary>
        /// <param name="User"></param>
        /// <param name="RunOption"></param>
        /// <param name="BaseDetail">(Object/Action)</param>
        /// <returns></returns>
        public override ActionResult Draw(AdvUser User, RunOption RunOption, Parameters BaseDetail) {
            // The object built from the parameters is stored on RunOption.Object, and every helper
            // below reads it from there. The using disposes it whenever Draw returns, including
            // from the delete and save branches.
            using (RunOption.Object = new AdvObject(User, RunOption, BaseDetail.GetList())) {
                if (RunOption.Object == null) {
                    return UltraPage.ShowNote(User, RunOption, ResultType.DataError, Titles.Object, Messages.ErrorEmptyData, new Enum[] {Suggestions.PleaseControlData});
                }

                // Action
                ActionResult ActionData = UltraObjectHandler.LoadAndAction(User, RunOption, this, BaseDetail.GetList(), out var ObjectAction);
                // A non-null result from LoadAndAction ends the request as it is; otherwise
                // ObjectAction holds the action name to handle here.
                if (ActionData != null) {
                    return ActionData;
                }

                // Only the empty action and "edit" fall through to drawing. The empty action is
                // renamed "insert", so the later "edit" checks choose between a blank form and a
                // form filled from the stored record.
                switch (ObjectAction) {
                    case "":
                        ObjectAction = "insert";
                        break;
                    case "edit":
                        ObjectAction = "edit";
                        break;
                    case "delete":
                        return DeleteEnterData(User, RunOption, BaseDetail);
                    case "save":
                        return SaveEnterData(User, RunOption, BaseDetail);
                    default:
                        return ObjectCompiler.RunAction(User, RunOption, ObjectAction, null, BaseDetail.GetList(), false);
                }

                string ItemQuery = "";
                string LoadQuery = "";
                // OnEnter runs for both new and edited forms, and OnEdit runs after it only when
                // editing. Draw ignores the results of both calls.
                if (ObjectCompiler.CheckOption(RunOption, ObjectEvent.OnEnter)) {
                    ObjectCompiler.RunAction(User, RunOption, ObjectEvent.OnEnter, null, BaseDetail.GetList(), true);
                }
                if (Code.Equal(ObjectAction, "edit") && ObjectCompiler.CheckOption(RunOption, ObjectEvent.OnEdit)) {
                    ObjectCompiler.RunAction(User, RunOption, ObjectEvent.OnEdit, null, BaseDetail.GetList(), false);
                }

                // The record to edit is read by the same query whether the form is built here or from the object's template.
                if (Code.Equal(ObjectAction, "edit")) {
                    //  查询数据
                    if (RunOption.Object.ObjectQuery.IndexOf("select ", StringComparison.OrdinalIgnoreCase) > -1) {
                        // A query containing "select " (any case) is used as a full query, with
                        // its short codes filled from the object's items.
                        LoadQuery = ShortCodes.Compile(User, RunOption, RunOption.Object.ObjectQuery, null, RunOption.Object.Items.ToDetail());
                    } else {
                        // Otherwise ObjectQuery is taken as a table name and the first item's
                        // field is the key. The loop below keeps the last item whose ElementId is
                        // 23 as a second condition field.
                        String BaseName = RunOption.Object.Items[0].FieldName;
                        string GroupFiled = "";
                        if (RunOption.Object.Items != null && RunOption.Object.Items.Count > 0) {
                            foreach (AdvObjectItem OI in RunOption.Object.Items) {
                                if (OI.ElementId == 23) {
                                    GroupFiled = OI.FieldName;
                                }
                            }
                        }
                        // Single quotes in the key value are doubled. For example, a key Id with
                        // value O'Neil gives (Id='O''Neil').
                        StringBuilder Where = new StringBuilder("(" + BaseName + "='" + Convert.ToString(BaseDetail[BaseName]).Replace("'", "''") + "')");
                        if (!string.IsNullOrEmpty(GroupFiled)) {
                            Where.Append("and(" + GroupFiled + "=" + Code.Quote(BaseDetail[GroupFiled].ToString(), "'") + ")");
                        }
                        // With table Orders and key Id = 5 this gives "Select * from Orders where
                        // (Id='5')", followed by the second condition when one was found.
                        LoadQuery = "Select * from " + RunOption.Object.ObjectQuery + " where " + Where;
                    }
                }

                // An empty ObjectValue means there is no template, so a JSON page description is
                // built. Otherwise control skips to the template compile further down.
                if (RunOption.Object.ObjectValue.Length == 0) {
                    try {
                        using (DrawOption option = new DrawOption(DrawType.Object)) {
                            using (JsonList Menus = new JsonArray()) {
                                // Page information
                                string ItemType = "ServiceEnter";
                                // The _PageType attribute overrides the default page type
                                // "ServiceEnter".
                                if (RunOption.CheckAttribute(ObjectAttribute._PageType)) {
                                    ItemType = RunOption.GetAttribute(ObjectAttribute._PageType);
                                }
                                Menus.Add("PageType", ItemType);
                                Menus.Add("PageTitle", RunOption.Object.ObjectTitle.ToString(User, RunOption, option, null, BaseDetail.GetList()));
                                Menus.Add("PageName", RunOption.Object.ObjectName);
                                Menus.Add("PageStyle", "");
                                // The form submits to the object URL plus "/save/", and Draw
                                // routes that action to SaveEnterData.
                                Menus.Add("PageResult", UltraUrl.Combine(RunOption.Object.GetObjectUrl(RunOption), "/save/"));
                                // The help and boarding links are added only when an action item
                                // exists and its help or boarding type is not None.
                                if (RunOption.ActionItem != null && RunOption.ActionItem.ActHelpType != HelpType.None) {
                                    Menus.Add("PageHelp", UltraUrl.Combine(RunOption.Object.GetObjectUrl(RunOption), "/help/"));
                                }

                                if (RunOption.ActionItem != null && RunOption.ActionItem.ActBoardingType != BoardingType.None) {
                                    Menus.Add("PageBoarding", UltraUrl.Combine(RunOption.Object.GetObjectUrl(RunOption), "/boarding/"));
                                }

                                // PageOnline and PageClose are copied only when the matching
                                // attribute is set.
                                if (RunOption.CheckAttribute(ObjectAttribute.PageOnline)) {
                                    Menus.Add("PageOnline", RunOption.GetAttribute(ObjectAttribute.PageOnline));
                                }
                                if (RunOption.CheckAttribute(ObjectAttribute.PageClose)) {
                                    Menus.Add("PageClose", RunOption.GetAttribute(ObjectAttribute.PageClose));
                                }

                                JsonList ItemData = new JsonArray(); ;
                                // In edit mode the record is read before the items are parsed. An
                                // empty result returns ErrorNotFindData. Only the first row's
                                // fields are appended to BaseDetail, so ParserJsons fills the
                                // elements with the stored values.
                                if (Code.Equal(ObjectAction, "edit")) {
                                    using (SqlOption option1 = new SqlOption(SqlSource.Program)) {
                                        ItemData = User.Query(RunOption).ExecSQL(User, RunOption, option1, LoadQuery).ToDetail();
                                        if (ItemData.Count == 0) {
                                            return new ActionResult(User.Message(Messages.ErrorNotFindData));
                                        }
                                        foreach (JsonItem item in ItemData[0].Items) {
                                            BaseDetail.Append(item);
                                        }
                                    }
                                }

                                // Set Items
                                JsonItem jsonItem = Menus.Add("Items", "");
                                // The Items entry is typed as an array, and its children are the
                                // parsed element JSON of every object item.
                                jsonItem.Type = DataType.Array;
                                jsonItem.Items = ElementCompiler.ParserJsons(User, RunOption, RunOption.Object.Items, option, null, BaseDetail.GetList());
                                

                                // The whole menu list is serialized as one JSON object, which
                                // becomes the response.
                                return new ActionResult(DetailCompiler.SaveToJson(Menus, DataType.Object));
                            }
                        }
                    } catch (Exception Ex) {
                        // Any exception while building the page is logged under the object name
                        // with its message, and the user gets ErrorInCompilePage instead.
                        Application.Savelog(User, RunOption, LogType.Exception, 0, RunOption.Object.ObjectName, "Cannot Compile Object", Ex.Message);
                        return new ActionResult(User.Message(Messages.ErrorInCompilePage));
                    }
                }

                // On the template path LoadQuery is non-empty only in edit mode. Every item read
                // is appended to BaseDetail so the template compile below sees the record's
                // fields.
                if (!string.IsNullOrEmpty(LoadQuery)) {
                    using (SqlOption option2 = new SqlOption(SqlSource.Program)) {
                        using (JsonList Items = User.Query(RunOption).ExecSQL(User, RunOption, option2, LoadQuery).ToDetailByRead()) {
                            foreach (JsonItem item in Items) {
                                BaseDetail.Append(item);
                            }
                        }
                    }
                }

                if (!Code.Equal(ObjectAction, "edit") && RunOption.Object != null && RunOption.Object.Items != null && RunOption.Object.Items != null && RunOption.Object.Items.Count > 0) {
                    foreach (AdvObjectItem OI in RunOption.Object.Items) {
                        ItemQuery = ItemQuery.Replace("[" + OI.FieldName + "]", "");
                    }
                }
                // The object's template is compiled with the filled parameter list, and the result
                // becomes the response.
                using (Ultra UL = new Ultra(RunOption.Object.ObjectValue.ToString(), RunOption.Object)) {
                    return UL.Compile(User, RunOption, null, null, BaseDetail.GetList());
                }
            }
        }

        //  删除一个记录

        /// <summary>
        /// Delete Enter Data
        /// </summary>
        /// <param name="User"></param>
        /// <param name="RunOption"></param>
        /// <param name="BaseDetail">(ObjectId/Object/Action)</param>
        /// <returns></returns>
        public static ActionResult DeleteEnterData(AdvUser User, RunOption RunOption, Parameters BaseDetail) {
            // OnBeforeDelete runs on a copy of the parameters. If it leaves a Result that is not
            // "0" after trimming, for example "1", the delete is refused with a warning notice.
            if (ObjectCompiler.CheckOption(RunOption, ObjectEvent.OnBeforeDelete)) {
                using (JsonList Param = new JsonArray(BaseDetail.GetList())) {
                    ObjectCompiler.RunAction(User, RunOption, ObjectEvent.OnBeforeDelete, null, Param, true);
                    if (Param["Result"] != null && Param["Result"].ToString().Trim() != "0") {
                        return JavaScript.ShowNotice(LogType.Warning, User.Title(Titles.Warning), User.Message(Messages.CanNotDeleted), "");
                    }
                }
            }
            // ObjectQuery is used directly as the table name here, with no "select " test as in
            // Draw.
            String ItemQuery = RunOption.Object.ObjectQuery;
            String ItemName = RunOption.Object.Items[0].FieldName;
            string GroupFiled = "";
            // The key and the ElementId 23 condition are built the same way as in Draw, so delete
            // targets the record that edit would load.
            if (RunOption.Object.Items != null && RunOption.Object.Items.Count > 0) {
                foreach (AdvObjectItem OI in RunOption.Object.Items) {
                    if (OI.ElementId == 23) {
                        GroupFiled = OI.FieldName;
                    }
                }
            }
            StringBuilder Where = new StringBuilder("(" + ItemName + "='" + Convert.ToString(BaseDetail[ItemName]).Replace("'", "''") + "')");
            if (!string.IsNullOrEmpty(GroupFiled)) {
                Where.Append("and(" + GroupFiled + "=" + Code.Quote(BaseDetail[GroupFiled].ToString(), "'") + ")");
            }
            using (SqlOption Option = new SqlOption(SqlSource.Program)) {
                // Delete takes two requests. Without Confirm, a confirmation page is returned.
                // With Confirm, a true value performs the delete and a false value returns
                // UserCancel.
                if (BaseDetail["Confirm"] != null) {
                    if (Code.CheckBoolean(BaseDetail["Confirm"].ToString())) {
                        // The row is not removed; Deleted is set to 1. A ResultId of 0 or less
                        // counts as failure and goes to OnError when defined, otherwise to
                        // ErrorInSave.
                        if (User.Query(RunOption).RunSQL(User, RunOption, Option, "Update " + ItemQuery + " Set Deleted = 1 where " + Where).ResultId <= 0) {
                            if (ObjectCompiler.CheckOption(RunOption, ObjectEvent.OnError)) {
                                return ObjectCompiler.RunAction(User, RunOption, ObjectEvent.OnError, null, BaseDetail.GetList(), false);
                            }
                            return new ActionResult(User.Message(Messages.ErrorInSave));
                        }
                        // Exit Event
                        if (ObjectCompiler.CheckOption(RunOption, ObjectEvent.OnExit)) {
                            // When OnExit is defined, its result replaces the SuccessDelete
                            // message.
                            return ObjectCompiler.RunAction(User, RunOption, ObjectEvent.OnExit, null, BaseDetail.GetList(), false);
                        }
                        return new ActionResult(User.Message(Messages.SuccessDelete));
                    }
                    return new ActionResult(User.Message(Messages.UserCancel));
                }
                //  ---------------------------
                //  创建提示
                //  根据ID值获取数据
                if (BaseDetail[ItemName] == null) {
                    // Without a key value there is nothing to confirm, so the missing parameter is
                    // logged and an error page is returned before any query runs.
                    Application.Savelog(User, RunOption, LogType.Exception, 0, RunOption.Object.ObjectName, User.Message(Messages.ErrorNotEnoughParam), User.Title(Titles.Parameter) + ":" + ItemName);
                    return UltraPage.ShowError(User, RunOption, Messages.Error, User.Message(Messages.ErrorNotEnoughParam), new Enum[] {Suggestions.PleaseControlData});
                }

                // HintData collects the text shown on the confirmation page, one "Title:Value"
                // entry per item that is not hidden. For example, visible items Name and Code give
                // "Name:Widget" and "Code:W1".
                ActionResult HintData = new ActionResult(ResultType.Success);
                using (JsonList Item = User.Query(RunOption).ExecSQL(User, RunOption, Option, "Select * from " + ItemQuery + " where " + Where).ToDetailByRead()) {
                    if (RunOption.Object != null && RunOption.Object.Items != null && RunOption.Object.Items.Count > 0) {
                        foreach (AdvObjectItem OI in RunOption.Object.Items) {
                            String ItemValue = "";
                            // A field missing from the record still adds its title, with an empty
                            // value.
                            if (Item[OI.FieldName] != null) {
                                ItemValue = Item[OI.FieldName].ToString();
                            }
                            if (!OI.ItemIsHidden) {
                                HintData.Append(OI.Title + ":" + ItemValue);
                            }
                        }
                    }
                }

                for (int i = 0; i < BaseDetail.Count; i++) {
                    // Parameters whose SourceType is Local are appended to the hint as well.
                    if (BaseDetail[i].SourceType == DataSource.Local) {
                        HintData.Append(BaseDetail[i].ToString());
                    }
                }

                //  显示新页面
                ActionResult Result = Application.Files.OpenFile(User, RunOption, Application.DefaultPlatformUrl + "/Pages/Object/DeleteData.htm", ActionCache.Full_Memory, out var OF);
                // The DeleteData page is compiled with short codes first. Its placeholders are
                // then replaced with the hint, the action id, and the key name and value taken
                // from this request.
                Result = ShortCodes.Compile(User, RunOption, Result, null, BaseDetail.GetList());
                Result.Replace("[EnterData]", HintData.ToString());
                Result.Replace("[ObjectId]", RunOption.ActionItem.GetActionId(User, RunOption, out var ObjectActionItem).ToString());
                Result.Replace("[BaseFieldName]", ItemName);
                Result.Replace("[BaseFieldValue]", BaseDetail[ItemName].ToString());

                using (AdvObjectItem Menus = ObjectHandler.CreateObjectMenu(User,RunOption,BaseDetail.GetList(), new int[] { 1, 2 }))
                {
                    // ShowPage wraps the confirmation in a full page with the object's title,
                    // image and the menu created above. Otherwise the bare page content is
                    // returned.
                    if (RunOption.Object.ShowPage) {
                        return UltraPage.ShowPage(User, RunOption, RunOption.Object.GetObjectUrl(RunOption), RunOption.Object.ObjectTitle.ToString(User, RunOption, RunOption.DrawOption, null, BaseDetail.GetList()), Result, RunOption.Object.ObjectImg, "", "", Menus, BaseDetail);
                    }
                    return Result;
                }   
            }
        }

        // Save Enter Data

        /// <summary>
        /// Save Enter Data
        /// </summary>
        /// <param name="User"></param>
        /// <param name="RunOption"></param>
        /// <param name="BaseDetail">(Object/Actions/...)</param>
        /// <returns></returns>
        public static ActionResult SaveEnterData(AdvUser User, RunOption RunOption, Parameters BaseDetail) {
            // The first item's field is the key, and ObjectQuery is the table written to.
            String ItemQuery = RunOption.Object.ObjectQuery;
            String ItemName = RunOption.Object.Items[0].FieldName;

            //  Verify data
            using (ServiceInput SI = new ServiceInput()) {
                // ServiceInput processes the parameter list before any validation reads it.
                SI.ServiceData(User, RunOption, BaseDetail.GetList());
            }
            using (Validate Validate = new Validate()) {
                bool CheckValidate = true;
                bool FormValidation = true;
                // The _FormValidation attribute can turn element validation off; it is on when the
                // attribute is absent.
                if (RunOption.CheckAttribute(ObjectAttribute._FormValidation)) {
                    FormValidation = Code.CheckBoolean(RunOption.GetAttribute(ObjectAttribute._FormValidation));
                }
                SqlResult OptionData;

                if (FormValidation) {
                    if (RunOption.Object.Items != null && RunOption.Object.Items.Count > 0) {
                        // Items are flattened so nested items are checked too. Only items with
                        // ItemMatter 1 and a non-zero ElementId are validated, and the validated
                        // values become the fields to save.
                        foreach (AdvObjectItem OI in ObjectItemHandler.ToFlat(RunOption.Object.Items)) {
                            if (OI.ItemMatter == 1 && OI.ElementId != 0) {
                                Validate.Add(ElementCompiler.Validate(User, RunOption, OI, RunOption.DrawOption, null, BaseDetail.GetList()));
                            }
                        }
                    }

                    if (Validate.IsValidate) {
                        if (RunOption.CheckEvent(ObjectEvent.OnBeforeSave)) {
                            // OnBeforeSave must return "0" after trimming for the save to go on.
                            // Any other value goes to OnBeforeError when defined, otherwise to an
                            // ErrorExistRecord JSON message.
                            CheckValidate = ObjectCompiler.RunAction(User, RunOption, ObjectEvent.OnBeforeSave, null, Validate.ToDetail(), true).ToString().Trim() == "0";
                            if (!CheckValidate) {
                                if (RunOption.CheckEvent(ObjectEvent.OnBeforeError)) {
                                    return ObjectCompiler.RunAction(User, RunOption, ObjectEvent.OnBeforeError, null, Validate.ToDetail(), false);
                                }
                                return new ActionResult("{\"Message\":\"" + User.Message(Messages.ErrorExistRecord) + "\"}");
                            }
                        }
                    } else {
                        // A failed validation is logged with its hint and the parameters as JSON,
                        // and only the hint is returned.
                        Application.Savelog(User, RunOption, LogType.Exception, 0, RunOption.ActionItem.ActAction, User.Message(Messages.ErrorInSave), Validate.Hint + DetailCompiler.SaveToJson(BaseDetail.GetList(), DataType.Object));
                        return new ActionResult(Validate.Hint.ToString());
                    }
                } else {
                    // With validation off, every parameter becomes a field as posted, keeping its
                    // name, text value and field type. CheckValidate stays true in this case.
                    foreach (JsonItem jItem in BaseDetail) {
                        Validate.Add(new ValidateItem(jItem.Name, jItem.ToString(), jItem.FieldType));
                    }
                }

                OptionData = new SqlResult();
                if (CheckValidate) {
                    if (ObjectCompiler.CheckOption(RunOption, ObjectEvent.OnSave)) {
                        // A defined OnSave replaces the built-in save and receives the validated
                        // fields.
                        return ObjectCompiler.RunAction(User, RunOption, ObjectEvent.OnSave, null, Validate.ToDetail(), false);
                    }

                    //  存储数据
                    if (Validate.Count == 0) {
                        // An empty field list cannot be saved, so it is logged and reported as a
                        // setting error.
                        Application.Savelog(User, RunOption, LogType.Exception, 0, Titles.Validation, Messages.ErrorInSetting, DetailCompiler.SaveToJson(BaseDetail.GetList(), DataType.Object));
                        return new ActionResult(User.Message(Messages.ErrorInSetting));
                    }

                    // A key that is present and not "-1" means update, with the key added first as
                    // a number. For example, Id "12" updates row 12, while Id "-1" or no Id
                    // inserts a new row with Deleted set to false.
                    if (!BaseDetail.IsNullOrEmpty(ItemName) && BaseDetail[ItemName].ToString().Trim() != "-1") {
                        //  更新数据                        
                        Validate.Insert(0, new ValidateItem(ItemName, BaseDetail[ItemName].ToString(), FieldType.Number));
                        Application.Savelog(User, RunOption, LogType.Execute, 0, "", "Update", ItemName + ":" + BaseDetail[ItemName].ToString().Trim());
                        using (SqlOption option = new SqlOption(SqlSource.Program)) {
                            OptionData = User.Query(RunOption).ProUpdate(User, RunOption, option, ItemQuery, Validate.ToDetail(), ItemName);
                        }
                    } else {
                        //  添加数据
                        Validate.Add(new ValidateItem("Deleted", "false", FieldType.Boolean));
                        using (SqlOption option = new SqlOption(SqlSource.Program)) {
                            OptionData = User.Query(RunOption).ProInsert(User, RunOption, option, ItemQuery, Validate.ToDetail(), ItemName);
                        }
                        Application.Savelog(User, RunOption, LogType.Execute, 0, "", "", "Add->" + ItemName + ":" + OptionData);
                        if (OptionData.ResultType == ResultType.Success) {
                            // After a successful insert, the result's text replaces the key value
                            // in Validate. The new key then flows into BaseDetail below.
                            Validate.Replace(ItemName, OptionData.ToString(), FieldType.Number);
                        }
                    }
                }
                // ---------------------------
                //  更新相应关联数据
                if (RunOption.Object.Items != null && RunOption.Object.Items.Count > 0) {
                    foreach (AdvObjectItem OI in RunOption.Object.Items) {
                        // Items with ItemMatter 2 take their value from the parameter named by
                        // ItemName and store it under FieldName. This runs after the database
                        // call, so it affects the parameters passed on, not the saved row.
                        if (OI.ItemMatter == 2) {
                            //  关联字段
                            if (BaseDetail[OI.ItemName] != null) {
                                Validate.Replace(OI.FieldName, BaseDetail[OI.ItemName].ToString(), OI.FieldType);
                            }
                        }
                    }
                }

                if (Validate != null && Validate.Count > 0) {
                    foreach (ValidateItem VI in Validate) {
                        //  替换全局变量
                        BaseDetail.AddReplace(VI.FieldName, VI.Value, FieldType.Local).FieldType = VI.FieldType;
                    }
                }

                //  处理完成返回
                if (BaseDetail["Output"] != null) {
                    // Any Output parameter, whatever its value, returns the raw SQL result text
                    // and skips OnExit and OnError.
                    return new ActionResult(OptionData.ToString());
                }
                // 查询完成后处理
                if (OptionData.ResultType == ResultType.Success) {
                    // On success OnExit takes over when defined, otherwise {"Message":"Ok"} is
                    // returned. On failure OnError takes over, otherwise the failure is logged and
                    // ErrorInSave is returned.
                    if (ObjectCompiler.CheckOption(RunOption, ObjectEvent.OnExit)) {
                        return ObjectCompiler.RunAction(User, RunOption, ObjectEvent.OnExit, null, BaseDetail.GetList(), false);
                    }
                    return new ActionResult("{\"Message\":\"Ok\"}");
                }
                if (ObjectCompiler.CheckOption(RunOption, ObjectEvent.OnError)) {
                    return ObjectCompiler.RunAction(User, RunOption, ObjectEvent.OnError, null, BaseDetail.GetList(), false);
                }
                Application.Savelog(User, RunOption, LogType.Exception, 0, RunOption.ActionItem.ActAction, User.Message(Messages.ErrorInSave), Validate.Hint + DetailCompiler.SaveToJson(BaseDetail.GetList(), DataType.Object));
                return new ActionResult(User.Message(Messages.ErrorInSave));
            }
        }

        /// <summary>
        /// Settings
        /// </summary>
        /// <param name="User"></param>
        /// <param name="RunOption"></param>
        /// <param name="BaseDetail">(ActionItem/Dataset/VDataset)</param>
        /// <returns></returns>
        public override ActionResult Setting(AdvUser User, RunOption RunOption, Parameters BaseDetail) {
            // This object has no settings page and returns the error title text in every case.
            return new ActionResult(User.Title(Titles.Error));
        }

        /// <summary>
        /// Dispose All Resources
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing) {
            // The instance is marked disposed once, then the base class disposes with true
            // whatever the argument.
            if (!this.disposed) {
                this.disposed = true;
            }
            base.Dispose(true);
        }
    }
}
