
/// <summary>
/// Serves the page that links a user or a group to businesses. Draw reads the id, picks an action
/// from the address, and either runs a change or builds the page of business cards.
/// ShowUserBusiness loads one row per business for that id and draws a card per row: green when the
/// row has a UserBusinessId, with a Save link, and with up and down links on linked rows. Those
/// links come back through Draw. SaveBusiness disables, re-enables or creates the link, and
/// OrderBusiness moves BusinessOrder by one. ResetBusiness and DefaultBusiness are reached the same
/// way.
/// </summary>
static class ManageUserBusiness
{
    /// <summary>
    /// Prefix handed to Code.GetActionType to find the action, and also the target of the Back
    /// link, which reloads this same page.
    /// </summary>
    static string BaseUrl = "/admin/user/business/";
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
        // When both UserId and GroupId are posted, GroupId wins because it is read second;
        // ShowUserBusiness checks them in the other order and prefers UserId.
        string ObjectId = "";
        if (BaseDetail["UserId"] != null)
        {
            ObjectId = BaseDetail["UserId"].ToString();
        }
        if (BaseDetail["GroupId"] != null)
        {
            ObjectId = BaseDetail["GroupId"].ToString();
        }
        // Without either id no action runs, and a debug notice naming UserId comes back instead of
        // a page.
        if (string.IsNullOrEmpty(ObjectId))
        {
            return JavaScript.ShowNotice(LogType.Debug, User.Title(Titles.Click), "UserId", "");
        }
        // The cases are written in lower case, while the card links in ShowUserBusiness use Save,
        // UpOrder and DownOrder; any other value, including the bare address, draws the full page.
        string Action = Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl);
        switch (Action)
        {
            case "save":
                return SaveBusiness(User, RunOption, BaseDetail, ObjectId);
            case "default":
                return DefaultBusiness(User, RunOption, BaseDetail, ObjectId);
            case "uporder":
                // OrderBusiness works from the UserBusinessId in the request rather than ObjectId;
                // 1 raises the order and -1 lowers it.
                return OrderBusiness(User, RunOption, BaseDetail, 1);
            case "downorder":
                return OrderBusiness(User, RunOption, BaseDetail, -1);
            case "reset":
                return ResetBusiness(User, RunOption, BaseDetail, ObjectId);
            default:
                // Default branch: the whole page with Back and Reset links around the cards. The
                // Reset link always sends the id as UserId, even when it came from GroupId.
                using (AdvObjectItem Links = new AdvObjectItem("PageLinks", ComponentType.PageLinks))
                {
                    Links.Items = new AdvObjectItems();

                    AdvObjectItem Link = Links.Items.Add("Back", ComponentType.Button, HtmlButtonType.Link);
                    Link.Action = User.CreateUrl(RunOption, BaseUrl);
                    Link.Title = new AdvObjectPart(User.Title(Titles.Back));
                    Link.Image = User.CreateIcon(RunOption, "/object/back.png");

                    Link = Links.Items.Add("Reset", ComponentType.Button, HtmlButtonType.Link);
                    Link.Action = User.CreateUrl(RunOption, "/admin/user/business/reset/?UserId=" + ObjectId);
                    Link.Title = new AdvObjectPart(User.Title(Titles.Reset));
                    Link.Image = new AdvObjectImage("Reset.png");
                    Link.AddAttribute(ItemAttribute.DrawType, Ultra_Type.Note);

                    return UltraPage.ShowPage(User, RunOption, "/admin/user/business/", User.Title(Titles.UserBusiness), ShowUserBusiness(User, RunOption, BaseDetail), "Business", "", "", "", Links, BaseDetail);
                }
        }
    }

    static ActionResult ShowUserBusiness(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        // Falls back to the signed-in user's own id when neither id parses; for example UserId
        // "abc" with GroupId "12" loads the rows for 12.
        int ModelId = (int)User.UserId;
        int Number;
        if (BaseDetail["UserId"] != null && int.TryParse(BaseDetail["UserId"].ToString(), out Number))
        {
            ModelId = Number;
        }
        else if (BaseDetail["GroupId"] != null && int.TryParse(BaseDetail["GroupId"].ToString(), out Number))
        {
            ModelId = Number;
        }
        // One row per business for ModelId; each card below fills its placeholders
        // ([BusinessTitle], [UserId], [BusinessId], [UserBusinessId]) from the current row through
        // Section.Data.
        using (AdvData Data = UserBusinessHandler.Loads(User, RunOption, ModelId))
        {
            using (AdvObjectItem Page = new AdvObjectItem("Page", ComponentType.Page))
            {
                Page.Items = new AdvObjectItems();

                AdvObjectItem Section = Page.Items.Add("Section", ComponentType.Section);
                Section.Items = new AdvObjectItems();
                Section.Data = Data;
                Section.Class.Append("sp-r");

                AdvObjectItem Card = Section.Items.AddByDivision("Card", ComponentType.Card, "sp-c-2");
                Card.Image = new AdvObjectImage(User.GetIcon(RunOption, "/profile/Unknown.Png"));
                Card.Title = new AdvObjectPart("[BusinessTitle]");
                // Cards whose row already has a UserBusinessId are tinted green, so unlinked
                // businesses stand out.
                Card.Class.Append("[IF]not(empty(UserBusinessId))[THEN]sp-bg-green[/IF]");
                Card.Items = new AdvObjectItems();

                AdvObjectItem Button = Card.Items.Add("Menu", ComponentType.Menu, HtmlMenuType.Horizontal);
                Button.Items = new AdvObjectItems();
                AdvObjectItem Menu = Button.Items.Add("Save", ComponentType.Link);
                Menu.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/Save.png"));
                // Save sends UserId and BusinessId so that SaveBusiness can find, toggle or create
                // the link for this card.
                Menu.Action = User.CreateUrl(RunOption, "/admin/user/business/Save/?UserId=[UserId]&BusinessId=[BusinessId]");
                Menu.AddAttribute(ItemAttribute.Class, "sp-link-icon");
                Menu.AddAttribute(ItemAttribute.DrawType, Ultra_Type.Note);
                // FrameName divSave[BusinessId] matches the form added to the card footer, so each
                // card's answer lands in its own footer.
                Menu.AddAttribute(ItemAttribute.FrameName, "divSave[BusinessId]");

                AdvObjectItem IfSection = Button.Items.Add("Condition", ComponentType.Section);
                IfSection.AddAttribute(ItemAttribute.Type, HtmlSectionType.Condition);
                IfSection.Items = new AdvObjectItems();
                // The arrows only appear on linked rows, because OrderBusiness needs a
                // UserBusinessId to load.
                IfSection.Action = new ActionResult("not(empty(UserBusinessId))");

                Menu = IfSection.Items.Add("UpArrow", ComponentType.Link);
                Menu.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/UpArrow.png"));
                Menu.Action = User.CreateUrl(RunOption, "/admin/user/business/UpOrder/?UserBusinessId=[UserBusinessId]");
                Menu.AddAttribute(ItemAttribute.Class, "sp-link-icon");
                Menu.AddAttribute(ItemAttribute.DrawType, Ultra_Type.Note);
                Menu.AddAttribute(ItemAttribute.FrameName, "divSave[BusinessId]");

                Menu = IfSection.Items.Add("DownArrow", ComponentType.Link);
                Menu.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/DownArrow.png"));
                Menu.Action = User.CreateUrl(RunOption, "/admin/user/business/DownOrder/?UserBusinessId=[UserBusinessId]");
                Menu.AddAttribute(ItemAttribute.Class, "sp-link-icon");
                Menu.AddAttribute(ItemAttribute.DrawType, Ultra_Type.Note);
                Menu.AddAttribute(ItemAttribute.FrameName, "divSave[BusinessId]");

                Card.Footer.Items = new AdvObjectItems();
                // Named per business so that the FrameName of the three links above points at this
                // card.
                ObjectItem Save = Card.Footer.Items.Add("divSave[BusinessId]", ComponentType.Form);

                // Returns only the compiled cards without a page frame, which lets ResetBusiness
                // append them after its notice.
                return ElementCompiler.Compile(User, RunOption, Page, RunOption.DrawOption, BaseDetail.GetList());
            }
        }
    }

    static ActionResult OrderBusiness(AdvUser User, RunOption RunOption, Parameters BaseDetail, int Order)
    {
        if (BaseDetail["UserBusinessId"] == null)
        {
            return Application.ShowProlog(User, RunOption, LogType.Error, ResultType.Error, "OrderBusiness", User.Message(Messages.ParameterError), "UserBusinessId");
        }
        string UserBusinessId = BaseDetail["UserBusinessId"].ToString();
        // Loads the single link row; a BusinessOrder of -1 is treated as 0 before shifting.
        UserBusiness BusinessOrder = UserBusinessHandler.Load(User, RunOption, UserBusinessId);
        if (BusinessOrder.BusinessOrder == -1)
        {
            BusinessOrder.BusinessOrder = 0;
        }
        // Moving down stops at 0: order 0 stays 0 and order 3 becomes 2. Moving up has no upper
        // bound, so 3 becomes 4.
        if (Order == -1)
        {
            if (BusinessOrder.BusinessOrder > 0)
            {
                BusinessOrder.BusinessOrder = BusinessOrder.BusinessOrder - 1;
            }
        }
        if (Order == 1)
        {
            BusinessOrder.BusinessOrder = BusinessOrder.BusinessOrder + 1;
        }

        // The whole row is saved back, with only BusinessOrder changed here; the cards are not
        // redrawn and only a notice is returned.
        SqlResult Result = UserBusinessHandler.Save(User, RunOption, BusinessOrder);
        if (Result.ResultType == ResultType.Success)
        {
            return JavaScript.ShowNotice(LogType.Success, User.Message(Messages.Save), User.Message(Messages.SaveSuccess),"");
        }
        return JavaScript.ShowNotice(User, RunOption, LogType.Error, Titles.Business, Result);
    }

    static ActionResult ResetBusiness(AdvUser User, RunOption RunOption, Parameters BaseDetail, string UserId)
    {
        // The id comes from Draw, so it is the GroupId whenever one was posted.
        SqlResult Result = UserBusinessHandler.Reset(User, RunOption, UserId);
        if (Result.ResultType == ResultType.Success)
        {
            // On success the notice is followed by the redrawn cards.
            return JavaScript.ShowNotice(LogType.Success, User.Message(Messages.Save), User.Message(Messages.SaveSuccess), "").Append(ShowUserBusiness(User, RunOption, BaseDetail));
        }
        return JavaScript.ShowNotice(User, RunOption, LogType.Error, Titles.Business, Result);
    }

    static ActionResult DefaultBusiness(AdvUser User, RunOption RunOption, Parameters BaseDetail, string UserId)
    {
        if (BaseDetail["BusinessId"] == null)
        {
            return JavaScript.ShowNotice(LogType.Debug, User.Title(Titles.Click), "UserId or BusinessIdId", "");
        }
        int BusinessId;
        // BusinessId must parse and must be found in User.Businesses for the signed-in user;
        // otherwise nothing is written and a "Business not Select" notice comes back.
        if (int.TryParse(BaseDetail["BusinessId"].ToString(), out BusinessId) && User.Businesses(RunOption)[BusinessId] != null)
        {
            // The default is recorded through UserHandler, not UserBusinessHandler, using the id
            // from Draw as a string.
            SqlResult Result = UserHandler.DefaultBusiness(User, RunOption, UserId, BusinessId);
            if (Result.ResultType == ResultType.Success)
            {
                return JavaScript.ShowNotice(LogType.Success, User.Message(Messages.Save), User.Message(Messages.SaveSuccess), "");
            }
            return JavaScript.ShowNotice(User, RunOption, LogType.Error, Titles.Business, Result);
        }
        return JavaScript.ShowNotice(LogType.Debug, User.Title(Titles.Click), "Business not Select", "");
    }

    /// <summary>
    /// SaveBusiness Function
    /// </summary>
    /// <param name="User">User</param>
    /// <param name="RunOption">RunOption</param>
    /// <param name="BaseDetail">BaseDetail</param>
    /// <returns>ActionResult</returns>
    static ActionResult SaveBusiness(AdvUser User, RunOption RunOption, Parameters BaseDetail, string UserId)
    {
        // Every path through save needs the Create right; disabling an existing link needs the
        // Delete right as well.
        if (!RunOption.CheckAccess(User, AccessRole.Create))
        {
            return UltraPage.ShowAccess(User, RunOption, PlatformObject.ObjectUser, Titles.User, Messages.UserAccessRightCreate, "/admin/business/edit/", "/admin/business/", BaseDetail);
        }

        string BusinessId = BaseDetail["BusinessId"].ToString();
        ActionResult Action = new ActionResult(ResultType.Success);

        // Looks up the link between this business and the id: a found row is toggled, and no row
        // means a new link is made.
        using (AdvData Data = UserBusinessHandler.Loads(User, RunOption, BusinessId, UserId))
        {
            if (Data.Read())
            {
                // Deleted is compared as lower-case text, so only a row reading false is treated
                // as active; any other value leads to re-enabling.
                string Deleted = Data["Deleted"].ToString().ToLower();

                if (Deleted == "false")
                {
                    if (!RunOption.CheckAccess(User, AccessRole.Delete))
                    {
                        return Application.ShowProlog(User, RunOption, LogType.Debug, ResultType.Access, "DeleteBusiness", ResultType.Access.ToString(), User.Message(Messages.UserAccessRightDelete));
                    }
                    SqlResult Result = UserBusinessHandler.DisActive(User, RunOption, Data["UserBusinessId"].ToString());
                    if (Result.ResultType == ResultType.Success)
                    {
                        Action.Append(JavaScript.ShowNotice(LogType.Success, User.Message(Messages.Save), "Disable Business", ""));
                    }
                    else
                    {
                        Action.Append(JavaScript.ShowNotice(LogType.Error, User.Title(Titles.Business), "Error in Disable Business", ""));
                    }
                    // Each branch ends by reloading this page in the page root for the same UserId
                    // and BusinessId.
                    return Action.Append(JavaScript.ShowPage("/admin/user/business/?UserId=" + UserId + "&BusinessId=" + BusinessId, RunOption.Page.PageRoot));
                }

                SqlResult ActiveResult = UserBusinessHandler.Active(User, RunOption, Data["UserBusinessId"].ToString());
                if (ActiveResult.ResultType == ResultType.Success)
                {
                    Action.Append(JavaScript.ShowNotice(LogType.Success, User.Message(Messages.Save), "ReEnable Business", ""));
                }
                else
                {
                    Action.Append(JavaScript.ShowNotice(LogType.Error, User.Title(Titles.Business), "Error in ReEnable Business", ""));
                }
                return Action.Append(JavaScript.ShowPage("/admin/user/business/?UserId=" + UserId + "&BusinessId=" + BusinessId, RunOption.Page.PageRoot));
            }

            // The new link row is built straight from the posted fields, so the request must carry
            // the values UserBusiness reads.
            using (UserBusiness Data1 = new UserBusiness(BaseDetail.GetList()))
            {
                SqlResult Result = UserBusinessHandler.Save(User, RunOption, Data1);
                if (Result.ResultType == ResultType.Success)
                {
                    Action.Append(JavaScript.ShowNotice(LogType.Success, User.Message(Messages.Save), User.Message(Messages.SaveSuccess), ""));
                }
                else
                {
                    Action.Append(JavaScript.ShowNotice(User, RunOption, LogType.Error, Titles.Business, Result));
                }
                return Action.Append(JavaScript.ShowPage("/admin/user/business/?UserId=" + UserId + "&BusinessId=" + BusinessId, RunOption.Page.PageRoot));
            }
        }
    }

    #endregion
}
