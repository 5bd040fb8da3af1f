/*
 * Serves the program administration area under "/admin/program/". Initial registers the action and
 * the Interface setting page, and _ManageProgram reads the action word from the URL and routes it.
 * Words that need no particular program (landing page, list, insert, refresh, advance, save) are
 * handled first. Every other word first resolves a program id, looks that id up in
 * Application.Programs, and then goes to a local page or to another class's Draw. Pages are built
 * as AdvObjectItem trees, compiled by ElementCompiler and framed by UltraPage.ShowPage; Save and
 * Refresh also update the in-memory Application.Programs.
 */
using System;
using System.Collections.Generic;
using Microsoft.AspNetCore.Antiforgery;
using Microsoft.AspNetCore.Cors;
using Microsoft.AspNetCore.Mvc;
using System.Data.Common;
using System.Data;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Hosting;





using SmartPortal.Model;

/// <summary>
/// Static router class whose only shared state is the BaseUrl field at its end.
/// </summary>
internal static class ManageProgram
{
    /// <summary>
    /// Registers ManageProgram under its URL; its Draw routes the sub-pages.
    /// </summary>
    public static void Initial()
    {
        // Registered with view, edit, save and delete action types, login security and the admin
        // theme at BaseUrl. Individual pages still check RunOption.CheckAccess for their own role.
        ActionItem itm = Application.Add("platform.ManageProgram", "ManageProgram", _ManageProgram, new ActionType[] { ActionType.View, ActionType.Edit, ActionType.Save, ActionType.Delete }, SecurityType.Login, ThemesType.AdminThemes, BaseUrl, "/object/program.png");
        itm.ActTitle = new AdvObjectPart("language.ManageProgram");
        itm.SetHelp(HelpType.Text, "", BoardingType.None, "");
        itm.ActionCategory = ActionCategory.Platform;
        // Registers the Interface setting page at startup, alongside the action.
        InitialProgramSetting();
    }
    public static ActionResult _ManageProgram(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        // Only the Run and Develop application modes reach the router. In any other mode every
        // action, list and save included, gets the NotNormalMode note.
        if (Application.ApplicationMode != ApplicationMode.Run && Application.ApplicationMode != ApplicationMode.Develop)
        {
            return UltraPage.ShowNote(User, RunOption, ResultType.Error, Titles.ProgramProperty, Messages.NotNormalMode, new Enum[] { Suggestions.LanguageState }, "", "");
        }

        string actionUrl = Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl);
        // Assigned only in the default branch of the first switch. Every other case returns, which
        // lets the compiler treat it as set for the checks below.
        int programId;

        switch (actionUrl)
        {
            // These six words act on programs as a whole, so they run before any program id is
            // resolved or checked.
            case "": return Main(User, RunOption, BaseDetail);
            case "list": return List(User, RunOption, BaseDetail);
            case "insert": return Insert(User, RunOption, BaseDetail);
            case "refresh": return Refresh(User, RunOption, BaseDetail);
            case "advance": return ManageProgramAdvance.Draw(User, RunOption, BaseDetail);
            case "save": return Save(User, RunOption, BaseDetail);
            default:

                // Defaults to the program the user is currently working in, so a link without
                // ProgramId opens that program's page.
                programId = ((ProgramInfo)User.Program(RunOption)).ProgramId;
                // A ProgramId that is present but not an integer stops here with
                // NotFindInformation, for example ProgramId=abc. ProgramId=7 replaces the default
                // with 7, and an absent ProgramId keeps the default.
                if (BaseDetail["ProgramId"] != null && !Int32.TryParse(BaseDetail["ProgramId"].ToString(), out programId))
                {
                    return Application.ShowProlog(User, RunOption, LogType.Warning, ResultType.Information, Titles.Error, Messages.NotFindInformation, RunOption.SaveToJson(User, BaseDetail.GetList()));
                }
                break;
        }

        // Id -1 is turned away for users outside the admin group. Admin-group users go on to the
        // lookup below, which still rejects the id when no loaded program has it.
        if (programId == -1 && !User.IsAdminGroup)
        {
            return Application.ShowProlog(User, RunOption, LogType.Warning, ResultType.Information, Titles.Error, Messages.NotEnoughInformation, RunOption.SaveToJson(User, BaseDetail.GetList()));
        }

        // Looked up in the in-memory program table, so a program missing from it is reported as
        // not found even if its database row exists; Refresh reloads that table.
        ProgramInfo selectProgram = Application.Programs[programId];
        if (selectProgram == null)
        {
            return Application.ShowProlog(User, RunOption, LogType.Warning, ResultType.Information, Titles.Error, Messages.NotEnoughInformation, RunOption.SaveToJson(User, BaseDetail.GetList()));
        }

        // Second dispatch, reached only with a resolved program. A word that matches neither
        // switch, such as "foo", still resolves the program first and then returns NotFindMode.
        switch (actionUrl)
        {
            case "detail": return Detail(User, RunOption, BaseDetail, selectProgram);
            case "edit": return Edit(User, RunOption, BaseDetail, selectProgram);
            case "delete": return Delete(User, RunOption, BaseDetail, selectProgram);
            case "deleteforce": return DeleteForce(User, RunOption, BaseDetail, selectProgram);
            case "version": return Version(User, RunOption, BaseDetail, selectProgram);

            // The remaining pages live in their own classes and receive the resolved program;
            // ManageProgramDashboard.Draw takes the program before BaseDetail.
            case "objects": return ManageProgramObject.Objects(User, RunOption, BaseDetail, selectProgram);
            case "parameter": return ManageProgramParameter.Draw(User, RunOption, BaseDetail, selectProgram);
            case "dashboard": return ManageProgramDashboard.Draw(User, RunOption, selectProgram, BaseDetail);
            case "default": return ManageProgramDefault.Draw(User, RunOption, BaseDetail, selectProgram);
            case "menu": return ManageProgramMenu.Draw(User, RunOption, BaseDetail, selectProgram);
            case "menuclass": return ManageProgramMenuClass.Draw(User, RunOption, BaseDetail, selectProgram);
            case "content": return ManageProgramContent.Draw(User, RunOption, BaseDetail, selectProgram);
            case "access": return ManageProgramAccess.Draw(User, RunOption, BaseDetail, selectProgram);
            case "policy": return ManageProgramPolicy.Draw(User, RunOption, BaseDetail, selectProgram);
            case "setting": return ManageProgramSetting.Draw(User, RunOption, BaseDetail, selectProgram);
            case "document": return ManageProgramDocument.Draw(User, RunOption, BaseDetail, selectProgram);
            case "initial": return ManageProgramInitial.Draw(User, RunOption, BaseDetail, selectProgram);
            case "model": return ManageProgramModel.Draw(User, RunOption, BaseDetail, selectProgram);
            case "permission": return ManageProgramPermission.Draw(User, RunOption, BaseDetail, selectProgram);
            case "export": return ManageProgramExport.Draw(User, RunOption, BaseDetail, selectProgram);
            default: return new ActionResult(User.Message(Messages.NotFindMode));
        }
    }

    /// <summary>
    /// Landing page with three content boxes of option buttons: list and insert, default program
    /// and refresh, and advance. The boxes are compiled after the page header and framed with a
    /// Back link to the platform admin page.
    /// </summary>
    private static ActionResult Main(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        // The header result is the buffer that the compiled boxes are appended to before it is
        // handed to ShowPage.
        using (ActionResult result = UltraPage.PageHeader(User, RunOption, BaseDetail.GetList()))
        {
            using (AdvObjectItem objectItem = new AdvObjectItem("Page", ComponentType.FlatPage))
            {
                objectItem.Items = new AdvObjectItems();

                AdvObjectItem noteLayout = objectItem.Items.Add("NoteLayout", LayoutElementType.ContentBox);
                noteLayout.Items = new AdvObjectItems();

                AdvObjectItem optionTitle = noteLayout.Items.Add("Title", ComponentType.Label);
                optionTitle.Title = new AdvObjectPart(User.Title(Titles.ProgramOption));
                optionTitle.Value = new ActionResult(User.Title(Titles.ProgramLayout));

                AdvObjectItem noteButtons = noteLayout.Items.Add("Buttons", ComponentType.OptionButtons);
                noteButtons.Items = new AdvObjectItems();

                AdvObjectItem optionList = noteButtons.Items.Add("List", SystemElementType.OptionButton);
                optionList.Action = User.CreateUrl(RunOption, BaseUrl, "/List/");
                optionList.Title = new AdvObjectPart(User.Title(Titles.List));
                optionList.Image = User.CreateIcon(RunOption, "/object/List.png");

                AdvObjectItem optionInsert = noteButtons.Items.Add("Insert", SystemElementType.OptionButton);
                optionInsert.Action = User.CreateUrl(RunOption, BaseUrl, "/Insert/");
                optionInsert.Title = new AdvObjectPart(User.Title(Titles.Insert));
                optionInsert.Image = User.CreateIcon(RunOption, "/object/Insert.png");

                AdvObjectItem SettingLayout = objectItem.Items.Add("SettingLayout", LayoutElementType.ContentBox);
                SettingLayout.Items = new AdvObjectItems();

                optionTitle = SettingLayout.Items.Add("Title", ComponentType.Label);
                optionTitle.Title = new AdvObjectPart(User.Title(Titles.SettingTitle));
                optionTitle.Value = new ActionResult(User.Title(Titles.ProgramSetting));

                AdvObjectItem settingButtons = SettingLayout.Items.Add("Buttons", ComponentType.OptionButtons);
                settingButtons.Items = new AdvObjectItems();

                AdvObjectItem optionDefaultProgram = settingButtons.Items.Add("default", SystemElementType.OptionButton);
                // Passes ProgramId=0 explicitly, so the default page works on program 0 and not on
                // the user's current program.
                optionDefaultProgram.Action = User.CreateUrl(RunOption, BaseUrl, "/default/?ProgramId=0");
                optionDefaultProgram.Title = new AdvObjectPart(User.Title(Titles.DefaultProgram));
                optionDefaultProgram.Image = User.CreateIcon(RunOption, "/object/default.png");

                AdvObjectItem optionRefresh = settingButtons.Items.Add("Refresh", SystemElementType.OptionButton);
                // Leads to Refresh, which rereads the Programs table into Application.Programs.
                optionRefresh.Action = User.CreateUrl(RunOption, BaseUrl, "/refresh/");
                optionRefresh.Title = new AdvObjectPart(User.Title(Titles.Refresh));
                optionRefresh.Image = User.CreateIcon(RunOption, "/object/Refresh.png");

                AdvObjectItem advanceLayout = objectItem.Items.Add("AdvanceLayout", LayoutElementType.ContentBox);
                advanceLayout.Items = new AdvObjectItems();

                optionTitle = advanceLayout.Items.Add("Title", ComponentType.Label);
                optionTitle.Title = new AdvObjectPart(User.Title(Titles.AdvanceComponent));
                optionTitle.Value = new ActionResult("Advance Business");

                AdvObjectItem advButtons = advanceLayout.Items.Add("Buttons", ComponentType.OptionButtons);
                advButtons.Items = new AdvObjectItems();

                AdvObjectItem optionAdvance = advButtons.Items.Add("Advance", SystemElementType.OptionButton);
                optionAdvance.Action = User.CreateUrl(RunOption, BaseUrl, "/advance/");
                optionAdvance.Title = new AdvObjectPart(User.Title(Titles.Advance));
                optionAdvance.Image = User.CreateIcon(RunOption, "/object/Advance.png");

                result.Append(ElementCompiler.Compile(User, RunOption, objectItem, RunOption.DrawOption, null, BaseDetail.GetList()));

                using (AdvObjectItem pageLinks = new AdvObjectItem("PageLinks", ComponentType.PageLinks))
                {
                    pageLinks.Items = new AdvObjectItems();

                    AdvObjectItem linkBack = pageLinks.Items.Add("Back", ComponentType.Button, HtmlButtonType.Button);
                    linkBack.Action = User.CreateUrl(RunOption, "/admin/platform/");
                    linkBack.Title = new AdvObjectPart(User.Title(Titles.Back));
                    linkBack.Image = User.CreateIcon(RunOption, "/object/back.png");

                    return UltraPage.ShowPage(User, RunOption, BaseUrl, User.Title(Titles.SettingTitle), result, "Program", "", "", pageLinks, BaseDetail);
                }
            }
        }
    }

    /// <summary>
    /// Searchable card list of programs. Rows from ProgramHandler.Search are adjusted in place and
    /// bound to a section that repeats one card per row. A search form above the section posts back
    /// to the list action.
    /// </summary>
    private static ActionResult List(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        string searchText = "";
        // With no Text parameter, or an empty one, the search runs with the empty string.
        if (!BaseDetail.IsNullOrEmpty("Text"))
        {
            searchText = BaseDetail.Get("Text");
        }

        using (AdvData data = ProgramHandler.Search(User, RunOption, searchText))
        {
            // One pass over the rows rewrites two fields before they are bound. ProgramTitle
            // becomes its text in the user's language, and an icon that fails image validation
            // becomes the default program icon.
            while (data.Read())
            {
                if (data["ProgramTitle"] != null)
                {
                    data["ProgramTitle"] = User.Language.GetString(data["ProgramTitle"].ToString());
                }

                if (!ValidationCompiler.IsValidImage(User, RunOption, data["ProgramIcon"].ToString()))
                {
                    data["ProgramIcon"] = User.GetIcon(RunOption, "/object/Program.png");
                }
            }

            using (AdvObjectItem objectItem = new AdvObjectItem("Page", ComponentType.FlatPage))
            {
                objectItem.Items = new AdvObjectItems();
                if (User.Language.IsRightToLeft)
                {
                    objectItem.Class.Append("sp-r sp-rtl");
                }

                AdvObjectItem section = objectItem.Items.Add("Header", ComponentType.FlatPage, HtmlDivisionType.x12);
                section.Items = new AdvObjectItems();
                section.Class.Append("sp-header");

                AdvObjectItem header = section.Items.Add("HeaderForm", ComponentType.WebForm);
                header.Items = new AdvObjectItems();
                // The search form posts to BaseUrl, and both the text box and the button name the
                // "/list/" action, so a search returns to this page with Text set.
                header.Action = User.CreateUrl(RunOption, BaseUrl);
                header.Class.Append(PlatformClass.Form);

                AdvObjectItem searchBox = header.Items.Add("Text", ComponentType.TextBox);
                searchBox.Title = new AdvObjectPart(User.Title(Titles.SearchBox));
                searchBox.Action = new ActionResult("/list/");
                // Text box and button take 8 and 4 grid cells, 12 in all, so they share one row of
                // the x12 header.
                searchBox.AddAttribute(ItemAttribute.GridClientCell, 8);

                AdvObjectItem searchButton = header.Items.Add("Search", ComponentType.Button, HtmlButtonType.Submit);
                searchButton.Title = new AdvObjectPart(User.Title(Titles.Search));
                searchButton.Action = new ActionResult("/list/");
                searchButton.Class.Append(PlatformClass.Default);
                searchButton.Class.Append(PlatformClass.AligntMiddle);
                searchButton.AddAttribute(ItemAttribute.GridClientCell, 4);

                AdvObjectItem contentSection = objectItem.Items.Add("Section", ComponentType.Section);
                contentSection.Items = new AdvObjectItems();
                // The rows rewritten above are bound here; the card and its icons and links use
                // [Field] placeholders filled from each row.
                contentSection.Data = data;
                contentSection.Class.Append("sp-r");

                #region item section

                // Card template sized by the sp-c-3 class; its image and URL come from the current
                // row's ProgramIcon and ProgramId.
                AdvObjectItem article = contentSection.Items.AddByDivision("Card", ComponentType.ShowCard, "sp-c-3");
                article.Items = new AdvObjectItems();
                article.Image = new AdvObjectImage("[ProgramIcon]");
                article.AddAttribute(ItemAttribute.Url, UltraUrl.Combine(BaseUrl, "/detail/?ProgramId=[ProgramId]"));

                article.Title.Items = new AdvObjectItems();

                ObjectItem visible = article.Title.Items.Add("Visible", ComponentType.Section);
                visible.AddAttribute(ItemAttribute.HtmlTag, HtmlSectionType.x3.ToString());
                // The section's action is the row's ProgramVisible flag; it holds the eye icon as
                // its item and the eye-slash icon in its footer.
                visible.Action = new ActionResult("[bool(ProgramVisible)]");

                ObjectItem visibleIcon = visible.AddItem("VisibleIcon", ComponentType.Icon);
                visibleIcon.AddAttribute(ItemAttribute.HtmlTag, HtmlIconType.x1.ToString());
                visibleIcon.Class.Append("fa fa-eye");

                visible.Footer.Items = new AdvObjectItems();
                ObjectItem hiddenIcon = visible.Footer.Items.Add("HiddenIcon", ComponentType.Icon);
                hiddenIcon.AddAttribute(ItemAttribute.HtmlTag, HtmlIconType.x1.ToString());
                hiddenIcon.Class.Append("fa fa-eye-slash");

                ObjectItem active = article.Title.Items.Add("Active", ComponentType.Section, HtmlSectionType.x3);
                // Same structure for ProgramActive with the lightbulb icons. Here the tag is given
                // through the Add overload instead of an HtmlTag attribute.
                active.Action = new ActionResult("[bool(ProgramActive)]");

                ObjectItem activeIcon = active.AddItem("ActiveIcon", ComponentType.Icon);
                activeIcon.AddAttribute(ItemAttribute.HtmlTag, HtmlIconType.x1.ToString());
                activeIcon.Class.Append("fa fa-lightbulb");


                active.Footer.Items = new AdvObjectItems();
                ObjectItem inActiveIcon = active.Footer.Items.Add("InActiveIcon", ComponentType.Icon);
                inActiveIcon.AddAttribute(ItemAttribute.HtmlTag, HtmlIconType.x1.ToString());
                inActiveIcon.Class.Append("fa fa-lightbulb-slash");

                article.Footer.Items = new AdvObjectItems();

                ObjectItem header1 = article.Footer.Items.Add("Header", ComponentType.Label);
                header1.Title = new AdvObjectPart("[ProgramTitle]");
                // Shows the id and the translated title, for example "3:Sales" for program 3 whose
                // title reads Sales in the user's language.
                header1.Value = new ActionResult("[ProgramId]:[ProgramTitle]");
                header1.Action = User.CreateUrl(RunOption, BaseUrl, "/detail/?ProgramId=[ProgramId]");

                // Icon menu on each card with detail, edit, access and policy links. Each link
                // carries the row's ProgramId, so the router resolves that program.
                AdvObjectItem menu = article.Items.Add("Menu", ComponentType.Menu, HtmlMenuType.Style6);
                menu.Items = new AdvObjectItems();

                AdvObjectItem submenuDetail = menu.Items.Add("detail", ComponentType.Icon);
                submenuDetail.Action = User.CreateUrl(RunOption, BaseUrl, "/detail/?ProgramId=[ProgramId]");
                submenuDetail.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/detail.png"));
                submenuDetail.Title = new AdvObjectPart(User.Title(Titles.Detail));
                submenuDetail.AddAttribute(ItemAttribute.Class, "sp-link-icon");
                submenuDetail.AddAttribute(ItemAttribute.HtmlTag, HtmlIconType.x0.ToString());

                AdvObjectItem submenuEdit = menu.Items.Add("Edit", ComponentType.Icon);
                submenuEdit.Action = User.CreateUrl(RunOption, BaseUrl, "/Edit/?ProgramId=[ProgramId]");
                submenuEdit.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/Edit.png"));
                submenuEdit.Title = new AdvObjectPart(User.Title(Titles.Edit));
                submenuEdit.AddAttribute(ItemAttribute.Class, "sp-link-icon");
                submenuEdit.AddAttribute(ItemAttribute.HtmlTag, HtmlIconType.x0.ToString());

                AdvObjectItem submenuAccess = menu.Items.Add("Access", ComponentType.Icon);
                submenuAccess.Action = User.CreateUrl(RunOption, BaseUrl, "/Access/?ProgramId=[ProgramId]");
                submenuAccess.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/Access.png"));
                submenuAccess.Title = new AdvObjectPart(User.Title(Titles.AccessPermission));
                submenuAccess.AddAttribute(ItemAttribute.Class, "sp-link-icon");
                submenuAccess.AddAttribute(ItemAttribute.HtmlTag, HtmlIconType.x0.ToString());

                AdvObjectItem submenuPolicy = menu.Items.Add("Policy", ComponentType.Icon);
                submenuPolicy.Action = User.CreateUrl(RunOption, BaseUrl, "/Policy/?ProgramId=[ProgramId]");
                submenuPolicy.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/Policy.png"));
                submenuPolicy.Title = new AdvObjectPart(User.Title(Titles.AccessPolicy));
                submenuPolicy.AddAttribute(ItemAttribute.Class, "sp-link-icon");
                submenuPolicy.AddAttribute(ItemAttribute.HtmlTag, HtmlIconType.x0.ToString());

                #endregion

                using (AdvObjectItem pageLinks = new AdvObjectItem("PageLinks", ComponentType.PageLinks))
                {
                    pageLinks.Items = new AdvObjectItems();

                    AdvObjectItem linkBack = pageLinks.Items.Add("Back", ComponentType.Button, HtmlButtonType.Button);
                    // Back returns to the landing page at BaseUrl.
                    linkBack.Action = User.CreateUrl(RunOption, BaseUrl);
                    linkBack.Title = new AdvObjectPart(User.Title(Titles.Back));
                    linkBack.Image = User.CreateIcon(RunOption, "/object/back.png");
                    return UltraPage.ShowPage(User, RunOption, BaseUrl, User.Title(Titles.SettingTitle), ElementCompiler.Compile(User, RunOption, objectItem, RunOption.DrawOption, null, BaseDetail.GetList()), "Program", "", "", pageLinks, BaseDetail);
                }
            }
        }
    }

    /// <summary>
    /// Handles the form posted by ProgramForm. It validates the required fields, writes the program
    /// through ProgramHandler.Save, updates the in-memory tables and redirects to the list.
    /// </summary>
    private static ActionResult Save(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        ActionMessage actionMessage;

        // The first check covers only the name and the id. Its note is appended to the
        // NotEnoughInformation message so the user sees what is missing.
        if (!Application.CheckParam(BaseDetail.GetList(), new string[] {
            "ProgramName", "ProgramId"
        }, out actionMessage))
        {
            return JavaScript.ShowNotice(LogType.Warning, User.Title(Titles.Warning), User.Message(Messages.NotEnoughInformation) + actionMessage.Note.ToString(), "");
        }

        // Full field list. A post that passes the first check can still stop here, for example
        // when ProgramOrder or ProgramSchema is absent.
        if (!Application.CheckParam(BaseDetail.GetList(), new string[] {
            "ProgramId", "ProgramName", "ProgramCode", "ProgramTitle", "ProgramActive", "ProgramVisible", "ProgramOrder", "ProgramSchema"
        }, out actionMessage))
        {
            return JavaScript.ShowNotice(LogType.Warning, User.Title(Titles.Warning), User.Message(Messages.NotEnoughInformation) + actionMessage.Note.ToString(), "");
        }

        // Built from the posted fields, so the ProgramId 0 from a new form reaches Save as an
        // insert.
        ProgramInfo setInformation = new ProgramInfo(BaseDetail.GetList());
        SqlResult result = ProgramHandler.Save(User, RunOption, setInformation);

        if (result.ResultType == ResultType.Successful)
        {
            // Zero or a negative id marks a new program.
            if (setInformation.ProgramId <= 0)
            {
                // The new row's id, so the program is found by it (its detail and configuration pages).
                setInformation.ProgramId = Convert.ToInt32(result.ResultId);
                Application.Programs.Add(setInformation);
            }
            else
            {
                // The cached copy of an existing program is updated in place when present; a
                // missing copy is not added here.
                ProgramInfo setProgramInfo = Application.Programs[setInformation.ProgramId];
                if (setProgramInfo != null)
                {
                    setProgramInfo.Update(setInformation);
                }

                // Runs for every update, whether or not the cached copy was found.
                Application.Businesses.UpdateProgram(setInformation);
            }

            // On success a notice is shown, and then the browser moves to the program list.
            return JavaScript.ShowNotice(User, LogType.Successful, Titles.Save, Messages.SaveSuccessful, "", "").Append(JavaScript.ShowPage(User.GetUrl(RunOption, BaseUrl, "/List/"), ""));
        }

        // On failure the SqlResult itself is handed to the error notice.
        return JavaScript.ShowNotice(User, RunOption, LogType.Error, Titles.Failed, result);
    }

    /// <summary>
    /// Builds the program form shared by Edit and Insert. Each field is named after the column Save
    /// expects and takes its starting value from BaseDetail. BaseDetail holds the database row when
    /// editing and the request parameters when inserting.
    /// </summary>
    private static ActionResult ProgramForm(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        using (AdvObjectItem regionProgram = new AdvObjectItem("Form", ComponentType.WebForm))
        {
            regionProgram.Items = new AdvObjectItems();
            regionProgram.Action = User.CreateUrl(RunOption, BaseUrl);
            regionProgram.Class.Append(PlatformClass.Form);

            AdvObjectItem programId = regionProgram.Items.Add("ProgramId", ComponentType.FormHidden);
            programId.FieldType = FieldType.Integer;
            if (BaseDetail["ProgramId"] != null)
            {
                programId.Value = new ActionResult(BaseDetail["ProgramId"].ToString());
            }
            else
            {
                // A new program posts id 0, which Save requires and takes as an insert.
                programId.Value = new ActionResult("0");
            }

            // Left and right divisions take 10 and 2 grid cells. Inside the left division most
            // fields take 6, so they pair up two per row.
            AdvObjectItem left = regionProgram.Items.Add("Left", ComponentType.Division);
            left.Items = new AdvObjectItems();
            left.AddAttribute(ItemAttribute.GridClientCell, "10");

            AdvObjectItem active = left.Items.Add("ProgramActive", ComponentType.OptionSwitch);
            active.Title = new AdvObjectPart(User.Title(Titles.Active));
            if (BaseDetail["ProgramActive"] != null)
            {
                active.Value = new ActionResult(BaseDetail["ProgramActive"].ToString());
            }
            active.AddAttribute(ItemAttribute.GridClientCell, "6");

            AdvObjectItem visible = left.Items.Add("ProgramVisible", ComponentType.OptionSwitch);
            visible.Title = new AdvObjectPart(User.Title(Titles.Visible));
            if (BaseDetail["ProgramVisible"] != null)
            {
                visible.Value = new ActionResult(BaseDetail["ProgramVisible"].ToString());
            }
            visible.AddAttribute(ItemAttribute.GridClientCell, "6");

            AdvObjectItem smartCode = left.Items.Add("ProgramCode", ComponentType.FormInput);
            smartCode.Title = new AdvObjectPart(User.Title(Titles.SmartCode));
            // Required and at most 64 characters long. A new program starts with a value generated
            // by Code.GetGuid.
            smartCode.ItemIsRequired = true;
            smartCode.ItemMaxLength = 64;
            smartCode.Class.Append("sp-html");

            if (BaseDetail["ProgramCode"] != null)
            {
                smartCode.Value = new ActionResult(BaseDetail["ProgramCode"].ToString());
            }
            else
            {
                smartCode.Value = new ActionResult(Code.GetGuid(0, ""));
            }
            smartCode.AddAttribute(ItemAttribute.GridClientCell, "6");

            smartCode.Items = new AdvObjectItems();

            // The "..." button opens /platform/guid/ in a dialog whose result targets the
            // ProgramCode field.
            AdvObjectItem buttonGuid = smartCode.Items.Add("guid", ComponentType.Button, HtmlButtonType.Button);
            buttonGuid.Title = new AdvObjectPart("...");
            buttonGuid.Action = new ActionResult("/platform/guid/");
            buttonGuid.AddAttribute(ItemAttribute.InterfaceType, Ultra_Type.Dialog);
            buttonGuid.AddAttribute(ItemAttribute.Target, "ProgramCode");

            AdvObjectItem url = left.Items.Add("ProgramUrl", ComponentType.FormInput);
            url.Title = new AdvObjectPart(User.Title(Titles.URL));
            if (BaseDetail["ProgramUrl"] != null)
            {
                url.Value = new ActionResult(BaseDetail["ProgramUrl"].ToString());
            }
            url.Class.Append("sp-html");
            url.AddAttribute(ItemAttribute.GridClientCell, "6");

            AdvObjectItem englishTitle = left.Items.Add("ProgramName", ComponentType.FormInput);
            englishTitle.Title = new AdvObjectPart(User.Title(Titles.EnglishName));
            englishTitle.ItemMaxLength = 50;
            englishTitle.Class.Append("sp-html");
            if (BaseDetail["ProgramName"] != null)
            {
                englishTitle.Value = new ActionResult(BaseDetail["ProgramName"].ToString());
            }
            englishTitle.Note = new AdvObjectPart("English name");
            englishTitle.AddAttribute(ItemAttribute.GridClientCell, "6");

            AdvObjectItem multilanguageTitle = left.Items.Add("ProgramTitle", ComponentType.FormInput);
            // The label text goes through Language.GetString after the title lookup.
            multilanguageTitle.Title = new AdvObjectPart(User.Language.GetString(User.Title(Titles.MultilanguageTitle)));
            multilanguageTitle.ItemMaxLength = 50;
            if (BaseDetail["ProgramTitle"] != null)
            {
                multilanguageTitle.Value = new ActionResult(BaseDetail["ProgramTitle"].ToString());
            }
            multilanguageTitle.AddAttribute(ItemAttribute.GridClientCell, "6");

            AdvObjectItem fileSystem = left.Items.Add("ProgramFile", ComponentType.FormSelect);
            fileSystem.Title = new AdvObjectPart(User.Title(Titles.FileSystem));
            if (BaseDetail["ProgramFile"] != null)
            {
                fileSystem.Value = new ActionResult(BaseDetail["ProgramFile"].ToString());
            }

            // Options come from the FileSystemType enumeration.
            fileSystem.Data = UltraData.Create(User, RunOption, typeof(FileSystemType));
            fileSystem.AddAttribute(ItemAttribute.GridClientCell, "6");

            AdvObjectItem schemaInfo = left.Items.Add("ProgramSchema", ComponentType.FormSelect);
            schemaInfo.Title = new AdvObjectPart(User.Title(Titles.SchemaName));
            if (BaseDetail["ProgramSchema"] != null)
            {
                schemaInfo.Value = new ActionResult(BaseDetail["ProgramSchema"].ToString());
            }
            // Options come from the theme schemas. Each option stores its Title as the value and
            // shows its Name as the text.
            schemaInfo.Data = ThemesCompiler.Schema(User, RunOption);

            schemaInfo.AddAttribute(ItemAttribute.DataValueField, "Title");
            schemaInfo.AddAttribute(ItemAttribute.DataTextField, "Name");
            schemaInfo.AddAttribute(ItemAttribute.GridClientCell, "6");

            AdvObjectItem progrmaVersion = left.Items.Add("ProgramVersion", ComponentType.FormInput);
            progrmaVersion.Title = new AdvObjectPart(User.Title(Titles.Version));
            if (BaseDetail["ProgramVersion"] != null)
            {
                progrmaVersion.Value = new ActionResult(BaseDetail["ProgramVersion"].ToString());
            }
            progrmaVersion.Class.Append("sp-html");
            progrmaVersion.AddAttribute(ItemAttribute.GridClientCell, "6");

            AdvObjectItem progrmaEdition = left.Items.Add("ProgramEdition", ComponentType.FormInput);
            progrmaEdition.Title = new AdvObjectPart(User.Title(Titles.Edition));
            if (BaseDetail["ProgramEdition"] != null)
            {
                progrmaEdition.Value = new ActionResult(BaseDetail["ProgramEdition"].ToString());
            }
            progrmaEdition.Class.Append("sp-html");
            progrmaEdition.AddAttribute(ItemAttribute.GridClientCell, "6");

            AdvObjectItem order = left.Items.Add("ProgramOrder", ComponentType.FormInput);
            order.FieldType = FieldType.Integer;
            order.Title = new AdvObjectPart(User.Title(Titles.Order));
            if (BaseDetail["ProgramOrder"] != null)
            {
                order.Value = new ActionResult(BaseDetail["ProgramOrder"].ToString());
            }
            else
            {
                // With no order given, the field starts from the value ProgramHandler.GetMaxOrder
                // returns.
                order.Value = new ActionResult(ProgramHandler.GetMaxOrder(User, RunOption).ToString());
            }
            order.AddAttribute(ItemAttribute.GridClientCell, "6");

            AdvObjectItem right = regionProgram.Items.Add("Right", ComponentType.Division);
            right.Items = new AdvObjectItems();
            right.AddAttribute(ItemAttribute.GridClientCell, "2");

            AdvObjectItem iconChart = right.Items.Add("ProgramIcon", ComponentType.FormIcon);
            iconChart.Title = new AdvObjectPart(User.Title(Titles.Icon));
            iconChart.ItemMaxLength = 150;
            if (BaseDetail["ProgramIcon"] != null)
            {
                iconChart.Value = new ActionResult(BaseDetail["ProgramIcon"].ToString());
            }
            iconChart.AddAttribute(ItemAttribute.HtmlTag, HtmlImageType.Icon.ToString());

            AdvObjectItem buttonSave = regionProgram.Items.Add("Save", ComponentType.Button, HtmlButtonType.Submit);

            // Posts to the "/save/" action under the form's BaseUrl, which the router sends to
            // Save. The response is shown through a dialog in the divMessage element added below.
            buttonSave.Action = new ActionResult("/save/");
            buttonSave.Title = new AdvObjectPart(User.Title(Titles.SaveChanges));
            buttonSave.Class.Append(PlatformClass.Default);
            buttonSave.Class.Append(PlatformClass.Right);
            buttonSave.AddAttribute(ItemAttribute.InterfaceType, Ultra_Type.Dialog);
            buttonSave.AddAttribute(ItemAttribute.Target, "divMessage");

            // Empty element that receives the Save response.
            AdvObjectItem divMessage = regionProgram.Items.Add("divMessage", ComponentType.FlatPage);

            return ElementCompiler.Compile(User, RunOption, regionProgram, RunOption.DrawOption, BaseDetail.GetList());
        }
    }

    /// <summary>
    /// Requires Edit access and reloads the program's row from the database instead of using the
    /// cached ProgramInfo. It then shows the form filled from that row.
    /// </summary>
    private static ActionResult Edit(AdvUser User, RunOption RunOption, Parameters BaseDetail, ProgramInfo SelectProgram)
    {
        if (!RunOption.CheckAccess(User, AccessRole.Edit))
        {
            return UltraPage.ShowNote(User, RunOption, ResultType.Error, User.Title(Titles.ProgramProperty), User.Message(Messages.NotEditPermission), "", "", "");
        }
        using (AdvData information = ProgramHandler.GetProgram(User, RunOption, SelectProgram.ProgramId))
        {
            // When no row exists for the id, the page logs and shows NotFindInformation instead of
            // an empty form.
            if (!information.Read())
            {
                return Application.ShowProlog(User, RunOption, LogType.Warning, ResultType.Information, "EditProgram", "Error", User.Message(Messages.NotFindInformation));
            }
            using (AdvObjectItem pageLinks = new AdvObjectItem("PageLinks", ComponentType.PageLinks))
            {
                pageLinks.Items = new AdvObjectItems();

                AdvObjectItem linkBack = pageLinks.Items.Add("Back", ComponentType.Button, HtmlButtonType.Button);
                // Links from the detail page add _Source=Detail, compared here without case, so
                // Back returns to that program's detail page; otherwise Back goes to the list.
                if (string.Equals(BaseDetail.Get("_Source"), "detail", StringComparison.OrdinalIgnoreCase))
                {
                    linkBack.Action = User.CreateUrl(RunOption, BaseUrl, "/detail/?ProgramId=" + SelectProgram.ProgramId);
                }
                else
                {
                    linkBack.Action = User.CreateUrl(RunOption, BaseUrl, "/List/");
                }

                linkBack.Title = new AdvObjectPart(User.Title(Titles.Back));
                linkBack.Image = User.CreateIcon(RunOption, "/object/back.png");

                // RowToDetail turns the row into the form's parameters, so the hidden ProgramId
                // carries the real id and Save updates instead of inserting.
                return UltraPage.ShowPage(User, RunOption, UltraUrl.Combine(BaseUrl, "/edit/"), User.Title(Titles.Edit) + " " + User.Language.GetString(SelectProgram.ProgramTitle), ProgramForm(User, RunOption, new Parameters(information.RowToDetail())), "Program", "", "", pageLinks, BaseDetail);
            }
        }
    }

    /// <summary>
    /// Requires Insert access. The request's own parameters seed the form, so a ProgramId on the
    /// request is carried into the hidden field instead of 0.
    /// </summary>
    private static ActionResult Insert(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        if (!RunOption.CheckAccess(User, AccessRole.Insert))
        {
            return UltraPage.ShowNote(User, RunOption, ResultType.Error, User.Title(Titles.ProgramProperty), User.Message(Messages.NotInsertPermission), "", "", "");
        }
        using (AdvObjectItem pageLinks = new AdvObjectItem("PageLinks", ComponentType.PageLinks))
        {
            pageLinks.Items = new AdvObjectItems();

            AdvObjectItem linkBack = pageLinks.Items.Add("Back", ComponentType.Button, HtmlButtonType.Button);
            linkBack.Action = User.CreateUrl(RunOption, BaseUrl);
            linkBack.Title = new AdvObjectPart(User.Title(Titles.Back));
            linkBack.Image = User.CreateIcon(RunOption, "/object/back.png");

            return UltraPage.ShowPage(User, RunOption, UltraUrl.Combine(BaseUrl, "/insert/"), User.Title(Titles.Insert), ProgramForm(User, RunOption, BaseDetail), "program", "", "", pageLinks, BaseDetail);
        }
    }

    /// <summary>
    /// Read-only summary of the program with a Delete button that posts back to DeleteUrl with
    /// Confirm=True. Delete and DeleteForce share it, so each confirmation returns to its own
    /// action.
    /// </summary>
    private static ActionResult DeleteForm(AdvUser User, RunOption RunOption, Parameters BaseDetail, ProgramInfo SelectProgram, string DeleteUrl)
    {
        using (AdvData informationModel = ProgramHandler.GetProgram(User, RunOption, SelectProgram.ProgramId))
        {
            // When no row exists for the id, the form ends with NotFindInformation.
            if (informationModel.Empty())
            {
                return Application.ShowProlog(User, RunOption, LogType.Warning, ResultType.Information, "DeleteProgram", "Error", User.Message(Messages.NotFindInformation));
            }
            using (AdvObjectItem informationForm = new AdvObjectItem("Page", ComponentType.ModelForm))
            {
                informationForm.Items = new AdvObjectItems();
                informationForm.Class.Append("sp-p-flat");

                AdvObjectItem visible = informationForm.Items.Add("Visible", ComponentType.OptionSwitch);
                visible.FieldName = "ProgramVisible";
                visible.Title = new AdvObjectPart(User.Title(Titles.Visible));
                if (informationModel["ProgramVisible"] != null)
                    visible.Value = new ActionResult(informationModel["ProgramVisible"].ToString());

                AdvObjectItem active = informationForm.Items.Add("Active", ComponentType.OptionSwitch);
                active.FieldName = "ProgramActive";
                active.Title = new AdvObjectPart(User.Title(Titles.Active));
                if (informationModel["ProgramActive"] != null)
                    active.Value = new ActionResult(informationModel["ProgramActive"].ToString());

                AdvObjectItem smartCode = informationForm.Items.Add("SmartCode", ComponentType.Label);
                smartCode.FieldName = "ProgramCode";
                smartCode.Title = new AdvObjectPart(User.Title(Titles.SmartCode));
                if (informationModel["ProgramCode"] != null)
                    smartCode.Value = new ActionResult(informationModel["ProgramCode"].ToString());

                AdvObjectItem order = informationForm.Items.Add("Order", ComponentType.Label);
                order.FieldName = "ProgramOrder";
                order.Title = new AdvObjectPart(User.Title(Titles.Order));
                if (informationModel["ProgramOrder"] != null)
                    order.Value = new ActionResult(informationModel["ProgramOrder"].ToString());

                AdvObjectItem name = informationForm.Items.Add("Name", ComponentType.Label);
                name.FieldName = "ProgramName";
                name.Title = new AdvObjectPart(User.Title(Titles.Name));
                if (informationModel["ProgramName"] != null)
                    name.Value = new ActionResult(informationModel["ProgramName"].ToString());

                AdvObjectItem title = informationForm.Items.Add("Title", ComponentType.Label);
                title.FieldName = "ProgramTitle";
                title.Title = new AdvObjectPart(User.Title(Titles.Title));
                if (informationModel["ProgramTitle"] != null)
                    title.Value = new ActionResult(informationModel["ProgramTitle"].ToString());

                AdvObjectItem iconFile = informationForm.Items.Add("Icon", ComponentType.Picture);
                iconFile.FieldName = "ProgramIcon";
                iconFile.Title = new AdvObjectPart(User.Title(Titles.Icon));
                iconFile.Class.Append("sp-logo-large");
                if (informationModel["ProgramIcon"] != null)
                    iconFile.Value = new ActionResult(informationModel["ProgramIcon"].ToString());

                AdvObjectItem fileSystem = informationForm.Items.Add("FileSystem", ComponentType.Label);
                fileSystem.FieldName = "ProgramFile";
                fileSystem.Title = new AdvObjectPart(User.Title(Titles.FileSystem));
                fileSystem.Class.Append("sp-logo-large");
                if (informationModel["ProgramFile"] != null)
                    fileSystem.Value = new ActionResult(informationModel["ProgramFile"].ToString());

                AdvObjectItem schemaInfo = informationForm.Items.Add("Scheme", ComponentType.Label);
                schemaInfo.FieldName = "ProgramSchema";
                schemaInfo.Title = new AdvObjectPart(User.Title(Titles.Schema));
                if (informationModel["ProgramSchema"] != null)
                    schemaInfo.Value = new ActionResult(informationModel["ProgramSchema"].ToString());

                AdvObjectItem buttonDelete = informationForm.Items.Add("Delete", ComponentType.Button, HtmlButtonType.Button);
                buttonDelete.Title = new AdvObjectPart(User.Title(Titles.Delete));
                buttonDelete.Class.Append(PlatformClass.Default);
                buttonDelete.Class.Append(PlatformClass.Danger);

                // For program 5 the query becomes "?Confirm=True&ProgramId=5". Confirm is what
                // moves Delete and DeleteForce from showing this form to deleting.
                buttonDelete.Action = new ActionResult(DeleteUrl + "/?Confirm=True&ProgramId=" + SelectProgram.ProgramId.ToString());
                buttonDelete.AddAttribute(ItemAttribute.InterfaceType, Ultra_Type.Dialog);
                // The delete response is shown in the divDeleteProgram element added below.
                buttonDelete.AddAttribute(ItemAttribute.Target, "divDeleteProgram");

                AdvObjectItem divDeleteProgram = informationForm.Items.Add("divDeleteProgram", ComponentType.FlatPage);

                return ElementCompiler.Compile(User, RunOption, informationForm, RunOption.DrawOption, null, BaseDetail.GetList());
            }
        }
    }

    /// <summary>
    /// Checks run in a fixed order: Delete access, then at least two loaded programs, then no
    /// objects owned by the program, and only then the confirmation. Each refusal is logged before
    /// its note is shown.
    /// </summary>
    private static ActionResult Delete(AdvUser User, RunOption RunOption, Parameters BaseDetail, ProgramInfo SelectProgram)
    {
        if (!RunOption.CheckAccess(User, AccessRole.Delete))
        {
            Application.Savelog(User, RunOption, LogType.Warning, ResultType.Information, "DeleteProgram", "Error", User.Message(Messages.NotDeletePermision));
            return UltraPage.ShowNote(User, RunOption, ResultType.Error, User.Title(Titles.ProgramProperty), User.Message(Messages.NotDeletePermision), "", "", "");
        }
        // With exactly one program loaded, deleting it is refused with NotDeleteProgram.
        if (Application.Programs.Count == 1)
        {
            Application.Savelog(User, RunOption, LogType.Warning, ResultType.Information, "DeleteProgram", "Error", User.Message(Messages.NotDeleteProgram));
            return UltraPage.ShowNote(User, RunOption, ResultType.Error, User.Title(Titles.DeleteError), User.Message(Messages.NotDeleteProgram), "", "", "");
        }

        // The count arrives as text, and any value other than "0" blocks the delete.
        string objectCont = ObjectHandler.Count(User, RunOption, SelectProgram);
        if (objectCont != "0")
        {
            Application.Savelog(User, RunOption, LogType.Warning, ResultType.Information, "DeleteProgram", "Error", "Can not Delete Program because Exist Object");
            return UltraPage.ShowNote(User, RunOption, ResultType.Error, User.Title(Titles.Delete), "Can not Delete Program because Exist Object", "", "", "");
        }

        // Without a Confirm parameter the confirmation form is shown; with any Confirm value the
        // delete runs.
        if (BaseDetail["Confirm"] == null)
        {
            using (AdvObjectItem pageLinks = new AdvObjectItem("PageLinks", ComponentType.PageLinks))
            {
                pageLinks.Items = new AdvObjectItems();

                AdvObjectItem linkBack = pageLinks.Items.Add("Back", ComponentType.Button, HtmlButtonType.Button);
                linkBack.Action = User.CreateUrl(RunOption, BaseUrl);
                linkBack.Title = new AdvObjectPart(User.Title(Titles.Back));
                linkBack.Image = User.CreateIcon(RunOption, "/object/back.png");
                return UltraPage.ShowPage(User, RunOption, UltraUrl.Combine(BaseUrl, "/delete/"), User.Title(Titles.Delete) + " " + SelectProgram.ProgramName, DeleteForm(User, RunOption, BaseDetail, SelectProgram, UltraUrl.Combine(BaseUrl, "/delete/")), "Program", "", "", pageLinks, BaseDetail);
            }
        }
        else
        {
            // Passes false here and true in DeleteForce; by this point this path has already
            // required an object count of "0".
            SqlResult sqlResult = ProgramHandler.Delete(User, RunOption, SelectProgram, false);
            if (sqlResult.ResultType == ResultType.Successful)
            {
                return JavaScript.ShowNotice(LogType.Successful, User.Title(Titles.Save), User.Message(Messages.DeleteSuccessful), "").Append(JavaScript.ShowPage(UltraUrl.Combine(BaseUrl, "/list/"), ""));
            }

            return JavaScript.ShowNotice(LogType.Error, User.Title(Titles.Failed), User.Message(Messages.DeleteThingsError), "");
        }
    }

    /// <summary>
    /// Forced delete. It requires both the administrator flag and Delete access and skips the
    /// last-program and object-count checks of Delete. After the same confirmation step it passes
    /// true to ProgramHandler.Delete.
    /// </summary>
    private static ActionResult DeleteForce(AdvUser User, RunOption RunOption, Parameters BaseDetail, ProgramInfo SelectProgram)
    {
        if (!User.IsAdministrator)
        {
            Application.Savelog(User, RunOption, LogType.Warning, ResultType.Information, "DeleteProgram", "Error", User.Message(Messages.NotDeletePermision));
            return UltraPage.ShowNote(User, RunOption, ResultType.Error, User.Title(Titles.ProgramProperty), User.Message(Messages.NotDeletePermision), "", "", "");
        }

        if (!RunOption.CheckAccess(User, AccessRole.Delete))
        {
            Application.Savelog(User, RunOption, LogType.Warning, ResultType.Information, "DeleteProgram", "Error", User.Message(Messages.NotDeletePermision));
            return UltraPage.ShowNote(User, RunOption, ResultType.Error, User.Title(Titles.ProgramProperty), User.Message(Messages.NotDeletePermision), "", "", "");
        }

        if (BaseDetail["Confirm"] == null)
        {
            using (AdvObjectItem pageLinks = new AdvObjectItem("PageLinks", ComponentType.PageLinks))
            {
                pageLinks.Items = new AdvObjectItems();

                AdvObjectItem linkBack = pageLinks.Items.Add("Back", ComponentType.Button, HtmlButtonType.Button);
                linkBack.Action = User.CreateUrl(RunOption, BaseUrl);
                linkBack.Title = new AdvObjectPart(User.Title(Titles.Back));
                linkBack.Image = User.CreateIcon(RunOption, "/object/back.png");
                // The form points its button back to DeleteForce and not Delete, so the confirmed
                // request stays on the forced path.
                return UltraPage.ShowPage(User, RunOption, UltraUrl.Combine(BaseUrl, "/DeleteForce/"), User.Title(Titles.Delete) + " " + SelectProgram.ProgramName, DeleteForm(User, RunOption, BaseDetail, SelectProgram, UltraUrl.Combine(BaseUrl, "/DeleteForce/")), "Program", "", "", pageLinks, BaseDetail);
            }
        }
        else
        {
            SqlResult sqlResult = ProgramHandler.Delete(User, RunOption, SelectProgram, true);
            if (sqlResult.ResultType == ResultType.Successful)
            {
                return JavaScript.ShowNotice(LogType.Successful, User.Title(Titles.Save), User.Message(Messages.DeleteSuccessful), "").Append(JavaScript.ShowPage(UltraUrl.Combine(BaseUrl, "/list/"), ""));
            }

            return JavaScript.ShowNotice(LogType.Error, User.Title(Titles.Failed), User.Message(Messages.DeleteThingsError), "");
        }
    }

    /// <summary>
    /// Rebuilds the in-memory program table from the Programs table of the main source. Live rows
    /// are added and rows marked deleted are removed by name. The counts are then shown before
    /// returning to the landing page.
    /// </summary>
    private static ActionResult Refresh(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        using (AdvSql sqlSelect = new AdvSql(SqlSource.Main, "Programs"))
        {
            using (AdvData data = ProgramHandler.Loads(User, RunOption, sqlSelect))
            {
                int success = 0;
                int deleted = 0;
                while (data.Read())
                {
                    // Only the text "false", in any letter case, counts as live; every other
                    // Deleted value takes the removal branch. With four rows of which one is
                    // marked deleted, the notice reads "Total 3 Deleted 1".
                    if (string.Equals(data["Deleted"].ToString(), "false", StringComparison.OrdinalIgnoreCase))
                    {
                        Application.Programs.Add(data);

                        success++;
                    }
                    else
                    {
                        // Removal is keyed by ProgramName, while the router looks programs up by
                        // ProgramId.
                        Application.Programs.Remove(data["ProgramName"].ToString());

                        deleted++;
                    }
                }
                return JavaScript.ShowNotice(LogType.Information, User.Title(Titles.Save), "Total " + success.ToString() + " Deleted " + deleted.ToString(), "").Append(JavaScript.ShowPage(BaseUrl, ""));
            }
        }
    }

    /// <summary>
    /// Program detail page with four boards: info, update links, user group links and database
    /// links. Its buttons carry _Source=Detail and the program id. The boards are compiled after
    /// the page header and framed with a Back link to the list.
    /// </summary>
    private static ActionResult Detail(AdvUser User, RunOption RunOption, Parameters BaseDetail, ProgramInfo SelectProgram)
    {
        using (AdvObjectItem objectItem = new AdvObjectItem("Page", ComponentType.FlatPage))
        {
            objectItem.Items = new AdvObjectItems();

            #region Info Box

            AdvObjectItem boardInfo = objectItem.Items.Add("Board", ComponentType.Board);
            boardInfo.Items = new AdvObjectItems();
            boardInfo.Title = new AdvObjectPart(User.Title(Titles.Detail));
            boardInfo.Class.Append("sp-c-12");

            AdvObjectItem section = boardInfo.Items.Add("Body", ComponentType.FlatPage);
            section.Items = new AdvObjectItems();

            // The info board splits into an 8-cell field column and a 4-cell icon column.
            AdvObjectItem articleLeft = section.Items.AddByDivision("Body", ComponentType.ModelForm, "sp-c-8");
            articleLeft.Items = new AdvObjectItems();
            articleLeft.Class.Append("sp-p-flat");

            AdvObjectItem programName = articleLeft.Items.Add("ProgramName", ComponentType.Label);
            programName.Title = new AdvObjectPart(User.Title(Titles.Name));
            programName.Value = new ActionResult(SelectProgram.ProgramName);
            programName.AddAttribute(ItemAttribute.GridClientCell, 6);

            programName = articleLeft.Items.Add("ProgramTitle", ComponentType.Label);
            programName.Title = new AdvObjectPart(User.Title(Titles.Title));
            programName.Value = new ActionResult(User.Language.GetString(SelectProgram.ProgramTitle));
            programName.AddAttribute(ItemAttribute.GridClientCell, 6);

            programName = articleLeft.Items.Add("ProgramCode", ComponentType.Label);
            programName.Title = new AdvObjectPart(User.Title(Titles.Code));
            programName.Value = new ActionResult(SelectProgram.ProgramCode);

            AdvObjectItem articleRight = section.Items.AddByDivision("Right", ComponentType.ModelForm, "sp-c-4");
            articleRight.Items = new AdvObjectItems();
            articleRight.Class.Append("sp-p-flat");

            programName = articleRight.Items.Add("ProgramIcon", ComponentType.Picture, HtmlPictureType.x1);
            programName.Title = new AdvObjectPart(User.Title(Titles.Icon));
            // A null or empty icon falls back to the white program image.
            if (!string.IsNullOrEmpty(SelectProgram.ProgramIcon))
            {
                programName.Image = new AdvObjectImage(SelectProgram.ProgramIcon);
            }
            else
            {
                programName.Image = User.CreateIcon(RunOption, "/images/white/program.png");
            }
            programName.Class.Append("sp-logo");

            #endregion

            #region Update

            boardInfo = objectItem.Items.Add("Board", ComponentType.Board);
            boardInfo.Items = new AdvObjectItems();
            boardInfo.Title = new AdvObjectPart(User.Title(Titles.IUpdate));
            boardInfo.Class.Append("sp-c-12");

            AdvObjectItem informationButtons = boardInfo.Items.Add("Buttons", ComponentType.FlatPage);
            if (User.Language.IsRightToLeft)
            {
                informationButtons.Class.Append("sp-rtl");
            }
            informationButtons.Items = new AdvObjectItems();

            AdvObjectItem subItem1 = informationButtons.Items.Add("Edit", SystemElementType.OptionButton);
            subItem1.Action = User.CreateUrl(RunOption, BaseUrl, "/Edit/?_Source=Detail&ProgramId=" + SelectProgram.ProgramId.ToString());
            subItem1.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/Edit.png"));
            subItem1.Title = new AdvObjectPart(User.Title(Titles.Edit));
            // SetAccess ties the button to the Edit role, the same role the Edit page checks.
            subItem1.SetAccess(User, RunOption, AccessRole.Edit);

            subItem1 = informationButtons.Items.Add("Defaults", SystemElementType.OptionButton);
            subItem1.Title = new AdvObjectPart(User.Title(Titles.Default));
            subItem1.Action = User.CreateUrl(RunOption, BaseUrl, "/default/?_Source=Detail&ProgramId=" + SelectProgram.ProgramId.ToString());
            subItem1.Image = User.CreateIcon(RunOption, "/object/Default.png");

            subItem1 = informationButtons.Items.Add("Parameters", SystemElementType.OptionButton);
            subItem1.Title = new AdvObjectPart(User.Title(Titles.ProgramParameter));
            subItem1.Action = User.CreateUrl(RunOption, BaseUrl, "/Parameter/?_Source=Detail&ProgramId=" + SelectProgram.ProgramId.ToString());
            subItem1.Image = User.CreateIcon(RunOption, "/object/Parameter.png");

            subItem1 = informationButtons.Items.Add("Menu", SystemElementType.OptionButton);
            subItem1.Title = new AdvObjectPart(User.Title(Titles.Menu));
            subItem1.Action = User.CreateUrl(RunOption, BaseUrl, "/Menu/?_Source=Detail&ProgramId=" + SelectProgram.ProgramId.ToString());
            subItem1.Image = User.CreateIcon(RunOption, "/object/Menu.png");

            subItem1 = informationButtons.Items.Add("MenuClass", SystemElementType.OptionButton);
            subItem1.Title = new AdvObjectPart(User.Title(Titles.MenuClass));
            subItem1.Action = User.CreateUrl(RunOption, BaseUrl, "/MenuClass/?_Source=Detail&ProgramId=" + SelectProgram.ProgramId.ToString());
            subItem1.Image = User.CreateIcon(RunOption, "/object/MenuClass.png");

            AdvObjectItem subItem2 = informationButtons.Items.Add("Dashboard", SystemElementType.OptionButton);
            subItem2.Title = new AdvObjectPart(User.Title(Titles.Dashboard));
            subItem2.Action = User.CreateUrl(RunOption, BaseUrl, "/Dashboard/?_Source=Detail&ProgramId=" + SelectProgram.ProgramId.ToString());
            subItem2.Image = User.CreateIcon(RunOption, "/object/Dashboard.png");

            AdvObjectItem subItemUserRestrict = informationButtons.Items.Add("Restrict", SystemElementType.OptionButton);
            // Leaves BaseUrl for the user restriction page and passes the program id there.
            subItemUserRestrict.Action = User.CreateUrl(RunOption, "/admin/User/Restrict/?_Source=Detail&ProgramId=" + SelectProgram.ProgramId.ToString());
            subItemUserRestrict.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/Restrict.png"));
            subItemUserRestrict.Title = new AdvObjectPart(User.Title(Titles.Restrict));

            subItem2 = informationButtons.Items.Add("setting", SystemElementType.OptionButton);
            subItem2.Action = User.CreateUrl(RunOption, BaseUrl, "/setting/?_Source=Detail&ProgramId=" + SelectProgram.ProgramId.ToString());
            subItem2.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/setting.png"));
            subItem2.Title = new AdvObjectPart(User.Title(Titles.SettingTitle));
            subItem2.AddAttribute(ItemAttribute.HtmlTag, HtmlIconType.x0.ToString());

            subItem2 = informationButtons.Items.Add("initial", SystemElementType.OptionButton);
            subItem2.Action = User.CreateUrl(RunOption, BaseUrl, "/initial/?_Source=Detail&ProgramId=" + SelectProgram.ProgramId.ToString());
            subItem2.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/initial.png"));
            subItem2.Title = new AdvObjectPart(User.Title(Titles.ProgramInitial));
            subItem2.AddAttribute(ItemAttribute.HtmlTag, HtmlIconType.x0.ToString());

            #endregion

            #region more

            boardInfo = objectItem.Items.Add("Board", ComponentType.Board);
            boardInfo.Items = new AdvObjectItems();
            boardInfo.Title = new AdvObjectPart(User.Title(Titles.UserGroup));
            boardInfo.Class.Append("sp-c-12");

            informationButtons = boardInfo.Items.Add("Buttons", ComponentType.FlatPage);
            if (User.Language.IsRightToLeft)
            {
                informationButtons.Class.Append("sp-rtl");
            }
            informationButtons.Items = new AdvObjectItems();

            // Back-link part built once and appended to both database links below, so those studio
            // pages can return here.
            string backUrl = Code.SetBackUrl(RunOption, BaseUrl + "?ProgramId=" + SelectProgram.ProgramId.ToString());

            subItem2 = informationButtons.Items.Add("access", SystemElementType.OptionButton);
            subItem2.Action = User.CreateUrl(RunOption, BaseUrl, "/access/?_Source=Detail&ProgramId=" + SelectProgram.ProgramId.ToString());
            subItem2.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/Access.png"));
            subItem2.Title = new AdvObjectPart(User.Title(Titles.AccessPermission));

            subItem2 = informationButtons.Items.Add("Policy", SystemElementType.OptionButton);
            subItem2.Action = User.CreateUrl(RunOption, BaseUrl, "/Policy/?_Source=Detail&ProgramId=" + SelectProgram.ProgramId.ToString());
            subItem2.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/Policy.png"));
            subItem2.Title = new AdvObjectPart(User.Title(Titles.AccessPolicy));

            subItem2 = informationButtons.Items.Add("document", SystemElementType.OptionButton);
            subItem2.Action = User.CreateUrl(RunOption, BaseUrl, "/document/?_Source=Detail&ProgramId=" + SelectProgram.ProgramId.ToString());
            subItem2.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/document.png"));
            subItem2.Title = new AdvObjectPart(User.Title(Titles.ProgramDocument));
            subItem2.AddAttribute(ItemAttribute.HtmlTag, HtmlIconType.x0.ToString());

            subItem2 = informationButtons.Items.Add("Model", SystemElementType.OptionButton);
            subItem2.Action = User.CreateUrl(RunOption, BaseUrl, "/Model/?_Source=Detail&ProgramId=" + SelectProgram.ProgramId.ToString());
            subItem2.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/Model.png"));
            subItem2.Title = new AdvObjectPart(User.Title(Titles.ProgramModel));
            subItem2.AddAttribute(ItemAttribute.HtmlTag, HtmlIconType.x0.ToString());

            subItem2 = informationButtons.Items.Add("Permission", SystemElementType.OptionButton);
            subItem2.Action = User.CreateUrl(RunOption, BaseUrl, "/Permission/?_Source=Detail&ProgramId=" + SelectProgram.ProgramId.ToString());
            subItem2.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/Permission.png"));
            subItem2.Title = new AdvObjectPart(User.Title(Titles.ProgramPermission));
            subItem2.AddAttribute(ItemAttribute.HtmlTag, HtmlIconType.x0.ToString());

            subItem2 = informationButtons.Items.Add("Objects", SystemElementType.OptionButton);
            subItem2.Title = new AdvObjectPart(User.Title(Titles.Objects));
            subItem2.Action = User.CreateUrl(RunOption, BaseUrl, "/Objects/?_Source=Detail&ProgramId=" + SelectProgram.ProgramId.ToString());
            subItem2.Image = User.CreateIcon(RunOption, "/object/object.png");

            subItem2 = informationButtons.Items.Add("Delete", SystemElementType.OptionButton);
            subItem2.Title = new AdvObjectPart(User.Title(Titles.Delete));
            subItem2.Action = User.CreateUrl(RunOption, BaseUrl, "/Delete/?_Source=Detail&ProgramId=" + SelectProgram.ProgramId.ToString());
            subItem2.Image = User.CreateIcon(RunOption, "/object/Delete.png");
            // Tied to the Delete role, the same role that Delete checks first.
            subItem2.SetAccess(User, RunOption, AccessRole.Delete);

            // Only administrators see the forced delete button. It also takes the name "Delete"
            // and is tied to the Edit role, while DeleteForce itself checks the administrator flag
            // and Delete access again.
            if (User.IsAdministrator)
            {
                subItem2 = informationButtons.Items.Add("Delete", SystemElementType.OptionButton);
                subItem2.Title = new AdvObjectPart(User.Title(Titles.Force_DeleteProgram));
                subItem2.Action = User.CreateUrl(RunOption, BaseUrl, "/DeleteForce/?_Source=Detail&ProgramId=" + SelectProgram.ProgramId.ToString());
                subItem2.Image = User.CreateIcon(RunOption, "/object/Delete.png");
                subItem2.SetAccess(User, RunOption, AccessRole.Edit);
            }

            subItem2 = informationButtons.Items.Add("Export", SystemElementType.OptionButton);
            subItem2.Title = new AdvObjectPart(User.Title(Titles.Export));
            subItem2.Action = User.CreateUrl(RunOption, BaseUrl, "/Export/?_Source=Detail&ProgramId=" + SelectProgram.ProgramId.ToString());
            subItem2.Image = User.CreateIcon(RunOption, "/object/Export.png");

            #endregion

            #region Setting Database

            boardInfo = objectItem.Items.Add("Board", ComponentType.Board);
            boardInfo.Items = new AdvObjectItems();
            boardInfo.Title = new AdvObjectPart(User.Title(Titles.TheDatabase));
            boardInfo.Class.Append("sp-c-12");

            informationButtons = boardInfo.Items.Add("Buttons", ComponentType.FlatPage);
            if (User.Language.IsRightToLeft)
            {
                informationButtons.Class.Append("sp-rtl");
            }
            informationButtons.Items = new AdvObjectItems();

            AdvObjectItem subItem4 = informationButtons.Items.Add("Setting", SystemElementType.OptionButton);
            subItem4.Title = new AdvObjectPart(User.Title(Titles.ApplicationSetting));
            subItem4.Action = User.CreateUrl(RunOption, "/admin/studio/database/setting/?ProgramId=" + SelectProgram.ProgramId.ToString() + backUrl);
            subItem4.Image = User.CreateIcon(RunOption, "/object/database.png");

            subItem4 = informationButtons.Items.Add("Database", SystemElementType.OptionButton);
            subItem4.Action = User.CreateUrl(RunOption, "/admin/studio/database/?ProgramId=" + SelectProgram.ProgramId.ToString() + backUrl);
            subItem4.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/Database.png"));
            subItem4.Title = new AdvObjectPart(User.Title(Titles.TheDatabase));

            #endregion
            // The header result is the buffer that the compiled boards are appended to.
            using (ActionResult result = UltraPage.PageHeader(User, RunOption, BaseDetail.GetList()))
            {
                using (AdvObjectItem pageLinks = new AdvObjectItem("PageLinks", ComponentType.PageLinks))
                {
                    pageLinks.Items = new AdvObjectItems();

                    AdvObjectItem linkBack = pageLinks.Items.Add("Back", ComponentType.Button, HtmlButtonType.Button);
                    linkBack.Action = User.CreateUrl(RunOption, BaseUrl, "/List/");
                    linkBack.Title = new AdvObjectPart(User.Title(Titles.Back));
                    linkBack.Image = User.CreateIcon(RunOption, "/object/back.png");

                    result.Append(ElementCompiler.Compile(User, RunOption, objectItem, RunOption.DrawOption, null, BaseDetail.GetList()));

                    // Page title and icon come straight from the cached program, with the title as
                    // it is stored.
                    return UltraPage.ShowPage(User, RunOption, UltraUrl.Combine(BaseUrl, "/Detail/"), SelectProgram.ProgramTitle, result, SelectProgram.ProgramIcon, "", "", pageLinks, BaseDetail);
                }
            }
        }
    }

    /// <summary>
    /// Returns the version text from ProgramHandler.GetVersion as a bare result, without page
    /// framing.
    /// </summary>
    private static ActionResult Version(AdvUser User, RunOption RunOption, Parameters BaseDetail, ProgramInfo SelectProgram)
    {
        return new ActionResult(ProgramHandler.GetVersion(User, RunOption, SelectProgram));
    }
    public static void InitialProgramSetting()
    {
        // Application-level "Interface" setting page holding the decimal and grouping symbol
        // choices. Each choice is 6 cells wide, so the two share one row.
        ProgramSettingPage settingPage = Application.SettingPages.Add(SettingType.Application, ActionCategory.System, "Program", "Interface", "Interface");

        ProgramSettingPageItem settingPageItem = settingPage.Add("AppDecimalSymbol", Titles.Deciamlsymbol, ComponentType.FormSelect);
        // Each option uses the symbol as both its value and its text.
        settingPageItem.AddData(".", ".");
        settingPageItem.AddData("/", "/");
        settingPageItem.AddData(",", ",");
        settingPageItem.AddData("'", "'");
        settingPageItem.AddAttribute(ItemAttribute.GridClientCell, "6");

        settingPageItem = settingPage.Add("AppGroupingSymbol", Titles.GroupingSymbol, ComponentType.FormSelect);
        settingPageItem.AddData(",", ",");
        settingPageItem.AddData(".", ".");
        settingPageItem.AddData("'", "'");
        settingPageItem.AddAttribute(ItemAttribute.GridClientCell, "6");
    }

    /// <summary>
    /// Route prefix shared by the registration, GetActionType and every link built here. Relative
    /// paths such as "/List/" are joined to it through CreateUrl and UltraUrl.Combine.
    /// </summary>
    private static string BaseUrl = "/admin/program/";
}
