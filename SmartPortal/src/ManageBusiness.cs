/*
 * Serves the business administration pages under BaseUrl. Initial registers Draw as the handler.
 * Draw reads the action segment of the request and either answers at once (menu, list, insert
 * form, refresh, save, advance) or first resolves a business through SelectBusiness and passes its
 * id to a per-business page. SelectBusiness tries a BusinessId parameter, then a BusinessProgramId
 * row, then a business name in the URL, and accepts only ids in the user's own business list, with
 * 0 kept for admin-group users. Insert and Edit share BusinessForm, whose Save button posts back
 * through Draw to Save. Save and Delete keep Application.Businesses in step with the database.
 */
using System;
using System.Data;
using System.Collections.Generic;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Hosting;

using SmartPlatform.Security;
using SmartPlatform.Web;
using SmartPlatform.Compiler;


using System.Net.WebSockets;
using System.Security.Policy;
using System.Web;
using System.Text;
using System.Runtime.Intrinsics.X86;
using System.Net;


/// <summary>
/// All members are static. BaseUrl is the only field. Per-request state arrives through User,
/// RunOption and BaseDetail. The business list shared across requests lives in
/// Application.Businesses, which Save, Delete and Refresh change.
/// </summary>
internal static class ManageBusiness
{
    /// <summary>
    /// Registers ManageBusiness under its URL; its Draw routes the sub-pages.
    /// </summary>
    public static void Initial()
    {
        // Application.Add ties Draw to BaseUrl for the View, Edit, Save and Delete action types,
        // behind SecurityType.Login and drawn with the admin theme. The returned ActionItem is
        // filled in with its title, help and category, so those assignments can only come after
        // this call.
        ActionItem itm = Application.Add("platform.ManageBusiness", "ManageBusiness", Draw, new ActionType[] { ActionType.View, ActionType.Edit, ActionType.Save, ActionType.Delete }, SecurityType.Login, ThemesType.AdminThemes, BaseUrl, "/object/business.png");
        // ActTitle holds the key-style string "language.ManageBusiness" rather than a User.Title
        // value, since Initial has no user to ask for a localized title.
        itm.ActTitle = new AdvObjectPart("language.ManageBusiness");
        itm.SetHelp(HelpType.Text, "", BoardingType.None, "");
        // Files the action under ActionCategory.Platform for any listing that groups actions by
        // category.
        itm.ActionCategory = ActionCategory.Platform;
        InitialBusinessDefault();
    }
    /// <summary>
    /// Dispatches in two stages on the segment that Code.GetActionType reads after BaseUrl. Actions
    /// that concern no single business are matched first and never reach SelectBusiness. Every
    /// other segment needs a business, and the same segment then picks the per-business page.
    /// Example: /admin/business/list/ returns List at once, while
    /// /admin/business/edit/?BusinessId=7 resolves 7 through SelectBusiness and goes to Edit.
    /// </summary>
    public static ActionResult Draw(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        string MethodType = Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl);
        switch (MethodType)
        {
            // An empty segment, meaning the bare BaseUrl, shows the control menu built by Main.
            case "": return Main(User, RunOption, BaseDetail);
            case "list": return List(User, RunOption, BaseDetail);
            case "insert": return Insert(User, RunOption, BaseDetail);
            case "refresh": return Refresh(User, RunOption, BaseDetail);
            case "save": return Save(User, RunOption, BaseDetail);
            // Advance is handed whole to ManageBusinessAdvance.Draw, which gets no business id.
            case "advance": return ManageBusinessAdvance.Draw(User, RunOption, BaseDetail);
        }

        ActionMessage ActionMessage;
        // MethodType is passed on so that SelectBusiness can read a business name from the segment
        // after it when no id parameter is present. The out ActionMessage carries the reason for a
        // failed lookup.
        int BusinessId = SelectBusiness(User, RunOption, BaseDetail, MethodType, out ActionMessage);
        // -1 is the only failure value. The message and its note, such as "BusinessId:7" for an id
        // outside the user's list, are logged, and a warning page whose Back link returns to
        // BaseUrl is shown instead of any sub-page.
        if (BusinessId == -1)
        {
            Application.Savelog(User, RunOption, LogType.Error, ResultType.SmartException, Titles.Business, ActionMessage.Message, ActionMessage.Note.ToString());

            using (AdvObjectItem PageLinks = new AdvObjectItem("PageLinks", ComponentType.ItemGroup))
            {
                PageLinks.Items = new AdvObjectItems();

                ObjectItem ObjectItem;
                ObjectItem = PageLinks.Items.Add("Back", ComponentType.HtmlButton, HtmlButtonType.Link);
                ObjectItem.Action = User.CreateUrl(RunOption, BaseUrl);
                ObjectItem.Title = new AdvObjectPart(User.Title(Titles.Back));
                ObjectItem.Image = User.CreateIcon(RunOption, "/object/back.png");
                return UltraPage.ShowWarning(User, RunOption, BaseUrl, "Back.png", Titles.Warning, ActionMessage.Message, new Enum[] { Suggestions.BackItem }, ActionMessage.Note.ToString(), "", PageLinks, BaseDetail);
            }
        }

        // Id 0 is returned only to admin-group users who passed BusinessId=0. With it, only the
        // manifest, icon, begin and access pages can be reached. Any other segment, such as detail
        // or edit, falls to the default branch and gets the invalid-URL message.
        if (BusinessId == 0)
            switch (MethodType)
            {
                case "manifest": return ManageBusinessManifest.Draw(User, RunOption, BaseDetail, BusinessId);
                case "icon": return ManageBusinessIcon.Draw(User, RunOption, BaseDetail, BusinessId);
                case "begin": return ManageBusinessBegin.Draw(User, RunOption, BaseDetail, BusinessId);
                case "access": return ManageBusinessAccess.Draw(User, RunOption, BaseDetail, BusinessId);
                default: return new ActionResult(User.Message(Messages.InvalidUrl));
            }
        else
            switch (MethodType)
            {
                // A positive id reaches the full set of per-business pages. Detail, edit, delete
                // and register are built in this class; the rest are handed to their own classes
                // with the resolved id.
                case "detail": return Detail(User, RunOption, BaseDetail, BusinessId);
                case "edit": return Edit(User, RunOption, BaseDetail, BusinessId);
                case "delete": return Delete(User, RunOption, BaseDetail, BusinessId);
                case "register": return Register(User, RunOption, BaseDetail, BusinessId);
                case "token": return ManageBusinessToken.Draw(User, RunOption, BaseDetail, BusinessId);
                case "base": return ManageBusinessBase.Draw(User, RunOption, BaseDetail, BusinessId);
                case "connection": return ManageBusinessConnection.Draw(User, RunOption, BaseDetail, BusinessId);
                case "copy": return ManageBusinessCopy.Draw(User, RunOption, BaseDetail, BusinessId);
                case "rule": return ManageBusinessRule.Draw(User, RunOption, BaseDetail, BusinessId);
                case "program": return ManageBusinessProgram.Draw(User, RunOption, BaseDetail, BusinessId);
                case "manifest": return ManageBusinessManifest.Draw(User, RunOption, BaseDetail, BusinessId);
                case "icon": return ManageBusinessIcon.Draw(User, RunOption, BaseDetail, BusinessId);
                case "begin": return ManageBusinessBegin.Draw(User, RunOption, BaseDetail, BusinessId);
                case "default": return ManageBusinessDefault.Draw(User, RunOption, BaseDetail, BusinessId);
                case "access": return ManageBusinessAccess.Draw(User, RunOption, BaseDetail, BusinessId);
                case "parameter": return ManageBusinessParameter.Draw(User, RunOption, BaseDetail, BusinessId);
                case "setting": return ManageBusinesSetting.Draw(User, RunOption, BaseDetail, BusinessId);
                case "board": return ManageBusinessDashboard.Draw(User, RunOption, BaseDetail, BusinessId);
                case "start": return ManageBusinessStart.Draw(User, RunOption, BaseDetail, BusinessId);
                case "task": return ManageBusinessTask.Draw(User, RunOption, BaseDetail, BusinessId);
                case "file": return ManageBusinessFile.Draw(User, RunOption, BaseDetail, BusinessId);
                case "rewriting": return ManageBusinessRewriting.Draw(User, RunOption, BaseDetail, BusinessId);
                case "restrict": return ManageBusinessRestrict.Draw(User, RunOption, BaseDetail, BusinessId);
                case "backup": return ManageBusinessBackup.Draw(User, RunOption, BaseDetail, BusinessId);
                case "authorization": return ManageBusinessAuthorization.Draw(User, RunOption, BaseDetail, BusinessId);
                case "export": return ManageBusinessExport.Draw(User, RunOption, BaseDetail, BusinessId);
                default: return new ActionResult(User.Message(Messages.InvalidUrl));
            }
    }
    /// <summary>
    /// Builds the landing menu with two groups. Business Control holds List and Insert. Advance
    /// Business holds Refresh and Advance. Each button URL is BaseUrl plus a segment that Draw's
    /// first switch answers without a business id. The page header is created first and the
    /// compiled menu appended to it, so the header comes before the buttons.
    /// </summary>
    private static ActionResult Main(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        ActionResult Return = UltraPage.PageHeader(User, RunOption, BaseDetail.GetList());
        using (AdvObjectItem Page = new AdvObjectItem("Page", ComponentType.Division))
        {
            Page.Items = new AdvObjectItems();

            // Both groups use Layout4x8, a Html title item and a Form of FormButton items, so they
            // render alike.
            AdvObjectItem ActionLayout = Page.Items.Add("ActionLayout", LayoutElementType.Layout4x8);
            ActionLayout.Items = new AdvObjectItems();
            AdvObjectItem ActionTitle = ActionLayout.Items.Add("Title", ComponentType.Html);
            ActionTitle.Title = new AdvObjectPart(User.Title(Titles.Action));
            ActionTitle.Value = new ActionResult("Business Control");
            AdvObjectItem ActionButtons = ActionLayout.Items.Add("Buttons", ComponentType.Form);
            ActionButtons.Items = new AdvObjectItems();
            AdvObjectItem List = ActionButtons.Items.Add("List", SystemElementType.FormButton);
            List.Action = User.CreateUrl(RunOption, BaseUrl, "/List/");
            List.Title = new AdvObjectPart(User.Title(Titles.List));
            List.Image = User.CreateIcon(RunOption, "/object/List.png");
            List = ActionButtons.Items.Add("Insert", SystemElementType.FormButton);
            List.Action = User.CreateUrl(RunOption, BaseUrl, "/Insert/");
            List.Title = new AdvObjectPart(User.Title(Titles.Insert));
            List.Image = User.CreateIcon(RunOption, "/object/Insert.png");

            AdvObjectItem AdvanceLayout = Page.Items.Add("AdvanceLayout", LayoutElementType.Layout4x8);
            AdvanceLayout.Items = new AdvObjectItems();
            // ActionTitle, ActionButtons and List are reused for the second group. Each Add
            // returns a new item, so reassigning the variables leaves the first group's items as
            // they were.
            ActionTitle = AdvanceLayout.Items.Add("Title", ComponentType.Html);
            ActionTitle.Title = new AdvObjectPart(User.Title(Titles.Drivers));
            ActionTitle.Value = new ActionResult("Advance Business");
            ActionButtons = AdvanceLayout.Items.Add("Buttons", ComponentType.Form);
            ActionButtons.Items = new AdvObjectItems();
            List = ActionButtons.Items.Add("refresh", SystemElementType.FormButton);
            List.Action = User.CreateUrl(RunOption, BaseUrl, "/refresh/");
            List.Title = new AdvObjectPart(User.Title(Titles.Refresh));
            List.Image = User.CreateIcon(RunOption, "/object/refresh.png");
            List = ActionButtons.Items.Add("Advance", SystemElementType.FormButton);
            List.Action = User.CreateUrl(RunOption, BaseUrl, "/advance/");
            List.Title = new AdvObjectPart(User.Title(Titles.Advance));
            List.Image = User.CreateIcon(RunOption, "/object/Advance.png");



            // The menu is compiled while Page is still inside its using block. Only the resulting
            // ActionResult, appended to the header, outlives the block.
            Return.Append(ElementCompiler.Compile(User, RunOption, Page, RunOption.DrawOption, null, BaseDetail.GetList()));
        }

        using (AdvObjectItem PageLinks = new AdvObjectItem("PageLinks", ComponentType.ItemGroup))
        {
            PageLinks.Items = new AdvObjectItems();

            ObjectItem ObjectItem;
            ObjectItem = PageLinks.Items.Add("Back", ComponentType.HtmlButton, HtmlButtonType.Link);
            // This Back link leaves the business pages for /admin/platform/, while the sub-pages'
            // Back links return to BaseUrl or its list and detail pages.
            ObjectItem.Action = User.CreateUrl(RunOption, "/admin/platform/");
            ObjectItem.Title = new AdvObjectPart(User.Title(Titles.Back));
            ObjectItem.Image = User.CreateIcon(RunOption, "/object/back.png");
            return UltraPage.ShowPage(User, RunOption, BaseUrl, User.Title(Titles.Business), Return, "Business", "", "", PageLinks, BaseDetail);
        }
    }
    /// <summary>
    /// Shows the businesses as cards, filtered by the optional Text parameter that the header
    /// search form posts back to /list/. An absent or empty Text is passed to
    /// BusinessHandler.Search as the empty string.
    /// </summary>
    private static ActionResult List(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        ActionResult Return = UltraPage.PageHeader(User, RunOption, BaseDetail.GetList());
        string Text = "";
        if (!BaseDetail.IsNullOrEmpty("Text"))
            Text  = BaseDetail.Get("Text");
        using (AdvData Data = BusinessHandler.Search(User, RunOption, Text))
        {
            // Each row is adjusted before the reader is bound to the cards. BusinessTitle is
            // replaced by its translation in the user's language. A BusinessLogo that
            // ValidationCompiler.IsValidImage rejects is replaced by the default business icon, so
            // a card with a bad logo path still gets an image.
            while (Data.Read())
            {
                if (Data["BusinessTitle"] != null)
                    Data["BusinessTitle"] = User.Language.GetString(Data["BusinessTitle"].ToString());
                if (!ValidationCompiler.IsValidImage(User, RunOption, Data["BusinessLogo"].ToString()))
                    Data["BusinessLogo"] = User.GetIcon(RunOption, "/object/business.png");
            }

            using (AdvObjectItem Page = new AdvObjectItem("Page", ComponentType.Division))
            {
                Page.Items = new AdvObjectItems();
                // Right-to-left languages get the sp-r and sp-rtl classes on the outer division.
                if (User.Language.IsRightToLeft)
                    Page.Class.Append("sp-r sp-rtl");

                AdvObjectItem Header = Page.Items.Add("Header", ComponentType.Division, HtmlDivisionType.Header);
                Header.Items = new AdvObjectItems();
                Header.Class.Append("sp-header");
                // The search form targets BaseUrl, and both the text box and the submit button
                // carry /list/ as their action, so a search comes back to List with Text set. The
                // column sizes 8 and 4 split one row between the box and the button.
                AdvObjectItem HeaderForm = Header.Items.Add("HeaderForm", ComponentType.Form);
                HeaderForm.Items = new AdvObjectItems();
                HeaderForm.Action = User.CreateUrl(RunOption, BaseUrl);
                HeaderForm.Class.Append(PlatformClass.ClearFix);
                AdvObjectItem TextItem = HeaderForm.Items.Add("Text", ComponentType.TextBox);
                TextItem.Title = new AdvObjectPart(User.Title(Titles.Search));
                TextItem.Action = new ActionResult("/list/");
                TextItem.AddAttribute(ItemAttribute.ColumnSize, 8);
                AdvObjectItem Search = HeaderForm.Items.Add("Search", ComponentType.HtmlButton, HtmlButtonType.Submit);
                Search.Title = new AdvObjectPart(User.Title(Titles.Search));
                Search.Action = new ActionResult("/list/");
                Search.Class.Append(PlatformClass.FloatLeft); 
                Search.Class.Append(PlatformClass.Padding);
                Search.AddAttribute(ItemAttribute.ColumnSize, 4);

                AdvObjectItem Content = Page.Items.Add("Section", ComponentType.HtmlSection);
                Content.Items = new AdvObjectItems();
                // Binding the reader to this section makes the Card below a row template. The
                // bracketed column names in its image, links and texts, such as [BusinessId],
                // [BusinessTitle] and [BusinessLogo], refer to each bound row's values.
                Content.Data = Data;
                Content.Class.Append("sp-r");

                // AddByDivision wraps the card in an sp-c-3 division.
                AdvObjectItem Card = Content.Items.AddByDivision("Card", ComponentType.Card, "sp-c-3");
                Card.Items = new AdvObjectItems();
                Card.Image = new AdvObjectImage("[BusinessLogo]");
                // The card link and the footer header both lead to the detail page with businessId
                // in the query. SelectBusiness reads that parameter before any other source.
                Card.AddAttribute(ItemAttribute.Link, User.GetUrl(RunOption, BaseUrl, "/detail/?businessId=[BusinessId]"));
                Card.AddAttribute(ItemAttribute.ShowMode, HtmlCardType.Medium.ToString());
                Card.Title.Items = new AdvObjectItems();

                // The Visible section puts the eye icon among its items and the eye-slash icon in
                // its footer, and uses the row's ProgramVisible value read as a bool as its action
                // in VisibleArray mode. The Active section below repeats this pattern with
                // ProgramActive and two lightbulb icons.
                ObjectItem Name = Card.Title.Items.Add("Visible", ComponentType.HtmlSection);
                Name.AddAttribute(ItemAttribute.ShowMode, HtmlSectionType.VisibleArray.ToString());
                Name.Action = new ActionResult("[bool(ProgramVisible)]");
                ObjectItem NameVisibleIcon = Name.AddItem("VisibleIcon", ComponentType.HtmlIcon);
                NameVisibleIcon.AddAttribute(ItemAttribute.ShowMode, HtmlIconType.ImageOnly.ToString());
                NameVisibleIcon.Class.Append("fa fa-eye");
                Name.Footer.Items = new AdvObjectItems();
                ObjectItem NameHiddenIcon = Name.Footer.Items.Add("HiddenIcon", ComponentType.HtmlIcon);
                NameHiddenIcon.AddAttribute(ItemAttribute.ShowMode, HtmlIconType.ImageOnly.ToString());
                NameHiddenIcon.Class.Append("fa fa-eye-slash");

                ObjectItem Status = Card.Title.Items.Add("Active", ComponentType.HtmlSection);
                Status.AddAttribute(ItemAttribute.ShowMode, HtmlSectionType.VisibleArray.ToString());
                Status.Action = new ActionResult("[bool(ProgramActive)]");
                ObjectItem StatusActiveIcon = Status.AddItem("ActiveIcon", ComponentType.HtmlIcon);
                StatusActiveIcon.AddAttribute(ItemAttribute.ShowMode, HtmlIconType.ImageOnly.ToString());
                StatusActiveIcon.Class.Append("fa fa-lightbulb");
                Status.Footer.Items = new AdvObjectItems();
                ObjectItem StatusDisActiveIcon = Status.Footer.Items.Add("DeActivateIcon", ComponentType.HtmlIcon);
                StatusDisActiveIcon.AddAttribute(ItemAttribute.ShowMode, HtmlIconType.ImageOnly.ToString());
                StatusDisActiveIcon.Class.Append("fa fa-lightbulb-spalsh");


                Card.Footer.Items = new AdvObjectItems();
                ObjectItem Header1 = Card.Footer.Items.Add("Header", ComponentType.Html);
                Header1.Title = new AdvObjectPart("[BusinessTitle]");
                // The footer value joins id and title with a colon. For example, a row with id 7
                // and translated title Shop shows "7:Shop".
                Header1.Value = new ActionResult("[BusinessId]:[BusinessTitle]");
                Header1.Action = User.CreateUrl(RunOption, BaseUrl, "/detail/?businessId=[BusinessId]");

                // A top menu gives each card Detail, Edit and Program links, each carrying the
                // row's businessId.
                AdvObjectItem Menu = Card.Items.Add("Menu", ComponentType.Chooser, HtmlMenuType.Top);
                Menu.Items = new AdvObjectItems();
                ObjectItem DetailLink = Menu.Items.Add("Detail", ComponentType.Link);
                DetailLink.Action = User.CreateUrl(RunOption, BaseUrl, "/Detail/?businessId=[BusinessId]");
                DetailLink.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/Detail.png"));
                DetailLink.Title = new AdvObjectPart(User.Title(Titles.Detail));
                DetailLink.AddAttribute(ItemAttribute.CssClass, "sp-link-icon");
                DetailLink = Menu.Items.Add("Edit", ComponentType.Link);
                DetailLink.Action = User.CreateUrl(RunOption, BaseUrl, "/Edit/?businessId=[BusinessId]");
                DetailLink.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/Edit.png"));
                DetailLink.Title = new AdvObjectPart(User.Title(Titles.Edit));
                DetailLink.AddAttribute(ItemAttribute.CssClass, "sp-link-icon");
                DetailLink = Menu.Items.Add("Program", ComponentType.Link);
                DetailLink.Action = User.CreateUrl(RunOption, BaseUrl, "/program/?businessId=[BusinessId]");
                DetailLink.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/Program.png"));
                DetailLink.Title = new AdvObjectPart(User.Title(Titles.Program));
                DetailLink.AddAttribute(ItemAttribute.CssClass, "sp-link-icon");

                // Compilation happens inside the using block for Data, while the bound reader is
                // still open.
                Return = ElementCompiler.Compile(User, RunOption, Page, RunOption.DrawOption, null, BaseDetail.GetList());
            }
        }
        using (AdvObjectItem PageLinks = new AdvObjectItem("PageLinks", ComponentType.ItemGroup))
        {
            PageLinks.Items = new AdvObjectItems();

            ObjectItem ObjectItem;
            ObjectItem = PageLinks.Items.Add("Back", ComponentType.HtmlButton, HtmlButtonType.Link);
            ObjectItem.Action = User.CreateUrl(RunOption, BaseUrl);
            ObjectItem.Title = new AdvObjectPart(User.Title(Titles.Back));
            ObjectItem.Image = User.CreateIcon(RunOption, "/object/back.png");
            return UltraPage.ShowPage(User, RunOption, BaseUrl, User.Title(Titles.Business), Return, "Business", "", "", PageLinks, BaseDetail);
        }
    }
    /// <summary>
    /// Builds the form shared by Insert and Edit. Each field is prefilled from the BaseDetail entry
    /// of the same name when that entry exists. Insert passes the request parameters, and Edit
    /// passes the stored row wrapped in Parameters. A new record therefore starts with a fresh GUID
    /// key, the value from GetMaxOrder and the default language option, while an existing record
    /// shows its stored values. Text fields sit in a 10-column left division and three image
    /// uploads in a 2-column right division.
    /// </summary>
    private static ActionResult BusinessForm(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        using (AdvObjectItem Form = new AdvObjectItem("Form", ComponentType.Form))
        {
            Form.Items = new AdvObjectItems();
            Form.Action = User.CreateUrl(RunOption, BaseUrl);
            Form.Class.Append(PlatformClass.ClearFix);

            // The hidden BusinessId field carries an existing record's id back to Save. There a
            // positive value selects the edit access check and the ownership test through
            // SelectBusiness. When BaseDetail has no BusinessId, the field gets no value.
            AdvObjectItem Item = Form.Items.Add("BusinessId", ComponentType.Hidden);
            if (BaseDetail["BusinessId"] != null)
                Item.Value = new ActionResult(BaseDetail["BusinessId"].ToString());

            AdvObjectItem Left = Form.Items.Add("Left", ComponentType.Division);
            Left.Items = new AdvObjectItems();
            Left.AddAttribute(ItemAttribute.ColumnSize, "10");
            Item = Left.Items.Add("BusinessCode", ComponentType.TextBox);
            Item.Title = new AdvObjectPart(User.Title(Titles.Key));
            Item.ItemIsRequired = true;
            Item.ItemMaxLength = 64;
            // When no BusinessCode is given, a new GUID from Code.GetGuid fills the key box, which
            // is required and limited to 64 characters.
            if (BaseDetail["BusinessCode"] != null)
                Item.Value = new ActionResult(BaseDetail["BusinessCode"].ToString());
            else
                Item.Value = new ActionResult(Code.GetGuid());
            Item.AddAttribute(ItemAttribute.ColumnSize, "6");
            Item.Items = new AdvObjectItems();
            // The "..." link opens /platform/guid/ in a window and names BusinessCode as its
            // reference field, which ties the generated key to that box.
            AdvObjectItem BusinessIdAutomatic = Item.Items.Add("guid", ComponentType.HtmlButton, HtmlButtonType.Link);
            BusinessIdAutomatic.Title = new AdvObjectPart("...");
            BusinessIdAutomatic.Action = new ActionResult("/platform/guid/");
            BusinessIdAutomatic.AddAttribute(ItemAttribute.ShowMode, Ultra_Type.Window);
            BusinessIdAutomatic.AddAttribute(ItemAttribute.Reference, "BusinessCode");

            // BusinessCentral uses the Information text box type. Unlike the key, name and title
            // fields, it is neither required nor length-limited.
            Item = Left.Items.Add("BusinessCentral", ComponentType.TextBox, HtmlTextBoxType.Information);
            Item.Title = new AdvObjectPart(User.Title(Titles.BusinessCentral));
            if (BaseDetail["BusinessCentral"] != null)
                Item.Value = new ActionResult(BaseDetail["BusinessCentral"].ToString());
            Item.AddAttribute(ItemAttribute.ColumnSize, "6");

            // Name and title are required here with a 50-character limit. Save checks both again
            // with Application.CheckParam before writing.
            Item = Left.Items.Add("BusinessName", ComponentType.TextBox);
            Item.Title = new AdvObjectPart(User.Title(Titles.Name));
            Item.ItemIsRequired = true;
            Item.ItemMaxLength = 50;
            if (BaseDetail["BusinessName"] != null)
                Item.Value = new ActionResult(BaseDetail["BusinessName"].ToString());
            Item.AddAttribute(ItemAttribute.ColumnSize, "6");

            Item = Left.Items.Add("BusinessTitle", ComponentType.TextBox);
            Item.Title = new AdvObjectPart(User.Title(Titles.Title));
            Item.ItemIsRequired = true;
            Item.ItemMaxLength = 50;
            if (BaseDetail["BusinessTitle"] != null)
                Item.Value = new ActionResult(BaseDetail["BusinessTitle"].ToString());
            Item.AddAttribute(ItemAttribute.ColumnSize, "6");

            Item = Left.Items.Add("BusinessAddress", ComponentType.TextBox);
            Item.Title = new AdvObjectPart(User.Title(Titles.Address));
            Item.ItemMaxLength = 100;
            if (BaseDetail["BusinessAddress"] != null)
                Item.Value = new ActionResult(BaseDetail["BusinessAddress"].ToString());
            Item.AddAttribute(ItemAttribute.ColumnSize, "6");

            Item = Left.Items.Add("BusinessWebsite", ComponentType.TextBox);
            Item.Title = new AdvObjectPart(User.Title(Titles.WebSite));
            Item.ItemMaxLength = 100;
            // Website, email, telephone, post, database, domain and directory boxes get sp-ltr,
            // which keeps them left-to-right in a right-to-left page.
            Item.Class.Append("sp-ltr");
            if (BaseDetail["BusinessWebsite"] != null)
                Item.Value = new ActionResult(BaseDetail["BusinessWebsite"].ToString());
            Item.AddAttribute(ItemAttribute.ColumnSize, "6");

            Item = Left.Items.Add("BusinessEmail", ComponentType.TextBox);
            Item.Title = new AdvObjectPart(User.Title(Titles.Email));
            Item.ItemMaxLength = 100;
            Item.Class.Append("sp-ltr");
            if (BaseDetail["BusinessEmail"] != null)
                Item.Value = new ActionResult(BaseDetail["BusinessEmail"].ToString());
            Item.AddAttribute(ItemAttribute.ColumnSize, "6");

            Item = Left.Items.Add("BusinessTaxId", ComponentType.TextBox);
            Item.Title = new AdvObjectPart(User.Title(Titles.TaxId));
            Item.ItemMaxLength = 25;
            if (BaseDetail["BusinessTaxId"] != null)
                Item.Value = new ActionResult(BaseDetail["BusinessTaxId"].ToString());
            Item.AddAttribute(ItemAttribute.ColumnSize, "6");

            Item = Left.Items.Add("BusinessTel", ComponentType.TextBox);
            Item.Title = new AdvObjectPart(User.Title(Titles.Telephone));
            Item.Class.Append("sp-ltr");
            Item.ItemMaxLength = 25;
            if (BaseDetail["BusinessTel"] != null)
                Item.Value = new ActionResult(BaseDetail["BusinessTel"].ToString());
            Item.AddAttribute(ItemAttribute.ColumnSize, "6");

            Item = Left.Items.Add("BusinessPost", ComponentType.TextBox);
            Item.Title = new AdvObjectPart(User.Title(Titles.Fax));
            Item.Class.Append("sp-ltr");
            Item.ItemMaxLength = 25;
            if (BaseDetail["BusinessPost"] != null)
                Item.Value = new ActionResult(BaseDetail["BusinessPost"].ToString());
            Item.AddAttribute(ItemAttribute.ColumnSize, "6");

            // Language is required. Its options come from Application.Languages, showing
            // LanguageName and posting LanguageId. When LanguageId is absent, DefaultOption 0 is
            // set in place of a value.
            Item = Left.Items.Add("LanguageId", ComponentType.ListBox);
            Item.ItemIsRequired = true;
            Item.Title = new AdvObjectPart(User.Title(Titles.Language));
            Item.Data = LanguageHandler.ToData(User, RunOption, Application.Languages);
            Item.AddAttribute(ItemAttribute.DataField, "LanguageName");
            Item.AddAttribute(ItemAttribute.DataValueField, "LanguageId");
            if (BaseDetail["LanguageId"] != null)
                Item.Value = new ActionResult(BaseDetail["LanguageId"].ToString());
            else
                Item.AddAttribute(ItemAttribute.DefaultOption, 0);
            Item.AddAttribute(ItemAttribute.ColumnSize, "6");

            Item = Left.Items.Add("BusinessDataBase", ComponentType.TextBox);
            Item.Title = new AdvObjectPart(User.Title(Titles.DataBase));
            Item.Class.Append("sp-ltr");
            if (BaseDetail["BusinessDataBase"] != null)
                Item.Value = new ActionResult(BaseDetail["BusinessDataBase"].ToString());
            Item.AddAttribute(ItemAttribute.ColumnSize, "6");

            Item = Left.Items.Add("BusinessDomain", ComponentType.TextBox);
            Item.Title = new AdvObjectPart(User.Title(Titles.Domain));
            Item.Class.Append("sp-ltr");
            if (BaseDetail["BusinessDomain"] != null)
                Item.Value = new ActionResult(BaseDetail["BusinessDomain"].ToString());
            Item.AddAttribute(ItemAttribute.ColumnSize, "6");

            Item = Left.Items.Add("BusinessDirectory", ComponentType.TextBox);
            Item.Title = new AdvObjectPart(User.Title(Titles.Directory));
            Item.Class.Append("sp-ltr");
            if (BaseDetail["BusinessDirectory"] != null)
                Item.Value = new ActionResult(BaseDetail["BusinessDirectory"].ToString());
            Item.AddAttribute(ItemAttribute.ColumnSize, "6");

            // When BusinessOrder is absent, the order box starts with the value from
            // BusinessHandler.GetMaxOrder, turned into text.
            Item = Left.Items.Add("BusinessOrder", ComponentType.TextBox);
            Item.Title = new AdvObjectPart(User.Title(Titles.Order));
            if (BaseDetail["BusinessOrder"] != null)
                Item.Value = new ActionResult(BaseDetail["BusinessOrder"].ToString());
            else
                Item.Value = new ActionResult(BusinessHandler.GetMaxOrder(User, RunOption).ToString());
            // Zone, country, currency and calendar lists share one setup. Options come from
            // Application.Zones, Countries and Currencies or from CalendarTypes. Title is shown
            // and Id is posted, and an empty default option sits at index 0. A value is set only
            // when the matching parameter is present.
            AdvObjectItem Zones = Left.Items.Add("BusinessZone", ComponentType.ListBox);
            Zones.Title = new AdvObjectPart(User.Title(Titles.Zone));
            Zones.Data = ZoneHandler.ToData(User, RunOption, Application.Zones);
            if (BaseDetail["BusinessZone"] != null)
                Zones.Value = new ActionResult(BaseDetail["BusinessZone"].ToString());
            Zones.AddAttribute(ItemAttribute.DataField, "Title");
            Zones.AddAttribute(ItemAttribute.DataValueField, "Id");
            Zones.AddAttribute(ItemAttribute.RowsCount, "true");
            Zones.AddAttribute(ItemAttribute.DefaultOption, "");
            Zones.AddAttribute(ItemAttribute.DefaultIndex, "0");
            Zones.AddAttribute(ItemAttribute.ColumnSize, 6);
            AdvObjectItem Countrys = Left.Items.Add("BusinessCountry", ComponentType.ListBox);
            Countrys.Title = new AdvObjectPart(User.Title(Titles.Country));
            Countrys.Data = CountryHandler.ToData(User, RunOption, Application.Countries);
            if (BaseDetail["BusinessCountry"] != null)
                Countrys.Value = new ActionResult(BaseDetail["BusinessCountry"].ToString());
            Countrys.AddAttribute(ItemAttribute.DataField, "Title");
            Countrys.AddAttribute(ItemAttribute.DataValueField, "Id");
            Countrys.AddAttribute(ItemAttribute.RowsCount, "true");
            Countrys.AddAttribute(ItemAttribute.DefaultOption, "");
            Countrys.AddAttribute(ItemAttribute.DefaultIndex, "0");
            Countrys.AddAttribute(ItemAttribute.ColumnSize, 6);
            AdvObjectItem Currencys = Left.Items.Add("BusinessCurrency", ComponentType.ListBox);
            Currencys.Title = new AdvObjectPart(User.Title(Titles.Currency));
            Currencys.Data = CurrencyHandler.ToData(User, RunOption, Application.Currencies);
            if (BaseDetail["BusinessCurrency"] != null)
                Currencys.Value = new ActionResult(BaseDetail["BusinessCurrency"].ToString());
            Currencys.AddAttribute(ItemAttribute.DataField, "Title");
            Currencys.AddAttribute(ItemAttribute.DataValueField, "Id");
            Currencys.AddAttribute(ItemAttribute.RowsCount, "true");
            Currencys.AddAttribute(ItemAttribute.DefaultOption, "");
            Currencys.AddAttribute(ItemAttribute.DefaultIndex, "0");
            Currencys.AddAttribute(ItemAttribute.ColumnSize, 6);
            AdvObjectItem Calendar = Left.Items.Add("BusinessCalendar", ComponentType.ListBox);
            Calendar.Title = new AdvObjectPart(User.Title(Titles.Calendar));
            Calendar.Data = CalendarTypes.ToData(User, RunOption);
            if (BaseDetail["BusinessCalendar"] != null)
                Calendar.Value = new ActionResult(BaseDetail["BusinessCalendar"].ToString());
            Calendar.AddAttribute(ItemAttribute.DataField, "Title");
            Calendar.AddAttribute(ItemAttribute.DataValueField, "Id");
            Calendar.AddAttribute(ItemAttribute.RowsCount, "true");
            Calendar.AddAttribute(ItemAttribute.DefaultOption, "");
            Calendar.AddAttribute(ItemAttribute.DefaultIndex, "0");
            Calendar.AddAttribute(ItemAttribute.ColumnSize, 6);


            // The right division holds the logo, cover and background uploads, each storing a path
            // of at most 150 characters. Only the logo sets ShowMode Upload; cover and background
            // use the Cover image type.
            AdvObjectItem Right = Form.Items.Add("Right", ComponentType.Division);
            Right.Items = new AdvObjectItems();
            Right.AddAttribute(ItemAttribute.ColumnSize, "2");
            Item = Right.Items.Add("BusinessLogo", ComponentType.UploadImage);
            Item.Title = new AdvObjectPart(User.Title(Titles.Logo));
            Item.ItemMaxLength = 150;
            if (BaseDetail["BusinessLogo"] != null)
                Item.Value = new ActionResult(BaseDetail["BusinessLogo"].ToString());
            Item.AddAttribute(ItemAttribute.ShowMode, "Upload");
            Item = Right.Items.Add("BusinessCover", ComponentType.UploadImage, HtmlImageType.Cover);
            Item.Title = new AdvObjectPart(User.Title(Titles.Cover));
            Item.ItemMaxLength = 150;
            if (BaseDetail["BusinessCover"] != null)
                Item.Value = new ActionResult(BaseDetail["BusinessCover"].ToString());
            Item = Right.Items.Add("BusinessBackground", ComponentType.UploadImage, HtmlImageType.Cover);
            Item.Title = new AdvObjectPart(User.Title(Titles.Background));
            Item.ItemMaxLength = 150;
            if (BaseDetail["BusinessBackground"] != null)
                Item.Value = new ActionResult(BaseDetail["BusinessBackground"].ToString());



            // Save posts the form to the /save/ segment, which Draw answers through Save. Window
            // show mode, with Advance naming divMessage, points the reply at the division added
            // just below instead of a new page.
            Item = Form.Items.Add("Save", ComponentType.HtmlButton, HtmlButtonType.Submit);
            Item.Action = new ActionResult("/save/");
            Item.Title = new AdvObjectPart(User.Title(Titles.Save));
            Item.Class.Append(PlatformClass.FloatLeft);
            Item.Class.Append(PlatformClass.Padding);
            Item.AddAttribute(ItemAttribute.ShowMode, Ultra_Type.Window);
            Item.AddAttribute(ItemAttribute.Advance, "divMessage");

            Item = Form.Items.Add("divMessage", ComponentType.Division);
            Item.AddAttribute(ItemAttribute.ShowMode, HtmlDivisionType.Header.ToString());

            // BaseDetail's list also goes to Compile, besides supplying the prefilled values
            // above.
            return ElementCompiler.Compile(User, RunOption, Form, RunOption.DrawOption, BaseDetail.GetList());
        }
    }
    /// <summary>
    /// Requires AccessRole.Add; without it a note page is shown instead of the form. The form is
    /// prefilled from the request parameters, so any field missing from the request takes
    /// BusinessForm's default. The page URL is BaseUrl plus /insert/.
    /// </summary>
    public static ActionResult Insert(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        if (!RunOption.CheckAccess(User, AccessRole.Add))
            return UltraPage.ShowNote(User, RunOption, ResultType.AccessDeny, User.Title(Titles.Insert), User.Message(Messages.OperationAccessDenied), "", "", "");

        using (AdvObjectItem PageLinks = new AdvObjectItem("PageLinks", ComponentType.ItemGroup))
        {
            PageLinks.Items = new AdvObjectItems();

            ObjectItem ObjectItem;
            ObjectItem = PageLinks.Items.Add("Back", ComponentType.HtmlButton, HtmlButtonType.Link);
            ObjectItem.Action = User.CreateUrl(RunOption, BaseUrl);
            ObjectItem.Title = new AdvObjectPart(User.Title(Titles.Back));
            ObjectItem.Image = User.CreateIcon(RunOption, "/object/back.png");
            return UltraPage.ShowPage(User, RunOption, User.GetUrl(RunOption, BaseUrl, "/insert/"), User.Title(Titles.Business), BusinessForm(User, RunOption, BaseDetail), "Business", "", "", PageLinks, BaseDetail);
        }
    }
    /// <summary>
    /// Resolves the business a request concerns. It returns that business's id, 0 for the
    /// admin-wide case, or -1 with Message saying why. Three sources are tried in order: the
    /// BusinessId parameter, then the BusinessProgramId parameter through its stored row, then a
    /// business name in the URL after BaseUrl plus Method. A later source is consulted only when an
    /// earlier parameter is absent, or when BusinessProgramId is not a number. Any id other than 0
    /// must be in User.Businesses; otherwise the result is -1.
    /// </summary>
    public static int SelectBusiness(AdvUser User, RunOption RunOption, Parameters BaseDetail, string Method, out ActionMessage Message)
    {
        int BusinessId;
        if (BaseDetail["BusinessId"] != null)
        {
            // A BusinessId that is not an integer, such as "abc", ends the search with -1 and the
            // note "BusinessId is not number". It does not fall back to the other sources.
            if (int.TryParse(BaseDetail["BusinessId"].ToString(), out BusinessId))
            {
                if (BusinessId == 0)
                {
                    // Id 0 is returned without any list lookup, and only to admin-group users.
                    // Everyone else gets AccessDeny with the note "BusinessId:0".
                    if (User.IsAdminGroup)
                    {
                        Message = new ActionMessage(ResultType.Successful, Messages.None, string.Empty);
                        return BusinessId;
                    }
                    Message = new ActionMessage(ResultType.AccessDeny, Messages.None, "BusinessId:" + BusinessId.ToString());
                    return -1;
                }

                // Any other id is looked up in the user's business list, and the stored BusinessId
                // is returned. For example, BusinessId=7 returns 7 when the list holds business 7,
                // and -1 with note "BusinessId:7" when it does not. A null list also gives -1.
                Businesses Businesses = User.Businesses(RunOption);
                if ((Businesses != null) && (Businesses[BusinessId] != null))
                {
                    Message = new ActionMessage(ResultType.Successful, Messages.None, string.Empty);
                    return Businesses[BusinessId].BusinessId;
                }
                Message = new ActionMessage(ResultType.AccessDeny, Messages.InvalidUrl, "BusinessId:" + BusinessId.ToString());
                return -1;
            }
            Message = new ActionMessage(ResultType.AccessDeny, Messages.InvalidUrl, "BusinessId is not number");
            return -1;
        }


        // Program pages identify the business by BusinessProgramId. The program row is loaded, its
        // BusinessId column is read, and that id must also be in the user's list.
        if (BaseDetail["BusinessProgramId"] != null)
        {
            
            if (int.TryParse(BaseDetail["BusinessProgramId"].ToString(), out BusinessId))
            {
                using (AdvData Data = BusinessProgramHandler.Load(User, RunOption, BusinessId))
                {
                    if (Data.Read())
                    {
                        // BusinessId is reused as the out variable here. After this parse it holds
                        // the owning business's id, no longer the program id that was parsed
                        // before.
                        if (Data["BusinessId"] != null && int.TryParse(Data["BusinessId"].ToString(), out BusinessId) && User.Businesses(RunOption)?[BusinessId] != null)
                        {
                            Message = new ActionMessage(ResultType.Successful, Messages.None, string.Empty);
                            return BusinessId;
                        }

                        Message = new ActionMessage(ResultType.AccessDeny, Messages.InvalidUrl, "BusinessId");
                        return -1;
                    }
                    else
                    {
                        // No row for the program id gives -1. The note is the same one used for a
                        // non-numeric BusinessId.
                        Message = new ActionMessage(ResultType.AccessDeny, Messages.InvalidUrl, "BusinessId is not number");
                        return -1;
                    }
                }
            }
           
        }
        // With neither parameter, GetActionType runs against BaseUrl plus the lowercased Method
        // and a slash, so the segment after the method is read as a business name. Example:
        // /admin/business/delete/Shop/?Confirm=True with Method "delete" gives "Shop". Delete's
        // confirm link depends on this lookup.
        string businessName = Code.GetActionType(User, RunOption, BaseDetail.GetList(), User.GetUrl(RunOption, BaseUrl, Method.ToLower() + "/"));

        // An empty name, as when the URL stops at the method segment, gives -1 with an empty name
        // in the note.
        if (string.IsNullOrEmpty(businessName))
        {
            Message = new ActionMessage(ResultType.AccessDeny, Messages.InvalidUrl, "BusinessName:" + businessName);
            return -1;
        }


        // A name found in the user's list returns that business's id. A name outside the list
        // gives -1, with the localized Name title and the name in the note.
        Businesses businesses = User.Businesses(RunOption);
        if ((businesses != null) && (businesses[businessName] != null))
        {
            Message = new ActionMessage(ResultType.Successful, Messages.None, string.Empty);
            return businesses[businessName].BusinessId;
        }
        Message = new ActionMessage(ResultType.AccessDeny, Messages.InvalidUrl, User.Title(Titles.Name) + ":" + businessName);
        return -1;
    }
    /// <summary>
    /// Shows one business as a read-only panel of its main fields and logo, followed by three
    /// toolbars of links to its sub-pages. Every link carries BusinessId and _Source=Detail. Edit,
    /// Delete and Register in this class read _Source to point their Back link at this page.
    /// </summary>
    public static ActionResult Detail(AdvUser User, RunOption RunOption, Parameters BaseDetail, int BusinessId)
    {
        // The Business object is disposed when the using block ends. Its title is copied into a
        // string for the page title while it is still open.
        using (Business Business = BusinessHandler.Open(User, RunOption, BusinessId))
        {
            ActionResult Return = UltraPage.PageHeader(User, RunOption, BaseDetail.GetList());
            if (Business == null)
            {
                // A null from BusinessHandler.Open means no business for the id. It is logged
                // under "EditBusiness" and an access-denied note is returned.
                Application.Savelog(User, RunOption, LogType.Error, ResultType.SmartException, "EditBusiness", User.Message(Messages.InvalidUrl), User.Title(Titles.Business) + ":" + BusinessId.ToString());
                return UltraPage.ShowNote(User, RunOption, ResultType.AccessDeny, User.Title(Titles.Business), User.Message(Messages.InvalidUrl), "", "", "");
            }

            string BusinessTitle = Business.BusinessTitle.ToString();
            string Name = Business.BusinessName;

            using (AdvObjectItem Page = new AdvObjectItem("page", ComponentType.Division))
            {
                Page.Items = new AdvObjectItems();

                AdvObjectItem Header = Page.Items.Add("Body", ComponentType.ToolBar);
                Header.Items = new AdvObjectItems();
                Header.Title = new AdvObjectPart(User.Title(Titles.Detail));

                AdvObjectItem HeaderRow = Header.Items.Add("BodyRow", ComponentType.Division);
                HeaderRow.Items = new AdvObjectItems();

                // The body row splits into an sp-c-8 panel of fields and an sp-c-4 panel for the
                // logo. Inside the left panel, fields use ColumnSize 6 or 4.
                AdvObjectItem Body = HeaderRow.Items.AddByDivision("Left", ComponentType.Panel, "sp-c-8");
                Body.Items = new AdvObjectItems();
                Body.Class.Append("sp-p-flat");

                ObjectItem ObjectItem;
                ObjectItem = Body.Items.Add("BusinessCode", ComponentType.Html);
                ObjectItem.Title = new AdvObjectPart(User.Title(Titles.Key));
                if (Business.BusinessCode != null)
                    ObjectItem.Value = new ActionResult(Business.BusinessCode.ToString());
                ObjectItem.AddAttribute(ItemAttribute.ColumnSize, 6);

                ObjectItem = Body.Items.Add("BusinessName", ComponentType.Html);
                ObjectItem.Title = new AdvObjectPart(User.Title(Titles.Name));
                if (Business.BusinessName != null)
                    ObjectItem.Value = new ActionResult(Business.BusinessName.ToString());
                ObjectItem.AddAttribute(ItemAttribute.ColumnSize, 6);

                ObjectItem = Body.Items.Add("BusinessTitle", ComponentType.Html);
                ObjectItem.Title = new AdvObjectPart(User.Title(Titles.Title));
                if (Business.BusinessTitle != null)
                    ObjectItem.Value = new ActionResult(Business.BusinessTitle.ToString());
                ObjectItem.AddAttribute(ItemAttribute.ColumnSize, 6);

                // Language is shown as a list box bound to Application.Languages, with the stored
                // LanguageId as its value. That id is matched against the LanguageId values, and
                // LanguageName is the display field.
                ObjectItem = Body.Items.Add("Language", ComponentType.ListBox);
                ObjectItem.Title = new AdvObjectPart(User.Title(Titles.Language));
                ObjectItem.Value = new ActionResult(Business.LanguageId.ToString());
                ObjectItem.Data = LanguageHandler.ToData(User, RunOption, Application.Languages);
                ObjectItem.AddAttribute(ItemAttribute.DataField, "LanguageName");
                ObjectItem.AddAttribute(ItemAttribute.DataValueField, "LanguageId");
                ObjectItem.AddAttribute(ItemAttribute.ColumnSize, 6);

                ObjectItem = Body.Items.Add("BusinessTel", ComponentType.Html);
                ObjectItem.Title = new AdvObjectPart(User.Title(Titles.Telephone));
                if (Business.BusinessTel != null)
                    ObjectItem.Value = new ActionResult(Business.BusinessTel.ToString());
                ObjectItem.AddAttribute(ItemAttribute.ColumnSize, 4);

                ObjectItem = Body.Items.Add("BusinessWebsite", ComponentType.Html);
                ObjectItem.Title = new AdvObjectPart(User.Title(Titles.WebSite));
                if (Business.BusinessWebsite != null)
                    ObjectItem.Value = new ActionResult(Business.BusinessWebsite.ToString());
                ObjectItem.AddAttribute(ItemAttribute.ColumnSize, 4);

                ObjectItem = Body.Items.Add("BusinessDomain", ComponentType.Html);
                ObjectItem.Title = new AdvObjectPart(User.Title(Titles.Domain));
                if (Business.BusinessDomain != null)
                    ObjectItem.Value = new ActionResult(Business.BusinessDomain.ToString());
                ObjectItem.AddAttribute(ItemAttribute.ColumnSize, 4);


                AdvObjectItem Right = HeaderRow.Items.AddByDivision("Right", ComponentType.Panel, "sp-c-4");
                Right.Items = new AdvObjectItems();
                Right.Class.Append("sp-p-flat");

                ObjectItem = Right.Items.Add("BusinessLogo", ComponentType.UploadImage);
                ObjectItem.Title = new AdvObjectPart(User.Title(Titles.Logo));
                // A null or empty logo falls back to the program.png icon under /images/white/.
                if (!string.IsNullOrEmpty(Business.BusinessLogo))
                    ObjectItem.Image = new AdvObjectImage(Business.BusinessLogo.ToString());
                else
                    ObjectItem.Image = User.CreateIcon(RunOption, "/images/white/program.png");
                ObjectItem.Class.Append("sp-logo-large");


                // The first toolbar lists editing and configuration pages: edit, base, connection,
                // program, default, parameter, manifest, icon, rule, access, token, authorization,
                // restrict and rewriting. Each is a segment that Draw's positive-id switch maps to
                // a page.
                AdvObjectItem FormHeaderRow = Page.Items.Add("Header", ComponentType.ToolBar);
                FormHeaderRow.Items = new AdvObjectItems();
                FormHeaderRow.Title = new AdvObjectPart(User.Title(Titles.Edit));

                AdvObjectItem LinkPosition = FormHeaderRow.Items.Add("Header", ComponentType.Form);
                LinkPosition.Items = new AdvObjectItems();

                AdvObjectItem LinkOption = LinkPosition.Items.Add("Edit", SystemElementType.FormButton);
                LinkOption.Action = User.CreateUrl(RunOption, BaseUrl, "/Edit/?BusinessId=" + BusinessId.ToString() + "&_Source=Detail");
                LinkOption.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/Edit.png"));
                LinkOption.Title = new AdvObjectPart(User.Title(Titles.Edit));
                LinkOption = LinkPosition.Items.Add("Base", SystemElementType.FormButton);
                LinkOption.Action = User.CreateUrl(RunOption, BaseUrl, "/Base/?BusinessId=" + BusinessId.ToString() + "&_Source=Detail");
                LinkOption.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/Base.png"));
                LinkOption.Title = new AdvObjectPart(User.Title(Titles.Drivers));
                LinkOption = LinkPosition.Items.Add("Connection", SystemElementType.FormButton);
                LinkOption.Action = User.CreateUrl(RunOption, BaseUrl, "/Connection/?BusinessId=" + BusinessId.ToString() + "&_Source=Detail");
                LinkOption.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/Connection.png"));
                LinkOption.Title = new AdvObjectPart(User.Title(Titles.Connection));
                LinkOption = LinkPosition.Items.Add("Program", SystemElementType.FormButton);
                LinkOption.Action = User.CreateUrl(RunOption, BaseUrl, "/program/?BusinessId=" + BusinessId.ToString() + "&_Source=Detail");
                LinkOption.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/Program.png"));
                LinkOption.Title = new AdvObjectPart(User.Title(Titles.Program));
                LinkOption = LinkPosition.Items.Add("Default", SystemElementType.FormButton);
                LinkOption.Action = User.CreateUrl(RunOption, BaseUrl, "/Default/?BusinessId=" + BusinessId.ToString() + "&_Source=Detail");
                LinkOption.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/Default.png"));
                LinkOption.Title = new AdvObjectPart(User.Title(Titles.Primaries));
                LinkOption = LinkPosition.Items.Add("Parameter", SystemElementType.FormButton);
                LinkOption.Action = User.CreateUrl(RunOption, BaseUrl, "/Parameter/?BusinessId=" + BusinessId.ToString() + "&_Source=Detail");
                LinkOption.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/Parameter.png"));
                LinkOption.Title = new AdvObjectPart(User.Title(Titles.App));
                LinkOption = LinkPosition.Items.Add("Manifest", SystemElementType.FormButton);
                LinkOption.Action = User.CreateUrl(RunOption, BaseUrl, "/manifest/?BusinessId=" + BusinessId.ToString() + "&_Source=Detail");
                LinkOption.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/Manifest.png"));
                LinkOption.Title = new AdvObjectPart(User.Title(Titles.Manifest));
                LinkOption = LinkPosition.Items.Add("Icon", SystemElementType.FormButton);
                LinkOption.Action = User.CreateUrl(RunOption, BaseUrl, "/Icon/?BusinessId=" + BusinessId.ToString() + "&_Source=Detail");
                LinkOption.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/favicon.png"));
                LinkOption.Title = new AdvObjectPart(User.Title(Titles.Logo));
                LinkOption = LinkPosition.Items.Add("Rule", SystemElementType.FormButton);
                LinkOption.Action = User.CreateUrl(RunOption, BaseUrl, "/rule/?BusinessId=" + BusinessId.ToString() + "&_Source=Detail");
                LinkOption.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/rule.png"));
                LinkOption.Title = new AdvObjectPart(User.Title(Titles.Rule));
                LinkOption = LinkPosition.Items.Add("Access", SystemElementType.FormButton);
                LinkOption.Action = User.CreateUrl(RunOption, BaseUrl, "/Access/?BusinessId=" + BusinessId.ToString() + "&_Source=Detail");
                LinkOption.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/Access.png"));
                LinkOption.Title = new AdvObjectPart(User.Title(Titles.Access));
                LinkOption = LinkPosition.Items.Add("Token", SystemElementType.FormButton);
                LinkOption.Action = User.CreateUrl(RunOption, BaseUrl, "/Token/?BusinessId=" + BusinessId.ToString() + "&_Source=Detail");
                LinkOption.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/Token.png"));
                LinkOption.Title = new AdvObjectPart(User.Title(Titles.AccessToken));
                LinkOption = LinkPosition.Items.Add("Authorization", SystemElementType.FormButton);
                LinkOption.Action = User.CreateUrl(RunOption, BaseUrl, "/Authorization/?BusinessId=" + BusinessId.ToString() + "&_Source=Detail");
                LinkOption.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/Authorization.png"));
                LinkOption.Title = new AdvObjectPart(User.Title(Titles.Authentication));
                LinkOption = LinkPosition.Items.Add("restrict", SystemElementType.FormButton);
                LinkOption.Action = User.CreateUrl(RunOption, BaseUrl, "/restrict/?BusinessId=" + BusinessId.ToString() + "&_Source=Detail");
                LinkOption.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/restrict.png"));
                LinkOption.Title = new AdvObjectPart(User.Title(Titles.Restrict));
                LinkOption = LinkPosition.Items.Add("ReWriting", SystemElementType.FormButton);
                LinkOption.Action = User.CreateUrl(RunOption, BaseUrl, "/ReWriting/?BusinessId=" + BusinessId.ToString() + "&_Source=Detail");
                LinkOption.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/ReWriting.png"));
                LinkOption.Title = new AdvObjectPart(User.Title(Titles.Rule));

                // The second toolbar lists the advanced pages: settings, dashboard, begin,
                // start-up, scheduled tasks, files and backup.
                FormHeaderRow = Page.Items.Add("Header", ComponentType.ToolBar);
                FormHeaderRow.Items = new AdvObjectItems();
                FormHeaderRow.Title = new AdvObjectPart(User.Title(Titles.Advance));

                LinkPosition = FormHeaderRow.Items.Add("Header", ComponentType.Form);
                LinkPosition.Items = new AdvObjectItems();

                LinkOption = LinkPosition.Items.Add("setting", SystemElementType.FormButton);
                LinkOption.Action = User.CreateUrl(RunOption, BaseUrl, "/setting/?BusinessId=" + BusinessId.ToString() + "&_Source=Detail");
                LinkOption.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/setting.png"));
                LinkOption.Title = new AdvObjectPart(User.Title(Titles.Setting));
                LinkOption = LinkPosition.Items.Add("board", SystemElementType.FormButton);
                LinkOption.Action = User.CreateUrl(RunOption, BaseUrl, "/board/?BusinessId=" + BusinessId.ToString() + "&_Source=Detail");
                LinkOption.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/board.png"));
                LinkOption.Title = new AdvObjectPart(User.Title(Titles.DashBoard));
                LinkOption = LinkPosition.Items.Add("begin", SystemElementType.FormButton);
                LinkOption.Action = User.CreateUrl(RunOption, BaseUrl, "/begin/?BusinessId=" + BusinessId.ToString() + "&_Source=Detail");
                LinkOption.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/begin.png"));
                LinkOption.Title = new AdvObjectPart(User.Title(Titles.Business));
                LinkOption = LinkPosition.Items.Add("start", SystemElementType.FormButton);
                LinkOption.Action = User.CreateUrl(RunOption, BaseUrl, "/start/?BusinessId=" + BusinessId.ToString() + "&_Source=Detail");
                LinkOption.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/start.png"));
                LinkOption.Title = new AdvObjectPart(User.Title(Titles.StartUp));
                LinkOption = LinkPosition.Items.Add("task", SystemElementType.FormButton);
                LinkOption.Action = User.CreateUrl(RunOption, BaseUrl, "/task/?BusinessId=" + BusinessId.ToString() + "&_Source=Detail");
                LinkOption.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/task.png"));
                LinkOption.Title = new AdvObjectPart(User.Title(Titles.Schedule));
                LinkOption = LinkPosition.Items.Add("file", SystemElementType.FormButton);
                LinkOption.Action = User.CreateUrl(RunOption, BaseUrl, "/file/?BusinessId=" + BusinessId.ToString() + "&_Source=Detail");
                LinkOption.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/file.png"));
                LinkOption.Title = new AdvObjectPart(User.Title(Titles.FTPFile));
                LinkOption = LinkPosition.Items.Add("Backup", SystemElementType.FormButton);
                LinkOption.Action = User.CreateUrl(RunOption, BaseUrl, "/Backup/?BusinessId=" + BusinessId.ToString() + "&_Source=Detail");
                LinkOption.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/Backup.png"));
                LinkOption.Title = new AdvObjectPart(User.Title(Titles.Backup));


                FormHeaderRow = Page.Items.Add("Header", ComponentType.ToolBar);
                FormHeaderRow.Items = new AdvObjectItems();
                FormHeaderRow.Title = new AdvObjectPart(User.Title(Titles.Drivers));

                LinkPosition = FormHeaderRow.Items.Add("Header", ComponentType.Form);
                LinkPosition.Items = new AdvObjectItems();

                // The third toolbar holds Delete, Register and Copy. Unlike the links above, all
                // three are set to Confirm show mode.
                LinkOption = LinkPosition.Items.Add("Delete", SystemElementType.FormButton);
                LinkOption.Action = User.CreateUrl(RunOption, BaseUrl, "/delete/?BusinessId=" + BusinessId.ToString() + "&_Source=Detail");
                LinkOption.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/delete.png"));
                LinkOption.Title = new AdvObjectPart(User.Title(Titles.Delete));
                LinkOption.AddAttribute(ItemAttribute.ShowMode, Ultra_Type.Confirm.ToString());
                LinkOption = LinkPosition.Items.Add("Register", SystemElementType.FormButton);
                LinkOption.Action = User.CreateUrl(RunOption, BaseUrl, "/register/?businessId=" + BusinessId.ToString() + "&_Source=Detail");
                LinkOption.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/Register.png"));
                LinkOption.Title = new AdvObjectPart(User.Title(Titles.Register));
                LinkOption.AddAttribute(ItemAttribute.ShowMode, Ultra_Type.Confirm.ToString());
                LinkOption = LinkPosition.Items.Add("Copy", SystemElementType.FormButton);
                LinkOption.Action = User.CreateUrl(RunOption, BaseUrl, "/Copy/?BusinessId=" + BusinessId.ToString() + "&_Source=Detail");
                LinkOption.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/Copy.png"));
                LinkOption.Title = new AdvObjectPart(User.Title(Titles.Copy));
                LinkOption.AddAttribute(ItemAttribute.ShowMode, Ultra_Type.Confirm.ToString());

                using (AdvObjectItem PageLinks = new AdvObjectItem("PageLinks", ComponentType.ItemGroup))
                {
                    PageLinks.Items = new AdvObjectItems();

                    ObjectItem = PageLinks.Items.Add("Back", ComponentType.HtmlButton);
                    ObjectItem.Action = User.CreateUrl(RunOption, BaseUrl, "/List/");
                    ObjectItem.Title = new AdvObjectPart(User.Title(Titles.Back));
                    ObjectItem.Image = User.CreateIcon(RunOption, "/object/back.png");
                    // ShowPage gets the list URL as this page's URL. The title is the Business
                    // title followed directly by the business's own title.
                    return UltraPage.ShowPage(User, RunOption, User.GetUrl(RunOption, BaseUrl, "/list/"), User.Title(Titles.Business) + BusinessTitle, ElementCompiler.Compile(User, RunOption, Page, RunOption.DrawOption, null, BaseDetail.GetList()), "Business", "", "", PageLinks, BaseDetail);
                }
            }
        }
    }

    /// <summary>
    /// Requires AccessRole.Edit. The stored row is read into a JsonList and wrapped as Parameters,
    /// so BusinessForm fills every field from the database, not from the request.
    /// </summary>
    public static ActionResult Edit(AdvUser User, RunOption RunOption, Parameters BaseDetail, int BusinessId)
    {
        if (!RunOption.CheckAccess(User, AccessRole.Edit))
            return UltraPage.ShowNote(User, RunOption, ResultType.AccessDeny, User.Title(Titles.Edit), User.Message(Messages.OperationAccessDenied), "", "", "");
        ActionResult Return = new ActionResult(ResultType.Successful);
        using (JsonList JsonList = BusinessHandler.Load(User, RunOption, BusinessId).ToDetailByRead())
        {
            // An empty list means no row for the id, which ends in a logged error page from
            // Application.ShowProlog.
            if (JsonList.Count == 0)
                return Application.ShowProlog(User, RunOption, LogType.Error, ResultType.SmartException, "EditBusiness", User.Message(Messages.InvalidUrl), User.Title(Titles.Business) + ":" + BusinessId.ToString());
            Return = BusinessForm(User, RunOption, new Parameters(JsonList));
        }

        using (AdvObjectItem PageLinks = new AdvObjectItem("PageLinks", ComponentType.ItemGroup))
        {
            PageLinks.Items = new AdvObjectItems();

            ObjectItem ObjectItem;
            ObjectItem = PageLinks.Items.Add("Back", ComponentType.HtmlButton, HtmlButtonType.Link);
            // _Source is compared ignoring case, so Detail's "_Source=Detail" matches "detail" and
            // Back goes to the detail page with the id. Any other _Source, or none, sends Back to
            // the list.
            if (string.Equals(BaseDetail.Get("_Source"), "detail", StringComparison.OrdinalIgnoreCase))
                ObjectItem.Action = User.CreateUrl(RunOption, BaseUrl, "/Detail/?BusinessId=" + BusinessId.ToString());
            else
                ObjectItem.Action = User.CreateUrl(RunOption, BaseUrl, "/list/?BusinessId=" + BusinessId.ToString());
            ObjectItem.Title = new AdvObjectPart(User.Title(Titles.Back));
            ObjectItem.Image = User.CreateIcon(RunOption, "/object/back.png");
            return UltraPage.ShowPage(User, RunOption, User.GetUrl(RunOption, BaseUrl, "/edit/"), User.Title(Titles.Edit), Return, "Business", "", "", PageLinks, BaseDetail);
        }
    }

    /// <summary>
    /// Picks one of three outcomes in order. Without Remove access, a warning is shown. A user
    /// whose business list holds exactly one business gets a warning refusing the delete. Otherwise
    /// the request is either a first visit, which shows a confirmation panel, or the confirmed
    /// request carrying Confirm, which deletes. Each refusal is logged before its warning page is
    /// built.
    /// </summary>
    public static ActionResult Delete(AdvUser User, RunOption RunOption, Parameters BaseDetail, int BusinessId)
    {
        ActionResult Return;
        if (!RunOption.CheckAccess(User, AccessRole.Remove))
        {
            using (AdvObjectItem PageLinks = new AdvObjectItem("PageLinks", ComponentType.ItemGroup))
            {
                Application.Savelog(User, RunOption, LogType.Error, ResultType.SmartException, "DeleteBusiness", "Error", User.Message(Messages.OperationAccessDenied));
                PageLinks.Items = new AdvObjectItems();
                ObjectItem ObjectItem;
                ObjectItem = PageLinks.Items.Add("Back", ComponentType.HtmlButton, HtmlButtonType.Link);
                if (string.Equals(BaseDetail.Get("_Source"), "detail", StringComparison.OrdinalIgnoreCase))
                    ObjectItem.Action = User.CreateUrl(RunOption, BaseUrl, "/Detail/");
                else
                    ObjectItem.Action = User.CreateUrl(RunOption, BaseUrl);
                ObjectItem.Title = new AdvObjectPart(User.Title(Titles.Back));
                ObjectItem.Image = User.CreateIcon(RunOption, "/object/back.png");
                return UltraPage.ShowWarning(User, RunOption, BaseUrl, "Back.png", Titles.deleteTitle, Messages.OperationAccessDenied, new Enum[] { Suggestions.BackItem }, "", "", PageLinks, BaseDetail);
            }
        }
        else if (User.Businesses(RunOption).Count == 1)
        {
            // The count check looks at User.Businesses before the id is read. A user with a single
            // business therefore always gets this warning, whichever id is requested.
            using (AdvObjectItem PageLinks = new AdvObjectItem("PageLinks", ComponentType.ItemGroup))
            {
                Application.Savelog(User, RunOption, LogType.Error, ResultType.SmartException, "DeleteBusiness", "Error", User.Message(Messages.YouCannotDeleteThereIsNoMoreOfThisInSystem));
                PageLinks.Items = new AdvObjectItems();
                ObjectItem ObjectItem;
                ObjectItem = PageLinks.Items.Add("Back", ComponentType.HtmlButton, HtmlButtonType.Link);
                if (string.Equals(BaseDetail.Get("_Source"), "detail", StringComparison.OrdinalIgnoreCase))
                    ObjectItem.Action = User.CreateUrl(RunOption, BaseUrl, "/Detail/");
                else
                    ObjectItem.Action = User.CreateUrl(RunOption, BaseUrl);
                ObjectItem.Title = new AdvObjectPart(User.Title(Titles.Back));
                ObjectItem.Image = User.CreateIcon(RunOption, "/object/back.png");
                return UltraPage.ShowWarning(User, RunOption, BaseUrl, "Back.png", Titles.deleteTitle, Messages.YouCannotDeleteThereIsOneOfThis, new Enum[] { Suggestions.BackItem }, "", "", PageLinks, BaseDetail);
            }
        }
        else
        {
            Return = UltraPage.PageHeader(User, RunOption, BaseDetail.GetList());


            #region Delete Confirm
            // Without a Confirm parameter nothing is removed. The row is loaded, and its language,
            // name, title, address, website, email and logo are shown read-only above a Delete
            // button.
            if (BaseDetail["Confirm"] == null)
            {
                using (JsonList BusinessDetail = BusinessHandler.Load(User, RunOption, BusinessId).ToDetailByRead())
                {
                    // An empty row list is logged, and a note is appended in place of the panel.
                    // The Back link below is still added.
                    if (BusinessDetail.Count == 0)
                    {
                        Application.Savelog(User, RunOption, LogType.Error, ResultType.SmartException, "EditBusiness", User.Title(Titles.Edit), User.Message(Messages.InvalidUrl));
                        Return.Append(UltraPage.ShowNote(User, RunOption, ResultType.AccessDeny, User.Title(Titles.Edit), User.Message(Messages.InvalidUrl), "", "", ""));
                    }
                    else
                        using (AdvObjectItem Page = new AdvObjectItem("Page", ComponentType.Panel))
                        {
                            Page.Items = new AdvObjectItems();
                            Page.Class.Append("sp-p-flat");


                            AdvObjectItem Language = Page.Items.Add("Language", ComponentType.Html);
                            Language.Title = new AdvObjectPart(User.Title(Titles.Language));
                            if (BusinessDetail["LanguageId"] != null)
                                Language.Value = new ActionResult(BusinessDetail["LanguageId"].ToString());
                            Language = Page.Items.Add("BusinessName", ComponentType.Html);
                            Language.Title = new AdvObjectPart(User.Title(Titles.Name));
                            if (BusinessDetail["BusinessName"] != null)
                                Language.Value = new ActionResult(BusinessDetail["BusinessName"].ToString());
                            Language = Page.Items.Add("BusinessTitle", ComponentType.Html);
                            Language.Title = new AdvObjectPart(User.Title(Titles.Title));
                            if (BusinessDetail["BusinessTitle"] != null)
                                Language.Value = new ActionResult(BusinessDetail["BusinessTitle"].ToString());
                            Language = Page.Items.Add("BusinessAddress", ComponentType.Html);
                            Language.Title = new AdvObjectPart(User.Title(Titles.Address));
                            if (BusinessDetail["BusinessAddress"] != null)
                                Language.Value = new ActionResult(BusinessDetail["BusinessAddress"].ToString());
                            Language = Page.Items.Add("BusinessWebsite", ComponentType.Html);
                            Language.Title = new AdvObjectPart(User.Title(Titles.WebSite));
                            if (BusinessDetail["BusinessWebsite"] != null)
                                Language.Value = new ActionResult(BusinessDetail["BusinessWebsite"].ToString());
                            Language = Page.Items.Add("BusinessEmail", ComponentType.Html);
                            Language.Title = new AdvObjectPart(User.Title(Titles.Email));
                            if (BusinessDetail["BusinessEmail"] != null)
                                Language.Value = new ActionResult(BusinessDetail["BusinessEmail"].ToString());
                            Language = Page.Items.Add("BusinessLogo", ComponentType.UploadImage);
                            Language.Title = new AdvObjectPart(User.Title(Titles.Logo));
                            if (BusinessDetail["BusinessLogo"] != null)
                                Language.Value = new ActionResult(BusinessDetail["BusinessLogo"].ToString());



                            ObjectItem ObjectItem = Page.Items.Add("Delete", ComponentType.HtmlButton, HtmlButtonType.Link);
                            ObjectItem.Title = new AdvObjectPart(User.Title(Titles.Delete));
                            ObjectItem.Class.Append(PlatformClass.ClearFix);
                            ObjectItem.Class.Append(PlatformClass.FloatLeft);
                            // The button URL puts the business name in the path rather than a
                            // BusinessId parameter, for example /delete/Shop/?Confirm=True. On the
                            // second request SelectBusiness therefore resolves the business by
                            // name. Window mode with Advance divDeleteBusiness points the reply at
                            // the empty division added next.
                            ObjectItem.Action = User.CreateUrl(RunOption, BaseUrl, "/delete/" + BusinessDetail["BusinessName"].ToString() + "/?Confirm=True");
                            ObjectItem.AddAttribute(ItemAttribute.ShowMode, Ultra_Type.Window);
                            ObjectItem.AddAttribute(ItemAttribute.Advance, "divDeleteBusiness");
                            AdvObjectItem DeleteFrame = Page.Items.Add("divDeleteBusiness", ComponentType.Division);
                            Return.Append(ElementCompiler.Compile(User, RunOption, Page, RunOption.DrawOption, null, BaseDetail.GetList()));
                        }
                }

                using (AdvObjectItem PageLinks = new AdvObjectItem("PageLinks", ComponentType.ItemGroup))
                {
                    PageLinks.Items = new AdvObjectItems();

                    ObjectItem ObjectItem;
                    ObjectItem = PageLinks.Items.Add("Back", ComponentType.HtmlButton, HtmlButtonType.Link);
                    // As in Edit, _Source=detail in any letter case sends Back to the detail page;
                    // otherwise Back goes to BaseUrl.
                    if (string.Equals(BaseDetail.Get("_Source"), "detail", StringComparison.OrdinalIgnoreCase))
                        ObjectItem.Action = User.CreateUrl(RunOption, BaseUrl, "/Detail/");
                    else
                        ObjectItem.Action = User.CreateUrl(RunOption, BaseUrl);
                    ObjectItem.Title = new AdvObjectPart(User.Title(Titles.Back));
                    ObjectItem.Image = User.CreateIcon(RunOption, "/object/back.png");
                    return UltraPage.ShowPage(User, RunOption, User.GetUrl(RunOption, BaseUrl, "/edit/"), User.Title(Titles.deleteTitle), Return, "Business", "", "", PageLinks, BaseDetail);
                }
            }
            #endregion
            else
            {
                // With Confirm present, the row is deleted. The business is removed from
                // Application.Businesses only when the delete succeeds, so a failed delete leaves
                // the shared list unchanged.
                SqlResult Result = BusinessHandler.Delete(User, RunOption, BusinessId);
                if (Result.ResultType == ResultType.Successful)
                {
                    Application.Businesses.Remove(BusinessId);
                    // Success is returned as script, not as a page: a notice followed by a
                    // redirect to the list.
                    Return = JavaScript.ShowNotice(LogType.Accept, User.Title(Titles.deleteTitle), User.Message(Messages.AddOperationWasSuccessful), "");
                    Return.Append(JavaScript.ShowPage(User.GetUrl(RunOption, BaseUrl, "/List/")));
                    return Return;
                }
                // A failed delete returns a fail notice built from the SqlResult.
                return JavaScript.ShowNotice(User, RunOption, LogType.Fail, Titles.deleteTitle, Result);
            }
        }
    }

    /// <summary>
    /// Writes the posted form and updates the shared business list. The access role depends on the
    /// posted BusinessId. A positive integer needs CanEdit; anything else, whether absent, empty, 0
    /// or non-numeric, needs CanInsert. Example: BusinessId=7 checks CanEdit, and an empty
    /// BusinessId checks CanInsert.
    /// </summary>
    public static ActionResult Save(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        if (!RunOption.CheckAccess(User, (int.TryParse(BaseDetail.Get("BusinessId"), out int SavedBusinessId) && SavedBusinessId > 0) ? AccessRole.CanEdit : AccessRole.CanInsert))
            return UltraPage.ShowNote(User, RunOption, ResultType.AccessDeny, User.Title(Titles.Insert), User.Message(Messages.OperationAccessDenied), "", "", "");

        ActionMessage Message;
        // CheckParam requires BusinessName and BusinessTitle. When it fails, its note is added to
        // the warning text.
        if (!Application.CheckParam(BaseDetail.GetList(), new string[] { "BusinessName", "BusinessTitle" }, out Message))
            return JavaScript.ShowNotice(LogType.Error, User.Title(Titles.Warning), "Empty Business Name or Title" + Message.Note.ToString(), "");

        // For an edit, the posted id must equal what SelectBusiness resolves for this user.
        // Because BusinessId is present, it alone decides the lookup. An id outside the user's
        // list gives -1, which never equals a positive requested id, so the save is refused.
        if (!BaseDetail.IsNullOrEmpty("BusinessId") && int.TryParse(BaseDetail.Get("BusinessId"), out int RequestedBusinessId) && RequestedBusinessId > 0)
        {
            ActionMessage SelectMessage;
            if (SelectBusiness(User, RunOption, BaseDetail, "save", out SelectMessage) != RequestedBusinessId)
                return UltraPage.ShowNote(User, RunOption, ResultType.AccessDeny, User.Title(Titles.Edit), User.Message(Messages.InvalidUrl), "", "", "");
        }

        // The Business object is built from the whole posted parameter list. The branch below uses
        // its BusinessId to tell a new record from an existing one.
        Business Business = new Business(User, RunOption, 0, BaseDetail.GetList());

        using (SqlResult Result = BusinessHandler.Save(User, RunOption, Business))
        {
            if (Result.ResultType == ResultType.Successful)
            {
                // Only a new record is added to Application.Businesses. An existing one should
                // already be there and is refreshed by the Update below.
                if (Business.BusinessId <= 0)
                {
                    // The new row's id, so the business is found by it (its detail, edit and program pages).
                    Business.BusinessId = Convert.ToInt32(Result.ResultId);
                    Application.Businesses.Add(Business);
                }
                // The shared entry for the id is updated from the saved object. If no entry is
                // found, the shared list is left as it is, but the save still reports success.
                Business App = Application.Businesses[Business.BusinessId];
                if (App != null)
                    App.Update(User, RunOption, Business);
                // Success returns a notice and a redirect to the list, both as script, which go to
                // the form's divMessage target.
                return JavaScript.ShowNotice(User, LogType.Accept, Titles.deleteTitle, Messages.AddOperationWasSuccessful, "", "").Append(JavaScript.ShowPage(User.GetUrl(RunOption, BaseUrl, "/List/")));
            }
            // A failed save returns a fail notice built from the SqlResult, and nothing in the
            // shared list changes.
            return JavaScript.ShowNotice(User, RunOption, LogType.Fail, Titles.Edit, Result);
        }
    }

    /// <summary>
    /// Needs the RegKey platform setting; without it, a note asks for one. With it, the app list is
    /// requested from the services/apps address under PlatformDefault.WebSiteApp with a 120-second
    /// timeout, and the reply is shown on a page with a Back link.
    /// </summary>
    public static ActionResult Register(AdvUser User, RunOption RunOption, Parameters BaseDetail, int BusinessId)
    {
        if (string.IsNullOrEmpty(Application.GetSetting(PlatformSettingBase.RegKey)))
            return UltraPage.ShowNote(User, RunOption, ResultType.AccessDeny, User.Title(Titles.Register), "Set RegKey", "", "", "");
        using (JsonList JsonArray = new JsonArray())
        {

            using (AdvWeb client = new AdvWeb())
            {
                WebResult JsonResult = client.Load(User, RunOption, new Uri(PlatformDefault.WebSiteApp + "/services/apps/?RegKey=" + Application.GetSetting("RegKey")), "", new TimeSpan(0, 0, 120), JsonArray);
                if (JsonResult.ResultType == ResultType.Successful)
                {
                    ActionResult ret = new ActionResult(ResultType.Successful);
                    try
                    {
                        // The reply text is parsed with the user's number format and shown as JSON
                        // text again. If parsing throws, the exception message is shown instead,
                        // so the page still renders.
                        using (JsonList JsonAdverts = JsonParser.Parser(JsonResult.ToString(), User.NumberFormat(RunOption), out ActionMessage Message))
                            ret.Append( JsonAdverts.ToString());
                    }
                    catch (Exception e)
                    {
                        ret.Append(e.Message);
                    }

                    using (AdvObjectItem PageLinks = new AdvObjectItem("PageLinks", ComponentType.ItemGroup))
                    {
                        PageLinks.Items = new AdvObjectItems();

                        ObjectItem ObjectItem;
                        ObjectItem = PageLinks.Items.Add("Back", ComponentType.HtmlButton, HtmlButtonType.Link);

                        // Back follows the same _Source rule as Edit and Delete.
                        if (string.Equals(BaseDetail.Get("_Source"), "detail", StringComparison.OrdinalIgnoreCase))
                            ObjectItem.Action = User.CreateUrl(RunOption, BaseUrl, "/Detail/");
                        else
                            ObjectItem.Action = User.CreateUrl(RunOption, BaseUrl);
                        ObjectItem.Title = new AdvObjectPart(User.Title(Titles.Back));
                        ObjectItem.Image = User.CreateIcon(RunOption, "/object/back.png");
                        return UltraPage.ShowPage(User, RunOption, User.GetUrl(RunOption, BaseUrl, "/register/"), "Register", ret, "", "", "", PageLinks, BaseDetail);
                    }

                }
                // A load whose ResultType is not Successful ends in this note.
                return UltraPage.ShowNote(User, RunOption, ResultType.AccessDeny, User.Title(Titles.Register), "Cannot Connection WebSite", "", "", "");

            }
        }
    }


    /// <summary>
    /// Reruns ApplicationInitial.InitialBusiness to reload the businesses. On InitialStatus.Success
    /// it returns a hint notice and a redirect to BaseUrl as script. On any other status it returns
    /// only an error notice.
    /// </summary>
    public static ActionResult Refresh(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        if (ApplicationInitial.InitialBusiness(User, RunOption).Status == InitialStatus.Success)
            return JavaScript.ShowNotice(LogType.Hint, User.Title(Titles.deleteTitle), "Business is Update", "").Append(JavaScript.ShowPage(BaseUrl));
        else
            return JavaScript.ShowNotice(LogType.Error, User.Title(Titles.deleteTitle), "Business is not Update", "");
    }

    public static void InitialBusinessDefault()
    {
       
    }

    #region
    /// <summary>
    /// The route of these pages. The BaseUrl sub-page links, form actions and the name lookup in
    /// SelectBusiness are all built from it, so changing it moves them together. Main's Back link
    /// to /admin/platform/ is the exception.
    /// </summary>
    private static string BaseUrl = "/admin/business/";
    #endregion
}
