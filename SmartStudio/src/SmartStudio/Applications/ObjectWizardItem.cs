/*
 * Handles the object wizard's detail screen. After confirming the user may work on the object, it
 * routes by action to showing the wizard, saving new detail items, building link directives or
 * listing query fields. Saving creates detail items in one of three modes, chosen by which request
 * key is present, then shows a notice and reloads the object's detail page. The link action either
 * answers a create request with a directive string or renders an HTML template filled with the
 * object's items.
 */
using System;

using SmartPlatform;
using SmartPlatform.Objects;

    static class ObjectWizardItem
    {
        /// <summary>
        /// Themes are switched off on the page options before the ability check and the dispatch
        /// run.
        /// </summary>
        public static ActionResult WizardDetail(AdvUser User, RunOption RunOption, Parameters BaseDetail)
        {

            ((BaseOption)RunOption).Page.ShowThemes = false;

            int ObjectId;
            ActionResult Result;
            // CheckAbility supplies the ObjectId, or a ready response that is returned unchanged
            // when the object cannot be used.
            if (!ObjectHandler.CheckAbility(User, RunOption, BaseDetail, out ObjectId, out Result))
                return Result;

            switch (Code.GetActionType(User, RunOption, BaseDetail.GetList(), "/admin/object/wizard/detail/"))
            {
                case "":
                    return FormObjectWizard.Show(User, RunOption, BaseDetail, ObjectId);
                case "save":
                    return SaveWizardDetail(User, RunOption, BaseDetail, ObjectId);
                case "link":
                    return LinkDetail(User, RunOption, BaseDetail, ObjectId);
                case "query":
                    return FormObjectWizard.ShowList(User, RunOption, BaseDetail, ObjectId);
                default:
                    return new ActionResult(User.Message(Messages.NotFindAnyItem));
            }
        }

        /// <summary>
        /// Picks its mode by request key in a fixed order: ObjectQuery together with Fields first,
        /// then field, then button. Only the first match runs, and a request with none of them gets
        /// an error notice.
        /// </summary>
        static ActionResult SaveWizardDetail(AdvUser User, RunOption RunOption, Parameters BaseDetail, int ObjectId)
        {
            int ParentId = 0;
            // An absent ParentId leaves 0. A value that is not numeric makes Convert.ToInt32
            // throw.
            if (BaseDetail["ParentId"] != null)
                ParentId = Convert.ToInt32(BaseDetail["ParentId"].ToString());

            if (BaseDetail["ObjectQuery"] != null && BaseDetail["Fields"] != null)
                using (SqlOption Option = new SqlOption(SqlSource.ProgramDatabase))
                using (BaseModelItems Fields = User.Program(RunOption).Query(User, RunOption).Fields(User, RunOption, Option, "", BaseDetail["ObjectQuery"].ToString()))
                {
                    SqlResults Results = new SqlResults();

                    // Commas and pipes both separate names, so "Name,Age|City" gives three fields.
                    // Empty entries are kept, so "A,,B" also yields an empty name.
                    string[] SelectedFields = BaseDetail["Fields"].ToString().Replace(",", "|").Split('|');

                    for (int I = 0; I < SelectedFields.Length; I++)
                    {
                        string ItemName = SelectedFields[I];
                        // Fields not found in the query, or found with another type, stay
                        // StringDefault with a Text component.
                        FieldType ObjectType = FieldType.StringDefault;
                        ComponentType ComponentType = ComponentType.Text;

                        if (Fields != null)
                            foreach (BaseModelItem Item in Fields)
                                if (Item.ItemName == SelectedFields[I])
                                    switch (Item.FieldType)
                                    {
                                        case FieldType.Numeric:
                                            // Numeric fields become checkboxes and Date keeps the
                                            // Text component. String becomes a text area, and
                                            // ListString is stored as String with a list
                                            // component.
                                            ObjectType = FieldType.Numeric;
                                            ComponentType = ComponentType.CheckBox;
                                            continue;
                                        case FieldType.Date:
                                            ObjectType = FieldType.Date;
                                            continue;
                                        case FieldType.String:
                                            ObjectType = FieldType.String;
                                            ComponentType = ComponentType.TextArea;
                                            continue;
                                        case FieldType.ListString:
                                            ObjectType = FieldType.String;
                                            ComponentType = ComponentType.List;
                                            continue;
                                        default:
                                            continue;
                                    }

                        using (AdvObjectItem ObjectItem = new AdvObjectItem(ItemName, ComponentType))
                        {
                            ObjectItem.ObjectId = ObjectId;
                            ObjectItem.ParentId = ParentId;
                            ObjectItem.Title = new AdvObjectPart(ItemName);
                            ObjectItem.ItemCode = Code.GetGuid();
                            ObjectItem.FieldName = ItemName;
                            ObjectItem.FieldType = ObjectType;
                            ObjectItem.ItemMatter = 1;
                            ObjectItem.ItemIsHidden = false;
                            ObjectItem.ItemOrder = I;
                            ObjectItem.ItemTabIndex = I;
                            // Results are only examined after the loop, so one failed field does
                            // not stop the later fields from being saved.
                            Results.Add(ItemName, ObjectItemHandler.SaveObjectItem(User, RunOption, ObjectItem, "Detail", "ObjectDetails", "ObjectDetailId", "ObjectId"));
                        }
                    }
                    if (Results.ResultType == ResultType.Successfull)
                    {
                        return BaseStudio.RenewNotice(User, RunOption, ObjectId, User.Message(Messages.SavedSuccessfully))
                            .Append(JavaScript.ShowPage("/admin/object/detail/?ObjectId=" + ObjectId.ToString() + "&ParentId=" + ParentId.ToString(), ""));
                    }
                    else
                        return JavaScript.ShowNotice(LogType.Error, User.Message(Messages.Error), Results.Note);
                }
            else if (BaseDetail["field"] != null)
            {
                using (AdvObjectItem ObjectItem = new AdvObjectItem("Row", ComponentType.Content))
                {
                    ObjectItem.ObjectId = ObjectId;
                    ObjectItem.ParentId = ParentId;
                    ObjectItem.Title = new AdvObjectPart(User.Title(Titles.NumberingRow));
                    ObjectItem.ItemCode = Code.GetGuid();
                    ObjectItem.FieldName = "Row";
                    // The numbering row's value is the [Inc(_Index)] expression, with a fixed
                    // width of 35. Its order and tab index of -1 are below the 0-based orders the
                    // field mode assigns.
                    ObjectItem.Value = new ActionResult("[Inc(_Index)]");
                    ObjectItem.FieldType = FieldType.StringDefault;
                    ObjectItem.ItemWidth = 35;
                    ObjectItem.ItemMatter = 1;
                    ObjectItem.ItemIsHidden = false;
                    ObjectItem.ItemOrder = -1; //DetailOrder
                    ObjectItem.ItemTabIndex = -1;
                    SqlResult Result = ObjectItemHandler.SaveObjectItem(User, RunOption, ObjectItem, "Detail", "ObjectDetails", "ObjectDetailId", "ObjectId");
                    if (Result.ResultType == ResultType.Successfull)
                    {
                        return BaseStudio.RenewNotice(User, RunOption, ObjectId, User.Message(Messages.SavedSuccessfully))
                            .Append(JavaScript.ShowPage("/admin/object/detail/?ObjectId=" + ObjectId.ToString() + "&ParentId=" + ParentId.ToString(), ""));
                    }
                    else
                        return JavaScript.ShowNotice(LogType.Error, User.Message(Messages.Error), Result.Note);
                }
            }
            else if (BaseDetail["button"] != null)
            {
                using (SqlOption Option = new SqlOption(SqlSource.ProgramDatabase))
                {
                    string ObjectUrl = Application.Query.ExecSQLScaler(User, RunOption, Option, "Select ObjectUrl from Objects where ObjectId=" + ObjectId.ToString(), "ObjectUrl").Result.ToString();
                    // The next order is one above the object's current maximum DetailOrder, so
                    // orders 0 to 4 give 5. An empty result, as when the object has no details
                    // yet, becomes 0.
                    string DetailOrder = Application.Query.ExecSQLScaler(User, RunOption, Option, "Select max(DetailOrder)+1 As DetailOrder from ObjectDetails where ObjectId=" + ObjectId.ToString(), "DetailOrder").Result.ToString();
                    if (string.IsNullOrEmpty(DetailOrder))
                        DetailOrder = "0";
                    string ButtonName = BaseDetail["Button"].ToString();

                    using (AdvObjectItem ObjectItem = new AdvObjectItem(ButtonName, ComponentType.Button, HtmlButtonType.Button))
                    {
                        ObjectItem.ObjectId = ObjectId;
                        ObjectItem.ParentId = ParentId;
                        ObjectItem.Title = new AdvObjectPart(ButtonName);
                        // The button value is a URL under the object's route. For example,
                        // ObjectUrl /shop and name Print give /shop/Print/.
                        ObjectItem.Value = new ActionResult(ObjectUrl + "/" + ButtonName + "/");
                        ObjectItem.Value.Replace("//", "/");
                        ObjectItem.ItemCode = Code.GetGuid();
                        ObjectItem.FieldName = ButtonName;
                        ObjectItem.FieldType = FieldType.StringDefault;
                        ObjectItem.ItemMatter = 1;
                        ObjectItem.ItemIsHidden = false;
                        ObjectItem.ItemOrder = Convert.ToInt32(DetailOrder);
                        ObjectItem.ItemTabIndex = Convert.ToInt32(DetailOrder);
                        SqlResult Result = ObjectItemHandler.SaveObjectItem(User, RunOption, ObjectItem, "Detail", "ObjectDetails", "ObjectDetailId", "ObjectId");
                        if (Result.ResultType == ResultType.Successfull)
                        {
                            return BaseStudio.RenewNotice(User, RunOption, ObjectId, User.Message(Messages.SavedSuccessfully))
                                .Append(JavaScript.ShowPage("/admin/object/detail/?ObjectId=" + ObjectId.ToString() + "&ParentId=" + ParentId.ToString(), ""));
                        }
                        else
                            return JavaScript.ShowNotice(LogType.Error, User.Message(Messages.Error), Result.Note);
                    }
                }
            }
            else
                return JavaScript.ShowNotice(LogType.Error, User.Title(Titles.Warning), "Error In Enter Parameter");
        }

        /// <summary>
        /// Create returns directives in the form key:=value;. For example, Name City and DetailName
        /// Orders produce ultra-change set to the object URL plus /platform/item/?Name=City, then
        /// ultra-param Orders, ultra-field City, ultra-target divCity and ultra-type run. Any other
        /// action renders the DetailLink template.
        /// </summary>
        static ActionResult LinkDetail(AdvUser User, RunOption RunOption, Parameters BaseDetail, int ObjectId)
        {
            string ActionType = Code.GetActionType(User, RunOption, BaseDetail.GetList(), "/admin/object/wizard/detail/link/");
            if (ActionType == "create")
            {
                string Name = BaseDetail["Name"].ToString();
                string DetailName = BaseDetail["DetailName"].ToString();

                using (AdvObject Object = ObjectHandler.Open(User, RunOption, ObjectId,false,false))
                    if (Object != null)
                    {
                        ActionResult Result = new ActionResult(ResultType.Successfull);
                        Result.Append("ultra-change:=" + Object.ObjectUrl + "/platform/item/?Name=" + Name + ";");
                        Result.Append("ultra-param:=" + DetailName + ";");
                        Result.Append("ultra-field:=" + Name + ";");
                        Result.Append("ultra-target:=div" + Name + ";");
                        Result.Append("ultra-type:=run;");

                        return Result;
                    }
                    else
                    {
                        // An object that cannot be opened returns a message instead of directives.
                        return new ActionResult(User.Message(Messages.NotRecordInWizardObjectsTable));
                    }
            }
            else
                using (AdvObjectItem Page = new AdvObjectItem("Page", ComponentType.Container))
                {
                    Page.Items = new AdvObjectItems();
                    ActionMessage ItemMessage;
                    // The template is read from the plugin folder with no caching. Its text
                    // becomes the root Ultra, which is compiled against the object's items
                    // converted to data.
                    ActionResult Action = Application.Files.OpenFile(User, RunOption, Application.DefaultPluginUrl + "/SmartStudio/Files/Pages/ObjectWizard/DetailLink.htm", ActionCache.None, out ItemMessage);
                    using (AdvData Data = ObjectCompiler.ToData(User, RunOption, ObjectItemHandler.LoadItems(User, RunOption, ObjectId)))
                    using (Ultra ObjectRoot = new Ultra(Action.ToString(), null, 1, 1, 0, 0))
                    {
                        return new ActionResult(UltraCompiler.CompileUltra(User, RunOption, ObjectRoot, Data, null, BaseDetail.GetList()));
                    }
                }
        }
    }
