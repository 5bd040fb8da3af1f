
/*
 * Shows the start entries of one user group under the group-start admin address. Draw handles only
 * the empty action type, which lists the group's entries in a grid with a back link. Any other
 * action needs UserStartId to parse as an int and then ends in the access message.
 */
namespace SmartPortal.Businesses
{
    public static class ManageGroupStart
    {
        private static string BaseUrl = "/admin/group/start/";

        internal static ActionResult Draw(AdvUser User, RunOption RunOption, int GroupId, Parameters BaseDetail)
        {
            int iUserStartId;

            string sActionType = Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl);
            switch (sActionType)
            {
                case "":
                    return ShowStart(User, RunOption, GroupId, BaseDetail);

                default:
                    break;
            }

            // A missing or non-numeric UserStartId logs a ParameterMismatch warning and returns
            // that message.
            if (BaseDetail["UserStartId"] == null || !int.TryParse(BaseDetail["UserStartId"].ToString(), out iUserStartId))
            {
                Application.ShowProlog(User, RunOption, LogType.Warning, ResultType.ParameterMismatch, Titles.Id, Messages.IdParameterMismatch, AdvColumnNames.UserStartId);
                return new ActionResult(User.Message(Messages.IdParameterMismatch));
            }

            string sActionType2 = Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl);

            return new ActionResult(User.Message(Messages.Access));
        }

        private static ActionResult ShowStart(AdvUser User, RunOption RunOption, int GroupId, Parameters BaseDetail)
        {
            using AdvObjectItem Page = new AdvObjectItem(Direction.Page, ComponentType.Form);
            Page.Items = new AdvObjectItems();

            AdvObjectItem Grid = Page.Items.Add(Direction.Grid, ComponentType.ConsoleGrid);
            Grid.Items = new AdvObjectItems();
            // The grid gets its data by group id, but no column items are added to it.
            Grid.Data = UserStartHandler.Load(User, RunOption, GroupId);

            using AdvObjectItem Header = new AdvObjectItem(Direction.PageLinks, ComponentType.ConsoleLinkBar);
            Header.Items = new AdvObjectItems();

            AdvObjectItem linkBack = Header.Items.Add(Direction.Back, ComponentType.ConsoleButton, HtmlButtonType.Button);
            linkBack.Action = User.CreateUrl(RunOption, UltraUrl.ParentUrl(BaseUrl));
            linkBack.Title = new AdvObjectPart(User.Title(Titles.Back));
            linkBack.Image = User.CreateIcon(RunOption, "/object/back.png");

            // Only Grid is compiled, not Page, and it is shown with Header; both using objects are
            // disposed after this call returns.
            return UltraPage.ShowPage(User, RunOption, BaseUrl, User.Title(Titles.Manage), ElementCompiler.Compile(User, RunOption, Grid, RunOption.DrawOption, BaseDetail.GetList()), Direction.Role, "", "", "", Header, BaseDetail);
        }
    }
}
