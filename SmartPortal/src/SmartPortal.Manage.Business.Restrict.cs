/*
 * Routes admin requests for a business's IP address restrictions to handlers that draw pages,
 * grids and forms, or act on stored records. Draw reads an action word from Code.GetActionType. It
 * sends the list, insert, save, refresh and export-all actions straight to their handlers, and for
 * any other action it first requires a parseable BusinessRestrictId before edit, delete or export.
 * Page-building methods assemble an AdvObjectItem tree and hand it to ElementCompiler.Compile with
 * the request's parameter list. Action methods call BusinessRestrictHandler and answer with
 * JavaScript notices or scripts. The shared BaseUrl builds the links and form targets, so row
 * links and forms post back into Draw.
 */
using System;
using SmartPlatform;

/// <summary>
/// Business Restrict Management for ManageRestrictBusiness
/// </summary>
public static class ManageBusinessRestrict
{
    /// <summary>
    /// BaseUrl is passed both to GetActionType and to CreateUrl, so changing it moves the links,
    /// the form targets and the action parsing together.
    /// </summary>
    private static string BaseUrl = "/admin/business/Restrict/";

    internal static ActionResult Draw(AdvUser User, RunOption RunOption, Parameters BaseDetail, int BusinessId)
    {
        // An empty action word means the bare base URL, which draws the full page, while "show"
        // returns only the restriction grid from the three-argument Search.
        switch (Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl))
        {
            case "": return Show(User, RunOption, BaseDetail, BusinessId);

            case "show": return Search(User, RunOption, BaseDetail);

            case "insert": return Insert(User, RunOption, BaseDetail, BusinessId);

            case "save": return Save(User, RunOption, BaseDetail, BusinessId);

            case "refresh": return Refresh(User, RunOption, BaseDetail, BusinessId);

            case "exportall": return ExportAll(User, RunOption, BaseDetail, BusinessId);

            default:
                // Any action not listed above, even an unknown one, gets the not-selected notice
                // when BusinessRestrictId is missing or not an integer, such as "abc".
                if (!BaseDetail.IsNull("BusinessRestrictId") && int.TryParse(BaseDetail["BusinessRestrictId"]!.ToString(), out int BusinessRestrictId))
                {
                    // The action word is read a second time here. An id that parses but comes with
                    // an action other than edit, delete or export falls out of this switch to the
                    // break.
                    switch (Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl))
                    {
                        case "edit": return Edit(User, RunOption, BaseDetail, BusinessId, BusinessRestrictId);

                        case "delete": return Delete(User, RunOption, BaseDetail, BusinessId, BusinessRestrictId);
                        case "export": return Export(User, RunOption, BaseDetail, BusinessRestrictId);
                    }
                }
                else
                {
                    return JavaScript.ShowNotice(LogType.Message, User.Title(Titles.Restrict), User.Message(Messages.Record_NotSelected));
                }
                break;
        }
        // Reached only through the break in the default branch, that is, a valid id paired with an
        // unmatched action.
        return new ActionResult(User.Message(Messages.Request_NotValid));
    }


    /// <summary>
    /// Builds the full page: a link bar with Back and Reset, a title joining the restrict title and
    /// the business title, and the grid from Search as the page body.
    /// </summary>
    private static ActionResult Show(AdvUser User, RunOption RunOption, Parameters BaseDetail, int BusinessId)
    {
        using (AdvObjectItem ParentItem = new("PageLinks", ComponentType.AdvObject))
        {
            ParentItem.Items = new AdvObjectItems();

            AdvObjectItem Item = ParentItem.Items.Add("Back", ComponentType.HyperLink, HtmlButtonType.Button);
            // A _Source of "detail" in any letter case sends Back to the business detail page
            // under the parent of BaseUrl, keeping the BusinessId. Any other or absent value goes
            // to the business list.
            if (string.Equals(BaseDetail.Get("_Source"), "detail", StringComparison.OrdinalIgnoreCase))
            {
                Item.Action = User.CreateUrl(RunOption, UltraUrl.ParentUrl(BaseUrl), "/detail/?BusinessId=" + BusinessId.ToString());
            }
            else
            {
                Item.Action = User.CreateUrl(RunOption, "/admin/business/list/");
            }
            Item.Title = new AdvObjectPart(User.Title(Titles.List));
            Item.Image = User.CreateIcon(RunOption, "/object/back.png");

            Item = ParentItem.Items.Add("Reset", ComponentType.HyperLink, HtmlButtonType.Button);
            Item.Action = User.CreateUrl(RunOption, BaseUrl, "/reset/?BusinessId=" + BusinessId.ToString());
            Item.Title = new AdvObjectPart(User.Title(Titles.Reset));
            Item.Image = User.CreateIcon(RunOption, "/object/Reset.png");
            Item.AddAttribute(ItemAttribute.AdminLinks, Ultra_Type.Insert.ToString());

            string Title = User.Title(Titles.BusinessRestrict) + ":" + Code.GetBusinessTitle(BusinessId);
            // Search is called with the three-argument overload, so the body lists
            // BusinessRestrictHandler.Loads rows, not the BusinessId-based overload's data.
            return UltraPage.ShowPage(User, RunOption, BaseUrl, Title, Search(User, RunOption, BaseDetail), "Program", "", "", ParentItem, BaseDetail);
        }
    }

    /// <summary>
    /// This overload fills its grid from BusinessFileHandler.Loads for the given BusinessId, with
    /// row number, BusinessId and LanguageId columns.
    /// </summary>
    private static ActionResult Search(AdvUser User, RunOption RunOption, Parameters BaseDetail, int BusinessId)
    {
        using (AdvObjectItem Grid = new("Grid", ComponentType.Grid))
        {
            Grid.Items = new AdvObjectItems();

            Grid.Data = BusinessFileHandler.Loads(User, RunOption, BusinessId);
            AdvObjectItem Column = Grid.Items.Add("Row", ComponentType.Label);
            Column.Title = new AdvObjectPart(User.Title(Titles.Row));
            // The bracketed value is a per-row template expression, in the same style as the id
            // placeholders in the link columns of the other Search.
            Column.Value = new ActionResult("[inc(_index)]");
            Column.Class.Append("sp-center");
            Column.ItemWidth = 35;

           Column = Grid.Items.Add("BusinessId", ComponentType.Label);
           Column.Title = new AdvObjectPart(User.Title(Titles.BusinessId));
            
            Column = Grid.Items.Add("LanguageId", ComponentType.Label);
            Column.Title = new AdvObjectPart(User.Title(Titles.LanguageId));

            return ElementCompiler.Compile(User, RunOption, Grid, RunOption.DrawOption, BaseDetail.GetList());
        }
    }
    /// <summary>
    /// Compiles an empty division named Page against the given JSON list; no child items are added.
    /// </summary>
    private static ActionResult EnterRestrict(AdvUser User, RunOption RunOption, JsonList BaseDetail, int BusinessId)
    {
        using (AdvObjectItem Detail = new("Page", ComponentType.Division, HtmlDivisionType.None))
        {
            return ElementCompiler.Compile(User, RunOption, Detail, RunOption.DrawOption, BaseDetail);
        }
    }

    /// <summary>
    /// Search for Restrict Setting Form
    /// </summary>
    public static ActionResult Search(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        using (AdvObjectItem Grid = new("Grid", ComponentType.Grid))
        {
            // Data is disposed when this block ends, so the grid that holds it must be compiled
            // inside the block, as the return below does.
            using (AdvData Data = BusinessRestrictHandler.Loads(User, RunOption))
            {
                Grid.AddAttribute(ItemAttribute.MaxRow, Application.MaxRowCount);

                Grid.Data = Data;
                Grid.Items = new AdvObjectItems();

                AdvObjectItem Column = Grid.Items.Add("Row", ComponentType.Label);
                Column.Title = new AdvObjectPart(User.Title(Titles.Row));
                Column.Value = new ActionResult("[inc(_Index)]");
                Column.ItemWidth = 35;

                Column = Grid.Items.Add("RestrictIPAddress", ComponentType.Label);
                Column.Title = new AdvObjectPart(User.Title(Titles.IPAddress));
                Column.ItemWidth = 100;

                Column = Grid.Items.Add("Edit", ComponentType.HyperLink, HtmlButtonType.Button);
                Column.ItemWidth = 35;
                // "[BusinessRestrictId]" is replaced per row, so each link carries that row's id.
                Column.Action = User.CreateUrl(RunOption, BaseUrl, "/edit/?BusinessRestrictId=[BusinessRestrictId]");
                Column.Title = new AdvObjectPart(User.Title(Titles.Edit));
                Column.Image = User.CreateIcon(RunOption, "/object/Edit.png");
                // Only the Edit column goes through SetAccess, with AccessRole.Update; the Delete
                // column has no SetAccess call.
                Column.SetAccess(User, RunOption, AccessRole.Update);
                Column.AddAttribute(ItemAttribute.AdminLinks, Ultra_Type.Edit);

                Column = Grid.Items.Add("Delete", ComponentType.HyperLink, HtmlButtonType.Button);
                Column.ItemWidth = 35;
                Column.Action = User.CreateUrl(RunOption, BaseUrl, "/delete/?BusinessRestrictId=[BusinessRestrictId]");
                Column.Title = new AdvObjectPart(User.Title(Titles.Delete));
                Column.Image = User.CreateIcon(RunOption, "/object/Delete.png");
                Column.AddAttribute(ItemAttribute.AdminLinks, Ultra_Type.Delete);
                Column.AddAttribute(ItemAttribute.Click, 0.5);
                Column.AddAttribute(ItemAttribute.Confrim, 0.5);

                return ElementCompiler.Compile(User, RunOption, Grid, RunOption.DrawOption, BaseDetail.GetList());
            }
        }
    }

    /// <summary>
    /// Passes the whole parameter set to BusinessRestrictHandler.Save. On Success it shows a saved
    /// notice and appends a ShowRestrict('divRestrict') script call. On any other ResultType the
    /// SqlResult itself is handed to ShowNotice.
    /// </summary>
    private static ActionResult Save(AdvUser User, RunOption RunOption, Parameters BaseDetail, int BusinessId)
    {
        SqlResult Result = BusinessRestrictHandler.Save(User, RunOption, BaseDetail);
        if (Result.ResultType == ResultType.Success)
        {
            return JavaScript.ShowNotice(User, LogType.Successfull, Titles.Restrict, Messages.Data_Saved).Append(JavaScript.ShowScript("ShowRestrict('divRestrict');"));
        }
        else
        {
            return JavaScript.ShowNotice(User, RunOption, LogType.Message, Titles.SaveChange, Result);
        }
    }
    /// <summary>
    /// Builds the entry form that posts to BaseUrl. RestrictId goes in a Detail item and the IP
    /// address in a text box, each prefilled only when the request carries that parameter. Edit
    /// returns these same two names through JavaScript.SetDetail.
    /// </summary>
    public static ActionResult Insert(AdvUser User, RunOption RunOption, Parameters BaseDetail, int BusinessId)
    {
        using (AdvObjectItem Form = new("Form", ComponentType.Division))
        {
            Form.Items = new AdvObjectItems();
            Form.Action = User.CreateUrl(RunOption, BaseUrl);
            Form.Class.Append(PlatformClass.Form);

            AdvObjectItem Detail = Form.Items.Add("RestrictId", ComponentType.Detail);
            if (BaseDetail["RestrictId"] != null)
            {
                Detail.Value = new ActionResult(BaseDetail["RestrictId"]!.ToString()!);
            }
            Detail = Form.Items.Add("RestrictIPAddress", ComponentType.TextBox);
            if (BaseDetail["RestrictIPAddress"] != null)
            {
                Detail.Value = new ActionResult(BaseDetail["RestrictIPAddress"]!.ToString()!);
            }
            Detail.Title = new AdvObjectPart(User.Title(Titles.IPAddress));

            AdvObjectItem Command = Form.Items.Add("Buttons", ComponentType.Buttons);
            Command.Items = new AdvObjectItems();

            AdvObjectItem Button = Command.Items.Add("Save", ComponentType.HyperLink, HtmlButtonType.Submit);
            Button.Title = new AdvObjectPart(User.Title(Titles.Save));
            // Save carries only the "/save/" action word, while New gets a full URL built by
            // CreateUrl.
            Button.Action = new ActionResult("/save/");
            Button.AddAttribute(ItemAttribute.AdminLinks, Ultra_Type.Edit);

            Button = Command.Items.Add("New", ComponentType.HyperLink, HtmlButtonType.Button);
            Button.Title = new AdvObjectPart(User.Title(Titles.New));
            Button.Action = User.CreateUrl(RunOption, BaseUrl, "/insert/");
            Button.AddAttribute(ItemAttribute.Type, HtmlButtonType.Button.ToString());

            return ElementCompiler.Compile(User, RunOption, Form, RunOption.DrawOption, BaseDetail.GetList());
        }
    }
    /// <summary>
    /// Reads one record and, when a row exists, returns a SetDetail script with RestrictId and
    /// RestrictIPAddress instead of a page. When no row exists it returns the not-exist notice.
    /// </summary>
    private static ActionResult Edit(AdvUser User, RunOption RunOption, Parameters BaseDetail, int BusinessId, int BusinessRestrictId)
    {
        // Loads by the BusinessRestrictId the dispatcher parsed.
        using (AdvData Data = BusinessRestrictHandler.Load(User, RunOption, BusinessRestrictId.ToString()))
        {
            if (Data.Read())
            {
                using (JsonList Detail = new JsonArray())
                {
                    Detail.Add("RestrictId", Data["RestrictId"]!.ToString());
                    Detail.Add("RestrictIPAddress", Data["RestrictIPAddress"]!.ToString());
                    return JavaScript.SetDetail(Detail);
                }
            }
            else
            {
                return JavaScript.ShowNotice(LogType.Message, User.Title(Titles.Edit), User.Message(Messages.Record_NotExist));
            }
        }
    }

    private static ActionResult Delete(AdvUser User, RunOption RunOption, Parameters BaseDetail, int BusinessId, int BusinessRestrictId)
    {
        // Delete runs in two passes. Without Confirm it draws the confirm form below, which posts
        // Confirm "true" plus both ids back through Draw and so reaches this branch.
        if (BaseDetail["Confirm"] != null)
        {
            // A Confirm that is present but empty deletes nothing and reports NothingDelete.
            if (BaseDetail["Confirm"]!.ToString() != "")
            {
                // Deletes by the BusinessRestrictId that the confirm form below posts.
                SqlResult Result = BusinessRestrictHandler.Delete(User, RunOption, BusinessRestrictId.ToString());
                if (Result.ResultType == ResultType.Success)
                {
                   // The deleted message and the ShowRestrict script are joined into one string.
                   // The null-conditional leaves the tail empty if ShowScript returns null.
                   return new ActionResult(User.Message(Messages.Data_Deleted) + JavaScript.ShowScript("ShowRestrict('divRestrict');")?.ToString());
                }
                else
                {
                    return new ActionResult(User.Message(Messages.Database_OperationFail));
                }
            }
            else
            {
                return new ActionResult(User.Message(Messages.NothingDelete));
            }
        }
        using (AdvObjectItem Page = new("Page", ComponentType.Division))
        {
            Page.Items = new AdvObjectItems();
            AdvObjectItem Form = Page.Items.Add("Form", ComponentType.Division);
            Form.Items = new AdvObjectItems();
            Form.Action = User.CreateUrl(RunOption, BaseUrl);

            AdvObjectItem Detail = Form.Items.Add("Confirm", ComponentType.Detail);
            Detail.Value = new ActionResult("true");
            Detail = Form.Items.Add("BusinessId", ComponentType.Detail);
            Detail.Value = new ActionResult(BusinessId.ToString());
            Detail = Form.Items.Add("BusinessRestrictId", ComponentType.Detail);
            Detail.Value = new ActionResult(BusinessRestrictId.ToString());
            AdvObjectItem Button = Form.Items.Add("Delete", ComponentType.HyperLink, HtmlButtonType.Submit);
            Button.Title = new AdvObjectPart(User.Title(Titles.Delete));
            Button.Action = new ActionResult("/delete/");
            Button.AddAttribute(ItemAttribute.AdminLinks, Ultra_Type.Edit);
            // AjaxTarget "Message" names the Message division added to the page after the form.
            Button.AddAttribute(ItemAttribute.AjaxTarget, "Message");
            AdvObjectItem Notice = Page.Items.Add("Message", ComponentType.Division);
            return ElementCompiler.Compile(User, RunOption, Page, RunOption.DrawOption, BaseDetail.GetList());
        }
    }
    /// <summary>
    /// Asks the current business to reinitialise its restrictions through InitialRestricts. A true
    /// result shows a refresh notice and a false one shows the not-saved notice.
    /// </summary>
    private static ActionResult Refresh(AdvUser User, RunOption RunOption, Parameters BaseDetail, int BusinessId)
    {
        if (User.Business(RunOption).InitialRestricts(User, RunOption))
        {
            return JavaScript.ShowNotice(LogType.Successfull, User.Message(Messages.Refresh), User.Message(Messages.Refresh));
        }
        else
        {
            return JavaScript.ShowNotice(LogType.Message, User.Title(Titles.SaveChange), User.Message(Messages.Data_NotSaved));
        }
    }

    /// <summary>
    /// Export a Restrict as Json
    /// </summary>
    private static ActionResult Export(AdvUser User, RunOption RunOption, Parameters BaseDetail, int RestrictId)
    {
        // RestrictId is the BusinessRestrictId that Draw parsed. The loaded item is turned into
        // JSON by SaveToJson.
        using (BusinessRestrict Item = BusinessRestrictHandler.LoadById(User, RunOption, RestrictId.ToString()))
        {
            using (Json Detail = BusinessRestrictHandler.SaveToJson(User, RunOption, Item, out ActionMessage Message))
            {
                using (Json File = new Json())
                {
                    // The output has a root "businessRestrict" object with one unnamed array
                    // child, which holds the item's JSON from SaveToJson.
                    JsonItem Json = File.Add("businessRestrict", "");
                    Json.Type = DataType.Object;
                    Json.Items = new JsonArray();
                    JsonItem JsonRow = Json.Items.Add("", "");
                    JsonRow.Type = DataType.Array;
                    JsonRow.Items = Detail.ToArray();
                    return PortalPage.ShowJson(User, RunOption, File.ToString(), Titles.BusinessId, BaseUrl, BaseUrl, BaseDetail);
                }
            }
        }
    }
    private static ActionResult ExportAll(AdvUser User, RunOption RunOption, Parameters BaseDetail, int BusinessId)
    {
        // Returns the operation-failed message for every request, without loading any data.
        return new ActionResult(User.Message(Messages.Operation_Failed));
    }
}
