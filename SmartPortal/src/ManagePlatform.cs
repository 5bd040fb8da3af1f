


/*
 * Registers the platform administration area and renders its pages under one base URL. Initial
 * registers Draw as the handler for that URL and builds three platform setting pages. Draw then
 * either builds a dashboard of cards with live counts, or passes the request on by its sub-action
 * to sibling handlers or to the local methods here. ObjectSetting lists actions through ToData as
 * cards with Visible and Hidden buttons. Those buttons post back through the object route's save
 * sub-action, and SaveObjectSettings stores the choice as an "AppIs" setting. Each page is an
 * AdvObjectItem tree that is compiled to markup and then wrapped by a ShowPage or ShowNote call.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO.Compression;
using System.Linq;
using System.Net.Sockets;
using System.Net.Mail;
using System.Net.Security;
using System.Security;
using System.Timers;
using System.Runtime.Serialization.Json;
using System.Web;


/// <summary>
/// Static and stateless between requests apart from BaseUrl, so every handler here gets its context
/// only from the User, RunOption and BaseDetail arguments.
/// </summary>
static class ManagePlatform
{
    /// <summary>
    /// Used both to register the action and to parse sub-actions in Draw. Link builders also
    /// combine it with relative paths. ObjectSetting parses against its own literal
    /// "/admin/platform/object/", so a change here must be mirrored there.
    /// </summary>
    private static string BaseUrl = "/admin/platform/";
    /// <summary>
    /// Registers ManagePlatform under its URL; its Draw routes the sub-pages.
    /// </summary>
    public static void Initial(AdvUser User, RunOption RunOption)
    {
        // Draw is passed as the handler delegate, so every request under BaseUrl goes through it.
        // The action is offered for View, Edit and Save, needs a logged-in user, renders with the
        // admin themes and uses the platform icon.
        ActionItem itm = Application.Add("platform.ManagePlatform", "ManagePlatform", Draw, new ActionType[] { ActionType.View, ActionType.Edit, ActionType.Save }, SecurityType.Login, ThemesType.AdminThemes, BaseUrl, "/object/platform.png");
        itm.ActTitle = new AdvObjectPart("language.ManagePlatform");
        itm.SetHelp(HelpType.Text, "", BoardingType.None, "");
        itm.ActionCategory = ActionCategory.Platform;
        // The setting pages are built during registration, so they already exist when
        // ApplicationSetting later asks Application.SettingPages for the "Platform" pages.
        InitialApplicationSetting(User, RunOption);
    }

    /// <summary>
    /// Works as a router. The sub-action is parsed once; the empty case builds and returns the
    /// dashboard itself, and every other value falls through to the if/else chain below. A value
    /// that matches none of them yields the unknown-error message.
    /// </summary>
    public static ActionResult Draw(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        // The sub-action is read from the request parameters relative to BaseUrl. Every branch
        // below compares it by exact string equality.
        string tActionType = Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl);
        // No sub-action means the bare platform URL, so the dashboard is built. This branch always
        // returns, so the chain after it only sees non-empty sub-actions.
        if (tActionType == "")
        {
            // The root division is disposed by the using block, but only after the return below
            // has already compiled it to a result.
            using (AdvObjectItem vPlatform = new AdvObjectItem("Main", ComponentType.Division))
            {
                // Each container's Items collection is created before any child is added, and the
                // same pattern repeats for every division, card and link list below.
                vPlatform.Items= new AdvObjectItems();
                vPlatform.Class.Append("sp-main");
                //---Wrapper
                var vWrapper = vPlatform.Items.Add("Wrapper", ComponentType.Division); 
                 vWrapper.Class.Append("sp-w-10");
                 vWrapper.Class.Append("sp-m-auto");
                 vWrapper.Class.Append("sp-pt-5");
                 vWrapper.Class.Append("sp-pb-5");
                 vWrapper.Items=new AdvObjectItems();
                 // Marking the wrapper as a Form division puts the whole dashboard inside a form
                 // container.
                 vWrapper.AddAttribute(ItemAttribute.Type, HtmlDivisionType.Form.ToString());
                // Logo
                AdvObjectItem vLogoItem = vWrapper.Items.AddByDivision("Logo", ComponentType.Division, "sp-center sp-mb-4");
                 vLogoItem.Items=new AdvObjectItems() ;
                 vLogoItem.Class.Append("sp-logotype");
                 vLogoItem.Class.Append("sp-mt-12");
                 vLogoItem.Class.Append("sp-mb-12");
                // The logo is a link to the advance sub-page. Its two bold labels, Smart and
                // Portal, are styled separately and sit beside a slogan division.
                AdvObjectItem vOwner = vLogoItem.Items.Add("text", ComponentType.UrlAction);
                 vOwner.Class.Append("text");
                 vOwner.Items=new AdvObjectItems();
                 vOwner.AddAttribute(ItemAttribute.Destination, "/admin/platform/advance/");
                 // The link's title carries Platform.PlatformVersion, so the version appears on
                 // the logo link rather than as visible text.
                 vOwner.Title= new AdvObjectPart(Platform.PlatformVersion);
                AdvObjectItem vLogo = vOwner.Items.Add("Smart", ComponentType.Label);
                 vLogo.AddAttribute(ItemAttribute.Type, HtmlLabelType.Bold.ToString());
                 vLogo.Class.Append("sp-smart");
                 vLogo.Value = new ActionResult("Smart");

                AdvObjectItem vLogo2 = vOwner.Items.Add("Portal", ComponentType.Label);
                 vLogo2.AddAttribute(ItemAttribute.Type, HtmlLabelType.Bold.ToString());
                 vLogo2.Class.Append("sp-portal");
                 vLogo2.Value = new ActionResult("Portal");

                AdvObjectItem vSlogon = vLogoItem.Items.Add("slogon", ComponentType.Division);
                 vSlogon.Class.Append("sp-slogon");
                 vSlogon.Value = new ActionResult("WEB & MOBILE APP PlATFORM");

                AdvObjectItem vBoard = vWrapper.Items.Add("board", ComponentType.Board);
                 // The first board's content is produced by ProgramInitialCompiler.InitialPlatform
                 // from the same request, so its output sits above the card grid.
                 vBoard.Value = ProgramInitialCompiler.InitialPlatform(User, RunOption, BaseDetail);

                // A second board, also named "board", holds the grid of navigation cards. Each
                // card block below is scoped in braces so that vItem, vItem2 and vItem3 can be
                // reused.
                AdvObjectItem vBoard2 = vWrapper.Items.Add("board", ComponentType.Board);
                vBoard2.Items= new AdvObjectItems();

                // Every card shares this background class, so changing it recolors the whole grid
                // at once.
                string cardColor = "sp-bg-context70";

                {
                    // Each card has an icon image and a title label that both point to the same
                    // destination. The division name and ItemName can differ, as with "Platform"
                    // and "Tools" for the next card.
                    AdvObjectItem vItem2 = vBoard2.Items.AddByDivision("Business", ComponentType.Card, "sp-c-3");

                    vItem2.ItemName = "Business";
                     // The business object is cast to BusinessInfo to reach BusinessTitle for the
                     // footer, and that cast throws if another type is returned.
                     vItem2.Footer = new AdvObjectPart(((BusinessInfo)User.Business(RunOption)).BusinessTitle);
                     vItem2.Class.Append(cardColor);
                     vItem2.Items=new AdvObjectItems();
                    AdvObjectItem vItem = vItem2.Items.AddByDivision("div", ComponentType.Image, "sp-card-status sp-center");
                     vItem.AddAttribute(ItemAttribute.Type, HtmlIconType.Fa.ToString());
                     vItem.Class.Append("fa-suitcase fa-3x");
                    vItem.AddAttribute(ItemAttribute.Destination, "/admin/business/?_source=platform");
                    AdvObjectItem vItem3 = vItem2.Items.AddByDivision("div", ComponentType.Label, "sp-card-title sp-center");
                     vItem3.AddAttribute(ItemAttribute.Type, HtmlLabelType.Phrases.ToString());
                     vItem3.Value = new ActionResult(User.Title(Titles.Business));
                    // The count is appended to the translated title in parentheses; with three
                    // businesses the label reads like "Business(3)".
                    vItem3.Value.Append("(" + BusinessHandler.Count(User, RunOption) + ")");
                     vItem3.AddAttribute(ItemAttribute.Destination, "/admin/business/?_source=platform");
                }

                {
                    AdvObjectItem vItem2 = vBoard2.Items.AddByDivision("Platform", ComponentType.Card, "sp-c-3");

                    vItem2.ItemName = "Tools";
                     vItem2.Footer = new AdvObjectPart(User.Title(Titles.Platform));
                     vItem2.Class.Append(cardColor);
                     vItem2.Items=new AdvObjectItems();

                    AdvObjectItem vItem = vItem2.Items.AddByDivision("div", ComponentType.Image, "sp-card-status sp-center");
                     vItem.AddAttribute(ItemAttribute.Type, HtmlIconType.Fa.ToString());
                    // The Tools, Advance and Model cards build their links through CreateUrl from
                    // BaseUrl. The other cards use fixed absolute paths to other admin areas, and
                    // every link carries _source=platform.
                    vItem.AddAttribute(ItemAttribute.Destination, User.CreateUrl(RunOption, BaseUrl, "/tools/?_source=platform"));
                     vItem.Class.Append("fa-wrench fa-3x");

                    AdvObjectItem vItem3 = vItem2.Items.AddByDivision("div", ComponentType.Label, "sp-card-title sp-center");
                     vItem3.Value = new ActionResult(User.Title(Titles.Platform));
                    vItem3.AddAttribute(ItemAttribute.Destination, User.CreateUrl(RunOption, BaseUrl, "/tools/?_source=platform"));

                }

                {
                    AdvObjectItem vItem2 = vBoard2.Items.AddByDivision("Status", ComponentType.Card, "sp-c-3");

                    vItem2.ItemName = "advance";
                    vItem2.Footer = new AdvObjectPart(User.Title(Titles.Advance));
                    vItem2.Class.Append(cardColor);
                     // Unlike most cards, this one also sets its own Value to the Advance title,
                     // in addition to the footer and the inner label.
                     vItem2.Value = new ActionResult(User.Title(Titles.Advance));
                     vItem2.Items=new AdvObjectItems();
                    AdvObjectItem vItem = vItem2.Items.AddByDivision("div", ComponentType.Image, "sp-card-status sp-center");
                    vItem.AddAttribute(ItemAttribute.Type, HtmlIconType.Fa.ToString());
                    vItem.AddAttribute(ItemAttribute.Destination, User.CreateUrl(RunOption, BaseUrl, "/advance/?_source=platform"));
                     vItem.Class.Append("fa-cogs fa-3x");
                    AdvObjectItem vItem3 = vItem2.Items.AddByDivision("div", ComponentType.Label, "sp-card-title sp-center");
                     vItem3.AddAttribute(ItemAttribute.Type, HtmlLabelType.Phrases.ToString());
                     vItem3.Value = new ActionResult(User.Title(Titles.Advance));
                    vItem3.AddAttribute(ItemAttribute.Destination, User.CreateUrl(RunOption, BaseUrl, "/advance/?_source=platform"));

                }

                {
                    AdvObjectItem vItem2 = vBoard2.Items.AddByDivision("Program", ComponentType.Card, "sp-c-3");

                    vItem2.ItemName = "Programs";
                     vItem2.Footer = new AdvObjectPart(User.Title(Titles.Programs));
                     vItem2.Class.Append(cardColor);
                     vItem2.Items=new AdvObjectItems();
                    AdvObjectItem vItem = vItem2.Items.AddByDivision("div", ComponentType.Image, "sp-card-status sp-center");
                     vItem.AddAttribute(ItemAttribute.Type, HtmlIconType.Fa.ToString());
                     vItem.Class.Append("fa-desktop fa-3x");
                    vItem.AddAttribute(ItemAttribute.Destination, "/admin/program/?_source=platform");
                    AdvObjectItem vItem3 = vItem2.Items.AddByDivision("div", ComponentType.Label, "sp-card-title sp-center");
                     vItem3.AddAttribute(ItemAttribute.Type, HtmlLabelType.Phrases.ToString());
                     vItem3.Value = new ActionResult(User.Title(Titles.Program));
                    // A null program list counts as zero, so the label reads "Programs(0)" instead
                    // of throwing. Otherwise the count is read through a second Business call.
                    if (User.Business(RunOption).Programs != null )
                         vItem3.Value.Append("(" + User.Business(RunOption).Programs.Count + ")");
                    else
                         vItem3.Value.Append("(0)");
                     vItem3.AddAttribute(ItemAttribute.Destination, "/admin/program/?_source=platform");
                }
                {
                    AdvObjectItem vItem2 = vBoard2.Items.AddByDivision("Themes", ComponentType.Card, "sp-c-3");

                    // The theme count stays "0" when Application.Files is null or when the
                    // directory listing under DefaultThemesUrl returns null or nothing. Otherwise
                    // it becomes the number of entries returned.
                    string vThemeCount = "0";
                    if (Application.Files!=null ){
                        var vThemes = Application.Files.Directories(User, RunOption, Application.DefaultThemesUrl, "", 1);
                        if (vThemes != null && vThemes.Count > 0)
                            vThemeCount = vThemes.Count.ToString() ;
                    }

                    vItem2.ItemName = "Themes";
                     vItem2.Footer = new AdvObjectPart(User.Title(Titles.Themes));
                     vItem2.Class.Append(cardColor);
                     vItem2.Items=new AdvObjectItems();
                    AdvObjectItem vItem = vItem2.Items.AddByDivision("div", ComponentType.Image, "sp-card-status sp-center");
                     vItem.AddAttribute(ItemAttribute.Type, HtmlIconType.Fa.ToString());
                     vItem.AddAttribute(ItemAttribute.Destination, "/admin/themes/?_source=platform");
                     vItem.Class.Append("fa-object-group fa-3x");
                    AdvObjectItem vItem3 = vItem2.Items.AddByDivision("div", ComponentType.Label, "sp-card-title sp-center");
                     vItem3.AddAttribute(ItemAttribute.Type, HtmlLabelType.Phrases.ToString());
                     vItem3.AddAttribute(ItemAttribute.Destination, "/admin/themes/?_source=platform");
                     vItem3.Value = new ActionResult(User.Title(Titles.Themes));
                     vItem3.Value.Append("(" + vThemeCount + ")");
                }
                {
                    AdvObjectItem vItem2 = vBoard2.Items.AddByDivision("Languages", ComponentType.Card, "sp-c-3");

                    vItem2.ItemName = "Languages";
                     vItem2.Footer = new AdvObjectPart(User.Title(Titles.Languages));
                     vItem2.Class.Append(cardColor);
                     vItem2.Value = new ActionResult(User.Title(Titles.Language));
                    vItem2.Items = new AdvObjectItems();
                    AdvObjectItem vItem = vItem2.Items.AddByDivision("div", ComponentType.Image, "sp-card-status sp-center");
                     vItem.AddAttribute(ItemAttribute.Type, HtmlIconType.Fa.ToString());
                     vItem.AddAttribute(ItemAttribute.Destination, "/admin/language/?_source=platform");
                     vItem.Class.Append("fa-globe fa-3x");
                    AdvObjectItem vItem3 = vItem2.Items.AddByDivision("div", ComponentType.Label, "sp-card-title sp-center");
                     vItem3.AddAttribute(ItemAttribute.Type, HtmlLabelType.Phrases.ToString());
                     vItem3.Value = new ActionResult(User.Title(Titles.Language));
                     // The language count is read directly from Application.Languages.Count and
                     // appended the same way as the other counts.
                     vItem3.Value.Append("(" + Application.Languages.Count + ")");
                     vItem3.AddAttribute(ItemAttribute.Destination, "/admin/language/?_source=platform");
                }
                {
                    AdvObjectItem vItem2 = vBoard2.Items.AddByDivision("Plugins", ComponentType.Card, "sp-c-3");

                    vItem2.ItemName = "Plugin";
                     vItem2.Footer = new AdvObjectPart(User.Title(Titles.Plugins));
                     vItem2.Class.Append(cardColor);
                     vItem2.Items=new AdvObjectItems();
                    AdvObjectItem vItem = vItem2.Items.AddByDivision("div", ComponentType.Image, "sp-card-status sp-center");
                     vItem.AddAttribute(ItemAttribute.Type, HtmlIconType.Fa.ToString());
                     vItem.Class.Append("fa-charging-station fa-3x");
                     vItem.AddAttribute(ItemAttribute.Destination, "/admin/plugin/?_source=platform");
                    AdvObjectItem vItem3 = vItem2.Items.AddByDivision("div", ComponentType.Label, "sp-card-title sp-center");
                     vItem3.AddAttribute(ItemAttribute.Type, HtmlLabelType.Phrases.ToString());
                     vItem3.Value = new ActionResult(User.Title(Titles.Plugin));
                    // Plugins get the same null guard as programs, so a missing list shows "(0)".
                    if (Application.Plugins != null) 
                         vItem3.Value.Append("(" + Application.Plugins.Count + ")");
                    else
                         vItem3.Value.Append("(0)");
                     vItem3.AddAttribute(ItemAttribute.Destination, "/admin/plugin/?_source=platform");

                }

                {
                    AdvObjectItem vItem2 = vBoard2.Items.AddByDivision("Model", ComponentType.Card, "sp-c-3");

                    vItem2.ItemName = "Model";
                     vItem2.Footer = new AdvObjectPart(User.Title(Titles.Model));
                     vItem2.Class.Append(cardColor);
                     vItem2.Value = new ActionResult(User.Title(Titles.Model));
                     vItem2.Items=new AdvObjectItems();
                    AdvObjectItem vItem = vItem2.Items.AddByDivision("div", ComponentType.Image, "sp-card-status sp-center");
                     vItem.AddAttribute(ItemAttribute.Type, HtmlIconType.Fa.ToString());
                     vItem.Class.Append("fa-suitcase fa-3x");
                    // The Model card points at the "/Model/" sub-path under BaseUrl, which Draw's
                    // router handles through its "model" branch.
                    vItem.AddAttribute(ItemAttribute.Destination, User.CreateUrl(RunOption, BaseUrl, "/Model/?_source=platform"));
                    AdvObjectItem vItem3 = vItem2.Items.AddByDivision("div", ComponentType.Label, "sp-card-title sp-center");
                     vItem3.AddAttribute(ItemAttribute.Type, HtmlLabelType.Phrases.ToString());
                     vItem3.Value = new ActionResult(User.Title(Titles.Model));
                    vItem3.AddAttribute(ItemAttribute.Destination, User.CreateUrl(RunOption, BaseUrl, "/Model/?_source=platform"));

                }


                using (var vLinks = new AdvObjectItem("PageLinks", ComponentType.Links))
                {
                    vLinks.Items= new AdvObjectItems();
                    var vItem = vLinks.Items.Add("Back", ComponentType.Button, HtmlButtonType.Link);
                     vItem.Action = User.CreateUrl(RunOption, "/admin/program/");
                     vItem.Title = new AdvObjectPart(User.Title(Titles.Back));
                     vItem.Image = User.CreateIcon(RunOption, "/object/back.png");
                     // Compile runs before either using block disposes its item, so the dashboard
                     // tree is turned into markup while still alive. The page is titled with the
                     // Home title and receives the compiled result.
                     return Platform.ShowPage(User, RunOption, BaseUrl, User.Title(Titles.Home) , ElementCompiler.Compile(User, RunOption, vPlatform, RunOption.DrawOption, null, BaseDetail.GetList()), BaseDetail);
                }

            }
        }

        //---------------- Main ----------------

            if (tActionType == "initial")
        { 
            // Sub-pages with their own classes get the untouched request. The application, object,
            // register and develop branches below are handled by methods in this class.
            return ManagePlatformInitial.Draw(User, RunOption, BaseDetail);
        }
        else if (tActionType == "application")
        {
            return ApplicationSetting(User, RunOption, BaseDetail);
        }
        else if (tActionType == "advance")
        {
            return ManagePlatformAdvance.Draw(User, RunOption, BaseDetail);
        }
        else if (tActionType == "setting")
        {
            return ManagePlatformSetting.Draw(User, RunOption, BaseDetail);
        }
        else if ((tActionType == "verification"))
        {
            return ManagePlatformVerification.Draw(User, RunOption, BaseDetail);
        }
        else if ((tActionType == "object"))
        {
            return ObjectSetting(User, RunOption, BaseDetail);
        }
        else if ((tActionType == "tools"))
        {
            return ManagePlatformTools.Draw(User, RunOption, BaseDetail);
        }
        else if ((tActionType == "model"))
        {
            return ManagePlatformModel.Draw(User, RunOption, BaseDetail);
        }
        else if ((tActionType == "register"))
        {
            return Register(User, RunOption, BaseDetail);
        }
        else if ((tActionType == "develop"))
        {
            return Develop(User, RunOption, BaseDetail);
        }
        // Reached only for a non-empty sub-action that matches none of the names above.
        return new ActionResult(User.Message(Messages.UnKnowError));
    }

    /// <summary>
    /// Runs in two passes. The registered "Platform" setting pages are rendered first. That output
    /// is then fed back as an Ultra template and compiled against the business's groups data, and
    /// the compiled result becomes the page body.
    /// </summary>
    private static ActionResult ApplicationSetting(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        var vPageSetting = Application.SettingPages.ShowPage(User, RunOption, BaseDetail, "Platform");

        ActionResult vResult = vPageSetting;
        // Ultra is built from the string form of the first pass's result, so anything that pass
        // produced as text is re-parsed here.
        using (SmartPlatform.Ultra Ui = new SmartPlatform.Ultra(vResult.ToString()))
        {
            // The groups are converted to data inside a using block, so they are disposed as soon
            // as the compile call returns.
            using (var vGroups = User.Business(RunOption).Groups.ToData(User, RunOption))
            {
                vResult = Ui.Compile(User, RunOption, vGroups , null, BaseDetail.GetList());
            }
        }

        // '---------------- draw Page ----------------
        using (var vLinks = new AdvObjectItem("PageLinks", ComponentType.Links))
        {
            vLinks.Items= new AdvObjectItems();
            var vItem = vLinks.Items.Add("Back", ComponentType.Button, HtmlButtonType.Link);
            vItem.Action = User.CreateUrl(RunOption, "/admin/platform/setting/");
            vItem.Title = new AdvObjectPart(User.Title(Titles.Back));
            vItem.Image = User.CreateIcon(RunOption, "/object/back.png");
            // The Back link returns to the setting sub-page rather than to the dashboard, and the
            // page is registered under the application sub-path.
            return UltraPage.ShowPage(User, RunOption, "/admin/platform/application/", User.Title(Titles.Application) , vResult, "setting", "", "", vLinks, BaseDetail);
        }

  
    }
    
    /// <summary>
    /// Builds a data table of registered actions that the user may see. An action qualifies only
    /// when it declares the requested action type, includes Button, and is not System unless
    /// ShowHidden is set. On any exception the error is logged and the result is marked Failed, but
    /// the rows added so far are still returned.
    /// </summary>
    public static AdvData ToData(AdvUser User, RunOption RunOption, ActionType ActType, bool ShowHidden)
        {

        // '--------------------------------
        AdvData vData = new AdvData();
        try
        {
            foreach (var vItem in Application.Actions)
            {
                // Because the single bar binds tighter than the double ampersand, ShowHidden only
                // lifts the System exclusion. For example, with ShowHidden true a System action of
                // type Object and Button is listed, but one without Button is still skipped.
                if (vItem.ActType != null && Array.IndexOf(vItem.ActType, ActType) > -1 && 
                        Array.IndexOf(vItem.ActType,ActionType.Button) > -1 && Array.IndexOf(vItem.ActType,ActionType.System) == -1   |  ShowHidden)
                {
                    // security Access
                    bool IsAccess = true;
                    // Members of the admin group skip the per-program access lookup and see every
                    // qualifying action.
                    if (User.IsAdminGroup == false)
                    {
                        // A missing CanView value becomes false through GetValueOrDefault, so an
                        // action without an explicit grant is hidden from non-admins.
                        IsAccess = ProgramAccessHandler.Load(User, RunOption, vItem).CanView.GetValueOrDefault();
                    }
                    if (IsAccess)
                    {
                            // The row is built by Application.Actions.GetItem for this user rather
                            // than copied from the loop variable directly.
                            vData.Table.Add(Application.Actions.GetItem(User, vItem));
                        }
                    }
            }
            // Done is set only after the whole loop completes, so callers can tell a full listing
            // from an interrupted one.
            vData.SqlResult.ResultType = ResultType.Done;
        }
        catch (Exception ex)
        {
            Application.Savelog(User, RunOption,LogType.Program, ResultType.Error, "ToData", "Error in Get Detail", ex.Message);
            vData.SqlResult.ResultType = ResultType.Failed;
        }
        return vData;
    }

    /// <summary>
    /// Serves two sub-actions on one route. A "save" sub-action goes straight to
    /// SaveObjectSettings, and anything else renders a card for each Object-type action. Each card
    /// carries Visible and Hidden buttons that post back to that save route.
    /// </summary>
    static ActionResult ObjectSetting(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {

        // '---------------- Save Setting ----------------
        string vSubAction = Code.GetActionType(User, RunOption, BaseDetail.GetList(), "/admin/platform/object/");
        if (vSubAction == "save")
            return SaveObjectSettings(User, RunOption, BaseDetail);
        

        // '--------------- Create Form -----------------
            ActionResult vResult = new ActionResult (ResultType.Done);
        using (AdvObjectItem vBoard = new AdvObjectItem("Board",  ComponentType.Board))
        {
            vBoard.Items= new AdvObjectItems();
            var vSection = vBoard.Items.Add("Section",  ComponentType.Section);
            vSection.Items = new AdvObjectItems();
            vSection.AddAttribute(ItemAttribute.Type, HtmlSectionType.Setting.ToString());
            // ShowHidden is passed as true, so System actions are listed too, provided they
            // declare both Object and Button.
            using (AdvData vData = ToData(User, RunOption, ActionType.Object, true)) {

                // each field that have not properties must delete
                foreach (AdvDataRow vRow in vData)
                {
                    if (vRow["Admin"] == null)
                        vData.Table.Remove(vRow);
                }

                // The filtered rows are attached to the section, while the card below is filled
                // with bracketed placeholder text such as [ObjectName] rather than values from a
                // single row.
                vSection.Data = vData;
                // '----- Create Card -----
                AdvObjectItem vItem2 = vSection.Items.AddByDivision("Card", ComponentType.Card, "sp-c-2");

                // '----- logo -----
                vItem2.ItemName = "[ObjectName]";

                // The icon is requested for the literal placeholder "[ObjectImg]" instead of a
                // concrete image path.
                vItem2.Image = new AdvObjectImage(User.GetIcon(RunOption, "[ObjectImg]"));

                // '------- Title --------
                vItem2.Title = new AdvObjectPart("[ObjectTitle]");

                    vItem2.Items=new AdvObjectItems();

                // '------- footer --------
                vItem2.Footer.Items = new AdvObjectItems();
                // The footer holds an Ncondition section whose Action is the expression over the
                // Hidden field. Its Title part carries the true icon and the Visible button, and
                // its Footer part carries the false icon and the Hidden button.
                ObjectItem vSectionF = vItem2.Footer.Items.Add("Condition", ComponentType.Section);
                 vSectionF.AddAttribute(ItemAttribute.Type, HtmlSectionType.Ncondition.ToString());
                 vSectionF.Action = new ActionResult("not(bool(Hidden))");

                 vSectionF.Title.Items = new AdvObjectItems();
                ObjectItem vTrueIcon = vSectionF.Title.Items.Add("TrueIcon", ComponentType.Image);
                 vTrueIcon.Image = new AdvObjectImage("[BoolImage(true,20)]");

                var vTrueButton = vSectionF.Title.Items.Add("TrueIcon", ComponentType.Button, HtmlButtonType.Link);
                 vTrueButton.Class.Append(PlatformClass.BlockText);
                 vTrueButton.Class.Append("sp-btn-visible");
                 vTrueButton.Title = new AdvObjectPart(User.Title(Titles.Visible));
                 // Both buttons post to the save sub-action, passing the row's ObjectName. This
                 // one passes a Type of Visible and the other a Type of Hidden.
                 vTrueButton.Action = User.CreateUrl(RunOption, "/admin/platform/object/save/?Type=Visible&ObjectName=[ObjectName]");
                 vTrueButton.AddAttribute(ItemAttribute.ActionType, Ultra_Type.Normal);

                 vSectionF.Footer.Items = new AdvObjectItems();
                ObjectItem vFalseIcon = vSectionF.Footer.Items.Add("FalseIcon",ComponentType.Image);
                 vFalseIcon.Image = new AdvObjectImage("[BoolImage(false,20)]");

                var vFalseButton = vSectionF.Footer.Items.Add("FalseButton", ComponentType.Button, HtmlButtonType.Link);
                 vFalseButton.Class.Append(PlatformClass.BlockText);
                 vFalseButton.Class.Append("sp-btn-hidden");
                 vFalseButton.Title =new AdvObjectPart( User.Title(Titles.Hidden));
                 vFalseButton.Action= new ActionResult("/admin/platform/object/save/?Type=Hidden&ObjectName=[ObjectName]");
                 vFalseButton.AddAttribute(ItemAttribute.ActionType, Ultra_Type.Normal);
                    // The compiled board is appended to vResult, which starts as an empty Done
                    // result, so the page body holds only this board.
                    vResult.Append(ElementCompiler.Compile(User, RunOption, vBoard, RunOption.DrawOption, BaseDetail.GetList()));
            }

        }
        // '---------------- draw Page ----------------
        using (var vLinks = new AdvObjectItem("PageLinks", ComponentType.Links))
        {
            vLinks.Items= new AdvObjectItems();
            var vItem = vLinks.Items.Add("Back", ComponentType.Button, HtmlButtonType.Link);
            vItem.Action = User.CreateUrl(RunOption, "/admin/platform/setting/");
            vItem.Title = new AdvObjectPart(User.Title(Titles.Back));
            vItem.Image = User.CreateIcon(RunOption, "/object/back.png");
            // The page is registered under "/admin/Platform/platform" and takes the Application
            // title. Its Back link goes to the setting sub-page.
            return UltraPage.ShowPage(User, RunOption, "/admin/Platform/platform", User.Title(Titles.Application) , vResult, "Setting", "", "", vLinks, BaseDetail);
        }
    }
    
    /// <summary>
    /// Turns a Visible or Hidden click into a stored setting. The object name is reduced to a short
    /// key, and the "AppIs" setting for that key is saved as "true" or "false". The outcome is
    /// reported as a notice.
    /// </summary>
    static ActionResult SaveObjectSettings(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        // '---------------- initial ----------------
        ActionMessage vMessage;

        // '---------------- check Required Parameter ----------------
        if (Application.CheckParam(BaseDetail.GetList(), new string[] {"ObjectName", "Type" }, out vMessage) == false)
        {
            // When ObjectName or Type is missing, the failure note lists the missing names through
            // vMessage.Note after the standard required-parameter message.
            return UltraPage.ShowNote(User, RunOption, ResultType.Failed, User.Title(Titles.Save), User.Message(Messages.RequiredParameter) + vMessage.Note.ToString(), "", "", "");
        }

        string vObjectName = BaseDetail["ObjectName"].ToString();
        // Lower-casing comes before the removals, so they match in any case, and every occurrence
        // anywhere in the name is removed. For example, "ManagePlatform" becomes "platform",
        // giving the key "AppIsplatform", and "ApplicationSetting" becomes "setting".
        vObjectName = vObjectName.ToLower().Replace("manage", string.Empty).Replace("application", string.Empty);

        SqlResult vResult;
        // The comparison ignores case, so "Visible" and "VISIBLE" both store "true". Any other
        // Type value, not only "Hidden", stores "false".
        if (string.Equals(BaseDetail["Type"].ToString(), "visible", StringComparison.OrdinalIgnoreCase))
            vResult = ApplicationSettingHandler.SaveSetting(User,RunOption, "AppIs" + vObjectName, "true", true);
        else
            vResult = ApplicationSettingHandler.SaveSetting(User, RunOption, "AppIs" + vObjectName, "false", true);

        // A Done result shows the standard success notice, and any other result is passed whole to
        // the program-log notice.
        if (vResult.ResultType == ResultType.Done)
            return JavaScript.ShowNotice(User, LogType.Message, Titles.Settings, Messages.SuccessfullyOperation) ;
        else
            return JavaScript.ShowNotice(User, RunOption, LogType.Program, Titles.Setting, vResult);
    }

    // ' Register
    public static ActionResult Register(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        // Without a RegKey setting value no request is made, and the user gets a note asking for
        // the key to be set.
        if( Application.GetSetting ("RegKey" )== "" )
            return UltraPage.ShowNote(User, RunOption, ResultType.Failed, User.Title(Titles.Registration), "Set RegKey", "", "", "");

        {
            // An empty JSON array is passed as the request's post data, so the registration key in
            // the query string is the only input sent.
            using (JsonList vPostData = new JsonArray())
            {
                using (AdvWeb vREquest = new AdvWeb())
                {
                    // The call waits up to 120 seconds for the remote apps service, so this page
                    // can block that long before either branch runs.
                    WebResult vResult = vREquest.Load(User, RunOption, new Uri(PlatformDefault.WebSiteApp + "/services/apps/?RegKey=" + Application.GetSetting("RegKey")), "", TimeSpan.FromSeconds(120), vPostData); // Take Time
                    // Any result other than Done is reported as a connection failure, whatever its
                    // actual cause.
                    if (vResult.ResultType == ResultType.Done)
                    {
                        ActionResult vData = new ActionResult(ResultType.Done);
                        try
                        {
                            ActionMessage vMessage;
                            // The response is parsed with the user's number format and then turned
                            // back into a string. This normalizes the returned JSON before it is
                            // shown, and the parser's out message is not used.
                            using (JsonList vJson = JsonParser.Parser(vResult.ToString(), User.NumberFormat(RunOption), out vMessage))
                            {
                                vData.Append(vJson.ToString());
                            }
                        }
                        catch (Exception ex)
                        {
                            // A parse exception does not fail the page; its message is appended to
                            // the content in place of the JSON.
                            vData.Append(ex.Message);
                        }

                        // '---------------- draw Page ----------------
                        using (var vLinks = new AdvObjectItem("PageLinks", ComponentType.Links))
                        {
                            vLinks.Items= new AdvObjectItems();
                            var vItem = vLinks.Items.Add("Back", ComponentType.Button, HtmlButtonType.Link);
                            vItem.Action = User.CreateUrl(RunOption, BaseUrl);
                            vItem.Title = new AdvObjectPart(User.Title(Titles.Back));
                            vItem.Image = User.CreateIcon(RunOption, "/object/back.png");
                            // The page body is either the re-serialized JSON or the exception
                            // text. The Back link returns to the platform dashboard.
                            return UltraPage.ShowPage(User, RunOption, BaseUrl + "/register/", "Register", vData, "", "", "", vLinks, BaseDetail);
                        }
                    }
                    else
                    {
                        return UltraPage.ShowNote(User, RunOption, ResultType.Failed, User.Title(Titles.Registration), "Cannot Connection WebSite", "", "", "");
                    }
                }
            }
        }
    }

    /// <summary>
    /// Saves the Develop Mode form of the advance page (DevelopCheck, DevelopAttack): the
    /// application's develop mode (else Run) and attack mode. Opened without the form, the page
    /// that holds it is shown.
    /// </summary>
    static ActionResult Develop(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        // Without DevelopCheck in the request, nothing is changed and the advance page that
        // contains the form is rendered instead.
        if (BaseDetail["DevelopCheck"] == null)
            return ManagePlatformAdvance.Draw(User, RunOption, BaseDetail);
        // Only administrators may change the modes; others get an access-denied note and both
        // modes are left as they were.
        if (!User.IsAdministrator)
            return UltraPage.ShowNote(User, RunOption, ResultType.AccessDeny, User.Title(Titles.Setting), User.Message(Messages.AccessDenied), "", "", "");
        // CheckBoolean turns the posted value into a flag: true selects Develop, and anything else
        // selects Run. The mode is assigned on Application rather than on the user or RunOption.
        Application.ApplicationMode = Code.CheckBoolean(BaseDetail["DevelopCheck"].ToString()) ? ApplicationMode.Develop : ApplicationMode.Run;
        // The attack flag is read with Get, so an absent DevelopAttack value is passed to
        // CheckBoolean just like any other value.
        Application.AttackMode = Code.CheckBoolean(BaseDetail.Get("DevelopAttack"));
        // Success is reported as a notice rather than a redrawn page, matching how the form posts.
        return JavaScript.ShowNotice(User, LogType.Successful, Titles.Save, Messages.SaveSuccessful, "", "");
    }
    /// <summary>
    /// Registers three Platform setting pages in order: Base, Initial and Application. Each item is
    /// keyed by its setting name, given a translated title and an input component, and tagged with
    /// the same Validation attribute value. ApplicationSetting later renders these pages by the
    /// "Platform" name.
    /// </summary>
    public static void InitialApplicationSetting(AdvUser User, RunOption RunOption)
    {

        // '--------------- UI Setting -----------
        ProgramSettingPage o = Application.SettingPages.Add(SettingType.UiSetting, ActionCategory.Platform, "Platform", "Base", "Base");

        // AppLogoImage
        ProgramSettingPageItem vSetting = o.Add("AppLogoImage", Titles.LogoImage, ComponentType.ImageUpload);
        vSetting.AddAttribute(ItemAttribute.Validation, "6");

        // AppDefaultNoImage
        vSetting = o.Add("AppDefaultNoImage", Titles.DefaultNoImage, ComponentType.ImageUpload);
        vSetting.AddAttribute(ItemAttribute.Validation, "6");

        // AppMultiPage
        vSetting = o.Add("AppMultiPage", Titles.MultiPage, ComponentType.CheckBox);
        vSetting.AddAttribute(ItemAttribute.Validation, "6");

        // AppShowLogs
        vSetting = o.Add("AppShowLogs", Titles.ShowLogs, ComponentType.CheckBox);
        vSetting.AddAttribute(ItemAttribute.Validation, "6");

        // AppUserActive
        vSetting = o.Add("AppUserActive", Titles.UserActive, ComponentType.CheckBox);
        vSetting.AddAttribute(ItemAttribute.Validation, "6");

        // AppWebServiceActive
        vSetting = o.Add("AppWebServiceActive", Titles.WebServiceActive, ComponentType.CheckBox);
        vSetting.AddAttribute(ItemAttribute.Validation, "6");

        // AppWebAppActive
        vSetting = o.Add("AppWebAppActive", Titles.WebAppActive, ComponentType.CheckBox);
        vSetting.AddAttribute(ItemAttribute.Validation, "6");

        // AppHtmlEditor
        vSetting = o.Add("AppHtmlEditor", Titles.HtmlEditor, ComponentType.CheckBox);
        vSetting.AddAttribute(ItemAttribute.Validation, "6");

        // AppIsSelectLanguages
        vSetting = o.Add("AppIsSelectLanguages", Titles.IsSelectLanguages, ComponentType.CheckBox);
        vSetting.AddAttribute(ItemAttribute.Validation, "6");

        // AppIsSelectProgram
        vSetting = o.Add("AppIsSelectProgram", Titles.IsSelectProgram, ComponentType.CheckBox);
        vSetting.AddAttribute(ItemAttribute.Validation, "6");

        // AppIsShowCaptcha
        vSetting = o.Add("AppIsShowCaptcha", Titles.IsShowCaptcha, ComponentType.CheckBox);
        vSetting.AddAttribute(ItemAttribute.Validation, "6");

        // AppIsHashingOption
        vSetting = o.Add("AppIsHashingOption", Titles.IsHashingOption, ComponentType.CheckBox);
        vSetting.AddAttribute(ItemAttribute.Validation, "6");

        // AppIsSaveHistory
        vSetting = o.Add("AppIsSaveHistory", Titles.IsSaveHistory, ComponentType.CheckBox);
        vSetting.AddAttribute(ItemAttribute.Validation, "6");

        // AppSecurityCode
        vSetting = o.Add("AppSecurityCode", Titles.SecurityCode, ComponentType.Text);
        vSetting.AddAttribute(ItemAttribute.Validation, "6");

        // AppSupportSite
        vSetting = o.Add("AppSupportSite", Titles.SupportSite, ComponentType.Text);
        vSetting.AddAttribute(ItemAttribute.Validation, "6");

        // AppSupportEmail
        vSetting = o.Add("AppSupportEmail", Titles.SupportEmail, ComponentType.Text);
        vSetting.AddAttribute(ItemAttribute.Validation, "6");

        // AppBaseEmail
        vSetting = o.Add("AppBaseEmail", Titles.BaseEmail, ComponentType.Text);
        vSetting.AddAttribute(ItemAttribute.Validation, "6");

        // AppDefaultImageUrl
        vSetting = o.Add("AppDefaultImageUrl", Titles.DefaultImageUrl, ComponentType.Text);
        // The note holds a sample path shown beside the text box; it is not a stored default
        // value.
        vSetting.AddNote("/images/");
        vSetting.AddAttribute(ItemAttribute.Validation, "6");

        // AppDefaultImageApp
        vSetting = o.Add("AppDefaultImageApp", Titles.DefaultImageApp, ComponentType.Text);
        vSetting.AddNote("/appimg/");
        vSetting.AddAttribute(ItemAttribute.Validation, "6");

        // AppDefaultScriptApp
        vSetting = o.Add("AppDefaultScriptApp", Titles.DefaultScriptApp, ComponentType.Text);
        vSetting.AddNote("/js");
        vSetting.AddAttribute(ItemAttribute.Validation, "6");

        // AppLanguageDirectory
        vSetting = o.Add("AppLanguageDirectory", Titles.LanguageDirectory, ComponentType.Text);
        vSetting.AddNote("/applang/");
        vSetting.AddAttribute(ItemAttribute.Validation, "6");

        // AppMaxActionRun
        vSetting = o.Add("AppMaxActionRun", Titles.MaxActionRun, ComponentType.Combo);
        // The combo offers only these fixed choices, and each option uses the same string as both
        // key and display text.
        vSetting.AddData("20", "20");
        vSetting.AddData("30", "30");
        vSetting.AddData("40", "40");
        vSetting.AddData("50", "50");
        vSetting.AddData("100", "100");
        vSetting.AddData("200", "200");
        vSetting.AddData("500", "500");
        vSetting.AddAttribute(ItemAttribute.Validation, "6");

        // AppMaxDataCount
        vSetting = o.Add("AppMaxDataCount", Titles.MaxDataCount, ComponentType.Combo);
         // The same pattern gives the maximum data count five fixed options, from 1000 to 100000.
         vSetting.AddData("1000", "1000");
         vSetting.AddData("5000", "5000");
         vSetting.AddData("10000", "10000");
         vSetting.AddData("50000", "50000");
         vSetting.AddData("100000", "100000");
        vSetting.AddAttribute(ItemAttribute.Validation, "6");

        // AppMaxRowCount
        vSetting = o.Add("AppMaxRowCount", Titles.MaxRowCount, ComponentType.Combo);
        vSetting.AddData("20", "20");
         vSetting.AddData("30", "30");
         vSetting.AddData("40", "40");
         vSetting.AddData("50", "50");
         vSetting.AddData("100", "100");
         vSetting.AddData("200", "200");
         vSetting.AddData("500", "500");
        vSetting.AddAttribute(ItemAttribute.Validation, "6");

        // AppLogStartApplication
        vSetting = o.Add("AppLogStartApplication", Titles.LogStartApplication, ComponentType.CheckBox);
        vSetting.AddAttribute(ItemAttribute.Validation, "6");

        // AppLogFinishApplication
        vSetting = o.Add("AppLogFinishApplication", Titles.LogFinishApplication, ComponentType.CheckBox);
        vSetting.AddAttribute(ItemAttribute.Validation, "6");

        // AppIsCachingMemory
        vSetting = o.Add("AppIsCachingMemory", Titles.IsCachingMemory, ComponentType.CheckBox);
        vSetting.AddAttribute(ItemAttribute.Validation, "6");

        // AppIsCachingDataBase
        vSetting = o.Add("AppIsCachingDataBase", Titles.IsCachingDataBase, ComponentType.CheckBox);
        vSetting.AddAttribute(ItemAttribute.Validation, "6");

        // '--------------- Initial Setting -----------
        ProgramSettingPage oInitial = Application.SettingPages.Add(SettingType.UiSetting, ActionCategory.Platform, "Platform", "Initial", "Initial");
        // Items on the Initial page are keyed without the "App" prefix except for AppHost, so they
        // are read under names such as SecurityType and RegKey. Register reads the RegKey setting
        // through Application.GetSetting.
        vSetting = oInitial.Add("AppHost", Titles.Host, ComponentType.Text);
        vSetting.AddAttribute(ItemAttribute.Validation, "6");

        vSetting = oInitial.Add("SecurityType", Titles.SecurityType, ComponentType.Combo);
        vSetting.AddData("Base", "Base");
        vSetting.AddData("Normal", "Normal");
        vSetting.AddData("High", "High");
        vSetting.AddAttribute(ItemAttribute.Validation, "6");

        // The listed modes include Develop and Run, the two values that Develop can also set
        // directly on Application.ApplicationMode.
        vSetting = oInitial.Add("ApplicationMode", Titles.ApplicationMode, ComponentType.Combo);
        vSetting.AddData("Install", "Install");
        vSetting.AddData("Develop", "Develop");
        vSetting.AddData("Run", "Run");
        vSetting.AddData("Update", "Update");
        vSetting.AddData("Suspend", "Suspend");
        vSetting.AddAttribute(ItemAttribute.Validation, "6");

        vSetting = oInitial.Add("RegKey", Titles.RegKey, ComponentType.Text);
        vSetting.AddAttribute(ItemAttribute.Validation, "6");

        vSetting = oInitial.Add("UnlockKey", Titles.UnlockKey, ComponentType.Text);
        vSetting.AddAttribute(ItemAttribute.Validation, "6");

        vSetting = oInitial.Add("Languages", Titles.Languages, ComponentType.Text);
        vSetting.AddAttribute(ItemAttribute.Validation, "6");

        vSetting = oInitial.Add("ProgramName", Titles.ProgramName, ComponentType.Text);
        vSetting.AddAttribute(ItemAttribute.Validation, "6");

        // '--------------- Application -----------
        ProgramSettingPage oApplication = Application.SettingPages.Add(SettingType.UiSetting, ActionCategory.Platform, "Platform", "Application", "Application");

        // The Application page holds the per-application options, including the zone, country,
        // currency and calendar pickers filled from data handlers.
        vSetting = oApplication.Add("AppHistoryData", Titles.HistoryData, ComponentType.CheckBox);
        vSetting.AddAttribute(ItemAttribute.Validation, "6");

        vSetting = oApplication.Add("AppOnBrowse", Titles.OnBrowse, ComponentType.Text);
        vSetting.AddNote("start in Name");
        vSetting.AddAttribute(ItemAttribute.Validation, "6");

        vSetting = oApplication.Add("AppSmartKeywords", Titles.SmartKeywords, ComponentType.CheckBox);
        vSetting.AddNote("Smart Keywords");
        vSetting.AddAttribute(ItemAttribute.Validation, "6");

        vSetting = oApplication.Add("AppSmartDescription", Titles.SmartDescription, ComponentType.CheckBox);
        vSetting.AddAttribute(ItemAttribute.Validation, "6");

        vSetting = oApplication.Add("AppUrlType", Titles.Links, ComponentType.Combo);
        vSetting.AddData("Normal", "Normal");
        vSetting.AddData("Short", "Short");
        vSetting.AddData("Smart", "Smart");
        vSetting.AddAttribute(ItemAttribute.Validation, "6");

        vSetting = oApplication.Add("AppShowOtherLanguage", Titles.ShowOtherLanguage, ComponentType.CheckBox);
        vSetting.AddNote("start in Name");
        vSetting.AddAttribute(ItemAttribute.Validation, "6");

        vSetting = oApplication.Add("AppCompressData", Titles.IsCompress, ComponentType.CheckBox);
        vSetting.AddNote("start in Name");
        vSetting.AddAttribute(ItemAttribute.Validation, "6");

        vSetting = oApplication.Add("AppZone", Titles.Zone, ComponentType.Combo);
        // The combo's rows come from ZoneHandler over Application.Zones, and the attributes below
        // choose which columns are shown and which are stored.
        vSetting.Data = ZoneHandler.ToData(User, RunOption, Application.Zones);
        vSetting.AddAttribute(ItemAttribute.Validation, "6");
        // Title is displayed and Id is stored. The added empty entry shows blank text with value
        // "0", so an unset choice is stored as "0".
        vSetting.AddAttribute(ItemAttribute.SelectField, "Title");
        vSetting.AddAttribute(ItemAttribute.ValueField, "Id");
        vSetting.AddAttribute(ItemAttribute.AddEmpty, "true");
        vSetting.AddAttribute(ItemAttribute.EmptyText, "");
        vSetting.AddAttribute(ItemAttribute.EmptyValue, "0");

        vSetting = oApplication.Add("AppCountry", Titles.Country, ComponentType.Combo);
        vSetting.Data = CountryHandler.ToData(User, RunOption, Application.Countries);
        vSetting.AddAttribute(ItemAttribute.Validation, "6");
        vSetting.AddAttribute(ItemAttribute.SelectField, "Title");
        vSetting.AddAttribute(ItemAttribute.ValueField, "Id");
        vSetting.AddAttribute(ItemAttribute.AddEmpty, "true");
        vSetting.AddAttribute(ItemAttribute.EmptyText, "");
        vSetting.AddAttribute(ItemAttribute.EmptyValue, "0");

        vSetting = oApplication.Add("AppCurrency", Titles.Currency, ComponentType.Combo);
        vSetting.Data = CurrencyHandler.ToData(User, RunOption, Application.Currencies);
        vSetting.AddAttribute(ItemAttribute.Validation, "6");
        vSetting.AddAttribute(ItemAttribute.SelectField, "Title");
        vSetting.AddAttribute(ItemAttribute.ValueField, "Id");
        vSetting.AddAttribute(ItemAttribute.AddEmpty, "true");
        vSetting.AddAttribute(ItemAttribute.EmptyText, "");
        vSetting.AddAttribute(ItemAttribute.EmptyValue, "0");

        vSetting = oApplication.Add("AppDateTime", Titles.CalendarType, ComponentType.Combo);
        // The calendar picker takes its rows from CalendarTypes and uses the same Title and Id
        // mapping with a "0" empty entry as the three combos above.
        vSetting.Data = CalendarTypes.ToData(User, RunOption);
        vSetting.AddAttribute(ItemAttribute.Validation, "6");
        vSetting.AddAttribute(ItemAttribute.SelectField, "Title");
        vSetting.AddAttribute(ItemAttribute.ValueField, "Id");
        vSetting.AddAttribute(ItemAttribute.AddEmpty, "true");
        vSetting.AddAttribute(ItemAttribute.EmptyText, "");
        vSetting.AddAttribute(ItemAttribute.EmptyValue, "0");

    }
}
