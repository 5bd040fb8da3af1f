/*
 * Serves the account area under the user URL: AppUser reads the action segment of the request path
 * and hands off to login, direct access by security code, logout, recovery, password and the
 * signed-in program, business and dashboard pages. Initial registers AppUser as the handler for
 * that URL. Recovery and password pages either open a custom object configured on the platform or
 * build a default form tree of AdvObjectItem controls and compile it with ElementCompiler.
 * Generated forms put a fresh GUID or the incoming security code into their action and link query
 * strings, and each submit button names the result division that receives its response.
 * LoginContainer wraps a compiled body in a branded header and renders it as a full page.
 */
using System;
using System.Web;

using SmartPlatform;
using SmartPlatform.Compiler;

/// <summary>
/// Holds no state beyond BaseUrl; every member is static and works only from its arguments and the
/// static Application settings.
/// </summary>
static class AppAccount {

	/// <summary>
	/// Computed once when the class is first used, so a later change to
	/// Application.DefaultWebAppUrl does not reach it; the first dispatch in AppUser and the page
	/// URL in LoginContainer both read it.
	/// </summary>
	private static string BaseUrl = UltraUrl.Combine(Application.DefaultWebAppUrl, "/user/");

	/// <summary>
	/// Registers AppUser as the handler for the user URL, with the Systemic, Base and Hidden action
	/// types; the returned ActionItem is kept only in a local.
	/// </summary>
	public static void Initial() {
		// Login Web and App
		ActionItem Platform_User = Application.AddApp("platform.AppUser", "AppUser", AppUser,
				new ActionType[] { ActionType.Systemic, ActionType.Base, ActionType.Hidden },
				Application.DefaultWebAppUrl + "/user/");
	}

	/// <summary>
	/// Two-stage dispatch on the action segment that follows the user URL. Actions open to anyone
	/// are tried first, then actions that need a signed-in user, and everything else ends on the
	/// login page.
	/// </summary>
	public static ActionResult AppUser(AdvUser User, RunOption RunOption, Parameters BaseDetail) {
		// A matched case returns at once, so these actions never reach the login check below and
		// are served to anonymous visitors too.
		switch (Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl)) {
			case "login":
				return AppAccountLogin.AppLogin(User, RunOption, BaseDetail);
			case "direct":
				return AppDirect(User, RunOption, BaseDetail);
			case "logout":
				return AppLogout(User, RunOption, BaseDetail);
			case "recovery":
				return AppRecovery(User, RunOption, BaseDetail);
			case "upload":
				return AppUpload(User, RunOption, BaseDetail);
			case "captcha":
				return AppCaptcha(User, RunOption, BaseDetail);
			case "confirm":
				return AppConfirm(User, RunOption, BaseDetail);
			case "verify":
				return AppAccountVerify.Draw(User, RunOption, BaseDetail);
		}
		// Only a user for whom CheckLogin is true for this request gets the password, program,
		// business and dashboard pages.
		if (User.CheckLogin(RunOption)) {
			// The action is read a second time against DefaultWebAppUrl plus "/user/" joined by
			// plain concatenation, not against BaseUrl.
			switch (Code.GetActionType(User, RunOption, BaseDetail.GetList(), Application.DefaultWebAppUrl + "/user/")) {
				case "password":
					return AppPassword(User, RunOption, BaseDetail);
				case "program":
					return AppProgram.Draw(User, RunOption, BaseDetail);
				case "business":
					return AppBusiness.Draw(User, RunOption, BaseDetail);
				case "dashboard":
					return AppDashboard.Draw(User, RunOption, BaseDetail);
			}
		}
		// Any unknown action, or a protected action asked for without a login, falls through to
		// here; for example an anonymous request for the dashboard action gets the login page
		// instead.
		return AppAccountLogin.AppLogin(User, RunOption, BaseDetail);
	}

	/// <summary>
	/// Signs a visitor in from a path of the form direct prefix, then security code, then an
	/// optional path to open afterwards. The path is lower-cased first, so the code is looked up in
	/// lower case.
	/// </summary>
	public static ActionResult AppDirect(AdvUser User, RunOption RunOption, Parameters BaseDetail) {
		string AccessCode = RunOption.Page.Path(RunOption).ToLower();
		// An empty path, or a path that is exactly the direct prefix with no code after it, stops
		// here with an invalid access code message.
		if (String.IsNullOrEmpty(AccessCode) || AccessCode == UltraUrl.Combine(Application.DefaultWebAppUrl, Application.DefaultUserUrl, "/direct/")) return new ActionResult(User.Message(Messages.InvalidAccessCode));
		string SecurityCode;
		string RedirectURL = "";
		// Removing the prefix leaves only the code and the optional target path.
		AccessCode = AccessCode.ToLower().Replace(UltraUrl.Combine(Application.DefaultWebAppUrl, Application.DefaultUserUrl, "/direct/"), "");
		// Splits at the first slash: "abc123/orders/7" gives SecurityCode "abc123" and RedirectURL
		// "/orders/7", while "abc123" alone leaves RedirectURL empty, so the target is the web app
		// root.
		if (AccessCode.Contains("/")) {
			SecurityCode = AccessCode.Substring(0, AccessCode.IndexOf("/"));
			RedirectURL = AccessCode.Substring(AccessCode.IndexOf("/"));
		} else {
			SecurityCode = AccessCode;
		}
		// A code holding an apostrophe is rejected before it reaches CheckSecurityCode.
		if (SecurityCode.Contains("'")) return new ActionResult(User.Message(Messages.ContainInvalidChar));
		// Only a session with UserId -1 tries the code; a user who is already signed in skips the
		// lookup and goes straight to the redirect at the end.
		if (User.UserId == -1) {
			// The lookup result is disposed when this block ends, after Login has read its row
			// through ToDetailByRead.
			using (AdvData UserSecurity = UserHandler.CheckSecurityCode(User, RunOption, SecurityCode)) {
				if (!UserSecurity.Empty()) {
					// The platform type is set before Login runs, and the operating system only
					// after it returns.
					User.PlatformType = PlatformType.WebClient;
					ActionResult LoginResult = UserHandler.Login(User, RunOption, UserSecurity.ToDetailByRead(), UltraUrl.Combine(Application.DefaultWebAppUrl, RedirectURL), BaseDetail.GetList());
					// OperatingSystem is set only when the request carries it, parsed by
					// Code.ToEnum with Windows passed as the default.
					if (!BaseDetail.IsNullOrEmpty("OperatingSystem")) User.OperatingSystem = Code.ToEnum(BaseDetail["OperatingSystem"].ToString(), Smart.OperatingSystem.Windows);
					return LoginResult;
				} else {
					// A code that matches nothing is written to the security log together with the
					// code itself, then a warning page is shown in place of a login.
					Application.Savelog(User, RunOption, LogType.SecurityLogging, ResultType.InvalidSecurity, Application.Title(Titles.Login), Application.Message(Messages.InvalidAccessCode), "SecurityCode:" + SecurityCode);
					return Application.ShowProlog(User, RunOption, LogType.WarningLogging, ResultType.InvalidSecurity, "UserDirect", User.Message(Messages.UnauthorizedRequest), User.Message(Messages.ContainInvalidChar));
				}
			}
		}
		// The redirect page is appended after the Redirecting message; the null-conditional
		// ToString means a null redirect result leaves only the message.
		return new ActionResult(User.Message(Messages.Redirecting) + UltraPage.ShowRedirect(User, RunOption, Titles.Redirect, Messages.Redirecting, UltraUrl.Combine(Application.DefaultWebAppUrl, RedirectURL), BaseDetail)?.ToString());
	}

	/// <summary>
	/// Routes the recovery sub-actions by the segment after the user URL plus "/recovery/"; with no
	/// sub-action it shows the entry forms that the current business allows.
	/// </summary>
	public static ActionResult AppRecovery(AdvUser User, RunOption RunOption, Parameters BaseDetail) {
		switch (Code.GetActionType(User, RunOption, BaseDetail.GetList(), UltraUrl.Combine(Application.DefaultUserUrl, "/recovery/"))) {
			case "email":
				return RecoveryEmail(User, RunOption, BaseDetail);
			case "mobile":
				return RecoveryMobile(User, RunOption, BaseDetail);
			case "password":
				return RecoveryPassword(User, RunOption, BaseDetail);
			case "check":
				return CheckMobile(User, RunOption, BaseDetail);
			case "verify":
				return AccountControl.RecoveryVerify(User, RunOption, BaseDetail.GetList());
			case "confirm":
				return AccountControl.ConfirmMobile(User, RunOption, BaseDetail.GetList());
			case "change":
				return AccountControl.ChangePassword(User, RunOption, BaseDetail);
		}
		// Starts from a MethodCancel result and appends one form for each recovery channel enabled
		// in the business options, so both email and mobile forms can appear on one page.
		ActionResult Result = new ActionResult(ResultType.MethodCancel);
		// No business means no form is appended, and the disabled-services note below is shown.
		if (User.Business(RunOption) != null) {
			if (User.Business(RunOption).Option.UserRecoveryEmail) Result.Append(RecoveryEmail(User, RunOption, BaseDetail));
			if (User.Business(RunOption).Option.UserRecoveryMobile) Result.Append(RecoveryMobile(User, RunOption, BaseDetail));
		}
		// When neither channel added anything, the page shows the recovery title with a
		// services-disabled suggestion.
		if (Result.IsNullOrEmpty()) Result.Append(UltraPage.ShowNote(User, RunOption, ResultType.CustomTitleMessage, User.Title(Titles.Recovery), User.Suggestion(Suggestions.ServicesDisabled), "", "", ""));
		return Result;
	}

	/// <summary>
	/// Renders the email recovery form with no caching. A custom ObjectRecoveryEmail object, when
	/// the platform has one, replaces the default form built below.
	/// </summary>
	private static ActionResult RecoveryEmail(AdvUser User, RunOption RunOption, Parameters BaseDetail) {
		RunOption.Page.CacheType = CacheType.NonCache;
		RunOption.Page.Header.SetTitle(User.Message(Messages.ViewUperCase));
		RunOption.Page.Header.Url = "/" + Application.DefaultAdminUrl;
		String Title = User.Title(Titles.RecoveryPasswordByEmail);
		if (Application.CheckObject(User, RunOption, PlatformAppObject.ObjectRecoveryEmail)) {
			return Application.OpenObject(User, RunOption, PlatformAppObject.ObjectRecoveryEmail, true, BaseDetail.GetList());
		} else {
			// The default form is disposed when this block ends, after Compile has produced the
			// result.
			using (AdvObjectItem Form = new AdvObjectItem("Form", ComponentType.FormItem)) {
				Form.Items = new AdvObjectItems();
				Form.Action = new ActionResult(UltraUrl.Combine(Application.DefaultUserUrl, "/recovery/"));
				Form.Class.Append(PlatformClass.FormLogin);

				// A challenge field with the value "True" is sent along with the form.
				AdvObjectItem ControlConfirm = Form.Items.Add("Confirm", ComponentType.TextChallenge);
				ControlConfirm.Value = new ActionResult(true.ToString());
				AdvObjectItem TextUserEmail = Form.Items.Add("UserEmail", ComponentType.TextBox);
				TextUserEmail.Title = new AdvObjectPart(User.Title(Titles.Email));
				TextUserEmail.ItemConfirm = ConfirmType.EmailOptional;
				TextUserEmail.ItemPlaceHolder = User.Title(Titles.Email);
				TextUserEmail.ItemIsRequired = true;
				// ItemDataIndex and ItemTabIndex run 0, 1, 2 across email, captcha and send
				// button, setting their order; a new field needs its own index in this series.
				TextUserEmail.ItemDataIndex = 0;
				TextUserEmail.ItemTabIndex = 0;
				AdvObjectItem TextCaptcha = Form.Items.Add("Captcha", ComponentType.TextCaptcha);
				TextCaptcha.Title = new AdvObjectPart(User.Title(Titles.Captcha));
				TextCaptcha.ItemIsRequired = true;
				TextCaptcha.ItemDataIndex = 1;
				TextCaptcha.ItemTabIndex = 1;
				// A new GUID is made on each render and put on both the send action and the login
				// link as the security query value.
				string GuidSecurity = Code.GetGuid();
				AdvObjectItem ButtonSendEmail = Form.Items.Add("SendEmail", ComponentType.ButtonSubmit, HtmlButtonType.Send);
				ButtonSendEmail.Title = new AdvObjectPart(User.Title(Titles.SendForConfirm));
				ButtonSendEmail.Action = new ActionResult("/verify/?security=" + GuidSecurity);
				// The response of the send action goes into the division named
				// "divRecoveryMessage" added below; the two names must stay equal or the result
				// has nowhere to show.
				ButtonSendEmail.AddAttribute(ItemAttribute.ResultPageId, "divRecoveryMessage");
				ButtonSendEmail.AddAttribute(ItemAttribute.ResultReplaceType, Ultra_Type.Result);
				ButtonSendEmail.ItemDataIndex = 2;
				ButtonSendEmail.ItemTabIndex = 2;
				AdvObjectItem DivisionResult = Form.Items.Add("divRecoveryMessage", ComponentType.DivisionContainer, HtmlDivisionType.ResultPanel);
				AdvObjectItem LinkLogin = Form.Items.Add("LoginLink", ComponentType.ObjectLink);
				LinkLogin.Action = new ActionResult(UltraUrl.Combine(Application.DefaultUserUrl, "/login/?security=" + GuidSecurity));
				LinkLogin.Value = new ActionResult(User.Title(Titles.Login));
				LinkLogin.AddAttribute(ItemAttribute.LinkType, Ultra_Model.Normal.ToString());
				LinkLogin.AddAttribute(ItemAttribute.ResultReplaceType, Ultra_Type.Navigate.ToString());
				return ElementCompiler.Compile(User, RunOption, Form, RunOption.DrawOption, BaseDetail.GetList());
			}
		}
	}

	/// <summary>
	/// Renders the mobile recovery form, or the custom ObjectRecoveryMobile object when one exists.
	/// Unlike the email form, its form action and recovery link put DefaultWebAppUrl in front of
	/// the user URL.
	/// </summary>
	private static ActionResult RecoveryMobile(AdvUser User, RunOption RunOption, Parameters BaseDetail) {
		RunOption.Page.CacheType = CacheType.NonCache;
		RunOption.Page.Header.SetTitle(User.Message(Messages.ViewLowerCase));
		RunOption.Page.Header.Url = "/" + Application.DefaultAdminUrl;
		string GuidSecurity = Code.GetGuid();
		if (Application.CheckObject(User, RunOption, PlatformAppObject.ObjectRecoveryMobile)) {
			return Application.OpenObject(User, RunOption, PlatformAppObject.ObjectRecoveryMobile, true, BaseDetail.GetList());
		} else {
			using (AdvObjectItem Form = new AdvObjectItem("Form", ComponentType.FormItem)) {
				Form.Items = new AdvObjectItems();
				Form.Action = new ActionResult(UltraUrl.Combine(Application.DefaultWebAppUrl, Application.DefaultUserUrl, "/recovery/"));
				Form.Class.Append(PlatformClass.FormLogin);

				AdvObjectItem TextUserMobile = Form.Items.Add("UserMobile", ComponentType.TextBox);
				TextUserMobile.Title = new AdvObjectPart(User.Title(Titles.Mobile));
				TextUserMobile.ItemConfirm = ConfirmType.SmartMobileOptional;
				TextUserMobile.ItemPlaceHolder = User.Title(Titles.Mobile);
				TextUserMobile.ItemIsRequired = true;
				TextUserMobile.ItemDataIndex = 0;
				TextUserMobile.ItemTabIndex = 0;
				AdvObjectItem TextCaptcha = Form.Items.Add("Captcha", ComponentType.TextCaptcha);
				TextCaptcha.Title = new AdvObjectPart(User.Title(Titles.Captcha));
				TextCaptcha.ItemIsRequired = true;
				TextCaptcha.ItemDataIndex = 1;
				TextCaptcha.ItemTabIndex = 1;
				AdvObjectItem ButtonSendMessage = Form.Items.Add("SendMessage", ComponentType.ButtonSubmit, HtmlButtonType.Send);
				ButtonSendMessage.Title = new AdvObjectPart(User.Title(Titles.SendMessage));
				ButtonSendMessage.Action = new ActionResult("/verify/?security=" + GuidSecurity);
				ButtonSendMessage.AddAttribute(ItemAttribute.ResultPageId, "divRecoveryMessage");
				ButtonSendMessage.AddAttribute(ItemAttribute.ResultReplaceType, Ultra_Type.Result);
				ButtonSendMessage.ItemDataIndex = 2;
				ButtonSendMessage.ItemTabIndex = 2;
				// Here the result panel type is set as an attribute on the division rather than
				// passed to Add.
				AdvObjectItem DivisionResult = Form.Items.Add("divRecoveryMessage", ComponentType.DivisionContainer);
				DivisionResult.AddAttribute(ItemAttribute.ResultType, HtmlDivisionType.ResultPanel.ToString());
				AdvObjectItem LinkRecovery = Form.Items.Add("Recovery", ComponentType.ObjectLink);
				LinkRecovery.Value = new ActionResult(User.Title(Titles.RecoveryPassword));
				LinkRecovery.Action = new ActionResult(UltraUrl.Combine(Application.DefaultWebAppUrl, Application.DefaultUserUrl, "/recovery/?security=" + GuidSecurity));
				LinkRecovery.AddAttribute(ItemAttribute.ResultReplaceType, Ultra_Type.Navigate.ToString());
				AdvObjectItem LinkLogin = Form.Items.Add("Login", ComponentType.ObjectLink);
				LinkLogin.Value = new ActionResult(User.Title(Titles.Login));
				// Web clients get a login link with the web app prefix; other platform types get a
				// link relative to the user URL only.
				if (User.PlatformType == PlatformType.WebClient) {
					LinkLogin.Action = new ActionResult(UltraUrl.Combine(Application.DefaultWebAppUrl, Application.DefaultUserUrl, "/Login/?security=" + GuidSecurity));
				} else {
					LinkLogin.Action = new ActionResult(UltraUrl.Combine(Application.DefaultUserUrl, "/Login/?security=" + GuidSecurity));
				}
				LinkLogin.AddAttribute(ItemAttribute.ResultReplaceType, Ultra_Type.Navigate.ToString());
				return ElementCompiler.Compile(User, RunOption, Form, RunOption.DrawOption, BaseDetail.GetList());
			}
		}
	}

	/// <summary>
	/// Renders the step where a mobile user enters the confirmation code, or the custom
	/// ObjectRecoveryConfirm object when one exists.
	/// </summary>
	public static ActionResult CheckMobile(AdvUser User, RunOption RunOption, Parameters BaseDetail) {
		if (Application.CheckObject(User, RunOption, PlatformAppObject.ObjectRecoveryConfirm)) {
			return Application.OpenObject(User, RunOption, PlatformAppObject.ObjectRecoveryConfirm, true, BaseDetail.GetList());
		} else {
			using (AdvObjectItem LoginForm = new AdvObjectItem("LoginForm", ComponentType.FormItem)) {
				LoginForm.Items = new AdvObjectItems();
				LoginForm.Action = new ActionResult(UltraUrl.Combine(Application.DefaultUserUrl, "/recovery/"));
				// The form carries "/confirm/" as its ConfirmItem attribute, the same segment as
				// the Confirm button's action.
				LoginForm.AddAttribute(ItemAttribute.ConfirmItem, "/confirm/");
				LoginForm.Class.Append(PlatformClass.FormLogin);
				// Mobile is a required challenge field; its value is not set here.
				AdvObjectItem HiddenMobile = LoginForm.Items.Add("Mobile", ComponentType.TextChallenge);
				HiddenMobile.Title = new AdvObjectPart(User.Title(Titles.Mobile));
				HiddenMobile.ItemIsRequired = true;
				AdvObjectItem TextMobileConfirmCode = LoginForm.Items.Add("ConfirmCode", ComponentType.TextBox);
				// The confirmation code box is given the password text type.
				TextMobileConfirmCode.AddAttribute(ItemAttribute.ResultType, HtmlTextType.Password.ToString());
				TextMobileConfirmCode.Title = new AdvObjectPart(User.Title(Titles.MobileConfirmCode));
				TextMobileConfirmCode.ItemIsRequired = true;
				TextMobileConfirmCode.ItemDataIndex = 0;
				TextMobileConfirmCode.ItemTabIndex = 0;
				AdvObjectItem TextCaptcha = LoginForm.Items.Add("Captcha", ComponentType.TextCaptcha);
				TextCaptcha.Title = new AdvObjectPart(User.Title(Titles.Captcha));
				TextCaptcha.ItemIsRequired = true;
				TextCaptcha.ItemDataIndex = 1;
				TextCaptcha.ItemTabIndex = 1;
				string GuidSecurity = Code.GetGuid();
				AdvObjectItem ButtonSubmit = LoginForm.Items.Add("Confirm", ComponentType.ButtonSubmit, HtmlButtonType.Send);
				ButtonSubmit.Title = new AdvObjectPart(User.Title(Titles.Confirm));
				ButtonSubmit.Action = new ActionResult("/confirm/?security=" + GuidSecurity);
				// The Confirm response goes into "divLoginResult", the division added at the end
				// of the form.
				ButtonSubmit.AddAttribute(ItemAttribute.ResultPageId, "divLoginResult");
				ButtonSubmit.AddAttribute(ItemAttribute.ResultReplaceType, Ultra_Type.Result);
				ButtonSubmit.ItemDataIndex = 2;
				ButtonSubmit.ItemTabIndex = 2;
				// A second submit button named Confirm, added in a division with class "sp-none"
				// and given the Submit button type.
				AdvObjectItem ButtonSubmit_Hidden = LoginForm.Items.AddByDivision("Confirm", ComponentType.ButtonSubmit, "sp-none");
				ButtonSubmit_Hidden.AddAttribute(ItemAttribute.ResultType, HtmlButtonType.Submit.ToString());
				ButtonSubmit_Hidden.Title = new AdvObjectPart(User.Title(Titles.Confirm));
				AdvObjectItem LinkLogin = LoginForm.Items.Add("Login", ComponentType.ObjectLink);
				LinkLogin.Value = new ActionResult(User.Title(Titles.Login));
				LinkLogin.Action = new ActionResult(UltraUrl.Combine(Application.DefaultUserUrl, "/Login/?security=" + GuidSecurity));
				LinkLogin.AddAttribute(ItemAttribute.ResultReplaceType, Ultra_Type.Navigate.ToString());
				AdvObjectItem DivisionResult = LoginForm.Items.Add("divLoginResult", ComponentType.DivisionContainer);
				DivisionResult.AddAttribute(ItemAttribute.ResultType, HtmlDivisionType.ResultPanel.ToString());
				return ElementCompiler.Compile(User, RunOption, LoginForm, RunOption.DrawOption, BaseDetail.GetList());
			}
		}
	}

	/// <summary>
	/// Renders the set-new-password form for a recovery security code. The code must come in the
	/// request as SecurityCode; without it a note is shown with a missing-parameter message and an
	/// invalid-address suggestion.
	/// </summary>
	public static ActionResult RecoveryPassword(AdvUser User, RunOption RunOption, Parameters BaseDetail) {
		string parameter = "";
		if (BaseDetail.IsNullOrEmpty("SecurityCode")) {
			return UltraPage.ShowNote(User, RunOption, ResultType.CustomTitleMessage, Titles.Recovery, Messages.ParameterIsMissing, new Enum[] { Suggestions.InvalidAddress }, "", "");
		}
		// The code is copied unchanged into the challenge field, the Change action, and the
		// recovery and login links, so every later request from this page carries it.
		parameter = BaseDetail["SecurityCode"].ToString();

		// A custom ObjectRecoveryPassword object, when one exists, replaces the default form and
		// gets the full request list.
		if (Application.CheckObject(User, RunOption, PlatformAppObject.ObjectRecoveryPassword)) {
			return Application.OpenObject(User, RunOption, PlatformAppObject.ObjectRecoveryPassword, true, BaseDetail.GetList());
		} else {
			using (AdvObjectItem Form = new AdvObjectItem("LoginForm", ComponentType.FormItem)) {
				Form.Items = new AdvObjectItems();
				Form.Action = new ActionResult(UltraUrl.Combine(Application.DefaultUserUrl, "/recovery/"));
				Form.Class.Append(PlatformClass.FormLogin);

				// Challenge field that carries the security code along with the submitted
				// passwords.
				AdvObjectItem TextSecurityCode = Form.Items.Add("SecurityCode", ComponentType.TextChallenge);
				TextSecurityCode.Value = new ActionResult(parameter);
				AdvObjectItem TextPassword = Form.Items.Add("Password", ComponentType.TextBox);
				TextPassword.Title = new AdvObjectPart(User.Title(Titles.Password));
				TextPassword.AddAttribute(ItemAttribute.ResultType, HtmlTextType.Password.ToString());
				TextPassword.ItemIsRequired = true;
				TextPassword.ItemDataIndex = 0;
				TextPassword.ItemTabIndex = 0;
				AdvObjectItem TextPasswordConfirm = Form.Items.Add("PasswordConfirm", ComponentType.TextBox);
				TextPasswordConfirm.Title = new AdvObjectPart(User.Title(Titles.Confirm));
				TextPasswordConfirm.AddAttribute(ItemAttribute.ResultType, HtmlTextType.Password.ToString());
				TextPasswordConfirm.ItemIsRequired = true;
				TextPasswordConfirm.ItemDataIndex = 1;
				TextPasswordConfirm.ItemTabIndex = 1;
				AdvObjectItem ButtonSubmit = Form.Items.Add("Change", ComponentType.ButtonSubmit, HtmlButtonType.Send);
				ButtonSubmit.Title = new AdvObjectPart(User.Title(Titles.Change));
				// The Change action sends the code as the query value Security, with a capital S,
				// while the links below use security.
				ButtonSubmit.Action = new ActionResult("/change/?Security=" + parameter);
				// The change response goes into the "divRecovery" division added below.
				ButtonSubmit.AddAttribute(ItemAttribute.ResultPageId, "divRecovery");
				ButtonSubmit.AddAttribute(ItemAttribute.ResultReplaceType, Ultra_Type.Result);
				ButtonSubmit.ItemDataIndex = 2;
				ButtonSubmit.ItemTabIndex = 2;
				AdvObjectItem ButtonSubmit_Hidden = Form.Items.AddByDivision("Password", ComponentType.ButtonSubmit, "sp-none");
				ButtonSubmit_Hidden.AddAttribute(ItemAttribute.ResultType, HtmlButtonType.Submit.ToString());
				ButtonSubmit.Title = new AdvObjectPart(User.Title(Titles.Change));
				AdvObjectItem DivisionResult = Form.Items.Add("divRecovery", ComponentType.DivisionContainer);
				DivisionResult.AddAttribute(ItemAttribute.ResultType, HtmlDivisionType.ResultPanel.ToString());
				AdvObjectItem LinkRecovery = Form.Items.Add("Recovery", ComponentType.ObjectLink);
				LinkRecovery.Value = new ActionResult(User.Title(Titles.RecoveryPassword));
				LinkRecovery.Action = new ActionResult(UltraUrl.Combine(Application.DefaultUserUrl, "/recovery/?security=" + parameter));
				LinkRecovery.AddAttribute(ItemAttribute.ResultReplaceType, Ultra_Type.Navigate.ToString());
				AdvObjectItem LinkLogin = Form.Items.Add("Login", ComponentType.ObjectLink);
				LinkLogin.Value = new ActionResult(User.Title(Titles.Login));
				LinkLogin.Action = new ActionResult(UltraUrl.Combine(Application.DefaultUserUrl, "/Login/?security=" + parameter));
				LinkLogin.AddAttribute(ItemAttribute.ResultReplaceType, Ultra_Type.Navigate.ToString());
				return ElementCompiler.Compile(User, RunOption, Form, RunOption.DrawOption, BaseDetail.GetList());
			}
		}
	}

	public static ActionResult AppConfirm(AdvUser User, RunOption RunOption, Parameters BaseDetail) {
		return new ActionResult(ResultType.MethodCancel);
	}

	public static ActionResult AppValidate(AdvUser User, RunOption RunOption, Parameters BaseDetail) {
		return new ActionResult(ResultType.MethodCancel);
	}

	public static ActionResult AppCaptcha(AdvUser User, RunOption RunOption, Parameters BaseDetail) {
		return new ActionResult(ResultType.MethodCancel);
	}

	public static ActionResult AppUpload(AdvUser User, RunOption RunOption, Parameters BaseDetail) {
		return new ActionResult(ResultType.MethodCancel);
	}

	/// <summary>
	/// Password change for a signed-in user, reached only through the second switch in AppUser.
	/// Apart from checking ObjectPassword in place of ObjectRecoveryPassword, it builds the same
	/// form as RecoveryPassword, also needs SecurityCode, and its form also posts to the recovery
	/// URL.
	/// </summary>
	public static ActionResult AppPassword(AdvUser User, RunOption RunOption, Parameters BaseDetail) {
		string parameter = "";
		// The missing-code note uses the Recovery title here too.
		if (BaseDetail.IsNullOrEmpty("SecurityCode")) {
			return UltraPage.ShowNote(User, RunOption, ResultType.CustomTitleMessage, Titles.Recovery, Messages.ParameterIsMissing, new Enum[] { Suggestions.InvalidAddress }, "", "");
		}
		parameter = BaseDetail["SecurityCode"].ToString();

		if (Application.CheckObject(User, RunOption, PlatformAppObject.ObjectPassword)) {
			return Application.OpenObject(User, RunOption, PlatformAppObject.ObjectPassword, true, BaseDetail.GetList());
		} else {
			using (AdvObjectItem Form = new AdvObjectItem("LoginForm", ComponentType.FormItem)) {
				Form.Items = new AdvObjectItems();
				Form.Action = new ActionResult(UltraUrl.Combine(Application.DefaultUserUrl, "/recovery/"));
				Form.Class.Append(PlatformClass.FormLogin);

				AdvObjectItem TextSecurityCode = Form.Items.Add("SecurityCode", ComponentType.TextChallenge);
				TextSecurityCode.Value = new ActionResult(parameter);
				AdvObjectItem TextPassword = Form.Items.Add("Password", ComponentType.TextBox);
				TextPassword.Title = new AdvObjectPart(User.Title(Titles.Password));
				TextPassword.AddAttribute(ItemAttribute.ResultType, HtmlTextType.Password.ToString());
				TextPassword.ItemIsRequired = true;
				TextPassword.ItemDataIndex = 0;
				TextPassword.ItemTabIndex = 0;
				AdvObjectItem TextPasswordConfirm = Form.Items.Add("PasswordConfirm", ComponentType.TextBox);
				TextPasswordConfirm.Title = new AdvObjectPart(User.Title(Titles.Confirm));
				TextPasswordConfirm.AddAttribute(ItemAttribute.ResultType, HtmlTextType.Password.ToString());
				TextPasswordConfirm.ItemIsRequired = true;
				TextPasswordConfirm.ItemDataIndex = 1;
				TextPasswordConfirm.ItemTabIndex = 1;
				AdvObjectItem ButtonSubmit = Form.Items.Add("Change", ComponentType.ButtonSubmit, HtmlButtonType.Send);
				ButtonSubmit.Title = new AdvObjectPart(User.Title(Titles.Change));
				ButtonSubmit.Action = new ActionResult("/change/?Security=" + parameter);
				ButtonSubmit.AddAttribute(ItemAttribute.ResultPageId, "divRecovery");
				ButtonSubmit.AddAttribute(ItemAttribute.ResultReplaceType, Ultra_Type.Result);
				ButtonSubmit.ItemDataIndex = 2;
				ButtonSubmit.ItemTabIndex = 2;
				AdvObjectItem ButtonSubmit_Hidden = Form.Items.AddByDivision("Password", ComponentType.ButtonSubmit, "sp-none");
				ButtonSubmit_Hidden.AddAttribute(ItemAttribute.ResultType, HtmlButtonType.Submit.ToString());
				ButtonSubmit.Title = new AdvObjectPart(User.Title(Titles.Change));
				AdvObjectItem DivisionResult = Form.Items.Add("divRecovery", ComponentType.DivisionContainer);
				DivisionResult.AddAttribute(ItemAttribute.ResultType, HtmlDivisionType.ResultPanel.ToString());
				AdvObjectItem LinkRecovery = Form.Items.Add("Recovery", ComponentType.ObjectLink);
				LinkRecovery.Value = new ActionResult(User.Title(Titles.RecoveryPassword));
				LinkRecovery.Action = new ActionResult(UltraUrl.Combine(Application.DefaultUserUrl, "/recovery/?security=" + parameter));
				LinkRecovery.AddAttribute(ItemAttribute.ResultReplaceType, Ultra_Type.Navigate.ToString());
				AdvObjectItem LinkLogin = Form.Items.Add("Login", ComponentType.ObjectLink);
				LinkLogin.Value = new ActionResult(User.Title(Titles.Login));
				LinkLogin.Action = new ActionResult(UltraUrl.Combine(Application.DefaultUserUrl, "/Login/?security=" + parameter));
				LinkLogin.AddAttribute(ItemAttribute.ResultReplaceType, Ultra_Type.Navigate.ToString());
				return ElementCompiler.Compile(User, RunOption, Form, RunOption.DrawOption, BaseDetail.GetList());
			}
		}
	}

	/// <summary>
	/// Signs the user out first, then redirects. The target is the redirect parameter when present,
	/// otherwise the web app root.
	/// </summary>
	public static ActionResult AppLogout(AdvUser User, RunOption RunOption, Parameters BaseDetail) {
		UserHandler.Logout(User, RunOption, "");
		String ReturnUrl;
		if (BaseDetail != null && BaseDetail["redirect"] != null) {
			ReturnUrl = BaseDetail["redirect"].ToString();
			if (!ReturnUrl.StartsWith("/", StringComparison.Ordinal) || ReturnUrl.StartsWith("//", StringComparison.Ordinal) || ReturnUrl.StartsWith("/\\", StringComparison.Ordinal)) {
				ReturnUrl = Application.DefaultWebAppUrl + Application.DefaultPlatformUrl + ReturnUrl;
			}
		} else {
			ReturnUrl = Application.DefaultWebAppUrl;
		}
		// The logout page is marked non-cached and given the logout URL as its header URL before
		// the redirect page is built.
		RunOption.Page.CacheType = CacheType.NonCache;
		RunOption.Page.Header.Url = Application.DefaultWebAppUrl + "/user/logout/";
		return UltraPage.ShowRedirect(User, RunOption, Titles.Redirect, Messages.Redirecting, ReturnUrl, BaseDetail);
	}

	/// <summary>
	/// Wraps a compiled body in the login layout: outer sp-login division, container, header and
	/// body. The header shows the business logo and title when a business exists, then the given
	/// title and note.
	/// </summary>
	public static ActionResult LoginContainer(AdvUser User, RunOption RunOption, Titles Title, String Note, ActionResult Body, JsonList BaseDetail) {
		using (AdvObjectItem Login = new AdvObjectItem("Login", ComponentType.DivisionContainer, HtmlDivisionType.ResultPanel)) {
			Login.Items = new AdvObjectItems();
			Login.Class.Append("sp-login");

			AdvObjectItem _Container = Login.Items.Add("Container", ComponentType.DivisionContainer, HtmlDivisionType.ResultPanel);
			_Container.Items = new AdvObjectItems();
			_Container.Class.Append("sp-login-container");

			AdvObjectItem Header = _Container.Items.Add("login-header", ComponentType.DivisionContainer, HtmlDivisionType.ResultPanel);
			Header.Items = new AdvObjectItems();
			Header.Class.Append("sp-login-header");
			if (User.Business(RunOption) != null) {
				// The logo is added only when the business logo passes IsValidImage; the business
				// title is added either way.
				if (ValidationCompiler.IsValidImage(User, RunOption, User.Business(RunOption).BusinessLogo)) {
					AdvObjectItem Logo = Header.Items.AddByDivision("BusinessLogo", ComponentType.Picture, "sp-login-logo");
					Logo.AddAttribute(ItemAttribute.ResultType, HtmlPictureType.Normal);
					Logo.Image = new AdvObjectImage(User.Business(RunOption).BusinessLogo);
				}
				AdvObjectItem LoginTitleBusiness = Header.Items.AddByDivision("BusinessTitle", ComponentType.ObjectLink, "sp-login-row sp-center");
				LoginTitleBusiness.Class.Append("sp-font-bold");
				LoginTitleBusiness.Class.Append("sp-white");
				LoginTitleBusiness.Value = new ActionResult(User.Business(RunOption).BusinessTitle);
			}
			AdvObjectItem LoginTitle = Header.Items.AddByDivision("LoginTitle", ComponentType.ObjectLink, "sp-login-row sp-center");
			LoginTitle.Class.Append("sp-font-bold");
			LoginTitle.Class.Append("sp-white");
			LoginTitle.Value = new ActionResult(User.Title(Title));

			AdvObjectItem LoginNote = Header.Items.AddByDivision("LoginNote", ComponentType.ObjectLink, "sp-login-row sp-center");
			LoginNote.Class.Append("sp-font-bold");
			LoginNote.Class.Append("sp-white");
			LoginNote.Value = new ActionResult(Note);

			// The given Body becomes the body division's Value as it stands; nothing else is added
			// to it.
			AdvObjectItem LoginBody = _Container.Items.AddByDivision("Body", ComponentType.DivisionContainer, "sp-login-body");
			LoginBody.Items = new AdvObjectItems();
			LoginBody.Value = Body;

			// The page header takes BaseUrl, the translated title and, when a business exists, its
			// title as the description.
			using (AdvPageHeader PageHeader = new AdvPageHeader()) {
				PageHeader.Url = BaseUrl;
				PageHeader.SetTitle(User.Title(Title));
				if (User.Business(RunOption) != null) {
					PageHeader.Description = User.Business(RunOption).BusinessTitle;
				}
				// Login is compiled and the page is shown inside both using blocks, so the result
				// is complete before either object is disposed; the JsonList is wrapped in a new
				// Parameters for ShowPage.
				return UltraPage.ShowPage(User, RunOption, PageHeader, ElementCompiler.Compile(User, RunOption, Login, RunOption.DrawOption, BaseDetail), new Parameters(BaseDetail));
			}
		}
	}
}
