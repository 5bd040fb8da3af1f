/*
 * Serves the admin studio pages that list, insert, edit, save and delete the items of one program
 * setting page, which is identified by ProgramSettingPageId. Item is the single entry point: it
 * checks edit access and then routes on the action type that Code.GetActionType reads from the
 * request against BaseUrl. Show draws the list as a table on desktop browsers or as cards on
 * mobile. EditItem reuses InsertItem's form, and SaveItem and DeleteItem go through
 * ProgramSettingPageItemHandler. After a save or delete, the program's setting pages are rebuilt
 * through InitialSettingPage.
 */
using SmartPlatform;
using System;

internal class StudioSettingPageItem
{
    /// <summary>
    /// Root path for every link, form action and action-type lookup in this class, built once from
    /// Application.DefaultAdminUrl. The insert, edit, delete and save sub-actions are suffixes
    /// appended to it.
    /// </summary>
    private static string BaseUrl = Application.DefaultAdminUrl + "/studio/settingpage/item/";
    /// <summary>
    /// Every request is checked for edit access before it is dispatched. A delete therefore needs
    /// edit access here and delete access in DeleteItem.
    /// </summary>
    public static ActionResult Item(AdvUser User, RunOption RunOption, Parameters BaseDetail, int ProgramSettingPageId)
    {
        // بررسی دسترسی
        if (!RunOption.CheckAccess(User, AccessRole.Edit))
            return Application.ShowProlog(User, RunOption, LogType.WARNING, ResultType.PermissionError, "Edit", User.Title(Titles.Management), User.Message(Messages.AccessDenied));

        // The three actions that need no item id are resolved first. An empty action type shows
        // the list, and insert and save only need the page id.
        switch (Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl))
        {
            case "":
                return Show(User, RunOption, BaseDetail, ProgramSettingPageId);

            case "insert":
                return InsertItem(User, RunOption, BaseDetail, ProgramSettingPageId);

            case "save":
                return SaveItem(User, RunOption, BaseDetail, ProgramSettingPageId);

            default:
                // Edit and delete need an item id. If ProgramSettingPageItemId is missing or does
                // not parse as an int (for example "abc"), control breaks out of the switch and
                // reaches the invalid-action note at the end.
                int programSettingPageItemId;
                if (!BaseDetail.IsNullOrEmpty("ProgramSettingPageItemId") &&
                    int.TryParse(BaseDetail["ProgramSettingPageItemId"]?.ToString(), out programSettingPageItemId))
                {
                    // The action type is read a second time here to choose between edit and delete
                    // for the parsed id.
                    switch (Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl))
                    {
                        case "edit":
                            return EditItem(User, RunOption, BaseDetail, ProgramSettingPageId, programSettingPageItemId);

                        case "delete":
                            return DeleteItem(User, RunOption, BaseDetail, ProgramSettingPageId, programSettingPageItemId);

                        default:
                            // A valid item id with an action other than edit or delete gets the
                            // default-action message instead of the invalid-action note.
                            return new ActionResult(User.Message(Messages.DefaultAction));
                    }
                }
                break;
        }
        // Reached only when the action is unknown and no valid item id was supplied.
        return UltraPage.ShowNote(User, RunOption, ResultType.AskUser,
                                  Titles.Application, Messages.InvalidAction,
                                  new Enum[] { Suggestions.SearchAgain }, "", "");
    }

    /// <summary>
    /// Builds the list page: a link bar with Back and Insert, and the item grid below it. The
    /// grid's markup depends on whether the browser is mobile.
    /// </summary>
    private static ActionResult Show(AdvUser User, RunOption RunOption, Parameters BaseDetail, int ProgramSettingPageId)
    {
        using AdvObjectItem page = new AdvObjectItem("PageLinks", ComponentType.PageLinks);
        page.Items = new AdvObjectItems();

        var pageLink = page.Items.Add("Back", ComponentType.Button, HtmlButtonType.Link);
        // Back goes to the parent of BaseUrl and carries the page id, so the caller returns to the
        // same setting page.
        pageLink.Action = User.CreateUrl(RunOption, UltraUrl.ParentUrl(BaseUrl), "/?ProgramSettingPageId=" + ProgramSettingPageId.ToString());
        pageLink.Title = new(User.Title(Titles.Back));
        pageLink.Image = User.CreateIcon(RunOption, "/object/back.png");

        pageLink = page.Items.Add("Insert", ComponentType.Button, HtmlButtonType.Link);
        // The insert link carries the page id, because InsertItem needs it to fill the hidden
        // ProgramSettingPageId field.
        pageLink.Action = User.CreateUrl(RunOption, BaseUrl, "/insert/?ProgramSettingPageId=" + ProgramSettingPageId.ToString());
        pageLink.Title = new(User.Language.GetString("Insert"));
        pageLink.Image = User.CreateIcon(RunOption, "/object/insert.png");

        ActionResult actionResult;
        if (!RunOption.Page.Browser.IsMobile())
            actionResult = SearchItem(User, RunOption, BaseDetail, ProgramSettingPageId);
        else
            actionResult = SearchMobile(User, RunOption, BaseDetail, ProgramSettingPageId);

        return UltraPage.ShowPage(User, RunOption, BaseUrl, User.Language.GetString("setting"), actionResult, "setting", "", "", page, BaseDetail);
    }

    /// <summary>
    /// Desktop table of the page's items. The header items define the columns, and
    /// ProgramSettingPageItemHandler.Loads supplies the rows.
    /// </summary>
    private static ActionResult SearchItem(AdvUser User, RunOption RunOption, Parameters BaseDetail, int ProgramSettingPageId)
    {
        using AdvObjectItems header = new AdvObjectItems();
        var item = header.Add("Row", ComponentType.Label);
        item.Title = new(User.Title(Titles.Number));
        // The row number comes from the "[inc(_Index)]" template rather than from a data column.
        item.Value = new("[inc(_Index)]");
        item.ItemWidth = 35;
        item.Class.Append(PlatformClass.TableCell);

        item = header.Add("ItemTypeId", ComponentType.Label);
        item.Title = new(User.Language.GetString("Type"));
        item.ItemWidth = 150;

        item = header.Add("ItemName", ComponentType.Label);
        item.Title = new(User.Language.GetString("Name"));
        item.ItemWidth = 150;
        item.ItemIsCompiled = false;

        item = header.Add("ItemTitle", ComponentType.Label);
        item.Title = new(User.Language.GetString("ItemTitle"));
        item.ItemWidth = 150;
        item.ItemIsCompiled = false;

        item = header.Add("Edit", ComponentType.Button, HtmlButtonType.Link);
        item.ItemWidth = 50;
        // The link contains a bracketed ProgramSettingPageItemId token instead of a fixed id, so
        // it is not bound to any single item at this point. The edit route needs both ids to pass
        // the check in Item.
        item.Action = User.CreateUrl(RunOption, BaseUrl, "/edit/?ProgramSettingPageId=" + ProgramSettingPageId.ToString() + "&ProgramSettingPageItemId=[ProgramSettingPageItemId]");
        item.Image = User.CreateIcon(RunOption, "/object/edit.png");
        item.Title = new(User.Title(Titles.Edit));

        item = header.Add("Delete", ComponentType.Button, HtmlButtonType.Link);
        item.ItemWidth = 50;
        // This delete link has the same shape as the edit link, and the delete route again needs
        // both ids.
        item.Action = User.CreateUrl(RunOption, BaseUrl, "/Delete/?ProgramSettingPageId=" + ProgramSettingPageId.ToString() + "&ProgramSettingPageItemId=[ProgramSettingPageItemId]");
        item.Image = User.CreateIcon(RunOption, "/object/Delete.png");
        item.Title = new(User.Title(Titles.Delete));
        item.AddAttribute(ItemAttribute.HTML_STYLE, Ultra_Type.DispalyFlex);
        item.AddAttribute(ItemAttribute.HTML_JUSTIFY_CONTENT, 0.6);
        item.AddAttribute(ItemAttribute.HTML_ALIGN_ITEMS, 0.6);

        using AdvObjectItem page = new AdvObjectItem("Grid", ComponentType.Grid, HtmlGridType.Table);
        page.Items = header;
        page.Data = ProgramSettingPageItemHandler.Loads(User, RunOption, ProgramSettingPageId);

        // کامپایل نتایج و بازگرداندن ActionResult
        return ElementCompiler.Compile(User, RunOption, page, RunOption.DrawOption, BaseDetail.GetList());
    }
    /// <summary>
    /// Card layout for mobile browsers, with the same data and the same edit and delete links as
    /// SearchItem. Width is set through COL attributes (12 for full, 6 for half) instead of pixel
    /// widths.
    /// </summary>
    private static ActionResult SearchMobile(AdvUser User, RunOption RunOption, Parameters BaseDetail, int ProgramSettingPageId)
    {
        using AdvObjectItem page = new AdvObjectItem("Grid", ComponentType.Grid, HtmlGridType.Card);
        page.Items = new AdvObjectItems();
        page.Data = ProgramSettingPageItemHandler.Loads(User, RunOption, ProgramSettingPageId);

        var item = page.Items.Add("ItemName", ComponentType.Label);
        item.Title = new(User.Language.GetString("Name"));
        // The name card joins the running index and the item name in one label, for example "3 -
        // Header".
        item.Value = new("[inc(_Index)] - [ItemName]");
        item.ItemLocation = DrawPosition.Body;
        item.AddAttribute(ItemAttribute.COL, 12);

        item = page.Items.Add("ItemTitle", ComponentType.Label);
        item.Title = new(User.Language.GetString("ItemTitle"));
        item.ItemIsCompiled = false;
        item.AddAttribute(ItemAttribute.COL, 12);

        item = page.Items.Add("ItemTypeId", ComponentType.Label);
        item.Title = new(User.Language.GetString("Type"));
        item.AddAttribute(ItemAttribute.COL, 6);

        // The edit and delete buttons are grouped in a half-width section so they sit beside the
        // type label.
        var section = page.Items.Add("Buttons", ComponentType.Section);
        section.Items = new();
        section.AddAttribute(ItemAttribute.COL, 6);

        item = section.Items.Add("Edit", ComponentType.Button, HtmlButtonType.Link);
        item.ItemWidth = 50;
        item.Action = User.CreateUrl(RunOption, BaseUrl, "/edit/?ProgramSettingPageId=" + ProgramSettingPageId.ToString() + "&ProgramSettingPageItemId=[ProgramSettingPageItemId]");
        item.Image = User.CreateIcon(RunOption, "/object/edit.png");
        item.Title = new(User.Title(Titles.Edit));

        item = section.Items.Add("Delete", ComponentType.Button, HtmlButtonType.Link);
        item.ItemWidth = 50;
        item.Action = User.CreateUrl(RunOption, BaseUrl, "/Delete/?ProgramSettingPageId=" + ProgramSettingPageId.ToString() + "&ProgramSettingPageItemId=[ProgramSettingPageItemId]");
        item.Image = User.CreateIcon(RunOption, "/object/Delete.png");
        item.Title = new(User.Title(Titles.Delete));
        item.AddAttribute(ItemAttribute.HTML_STYLE, Ultra_Type.DispalyFlex);
        item.AddAttribute(ItemAttribute.HTML_JUSTIFY_CONTENT, 0.6);
        item.AddAttribute(ItemAttribute.HTML_ALIGN_ITEMS, 0.6);

        // کامپایل نتایج و بازگرداندن ActionResult
        return ElementCompiler.Compile(User, RunOption, page, RunOption.DrawOption, BaseDetail.GetList());
    }
    /// <summary>
    /// Builds the item form used for both new items and edits. Field values come from whatever
    /// BaseDetail holds when the form is compiled: request parameters for an insert, or the loaded
    /// record when EditItem calls this method.
    /// </summary>
    private static ActionResult InsertItem(AdvUser User, RunOption RunOption, Parameters BaseDetail, int ProgramSettingPageId)
    {
        ActionResult result = new(ResultType.Ok);
        using AdvObjectItem page = new AdvObjectItem("ObjectDetail", OrganismType.ObjectDetail);
        page.Items = new AdvObjectItems();
        // The form posts to BaseUrl. The save button's "/save/" action routes the post to SaveItem
        // through Item.
        page.Action = User.CreateUrl(RunOption, BaseUrl);
        page.Class.Append(PlatformClass.ObjectItem);

        // No value is set here for the item id; only the page id below gets a fixed value.
        var item = page.Items.Add("ProgramSettingPageItemId", ComponentType.Hidden);

        item = page.Items.Add("ProgramSettingPageId", ComponentType.Hidden);
        item.Value = new(ProgramSettingPageId.ToString());

        item = page.Items.Add("ItemCode", ComponentType.Input);
        item.Title = new(User.Language.GetString("Code"));

        item = page.Items.Add("ItemTypeId", ComponentType.Select);
        item.Data = new();

        // Fills the type dropdown from Elements.Names(). Each option stores the element id as a
        // string in Value and shows its Name and Icon.
        foreach (ElementItem elementitem in Elements.Names())
        {
            AdvDataRow row = new AdvDataRow();
            row.Add("Value", elementitem.Id.ToString());
            row.Add("Title", elementitem.Name);
            row.Add("Icon", elementitem.Icon);
            item.Data.Table.Add(row);
        }

        item.Title = new(User.Language.GetString("Type"));

        item = page.Items.Add("ItemName", ComponentType.Input);
        item.Title = new(User.Language.GetString("Name"));
        item.ItemIsCompiled = false;

        var translate = page.Items.Add("ItemTitle", ComponentType.Input);
        translate.Title = new(User.Language.GetString("Title"));
        translate.ItemIsCompiled = false;
        translate.Items = new();

        // The Lang button opens the language wizard with Result=ItemTitle, naming the field the
        // wizard targets.
        var selectLanguage = translate.Items.Add("SelectLanguage", ComponentType.Button, HtmlButtonType.Link);
        selectLanguage.Title = new("Lang");
        selectLanguage.Action = User.CreateUrl(RunOption, "/admin/studio/design/wizard/Language/?Result=ItemTitle");
        selectLanguage.AddAttribute(ItemAttribute.HTML_STYLE, Ultra_Type.DispalyFlex);
        selectLanguage.AddAttribute(ItemAttribute.HTML_JUSTIFY_CONTENT, 0.8);
        selectLanguage.AddAttribute(ItemAttribute.HTML_ALIGN_ITEMS, 0.8);

        item = page.Items.Add("ItemDefault", ComponentType.Input);
        item.Title = new(User.Title(Titles.Default));
        item.Class.Append("sp-html");

        item = page.Items.Add("ItemData", ComponentType.HtmlEditor, HtmlEditorType.Default);
        item.Title = new(User.Language.GetString("Data"));
        item.Class.Append("sp-html");

        item = page.Items.Add("Save", ComponentType.Button, HtmlButtonType.Validate);
        item.Action = new("/save/");
        item.Title = new(User.Title(Titles.Save));
        item.Class.Append(PlatformClass.InputButton);
        item.Class.Append("sp-btn-save");
        // Points the save button at the divMessage box added just below, where its message is
        // shown.
        item.AddAttribute(ItemAttribute.HTML_MESSAGE_ID, "divMessage");
        item.AddAttribute(ItemAttribute.HTML_STYLE, Ultra_Type.Enable);

        item = page.Items.Add("divMessage", ComponentType.MessageBox);
        // The form is compiled before the link bar is built, and the result is passed to ShowPage
        // together with that bar.
        result = ElementCompiler.Compile(User, RunOption, page, RunOption.DrawOption, BaseDetail.GetList());

        using AdvObjectItem pageLink = new AdvObjectItem("PageLinks", ComponentType.PageLinks);
        pageLink.Items = new AdvObjectItems();

        var link = pageLink.Items.Add("Back", ComponentType.Button, HtmlButtonType.Link);
        // Unlike Show, Back here goes to BaseUrl itself with the page id, which is the item list.
        link.Action = User.CreateUrl(RunOption, BaseUrl, "/?ProgramSettingPageId=" + ProgramSettingPageId.ToString());
        link.Title = new(User.Title(Titles.Back));
        link.Image = User.CreateIcon(RunOption, "/object/back.png");

        return UltraPage.ShowPage(User, RunOption, BaseUrl + "/insert/", User.Language.GetString("Insert"), result, "setting", "", "", pageLink, BaseDetail);
    }
    /// <summary>
    /// Loads the item by id and, if a record is found, shows it through InsertItem's form with the
    /// record's fields as the detail list. The surrounding ProgramSettingPageId is kept from the
    /// request.
    /// </summary>
    private static ActionResult EditItem(AdvUser User, RunOption RunOption, Parameters BaseDetail, int ProgramSettingPageId, int ProgramSettingPageItemId)
    {
        // بررسی دسترسی و مقادیر ورودی
        if (!RunOption.CheckAccess(User, AccessRole.Edit))
            return Application.ShowProlog(User, RunOption, LogType.WARNING, ResultType.PermissionError,
                                          User.Title(Titles.Permission), User.Title(Titles.Management), User.Message(Messages.AccessDenied));

        // Also checks the raw parameter, which guards calls that did not come through Item's
        // parsing.
        if (BaseDetail["ProgramSettingPageItemId"] == null)
            return Application.ShowProlog(User, RunOption, LogType.WARNING, ResultType.PermissionError,
                                          User.Title(Titles.Permission), User.Title(Titles.Management), User.Message(Messages.ItemNotFound));

        using (AdvData data = ProgramSettingPageItemHandler.Load(User, RunOption, ProgramSettingPageItemId))
        {
            // A null or empty load result means no record has that id, so a no-record note is
            // shown instead of an empty form.
            if (data != null && !data.Empty())
                return InsertItem(User, RunOption, new Parameters(data.ToDetailByRead()), ProgramSettingPageId);

            return UltraPage.ShowNote(User, RunOption, ResultType.FaultControl, User.Title(Titles.Edit), User.Message(Messages.NoRecordFound), "", "", "");
        }
    }
    /// <summary>
    /// Two-step delete. A request without Confirm gets a confirmation form, and the form posts back
    /// with Confirm set. The delete itself runs only when Confirm is a true boolean.
    /// </summary>
    private static ActionResult DeleteItem(AdvUser User, RunOption RunOption, Parameters BaseDetail, int ProgramSettingPageId, int ProgramSettingPageItemId)
    {
        // بررسی دسترسی و مقادیر ورودی
        if (!RunOption.CheckAccess(User, AccessRole.Delete))
            return Application.ShowProlog(User, RunOption, LogType.WARNING, ResultType.PermissionError,
                                          User.Title(Titles.Permission), User.Title(Titles.Management), User.Message(Messages.DeleteAccessDenied));

        if (BaseDetail["ProgramSettingPageItemId"] == null)
            return Application.ShowProlog(User, RunOption, LogType.WARNING, ResultType.PermissionError,
                                          User.Title(Titles.Permission), User.Title(Titles.Management), User.Message(Messages.ItemNotFound));

        // بررسی تأیید حذف
        if (BaseDetail["Confirm"] != null)
        {
            // A Confirm value that CheckBoolean does not accept as true rejects the delete without
            // touching the record.
            if (Code.CheckBoolean(BaseDetail["Confirm"].ToString()))
            {
                SqlResult result = ProgramSettingPageItemHandler.Delete(User, RunOption, ProgramSettingPageItemId);
                if (result.ResultType == ResultType.Ok)
                {
                    ((ProgramInfo)User.Program(RunOption)).InitialSettingPage(User, RunOption);
                    return JavaScript.ShowNotice(LogType.INFORMATION, User.Title(Titles.Management), User.Message(Messages.RecordDeleted), "");
                }

                // On failure, the notice message is derived from the handler's result type.
                return JavaScript.ShowNotice(LogType.SERROR, User.Message(Messages.Error), User.Message(Code.Message(result.ResultType)), "");
            }
            return new ActionResult(User.Message(Messages.DeleteRejected));
        }

        // ایجاد صفحه ورودی تأیید حذف
        using AdvObjectItem page = new AdvObjectItem("Page", ComponentType.MessageBox);
        page.Items = new AdvObjectItems();

        var from = page.Items.Add("From", ComponentType.Form);
        from.Items = new AdvObjectItems();
        // The confirm form posts to BaseUrl. Together with the button's "/Delete/" action and the
        // hidden ids, this makes Item route the post back here with both ids present.
        from.Action = new(BaseUrl);

        var hidden = from.Items.Add("Confirm", ComponentType.Hidden);
        // This hidden field is what makes the second request take the confirmed branch above.
        hidden.Value = new("True");

        hidden = from.Items.Add("ProgramSettingPageId", ComponentType.Hidden);
        hidden.Value = new(ProgramSettingPageId.ToString());

        hidden = from.Items.Add("ProgramSettingPageItemId", ComponentType.Hidden);
        hidden.Value = new(ProgramSettingPageItemId.ToString());

        var button = from.Items.Add("Delete", ComponentType.Button, HtmlButtonType.Validate);
        button.Title = new(User.Title(Titles.Delete));
        button.Action = new("/Delete/");
        button.AddAttribute(ItemAttribute.HTML_STYLE, Ultra_Type.Enable);
        button.AddAttribute(ItemAttribute.HTML_MESSAGE_ID, "Message");

        var messageBox = from.Items.Add("Message", ComponentType.MessageBox);

        // An empty JsonObject is compiled instead of the request details, so the confirm form uses
        // only the values set here.
        return ElementCompiler.Compile(User, RunOption, page, RunOption.DrawOption, new JsonObject());
    }
    /// <summary>
    /// Builds a ProgramSettingPageItem from the posted fields and saves it through the handler,
    /// then answers with a JavaScript notice rather than a page.
    /// </summary>
    private static ActionResult SaveItem(AdvUser User, RunOption RunOption, Parameters BaseDetail, int ProgramSettingPageId)
    {
        using ProgramSettingPageItem programsettingpageitem = new ProgramSettingPageItem(BaseDetail.GetList());

        SqlResult result = ProgramSettingPageItemHandler.Save(User, RunOption, programsettingpageitem);
        // A non-Ok result rebuilds the setting pages and returns a warning whose text is the
        // handler's note, with that note appended again after the notice.
        if (result.ResultType != ResultType.Ok)
        {
            ((ProgramInfo)User.Program(RunOption)).InitialSettingPage(User, RunOption);
            return JavaScript.ShowNotice(LogType.WARNING, User.Message(Messages.Rejected), result.Note, "").Append(result.Note);
        }

        // An Ok result without a positive ResultId is reported as a saving error. The setting
        // pages are not rebuilt in this case.
        if (result.ResultId <= 0)
            return JavaScript.ShowNotice(LogType.SERROR, User.Title(Titles.Saving), User.Message(Code.Message(result.ResultType)), "").Append(User.Message(Code.Message(result.ResultType)));

        ((ProgramInfo)User.Program(RunOption)).InitialSettingPage(User, RunOption);
        // Only an Ok result with a positive id reaches this success notice, after the setting
        // pages have been rebuilt.
        return JavaScript.ShowNotice(LogType.INFORMATION, User.Title(Titles.Management), User.Message(Messages.RecordSaved), "");
    }
}
