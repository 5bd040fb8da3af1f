/*
 * Serves the admin email pages: a log of sent messages with search, paging and a monthly chart, a
 * form to compose one message, a bulk upload that records one entry per line of a file, record
 * view and delete, clearing old entries, and the SMTP setting tabs. Initial registers Draw as the
 * handler for the route and registers the setting tabs. Draw reads an action key from the request
 * and hands off to one private page builder per key. Every builder reads its input from the shared
 * Parameters bag and returns an ActionResult of rendered markup or a message. Builders that change
 * data check the user's access role first.
 */
using SmartPlatform;
using System;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace SmartPortal
{
    /// <summary>
    /// Holds no instance state; the only shared value is the route prefix, which every page uses
    /// for form actions, links and the registered URL.
    /// </summary>
    static class ManageEmail
    {
        /// <summary>
        /// Route prefix for every page here; sub-actions are built by appending paths such as
        /// "/insert/" or "/view/?EmailLogId=…" to it.
        /// </summary>
        private static string BaseUrl = "/admin/email/";
        /// <summary>
        /// Registers ManageEmail under its URL; its Draw routes the sub-pages.
        /// </summary>
        public static void Initial()
        {
            // Registers the handler for view, edit, save and delete actions, behind login and with
            // the admin theme, so every request under BaseUrl reaches Draw.
            ActionItem itm = Application.Add("platform.ManageEmail", "ManageEmail", Draw, new ActionType[] { ActionType.View, ActionType.Edit, ActionType.Save, ActionType.Delete }, SecurityType.Login, ThemesType.AdminThemes, BaseUrl, "/object/email.png");
            itm.ActTitle = new AdvObjectPart("language.ManageEmail");
            itm.SetHelp(HelpType.Text, "", BoardingType.None, "");
            itm.ActionCategory = ActionCategory.System;
            // Registers the Email setting tabs during start-up, so the "setting" sub-page has
            // something to show when it is first requested.
            InitialEmailSetting();
        }

        /// <summary>
        /// Picks a sub-page from the action key derived from the URL and request values; an empty
        /// key, or show/search without a tag, builds the full landing page instead of returning
        /// early.
        /// </summary>
        public static ActionResult Draw(AdvUser User, RunOption RunOption, Parameters BaseDetail)
        {
            // The key is compared against lowercase literals, so "/enterTotal/" links are
            // dispatched through the "entertotal" case.
            string sActType = Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl);

            switch (sActType)
            {
                case "show":
                case "search":
                    // With a tag the caller wants only the refreshed grid, for example after a
                    // filter change; with NoTag the break below wraps the grid in the full page.
                    if (RunOption.ActType != ActType.NoTag) return ManageEmail.ShowSearchEMail(User, RunOption, BaseDetail);
                    break;
                case "insert": return ManageEmail.InsertEmail(User, RunOption, BaseDetail);
                case "entertotal": return ManageEmail.EnterTotalEmail(User, RunOption, BaseDetail);
                case "view": return ManageEmail.ViewEmail(User, RunOption, BaseDetail);
                case "delete": return ManageEmail.DeleteEmail(User, RunOption, BaseDetail);
                case "save": return ManageEmail.SaveEmail(User, RunOption, BaseDetail);
                case "setting": return ManageEmail.SettingEmail(User, RunOption, BaseDetail);
                case "clear": return ManageEmail.ClearEmail(User, RunOption, BaseDetail);
                case "": break;
                // Any key not listed above yields the NoAction message instead of a page.
                default: return new ActionResult(User.Message(Messages.NoAction));
            }
            {
                // Starts as an empty success result and is replaced by the compiled search form
                // below.
                ActionResult aaAction = new ActionResult(ResultType.Success);
                using (AdvObjectItems aiItems = new AdvObjectItems())
                {
                    // Search form fields; their names match the keys ShowSearchEMail reads from
                    // BaseDetail, so a submitted value becomes a filter.
                    AdvObjectItem aiItem = aiItems.Add("EmailAddress", ComponentType.Text);
                    {
                        aiItem.Title = new AdvObjectPart(User.Title(Titles.Address));
                        aiItem.ItemWidth = 200;
                    }
                    aiItem = aiItems.Add("EmailTitle", ComponentType.Text);
                    {
                        aiItem.Title = new AdvObjectPart(User.Title(Titles.Title));
                        aiItem.ItemWidth = 300;
                    }
                    aiItem = aiItems.Add("SendDate", ComponentType.DateTime);
                    {
                        aiItem.Title = new AdvObjectPart(User.Title(Titles.Datetime));
                        aiItem.ItemWidth = 100;
                    }

                    using (AdvObjectItem aoForm = new AdvObjectItem("Form", ComponentType.Form))
                    {
                        // The form posts to the search route, which Draw sends back to
                        // ShowSearchEMail.
                        aoForm.Value = User.CreateUrl(RunOption, BaseUrl, "/search/");
                        aoForm.Items = aiItems;

                        aaAction = ElementCompiler.Compile(User, RunOption, aoForm, RunOption.DrawOption, BaseDetail.GetList());
                    }
                }
                {
                    using (AdvObjectItem aoPageLinks = new AdvObjectItem("PageLinks", ComponentType.PageLinks))
                    {
                        aoPageLinks.Items = new AdvObjectItems();

                        AdvObjectItem aiLink = aoPageLinks.Items.Add("Back", ComponentType.Button, HtmlButtonType.Button);
                        // Back returns to the application list rather than to this module's own
                        // root.
                        aiLink.Action = User.CreateUrl(RunOption, "/admin/application/");
                        aiLink.Title = new AdvObjectPart(User.Title(Titles.Back));
                        aiLink.Image = User.CreateIcon(RunOption, "/object/back.png");
                        {
                            aiLink = aoPageLinks.Items.Add("object", ComponentType.Button, HtmlButtonType.Button);
                            // Opens the single-message compose form handled by InsertEmail.
                            aiLink.Action = new ActionResult(BaseUrl + "/insert/");
                            aiLink.Title = new AdvObjectPart(User.Title(Titles.Send));
                            aiLink.Image = User.CreateIcon(RunOption, "/object/Insert.png");

                            aiLink = aoPageLinks.Items.Add("object", ComponentType.Button, HtmlButtonType.Button);
                            // Opens the bulk upload form handled by EnterTotalEmail.
                            aiLink.Action = new ActionResult(BaseUrl + "/enterTotal/");
                            aiLink.Title = new AdvObjectPart(User.Title(Titles.TotalSend));
                            aiLink.Image = User.CreateIcon(RunOption, "/object/Insert.png");
                        }
                        // Page body is the monthly chart followed by the first page of the log
                        // grid; the setting URL and the compiled search form are passed alongside
                        // so the page frame can place them.
                        return UltraPage.ShowPage(User, RunOption, BaseUrl, User.Title(Titles.Email), new ActionResult(ManageEmail.SummaryEmailSend(User, RunOption, BaseDetail) + ManageEmail.ShowSearchEMail(User, RunOption, BaseDetail)),
                            "Email", BaseUrl + "/setting/", aaAction.ToString(), aoPageLinks, BaseDetail);
                    }
                }
            }
        }

        /// <summary>
        /// Builds a chart of message counts, one point per row returned by the log loader; returns
        /// an empty string when there are no rows, so the landing page then shows only the grid.
        /// </summary>
        static private string SummaryEmailSend(AdvUser User, RunOption RunOption, Parameters BaseDetail)
        {
            ActionResult aaAction = new ActionResult(ResultType.Success);
            using (AdvData adTemp = EmailLogHandler.Loads(User, RunOption))
            {
                if (!adTemp.Empty())
                {
                    using (AdvObjectItem aoChart = new AdvObjectItem("Months", ComponentType.Charts))
                    {
                        using (JsonList jlData = new JsonArray())
                        {
                            // Each row gets a key of ten times its position, so three rows give
                            // the keys "10", "20" and "30", while the row's date becomes the
                            // point's display title.
                            int iFieldIndex = 1;
                            while (adTemp.Read())
                            {
                                JsonItem jiTemp = jlData.Append((iFieldIndex * 10).ToString(), adTemp["EmailCount"].ToString());
                                // The date is formatted in the user's time zone and calendar, and
                                // parsing it throws if a row holds a value that cannot be read as
                                // a date.
                                jiTemp.AddAttribute("_Title", AdvDate.ToString(User.Zone, User.CalendarType(RunOption), Convert.ToDateTime(adTemp["EmailDate"].ToString()), false));

                                iFieldIndex++;
                            }
                            // Passes the number of points collected so the converter sizes the
                            // chart data to exactly those rows.
                            aoChart.Data = JsonCompiler.ToData(User, RunOption, jlData, jlData.Count);

                            aaAction.Append(ElementCompiler.Compile(User, RunOption, aoChart, RunOption.DrawOption, BaseDetail.GetList()));
                        }
                    }
                    // Called after the read loop has gone through every row, before the data
                    // object is disposed.
                    adTemp.First();
                }
            }
            return aaAction.ToString();
        }

        /// <summary>
        /// Builds one page of the email log as a grid, filtered by optional address and title
        /// fragments, sorted by a checked OrderBy value; returns a "no record" note when nothing
        /// matches.
        /// </summary>
        private static ActionResult ShowSearchEMail(AdvUser User, RunOption RunOption, Parameters BaseDetail)
        {
            // Every filter is appended as an extra "and(...)" clause, so soft-deleted rows are
            // always excluded whatever the other filters are.
            StringBuilder sbQuery = new StringBuilder("where(deleted=0)");
            string sActParameters = "";

            if (!BaseDetail.IsNullOrEmpty("EmailAddress"))
            {
                // Single quotes are doubled so the value stays inside the N'...' literal; the
                // fragment is matched anywhere in the address.
                sbQuery.Append("and(EmailAddress like N'%" + BaseDetail["EmailAddress"].ToString().Replace("'", "''") + "%')");
                // Filters are also carried as query parameters so the grid's refresh URL repeats
                // the same search.
                sActParameters = "&EmailAddress=" + BaseDetail["EmailAddress"].ToString();
            }
            if (!BaseDetail.IsNullOrEmpty("EmailTitle"))
            {
                // Besides doubling quotes, this escapes LIKE wildcards so they match literally.
                // "[" must be replaced before "%" and "_", otherwise the brackets added for them
                // would be escaped again; "50%_off" becomes "50[%][_]off".
                sbQuery.Append("and(EmailTitle like N'%" + BaseDetail["EmailTitle"].ToString().Replace("'", "''").Replace("[", "[[]").Replace("%", "[%]").Replace("_", "[_]") + "%')");
                sActParameters += "&EmailTitle=" + BaseDetail["EmailTitle"].ToString();
            }

            // A missing OrderBy means newest log entries first.
            string sOrderByChars = BaseDetail["OrderBy"] == null ? "EmailLogId desc" : BaseDetail["OrderBy"].ToString();
            // Accepts only a comma-separated list of word-character column names, each optionally
            // followed by asc or desc, in any letter case; "SendDate desc, EmailTitle" passes,
            // while "SendDate desc)" fails and falls back to the default.
            if (!Regex.IsMatch(sOrderByChars, @"^\s*\w+(\s+(asc|desc))?(\s*,\s*\w+(\s+(asc|desc))?)*\s*$", RegexOptions.IgnoreCase))
            {
                sOrderByChars = "EmailLogId desc";
            }
            // The page index and the global maximum row count decide which slice of rows the
            // loader returns.
            using (SqlPaging spPage = new SqlPaging(Code.GetPageIndex(BaseDetail.GetList()), Application.MaxRowCount))
            {
                using (AdvData adTemp = EmailLogHandler.LoadsByQuery(User, RunOption, sbQuery, sOrderByChars, spPage))
                {
                    if (!adTemp.Empty())
                    {
                        using (AdvObjectItems aiItems = new AdvObjectItems())
                        {
                            AdvObjectItem aiItem = aiItems.Add("Row", ComponentType.Text);
                            {
                                aiItem.Title = new AdvObjectPart(User.Title(Titles.Sequence));
                                // Row number template evaluated per row when the grid is compiled.
                                aiItem.Value = new ActionResult("[inc(_Index)]");
                                aiItem.ItemWidth = 35;
                            }
                            aiItem = aiItems.Add("EmailSender", ComponentType.Text);
                            {
                                aiItem.Title = new AdvObjectPart(User.Title(Titles.SendBy));
                                aiItem.ItemWidth = 150;
                            }
                            aiItem = aiItems.Add("EmailAddress", ComponentType.Text);
                            {
                                aiItem.Title = new AdvObjectPart(User.Title(Titles.SendTo));
                                aiItem.ItemWidth = 150;
                            }
                            aiItem = aiItems.Add("EmailTitle", ComponentType.Text);
                            {
                                aiItem.Title = new AdvObjectPart(User.Title(Titles.Title));
                                aiItem.ItemWidth = 220;
                            }
                            aiItem = aiItems.Add("SendDate", ComponentType.DateTime);
                            {
                                aiItem.Title = new AdvObjectPart(User.Title(Titles.SendDate));
                                aiItem.ItemWidth = 100;
                                aiItem.FieldType = FieldType.DateTime;
                            }
                            aiItem = aiItems.Add("ReceiveDate", ComponentType.DateTime);
                            {
                                aiItem.Title = new AdvObjectPart(User.Title(Titles.Receive));
                                aiItem.ItemWidth = 100;
                                aiItem.FieldType = FieldType.DateTime;
                            }
                            aiItem = aiItems.Add("Sended", ComponentType.CheckBox);
                            {
                                aiItem.Title = new AdvObjectPart(User.Title(Titles.Response));
                                aiItem.ItemWidth = 35;
                            }
                            aiItem = aiItems.Add("EmailVisited", ComponentType.CheckBox);
                            {
                                aiItem.Title = new AdvObjectPart(User.Title(Titles.Visit));
                                aiItem.ItemWidth = 35;
                            }
                            aiItem = aiItems.Add("View", ComponentType.Button, HtmlButtonType.Button);
                            {
                                aiItem.ItemWidth = 35;
                                // "[EmailLogId]" is a placeholder filled from each row, so every
                                // View button opens its own record.
                                aiItem.Action = User.CreateUrl(RunOption, BaseUrl, "/view/?EmailLogId=[EmailLogId]");
                                aiItem.Title = new AdvObjectPart(User.Title(Titles.View));
                                aiItem.Image = User.CreateIcon(RunOption, "/object/View.png");
                                aiItem.AddAttribute(ItemAttribute.ImageType, Ultra_Type.MiniIcon.ToString());
                                aiItem.AddAttribute(ItemAttribute.BackOpacity, 0.6);
                                aiItem.AddAttribute(ItemAttribute.FontOpacity, 0.6);
                            }
                            aiItem = aiItems.Add("Delete", ComponentType.Button, HtmlButtonType.Button);
                            {
                                aiItem.ItemWidth = 35;
                                // Same per-row placeholder; this opens the delete confirmation for
                                // that row.
                                aiItem.Action = User.CreateUrl(RunOption, BaseUrl, "/delete/?EmailLogId=[EmailLogId]");
                                aiItem.Title = new AdvObjectPart(User.Title(Titles.Delete));
                                aiItem.Image = User.CreateIcon(RunOption, "/object/Delete.png");
                                aiItem.AddAttribute(ItemAttribute.ImageType, Ultra_Type.MiniIcon.ToString());
                                aiItem.AddAttribute(ItemAttribute.BackOpacity, 0.6);
                                aiItem.AddAttribute(ItemAttribute.FontOpacity, 0.6);
                            }

                            using (AdvObjectItem aoGrid = new AdvObjectItem("Grid", ComponentType.Grid))
                            {
                                aoGrid.AddAttribute(ItemAttribute.FitSize, true);
                                // The refresh URL is the base route plus the carried filter
                                // parameters, so refreshing the grid keeps the current search.
                                aoGrid.AddEvent(ItemEvent.Mouseenter, BaseUrl + sActParameters);
                                aoGrid.AddAttribute(ItemAttribute.MaxRow, Application.MaxRowCount);

                                int iPageIndex = Code.GetPageIndex(BaseDetail.GetList());
                                if (iPageIndex > 1)
                                {
                                    // Set only past the first page, to the number of rows on
                                    // earlier pages; with 20 rows per page, page 3 gives 20 × 2 =
                                    // 40.
                                    aoGrid.AddAttribute(ItemAttribute.ShowIgnoreRow, Application.MaxRowCount * (iPageIndex - 1));
                                }

                                aoGrid.ItemName = "Send";
                                aoGrid.Items = aiItems;
                                aoGrid.Data = adTemp;

                                return ElementCompiler.Compile(User, RunOption, aoGrid, RunOption.DrawOption, BaseDetail.GetList());
                            }
                        }
                    }
                    // Reached only when the query returned no rows.
                    return UltraPage.ShowNote(User, RunOption, ResultType.AccessError, User.Title(Titles.Address), User.Message(Messages.NoRecordFound));
                }
            }
        }

        #region Action
        /// <summary>
        /// Shows the compose form for one message, prefilled from any values already in the
        /// request, so a redisplayed form keeps what the user typed.
        /// </summary>
        private static ActionResult InsertEmail(AdvUser User, RunOption RunOption, Parameters BaseDetail)
        {
            // Needs Create access; otherwise an access page is shown that points back to this
            // compose route.
            if (!RunOption.CheckAccess(User, AccessRole.Create))
            {
                return UltraPage.ShowAccess(User, RunOption, PlatformObject.Email, Titles.Create, Messages.CreateAccess, BaseUrl, BaseUrl + "/insert/", BaseDetail);
            }
            using (AdvObjectItem aoPage = new AdvObjectItem("Page", ComponentType.Panel))
            {
                aoPage.Items = new AdvObjectItems();
                {
                    #region Insert Form
                    AdvObjectItem aoForm = aoPage.Items.Add("Form", ComponentType.Form);
                    {
                        aoForm.Items = new AdvObjectItems();
                        aoForm.Action = User.CreateUrl(RunOption, BaseUrl);
                        aoForm.Class.Append(PlatformClass.Register);
                        {
                            #region Form Items
                            AdvObjectItem aoItem = aoForm.Items.Add("EmailAddress", ComponentType.TextBox);
                            {
                                aoItem.Title = new AdvObjectPart(User.Title(Titles.EmailAddress));
                                if (BaseDetail["EmailAddress"] != null)
                                {
                                    aoItem.Value = new ActionResult(BaseDetail["EmailAddress"].ToString());
                                }
                            }
                            aoItem = aoForm.Items.Add("EmailTitle", ComponentType.TextBox);
                            {
                                aoItem.Title = new AdvObjectPart(User.Title(Titles.Title));
                                if (BaseDetail["EmailTitle"] != null)
                                {
                                    aoItem.Value = new ActionResult(BaseDetail["EmailTitle"].ToString());
                                }
                            }
                            aoItem = aoForm.Items.Add("EmailSend", ComponentType.TextBox);
                            {
                                aoItem.Title = new AdvObjectPart(User.Title(Titles.SendEmail));
                                if (BaseDetail["EmailSend"] != null)
                                {
                                    aoItem.Value = new ActionResult(BaseDetail["EmailSend"].ToString());
                                }
                            }
                            aoItem = aoForm.Items.Add("EmailText", ComponentType.HTMLBox);
                            {
                                aoItem.Title = new AdvObjectPart(User.Title(Titles.Message));
                                if (BaseDetail["EmailText"] != null)
                                {
                                    aoItem.Value = new ActionResult(BaseDetail["EmailText"].ToString());
                                }
                            }
                            aoItem = aoForm.Items.Add("Save", ComponentType.Button, HtmlButtonType.Submit);
                            {
                                // Submits to the save route, which Draw sends to SaveEmail; the
                                // reply is written into the divMessage panel below instead of
                                // replacing the page.
                                aoItem.Action = new ActionResult("/save/");
                                aoItem.Title = new AdvObjectPart(User.Title(Titles.Save));
                                aoItem.Class.Append(PlatformClass.Create);
                                aoItem.Class.Append(PlatformClass.Save);
                                aoItem.AddAttribute(ItemAttribute.ImageType, Ultra_Type.Silent);
                                aoItem.AddAttribute(ItemAttribute.Target, "divMessage");
                            }
                            // Output panel that receives the save result.
                            AdvObjectItem aoDivision = aoForm.Items.Add("divMessage", ComponentType.Panel);
                            {
                                aoDivision.AddAttribute(ItemAttribute.HtmlDivType, HtmlDivisionType.Output.ToString());
                            }
                            #endregion
                        }
                    }
                    #endregion
                    #region PageLinks
                    using (AdvObjectItem aoPageLinks = new AdvObjectItem("PageLinks", ComponentType.PageLinks))
                    {
                        aoPageLinks.Items = new AdvObjectItems();
                        AdvObjectItem aiLink = aoPageLinks.Items.Add("object", ComponentType.Button, HtmlButtonType.Button);
                        {
                            aiLink.Action = User.CreateUrl(RunOption, BaseUrl);
                            aiLink.Title = new AdvObjectPart(User.Title(Titles.Back));
                            aiLink.Image = User.CreateIcon(RunOption, "/object/back.png");
                        }

                        return UltraPage.ShowPage(User, RunOption, BaseUrl + "/insert/",
                            User.Title(Titles.Compose), ElementCompiler.Compile(User, RunOption, aoPage, RunOption.DrawOption, null, BaseDetail.GetList()), 
                            "Email", "", "", aoPageLinks, BaseDetail);
                    }
                    #endregion
                }
            }
        }
        /// <summary>
        /// Sends one message from the compose form's values, wrapping the body in the email theme
        /// first, and returns the send result note or a settings error.
        /// </summary>
        private static ActionResult SaveEmail(AdvUser User, RunOption RunOption, Parameters BaseDetail)
        {
            if (!RunOption.CheckAccess(User, AccessRole.Create))
            {
                return UltraPage.ShowAccess(User, RunOption, PlatformObject.Email, Titles.Create, Messages.CreateAccess, BaseUrl, BaseUrl + "/insert/", BaseDetail);
            }

            // Replaces the raw body in BaseDetail itself, so SendEmail receives the themed HTML
            // through the same parameter list.
            if (BaseDetail["EmailText"] != null)
            {
                BaseDetail["EmailText"].Value = UltraPage.ShowEmailThemes(User, RunOption, BaseDetail, new ActionResult(BaseDetail["EmailText"].ToString()), true).ToString();
            }
            using (AdvEmail adEmail = new AdvEmail())
            {
                // When the check fails nothing is sent and the user gets the SettingError message.
                if (adEmail.Check())
                {
                    SqlResult srResult = adEmail.SendEmail(User, RunOption, BaseDetail.GetList());
                    // Reports the note from the send result whether or not the send succeeded.
                    return new ActionResult(srResult.Note);
                }
                return new ActionResult(User.Message(Messages.SettingError));
            }
        }

        /// <summary>
        /// Two-step bulk entry: without Confirm and FileName it shows an upload form; with them it
        /// reads the named file and records one log entry per line, all with the same title and
        /// body.
        /// </summary>
        private static ActionResult EnterTotalEmail(AdvUser User, RunOption RunOption, Parameters BaseDetail)
        {
            if (!RunOption.CheckAccess(User, AccessRole.Create))
            {
                return UltraPage.ShowAccess(User, RunOption, PlatformObject.Email, Titles.Create, Messages.CreateAccess, BaseUrl, BaseUrl + "/insert/", BaseDetail);
            }
            // The form's action adds Confirm=True, so the submitted request skips this block and
            // goes on to the processing below.
            if (BaseDetail["Confirm"] == null && BaseDetail.IsNullOrEmpty("FileName"))
            {
                using (AdvObjectItem aoForm = new AdvObjectItem("Form", ComponentType.Form))
                {
                    aoForm.Items = new AdvObjectItems();
                    aoForm.Action = User.CreateUrl(RunOption, BaseUrl, "/enterTotal/?Confirm=True");

                    aoForm.Class.Append(PlatformClass.Register);

                    AdvObjectItem aiItem = aoForm.Items.Add("FileName", ComponentType.File);
                    {
                        aiItem.Title = new AdvObjectPart(User.Title(Titles.FileName));
                    }
                    aiItem = aoForm.Items.Add("DisplayName", ComponentType.TextBox);
                    {
                        aiItem.Title = new AdvObjectPart(User.Title(Titles.FieldAlias));
                    }
                    aiItem = aoForm.Items.Add("EmailTitle", ComponentType.TextBox);
                    {
                        aiItem.Title = new AdvObjectPart(User.Title(Titles.Title));
                    }
                    aiItem = aoForm.Items.Add("EmailSend", ComponentType.DateTime);
                    {
                        aiItem.Title = new AdvObjectPart(User.Title(Titles.SendDate));
                    }

                    aiItem = aoForm.Items.Add("EmailText", ComponentType.HTMLBox);
                    {
                        aiItem.Title = new AdvObjectPart(User.Title(Titles.Message));
                    }
                    aiItem = aoForm.Items.Add("FileName", ComponentType.Button, HtmlButtonType.Submit);
                    {
                        aiItem.Title = new AdvObjectPart(User.Title(Titles.SendEmail));
                    }
                    AdvObjectItem aiDivision = aoForm.Items.Add("divSendEmail", ComponentType.Panel);

                    using (AdvObjectItem aoPageLinks = new AdvObjectItem("PageLinks", ComponentType.PageLinks))
                    {
                        return UltraPage.ShowPage(User, RunOption, BaseUrl + "/total/",
                            User.Title(Titles.Compose), ElementCompiler.Compile(User, RunOption, aoForm, RunOption.DrawOption, BaseDetail.GetList()), "Email", "", "", aoPageLinks, BaseDetail);
                    }
                }
            }

            String sSendFile = BaseDetail["FileName"].ToString();
            String sEmailTitle = BaseDetail["EmailTitle"].ToString();
            String sEmailText = BaseDetail["EmailText"].ToString();

            String[] saFiles;
            ActionMessage amResult;
            // Accepts names with or without a leading slash or backslash; "list.txt" becomes
            // "/list.txt", which is then opened under "/Files".
            if (!sSendFile.StartsWith("/") && !sSendFile.StartsWith("\\"))
            {
                sSendFile = "/" + sSendFile;
            }
            String sContent = Application.Files.OpenFile(User, RunOption, "/Files" + sSendFile, ActionCache.None, out amResult)?.ToString();
            // A failure that carries its own note is reported with that note.
            if (amResult?.ResultType != ResultType.Success && !string.IsNullOrEmpty(amResult?.Note))
            {
                return new ActionResult(amResult.Note);
            }
            // A failure with no note, or a successful read of an empty file, reports
            // ErrorEmptyData instead.
            if (amResult?.ResultType != ResultType.Success || string.IsNullOrEmpty(sContent))
            {
                return new ActionResult(User.Message(Messages.ErrorEmptyData));
            }
            // Splits on line feeds only; Trim below removes the carriage return left by CRLF
            // files, so "a\r\nb" records "a" and "b".
            saFiles = sContent.Split('\n');
            for (int ii = 0; ii < saFiles.Length; ii++)
            {
                EmailLogHandler.Save(User, RunOption,
                    saFiles[ii].Trim(), // EmailAddress
                    sEmailTitle, // EmailTitle
                    sEmailText // EmailText
                    );
            }
            // The success message is followed by the number of lines the file was split into.
            return new ActionResult(User.Message(Messages.Success) + saFiles.Length.ToString());
        }
        /// <summary>
        /// Shows the address, title and body of one log record picked by EmailLogId; any field the
        /// record lacks is left without a value.
        /// </summary>
        private static ActionResult ViewEmail(AdvUser User, RunOption RunOption, Parameters BaseDetail)
        {
            string sEmailLogId = BaseDetail["EmailLogId"].ToString();
            using (JsonList jiDetail = EmailLogHandler.Load(User, RunOption, sEmailLogId).ToDetailByRead())
            {
                using (AdvObjectItem aoPage = new AdvObjectItem("Page", ComponentType.Panel))
                {
                    aoPage.Items = new AdvObjectItems();
                    {
                        AdvObjectItem aoItem = aoPage.Items.Add("EmailAddress", ComponentType.Text);
                        {
                            aoItem.Title = new AdvObjectPart(User.Title(Titles.Text));
                            if (jiDetail["EmailAddress"] != null)
                            {
                                aoItem.Value = new ActionResult(jiDetail["EmailAddress"].ToString());
                            }
                        }
                        aoItem = aoPage.Items.Add("EmailTitle", ComponentType.Text);
                        {
                            aoItem.Title = new AdvObjectPart(User.Title(Titles.Text));
                            if (jiDetail["EmailTitle"] != null)
                            {
                                aoItem.Value = new ActionResult(jiDetail["EmailTitle"].ToString());
                            }
                        }
                        aoItem = aoPage.Items.Add("EmailText", ComponentType.Text);
                        {
                            aoItem.Title = new AdvObjectPart(User.Title(Titles.Text));
                            if (jiDetail["EmailText"] != null)
                            {
                                aoItem.Value = new ActionResult(jiDetail["EmailText"].ToString());
                            }
                        }
                    }
                    return ElementCompiler.Compile(User, RunOption, aoPage, RunOption.DrawOption, null, BaseDetail.GetList());
                }
            }
        }
        /// <summary>
        /// Two-step delete: without Confirm it shows the record and a Delete button; with
        /// Confirm=True it deletes the record by EmailLogId and reloads the main section.
        /// </summary>
        private static ActionResult DeleteEmail(AdvUser User, RunOption RunOption, Parameters BaseDetail)
        {
            // Deleting needs Write access rather than a separate delete role.
            if (!RunOption.CheckAccess(User, AccessRole.Write))
            {
                return UltraPage.ShowAccess(User, RunOption, PlatformObject.Email, Titles.Create, Messages.DeleteAccess, BaseUrl, BaseUrl + "/delete/", BaseDetail);
            }

            if (BaseDetail["Confirm"] != null)
            {
                // Any Confirm value other than exactly "True" cancels instead of deleting.
                if (BaseDetail["Confirm"].ToString() == "True")
                {
                    SqlResult srResult = EmailLogHandler.Delete(User, RunOption, BaseDetail["EmailLogId"].ToString());

                    // The success message carries script that reloads the list in the main section
                    // and closes the dialog the confirmation was shown in.
                    return new ActionResult(User.Message(Messages.Success) + JavaScript.ShowPage(BaseUrl, JavaScript.SectionMain) + JavaScript.CloseDialog("-1"));
                }
                return new ActionResult(User.Message(Messages.DeleteCancel));
            }

            string sEmailLogId = BaseDetail["EmailLogId"].ToString();
            using (JsonList jiDetail = EmailLogHandler.Load(User, RunOption, sEmailLogId).ToDetailByRead())
            {
                using (AdvObjectItem aoPage = new AdvObjectItem("Page", ComponentType.Panel))
                {
                    aoPage.Items = new AdvObjectItems();
                    {
                        AdvObjectItem aoItem = aoPage.Items.Add("EmailAddress", ComponentType.Text);
                        {
                            aoItem.Title = new AdvObjectPart(User.Title(Titles.Text));
                            if (jiDetail["EmailAddress"] != null)
                            {
                                aoItem.Value = new ActionResult(jiDetail["EmailAddress"].ToString());
                            }
                        }
                        aoItem = aoPage.Items.Add("EmailTitle", ComponentType.Text);
                        {
                            aoItem.Title = new AdvObjectPart(User.Title(Titles.Text));
                            if (jiDetail["EmailTitle"] != null)
                            {
                                aoItem.Value = new ActionResult(jiDetail["EmailTitle"].ToString());
                            }
                        }
                        aoItem = aoPage.Items.Add("EmailText", ComponentType.Text);
                        {
                            aoItem.Title = new AdvObjectPart(User.Title(Titles.Text));
                            if (jiDetail["EmailText"] != null)
                            {
                                aoItem.Value = new ActionResult(jiDetail["EmailText"].ToString());
                            }
                        }

                        aoItem = aoPage.Items.Add("Delete", ComponentType.Button, HtmlButtonType.Button);
                        {
                            aoItem.Title = new AdvObjectPart(User.Title(Titles.Delete));
                            aoItem.Class.Append(PlatformClass.Create);
                            aoItem.Class.Append(PlatformClass.Delete);
                            // The button's URL carries Confirm=True, so pressing it re-enters this
                            // method and takes the delete branch; the reply lands in the
                            // divDeleteEmail panel.
                            aoItem.Action = User.CreateUrl(RunOption, BaseUrl, "/delete/?Confirm=True&EmailLogId=[EmailLogId]");
                            aoItem.AddAttribute(ItemAttribute.ImageType, Ultra_Type.Silent);
                            aoItem.AddAttribute(ItemAttribute.Target, "divDeleteEmail");
                        }
                        AdvObjectItem aoDivision = aoPage.Items.Add("divDeleteEmail", ComponentType.Panel);
                    }
                    return ElementCompiler.Compile(User, RunOption, aoPage, RunOption.DrawOption, null, BaseDetail.GetList());
                }
            }
        }

        /// <summary>
        /// Renders the "Email" setting group registered by InitialEmailSetting, inside a page with
        /// a Back link to the module root.
        /// </summary>
        private static ActionResult SettingEmail(AdvUser User, RunOption RunOption, Parameters BaseDetail)
        {
            ActionResult aaAction = Application.SettingPages.ShowPage(User, RunOption, BaseDetail, "Email");

            using (AdvObjectItem aoPageLinks = new AdvObjectItem("PageLinks", ComponentType.PageLinks))
            {
                aoPageLinks.Items = new AdvObjectItems();
                {
                    AdvObjectItem aiLink = aoPageLinks.Items.Add("object", ComponentType.Button, HtmlButtonType.Button);
                    {
                        aiLink.Action = User.CreateUrl(RunOption, BaseUrl);
                        aiLink.Title = new AdvObjectPart(User.Title(Titles.Back));
                        aiLink.Image = User.CreateIcon(RunOption, "/object/back.png");
                    }

                    return UltraPage.ShowPage(User, RunOption, BaseUrl + "/setting/", User.Title(Titles.Mode), aaAction,
                        "Email", "", "", aoPageLinks, BaseDetail);
                }
            }
        }

        /// <summary>
        /// Clears old log entries by period. Without Confirm it shows the log count and links for
        /// week, month and all; with Confirm=True it clears by the chosen ClearType.
        /// </summary>
        private static ActionResult ClearEmail(AdvUser User, RunOption RunOption, Parameters BaseDetail)
        {
            if (!RunOption.CheckAccess(User, AccessRole.Write))
            {
                return UltraPage.ShowAccess(User, RunOption, PlatformObject.Email, Titles.Create, Messages.DeleteAccess, BaseUrl, BaseUrl + "/delete/", BaseDetail);
            }

            if (BaseDetail["Confirm"] != null)
            {
                if (BaseDetail["Confirm"].ToString() == "True")
                {
                    // Month is used when ClearType is absent, and ToEnum falls back to Month for a
                    // value that names no member.
                    ClearType clear_t = ClearType.Month;
                    if (!BaseDetail.IsNullOrEmpty("ClearType"))
                    {
                        clear_t = Code.ToEnum<ClearType>(BaseDetail["ClearType"].ToString(), ClearType.Month);
                    }
                    SqlResult srResult = EmailLogHandler.Clear(User, RunOption, clear_t);
                    // When Clear does not succeed, control falls through and the user sees
                    // DeleteCancel.
                    if (srResult.ResultType == ResultType.Success)
                    {
                        return new ActionResult(User.Message(Messages.Success));
                    }
                }
                return new ActionResult(User.Message(Messages.DeleteCancel));
            }
            using (AdvObjectItem aoPage = new AdvObjectItem("Page", ComponentType.Panel))
            {
                aoPage.Items = new AdvObjectItems();
                {
                    AdvObjectItem aiItem = aoPage.Items.Add("LogCount", ComponentType.Text);
                    {
                        aiItem.Title = new AdvObjectPart(User.Title(Titles.Text));
                        aiItem.Value = new ActionResult(EmailLogHandler.Count(User, RunOption));
                    }
                    aiItem = aoPage.Items.Add("Week", ComponentType.Text);
                    {
                        aiItem.Title = new AdvObjectPart(User.Title(Titles.DeleteDayOfWeek));
                        // Each link already carries Confirm=True, so one click clears straight
                        // away with no further prompt.
                        aiItem.Action = User.CreateUrl(RunOption, BaseUrl, "/clear/?ClearType=Week&Confirm=True");
                    }
                    aiItem = aoPage.Items.Add("Month", ComponentType.Text);
                    {
                        aiItem.Title = new AdvObjectPart(User.Title(Titles.DeleteDayOfMonth));
                        aiItem.Action = User.CreateUrl(RunOption, BaseUrl, "/clear/?ClearType=Month&Confirm=True");
                    }
                    aiItem = aoPage.Items.Add("All", ComponentType.Text);
                    {
                        aiItem.Title = new AdvObjectPart(User.Title(Titles.All));
                        aiItem.Action = User.CreateUrl(RunOption, BaseUrl, "/clear/?ClearType=All&Confirm=True");
                    }
                }
                return ElementCompiler.Compile(User, RunOption, aoPage, RunOption.DrawOption, null, BaseDetail.GetList());
            }
        }
        #endregion

        #region Setting
        /// <summary>
        /// Registers two setting tabs in the "Email" group, which SettingEmail shows: the SMTP
        /// connection fields and the theme switch. Initial calls it once at start-up.
        /// </summary>
        public static void InitialEmailSetting()
        {
            #region Email
            // SMTP connection tab; each field's note is the hint shown next to it.
            ProgramSettingPage psEmail = Application.SettingPages.Add(SettingType.Tab, ActionCategory.System, "Email", "Email",
                "EmailSetting");
            {
                psEmail.Add("AppEmailActive", Titles.Use, ComponentType.CheckBox);
                psEmail.Add("AppEmailSender", Titles.Sender, ComponentType.TextBox).AddNote("support@portal.example");
                psEmail.Add("AppEmailForm", Titles.FromName, ComponentType.TextBox).AddNote("Support");
                psEmail.Add("AppEmailHost", Titles.Host, ComponentType.TextBox).AddNote("smtp.portal.example");
                psEmail.Add("AppEmailUserName", Titles.User, ComponentType.TextBox).AddNote("support@portal.example");
                psEmail.Add("AppEmailUserPass", Titles.Password, ComponentType.TextBox).AddNote("Password");
                psEmail.Add("AppEmailPort", Titles.Port, ComponentType.TextBox).AddNote("25");
                psEmail.Add("AppEmailSsl", Titles.SSLconnection, ComponentType.CheckBox).AddNote("Check SSL(Secure Connection)");
                psEmail.Add("AppEmailCredential", Titles.UseCredential, ComponentType.CheckBox);
            }
            #endregion

            #region Email Themes
            // Second tab in the same "Email" group, holding only the switch for theming outgoing
            // messages.
            ProgramSettingPage psMailThemes = Application.SettingPages.Add(SettingType.Tab, ActionCategory.System, "Email", "EmailThemes",
                "EmailThemes");
            {
                psMailThemes.Add("EmailThemes", Titles.Themes, ComponentType.CheckBox);
            }
            #endregion
        }
        #endregion
    }
}
