/*
 * Registers the send-data action together with the SMS, message and email pages, and dispatches
 * queued SMS and email log entries on request. SendData reads rows from the SMS and email log
 * handlers. It packs each row into a JSON array and hands it to a new sender object. The
 * ActionType parameter picks which of the two queues is processed. A private helper renders SMS
 * log rows as a graph with one point per row.
 */
namespace SmartPortal.Manage
{
    public static class ManageSend
    {
        /// <summary>
        /// Registers SendData under its URL, then the SMS, message and email pages.
        /// </summary>
        public static void Initial()
        {
            // The action is view-only, needs a logged-in user, uses no theme and answers at
            // /platform/SendData/. The returned item then gets its title, help and category.
            ActionItem itm = Application.Add("platform.SendData", "SendData", SendData, new ActionType[] { ActionType.View }, SecurityType.Login, ThemesType.None, "/platform/SendData/", "");
            itm.ActTitle = new AdvObjectPart("language.SendData");
            itm.SetHelp(HelpType.Text, "", BoardingType.None, "");
            itm.ActionCategory = ActionCategory.System;
            // The sub-pages register after this action, in the order SMS, message, email.
            SendSms.Initial();
            SendMessage.Initial();
            ManageEmail.Initial();
        }
        /// <summary>
        /// Builds the HTML of a graph component from the SMS log. When the log has no rows, the
        /// result string holds no graph.
        /// </summary>
        private static string SummerySmsSend(in AdvUser User, in RunOption RunOption, in Parameters BaseDetail)
        {
            ActionResult Result = new(ResultType.Successful);


            using (AdvData Data = SmsLogHandler.Loads(User, RunOption))
            {
                if (!Data.Empty())
                {
                    using (AdvObjectItem Item = new("Months", ComponentType.Graph))
                    {
                        using (JsonList Items = new JsonArray())
                        {
                            // X positions step by ten per row: the first row is plotted at 10, the
                            // second at 20 and so on. Each point's value is the row's SmsCount.
                            int i = 1;
                            while (Data.Read())
                            {
                                JsonItem Col = Items.Append((i * 10).ToString(), Data["SmsCount"].ToString());
                                // Each point is labelled with SmsDate, formatted for the user's
                                // time zone and calendar.
                                Col.AddAttribute("_Title", AdvDate.ToString(User.Zone, User.CalendarType(RunOption), Convert.ToDateTime(Data["SmsDate"].ToString()), false));
                                i += 1;
                            }

                            Item.Data = JsonCompiler.ToData(User, RunOption, Items, Items.Count);
                            Result.Append(ElementCompiler.Compile(User, RunOption, Item, RunOption.DrawOption, BaseDetail.GetList()));
                        }
                    }
                    Data.First();
                }
            }
            return Result.ToString();
        }

        /// <summary>
        /// ActionType selects the queues. "sms" or "email", in any case, processes just that one;
        /// no parameter processes both; any other value processes neither, and the result is still
        /// Successful.
        /// </summary>
        public static ActionResult SendData(AdvUser User, RunOption RunOption, Parameters BaseDetail)
        {
            bool All = false;
            bool Email = false;
            bool Sms = false;
            if (BaseDetail["ActionType"] != null)
            {
                if (string.Equals(BaseDetail["ActionType"].ToString(), "sms", StringComparison.OrdinalIgnoreCase))
                    Sms = true;
                else if (string.Equals(BaseDetail["ActionType"].ToString(), "email", StringComparison.OrdinalIgnoreCase))
                    Email = true;
            }
            else
                All = true;

            if (Sms || All)
            {
                using (AdvData Data = SmsLogHandler.Loads(User, RunOption, 10))
                {
                    while (Data.Read())
                    {
                        // Each row gets a fresh parameter array and sender object, so no values
                        // carry over between messages.
                        using (JsonList SmsParam = new JsonArray())
                        {
                            SmsParam.Add("SmsLogId", Data["SmsLogId"].ToString());
                            SmsParam.Add("SmsPhone", Data["SmsPhone"].ToString());
                            SmsParam.Add("SmsText", Data["SmsText"].ToString());
                            AdvSms Sms_ = new();
                            Sms_.SendSms(User, RunOption, SmsParam);
                        }
                    }
                }
            }

            if (Email || All)
            {
                using (AdvData Data = EmailLogHandler.Loads(User, RunOption, 10))
                {
                    while (Data.Read())
                    {
                        using (JsonList EmailParam = new JsonArray())
                        {
                            EmailParam.Add("EmailLogId", Data["EmailLogId"].ToString());
                            EmailParam.Add("EmailSender", Data["EmailSender"].ToString());
                            EmailParam.Add("EmailAddress", Data["EmailAddress"].ToString());
                            EmailParam.Add("EmailTitle", Data["EmailTitle"].ToString());
                            string EmailText = Data["EmailText"].ToString();
                            EmailParam.Add("EmailFile", Data["EmailFile"].ToString());
                            // The body passes through ShortCodes twice: first with no parameters,
                            // then with EmailParam. By the second pass EmailParam holds the log
                            // id, sender, address, title and file, but not yet the text itself.
                            EmailText = ShortCodes.Compile(User, RunOption, EmailText, null, null);
                            EmailParam.Add("EmailText", ShortCodes.Compile(User, RunOption, EmailText, null, EmailParam));

                            AdvEmail Email_ = new();
                            Email_.SendEmail(User, RunOption, EmailParam);
                        }
                    }
                }
            }

            // Success is returned without looking at what the individual send calls did.
            return new ActionResult(ResultType.Successful);
        }
    }
}
