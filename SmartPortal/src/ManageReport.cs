/*
 * Registers the report settings page and routes each request on it by the action type that
 * Code.GetActionType returns for the request parameters and BaseUrl. The empty action type draws a
 * page that holds only a Back link, whose target depends on the current program id. The delete
 * action type checks the Delete role before it builds a confirmation popup. Any action type not
 * listed gets the no-default-action message.
 */
using SmartPlatform;
public class ManageReport
{
    /// <summary>
    /// Root path shared by the registration in Initial, the action-type lookup and the page shown
    /// for the empty action type. Delete repeats this path as a literal in its confirmation URL, so
    /// a change here must be made there too.
    /// </summary>
    private static string BaseUrl = "/admin/report/setting/";
    /// <summary>
    /// Registers ManageReport under its URL; its Draw routes the sub-pages.
    /// </summary>
    public static void Initial()
    {
        // Registers _Manage as the handler for the view, edit, save and delete action types,
        // requires a signed-in user and draws with the admin theme.
        ActionItem itm = Application.Add("platform.ManageReport", "ManageReport", _Manage, new ActionType[] { ActionType.View, ActionType.Edit, ActionType.Save, ActionType.Delete }, SecurityType.Login, ThemesType.AdminThemes, BaseUrl, "/object/report.png");
        itm.ActTitle = new AdvObjectPart("language.ManageReport");
        itm.SetHelp(HelpType.Text, "", BoardingType.None, "");
        itm.ActionCategory = ActionCategory.Setting;
    }
    public static ActionResult _Manage(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        string ActionType = Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl);
        switch (ActionType)
        {
            case "insert":
                return Insert(User, RunOption, BaseDetail);
            case "refresh":
                return Refresh(User, RunOption, BaseDetail);
            case "delete":
                return Delete(User, RunOption, BaseDetail);
            case "save":
                return Save(User, RunOption, BaseDetail);
            case "":
                {
                    using AdvObjectItem DataItem = new AdvObjectItem("PageLinks", ComponentType.PageCommandButton);
                    DataItem.Items = new AdvObjectItems();
                    AdvObjectItem BackButton = DataItem.Items.Add("Back", ComponentType.Button, HtmlButtonType.page);
                    // A program id of zero sends Back to the platform settings, and any other id,
                    // e.g. 7, sends it to /admin/application/.
                    if (User.Program(RunOption).ProgramId == 0)
                    {
                        BackButton.Action = User.CreateUrl(RunOption, "/admin/platform/setting/");
                    }
                    else
                    {
                        BackButton.Action = User.CreateUrl(RunOption, "/admin/application/");
                    }
                    BackButton.Title = new AdvObjectPart(User.Title(Titles.Back));
                    BackButton.Image = User.CreateIcon(RunOption, "/object/back.png");
                    // The page body is a bare success result and DataItem supplies the command
                    // links. The using declaration disposes DataItem only after ShowPage has
                    // produced its result.
                    return UltraPage.ShowPage(User, RunOption, BaseUrl, User.Title(Titles.Report), new ActionResult(ResultType.Success), "WebApp.png", "", "", "", DataItem, BaseDetail);
                }
            default:
                {
                    return new ActionResult(User.Message(Messages.NoDefaultActionSetFoundOnSelectedObject));
                }
        }
    }
    public static ActionResult Insert(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        return new ActionResult(ResultType.Success);
    }
    public static ActionResult Refresh(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        return new ActionResult(ResultType.Success);
    }
    public static ActionResult Delete(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        // Without the Delete role the attempt is logged as an error with NotAccess, and an error
        // page that suggests support is returned in place of the confirmation.
        if (RunOption.CheckAccess(User, AccessRole.Delete) == false)
        {
            Application.Savelog(User, RunOption, LogType.Error, ResultType.NotAccess, Titles.Businesses, Messages.NotAccessToFeature, User.Message(Messages.NotAccessToFeature));
            return UltraPage.ShowError(User, RunOption, Messages.NotAccessToFeature, User.Message(Messages.NotAccessToFeature), Suggestions.AskSupport);
        }
        else
        {
            using AdvObjectItem DeleteItem = new AdvObjectItem("Page", ComponentType.DeleteConfirmButton);
            {
                DeleteItem.Items = new AdvObjectItems();
                AdvObjectItem ConfirmButton = DeleteItem.Items.Add("Delete", ComponentType.Button, HtmlButtonType.page);
                ConfirmButton.Title = new AdvObjectPart(User.Title(Titles.Delete));
                ConfirmButton.Class.Append(PlatformClass.PopupDelete);
                // The URL carries Confirm=True and the literal [BusinessId] token exactly as
                // written here.
                ConfirmButton.Action = User.CreateUrl(RunOption, "/admin/report/setting/delete/?Confirm=True&BusinessId=[BusinessId]");
                // The popup is sent by Ajax into the element named divDeleteBusiness, which is the
                // division added below, so the two names must stay equal.
                ConfirmButton.AddAttribute(ItemAttribute.PopupMethod, Ultra_Type.Ajax);
                ConfirmButton.AddAttribute(ItemAttribute.PopupTarget, "divDeleteBusiness");
                AdvObjectItem divMain = DeleteItem.Items.Add("divDeleteBusiness", ComponentType.Division);
                // Compile runs before the using declaration disposes DeleteItem at method exit.
                return ElementCompiler.Compile(User, RunOption, DeleteItem, RunOption.DrawOption, BaseDetail.GetList());
            }
        }
    }
    public static ActionResult Save(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        return new ActionResult(ResultType.Success);
    }
}
