/// <summary>
/// A user's defaults page: the one UserDefaults row of the user named by UserId in the business,
/// which UserDefaultControl keeps (the group defaults keep theirs in the same table), shown as a
/// form whose Save writes it.
/// </summary>
public static class ManageUserDefault
{
    /// <summary>
    /// The form posts back to this address, and Code.GetActionType reads the action from it; Back
    /// leads to /summary/ under its parent.
    /// </summary>
    static string BaseUrl = "/admin/user/default/";

    public static ActionResult Draw(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        string Action = Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl);

        // The bare address shows the form as "show" does; its Save button posts to "save".
        if (Action == "show" || Action == "")
            return ShowModel(User, RunOption, BaseDetail);
        if (Action == "save")
            return SaveModel(User, RunOption, BaseDetail);

        // Any other action returns an empty success and draws nothing.
        return new ActionResult(ResultType.Success);
    }

    internal static ActionResult ShowModel(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {        
        // A missing or non-numeric UserId stops here with an error notice, because the form cannot
        // be built without knowing whose row to show.
        if (BaseDetail["UserId"] == null || !int.TryParse(BaseDetail["UserId"].ToString(), out int UserId))
        {
            return JavaScript.ShowNotice(LogType.Error, User.Title(Titles.Notification), User.Message(Messages.ErrorKeyField), "");
        }
        // Records are kept under BusinessId 0 when business checking is off, as the group defaults are.
        AdvGroupDefault Default = null;
        // CheckSetting reports whether the row exists and hands out its id; only then is the
        // stored record loaded.
        if (UserDefaultControl.CheckSetting(User, RunOption, UserId, Application.IsCheckBusiness ? User.BusinessId : 0, out string UserDefaultId))
            Default = UserDefaultControl.Get(User, RunOption, UserDefaultId);
        // With no stored row, a blank record for this user fills the form, so the form can still
        // be shown and saved.
        Default ??= new AdvGroupDefault(UserId);
        // Both the record and the form are disposed once the page has been built.
        using (Default)
        using (AdvObjectItem Form = new AdvObjectItem("Form", ComponentType.Form))
        {
            Form.Items = new AdvObjectItems();
            Form.Action = User.CreateUrl(RunOption, BaseUrl);

            // The hidden UserId is what SaveModel reads to know whose row to write.
            AdvObjectItem Item = Form.Items.Add("UserId", ComponentType.Hidden);
            Item.Value = new ActionResult(UserId.ToString());

            // Text fields hold their stored value as it is (not compiled).
            void Text(string Name, Titles Title, string Value)
            {
                AdvObjectItem Field = Form.Items.Add(Name, ComponentType.TextBox);
                Field.Title = new AdvObjectPart(User.Title(Title));
                Field.Value = new ActionResult(Value);
                Field.ItemIsCompiled = false;
                // Every field here, including the selects below, gets ColCount 6.
                Field.AddAttribute(ItemAttribute.ColCount, 6);
            }
            Text("DefaultLogin", Titles.DefaultLogin, Default.DefaultLogin);
            Text("DefaultStart", Titles.DefaultStart, Default.DefaultStart);

            Item = Form.Items.Add("DefaultProgram", ComponentType.Select);
            Item.Title = new AdvObjectPart(User.Title(Titles.DefaultProgram));
            Item.Value = new ActionResult(Default.DefaultProgram.ToString());
            // The options are all programs, visible or not; the attributes make ProgramTitle the
            // shown text and ProgramId the value matched against DefaultProgram.
            Item.Data = ProgramHandler.ToData(User, RunOption, Application.Programs.Select(ProgramChoice.Program, ProgramVisible.All));
            Item.AddAttribute(ItemAttribute.Title, "ProgramTitle");
            Item.AddAttribute(ItemAttribute.Value, "ProgramId");
            Item.AddAttribute(ItemAttribute.ColCount, 6);

            Item = Form.Items.Add("DefaultBusiness", ComponentType.Select);
            Item.Title = new AdvObjectPart(User.Title(Titles.DefaultBusiness));
            Item.Value = new ActionResult(Default.DefaultBusiness.ToString());
            // Businesses follow the same pattern: BusinessTitle is shown and BusinessId is the
            // value.
            Item.Data = Application.Businesses.ToData(User, RunOption);
            Item.AddAttribute(ItemAttribute.Title, "BusinessTitle");
            Item.AddAttribute(ItemAttribute.Value, "BusinessId");
            Item.AddAttribute(ItemAttribute.ColCount, 6);

            Text("DefaultProgramPage", Titles.DefaultProgramPage, Default.DefaultProgramPage);
            Text("DefaultBusinessPage", Titles.DefaultBusinessPage, Default.DefaultBusinessPage);
            Text("DefaultAppProgramPage", Titles.DefaultAppProgramPage, Default.DefaultAppProgramPage);
            Text("DefaultAppBusinessPage", Titles.DefaultAppBusinessPage, Default.DefaultAppBusinessPage);
            // Numeric settings are shown as their ToString text and come back as text in the
            // posted fields.
            Text("DefaultKeyActive", Titles.DefaultKeyActive, Default.DefaultKeyActive.ToString());
            Text("DefaultKeyTime", Titles.DefaultKeyTime, Default.DefaultKeyTime.ToString());
            Text("DefaultService", Titles.DefaultService, Default.DefaultService);
            Text("DefaultBegin", Titles.DefaultBegin, Default.DefaultBegin);
            Text("DefaultNotification", Titles.DefaultNotification, Default.DefaultNotification);

            Item = Form.Items.Add("DefaultSecurity", ComponentType.Select);
            Item.Title = new AdvObjectPart(User.Title(Titles.DefaultSecurity));
            Item.Value = new ActionResult(Default.DefaultSecurity);
            // The options are built from the UserSecurity enum through Code.ToData.
            Item.Data = Code.ToData(User, RunOption, typeof(UserSecurity));
            Item.AddAttribute(ItemAttribute.ColCount, 6);

            Item = Form.Items.Add("Save", ComponentType.Button, HtmlButtonType.Form);
            Item.Title = new AdvObjectPart(User.Title(Titles.Save));
            // Posting to /save/ gives the action save, so Draw routes the request to SaveModel.
            Item.Action = new ActionResult("/save/");
            Item.Class.Append("sp-btn-save");
            // The answer goes into divFormGlobal, so the form stays open after a save.
            Item.AddAttribute(ItemAttribute.Ultra_Target, "divFormGlobal");
            Item.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Run);

            // Empty at first; it receives the notice that SaveModel returns.
            Item = Form.Items.Add("divFormGlobal", ComponentType.Division);
            Item.AddAttribute(ItemAttribute.Type, HtmlDivisionType.NoContainer.ToString());

            using (AdvObjectItem PageLinks = new AdvObjectItem("PageLinks", ComponentType.Links))
            {
                PageLinks.Items = new AdvObjectItems();
                AdvObjectItem Back = PageLinks.Items.Add("Back", ComponentType.Button, HtmlButtonType.Link);
                // Back leads to the summary page under the parent address, for the same UserId.
                Back.Action = User.CreateUrl(RunOption, UltraUrl.ParentUrl(BaseUrl), "/summary/?UserId=" + UserId.ToString());
                Back.Title = new AdvObjectPart(User.Title(Titles.Back));
                Back.Image = User.CreateIcon(RunOption, "/object/back.png");
                // The heading is the Default title, a colon, and the name UserHandler gives for
                // UserId.
                return UltraPage.ShowPage(User, RunOption, BaseUrl, User.Title(Titles.Default) + ":" + UserHandler.GetName(User, RunOption, UserId), ElementCompiler.Compile(User, RunOption, Form, RunOption.DrawOption, BaseDetail.GetList()), "Default", "", "", PageLinks, BaseDetail);
            }
        }
    }

    /// <summary>
    /// Saves the posted fields as the user's row (its UserId from the form's hidden field).
    /// </summary>
    static ActionResult SaveModel(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        // Same guard as ShowModel: without a numeric UserId nothing is written.
        if (BaseDetail["UserId"] == null || !int.TryParse(BaseDetail["UserId"].ToString(), out int UserId))
        {
            return JavaScript.ShowNotice(LogType.Error, User.Title(Titles.Notification), User.Message(Messages.ErrorKeyField), "");
        }
        // The record is built from every posted field, matched by the names the form gave them.
        using (AdvGroupDefault Default = new AdvGroupDefault(new DetailList(BaseDetail.GetList())))
        {
            // Uses the same business key as ShowModel, so the saved row is the one the form loads
            // next time.
            SqlResult Result = UserDefaultControl.Save(User, RunOption, UserId, Application.IsCheckBusiness ? User.BusinessId : 0, Default);
            if (Result.ResultType == ResultType.Success)
            {
                // Only a notice is returned; it goes into divFormGlobal, and the form keeps what
                // was typed.
                return JavaScript.ShowNotice(LogType.Information, User.Title(Titles.Result), User.Message(Messages.SuccessSave), "");
            }
            return JavaScript.ShowNotice(User, RunOption, LogType.Error, Titles.Error, Result);
        }
    }
}
