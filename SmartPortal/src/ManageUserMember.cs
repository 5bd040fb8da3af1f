
/// <summary>
/// Manages which groups of the current business a user belongs to. Draw checks UserId and picks an
/// action from the address. It either runs save or reset directly or wraps the membership cards in
/// a page with its links. ShowUserMember marks each group the user already belongs to as Selected
/// and draws one card per group, green when selected; clicking a card posts GroupId and UserId back
/// to save. SaveMember toggles that one membership, removing it if present and adding it otherwise,
/// then redraws the cards. ResetMember removes all of the user's memberships.
/// </summary>
public static class ManageUserMember
{
    static string BaseUrl = "/admin/user/";

    #region Function

    /// <summary>
    /// Draw Function
    /// </summary>
    /// <param name="User">User</param>
    /// <param name="RunOption">RunOption</param>
    /// <param name="BaseDetail">BaseDetail</param>
    /// <returns>ActionResult</returns>
    public static ActionResult Draw(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        // Stays a bare success unless an error or the cards are put into it; whatever it holds is
        // shown inside the page at the end.
        var Result = new ActionResult(ResultType.Success);
        using (AdvObjectItem Links = new AdvObjectItem("PageLinks", ComponentType.PageLinks))
        {
            Links.Items = new AdvObjectItems();

            // Back returns to the BaseUrl address.
            AdvObjectItem Link = Links.Items.Add("object", ComponentType.Button, HtmlButtonType.Link);
            Link.Action = User.CreateUrl(RunOption, BaseUrl);
            Link.Title = new AdvObjectPart(User.Title(Titles.Back));
            Link.Image = User.CreateIcon(RunOption, "/object/back.png");
            if (BaseDetail["UserId"] == null)
            {
                // A missing UserId still draws the page, with the error in place of the cards.
                Result = Application.ShowProlog(User, RunOption, LogType.Debug, ResultType.Error, User.Message(Messages.ParameterNotFound), User.Message(Messages.ParameterNotFound), "Base Parameter userId");
            }
            else
            {
                int UserId;
                if (int.TryParse(BaseDetail["UserId"].ToString(), out UserId))
                {
                    // save and reset return their own results without the page frame or links.
                    string Action = Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl + "/member/");
                    switch (Action)
                    {
                        case "save":
                            return SaveMember(User, RunOption, BaseDetail, UserId);
                        case "reset":
                            return ResetMember(User, RunOption, BaseDetail, UserId);
                        default:
                            // Only the plain view gets the second link, which calls the reset
                            // action for this user.
                            Result = ShowUserMember(User, RunOption, BaseDetail, UserId);
                            Link = Links.Items.Add("Back", ComponentType.Button, HtmlButtonType.Link);
                            Link.Action = User.CreateUrl(RunOption, BaseUrl, "/member/reset/?UserId=" + UserId);
                            Link.Title = new AdvObjectPart(User.Title(Titles.Back));
                            Link.Image = new AdvObjectImage("Reset.png");
                            Link.AddAttribute(ItemAttribute.DrawType, Ultra_Type.Note);
                            break;
                    }
                }
                else
                {
                    // A non-numeric UserId draws the page with only a format error message.
                    Result.Append(User.Message(Messages.FormatError));
                }
            }
            return UltraPage.ShowPage(User, RunOption, BaseUrl + "/member/", User.Title(Titles.Category), Result, "GroupMember", "", "", "", Links, BaseDetail);
        }
    }

    /// <summary>
    /// ShowUserMember Function
    /// </summary>
    /// <param name="User">User</param>
    /// <param name="RunOption">RunOption</param>
    /// <param name="BaseDetail">BaseDetail</param>
    /// <returns>ActionResult</returns>
    static ActionResult ShowUserMember(AdvUser User, RunOption RunOption, Parameters BaseDetail, int UserId)
    {
        // The user must exist; otherwise the not-found note at the end is returned.
        using (AdvData Member = UserHandler.GetData(User, RunOption, UserId))
        {
            if (Member.Read())
            {
                // All groups of the current business; a row gains a Selected column when the user
                // is in that group.
                using (AdvData Groups = User.Business(RunOption).Groups.ToData(User, RunOption, 0, true))
                {
                    using (AdvData Data1 = UserGroupHandler.GetGroupIdByUserId(User, RunOption, UserId))
                    {
                        while (Groups.Read())
                        {
                            // Each group row is compared with every membership row by GroupId
                            // text. For example, with groups 3, 5 and 7 and memberships 5 and 9,
                            // only row 5 gets Selected, and 9 matches nothing.
                            foreach (AdvDataRow User1 in Data1)
                            {
                                if (Groups["GroupId"] != null && Groups["GroupId"].ToString() == User1["GroupId"].ToString())
                                {
                                    Groups.Table.Row.Add("Selected", "True");
                                }
                            }
                        }
                    }
                    // Loaded separately for the heading; when it is null the name labels stay
                    // empty.
                    UserInfo Member1 = UserHandler.Get(User, RunOption, UserId);
                    using (AdvObjectItem Page = new AdvObjectItem("Page", ComponentType.Form))
                    {
                        Page.Items = new AdvObjectItems();

                        AdvObjectItem Portlet = Page.Items.Add("Portlet", ComponentType.Portlet);
                        Portlet.Items = new AdvObjectItems();

                        Portlet.Title.Items = new AdvObjectItems();
                        ObjectItem Label = Portlet.Title.Items.Add("Member", ComponentType.Label);
                        Label.AddAttribute(ItemAttribute.Type, HtmlLabelType.Comment.ToString());
                        Label.Value = new ActionResult(User.Title(Titles.Member));

                        Label = Portlet.Title.Items.Add("Name", ComponentType.Label);
                        if (Member1 != null)
                        {
                            Label.Value = new ActionResult(Member1.FirstName + " " + Member1.LastName);
                        }

                        // Shows ParentName in brackets after the SignUp title.
                        Label = Portlet.Title.Items.Add("Name", ComponentType.Label);
                        if (Member1 != null)
                        {
                            Label.Value = new ActionResult("(" + User.Title(Titles.SignUp) + ":" + Member1.ParentName + ")");
                        }

                        AdvObjectItem Section = Portlet.Items.Add("Section", ComponentType.Section);
                        Section.Items = new AdvObjectItems();
                        // The cards repeat over the group rows, reading GroupImage, GroupTitle,
                        // GroupName, GroupId and Selected from each row.
                        Section.Data = Groups;
                        Section.Class.Append("sp-r");

                        ObjectItem Card = Section.Items.AddByDivision("Card", ComponentType.Card, "sp-c-4");
                        Card.Image = new AdvObjectImage("[image(GroupImage)]");
                        Card.Title = new AdvObjectPart("[GroupTitle]");
                        Card.Footer = new AdvObjectPart("[GroupName]");
                        Card.AddAttribute(ItemAttribute.Type, HtmlCardType.Badge.ToString());
                        // Selected is only ever set to True, so cards for groups the user is not
                        // in get no tint.
                        Card.Class.Append("[IF][Selected][THEN]sp-bg-green[/IF]");
                        // Clicking a card posts its GroupId with this UserId to member/save, which
                        // flips that single membership.
                        Card.AddAttribute(ItemAttribute.Action, User.GetUrl(RunOption, BaseUrl, "/member/save/?GroupId=[GroupId]&UserId=" + UserId));
                        Card.AddAttribute(ItemAttribute.DrawType, Ultra_Type.Note);

                        return ElementCompiler.Compile(User, RunOption, Page, RunOption.DrawOption, BaseDetail.GetList());
                    }
                }
            }

            return UltraPage.ShowNote(User, RunOption, ResultType.NotFound, User.Title(Titles.Click), User.Message(Messages.UserNotFound));
        }
    }

    /// <summary>
    /// SaveMember Function
    /// </summary>
    /// <param name="User">User</param>
    /// <param name="RunOption">RunOption</param>
    /// <param name="BaseDetail">BaseDetail</param>
    /// <returns>ActionResult</returns>
    static ActionResult SaveMember(AdvUser User, RunOption RunOption, Parameters BaseDetail, int UserId)
    {
        // Adding a membership needs Create; removing one below needs Delete as well.
        if (!RunOption.CheckAccess(User, AccessRole.Create))
        {
            return Application.ShowProlog(User, RunOption, LogType.Debug, ResultType.Error, "SaveMember", ResultType.Access.ToString(), User.Message(Messages.UserAccessRightCreate));
        }

        int GroupId;
        // Without a numeric GroupId nothing changes and the user-not-found note is returned.
        if (BaseDetail["GroupId"] != null && int.TryParse(BaseDetail["GroupId"].ToString(), out GroupId))
        {
            using (AdvData Data = UserGroupHandler.GetUserGroupIdByUserIdAndGroupId(User, RunOption, UserId, GroupId))
            {
                // A found row means the user is already in the group, so this click removes the
                // membership.
                if (!Data.Empty())
                {
                    if (!RunOption.CheckAccess(User, AccessRole.Delete))
                    {
                        return Application.ShowProlog(User, RunOption, LogType.Debug, ResultType.Error, "DeleteMember", ResultType.Access.ToString(), User.Message(Messages.UserAccessRightDelete));
                    }
                    // Delete receives the whole posted list; a ResultId of -1 counts as failure.
                    long Result = UserGroupHandler.Delete(User, RunOption, UserId, BaseDetail.GetList()).ResultId;
                    ActionResult Result1 = new ActionResult(ResultType.Success);
                    if (Result != -1)
                    {
                        Result1.Append(JavaScript.ShowNotice(LogType.Success, User.Message(Messages.Delete), User.Message(Messages.SaveDelete), ""));
                    }
                    else
                    {
                        Result1.Append(JavaScript.ShowNotice(LogType.Error, User.Title(Titles.Business), User.Message(Messages.SaveErrorDelete), ""));
                    }
                    // The notice and the redrawn cards are joined as text into one result.
                    return new ActionResult(Result1 + "" + ShowUserMember(User, RunOption, BaseDetail, UserId) + "");
                }
                // No row exists yet, so the membership is added.
                SqlResult Result2 = UserGroupHandler.Save(User, RunOption, UserId, GroupId);
                ActionResult Result3 = new ActionResult(ResultType.Success);
                if (Result2.ResultType == ResultType.Success)
                {
                    Result3.Append(JavaScript.ShowNotice(LogType.Success, User.Title(Titles.Save), User.Message(Messages.SaveSuccess), ""));
                }
                else
                {
                    Result3.Append(JavaScript.ShowNotice(User, RunOption, LogType.Error, Titles.Business, Result2));
                }

                // The notice comes first and then the cards, so the clicked card shows its new
                // colour.
                return Result3.Append(ShowUserMember(User, RunOption, BaseDetail, UserId));
            }
        }
        return UltraPage.ShowNote(User, RunOption, ResultType.NotFound, User.Title(Titles.Click), User.Message(Messages.UserNotFound));
    }

    static ActionResult ResetMember(AdvUser User, RunOption RunOption, Parameters BaseDetail, int UserId)
    {
        // Clearing all memberships counts as a delete and needs that right.
        if (!RunOption.CheckAccess(User, AccessRole.Delete))
        {
            return Application.ShowProlog(User, RunOption, LogType.Debug, ResultType.Error, "ResetMember", ResultType.Access.ToString(), User.Message(Messages.UserAccessRightDelete));
        }
        // Removes every membership of the user; unlike save, the cards are not redrawn and only a
        // notice is returned.
        SqlResult Result = UserGroupHandler.Delete(User, RunOption, UserId);
        if (Result.ResultType == ResultType.Success)
        {
            return JavaScript.ShowNotice(LogType.Success, User.Title(Titles.Save), User.Message(Messages.SaveSuccess), "");
        }
        return JavaScript.ShowNotice(User, RunOption, LogType.Error, Titles.Business, Result);
    }
    #endregion
}
