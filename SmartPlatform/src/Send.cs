/*
 * Sends queued SMS and email rows from the SendSmses and SendEmails tables, and registers that
 * sending as an application action. SendData picks the channels from BaseDetail. For each channel
 * it reads up to ten rows that are due and unsent, copies each row's columns into a DetailList,
 * and passes that list to AdvSms or AdvEmail. SummerySmsSend separately builds a chart of daily
 * SMS counts. Initial registers SendData and then runs the Initial methods of SendSms, SendMessage
 * and SendEmail.
 */
using System;

public static class Send
{
    /// <summary>
    /// Returns the compiled markup of a chart with one point per day that has SMS rows; if the
    /// query finds no rows, nothing is appended to Result.
    /// </summary>
    static string SummerySmsSend(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        ActionResult Result = new ActionResult(ResultType.Success);
        using (SqlOption Option = new SqlOption())
        {
            // Casting to date drops the time of day, so the rows cover today and the previous 29
            // days, one group per day, oldest first.
            using (AdvData AData = User.Business(RunOption).Query().ExecSQL(User, RunOption, Option, "Select cast(SendDate as date) as SmsDate,Count(*) as SmsCount from SendSmses where cast(SendDate as date)>cast(dateadd(day,-30,getdate()) as date) Group by cast(SendDate as date) order by SmsDate"))
            {
                if (!AData.Empty())
                {
                    using (AdvObjectItem Chart = new AdvObjectItem("Months", ComponentType.Chart))
                    {
                        using (DetailList Serie = new DetailList())
                        {
                            int count = 1;
                            while (AData.Read())
                            {
                                // Point keys step by ten: the first day gets "10", the second
                                // "20", and so on. The label is the day formatted in the user's
                                // zone and calendar.
                                Serie.Append((count * 10).ToString(), AData["SmsCount"].ToString(), AdvDate.ToString(User.Zone, User.CalendarType(RunOption), System.Convert.ToDateTime(AData["SmsDate"].ToString())));
                                count++;
                            }
                            Chart.Data = JsonCompiler.ToData(User, RunOption, Serie, Serie.Count);
                            Result.Append(ElementCompiler.Compile(User, RunOption, Chart, RunOption.DrawOption, BaseDetail));
                        }
                    }
                    AData.First();
                }
            }
        }
        return Result.ToString();
    }
    //1398.03.18
    public static ActionResult SendData(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        bool Sms = false;
        bool Email = false;
        // A missing ActionType sends on both channels. Any value other than sms or email, for
        // example "fax", leaves both flags false, so nothing is sent.
        if (BaseDetail["ActionType"] != null)
        {
            if (string.Equals(BaseDetail["ActionType"].ToString(), "sms", StringComparison.OrdinalIgnoreCase))
                Sms = true;
            else if (BaseDetail["ActionType"].ToString().ToLower() == "email")
                Email = true;
        }
        else
        {
            Sms = true;
            Email = true;
        }
        if (Sms == true)
        {
            using (SqlOption Option = new SqlOption())
            {
                // At most ten due rows are handled per call, and with no ORDER BY the query does
                // not fix which ten.
                using (AdvData Send = User.Business(RunOption).Query().ExecSQL(User, RunOption, Option, "Select top 10 * from SendSmses where (SendDate < getdate())and(Sended is null)"))
                {
                    while (Send.Read())
                    {
                        using (DetailList Sender = new DetailList())
                        {
                            Sender.Add("SendSmsId", Send["SendSmsId"].ToString());
                            Sender.Add("SmsPhone", Send["SmsPhone"].ToString());
                            Sender.Add("SmsText", Send["SmsText"].ToString());
                            AdvSms AdvSms = new AdvSms();
                            AdvSms.SendSms(User, RunOption, Sender);
                        }
                    }
                }
            }
        }
        if (Email == true)
        {
            using (SqlOption Option = new SqlOption())
            {
                using (AdvData Send = User.Business(RunOption).Query().ExecSQL(User, RunOption, Option, "Select top 10 * from SendEmails where (SendDate < getdate())and(Sended is null)"))
                {
                    while (Send.Read())
                    {
                        using (DetailList Sender = new DetailList())
                        {
                            Sender.Add("SendEmailId", Send["SendEmailId"].ToString());
                            Sender.Add("EmailSender", Send["EmailSender"].ToString());
                            Sender.Add("EmailAddress", Send["EmailAddress"].ToString());
                            Sender.Add("EmailTitle", Send["EmailTitle"].ToString());
                            // The text is held back because it is compiled before being added to
                            // Sender.
                            string tmpEmailText = Send["EmailText"].ToString();
                            Sender.Add("EmailFile", Send["EmailFile"].ToString());

                            //---------این قسمت جهت حذف برچسبها دربرنامه های قدیمی کد نویسی شده برای کوتاه کردن کدها استفاده شده است--------------
                            tmpEmailText = ShortCodes.Compile(User, RunOption, tmpEmailText, null, null);
                            // The second pass receives Sender, which at this point holds the id,
                            // sender, address, title and file of the row but not the text itself.
                            Sender.Add("EmailText", ShortCodes.Compile(User, RunOption, tmpEmailText, null, Sender));
                            AdvEmail AdvEmail = new AdvEmail();
                            AdvEmail.SendEmail(User, RunOption, Sender);
                        }
                    }
                }
            }
        }
        // The result is Success whatever the channels or sends did.
        return new ActionResult(ResultType.Success);
    }
    //---------1398.10.14
    public static void Initial()
    {
        // Registers SendData under "Platform.SendData" at route "/platform/SendData/" as a
        // systemic, base and internal action with high security and no theme.
        ActionItem F = Application.Add("Platform.SendData", "SendData", SendData, new ActionType[] { ActionType.Systemic, ActionType.Base, ActionType.Internal }, SecurityType.High, ThemesType.NoneThemes, "/platform/SendData/", "");
        F.ActTitle = new AdvObjectPart("language.SendData");
        F.ActionCategory = ActionCategory.Environment;
        //--------
        SendSms.Initial();
        // The other senders are initialised only after SendData has been registered.
        SendMessage.Initial();
        SendEmail.Initial();
    }
}
