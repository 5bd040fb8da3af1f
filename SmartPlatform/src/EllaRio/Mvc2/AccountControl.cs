/*
 * Runs password recovery for platform users, serves the captcha the forms use, and loads and saves
 * user dashboard boards. RecoveryVerify checks the captcha, finds the account by user name, email
 * or mobile, logs the request and hands off to SendEmail or SendSms. The email path mails a link
 * whose SecurityCode value is a shifted date prefix followed by the user's stored security code.
 * The SMS path stores a six-digit code, which ConfirmMobile later exchanges for the same kind of
 * link. ChangePassword reverses the date prefix with EncodeDate, refuses old links and writes the
 * new password hash, while Captcha keeps its expected answers and their time in the session.
 */
using System;

using System.Text;
using System.Data.Common;
using System.Data;
using System.Data.Odbc;
using System.Security.Cryptography;
using Microsoft.AspNetCore.Http;



namespace EllaRio.Mvc2;
#region MainClass

  #region System Acount

  /// <summary>
  /// All members are static and share no fields, so state carried between requests lives only in
  /// the Users table and in the session.
  /// </summary>
  public static class AccountControl {
    /// <summary>
    /// Shifts every character up by 17 code points and is the inverse of EncodeDate. For a date
    /// written as yyyy#MM#dd, each '0' (48) becomes 'A' (65) and each '#' (35) becomes '4' (52), so
    /// a ten-character date gives a ten-character prefix that ChangePassword later strips and
    /// shifts back.
    /// </summary>
    public static ActionResult DecodeDate(string Date) {
      ActionResult Res = new ActionResult(ResultType.Successful);
      for (int i = 0; i < Date.Length; i++) {
        Res.Append((char)((char)Date[i] + 17));
      }
      return Res;
    }

    /// <summary>
    /// Shifts every character down by 17 code points, undoing DecodeDate. ChangePassword applies it
    /// to the first ten characters of a SecurityCode, turning for example 'A' back into '0' and '4'
    /// back into '#'.
    /// </summary>
    public static ActionResult EncodeDate(string Date) {
      ActionResult Res = new ActionResult(ResultType.Successful);
      for (int i = 0; i < Date.Length; i++) {
        Res.Append((char)((char)Date[i] - 17));
      }
      return Res;
    }


    /// <summary>
    /// Starts recovery from whichever field the form filled, tried in the order UserName,
    /// UserEmail, UserMobile, and only the first one present is used. Every path returns message
    /// text. A found account also gets a RequestPassword or RequestRecoveryMobile entry in the user
    /// log before any code is sent.
    /// </summary>
    public static ActionResult RecoveryVerify(AdvUser User, RunOption RunOption, JsonList BaseDetail) {
      ActionMessage CaptchaCheckMessage;
      // The captcha is checked before any lookup, so a failed captcha returns its message and a
      // warning notice without touching the database.
      if (UserHandler.CheckCaptcha(User, RunOption, "Captcha", BaseDetail, out CaptchaCheckMessage) == false) {
        return new ActionResult(CaptchaCheckMessage.ToString()).Append(JavaScript.ShowNotice(LogType.Warning, User.Title(Titles.Warning), CaptchaCheckMessage.ToString(), ""));
      }

      string ResId = "";
      if (BaseDetail.IsNullOrEmpty("UserName") == false) {
        string UserName = BaseDetail["UserName"].ToString();
        // An apostrophe anywhere ends the request here, because the value is quoted into the SQL
        // text below.
        if ((UserName.Contains('\'')) || (string.IsNullOrEmpty(UserName))) {
          return new ActionResult(User.Message(Messages.ErrorBadData));
        }
        using (SqlOption Option = new SqlOption(SqlSource.Platform)) {
          // The lookup runs only when the user has a business. Otherwise ResId stays empty and the
          // request falls through to the not-found log below.
          if (User.Business(RunOption) is not null) {
            // A value with '@' may be either a user name or an email, so both columns are matched,
            // and the lowest UserId wins when several rows fit.
            if (UserName.Contains('@')) {
              SqlResult ScalarUserA = Application.Query.ExecSQLScaler(User, RunOption, Option, "Select top 1 UserId From UsersInfo where ((UserName=" + Code.Quote(UserName, "'") + ")or(UserEmail=" + Code.Quote(UserName, "'") + "))and(Deleted=0) order by userid", "UserId");
              if (ScalarUserA.ResultType == ResultType.Successful) {
                ResId = ScalarUserA.Result.ToString();
              }
            } else {
              // A value that passes the mobile check is matched against the name or the mobile
              // column. Anything else is matched as a user name only, taking the earliest saved
              // row.
              if (ValidationCompiler.IsValidMobile(User, RunOption, UserName)) {
                SqlResult ScalarUserB = Application.Query.ExecSQLScaler(User, RunOption, Option, "Select top 1 UserId From UsersInfo where ((UserName=" + Code.Quote(UserName, "'") + ")or(UserMobile=" + Code.Quote(UserName, "'") + "))and(Deleted=0) order by userid", "UserId");
                if (ScalarUserB.ResultType == ResultType.Successful) {
                  ResId = ScalarUserB.Result.ToString();
                }
              } else {
                SqlResult ScalarUserC = Application.Query.ExecSQLScaler(User, RunOption, Option, "Select top 1 UserId From UsersInfo where (UserName=" + Code.Quote(UserName, "'") + ")and(Deleted=0) order by SaveDate", "UserId");
                if (ScalarUserC.ResultType == ResultType.Successful) {
                  ResId = ScalarUserC.Result.ToString();
                }
              }
            }
          }
        }

        // ResId must parse as an integer before int.Parse sees it, so a non-numeric scalar is
        // treated as not found.
        if ((!string.IsNullOrEmpty(ResId)) && (int.TryParse(ResId, out _))) {
          UserInfo Determine = UserHandler.Get(User, RunOption, int.Parse(ResId));
          using (JsonList Items = new JsonArray()) {
            Items.Add("UserId", ResId);
            Items.Add("LogTypeId", (((int)UserLogType.RequestPassword)).ToString());
            UserLogHandler.SaveUserLog(User, RunOption, Items);
          }
          // Email is preferred, so an account with both an email and a mobile always receives the
          // email link. An account with neither gets ErrorFindUser even though the request was
          // already logged.
          if (!string.IsNullOrEmpty(Determine.UserEmail)) {
            return SendEmail(User, RunOption, Determine.UserEmail, ResId, BaseDetail);
          }
          if (!string.IsNullOrEmpty(Determine.UserMobile)) {
            return SendSms(User, RunOption, Determine.UserMobile, ResId, BaseDetail);
          }
          return new ActionResult(User.Message(Messages.ErrorFindUser));
        }
        // An unknown name is logged as a warning together with the entered value, and the caller
        // gets the same ErrorFindUser text as on the other failures.
        Application.Savelog(User, RunOption, LogType.Warning, ResultType.Failed, Titles.ForgotPassword, Messages.ErrorFindUser, Application.Title(Titles.Email) + ":" + UserName);
        return new ActionResult(User.Message(Messages.ErrorFindUser));
      } else {
        if (BaseDetail.IsNullOrEmpty("UserEmail") == false) {
          string UserEmail = BaseDetail["UserEmail"].ToString();
          if (UserEmail.Contains("'")) {
            return new ActionResult(User.Message(Messages.ErrorBadData));
          }

          using (SqlOption Option = new SqlOption(SqlSource.Platform)) {
            SqlResult ScalarUser = Application.Query.ExecSQLScaler(User, RunOption, Option, "Select UserId From UsersInfo where (UserEmail=" + Code.Quote(UserEmail, "'") + ")and(Deleted=0)", "UserId");
            if (ScalarUser.ResultType == ResultType.Successful) {
              ResId = ScalarUser.Result.ToString();
            }
            // Both conditions are evaluated, but UserEmail is already known to be non-empty here,
            // so ResId alone decides whether the link is sent.
            if ((!string.IsNullOrEmpty(ResId)) & (!string.IsNullOrEmpty(UserEmail))) {
              using (JsonList Items = new JsonArray()) {
                Items.Add("UserId", ResId);
                Items.Add("LogTypeId", (((int)UserLogType.RequestPassword)).ToString());
                UserLogHandler.SaveUserLog(User, RunOption, Items);
              }
              return SendEmail(User, RunOption, UserEmail, ResId, BaseDetail);
            }
          }
          Application.Savelog(User, RunOption, LogType.Warning, ResultType.Failed, Application.Title(Titles.ForgotPassword), Application.Message(Messages.ErrorFindUser), Application.Title(Titles.Email) + ":" + UserEmail);
          return new ActionResult(User.Message(Messages.ErrorFindUser));
        } else {
          // Only the presence of UserMobile is tested, so an empty string still goes to
          // GetByPhone.
          if (BaseDetail["UserMobile"] is not null) {
            string UserMobile = BaseDetail["UserMobile"].ToString();
            if (UserMobile.Contains("'")) {
              return new ActionResult(User.Message(Messages.ErrorBadData));
            }
            using (new SqlOption(SqlSource.Platform)) {
              UserInfo SelectUser = UserHandler.GetByPhone(User, RunOption, UserMobile);
              if (SelectUser is not null) {
                ResId = SelectUser.UserId.ToString();
              }
              if (!string.IsNullOrEmpty(ResId)) {
                using (JsonList Items = new JsonArray()) {
                  Items.Add("UserId", ResId);
                  Items.Add("LogTypeId", (((int)UserLogType.RequestRecoveryMobile)).ToString());
                  UserLogHandler.SaveUserLog(User, RunOption, Items);
                }
                return SendSms(User, RunOption, UserMobile, ResId, BaseDetail);
              }
              Application.Savelog(User, RunOption, LogType.Warning, ResultType.Failed, Application.Title(Titles.ForgotPassword), Application.Message(Messages.ErrorFindUser), Application.Title(Titles.Mobile) + ":" + UserMobile);
              return new ActionResult(User.Message(Messages.ErrorFindUser));
            }
          } else {
            // Reached when none of the three fields is present. The log records ErrorBadData as
            // the detail, while the caller sees ErrorFindUser.
            Application.Savelog(User, RunOption, LogType.Warning, ResultType.Failed, Application.Title(Titles.ForgotPassword), Application.Message(Messages.ErrorFindUser), User.Message(Messages.ErrorBadData));
            return new ActionResult(User.Message(Messages.ErrorFindUser));
          }
        }
      }
    }

    /// <summary>
    /// Builds and mails the recovery link for UserId. It returns PleaseSettingFirst both when
    /// Email.Check fails and when the user row is missing, SendedEmail on success, and ErrorInSave
    /// with the mailer's note when sending fails.
    /// </summary>
    private static ActionResult SendEmail(AdvUser User, RunOption RunOption, string UserEmail, string UserId, JsonList BaseDetail) {
      AdvEmail Email = new AdvEmail();
      if (Email.Check()) {
        using (SqlOption Option = new SqlOption(SqlSource.Platform)) {
          using (AdvData Users = Application.Query.ExecSQL(User, RunOption, Option, "Select SecurityCode,UserName From Users where (UserId=" + UserId + ")and(Deleted=0)")) {
            if (Users.Read()) {
              string SecurityCode = Users["SecurityCode"].ToString();
              string UserName = Users["UserName"].ToString();
              AdvEncode AdvEncodeMod = new AdvEncode();
              // The current Hijri date, written as yyyy#MM#dd and shifted by DecodeDate, becomes
              // the ten-character prefix that lets ChangePassword tell when the link was issued.
              ActionResult Base64Date = DecodeDate(AdvDate.ToString(User, RunOption, CalendarType.Hijry, DateTime.Now, "yyyy#MM#dd"));

              Email.SaveEmail = true;

              Random Me = new Random();

              ActionResult Mail = new ActionResult(ResultType.Successful);
              // A configured EmailRecovery object replaces the built-in English body. Either body
              // may hold the [NewPassLink], [UserName] and [EmailCode] placeholders, which are
              // filled in below.
              if (Application.CheckObject(User, RunOption, PlatformObject.EmailRecovery)) {
                Mail = Application.OpenObject(User, RunOption, PlatformObject.EmailRecovery, true, BaseDetail);
              } else {
                using (AdvObjectItem Box = new AdvObjectItem("Page", ComponentType.Division, HtmlDivisionType.NoContainer)) {
                  Box.Items = new AdvObjectItems();

                  Box.Items.Add("Title", ComponentType.Label).Value = new ActionResult("Hello");
                  Box.Items.Add("follow", ComponentType.Label).Value = new ActionResult("Click the following link to set a new password.");
                  Box.Items.Add("follow", ComponentType.Label).Value = new ActionResult("User Name: [UserName]");
                  AdvObjectItem SubEle03 = Box.Items.Add("Link", ComponentType.Label);
                  // The label's action and its text both hold the placeholder, so the later
                  // Replace can reach it wherever it appears in the compiled body.
                  SubEle03.Action = User.CreateUrl(RunOption, "[NewPassLink]");
                  SubEle03.Value = new ActionResult("[NewPassLink]");
                  Box.Items.Add("Note", ComponentType.Label).Value = new ActionResult("If clicking the link doesn't work you can copy the link into your browser window or type it there directly.");
                  Box.Items.Add("Regards", ComponentType.Label).Value = new ActionResult("Regards");
                  Mail.Append(ElementCompiler.Compile(User, RunOption, Box, RunOption.DrawOption, new JsonArray()));
                }
              }
              string NewPassLink = "http://" + RunOption.Page.Context.Request.Host.Value.ToLower().Replace("www.", string.Empty) + UltraUrl.Combine(Application.DefaultUserUrl, "/recovery/password/?SecurityCode=" + Base64Date + SecurityCode);
              Mail.Replace("[NewPassLink]", NewPassLink);
              Mail.Replace("[UserName]", UserName);

              // A fresh code is always set on the email, but it enters the body only when the
              // template contains [EmailCode].
              Email.EmailCode = Code.GetGuid(16, "");
              if (Mail.Contains("[EmailCode]")) {
                Mail.Replace("[EmailCode]", Email.EmailCode);
              }

              Mail = UltraPage.ShowEmailThemes(User, RunOption, new Parameters(BaseDetail), Mail, true);

              Email.EmailAddress = UserEmail;
              Email.Subject = User.Title(Titles.Recovery);
              Email.Body = Mail.ToString();

              if (Email.SendMail(User, RunOption)) {
                return new ActionResult(User.Message(Messages.SendedEmail));
              }
              return new ActionResult(User.Message(Messages.ErrorInSave) + ":" + Email.ErrorNote);
            } else {
              return new ActionResult(User.Message(Messages.PleaseSettingFirst));
            }
          }
        }
      }
      return new ActionResult(User.Message(Messages.PleaseSettingFirst));
    }

    /// <summary>
    /// Sends a one-time code by SMS, then stores it so ConfirmMobile can match it. If sending
    /// fails, the code is never stored. If storing fails after a successful send, the user holds a
    /// code that will not match, and the reply is ErrorInConfirm.
    /// </summary>
    private static ActionResult SendSms(AdvUser User, RunOption RunOption, string UserMobile, string UserId, JsonList BaseDetail) {
      string ConfirmCode;
      ActionResult Mail;
      // GetInt32 excludes its upper bound, so the code is a six-digit number from 100000 to
      // 999998, drawn from the cryptographic generator.
      ConfirmCode = RandomNumberGenerator.GetInt32(100000, 999999).ToString();
      // A configured MessageRecovery object receives ConfirmCode as a parameter and builds the
      // text. Otherwise the text is the ConfirmCode title followed by the code.
      if (Application.CheckObject(User, RunOption, PlatformObject.MessageRecovery)) {
        using (JsonList Items = new JsonArray()) {
          Items.Add("ConfirmCode", ConfirmCode);
          Mail = Application.OpenObject(User, RunOption, PlatformObject.MessageRecovery, true, Items);
        }
      } else {
        Mail = new ActionResult(User.Title(Titles.ConfirmCode) + ":" + ConfirmCode);
      }
      using (JsonList Items = new JsonArray()) {
        Items.Add("SmsPhone", UserMobile);
        Items.Add("SmsText", Mail.ToString());
        AdvSms Sms = new AdvSms();
        SqlResult Result = Sms.SendSms(User, RunOption, Items);
        if (Result.ResultType != ResultType.Successful) {
          return new ActionResult(User.Message(Code.Message(Result.ResultType)) + JavaScript.ShowNotice(LogType.Failed, User.Title(Titles.Error), User.Message(Code.Message(Result.ResultType)), "")?.ToString());
        }
      }
      using (SqlOption Option = new SqlOption(SqlSource.Platform)) {
        // The update needs the user's row to exist and not be deleted, the same filter that
        // ConfirmMobile applies when it reads the code back.
        SqlResult Result = Application.Query.RunSQL(User, RunOption, Option, "update top(1) users set UserMobileCode=" + Code.Quote(ConfirmCode, "'") + " where (UserId=" + UserId + ")and(Deleted=0)");
        string Url = UltraUrl.Combine(Application.DefaultUserUrl, "/recovery/check/?Mobile=" + UserMobile);
        // On success the reply holds a Confirm link plus a redirect, both pointing at the same
        // check address.
        if (Result.ResultType == ResultType.Successful) {
          using (HtmlTagA SubEle03 = new HtmlTagA("", Url)) {
            SubEle03.Class.Append("sp-link");
            SubEle03.InnerHtml.Append(User.Title(Titles.Confirm));
              return new ActionResult(SubEle03.Draw(User, RunOption, RunOption.DrawOption, null, BaseDetail)).Append(UltraPage.ShowRedirect(User, RunOption, Titles.Redirect, Messages.PleaseWait, Url, new Parameters(BaseDetail)));
          }
        }
        return new ActionResult(User.Message(Messages.ErrorInConfirm) + JavaScript.ShowNotice(LogType.Warning, User.Title(Titles.Warning), User.Message(Messages.ErrorInConfirm), "")?.ToString());
      }
    }

    /// <summary>
    /// Turns a mobile number and the code from SendSms into the password link. The number picks the
    /// user, and the code must equal that user's stored UserMobileCode. A match yields a page
    /// redirect with the same date-prefixed SecurityCode that SendEmail mails, so ChangePassword
    /// serves both routes.
    /// </summary>
    public static ActionResult ConfirmMobile(AdvUser User, RunOption RunOption, JsonList BaseDetail) {
      ActionMessage CaptchaCheckMessage;
      if (UserHandler.CheckCaptcha(User, RunOption, "captcha", BaseDetail, out CaptchaCheckMessage) == false) {
        return new ActionResult(CaptchaCheckMessage.ToString()).Append(JavaScript.ShowNotice(LogType.Warning, User.Title(Titles.Warning), CaptchaCheckMessage.ToString(), ""));
      }

      if (BaseDetail["Mobile"] is not null) {
        string UserMobile = BaseDetail["Mobile"].ToString();
        string ConfirmCode = BaseDetail["ConfirmCode"].ToString();
        // Both values are quoted into SQL, so either one containing an apostrophe ends the request
        // with ErrorBadData.
        if ((UserMobile.Contains("'")) || (ConfirmCode.Contains("'"))) {
          return new ActionResult(User.Message(Messages.ErrorBadData));
        }
        using (SqlOption Option = new SqlOption(SqlSource.Platform)) {
          UserInfo SelectUser = UserHandler.GetByPhone(User, RunOption, UserMobile);
          if (SelectUser is not null) {
            SqlResult Result = Application.Query.ExecSQLScaler(User, RunOption, Option, "Select SecurityCode From UsersInfo where (UserId=" + SelectUser.UserId.ToString() + ")and(UserMobileCode=" + Code.Quote(ConfirmCode, "'") + ")and(Deleted=0)", "SecurityCode");
            // A successful result with an empty SecurityCode is reported as ErrorConfirmCode,
            // while a non-successful result is reported as ErrorDatabase. Both are logged as a bad
            // confirm code.
            if (Result.ResultType == ResultType.Successful) {
              string SecurityCode = Result.Result.ToString();
              if (!string.IsNullOrEmpty(SecurityCode)) {
                return JavaScript.ShowPage(UltraUrl.Combine(Application.DefaultUserUrl, "/recovery/password/?SecurityCode=" + DecodeDate(AdvDate.ToString(User, RunOption, CalendarType.Hijry, DateTime.Now, "yyyy#MM#dd")).Append(SecurityCode)?.ToString()), "");
              }
              Application.Savelog(User, RunOption, LogType.Warning, ResultType.Failed, Application.Title(Titles.ForgotPassword), "Bad Confirm Code", "Bad Confirm Code:" + ConfirmCode);
              return new ActionResult(User.Message(Messages.ErrorConfirmCode));
            }
            Application.Savelog(User, RunOption, LogType.Warning, ResultType.Failed, Application.Title(Titles.ForgotPassword), "Bad Confirm Code", "Bad Confirm Code:" + ConfirmCode);
            return new ActionResult(User.Message(Messages.ErrorDatabase));
          } else {
            Application.Savelog(User, RunOption, LogType.Warning, ResultType.Failed, Application.Title(Titles.ForgotPassword), Application.Message(Messages.ErrorFindUser), User.Message(Messages.ErrorBadData));
            return new ActionResult(User.Message(Messages.ErrorFindUser));
          }
        }
      } else {
        return new ActionResult(User.Message(Messages.ErrorFindUser));
      }
    }

    /// <summary>
    /// Sets a new password from a SecurityCode link. The first ten characters carry the issue date
    /// and the rest is the stored security code. The link is refused if the prefix is not a
    /// parseable Hijri date or is more than a day old, and the password field's value is written
    /// only for a live user who holds that code.
    /// </summary>
    public static ActionResult ChangePassword(AdvUser User, RunOption RunOption, Parameters BaseDetail) {

      string SecurityCode = BaseDetail["SecurityCode"].ToString();
      // Requires at least ten characters, because a shorter SecurityCode makes Substring throw
      // before any check. EncodeDate reverses the shift, and removing '#' turns yyyy#MM#dd into
      // the eight digits yyyyMMdd.
      string TimeLine = EncodeDate(SecurityCode.Substring(0, 10)).ToString().Replace("#", "");
      int Result;
      if (int.TryParse(TimeLine, out Result)) {
        // The eight digits are split 4, 2 and 2 into yyyy/MM/dd for AdvDate.TryParse.
        TimeLine = TimeLine.Substring(0, 4) + "/" + TimeLine.Substring(4, 2) + "/" + TimeLine.Substring(6, 2);
        if (AdvDate.TryParse(CalendarType.Hijry, TimeLine, out DateTime Dated)) {
          // A link stops working once more than one whole day has passed since the parsed date
          // value.
          if ((DateTime.Now - Dated).TotalDays > 1) {
            return new ActionResult(User.Message(Messages.ForgotPasswordExpire));
          }
        } else {
          return new ActionResult(User.Message(Messages.ForgotPasswordBadLink));
        }
      } else {
        return new ActionResult(User.Message(Messages.ForgotPasswordBadLink));
      }

      // Everything after the ten-character prefix is the stored security code that SendEmail and
      // ConfirmMobile appended.
      SecurityCode = SecurityCode.Substring(10);
      if (SecurityCode.Contains('\'')) {
        return new ActionResult(User.Message(Messages.ForgotPasswordBadLink));
      }
      using (SqlOption Option = new SqlOption(SqlSource.Platform)) {
        SqlResult Res = Application.Query.ExecSQLScaler(User, RunOption, Option, "Select UserId From Users Where (SecurityCode=" + Code.Quote(SecurityCode, "'") + ")and(Deleted=0)", "UserId");
        // Res.ToString() is used as the UserId, so an empty result counts as not found.
        if (Res.ResultType == ResultType.Successful && !string.IsNullOrEmpty(Res.ToString())) {
          AdvHashing Hashing = new AdvHashing(HashingType.MD5);
          // The hash text is placed after 0x, so the statement reads it as a binary literal, and
          // Encrypt's output must therefore be hex digits. The password comes from the lower-case
          // password key, and top(1) limits the change to one row.
          SqlResult ResUpdate = Application.Query.RunSQL(User, RunOption, Option, "Update top(1) Users Set UserPass=0x" + Hashing.Encrypt(BaseDetail["password"].ToString()) + " where (UserId=" + Res.ToString() + ")");
          // A ResultId above zero counts as success. Only then is a ChangePassword entry logged
          // and the browser sent to the admin URL on the current host.
          if (ResUpdate.ResultId > 0) {
            using (JsonList Items = new JsonArray()) {
              Items.Add("UserId", Res.ToString());
              Items.Add("LogTypeId", (((int)UserLogType.ChangePassword)).ToString());
              UserLogHandler.SaveUserLog(User, RunOption, Items);
            }
            return UltraPage.ShowRedirect(User, RunOption, Titles.Redirect, Messages.ChangedPassword, User.CurrentHost(RunOption) + "/" + Application.DefaultAdminUrl, BaseDetail);
          }
          return new ActionResult(User.Message(Messages.ErrorInSave));
        }
        return new ActionResult(User.Message(Messages.ErrorFindUser));
      }
    }

    /// <summary>
    /// Produces or checks a captcha and keeps its answer in the session. The business option picks
    /// the default style, but a URL action of math or puzzle overrides it, and any unknown pattern
    /// falls to the text captcha.
    /// </summary>
    public static ActionResult Captcha(AdvUser User, RunOption RunOption, JsonList BaseDetail) {
      string CaptchaPattern = "";
      if (User.Business(RunOption) is not null) {
        CaptchaPattern = User.Business(RunOption).Option.CaptchaPattern;
      }

      switch (Code.GetActionType(User, RunOption, BaseDetail, UltraUrl.Combine(Application.DefaultUserUrl, "/captcha/"))) {
        case "math":
        case "mathcaptcha":
          CaptchaPattern = "MathCaptcha";
          break;
        case "puzzle":
        case "puzzlecaptcha":
          CaptchaPattern = "puzzlecaptcha";
          break;
      }

      // In every branch, the page is switched to the general type with themes off before anything
      // is drawn or returned.
      RunOption.SetType(ActType.General);
      RunOption.Page.ShowThemes = false;
      switch (CaptchaPattern.ToLower()) {
        case "mathcaptcha":
          // The math captcha stores its numeric answer in CaptchaRes and its shown text in
          // Captcha, and stamps both with CaptchaDate.
          string CaptchaText = AdvMathCaptcha.Generate(User, BaseDetail, out int ResultValue);
          RunOption.Page.Context.Session.SetString("CaptchaRes", ResultValue.ToString());
          RunOption.Page.Context.Session.SetString("Captcha", CaptchaText.ToString());
          RunOption.Page.Context.Session.SetString("CaptchaDate", System.DateTime.Now.ToString());
          AdvMathCaptcha.Draw(User, RunOption, BaseDetail, CaptchaText);
          break;
        case "puzzlecaptcha":
          string MyType = "";
          if (BaseDetail["type"] is not null) {
            MyType = BaseDetail["type"].ToString();
          }
          string Reset = "";
          if (BaseDetail["reset"] is not null) {
            Reset = BaseDetail["reset"].ToString();
          }
          int X, Y;
          // A new puzzle position is drawn on reset or when the session holds none. Next excludes
          // its upper bound, so X is 80 to 199 and Y is 10 to 89. Otherwise the stored position is
          // reused, which keeps the image and the answer in step across requests.
          if (Code.CheckBoolean(Reset) || RunOption.Page.Context.Session.GetString("CaptchaX") is null) {
            X = new System.Random().Next(80, 200);
            Y = new System.Random().Next(10, 90);
            RunOption.Page.Context.Session.SetString("CaptchaX", X.ToString());
            RunOption.Page.Context.Session.SetString("CaptchaY", Y.ToString());
          } else {
            int.TryParse(RunOption.Page.Context.Session.GetString("CaptchaX"), out X);
            int.TryParse(RunOption.Page.Context.Session.GetString("CaptchaY"), out Y);
          }
          // Type 3 returns only the Y offset, and type 4 checks the slider's left value. Any other
          // type draws the images at X and Y.
          if (MyType == "3") {
            return new ActionResult(Y.ToString());
          } else if (MyType == "4") {
            string Left = BaseDetail["left"].ToString();
            // Three units either way are allowed, so for example X 120 accepts left values 117 to
            // 123. CaptchaX is read from the session again here, so a missing key or a non-numeric
            // left value makes int.Parse throw.
            if ((int.Parse(RunOption.Page.Context.Session.GetString("CaptchaX")) >= int.Parse(Left) - 3) && (int.Parse(RunOption.Page.Context.Session.GetString("CaptchaX")) <= int.Parse(Left) + 3)) {
              // The outcome is stored as the text true or false in the Captcha key, replacing any
              // earlier answer, and CaptchaDate is refreshed.
              RunOption.Page.Context.Session.SetString("Captcha", "true");
              RunOption.Page.Context.Session.SetString("CaptchaDate", System.DateTime.Now.ToString());
              return new ActionResult("true");
            } else {
              RunOption.Page.Context.Session.SetString("Captcha", "false");
              RunOption.Page.Context.Session.SetString("CaptchaDate", System.DateTime.Now.ToString());
              return new ActionResult("false");
            }
          } else {
            AdvPuzzleCaptcha.Draw(User, RunOption, BaseDetail, X, Y, MyType);
          }
          break;
        default:
          // The text captcha stores its generated text in Captcha before drawing it.
          string captchaText = AdvCaptcha.Generate(User, BaseDetail);
          RunOption.Page.Context.Session.SetString("Captcha", captchaText);
          RunOption.Page.Context.Session.SetString("CaptchaDate", System.DateTime.Now.ToString());
          AdvCaptcha.Draw(User, RunOption, BaseDetail, captchaText);
          break;
      }
      return new ActionResult(ResultType.Successful);
    }

  }
  #endregion

#endregion MainClass

#region UserBoards
/// <summary>
/// Reads and writes the UserBoards rows that hold a user's dashboards in the platform database.
/// Loading always filters out deleted rows.
/// </summary>
public static class UserDashboardHandler {
  public static AdvData Loads(AdvUser User, RunOption RunOption, int BoardId) {
    using (SqlOption Option = new SqlOption(SqlSource.Platform)) {
      return Application.Query.ExecSQL(User, RunOption, Option, "Select top 1 * from UserBoards where (Deleted=0)and(BoardId=" + BoardId.ToString() + ")");
    }
  }

  /// <summary>
  /// A UserId that does not parse becomes 0, so the query then asks for user 0 rather than failing.
  /// </summary>
  public static AdvData Loads(AdvUser User, RunOption RunOption, int ProgramId, string UserId) {
    int.TryParse(UserId, out int UserNumber);
    using (SqlOption Option = new SqlOption(SqlSource.Platform)) {
      return Application.Query.ExecSQL(User, RunOption, Option, "select * from UserBoards where (Deleted=0)and(UserId=" + UserNumber.ToString() + ")and(ProgramId=" + ProgramId.ToString() + ")");
    }
  }
  /// <summary>
  /// Updates by UserBoardId when it is above zero and inserts otherwise. Both paths write every
  /// listed column and reset Deleted to false, and a board with no code gets a new GUID first.
  /// </summary>
  public static SqlResult Save(AdvUser User, RunOption RunOption, UserDashboard Base) {
    using (JsonList Items = new JsonArray()) {
      if (string.IsNullOrEmpty(Base.BoardCode)) { Base.BoardCode = Code.GetGuid(0, ""); }

      Items.Add("ProgramId", Base.ProgramId, FieldType.AutoInteger);
      Items.Add("UserId", Base.UserId, FieldType.AutoInteger);
      Items.Add("BoardCode", Base.BoardCode, FieldType.AutoString);
      Items.Add("BoardTitle", Base.BoardTitle, FieldType.AutoString);
      Items.Add("BoardType", ((int)(Base.BoardType)), FieldType.AutoInteger);
      Items.Add("BoardThemes", Base.BoardThemes, FieldType.AutoString);
      Items.Add("BoardShowPage", Base.BoardShowPage, FieldType.AutoBoolean);
      Items.Add("Deleted", "false", FieldType.AutoBoolean);
      using (SqlOption Option = new SqlOption(SqlSource.Platform)) {
        if (Base.UserBoardId > 0) {
          Items.Add("UserBoardId", Base.UserBoardId.ToString(), FieldType.Where);
          return Application.Query.ProUpdate(User, RunOption, Option, "UserBoards", Items, "UserBoardId");
        }
        return Application.Query.ProInsert(User, RunOption, Option, "UserBoards", Items, "UserBoardId");
      }
    }
  }

}
/// <summary>
/// Handles the items on a board in UserBoardItems and the removal of a whole board.
/// </summary>
internal static class UserDashboardItemHandler {

  /// <summary>
  /// Marks all of the board's items deleted before removing the board row through ProDelete. The
  /// returned result is the board removal's result, and the item update's result is not checked.
  /// </summary>
  public static SqlResult Delete(AdvUser User, RunOption RunOption, UserDashboard Board) {
    using (SqlOption Option = new SqlOption(SqlSource.Platform)) {
      using (JsonList Items = new JsonArray()) {
        Items.Add("UserBoardId", Board.UserBoardId);
        Application.Query.RunSQL(User, RunOption, Option, "update UserBoardItems set Deleted=1 where UserBoardId=" + Board.UserBoardId.ToString());
        return Application.Query.ProDelete(User, RunOption, Option, "UserBoards", Items, "UserBoardId");
      }
    }
  }

  /// <summary>
  /// Items come back sorted by ItemOrder, and a non-numeric board id becomes 0.
  /// </summary>
  public static AdvData Loads(AdvUser User, RunOption RunOption, string UserBoardId) {
    int.TryParse(UserBoardId, out int BoardNumber);
    using (SqlOption Option = new SqlOption(SqlSource.Platform)) {
      return Application.Query.ExecSQL(User, RunOption, Option, "Select * from UserBoardItems where (Deleted=0)and(UserBoardId=" + BoardNumber.ToString() + ") Order by ItemOrder");
    }
  }
}

#endregion UserBoards
