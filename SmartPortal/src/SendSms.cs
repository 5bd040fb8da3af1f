/// <summary>
/// Serves the admin pages for the SMS log: listing and searching messages, entering and sending a
/// new one, viewing, deleting, clearing old entries and showing the gateway settings. Initial
/// registers ManageSms as the only entry point. ManageSms reads the action segment of the request
/// and dispatches to a private page builder. Each builder assembles a tree of AdvObjectItem
/// components and compiles it with ElementCompiler, and most also wrap it through UltraPage with a
/// "PageLinks" panel. Records are read and written only through SmsLogHandler. The shared BaseUrl
/// field anchors form actions and routing, and insert, save, delete and clear check
/// RunOption.CheckAccess before touching data.
/// </summary>
internal static class SendSms
{
    /// <summary>
    /// The returned ActionItem is given a language key for its title and a category after
    /// registration, so these are set on the object Application.Add created.
    /// </summary>
    public static void  Initial()
    {
        // Registers the SMS admin action under /admin/sms/ so that ManageSms handles every
        // sub-route below it.
        ActionItem act = Application.Add("Platform.ManageSms", "ManageSms",ManageSms, new[] {
            ActionType.Systemic,
            ActionType.Base,
            ActionType.Protected,
            ActionType.Tools,
            ActionType.Platform
        }, SecurityType.Normal,ThemesType.AdminThemes , "/admin/sms/", "sms.png");
        act.ActTitle = new AdvObjectPart("language.ManageSms");
        act.ActionCategory = ActionCategory.Environment;
        // The gateway setting page is registered once here, together with the action, so that the
        // "setting" route has a page to show.
        InitialSmsSetting();

    }
    public static ActionResult ManageSms(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        // The action name is the route segment after BaseUrl; for example "/admin/sms/insert/"
        // yields "insert" and the bare base URL yields "".
        var ActionName = Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl);
        switch (ActionName)
        {
            case "": return Show(User, RunOption, BaseDetail);
            case "show":
            case "search":
                // With ActType None, show and search do not render here and fall through to the
                // SmsLogId check below, where they end up as an action-type error or a syntax
                // notice.
                if (RunOption.ActType != ActType.None)
                    return ShowSearchSms(User, RunOption, BaseDetail);
                break;
            case "insert": return EnterSms(User, RunOption, BaseDetail);
            case "save": return SaveSms(User, RunOption, BaseDetail);
            case "setting": return SettingSms(User, RunOption, BaseDetail);
            case "clear": return ClearSms(User, RunOption, BaseDetail);
            // View and delete need a record id, so they only break here and are resolved by the
            // second switch once SmsLogId parses.
            case "view":
            case "delete": break;
            default: return new ActionResult(User.Message(Messages.ErrorActionType));
        }
        // Appending "" turns a missing parameter into an empty string, so TryParse returns false
        // instead of throwing. For example, "/admin/sms/view/?SmsLogId=12" reaches ViewSms with
        // 12, while "/admin/sms/view/" alone gets the syntax-error notice.
        if (int.TryParse(BaseDetail["SmsLogId"] + "", out int SmsLogId))
        {
            // The action name is recomputed with the same arguments; only view and delete are
            // accepted at this point, and anything else returns the action-type error.
            ActionName = Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl);
            switch (ActionName)
            {
                case "view": return ViewSms(User, RunOption, BaseDetail, SmsLogId);
                case "delete": return DeleteSms(User, RunOption, BaseDetail, SmsLogId);
                default: return new ActionResult(User.Message(Messages.ErrorActionType));
            }
        }
        return JavaScript.ShowNotice(LogType.Error, User.Title(Titles.phrase_SyntaxError), User.Message(Messages.ErrorData));
    }
    /// <summary>
    /// Builds the landing page: a filter form with phone and text fields, plus a "SearchResult"
    /// area filled right away with the first grid. The Search button reloads only that area,
    /// through the Target and DrawFrame attributes, rather than the whole page.
    /// </summary>
    private static ActionResult Show(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        using (var Page = new AdvObjectItem("Page", ComponentType.SiteTable))
        {
            Page.Items = new AdvObjectItems();
            var Form = Page.Items.Add("Form", ComponentType.ListForm);
            Form.Action = User.CreateUrl(RunOption, BaseUrl);
            Form.Items = new AdvObjectItems();
            Form.Class.Append(PlatformClass.SiteInput2Max);
            var Item = Form.Items.Add("SmsPhone", ComponentType.Edit);
            Item.Title = new AdvObjectPart(User.Title(Titles.SmsPhone));
            Item.AddAttribute(ItemAttribute.LabelLength, 6);

            Item = Form.Items.Add("SmsText", ComponentType.Edit);
            Item.Title = new AdvObjectPart(User.Title(Titles.Text));
            Item.AddAttribute(ItemAttribute.LabelLength, 6);
            Item = Form.Items.Add("Search", ComponentType.Button, HtmlButtonType.Submit);
            Item.Title = new AdvObjectPart(User.Title(Titles.ActionSearch));
            Item.Class.Append(PlatformClass.SiteButtonCommand);
            Item.Class.Append(PlatformClass.SiteFloatRight);
            Item.AddAttribute(ItemAttribute.Target, "SearchResult");
            Item.AddAttribute(ItemAttribute.LoadType, Ultra_Type.DrawFrame);

            var ResultForm = Page.Items.Add("SearchResult", ComponentType.SiteTable);
            // The grid is built with the same BaseDetail, so any SmsPhone or SmsText already in
            // the request filters the first view as well.
            ResultForm.Value = ShowSearchSms(User, RunOption, BaseDetail);
            using (var Links = new AdvObjectItem("PageLinks", ComponentType.HtmlPanel))
            {
                Links.Items = new AdvObjectItems();
                Item = Links.Items.Add("Back", ComponentType.Button, HtmlButtonType.Link);
                Item.Action = User.CreateUrl(RunOption, "/admin/application/");
                Item.Title = new AdvObjectPart(User.Title(Titles.phrase_Back));
                Item.Image = User.CreateIcon(RunOption, "/object/back.png");
                // Insert opens EnterSms in Draw mode, with PageX and PageY set to 0.5 for the
                // drawn view.
                Item = Links.Items.Add("Insert", ComponentType.Button, HtmlButtonType.Link);
                Item.Action = User.CreateUrl(RunOption, "/admin/Sms/insert/");
                Item.Title = new AdvObjectPart(User.Title(Titles.ActionInsert));
                Item.Image = new AdvObjectImage("Insert.png");
                Item.AddAttribute(ItemAttribute.LoadType, Ultra_Type.Draw);
                Item.AddAttribute(ItemAttribute.PageX, 0.5);
                Item.AddAttribute(ItemAttribute.PageY, 0.5);
                // The return sits inside the Links using block, so Links is disposed only after
                // ShowPage has consumed it.
                return UltraPage.ShowPage(User, RunOption, BaseUrl, User.Title(Titles.phrase_Sms), ElementCompiler.Compile(User, RunOption, Page, RunOption.DrawOption, BaseDetail.GetList()), "Sms", "/admin/sms/setting/", "", Links, BaseDetail);
            }
        }
    }
    /// <summary>
    /// Builds a WHERE clause text for SmsLogHandler.Loads and returns either the compiled data grid
    /// or a no-data note. Rows flagged as deleted are always excluded by the starting condition.
    /// </summary>
    private static ActionResult ShowSearchSms(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        var Where = new System.Text.StringBuilder("where (Deleted=0)");
        // SearchUrl collects the active filters as "&name=value" fragments and is appended to the
        // grid's link event, so the grid's follow-up requests keep the same filters.
        var SearchUrl = new ActionResult(ResultType.Success);
        if (!BaseDetail.IsNullOrEmpty("SmsPhone"))
        {
            // Single quotes are doubled, so the value stays inside the N'...' literal; for example
            // O'Neil becomes O''Neil.
            Where.Append("and(SmsPhone like N'%" + (BaseDetail["SmsPhone"] + "").Replace("'", "''") + "%')");
            SearchUrl.Append("&SmsPhone=" + BaseDetail["SmsPhone"]);
        }
        if (!BaseDetail.IsNullOrEmpty("SmsText"))
        {
            // Besides doubling quotes, the LIKE metacharacters are bracketed so they match
            // literally, for example "50%_off" becomes "50[%][_]off". "[" is escaped first, so the
            // brackets added for % and _ are not escaped again.
            Where.Append("and(SmsText like N'%" + BaseDetail["SmsText"].ToString().Replace("'", "''").Replace("[", "[[]").Replace("%", "[%]").Replace("_", "[_]") + "%')");
            SearchUrl.Append("&SmsText=" + BaseDetail["SmsText"]);
        }
        using (var Grid = new AdvObjectItem("Grid", ComponentType.DataGrid))
        using (var Results = SmsLogHandler.Loads(User, RunOption, BaseDetail, Where))
        {
            Grid.AddAttribute(ItemAttribute.AutoLoad, true);
            Grid.AddEvent(ItemEvent.Link, "/admin/Sms/" + SearchUrl);

            // Each page shows Application.MaxRowCount rows.
            Grid.AddAttribute(ItemAttribute.NumRows, Application.MaxRowCount);
            var PageIndex = Code.GetPageIndex(BaseDetail.GetList());
            // The offset is the number of rows on earlier pages, for example with MaxRowCount 20
            // and page 3 the first row index is 40. Page 1, or an index of 0 or less, keeps the
            // grid's default start.
            if (PageIndex > 1) Grid.AddAttribute(ItemAttribute.FirstRowIndex, Application.MaxRowCount * (PageIndex - 1));
            Grid.Items = new AdvObjectItems();
            Grid.Data = Results;
            // Columns are only added when rows exist; an empty result returns a NoData note
            // instead of an empty grid.
            if (!Results.Empty())
            {
                var Item = Grid.Items.Add("Row", ComponentType.Label);
                Item.Title = new AdvObjectPart(User.Title(Titles.phrase_Row));
                Item.Value = new ActionResult("[inc(_Index)]");
                Item.ItemWidth = 35;

                Item = Grid.Items.Add("SmsPhone", ComponentType.Label);
                Item.Title = new AdvObjectPart(User.Title(Titles.phrase_Phone));

                Item = Grid.Items.Add("SmsText", ComponentType.Label);
                Item.Title = new AdvObjectPart(User.Title(Titles.MessageBody));

                Item = Grid.Items.Add("SaveDate", ComponentType.Column);
                Item.Title = new AdvObjectPart(User.Title(Titles.DateTime));
                Item.FieldType = FieldType.DateTime;

                Item = Grid.Items.Add("SendDate", ComponentType.Column);
                Item.Title = new AdvObjectPart(User.Title(Titles.DateSend));
                Item.FieldType = FieldType.DateTime;

                Item = Grid.Items.Add("ReceiveDate", ComponentType.Column);
                Item.Title = new AdvObjectPart(User.Title(Titles.DateReceive));
                Item.FieldType = FieldType.DateTime;

                // The Sended flag is shown as a checkbox column labelled with the message status.
                Item = Grid.Items.Add("Sended", ComponentType.CheckBox);
                Item.Title = new AdvObjectPart(User.Title(Titles.MessageStatus));
                Item.ItemWidth = 35;

                Item = Grid.Items.Add("View", ComponentType.Button, HtmlButtonType.Link);
                Item.ItemWidth = 35;
                // The link carries the row's SmsLogId as a query parameter, which ManageSms parses
                // before it routes to ViewSms.
                Item.Action = User.CreateUrl(RunOption, "/admin/sms/view/?SmsLogId=[SmsLogId]");
                Item.Title = new AdvObjectPart(User.Title(Titles.phrase_View));
                Item.Image = new AdvObjectImage("view.png");
                Item.AddAttribute(ItemAttribute.LoadType, Ultra_Type.Draw.ToString());
                Item.AddAttribute(ItemAttribute.PageX, 0.6);
                Item.AddAttribute(ItemAttribute.PageY, 0.6);

                Item = Grid.Items.Add("Delete", ComponentType.Button, HtmlButtonType.Link);
                Item.ItemWidth = 35;
                // The delete link also carries SmsLogId and, with no Confirm parameter, reaches
                // the confirmation step of DeleteSms.
                Item.Action = User.CreateUrl(RunOption, "/admin/sms/delete/?SmsLogId=[SmsLogId]");
                Item.Title = new AdvObjectPart(User.Title(Titles.phrase_Delete));
                Item.Image = User.CreateIcon(RunOption, "/object/Delete.png");
                Item.AddAttribute(ItemAttribute.LoadType, Ultra_Type.Draw.ToString());
                Item.AddAttribute(ItemAttribute.PageX, 0.6);
                Item.AddAttribute(ItemAttribute.PageY, 0.6);
                return ElementCompiler.Compile(User, RunOption, Grid, RunOption.DrawOption, BaseDetail.GetList());
            }
            else return UltraPage.ShowNote(User, RunOption, ResultType.NoData, "Sms", User.Message(Messages.ErrorData));
        }
    }
    /// <summary>
    /// Shows the entry form for a new message after an insert-access check. Provider, phone and
    /// text are pre-filled from BaseDetail when present, so a redisplayed form keeps what was
    /// typed.
    /// </summary>
    private static ActionResult EnterSms(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        if (!RunOption.CheckAccess(User, AccessRole.Insert)) return UltraPage.ShowAccess(User, RunOption, PlatformObject.Sms, Titles.Add, Messages.YouDoNotPermit, BaseUrl, BaseUrl + "/Insert/", BaseDetail);
        using (var Page = new AdvObjectItem("Page", ComponentType.SiteTable))
        {
            Page.Items = new AdvObjectItems();
            var Form = Page.Items.Add("Form", ComponentType.ListForm);
            Form.Items = new AdvObjectItems();
            Form.Action = User.CreateUrl(RunOption, BaseUrl);
            Form.Class.Append(PlatformClass.SiteInput2Max);
            var Item = Form.Items.Add("Provider", ComponentType.Select);
            Item.Title = new AdvObjectPart(User.Title(Titles.SendProvider));
            // With no registered MessageProviders the select stays without data, and the form
            // still renders.
            if (Application.MessageProviders != null) Item.Data = Application.MessageProviders.ToData(User, RunOption);
            if (BaseDetail["Provider"] != null) Item.Value = new ActionResult(BaseDetail["Provider"] + "");
            // Both the list value and the stored value use ProviderName, so the posted Provider is
            // the provider's name.
            Item.AddAttribute(ItemAttribute.ListValueField, "ProviderName");
            Item.AddAttribute(ItemAttribute.ValueField, "ProviderName");

            Item = Form.Items.Add("SmsPhone", ComponentType.Edit);
            Item.Title = new AdvObjectPart(User.Title(Titles.phrase_Phone));
            if (BaseDetail["SmsPhone"] != null) Item.Value = new ActionResult(BaseDetail["SmsPhone"] + "");

            Item = Form.Items.Add("SmsText", ComponentType.TextMemo);
            Item.Title = new AdvObjectPart(User.Title(Titles.Text));
            if (BaseDetail["SmsText"] != null) Item.Value = new ActionResult(BaseDetail["SmsText"] + "");

            Item = Form.Items.Add("Save", ComponentType.Button, HtmlButtonType.Submit);
            // Save posts to the save route with an Empty load type and targets "divMessage", so
            // the plain "OK:" or "ERROR:" text from SaveSms appears in that div inside the form.
            Item.Action = new ActionResult("/save/");
            Item.Title = new AdvObjectPart(User.Title(Titles.ActionConfirm));
            Item.Class.Append(PlatformClass.SiteButtonCommand);
            Item.Class.Append(PlatformClass.SiteButtonCommandMin);
            Item.AddAttribute(ItemAttribute.LoadType, Ultra_Type.Empty);
            Item.AddAttribute(ItemAttribute.Target, "divMessage");
            Form.Items.Add("divMessage", ComponentType.SiteTable);
            using (var Links = new AdvObjectItem("PageLinks", ComponentType.HtmlPanel))
            {
                Links.Items = new AdvObjectItems();
                Item = Links.Items.Add("Back", ComponentType.Button, HtmlButtonType.Link);
                Item.Action = User.CreateUrl(RunOption, BaseUrl);
                Item.Title = new AdvObjectPart(User.Title(Titles.phrase_Back));
                Item.Image = User.CreateIcon(RunOption, "/object/back.png");
                return UltraPage.ShowPage(User, RunOption, "/admin/sms/insert/", User.Title(Titles.ActionInsert), ElementCompiler.Compile(User, RunOption, Page, RunOption.DrawOption, null, BaseDetail.GetList()), "", "Sms", "", Links, BaseDetail);
            }
        }
    }
    /// <summary>
    /// Saves the log row first and sends the SMS only if that save succeeds. It returns short
    /// status strings rather than a page, because the caller shows them inside divMessage.
    /// </summary>
    private static ActionResult SaveSms(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        if (!RunOption.CheckAccess(User, AccessRole.Insert)) return UltraPage.ShowAccess(User, RunOption, PlatformObject.Sms, Titles.Add, Messages.YouDoNotPermit, BaseUrl, BaseUrl + "/Insert/", BaseDetail);
        var Result = SmsLogHandler.Save(User, RunOption, BaseDetail);
        if (Result.ResultType == ResultType.Success)
        {
            // The new row's id is added to the parameters before sending, so AdvSms.SendSms
            // receives SmsLogId along with the phone, text and provider from the form.
            BaseDetail.Add("SmsLogId", Result.ResultId.ToString());
            var Sms = new AdvSms();
            Result = Sms.SendSms(User, RunOption, BaseDetail.GetList());
            // A failed send still leaves the saved log row in place; only the returned text
            // reports the error note.
            if (Result.ResultType == ResultType.Success) return new ActionResult("OK:SendData");
            else return new ActionResult("ERROR:" + Result.Note);

        }
        else return new ActionResult("ERROR:in SendData");
    }
    /// <summary>
    /// Shows the phone and text of one log row as labels. Read() moves to the first record before
    /// the columns are read; a null column leaves that label without a value.
    /// </summary>
    private static ActionResult ViewSms(AdvUser User, RunOption RunOption, Parameters BaseDetail, int SmsLogId)
    {
        using (var Row = SmsLogHandler.Load(User, RunOption, SmsLogId))
        using (var Page = new AdvObjectItem("Page", ComponentType.PageLabel))
        {
            Row.Read();
            Page.Items = new AdvObjectItems();
            var Item = Page.Items.Add("SmsPhone", ComponentType.Label);
            Item.Title = new AdvObjectPart(User.Title(Titles.phrase_Phone));
            if (Row["SmsPhone"] != null) Item.Value = new ActionResult(Row["SmsPhone"] + "");
            Item = Page.Items.Add("SmsText", ComponentType.Label);
            Item.Title = new AdvObjectPart(User.Title(Titles.Text));
            if (Row["SmsText"] != null) Item.Value = new ActionResult(Row["SmsText"] + "");
            return ElementCompiler.Compile(User, RunOption, Page, RunOption.DrawOption, null, BaseDetail.GetList());
        }
    }
    /// <summary>
    /// Deletion takes two requests: without Confirm, it shows the record and a Delete link that
    /// repeats the request with Confirm=True. With Confirm "True" the row is deleted, and any other
    /// Confirm value returns the cancel message.
    /// </summary>
    private static ActionResult DeleteSms(AdvUser User, RunOption RunOption, Parameters BaseDetail, int SmsLogId)
    {
        if (!RunOption.CheckAccess(User, AccessRole.Delete)) return UltraPage.ShowAccess(User, RunOption, PlatformObject.Sms, Titles.Add, Messages.YouDoNotPermitDelete, BaseUrl, BaseUrl + "/delete/", BaseDetail);
        if (BaseDetail["Confirm"] != null)
        {
            if (BaseDetail["Confirm"] + "" == "True")
            {
                // The id passed here is the raw SmsLogId parameter string, not the parsed SmsLogId
                // argument.
                var Result = SmsLogHandler.Delete(User, RunOption, BaseDetail["SmsLogId"] + "");
                if (Result.ResultType == ResultType.Success)
                    return new ActionResult(User.Message(Messages.DeleteDone) + "<script type='text/javascript'>ShowPage('/admin/Sms/','divMain');CloseDialog();</script>");
                else return new ActionResult(User.Message(Messages.OperationError));
            }
            else return new ActionResult(User.Message(Messages.ConfirmCancel));
        }
        else
        {
            using (var Row = SmsLogHandler.Load(User, RunOption, SmsLogId).ToDetailByRead())
            using (var Page = new AdvObjectItem("Page", ComponentType.SiteTable))
            {
                Page.Items = new AdvObjectItems();
                var Item = Page.Items.Add("SmsPhone", ComponentType.Label);
                Item.Title = new AdvObjectPart(User.Title(Titles.phrase_Phone));
                if (Row["SmsPhone"] != null) Item.Value = new ActionResult(Row["SmsPhone"] + "");
                Item = Page.Items.Add("SmsText", ComponentType.Label);
                Item.Title = new AdvObjectPart(User.Title(Titles.Text));
                if (Row["SmsText"] != null) Item.Value = new ActionResult(Row["SmsText"] + "");
                Item = Page.Items.Add("Delete", ComponentType.Button, HtmlButtonType.Link);
                Item.Title = new AdvObjectPart(User.Title(Titles.phrase_Delete));
                Item.Class.Append(PlatformClass.SiteButtonCommand);
                Item.Class.Append(PlatformClass.SiteButtonDelete);
                // The confirming request is loaded with an Empty load type into "divDeleteSms", so
                // the result text replaces only that area of the dialog.
                Item.Action = User.CreateUrl(RunOption, BaseUrl, "/delete/?Confirm=True&SmsLogId=[SmsLogId]");
                Item.AddAttribute(ItemAttribute.LoadType, Ultra_Type.Empty);
                Item.AddAttribute(ItemAttribute.Target, "divDeleteSms");
                var Note = Page.Items.Add("divDeleteSms", ComponentType.SiteTable);
                return ElementCompiler.Compile(User, RunOption, Page, RunOption.DrawOption, null, BaseDetail.GetList());
            }
        }
    }
    /// <summary>
    /// Renders the setting page registered under the key "Sms"; that key has to match the name
    /// given in InitialSmsSetting, otherwise the page has nothing to show.
    /// </summary>
    private static ActionResult SettingSms(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        var SettingResult = Application.SettingPages.ShowPage(User, RunOption, BaseDetail, "Sms");
        using (var Links = new AdvObjectItem("PageLinks", ComponentType.HtmlPanel))
        {
            Links.Items = new AdvObjectItems();
            var Item = Links.Items.Add("Back", ComponentType.Button, HtmlButtonType.Link);
            Item.Action = User.CreateUrl(RunOption, BaseUrl);
            Item.Title = new AdvObjectPart(User.Title(Titles.phrase_Back));
            Item.Image = User.CreateIcon(RunOption, "/object/back.png");
            return UltraPage.ShowPage(User, RunOption, "/admin/Sms/Setting/", User.Title(Titles.phrase_Setting), SettingResult, "", "Sms", "", Links, BaseDetail);
        }
    }
    /// <summary>
    /// Clears old log rows after a delete-access check, using the same Confirm rule as DeleteSms.
    /// Without Confirm it shows the current log count and three links for week, month and all.
    /// </summary>
    private static ActionResult ClearSms(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        if (!RunOption.CheckAccess(User, AccessRole.Delete)) return UltraPage.ShowAccess(User, RunOption, PlatformObject.Sms, Titles.Add, Messages.YouDoNotPermitDelete, BaseUrl, BaseUrl + "/clear/", BaseDetail);
        if (BaseDetail["Confirm"] != null)
        {
            if (BaseDetail["Confirm"] + "" == "True")
            {
                // Week is the default period when ClearType is missing, and it is also the
                // fallback passed to ToEnum for a value that is not recognised.
                var ClearType = SmartPlatform.BaseScript.ClearType.Week;
                if (!BaseDetail.IsNullOrEmpty("ClearType")) ClearType = Code.ToEnum(BaseDetail["ClearType"] + "", SmartPlatform.BaseScript.ClearType.Week);
                var Result = SmsLogHandler.Clear(User, RunOption, ClearType);
                if (Result.ResultType == ResultType.Success)
                    return new ActionResult(User.Message(Messages.DeleteDone));
                else return new ActionResult(User.Message(Messages.OperationFailed));
            }
            else return new ActionResult(User.Message(Messages.ConfirmCancel));
        }
        using (var Page = new AdvObjectItem("Page", ComponentType.SiteTable))
        {
            Page.Items = new AdvObjectItems();
            var Item = Page.Items.Add("LogCount", ComponentType.Label);
            Item.Title = new AdvObjectPart(User.Title(Titles.phrase_Phone));
            // The label shows the total returned by SmsLogHandler.Count, so the user sees how many
            // rows exist before choosing a period.
            Item.Value = new ActionResult(SmsLogHandler.Count(User, RunOption));

            Item = Page.Items.Add("Week", ComponentType.Label);
            Item.Title = new AdvObjectPart(User.Title(Titles.phrase_OneWeek));
            // Each period link already includes Confirm=True, so a click clears at once without a
            // separate confirmation step.
            Item.Action = User.CreateUrl(RunOption, BaseUrl, "/clear/?cleartype=Week&Confirm=True");

            Item = Page.Items.Add("Month", ComponentType.Label);
            Item.Title = new AdvObjectPart(User.Title(Titles.phrase_OneMonth));
            Item.Action = User.CreateUrl(RunOption, BaseUrl, "/clear/?cleartype=Month&Confirm=True");

            Item = Page.Items.Add("All", ComponentType.Label);
            Item.Title = new AdvObjectPart(User.Title(Titles.phrase_All));
            Item.Action = User.CreateUrl(RunOption, BaseUrl, "/clear/?cleartype=All&Confirm=True");
            return ElementCompiler.Compile(User, RunOption, Page, RunOption.DrawOption, null, BaseDetail.GetList());
        }
    }
    public static void InitialSmsSetting()
    {
        // The page is registered under the name "Sms", which SettingSms uses to find it again.
        var SMSPage = Application.SettingPages.Add(SettingType.BasedProgram, ActionCategory.Extentions, "Sms", "Sms", "SmsSetting");
        // The AppSms keys name the stored settings: an active flag, the sender, and the gateway
        // username and password. The password is entered through a plain Edit control.
        SMSPage.Add("AppSmsActive", Titles.Sms_Active, ComponentType.CheckBox);
        SMSPage.Add("AppSmsSender", Titles.SmsSender, ComponentType.Edit);
        SMSPage.Add("AppSmsUsername", Titles.Username, ComponentType.Edit);
        SMSPage.Add("AppSmsPassword", Titles.Password, ComponentType.Edit);
    }
    /// <summary>
    /// BaseUrl is passed to GetActionType when reading the route and is also used for form actions,
    /// Back links and the return targets of access-denied pages, so changing it moves all of these
    /// together.
    /// </summary>
    private static string BaseUrl = "/admin/sms/";
}
