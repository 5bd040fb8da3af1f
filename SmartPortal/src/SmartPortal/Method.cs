/*
 * Serves the verification step that follows a login, plus two startup routes.
 * AppAccountVerify.Draw checks the session and the loaded user, then sends administrators straight
 * to /admin/. Everyone else is dispatched by the action name, or by the business's configured
 * UserVerifyType, to the App, Auth (OTP) or Sms class, or to a selection page that lists the
 * methods. Each of those classes routes the confirm action to its Confirm and by default builds
 * its Show page from AdvObjectItem trees, unless a configured platform object replaces that page.
 * Confirm checks the posted code, marks the session logged in and secure, and redirects only to a
 * value that passes IsLocalUrl. AppApplication and AppStart register hidden systemic apps;
 * AppStart calls the start service and feeds the first returned row into a splash page.
 */
using System;
using System.Linq;
using System.Web;
using Microsoft.AspNetCore;
using Microsoft.AspNetCore.Server.Kestrel.Core;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Antiforgery;
using Microsoft.Extensions.Configuration;

namespace SmartPortal
{
    /// <summary>
    /// Decides which verification page, if any, the signed-in user gets. Draw needs a user whose
    /// CheckUser passes and whose UserId loads through UserHandler.Get. If either check fails, the
    /// user is shown a redirect back to /login/ under DefaultUserUrl instead of an error page.
    /// </summary>
    public static class AppAccountVerify
    {
        /// <summary>
        /// Route prefix handed to Code.GetActionType to read the action name, and joined with
        /// /authkey/, /smskey/ and /appkey/ to build the selection page's links.
        /// </summary>
        private static string BaseUrl = "/app/user/verify/";

        private static bool IsLocalUrl(string Url)
        {
            if (String.IsNullOrEmpty(Url))
                return false;
            if (Url[0] == '/')
                return Url.Length == 1 || (Url[1] != '/' && Url[1] != '\\');
            if (Url.Length > 1 && Url[0] == '~' && Url[1] == '/')
                return Url.Length == 2 || (Url[2] != '/' && Url[2] != '\\');
            return false;
        }

        /// <summary>
        /// The order of steps matters. The session and user checks run first. Theme selection comes
        /// next, so every later page, including the administrator redirect, renders with the chosen
        /// theme. Then comes the administrator shortcut, and only then the action lookup and
        /// dispatch.
        /// </summary>
        public static ActionResult Draw(AdvUser User, RunOption RunOption, Parameters BaseDetail)
        {
            if (User.CheckUser() == false)
                return UltraPage.ShowRedirect(User, RunOption, Titles.Logout, Messages.LogoutDone, UltraUrl.Combine(Application.DefaultUserUrl, "/login/"), BaseDetail);

            // The record is loaded by the session's UserId and handed to every verification page;
            // the SMS pages, for example, read UserMobile from it.
            UserInfo SelectUser = UserHandler.Get(User, RunOption, (int)User.UserId);
            if (SelectUser == null)
                return UltraPage.ShowRedirect(User, RunOption, Titles.Logout, Messages.LogoutDone, UltraUrl.Combine(Application.DefaultUserUrl, "/login/"), BaseDetail);

            // When a theme named login exists, it is used as a full web-app theme; otherwise the
            // page is embedded. This changes RunOption itself, so the choice carries into whatever
            // result is returned below.
            if (ThemesCompiler.Exist(User, RunOption, "login"))
            {
                RunOption.ThemesType = ThemesType.WebApp;
                RunOption.Themes = "login";
            }
            else
                RunOption.ThemesType = ThemesType.Embed;

            // Administrators skip the second step entirely: they are marked secure and logged in
            // here, then sent to /admin/, or to the redirect parameter if IsLocalUrl accepts it.
            if (User.IsAdministrator)
            {
                User.IsSecure = true;
                User.Status = UserStatus.Login;

                string RedirectUrl = "/admin/";
                if (BaseDetail.IsNullOrEmpty("redirect") == false && IsLocalUrl(BaseDetail["redirect"].ToString()))
                    RedirectUrl = BaseDetail["redirect"].ToString();

                return UltraPage.ShowRedirect(User, RunOption, Titles.Logout, Messages.ThankYou, RedirectUrl, BaseDetail);
            }

            // Code.GetActionType reads the action name from the request list relative to BaseUrl.
            // "selection" is matched ignoring case, so "Selection" also opens the chooser.
            string ActionType = Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl);
            if (String.Equals(ActionType, "selection", StringComparison.OrdinalIgnoreCase))
                return Selection(User, RunOption, BaseDetail, SelectUser);

            // The business's configured verification type is the starting value. A non-empty
            // action name overrides it after conversion with Code.ToEnum, which is given
            // UserVerifyType.APP as its second argument.
            UserVerifyType SelectVeryTpe = User.Business(RunOption).Option.UserVerifyType;
            if (String.IsNullOrEmpty(ActionType) == false)
                SelectVeryTpe = Code.ToEnum(ActionType, UserVerifyType.APP);

            switch (SelectVeryTpe)
            {
                case UserVerifyType.OTP:

                    return AppAccountVerifyAuth.Draw(User, RunOption, BaseDetail, SelectUser);

                case UserVerifyType.SMS:

                    return AppAccountVerifySms.Draw(User, RunOption, BaseDetail, SelectUser);

                // APP shares its branch with default, so any value other than OTP or SMS still
                // gets the app-code page rather than an error.
                case UserVerifyType.APP:
                default:

                    return AppAccountVerifyApp.Draw(User, RunOption, BaseDetail, SelectUser);
            }
        }
        /// <summary>
        /// If a custom AppUserVerifySelection object is configured, that object is opened with the
        /// request list instead. Otherwise five blocks are added in this order: Auth, SMS, App,
        /// hardware/software key and biometric. Each block holds a button label and a note division
        /// styled sp-p-note.
        /// </summary>
        private static ActionResult Selection(AdvUser User, RunOption RunOption, Parameters BaseDetail, UserInfo SelectUser)
        {
            if (Application.CheckObject(User, RunOption, PlatformAppObject.AppUserVerifySelection) == true)
                return Application.OpenObject(User, RunOption, PlatformAppObject.AppUserVerifySelection, true, BaseDetail.GetList());

            using (AdvObjectItem obj = new AdvObjectItem("Page", ComponentType.Division))
            {
                // One GUID from Code.GetGuid is shared by all three active links as their security
                // query value.
                string Security = Code.GetGuid(0);

                obj.Class.Append("sp-p");
                obj.Items = new AdvObjectItems();

                // Right-to-left languages add sp-p-rtl beside sp-p.
                if (User.Language.IsRightToLeft == true)
                    obj.Class.Append("sp-p-rtl");


                AdvObjectItem ItemsA = obj.Items.Add("AuthDiv", ComponentType.Division);
                ItemsA.Items = new AdvObjectItems();

                AdvObjectItem ItemTypeA = ItemsA.Items.Add("AuthKey", ComponentType.Label, HtmlLabelType.Button);
                ItemTypeA.Title = new AdvObjectPart(User.Title(Titles.AuthText));
                ItemTypeA.Value = new ActionResult(User.Title(Titles.AuthText));
                // The /authkey/ segment under BaseUrl matches the route prefix of
                // AppAccountVerifyAuth, whose own BaseUrl ends in /authkey/.
                ItemTypeA.Action = User.CreateUrl(RunOption, UltraUrl.Combine(BaseUrl, "/authkey/" + "?security=" + Security));
                ItemTypeA.AddAttribute(ItemAttribute.DataType, HtmlDataTypeType.Button);

                AdvObjectItem ItemDescA = ItemsA.Items.Add("AuthNote", ComponentType.Division);
                ItemDescA.Value = new ActionResult(User.Message(Messages.AppGoogle));
                ItemDescA.Class.Append("sp-p-note");


                AdvObjectItem ItemsS = obj.Items.Add("SmsDiv", ComponentType.Division);
                ItemsS.Items = new AdvObjectItems();

                AdvObjectItem ItemTypeS = ItemsS.Items.Add("SmsKey", ComponentType.Label, HtmlLabelType.Button);
                ItemTypeS.Title = new AdvObjectPart(User.Title(Titles.SmsText));
                ItemTypeS.Value = new ActionResult(User.Title(Titles.SmsText));
                // Points at the SMS verification route below BaseUrl, carrying the same GUID as
                // the other links.
                ItemTypeS.Action = User.CreateUrl(RunOption, UltraUrl.Combine(BaseUrl, "/smskey/" + "?security=" + Security));
                ItemTypeS.AddAttribute(ItemAttribute.DataType, HtmlDataTypeType.Button);

                AdvObjectItem ItemDescS = ItemsS.Items.Add("SmsNote", ComponentType.Division);
                ItemDescS.Value = new ActionResult(User.Message(Messages.AppSMS));
                ItemDescS.Class.Append("sp-p-note");


                AdvObjectItem ItemsV = obj.Items.Add("AppDiv", ComponentType.Division);
                ItemsV.Items = new AdvObjectItems();

                AdvObjectItem ItemTypeV = ItemsV.Items.Add("AppKey", ComponentType.Label, HtmlLabelType.Button);
                ItemTypeV.Title = new AdvObjectPart(User.Title(Titles.AppText));
                ItemTypeV.Value = new ActionResult(User.Title(Titles.AppText));
                // /appkey/ matches the route prefix that AppAccountVerifyApp uses.
                ItemTypeV.Action = User.CreateUrl(RunOption, UltraUrl.Combine(BaseUrl, "/appkey/" + "?security=" + Security));
                ItemTypeV.AddAttribute(ItemAttribute.DataType, HtmlDataTypeType.Button);

                AdvObjectItem ItemDescV = ItemsV.Items.Add("AppNote", ComponentType.Division);
                ItemDescV.Value = new ActionResult(User.Message(Messages.AppAuth));
                ItemDescV.Class.Append("sp-p-note");


                AdvObjectItem ItemsH = obj.Items.Add("HardDiv", ComponentType.Division);
                ItemsH.Items = new AdvObjectItems();

                AdvObjectItem ItemTypeH = ItemsH.Items.Add("HardKey", ComponentType.Label, HtmlLabelType.Button);
                ItemTypeH.Title = new AdvObjectPart(User.Title(Titles.HardSoftText));
                ItemTypeH.Value = new ActionResult(User.Title(Titles.HardSoftText));
                // The hardware/software key block and the biometric block below are read-only and
                // have no Action, so they show a method without linking to it.
                ItemTypeH.ItemIsReadOnly = true;
                ItemTypeH.AddAttribute(ItemAttribute.DataType, HtmlDataTypeType.Button);

                AdvObjectItem ItemDescH = ItemsH.Items.Add("HardNote", ComponentType.Division);
                ItemDescH.Value = new ActionResult(User.Message(Messages.AppHardSoft));
                ItemDescH.Class.Append("sp-p-note");


                AdvObjectItem ItemsB = obj.Items.Add("BioDiv", ComponentType.Division);
                ItemsB.Items = new AdvObjectItems();

                AdvObjectItem ItemTypeB = ItemsB.Items.Add("BioKey", ComponentType.Label, HtmlLabelType.Button);
                ItemTypeB.Title = new AdvObjectPart(User.Title(Titles.MetricText));
                ItemTypeB.Value = new ActionResult(User.Title(Titles.MetricText));
                ItemTypeB.ItemIsReadOnly = true;
                ItemTypeB.AddAttribute(ItemAttribute.DataType, HtmlDataTypeType.Button);

                AdvObjectItem ItemDescB = ItemsB.Items.Add("BioNote", ComponentType.Division);
                ItemDescB.Value = new ActionResult(User.Message(Messages.AppFingerprint));
                ItemDescB.Class.Append("sp-p-note");


                // The compiled tree is returned directly, without the AppAccount.LoginContainer
                // wrapper that the individual verification pages use.
                return ElementCompiler.Compile(User, RunOption, obj, RunOption.DrawOption, BaseDetail.GetList());
            }
        }
    }
    /// <summary>
    /// Page where the user types a code that UserHandler.CheckCode validates. Draw sends the
    /// confirm action to Confirm and everything else, including an empty action, to Show.
    /// </summary>
    public class AppAccountVerifyApp
    {
        private static string BaseUrl = "/app/user/verify/appkey/";

        public static ActionResult Draw(AdvUser User, RunOption RunOption, Parameters BaseDetail, UserInfo SelectUser)
        {
            string ActionType = Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl);
            // This comparison is exact and case-sensitive, unlike the selection check in
            // AppAccountVerify.Draw.
            if (ActionType == "confirm")
                return Confirm(User, RunOption, BaseDetail, SelectUser);

            return Show(User, RunOption, BaseDetail, SelectUser);
        }
        /// <summary>
        /// Only the presence of UserCode is tested, so an empty string still reaches CheckCode, and
        /// the posted Security value is not read here. On success the session is marked logged in
        /// and secure before AppAccountLogin.Redirect runs. The redirect target stays empty unless
        /// IsLocalUrl accepts the posted value. On failure the result carries only the InvalidCode
        /// or FormIsNotValid message text.
        /// </summary>
        public static ActionResult Confirm(AdvUser User, RunOption RunOption, Parameters BaseDetail, UserInfo SelectUser)
        {
            if (BaseDetail != null && BaseDetail.IsNull("UserCode") == false)
            {
                if (UserHandler.CheckCode(User, RunOption, BaseDetail.GetList(), BaseDetail["UserCode"].ToString()) == true)
                {
                    User.Status = UserStatus.Login;
                    User.IsSecure = true;

                    string RedirectUrl = "";
                    if (BaseDetail.IsNullOrEmpty("redirect") == false && IsLocalUrl(BaseDetail["redirect"].ToString()))
                        RedirectUrl = BaseDetail["redirect"].ToString();

                    return AppAccountLogin.Redirect(User, RunOption, RedirectUrl);
                }
                else
                    return new ActionResult(User.Message(Messages.InvalidCode));
            }
            else
                return new ActionResult(User.Message(Messages.FormIsNotValid));
        }
        /// <summary>
        /// Same rules as AppAccountVerify.IsLocalUrl. Each of the four classes keeps its own
        /// private copy, so any change to these rules has to be made in all four.
        /// </summary>
        private static bool IsLocalUrl(string Url)
        {
            if (String.IsNullOrEmpty(Url))
                return false;
            if (Url[0] == '/')
                return Url.Length == 1 || (Url[1] != '/' && Url[1] != '\\');
            if (Url.Length > 1 && Url[0] == '~' && Url[1] == '/')
                return Url.Length == 2 || (Url[2] != '/' && Url[2] != '\\');
            return false;
        }
        /// <summary>
        /// Builds the code-entry page, unless a custom AppUserVerifyApp object is configured. The
        /// page is a centered logo row above a form. The form posts back to BaseUrl with /confirm/
        /// and a fresh security GUID, and the reply is meant to land in the divLoginResult division
        /// added last. The whole tree is wrapped by AppAccount.LoginContainer with the AppText
        /// title and the AppAuth message.
        /// </summary>
        public static ActionResult Show(AdvUser User, RunOption RunOption, Parameters BaseDetail, UserInfo SelectUser)
        {
            if (Application.CheckObject(User, RunOption, PlatformAppObject.AppUserVerifyApp) == true)
                return Application.OpenObject(User, RunOption, PlatformAppObject.AppUserVerifyApp, true, BaseDetail.GetList());

            using (AdvObjectItem obj = new AdvObjectItem("Page", ComponentType.Division))
            {
                obj.Items = new AdvObjectItems();

                AdvObjectItem Logo = obj.Items.Add("AppDiv", ComponentType.Division, HtmlDivisionType.Inline);
                Logo.Items = new AdvObjectItems();
                Logo.Class.Append("sp-c-12");
                Logo.Class.Append("sp-center");

                AdvObjectItem LogoImage = Logo.Items.Add("App", ComponentType.Picture, HtmlPictureType.Inline);
                LogoImage.Title = new AdvObjectPart(User.Title(Titles.AppName));
                LogoImage.Image = User.CreateIcon(RunOption, "/images/verifyApp.png");
                LogoImage.Class.Append("sp-logo");

                string Security = Code.GetGuid(0);

                AdvObjectItem ItemForm = obj.Items.Add("Form", ComponentType.Form);
                ItemForm.Class.Append("sp-f-flat");
                ItemForm.Items = new AdvObjectItems();
                ItemForm.Action = User.CreateUrl(RunOption, BaseUrl);

                // FormData and the submit button's Action both hold the /confirm/ path with the
                // same GUID that the hidden Security field carries.
                ItemForm.AddAttribute(ItemAttribute.FormData, "/confirm/" + "?security=" + Security);
                if (User.Language.IsRightToLeft == true)
                    ItemForm.Class.Append("sp-f-rtl");


                AdvObjectItem SecurityItem = ItemForm.Items.Add("Security", ComponentType.Hidden);
                SecurityItem.Value = new ActionResult(Security);

                // The redirect value is copied into a hidden field unchecked. It is filtered only
                // later, when Confirm passes it through IsLocalUrl.
                if (BaseDetail.IsNullOrEmpty("redirect") == false)
                {
                    AdvObjectItem RedirectItem = ItemForm.Items.Add("Redirect", ComponentType.Hidden);
                    RedirectItem.Value = new ActionResult(BaseDetail["redirect"].ToString());
                }

                AdvObjectItem UserName = ItemForm.Items.Add("UserName", ComponentType.Label, HtmlLabelType.Button);
                UserName.Title = new AdvObjectPart(User.Title(Titles.User));
                UserName.Value = new ActionResult(User.UserName);

                AdvObjectItem UserCode = ItemForm.Items.Add("UserCode", ComponentType.Small);
                UserCode.Title = new AdvObjectPart(User.Title(Titles.Code));
                // UserCode takes data and tab index 0 and the submit button takes 1, which puts
                // the code field first.
                UserCode.ItemDataIndex = 0;
                UserCode.ItemTabIndex = 0;
                UserCode.ItemIsRequired = true;

                AdvObjectItem SubmitButton = ItemForm.Items.Add("login", ComponentType.Button, HtmlButtonType.Submit);
                SubmitButton.Title = new AdvObjectPart(User.Title(Titles.Login));
                SubmitButton.Action = new ActionResult("/confirm/" + "?security=" + Security);
                SubmitButton.AddAttribute(ItemAttribute.DataType, HtmlDataTypeType.Normal);
                // Target names the divLoginResult division added at the end of this form.
                SubmitButton.AddAttribute(ItemAttribute.Target, "divLoginResult");
                SubmitButton.ItemDataIndex = 1;
                SubmitButton.ItemTabIndex = 1;

                // A second button, wrapped in a division with class sp-none. Its Action is
                // /?security= with the same GUID, not the /confirm/ path.
                AdvObjectItem ConfirmDone = ItemForm.Items.AddByDivision("confirm", ComponentType.Button, "sp-none");
                ConfirmDone.AddAttribute(ItemAttribute.Type, HtmlButtonType.Button.ToString());
                ConfirmDone.Action = new ActionResult("/?security=" + Security);
                ConfirmDone.Title = new AdvObjectPart(User.Title(Titles.Login));


                AdvObjectItem More = ItemForm.Items.Add("selection", ComponentType.Label, HtmlLabelType.Button);
                More.Value = new ActionResult(User.Title(Titles.Selection));
                // The link is built from UltraUrl.ParentUrl of BaseUrl plus /selection/. It aims
                // at the verify route that AppAccountVerify.Draw handles, where a selection action
                // opens the chooser.
                More.Action = User.CreateUrl(RunOption, UltraUrl.ParentUrl(BaseUrl), "/selection/" + "?security=" + Security);
                More.AddAttribute(ItemAttribute.DataType, HtmlDataTypeType.Link.ToString());

                AdvObjectItem Logout = ItemForm.Items.Add("Logout", ComponentType.Label, HtmlLabelType.Button);
                Logout.Value = new ActionResult(User.Title(Titles.Exit));
                // Logout goes to /logout/ under DefaultUserUrl, outside the verification routes,
                // and carries the same GUID.
                Logout.Action = User.CreateUrl(RunOption, UltraUrl.Combine(Application.DefaultUserUrl, "/logout/" + "?security=" + Security));
                Logout.AddAttribute(ItemAttribute.DataType, HtmlDataTypeType.Link.ToString());

                AdvObjectItem Result = ItemForm.Items.Add("divLoginResult", ComponentType.Division, HtmlDivisionType.Inline);


                return AppAccount.LoginContainer(User, RunOption, Titles.AppText, User.Message(Messages.AppAuth), ElementCompiler.Compile(User, RunOption, obj, RunOption.DrawOption, BaseDetail.GetList()), BaseDetail.GetList());
            }
        }
    }
    /// <summary>
    /// OTP branch of the dispatcher. Draw maps confirm to Confirm, resend to Resend, and anything
    /// else, including an empty action, to Show.
    /// </summary>
    public static class AppAccountVerifyAuth
    {
        private static string BaseUrl = "/app/user/verify/authkey/";

        public static ActionResult Draw(AdvUser User, RunOption RunOption, Parameters BaseDetail, UserInfo SelectUser)
        {
            string ActionType = Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl);
            switch (ActionType)
            {
                case "confirm":

                    return Confirm(User, RunOption, BaseDetail, SelectUser);

                case "resend":

                    return Resend(User, RunOption, BaseDetail, SelectUser);

                default:

                    return Show(User, RunOption, BaseDetail, SelectUser);
            }
        }
        /// <summary>
        /// Unless a custom AppUserVerifyAuth object is configured, builds a form that posts to
        /// BaseUrl with a FormData of / plus a fresh GUID. The form gets no child items before
        /// compilation. The result is wrapped with the Google title and the AppGoogle message.
        /// </summary>
        public static ActionResult Show(AdvUser User, RunOption RunOption, Parameters BaseDetail, UserInfo SelectUser)
        {
            if (Application.CheckObject(User, RunOption, PlatformAppObject.AppUserVerifyAuth) == true)
                return Application.OpenObject(User, RunOption, PlatformAppObject.AppUserVerifyAuth, true, BaseDetail.GetList());

            using (AdvObjectItem obj = new AdvObjectItem("Form", ComponentType.Form))
            {
                string Security = Code.GetGuid(0);

                obj.Class.Append("sp-f-flat");
                obj.Items = new AdvObjectItems();
                obj.Action = User.CreateUrl(RunOption, BaseUrl);

                obj.AddAttribute(ItemAttribute.FormData, "/" + "?security=" + Security);

                if (User.Language.IsRightToLeft == true)
                    obj.Class.Append("sp-f-rtl");

                return AppAccount.LoginContainer(User, RunOption, Titles.Google, User.Message(Messages.AppGoogle), ElementCompiler.Compile(User, RunOption, obj, RunOption.DrawOption, BaseDetail.GetList()), BaseDetail.GetList());
            }
        }
        /// <summary>
        /// Same flow as AppAccountVerifyApp.Confirm: check that UserCode is present, validate it
        /// with UserHandler.CheckCode, set the login state, then redirect only to a value that this
        /// class's own IsLocalUrl accepts.
        /// </summary>
        public static ActionResult Confirm(AdvUser User, RunOption RunOption, Parameters BaseDetail, UserInfo SelectUser)
        {
            if (BaseDetail != null && BaseDetail.IsNull("UserCode") == false)
            {
                if (UserHandler.CheckCode(User, RunOption, BaseDetail.GetList(), BaseDetail["UserCode"].ToString()) == true)
                {
                    User.Status = UserStatus.Login;
                    User.IsSecure = true;

                    string RedirectUrl = "";
                    if (BaseDetail.IsNullOrEmpty("redirect") == false && IsLocalUrl(BaseDetail["redirect"].ToString()))
                        RedirectUrl = BaseDetail["redirect"].ToString();

                    return AppAccountLogin.Redirect(User, RunOption, RedirectUrl);
                }
                else
                    return new ActionResult(User.Message(Messages.InvalidCode));
            }
            else
                return new ActionResult(User.Message(Messages.FormIsNotValid));
        }
        /// <summary>
        /// Same rules as AppAccountVerify.IsLocalUrl; this copy is the one Confirm above calls.
        /// </summary>
        private static bool IsLocalUrl(string Url)
        {
            if (String.IsNullOrEmpty(Url))
                return false;
            if (Url[0] == '/')
                return Url.Length == 1 || (Url[1] != '/' && Url[1] != '\\');
            if (Url.Length > 1 && Url[0] == '~' && Url[1] == '/')
                return Url.Length == 2 || (Url[2] != '/' && Url[2] != '\\');
            return false;
        }
        public static ActionResult Resend(AdvUser User, RunOption RunOption, Parameters BaseDetail, UserInfo SelectUser)
        {
            return new ActionResult(ResultType.Successfull);
        }
    }
    /// <summary>
    /// SMS branch. Every path needs SelectUser.UserMobile: UserHandler.SendCode and both
    /// UserRequestHandler.Check calls are given that number, and a pending UserRequest tied to it
    /// links Show to Confirm.
    /// </summary>
    public class AppAccountVerifySms
    {
        private static string BaseUrl = "/app/user/verify/smsKey/";

        public static ActionResult Draw(AdvUser User, RunOption RunOption, Parameters BaseDetail, UserInfo SelectUser)
        {
            // Without a mobile number no page is built. An error is returned instead, with
            // AppSMSNoMobile as its note.
            if (String.IsNullOrEmpty(SelectUser.UserMobile) == true)
            {
                using (ActionMessage Error = new ActionMessage(ResultType.Error, Messages.NoData))
                {
                    Error.Note = User.Message(Messages.AppSMSNoMobile);

                    return UltraPage.ShowError(User, RunOption, Error);
                }
            }
            else
            {
                string ActionType = Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl);
                // Exact, case-sensitive match on confirm. Anything else goes to Show, which may
                // call SendCode again.
                if (ActionType == "confirm") 
                    return Confirm(User, RunOption, BaseDetail, SelectUser);

                return Show(User, RunOption, BaseDetail, SelectUser);
            }
        }
        /// <summary>
        /// Both UserCode and Security must be non-empty. Security is the RequestValue that Show put
        /// in the hidden field. UserRequestHandler.Check uses it, together with the mobile number
        /// and the code, to return the pending request; a null return is reported as an invalid
        /// code.
        /// </summary>
        public static ActionResult Confirm(AdvUser User, RunOption RunOption, Parameters BaseDetail, UserInfo SelectUser)
        {
            if (BaseDetail != null && BaseDetail.IsNullOrEmpty("UserCode") == false && BaseDetail.IsNullOrEmpty("Security") == false)
            {
                UserRequest Request = UserRequestHandler.Check(User, RunOption, SelectUser.UserMobile, BaseDetail["Security"].ToString(), BaseDetail["UserCode"].ToString(), out ActionMessage Error);

                if (Request != null)
                {
                    // Codes expire three minutes after RequestDate, measured with local
                    // DateTime.Now. For a request at 10:00, a confirm at 10:04 gives 4 > 3, which
                    // is logged and shown as a timeout. A confirm at exactly 10:03 gives 3, which
                    // is not greater than 3, so it succeeds. The log entry stores the serialized
                    // RunOption.
                    if ((DateTime.Now - Request.RequestDate).TotalMinutes > 3)
                    {
                        long LogAction = Application.Savelog(User, RunOption, LogType.Error, ResultType.Error, "Register", "RegisterByMobile", RunOption.SaveToJson(User));
                        return UltraPage.ShowError(User, RunOption, LogAction, Titles.Result, Messages.Timeout, Suggestions.TimeoutError);
                    }

                    // Only after the expiry check does the session become logged in and secure.
                    User.Status = UserStatus.Login;
                    User.IsSecure = true;

                    string RedirectUrl = "";
                    if (BaseDetail.IsNullOrEmpty("redirect") == false && IsLocalUrl(BaseDetail["redirect"].ToString()))
                        RedirectUrl = BaseDetail["redirect"].ToString();

                    return AppAccountLogin.Redirect(User, RunOption, RedirectUrl);
                }
                else
                    return new ActionResult(User.Message(Messages.InvalidCode));
            }
            else
                return new ActionResult(User.Message(Messages.FormIsNotValid));
        }
        /// <summary>
        /// Same rules as AppAccountVerify.IsLocalUrl; this copy filters the redirect in Confirm
        /// above.
        /// </summary>
        private static bool IsLocalUrl(string Url)
        {
            if (String.IsNullOrEmpty(Url))
                return false;
            if (Url[0] == '/')
                return Url.Length == 1 || (Url[1] != '/' && Url[1] != '\\');
            if (Url.Length > 1 && Url[0] == '~' && Url[1] == '/')
                return Url.Length == 2 || (Url[2] != '/' && Url[2] != '\\');
            return false;
        }
        /// <summary>
        /// If Check finds a pending request for the mobile number, it is reused, so reloading the
        /// page does not call SendCode while one exists. Otherwise SendCode is called, and only if
        /// its ResultType is Successfull is a request generated from the returned ResultId. A
        /// failed send shows AnErrorOccurred, and a request still null after that shows
        /// OperationFailed.
        /// </summary>
        public static ActionResult Show(AdvUser User, RunOption RunOption, Parameters BaseDetail, UserInfo SelectUser)
        {
            UserRequest Request = UserRequestHandler.Check(User, RunOption, SelectUser.UserMobile);
            if (Request == null)
            {
                SqlResult ResultPush = UserHandler.SendCode(User, RunOption, SelectUser.UserMobile);
                if (ResultPush.ResultType != ResultType.Successfull)
                {
                    using (ActionMessage Error = new ActionMessage(ResultType.Error, Messages.AnErrorOccurred))
                    {
                        Error.Note = User.Message(Messages.AnErrorOccurred);

                        return UltraPage.ShowError(User, RunOption, Error);
                    }
                }

                // A failed Genarate is detected only through its null return, which the final else
                // branch handles.
                Request = UserRequestHandler.Genarate(User, RunOption, SelectUser.UserMobile, ResultPush.ResultId, out ActionMessage Error2);
            }

            if (Request != null)
            {
                if (Application.CheckObject(User, RunOption, PlatformAppObject.AppUserVerifySms) == true)
                {
                    // A custom AppUserVerifySms object receives a new JSON list holding only
                    // Security, not BaseDetail's values such as redirect.
                    using (JsonList ParameterList = new JsonObject())
                    {
                        ParameterList.Add("Security", Request.RequestValue);

                        return Application.OpenObject(User, RunOption, PlatformAppObject.AppUserVerifySms, true, ParameterList);
                    }
                }
                else
                {
                    using (AdvObjectItem obj = new AdvObjectItem("Page", ComponentType.Division))
                    {
                        obj.Items = new AdvObjectItems();

                        AdvObjectItem Logo = obj.Items.Add("AppDiv", ComponentType.Division, HtmlDivisionType.Inline);
                        Logo.Items = new AdvObjectItems();
                        Logo.Class.Append("sp-c-12");
                        Logo.Class.Append("sp-center");

                        AdvObjectItem LogoImage = Logo.Items.Add("App", ComponentType.Picture, HtmlPictureType.Inline);
                        LogoImage.Title = new AdvObjectPart(User.Title(Titles.AppName));
                        LogoImage.Image = User.CreateIcon(RunOption, "/images/verifySms.png");
                        LogoImage.Class.Append("sp-logo");

                        AdvObjectItem ItemForm = obj.Items.Add("Form", ComponentType.Form);
                        ItemForm.Class.Append("sp-f-flat");
                        ItemForm.Items = new AdvObjectItems();
                        ItemForm.Action = User.CreateUrl(RunOption, BaseUrl);

                        if (User.Language.IsRightToLeft == true)
                            ItemForm.Class.Append("sp-f-rtl");


                        AdvObjectItem SecurityItem = ItemForm.Items.Add("Security", ComponentType.Hidden);
                        // The hidden Security field carries RequestValue, which Confirm needs to
                        // find the request. Unlike the app page, no new GUID is made here.
                        SecurityItem.Value = new ActionResult(Request.RequestValue);

                        if (BaseDetail.IsNullOrEmpty("redirect") == false)
                        {
                            AdvObjectItem RedirectItem = ItemForm.Items.Add("Redirect", ComponentType.Hidden);
                            RedirectItem.Value = new ActionResult(BaseDetail["redirect"].ToString());
                        }

                        AdvObjectItem UserName = ItemForm.Items.Add("UserName", ComponentType.Label);
                        UserName.Title = new AdvObjectPart(User.Title(Titles.User));
                        UserName.Value = new ActionResult(User.UserName);

                        AdvObjectItem UserCode = ItemForm.Items.Add("UserCode", ComponentType.Small);
                        UserCode.Title = new AdvObjectPart(User.Title(Titles.Code));
                        UserCode.ItemDataIndex = 0;
                        UserCode.ItemTabIndex = 0;
                        UserCode.ItemIsRequired = true;

                        AdvObjectItem SubmitButton = ItemForm.Items.Add("login", ComponentType.Button, HtmlButtonType.Submit);
                        SubmitButton.Title = new AdvObjectPart(User.Title(Titles.Login));
                        // The submit button and the hidden confirm button both post to /confirm/
                        // with no query string; Security travels in the hidden field instead.
                        SubmitButton.Action = new ActionResult("/confirm/");
                        SubmitButton.AddAttribute(ItemAttribute.DataType, HtmlDataTypeType.Normal);
                        SubmitButton.AddAttribute(ItemAttribute.Target, "divLoginResult");
                        SubmitButton.ItemDataIndex = 1;
                        SubmitButton.ItemTabIndex = 1;

                        AdvObjectItem ConfirmDone = ItemForm.Items.AddByDivision("confirm", ComponentType.Button, "sp-none");
                        ConfirmDone.AddAttribute(ItemAttribute.Type, HtmlButtonType.Button.ToString());
                        ConfirmDone.Action = new ActionResult("/confirm/");
                        ConfirmDone.Title = new AdvObjectPart(User.Title(Titles.Login));


                        AdvObjectItem More = ItemForm.Items.Add("selection", ComponentType.Label, HtmlLabelType.Button);
                        More.Value = new ActionResult(User.Title(Titles.Selection));
                        // The selection and logout links carry RequestValue, the same value as the hidden Security field.
                        More.Action = User.CreateUrl(RunOption, UltraUrl.ParentUrl(BaseUrl), "/selection/" + "?security=" + Request.RequestValue);
                        More.AddAttribute(ItemAttribute.DataType, HtmlDataTypeType.Link.ToString());

                        AdvObjectItem Logout = ItemForm.Items.Add("Logout", ComponentType.Label, HtmlLabelType.Button);
                        Logout.Value = new ActionResult(User.Title(Titles.Exit));
                        Logout.Action = User.CreateUrl(RunOption, UltraUrl.Combine(Application.DefaultUserUrl, "/logout/" + "?security=" + Request.RequestValue));
                        Logout.AddAttribute(ItemAttribute.DataType, HtmlDataTypeType.Link.ToString());

                        AdvObjectItem Result = ItemForm.Items.Add("divLoginResult", ComponentType.Division, HtmlDivisionType.Inline);


                        // Wrapped by AppAccount.LoginContainer with Titles.Google and the AppSMS
                        // message.
                        return AppAccount.LoginContainer(User, RunOption, Titles.Google, User.Message(Messages.AppSMS), ElementCompiler.Compile(User, RunOption, obj, RunOption.DrawOption, BaseDetail.GetList()), BaseDetail.GetList());
                    }
                }
            }
            else
            {
                using (ActionMessage Error = new ActionMessage(ResultType.Error, Messages.OperationFailed))
                {
                    Error.Note = User.Message(Messages.AnErrorOccurred);

                    return UltraPage.ShowError(User, RunOption, Error);
                }
            }
        }
    }
    /// <summary>
    /// Registers a hidden, systemic base app at /application/ under DefaultWebAppUrl. Its handler
    /// only returns a Successfull result.
    /// </summary>
    internal static class AppApplication
    {
        /// <summary>
        /// The static initializer reads Application.DefaultWebAppUrl when the class is first used,
        /// so that value has to be set before then.
        /// </summary>
        private static string BaseUrl = Application.DefaultWebAppUrl + "/application/";

        public static void Initial()
        {
            // Registration happens only when Initial is called. It passes Start as the handler,
            // along with the action types Systemic, Base and Hidden.
            ActionItem Result = Application.AddApp("platform.AppApplication", "AppApplication", Start, new ActionType[] { ActionType.Systemic, ActionType.Base, ActionType.Hidden }, Application.DefaultWebAppUrl + "/application/");
        }

        private static ActionResult Start(AdvUser User, RunOption RunOption, Parameters BaseDetail)
        {
            return new ActionResult(ResultType.Successfull);
        }
    }
    /// <summary>
    /// Startup splash. Start asks the start web service for business details, and PreviewStart
    /// renders them with a scripted redirect to the login page.
    /// </summary>
    internal static class AppStart
    {
        /// <summary>
        /// Evaluated from Application.DefaultWebAppUrl the first time the class is used.
        /// </summary>
        private static string BaseUrl = Application.DefaultWebAppUrl + "/start/";

        public static void Initial()
        {
            ActionItem Result = Application.AddApp("platform.AppStart", "AppStart", Start, new ActionType[] { ActionType.Systemic, ActionType.Base, ActionType.Hidden }, Application.DefaultWebAppUrl + "/start/");
        }

        /// <summary>
        /// Runs the /start/ service call in-process through Application.OnWebService, using a copy
        /// of the request parameters. The JSON reply is parsed, and on Status OK the first row of
        /// Result feeds PreviewStart. Other outcomes return plain text: the Timeout message when
        /// Result has no rows, "Error Parser" plus the reply when Result or its items are missing,
        /// "Error " plus Message when the service supplied one, and "Error Result" otherwise.
        /// </summary>
        private static ActionResult Start(AdvUser User, RunOption RunOption, Parameters BaseDetail)
        {
            string Result = "";
            using (Parameters CallParameters = new Parameters(BaseDetail))
            {
                string CallUrl = Application.DefaultServiceUrl + "/start/";
                if (CallUrl.EndsWith("/") == false)
                    CallUrl += "/";

                // The call runs under the user's current program id when one exists, and under
                // Code.UserProgram otherwise.
                int ProgramUserId = Code.UserProgram;
                if (User.Program(RunOption) != null)
                    ProgramUserId = User.Program(RunOption).ProgramId;

                // A separate RunOption with Json as ActType. Its using block disposes it once the
                // reply text is captured, before parsing starts.
                using (RunOption CallRunOption = new RunOption(RunOption, ProgramUserId, CallUrl, ActType.Json, RunOption.Variable))
                {
                    Result = ServiceJson.ToJson(User, CallRunOption, WebServiceVersion.V1, Application.OnWebService(User, CallRunOption, CallParameters).ToString());
                }
            }

            JsonList HandleResultClass = JsonParser.Parser(Result, User.NumberFormat(RunOption), out ActionMessage Error);
            try
            {
                // Status must be exactly "OK"; the comparison is case-sensitive.
                if (HandleResultClass != null && HandleResultClass["Status"] != null && HandleResultClass["Status"].ToString() == "OK")
                {
                    if (HandleResultClass["Result"] != null && HandleResultClass["Result"].Items != null)
                    {
                        using (AdvData HandleResultData = JsonCompiler.ToData(User, RunOption, HandleResultClass["Result"].Items, HandleResultClass["Result"].Items.Count))
                        {
                            // Only the first row is read. Each of its columns is added as text
                            // data with AddReplace to a copy of BaseDetail. PreviewStart then sees
                            // the request values together with the service's fields, such as
                            // BusinessLogo and ApplicationTitle.
                            if (HandleResultData.Read() == true)
                            {
                                using (Parameters BaseDetailNew = new Parameters(BaseDetail))
                                {
                                    foreach (string Column in HandleResultData.Columns)
                                    {
                                        BaseDetailNew.AddReplace(Column, HandleResultData[Column], FieldType.TextData);
                                    }

                                    return PreviewStart(User, RunOption, BaseDetailNew);
                                }
                            }
                            else
                                return new ActionResult(User.Message(Messages.Timeout));
                        }
                    }
                    else
                        return new ActionResult("Error Parser" + HandleResultClass.ToString());
                }
                else if (HandleResultClass != null && HandleResultClass["Message"] != null)
                    return new ActionResult("Error " + HandleResultClass["Message"].ToString());
                else
                    return new ActionResult("Error Result");
            }
            finally
            {
                // The parsed list is disposed on every path, including after the returns above.
                // The inner using blocks dispose the row data and the new Parameters before this
                // runs.
                if (HandleResultClass != null)
                    ((IDisposable)HandleResultClass).Dispose();
            }
        }
        /// <summary>
        /// Renders the splash unless a custom AppStart object is configured. The logo, application
        /// title, business title and slogan items are added even when their parameter is null, in
        /// which case they stay empty. The final division holds script from JavaScript.ShowRedirect
        /// toward /user/login/ under DefaultWebAppUrl, with 2000 passed as its last argument.
        /// </summary>
        public static ActionResult PreviewStart(AdvUser User, RunOption RunOption, Parameters BaseDetail)
        {
            if (Application.CheckObject(User, RunOption, PlatformAppObject.AppStart) == true)
                return Application.OpenObject(User, RunOption, PlatformAppObject.AppStart, true, BaseDetail.GetList());

            using (AdvObjectItem obj = new AdvObjectItem("Page", ComponentType.Division))
            {
                obj.Items = new AdvObjectItems();

                AdvObjectItem Logo = obj.Items.Add("logo", ComponentType.Division);
                Logo.Items = new AdvObjectItems();
                Logo.Class.Append("logo");

                AdvObjectItem LogoImage = Logo.Items.Add("Image", ComponentType.Picture);
                LogoImage.AddAttribute(ItemAttribute.Type, HtmlPictureType.Inline);
                // Keys are tested against null rather than with IsNullOrEmpty, so an empty string
                // still sets the image, and likewise the values below.
                if (BaseDetail["BusinessLogo"] != null)
                    LogoImage.Image = new AdvObjectImage(BaseDetail["BusinessLogo"].ToString());

                AdvObjectItem ApplicationTitle = obj.Items.Add("ApplicationTitle", ComponentType.Division);
                if (BaseDetail["ApplicationTitle"] != null)
                    ApplicationTitle.Value = new ActionResult(BaseDetail["ApplicationTitle"].ToString());

                AdvObjectItem BusinessTitle = obj.Items.Add("BusinessTitle", ComponentType.Division);
                if (BaseDetail["BusinessTitle"] != null)
                    BusinessTitle.Value = new ActionResult(BaseDetail["BusinessTitle"].ToString());

                AdvObjectItem BusinessSlogan = obj.Items.Add("BusinessSlogan", ComponentType.Division);
                if (BaseDetail["BusinessSlogan"] != null)
                    BusinessSlogan.Value = new ActionResult(BaseDetail["BusinessSlogan"].ToString());

                AdvObjectItem ShowLoginForm = obj.Items.Add("BusinessSlogan", ComponentType.Division);
                ShowLoginForm.AddAttribute(ItemAttribute.Type, HtmlDivisionType.Character);
                ShowLoginForm.Value = new ActionResult(JavaScript.ShowRedirect(User, RunOption, Application.DefaultWebAppUrl + "/user/login/", 2000).ToString());

                return ElementCompiler.Compile(User, RunOption, obj, RunOption.DrawOption, null, BaseDetail.GetList());
            }
        }
    }
}
