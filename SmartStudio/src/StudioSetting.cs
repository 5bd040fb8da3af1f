/// <summary>
/// Serves the studio's object-setting admin area. Initial registers Show with Application under
/// BaseUrl. Each call to Show is either routed by its action type to one of five settings pages or,
/// when no case matches, answered with a hub page of link buttons. The hub is an item tree of four
/// button sections (object setting, control, wizard and report), and the wizard buttons appear only
/// when matching actions are registered for the current program. The tree is compiled and passed to
/// UltraPage.ShowPage together with a separate Back link; the static BaseUrl is the one piece of
/// state shared by registration, dispatch and the buttons.
/// </summary>
internal static class StudioSetting
{
    public static void Initial()
    {
        // Show is registered as the handler along with BaseUrl. Reading BaseUrl here runs the
        // static field initialiser first, so the value is set even though the field is declared
        // below this method.
        Application.Add("studio.StudioSetting", "StudioSetting", Show, new ActionType[] { ActionType.Systemic, ActionType.Base, ActionType.Protected, ActionType.Platform, ActionType.Hidden }, SecurityType.Normal, ThemesType.AdminThemes, BaseUrl, "setting.png");
    }
    /// <summary>
    /// One base path serves registration, dispatch and the Category, Type, Tag, State and Rules
    /// buttons, so changing it moves all of them together.
    /// </summary>
    private static string BaseUrl = "/admin/studio/setting/";
    /// <summary>
    /// Returns a routed settings page when the action type matches, otherwise the hub. BaseDetail
    /// goes unchanged to a routed page; for the hub, its list is what the tree is compiled against.
    /// </summary>
    public static ActionResult Show(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        // The action type comes from the request path relative to BaseUrl. The cases are lower
        // case while the buttons below link to capitalised paths such as "/Category/", so reaching
        // these pages relies on Code.GetActionType yielding the lower-case form. Any other value
        // falls through to the hub.
        switch (Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl))
        {
            // Each matched case returns at once, so no hub tree is built for routed requests.
            case "category":
                return ProgramObjectCategory.Draw(User, RunOption, BaseDetail);
            case "rules":
                return ProgramObjectRule.Draw(User, RunOption, BaseDetail);
            case "type":
                return ProgramObjectType.Draw(User, RunOption, BaseDetail);
            case "state":
                return ManageProgramState.Draw(User, RunOption, BaseDetail);
            case "tag":
                return ProgramObjectTag.Draw(User, RunOption, BaseDetail);
        }

        using AdvObjectItem Page = new("Portlet");
        Page.Title = new(User.Language.GetString(""));
        Page.Items = new AdvObjectItems();
        // First section, links to object-setting pages. Category, Type, Tag, State and Rules point
        // under BaseUrl and come back through the switch above. Function, Sorting and Search point
        // at other admin paths. The last two add a "/Wizard/" segment after Type and Rules.
        AdvObjectItem SynObject = Page.Items.Add("Synchronize", LayoutElementType.SectionRowButton);
        SynObject.Items = new AdvObjectItems();
        AdvObjectItem SynObjectTitle = SynObject.Items.Add("Title", ComponentType.Label);
        SynObjectTitle.Title = new(User.Title(Titles.Title));
        SynObjectTitle.Value = new("Object Setting");
        AdvObjectItem SynObjectButtons = SynObject.Items.Add("Buttons", ComponentType.Div);
        SynObjectButtons.Items = new AdvObjectItems();
        // TypeCategory is reused for every button. Reassigning it only rebinds the local, so each
        // earlier button stays in the Buttons collection it was added to.
        AdvObjectItem TypeCategory = SynObjectButtons.Items.Add("Category", SystemElementType.Button);
        TypeCategory.Title = new(User.Language.GetString("Category"));
        TypeCategory.Action = User.CreateUrl(RunOption,BaseUrl, "/Category/");
        TypeCategory.Image = User.CreateIcon(RunOption, "/object/Category.png");
        TypeCategory = SynObjectButtons.Items.Add("Type", SystemElementType.Button);
        TypeCategory.Title = new(User.Language.GetString("Type"));
        TypeCategory.Action = User.CreateUrl(RunOption, BaseUrl, "/Type/");
        TypeCategory.Image = User.CreateIcon(RunOption, "/object/Type.png");
        TypeCategory = SynObjectButtons.Items.Add("Tag", SystemElementType.Button);
        TypeCategory.Title = new(User.Language.GetString("Tag"));
        TypeCategory.Action = User.CreateUrl(RunOption, BaseUrl, "/Tag/");
        TypeCategory.Image = User.CreateIcon(RunOption, "/object/Tag.png");
        TypeCategory = SynObjectButtons.Items.Add("State", SystemElementType.Button);
        TypeCategory.Title = new(User.Language.GetString("State"));
        TypeCategory.Action = User.CreateUrl(RunOption, BaseUrl, "/State/");
        TypeCategory.Image = User.CreateIcon(RunOption, "/object/State.png");
        TypeCategory = SynObjectButtons.Items.Add("", SystemElementType.Button);
        TypeCategory.Title = new(User.Language.GetString("Rules"));
        TypeCategory.Action = User.CreateUrl(RunOption, BaseUrl, "/Rules/");
        TypeCategory.Image = User.CreateIcon(RunOption, "/object/Rules.png");
        TypeCategory = SynObjectButtons.Items.Add("", SystemElementType.Button);
        TypeCategory.Title = new(User.Language.GetString("Function"));
        TypeCategory.Action = User.CreateUrl(RunOption, "/admin/studio/function/");
        TypeCategory.Image = User.CreateIcon(RunOption, "/object/Function.png");
        TypeCategory = SynObjectButtons.Items.Add("", SystemElementType.Button);
        TypeCategory.Title = new(User.Language.GetString("Sorting"));
        TypeCategory.Action = User.CreateUrl(RunOption, "/admin/object/sorting/");
        TypeCategory.Image = User.CreateIcon(RunOption, "/object/Sorting.png");
        TypeCategory = SynObjectButtons.Items.Add("", SystemElementType.Button);
        TypeCategory.Title = new(User.Title(Titles.Search));
        TypeCategory.Action = User.CreateUrl(RunOption, "/admin/object/research/");
        TypeCategory.Image = User.CreateIcon(RunOption, "/object/Search.png");
        TypeCategory = SynObjectButtons.Items.Add("", SystemElementType.Button);
        TypeCategory.Title = new(User.Language.GetString("WizardType"));
        TypeCategory.Action = User.CreateUrl(RunOption, BaseUrl, "/Type/Wizard/");
        TypeCategory.Image = User.CreateIcon(RunOption, "/object/Wizard.png");
        TypeCategory = SynObjectButtons.Items.Add("", SystemElementType.Button);
        TypeCategory.Title = new(User.Language.GetString("WizardRule"));
        TypeCategory.Action = User.CreateUrl(RunOption, BaseUrl, "/Rules/Wizard/");
        TypeCategory.Image = User.CreateIcon(RunOption, "/object/Wizard.png");

        // Second section, with six buttons that all point at /admin/object/control/ pages.
        AdvObjectItem Setting = Page.Items.Add("Control", LayoutElementType.SectionRowButton);
        Setting.Items = new AdvObjectItems();
        AdvObjectItem SiteTitle = Setting.Items.Add("Title", ComponentType.Label);
        SiteTitle.Title = new(User.Title(Titles.Setting));
        SiteTitle.Value = new("Object Setting");
        // SynObjectButtons is rebound to a new div here, so the Adds that follow go into this
        // section and leave the first section's buttons as they were.
        SynObjectButtons = Setting.Items.Add("Buttons", ComponentType.Div);
        SynObjectButtons.Items = new AdvObjectItems();
        TypeCategory = SynObjectButtons.Items.Add("", SystemElementType.Button);
        TypeCategory.Title = new(User.Language.GetString("Detail"));
        TypeCategory.Action = User.CreateUrl(RunOption, "/admin/object/control/Details/");
        TypeCategory.Image = User.CreateIcon(RunOption, "/object/Detail.png");
        TypeCategory = SynObjectButtons.Items.Add("Options", SystemElementType.Button);
        TypeCategory.Title = new(User.Language.GetString("Options"));
        TypeCategory.Action = User.CreateUrl(RunOption, "/admin/object/control/Options/");
        TypeCategory.Image = User.CreateIcon(RunOption, "/object/Option.png");
        TypeCategory = SynObjectButtons.Items.Add("Filters", SystemElementType.Button);
        TypeCategory.Title = new(User.Language.GetString("Filters"));
        TypeCategory.Action = User.CreateUrl(RunOption, "/admin/object/control/filters/");
        TypeCategory.Image = User.CreateIcon(RunOption, "/object/Filter.png");
        TypeCategory = SynObjectButtons.Items.Add("Menus", SystemElementType.Button);
        TypeCategory.Title = new(User.Language.GetString("Menus"));
        TypeCategory.Action = User.CreateUrl(RunOption, "/admin/object/control/menus/");
        TypeCategory.Image = User.CreateIcon(RunOption, "/object/menu.png");
        TypeCategory = SynObjectButtons.Items.Add("Rules", SystemElementType.Button);
        TypeCategory.Title = new(User.Language.GetString("Rules"));
        TypeCategory.Action = User.CreateUrl(RunOption, "/admin/object/control/rules/");
        TypeCategory.Image = User.CreateIcon(RunOption, "/object/rule.png");
        TypeCategory = SynObjectButtons.Items.Add("Settings", SystemElementType.Button);
        TypeCategory.Title = new(User.Language.GetString("Settings"));
        TypeCategory.Action = User.CreateUrl(RunOption, "/admin/object/control/Settings/");
        TypeCategory.Image = User.CreateIcon(RunOption, "/object/Setting.png");

        // Third section. Its Buttons div can end up empty, because both of its buttons are added
        // only under conditions.
        AdvObjectItem Wizard = Page.Items.Add("wizard", LayoutElementType.SectionRowButton);
        Wizard.Items = new AdvObjectItems();
        AdvObjectItem WizardTitle = Wizard.Items.Add("Title", ComponentType.Label);
        WizardTitle.Title = new(User.Title(Titles.Definition));
        WizardTitle.Value = new("Wizard Object");
        SynObjectButtons = Wizard.Items.Add("Buttons", ComponentType.Div);
        SynObjectButtons.Items = new AdvObjectItems();
        // -1 is the lookup key when the user has no current program. For example, with a program
        // whose ProgramId is 7, the checks below read Application.Actions[7, "ObjectWizard"] and
        // Application.Actions[7, "ObjectCopy"].
        int Index = -1;
        if (User.Program(RunOption) != null)
        {
            Index = User.Program(RunOption).ProgramId;
        }
        // The Wizard button is added only when Application.Actions has an "ObjectWizard" entry for
        // Index. The Copy check below works the same way with "ObjectCopy".
        if (Application.Actions[Index, "ObjectWizard"] != null)
        {
            TypeCategory = SynObjectButtons.Items.Add(User.Language.GetString("Wizard"), SystemElementType.Button);
            TypeCategory.Action = User.CreateUrl(RunOption, "/admin/object/wizard/");
            TypeCategory.Image = User.CreateIcon(RunOption, "/object/Wizard.png");
        }
        if (Application.Actions[Index, "ObjectCopy"] != null)
        {
            TypeCategory = SynObjectButtons.Items.Add(User.Language.GetString("Copy"), SystemElementType.Button);
            TypeCategory.Action = User.CreateUrl(RunOption, "/admin/ObjectCopy/");
            TypeCategory.Image = User.CreateIcon(RunOption, "/object/Copy.png");
        }
        // Fourth section, with three report links: Analyze under /admin/studio/report/, and the
        // report type and category pages under /admin/object/report/.
        AdvObjectItem Report = Page.Items.Add("Report", LayoutElementType.SectionRowButton);
        Report.Items = new AdvObjectItems();
        AdvObjectItem ReportTitle = Report.Items.Add("Title", ComponentType.Label);
        ReportTitle.Title = new(User.Title(Titles.Title));
        ReportTitle.Value = new("Object Setting");
        SynObjectButtons = Report.Items.Add("Buttons", ComponentType.Div);
        SynObjectButtons.Items = new AdvObjectItems();
        TypeCategory = SynObjectButtons.Items.Add("Analyze", SystemElementType.Button);
        TypeCategory.Title = new(User.Language.GetString("Analyze"));
        TypeCategory.Action = User.CreateUrl(RunOption, "/admin/studio/report/analyze/");
        TypeCategory.Image = User.CreateIcon(RunOption, "/object/Analyze.png");
        TypeCategory = SynObjectButtons.Items.Add("ReportType", SystemElementType.Button);
        TypeCategory.Title = new(User.Language.GetString("ReportType"));
        TypeCategory.Action = User.CreateUrl(RunOption, "/admin/object/report/Type/");
        TypeCategory.Image = User.CreateIcon(RunOption, "/object/Report.png");
        TypeCategory = SynObjectButtons.Items.Add("ReportCategory", SystemElementType.Button);
        TypeCategory.Title = new(User.Language.GetString("ReportCategory"));
        TypeCategory.Action = User.CreateUrl(RunOption, "/admin/object/report/Category/");
        TypeCategory.Image = User.CreateIcon(RunOption, "/object/Report.png");

        using AdvObjectItem pagelink = new AdvObjectItem("PageLinks");
        // The page-link tree is kept apart from Page and passed to ShowPage on its own, so it is
        // not part of the compiled body.
        pagelink.Items = new AdvObjectItems();
        // Back uses the Location button type, not the Link type of the setting-page buttons, and
        // returns to /admin/object/.
        AdvObjectItem Back = pagelink.Items.Add("Back", ComponentType.HtmlButton, HtmlButtonType.Location);
        Back.Action = User.CreateUrl(RunOption, "/admin/object/");
        Back.Title = new(User.Title(Titles.Back));
        Back.Image = User.CreateIcon(RunOption, "/object/back.png");
        // Page is compiled while the arguments are evaluated, before ShowPage runs. The using
        // declarations dispose Page and pagelink only when the method exits, after ShowPage has
        // finished with them.
        return UltraPage.ShowPage(User, RunOption,BaseUrl, "ObjectSetting", ElementCompiler.Compile(User, RunOption, Page, RunOption.DrawOption, BaseDetail.GetList()), "Object","","",pagelink, BaseDetail);
    }
}
