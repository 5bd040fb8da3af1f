/*
 * Handles the data model's script parameter pages under BaseUrl for users with the ManageSystem
 * role. Show checks access, then requires an integer ProgramModelId before anything else. Only
 * after that does it dispatch search, insert, edit, delete and save actions to their handlers.
 * With no matching action it builds a back button and an insert button that carries the same
 * ProgramModelId, and wraps the SearchView result in a full page. Every handler returns only an
 * OperationIsDone result.
 */
using System;
using SmartPlatform.Managers;
using SmartPlatform.Objects;

namespace SmartPlatform.Managers
{
    static class DataScriptParam
    {
        /// <summary>
        /// Prefix used both to detect the action in the request and to build the insert link, so
        /// the two stay in step.
        /// </summary>
        private static string BaseUrl = "/admin/studio/datamodel/script/param/";
        public static ActionResult Show(AdvUser User, RunOption RunOption, Parameters BaseDetail)
        {
            if (!RunOption.CheckAccess(User, AccessRole.ManageSystem))
                return UltraPage.ShowNote(User, RunOption, ResultType.ErrorSecurity, User.Title(Titles.DataModel), User.Title(Titles.DataBase), User.Message(Messages.ErrorNoAccess), "", "");
            int Id;
            // A missing, empty or non-numeric ProgramModelId, such as "abc", stops here with an
            // input error note, so no action handler runs without a parsed Id.
            if (!BaseDetail.IsNullOrEmpty("ProgramModelId") && int.TryParse(BaseDetail["ProgramModelId"].ToString(), out Id))
                Id = Id;
            else
                return UltraPage.ShowNote(User, RunOption, ResultType.ErrorInput, Titles.DataView, Messages.ErrorInvalidInput, new Enum[] { Suggestions.CheckFields }, "", "");
            // Dispatch comes after the id check, so even search and save requests must carry
            // ProgramModelId.
            switch (Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl))
            {
                case "search":
                    return SearchView(User, RunOption, BaseDetail);
                case "insert":
                    return InsertView(User, RunOption, BaseDetail);
                case "edit":
                    return EditView(User, RunOption, BaseDetail);
                case "delete":
                    return DeleteView(User, RunOption, BaseDetail);
                case "save":
                    return SaveView(User, RunOption, BaseDetail);
            }
            var SourceName = Convert.ToString(BaseDetail["table"]);
            
            using (var Links = new AdvObjectItem("PageLinks", ComponentType.LinkGroup))
            {
                Links.Items = new AdvObjectItems();
                // A BackUrl in the request takes precedence; otherwise the back button points to
                // the data model list.
                if (BaseDetail["BackUrl"] != null)
                {
                    var Back = Links.Items.Add("Back", ComponentType.Button, HtmlButtonType.Default);
                    Back.Action = new ActionResult(BaseDetail["BackUrl"].ToString());
                    Back.Title = new AdvObjectPart(User.Title(Titles.BackToList));
                    Back.Image = User.CreateIcon(RunOption, "/object/back.png");
                }
                else
                {
                    var Back = Links.Items.Add("Back", ComponentType.Button, HtmlButtonType.Default);
                    Back.Action = User.CreateUrl(RunOption, "/admin/studio/datamodel/");
                    Back.Title = new AdvObjectPart(User.Title(Titles.BackToList));
                    Back.Image = User.CreateIcon(RunOption, "/object/back.png");
                }
                var Insert = Links.Items.Add("Insert", ComponentType.Button, HtmlButtonType.Default);
                // The parsed Id is passed on in the link, so the insert request also passes the
                // ProgramModelId check above.
                Insert.Action = User.CreateUrl(RunOption, BaseUrl, "/Insert/?ProgramModelId=" + Id.ToString());
                Insert.Title = new AdvObjectPart(User.Title(Titles.DataParamOrder));
                Insert.Image = User.CreateIcon(RunOption, "/object/Insert.png");
                
                // The page is registered under the data model view URL, and its body is the
                // SearchView result.
                return UltraPage.ShowPage(User, RunOption, "/admin/studio/datamodel/view/", "DataModel", SearchView(User, RunOption, BaseDetail), "Report.png", "", "", Links, BaseDetail);
            }
        }
        public static ActionResult SearchView(AdvUser User, RunOption RunOption, Parameters BaseDetail)
        {
            return new ActionResult(ResultType.OperationIsDone);
        }
        public static ActionResult InsertView(AdvUser User, RunOption RunOption, Parameters BaseDetail)
        {
            return new ActionResult(ResultType.OperationIsDone);
        }
        public static ActionResult EditView(AdvUser User, RunOption RunOption, Parameters BaseDetail)
        {
            return new ActionResult(ResultType.OperationIsDone);
        }
        public static ActionResult SaveView(AdvUser User, RunOption RunOption, Parameters BaseDetail)
        {
            return new ActionResult(ResultType.OperationIsDone);
        }
        public static ActionResult DeleteView(AdvUser User, RunOption RunOption, Parameters BaseDetail)
        {
            return new ActionResult(ResultType.OperationIsDone);
        }
    }
}
