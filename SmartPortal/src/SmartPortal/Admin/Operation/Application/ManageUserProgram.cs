/*
 * Serves the admin screen that links programs to a user or group. Draw reads the action segment of
 * the request and either runs one handler (save, default, up or down order, reset) or renders the
 * page: a link bar with back and reset around a card grid built by ShowUserProgram. The grid binds
 * rows from UserProgramHandler.Loads, and bracketed placeholders such as [ProgramId] are filled
 * per row, so each card carries its own links and its own divSave target. Handlers return notices
 * as an ActionResult, and most append a page reload or a re-rendered grid so the view shows the
 * change.
 */
using System;
using System.Linq;
using Microsoft.Extensions.Configuration;
using SmartPortal.Model;
using Microsoft.AspNetCore.Http;
using System.Web;
using Microsoft.AspNetCore.Http.Features;


namespace SmartPortal.Admin.Operation.Application
{
    using Application = global::Application;
    public static class ManageUserProgram
    {
        /// <summary>
        /// Used both to detect the action segment in Draw and to derive the parent URL for the back
        /// link.
        /// </summary>
        private static string BaseUrl = "/admin/user/program/";
        /// <summary>
        /// Dispatches on the string returned for BaseUrl; any value not matched below, including
        /// none, falls through to rendering the full page.
        /// </summary>
        public static ActionResult Draw(AdvUser User, RunOption RunOption, Parameters BaseDetail, int UserId)
        {
            //Call Back Action
            switch (Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl))
            {
                case "save":
                    return SaveProgram(User, RunOption, BaseDetail, UserId);

                case "default":
                    return DefaultProgram(User, RunOption, BaseDetail, UserId);

                // The sign passed here is what OrderProgram adds to the stored order value: +1 for
                // up, -1 for down.
                case "uporder":
                    return OrderProgram(User, RunOption, BaseDetail, 1);

                case "downorder":
                    return OrderProgram(User, RunOption, BaseDetail, -1);

                case "reset":
                    return ResetProgram(User, RunOption, BaseDetail, UserId);
            }
            // Link bar handed to ShowPage; it is built and disposed within this call, so ShowPage
            // must finish with it before the using block ends.
            using (AdvObjectItem advPage = new AdvObjectItem("PageLinks", ComponentType.Document))
            {
                advPage.Items = new AdvObjectItems();
                AdvObjectItem Back = advPage.Items.Add("", ComponentType.Link);
                Back.Action = new ActionResult(UltraUrl.ParentUrl(BaseUrl));
                Back.Title = new AdvObjectPart(User.Title(Titles.Back));
                Back.Image = User.CreateIcon(RunOption, "/object/back.png");
                // The variable is reused for the second link; its URL carries the reset segment so
                // a click re-enters Draw on the reset case with the same UserId.
                Back = advPage.Items.Add("Reset", ComponentType.Link, HtmlButtonType.Url);
                Back.Action = User.CreateUrl(RunOption, "/admin/user/program/reset/?UserId=" + UserId.ToString());
                Back.Title = new AdvObjectPart(User.Title(Titles.Reset));
                Back.Image = new AdvObjectImage("Reset.png");
                Back.AddAttribute(ItemAttribute.Execute, Ultra_Type.HyperLink);
                return UltraPage.ShowPage(User, RunOption, "/admin/user/program/", User.Title(Titles.Program), ShowUserProgram(User, RunOption, BaseDetail), "Program", "", "", "", advPage, BaseDetail);
            }
        }

        /// <summary>
        /// Chooses whose programs to list: the signed-in user's id by default, replaced by a
        /// numeric UserId parameter, or else by a numeric GroupId. For example, with no UserId and
        /// GroupId=7, rows are loaded for 7; non-numeric values are ignored.
        /// </summary>
        private static ActionResult ShowUserProgram(AdvUser User, RunOption RunOption, Parameters BaseDetail)
        {
            int UserId = (int)User.UserId;
            int intUserId;
            int intGroupId;
            if (BaseDetail["UserId"] != null && int.TryParse(BaseDetail["UserId"].ToString(), out intUserId))
            {
                UserId = intUserId;
            }
            else
            {
                if (BaseDetail["GroupId"] != null && int.TryParse(BaseDetail["GroupId"].ToString(), out intGroupId))
                {
                    UserId = intGroupId;
                }
            }

            // The loaded data is bound to the section and disposed on exit, so compiling happens
            // inside this block and its result is returned from here.
            using (AdvData advData = UserProgramHandler.Loads(User, RunOption, UserId))
            {
                using (AdvObjectItem advPage = new AdvObjectItem("Page", ComponentType.UltraPage))
                {
                    advPage.Items = new AdvObjectItems();
                    AdvObjectItem advSection = advPage.Items.Add("Section", ComponentType.UltraSection);
                    advSection.Items = new AdvObjectItems();
                    advSection.Data = advData;
                    advSection.Class.Append("sp-r");
                    // One card is produced per data row; placeholders in the card's title, URL and
                    // class are resolved from that row's columns.
                    AdvObjectItem advCard = advSection.Items.AddByDivision("Card", ComponentType.UltraCard, "sp-c-2");
                    advCard.Image = new AdvObjectImage(User.GetIcon(RunOption, "/profile/unknown.png"));
                    advCard.AddAttribute(ItemAttribute.Url, "/admin/user/search/?ParentId=[GroupId]");
                    advCard.Title = new AdvObjectPart("[ProgramTitle]");
                    // Rows with a non-empty UserProgramId already have a link record for this id
                    // and get the green background.
                    advCard.Class.Append("[IF]not(empty(UserProgramId))[THEN]sp-bg-green[/IF]");
                    advCard.Items = new AdvObjectItems();
                    AdvObjectItem advMenu = advCard.Items.Add("Menu", ComponentType.UltraMenu, HtmlMenuType.RoundDropdown);
                    advMenu.Items = new AdvObjectItems();
                    // Named Default, but its URL targets the save action, which creates the link
                    // or toggles its active state in SaveProgram.
                    AdvObjectItem advItem = advMenu.Items.Add("Default", ComponentType.IconLink);
                    advItem.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/Save.png"));
                    advItem.Action = User.CreateUrl(RunOption, "/admin/user/Program/Save/?UserId=[UserId]&ProgramId=[ProgramId]");
                    advItem.AddAttribute(ItemAttribute.Class, "sp-link-icon");
                    advItem.AddAttribute(ItemAttribute.Execute, Ultra_Type.HyperLink);
                    // The response is written into the footer division of the same card, whose id
                    // is built from the same [ProgramId] pattern below.
                    advItem.AddAttribute(ItemAttribute.TargetId, "divSave[ProgramId]");

                    // The order arrows sit inside a condition section, so they render only for
                    // rows with a non-empty UserProgramId, which the order URLs require.
                    AdvObjectItem advSubMenuCondition = advMenu.Items.Add("Condition", ComponentType.UltraSection);
                    advSubMenuCondition.AddAttribute(ItemAttribute.Section, HtmlSectionType.Condition);
                    advSubMenuCondition.Items = new AdvObjectItems();
                    advSubMenuCondition.Action = new ActionResult("not(empty(UserProgramId))");
                    advItem = advSubMenuCondition.Items.Add("UpArrow", ComponentType.IconLink);
                    advItem.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/UpArrow.png"));
                    advItem.Action = User.CreateUrl(RunOption, "/admin/user/Program/UpOrder/?UserProgramId=[UserProgramId]");
                    advItem.AddAttribute(ItemAttribute.Class, "sp-link-icon");
                    advItem.AddAttribute(ItemAttribute.Execute, Ultra_Type.HyperLink);
                    advItem.AddAttribute(ItemAttribute.TargetId, "divSave[ProgramId]");

                    advItem = advSubMenuCondition.Items.Add("DownArrow", ComponentType.IconLink);
                    advItem.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/DownArrow.png"));
                    advItem.Action = User.CreateUrl(RunOption, "/admin/user/Program/DownOrder/?UserProgramId=[UserProgramId]");
                    advItem.AddAttribute(ItemAttribute.Class, "sp-link-icon");
                    advItem.AddAttribute(ItemAttribute.Execute, Ultra_Type.HyperLink);
                    advItem.AddAttribute(ItemAttribute.TargetId, "divSave[ProgramId]");

                    advCard.Footer.Items = new AdvObjectItems();
                    // Target division matching the TargetId used by the menu links above.
                    ObjectItem advDiv = advCard.Footer.Items.Add("divSave[ProgramId]", ComponentType.UltraDivision);
                    // Compiles the page tree against the section data, expanding the card template
                    // once for each row.
                    return ElementCompiler.Compile(User, RunOption, advPage, RunOption.DrawOption, BaseDetail.GetList());
                }
            }
        }

        /// <summary>
        /// Reads the current order for the link, adjusts it by one and saves it. Examples: stored 3
        /// with up gives 4; stored 0 with down stays 0; stored -1 is treated as 0 first. Up has no
        /// upper bound in this method.
        /// </summary>
        private static ActionResult OrderProgram(AdvUser User, RunOption RunOption, Parameters BaseDetail, int Order)
        {
            // Without UserProgramId there is no record to change, so an information prolog is
            // returned before any data access.
            if (BaseDetail["UserProgramId"] == null)
            {
                return Application.ShowProlog(User, RunOption, LogType.Information, ResultType.InvalidData, "OrderProgram", User.Message(Messages.Information), "UserProgramId");
            }
            string UserProgramId = BaseDetail["UserProgramId"].ToString();
            int OldOrderValue;
            // If the loaded result does not parse, TryParse leaves OldOrderValue at 0, so ordering
            // starts from 0.
            int.TryParse(UserProgramHandler.Load(User, RunOption, UserProgramId).Result.ToString(), out OldOrderValue);
            if (OldOrderValue == -1)
            {
                OldOrderValue = 0;
            }
            // Down only decrements while the value is above 0, keeping the order from going
            // negative.
            if (Order == -1 && OldOrderValue > 0)
            {
                OldOrderValue--;
            }
            if (Order == 1)
            {
                OldOrderValue++;
            }
            // The adjusted value is written back to the same UserProgramId.
            SqlResult sqlResult = UserProgramHandler.Update(User, RunOption, OldOrderValue, UserProgramId);
            if (sqlResult.ResultType == ResultType.Successful)
            {
                return JavaScript.ShowNotice(User, LogType.Reply, Titles.Done, Messages.Successfully);
            }
            else
            {
                return JavaScript.ShowNotice(LogType.Information, User.Title(Titles.Information), User.Message(Messages.ProblemValue_1), "");
            }
        }

        /// <summary>
        /// Needs both CanEdit and CanDelete. On success the notice is followed by a freshly
        /// rendered grid; that grid takes its id from BaseDetail, not from the UserId passed to the
        /// reset.
        /// </summary>
        private static ActionResult ResetProgram(AdvUser User, RunOption RunOption, Parameters BaseDetail, int UserId)
        {
            if (!(RunOption.CheckAccess(User, AccessRole.CanEdit) && RunOption.CheckAccess(User, AccessRole.CanDelete)))
            {
                return UltraPage.ShowAccess(User, RunOption, PlatformObject.Information, Titles.AccessDenied, Messages.Access_Denied, "/admin/business/edit/", "/admin/business/", BaseDetail);
            }
            // The reset is keyed by the UserId received from Draw.
            SqlResult sqlResult = UserProgramHandler.Reset(User, RunOption, UserId);
            if (sqlResult.ResultType == ResultType.Successful)
            {
                return JavaScript.ShowNotice(User, LogType.Reply, Titles.Done, Messages.Successfully).Append(ShowUserProgram(User, RunOption, BaseDetail));
            }
            else
            {
                return JavaScript.ShowNotice(User, RunOption, LogType.Information, Titles.Information, sqlResult);
            }
        }

        /// <summary>
        /// Sets the given program as the default for UserId. ProgramId must be present, numeric,
        /// and return a non-null entry from the current user's Programs lookup; any other case ends
        /// in the "Program not Select" notice.
        /// </summary>
        private static ActionResult DefaultProgram(AdvUser User, RunOption RunOption, Parameters BaseDetail, int UserId)
        {
            if (BaseDetail["ProgramId"] == null)
            {
                // A missing ProgramId returns at once, before any parsing or lookup.
                return JavaScript.ShowNotice(LogType.Error, User.Title(Titles.Error), "UserId or ProgramId", "");
            }
            int intProgramId;
            if (int.TryParse(BaseDetail["ProgramId"].ToString(), out intProgramId))
            {
                if ((User.Programs(RunOption)[intProgramId]) != null)
                {
                    SqlResult sqlResult = UserHandler.DefaultProgram(User, RunOption, UserId, intProgramId);
                    if (sqlResult.ResultType == ResultType.Successful)
                    {
                        return JavaScript.ShowNotice(User, LogType.Reply, Titles.Done, Messages.Successfully);
                    }
                    else
                    {
                        return JavaScript.ShowNotice(User, RunOption, LogType.Information, Titles.Information, sqlResult);
                    }
                }
            }
            return JavaScript.ShowNotice(LogType.Error, User.Title(Titles.Error), "Program not Select", "");
        }

        /// <summary>
        /// Requires Administer. If a link for ProgramId and UserId already exists, the call toggles
        /// it: an active one, with Deleted false, is deactivated and an inactive one reactivated.
        /// With no existing link a new one is saved. Every path ends by reloading the program page
        /// for the same UserId and ProgramId.
        /// </summary>
        private static ActionResult SaveProgram(AdvUser User, RunOption RunOption, Parameters BaseDetail, int UserId)
        {
            if (!(RunOption.CheckAccess(User, AccessRole.Administer)))
            {
                return UltraPage.ShowAccess(User, RunOption, PlatformObject.Information, Titles.AccessDenied, Messages.Access_Denied, "/admin/business/edit/", "/admin/business/", BaseDetail);
            }
            string ProgramId = BaseDetail["ProgramId"].ToString();
            ActionResult actionResult = new ActionResult(ResultType.Successful);
            //Check 
            using (AdvData advData = UserProgramHandler.Load(User, RunOption, ProgramId, UserId))
            {
                if (advData.Read())
                {
                    // The Deleted value is compared in lowercase string form, so a boolean false
                    // matches "false"; anything else is treated as deleted.
                    string CheckDelete = advData["Deleted"].ToString().ToLower();
                    if (CheckDelete == "false")
                    {
                        // Deactivating needs the extra Edit right; reactivating does not check it.
                        if (!(RunOption.CheckAccess(User, AccessRole.Edit)))
                        {
                            return Application.ShowProlog(User, RunOption, LogType.Error, ResultType.InvalidAccess, Titles.Permission, Messages.Permission_Denied, User.Message(Messages.Permission_Denied));
                        }
                        //InActive
                        SqlResult result = UserProgramHandler.DisActive(User, RunOption, advData["UserProgramId"].ToString());
                        if (result.ResultType == ResultType.Successful)
                        {
                            actionResult.Append(JavaScript.ShowNotice(LogType.Reply, User.Title(Titles.Done), "Disable Program", ""));
                        }
                        else
                        {
                            actionResult.Append(JavaScript.ShowNotice(LogType.Information, User.Title(Titles.Information), "Error in Disable Program", ""));
                        }
                        // Notice and reload are both appended to actionResult, so the client gets
                        // the message and then the refreshed page at the page root.
                        return actionResult.Append(JavaScript.ShowPage("/admin/user/program/?UserId=" + UserId.ToString() + "&ProgramId=" + ProgramId, RunOption.Page.PageRoot));
                    }
                    //Active
                    SqlResult r = UserProgramHandler.Active(User, RunOption, advData["UserProgramId"].ToString());
                    if (r.ResultType == ResultType.Successful)
                    {
                        actionResult.Append(JavaScript.ShowNotice(LogType.Reply, User.Title(Titles.Done), "ReEnable Program", ""));
                    }
                    else
                    {
                        actionResult.Append(JavaScript.ShowNotice(LogType.Information, User.Title(Titles.Information), "Error in ReEnable Program", ""));
                    }
                    return actionResult.Append(JavaScript.ShowPage("/admin/user/program/?UserId=" + UserId.ToString() + "&ProgramId=" + ProgramId, RunOption.Page.PageRoot));
                }
            }
            // Runs only when no existing row was read; the whole BaseDetail parameter set is
            // passed to Save.
            SqlResult sqlResult = UserProgramHandler.Save(User, RunOption, BaseDetail);
            if (sqlResult.ResultType == ResultType.Successful)
            {
                actionResult.Append(JavaScript.ShowNotice(User, LogType.Reply, Titles.Done, Messages.Successfully));
            }
            else
            {
                actionResult.Append(JavaScript.ShowNotice(User, RunOption, LogType.Information, Titles.Information, sqlResult));
            }
            // Same reload as the toggle paths, so the card's state shows after insert or failure.
            return actionResult.Append(JavaScript.ShowPage("/admin/user/program/?UserId=" + UserId.ToString() + "&ProgramId=" + ProgramId, RunOption.Page.PageRoot));
        }
    }
}
