/*
 * Sends one HTML email over SMTP and records it in logs.EmailLogs. The constructor loads the
 * account, server, sender and port from application settings and draws a fresh EmailCode.
 * SendEmail copies message fields from a JSON detail list, swaps [EmailCode] into the body, turns
 * logging on and calls SendMail. SendMail checks the settings and the address, builds the message
 * with any attachments, sends it, and has Save record the outcome. Save updates an existing log
 * row when EmailLogId is set, and inserts a full row otherwise.
 */
using System;
using System.Net;
using System.Net.Mail;
using System.Net.Mime;

namespace SmartPlatform
{
    public class AdvEmail : Disposable
    {
        private String UserName { get; set; } = "";
        private String Password { get; set; } = "";
        private String EmailHost { get; set; } = "";
        public String EmailSender { get; set; } = "";
        public String EmailFrom { get; set; } = "";
        public Boolean SaveEmail { get; set; }
        /// <summary>
        /// Port 25 stays in place unless the port setting is present and parses as an integer.
        /// </summary>
        private int EmailPort { get; set; } = 25;
        /// <summary>
        /// Assigned to SmtpClient.UseDefaultCredentials in SendMail.
        /// </summary>
        private Boolean EmailCredential { get; set; }
        private Boolean EmailSsl { get; set; }

        /// <summary>
        /// email
        /// </summary>
        public String EmailLogId { get; set; }
        public String EmailAddress { get; set; }
        public String Subject { get; set; }
        public String Body { get; set; }
        public String EmailCode { get; set; }
        public String AttachFile { get; set; }
        public String ErrorNote { get; set; }

        /// <summary>
        /// Each setting overrides its default only when it is not empty. A missing account, host or
        /// sender leaves "", which makes Check fail.
        /// </summary>
        public AdvEmail()
        {
            if (!Application.Settings.IsNullOrEmpty(SettingBase.AppEmailUserName))
                UserName = Application.Settings.Get(SettingBase.AppEmailUserName).ToString();
            if (!Application.Settings.IsNullOrEmpty(SettingBase.AppEmailUserPass))
                Password = Application.Settings.Get(SettingBase.AppEmailUserPass).ToString();
            if (!Application.Settings.IsNullOrEmpty(SettingBase.AppEmailHost))
                EmailHost = Application.Settings.Get(SettingBase.AppEmailHost).ToString();
            if (!Application.Settings.IsNullOrEmpty(SettingBase.AppEmailSender))
                EmailSender = Application.Settings.Get(SettingBase.AppEmailSender).ToString();
            if (!Application.Settings.IsNullOrEmpty(SettingBase.AppEmailForm))
                EmailFrom = Application.Settings.Get(SettingBase.AppEmailForm).ToString();
            if (!Application.Settings.IsNullOrEmpty(SettingBase.AppEmailSsl))
                EmailSsl = Code.CheckBoolean(Application.Settings.Get(SettingBase.AppEmailSsl).ToString());
            if (!Application.Settings.IsNullOrEmpty(SettingBase.AppEmailCredential))
                EmailCredential = Code.CheckBoolean(Application.Settings.Get(SettingBase.AppEmailCredential).ToString());
            // For example, "587" sets port 587, while "abc" fails TryParse and leaves 25.
            if (!Application.Settings.IsNullOrEmpty(SettingBase.AppEmailPort))
                if (Int32.TryParse(Application.Settings.Get(SettingBase.AppEmailPort).ToString(), out int Port))
                    EmailPort = Port;

            // A new code is drawn for each instance, and SendEmail substitutes it for [EmailCode]
            // in the body.
            EmailCode = Code.GetGuid(16, "");
        }

        /// <summary>
        /// User name, password, host and sender are all required. EmailFrom and the port are
        /// optional.
        /// </summary>
        public Boolean Check()
        {
            return (!string.IsNullOrEmpty(UserName)
                && !string.IsNullOrEmpty(Password)
                && !string.IsNullOrEmpty(EmailHost)
                && !string.IsNullOrEmpty(EmailSender));
        }

        public Boolean SendMail(AdvUser User, RunOption RunOption)
        {
            // When Check fails, false is returned before anything is saved, so no log row is
            // written even if SaveEmail is set.
            if (!Check())
                return false;
            try
            {
                // An address that is null or has no "@" counts as a failed send. It is logged when
                // SaveEmail is set, and the server is never contacted.
                if (EmailAddress == null || EmailAddress.IndexOf("@") == -1)
                {
                    if (SaveEmail)
                        Save(User, RunOption, false);
                    return false;
                }

                MailAddress MailSender;
                // EmailFrom, when set, is used as the sender's display name next to the
                // EmailSender address.
                if (!string.IsNullOrEmpty(EmailFrom))
                {
                    MailSender = new MailAddress(EmailSender, EmailFrom);
                }
                else
                {
                    MailSender = new MailAddress(EmailSender);
                }
                MailAddress MailAddress = new MailAddress(EmailAddress);

                MailMessage Message = new MailMessage(MailSender, MailAddress);

                Message.IsBodyHtml = true;
                Message.Subject = Subject;
                Message.Body = Body;

                ContentType ContentType = new ContentType("text/html");
                // The same body is set both as the HTML Body and as a text/html alternate view.
                AlternateView AltView = AlternateView.CreateAlternateViewFromString(Body, ContentType);
                Message.AlternateViews.Add(AltView);

                // An empty AttachFile or "0" means no attachments. Otherwise it holds paths
                // separated by newlines, so "a.pdf\nb.png" gives two candidates.
                if (!string.IsNullOrEmpty(AttachFile) && AttachFile != "0")
                {
                    String[] Files = AttachFile.Split('\n');
                    for (int i = 0; i < Files.Length; i++)
                    {
                        // A path missing from the program's file store is logged and skipped, and
                        // the mail is still sent without it.
                        if (User.Program(RunOption).Files.Exists(User, RunOption, Files[i]))
                        {
                            var MemStream = User.Program(RunOption).Files.Open(User, RunOption, Files[i], System.IO.FileMode.Open);
                            // Each attachment is named after its stored path and read from the
                            // stream opened through the program's file store.
                            Message.Attachments.Add(new Attachment(MemStream, Files[i]));
                        }
                        else
                            Application.Savelog(User, RunOption, LogType.Normal, ResultType.Unknown, "SendEmail", "Attach Email"
                                , Application.Message(Messages.ErrorFindFile) + Files[i]);
                    }
                }
                SmtpClient smtp = new SmtpClient(EmailHost);
                NetworkCredential ntwd = new NetworkCredential(UserName, Password);
                smtp.Port = EmailPort;
                smtp.EnableSsl = EmailSsl;
                smtp.Host = EmailHost;
                smtp.Credentials = ntwd;
                smtp.UseDefaultCredentials = EmailCredential;
                smtp.DeliveryMethod = SmtpDeliveryMethod.Network;
                // Send runs synchronously. Any failure from it, or from building the message
                // above, jumps to the catch block.
                smtp.Send(Message);
                Message.Dispose();

                // A success row is saved only after Send has returned.
                if (SaveEmail)
                    Save(User, RunOption, true);

                return true;
            }
            catch (Exception ex)
            {
                // The inner exception's message is preferred when one exists. A failure row is
                // saved, and the host, port, SSL and credential flag are written to the error log
                // along with that message.
                String Task = "";
                if (ex.InnerException != null)
                    Task += ex.InnerException.Message;
                else
                    Task += ex.Message;

                if (SaveEmail)
                    Save(User, RunOption, false);
                Application.Savelog(User, RunOption, LogType.Error, ResultType.EmailErorr
                    , Application.Title(Titles.EmailSender), ResultType.EmailErorr.ToString()
                    , "Host:" + EmailHost + "\n Port" + EmailPort.ToString() + "\nSsl:" + EmailSsl.ToString()
                    + "\nCredentiall:" + EmailCredential.ToString() + Task);

                return false;
            }
        }

        /// <summary>
        /// Writes the send outcome to logs.EmailLogs on the platform source. Whether it updates or
        /// inserts depends on EmailLogId.
        /// </summary>
        private SqlResult Save(AdvUser User, RunOption RunOption, Boolean Sended)
        {
            using (JsonList Data = new JsonArray())
            {
                // With an existing EmailLogId, only SendDate and Sended are updated on that row.
                // The subject and body stored earlier stay as they were.
                if (!string.IsNullOrEmpty(this.EmailLogId))
                {
                    Data.Add("EmailLogId", EmailLogId, FieldType.Guid);
                    // The date is formatted in the user's time zone.
                    Data.Add("SendDate", AdvDate.ToString(User.Zone, CalendarType.DateTime, DateTime.Now, true), FieldType.DateTime);
                    Data.Add("Sended", Sended.ToString(), FieldType.Boolean);
                    using (SqlOption Option = new SqlOption(SqlSource.Platform))
                    {
                        Option.LogSave = User.CheckUser();
                        return User.Business(RunOption).Query().ProUpdate(User, RunOption, Option, "logs.EmailLogs", Data, "EmailLogId");
                    }
                }
                else
                {
                    // A new row records the sender, address, subject, body, code, attachment list,
                    // outcome and date, and it is marked as not deleted.
                    Data.Add("EmailSender", EmailSender);
                    Data.Add("EmailAddress", this.EmailAddress);
                    Data.Add("EmailTitle", this.Subject);
                    Data.Add("EmailText", this.Body);
                    Data.Add("EmailCode", this.EmailCode);
                    Data.Add("EmailFile", this.AttachFile);
                    Data.Add("Sended", Sended.ToString(), FieldType.Boolean);
                    Data.Add("SendDate", AdvDate.ToString(User.Zone, CalendarType.DateTime, DateTime.Now, true), FieldType.DateTime);
                    // UserId is added only for a logged-in user, so mail sent without a login has
                    // no UserId in its log row.
                    if (User != null && User.CheckLogin(RunOption))
                        Data.Add("UserId", User.UserId.ToString(), FieldType.Integer);
                    Data.Add("Deleted", "false", FieldType.Boolean);
                    using (SqlOption Option = new SqlOption(SqlSource.Platform))
                    {
                        Option.LogSave = User.CheckUser();
                        return User.Business(RunOption).Query().ProInsert(User, RunOption, Option, "logs.EmailLogs", Data, "EmailLogId");
                    }
                }
            }
        }

        /// <summary>
        /// Entry point for sending from a JSON detail list. Absent keys become "", except
        /// EmailSender and EmailFrom, which keep their values from settings unless the list
        /// supplies them.
        /// </summary>
        public SqlResult SendEmail(AdvUser User, RunOption RunOption, JsonList BaseDetail)
        {
            try
            {
                EmailLogId = BaseDetail["EmailLogId"] == null ? "" : BaseDetail["EmailLogId"].ToString();
                if (BaseDetail["EmailSender"] != null)
                    EmailSender = BaseDetail["EmailSender"].ToString();
                if (BaseDetail["EmailFrom"] != null)
                    EmailFrom = BaseDetail["EmailFrom"].ToString();

                AttachFile = BaseDetail["EmailAttach"] == null ? "" : BaseDetail["EmailAttach"].ToString();
                EmailAddress = BaseDetail["EmailAddress"] == null ? "" : BaseDetail["EmailAddress"].ToString();
                Subject = BaseDetail["EmailTitle"] == null ? "" : BaseDetail["EmailTitle"].ToString();
                Body = BaseDetail["EmailText"] == null ? "" : BaseDetail["EmailText"].ToString();
                // For example, "Your code: [EmailCode]" becomes "Your code: " followed by this
                // instance's EmailCode. The same code is stored in the log row.
                if (Body.Contains("[EmailCode]"))
                {
                    Body = Body.Replace("[EmailCode]", EmailCode);
                }
                // SaveEmail is forced on, so every attempt that passes Check leaves a log row.
                SaveEmail = true;
                // An empty address returns an error without calling SendMail, so no log row is
                // written in that case.
                if (!String.IsNullOrEmpty(EmailAddress))
                {
                    if (SendMail(User, RunOption))
                    {
                        // The -1 in the SqlResult is the same on success and on every error path,
                        // so the outcome has to be read from the result type and message text.
                        return new SqlResult(ResultType.Normal, -1, "OK:send email");
                    }
                    else
                    {
                        return new SqlResult(ResultType.ExceptionError, -1, "ERROR:send email");
                    }
                }
                else
                    return new SqlResult(ResultType.ExceptionError, -1, "ERORR:Can not Found Email Address");
            }
            catch (Exception ex)
            {

                Application.Savelog(User, RunOption, LogType.Error, ResultType.EmailErorr
                    , Application.Title(Titles.EmailSender), "Error Email", ex.Message);
                return new SqlResult(ResultType.ExceptionError, -1, "ERROR:send email");
            }

        }

        /// <summary>
        /// Marks the instance as disposed on the first call and always passes true to the base
        /// Dispose.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (!disposed)
            {
                disposed = true;
            }
            base.Dispose(true);
        }
    }
}
