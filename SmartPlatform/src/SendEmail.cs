/*
 * Provides the admin email tool. Initial registers the ManageEmail action under BaseUrl together
 * with the email setting pages, and ManageEmail routes each request by its action word to one
 * handler. The handlers list and search the SendEmails table, compose and send a single email
 * through AdvEmail, queue many emails from an uploaded file, view, delete and clear records, and
 * show settings. Each handler builds a tree of AdvObjectItem objects, and ElementCompiler turns it
 * into output, often wrapped by UltraPage. Rows are never removed: delete and clear set Deleted to
 * 1, and the list, view and delete queries keep only rows with Deleted=0.
 */
using System.Text.RegularExpressions;
using System.Text;
using System.Web;
using System.Data.SqlClient;


internal static class SendEmail
{
    /// <summary>
    /// Root path for every URL this class builds and for the action registration. It is also passed
    /// to Code.GetActionType so the action word can be found after it.
    /// </summary>
    private static string BaseUrl = "/admin/email/";
    /// <summary>
    /// Registers the email management action and then the setting pages that SettingEmail later
    /// shows. The action returned by Application.Add gets its localized title and category after it
    /// is added.
    /// </summary>
    public static void Initial()
    {
        // ManageEmail becomes the handler for every request under BaseUrl. The ActionType flags
        // and SecurityType.Normal are passed through to the application registry as they stand.
        var actEmail = Application.Add("Platform.ManageEmail", "ManageEmail", ManageEmail, new ActionType[] { ActionType.Systemic, ActionType.Base, ActionType.Protected, ActionType.Tools, ActionType.Platform },
           SecurityType.Normal, ThemesType.AdminThemes, BaseUrl, "email.png");
        actEmail.ActTitle = new AdvObjectPart("language.ManageEmail");
        actEmail.ActionCategory = ActionCategory.Environment;
        // Adds the "Email" and "EmailThemes" setting pages. SettingEmail can show the "Email" page
        // only after this has run.
        InitialEmailSetting();
    }
    /// <summary>
    /// Dispatches one request. The action word picked from the request decides which handler builds
    /// the response, and an empty word gives the full management page.
    /// </summary>
    public static ActionResult ManageEmail(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        // Finds the action word from the user, run options and posted details relative to BaseUrl.
        // The switch compares it in lower case, for example "entertotal", while the page links are
        // written "/enterTotal/".
        string ActionType = Code.GetActionType(User, RunOption, BaseDetail, BaseUrl);
        switch (ActionType)
        {
            case "show":
            case "search":
                // An ActType of 0 means a whole page is wanted, so "show" or "search" then builds
                // the full page with form, chart and grid. Any other ActType returns only the
                // grid, which the paging and search requests use to refresh part of the page.
                if (RunOption.ActType == 0)
                {
                    goto case "";
                }
                return ShowSearchEMail(User, RunOption, BaseDetail);
            case "insert": return InsertEmail(User, RunOption, BaseDetail);
            case "entertotal": return EnterTotalEmail(User, RunOption, BaseDetail);
            case "view": return ViewEmail(User, RunOption, BaseDetail);
            case "delete": return DeleteEmail(User, RunOption, BaseDetail);
            case "save": return SaveEmail(User, RunOption, BaseDetail);
            case "setting": return SettingEmail(User, RunOption, BaseDetail);
            case "clear": return ClearEmail(User, RunOption, BaseDetail);
            // Any word not matched above, including a misspelt one, gets the not-found message
            // instead of a page.
            default: return new ActionResult(User.Message(Messages.ErrorNotFindAction));
            // The default page puts the search form, the 30-day chart, the first grid page and a
            // toolbar together in one UltraPage frame.
            case "":
                #region Search Form
                // Starts as an empty success result and is replaced by the compiled search form
                // below.
                ActionResult Output = new ActionResult(ResultType.Success);
                using (AdvObjectItems Items = new AdvObjectItems())
                {
                    var itmSearchEmailAddress = Items.Add("EmailAddress", ComponentType.TextBox);
                    itmSearchEmailAddress.Title = new AdvObjectPart(User.Title(Titles.Email));
                    itmSearchEmailAddress.ItemWidth = 200;

                    itmSearchEmailAddress = Items.Add("EmailTitle", ComponentType.TextBox);
                    itmSearchEmailAddress.Title = new AdvObjectPart(User.Title(Titles.Title));
                    itmSearchEmailAddress.ItemWidth = 300;

                    itmSearchEmailAddress = Items.Add("SendDate", ComponentType.DatePicker);
                    itmSearchEmailAddress.Title = new AdvObjectPart(User.Title(Titles.Date));
                    itmSearchEmailAddress.ItemWidth = 100;

                    using (AdvObjectItem Form = new AdvObjectItem("Form", ComponentType.Form))
                    {
                        // The form posts to the "/search/" action. Its EmailAddress and EmailTitle
                        // fields reach ShowSearchEMail through BaseDetail under the same names.
                        Form.Value = User.CreateUrl(RunOption, BaseUrl, "/search/");
                        Form.Items = Items;
                        Output = ElementCompiler.Compile(User, RunOption, Form, RunOption.DrawOption, BaseDetail);
                    }
                }
                #endregion
                #region PageLinks
                // Toolbar with a Back button to the application list and links to the single-email
                // and bulk-email screens.
                using (AdvObjectItem PageLinks = new AdvObjectItem("PageLinks", ComponentType.Toolbar))
                {
                    PageLinks.Items = new AdvObjectItems();
                    var itmView = PageLinks.Items.Add("Back", ComponentType.Button, HtmlButtonType.Ultra);
                    itmView.Action = User.CreateUrl(RunOption, "/admin/application/");
                    itmView.Title = new AdvObjectPart(User.Title(Titles.Back));
                    itmView.Image = new AdvObjectImage("Back.png");

                    // The three-argument Add form builds a link item from a URL and a title. This
                    // link opens InsertEmail and the next one opens EnterTotalEmail.
                    itmView = PageLinks.Items.Add("object", BaseUrl + "/insert/", User.Title(Titles.SendEmail));
                    itmView.Image = new AdvObjectImage("Insert.png");

                    itmView = PageLinks.Items.Add("object", BaseUrl + "/enterTotal/", User.Title(Titles.TotalEmail));
                    itmView.Image = new AdvObjectImage("Insert.png");
                    // The chart HTML comes first and the grid second. The null-conditional
                    // operator covers a grid result that is null, which adds nothing to the text.
                    ActionResult Result = new ActionResult(
                        SummaryEmailSend(User, RunOption, BaseDetail) +
                        ShowSearchEMail(User, RunOption, BaseDetail)?.ToString());
                    // The settings URL passed here gives the page its link to SettingEmail, and
                    // Output holds the search form compiled above.
                    return UltraPage.ShowPage(User, RunOption, BaseUrl, User.Title(Titles.ManageEmail), Result, "Email", BaseUrl + "/setting/", Output.ToString(), PageLinks, BaseDetail);
                }
            #endregion
        }
    }
    /// <summary>
    /// Builds a chart of how many emails each day holds and returns its HTML. It returns an empty
    /// string when no rows fall in the window.
    /// </summary>
    private static string SummaryEmailSend(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        ActionResult Result = new ActionResult(ResultType.Success);
        using (SqlOption Options = new SqlOption())
        {
            // Groups rows by calendar day and keeps days after the day 30 days back. If today is
            // the 31st, the 1st is excluded and the 2nd through the 31st are kept. Rows marked
            // Deleted are counted here as well.
            using (AdvData Data = User.Business(RunOption).Query().ExecSQL(User, RunOption, Options,
            "Select cast(SendDate as date) as EmailDate,Count(*) as EmailCount from SendEmails" +
            " where cast(SendDate as date)>cast(dateadd(day,-30,getdate()) as date)" +
            " Group by cast(SendDate as date) order by EmailDate"))
            {
                // Without rows no chart item is built, and Result stays an empty success result.
                if (!Data.Empty())
                {
                    using (AdvObjectItem Chart = new AdvObjectItem("Months", ComponentType.Chart))
                    {
                        using (DetailList Details = new DetailList())
                        {
                            // Each point gets the key 10, 20, 30 and so on in date order, so the
                            // keys keep the ascending order from the query's ORDER BY.
                            int i = 1;
                            while (Data.Read())
                            {
                                // Each entry holds the day's count and its date, formatted for the
                                // user's time zone and calendar type. The false argument is the
                                // same flag that EnterTotalEmail passes as true when it formats
                                // SendDate.
                                Details.Append((i * 10).ToString(), Data["EmailCount"].ToString(), AdvDate.ToString(User.Zone, User.CalendarType(RunOption), Convert.ToDateTime(Data["EmailDate"].ToString()), false));
                                i++;
                            }
                            // Turns every collected point into chart data. Details.Count is passed
                            // so no point is left out.
                            Chart.Data = JsonCompiler.ToData(User, RunOption, Details, Details.Count);
                            Result.Append(ElementCompiler.Compile(User, RunOption, Chart, RunOption.DrawOption, BaseDetail));
                        }
                    }
                    // Called on the reader once the loop has read every row, just before the using
                    // block disposes it.
                    Data.First();
                }
            }
        }
        return Result.ToString();
    }
    /// <summary>
    /// Returns one page of the non-deleted emails as a compiled grid, filtered by the posted
    /// address and title and sorted by a checked OrderBy. It returns an error note when nothing
    /// matches.
    /// </summary>
    private static ActionResult ShowSearchEMail(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        // The filter always starts with deleted=0. Each active filter then appends its own
        // "and(...)" clause, so both filters combine with AND.
        StringBuilder Condition = new StringBuilder("where(deleted=0)");
        string PageData = "";
        if (!BaseDetail.IsNullOrEmpty("EmailAddress"))
        {
            // Only quotes are doubled here, so a % or _ typed in the address still works as a LIKE
            // wildcard. The raw value is kept in PageData so the next grid pages repeat the same
            // search.
            Condition.Append("and(EmailAddress like N'%" + BaseDetail["EmailAddress"].ToString().Replace("'", "''") + "%')");
            PageData = "&EmailAddress=" + BaseDetail["EmailAddress"].ToString();
        }
        if (!BaseDetail.IsNullOrEmpty("EmailTitle"))
        {
            // Besides doubling quotes, the brackets escape the LIKE wildcards so they match
            // literally. For example 50%_off becomes 50[%][_]off, which finds that exact text and
            // not any title starting with 50.
            Condition.Append("and(EmailTitle like N'%" + BaseDetail["EmailTitle"].ToString().Replace("'", "''").Replace("[", "[[]").Replace("%", "[%]").Replace("_", "[_]") + "%')");
            PageData += "&EmailTitle=" + BaseDetail["EmailTitle"].ToString();
        }
        // SendEmailId desc is the default, so the newest emails come first when no order is
        // posted.
        string OrderBy = BaseDetail["OrderBy"] == null ? "SendEmailId desc" : BaseDetail["OrderBy"].ToString();
        // The posted order may only be word columns, each with an optional asc or desc, separated
        // by commas. "SendDate desc, EmailTitle" passes, while anything with brackets, semicolons
        // or quotes falls back to SendEmailId desc. A null value checks as an empty string, which
        // also falls back.
        if (!Regex.IsMatch(OrderBy ?? "", @"^\w+(\s+(asc|desc))?(\s*,\s*\w+(\s+(asc|desc))?)*$", RegexOptions.IgnoreCase))
        {
            OrderBy = "SendEmailId desc";
        }
        using (SqlOption Options = new SqlOption())
        {
            // Asks for the posted page index with Application.MaxRowCount rows per page.
            using (SqlPaging Paging = new SqlPaging(Code.GetPageIndex(BaseDetail), Application.MaxRowCount))
            {
                // Condition and the checked OrderBy are joined straight into the query text, so
                // they must stay limited to the escaping and pattern above.
                using (AdvData Data = User.Business(RunOption).Query().ExecSQL(User, RunOption, Options, Paging,
                    "Select SendEmailId,EmailSender,EmailAddress,EmailTitle,SendDate,ReceiveDate,Sended,EmailVisited From SendEmails " +
                    Condition + " order by " + OrderBy))
                {
                    if (!Data.Empty())
                    {
                        using (AdvObjectItems Items = new AdvObjectItems())
                        {
                            var itm = Items.Add("Row", ComponentType.Label);
                            itm.Title = new AdvObjectPart(User.Title(Titles.Row));
                            // The "[inc(_Index)]" expression fills the row number column.
                            itm.Value = new ActionResult("[inc(_Index)]");
                            itm.ItemWidth = 35;

                            itm = Items.Add("EmailSender", ComponentType.Label);
                            itm.Title = new AdvObjectPart(User.Title(Titles.Sender));
                            itm.ItemWidth = 150;

                            itm = Items.Add("EmailAddress", ComponentType.Label);
                            itm.Title = new AdvObjectPart(User.Title(Titles.Receive));
                            itm.ItemWidth = 150;

                            itm = Items.Add("EmailTitle", ComponentType.Label);
                            itm.Title = new AdvObjectPart(User.Title(Titles.Title));
                            itm.ItemWidth = 220;

                            itm = Items.Add("SendDate", ComponentType.DatePicker);
                            itm.Title = new AdvObjectPart(User.Title(Titles.SendDate));
                            itm.ItemWidth = 100;
                            itm.FieldType = FieldType.DateTime;

                            itm = Items.Add("ReceiveDate", ComponentType.DatePicker);
                            itm.Title = new AdvObjectPart(User.Title(Titles.ReceiveDate));
                            itm.ItemWidth = 100;
                            itm.FieldType = FieldType.DateTime;

                            itm = Items.Add("Sended", ComponentType.CheckBox);
                            itm.Title = new AdvObjectPart(User.Title(Titles.Sended));
                            itm.ItemWidth = 35;

                            itm = Items.Add("EmailVisited", ComponentType.CheckBox);
                            itm.Title = new AdvObjectPart(User.Title(Titles.Visited));
                            itm.ItemWidth = 35;

                            itm = Items.Add("View", ComponentType.Button, HtmlButtonType.Ultra);
                            itm.ItemWidth = 35;
                            // [SendEmailId] is a placeholder in the row URL, so each row's View
                            // button opens ViewEmail for that row.
                            itm.Action = User.CreateUrl(RunOption, BaseUrl, "/view/?SendEmailId=[SendEmailId]");
                            itm.Title = new AdvObjectPart(User.Title(Titles.View));
                            itm.Image = new AdvObjectImage("View.png");
                            // The dialog attributes open the target in a dialog sized 0.6 of the
                            // window in each direction.
                            itm.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Dialog.ToString());
                            itm.AddAttribute(ItemAttribute.Ultra_Width, 0.6);
                            itm.AddAttribute(ItemAttribute.Ultra_Height, 0.6);


                            // Opens DeleteEmail's confirmation view for the row in a dialog of the
                            // same size.
                            itm = Items.Add("Delete", ComponentType.Button, HtmlButtonType.Ultra);
                            itm.ItemWidth = 35;
                            itm.Action = User.CreateUrl(RunOption, BaseUrl, "/delete/?SendEmailId=[SendEmailId]");
                            itm.Title = new AdvObjectPart(User.Title(Titles.Delete));
                            itm.Image = new AdvObjectImage("Delete.png");
                            itm.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Dialog.ToString());
                            itm.AddAttribute(ItemAttribute.Ultra_Width, 0.6);
                            itm.AddAttribute(ItemAttribute.Ultra_Height, 0.6);
                            using (AdvObjectItem GridHouse = new AdvObjectItem("Grid", ComponentType.Grid))
                            {
                                GridHouse.AddAttribute(ItemAttribute.IsShowFooter, true);
                                // Paging requests go back to the search action with the filters in
                                // PageData, and a leading '&' is trimmed. With both filters set
                                // the URL ends "search/?EmailAddress=a&EmailTitle=b".
                                GridHouse.AddEvent(ItemEvent.OnPaging, BaseUrl + "search/?" + PageData.TrimStart('&'));
                                GridHouse.AddAttribute(ItemAttribute.PagingCount, Application.MaxRowCount);
                                // Page 1 or lower adds no offset. With MaxRowCount 20, page 3 sets
                                // _RowStart to 20 * (3 - 1) = 40.
                                int PageIndex = Code.GetPageIndex(BaseDetail);
                                if (PageIndex > 1)
                                {
                                    GridHouse.AddAttribute(ItemAttribute._RowStart, Application.MaxRowCount * (PageIndex - 1));
                                }
                                GridHouse.ItemName = "Send";
                                GridHouse.Items = Items;
                                GridHouse.Data = Data;
                                return ElementCompiler.Compile(User, RunOption, GridHouse, RunOption.DrawOption, BaseDetail);
                            }
                        }
                    }
                    else
                    {
                        // An empty result, whether filtered or not, shows an error note in place
                        // of an empty grid.
                        return UltraPage.ShowNote(User, RunOption, ResultType.Error, User.Title(Titles.Email), User.Message(Messages.ErrorEmptyData), "", "", "");
                    }
                }
            }
        }

    }
    /// <summary>
    /// Shows the form for composing a single email. Values already posted in BaseDetail refill
    /// their fields, so a form shown again keeps what was typed.
    /// </summary>
    private static ActionResult InsertEmail(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        // Only users with insert access may compose. Anyone else gets the access page, which
        // points back at the insert URL.
        if (RunOption.Access.CanInsert != true)
        {
            return UltraPage.ShowAccess(User, RunOption, PlatformObject.ManageUser, Titles.Access, Messages.ErrorNotInsertAccess, BaseUrl, BaseUrl + "/insert/", BaseDetail);
        }
        using (AdvObjectItem Page = new AdvObjectItem("Page", ComponentType.Division))
        {
            #region Form
            Page.Items = new AdvObjectItems();

            var itmForm = Page.Items.Add("Form", ComponentType.Form);
            itmForm.Items = new AdvObjectItems();
            // The form's action is BaseUrl, and its Save button below adds "/save/" so the post
            // reaches SaveEmail.
            itmForm.Action = new ActionResult(BaseUrl);

            var itmEmailAddress = itmForm.Items.Add("EmailAddress", ComponentType.TextBox);
            itmEmailAddress.Title = new AdvObjectPart(User.Title(Titles.Address));
            // A field gets a value only when that key was posted, so a first visit shows empty
            // fields.
            if (BaseDetail["EmailAddress"] != null)
            {
                itmEmailAddress.Value = new ActionResult(BaseDetail["EmailAddress"].ToString());
            }

            var itmEmailTitle = itmForm.Items.Add("EmailTitle", ComponentType.TextBox);
            itmEmailTitle.Title = new AdvObjectPart(User.Title(Titles.Title));
            if (BaseDetail["EmailTitle"] != null)
            {
                itmEmailTitle.Value = new ActionResult(BaseDetail["EmailTitle"].ToString());
            }

            var itmEmailSend = itmForm.Items.Add("EmailSend", ComponentType.TextBox);
            itmEmailSend.Title = new AdvObjectPart(User.Title(Titles.Send));
            if (BaseDetail["EmailSend"] != null)
            {
                itmEmailSend.Value = new ActionResult(BaseDetail["EmailSend"].ToString());
            }

            var itmEmailText = itmForm.Items.Add("EmailText", ComponentType.TextArea);
            itmEmailText.Title = new AdvObjectPart(User.Title(Titles.Text));
            if (BaseDetail["EmailText"] != null)
            {
                itmEmailText.Value = new ActionResult(BaseDetail["EmailText"].ToString());
            }

            // The Run type with target divMessage sends the form to "/save/" and puts the returned
            // message into divMessage on this page without leaving it.
            var itmSave = itmForm.Items.Add("Save", ComponentType.Button, HtmlButtonType.Form);
            itmSave.Action = new ActionResult("/save/");
            itmSave.Title = new AdvObjectPart(User.Title(Titles.Save));
            itmSave.Class.Append("sp-btn-save");
            itmSave.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Run);
            itmSave.AddAttribute(ItemAttribute.Ultra_Target, "divMessage");

            // Receives the save result. NoContainer is passed as the division type.
            var itmMessage = itmForm.Items.Add("divMessage", ComponentType.Division);
            itmMessage.AddAttribute(ItemAttribute.Type, HtmlDivisionType.NoContainer.ToString());
            #endregion

            #region PageLinks
            using (AdvObjectItem PageLinks = new AdvObjectItem("PageLinks", ComponentType.Toolbar))
            {
                PageLinks.Items = new AdvObjectItems();
                // The Back link reuses the itmMessage variable only as a holder; the form's
                // divMessage item is already added to the form.
                itmMessage = PageLinks.Items.Add("object", BaseUrl, User.Title(Titles.Back));
                itmMessage.Image = new AdvObjectImage("Back.png");
                return UltraPage.ShowPage(User, RunOption, BaseUrl + "/insert/", User.Title(Titles.Insert), ElementCompiler.Compile(User, RunOption, Page, RunOption.DrawOption, null, BaseDetail), "Email", "", "", PageLinks, BaseDetail);
            }
        }
        #endregion
    }
    /// <summary>
    /// Sends the posted email right away through AdvEmail and returns the result message, or an
    /// error message when AdvEmail.Check fails.
    /// </summary>
    private static ActionResult SaveEmail(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        // This is the same insert-access check as InsertEmail, because a post can reach "save"
        // directly without the form.
        if (RunOption.Access.CanInsert != true)
        {
            return UltraPage.ShowAccess(User, RunOption, PlatformObject.ManageUser, Titles.Access, Messages.ErrorNotInsertAccess, BaseUrl, BaseUrl + "/insert/", BaseDetail);
        }
        if (BaseDetail["EmailText"] != null)
        {
            // The body is replaced in BaseDetail by the text wrapped in the email theme, so
            // AdvEmail.SendEmail receives the themed HTML and not the raw text.
            BaseDetail["EmailText"].DetailValue = UltraPage.ShowEmailThemes(User, RunOption, BaseDetail, new ActionResult(BaseDetail["EmailText"].ToString()), true).ToString();
        }
        using (AdvEmail Email = new AdvEmail())
        {
            // Email.Check decides whether sending is possible. When it fails nothing is sent, and
            // the user gets ErrorSendEmail.
            if (Email.Check())
            {
                // AdvEmail reads the address, title and text from BaseDetail, and its result
                // message is shown to the user as is.
                SqlResult Result = Email.SendEmail(User, RunOption, BaseDetail);
                return new ActionResult(Result.ResultMessage);
            }
            else
            {
                return new ActionResult(User.Message(Messages.ErrorSendEmail));
            }
        }
    }
    /// <summary>
    /// Queues many emails at once. It reads a file under the "/Files" folder and inserts one
    /// SendEmails row per line, each with the same title and text.
    /// </summary>
    private static ActionResult EnterTotalEmail(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        if (RunOption.Access.CanInsert != true)
        {
            return UltraPage.ShowAccess(User, RunOption, PlatformObject.ManageUser, Titles.Access, Messages.ErrorNotInsertAccess, BaseUrl, BaseUrl + "/insert/", BaseDetail);
        }
        // With no Confirm value and no file name, only the upload form is shown. Any Confirm
        // value or a posted file name goes on to queue the file.
        if (BaseDetail["Confirm"] == null && BaseDetail.IsNullOrEmpty("FileName"))
        {
            // Upload form with file, name, title, date and text fields, plus a Send button and the
            // divSendEmail area.
            using (AdvObjectItem Page = new AdvObjectItem("Form", ComponentType.Form))
            {
                Page.Items = new AdvObjectItems();

                var itmFileName = Page.Items.Add("FileName", ComponentType.File);
                itmFileName.Title = new AdvObjectPart(User.Title(Titles.FileName));

                var itmDisplayName = Page.Items.Add("DisplayName", ComponentType.TextBox);
                itmDisplayName.Title = new AdvObjectPart(User.Title(Titles.Name));

                var itmEmailTitle = Page.Items.Add("EmailTitle", ComponentType.TextBox);
                itmEmailTitle.Title = new AdvObjectPart(User.Title(Titles.Title));

                var itmSendDate = Page.Items.Add("EmailSend", ComponentType.DatePicker);
                itmSendDate.Title = new AdvObjectPart(User.Title(Titles.SendDate));

                var itmEmailText = Page.Items.Add("EmailText", ComponentType.TextArea);
                itmEmailText.Title = new AdvObjectPart(User.Title(Titles.Text));

                var itmSend = Page.Items.Add("Send", ComponentType.Button, HtmlButtonType.Form);
                itmSend.Title = new AdvObjectPart(User.Title(Titles.Send));

                var itmMessage = Page.Items.Add("divSendEmail", ComponentType.Division);

                using (AdvObjectItem PageLinks = new AdvObjectItem("PageLinks", ComponentType.Toolbar))
                {
                    return UltraPage.ShowPage(User, RunOption, BaseUrl + "/total/", User.Title(Titles.Insert), ElementCompiler.Compile(User, RunOption, Page, RunOption.DrawOption, BaseDetail), "Email", "", "", PageLinks, BaseDetail);
                }
            }
        }
        // These three values are read without a null check, so FileName, EmailTitle and EmailText
        // all have to be posted.
        string FileName = BaseDetail["FileName"].ToString();
        string EmailTitle = BaseDetail["EmailTitle"].ToString();
        string EmailText = BaseDetail["EmailText"].ToString();
        // The name is checked before "/Files" is added in front of it. A rejected name gives the
        // same empty-data message as an empty file.
        if (!IsInsideFilesFolder(FileName))
        {
            return new ActionResult(User.Message(Messages.ErrorEmptyData));
        }

        // A name without a leading separator gets one, so it stays under the "/Files" folder.
        if (!FileName.StartsWith("/") && !FileName.StartsWith("\\"))
        {
            FileName = "/" + FileName;
        }
        // The file is opened without caching. AvdMessage reports whether the open worked and may
        // carry a note for the user.
        var FileContent = Application.Files.OpenFile(User, RunOption, "/Files" + FileName, ActionCache.None, out ActionMessage AvdMessage)?.ToString();
        // A failure that comes with a note shows that note. A failure without one falls through to
        // the generic message below.
        if (AvdMessage?.ResultType != ResultType.Success && !string.IsNullOrEmpty(AvdMessage?.Note))
        {
            return new ActionResult(AvdMessage.Note);
        }
        // An empty file is treated like a failed open, so no rows are inserted.
        if (AvdMessage?.ResultType != ResultType.Success || string.IsNullOrEmpty(FileContent))
        {
            return new ActionResult(User.Message(Messages.ErrorEmptyData));
        }
        // Lines are split on \n only. Every element of the split is inserted, blank ones included,
        // and the count at the end uses rows.Length. For example "a\r\nb\r\n" gives three elements
        // and the message ends in 3.
        var rows = FileContent.Split('\n');
        for(int i = 0; i< rows.Length; i++)
        {
            using (DetailList detail = new DetailList())
            {
                // Trim removes the \r left by Windows line endings and the spaces around each
                // address.
                detail.Add("EmailAddress", rows[i].Trim());
                detail.Add("EmailTitle", EmailTitle);
                detail.Add("EmailText", EmailText);
                detail.Add("EmailFile", "");
                // Each row's SendDate is set to the current time in the user's zone on the
                // Gregorian calendar, with the same format flag set to true.
                detail.Add("SendDate", AdvDate.ToString(User.Zone, CalendarType.Gregorian, DateTime.Now, true), FieldType.DateTime);
                detail.Add("Deleted", "false", FieldType.Boolean);
                using (SqlOption Options = new SqlOption())
                {
                    // Rows are inserted one by one. An insert that fails does not stop the loop,
                    // and the result of ProInsert is not checked.
                    User.Business(RunOption).Query().ProInsert(User, RunOption, Options, "SendEmails", detail, "");
                }
            }
        }

        // The count of split elements is appended directly to the success message.
        return new ActionResult(User.Message(Messages.SuccessSave) + rows.Length.ToString());
    }
    /// <summary>
    /// Reports whether a user-supplied file name may be opened under the "/Files" folder. The
    /// caller prefixes "/Files", after a slash when the name has none.
    /// </summary>
    private static bool IsInsideFilesFolder(string FileName)
    {
        // A NUL character or a colon rejects the name at once, which blocks drive letters such as
        // "C:" and other colon forms.
        if (FileName == null || FileName.IndexOf('\0') >= 0 || FileName.Contains(':'))
        {
            return false;
        }
        // Both slash kinds are treated as separators, so "a\..\b" is checked the same way as
        // "a/../b".
        foreach (string Segment in FileName.Split('/', '\\'))
        {
            // A segment fails when it has ".." and only dots and spaces once trimmed, such as
            // "..", "..." or " .. ". A name like "a..b" is allowed, because trimming leaves
            // "a..b".
            if (Segment.Contains("..") && Segment.Trim(' ', '.').Length == 0)
            {
                return false;
            }
        }
        return true;
    }
    private static ActionResult ViewEmail(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        // A non-numeric or missing id becomes "0". The query therefore only ever gets digits, and
        // with id 0 it returns no row.
        string SendEmailId = long.TryParse(BaseDetail["SendEmailId"].ToString(), out long EmailId) ? EmailId.ToString() : "0";
        using (SqlOption Options = new SqlOption())
        {
            // Only a row that is not deleted is read. ToRowDetail turns the first row into a
            // DetailList.
            using (DetailList Detail = User.Business(RunOption).Query().ExecSQL(User, RunOption, Options,
                "Select top 1 * from SendEmails where (SendEmailId=" + SendEmailId + ")and(Deleted=0)").ToRowDetail())
            {
                #region Page
                using (AdvObjectItem Page = new AdvObjectItem("Page", ComponentType.Division))
                {
                    Page.Items = new AdvObjectItems();


                    // Each label gets a value only when that column is present, so a missing row
                    // shows empty labels.
                    var itmEmailAddress = Page.Items.Add("EmailAddress", ComponentType.Label);
                    itmEmailAddress.Title = new AdvObjectPart(User.Title(Titles.Mobile));
                    if (Detail["EmailAddress"] != null)
                    {
                        itmEmailAddress.Value = new ActionResult(Detail["EmailAddress"].ToString());
                    }

                    var itmEmailTitle = Page.Items.Add("EmailTitle", ComponentType.Label);
                    itmEmailTitle.Title = new AdvObjectPart(User.Title(Titles.Mobile));
                    if (Detail["EmailTitle"] != null)
                    {
                        itmEmailTitle.Value = new ActionResult(Detail["EmailTitle"].ToString());
                    }

                    var itmEmailText = Page.Items.Add("EmailText", ComponentType.Label);
                    itmEmailText.Title = new AdvObjectPart(User.Title(Titles.Mobile));
                    if (Detail["EmailText"] != null)
                    {
                        itmEmailText.Value = new ActionResult(Detail["EmailText"].ToString());
                    }

                    // Only the page division is compiled here, with no UltraPage frame, because
                    // the list opens this view in a dialog.
                    return ElementCompiler.Compile(User, RunOption, Page, RunOption.DrawOption, null, BaseDetail);
                }
                #endregion
            }
        }
    }
    /// <summary>
    /// Works in two steps. Without Confirm it shows the email and a delete button, and with
    /// Confirm=True it marks the row deleted.
    /// </summary>
    private static ActionResult DeleteEmail(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        if (RunOption.Access.CanDelete != true)
        {
            return UltraPage.ShowAccess(User, RunOption, PlatformObject.ManageUser, Titles.Access, Messages.ErrorNotDeleteAccess, BaseUrl, BaseUrl + "/delete/", BaseDetail);
        }
        // Any Confirm value other than "True", compared case by case, counts as a cancel.
        if (BaseDetail["Confirm"] != null)
        {
            if (BaseDetail["Confirm"].ToString() == "True")
            {
                // The id is parsed as a long again, so only digits reach the update. An id that
                // does not parse becomes 0.
                string DeleteId = long.TryParse(BaseDetail["SendEmailId"].ToString(), out long DeleteEmailId) ? DeleteEmailId.ToString() : "0";
                using (SqlOption Options = new SqlOption())
                {
                    // Soft delete: the row stays in the table with Deleted=1 and drops out of the
                    // list, view and delete queries.
                    User.Business(RunOption).Query().RunSQL(User, RunOption, Options,
                        "Update SendEmails Set Deleted = 1 where SendEmailId=" + DeleteId);
                    // After the message, the scripts reload the list from BaseUrl in the main
                    // section and close the dialog. The update's own result is not checked first.
                    return new ActionResult(User.Message(Messages.SuccessSave) +
                        JavaScript.ShowPage(BaseUrl, JavaScript.SectionMain)?.ToString() +
                        JavaScript.CloseDialog("")?.ToString());
                }
            }
            else
            {
                // The message tells the user the delete was cancelled.
                return new ActionResult(User.Message(Messages.UserCancel));
            }
        }
        // The confirmation view loads the same non-deleted row as ViewEmail, so a deleted or
        // unknown id shows empty labels.
        var SendEmailId = long.TryParse(BaseDetail["SendEmailId"].ToString(), out long EmailId) ? EmailId.ToString() : "0";
        using (SqlOption Options = new SqlOption())
        {
            using (DetailList Detail = User.Business(RunOption).Query().ExecSQL(User, RunOption, Options,
                "Select top 1 * from SendEmails where (SendEmailId=" + SendEmailId + ")and(Deleted=0)").ToRowDetail())
            {
                using (AdvObjectItem Page = new AdvObjectItem("Page", ComponentType.Division))
                {
                    Page.Items = new AdvObjectItems();
                    var itmEmailAddress = Page.Items.Add("EmailAddress", ComponentType.Label);
                    itmEmailAddress.Title = new AdvObjectPart(User.Title(Titles.Mobile));
                    if (Detail["EmailAddress"] != null)
                    {
                        itmEmailAddress.Value = new ActionResult(Detail["EmailAddress"].ToString());
                    }

                    var itmEmailTitle = Page.Items.Add("EmailTitle", ComponentType.Label);
                    itmEmailTitle.Title = new AdvObjectPart(User.Title(Titles.Mobile));
                    if (Detail["EmailTitle"] != null)
                    {
                        itmEmailTitle.Value = new ActionResult(Detail["EmailTitle"].ToString());
                    }

                    var itmEmailText = Page.Items.Add("EmailText", ComponentType.Label);
                    itmEmailText.Title = new AdvObjectPart(User.Title(Titles.Mobile));
                    if (Detail["EmailText"] != null)
                    {
                        itmEmailText.Value = new ActionResult(Detail["EmailText"].ToString());
                    }

                    var itmDelete = Page.Items.Add("Delete", ComponentType.Button, HtmlButtonType.Ultra);
                    itmDelete.Title = new AdvObjectPart(User.Title(Titles.Delete));
                    itmDelete.Class.Append("sp-btn-delete");
                    // The button URL carries Confirm=True and the [SendEmailId] placeholder, so
                    // one click runs the delete step.
                    itmDelete.Action = User.CreateUrl(RunOption, BaseUrl, "/delete/?Confirm=True&SendEmailId=[SendEmailId]");
                    itmDelete.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Run);
                    itmDelete.AddAttribute(ItemAttribute.Ultra_Target, "divDeleteEmail");

                    // The delete result from the button above is written into this division.
                    var itmMessage = Page.Items.Add("divDeleteEmail", ComponentType.Division);
                    return ElementCompiler.Compile(User, RunOption, Page, RunOption.DrawOption, null, BaseDetail);
                }
            }
        }
    }
    /// <summary>
    /// Shows the "Email" setting page added in InitialEmailSetting inside the page frame, with a
    /// Back link to the main page.
    /// </summary>
    private static ActionResult SettingEmail(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        ActionResult Result = Application.SettingPages.ShowPage(User, RunOption, BaseDetail, "Email");
        using (AdvObjectItem PageLinks = new AdvObjectItem("PageLinks", ComponentType.Toolbar))
        {
            PageLinks.Items = new AdvObjectItems();
            var itmBack = PageLinks.Items.Add("object", BaseUrl, User.Title(Titles.Back));
            itmBack.Image = new AdvObjectImage("Back.png");
            return UltraPage.ShowPage(User, RunOption, BaseUrl + "/setting/", User.Title(Titles.Setting), Result, "Email", "", "", PageLinks, BaseDetail);
        }
    }
    /// <summary>
    /// Soft-deletes old emails or all emails. Without Confirm it shows the row count and three
    /// links that already carry Confirm=True, so each link clears at once.
    /// </summary>
    private static ActionResult ClearEmail(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        if (RunOption.Access.CanDelete != true)
        {
            return UltraPage.ShowAccess(User, RunOption, PlatformObject.ManageUser, Titles.Access, Messages.ErrorNotDeleteAccess, BaseUrl, BaseUrl + "/delete/", BaseDetail);
        }
        if (BaseDetail["Confirm"] != null)
        {
            if (BaseDetail["Confirm"].ToString() == "True")
            {
                string Condit = "";
                // Week keeps the last 7 days and Month keeps the last 30 days. Any other
                // ClearType, All included, leaves the condition empty, so every row is marked
                // deleted.
                if (BaseDetail["ClearType"].ToString() == "Week")
                {
                    Condit = "where (SendDate < DATEADD(day,-7,getdate()))";
                }
                else if (BaseDetail["ClearType"].ToString() == "Month")
                {
                    Condit = "where (SendDate < DATEADD(day,-30,getdate()))";
                }
                using (SqlOption Options = new SqlOption())
                {
                    // Only a successful update gives the success message. A failed update falls
                    // through to the cancel message below.
                    if (User.Business(RunOption).Query().RunSQL(User, RunOption, Options,
                        "Update SendEmails set Deleted = 1 " + Condit).ResultType == ResultType.Success)
                    {
                        return new ActionResult(User.Message(Messages.SuccessSave));
                    }
                }
            }
            // Reached when Confirm is not "True" or when the update failed.
            return new ActionResult(User.Message(Messages.UserCancel));
        }
        using (SqlOption Options = new SqlOption())
        {
            using (AdvObjectItem Page = new AdvObjectItem("Page", ComponentType.Division))
            {
                Page.Items = new AdvObjectItems();
                var itmLogCount = Page.Items.Add("LogCount", ComponentType.Label);
                itmLogCount.Title = new AdvObjectPart(User.Title(Titles.Mobile));
                // Counts every row, deleted ones included, because a clear only sets Deleted and
                // keeps the rows.
                itmLogCount.Value = new ActionResult(
                    User.Business(RunOption).Query().ExecSQLScaler(User, RunOption, Options,
                        "Select Count(*) as ACount from SendEmails", "ACount").Result.ToString());

                // These labels carry their own clear URLs, and each one builds the matching
                // ClearType used above.
                var itmWeek = Page.Items.Add("Week", ComponentType.Label);
                itmWeek.Title = new AdvObjectPart(User.Title(Titles.DeleteWeek));
                itmWeek.Action = User.CreateUrl(RunOption, BaseUrl, "/clear/?ClearType=Week&Confirm=True");

                var itmMonth = Page.Items.Add("Month", ComponentType.Label);
                itmMonth.Title = new AdvObjectPart(User.Title(Titles.DeleteMonth));
                itmMonth.Action = User.CreateUrl(RunOption, BaseUrl, "/clear/?ClearType=Month&Confirm=True");

                var itmAll = Page.Items.Add("All", ComponentType.Label);
                itmAll.Title = new AdvObjectPart(User.Title(Titles.All));
                itmAll.Action = User.CreateUrl(RunOption, BaseUrl, "/clear/?ClearType=All&Confirm=True");

                return ElementCompiler.Compile(User, RunOption, Page, RunOption.DrawOption, null, BaseDetail);
            }
        }
    }
    #region Setting
    /// <summary>
    /// Registers two setting pages. "Email" holds the SMTP fields and "EmailThemes" holds the theme
    /// switch.
    /// </summary>
    public static void InitialEmailSetting()
    {
        // "Email" is the page name that SettingEmail passes to SettingPages.ShowPage.
        var setPage = Application.SettingPages.Add(SettingType.Application, ActionCategory.Control, "Email", "Email", "EmailSetting");

        setPage.Add("AppEmailActive", Titles.EmailActive, ComponentType.CheckBox);
        // Each AddNote text is shown as a hint next to its field.
        setPage.Add("AppEmailSender", Titles.EmailSender, ComponentType.TextBox).AddNote("support@website.org");
        setPage.Add("AppEmailForm", Titles.EmailForm, ComponentType.TextBox).AddNote("Support");
        setPage.Add("AppEmailHost", Titles.EmailHost, ComponentType.TextBox).AddNote("smtp.website.org");
        setPage.Add("AppEmailUserName", Titles.EmailUserName, ComponentType.TextBox).AddNote("support@website.org");
        setPage.Add("AppEmailUserPass", Titles.EmailUserPass, ComponentType.TextBox).AddNote("Password");
        setPage.Add("AppEmailPort", Titles.EmailPort, ComponentType.TextBox).AddNote("25");
        setPage.Add("AppEmailSsl", Titles.EmailSsl, ComponentType.CheckBox).AddNote("Check SSL(Secure Connection)");
        setPage.Add("AppEmailCredential", Titles.EmailCredential, ComponentType.CheckBox);

        // This separate page holds the single EmailThemes checkbox under the same Email group.
        var setPageThemes = Application.SettingPages.Add(SettingType.Application, ActionCategory.Control, "Email", "EmailThemes", "EmailThemes");
        setPageThemes.Add("EmailThemes", Titles.EmailThemes, ComponentType.CheckBox);
    }
    #endregion
}
