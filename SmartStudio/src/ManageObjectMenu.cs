/*
 * Manages the menu entries attached to an object. Draw requires Manage access and routes by action
 * type. With no action type it shows the full page, "show" returns only the grid, and "insert" and
 * "save" need no menu id. Edit, delete, up and down are handled only when a numeric ObjectMenuId
 * is present. The grid's Edit, Delete and up/down buttons build URLs back into BaseUrl, so every
 * follow-up request passes through Draw again. Save, Delete and Order return script results that
 * refresh the list or show a notice rather than a full page.
 */
using System;

internal static class ManageObjectMenu
{
    /// <summary>
    /// Used both as the base path for GetActionType and as the prefix for every URL built here, so
    /// changing it moves all routes together.
    /// </summary>
    private static string BaseUrl = "/admin/object/menu/";
    public static ActionResult Draw(AdvUser User, RunOption RunOption, StudioType StudioType, Parameters BaseDetail, int ProgramId, int ObjectId)
    {
        // Checked before any routing, so each action, including save and show, needs Manage
        // access. Delete additionally checks Delete access.
        if(!RunOption.CheckAccess(User, AccessRole.Manage))
            return Application.ShowProlog(User, RunOption, LogType.ErrorMessage, ResultType.None, "SaveObject", User.Title(Titles.ErrorAcess), User.Message(Messages.LackOfAccess));
        string ActionType = Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl);
        switch (ActionType)
        {
            // An empty action type gives the full page with links. "show" calls the private
            // overload, which returns only the compiled grid, the same fragment Order appends
            // after a move.
            case "":
                return Show(User, RunOption, StudioType, BaseDetail, ProgramId, ObjectId);
            case "show":
                return Show(User, RunOption, BaseDetail, ObjectId);
            case "insert":
                return Insert(User, RunOption, StudioType, BaseDetail, ProgramId, ObjectId);
            case "save":
                return Save(User, RunOption, BaseDetail, ObjectId);
        }

        int OMId = 0;
        // Menu-specific actions run only when ObjectMenuId is present and parses as an integer.
        // Otherwise the request ends in the invalid-data note at the bottom.
        if (!BaseDetail.IsNullOrEmpty("ObjectMenuId") && int.TryParse(BaseDetail["ObjectMenuId"].ToString(), out OMId))
        {
            ActionType = Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl);
            switch (ActionType)
            {
                case "edit":
                    return Edit(User, RunOption, StudioType, BaseDetail, ProgramId, ObjectId, OMId);
                case "delete":
                    return Delete(User, RunOption, BaseDetail, ObjectId, OMId);
                case "up":
                case "down":
                    return Order(User, RunOption, BaseDetail, ObjectId, OMId);
            }
            // Reached when the id is valid but the action type is not edit, delete, up or down.
            return new ActionResult(User.Message(Messages.NoAccess));
        }
        return UltraPage.ShowNote(User, RunOption, ResultType.Error401, Titles.Warning, Messages.InvalidData, new Enum[] { Suggestions.CheckInputs }, "", "");
    }

    /// <summary>
    /// Takes the standard object page links for the "menu" section, adds an Insert button, and puts
    /// the grid from the private Show overload into the page body.
    /// </summary>
    public static ActionResult Show(AdvUser User, RunOption RunOption, StudioType StudioType, Parameters BaseDetail, int ProgramId, int ObjectId)
    {
        using (AdvObjectItem TmpLinkItem = ObjectBase.ShowPageLinks(User, RunOption, "menu", ProgramId, ObjectId))
        {
            string OName = ObjectHandler.GetName(User, RunOption, ObjectId);
            AdvObjectItem TmpLinkSubItem = TmpLinkItem.Items.Add("Insert", ComponentType.Button, HtmlButtonType.Href);
            TmpLinkSubItem.Title = new AdvObjectPart(User.Title(Titles.Insert));
            TmpLinkSubItem.Action = User.CreateUrl(RunOption, BaseUrl, "/insert/?ObjectId=" + ObjectId.ToString());
            TmpLinkSubItem.Image = User.CreateIcon(RunOption, "/object/insert.png");
            TmpLinkSubItem.AddAttribute(ItemAttribute.Type, Ultra_Type.Button);
            TmpLinkSubItem.AddAttribute(ItemAttribute.GlassPower, 0.8);
            TmpLinkSubItem.AddAttribute(ItemAttribute.GlassColorPower, 0.8);

            return UltraPage.ShowPage(User, RunOption, BaseUrl, "ObjectMenu " + OName, Show(User, RunOption, BaseDetail, ObjectId), "menu", "", "", TmpLinkItem, BaseDetail);
        }
    }
    /// <summary>
    /// Builds the grid columns first, then loads this object's menu rows and compiles them. Every
    /// button URL carries ObjectId and the literal [ObjectMenuId] token so the follow-up request
    /// reaches the id-based branch of Draw.
    /// </summary>
    private static ActionResult Show(AdvUser User, RunOption RunOption, Parameters BaseDetail, int ObjectId)
    {
        using (AdvObjectItems TmpSubItems = new AdvObjectItems())
        {
            AdvObjectItem SubItem = TmpSubItems.Add("Row", ComponentType.Label);
            SubItem.Title = new AdvObjectPart(User.Title(Titles.Row));
            // The Row value is a bracketed template expression passed through as text.
            SubItem.Value = new ActionResult("[inc(_Index)]");
            SubItem.ItemWidth = 35;

            SubItem = TmpSubItems.Add("MenuType", ComponentType.SelectBox);
            SubItem.Title = new AdvObjectPart(User.Language.GetString("Type"));
            // Both select boxes get their options from enum types through Code.ToData.
            SubItem.Data = Code.ToData(User, RunOption, typeof(AdvObjectMenuType));
            SubItem.ItemWidth = 100;

            SubItem = TmpSubItems.Add("MenuKind", ComponentType.SelectBox);
            SubItem.Title = new AdvObjectPart(User.Language.GetString("Kind"));
            SubItem.Data = Code.ToData(User, RunOption, typeof(AdvObjectMenuKind));
            SubItem.ItemWidth = 100;

            SubItem = TmpSubItems.Add("MenuName", ComponentType.Label);
            SubItem.Title = new AdvObjectPart(User.Language.GetString("Name"));
            SubItem.ItemWidth = 150;

            SubItem = TmpSubItems.Add("MenuTitle", ComponentType.Label);
            SubItem.Title = new AdvObjectPart(User.Language.GetString("Title"));
            SubItem.ItemWidth = 150;

            SubItem = TmpSubItems.Add("MenuValue", ComponentType.Label);
            SubItem.Title = new AdvObjectPart(User.Language.GetString("Value"));
            SubItem.ItemWidth = 300;
            SubItem.Class.Append("sp-html");

            SubItem = TmpSubItems.Add("MenuOther", ComponentType.StackPanel);
            SubItem.Title = new AdvObjectPart(User.Language.GetString("Other"));
            SubItem.ItemHeight = 35;
            SubItem.ItemMinWidth = 25;

            SubItem = TmpSubItems.Add("Menuimage", ComponentType.Image);
            SubItem.Title = new AdvObjectPart(User.Language.GetString("Image"));
            SubItem.ItemHeight = 35;
            SubItem.ItemMinWidth = 25;

            SubItem = TmpSubItems.Add("Edit", ComponentType.Button, HtmlButtonType.Href);
            SubItem.ItemWidth = 35;
            SubItem.Action = User.CreateUrl(RunOption, BaseUrl, "/edit/?ObjectId=" + ObjectId.ToString() + "&ObjectMenuId=[ObjectMenuId]");
            SubItem.Title = new AdvObjectPart(User.Language.GetString("Edit"));
            SubItem.Image = User.CreateIcon(RunOption, "/object/edit.png");
            SubItem.AddAttribute(ItemAttribute.Type, Ultra_Type.Button);
            SubItem.AddAttribute(ItemAttribute.GlassPower, 0.8);
            SubItem.AddAttribute(ItemAttribute.GlassColorPower, 0.8);

            SubItem = TmpSubItems.Add("Delete", ComponentType.Button, HtmlButtonType.Href);
            SubItem.ItemWidth = 35;
            SubItem.Action = User.CreateUrl(RunOption, BaseUrl, "/delete/?ObjectId=" + ObjectId.ToString() + "&ObjectMenuId=[ObjectMenuId]");
            SubItem.Title = new AdvObjectPart(User.Title(Titles.Delete));
            SubItem.Image = User.CreateIcon(RunOption, "/object/Delete.png");
            SubItem.AddAttribute(ItemAttribute.Type, Ultra_Type.Button);
            SubItem.AddAttribute(ItemAttribute.GlassPower, 0.5);
            SubItem.AddAttribute(ItemAttribute.GlassColorPower, 0.5);

            // The up and down buttons differ only in the action segment, "/up/" or "/down/". Order
            // reads that segment to decide the direction.
            SubItem = TmpSubItems.Add("up", ComponentType.Button, HtmlButtonType.Href);
            SubItem.ItemWidth = 35;
            SubItem.Action = User.CreateUrl(RunOption, BaseUrl, "/up/?ObjectId=" + ObjectId.ToString() + "&ObjectMenuId=[ObjectMenuId]");
            SubItem.Title = new AdvObjectPart(User.Language.GetString("up"));
            SubItem.Image = User.CreateIcon(RunOption, "/object/upOrder.png");
            SubItem.AddAttribute(ItemAttribute.Type, Ultra_Type.Order);

            SubItem = TmpSubItems.Add("down", ComponentType.Button, HtmlButtonType.Href);
            SubItem.ItemWidth = 35;
            SubItem.Action = User.CreateUrl(RunOption, BaseUrl, "/down/?ObjectId=" + ObjectId.ToString() + "&ObjectMenuId=[ObjectMenuId]");
            SubItem.Title = new AdvObjectPart(User.Language.GetString("down"));
            SubItem.Image = User.CreateIcon(RunOption, "/object/downOrder.png");
            SubItem.AddAttribute(ItemAttribute.Type, Ultra_Type.Order);

            // The menu rows are loaded by object id, and the grid is compiled while the data, the
            // column collection and the grid item are all still inside their using blocks.
            using (AdvData AdvData = ObjectMenuHandler.Loads(User, RunOption, ObjectId))
            {

                using (AdvObjectItem TmpFormItem = new AdvObjectItem("Grid", ComponentType.Grid))
                {
                    TmpFormItem.AddAttribute(ItemAttribute.NumberOfRows, Application.MaxRowCount);
                    TmpFormItem.Items = TmpSubItems;
                    TmpFormItem.Data = AdvData;
                    return ElementCompiler.Compile(User, RunOption, TmpFormItem, RunOption.DrawOption, BaseDetail.GetList());
                }
            }
        }
    }

    private static ActionResult Save(AdvUser User, RunOption RunOption, Parameters BaseDetail, int ObjectId)
    {
        // The menu entry is built directly from the request parameters, so one handler serves both
        // new and edited entries.
        using (AdvObjectMenu TmpObjectMenu = new AdvObjectMenu(User, RunOption, BaseDetail.GetList()))
        {
            SqlResult SqlResult = ObjectMenuHandler.SaveObjectMenu(User, RunOption, TmpObjectMenu);
            if (SqlResult.ResultType == ResultType.Successful)
            {
                // On success the result chains three scripts: renew the notice, reload the list
                // for this object, and close the dialog with "-1".
                return BaseStudio.RenewNotice(User, RunOption, ObjectId, User.Message(Messages.SuccessfullSave))
                    .Append(JavaScript.ShowPage(BaseUrl + "?ObjectId=" + ObjectId.ToString()))
                    .Append(JavaScript.CloseDialog("-1"));
            }
            else
            {
                // On failure the message is chosen from the SQL result type, and the SQL note is
                // shown as detail.
                return JavaScript.ShowNotice(LogType.DailyProcess, User.Message(Code.Message(SqlResult.ResultType)), SqlResult.Note, "");
            }

        }
    }
    /// <summary>
    /// Moves one entry by changing its MenuOrder by one. For example, MenuOrder 3 becomes 4 for
    /// "down" and 2 for "up". Only this row is updated.
    /// </summary>
    private static ActionResult Order(AdvUser User, RunOption RunOption, Parameters BaseDetail, int ObjectId, int ObjectMenuId)
    {
        using (SqlOption AdvSqlOption = new SqlOption(SqlSource.Local))
        {
            using (AdvData AdvData = ObjectMenuHandler.Load(User, RunOption, ObjectMenuId))
            {
                int Order = 0;
                // If the row is missing or MenuOrder is not numeric, Order starts from 0, so the
                // result is 1 or -1.
                if (AdvData.Read())
                    if (!int.TryParse(AdvData["MenuOrder"].ToString(), out Order))
                        Order = 0;

                // Only "down" increases the order; "up" and any other action type decrease it.
                if (Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl) == "down")
                    Order++;
                else
                    Order--;

                using (JsonList ParametersAdv = new JsonArray())
                {
                    ParametersAdv.Add("ObjectMenuId", ObjectMenuId, FieldType.Numeric);
                    ParametersAdv.Add("MenuOrder", Order);
                    // ProUpdate writes MenuOrder into ObjectMenus, keyed by the ObjectMenuId
                    // parameter added above.
                    SqlResult SqlResult = Application.Query.ProUpdate(User, RunOption, AdvSqlOption, "ObjectMenus", ParametersAdv, "ObjectMenuId");
                    if (SqlResult.ResultType == ResultType.Successful)
                        return JavaScript.ShowNotice(LogType.Success, User.Message(Messages.SuccessfullSave), User.Message(Messages.SuccessfullSave), "").Append(Show(User, RunOption, BaseDetail, ObjectId));
                    return JavaScript.ShowNotice(User, LogType.DailyProcess, Titles.Error, Messages.OperationError, "", "");
                }
            }
        }

    }

    private static ActionResult Insert(AdvUser User, RunOption RunOption, StudioType StudioType, Parameters BaseDetail, int ProgramId, int ObjectId)
    {
        // Uses the "filter" page links, adds a Back button to this object's menu list, and shows
        // an empty entry form built from the request parameters.
        using (AdvObjectItem TmpLinkItem = ObjectBase.ShowPageLinks(User, RunOption, "filter", ProgramId, ObjectId))
        {
            string OName = ObjectHandler.GetName(User, RunOption, ObjectId);
            AdvObjectItem TmpLinkSubItem3 = TmpLinkItem.Items.Add("Back", ComponentType.Button, HtmlButtonType.Href);
            TmpLinkSubItem3.Title = new AdvObjectPart(User.Title(Titles.Back));
            TmpLinkSubItem3.Action = User.CreateUrl(RunOption, BaseUrl, "/?ObjectId=" + ObjectId.ToString());
            TmpLinkSubItem3.Image = User.CreateIcon(RunOption, "/object/Back.png");
            TmpLinkSubItem3.AddAttribute(ItemAttribute.Type, Ultra_Type.Back);
            return UltraPage.ShowPage(User, RunOption, BaseUrl, "ObjectMenu " + OName, FormObjectMenu.Show(User, RunOption, StudioType, BaseDetail.GetList(), ObjectId), "menu", "", "", TmpLinkItem, BaseDetail);
        }
    }

    private static ActionResult Edit(AdvUser User, RunOption RunOption, StudioType StudioType, Parameters BaseDetail, int ProgramId, int ObjectId, int ObjectMenuId)
    {
        // The row is loaded outside the try, so only failures while building the page reach the
        // catch below.
        using (AdvData AdvData = ObjectMenuHandler.Load(User, RunOption, ObjectMenuId))
        {
            try
            {
                using (AdvObjectItem TmpLinkItem = ObjectBase.ShowPageLinks(User, RunOption, "filter", ProgramId, ObjectId))
                {
                    string OName = ObjectHandler.GetName(User, RunOption, ObjectId);

                    AdvObjectItem TmpLinkSubItem3 = TmpLinkItem.Items.Add("Back", ComponentType.Button, HtmlButtonType.Href);
                    TmpLinkSubItem3.Title = new AdvObjectPart(User.Title(Titles.Back));
                    TmpLinkSubItem3.Action = User.CreateUrl(RunOption, BaseUrl, "/?ObjectId=" + ObjectId.ToString());
                    TmpLinkSubItem3.Image = User.CreateIcon(RunOption, "/object/Back.png");
                    TmpLinkSubItem3.AddAttribute(ItemAttribute.Type, Ultra_Type.Back);

                    ActionResult ContentControl;
                    // When the row exists, its fields fill the form through RowToDetail. Otherwise
                    // a "not found" notice becomes the page body, still wrapped in the normal page
                    // and links.
                    if (AdvData.Read())
                        ContentControl = FormObjectMenu.Show(User, RunOption, StudioType, AdvData.RowToDetail(), ObjectId);
                    else
                        ContentControl = JavaScript.ShowNotice(LogType.ErrorMessage, User.Message(Messages.NotDone), User.Message(Messages.DataFinding), "");
                    return UltraPage.ShowPage(User, RunOption, BaseUrl, "ObjectMenu " + OName, ContentControl, "menu", "", "", TmpLinkItem, BaseDetail);
                }
            }
            catch (Exception ex)
            {
                // The exception message is logged under "EditObjectOption", and the user sees only
                // a generic communication error.
                Application.Savelog(User, RunOption, LogType.DailyProcess, ResultType.None, "EditObjectOption", User.Message(Messages.CommunicationError), ex.Message);
                return JavaScript.ShowNotice(LogType.DailyProcess, User.Title(Titles.Error), User.Message(Messages.CommunicationError), "");
            }
        }
    }

    private static ActionResult Delete(AdvUser User, RunOption RunOption, Parameters BaseDetail, int ObjectId, int ObjectMenuId)
    {
        // Delete needs Delete access on top of the Manage access Draw already checked.
        if (!RunOption.CheckAccess(User, AccessRole.Delete))
            return Application.ShowProlog(User, RunOption, LogType.ErrorMessage, ResultType.None, "DeleteMenu", User.Title(Titles.ErrorAcess), User.Message(Messages.LackOfDeleteAccess));

        // Works in two requests. Without Confirm it returns a confirmation form. With Confirm it
        // deletes only if Code.CheckBoolean accepts the value; otherwise it returns the Failed
        // message.
        if (BaseDetail["Confirm"] != null)
        {
            if (Code.CheckBoolean(BaseDetail.Get("Confirm")))
            {
                // After a successful delete the result renews the notice, reloads this object's
                // menu list and closes the dialog, the same chain Save uses.
                SqlResult SqlResult = ObjectMenuHandler.DeleteObjectMenu(User, RunOption, ObjectMenuId);
                if (SqlResult.ResultType == ResultType.Successful)
                {
                    return BaseStudio.RenewNotice(User, RunOption, ObjectId, User.Message(Messages.SuccessfullDelete))
                        .Append(JavaScript.ShowPage(BaseUrl + "?ObjectId=" + ObjectId.ToString()))
                        .Append(JavaScript.CloseDialog("-1"));
                }
                else
                    return JavaScript.ShowNotice(LogType.DailyProcess, User.Title(Titles.Error), User.Message(Messages.DeleteError), "");
            }
            else
                return new ActionResult(User.Message(Messages.Failed));
        }
        else
        {
            // The form posts to BaseUrl with hidden Confirm=true, ObjectId and ObjectMenuId. The
            // follow-up request therefore passes the id check in Draw and comes back here with
            // Confirm set.
            using (AdvObjectItem TmpFormItem = new AdvObjectItem("Page", ComponentType.Page))
            {
                TmpFormItem.Items = new AdvObjectItems();
                AdvObjectItem SubItem = TmpFormItem.Items.Add("Form", ComponentType.Form);
                SubItem.Items = new AdvObjectItems();
                SubItem.Action = new ActionResult(BaseUrl);
                AdvObjectItem FormSubItem = SubItem.Items.Add("Confirm", ComponentType.InputHidden);
                FormSubItem.Value = new ActionResult("true");
                FormSubItem = SubItem.Items.Add("ObjectId", ComponentType.InputHidden);
                FormSubItem.Value = new ActionResult(ObjectId.ToString());
                FormSubItem = SubItem.Items.Add("ObjectMenuId", ComponentType.InputHidden);
                FormSubItem.Value = new ActionResult(ObjectMenuId.ToString());
                FormSubItem = SubItem.Items.Add("Delete", ComponentType.Button, HtmlButtonType.Submit);
                FormSubItem.Title = new AdvObjectPart(User.Title(Titles.Delete));
                FormSubItem.Action = new ActionResult("/delete/");
                FormSubItem.Class.Append(PlatformClass.animationLoad);
                FormSubItem.Class.Append(PlatformClass.animationOpacity);
                FormSubItem.AddAttribute(ItemAttribute.Type, Ultra_Type.Order);
                // ParentName "Message" ties the submit button to the empty Message page added
                // next, which is part of the compiled result.
                FormSubItem.AddAttribute(ItemAttribute.ParentName, "Message");
                AdvObjectItem PageItem = TmpFormItem.Items.Add("Message", ComponentType.Page);
                return ElementCompiler.Compile(User, RunOption, TmpFormItem, RunOption.DrawOption, BaseDetail.GetList());
            }
        }
    }

}
