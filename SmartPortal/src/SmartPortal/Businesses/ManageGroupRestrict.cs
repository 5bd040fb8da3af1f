
/*
 * Routes requests under the group-restrict admin address by action type and builds the matching
 * page. Draw asks Code.GetActionType for the action twice. First it handles the actions that need
 * no record id: list, insert and save. Then, once UserRestrictId parses as an int, it handles edit
 * and delete, and anything else ends in an access message. The list page loads the group's
 * restrictions into a grid with edit and delete buttons on each row, under a header with a back
 * link and, when allowed, an insert link. Save, edit and delete each answer with a warning page
 * that carries the Performing message.
 */
namespace SmartPortal.Businesses
{
    public static class ManageGroupRestrict
    {
        /// <summary>
        /// Root address for every link built here; the list page's back link uses its parent, and
        /// action segments such as /edit/ and /insert/ are appended to it.
        /// </summary>
        private static string BaseUrl = "/admin/group/restrict/";

        internal static ActionResult Draw(AdvUser User, RunOption RunOption, UserGroup Group, Parameters BaseDetail)
        {
            int iUserRestrictId;


            // An empty action type means the bare address, so the list is shown; insert and save
            // work from the posted details and need no id.
            var sActionType = Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl);
            switch (sActionType)
            {
                case "":
                    return ShowRestrict(User, RunOption, Group, BaseDetail);

                case "insert":
                    return InsertRestrict(User, RunOption, Group, BaseDetail);

                case "save":
                    return SaveRestrict(User, RunOption, Group, BaseDetail);

                default:
                    break;
            }

            // Reached only for action types other than empty, insert and save. For example, an
            // edit request with UserRestrictId=abc fails TryParse, logs a ParameterMismatch
            // warning and returns that message, while an unknown action with a valid id falls past
            // both switches to the access message.
            if (BaseDetail["UserRestrictId"] == null || !int.TryParse(BaseDetail["UserRestrictId"].ToString(), out iUserRestrictId))
            {
                Application.ShowProlog(User, RunOption, LogType.Warning, ResultType.ParameterMismatch, Titles.Id, Messages.IdParameterMismatch, AdvColumnNames.UserRestrictId);
                return new ActionResult(User.Message(Messages.IdParameterMismatch));
            }

            switch (Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl))
            {
                case "edit":
                    return EditRestrict(User, RunOption, Group, iUserRestrictId);

                case "delete":
                    return DeleteRestrict(User, RunOption, Group, iUserRestrictId);

                default:
                    break;
            }
            return new ActionResult(User.Message(Messages.Access));
        }

        /// <summary>
        /// Builds a page-level form with no items and compiles it against an empty JSON object, so
        /// the result holds no inputs.
        /// </summary>
        private static ActionResult FormRestrict(AdvUser User, RunOption RunOption, UserRestrict Restrict)
        {
            using AdvObjectItem FormPage = new AdvObjectItem(Direction.Page, ComponentType.Form);
            FormPage.Items = new AdvObjectItems();

            return ElementCompiler.Compile(User, RunOption, FormPage, RunOption.DrawOption, new JsonObject());
        }

        /// <summary>
        /// Returns a warning page whose note is the user's localized Performing message.
        /// </summary>
        private static ActionResult SaveRestrict(AdvUser User, RunOption RunOption, UserGroup group, Parameters BaseDetail)
        {
            using ActionMessage MessageItem = new ActionMessage(ResultType.Warning);
            MessageItem.Note = User.Message(Messages.Performing);

            return UltraPage.ShowWarning(User, RunOption, MessageItem);
        }

        /// <summary>
        /// Gives the same warning response as SaveRestrict, here reached with a parsed id.
        /// </summary>
        private static ActionResult DeleteRestrict(AdvUser User, RunOption RunOption, UserGroup group, int UserRestrictId)
        {
            using ActionMessage MessageItem = new ActionMessage(ResultType.Warning);
            MessageItem.Note = User.Message(Messages.Performing);

            return UltraPage.ShowWarning(User, RunOption, MessageItem);
        }

        private static ActionResult EditRestrict(AdvUser User, RunOption RunOption, UserGroup group, int UserRestrictId)
        {
            using ActionMessage MessageItem = new ActionMessage(ResultType.Warning);
            MessageItem.Note = User.Message(Messages.Performing);

            return UltraPage.ShowWarning(User, RunOption, MessageItem);
        }

        /// <summary>
        /// Shows the insert page under the Direction.Role key, with a back link to BaseUrl and the
        /// form FormRestrict builds for a new UserRestrict.
        /// </summary>
        private static ActionResult InsertRestrict(AdvUser User, RunOption RunOption, UserGroup group, Parameters BaseDetail)
        {
            using AdvObjectItem Header = new AdvObjectItem(Direction.PageLinks, ComponentType.ConsoleLinkBar);
            Header.Items = new AdvObjectItems();

            AdvObjectItem linkBack = Header.Items.Add(Direction.Back, ComponentType.ConsoleButton, HtmlButtonType.Button);
            linkBack.Action = User.CreateUrl(RunOption, BaseUrl);
            linkBack.Title = new AdvObjectPart(User.Title(Titles.Back));
            linkBack.Image = User.CreateIcon(RunOption, "/object/back.png");

            return UltraPage.ShowPage(User, RunOption, BaseUrl, User.Title(Titles.Manage), FormRestrict(User, RunOption, new UserRestrict()), Direction.Role, "", "", "", Header, BaseDetail);
        }

        /// <summary>
        /// Page and Header are disposed when the method exits, so both are compiled inside the
        /// return expression, before that happens.
        /// </summary>
        private static ActionResult ShowRestrict(AdvUser User, RunOption RunOption, UserGroup Group, Parameters BaseDetail)
        {
            using AdvObjectItem Page = new AdvObjectItem(Direction.Page, ComponentType.Form);
            Page.Items = new AdvObjectItems();


            AdvObjectItem Grid = Page.Items.Add(Direction.Grid, ComponentType.ConsoleGrid);
            Grid.Items = new AdvObjectItems();
            // Rows are loaded by the current program's id and this group's id, both passed as
            // strings; the cast throws if User.Program returns anything other than a ProgramInfo.
            Grid.Data = UserRestrictHandler.Loads(User, RunOption, ((ProgramInfo)User.Program(RunOption)).ProgramId.ToString(), Group.GroupId.ToString());

            AdvObjectItem Row = Grid.Items.Add(Direction.Row, ComponentType.ConsoleGridRow);
            Row.Title = new AdvObjectPart(User.Title(Titles.Radif));
            // The row-number column shows a template expression rather than a data field, in the
            // same bracket form used in the button URLs below.
            Row.Value = new ActionResult("[inc(_Index)]");

            AdvObjectItem RestrictName = Grid.Items.Add(AdvColumnNames.RestrictName, ComponentType.ConsoleGridRow);
            RestrictName.Title = new AdvObjectPart(User.Title(Titles.Name));

            AdvObjectItem RestrictTitle = Grid.Items.Add(AdvColumnNames.RestrictTitle, ComponentType.ConsoleGridRow);
            RestrictTitle.Title = new AdvObjectPart(User.Title(Titles.Title));

            AdvObjectItem RestrictNote = Grid.Items.Add(AdvColumnNames.RestrictNote, ComponentType.ConsoleGridRow);
            RestrictNote.Title = new AdvObjectPart(User.Title(Titles.Note));

            AdvObjectItem Edit = Grid.Items.Add(Direction.Edit, ComponentType.ConsoleButton, HtmlButtonType.Button);
            Edit.Title = new AdvObjectPart(User.Title(Titles.Edit));
            // The bracketed [UserRestrictId] and [GroupId] are written into the URL as literal
            // text, so each row's link reaches its own record only if the grid data has columns by
            // those names; SetAccess ties the button to the Edit role.
            Edit.Action = User.CreateUrl(RunOption, BaseUrl, $"/edit/?{AdvColumnNames.UserRestrictId}=[UserRestrictId]&{AdvColumnNames.GroupId}=[GroupId]");
            Edit.SetAccess(User, RunOption, AccessRole.Edit);

            Edit.AddAttribute(ItemAttribute.Size, Ultra_Type.Small);
            Edit.AddAttribute(ItemAttribute.Height, 0.8);
            Edit.AddAttribute(ItemAttribute.Width, 0.3);

            AdvObjectItem Delete = Grid.Items.Add(Direction.Delete, ComponentType.ConsoleButton, HtmlButtonType.Button);
            Delete.Title = new AdvObjectPart(User.Title(Titles.Delete));
            Delete.Action = User.CreateUrl(RunOption, BaseUrl, $"/delete/?{AdvColumnNames.UserRestrictId}=[UserRestrictId]&{AdvColumnNames.GroupId}=[GroupId]");
            Delete.SetAccess(User, RunOption, AccessRole.Delete);

            Delete.AddAttribute(ItemAttribute.Size, Ultra_Type.Small);
            Delete.AddAttribute(ItemAttribute.Height, 0.8);
            Delete.AddAttribute(ItemAttribute.Width, 0.3);

            using AdvObjectItem Header = new AdvObjectItem(Direction.PageLinks, ComponentType.ConsoleLinkBar);
            Header.Items = new AdvObjectItems();

            AdvObjectItem linkBack = Header.Items.Add(Direction.Back, ComponentType.ConsoleButton, HtmlButtonType.Button);
            // Back goes to the parent of BaseUrl, one level above this list.
            linkBack.Action = User.CreateUrl(RunOption, UltraUrl.ParentUrl(BaseUrl));
            linkBack.Title = new AdvObjectPart(User.Title(Titles.Back));
            linkBack.Image = User.CreateIcon(RunOption, "/object/back.png");

            // The insert link is added only for users who hold the Insert role; it reuses the
            // linkBack variable and the Direction.Back key but points at /insert/ with the current
            // GroupId.
            if (RunOption.CheckAccess(User, AccessRole.Insert))
            {
                linkBack = Header.Items.Add(Direction.Back, ComponentType.ConsoleButton, HtmlButtonType.Button);
                linkBack.Action = User.CreateUrl(RunOption, BaseUrl, $"/insert/?GroupId={Group.GroupId}");
                linkBack.Title = new AdvObjectPart(User.Title(Titles.Insert));
                linkBack.Image = User.CreateIcon(RunOption, "/object/Insert.png");
                linkBack.SetAccess(User, RunOption, AccessRole.Insert);

                linkBack.AddAttribute(ItemAttribute.Size, Ultra_Type.Small);
                linkBack.AddAttribute(ItemAttribute.Height, 0.8);
                linkBack.AddAttribute(ItemAttribute.Width, 0.3);

            }

            // The list is compiled with the posted details as values and is shown under the
            // Direction.Restrict key with the List title.
            return UltraPage.ShowPage(User, RunOption, BaseUrl, User.Title(Titles.List), ElementCompiler.Compile(User, RunOption, Page, RunOption.DrawOption, BaseDetail.GetList()), Direction.Restrict, "", "", "", Header, BaseDetail);
        }
    }
}
