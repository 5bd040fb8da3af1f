/*
 * Shows the change history of a single object in the admin area. Draw first checks that the user
 * may open the object and gets its id. It then sends "show" and "restore" requests to a
 * single-entry detail view and "delete" requests to DeleteHistory. Any other action type gets a
 * paged grid of history rows. The detail view reads one row straight from logs.ObjectHistories and
 * lays it out in a Detail tab and a Note tab. The stored value is shown as a tree when it parses
 * as JSON, and as text otherwise. Both views are wrapped by UltraPage.ShowPage with a Back link.
 */
using System;

internal class ManageObjectHistory
{
    public static ActionResult Draw(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        int OId;
        ActionResult ActionResult;
        // CheckAbility supplies the object id through OId and also a ready-made result. On failure
        // that result is returned unchanged, so no history is loaded for an object the user may
        // not open.
        if (!ObjectHandler.CheckAbility(User, RunOption, BaseDetail, out OId, out ActionResult))
            return ActionResult;

        // The action type is taken from the request relative to the history base path. Types the
        // switch does not match, including an empty one, fall through to the list view below.
        string ActionType = Code.GetActionType(User, RunOption, BaseDetail.GetList(), "/admin/object/history/");
        switch (ActionType)
        {
            case "show":
                return ShowHistory(User, RunOption, BaseDetail, OId);
            case "delete":
                return DeleteHistory(User, RunOption, BaseDetail, OId);
            // A restore request is handled exactly like show: it renders the detail page and
            // writes nothing.
            case "restore":
                return ShowHistory(User, RunOption, BaseDetail, OId);
        }
        // Declared before the using blocks so the compiled grid can outlive them and be passed to
        // ShowPage at the end. The initial Successful value is overwritten once the grid compiles.
        ActionResult ContentResult = new ActionResult(ResultType.Successful);
        int Page = 0;
        // Page stays 0 when the parameter is absent, and TryParse also leaves it 0 when the text
        // is not an integer, so a bad value shows the first page.
        if (BaseDetail["Page"] != null)
            int.TryParse(BaseDetail["Page"].ToString(), out Page);

        AdvObjectConditions TmpObjectConditions = new AdvObjectConditions();
        // A single "and" condition limits the loaded rows to the checked object. Its text is built
        // only from the integer OId.
        AdvObjectCondition TmpObjectCondition = new AdvObjectCondition(null, "ObjectId=" + OId.ToString(), "ObjectId=" + OId.ToString(), "", "", "and");

        TmpObjectConditions.Add(TmpObjectCondition);
        // ObjectHistoryHandler.Loads applies the condition and the page number. The data is
        // disposed when the block ends, after the grid that reads it has been compiled.
        using (AdvData AdvData = ObjectHistoryHandler.Loads(User, RunOption, TmpObjectConditions, Page))
        {
            using (AdvObjectItem TmpObjectItem = new AdvObjectItem("Grid", ComponentType.Grid))
            {
                TmpObjectItem.AddAttribute(ItemAttribute.IsCompiled, true);
                // The postback URL carries ObjectId so that grid postbacks, such as paging, come
                // back to this object's history.
                TmpObjectItem.AddEvent(ItemEvent.Postback, "/admin/object/history/?ObjectId=" + OId.ToString());
                // Application.MaxRowCount is the row count given to the grid.
                TmpObjectItem.AddAttribute(ItemAttribute.NumberOfRows, Application.MaxRowCount);
                TmpObjectItem.ItemName = "Data";
                TmpObjectItem.Items = new AdvObjectItems();
                TmpObjectItem.Data = AdvData;
                AdvObjectItem TmpObjectSubItem = TmpObjectItem.Items.Add("UserId", ComponentType.Label);
                TmpObjectSubItem.Title = new AdvObjectPart(User.Language.GetString("UserId"));
                TmpObjectSubItem.ItemWidth = 100;

                TmpObjectSubItem = TmpObjectItem.Items.Add("HistoryType", ComponentType.Label);
                TmpObjectSubItem.Title = new AdvObjectPart(User.Language.GetString("Type"));
                TmpObjectSubItem.ItemWidth = 100;

                TmpObjectSubItem = TmpObjectItem.Items.Add("HistoryDate", ComponentType.Label);
                TmpObjectSubItem.Title = new AdvObjectPart(User.Language.GetString("Date"));
                TmpObjectSubItem.ItemWidth = 150;
                TmpObjectSubItem.FieldType = FieldType.Datetime;

                TmpObjectSubItem = TmpObjectItem.Items.Add("HistoryName", ComponentType.Label);
                TmpObjectSubItem.Title = new AdvObjectPart(User.Language.GetString("Name"));
                TmpObjectSubItem.ItemWidth = 100;

                TmpObjectSubItem = TmpObjectItem.Items.Add("Delete", ComponentType.Button, HtmlButtonType.Href);
                TmpObjectSubItem.ItemWidth = 50;
                // The bracketed names are written literally into the URL template and match the
                // ObjectId and ObjectHistoryId parameters that Draw and ShowHistory read.
                TmpObjectSubItem.Action = User.CreateUrl(RunOption, "/admin/object/history/delete/?ObjectId=[ObjectId]&ObjectHistoryId=[ObjectHistoryId]");
                TmpObjectSubItem.Title = new AdvObjectPart(User.Title(Titles.Delete));
                TmpObjectSubItem.Image = User.CreateIcon(RunOption, "/object/Delete.png");
                TmpObjectSubItem.AddAttribute(ItemAttribute.Type, Ultra_Type.Button);
                TmpObjectSubItem.AddAttribute(ItemAttribute.GlassPower, 0.6);
                TmpObjectSubItem.AddAttribute(ItemAttribute.GlassColorPower, 0.6);


                TmpObjectSubItem = TmpObjectItem.Items.Add("Restore", ComponentType.Button, HtmlButtonType.Href);
                TmpObjectSubItem.ItemWidth = 50;
                // The Restore column links to the show action, so clicking it opens the detail
                // view of that history row, not a restore.
                TmpObjectSubItem.Action = User.CreateUrl(RunOption, "/admin/object/history/show/?ObjectId=[ObjectId]&ObjectHistoryId=[ObjectHistoryId]");
                TmpObjectSubItem.Title = new AdvObjectPart(User.Language.GetString("Restore"));
                TmpObjectSubItem.Image = User.CreateIcon(RunOption, "/object/Show.png");


                // Compiled while TmpObjectItem and AdvData are still inside their using blocks;
                // both are disposed right after.
                ContentResult = ElementCompiler.Compile(User, RunOption, TmpObjectItem, RunOption.DrawOption, BaseDetail.GetList());
            }
        }
        // The Back link returns to the general object admin page, not to a specific object.
        using (AdvObjectItem TmpLinkItem = new AdvObjectItem("PageLinks", ComponentType.PageLinks))
        {
            TmpLinkItem.Items = new AdvObjectItems();
            AdvObjectItem TmpLinkSubItem = TmpLinkItem.Items.Add("Back", ComponentType.Button, HtmlButtonType.Href);
            TmpLinkSubItem.Action = User.CreateUrl(RunOption, "/admin/object/");
            TmpLinkSubItem.Title = new AdvObjectPart(User.Title(Titles.Back));
            TmpLinkSubItem.Image = User.CreateIcon(RunOption, "/object/back.png");
            return UltraPage.ShowPage(User, RunOption, "/admin/object/history/", "ShowHistory", ContentResult, "ManageObject", "", "", TmpLinkItem, BaseDetail);
        }
    }

    private static ActionResult DeleteHistory(AdvUser User, RunOption RunOption, Parameters BaseDetail, int OId)
    {
        return new ActionResult("");
    }

    private static ActionResult ShowHistory(AdvUser User, RunOption RunOption, Parameters BaseDetail, int OId)
    {
        ActionMessage Message;
        // ObjectHistoryId must be present; otherwise an Error501 note is returned with the note
        // text produced by CheckParam.
        if (!Application.CheckParam(BaseDetail.GetList(), new string[] { "ObjectHistoryId" }, out Message))
            return UltraPage.ShowNote(User, RunOption, ResultType.Error501, "ShowHistory", User.Message(Messages.Exception), Message.Note.ToString(), "", "");
        int HistoryId;
        // A value that is not an integer leaves HistoryId at 0, and 0 is what goes into the query
        // below.
        int.TryParse(BaseDetail["ObjectHistoryId"].ToString(), out HistoryId);
        using (SqlOption Option = new SqlOption(SqlSource.Local))
        {
            // The SQL is concatenated only from integers. Rows flagged Deleted are
            // excluded, and top 1 limits the result to a single row.
            using (JsonList HistoryDetail = Application.Query.ExecSQL(User, RunOption, Option, "Select top 1 * from logs.ObjectHistories where (ObjectHistoryId=" + HistoryId.ToString() + ")and(ObjectId=" + OId.ToString() + ")and(Deleted=0)").ToDetailByRead())
            {
                // A null or empty result leads to the "Cannot find History" note in the else
                // branch at the end.
                if (HistoryDetail != null && HistoryDetail.Count > 0)
                {
                    // Builds a tab list with two panels: TabDetail holds a PageDetail of labelled
                    // fields, and TabNote holds the rendered history value.
                    using (AdvObjectItem TmpTabItem = new AdvObjectItem("TabList", ComponentType.TabList))
                    {
                        TmpTabItem.Items = new AdvObjectItems();

                        AdvObjectItem TmpSubTabItem = TmpTabItem.Items.Add("TabDetail", ComponentType.Panel);
                        TmpSubTabItem.Items = new AdvObjectItems();
                        TmpSubTabItem.Title = new AdvObjectPart(User.Title(Titles.Detail));

                        AdvObjectItem TmpFormItem = TmpSubTabItem.Items.Add("PageDetail", ComponentType.PageDetail);
                        TmpFormItem.Items = new AdvObjectItems();

                        AdvObjectItem TmpFormSubItem = TmpFormItem.Items.Add("Object", ComponentType.Label);
                        TmpFormSubItem.Title = new AdvObjectPart(User.Title(Titles.Object));
                        // Each field gets a value only when its column is non-null; otherwise the
                        // label is added with a title but no value.
                        if (HistoryDetail["ObjectId"] != null)
                            TmpFormSubItem.Value = new ActionResult(HistoryDetail["ObjectId"].ToString());

                        // GridColumn 6 is set only on the first four fields (Object, HistoryType,
                        // User, WeblogId).
                        TmpFormSubItem.AddAttribute(ItemAttribute.GridColumn, 6);


                        TmpFormSubItem = TmpFormItem.Items.Add("HistoryType", ComponentType.Label);
                        TmpFormSubItem.Title = new AdvObjectPart("HistoryType");
                        if (HistoryDetail["HistoryType"] != null)
                            TmpFormSubItem.Value = new ActionResult(HistoryDetail["HistoryType"].ToString());
                        TmpFormSubItem.AddAttribute(ItemAttribute.GridColumn, 6);

                        TmpFormSubItem = TmpFormItem.Items.Add("User", ComponentType.Label);
                        TmpFormSubItem.Title = new AdvObjectPart(User.Title(Titles.User));
                        if (HistoryDetail["UserId"] != null)
                            TmpFormSubItem.Value = new ActionResult(HistoryDetail["UserId"].ToString());
                        TmpFormSubItem.AddAttribute(ItemAttribute.GridColumn, 6);

                        TmpFormSubItem = TmpFormItem.Items.Add("WeblogId", ComponentType.Label);
                        TmpFormSubItem.Title = new AdvObjectPart("WeblogId");
                        if (HistoryDetail["WeblogId"] != null)
                            TmpFormSubItem.Value = new ActionResult(HistoryDetail["WeblogId"].ToString());
                        TmpFormSubItem.AddAttribute(ItemAttribute.GridColumn, 6);

                        TmpFormSubItem = TmpFormItem.Items.Add("HistoryDataId", ComponentType.Label);
                        TmpFormSubItem.Title = new AdvObjectPart("HistoryDataId");
                        if (HistoryDetail["HistoryDataId"] != null)
                            TmpFormSubItem.Value = new ActionResult(HistoryDetail["HistoryDataId"].ToString());

                        TmpFormSubItem = TmpFormItem.Items.Add("HistoryDate", ComponentType.Label);
                        TmpFormSubItem.Title = new AdvObjectPart("HistoryDate");
                        if (HistoryDetail["HistoryDate"] != null)
                            TmpFormSubItem.Value = new ActionResult(HistoryDetail["HistoryDate"].ToString());

                        TmpFormSubItem = TmpFormItem.Items.Add("HistoryName", ComponentType.Label);
                        TmpFormSubItem.Title = new AdvObjectPart("HistoryName");
                        if (HistoryDetail["HistoryName"] != null)
                            TmpFormSubItem.Value = new ActionResult(HistoryDetail["HistoryName"].ToString());


                        // The raw HistoryValue also appears here as a TextArea. Like the Note
                        // labels below, it is marked ItemIsCompiled = false.
                        TmpFormSubItem = TmpFormItem.Items.Add("HistoryValue", ComponentType.TextArea);
                        TmpFormSubItem.Title = new AdvObjectPart("HistoryValue");
                        if (HistoryDetail["HistoryValue"] != null)
                            TmpFormSubItem.Value = new ActionResult(HistoryDetail["HistoryValue"].ToString());
                        TmpFormSubItem.ItemIsCompiled = false;
                        TmpFormSubItem.Class.Append("sp-hp-6");

                        TmpFormSubItem = TmpFormItem.Items.Add("Restore", ComponentType.Button, HtmlButtonType.Href);
                        TmpFormSubItem.Title = new AdvObjectPart("Restore");
                        // Action is the relative "/restore/". If GetActionType resolves it to
                        // "restore", Draw sends the request back to ShowHistory.
                        TmpFormSubItem.Action = new ActionResult("/restore/");

                        AdvObjectItem TmpSubNoteTabItem = TmpTabItem.Items.Add("TabNote", ComponentType.Panel);
                        TmpSubNoteTabItem.Items = new AdvObjectItems();
                        TmpSubNoteTabItem.Title = new AdvObjectPart(User.Title(Titles.Note));
                        // When HistoryValue is null or empty, the Note panel is added with no
                        // items. Otherwise exactly one Note label is added, in one of three forms.
                        if (!HistoryDetail.IsNullOrEmpty("HistoryValue"))
                        {
                            string Value = HistoryDetail["HistoryValue"].ToString();
                            // Three cases: JSON that parses to a non-empty list is drawn as a tree
                            // with the "sp-tree" class. JSON that parses to null or an empty list
                            // is shown quoted with double quotes. Text that fails CheckJson is
                            // shown as it is.
                            if (Code.CheckJson(Value))
                            {
                                // The number format of the user's culture is passed to the parser,
                                // so numeric values are read the way that culture writes them.
                                using (JsonList ValueDetail = JsonParser.Parser(Value, User.NumberFormat(RunOption), out ActionMessage ParseMessage))
                                {
                                    if (ValueDetail != null && ValueDetail.Count > 0)
                                    {
                                        AdvObjectItem SubItem = TmpSubNoteTabItem.Items.Add("Note", ComponentType.Label);
                                        SubItem.Title = new AdvObjectPart(User.Title(Titles.Note));
                                        SubItem.Value = new ActionResult(Platform.ShowTree(ValueDetail, "sp-tree", true));
                                        SubItem.ItemIsCompiled = false;
                                    }
                                    else
                                    {
                                        AdvObjectItem SubItem = TmpSubNoteTabItem.Items.Add("Note", ComponentType.Label);
                                        SubItem.Title = new AdvObjectPart(User.Title(Titles.Note));
                                        SubItem.Value = new ActionResult(Code.Quote(Value, "\""));
                                        SubItem.ItemIsCompiled = false;
                                    }
                                }
                            }
                            else
                            {
                                AdvObjectItem SubItem = TmpSubNoteTabItem.Items.Add("Note", ComponentType.Label);
                                SubItem.Title = new AdvObjectPart(User.Title(Titles.Note));
                                SubItem.Value = new ActionResult(Value);
                                SubItem.ItemIsCompiled = false;
                            }
                        }
                        using (AdvObjectItem TmpLinkItem = new AdvObjectItem("PageLinks", ComponentType.PageLinks))
                        {
                            TmpLinkItem.Items = new AdvObjectItems();
                            AdvObjectItem TmpLinkSubItem = TmpLinkItem.Items.Add("Back", ComponentType.Button, HtmlButtonType.Href);
                            // Back leads to the history list of the same object rather than to the
                            // object admin page.
                            TmpLinkSubItem.Action = User.CreateUrl(RunOption, "/admin/object/history/?ObjectId=" + OId.ToString());
                            TmpLinkSubItem.Title = new AdvObjectPart(User.Title(Titles.Back));
                            TmpLinkSubItem.Image = User.CreateIcon(RunOption, "/object/back.png");
                            // The tab list is compiled inside its using block, while TmpTabItem is
                            // still alive, and the result goes straight into ShowPage.
                            return UltraPage.ShowPage(User, RunOption, "/admin/object/history/Show/", "ShowHistory", ElementCompiler.Compile(User, RunOption, TmpTabItem, RunOption.DrawOption, BaseDetail.GetList()), "ManageObject", "", "", TmpLinkItem, BaseDetail);
                        }
                    }
                }
                else
                    return UltraPage.ShowNote(User, RunOption, ResultType.Error501, "ShowHistory", "Cannot find History", "", "", "");
            }
        }
    }
}
