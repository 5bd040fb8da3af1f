/*
 * Shows a report browser page in a left/right toggle area: the left side holds Action and Layout
 * tabs, and the right side previews a list built from the registered actions of the report action
 * type. Choosing a list entry loads that action's address into the page. The Back link depends on
 * whether the current program is the platform, program id zero, or another program. Any action
 * type other than the empty one gets the no-default-action message.
 */
using SmartPlatform;

public static class ShowReport
{
    private static string BaseUrl = "/admin/report/";
    /// <summary>
    /// Registers ShowReport under its URL; its Draw routes the sub-pages.
    /// </summary>
    public static void Initial()
    {
        // Registers Report for the view and report action types under the admin category and
        // requires a signed-in user.
        ActionItem itm = Application.Add("platform.ShowReport", "ShowReport", Report, new ActionType[] { ActionType.View, ActionType.Report }, SecurityType.Login, ThemesType.AdminThemes, BaseUrl, "/object/report.png");
        itm.ActTitle = new AdvObjectPart("language.ShowReport");
        itm.SetHelp(HelpType.Text, "", BoardingType.None, "");
        itm.ActionCategory = ActionCategory.Admin;
    }

    public static ActionResult Report(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        string ActionType = Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl);
        switch (ActionType)
        {
            case "":
                {
                    using AdvObjectItem LeftRightToggleItem = new AdvObjectItem("Toggle", SystemElementType.AppLeftRightToggleArea);
                    {
                        LeftRightToggleItem.Items = new AdvObjectItems();
                        AdvObjectItem LeftToggleItem = LeftRightToggleItem.Items.Add("LeftToggle", ComponentType.Division, HtmlDivisionType.container);
                        LeftToggleItem.Items = new AdvObjectItems();
                        LeftToggleItem.Class.Append("sp-panel sp-bg-white");
                        // The Action and Layout tabs start with empty item collections. Each tab
                        // sits in its own block so its local variable stays scoped to that block.
                        AdvObjectItem LeftTabItem = LeftToggleItem.Items.Add("LeftTab", ComponentType.Tabbar);
                        LeftTabItem.Items = new AdvObjectItems();
                        {
                            AdvObjectItem ActionTabItem = LeftTabItem.Items.Add("ActionTab", ComponentType.Tab);
                            ActionTabItem.Title = new AdvObjectPart(User.Title(Titles.Action));
                            ActionTabItem.Items = new AdvObjectItems();
                        }
                        {
                            AdvObjectItem LayoutTabItem = LeftTabItem.Items.Add("LayoutTab", ComponentType.Tab);
                            LayoutTabItem.Title = new AdvObjectPart(User.Title(Titles.Layout));
                            LayoutTabItem.Items = new AdvObjectItems();
                        }
                        // AddByDivision takes the panel classes as an argument, where the left
                        // side appends them to Class after calling Add.
                        AdvObjectItem RightToggleItem = LeftRightToggleItem.Items.AddByDivision("RightTab", ComponentType.Division, "sp-panel sp-bg-white");
                        RightToggleItem.Items = new AdvObjectItems();
                        RightToggleItem.Class.Append("sp-hp-12");
                        AdvObjectItem Preview = RightToggleItem.Items.Add("Preview", ComponentType.Division);
                        // Search compiles the list up front, and the division keeps the resulting
                        // ActionResult as its Value rather than the list item that Search
                        // disposes.
                        Preview.Value = Search(User, RunOption, BaseDetail);

                        using AdvObjectItem DataItem = new AdvObjectItem("PageLinks", ComponentType.PageCommandButton);
                        DataItem.Items = new AdvObjectItems();
                        AdvObjectItem BackButton = DataItem.Items.Add("Back", ComponentType.Button, HtmlButtonType.page);
                        // The platform check runs first, so if Platform.PlatformId were 0, a zero
                        // program id would still go to the platform settings. Any other program id
                        // goes to /user/application/.
                        if (User.Program(RunOption).ProgramId == Platform.PlatformId)
                        {
                            BackButton.Action = User.CreateUrl(RunOption, "/admin/platform/setting/");
                        }
                        else if (User.Program(RunOption).ProgramId == 0)
                        {
                            BackButton.Action = User.CreateUrl(RunOption, "/admin/application/setting/");
                        }
                        else
                        {
                            // This Back address is created directly and not through CreateUrl.
                            BackButton.Action = new("/user/application/");
                        }
                        BackButton.Title = new AdvObjectPart(User.Title(Titles.Back));
                        BackButton.Image = User.CreateIcon(RunOption, "/object/back.png");

                        // The page is shown under /admin/report/preview/ instead of BaseUrl, with
                        // the compiled toggle area as its body.
                        return UltraPage.ShowPage(User, RunOption, "/admin/report/preview/", User.Title(Titles.Report), ElementCompiler.Compile(User, RunOption, LeftRightToggleItem, RunOption.DrawOption, BaseDetail.GetList()), "WebApp.png", "", "", "", DataItem, BaseDetail);
                    }
                }
            default:
                {
                    return new(User.Message(Messages.NoDefaultActionSetFoundOnSelectedObject));
                }
        }
    }
    private static ActionResult Search(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        using AdvData Data = Application.Actions.ToData(User, RunOption, ActionType.Report);
        {
            using AdvObjectItem ListItem = new AdvObjectItem("List", ComponentType.List);
            // Each list entry takes its value from the ActUrl field of Data and its text from the
            // ActName field.
            ListItem.Data = Data;
            ListItem.AddAttribute(ItemAttribute.DataValueField, "ActUrl");
            ListItem.AddAttribute(ItemAttribute.DataTextField, "ActName");
            // Choosing a report opens its page (the option's value, its address) in the page's main division.
            ListItem.Ultra = new HtmlUltra("change(load(this.value,'divMain',''));");
            // Compile runs before both using scopes end, so Data and ListItem are disposed only
            // after the list has been rendered into the returned result.
            return ElementCompiler.Compile(User, RunOption, ListItem, RunOption.DrawOption, BaseDetail.GetList());
        }
    }
}
