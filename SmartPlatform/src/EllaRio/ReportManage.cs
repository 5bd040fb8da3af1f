/*
 * Registers the report settings action and routes requests under "/admin/report/setting/". Initial
 * binds _Manage as the handler with normal security, the admin theme and the Setting flag. For the
 * bare route, _Manage shows a preview page with a back button. It hands insert, refresh, delete
 * and save to the methods of the same names and returns the not-found message for anything else.
 */
using System.Linq;

namespace EllaRio
{
    public class ReportManage
    {
        public static void Initial()
        {
            // Unlike the repository and report viewer registrations, this one uses
            // SecurityType.Normal and carries the Setting flag.
            ActionItem Item = Application.Add("Platform.ReportManage", "ReportManage", _Manage, new ActionType[] { ActionType.Systemic, ActionType.Base, ActionType.Protected, ActionType.Platform, ActionType.Setting }, SecurityType.Normal, ThemesType.AdminThemes, "/admin/report/setting/", "report.png");
            Item.ActTitle = new AdvObjectPart("language.ReportManage");
        }

        public static ActionResult _Manage(AdvUser User, RunOption RunOption, DetailList BaseDetail)
        {
            string ActionType = Code.GetActionType(User, RunOption, BaseDetail, "/admin/report/setting/");

            switch (ActionType)
            {
                case "":
                    ActionResult Result = new ActionResult(ResultType.Success);

                    using (AdvObjectItem LinkView = new AdvObjectItem("PageLinks", ComponentType.Toolbar))
                    {
                        LinkView.Items = new AdvObjectItems();
                        AdvObjectItem Item = LinkView.Items.Add("Back", ComponentType.Button, HtmlButtonType.Ultra);
                        // A current ProgramId of 0 sends Back to the platform settings; any other
                        // program goes to "/admin/application/".
                        if (User.Program(RunOption).ProgramId == 0)
                        {
                            Item.Action = User.CreateUrl(RunOption, "/admin/platform/setting/");
                        }
                        else
                        {
                            Item.Action = User.CreateUrl(RunOption, "/admin/application/");
                        }

                        Item.Title = new AdvObjectPart(User.Title(Titles.Back));
                        Item.Image = new AdvObjectImage("Back.png");
                        return UltraPage.ShowPage(User, RunOption, "/admin/report/setting/", User.Title(Titles.Preview), Result, "WebApp.png", "", "", "", LinkView, BaseDetail);
                    }

                case "insert":
                    return Insert(User, RunOption, BaseDetail);

                case "refresh":
                    return Refresh(User, RunOption, BaseDetail);

                case "delete":
                    return Delete(User, RunOption, BaseDetail);

                case "save":
                    return Save(User, RunOption, BaseDetail);
                // Unknown sub-actions return the not-found message as a plain result, not a page.
                default:
                    return new ActionResult(User.Message(Messages.ErrorNotFindAction));
            }
        }

        public static ActionResult Insert(AdvUser User, RunOption RunOption, DetailList BaseDetail)
        {
            return new ActionResult(ResultType.Success);
        }

        public static ActionResult Refresh(AdvUser User, RunOption RunOption, DetailList BaseDetail)
        {
            return new ActionResult(ResultType.Success);
        }

        /// <summary>
        /// Builds a delete button with Confirm=True already in its URL, where [BusinessId] stays a
        /// literal placeholder, and returns a success result. Page is disposed when the method
        /// returns.
        /// </summary>
        public static ActionResult Delete(AdvUser User, RunOption RunOption, DetailList BaseDetail)
        {
            using (AdvObjectItem Page = new AdvObjectItem("Page", ComponentType.Page))
            {
                AdvObjectItem Item;
                Item = Page.Items.Add("Delete", ComponentType.Button, HtmlButtonType.Ultra);
                Item.Title = new AdvObjectPart(User.Title(Titles.Delete));
                Item.Class.Append("sp-btn-delete");
                Item.Action = User.CreateUrl(RunOption, "/admin/report/setting/delete/?Confirm=True&BusinessId=[BusinessId]");
                Item.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Run);
                // Ultra_Target names the division added on the next line, so the two names must
                // stay equal.
                Item.AddAttribute(ItemAttribute.Ultra_Target, "divDeleteBusiness");

                AdvObjectItem Deleting = Page.Items.Add("divDeleteBusiness", ComponentType.Division);
                return new ActionResult(ResultType.Success);
            }
        }

        public static ActionResult Save(AdvUser User, RunOption RunOption, DetailList BaseDetail)
        {
            return new ActionResult(ResultType.Success);
        }
    }
}
