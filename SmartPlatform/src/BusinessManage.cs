/*
 * Serves the business administration pages through a single registered action. Initial registers
 * ManageBusiness as the handler for BaseUrl, and ManageBusiness reads the action word from the
 * request and routes it. Words that need no particular business (the landing page, list, insert,
 * refresh, advance, save) run directly. Every other word first goes through SelectBusiness, which
 * turns a BusinessId, a BusinessProgramId or a business name in the URL into an id, with -1 for
 * failure and 0 for the base business that only the admin group may open. Insert and Edit both
 * draw BusinessForm, whose Save button posts back to Save, and Delete asks first and deletes only
 * when Confirm is present. Each page is an AdvObjectItem tree compiled by ElementCompiler and
 * wrapped by UltraPage with a Back toolbar.
 */
using System;
using System.Net;

internal static class BusinessManage
{
    /// <summary>
    /// Route prefix shared by registration, action parsing and every link built here.
    /// Code.GetActionType reads the action word relative to it, so changing it moves all of these
    /// pages together. It is also the Back target of most subpages and the page that Save and
    /// Refresh reload after success.
    /// </summary>
    private static string BaseUrl = "/admin/business/setting/";
    /// <summary>
    /// Registers the management page with the application; ManageBusiness can only be reached after
    /// this has run.
    /// </summary>
    public static void Initial()
    {
        // Application.Add returns the registered ActionItem, which then gets its title and help
        // settings. The action is flagged Systemic, Base, Protected, Platform and Hidden, requires
        // SecurityType.Base, uses the platform theme and shows business.png as its icon.
        ActionItem Action = Application.Add("Platform.ManageBusiness", "ManageBusiness", ManageBusiness, new ActionType[] { ActionType.Systemic, ActionType.Base, ActionType.Protected, ActionType.Platform, ActionType.Hidden }, SecurityType.Base, ThemesType.PlatformThemes, BaseUrl, "business.png");
        Action.ActTitle = new AdvObjectPart("language.ManageBusiness");
        // No help file or onboarding is attached: both help paths are empty and the boarding type
        // is None.
        Action.SetHelp(HelpType.File, "", BoardingType.None, "");
        // Runs after the action is registered; its body is empty, so registration is the only
        // startup work.
        InitialBusinessDefault();
    }

    /// <summary>
    /// Entry point for every request under BaseUrl; the action word picks the handler. Example:
    /// when the action word is edit and businessId=5 is passed, the word falls to default,
    /// SelectBusiness returns 5 if business 5 is in the user's collection, and the third switch
    /// calls Edit with 5. With businessId=0 from an admin, the same word reaches the id-0 switch
    /// and returns ErrorNotFindAction.
    /// </summary>
    public static ActionResult ManageBusiness(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        // A C# string switch compares exactly, so the word must equal one of the lowercase
        // literals below as GetActionType returns it.
        string GetType = Code.GetActionType(User, RunOption, BaseDetail, BaseUrl);
        switch (GetType)
        {
            // An empty action word means the request is for BaseUrl itself, which shows the
            // landing page with its three button groups.
            case "": return Main(User, RunOption, BaseDetail);
            case "list": return List(User, RunOption, BaseDetail);
            case "insert": return Insert(User, RunOption, BaseDetail);
            case "refresh": return Refresh(User, RunOption, BaseDetail);
            // Advanced settings are drawn by BusinessAdvance without resolving a business first.
            case "advance": return BusinessAdvance.Draw(User, RunOption, BaseDetail);
            case "save": return Save(User, RunOption, BaseDetail);
            // Any word not listed above is treated as an action on one business, so the business
            // is resolved first and the word is matched again afterwards.
            default:
                int BusinessId = SelectBusiness(User, RunOption, BaseDetail, GetType, out ActionMessage SelectResult);
                // -1 is the failure value of SelectBusiness. The reason it placed in SelectResult
                // is logged as a warning and shown with a support suggestion and a Back button to
                // BaseUrl, so an unknown or unreachable business never reaches a handler.
                if (BusinessId == -1)
                {
                    Application.Savelog(User, RunOption, LogType.Warning, ResultType.UnKnown, Titles.SelectBusiness, SelectResult.Message, SelectResult.Note.ToString());
                    using (AdvObjectItem Links = new AdvObjectItem("PageLinks", ComponentType.Toolbar))
                    {
                        Links.Items = new AdvObjectItems();
                        AdvObjectItem Component = Links.Items.Add("Back", ComponentType.Button, HtmlButtonType.Ultra);
                        Component.Action = new ActionResult(BaseUrl);
                        Component.Title = new AdvObjectPart(User.Title(Titles.Back));
                        Component.Image = new AdvObjectImage("Back.png");
                        return UltraPage.ShowWarning(User, RunOption, BaseUrl, "Back.png", Titles.Warning, SelectResult.Message, Suggestions.CallWithSupport, SelectResult.Note.ToString(), "", Links, BaseDetail);
                    }
                }
                else if (BusinessId == 0)
                {
                    // Id 0 is the base business and only reaches this point for admin-group users.
                    // Only manifest, icon, default and access apply to it; detail, edit, delete,
                    // copy and the other per-business words return ErrorNotFindAction for id 0.
                    switch (GetType)
                    {
                        case "manifest": return BusinessManifestManage.Draw(User, RunOption, BaseDetail, BusinessId);
                        case "icon": return BusinessIconManage.Draw(User, RunOption, BaseDetail, BusinessId);
                        case "default": return BusinessDefaultManage.Draw(User, RunOption, BaseDetail, BusinessId);
                        case "access": return BusinessAccessManage.Draw(User, RunOption, BaseDetail, BusinessId);
                        default: return new ActionResult(User.Message(Messages.ErrorNotFindAction));
                    }
                }
                else
                {
                    // Any id here other than 0 and -1 came from a lookup in the user's business
                    // collection. Manifest, icon, default and access reuse the same drawers as for
                    // id 0 but pass the real id.
                    switch (GetType)
                    {
                        case "detail": return Detail(User, RunOption, BaseDetail, BusinessId);
                        case "edit": return Edit(User, RunOption, BaseDetail, BusinessId);
                        case "delete": return Delete(User, RunOption, BaseDetail, BusinessId);
                        case "register": return Register(User, RunOption, BaseDetail, BusinessId);
                        // Connection, copy, rule and program are drawn by their own classes with
                        // the resolved id; none of them can be reached for the base business.
                        case "connection": return BusinessConnection.Draw(User, RunOption, BaseDetail, BusinessId);
                        case "copy": return BusinessCopy.Draw(User, RunOption, BaseDetail, BusinessId);
                        case "rule": return BusinessRuleManage.Draw(User, RunOption, BaseDetail, BusinessId);
                        case "program": return BusinessPrograms.Draw(User, RunOption, BaseDetail, BusinessId);
                        case "manifest": return BusinessManifestManage.Draw(User, RunOption, BaseDetail, BusinessId);
                        case "icon": return BusinessIconManage.Draw(User, RunOption, BaseDetail, BusinessId);
                        case "default": return BusinessDefaultManage.Draw(User, RunOption, BaseDetail, BusinessId);
                        case "access": return BusinessAccessManage.Draw(User, RunOption, BaseDetail, BusinessId);
                        default: return new ActionResult(User.Message(Messages.ErrorNotFindAction));
                    }
                }
        }
    }

    /// <summary>
    /// Builds the landing page from three note layouts of link buttons: list and insert, the
    /// base-business settings that pass businessId=0, and refresh and advance. The compiled tree is
    /// appended after the page header. The Back button leaves business management for
    /// /admin/platform/ instead of returning to BaseUrl.
    /// </summary>
    private static ActionResult Main(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        ActionResult Result = UltraPage.PageHeader(User, RunOption, BaseDetail);
        using (AdvObjectItem Page = new AdvObjectItem("Page", ComponentType.Division))
        {
            Page.Items = new AdvObjectItems();

            // The first layout holds the actions on the business list as a whole: listing and
            // inserting.
            AdvObjectItem ActionLayout = Page.Items.Add("ActionLayout", LayoutElementType.NoteLayout);
            ActionLayout.Items = new AdvObjectItems();
            AdvObjectItem Title = ActionLayout.Items.Add("Title", ComponentType.Label);
            Title.Title = new AdvObjectPart(User.Title(Titles.Action));
            Title.Value = new ActionResult("Business Control"); ;
            AdvObjectItem Buttons = ActionLayout.Items.Add("Buttons", ComponentType.Buttons);
            Buttons.Items = new AdvObjectItems();
            AdvObjectItem Button = Buttons.Items.Add("List", SystemElementType.LinkIcon);
            Button.Action = User.CreateUrl(RunOption, BaseUrl, "/List/");
            Button.Title = new AdvObjectPart(User.Title(Titles.List));
            Button.Image = new AdvObjectImage("List.png");
            Button = Buttons.Items.Add("Insert", SystemElementType.LinkIcon);
            Button.Action = User.CreateUrl(RunOption, BaseUrl, "/Insert/");
            Button.Title = new AdvObjectPart(User.Title(Titles.Insert));
            Button.Image = new AdvObjectImage("Insert.png");

            AdvObjectItem BaseLayout = Page.Items.Add("BaseLayout", LayoutElementType.NoteLayout);
            BaseLayout.Items = new AdvObjectItems();
            Title = BaseLayout.Items.Add("Title", ComponentType.Label);
            Title.Title = new AdvObjectPart(User.Title(Titles.Base));
            Title.Value = new ActionResult("Base Business"); ;
            Buttons = BaseLayout.Items.Add("Buttons", ComponentType.Buttons);
            Buttons.Items = new AdvObjectItems();
            Button = Buttons.Items.Add("manifest", SystemElementType.LinkIcon);
            // businessId=0 targets the base business; the router lets only admin-group users
            // through with that id, and only for these four actions.
            Button.Action = User.CreateUrl(RunOption, BaseUrl, "/manifest/?businessId=0");
            Button.Title = new AdvObjectPart(User.Title(Titles.Manifest));
            Button.Image = new AdvObjectImage("manifest.png");
            Button = Buttons.Items.Add("Icon", SystemElementType.LinkIcon);
            Button.Action = User.CreateUrl(RunOption, BaseUrl, "/Icon/?businessId=0");
            Button.Title = new AdvObjectPart(User.Title(Titles.Icon));
            Button.Image = new AdvObjectImage("favicon.png");
            Button = Buttons.Items.Add("Default", SystemElementType.LinkIcon);
            Button.Action = User.CreateUrl(RunOption, BaseUrl, "/Default/?businessId=0");
            Button.Title = new AdvObjectPart(User.Title(Titles.Default));
            Button.Image = new AdvObjectImage("Default.png");
            Button = Buttons.Items.Add("Access", SystemElementType.LinkIcon);
            Button.Action = User.CreateUrl(RunOption, BaseUrl, "/Access/?businessId=0");
            Button.Title = new AdvObjectPart(User.Title(Titles.Access));
            Button.Image = new AdvObjectImage("Access.png");

            AdvObjectItem AdvanceLayout = Page.Items.Add("AdvanceLayout", LayoutElementType.NoteLayout);
            AdvanceLayout.Items = new AdvObjectItems();
            Title = AdvanceLayout.Items.Add("Title", ComponentType.Label);
            Title.Title = new AdvObjectPart(User.Title(Titles.Base));
            Title.Value = new ActionResult("Advance Business"); ;
            Buttons = AdvanceLayout.Items.Add("Buttons", ComponentType.Buttons);
            Buttons.Items = new AdvObjectItems();
            // Refresh reloads the application's business data; Advance opens the BusinessAdvance
            // page.
            Button = Buttons.Items.Add("refresh", SystemElementType.LinkIcon);
            Button.Action = User.CreateUrl(RunOption, BaseUrl, "/refresh/");
            Button.Title = new AdvObjectPart(User.Title(Titles.Refresh));
            Button.Image = new AdvObjectImage("refresh.png");
            Button = Buttons.Items.Add("Advance", SystemElementType.LinkIcon);
            Button.Action = User.CreateUrl(RunOption, BaseUrl, "/advance/");
            Button.Title = new AdvObjectPart(User.Title(Titles.Advance));
            Button.Image = new AdvObjectImage("Advance.png");

            // Compile turns the item tree into markup. It is appended so the header from
            // PageHeader stays in front of the body.
            Result.Append((ElementCompiler.Compile(User, RunOption, Page, RunOption.DrawOption, null, BaseDetail)));
        }
        // The return expression is evaluated inside the using block, so ShowPage uses Links before
        // the toolbar is disposed; every page in this class relies on the same pattern.
        using (AdvObjectItem Links = new AdvObjectItem("PageLinks", ComponentType.Toolbar))
        {
            Links.Items = new AdvObjectItems();
            AdvObjectItem Component = Links.Items.Add("Back", ComponentType.Button, HtmlButtonType.Ultra);
            Component.Action = User.CreateUrl(RunOption, "/admin/platform/");
            Component.Title = new AdvObjectPart(User.Title(Titles.Back));
            Component.Image = new AdvObjectImage("Back.png");
            // The heading is the translated Business title, and Result carries both the header and
            // the compiled body.
            return UltraPage.ShowPage(User, RunOption, BaseUrl, User.Title(Titles.Business), Result, "Business", "", "", Links, BaseDetail);
        }
    }

    /// <summary>
    /// Lists the top-level businesses as cards. SpSelectBusinesses is called with an empty
    /// BusinessName and ParentId 0. The rows are adjusted in place and then bound as data to one
    /// card template, whose bracketed column names such as [BusinessId] and [BusinessLogo] are
    /// filled from the rows.
    /// </summary>
    private static ActionResult List(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        ActionResult Result = UltraPage.PageHeader(User, RunOption, BaseDetail);
        using (SqlOption SqlOption = new SqlOption())
        {
            using (DetailList Details = new DetailList())
            {
                Details.Add("BusinessName", "", FieldType.nvarchar);
                Details.Add("ParentId", "0", FieldType.Integer);
                // The reader is disposed at the end of this block, and that block encloses the
                // compilation, so the bound data stays open while the cards are compiled.
                using (AdvData Businesses = User.Business(RunOption).Query().ExecPro(User, RunOption, SqlOption, "SpSelectBusinesses", Details))
                {
                    // Each row is rewritten before binding. The stored title is passed through the
                    // user's language, and a missing logo, or one that Validation.IsValidImage
                    // rejects, is replaced by the default business icon, so every card has an
                    // image path.
                    while (Businesses.Read())
                    {
                        // A null title is left as it is; only titles that are present are
                        // translated.
                        if (Businesses["BusinessTitle"] != null)
                        {
                            Businesses["BusinessTitle"] = User.Language.GetString(Businesses["BusinessTitle"].ToString());
                        }
                        if (Businesses["BusinessLogo"] == null || !Validation.IsValidImage(User, RunOption, Businesses["BusinessLogo"].ToString()))
                        {
                            Businesses["BusinessLogo"] = User.GetIcon(RunOption, "/object/business.png");
                        }
                    }
                    using (AdvObjectItem Section = new AdvObjectItem("Page", ComponentType.Division))
                    {
                        Section.Items = new AdvObjectItems();
                        // Only right-to-left user languages add these classes to the outer
                        // division; the inner section always carries sp-r.
                        if (User.Language.IsRightToLeft)
                        {
                            Section.Class.Append("sp-r sp-rtl");
                        }
                        // The page holds a single Section bound to the rows, with one Card
                        // template inside it.
                        AdvObjectItem Page = Section.Items.Add("Section", ComponentType.Section);
                        Page.Items = new AdvObjectItems();
                        Page.Data = Businesses;
                        Page.Class.Append("sp-r");
                        // Each card gets the sp-c-3 division class and is typed NoContainer below.
                        AdvObjectItem Card = Page.Items.AddByDivision("Card", ComponentType.Card, "sp-c-3");
                        Card.Items = new AdvObjectItems();
                        // [BusinessLogo] holds the row's logo as left by the loop above, so the
                        // default icon appears wherever the stored logo was missing or invalid.
                        Card.Image = new AdvObjectImage("[BusinessLogo]");
                        // A click anywhere on the card runs the detail action for that row's
                        // BusinessId; the footer label links to the same address.
                        Card.AddAttribute(ItemAttribute.Ultra_Action, User.GetUrl(RunOption, BaseUrl, "/detail/?businessId=[BusinessId]"));
                        Card.AddAttribute(ItemAttribute.Type, HtmlCardType.NoContainer.ToString());
                        Card.Title.Items = new AdvObjectItems();
                        // The card title holds two condition sections. Each Action expression is
                        // evaluated per row; Items hold the icon for true and Footer the icon for
                        // false. A card therefore shows either the eye or the eye-slash for
                        // ProgramVisible, and one of the two lightbulb icons for ProgramActive.
                        AdvObjectItem Visible = Card.Title.Items.Add("Visible", ComponentType.Section);
                        Visible.AddAttribute(ItemAttribute.Type, HtmlSectionType.Condition.ToString());
                        // [bool(ProgramVisible)] reads the row's ProgramVisible column as a
                        // boolean for the condition.
                        Visible.Action = new ActionResult("[bool(ProgramVisible)]");
                        Visible.Items = new AdvObjectItems();
                        AdvObjectItem icon = Visible.Items.Add("VisibleIcon", ComponentType.Icon);
                        icon.AddAttribute(ItemAttribute.Type, HtmlIconType.Font.ToString());
                        icon.Class.Append("fa fa-eye");
                        Visible.Footer.Items = new AdvObjectItems();
                        icon = Visible.Footer.Items.Add("HiddenIcon", ComponentType.Icon);
                        icon.AddAttribute(ItemAttribute.Type, HtmlIconType.Font.ToString());
                        icon.Class.Append("fa fa-eye-slash");
                        AdvObjectItem Active = Card.Title.Items.Add("Active", ComponentType.Section);
                        Active.AddAttribute(ItemAttribute.Type, HtmlSectionType.Condition.ToString());
                        Active.Action = new ActionResult("[bool(ProgramActive)]");
                        Active.Items = new AdvObjectItems();
                        icon = Active.Items.Add("ActiveIcon", ComponentType.Icon);
                        icon.AddAttribute(ItemAttribute.Type, HtmlIconType.Font.ToString());
                        icon.Class.Append("fa fa-lightbulb");
                        Active.Footer.Items = new AdvObjectItems();
                        icon = Active.Footer.Items.Add("InActiveIcon", ComponentType.Icon);
                        icon.AddAttribute(ItemAttribute.Type, HtmlIconType.Font.ToString());
                        icon.Class.Append("fa fa-lightbulb-spalsh");
                        Card.Footer.Items = new AdvObjectItems();
                        // The label shows the translated title, and its value joins id and title.
                        // For example, BusinessId 12 with the title Shop gives 12:Shop.
                        AdvObjectItem header = Card.Footer.Items.Add("Header", ComponentType.Label);
                        header.Title = new AdvObjectPart("[BusinessTitle]");
                        header.Value = new ActionResult("[BusinessId]:[BusinessTitle]");
                        header.Action = User.CreateUrl(RunOption, BaseUrl, "/detail/?businessId=[BusinessId]");
                        // The hover menu has one icon per per-business action. Each URL passes
                        // businessId=[BusinessId], which SelectBusiness reads to resolve the
                        // business before the router matches the action word again.
                        AdvObjectItem Menu = Card.Items.Add("Menu", ComponentType.Menu, HtmlMenuType.HoverMenu);
                        Menu.Items = new AdvObjectItems();
                        AdvObjectItem Menuitem = Menu.Items.Add("Detail", ComponentType.Icon);
                        Menuitem.Action = User.CreateUrl(RunOption, BaseUrl, "/Detail/?businessId=[BusinessId]");
                        Menuitem.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/Detail.png"));
                        Menuitem.Title = new AdvObjectPart(User.Title(Titles.Detail));
                        Menuitem = Menu.Items.Add("Edit", ComponentType.Icon);
                        Menuitem.Action = User.CreateUrl(RunOption, BaseUrl, "/Edit/?businessId=[BusinessId]");
                        Menuitem.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/Edit.png"));
                        Menuitem.Title = new AdvObjectPart(User.Title(Titles.Edit));
                        Menuitem = Menu.Items.Add("Connection", ComponentType.Icon);
                        Menuitem.Action = User.CreateUrl(RunOption, BaseUrl, "/Connection/?businessId=[BusinessId]");
                        Menuitem.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/Connection.png"));
                        Menuitem.Title = new AdvObjectPart(User.Title(Titles.Connection));
                        Menuitem = Menu.Items.Add("Program", ComponentType.Icon);
                        Menuitem.Action = User.CreateUrl(RunOption, BaseUrl, "/program/?businessId=[BusinessId]");
                        Menuitem.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/Program.png"));
                        Menuitem.Title = new AdvObjectPart(User.Title(Titles.Program));
                        Menuitem = Menu.Items.Add("Default", ComponentType.Icon);
                        Menuitem.Action = User.CreateUrl(RunOption, BaseUrl, "/Default/?businessId=[BusinessId]");
                        Menuitem.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/Default.png"));
                        Menuitem.Title = new AdvObjectPart(User.Title(Titles.Default));
                        Menuitem = Menu.Items.Add("Manifest", ComponentType.Icon);
                        Menuitem.Action = User.CreateUrl(RunOption, BaseUrl, "/manifest/?businessId=[BusinessId]");
                        Menuitem.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/Manifest.png"));
                        Menuitem.Title = new AdvObjectPart(User.Title(Titles.Manifest));
                        Menuitem = Menu.Items.Add("Icon", ComponentType.Icon);
                        Menuitem.Action = User.CreateUrl(RunOption, BaseUrl, "/Icon/?businessId=[BusinessId]");
                        Menuitem.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/favicon.png"));
                        Menuitem.Title = new AdvObjectPart(User.Title(Titles.Icon));
                        Menuitem = Menu.Items.Add("Rule", ComponentType.Icon);
                        Menuitem.Action = User.CreateUrl(RunOption, BaseUrl, "/rule/?businessId=[BusinessId]");
                        Menuitem.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/rule.png"));
                        Menuitem.Title = new AdvObjectPart(User.Title(Titles.Rule));
                        Menuitem = Menu.Items.Add("Access", ComponentType.Icon);
                        Menuitem.Action = User.CreateUrl(RunOption, BaseUrl, "/Access/?businessId=[BusinessId]");
                        Menuitem.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/Access.png"));
                        Menuitem.Title = new AdvObjectPart(User.Title(Titles.Access));
                        Menuitem = Menu.Items.Add("Delete", ComponentType.Icon);
                        Menuitem.Action = User.CreateUrl(RunOption, BaseUrl, "/delete/?businessId=[BusinessId]");
                        Menuitem.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/delete.png"));
                        Menuitem.Title = new AdvObjectPart(User.Title(Titles.Delete));
                        // Delete and Register open as dialogs instead of navigating away. In the
                        // dialog, Delete first shows its confirmation summary, and only the
                        // Confirm link on that summary deletes.
                        Menuitem.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Dialog.ToString());
                        Menuitem = Menu.Items.Add("Register", ComponentType.Icon);
                        Menuitem.Action = User.CreateUrl(RunOption, BaseUrl, "/register/?businessId=[BusinessId]");
                        Menuitem.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/Register.png"));
                        Menuitem.Title = new AdvObjectPart(User.Title(Titles.Register));
                        Menuitem.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Dialog.ToString());

                        // Result is assigned here rather than appended, so the body passed to
                        // ShowPage is the compiled card section.
                        Result = (ElementCompiler.Compile(User, RunOption, Section, RunOption.DrawOption, null, BaseDetail));
                    }
                }
            }
        }
        // Back returns to the landing page at BaseUrl.
        using (AdvObjectItem Links = new AdvObjectItem("PageLinks", ComponentType.Toolbar))
        {
            Links.Items = new AdvObjectItems();
            AdvObjectItem Component = Links.Items.Add("Back", ComponentType.Button, HtmlButtonType.Ultra);
            Component.Action = new ActionResult(BaseUrl);
            Component.Title = new AdvObjectPart(User.Title(Titles.Back));
            Component.Image = new AdvObjectImage("Back.png");
            return UltraPage.ShowPage(User, RunOption, BaseUrl, User.Title(Titles.Business), Result, "Business", "", "", Links, BaseDetail);
        }

    }

    /// <summary>
    /// Builds the business form shared by Insert and Edit. Every field is prefilled from BaseDetail
    /// when it holds that key: Insert passes the request detail and Edit the stored row, so the
    /// same form serves a new business and an existing one. The hidden BusinessId carries the id
    /// back to Save, where a positive value selects the edit path and anything else the insert
    /// path.
    /// </summary>
    private static ActionResult BusinessForm(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        using (AdvObjectItem Page = new AdvObjectItem("Form", ComponentType.Form))
        {
            Page.Items = new AdvObjectItems();
            // The form's action is the management root. The Save button below supplies the save
            // action word that ManageBusiness sends to Save.
            Page.Action = new ActionResult(BaseUrl);
            // The hidden id is filled only when BaseDetail has BusinessId. Edit's stored row
            // always has one; Insert's request detail has one only if the request carried it.
            AdvObjectItem Item = Page.Items.Add("BusinessId", ComponentType.Hidden);
            if (BaseDetail["BusinessId"] != null)
            {
                Item.Value = new ActionResult(BaseDetail["BusinessId"].ToString());
            }
            AdvObjectItem Left = Page.Items.Add("Left", ComponentType.Frame);
            Left.Items = new AdvObjectItems();
            Left.AddAttribute(ItemAttribute.ColCount, "10");

            Item = Left.Items.Add("BusinessCode", ComponentType.TextBox);
            Item.Title = new AdvObjectPart(User.Title(Titles.Code));
            // The code is required and limited to 64 characters. The "..." button next to it runs
            // /platform/guid/ and targets the BusinessCode box through Ultra_Target, so a
            // generated value can fill the field.
            Item.ItemIsRequired = true;
            Item.ItemMaxLength = 64;
            if (BaseDetail["BusinessCode"] != null)
            {
                Item.Value = new ActionResult(BaseDetail["BusinessCode"].ToString());
            }
            Item.AddAttribute(ItemAttribute.ColCount, "6");
            Item.Items = new AdvObjectItems();
            // The button is a child item of the BusinessCode text box, so it is drawn with that
            // field rather than as a separate form row.
            AdvObjectItem GuidButton = Item.Items.Add("guid", ComponentType.Button, HtmlButtonType.Ultra);
            GuidButton.Title = new AdvObjectPart("...");
            GuidButton.Action = new ActionResult("/platform/guid/");
            GuidButton.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Run);
            GuidButton.AddAttribute(ItemAttribute.Ultra_Target, "BusinessCode");

            // BusinessCentral is a check box; the stored value is passed through as its value
            // text.
            Item = Left.Items.Add("BusinessCentral", ComponentType.CheckBox);
            Item.Title = new AdvObjectPart(User.Title(Titles.BusinessCentral));
            if (BaseDetail["BusinessCentral"] != null)
            {
                Item.Value = new ActionResult(BaseDetail["BusinessCentral"].ToString());
            }
            Item.AddAttribute(ItemAttribute.ColCount, "6");

            // Name and title are required both here and in Save, where Application.CheckParam
            // rejects the post if either one is missing.
            Item = Left.Items.Add("BusinessName", ComponentType.TextBox);
            Item.Title = new AdvObjectPart(User.Title(Titles.BusinessName));
            Item.ItemIsRequired = true;
            Item.ItemMaxLength = 50;
            if (BaseDetail["BusinessName"] != null)
            {
                Item.Value = new ActionResult(BaseDetail["BusinessName"].ToString());
            }
            Item.AddAttribute(ItemAttribute.ColCount, "6");
            Item = Left.Items.Add("BusinessTitle", ComponentType.TextBox);
            Item.Title = new AdvObjectPart(User.Title(Titles.Title));
            Item.ItemIsRequired = true;
            Item.ItemMaxLength = 50;
            if (BaseDetail["BusinessTitle"] != null)
            {
                Item.Value = new ActionResult(BaseDetail["BusinessTitle"].ToString());
            }
            Item.AddAttribute(ItemAttribute.ColCount, "6");
            Item = Left.Items.Add("BusinessAddress", ComponentType.TextBox);
            Item.Title = new AdvObjectPart(User.Title(Titles.Address));
            Item.ItemMaxLength = 100;
            if (BaseDetail["BusinessAddress"] != null)
            {
                Item.Value = new ActionResult(BaseDetail["BusinessAddress"].ToString());
            }
            Item.AddAttribute(ItemAttribute.ColCount, "6");
            Item = Left.Items.Add("BusinessWebsite", ComponentType.TextBox);
            Item.Title = new AdvObjectPart(User.Title(Titles.WebSite));
            Item.ItemMaxLength = 100;
            Item.Class.Append("sp-ltr");
            if (BaseDetail["BusinessWebsite"] != null)
            {
                Item.Value = new ActionResult(BaseDetail["BusinessWebsite"].ToString());
            }
            Item.AddAttribute(ItemAttribute.ColCount, "6");
            Item = Left.Items.Add("BusinessEmail", ComponentType.TextBox);
            Item.Title = new AdvObjectPart(User.Title(Titles.Email));
            Item.ItemMaxLength = 100;
            Item.Class.Append("sp-ltr");
            if (BaseDetail["BusinessEmail"] != null)
            {
                Item.Value = new ActionResult(BaseDetail["BusinessEmail"].ToString());
            }
            Item.AddAttribute(ItemAttribute.ColCount, "6");
            Item = Left.Items.Add("BusinessTaxId", ComponentType.TextBox);
            Item.Title = new AdvObjectPart(User.Title(Titles.TaxCode));
            Item.ItemMaxLength = 25;
            if (BaseDetail["BusinessTaxId"] != null)
            {
                Item.Value = new ActionResult(BaseDetail["BusinessTaxId"].ToString());
            }
            Item.AddAttribute(ItemAttribute.ColCount, "6");
            Item = Left.Items.Add("BusinessTel", ComponentType.TextBox);
            Item.Title = new AdvObjectPart(User.Title(Titles.Telephone));
            Item.Class.Append("sp-ltr");
            Item.ItemMaxLength = 25;
            if (BaseDetail["BusinessTel"] != null)
            {
                Item.Value = new ActionResult(BaseDetail["BusinessTel"].ToString());
            }
            Item.AddAttribute(ItemAttribute.ColCount, "6");
            Item = Left.Items.Add("BusinessPost", ComponentType.TextBox);
            Item.Title = new AdvObjectPart(User.Title(Titles.PostCode));
            Item.Class.Append("sp-ltr");
            Item.ItemMaxLength = 25;
            if (BaseDetail["BusinessPost"] != null)
            {
                Item.Value = new ActionResult(BaseDetail["BusinessPost"].ToString());
            }
            Item.AddAttribute(ItemAttribute.ColCount, "6");
            // The language choices come from Application.Languages. Title is shown and Id is
            // stored, so LanguageId posts the language id, and the field is required.
            Item = Left.Items.Add("LanguageId", ComponentType.Select);
            Item.ItemIsRequired = true;
            Item.Title = new AdvObjectPart(User.Title(Titles.Language));
            Item.Data = Application.Languages.ToData(User, RunOption, "All");
            Item.AddAttribute(ItemAttribute.Title, "Title");
            Item.AddAttribute(ItemAttribute.Value, "Id");
            if (BaseDetail["LanguageId"] != null)
            {
                Item.Value = new ActionResult(BaseDetail["LanguageId"].ToString());
            }
            Item.AddAttribute(ItemAttribute.ColCount, "6");
            // No ItemMaxLength is set on the database, domain, directory and order boxes, unlike
            // the text fields above them.
            Item = Left.Items.Add("BusinessDataBase", ComponentType.TextBox);
            Item.Title = new AdvObjectPart(User.Title(Titles.DataBase));
            Item.Class.Append("sp-ltr");
            if (BaseDetail["BusinessDataBase"] != null)
            {
                Item.Value = new ActionResult(BaseDetail["BusinessDataBase"].ToString());
            }
            Item.AddAttribute(ItemAttribute.ColCount, "6");
            Item = Left.Items.Add("BusinessDomain", ComponentType.TextBox);
            Item.Title = new AdvObjectPart(User.Title(Titles.Domain));
            Item.Class.Append("sp-ltr");
            if (BaseDetail["BusinessDomain"] != null)
            {
                Item.Value = new ActionResult(BaseDetail["BusinessDomain"].ToString());
            }
            Item.AddAttribute(ItemAttribute.ColCount, "6");
            Item = Left.Items.Add("BusinessDirectory", ComponentType.TextBox);
            Item.Title = new AdvObjectPart(User.Title(Titles.Directory));
            Item.Class.Append("sp-ltr");
            if (BaseDetail["BusinessDirectory"] != null)
            {
                Item.Value = new ActionResult(BaseDetail["BusinessDirectory"].ToString());
            }
            Item.AddAttribute(ItemAttribute.ColCount, "6");
            Item = Left.Items.Add("BusinessOrder", ComponentType.TextBox);
            Item.Title = new AdvObjectPart(User.Title(Titles.Order));
            if (BaseDetail["BusinessOrder"] != null)
            {
                Item.Value = new ActionResult(BaseDetail["BusinessOrder"].ToString());
            }
            Item.AddAttribute(ItemAttribute.ColCount, "6");

            // Right holds only the logo upload beside the Left frame of fields.
            AdvObjectItem Right = Page.Items.Add("Right", ComponentType.Frame);
            Right.Items = new AdvObjectItems();
            Right.AddAttribute(ItemAttribute.ColCount, "2");
            // The logo is an upload image field whose value is limited to 150 characters. List and
            // Detail later show this value, and List substitutes the default icon when
            // Validation.IsValidImage rejects it.
            Item = Right.Items.Add("BusinessLogo", ComponentType.Image);
            Item.Title = new AdvObjectPart(User.Title(Titles.BusinessLogo));
            Item.ItemMaxLength = 150;
            if (BaseDetail["BusinessLogo"] != null)
            {
                Item.Value = new ActionResult(BaseDetail["BusinessLogo"].ToString());
            }
            Item.AddAttribute(ItemAttribute.Type, "Upload");

            // Save posts the form with Ultra_Type Run and puts the response into divMessage, so
            // the JavaScript notices returned by Save appear below the form without leaving the
            // page.
            Item = Page.Items.Add("Save", ComponentType.Button, HtmlButtonType.Form);
            Item.Action = new ActionResult("/save/");
            Item.Title = new AdvObjectPart(User.Title(Titles.Save));
            Item.Class.Append("sp-btn-save");
            Item.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Run);
            Item.AddAttribute(ItemAttribute.Ultra_Target, "divMessage");
            Item = Page.Items.Add("divMessage", ComponentType.Division);
            Item.AddAttribute(ItemAttribute.Type, HtmlDivisionType.NoContainer.ToString());
            return ElementCompiler.Compile(User, RunOption, Page, RunOption.DrawOption, BaseDetail);
        }
    }

    /// <summary>
    /// Shows an empty business form for a new business. The compiled form is parsed again before it
    /// is wrapped, and the page address is the insert URL under BaseUrl.
    /// </summary>
    public static ActionResult Insert(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        // Checked before anything is drawn. Without CanInsert, the note is returned as the whole
        // response, without the Back toolbar.
        if (!RunOption.Access.CanInsert)
        {
            return UltraPage.ShowNote(User, RunOption, ResultType.Error, User.Title(Titles.InsertBusiness), User.Message(Messages.ErrorNotInsertAccess), "", "", "");
        }
        // BaseDetail here is the incoming request detail, so any field names it already holds
        // prefill the new form.
        ActionResult Result = BusinessForm(User, RunOption, BaseDetail);
        using (Ultra Ultra = new Ultra(Result.ToString()))
        {
            // The form markup is parsed by Ultra with BaseDetail and then passed through
            // ShortCodes.ClearCode. The Ultra instance is disposed once the cleaned result has
            // been taken.
            Result = ShortCodes.ClearCode(Ultra.ParserHtml(User, RunOption, null, BaseDetail));
        }
        using (AdvObjectItem Links = new AdvObjectItem("PageLinks", ComponentType.Toolbar))
        {
            Links.Items = new AdvObjectItems();
            AdvObjectItem Component = Links.Items.Add("Back", ComponentType.Button, HtmlButtonType.Ultra);
            Component.Action = new ActionResult(BaseUrl);
            Component.Title = new AdvObjectPart(User.Title(Titles.Back));
            Component.Image = new AdvObjectImage("Back.png");
            // Back leads to the landing page, and the page is registered under the insert address.
            return UltraPage.ShowPage(User, RunOption, User.GetUrl(RunOption, BaseUrl, "/insert/"), User.Title(Titles.Business), Result, "Business", "", "", Links, BaseDetail);
        }
    }


    /// <summary>
    /// Resolves the business that an action targets and returns its id: 0 for the base business, or
    /// -1 with the reason in Message. The sources are tried in this order: a BusinessId parameter,
    /// a BusinessProgramId parameter, then a business name taken from the URL after the method
    /// word. Only the first source present is used, so a bad BusinessId is never rescued by a
    /// program id or a name.
    /// </summary>
    public static int SelectBusiness(AdvUser User, RunOption RunOption, DetailList BaseDetail, string Method, out ActionMessage Message)
    {
        int BusinessId;
        // A BusinessId that is present but not numeric fails at once with a not-a-number note,
        // without trying the other sources.
        if (BaseDetail["BusinessId"] != null)
        {
            if (int.TryParse(BaseDetail["BusinessId"].ToString(), out BusinessId))
            {
                // Id 0 is accepted only for the admin group. Everyone else gets ErrorNotAccess,
                // with the id in the note.
                if (BusinessId == 0)
                {
                    if (User.IsAdminGroup)
                    {
                        Message = new ActionMessage(ResultType.Success, Messages.None, string.Empty);
                        return BusinessId;
                    }
                    else
                    {
                        Message = new ActionMessage(ResultType.Error, Messages.ErrorNotAccess, "BusinessId:" + BusinessId.ToString());
                        return -1;
                    }
                }
                else
                {
                    // Any other id must exist in the user's business collection, and the cached
                    // entry's id is returned. Example: businessId=5 returns 5 when the user has
                    // business 5; an id the user lacks returns -1 with ErrorFindBusiness and the
                    // note BusinessId:5.
                    Businesses Businesses = User.Businesses(RunOption);
                    if (Businesses != null && Businesses[BusinessId] != null)
                    {
                        Message = new ActionMessage(ResultType.Success, Messages.None, string.Empty);
                        return Businesses[BusinessId].BusinessId;
                    }
                    else
                    {
                        Message = new ActionMessage(ResultType.Error, Messages.ErrorFindBusiness, "BusinessId:" + BusinessId.ToString());
                        return -1;
                    }
                }
            }
            else
            {
                Message = new ActionMessage(ResultType.Error, Messages.ErrorFindBusiness, "BusinessId is not number");
                return -1;
            }
        }
        else if (BaseDetail["BusinessProgramId"] != null)
        {
            // A program id is mapped to its business through the BusinessPrograms table. The
            // business found must still be in the user's collection, so a program that belongs to
            // a business the user lacks yields -1.
            if (!int.TryParse(BaseDetail["BusinessProgramId"].ToString(), out int BusinessProgramId))
            {
                Message = new ActionMessage(ResultType.Error, Messages.ErrorFindBusiness, "BusinessProgramId is not number");
                return -1;
            }
            using (SqlOption SqlOption = new SqlOption())
            {
                using (AdvData Businesses = User.Business(RunOption).Query().ExecSQL(User, RunOption, SqlOption, "Select top 1 * from BusinessPrograms where BusinessProgramId=" + BusinessProgramId.ToString()))
                {
                    // When no program row matches, the method also returns -1 with
                    // ErrorFindBusiness.
                    if (Businesses.Read())
                    {
                        // The condition holds three checks: the BusinessId column is present, it
                        // parses as an int, and the user's collection, which the ?. operator
                        // allows to be null, holds that id.
                        if (Businesses["BusinessId"] != null && int.TryParse(Businesses["BusinessId"].ToString(), out BusinessId) && User.Businesses(RunOption)?[BusinessId] != null)
                        {
                            Message = new ActionMessage(ResultType.Success, Messages.None, string.Empty);
                            return BusinessId;
                        }
                        else
                        {
                            Message = new ActionMessage(ResultType.Error, Messages.ErrorFindBusiness, "BusinessId");
                            return -1;
                        }
                    }
                    else
                    {
                        Message = new ActionMessage(ResultType.Error, Messages.ErrorFindBusiness, "BusinessId is not number");
                        return -1;
                    }
                }
            }
        }
        else
        {
            // With neither id parameter, the business name is the action word read relative to
            // BaseUrl plus the lowercased method and a slash. Delete's confirm link uses this
            // form: a path ending in /delete/<BusinessName>/ names the business only in the path.
            string BusinessName = Code.GetActionType(User, RunOption, BaseDetail, User.GetUrl(RunOption, BaseUrl, Method.ToLower() + "/"));
            // An empty name, as with a bare per-business word and no id, fails with the note
            // "BusinessName:" followed by nothing.
            if (string.IsNullOrEmpty(BusinessName))
            {
                Message = new ActionMessage(ResultType.Error, Messages.ErrorFindBusiness, "BusinessName:" + BusinessName);
                return -1;
            }
            else
            {
                Businesses Businesses = User.Businesses(RunOption);
                // The name is looked up in the same per-user collection as ids, and the cached
                // entry's BusinessId is returned.
                if (Businesses != null && Businesses[BusinessName] != null)
                {
                    Message = new ActionMessage(ResultType.Success, Messages.None, string.Empty);
                    return Businesses[BusinessName].BusinessId;
                }
                else
                {
                    Message = new ActionMessage(ResultType.Error, Messages.ErrorFindBusiness, User.Title(Titles.BusinessName) + ":" + BusinessName);
                    return -1;
                }
            }
        }
    }

    /// <summary>
    /// Shows one business read-only, with buttons for its actions. A missing row, or one marked
    /// Deleted, gives an error note and a warning log instead of the details. When present, the
    /// business title is appended to the page heading.
    /// </summary>
    public static ActionResult Detail(AdvUser User, RunOption RunOption, DetailList BaseDetail, int BusinessId)
    {
        string Title = "";
        using (SqlOption SqlOption = new SqlOption())
        {
            using (DetailList Details = User.Business(RunOption).Query().ExecSQL(User, RunOption, SqlOption, "Select top 1 * from Businesses where (BusinessId=" + BusinessId.ToString() + ")and(Deleted=0)").ToRowDetail())
            {
                ActionResult Result = UltraPage.PageHeader(User, RunOption, BaseDetail);
                // ToRowDetail holds the fields of the single row read; a Count of 0 means no row
                // matched the id with Deleted=0.
                if (Details.Count == 0)
                {
                    Application.Savelog(User, RunOption, LogType.Warning, ResultType.UnKnown, "EditBusiness", User.Message(Messages.ErrorFindBusiness), User.Title(Titles.BusinessId) + ":" + BusinessId.ToString());
                    Result.Append(UltraPage.ShowNote(User, RunOption, ResultType.Error, User.Title(Titles.Business), User.Message(Messages.ErrorFindBusiness), "", "", ""));
                }
                else
                {
                    // Title stays empty when the row has no BusinessTitle, which leaves the
                    // heading as the ShowBusiness title alone.
                    if (Details["BusinessTitle"] != null)
                    {
                        Title = Details["BusinessTitle"].ToString();
                    }
                    string BusinessName = Details["BusinessName"].ToString();
                    using (AdvObjectItem Page = new AdvObjectItem("page", ComponentType.Division))
                    {
                        Page.Items = new AdvObjectItems();
                        AdvObjectItem Portlet = Page.Items.Add("Body", ComponentType.Portlet);
                        Portlet.Items = new AdvObjectItems();
                        Portlet.Title = new AdvObjectPart(User.Title(Titles.Detail));
                        AdvObjectItem Row = Portlet.Items.Add("BodyRow", ComponentType.Division);
                        Row.Items = new AdvObjectItems();
                        // The body row splits into Left, with sp-c-8, for the labels and Right,
                        // with sp-c-4, for the logo picture.
                        AdvObjectItem Left = Row.Items.AddByDivision("Left", ComponentType.Page, "sp-c-8");
                        Left.Items = new AdvObjectItems();

                        // The language label shows the stored LanguageId value as it is, not a
                        // language name.
                        AdvObjectItem Item = Left.Items.Add("Language", ComponentType.Label);
                        Item.Title = new AdvObjectPart(User.Title(Titles.Language));
                        if (Details["LanguageId"] != null)
                        {
                            Item.Value = new ActionResult(Details["LanguageId"].ToString());
                        }
                        Item = Left.Items.Add("BusinessName", ComponentType.Label);
                        Item.Title = new AdvObjectPart(User.Title(Titles.BusinessName));
                        if (Details["BusinessName"] != null)
                        {
                            Item.Value = new ActionResult(Details["BusinessName"].ToString());
                        }
                        Item.AddAttribute(ItemAttribute.ColCount, 6);
                        Item = Left.Items.Add("BusinessTitle", ComponentType.Label);
                        Item.Title = new AdvObjectPart(User.Title(Titles.BusinessTitle));
                        if (Details["BusinessTitle"] != null)
                        {
                            Item.Value = new ActionResult(Details["BusinessTitle"].ToString());
                        }
                        Item.AddAttribute(ItemAttribute.ColCount, 6);
                        Item = Left.Items.Add("BusinessAddress", ComponentType.Label);
                        Item.Title = new AdvObjectPart(User.Title(Titles.Address));
                        if (Details["BusinessAddress"] != null)
                        {
                            Item.Value = new ActionResult(Details["BusinessAddress"].ToString());
                        }
                        Item = Left.Items.Add("BusinessTaxId", ComponentType.Label);
                        Item.Title = new AdvObjectPart(User.Title(Titles.TaxCode));
                        if (Details["BusinessTaxId"] != null)
                        {
                            Item.Value = new ActionResult(Details["BusinessTaxId"].ToString());
                        }
                        Item = Left.Items.Add("BusinessTel", ComponentType.Label);
                        Item.Title = new AdvObjectPart(User.Title(Titles.Telephone));
                        if (Details["BusinessTel"] != null)
                        {
                            Item.Value = new ActionResult(Details["BusinessTel"].ToString());
                        }
                        Item = Left.Items.Add("BusinessPost", ComponentType.Label);
                        Item.Title = new AdvObjectPart(User.Title(Titles.PostCode));
                        if (Details["BusinessPost"] != null)
                        {
                            Item.Value = new ActionResult(Details["BusinessPost"].ToString());
                        }
                        Item = Left.Items.Add("BusinessWebsite", ComponentType.Label);
                        Item.Title = new AdvObjectPart(User.Title(Titles.WebSite));
                        if (Details["BusinessWebsite"] != null)
                        {
                            Item.Value = new ActionResult(Details["BusinessWebsite"].ToString());
                        }
                        Item.AddAttribute(ItemAttribute.ColCount, 6);
                        Item = Left.Items.Add("BusinessEmail", ComponentType.Label);
                        Item.Title = new AdvObjectPart(User.Title(Titles.Email));
                        if (Details["BusinessEmail"] != null)
                        {
                            Item.Value = new ActionResult(Details["BusinessEmail"].ToString());
                        }
                        Item.AddAttribute(ItemAttribute.ColCount, 6);
                        Item = Left.Items.Add("BusinessDomain", ComponentType.Label);
                        Item.Title = new AdvObjectPart(User.Title(Titles.Domain));
                        if (Details["BusinessDomain"] != null)
                        {
                            Item.Value = new ActionResult(Details["BusinessDomain"].ToString());
                        }
                        Item.AddAttribute(ItemAttribute.ColCount, 6);
                        Item = Left.Items.Add("BusinessDirectory", ComponentType.Label);
                        Item.Title = new AdvObjectPart(User.Title(Titles.Directory));
                        if (Details["BusinessDirectory"] != null)
                        {
                            Item.Value = new ActionResult(Details["BusinessDirectory"].ToString());
                        }
                        Item.AddAttribute(ItemAttribute.ColCount, 6);
                        AdvObjectItem Right = Row.Items.AddByDivision("Right", ComponentType.Page, "sp-c-4");
                        Right.Items = new AdvObjectItems();

                        Item = Right.Items.Add("BusinessLogo", ComponentType.Picture);
                        Item.Title = new AdvObjectPart(User.Title(Titles.BusinessLogo));
                        if (Details["BusinessLogo"] != null)
                        {
                            Item.Value = new ActionResult(Details["BusinessLogo"].ToString());
                        }
                        // A second portlet below the details holds the action buttons; both
                        // portlets are compiled together as one Page.
                        AdvObjectItem Footer = Page.Items.Add("Header", ComponentType.Portlet);
                        Footer.Items = new AdvObjectItems();
                        Footer.Title = new AdvObjectPart(User.Title(Titles.Actions));
                        AdvObjectItem Buttons = Footer.Items.Add("Header", ComponentType.Buttons);
                        Buttons.Items = new AdvObjectItems();
                        // These buttons repeat the list card's menu for this concrete id, leave
                        // out Detail itself and add Copy. Delete, Register and Copy open as
                        // dialogs.
                        AdvObjectItem Button = Buttons.Items.Add("Edit", SystemElementType.LinkIcon);
                        Button.Action = User.CreateUrl(RunOption, BaseUrl, "/Edit/?BusinessId=" + BusinessId.ToString());
                        Button.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/Edit.png"));
                        Button.Title = new AdvObjectPart(User.Title(Titles.Edit));
                        Button = Buttons.Items.Add("Connection", SystemElementType.LinkIcon);
                        Button.Action = User.CreateUrl(RunOption, BaseUrl, "/Connection/?BusinessId=" + BusinessId.ToString());
                        Button.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/Connection.png"));
                        Button.Title = new AdvObjectPart(User.Title(Titles.Connection));
                        Button = Buttons.Items.Add("Default", SystemElementType.LinkIcon);
                        Button.Action = User.CreateUrl(RunOption, BaseUrl, "/Default/?BusinessId=" + BusinessId.ToString());
                        Button.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/Default.png"));
                        Button.Title = new AdvObjectPart(User.Title(Titles.Default));
                        Button = Buttons.Items.Add("Program", SystemElementType.LinkIcon);
                        Button.Action = User.CreateUrl(RunOption, BaseUrl, "/program/?BusinessId=" + BusinessId.ToString());
                        Button.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/Program.png"));
                        Button.Title = new AdvObjectPart(User.Title(Titles.Program));
                        Button = Buttons.Items.Add("Manifest", SystemElementType.LinkIcon);
                        Button.Action = User.CreateUrl(RunOption, BaseUrl, "/manifest/?BusinessId=" + BusinessId.ToString());
                        Button.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/Manifest.png"));
                        Button.Title = new AdvObjectPart(User.Title(Titles.Manifest));
                        Button = Buttons.Items.Add("Icon", SystemElementType.LinkIcon);
                        Button.Action = User.CreateUrl(RunOption, BaseUrl, "/Icon/?BusinessId=" + BusinessId.ToString());
                        Button.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/favicon.png"));
                        Button.Title = new AdvObjectPart(User.Title(Titles.Icon));
                        Button = Buttons.Items.Add("Rule", SystemElementType.LinkIcon);
                        Button.Action = User.CreateUrl(RunOption, BaseUrl, "/rule/?BusinessId=" + BusinessId.ToString());
                        Button.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/rule.png"));
                        Button.Title = new AdvObjectPart(User.Title(Titles.Rule));
                        Button = Buttons.Items.Add("Access", SystemElementType.LinkIcon);
                        Button.Action = User.CreateUrl(RunOption, BaseUrl, "/Access/?BusinessId=" + BusinessId.ToString());
                        Button.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/Access.png"));
                        Button.Title = new AdvObjectPart(User.Title(Titles.Access));
                        Button = Buttons.Items.Add("Delete", SystemElementType.LinkIcon);
                        Button.Action = User.CreateUrl(RunOption, BaseUrl, "/delete/?BusinessId=" + BusinessId.ToString());
                        Button.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/delete.png"));
                        Button.Title = new AdvObjectPart(User.Title(Titles.Delete));
                        Button.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Dialog.ToString());
                        Button = Buttons.Items.Add("Register", SystemElementType.LinkIcon);
                        Button.Action = User.CreateUrl(RunOption, BaseUrl, "/register/?businessId=" + BusinessId.ToString());
                        Button.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/Register.png"));
                        Button.Title = new AdvObjectPart(User.Title(Titles.Register));
                        Button.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Dialog.ToString());
                        Button = Buttons.Items.Add("Copy", SystemElementType.LinkIcon);
                        Button.Action = User.CreateUrl(RunOption, BaseUrl, "/Copy/?BusinessId=" + BusinessId.ToString());
                        Button.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/Copy.png"));
                        Button.Title = new AdvObjectPart(User.Title(Titles.Copy));
                        Button.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Dialog.ToString());
                        // Only the found-row branch appends the compiled page; the not-found
                        // branch has already appended its note, and both branches then get the
                        // same toolbar.
                        Result.Append(ElementCompiler.Compile(User, RunOption, Page, RunOption.DrawOption, null, BaseDetail));
                    }
                }
                // Back returns to the list rather than the landing page, and the page is
                // registered under the list address.
                using (AdvObjectItem Links = new AdvObjectItem("PageLinks", ComponentType.Toolbar))
                {
                    Links.Items = new AdvObjectItems();
                    AdvObjectItem Component = Links.Items.Add("Back", ComponentType.Button);
                    Component.Action = User.CreateUrl(RunOption, BaseUrl, "/List/");
                    Component.Title = new AdvObjectPart(User.Title(Titles.Back));
                    Component.Image = new AdvObjectImage("Back.png");
                    return UltraPage.ShowPage(User, RunOption, User.GetUrl(RunOption, BaseUrl, "/list/"), User.Title(Titles.ShowBusiness) + Title, Result, "Business", "", "", Links, BaseDetail);
                }
            }
        }
    }

    /// <summary>
    /// Loads the stored row and draws BusinessForm from it, so every field and the hidden
    /// BusinessId start from the database values and Save takes the edit path. Without edit
    /// permission, only a note is returned.
    /// </summary>
    public static ActionResult Edit(AdvUser User, RunOption RunOption, DetailList BaseDetail, int BusinessId)
    {
        if (!RunOption.Access.CanEdit)
        {
            return UltraPage.ShowNote(User, RunOption, ResultType.Error, User.Title(Titles.EditBusiness), User.Message(Messages.ErrorNotEditAccess), "", "", "");
        }
        ActionResult Result = new ActionResult(ResultType.Success);
        using (SqlOption SqlOption = new SqlOption())
        {
            // This is the same single-row load with Deleted=0 as in Detail, so Edit cannot reopen
            // a business marked Deleted.
            using (DetailList Details = User.Business(RunOption).Query().ExecSQL(User, RunOption, SqlOption, "Select top 1 * from Businesses where (BusinessId=" + BusinessId.ToString() + ")and(Deleted=0)").ToRowDetail())
            {
                if (Details.Count == 0)
                {
                    // A missing row is logged and shown through Application.ShowProlog, and that
                    // result is returned at once, without the form or the toolbar.
                    return Application.ShowProlog(User, RunOption, LogType.Warning, ResultType.UnKnown, "EditBusiness", User.Message(Messages.ErrorFindBusiness), User.Title(Titles.BusinessId) + ":" + BusinessId.ToString());
                }
                // The stored row, not the request, prefills the form.
                Result = BusinessForm(User, RunOption, Details);
            }
        }
        using (AdvObjectItem Links = new AdvObjectItem("PageLinks", ComponentType.Toolbar))
        {
            Links.Items = new AdvObjectItems();
            AdvObjectItem Component = Links.Items.Add("Back", ComponentType.Button, HtmlButtonType.Ultra);
            Component.Action = User.CreateUrl(RunOption, BaseUrl, "/list/");
            Component.Title = new AdvObjectPart(User.Title(Titles.Back));
            Component.Image = new AdvObjectImage("Back.png");
            // The page address is the edit URL without the id; the form's hidden field carries the
            // id back to Save.
            return UltraPage.ShowPage(User, RunOption, User.GetUrl(RunOption, BaseUrl, "/edit/"), User.Title(Titles.EditBusiness), Result, "Business", "", "", Links, BaseDetail);
        }

    }

    /// <summary>
    /// Deletes a business in two steps. Without delete permission, or when the user's collection
    /// holds exactly one business, a warning is logged and shown with a Back button to
    /// /admin/business/. Otherwise, a request without Confirm shows the business summary with a
    /// Delete button, and a request with Confirm deletes through ProDelete and sends the browser to
    /// the list.
    /// </summary>
    public static ActionResult Delete(AdvUser User, RunOption RunOption, DetailList BaseDetail, int BusinessId)
    {
        if (!RunOption.Access.CanDelete)
        {
            // The refusal is logged as a warning before the warning page is drawn.
            Application.Savelog(User, RunOption, LogType.Warning, ResultType.UnKnown, "DeleteBusiness", "Error", User.Message(Messages.ErrorNotDeleteAccess));
            using (AdvObjectItem Links = new AdvObjectItem("PageLinks", ComponentType.Toolbar))
            {
                Links.Items = new AdvObjectItems();
                AdvObjectItem Component = Links.Items.Add("Back", ComponentType.Button, HtmlButtonType.Ultra);
                Component.Action = User.CreateUrl(RunOption, "/admin/business/");
                Component.Title = new AdvObjectPart(User.Title(Titles.Back));
                Component.Image = new AdvObjectImage("Back.png");
                return UltraPage.ShowWarning(User, RunOption, "/admin/business/", "Back.png", Titles.DeleteBusiness, Messages.ErrorNotDeleteAccess, Suggestions.CheckAccess, "", "", Links, BaseDetail);
            }
        }
        else if (User.Businesses(RunOption).Count == 1)
        {
            // Reached when the user's collection holds exactly one business. That business is
            // kept, and ErrorNotDeleteUse is shown instead of the access message.
            Application.Savelog(User, RunOption, LogType.Warning, ResultType.UnKnown, "DeleteBusiness", "Error", User.Message(Messages.ErrorDeleteAccess));
            using (AdvObjectItem Links = new AdvObjectItem("PageLinks", ComponentType.Toolbar))
            {
                Links.Items = new AdvObjectItems();
                AdvObjectItem Component = Links.Items.Add("Back", ComponentType.Button, HtmlButtonType.Ultra);
                Component.Action = User.CreateUrl(RunOption, "/admin/business/");
                Component.Title = new AdvObjectPart(User.Title(Titles.Back));
                Component.Image = new AdvObjectImage("Back.png");
                return UltraPage.ShowWarning(User, RunOption, "/admin/business/", "Back.png", Titles.DeleteBusiness, Messages.ErrorNotDeleteUse, Suggestions.CheckAccess, "", "", Links, BaseDetail);
            }
        }
        else
        {
            // The page header is only needed by the summary step; the confirm step returns
            // JavaScript instead of a page.
            ActionResult Result = UltraPage.PageHeader(User, RunOption, BaseDetail);
            // Only the presence of Confirm decides the step; its value is never read.
            if (BaseDetail["Confirm"] == null)
            {
                using (SqlOption SqlOption = new SqlOption())
                {
                    // The summary reloads the row with Deleted=0 so the user sees what is about to
                    // be removed. A missing row produces an error note inside the page instead.
                    using (DetailList Details = User.Business(RunOption).Query().ExecSQL(User, RunOption, SqlOption, "Select top 1 * from Businesses where (BusinessId=" + BusinessId.ToString() + ")and(Deleted=0)").ToRowDetail())
                    {
                        if (Details.Count == 0)
                        {
                            Application.Savelog(User, RunOption, LogType.Warning, ResultType.UnKnown, "EditBusiness", User.Title(Titles.Error), User.Message(Messages.ErrorFindBusiness));
                            Result.Append(UltraPage.ShowNote(User, RunOption, ResultType.Error, User.Title(Titles.Error), User.Message(Messages.ErrorFindBusiness), "", "", ""));
                        }
                        else
                        {
                            // The summary lists language, name, title, address, website, email and
                            // logo, followed by the Delete button.
                            using (AdvObjectItem Page = new AdvObjectItem("Page", ComponentType.Page))
                            {
                                Page.Items = new AdvObjectItems();
                                AdvObjectItem Item = Page.Items.Add("Language", ComponentType.Label);
                                Item.Title = new AdvObjectPart(User.Title(Titles.Language));
                                if (Details["LanguageId"] != null)
                                {
                                    Item.Value = new ActionResult(Details["LanguageId"].ToString());
                                }
                                Item = Page.Items.Add("BusinessName", ComponentType.Label);
                                Item.Title = new AdvObjectPart(User.Title(Titles.BusinessName));
                                if (Details["BusinessName"] != null)
                                {
                                    Item.Value = new ActionResult(Details["BusinessName"].ToString());
                                }
                                Item = Page.Items.Add("BusinessTitle", ComponentType.Label);
                                Item.Title = new AdvObjectPart(User.Title(Titles.BusinessTitle));
                                if (Details["BusinessTitle"] != null)
                                {
                                    Item.Value = new ActionResult(Details["BusinessTitle"].ToString());
                                }
                                Item = Page.Items.Add("BusinessAddress", ComponentType.Label);
                                Item.Title = new AdvObjectPart(User.Title(Titles.Address));
                                if (Details["BusinessAddress"] != null)
                                {
                                    Item.Value = new ActionResult(Details["BusinessAddress"].ToString());
                                }
                                Item = Page.Items.Add("BusinessWebsite", ComponentType.Label);
                                Item.Title = new AdvObjectPart(User.Title(Titles.WebSite));
                                if (Details["BusinessWebsite"] != null)
                                {
                                    Item.Value = new ActionResult(Details["BusinessWebsite"].ToString());
                                }
                                Item = Page.Items.Add("BusinessEmail", ComponentType.Label);
                                Item.Title = new AdvObjectPart(User.Title(Titles.Email));
                                if (Details["BusinessEmail"] != null)
                                {
                                    Item.Value = new ActionResult(Details["BusinessEmail"].ToString());
                                }
                                Item = Page.Items.Add("BusinessLogo", ComponentType.Picture);
                                Item.Title = new AdvObjectPart(User.Title(Titles.BusinessLogo));
                                if (Details["BusinessLogo"] != null)
                                {
                                    Item.Value = new ActionResult(Details["BusinessLogo"].ToString());
                                }
                                AdvObjectItem Deleteitem = Page.Items.Add("Delete", ComponentType.Button, HtmlButtonType.Ultra);
                                Deleteitem.Title = new AdvObjectPart(User.Title(Titles.Delete));
                                Deleteitem.Class.Append("sp-btn-delete");
                                // The confirm link names the business in the path and carries no
                                // businessId, so on the second request SelectBusiness resolves the
                                // business by name. Ultra_Type Run loads the response into
                                // divDeleteBusiness, where the notice and the redirect of the
                                // confirm branch run.
                                Deleteitem.Action = User.CreateUrl(RunOption, BaseUrl, "/delete/" + Details["BusinessName"].ToString() + "/?Confirm=True");
                                Deleteitem.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Run);
                                Deleteitem.AddAttribute(ItemAttribute.Ultra_Target, "divDeleteBusiness");
                                // divDeleteBusiness is left empty; it exists only as the
                                // Ultra_Target of the Delete button.
                                AdvObjectItem divBusiness = Page.Items.Add("divDeleteBusiness", ComponentType.Division);
                                Result.Append(ElementCompiler.Compile(User, RunOption, Page, RunOption.DrawOption, null, BaseDetail));
                            }
                        }
                    }
                }
                using (AdvObjectItem Links = new AdvObjectItem("PageLinks", ComponentType.Toolbar))
                {
                    Links.Items = new AdvObjectItems();
                    AdvObjectItem Component = Links.Items.Add("Back", ComponentType.Button, HtmlButtonType.Ultra);
                    Component.Action = new ActionResult(BaseUrl);
                    Component.Title = new AdvObjectPart(User.Title(Titles.Back));
                    Component.Image = new AdvObjectImage("Back.png");
                    return UltraPage.ShowPage(User, RunOption, User.GetUrl(RunOption, BaseUrl, "/edit/"), User.Title(Titles.DeleteBusiness), Result, "Business", "", "", Links, BaseDetail);
                }
            }
            else
            {
                using (DetailList DeleteDetail = new DetailList())
                {
                    // Only BusinessId is passed, matching the key column named in ProDelete's last
                    // argument.
                    DeleteDetail.Add("BusinessId", BusinessId, FieldType.Integer);
                    using (SqlOption SqlOption = new SqlOption())
                    {
                        // The delete is keyed on the id that SelectBusiness resolved, even though
                        // the confirm link passed the business name.
                        User.Business(RunOption).Query().ProDelete(User, RunOption, SqlOption, "Businesses", DeleteDetail, "BusinessId");
                    }
                    // After the delete, a success notice is chained with navigation to the list.
                    return JavaScript.ShowNotice(LogType.Success, User.Title(Titles.Result), User.Message(Messages.SuccessDelete), "").Append(JavaScript.ShowPage(User.GetUrl(RunOption, BaseUrl, "/List/"), ""));
                }
            }
        }
    }

    /// <summary>
    /// Handles both insert and edit. A new business (no positive BusinessId) needs the insert
    /// permission and an existing one the edit permission; BusinessControl.Save inserts or updates
    /// from the posted fields.
    /// </summary>
    public static ActionResult Save(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        // Example: a BusinessId of 7 requires CanEdit, while a missing id, 0, -3 or text that is
        // not a number requires CanInsert.
        if ((int.TryParse(BaseDetail["BusinessId"]?.ToString(), out int SavedBusinessId) && SavedBusinessId > 0) ? !RunOption.Access.CanEdit : !RunOption.Access.CanInsert)
        {
            return UltraPage.ShowNote(User, RunOption, ResultType.Error, User.Title(Titles.InsertBusiness), User.Message(Messages.ErrorNotInsertAccess), "", "", "");
        }
        // Name and title are checked before anything is built. If either is missing, a warning
        // notice is returned with CheckParam's note appended and shown in the form's divMessage.
        if (!Application.CheckParam(BaseDetail, new string[] { "BusinessName", "BusinessTitle" }, out ActionMessage Message))
        {
            return JavaScript.ShowNotice(LogType.Warning, User.Title(Titles.Warning), "Empty Business Name or Title" + Message.Note.ToString(), "");
        }
        Business Business = new Business(User, RunOption, 0, BaseDetail);
        SqlResult SqlResult = BusinessControl.Save(User, RunOption, Business);
        if (SqlResult.ResultType == ResultType.Success)
        {
            if (Business.BusinessId <= 0)
            {
                Application.Businesses.Add(Business);
            }
            // On success, the application-wide cache entry for this id, when one exists, takes the
            // saved values through Update, so later reads from Application.Businesses see them.
            Business BusinessCache = Application.Businesses[Business.BusinessId];
            if (BusinessCache != null)
            {
                BusinessCache.Update(Business);
            }
            // Success chains a notice with reloading BaseUrl. Failure below only shows an error
            // notice and leaves the posted form in place.
            return JavaScript.ShowNotice(LogType.Success, User.Title(Titles.Result), User.Message(Messages.SuccessSave), "").Append(JavaScript.ShowPage(BaseUrl, ""));
        }
        else
        {
            return JavaScript.ShowNotice(LogType.Error, User.Title(Titles.Error), User.Message(Messages.ErrorInSave), "");
        }
    }

    /// <summary>
    /// Asks the registration service about the configured RegKey and shows the reply as text. The
    /// request URL is PlatformDefault.WebSiteApp plus /services/apps/, with the key as a query
    /// parameter.
    /// </summary>
    public static ActionResult Register(AdvUser User, RunOption RunOption, DetailList BaseDetail, int BusinessId)
    {
        // Without a RegKey setting, the service is not contacted and a note asking for the key is
        // returned.
        if (Application.GetSetting("RegKey") == "")
        {
            return UltraPage.ShowNote(User, RunOption, ResultType.Error, User.Title(Titles.Register), "Set RegKey", "", "", "");
        }
        using (DetailList Details = new DetailList())
        {
            HttpStatusCode WebStatus;
            using (AdvWeb AdvWeb = new AdvWeb())
            {
                // The load waits up to 120 seconds. The returned status code, not the body,
                // decides between showing the reply and showing the connection note.
                string GetWeb = AdvWeb.Load(User, RunOption, new Uri(PlatformDefault.WebSiteApp + "/services/apps/?RegKey=" + Application.GetSetting("RegKey")), "", TimeSpan.FromSeconds(120), Details, out long _, out WebStatus).ToString();
                if (WebStatus == HttpStatusCode.OK)
                {
                    ActionResult Result = new ActionResult(ResultType.Success);
                    // The body is parsed as JSON into a DetailList and shown as text. A parse
                    // failure puts the exception message on the page instead of failing the
                    // request.
                    try
                    {
                        using (DetailList JsonDetails = JsonParser.ParserDetail(User, RunOption, GetWeb))
                        {
                            Result.Append(JsonDetails.ToString(false));
                        }
                    }
                    catch (Exception ex)
                    {
                        Result.Append(ex.Message);
                    }
                    using (AdvObjectItem Links = new AdvObjectItem("PageLinks", ComponentType.Toolbar))
                    {
                        Links.Items = new AdvObjectItems();
                        AdvObjectItem Component = Links.Items.Add("Back", ComponentType.Button, HtmlButtonType.Ultra);
                        Component.Action = new ActionResult(BaseUrl);
                        Component.Title = new AdvObjectPart(User.Title(Titles.Back));
                        Component.Image = new AdvObjectImage("Back.png");
                        return UltraPage.ShowPage(User, RunOption, User.GetUrl(RunOption, BaseUrl, "/register/"), "Register", Result, "", "", "", Links, BaseDetail);
                    }
                }
                else
                {
                    // Any status other than 200 OK produces this note, and the body is not shown.
                    return UltraPage.ShowNote(User, RunOption, ResultType.Error, User.Title(Titles.Register), "Cannot Connection WebSite", "", "", "");
                }
            }
        }
    }


    /// <summary>
    /// Rebuilds the application's business data through Application.InitialBusiness.
    /// </summary>
    public static ActionResult Refresh(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        // Only InitialStatus.Success chains the notice with reloading BaseUrl; any other status
        // shows just a warning notice.
        if (Application.InitialBusiness(User, RunOption) == InitialStatus.Success)
        {
            return JavaScript.ShowNotice(LogType.Information, User.Title(Titles.Result), "Business is Update", "").Append(JavaScript.ShowPage(BaseUrl, ""));
        }
        else
        {
            return JavaScript.ShowNotice(LogType.Warning, User.Title(Titles.Result), "Business is not Update", "");
        }
    }

    public static void InitialBusinessDefault()
    {
    }
}
