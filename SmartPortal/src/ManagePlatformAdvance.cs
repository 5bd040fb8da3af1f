/*
 * Builds the advanced platform admin page as a tree of AdvObjectItem nodes, which ElementCompiler
 * and UltraPage then render. Draw reads the action from the request path relative to BaseUrl. The
 * value "config" goes to Config, and any other value draws the main page with three panes: a form
 * with develop and attack toggles, Platform Control buttons, and verification and initial buttons.
 * Config reads the portal's config file through the platform file store and either compiles a page
 * or shows a storage warning.
 */
using System;
using System.Linq;
using SmartPlatform;


public class ManagePlatformAdvance
{
    /// <summary>
    /// Root path passed to Code.GetActionType and used by several buttons to build their links; for
    /// example, the status button gets BaseUrl plus "/status/".
    /// </summary>
    private static String BaseUrl = "/admin/platform/advance/";
    public static ActionResult Draw(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        // Only "config" is handled here; every other action, including a null one, falls through
        // to the main page below.
        String Action = Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl);


        //Check
        if (Action == "config")
        {
            return Config(User, RunOption, BaseDetail);
        }

        //Platform Control
        using (AdvObjectItem el = new AdvObjectItem("Page", ComponentType.Page))
        {
            // Items is given a fresh collection before any child is added, and the same pattern
            // repeats for every container below.
            el.Items = new AdvObjectItems();

            //Develop Mode
            var Wrapper = el.Items.Add("Wrapper", LayoutElementType.ContentPane);
            Wrapper.Items = new AdvObjectItems();

            var item = Wrapper.Items.Add("Title", ComponentType.Label);
            item.Title = new AdvObjectPart(User.Title(Titles.Program));
            item.Value = new ActionResult("Develop Mode Platform");

            var Group = Wrapper.Items.Add("Develop", ComponentType.Page);
            Group.Items = new AdvObjectItems();

            var item_group = Group.Items.Add("Right", ComponentType.Form);
            item_group.Items = new AdvObjectItems();
            // The form posts to the platform root rather than to BaseUrl: its Save button's
            // "/develop/" is the platform's develop page, which sets the two modes.
            item_group.Action = User.CreateUrl(RunOption, "/admin/Platform/");
            item_group.Class.Append(PlatformClass.AutoComplete);

            // Both toggles start from the current Application.DevelopMode and
            // Application.AttackMode values rendered as text, so the form shows the running state
            // each time the page is drawn.
            var item_Check = item_group.Items.Add("DevelopCheck", ComponentType.CheckBox);
            item_Check.AddAttribute(ItemAttribute.Type, HtmlCheckBoxType.Toggle.ToString());
            item_Check.Title = new AdvObjectPart("develop");
            item_Check.Value = new ActionResult(Application.DevelopMode.ToString());

            item_Check = item_group.Items.Add("DevelopAttack", ComponentType.CheckBox);
            item_Check.AddAttribute(ItemAttribute.Type, HtmlCheckBoxType.Toggle.ToString());
            item_Check.Title = new AdvObjectPart("Attack");
            item_Check.Value = new ActionResult(Application.AttackMode.ToString());

            var item_Execute = item_group.Items.Add("DevelopSave", ComponentType.HtmlButton, HtmlButtonType.Submit);
            item_Execute.Title = new AdvObjectPart(User.Title(Titles.Save));
            item_Execute.Action = new ActionResult("/develop/");

            //Platform Control
            var _group = el.Items.Add("ActionLayout", LayoutElementType.ContentPane);
            _group.Items = new AdvObjectItems();

            item = _group.Items.Add("Title", ComponentType.Label);
            item.Title = new AdvObjectPart(User.Title(Titles.Program));
            item.Value = new ActionResult("Platform Control");

            var _Action = _group.Items.Add("Buttons", ComponentType.Buttons);
            _Action.Items = new AdvObjectItems();

            var element = _Action.Items.Add("Setting", SystemElementType.Button);
            // Setting resolves against the parent of BaseUrl, so its link leaves this page's
            // action handling instead of adding a segment under BaseUrl.
            element.Action = User.CreateUrl(RunOption, UltraUrl.ParentUrl(BaseUrl), "/Setting/");
            element.Title = new AdvObjectPart(User.Title(Titles.Setting));
            element.Image = User.CreateIcon(RunOption, "/object/Setting.png");

            element = _Action.Items.Add("status", SystemElementType.Button);
            element.Action = User.CreateUrl(RunOption, BaseUrl, "/status/");
            element.Title = new AdvObjectPart(User.Title(Titles.Status));
            element.Image = User.CreateIcon(RunOption, "/object/status.png");

            element = _Action.Items.Add("Config", SystemElementType.Button);
            // This link adds "/config/" under BaseUrl, the segment Draw checks for before sending
            // the request to Config.
            element.Action = User.CreateUrl(RunOption, BaseUrl, "/config/");
            element.Title = new AdvObjectPart(User.Title(Titles.PlatformConfig));
            element.Image = User.CreateIcon(RunOption, "/object/Config.png");

            // Action
            var panel = el.Items.Add("ActionLayout", LayoutElementType.ContentPane);
            panel.Items = new AdvObjectItems();

            item = panel.Items.Add("Title", ComponentType.Label);
            item.Title = new AdvObjectPart(User.Title(Titles.Program));
            item.Value = new ActionResult("Verification And Initial Platform");

            var Buttons = panel.Items.Add("Buttons", ComponentType.Buttons);
            Buttons.Items = new AdvObjectItems();

            element = Buttons.Items.Add("verification", SystemElementType.Button);
            element.Action = User.CreateUrl(RunOption, "/admin/platform/verification/");
            element.Title = new AdvObjectPart(User.Title(Titles.VerificationRequired));
            element.Image = User.CreateIcon(RunOption, "/object/verification.png");

            element = Buttons.Items.Add("Initial", SystemElementType.Button);
            element.Action = User.CreateUrl(RunOption, "/admin/platform/initial/");
            element.Title = new AdvObjectPart(User.Title(Titles.Initial));
            element.Image = User.CreateIcon(RunOption, "/object/Initial.png");

            // The page links block is built as its own item and passed to ShowPage apart from the
            // compiled el tree.
            using (AdvObjectItem Page = new AdvObjectItem("PageLinks", ComponentType.PageLinks))
            {
                Page.Items = new AdvObjectItems();

                //Back
                element = Page.Items.Add("Back", ComponentType.HtmlButton, HtmlButtonType.Link);
                element.Action = User.CreateUrl(RunOption, "/user/program/platform/");
                element.Title = new AdvObjectPart(User.Title(Titles.Back));
                element.Image = User.CreateIcon(RunOption, "/object/back.png");

                // Compile and ShowPage both run before either using block ends, so el and Page
                // have not yet been disposed when they are read.
                return UltraPage.ShowPage(User, RunOption, "/admin/platform/setting/", User.Title(Titles.Setting),
                    ElementCompiler.Compile(User, RunOption, el, RunOption.DrawOption, BaseDetail.GetList()), "Program", "", "", Page, BaseDetail);
            }
        }
    }

    /// <summary>
    /// Reads "/SmartPortal.dll.config" through Platform.PlatformFiles with the default cache
    /// policy. A Success result type and non-empty content are both required; a Success with empty
    /// content still ends at the warning.
    /// </summary>
    public static ActionResult Config(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        // Message is set by the open call and is only shown when the file is not read (a missing
        // file comes back as NotFound, its text an HTML comment) or its content comes back empty.
        using (ActionResult rContent = Platform.PlatformFiles.OpenFile(User, RunOption, "/SmartPortal.dll.config", ActionCache.Default, out ActionMessage Message))
        {
            if (rContent.ResultType == ResultType.Success && !rContent.IsNullOrEmpty())
            {
                // The file text is loaded as XML into a DetailCompiler, which is disposed when
                // this block ends.
                using (DetailCompiler Detail = DetailCompiler.LoadFromXml(rContent.ToString(), false, false))
                {
                    using (AdvObjectItem el = new AdvObjectItem("Page", ComponentType.Page))
                    {
                        el.Items = new AdvObjectItems();

                        // Unlike Draw, this returns the compiled tree directly instead of wrapping
                        // it with UltraPage.ShowPage, so no title or page links are added around
                        // it.
                        return ElementCompiler.Compile(User, RunOption, el, RunOption.DrawOption, BaseDetail.GetList());
                    }
                }
            }

            // Reached on any failed read or empty content; the warning names the storage setting
            // as its suggestion and appends the open call's message text.
            return UltraPage.ShowWarning(User, RunOption, Titles.PlatformConfig, Messages.ObjectReadFromStorageFailed, new System.Enum[] { Suggestions.StorageSettingConfig }, Message.ToString());
        }
    }
}
