/*
 * Serves the admin studio pages for managing components stored as ObjectElements rows. It provides
 * a paged list, insert and edit forms, a two-step delete, save, renumbering, and exports as JSON
 * or as SQL insert text. Initial registers a single handler, _ManageComponent, which reads the
 * action from the request and routes it to a private builder. The builders assemble AdvObjectItem
 * trees and pass them to ElementCompiler.Compile, or wrap them in UltraPage pages. Every route
 * shares the static BaseUrl for links, form targets and the action lookup, so the case labels in
 * the dispatch switches must match the URL segments emitted by the grid and form buttons.
 */
using System;
using System.Collections.Generic;
using System.Text;

using SmartPlatform;
using Smart;

/// <summary>
/// Holds no instance state; the only shared value is BaseUrl, which every method reads to build
/// links, form targets and the action lookup.
/// </summary>
internal static class StudioComponent
{
    /// <summary>
    /// Registers the component manager under the studio.ManageComponent name, pointing at
    /// _ManageComponent and tagging it with the listed action types, normal security, the admin
    /// theme, BaseUrl as its address and Component.png as its icon.
    /// </summary>
    public static void Initial()
    {
        Application.Add("studio.ManageComponent", "ManageComponent", _ManageComponent, new ActionType[] { ActionType.Systemic, ActionType.Base, ActionType.Protected, ActionType.Platform, ActionType.Hidden }, SecurityType.Normal, ThemesType.AdminThemes, BaseUrl, "Component.png");
    }
    #region constants
    /// <summary>
    /// Base Url
    /// </summary>
    static string BaseUrl = "/admin/studio/Component/";
    #endregion

    #region Methods
    /// <summary>
    /// Manage Component
    /// </summary>
    static ActionResult _ManageComponent(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        // Starts from the caller's current program; the ProgramId parameter replaces it only when
        // it parses as an integer. The resulting value is used only by the exportall route, so the
        // other routes ignore this override.
        int ProgramId = User.Program(RunOption).ProgramId;

        int programId;

        if (BaseDetail["ProgramId"] != null && int.TryParse(BaseDetail["ProgramId"].ToString(), out programId))
            ProgramId = programId;

        // StudioType stays Classic when the parameter is missing and, through ToEnum's default
        // argument, when its text does not convert; it is passed on only to the item route.
        StudioType StudioType = StudioType.Classic;

        if (BaseDetail["StudioType"] != null)
            StudioType = Code.ToEnum<StudioType>(BaseDetail["StudioType"].ToString(), StudioType.Classic);

        // The first lookup uses the lowercased BaseUrl and handles actions that need no element.
        // An empty action builds the full page through Show, while show returns only the grid from
        // ShowComponent, without the page frame and links that Show adds around it.
        switch (Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl.ToLower()))
        {
            case "":
                return Show(User, RunOption, BaseDetail);

            case "show":
                return ShowComponent(User, RunOption, BaseDetail);

            case "insert":
                return Enter(User, RunOption, BaseDetail);

            case "save":
                return Save(User, RunOption, BaseDetail);

            case "order":
                return Order(User, RunOption, BaseDetail);

            case "exportall":
                return ExportAll(User, RunOption, BaseDetail, ProgramId);

            case "type":
                return ObjectBase.DetailType(User, RunOption, BaseDetail);

            default:

                int elementId;

                // Every other action needs a numeric ObjectElementId; a missing or non-numeric id
                // skips the inner switch and falls through to the BadRequest note below.
                if (!BaseDetail.IsNullOrEmpty("ObjectElementId") && int.TryParse(BaseDetail["ObjectElementId"].ToString(), out elementId))
                {
                    // This second lookup passes BaseUrl with its original casing, unlike the first
                    // one, while the case labels remain lowercase.
                    switch (Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl))
                    {
                        case "export":
                            return Export(User, RunOption, BaseDetail, elementId);

                        case "script":
                            return Script(User, RunOption, BaseDetail, elementId);

                        case "edit":
                            return EditComponent(User, RunOption, BaseDetail, elementId);

                        case "delete":
                            return DeleteComponent(User, RunOption, BaseDetail, elementId);

                        case "item":
                            return ComponentItem.ElementItems(User, RunOption, StudioType, BaseDetail, elementId);

                        // An id that parses, combined with an action not in this list, returns the
                        // ActionNotDefined message as plain text rather than a page.
                        default:
                            return new ActionResult(User.Message(Messages.ActionNotDefined));
                    }
                }

                // Reached only when the first switch did not know the action and ObjectElementId
                // was missing or not an integer.
                return UltraPage.ShowNote(User, RunOption,
                                          ResultType.BadRequest,
                                          Titles.Component,
                                          Messages.NotFound,
                                          new Enum[] { Suggestions.InvalidEntries }, "", "");
        }
    }

    /// <summary>
    /// Show
    /// </summary>
    private static ActionResult Show(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        // Builds the top link bar for the list page and embeds the grid from ShowComponent, so the
        // list appears inside the full admin page rather than as a bare fragment.
        using (AdvObjectItem Links = new AdvObjectItem("PageLinks", ComponentType.Links))
        {
            Links.Items = new AdvObjectItems();

            AdvObjectItem Back = Links.Items.Add("Back", ComponentType.Html, HtmlButtonType.image);

            Back.Title = new AdvObjectPart(User.Title(Titles.BackToApplications));
            // Back leads to the studio home only when the Back parameter equals studio in any
            // letter case; any other value, or none, leads to the application list.
            if (BaseDetail["Back"] != null && BaseDetail["Back"].ToString().ToLower() == "studio")
                Back.Action = User.CreateUrl(RunOption, "/admin/studio/");
            else
                Back.Action = User.CreateUrl(RunOption, "/admin/application/");

            Back.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/Back.png"));

            // The Insert link opens this handler's insert action, served by Enter, as a popup with
            // the 0.6 and 0.8 popup values.
            AdvObjectItem Insert = Links.Items.Add("Insert", ComponentType.Html, HtmlButtonType.image);
            Insert.Action = User.CreateUrl(RunOption, BaseUrl, "/Insert/");
            Insert.Title = new AdvObjectPart(User.Language.GetString("Insert"));
            Insert.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/Insert.png"));
            Insert.AddAttribute(ItemAttribute.DataType, Ultra_Type.Popup);
            Insert.AddAttribute(ItemAttribute.PopupLeft, 0.6);
            Insert.AddAttribute(ItemAttribute.PopupTop, 0.8);

            return UltraPage.ShowPage(User, RunOption, BaseUrl, "Component", ShowComponent(User, RunOption, BaseDetail), "", "", "", Links, BaseDetail);
        }
    }

    /// <summary>
    /// Show Component
    /// </summary>
    private static ActionResult ShowComponent(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        // Page stays 1 when the parameter is absent. When it is present but not numeric, TryParse
        // sets it to 0, so it is reset to 1. A value such as "3" passes through unchanged, and
        // zero or negative numbers are not rejected here.
        int Page = 1;

        if (BaseDetail["Page"] != null && !int.TryParse(BaseDetail["Page"].ToString(), out Page))
            Page = 1;

        using (AdvObjectItem Grid = new AdvObjectItem("Grid", ComponentType.Grid))
        {
            Grid.Items = new AdvObjectItems();

            // Rows come from the user's current program, not from the ProgramId parameter read in
            // _ManageComponent. Only the requested page is loaded, with the page size set below
            // from Application.MaxRowCount.
            Grid.Data = ObjectElementHandler.Loads(User, RunOption, User.Program(RunOption).ProgramId, Page);

            Grid.AddAttribute(ItemAttribute.PageOption, true);

            // Page changes are sent to BaseUrl, so they pass through _ManageComponent again and
            // carry the Page parameter read above.
            Grid.AddEvent(ItemEvent.PageChange, BaseUrl);

            Grid.AddAttribute(ItemAttribute.PageRowCount, Application.MaxRowCount);

            Grid.ItemName = "Component";

            AdvObjectItem Row = Grid.Items.Add("Row", ComponentType.Link);

            Row.Title = new AdvObjectPart(User.Title(Titles.Row));

            // The Row column takes its value from the [inc(_Index)] expression instead of a data
            // column.
            Row.Value = new ActionResult("[inc(_Index)]");

            Row.ItemWidth = 35;

            Row.Class.Append("sp-center");

            //Low Code
            AdvObjectItem LowCode = Grid.Items.Add("LowCode", ComponentType.Html, HtmlButtonType.image);
            LowCode.ItemWidth = 30;
            // LowCode and NoCode use literal admin paths with [ObjectElementId] and [ProgramId]
            // tokens instead of User.CreateUrl. They are therefore not routed through BaseUrl or
            // this handler, and they open as mobile popup screens.
            LowCode.Action = new ActionResult("/admin/studio/lowcode/Component/?ObjectElementId=[ObjectElementId]&ProgramId=[ProgramId]");
            LowCode.Title = new AdvObjectPart(User.Language.GetString("LowCode"));
            LowCode.Image = User.CreateIcon(RunOption, "/object/LowCode.png");
            LowCode.AddAttribute(ItemAttribute.DataType, Ultra_Type.Mobile_PopupScreen);

            //No Code
            AdvObjectItem NoCode = Grid.Items.Add("NoCode", ComponentType.Html, HtmlButtonType.image);
            NoCode.ItemWidth = 30;
            NoCode.Action = new ActionResult("/admin/studio/nocode/Component/?ObjectElementId=[ObjectElementId]&ProgramId=[ProgramId]");
            NoCode.Title = new AdvObjectPart(User.Language.GetString("NoCode"));
            NoCode.Image = User.CreateIcon(RunOption, "/object/NoCode.png");
            NoCode.AddAttribute(ItemAttribute.DataType, Ultra_Type.Mobile_PopupScreen);

            AdvObjectItem ElementName = Grid.Items.Add("ElementName", ComponentType.Link);

            ElementName.Items = new AdvObjectItems();

            ElementName.Title = new AdvObjectPart("Name");

            // Clicking the name opens the edit route in a popup. ItemIsCompiled is set so the
            // bracketed token in the URL is filled from the row.
            ElementName.Action = User.CreateUrl(RunOption, BaseUrl, "/Edit/?ObjectElementId=[ObjectElementId]");

            ElementName.ItemWidth = 150;

            ElementName.ItemIsCompiled = true;

            ElementName.AddAttribute(ItemAttribute.DataType, Ultra_Type.Popup);

            ElementName.AddAttribute(ItemAttribute.PopupTop, 0.9);
            ElementName.AddAttribute(ItemAttribute.PopupLeft, 0.7);

            // The nested ValueCopy item sits inside the name cell and copies the row's
            // [ElementName] value as text.
            AdvObjectItem CopyName = ElementName.Items.Add("CopyName", ComponentType.ValueCopy);

            CopyName.Title = new AdvObjectPart(User.Title(Titles.Copy));

            CopyName.Image = User.CreateIcon(RunOption, "/object/copy.png");

            CopyName.AddAttribute(ItemAttribute.Role, Ultra_Role.Text);

            CopyName.Value = new ActionResult("[ElementName]");

            AdvObjectItem ElementCategory = Grid.Items.Add("ElementCategory", ComponentType.Link);

            ElementCategory.Title = new AdvObjectPart("Category");

            ElementCategory.ItemWidth = 100;

            //Detail
            AdvObjectItem Detail = Grid.Items.Add("Detail", ComponentType.Html, HtmlButtonType.image);

            Detail.ItemWidth = 35;

            // Detail opens the item route, which the default branch of _ManageComponent sends to
            // ComponentItem.ElementItems along with the StudioType from the request; unlike Edit,
            // it sets no DataType.
            Detail.Action = User.CreateUrl(RunOption, BaseUrl, "/Item/?ObjectElementId=[ObjectElementId]");

            Detail.Title = new AdvObjectPart(User.Language.GetString("Detail"));

            Detail.Image = User.CreateIcon(RunOption, "/object/Detail.png");

            //Edit
            AdvObjectItem Edit = Grid.Items.Add("Edit", ComponentType.Html, HtmlButtonType.image);

            Edit.ItemWidth = 35;

            // Edit opens the same edit form as the name link, in a popup that uses the same 0.9
            // and 0.7 values.
            Edit.Action = User.CreateUrl(RunOption, BaseUrl, "/edit/?ObjectElementId=[ObjectElementId]");

            Edit.Title = new AdvObjectPart(User.Language.GetString("Edit"));

            Edit.Image = User.CreateIcon(RunOption, "/object/Edit.png");

            Edit.AddAttribute(ItemAttribute.DataType, Ultra_Type.Popup);

            Edit.AddAttribute(ItemAttribute.PopupTop, 0.9);
            Edit.AddAttribute(ItemAttribute.PopupLeft, 0.7);

            //Event
            AdvObjectItem Event = Grid.Items.Add("Event", ComponentType.Html, HtmlButtonType.image);

            Event.ItemWidth = 35;

            Event.Action = User.CreateUrl(RunOption, BaseUrl, "/Event/?ObjectElementId=[ObjectElementId]");

            Event.Title = new AdvObjectPart(User.Language.GetString("Event"));

            Event.Image = User.CreateIcon(RunOption, "/object/Event.png");

            Event.AddAttribute(ItemAttribute.DataType, Ultra_Type.Screen);

            //Delete
            AdvObjectItem Delete = Grid.Items.Add("Delete", ComponentType.Html, HtmlButtonType.image);

            Delete.ItemWidth = 35;

            // Delete first shows the confirmation form built by DeleteComponent in a popup; the
            // actual deletion happens only on the second, confirmed request.
            Delete.Action = User.CreateUrl(RunOption, BaseUrl, "/delete/?ObjectElementId=[ObjectElementId]");

            Delete.Title = new AdvObjectPart(User.Title(Titles.Delete));

            Delete.Image = User.CreateIcon(RunOption, "/object/Delete.png");

            Delete.AddAttribute(ItemAttribute.DataType, Ultra_Type.Popup);

            Delete.AddAttribute(ItemAttribute.PopupTop, 0.9);
            Delete.AddAttribute(ItemAttribute.PopupLeft, 0.7);

            //Export
            AdvObjectItem Export = Grid.Items.Add("Export", ComponentType.Html, HtmlButtonType.image);

            Export.ItemWidth = 35;

            // Export and Script open as screens and produce the JSON and the SQL insert text for
            // the row's component.
            Export.Action = User.CreateUrl(RunOption, BaseUrl, "/Export/?ObjectElementId=[ObjectElementId]");

            Export.Title = new AdvObjectPart(User.Language.GetString("Export"));

            Export.Image = User.CreateIcon(RunOption, "/object/Export.png");

            Export.AddAttribute(ItemAttribute.DataType, Ultra_Type.Screen);

            //Script
            AdvObjectItem Script = Grid.Items.Add("Script", ComponentType.Html, HtmlButtonType.image);

            Script.ItemWidth = 35;

            Script.Action = User.CreateUrl(RunOption, BaseUrl, "/Script/?ObjectElementId=[ObjectElementId]");

            Script.Title = new AdvObjectPart(User.Language.GetString("Script"));

            Script.Image = User.CreateIcon(RunOption, "/object/Script.png");

            Script.AddAttribute(ItemAttribute.DataType, Ultra_Type.Screen);

            // Compiles the column definitions together with the loaded Data and the request
            // parameters into the returned result.
            return ElementCompiler.Compile(User, RunOption, Grid, RunOption.DrawOption, BaseDetail.GetList());
        }
    }

    /// <summary>
    /// Data
    /// </summary>
    private static ActionResult Form(AdvUser User, RunOption RunOption, JsonList BaseDetail)
    {
        // Shared by Enter and EditComponent. Each field is filled only when its key exists in
        // BaseDetail, so a new record gets empty inputs except the ProgramId that Enter supplies,
        // while the edit path passes the whole stored row.
        using (AdvObjectItem Form = new AdvObjectItem("Form", ComponentType.Form))
        {
            Form.Items = new AdvObjectItems();

            Form.Action = new ActionResult(BaseUrl);

            Form.Class.Append(PlatformClass.Form);

            // The hidden ObjectElementId and ProgramId travel back with the post, so Save receives
            // them along with the visible fields.
            AdvObjectItem ObjectElementId = Form.Items.Add("ObjectElementId", ComponentType.Hidden);
            if (BaseDetail["ObjectElementId"] != null)
                ObjectElementId.Value = new ActionResult(BaseDetail["ObjectElementId"].ToString());

            AdvObjectItem ProgramId = Form.Items.Add("ProgramId", ComponentType.Hidden);
            if (BaseDetail["ProgramId"] != null)
                ProgramId.Value = new ActionResult(BaseDetail["ProgramId"].ToString());

            AdvObjectItem ElementName = Form.Items.Add("ElementName", ComponentType.Text);
            ElementName.Title = new AdvObjectPart(User.Title(Titles.Name));
            if (BaseDetail["ElementName"] != null)
                ElementName.Value = new ActionResult(BaseDetail["ElementName"].ToString());
            ElementName.ItemIsRequired = true;
            ElementName.Class.Append("sp-html");
            // ElementName is required and restricted to the English input type.
            ElementName.AddAttribute(ItemAttribute.InputType, "English");
            ElementName.AddAttribute(ItemAttribute.GridSize, 6);

            AdvObjectItem ElementCode = Form.Items.Add("ElementCode", ComponentType.Text);
            ElementCode.Title = new AdvObjectPart(User.Title(Titles.Library));
            if (BaseDetail["ElementCode"] != null)
                ElementCode.Value = new ActionResult(BaseDetail["ElementCode"].ToString());
            // ElementCode is required and not compiled, so its text is kept exactly as entered.
            // The nested "..." button calls /platform/guid/, and its OnClickId of ElementCode ties
            // the returned value to this field.
            ElementCode.ItemIsRequired = true;
            ElementCode.ItemIsCompiled = false;
            ElementCode.Items = new AdvObjectItems();
            ElementCode.AddAttribute(ItemAttribute.GridSize, 6);

            AdvObjectItem btnGuid = ElementCode.Items.Add("guid", ComponentType.Html, HtmlButtonType.image);
            btnGuid.Title = new AdvObjectPart("...");
            btnGuid.Action = new ActionResult("/platform/guid/");
            btnGuid.AddAttribute(ItemAttribute.DataType, Ultra_Type.Screen);
            btnGuid.AddAttribute(ItemAttribute.OnClickId, "ElementCode");

            // Category is a Number field, matching the integer ElementCategory column that Script
            // writes.
            AdvObjectItem ElementCategory = Form.Items.Add("ElementCategory", ComponentType.Number);
            ElementCategory.Title = new AdvObjectPart(User.Title(Titles.Category));
            if (BaseDetail["ElementCategory"] != null)
                ElementCategory.Value = new ActionResult(BaseDetail["ElementCategory"].ToString());
            ElementCategory.AddAttribute(ItemAttribute.GridSize, 6);

            AdvObjectItem ElementIcon = Form.Items.Add("ElementIcon", ComponentType.Icon);
            ElementIcon.Title = new AdvObjectPart(User.Title(Titles.Icon));
            if (BaseDetail["ElementIcon"] != null)
                ElementIcon.Value = new ActionResult(BaseDetail["ElementIcon"].ToString());
            ElementIcon.AddAttribute(ItemAttribute.GridSize, 6);

            AdvObjectItem ElementClass = Form.Items.Add("ElementClass", ComponentType.Icon);
            ElementClass.Title = new AdvObjectPart(User.Title(Titles.Class));
            if (BaseDetail["ElementClass"] != null)
                ElementClass.Value = new ActionResult(BaseDetail["ElementClass"].ToString());
            ElementClass.AddAttribute(ItemAttribute.GridSize, 6);

            //Header
            AdvObjectItem divHeader = Form.Items.AddByDivision("ElementHeader", ComponentType.Division, "sp-c-12");
            divHeader.Items = new AdvObjectItems();
            divHeader.Class.Append("sp-header");

            //Wizard
            AdvObjectItem Wizard = divHeader.Items.Add("Wizard", ComponentType.Link, HtmlLabelType.H3);
            Wizard.Title = new AdvObjectPart("Wizard");
            Wizard.Value = new ActionResult("Wizard");
            Wizard.AddAttribute(ItemAttribute.Role, Ultra_Role.Popup);
            Wizard.AddAttribute(ItemAttribute.OnClickId, "ElementWizard");
            Wizard.AddAttribute(ItemAttribute.GridSize, 4);
            Wizard.AddAttribute(ItemAttribute.TextAlign, "sp-center");

            AdvObjectItem divElementOnDraw = Form.Items.Add("divElementOnDraw", ComponentType.Division);
            divElementOnDraw.Items = new AdvObjectItems();

            AdvObjectItem ElementWizard = divElementOnDraw.Items.AddByDivision("ElementWizard", ComponentType.Division, "sp-c-2 sp-none");
            ElementWizard.Value = BaseStudio.ShowWizard(User, RunOption, BaseDetail);
            ElementWizard.ItemIsCompiled = false;

            //ElementOnDraw
            AdvObjectItem ElementOnDraw = divElementOnDraw.Items.AddByDivision("ElementOnDraw", ComponentType.TextArea, "sp-auto");
            ElementOnDraw.Title = new AdvObjectPart(User.Title(Titles.Draw));
            if (BaseDetail["ElementOnDraw"] != null)
                ElementOnDraw.Value = new ActionResult(BaseDetail["ElementOnDraw"].ToString());
            ElementOnDraw.ItemIsCompiled = false;

            //Save
            AdvObjectItem Buttons = Form.Items.Add("Buttons", ComponentType.Buttons);

            Buttons.Items = new AdvObjectItems();

            // Both submit buttons post to /save/ and differ only in Back=false or Back=true. Both
            // name divSaveObjects, the empty division added after the buttons, as their OnClickId.
            AdvObjectItem SaveObject = Buttons.Items.Add("Save", ComponentType.Html, HtmlButtonType.submit);

            SaveObject.Title = new AdvObjectPart(User.Title(Titles.Save));

            SaveObject.Action = new ActionResult("/save/?Back=false");

            SaveObject.Class.Append(PlatformClass.Green);

            SaveObject.Class.Append("sp-btn-save");

            SaveObject.AddAttribute(ItemAttribute.OnClickId, "divSaveObjects");

            SaveObject.AddAttribute(ItemAttribute.DataType, Ultra_Type.Screen);

            AdvObjectItem SaveBackObjects = Buttons.Items.Add("SaveBack", ComponentType.Html, HtmlButtonType.submit);

            SaveBackObjects.Title = new AdvObjectPart(User.Title(Titles.SaveBack));

            SaveBackObjects.Action = new ActionResult("/save/?Back=true");

            SaveBackObjects.Class.Append(PlatformClass.Green);

            SaveBackObjects.Class.Append("sp-btn-save");

            SaveBackObjects.AddAttribute(ItemAttribute.OnClickId, "divSaveObjects");

            SaveBackObjects.AddAttribute(ItemAttribute.DataType, Ultra_Type.Screen);

            AdvObjectItem divSaveObjects = Form.Items.Add("divSaveObjects", ComponentType.Division);

            // Compiled with the same detail list that filled the field values.
            return ElementCompiler.Compile(User, RunOption, Form, RunOption.DrawOption, BaseDetail);
        }
    }

    /// <summary>
    /// Enter Item
    /// </summary>
    private static ActionResult Enter(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        // Seeds a detail list with only the current ProgramId, so the form opens empty for a new
        // component tied to the user's program. The initial Success result is always replaced by
        // the form.
        ActionResult Result = new ActionResult(ResultType.Success);

        using (JsonList DetailList = new JsonObject())
        {
            DetailList.Add("ProgramId", User.Program(RunOption).ProgramId);
            Result = Form(User, RunOption, DetailList);
        }

        //Links
        using (AdvObjectItem Links = new AdvObjectItem("PageLinks", ComponentType.Links))
        {
            Links.Items = new AdvObjectItems();
            AdvObjectItem Back = Links.Items.Add("Back", ComponentType.Html, HtmlButtonType.image);

            // The Back link returns to BaseUrl, which the empty action turns into the list page.
            Back.Action = User.CreateUrl(RunOption, BaseUrl);
            Back.Title = new AdvObjectPart(User.Title(Titles.BackToApplications));
            Back.Image = User.CreateIcon(RunOption, "/object/back.png");

            return UltraPage.ShowPage(User, RunOption, BaseUrl, "Component", Result, "", "", "", Links, BaseDetail);
        }
    }

    /// <summary>
    /// Edit Object
    /// </summary>
    private static ActionResult EditComponent(AdvUser User, RunOption RunOption, Parameters BaseDetail, int ObjectElementId)
    {
        ActionResult Result = new ActionResult(ResultType.Success);

        // Loads the component by id. If no row can be read, a NotFound note replaces the form, but
        // the page frame and Back link are still built around it.
        using (AdvData Component = ObjectElementHandler.Load(User, RunOption, ObjectElementId))
        {
            if (Component.Read())
                Result = Form(User, RunOption, Component.RowToDetail());
            else
                Result = UltraPage.ShowNote(User, RunOption,
             ResultType.NotFound,
             Titles.SelectComponent,
             Messages.ComponentNotExists,
             new Enum[] { Suggestions.InvalidEntries }, "", "");
        }

        using (AdvObjectItem Links = new AdvObjectItem("PageLinks", ComponentType.Links))
        {
            Links.Items = new AdvObjectItems();
            AdvObjectItem Back = Links.Items.Add("Back", ComponentType.Html, HtmlButtonType.image);

            Back.Action = User.CreateUrl(RunOption, BaseUrl);
            Back.Title = new AdvObjectPart(User.Title(Titles.BackToApplications));
            Back.Image = User.CreateIcon(RunOption, "/object/back.png");

            return UltraPage.ShowPage(User, RunOption, BaseUrl, "Component", Result, "", "", "", Links, BaseDetail);
        }
    }

    /// <summary>
    /// Delete Object
    /// </summary>
    private static ActionResult DeleteComponent(AdvUser User, RunOption RunOption, Parameters BaseDetail, int ObjectElementId)
    {
        // Access is checked before anything else, so a user without Element access gets a logged
        // alert and never sees the confirmation form.
        if (!RunOption.CheckAccess(User, AccessRole.Element))
            return Application.ShowProlog(User, RunOption, LogType.Alert, ResultType.Failed, "DeleteObject", User.Title(Titles.DeletComponent), User.Message(Messages.AccessDenied));

        // Delete works in two steps. The first call, without Confirm, renders the form below. That
        // form's hidden Confirm=True and ObjectElementId fields send the second call into this
        // branch.
        if (BaseDetail["Confirm"] != null)
        {
            // Only a Confirm value that CheckBoolean accepts performs the delete; any other value
            // returns the NotDeleted message.
            if (Code.CheckBoolean(BaseDetail["Confirm"].ToString()))
            {
                SqlResult Result = ObjectElementHandler.DeleteComponent(User, RunOption, ObjectElementId);

                if (Result.ResultType == ResultType.Success)
                {
                    // When ReturnURL is present, the caller gets the bare text "1". Otherwise the
                    // empty Success result is followed by scripts that reload BaseUrl with the id
                    // and close the dialog with "-1".
                    if (BaseDetail["ReturnURL"] != null)
                        return new ActionResult("1");
                    else
                        return RenewNotice(User, RunOption, "")
                            .Append(JavaScript.ShowPage(BaseUrl + "/?ObjectElementId=" + ObjectElementId.ToString(), ""))
                            .Append(JavaScript.CloseDialog("-1"));
                }
                else
                    return JavaScript.ShowNotice(LogType.Error,
                            User.Message(Messages.Note),
                            User.Message(Code.Message(Result.ResultType)),
                            "");
            }
            else
                return new ActionResult(User.Message(Messages.NotDeleted));
        }
        else
        {
            //Form
            using (AdvObjectItem Page = new AdvObjectItem("Page", ComponentType.Division))
            {
                Page.Items = new AdvObjectItems();

                AdvObjectItem ConfirmForm = Page.Items.Add("From", ComponentType.Form);
                ConfirmForm.Items = new AdvObjectItems();
                ConfirmForm.Action = new ActionResult(BaseUrl);

                AdvObjectItem OpenId = ConfirmForm.Items.Add("ObjectElementId", ComponentType.Hidden);
                OpenId.Value = new ActionResult(ObjectElementId.ToString());

                AdvObjectItem Confirm = ConfirmForm.Items.Add("Confirm", ComponentType.Hidden);
                Confirm.Value = new ActionResult("True");

                // The button posts to /Delete/ and names the Message division below as its
                // OnClickId.
                AdvObjectItem Delete = ConfirmForm.Items.Add("Delete", ComponentType.Html, HtmlButtonType.submit);
                Delete.Title = new AdvObjectPart(User.Title(Titles.Delete));
                Delete.Action = new ActionResult("/Delete/");
                Delete.Class.Append(PlatformClass.Green);
                Delete.Class.Append(PlatformClass.Large);
                Delete.AddAttribute(ItemAttribute.DataType, Ultra_Type.Screen);
                Delete.AddAttribute(ItemAttribute.OnClickId, "Message");

                AdvObjectItem Message = ConfirmForm.Items.Add("Message", ComponentType.Division);

                // Compiled with an empty JsonObject because every value was set directly on the
                // items.
                return ElementCompiler.Compile(User, RunOption, Page, RunOption.DrawOption, new JsonObject());
            }
        }
    }

    /// <summary>
    /// Save Object
    /// </summary>
    private static ActionResult Save(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        // Builds the element from all posted fields, including the hidden ObjectElementId and
        // ProgramId placed there by Form.
        using (AdvObjectElement Item = new AdvObjectElement(BaseDetail.GetList()))
        {
            SqlResult Result = ObjectElementHandler.Save(User, RunOption, Item);

            // A positive ResultId counts as success. String concatenation turns any null part into
            // an empty string, and the scripts reload BaseUrl and close the dialog. On failure,
            // the same message is returned twice: once as plain text and once inside an error
            // notice.
            if (Result.ResultId > 0)
                return new ActionResult(User.Message(Messages.Saved) +
                    RenewNotice(User, RunOption, "")?.ToString() +
                    JavaScript.ShowPage(BaseUrl ?? "", "")?.ToString() +
                    JavaScript.CloseDialog("-1")?.ToString());
            else
                return new ActionResult(User.Message(Code.Message(Result.ResultType)) +
                    JavaScript.ShowNotice(LogType.Error,
                    User.Title(Titles.StudioStatus),
                    User.Message(Code.Message(Result.ResultType)), "")?.ToString());
        }
    }

    /// <summary>
    /// Order Object
    /// </summary>
    private static ActionResult Order(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        // Renumbers DetailOrder for every non-deleted ObjectElements row, with no program filter,
        // keeping the current order and breaking ties by id. For example, rows (order 5, id 7),
        // (5, 3) and (9, 2) are read as ids 3, 7, 2 and receive 0, 1, 2.
        using (SqlOption SQLOptions = new SqlOption(SqlSource.Temporary))
        {
            using (AdvData Items = Application.Query.ExecSQL(User, RunOption, SQLOptions,
                "Select ObjectElementId from ObjectElements where (deleted=0) order by DetailOrder,ObjectElementId"))
            {
                int Count = 0;

                while (Items.Read())
                {
                    // Issues one update per row read, limited to a single non-deleted row with
                    // that id. Count supplies the new position and then advances.
                    Application.Query.RunSQL(User, RunOption, SQLOptions, 
                        "Update top(1) ObjectElements set DetailOrder=" +
                        Count.ToString() + "where (ObjectElementId=" +
                        Items["ObjectElementId"].ToString() + ")and(Deleted=0)");
                    Count++;
                }
            }
        }
        // Returns the empty Success result followed by a script that reloads BaseUrl.
        return RenewNotice(User, RunOption, "Object ordered").Append(JavaScript.ShowPage(BaseUrl, ""));
    }

    /// <summary>
    /// Renew Notice
    /// </summary>
    private static ActionResult RenewNotice(AdvUser User, RunOption RunOption, string DetailRule)
    {
        // Always returns a new Success result, whatever the arguments; callers append their reload
        // and dialog scripts to it.
        return new ActionResult(ResultType.Success);
    }

    /// <summary>
    /// Export Component
    /// </summary>
    private static ActionResult Export(AdvUser User, RunOption RunOption, Parameters BaseDetail, int ObjectElementId)
    {
        // Opens the component with the true flag and converts it through SaveToJson. It then wraps
        // the result as the single object of a Components list, the same shape ExportAll produces
        // for many components.
        using (AdvObjectElement Component = ObjectElementHandler.Open(User, RunOption, ObjectElementId, true))
        {
            ActionMessage Message;

            Json Item = ObjectElementHandler.SaveToJson(User, RunOption, Component, out Message);
            // The finally block disposes the converted Json even when building the wrapper throws.
            try
            {
                Json Banana = new Json();

                JsonItem Components = Banana.Add("Components", "");

                Components.Type = DataType.List;
                Components.Items = new JsonArray();

                JsonItem Object = Components.Items.Add("", "");

                Object.Type = DataType.Object;
                Object.Items = Item.ToArray();

                if (Banana != null)
                    return BaseStudio.ShowJson(User, RunOption, Banana.ToString(), Titles.StudioImport, BaseUrl, BaseUrl, BaseDetail.GetList());
                else
                    return Application.ShowProlog(User, RunOption, LogType.Alert, ResultType.Failed, "ExportComponent", "Can not Find Object", "");
            }
            finally
            {
                if (Item != null) Item.Dispose();
            }
        }
    }

    /// <summary>
    /// Export Component
    /// </summary>
    private static ActionResult ExportAll(AdvUser User, RunOption RunOption, Parameters BaseDetail, int ProgramId)
    {
        // Uses the ProgramId chosen in _ManageComponent, so a ProgramId parameter can export a
        // program other than the caller's current one. Each element becomes one object in the
        // Components list, and a program with no elements gives an empty list. The output is shown
        // through ShowJson with the StudioImport title, as in Export.
        using (ObjectElements Components = ObjectElementHandler.Opens(User, RunOption, ProgramId, true))
        {

            Json Banana = new Json();

            JsonItem Component = Banana.Add("Components", "");

            Component.Type = DataType.List;
            Component.Items = new JsonArray();

            foreach (AdvObjectElement Item in Components)
            {
                JsonItem Object = Component.Items.Add("", "");

                Object.Type = DataType.Object;

                ActionMessage Message;

                Object.Items = ObjectElementHandler.SaveToJson(User, RunOption, Item, out Message).ToArray();

            }

            if (Banana != null)
                return BaseStudio.ShowJson(User, RunOption, Banana.ToString(), Titles.StudioImport, BaseUrl, BaseUrl, BaseDetail.GetList());
            else
                return Application.ShowProlog(User, RunOption, LogType.Alert, ResultType.Failed, "ExportComponent", "Can not Find Object", "");
        }
    }

    /// <summary>
    /// Script Object
    /// </summary>
    private static ActionResult Script(AdvUser User, RunOption RunOption, Parameters BaseDetail, int ObjectElementId)
    {
        // Builds SQL insert text. It writes one ProInsert for the ObjectElements row, with Deleted
        // false and ObjectElementId as the key column, then one insert per item from ScriptItem,
        // in the order of Component.Items.
        using (AdvObjectElement Component = ObjectElementHandler.Open(User, RunOption, ObjectElementId, true))
        {
            StringBuilder Scripts = new StringBuilder();

            //Component
            using (Parameters Columns = new Parameters())
            {
                Columns.Add("ProgramId", Component.ProgramId, FieldType.Integer);
                Columns.Add("ElementName", Component.ElementName);
                Columns.Add("ElementCode", Component.ElementCode);
                Columns.Add("ElementCategory", Component.ElementCategory, FieldType.Integer);
                Columns.Add("ElementIcon", Component.ElementIcon, FieldType.String);
                Columns.Add("ElementClass", Component.ElementClass, FieldType.String);
                Columns.Add("ElementOnDraw", Component.ElementOnDraw, FieldType.String);
                Columns.Add("Deleted", "false", FieldType.Boolean);

                Scripts.Append(DataBaseScript.ProInsert(User, RunOption, "ObjectElements", Columns, "ObjectElementId"));
            }

            //Items
            if (Component.Items != null && Component.Items.Count > 0)
            {
                // Only items held directly in Component.Items are scripted, because ScriptItem
                // does not walk nested Items.
                foreach (AdvObjectItem Item in Component.Items)
                {
                    Scripts.Append(ScriptItem(User, RunOption, Item));
                }
            }

            // The failure page appears only when nothing at all was appended.
            if (Scripts.Length > 0)
                return BaseStudio.ShowJson(User, RunOption, Scripts.ToString(), Titles.StudioImport, BaseUrl, BaseUrl, BaseDetail.GetList());
            else
                return Application.ShowProlog(User, RunOption, LogType.Alert, ResultType.Failed, "ExportComponent", "Can not Find Object", "");
        }
    }

    /// <summary>
    /// Script Object
    /// </summary>
    private static ActionResult ScriptItem(AdvUser User, RunOption RunOption, AdvObjectItem Item)
    {
        // Maps one item onto ObjectElementItems columns. Prefix forms most column names, such as
        // ItemCode and ItemWidth, while ObjectId, ParentId, FieldName, FieldType and Deleted are
        // written without it.
        string Prefix = "Item";

        using (Parameters Columns = new Parameters())
        {
            // An item with no ItemCode is given a new Guid here, and the item itself keeps that
            // code after the call returns.
            if (string.IsNullOrEmpty(Item.ItemCode))
                Item.ItemCode = Code.GetGuid(0, "");

            Columns.Add("ObjectId", Item.ObjectId, FieldType.Integer);
            Columns.Add("ParentId", Item.ParentId, FieldType.Integer);
            Columns.Add(Prefix + "Code", Item.ItemCode, FieldType.String);
            Columns.Add(Prefix + "Loading", (int)Item.ItemLoading, FieldType.Integer);
            Columns.Add(Prefix + "Location", (int)Item.ItemLocation, FieldType.Integer);
            // ItemName and FieldName are trimmed, so both must be non-null; ItemType comes from
            // ElementId rather than from a type field.
            Columns.Add(Prefix + "Name", Item.ItemName.Trim(), FieldType.String);
            Columns.Add(Prefix + "Type", Item.ElementId, FieldType.Integer);

            // Title, Footer, Value, Action, Note, Ultra, Class, Style, Image and the two events
            // get columns only when present. Hint, Option and Properties always get a column,
            // which is empty when the source is missing.
            if (Item.Title != null) Columns.Add(Prefix + "Title", Item.Title.Value, FieldType.String);
            if (Item.Footer != null) Columns.Add(Prefix + "footer", Item.Footer.Value, FieldType.String);

            Columns.Add("FieldName", Item.FieldName.Trim(), FieldType.String);
            Columns.Add("FieldType", Item.FieldType.ToString(), FieldType.String);

            Columns.Add(Prefix + "IsRequired", Item.ItemIsRequired, FieldType.Boolean);

            Columns.Add(Prefix + "Alignment", (int)Item.ItemAlignment, FieldType.Integer);

            Columns.Add(Prefix + "MinLength", Item.ItemMinLength, FieldType.Integer);
            Columns.Add(Prefix + "MaxLength", Item.ItemMaxLength, FieldType.Integer);
            Columns.Add(Prefix + "MinValue", Item.ItemMinValue, FieldType.String);
            Columns.Add(Prefix + "MaxValue", Item.ItemMaxValue, FieldType.String);
            Columns.Add(Prefix + "Width", Item.ItemWidth, FieldType.Decimal);
            Columns.Add(Prefix + "Height", Item.ItemHeight, FieldType.Decimal);
            Columns.Add(Prefix + "Confirm", (int)Item.ItemConfirm, FieldType.Integer);
            Columns.Add(Prefix + "Matter", Item.ItemMatter, FieldType.Integer);
            Columns.Add(Prefix + "Format", Item.ItemFormat, FieldType.String);
            Columns.Add(Prefix + "Rule", Item.ItemRule, FieldType.Integer);
            Columns.Add(Prefix + "Default", Item.ItemDefault, FieldType.String);

            Columns.Add(Prefix + "IsHidden", Item.ItemIsHidden, FieldType.Boolean);
            Columns.Add(Prefix + "IsReadOnly", Item.ItemIsReadOnly, FieldType.Boolean);
            Columns.Add(Prefix + "IsCompiled", Item.ItemIsCompiled, FieldType.Boolean);

            if (Item.Value != null)
            {
                Columns.Add(Prefix + "Value", Item.Value.ToString(), FieldType.String);
            }
            if (Item.Action != null)
            {
                Columns.Add(Prefix + "Action", Item.Action.ToString(), FieldType.String);
            }
            if (Item.Hint != null)
            {
                // Hint and Properties are stored as JSON text built by DictionaryCompiler, with
                // the double quote as the quote character.
                Columns.Add(Prefix + "Hint", DictionaryCompiler.SaveToJson(Item.Hint, '\"'), FieldType.String);
            }
            else
                Columns.Add(Prefix + "Hint", "", FieldType.String);

            if (Item.Note != null)
            {
                Columns.Add(Prefix + "Note", Item.Note.Value, FieldType.String);
            }

            Columns.Add(Prefix + "Order", Item.ItemOrder, FieldType.Integer);
            Columns.Add(Prefix + "TabIndex", Item.ItemTabIndex, FieldType.Integer);

            if (Item.Attributes != null)
            {
                StringBuilder Attributes = new StringBuilder();

                // Attributes are flattened into one ItemOption string: each entry's Name, then
                // ":=", then its ToString text, then ";". Two entries A and B with texts a and b
                // give "A:=a;B:=b;".
                foreach (JsonItem Items in Item.Attributes)
                    Attributes.Append(Items.Name + ":=" + Items.ToString() + ";");

                Columns.Add(Prefix + "Option", Attributes.ToString(), FieldType.String);
            }
            else
                Columns.Add(Prefix + "Option", "", FieldType.String);

            Columns.Add(Prefix + "Mode", (int)Item.ItemMode, FieldType.Integer);


            if (Item.Ultra != null)
            {
                Columns.Add(Prefix + "Ultra", Item.Ultra.ToString(), FieldType.String);
            }
            // The Draw event is stored in ItemOnShow and the Change event in ItemOnChange; items
            // without them get neither column.
            if (Item.CheckEvent(ObjectEvent.Draw))
            {
                Columns.Add(Prefix + "OnShow", Item.GetEvent(ObjectEvent.Draw).ToString(), FieldType.String);
            }

            if (Item.CheckEvent(ObjectEvent.Change))
            {
                Columns.Add(Prefix + "OnChange", Item.GetEvent(ObjectEvent.Change).ToString(), FieldType.String);
            }
            Columns.Add(Prefix + "PlaceHolder", Item.ItemPlaceHolder, FieldType.String);

            if (Item.Class != null)
            {
                Columns.Add(Prefix + "Class", Item.Class.ToString(), FieldType.String);
            }

            if (Item.Style != null)
            {
                Columns.Add(Prefix + "Style", Item.Style.ToString(), FieldType.String);
            }

            Columns.Add(Prefix + "Validate", Item.ItemValidate, FieldType.String);
            Columns.Add(Prefix + "Show", Item.ItemShow, FieldType.String);
            Columns.Add(Prefix + "ReadOnly", Item.ItemReadOnly, FieldType.String);
            Columns.Add(Prefix + "Visible", Item.ItemVisible, FieldType.String);
            Columns.Add(Prefix + "Exist", Item.ItemExist, FieldType.String);

            if (Item.Image != null)
            {
                Columns.Add(Prefix + "Image", Item.Image.ToString(), FieldType.String);
            }

            if (Item.Properties != null)
            {
                Columns.Add(Prefix + "Properties", DictionaryCompiler.SaveToJson(Item.Properties, '\"'), FieldType.String);
            }
            else
                Columns.Add(Prefix + "Properties", "", FieldType.String);

            Columns.Add("Deleted", false, FieldType.Boolean);

            // Produces the insert for ObjectElementItems with ObjectElementItemId named as its key
            // column.
            return DataBaseScript.ProInsert(User, RunOption, "ObjectElementItems", Columns, "ObjectElementItemId");
        }
    }

    #endregion
}
