/*
 * Serves the data model history page to users with the ManageSystem role. Show checks access, then
 * routes "search" and "delete" actions under the history URL to SearchHistory and ClearHistory.
 * Any other action builds a link group, with a back button if requested, and wraps the
 * SearchHistory result in a full page. Both handlers return only an OperationIsDone result.
 */
using System;
using SmartPlatform.Managers;
using SmartPlatform.Objects;

namespace SmartPlatform.Managers
{
    static class DataHistory
    {
        public static ActionResult Show(AdvUser User, RunOption RunOption, Parameters BaseDetail)
        {
            // This check runs before the action switch, so every route, including search and
            // delete, is refused without ManageSystem.
            if (!RunOption.CheckAccess(User, AccessRole.ManageSystem))
                return UltraPage.ShowNote(User, RunOption, ResultType.ErrorSecurity, User.Title(Titles.DataModel), User.Title(Titles.DataBase), User.Message(Messages.ErrorNoAccess), "", "");
            switch (Code.GetActionType(User, RunOption, BaseDetail.GetList(), "/admin/studio/datamodel/history/"))
            {
                case "search":
                    return SearchHistory(User, RunOption, BaseDetail);
                case "delete":
                    return ClearHistory(User, RunOption, BaseDetail);
            }
            var SourceName = BaseDetail["table"].ToString();

            using (var Links = new AdvObjectItem("PageLinks", ComponentType.LinkGroup))
            {
                Links.Items = new AdvObjectItems();
                // The back button appears only when the request carries BackUrl, and its action is
                // that value as given.
                if (BaseDetail["BackUrl"] != null)
                {
                    var Back = Links.Items.Add("Base", ComponentType.Button, HtmlButtonType.Default);
                    Back.Action = new ActionResult(BaseDetail["BackUrl"].ToString());
                    Back.Title = new AdvObjectPart(User.Title(Titles.BackToList));
                    Back.Image = User.CreateIcon(RunOption, "/object/back.png");
                }
                // The page body is the same result that a direct search action returns.
                return UltraPage.ShowPage(User, RunOption, "/admin/studio/datamodel/", "DataModel", SearchHistory(User, RunOption, BaseDetail), "Report.png", "", "", Links, BaseDetail);
            }
        }
        public static ActionResult SearchHistory(AdvUser User, RunOption RunOption, Parameters BaseDetail)
        {
            // Returns an OperationIsDone result without reading BaseDetail; ClearHistory below
            // does the same.
            return new ActionResult(ResultType.OperationIsDone);
        }
        public static ActionResult ClearHistory(AdvUser User, RunOption RunOption, Parameters BaseDetail)
        {
            return new ActionResult(ResultType.OperationIsDone);
        }
    }
}
