/*
 * Drives the running portal over HTTP and checks both the HTML it returns and the database rows
 * behind it. The areas covered are one-time code pages, the captcha image, business authorization
 * providers, registration, two-factor setup, a user's own pages, favourites, user import and
 * rules, groups and setting pages. Each test builds its data through the portal's own save pages
 * with NewGroup and NewUser, and reads results back with Portal.Scalar queries. Tests that need an
 * SMS code start an SmsGateway on a free port with a temp folder, point the SmsZenmerioUrl setting
 * at it, and read the last code from that folder.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Microsoft.Data.SqlClient;
using SmsGatewayStandIn;
using Xunit;

namespace SmartPortal.Tests;

/// <summary>
/// The account, users, groups and access jobs through their pages on the running portal
/// of the "Portal" collection: one-time code links, captcha, OAuth providers, register, two-factor,
/// the user's own pages, users' base, import and rules, groups and the security setting pages.
/// </summary>
[Collection("Portal")]
public class AccountUserGroupTests
{
    /// <summary>
    /// Host of the "Portal" collection, handed in by xUnit; every request and query here goes
    /// through its Url, Client, Get, Post, SignIn and Scalar.
    /// </summary>
    private readonly PortalHost Portal;

    public AccountUserGroupTests(PortalHost Portal)
    {
        this.Portal = Portal;
    }

    [Fact]
    public async Task TheOneTimeCodePageLinksItsRequestNotTheCodeSent()
    {
        // The user is created with the same mobile that is posted below, so the send page has a
        // user for that phone.
        await NewUser("olga", "09120000041", await NewGroup("staff"));
        // A random folder name gives each run its own message store, so LastCode reads only this
        // gateway's codes; the folder is removed once the gateway is disposed.
        string Folder = Path.Combine(Path.GetTempPath(), "sp-sms-" + Path.GetRandomFileName());
        using (SmsGateway Gateway = SmsGateway.Start("127.0.0.2", AccountJobsTests.FreePort(), Folder))
        {
            // Points the portal's SMS address at the local gateway, so the code that is sent lands
            // in Folder.
            Application.AppSettings.AddReplace("SmsZenmerioUrl", Gateway.Address);
            string Page = await Portal.Post("/user/login/otp/send/", false, NewClient(), new[] { ("UserPhone", "09120000041") });
            // Reads the page's Security value, the request token that the page's links are
            // expected to carry.
            string Request = AccountJobsTests.Value(Page, "Security");
            Assert.Contains("/user/logout/?security=" + Request, Page);
            // The code written to the gateway folder must not appear as a security= value anywhere
            // on the page.
            Assert.DoesNotContain("security=" + AccountJobsTests.LastCode(Folder), Page);
        }
        Directory.Delete(Folder, true);
    }

    [Fact]
    public async Task TheCaptchaImageHoldsItsWholeText()
    {
        // The text is sky blue on white and light grey: the rows and columns that hold it stay inside the image.
        for (int i = 0; i < 5; i++)
        {
            using Stream Image = await NewClient().GetStreamAsync(Portal.Url + "/user/captcha/");
            using Bitmap Captcha = new Bitmap(Image);
            // A pixel counts as text when its blue channel exceeds its red by more than 60; white
            // (255,255,255) and light grey have equal channels and give 0, so only the blue text
            // passes.
            Func<int, int, bool> Blue = (X, Y) => { Color C = Captcha.GetPixel(X, Y); return C.B - C.R > 60; };
            // A column counts as text only when more than 6 of its pixels are blue, so a few stray
            // pixels do not widen the span; the rows below use the same rule.
            var Columns = Enumerable.Range(0, Captcha.Width).Where(X => Enumerable.Range(0, Captcha.Height).Count(Y => Blue(X, Y)) > 6).ToList();
            var Rows = Enumerable.Range(0, Captcha.Height).Where(Y => Enumerable.Range(0, Captcha.Width).Count(X => Blue(X, Y)) > 6).ToList();
            Assert.NotEmpty(Columns);
            // The first and last text column and row must keep a margin of at least 3 pixels: for
            // a width of 120 the last column must be below 117. The loop fetches five images so
            // that several random texts are checked.
            Assert.True(Columns.First() > 2 && Columns.Last() < Captcha.Width - 3 && Rows.First() > 2 && Rows.Last() < Captcha.Height - 3);
        }
    }

    [Fact]
    public async Task ABusinessOAuthProviderIsSavedFromItsFormAndItsIconLeavesThePage()
    {
        // The default business owns both the provider row and the form that saves it.
        int Business = Application.DefaultBusiness.BusinessId;
        // The form's Save sends the form to the page's own save address.
        Assert.Contains("submit('page','/save/'", await Portal.Get("/admin/business/authorization/insert/?BusinessId=" + Business));
        // BusinessAuthorizationId 0 makes the save insert a new provider row;
        // AuthorizationParentId takes a group id from NewGroup.
        await Portal.Post("/admin/business/Authorization/save/", true, null, new[] { ("BusinessAuthorizationId", "0"), ("BusinessId", Business.ToString()),
            ("AuthorizationParentId", (await NewGroup("staff")).ToString()), ("AuthorizationProvider", "yahoo"), ("AuthorizationClientID", "client-88"),
            ("AuthorizationClientSecret", "secret-88"), ("AuthorizationRedirectURL", Portal.Url + "/user/oauth/yahoo/") });
        // The secret must be stored exactly as it was posted.
        Assert.Equal("secret-88", Portal.Scalar("select AuthorizationClientSecret from BusinessAuthorizations where AuthorizationClientID='client-88'"));
        try
        {
            // With this flag on, the log-in and register pages list the providers; the finally
            // block turns it off again.
            Application.IsSelectAuthorization = true;
            // The provider's icon goes to the provider's address (_Self), on the log-in and register pages.
            foreach (string Page in new[] { "/user/login/", "/user/register/" })
                Assert.Matches("client_id=client-88[^\"]*','divMain','','_Self'", await Portal.Get(Page, NewClient()));
            // An edited provider's client id is offered at once, in place of the old one.
            await Portal.Post("/admin/business/Authorization/save/", true, null, new[] { ("BusinessAuthorizationId", Portal.Scalar("select BusinessAuthorizationId from BusinessAuthorizations where AuthorizationClientID='client-88'").ToString()),
                ("BusinessId", Business.ToString()), ("AuthorizationParentId", (await NewGroup("staff")).ToString()), ("AuthorizationProvider", "yahoo"), ("AuthorizationClientID", "client-89"),
                ("AuthorizationClientSecret", "secret-88"), ("AuthorizationRedirectURL", Portal.Url + "/user/oauth/yahoo/") });
            // After an edit of the existing row, a fresh log-in page must already show the new
            // client id.
            Assert.Contains("client_id=client-89", await Portal.Get("/user/login/", NewClient()));
        }
        finally
        {
            // The finally block resets the flag, deletes every provider row and nulls the
            // business's Authorazations, so later tests start without this provider.
            Application.IsSelectAuthorization = false;
            Portal.Scalar("delete from BusinessAuthorizations");
            Application.DefaultBusiness.Authorazations = null;
        }
    }

    [Fact]
    public async Task ARegisterCodeJoinsTheGroupChosenOnTheSettingsPageAndAWrongOneSaysWhy()
    {
        int Group = await NewGroup("guests");
        // The register settings offer the groups, a new one too.
        Assert.Matches("id=\"AppRegisterDefaultGroup\"[^>]*>.*value=\"" + Group + "\"", await Portal.Get("/admin/setting/Application/"));
        // The current value is kept for the finally block; when the setting is missing, an empty
        // string is written back.
        string Saved = Application.Settings.Get(SettingBase.AppRegisterDefaultGroup)?.SettingValue;
        await Portal.Post("/admin/setting/save/", true, null, new[] { ("AppRegisterDefaultGroup", Group.ToString()) });
        string Folder = Path.Combine(Path.GetTempPath(), "sp-sms-" + Path.GetRandomFileName());
        try
        {
            using (SmsGateway Gateway = SmsGateway.Start("127.0.0.2", AccountJobsTests.FreePort(), Folder))
            {
                Application.AppSettings.AddReplace("SmsZenmerioUrl", Gateway.Address);
                const string Phone = "09125550042";
                HttpClient Visitor = NewClient();
                // Opening the register page first gives this visitor its cookie session, which the
                // captcha step needs.
                await Portal.Get("/user/register/", Visitor);
                await AccountJobsTests.SolveCaptcha(Portal, Visitor);
                // The first step posts the phone and captcha, and the returned SecurityCode ties
                // the later steps to this request.
                string Security = AccountJobsTests.Value(await Portal.Post("/user/register/", false, Visitor, new[] { ("PhoneNumber", Phone), ("Captcha", "true") }), "SecurityCode");
                // A wrong code ("1") must answer NoDataFound and not register the phone.
                Assert.Contains("NoDataFound", await Portal.Post("/user/register/", false, Visitor, new[] { ("PhoneNumber", Phone), ("SecurityCode", Security), ("UserCode", "1") }));
                // The code read from the gateway completes registration, which answers with a
                // redirect.
                Assert.Contains("location.href", await Portal.Post("/user/register/", false, Visitor, new[] { ("PhoneNumber", Phone), ("SecurityCode", Security), ("UserCode", AccountJobsTests.LastCode(Folder)) }));
                // The new user is named by its phone number and must sit under the group chosen in
                // the settings.
                Assert.Equal(Group, Convert.ToInt32(Portal.Scalar("select ParentId from Users where UserName='" + Phone + "'")));
            }
        }
        finally
        {
            Application.Settings.AddReplace("AppRegisterDefaultGroup", Saved ?? "");
            Directory.Delete(Folder, true);
        }
    }

    [Fact]
    public async Task TheAuthenticatorIsChosenOnTheDefaultsFormAndTheSecondStepLinksItsRequest()
    {
        // The two-factor page links the user's base page.
        int Gina = await NewUser("gina", "09120000043", await NewGroup("staff"));
        // Posting with an empty body still returns the two-factor page, which must link to the
        // user's base page.
        Assert.Contains("/admin/user/base/?userId=" + Gina, await Portal.Post("/admin/user/twofa/?UserId=" + Gina, true, null, new (string, string)[0]));
        Assert.Contains("id=\"LoginType\"", await Portal.Get("/admin/user/base/?userId=" + Gina));

        // At the second step the SMS page's links carry the request, not the code sent.
        string Secret = AccountJobsTests.Value(await Portal.Get("/admin/user/twofa/?UserId=" + Gina), "Token");
        // GetCode is given the same secret, so the posted code matches what the save checks, and
        // two-factor is switched on for this user.
        await Portal.Post("/admin/user/twofa/save/", true, null, new[] { ("UserId", Gina.ToString()), ("SetTwoFactorStatus", "true"), ("Token", Secret),
            ("GeneratedTokenFromUserApp", SmartPlatform.DataControl.User.UserTokensHandler.TwoFactorManager.GetCode(Secret)) });
        // Copies the programs into a list so that Saved lines up with them by index for the
        // restore in finally.
        var Programs = new List<ProgramBase>();
        foreach (ProgramBase Program in Application.DefaultBusiness.Programs)
            Programs.Add(Program);
        var Saved = Programs.Select(P => new ProgramDefaults(P.Defaults)).ToList();
        string Folder = Path.Combine(Path.GetTempPath(), "sp-sms-" + Path.GetRandomFileName());
        try
        {
            // The program defaults' form sets the authenticator (DefaultSecurityThirdParty).
            Assert.Contains("id=\"DefaultSecurityThirdParty\"", await Portal.Get("/admin/program/default/insert/?ProgramId=1"));
            // ProgramDefaultId 0 inserts a row; DefaultSecurityThirdParty is posted as 1, and the
            // database check below expects its stored text.
            var Default = new List<(string, string)> { ("ProgramDefaultId", "0"), ("ProgramId", "1"), ("ApplicationClassId", "1"), ("DefaultSecurity", "2"), ("DefaultSecurityThirdParty", "1") };
            // Every path field gets "/two/" plus its name, so DefaultThemes '/two/Themes' is
            // enough to find this row.
            foreach (string Name in new[] { "Themes", "Directory", "Page", "Object", "Browse", "Complete", "Login", "Alert" }) Default.Add(("Default" + Name, "/two/" + Name));
            Assert.Contains("SaveOk", await Portal.Post("/admin/program/default/save/", true, null, Default));
            Assert.Equal("GoogleAuthenticator", Portal.Scalar("select DefaultSecurityThirdParty from ProgramDefaults where DefaultThemes='/two/Themes'"));
            // The row is removed once it has been checked, so the rows inserted next are the only
            // ones present.
            Portal.Scalar("delete from ProgramDefaults");

            using (AdvUser User = new AdvUser())
            using (RunOption RunOption = new RunOption("StartUp", ActType.Content))
                foreach (ProgramBase Program in Programs)
                {
                    // Each program gets a row with DefaultSecurity 'Normal', and InitialDefault
                    // then runs with a new AdvUser and a StartUp content RunOption.
                    Portal.Scalar("insert into ProgramDefaults(ProgramId,ApplicationClassId,DefaultSecurity,Deleted) values(" + Program.ProgramId + ",1,'Normal',0)");
                    Program.InitialDefault(User, RunOption);
                }
            using (SmsGateway Gateway = SmsGateway.Start("127.0.0.2", AccountJobsTests.FreePort(), Folder))
            {
                Application.AppSettings.AddReplace("SmsZenmerioUrl", Gateway.Address);
                HttpClient Client = NewClient();
                // Signing in the two-factor user leads to the SMS second step, whose page is
                // fetched next.
                await Portal.SignIn(Client, "gina", "Pass-gina1");
                string Page = await Portal.Get("/user/verify/smskey/", Client);
                string Request = AccountJobsTests.Value(Page, "Security");
                // Both the selection link and the logout link must carry the page's request token.
                Assert.Contains("/user/verify/selection/?security=" + Request, Page);
                Assert.Contains("/user/logout/?security=" + Request, Page);
            }
        }
        finally
        {
            // Clears the test rows and puts back each program's saved Defaults by the same index;
            // then the SMS folder is deleted.
            Portal.Scalar("delete from ProgramDefaults");
            for (int i = 0; i < Programs.Count; i++)
                Programs[i].Defaults = Saved[i];
            Directory.Delete(Folder, true);
        }
    }

    [Fact]
    public async Task AUserSeesHisOwnInfoAndNotes()
    {
        int Hugo = await NewUser("hugo", "09120000044", await NewGroup("staff"));
        HttpClient Client = NewClient();
        // A first sign-in from a throwaway client writes a log row that is then moved back to
        // 2001.
        await Portal.SignIn(NewClient(), "hugo", "Pass-hugo1");
        Portal.Scalar("update logs.UserLogs set LogDate='2001-01-01' where UserId=" + Hugo);
        // The second sign-in is the current one, so the info page's earlier log-in must show 2001.
        await Portal.SignIn(Client, "hugo", "Pass-hugo1");
        // The user's e-mail, and his last log-in before this one.
        string Info = await Portal.Post("/user/info/", true, Client, new (string, string)[0]);
        Assert.Contains(">hugo<", Info);
        Assert.Contains(">hugo@example.com<", Info);
        Assert.Contains("2001", Info);
        // Two sign-ins were made, and two rows of LogTypeId 1 are expected for this user.
        Assert.Equal(2, Convert.ToInt32(Portal.Scalar("select count(*) from logs.UserLogs where UserId=" + Hugo + " and LogTypeId=1")));

        Portal.Scalar("insert into UserNotes(UserId,NoteType,NoteName,NoteText,Deleted) values(" + Hugo + ",5,'hugos','mine',0)");
        // A note owned by UserId 1 must not appear on this user's notes page.
        Portal.Scalar("insert into UserNotes(UserId,NoteType,NoteName,NoteText,Deleted) values(1,5,'others','not mine',0)");
        string Notes = await Portal.Post("/user/note/", true, Client, new (string, string)[0]);
        Assert.Contains("hugos", Notes);
        Assert.DoesNotContain("others", Notes);
    }

    [Fact]
    public async Task TheProfilePageDrawsItsActionsNoteUnderItsTabs()
    {
        // By its address (an answer other than HTTP 200 throws): the note of one child is its title and text.
        Assert.Matches(new Regex("</app-tab>.*<split id=\"ActionLayout\"[^>]*><split-left[^>]*><h2 class=\"sp-split-title\">Actions</h2><p class=\"sp-split-note\">program Setting List</p></split-left></split>",
            RegexOptions.Singleline), await Portal.Get("/user/profile/"));
    }

    [Fact]
    public async Task TheCalendarOfTheUserFormIsStoredAndShownAndTheProfileSavesIt()
    {
        int Group = await NewGroup("staff");
        int Vera = await NewUser("vera", "09120000046", Group);
        // The edit posts the user's existing UserId with UserCalendarType 3; the three checks
        // below read it from the table, the edit form and the summary.
        await Portal.Post("/admin/user/save/", true, null, new[] { ("UserId", Vera.ToString()), ("UserActive", "true"), ("UserClass", "1"), ("ParentId", Group.ToString()),
            ("UserName", "vera"), ("FirstName", "vera"), ("LastName", "Test"), ("UserEmail", "vera@example.com"), ("UserMobile", "09120000046"), ("UserCalendarType", "3") });
        Assert.Equal(3, Convert.ToInt32(Portal.Scalar("select UserCalendarType from Users where UserId=" + Vera)));
        Assert.Matches("id=\"UserCalendarType\".*value=\"3\" selected=\"selected\"", await Portal.Get("/admin/user/edit/?UserId=" + Vera));
        Assert.Matches("id=\"UserCalendarType\"[^>]*>3<", await Portal.Get("/admin/user/summary/?UserId=" + Vera));
        // The user's own profile saves his calendar.
        HttpClient Client = NewClient();
        // The calendar value is taken at sign-in, so the profile page of this session shows it.
        await Portal.SignIn(Client, "vera", "Pass-vera1");
        // The sign-in takes it: the session's later pages show it.
        Assert.Matches("id=\"CalendarType\"[^>]*>Persian<", await Portal.Get("/user/profile/", Client));
        // The profile save changes the stored calendar to 1.
        Assert.Contains("SuccessSave", await Portal.Post("/user/profile/save/", true, Client, new[] { ("UserCalendarType", "1"), ("UserZone", "1") }));
        Assert.Equal(1, Convert.ToInt32(Portal.Scalar("select UserCalendarType from Users where UserId=" + Vera)));
    }

    [Fact]
    public async Task AFavoriteIsListedWhereItIsSavedAndDeleted()
    {
        var None = new (string, string)[0];
        // Counts the links to the users page already in the list, so the test does not depend on
        // favourites left by other tests.
        int Before = Regex.Matches(await Portal.Post("/user/favorite/", true, null, None), "href=\"/admin/user/\"").Count;
        string Listed = await Portal.Post("/user/favorite/insert/?Target=ManageUser", true, null, None);
        Assert.Equal(Before + 1, Regex.Matches(Listed, "href=\"/admin/user/\"").Count);
        // The newest favourite's id is the last UserMenuId in the returned list.
        string Id = Regex.Matches(Listed, "UserMenuId=(\\d+)'").Last().Groups[1].Value;
        // This delete passes the id both as MenuId and as UserMenuId; the second delete below
        // passes UserMenuId alone.
        string Left = await Portal.Post("/user/favorite/delete/?MenuId=" + Id + "&UserMenuId=" + Id, true, null, None);
        Assert.Equal(Before, Regex.Matches(Left, "href=\"/admin/user/\"").Count);
        // A delete that names the favourite by its UserMenuId alone deletes it too.
        Id = Regex.Matches(await Portal.Post("/user/favorite/insert/?Target=ManageUser", true, null, None), "UserMenuId=(\\d+)'").Last().Groups[1].Value;
        Left = await Portal.Post("/user/favorite/delete/?UserMenuId=" + Id, true, null, None);
        Assert.Equal(Before, Regex.Matches(Left, "href=\"/admin/user/\"").Count);
        // The delete marks the row with Deleted = 1 and keeps it.
        Assert.Equal(1, Convert.ToInt32(Portal.Scalar("select Deleted from UserMenus where UserMenuId=" + Id)));
    }

    [Fact]
    public async Task UsersBaseImportAndRulesAreSavedAndShown()
    {
        int Group = await NewGroup("importers");
        int Ivan = await NewUser("ivan", "09120000045", Group);
        // The base page's save stores LoginType.
        await Portal.Post("/admin/user/base/save/", true, null, new[] { ("UserId", Ivan.ToString()), ("LoginType", "1") });
        Assert.Equal(1, Convert.ToInt32(Portal.Scalar("select LoginType from Users where UserId=" + Ivan)));

        // A file without ParentId goes to the group chosen: its preview shows the values, its save each row's result.
        using var Body = new ByteArrayContent(Encoding.UTF8.GetBytes("UserName,FirstName,LastName\njane,Jane,Roe\nkurt,Kurt,Roe\n"));
        // The upload is sent as raw octet-stream bytes, with name and folder in the query string.
        Body.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue("application/octet-stream");
        using HttpResponseMessage Upload = await Portal.Client.PostAsync(Portal.Url + "/user/upload/?FileName=users.csv&Directory=/import/", Body);
        // The stored file's address comes from the FileUrl field of the upload's JSON answer.
        string File = Regex.Match(await Upload.Content.ReadAsStringAsync(), "\"FileUrl\":\"([^\"]+)\"").Groups[1].Value;
        string Preview = await Portal.Post("/admin/user/import/revise/", true, null, new[] { ("FileName", File), ("ParentId", Group.ToString()) });
        Assert.Contains("Jane", Preview);
        Assert.Contains("kurt", Preview);
        string Saved = await Portal.Post("/admin/user/import/save/", true, null, new[] { ("FileName", File), ("ParentId", Group.ToString()) });
        // Each of the two data rows must report EditComplete.
        Assert.Equal(2, Regex.Matches(Saved, "EditComplete").Count);
        Assert.Equal(Group, Convert.ToInt32(Portal.Scalar("select ParentId from Users where UserName='kurt'")));

        // The rule form's "..." answers in its Code field (TargetId).
        Assert.Contains("load('/platform/guid/?result=RuleCode','RuleCode','')", await Portal.Get("/admin/studio/setting/rules/insert/?ProgramId=1"));
        // A program rule made in the studio is listed there; the rule page shows it by its title, a switch that sends its change.
        Assert.Contains("Saved", await Portal.Post("/admin/studio/setting/rules/Save/", true, null, new[] { ("ObjectRuleId", ""), ("ProgramId", "0"), ("RuleName", "CanExport"),
            ("RuleTitle", "Can export"), ("RuleCode", Guid.NewGuid().ToString()), ("RuleValue", "1"), ("RuleNote", "") }));
        Assert.Contains(">CanExport<", await Portal.Post("/admin/studio/setting/rules/", true, null, new (string, string)[0]));
        // A rule of the program that the form names is listed under that program, where its save goes back to.
        Assert.Contains("ShowPage('/admin/studio/setting/rules/?ProgramId=1'", await Portal.Post("/admin/studio/setting/rules/Save/", true, null, new[] { ("ObjectRuleId", ""), ("ProgramId", "1"),
            ("RuleName", "CanSend"), ("RuleTitle", "Can send"), ("RuleCode", Guid.NewGuid().ToString()), ("RuleValue", "1"), ("RuleNote", "") }));
        // The rule saved with ProgramId 1 must be listed when the list is asked for that program.
        Assert.Contains(">CanSend<", await Portal.Post("/admin/studio/setting/rules/", true, null, new[] { ("ProgramId", "1") }));
        int Rule = Convert.ToInt32(Portal.Scalar("select ObjectRuleId from ObjectRules where RuleName='CanExport'"));
        string Rules = await Portal.Get("/admin/user/rule/?GroupId=" + Group);
        // The checkbox id is made of the group id and the rule id, for example Rule_7_3.
        Assert.Contains("id=\"Rule_" + Group + "_" + Rule + "\"", Rules);
        Assert.Contains(">Can export<", Rules);
        // The group id goes in the UserId parameter, since groups are rows in Users (see
        // NewGroup).
        Assert.Contains("change(run('/admin/user/rule/save/?UserId=" + Group + "&ObjectRuleId=" + Rule + "&CanUse='+this.checked))", Rules);
        await Portal.Post("/admin/user/rule/save/", true, null, new[] { ("UserId", Group.ToString()), ("ObjectRuleId", Rule.ToString()), ("CanUse", "true") });
        // After the save, the group's checkbox must be checked.
        Assert.Matches("id=\"Rule_" + Group + "_" + Rule + "\"[^>]*checked", await Portal.Get("/admin/user/rule/?GroupId=" + Group));
    }

    [Fact]
    public async Task TheImportsButtonsAnswerInItsMessageBoxAndItsSampleIsTheImportPages()
    {
        string Form = await Portal.Get("/admin/user/import/");
        // The Revise button's answer goes to divUserMessage and does not replace the page.
        Assert.Matches("id=\"Revise\"[^>]*ultra-target=\"divUserMessage\"", Form);
        Assert.Contains("href=\"/admin/user/import/sample/\"", Form);
        Assert.Matches("title=\"ImportExample\"><label[^>]*>ImportExample</label>", Form);
        // The sample page lists the import columns, UserMobile among them.
        Assert.Contains("UserMobile", await Portal.Get("/admin/user/import/sample/"));
    }

    [Fact]
    public async Task AGroupKeepsItsNoteAndAnEmptyOneIsDeleted()
    {
        // The form offers the classes and no parent (0) under the names it gives (ComboValue, ComboTitle, AllowEmpty).
        Assert.Matches("id=\"GroupClass\".*value=\"1\">Administrator<.*id=\"ParentId\"[^>]*><option ultra-value=\"0\" value=\"0\">", await Portal.Get("/admin/group/insert/"));
        await Portal.Post("/admin/group/save/", true, null, new[] { ("GroupId", "0"), ("GroupActive", "true"), ("GroupClass", "1"), ("ParentId", "0"),
            ("GroupName", "interns"), ("GroupTitle", "interns"), ("UserNote", "summer only") });
        // A group is a Users row with ParentId 0, found here by its name.
        object Group = Portal.Scalar("select UserId from Users where UserName='interns' and ParentId=0 and Deleted=0");
        Assert.Equal("summer only", Portal.Scalar("select UserNote from Users where UserId=" + Group));
        // The delete without Confirm is a confirmation page that shows the group's note.
        Assert.Contains("summer only", await Portal.Get("/admin/group/delete/?GroupId=" + Group));
        // Confirm=True carries out the delete.
        await Portal.Get("/admin/group/delete/?Confirm=True&GroupId=" + Group);
        // The row stays in the table and its Deleted bit reads back as true.
        Assert.Equal(true, Portal.Scalar("select Deleted from Users where UserId=" + Group));
    }

    [Fact]
    public async Task TheSecuritySettingPagesOpenUnderTheirCategory()
    {
        // The USER category page must hold these security settings.
        string Page = await Portal.Get("/admin/setting/USER/");
        foreach (string Name in new[] { "AppCaptchaType", "AppHttpTagXSSProtection", "AppAccessControlAllowOrigin", "AppReferrerPolicy" })
            Assert.Contains("id=\"" + Name + "\"", Page);
        // The security page's PLATFORM_ items (label, division) draw as what follows the prefix, no form.
        Assert.DoesNotContain("<form", await Portal.Get("/admin/security/"));
    }

    [Fact]
    public async Task AUserWithoutTheGroupsRightsSavesNoGroup()
    {
        await NewUser("nadia", "09120000051", await NewGroup("staff"));
        HttpClient Client = NewClient();
        // The redirect shows that sign-in worked, so a missing group after the save is down to
        // rights and not to a failed log-in.
        Assert.Contains("location.href", await Portal.SignIn(Client, "nadia", "Pass-nadia1"));
        // The save asks the rights that the insert and edit pages ask.
        await Portal.Post("/admin/group/save/", true, Client, new[] { ("GroupId", "0"), ("GroupActive", "true"), ("GroupClass", "1"), ("ParentId", "0"),
            ("GroupName", "outsiders"), ("GroupTitle", "outsiders") });
        // Scalar returns null when no undeleted row has that name.
        Assert.Null(Portal.Scalar("select UserId from Users where UserName='outsiders' and Deleted=0"));
    }

    /// <summary>
    /// Each client has its own cookie container, so its session stays apart from Portal.Client and
    /// from other clients.
    /// </summary>
    private static HttpClient NewClient()
    {
        return new HttpClient(new HttpClientHandler { CookieContainer = new CookieContainer() });
    }

    /// <summary>
    /// Reuses an undeleted top-level row with that name, so repeated calls with "staff" return the
    /// same id. Otherwise the group page saves it and the query runs again; if still no row exists,
    /// Convert.ToInt32(null) returns 0.
    /// </summary>
    private async Task<int> NewGroup(string Name)
    {
        object Id = Portal.Scalar("select UserId from Users where UserName='" + Name + "' and ParentId=0 and Deleted=0");
        if (Id == null)
        {
            await Portal.Post("/admin/group/save/", true, null, new[] { ("GroupId", "0"), ("GroupActive", "true"), ("GroupClass", "1"), ("ParentId", "0"), ("GroupName", Name), ("GroupTitle", Name) });
            Id = Portal.Scalar("select UserId from Users where UserName='" + Name + "' and ParentId=0 and Deleted=0");
        }
        return Convert.ToInt32(Id);
    }

    /// <summary>The users page's insert, then its password page; the password is "Pass-" + Name + "1".</summary>
    private async Task<int> NewUser(string Name, string Mobile, int Group)
    {
        // An empty UserId makes the save insert a new user under the given group, with the e-mail
        // made from the name.
        await Portal.Post("/admin/user/save/", true, null, new[] { ("UserId", ""), ("UserActive", "true"), ("UserClass", "1"), ("ParentId", Group.ToString()), ("UserName", Name),
            ("FirstName", Name), ("LastName", "Test"), ("UserEmail", Name + "@example.com"), ("UserMobile", Mobile) });
        // Looks up the new user's id by name among the undeleted rows.
        int Id = Convert.ToInt32(Portal.Scalar("select UserId from Users where UserName='" + Name + "' and Deleted=0"));
        // confirm=true applies the password, which SignIn in the tests then uses.
        await Portal.Post("/admin/user/password/?confirm=true", true, null, new[] { ("UserId", Id.ToString()), ("UserPass", "Pass-" + Name + "1") });
        return Id;
    }
}
