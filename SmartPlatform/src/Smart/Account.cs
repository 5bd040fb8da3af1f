/*
 * Serves two account pages: choosing which program a signed-in user works in, and recovering
 * access to an account by email, mobile code or a new password. AccountProgram registers its Draw
 * handler under "/user/program/". Draw reads the next URL segment and switches the user's program
 * through User.SetProgram when that segment names one; otherwise it renders a program picker.
 * AccountRecovery.Recovery reads the segment after the user URL's "/recovery/" and routes to a
 * form builder or to an AccountControl handler. The built-in pages are trees of AdvObjectItem
 * nodes compiled by ElementCompiler, and a stored platform object replaces the built-in form
 * whenever CheckObject finds one.
 */
#pragma warning disable 0168, 0219, 1591
using System;
using System.Xml.Serialization;
using System.Net.Mail;
using System.Data;
using System.Web;
using Microsoft.Net.Http.Headers;
using Microsoft.AspNetCore.Http.Extensions;
using System.Security.Cryptography.X509Certificates;
using Microsoft.IdentityModel.Tokens;
using System.IdentityModel.Tokens.Jwt;
using System.Security.Claims;
using TwoFactorAuthNet;
using Microsoft.AspNetCore.Http;
using System.Security.Cryptography;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using Microsoft.Data.SqlClient;
using System.Data.Odbc;

using System.Data.Common;
using System.ComponentModel.DataAnnotations;
using Microsoft.Extensions.Primitives;
using System.Linq;

namespace Smart {
/// <summary>
/// Holds the program picker; its only state is the static BaseUrl, which both registration and URL
/// parsing rely on.
/// </summary>
public static class AccountProgram {
/// <summary>
/// Registers the picker with Application under the key "platform.Program", with Draw as handler,
/// high security, platform themes and BaseUrl as its address; the returned registration's ActTitle
/// is given the part "language.Program".
/// </summary>
public static void Initial() {
	Application.Add("platform.Program", "Program", AccountProgram.Draw, new ActionType[]{ActionType.Systemic,ActionType.Base,ActionType.Platform,ActionType.Hidden}, SecurityType.High, ThemesType.PlatformThemes, BaseUrl, "Program.png").ActTitle = new AdvObjectPart("language.Program");
}
	/// <summary>
	/// Returns either the result of switching program or the picker page. A user who fails
	/// CheckUser is sent to "/admin/" before anything else is read.
	/// </summary>
	public static ActionResult Draw(AdvUser User, RunOption RunOption, Parameters BaseDetail) {
		if (!User.CheckUser()) {
			return UltraPage.ShowRedirect(User, RunOption, Titles.Redirect, Messages.PleaseWait, "/admin/", BaseDetail);
		}
		// The segment is lower-cased, so "/user/program/Sales/" and "/user/program/sales/" both
		// give "sales"; an empty result skips the switch and goes straight to the picker.
		string ActionTypeStr = Code.GetActionType(User, RunOption, BaseDetail.GetList(), AccountProgram.BaseUrl).ToLower();
		if (!string.IsNullOrEmpty(ActionTypeStr)) {
			switch (ActionTypeStr) {
			// The "platform" segment is mapped to the id -1 and "application" to 0, while named
			// programs pass their real ProgramId; the admin header's two icon links below point at
			// these two segments.
			case "platform":
				ActionMessage m;
				// On success a "redirect" parameter wins over the default page; on failure the
				// note shows the ActionMessage text that SetProgram returned through m.
				if (User.SetProgram(RunOption, User.UserId, User.ParentId, -1, out m)) {
					if (!BaseDetail.IsNullOrEmpty("redirect")) {
						return Application.Run(User, RunOption, BaseDetail["redirect"].ToString(), BaseDetail);
					}
					return UserHandler.DefaultPage(User, RunOption, BaseDetail);
				}
				else {
					return UltraPage.ShowNote(User, RunOption, ResultType.PageRedirect, User.Message(Messages.PleaseSelectProgram), m.Note.ToString(), "", "","");
				}
			case "application":
				ActionMessage m2;
				if (User.SetProgram(RunOption, User.UserId, User.ParentId, 0, out m2)) {
					if (!BaseDetail.IsNullOrEmpty("redirect")) {
						return Application.Run(User, RunOption, BaseDetail["redirect"].ToString(), BaseDetail);
					}
					return UserHandler.DefaultPage(User, RunOption, BaseDetail);
				}
				else {
					return UltraPage.ShowNote(User, RunOption, ResultType.PageRedirect, User.Message(Messages.PleaseSelectProgram), m2.Note.ToString(), "", "","");
				}
			// Any other segment is treated as a program name and looked up in the user's program
			// collection; the picker's menu entries link here through
			// "/user/program/[ProgramName]/".
			default:
				ProgramBase m3 = User.Programs(RunOption)[ActionTypeStr];
				if (m3!=null) {
					ActionMessage m4;
					// A failed switch shows the note carried in m4, as in the two fixed cases.
					if (User.SetProgram(RunOption, User.UserId, User.ParentId, m3.ProgramId, out m4)) {
						if (!BaseDetail.IsNullOrEmpty("redirect")) {
							return Application.Run(User, RunOption, BaseDetail["redirect"].ToString(), BaseDetail);
						}
						else {
							// Unlike the two fixed cases, a successful switch to a named program
							// with no redirect parameter also checks CheckLogin, and users who
							// fail it are sent to "/user/verify/" instead of the default page.
							if (!User.CheckLogin(RunOption)) {
								string redirect = "/user/verify/";
								return UltraPage.ShowRedirect(User, RunOption, Titles.Redirect, Messages.PleaseWait, redirect, BaseDetail);
							}
							else {
								if (!BaseDetail.IsNullOrEmpty("redirect")) {
									return Application.RunApp(User, RunOption, BaseDetail["redirect"].ToString(), RunOption.DeepLevel ++, BaseDetail);
								}
								return UserHandler.DefaultPage(User, RunOption, BaseDetail);
							}
						}
					}
					else {
						return UltraPage.ShowNote(User, RunOption, ResultType.PageRedirect, User.Message(Messages.PleaseSelectProgram), m4.Note.ToString(), "", "","");
					}
				}
				// An unknown program name leaves the switch here and, like an empty segment, falls
				// through to drawing the picker.
				break;
			}
		}
		// Without a program list there is nothing to choose from, so the failure is logged as an
		// error and an error result is returned instead of a page.
		if (User.Programs(RunOption) == null) {
			Application.Savelog(User, RunOption, LogType.Error, ResultType.PageError, "", Application.Title(Titles.SelectProgram), Application.Message(Messages.ErrorInProgramFetch, null));
			return new ActionResult(ResultType.Error, User.Message(Messages.ErrorInProgramFetch));
		}
		// Data holds only the programs marked visible and is disposed when this block ends, so
		// both compile calls below run inside it and must stay there.
		using(AdvData Data = User.Programs(RunOption).ToData(User, RunOption, ProgramChoice.Program, ProgramVisible.Visible)) {
			string programPage = "";
			// A start configuration can name its own picker page; it is used only if CheckObject
			// accepts it, otherwise programPage stays empty and the built-in layout is drawn.
			BaseStart Start = User.GetStart(RunOption);
			if (Start!=null) {
				if (Application.CheckObject(User, RunOption, Start.StartProgramPage)) {
					programPage = Start.StartProgramPage;
				}
			}
			if (!string.IsNullOrEmpty(programPage)) {
				// The custom page's text is compiled as an Ultra template with the program Data;
				// an opened object whose result is not Ok shows a parser-error note that suggests
				// calling support.
				using(ActionResult Result = Application.OpenObject(User, RunOption, programPage, false, BaseDetail.GetList())) {
					if (Result.ResultType == ResultType.Ok) {
						RunOption.Page.Header.SetTitle(User.Title(Titles.SelectProgram));
						RunOption.Page.Header.Url = BaseUrl;
						// An Ultra is created only when RunOption.Object has none yet, so a
						// template already on the object is reused rather than rebuilt from
						// Result.
						if (RunOption.Object.Ultra == null) {
							RunOption.Object.Ultra = new Ultra(Result.ToString());
						}
						return new ActionResult(UltraCompiler.CompileUltra(User, RunOption, RunOption.Object.Ultra, Data, null, BaseDetail.GetList()));
					}
					else {
						return UltraPage.ShowNote(User, RunOption, ResultType.PageRedirect, Titles.SelectProgram, Messages.ErrorInParser, new Enum[]{Suggestions.CallWithSupport}, "","");
					}
				}
			}
			else {
				// Built-in picker: a full-width cover with profile and clock, a header shown only
				// to admins, and a footer menu with one entry per visible program.
				using(AdvObjectItem xObjectPartial1i26g6k2 = new AdvObjectItem("Page", ComponentType.Division)) {
xObjectPartial1i26g6k2.Items = new AdvObjectItems();
// Right-to-left languages add the "sp-rtl" class next to "sp-r" on the outer division.
if (User.Language.IsRightToLeft) {
	xObjectPartial1i26g6k2.Class.Append("sp-r sp-rtl");
}

 AdvObjectItem AdvObject1i26g6k2 = xObjectPartial1i26g6k2.Items.Add("Cover", ComponentType.Division, HtmlDivisionType.NoContainer);
AdvObject1i26g6k2.Items = new AdvObjectItems();
AdvObject1i26g6k2.Class.Append("sp-c-12");
AdvObject1i26g6k2.Class.Append("sp-py-12");
Business xBusiness1i26g6k4 = User.Business(RunOption);
// The cover image URL goes into an inline background style; if GetCover returns null, the
// null-conditional gives null, string.Concat treats it as empty, and the style becomes
// "background:url('');".
AdvObject1i26g6k2.Style = new HtmlStyle(string.Concat("background:url('" , xBusiness1i26g6k4.GetCover(User, RunOption)?.ToString() , "');"));
 AdvObjectItem AdvObject1i26g6k3 = AdvObject1i26g6k2.Items.Add("Banner", ComponentType.Banner, HtmlBannerType.NoContainer);
AdvObject1i26g6k3.Items = new AdvObjectItems();
AdvObject1i26g6k3.AddAttribute(ItemAttribute.ColCount, "12");
// Profile and clock each take 6 of the banner's 12 columns, so together they fill one row.
AdvObject1i26g6k3.Items.Add("Profile",SystemElementType.Profile,HtmlProfileType.WithOutPicture).AddAttribute(ItemAttribute.ColCount, "6");
AdvObject1i26g6k3.Items.Add("Clock",ComponentType.Clock).AddAttribute(ItemAttribute.ColCount, "6");
// Only admin-group users get the header with the Application and Platform links and the search
// box; CurrentProgram is read here for its schema name below.
if (User.IsAdminGroup) {
	ProgramBase CurrentProgram = User.Program(RunOption);
 AdvObjectItem AdvObject1i26g6k4 = xObjectPartial1i26g6k2.Items.Add("Advance", ComponentType.Division, HtmlDivisionType.NoContainer);
AdvObject1i26g6k4.Items = new AdvObjectItems();
AdvObject1i26g6k4.Class.Append("sp-header");
 AdvObjectItem AdvObject1i26g6k5 = AdvObject1i26g6k4.Items.Add("Wrapper", ComponentType.Division, HtmlDivisionType.NoContainer);
AdvObject1i26g6k5.Items = new AdvObjectItems();
AdvObject1i26g6k5.Class.Append("sp-wrapper");
 AdvObjectItem AdvObject1i26g6k6 = AdvObject1i26g6k5.Items.Add("Division", ComponentType.Division, HtmlDivisionType.NoContainer);
AdvObject1i26g6k6.Items = new AdvObjectItems();
AdvObject1i26g6k6.Class.Append("sp-r");
 AdvObjectItem AdvObject1i26g6k7 = AdvObject1i26g6k6.Items.AddByDivision("Buttons", ComponentType.Division, "sp-c-6");
AdvObject1i26g6k7.Items = new AdvObjectItems();
 // The label prefers Application.ApplicationTitle and falls back to the localized Application
 // title when that is empty.
 AdvObjectItem AdvObject1i26g6k8 = AdvObject1i26g6k7.Items.AddByDivision("Application", ComponentType.Icon, "sp-c-6");
AdvObject1i26g6k8.AddAttribute(ItemAttribute.Type, HtmlIconType.IconLabel);
AdvObject1i26g6k8.Title = new AdvObjectPart(User.Title(Titles.Application));
if (!string.IsNullOrEmpty(Application.ApplicationTitle)) {
	AdvObject1i26g6k8.Value = new ActionResult(Application.ApplicationTitle);
}
else {
	AdvObject1i26g6k8.Value = new ActionResult(User.Title(Titles.Application));
}
// This link re-enters Draw through its "application" case, which calls SetProgram with 0.
AdvObject1i26g6k8.Action = User.CreateUrl(RunOption, "/user/program/application/");
AdvObject1i26g6k8.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/application.png"));
// When the current program's schema is anything but "default" (compared ignoring case), the link
// carries Ultra_Type._Self; under the default schema no Ultra_Type is set.
if (!string.Equals(CurrentProgram.ProgramSchema.SchemaName, "default", StringComparison.OrdinalIgnoreCase)) {
	AdvObject1i26g6k8.AddAttribute(ItemAttribute.Ultra_Type,Ultra_Type._Self);
}
 AdvObjectItem AdvObject1i26g6k9 = AdvObject1i26g6k7.Items.AddByDivision("Platform", ComponentType.Icon, "sp-c-6");
AdvObject1i26g6k9.AddAttribute(ItemAttribute.Type, HtmlIconType.IconLabel);
AdvObject1i26g6k9.Title = new AdvObjectPart(User.Title(Titles.Platform));
AdvObject1i26g6k9.Value = new ActionResult(User.Title(Titles.Platform));
// This link re-enters Draw through its "platform" case, which calls SetProgram with -1.
AdvObject1i26g6k9.Action = User.CreateUrl(RunOption, "/user/program/platform/");
AdvObject1i26g6k9.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/platform.png"));
if (!string.Equals(CurrentProgram.ProgramSchema.SchemaName, "default", StringComparison.OrdinalIgnoreCase)) {
	AdvObject1i26g6k9.AddAttribute(ItemAttribute.Ultra_Type,Ultra_Type._Self);
}
 AdvObjectItem AdvObject1i26g6k10 = AdvObject1i26g6k6.Items.AddByDivision("Search", ComponentType.Division, "sp-c-6");
AdvObject1i26g6k10.Items = new AdvObjectItems();
 AdvObjectItem AdvObject1i26g6k11 = AdvObject1i26g6k10.Items.Add("HeaderForm", ComponentType.Form);
AdvObject1i26g6k11.Items = new AdvObjectItems();
// The search form's action is BaseUrl, so a submitted search comes back to this picker.
AdvObject1i26g6k11.Action = new ActionResult(BaseUrl);
AdvObject1i26g6k11.Class.Append("sp-f-simple");
 AdvObjectItem AdvObject1i26g6k12 = AdvObject1i26g6k11.Items.Add("Text", ComponentType.SearchBox);
AdvObject1i26g6k12.Title = new AdvObjectPart(User.Title(Titles.Text));
AdvObject1i26g6k12.Action = new ActionResult("/");
}
 // The footer is added for every user, admin or not.
 AdvObjectItem AdvObject1i26g6k19 = xObjectPartial1i26g6k2.Items.Add("Footer", ComponentType.Banner);
AdvObject1i26g6k19.Items = new AdvObjectItems();
AdvObject1i26g6k19.AddAttribute(ItemAttribute.ColCount, "12");
AdvObject1i26g6k19.AddAttribute(ItemAttribute.ClassContainer, "sp-px-12 sp-auto");
 AdvObjectItem AdvObject1i26g6k20 = AdvObject1i26g6k19.Items.Add("Selector", ComponentType.Section);
AdvObject1i26g6k20.Items = new AdvObjectItems();
AdvObject1i26g6k20.Class.Append("sp-smart-menu");
// The Selector section is bound to the visible-program Data; the Item below is a template whose
// bracketed tokens, such as [ProgramName] and [ProgramTitle], are left unresolved in this method.
AdvObject1i26g6k20.Data = Data;
 AdvObjectItem AdvObject1i26g6k21 = AdvObject1i26g6k20.Items.Add("Item", ComponentType.Division);
AdvObject1i26g6k21.Items = new AdvObjectItems();
AdvObject1i26g6k21.Class.Append("sp-smart-menu-item");
// The "sp-b-[ProgramSchema]" class holds the program's schema token, so this class differs between
// entries.
AdvObject1i26g6k21.Class.Append("sp-b-[ProgramSchema]");
// Each entry links to "/user/program/[ProgramName]/"; a program named "sales" gives
// "/user/program/sales/", which reaches the default case of Draw, unless the name is "platform" or
// "application", which the earlier cases take first.
AdvObject1i26g6k21.Action = User.CreateUrl(RunOption, "/user/program/[ProgramName]/");
AdvObject1i26g6k21.AddAttribute(ItemAttribute.Type, HtmlDivisionType.NoContainer.ToString());
 AdvObjectItem AdvObject1i26g6k22 = AdvObject1i26g6k21.Items.AddByDivision("Icon", ComponentType.Icon, "sp-smart-menu-detail");
AdvObject1i26g6k22.Image = new AdvObjectImage("[ProgramIcon]");
AdvObject1i26g6k22.Title = new AdvObjectPart("[ProgramTitle]");
AdvObject1i26g6k22.Action = User.CreateUrl(RunOption, "/user/program/[ProgramName]/");
AdvObject1i26g6k22.AddAttribute(ItemAttribute.Ultra_Type,Ultra_Type._Self.ToString());
AdvObject1i26g6k22.Class.Append("sp-icon-xlarge");
 AdvObjectItem AdvObject1i26g6k23 = AdvObject1i26g6k21.Items.AddByDivision("Label", ComponentType.Label, "sp-smart-menu-detail");
AdvObject1i26g6k23.Title = new AdvObjectPart("[ProgramTitle]");
AdvObject1i26g6k23.Value = new ActionResult("[ProgramTitle]");
AdvObject1i26g6k23.Action = User.CreateUrl(RunOption, "/user/program/[ProgramName]/");
AdvObject1i26g6k23.AddAttribute(ItemAttribute.Ultra_Type,Ultra_Type._Self.ToString());
				// Header title, header URL and the platform theme are set only on this built-in
				// path; the custom start page sets title and URL but leaves the theme as it was.
				RunOption.Page.Header.SetTitle(User.Title(Titles.SelectProgram));
				RunOption.Page.Header.Url = AccountProgram.BaseUrl;
				RunOption.ThemesType = ThemesType.PlatformThemes;
				// Compiles the tree with the current DrawOption while Data is still open; the
				// outer using disposes the element tree after the call returns.
				return ElementCompiler.Compile(User, RunOption, xObjectPartial1i26g6k2, RunOption.DrawOption, null, BaseDetail.GetList());
				}
			}
		}
	}
	/// <summary>
	/// Base address shared by registration, URL parsing in Draw, the header URL and the search
	/// form; changing it does not change the literal "/user/program/..." links built with
	/// CreateUrl.
	/// </summary>
	static string BaseUrl = "/user/program/";
}
/// <summary>
/// Recovery flow: one entry point that dispatches on a URL segment, form builders for the email,
/// mobile, code and password steps, and hand-offs to AccountControl for the verify, confirm and
/// change steps.
/// </summary>
static class AccountRecovery {
	/// <summary>
	/// Recovery pages use the "login" custom theme when ThemesCompiler finds it, and an empty theme
	/// otherwise; this is set before dispatch, so every branch inherits it.
	/// </summary>
	public static ActionResult Recovery(AdvUser User, RunOption RunOption, Parameters BaseDetail) {
		if (ThemesCompiler.Exist(User, RunOption,"login")) {
			RunOption.ThemesType = ThemesType.CustomThemes;
			RunOption.Themes = "login";
		}
		else {
			RunOption.ThemesType = ThemesType.EmptyThemes;
		}
		// The segment is read relative to the user URL plus "/recovery/" and, unlike in Draw, is
		// not lower-cased, so only the exact lower-case names match. The "/verify/" actions of the
		// email and mobile forms, "/confirm/" of CheckMobile and "/change/" of RecoveryPassword
		// carry the same names as the cases below.
		string ActionTypeStr = Code.GetActionType(User, RunOption, BaseDetail.GetList(), UltraUrl.Combine(Application.DefaultUserUrl, "/recovery/"));
		switch (ActionTypeStr) {
		case "email":
			return RecoveryEmail(User, RunOption, BaseDetail);
		case "mobile":
			return RecoveryMobile(User, RunOption, BaseDetail);
		case "check":
			return CheckMobile(User, RunOption, BaseDetail);
		case "verify":
			return AccountControl.RecoveryVerify(User, RunOption, BaseDetail.GetList());
		case "confirm":
			return AccountControl.ConfirmMobile(User, RunOption, BaseDetail.GetList());
		case "password":
			return RecoveryPassword(User, RunOption, BaseDetail);
		case "change":
			return AccountControl.ChangePassword(User, RunOption, BaseDetail);
		// With no recognised segment, the page offers whichever recovery methods the business
		// enables; with both enabled, the email and mobile pages are appended in that order, and
		// the header title left in place is the mobile one, set second.
		default:
			ActionResult Result = new ActionResult(ResultType.Ok);
			if (User.Business(RunOption) != null) {
				if (User.Business(RunOption).Option.UserRecoveryEmail) {
					Result.Append(RecoveryEmail(User, RunOption, BaseDetail));
				}
				if (User.Business(RunOption).Option.UserRecoveryMobile) {
					Result.Append(RecoveryMobile(User, RunOption, BaseDetail));
				}
			}
			// If neither option is enabled, or there is no business, nothing has been appended,
			// and a note suggesting support is shown instead.
			if (Result.IsNullOrEmpty()) {
				Result.Append(UltraPage.ShowNote(User, RunOption, ResultType.PageRedirect, User.Title(Titles.Recovery), User.Suggestion(Suggestions.CallWithSupport), "", "", ""));
			}
			return Result;
		}
	}
	/// <summary>
	/// Builds the email recovery page. Session caching and the header are set first. A stored
	/// RecoveryEmail object replaces the built-in form when CheckObject finds one, and either
	/// result goes to ShowPage; only the built-in form is wrapped in LoginContainer first.
	/// </summary>
	static ActionResult RecoveryEmail(AdvUser User, RunOption RunOption, Parameters BaseDetail) {
		RunOption.Page.CacheType = CacheType.Sesstion;
		RunOption.Page.Header.SetTitle(User.Message(Messages.RecoveryEmail));
		RunOption.Page.Header.Url = "/" + Application.DefaultAdminUrl;
		ActionResult Result;
		string Title = User.Title(Titles.RecoveryEmail);
		if (Application.CheckObject(User, RunOption, PlatformObject.RecoveryEmail)) {
			Result = Application.OpenObject(User, RunOption, PlatformObject.RecoveryEmail, true, BaseDetail.GetList());
		}
		else {
using(AdvObjectItem xObjectPartial1i26g72v = new AdvObjectItem("Form", ComponentType.Form)) {
xObjectPartial1i26g72v.Items = new AdvObjectItems();
xObjectPartial1i26g72v.Action = User.CreateUrl(RunOption, UltraUrl.Combine(Application.DefaultUserUrl, "/recovery/"));
xObjectPartial1i26g72v.Class.Append("sp-f-flat");
 AdvObjectItem AdvObject1i26g72v = xObjectPartial1i26g72v.Items.Add("Confirm",ComponentType.Hidden);
// The hidden Confirm field carries bool's string form, "True".
AdvObject1i26g72v.Value = new ActionResult(true.ToString());
 AdvObjectItem AdvObject1i26g72w = xObjectPartial1i26g72v.Items.Add("UserEmail",ComponentType.TextBox);
AdvObject1i26g72w.Title = new AdvObjectPart(User.Title(Titles.Email));
AdvObject1i26g72w.ItemConfirm = ConfirmType.Email;
AdvObject1i26g72w.ItemPlaceHolder = User.Title(Titles.Email);
AdvObject1i26g72w.ItemIsRequired = true;
// ItemDataIndex and ItemTabIndex number the fields 0, 1 and 2 in the order email, captcha, send
// button.
AdvObject1i26g72w.ItemDataIndex = 0;
AdvObject1i26g72w.ItemTabIndex = 0;
 AdvObjectItem AdvObject1i26g72x = xObjectPartial1i26g72v.Items.Add("Captcha",ComponentType.Captcha);
AdvObject1i26g72x.Title = new AdvObjectPart(User.Title(Titles.Captcha));
AdvObject1i26g72x.ItemIsRequired = true;
AdvObject1i26g72x.ItemDataIndex = 1;
AdvObject1i26g72x.ItemTabIndex = 1;
 // A fresh code from Code.GetGuid is used as the "security" query value of the send button and the
 // login link on each render; this method does not store it anywhere.
 string SecurityCode = Code.GetGuid(0, "");
 AdvObjectItem AdvObject1i26g72y = xObjectPartial1i26g72v.Items.Add("SendEmail",ComponentType.Button, HtmlButtonType.Form);
AdvObject1i26g72y.Title = new AdvObjectPart(User.Title(Titles.SendEmail));
// The button runs "/verify/" and targets "divRecoveryMessage", the division added just after it,
// so that division's name and the Ultra_Target value must stay equal.
AdvObject1i26g72y.Action = new ActionResult("/verify/?security=" + SecurityCode);
AdvObject1i26g72y.AddAttribute(ItemAttribute.Ultra_Target, "divRecoveryMessage");
AdvObject1i26g72y.AddAttribute(ItemAttribute.Ultra_Type,Ultra_Type.Run);
AdvObject1i26g72y.ItemDataIndex = 2;
AdvObject1i26g72y.ItemTabIndex = 2;
xObjectPartial1i26g72v.Items.Add("divRecoveryMessage", ComponentType.Division, HtmlDivisionType.NoContainer);
 AdvObjectItem AdvObject1i26g730 = xObjectPartial1i26g72v.Items.Add("LoginLink",ComponentType.Label);
// Unlike the button, the login link is built from the full user URL rather than a path relative to
// the form.
AdvObject1i26g730.Action = User.CreateUrl(RunOption, UltraUrl.Combine(Application.DefaultUserUrl, "/login/?security=" + SecurityCode));
AdvObject1i26g730.Value = new ActionResult(User.Title(Titles.Login));
AdvObject1i26g730.AddAttribute(ItemAttribute.Ultra_Model,Ultra_Model.Ultra.ToString());
AdvObject1i26g730.AddAttribute(ItemAttribute.Ultra_Type,Ultra_Type._Self.ToString());
			Result = PlatformAccount.LoginContainer(User, RunOption, Titles.RecoveryEmail, User.Message(Messages.RecoveryEmailNote), ElementCompiler.Compile(User, RunOption, xObjectPartial1i26g72v, RunOption.DrawOption, BaseDetail.GetList()), BaseDetail.GetList());
			}
		}
		return UltraPage.ShowPage(User, RunOption, Application.DefaultAdminUrl, Title, Result, "", "", "", null, BaseDetail);
	}
	/// <summary>
	/// Same shape as RecoveryEmail for a mobile number, with a forgot-password link added; web-app
	/// users get DefaultWebAppUrl prefixed to the form and link URLs.
	/// </summary>
	static ActionResult RecoveryMobile(AdvUser User, RunOption RunOption, Parameters BaseDetail) {
		RunOption.Page.CacheType = CacheType.Sesstion;
		RunOption.Page.Header.SetTitle(User.Message(Messages.RecoveryMobile));
		RunOption.Page.Header.Url = "/" + Application.DefaultAdminUrl;
		ActionResult Result;
		string Title = User.Title(Titles.RecoveryMobile);
		if (Application.CheckObject(User, RunOption, PlatformObject.RecoveryMobile)) {
			Result = Application.OpenObject(User, RunOption, PlatformObject.RecoveryMobile, true, BaseDetail.GetList());
		}
		else {
using(AdvObjectItem xObjectPartial1i26g74z = new AdvObjectItem("Form", ComponentType.Form)) {
xObjectPartial1i26g74z.Items = new AdvObjectItems();
// For PlatformType.WebApp each URL is combined from three parts: the web-app URL, the user URL and
// the path. Every other platform type uses only the last two.
if (User.PlatformType == PlatformType.WebApp) {
	xObjectPartial1i26g74z.Action = User.CreateUrl(RunOption, UltraUrl.Combine(Application.DefaultWebAppUrl, Application.DefaultUserUrl, "/recovery/"));
}
else {
	xObjectPartial1i26g74z.Action = User.CreateUrl(RunOption, UltraUrl.Combine(Application.DefaultUserUrl, "/recovery/"));
}
xObjectPartial1i26g74z.Class.Append("sp-f-flat");
 AdvObjectItem AdvObject1i26g74z = xObjectPartial1i26g74z.Items.Add("UserMobile",ComponentType.TextBox);
AdvObject1i26g74z.Title = new AdvObjectPart(User.Title(Titles.Mobile));
AdvObject1i26g74z.ItemConfirm = ConfirmType.Mobile;
AdvObject1i26g74z.ItemPlaceHolder = User.Title(Titles.Mobile);
AdvObject1i26g74z.ItemIsRequired = true;
AdvObject1i26g74z.ItemDataIndex = 0;
AdvObject1i26g74z.ItemTabIndex = 0;
 AdvObjectItem AdvObject1i26g750 = xObjectPartial1i26g74z.Items.Add("Captcha",ComponentType.Captcha);
AdvObject1i26g750.Title = new AdvObjectPart(User.Title(Titles.Captcha));
AdvObject1i26g750.ItemIsRequired = true;
AdvObject1i26g750.ItemDataIndex = 1;
AdvObject1i26g750.ItemTabIndex = 1;
 // As in the email form, the code is regenerated on each render and used only in the query strings
 // below.
 string SecurityCode = Code.GetGuid(0, "");
 AdvObjectItem AdvObject1i26g751 = xObjectPartial1i26g74z.Items.Add("SendMessage",ComponentType.Button, HtmlButtonType.Form);
AdvObject1i26g751.Title = new AdvObjectPart(User.Title(Titles.SendMessage));
AdvObject1i26g751.Action = new ActionResult("/verify/?security=" + SecurityCode);
AdvObject1i26g751.AddAttribute(ItemAttribute.Ultra_Target, "divRecoveryMessage");
AdvObject1i26g751.AddAttribute(ItemAttribute.Ultra_Type,Ultra_Type.Run);
AdvObject1i26g751.ItemDataIndex = 2;
AdvObject1i26g751.ItemTabIndex = 2;
xObjectPartial1i26g74z.Items.Add("divRecoveryMessage", ComponentType.Division, HtmlDivisionType.NoContainer);
 // This label points back to the recovery entry with no segment, which shows the enabled recovery
 // methods again.
 AdvObjectItem AdvObject1i26g752 = xObjectPartial1i26g74z.Items.Add("Recovery",ComponentType.Label);
AdvObject1i26g752.Value = new ActionResult(User.Title(Titles.ForgotPassword));
if (User.PlatformType == PlatformType.WebApp) {
	AdvObject1i26g752.Action = User.CreateUrl(RunOption, UltraUrl.Combine(Application.DefaultWebAppUrl, Application.DefaultUserUrl, "/recovery/?security=" + SecurityCode));
}
else {
	AdvObject1i26g752.Action = User.CreateUrl(RunOption, UltraUrl.Combine(Application.DefaultUserUrl, "/recovery/?security=" + SecurityCode));
}
AdvObject1i26g752.AddAttribute(ItemAttribute.Ultra_Type,Ultra_Type._Self.ToString());
 AdvObjectItem AdvObject1i26g754 = xObjectPartial1i26g74z.Items.Add("Login",ComponentType.Label);
AdvObject1i26g754.Value = new ActionResult(User.Title(Titles.Login));
if (User.PlatformType == PlatformType.WebApp) {
	AdvObject1i26g754.Action = User.CreateUrl(RunOption, UltraUrl.Combine(Application.DefaultWebAppUrl, Application.DefaultUserUrl, "/Login/?security=" + SecurityCode));
}
else {
	AdvObject1i26g754.Action = User.CreateUrl(RunOption, UltraUrl.Combine(Application.DefaultUserUrl, "/Login/?security=" + SecurityCode));
}
AdvObject1i26g754.AddAttribute(ItemAttribute.Ultra_Type,Ultra_Type._Self.ToString());
			// Only the built-in form gets the LoginContainer wrapper with the RecoveryMobileNote
			// text; a stored object is passed to ShowPage as opened.
			Result = PlatformAccount.LoginContainer(User, RunOption, Titles.RecoveryMobile, User.Message(Messages.RecoveryMobileNote), ElementCompiler.Compile(User, RunOption, xObjectPartial1i26g74z, RunOption.DrawOption, BaseDetail.GetList()), BaseDetail.GetList());
			}
		}
		return UltraPage.ShowPage(User, RunOption, Application.DefaultAdminUrl, Title, Result, "", "", "", null, BaseDetail);
	}
	/// <summary>
	/// Shows the step where a confirmation code is entered for a mobile number. The header title
	/// reuses the RecoveryMobile message, while the page title is ConfirmMobile and the container
	/// title is Titles.Check.
	/// </summary>
	public static ActionResult CheckMobile(AdvUser User, RunOption RunOption, Parameters BaseDetail) {
		RunOption.Page.CacheType = CacheType.Sesstion;
		RunOption.Page.Header.SetTitle(User.Message(Messages.RecoveryMobile));
		RunOption.Page.Header.Url = "/" + Application.DefaultAdminUrl;
		ActionResult Result;
		string Title = User.Title(Titles.ConfirmMobile);
		if (Application.CheckObject(User, RunOption, PlatformObject.ConfirmMobile)) {
			Result = Application.OpenObject(User, RunOption, PlatformObject.ConfirmMobile, true, BaseDetail.GetList());
		}
		else {
using(AdvObjectItem xObjectPartial1i26g78a = new AdvObjectItem("LoginForm", ComponentType.Form)) {
xObjectPartial1i26g78a.Items = new AdvObjectItems();
xObjectPartial1i26g78a.Action = User.CreateUrl(RunOption, UltraUrl.Combine(Application.DefaultUserUrl, "/recovery/"));
// Ultra_Submit gives the form a "/confirm/" submit path besides the Confirm button's action; both
// name the "confirm" case of Recovery, which calls AccountControl.ConfirmMobile.
xObjectPartial1i26g78a.AddAttribute(ItemAttribute.Ultra_Submit, "/confirm/");
xObjectPartial1i26g78a.Class.Append("sp-f-flat");
 // The hidden Mobile field is marked required but is given no value in this method.
 AdvObjectItem AdvObject1i26g78a = xObjectPartial1i26g78a.Items.Add("Mobile",ComponentType.Hidden);
AdvObject1i26g78a.Title = new AdvObjectPart(User.Title(Titles.Mobile));
AdvObject1i26g78a.ItemIsRequired = true;
 // The confirmation code is entered in a password-type text box rather than a plain one.
 AdvObjectItem AdvObject1i26g78b = xObjectPartial1i26g78a.Items.Add("ConfirmCode",ComponentType.TextBox, HtmlTextType.Password);
AdvObject1i26g78b.Title = new AdvObjectPart(User.Title(Titles.ConfirmCode));
AdvObject1i26g78b.ItemIsRequired = true;
AdvObject1i26g78b.ItemDataIndex = 0;
AdvObject1i26g78b.ItemTabIndex = 0;
 AdvObjectItem AdvObject1i26g78c = xObjectPartial1i26g78a.Items.Add("Captcha",ComponentType.Captcha);
AdvObject1i26g78c.Title = new AdvObjectPart(User.Title(Titles.Captcha));
AdvObject1i26g78c.ItemIsRequired = true;
AdvObject1i26g78c.ItemDataIndex = 1;
AdvObject1i26g78c.ItemTabIndex = 1;
 string SecurityCode = Code.GetGuid(0, "");
 // The visible Confirm button runs "/confirm/" into "divLoginResult"; a second item, also named
 // "Confirm", follows as a Submit-type button with the "sp-none" class.
 AdvObjectItem AdvObject1i26g78d = xObjectPartial1i26g78a.Items.Add("Confirm",ComponentType.Button, HtmlButtonType.Form);
AdvObject1i26g78d.Title = new AdvObjectPart(User.Title(Titles.Confirm));
AdvObject1i26g78d.Action = new ActionResult("/confirm/?security=" + SecurityCode);
AdvObject1i26g78d.AddAttribute(ItemAttribute.Ultra_Target, "divLoginResult");
AdvObject1i26g78d.AddAttribute(ItemAttribute.Ultra_Type,Ultra_Type.Run);
AdvObject1i26g78d.ItemDataIndex = 2;
AdvObject1i26g78d.ItemTabIndex = 2;
 AdvObjectItem AdvObject1i26g78f = xObjectPartial1i26g78a.Items.AddByDivision("Confirm",ComponentType.Button, "sp-none");
AdvObject1i26g78f.AddAttribute(ItemAttribute.Type,HtmlButtonType.Submit.ToString());
AdvObject1i26g78f.Title = new AdvObjectPart(User.Title(Titles.Confirm));
 AdvObjectItem AdvObject1i26g78g = xObjectPartial1i26g78a.Items.Add("Login",ComponentType.Label);
AdvObject1i26g78g.Value = new ActionResult(User.Title(Titles.Login));
AdvObject1i26g78g.Action = User.CreateUrl(RunOption, UltraUrl.Combine(Application.DefaultUserUrl, "/Login/?security=" + SecurityCode));
AdvObject1i26g78g.AddAttribute(ItemAttribute.Ultra_Type,Ultra_Type._Self.ToString());
// The target division is added last, after the Login link; the Confirm button's Ultra_Target
// refers to it by this name.
xObjectPartial1i26g78a.Items.Add("divLoginResult", ComponentType.Division, HtmlDivisionType.NoContainer);
			Result = PlatformAccount.LoginContainer(User, RunOption, Titles.Check, User.Message(Messages.ConfirmMobileNote), ElementCompiler.Compile(User, RunOption, xObjectPartial1i26g78a, RunOption.DrawOption, BaseDetail.GetList()), BaseDetail.GetList());
			}
		}
		return UltraPage.ShowPage(User, RunOption, Application.DefaultAdminUrl, Title, Result, "", "", "", null, BaseDetail);
	}
	/// <summary>
	/// Builds the new-password form. It needs a "SecurityCode" parameter, and without one it
	/// returns a not-enough-parameters note suggesting a retry. Unlike the other builders, it sets
	/// no cache type or header and does not pass its result through ShowPage.
	/// </summary>
	public static ActionResult RecoveryPassword(AdvUser User, RunOption RunOption, Parameters BaseDetail) {
		string SecurityCode = "";
		if (BaseDetail.IsNullOrEmpty("SecurityCode")) {
			return UltraPage.ShowNote(User, RunOption, ResultType.PageRedirect, Titles.Recovery, Messages.ErrorNotEnoughParam, new Enum[]{Suggestions.TryAgain}, "","");
		}
		SecurityCode = BaseDetail["SecurityCode"].ToString();
			// Once the code is present, a stored RecoveryPassword object is returned directly,
			// without any wrapper.
			if (Application.CheckObject(User, RunOption, PlatformObject.RecoveryPassword)) {
				return Application.OpenObject(User, RunOption, PlatformObject.RecoveryPassword, true, BaseDetail.GetList());
			}
else {
using(AdvObjectItem xObjectPartial1i26g7b1 = new AdvObjectItem("LoginForm", ComponentType.Form)) {
xObjectPartial1i26g7b1.Items = new AdvObjectItems();
xObjectPartial1i26g7b1.Action = User.CreateUrl(RunOption, UltraUrl.Combine(Application.DefaultUserUrl, "/recovery/"));
xObjectPartial1i26g7b1.Class.Append("sp-f-flat");
// The received code is carried forward in a hidden SecurityCode field and in the Change button's
// query, so the request to the "change" step includes the same code that reached this page; that
// query key is "Security" with a capital S, while the links below use "security".
xObjectPartial1i26g7b1.Items.Add("SecurityCode",ComponentType.Hidden).Value = new ActionResult(SecurityCode);
 AdvObjectItem AdvObject1i26g7b1 = xObjectPartial1i26g7b1.Items.Add("Password",ComponentType.TextBox, HtmlTextType.Password);
AdvObject1i26g7b1.Title = new AdvObjectPart(User.Title(Titles.Password));
AdvObject1i26g7b1.ItemIsRequired = true;
AdvObject1i26g7b1.ItemDataIndex = 0;
AdvObject1i26g7b1.ItemTabIndex = 0;
 AdvObjectItem AdvObject1i26g7b2 = xObjectPartial1i26g7b1.Items.Add("PasswordConfirm",ComponentType.TextBox, HtmlTextType.Password);
AdvObject1i26g7b2.Title = new AdvObjectPart(User.Title(Titles.Confirm));
AdvObject1i26g7b2.ItemIsRequired = true;
AdvObject1i26g7b2.ItemDataIndex = 1;
AdvObject1i26g7b2.ItemTabIndex = 1;
 // Password and PasswordConfirm are numbered 0 and 1, and the Change button 2; its "/change/"
 // action names the case of Recovery that calls AccountControl.ChangePassword.
 AdvObjectItem AdvObject1i26g7b3 = xObjectPartial1i26g7b1.Items.Add("Change",ComponentType.Button, HtmlButtonType.Form);
AdvObject1i26g7b3.Title = new AdvObjectPart(User.Title(Titles.Change));
AdvObject1i26g7b3.Action = new ActionResult("/change/?Security=" + SecurityCode);
AdvObject1i26g7b3.AddAttribute(ItemAttribute.Ultra_Target, "divRecovery");
AdvObject1i26g7b3.AddAttribute(ItemAttribute.Ultra_Type,Ultra_Type.Run);
AdvObject1i26g7b3.ItemDataIndex = 2;
AdvObject1i26g7b3.ItemTabIndex = 2;
 AdvObjectItem AdvObject1i26g7b4 = xObjectPartial1i26g7b1.Items.AddByDivision("Password",ComponentType.Button, "sp-none");
AdvObject1i26g7b4.AddAttribute(ItemAttribute.Type,HtmlButtonType.Submit.ToString());
AdvObject1i26g7b3.Title = new AdvObjectPart(User.Title(Titles.Change));
xObjectPartial1i26g7b1.Items.Add("divRecovery", ComponentType.Division, HtmlDivisionType.NoContainer);
 AdvObjectItem AdvObject1i26g7b5 = xObjectPartial1i26g7b1.Items.Add("Recovery",ComponentType.Label);
AdvObject1i26g7b5.Value = new ActionResult(User.Title(Titles.ForgotPassword));
AdvObject1i26g7b5.Action = User.CreateUrl(RunOption, UltraUrl.Combine(Application.DefaultUserUrl, "/recovery/?security=" + SecurityCode));
AdvObject1i26g7b5.AddAttribute(ItemAttribute.Ultra_Type,Ultra_Type._Self.ToString());
 AdvObjectItem AdvObject1i26g7b7 = xObjectPartial1i26g7b1.Items.Add("Login",ComponentType.Label);
AdvObject1i26g7b7.Value = new ActionResult(User.Title(Titles.Login));
AdvObject1i26g7b7.Action = User.CreateUrl(RunOption, UltraUrl.Combine(Application.DefaultUserUrl, "/Login/?security=" + SecurityCode));
AdvObject1i26g7b7.AddAttribute(ItemAttribute.Ultra_Type,Ultra_Type._Self.ToString());
				// Only LoginContainer wraps this form, with the RecoveryPasswordNote text.
				return PlatformAccount.LoginContainer(User, RunOption, Titles.RecoveryPassword, User.Message(Messages.RecoveryPasswordNote), ElementCompiler.Compile(User, RunOption, xObjectPartial1i26g7b1, RunOption.DrawOption, BaseDetail.GetList()), BaseDetail.GetList());
				}
			}
	}
}
}
