using System;
using System.Collections.Generic;
using System.IdentityModel.Tokens.Jwt;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Microsoft.Data.SqlClient;
using Microsoft.IdentityModel.Tokens;
using SmsGatewayStandIn;
using Xunit;

namespace SmartPortal.Tests;

/// <summary>
/// The account, users, groups and access jobs on the running portal of the
/// "Portal" collection: each posts what the page's form sends, as the administrator (Portal.Client)
/// or as a visitor with a session of his own, and reads what the page or the database shows. Codes
/// sent by SMS go to the SMS gateway stand-in started here.
/// </summary>
[Collection("Portal")]
public class AccountJobsTests
{
    /// <summary>
    /// The shared host of the "Portal" collection: its Client acts as the administrator, Url is the
    /// base address, and Scalar runs SQL against the portal's database and gives the first value,
    /// or null when no row comes back.
    /// </summary>
    private readonly PortalHost Portal;

    /// <summary>
    /// xUnit hands every test class of the collection the same host instance.
    /// </summary>
    public AccountJobsTests(PortalHost Portal)
    {
        this.Portal = Portal;
    }

    /// <summary>
    /// Covers the insert form, the update of an existing user, a user setting, a group's access and
    /// rule rows, the refusal of a user without rights, and deletion that spares the administrator.
    /// </summary>
    [Fact]
    public async Task TheAdministratorKeepsUsersAndGroupsAPlainUserIsRefused()
    {
        // The new user's form shows its first tab and offers the classes and groups by their titles.
        string Form = await Get(Portal.Client, "/admin/user/insert/");
        // The first tab is rendered open, and the class list shows titles while posting ids.
        Assert.Contains("<tab-body id=\"GlobalTab\" class=\"sp-tab-content sp-block\"", Form);
        Assert.Contains("<option ultra-value=\"1\" value=\"1\">Administrator</option>", Form);
        // NewGroup reuses a group of that name, so a rerun on the same database adds no duplicate.
        int Group = await NewGroup("clerks");
        int Fay = await NewUser("fay", "09120000021", Group);
        // The search filtered by ParentId lists the members of the group.
        Assert.Contains(">fay<", await Get(Portal.Client, "/admin/user/search/?ParentId=" + Group));
        // A save carrying an existing UserId updates that row; NewUser posts an empty UserId,
        // which inserts.
        await Post(Portal.Client, "/admin/user/save/", ("UserId", Fay.ToString()), ("UserActive", "true"), ("UserClass", "1"), ("ParentId", Group.ToString()), ("UserName", "fay"), ("FirstName", "Faye"), ("LastName", "Test"), ("UserImg", "/files/fay.png"));
        // The new first name and image path must both reach the row.
        Assert.Equal("Faye", Portal.Scalar("select FirstName from Users where UserId=" + Fay));
        Assert.Equal("/files/fay.png", Portal.Scalar("select UserImg from Users where UserId=" + Fay));
        // The user's settings page (/admin/user/setting/ posts to /admin/user/property/).
        Assert.Contains("SettingName", await Get(Portal.Client, "/admin/user/setting/?UserId=" + Fay));
        // An empty UserSettingId makes the save add a new setting row.
        await Post(Portal.Client, "/admin/user/property/save/", ("UserId", Fay.ToString()), ("UserSettingId", ""), ("ProgramId", "1"), ("ObjectId", "0"), ("SettingPlatform", "1"), ("SettingName", "Theme"), ("SettingValue", "dark"));
        Assert.Equal("dark", Portal.Scalar("select SettingValue from UserSettings where UserId=" + Fay + " and SettingName='Theme'"));
        // A group's access to an object (/admin/access/) is a row of the group.
        Portal.Scalar("insert into Objects(ProgramId,ObjectParent,ObjectCode,ObjectType,ObjectName,ObjectTitle,ObjectQuery,ObjectBase,ObjectPlatform,Deleted) values(0,0,NEWID(),1,'Orders','Orders','select 1',0,0,0)");
        // Scalar gives an object, so the id is turned into text to post it as a form value.
        string Object = Portal.Scalar("select ObjectId from Objects where ObjectName='Orders'").ToString();
        // ObjectCount tells the page how many indexed rows (suffix _0 up to _n-1) to read; here
        // one row for the new object, plus rule 7 for the group.
        await Post(Portal.Client, "/admin/access/save/", ("ObjectCount", "1"), ("GroupId", Group.ToString()), ("ProgramId", "0"), ("ObjectId_0", Object), ("CanView_0", "true"), ("Rule_" + Group + "_7", "true"));
        // Groups are rows of Users, so the group's access row is keyed by UserId equal to the
        // group id.
        Assert.Equal(true, Portal.Scalar("select CanView from UserAccesses where UserId=" + Group + " and ObjectId=" + Object));
        // Its rule boxes, named Rule_{GroupId}_{RuleId}, are rows of the group by their rule id.
        Assert.Equal(true, Portal.Scalar("select CanUse from UserRules where UserId=" + Group + " and ObjectRuleId=7"));
        // The grid of another program posts that program's id with its rights.
        Assert.Contains("id=\"ProgramId\" class=\"sp-r\" aria-disabled=\"false\" autocomplete=\"off\">1<", await Get(Portal.Client, "/admin/access/search/?GroupId=" + Group + "&ProgramId=1"));

        // Fay's group has no right to the users page: her insert is refused.
        HttpClient Plain = NewClient();
        // The plain user's own session must exist, or the refusal below would only show that
        // nobody was signed in.
        Assert.Contains("location.href", await Portal.SignIn(Plain, "fay", "Pass-fay1"));
        await Post(Plain, "/admin/user/save/", ("UserId", ""), ("UserClass", "1"), ("ParentId", Group.ToString()), ("UserName", "ghost"), ("FirstName", "G"), ("LastName", "H"));
        // No row named ghost proves the insert was refused, not just hidden.
        Assert.Null(Portal.Scalar("select UserId from Users where UserName='ghost'"));

        // The administrator account is never deleted; another user is.
        await Get(Portal.Client, "/admin/user/delete/?Confirm=True&UserId=" + Portal.Scalar("select UserId from Users where UserName='administrator'"));
        // Both deletes are confirmed the same way; only the administrator's must be ignored.
        await Get(Portal.Client, "/admin/user/delete/?Confirm=True&UserId=" + Fay);
        // Deletion sets the Deleted flag and keeps the row, which is why the deleted user can
        // still be read back.
        Assert.Equal(false, Portal.Scalar("select Deleted from Users where UserName='administrator'"));
        Assert.Equal(true, Portal.Scalar("select Deleted from Users where UserId=" + Fay));
    }

    /// <summary>
    /// Covers a wrong and a right password, log-out, the direct address by security code, and the
    /// captcha and block thresholds.
    /// </summary>
    [Fact]
    public async Task AUserSignsInAndOutDirectlyAndIsBlockedAfterFailures()
    {
        // NewUser gives the password "Pass-" + name + "1", so the right password here is
        // Pass-carl1.
        int Carl = await NewUser("carl", "09120000022", await NewGroup("staff"));
        // The password is kept as its MD5 hash, which the log-in procedure compares.
        Assert.Equal(MD5.HashData(Encoding.ASCII.GetBytes("Pass-carl1")), (byte[])Portal.Scalar("select UserPass from Users where UserId=" + Carl));
        // A fresh client has no session, so the sign-in below starts from nothing.
        HttpClient Client = NewClient();
        // One wrong character in the password is enough to get no redirect.
        Assert.DoesNotContain("location.href", await Portal.SignIn(Client, "carl", "Pass-carl2"));
        // A successful sign-in redirects to the portal's /admin/ page.
        Assert.Contains(Portal.Url + "/admin/\"", await Portal.SignIn(Client, "carl", "Pass-carl1"));
        // The password page shows its OldPass field only to a signed-in user, which makes it the
        // test's check for a live session.
        Assert.Contains("OldPass", await Get(Client, "/user/password/"));
        await Get(Client, "/user/logout/");
        // After log-out the same cookies no longer carry a session.
        Assert.DoesNotContain("OldPass", await Get(Client, "/user/password/"));

        // The direct address signs in by the user's security code and opens the path after it.
        string Code = Portal.Scalar("select SecurityCode from Users where UserId=" + Carl).ToString();
        // The redirect target is whatever path follows the security code in the address, here
        // /user/password/.
        Assert.Contains(Portal.Url + "/user/password/\"", await (await NewClient().GetAsync(Portal.Url + "/user/direct/" + Code + "/user/password/")).Content.ReadAsStringAsync());
        // A random code matches no user, so nobody is signed in.
        Assert.DoesNotContain("location.href", await Get(NewClient(), "/user/direct/" + Guid.NewGuid() + "/"));

        // The thresholds are static and shared by the whole collection, so the old values are kept
        // for the finally block.
        int Captcha = Application.UserCaptchaCount, Block = Application.UserBlockCount;
        try
        {
            // With these numbers the captcha appears after two failures and the session is blocked
            // after four.
            Application.UserCaptchaCount = 2;
            Application.UserBlockCount = 4;
            HttpClient Intruder = NewClient();
            await Portal.SignIn(Intruder, "carl", "wrong");
            // The second failure reaches the captcha threshold of 2, so the reply now holds the
            // captcha element.
            Assert.Contains("id=\"Captcha\"", await Portal.SignIn(Intruder, "carl", "wrong"));
            // Without the captcha even the right password is refused.
            Assert.DoesNotContain("location.href", await Portal.SignIn(Intruder, "carl", "Pass-carl1"));
            // Raising the captcha threshold takes the captcha out of the way, leaving only the
            // block count to refuse the right password below.
            Application.UserCaptchaCount = 100;
            await Portal.SignIn(Intruder, "carl", "wrong");
            await Portal.SignIn(Intruder, "carl", "wrong");
            // More failures reach the block count of 4, and even the right password is refused for
            // this session.
            Assert.DoesNotContain("location.href", await Portal.SignIn(Intruder, "carl", "Pass-carl1"));
            // A new client with no cookies still signs in, so the block holds for the intruder's
            // session, not for the account.
            Assert.Contains("location.href", await Portal.SignIn(NewClient(), "carl", "Pass-carl1"));
        }
        finally
        {
            // Restored even when an assertion fails, so later tests see the usual thresholds.
            Application.UserCaptchaCount = Captcha;
            Application.UserBlockCount = Block;
        }
    }

    /// <summary>
    /// Covers registration by SMS code, sign-in by a one-time SMS code from another browser, and
    /// password recovery by a code sent to the mobile.
    /// </summary>
    [Fact]
    public async Task AVisitorRegistersWithAnSmsCodeSignsInWithOneAndRecoversHisPassword()
    {
        // A folder of its own per run, where the gateway writes one file per message and LastCode
        // reads them.
        string Folder = Path.Combine(Path.GetTempPath(), "sp-sms-" + Path.GetRandomFileName());
        int Group = await NewGroup("members");
        // Disposing the gateway at the end of the block stops it before its folder is deleted.
        using (SmsGateway Gateway = SmsGateway.Start("127.0.0.2", FreePort(), Folder))
        {
            // The portal's SMS address now points at the local gateway, so every code it sends
            // lands in Folder.
            Application.AppSettings.AddReplace("SmsZenmerioUrl", Gateway.Address);
            // New registrations join the test's group, which is checked through ParentId below.
            Application.Settings.AddReplace("AppRegisterDefaultGroup", Group.ToString());
            const string Phone = "09125550001";
            HttpClient Visitor = NewClient();
            // The first GET opens the visitor's session, which the captcha is checked against.
            await Get(Visitor, "/user/register/");
            await SolveCaptcha(Portal, Visitor);
            // The first step answers with a page whose hidden SecurityCode field ties the later
            // steps to this registration.
            string Security = Value(await Post(Visitor, "/user/register/", ("PhoneNumber", Phone), ("Captcha", "true")), "SecurityCode");
            // A code of "1" is not the one that was sent, so no user may be created yet.
            await Post(Visitor, "/user/register/", ("PhoneNumber", Phone), ("SecurityCode", Security), ("UserCode", "1"));
            Assert.Null(Portal.Scalar("select UserId from Users where UserName='" + Phone + "'"));
            // Only the code the gateway last received completes the registration.
            Assert.Contains("location.href", await Post(Visitor, "/user/register/", ("PhoneNumber", Phone), ("SecurityCode", Security), ("UserCode", LastCode(Folder))));
            // The phone number becomes both the user name and the mobile of the new user.
            Assert.Equal(Group, Convert.ToInt32(Portal.Scalar("select ParentId from Users where UserName='" + Phone + "' and UserMobile='" + Phone + "'")));

            // The one-time SMS code signs him in from another browser.
            HttpClient Other = NewClient();
            // The send step answers with a Security value that the confirm step must carry back.
            string Request = Value(await Post(Other, "/user/login/otp/send/", ("UserPhone", Phone)), "Security");
            // The wrong code leaves the second browser signed out.
            Assert.DoesNotContain("location.href", await Post(Other, "/user/login/otp/confirm/", ("UserPhone", Phone), ("Security", Request), ("UserCode", "1")));
            // LastCode now reads the message of this send, which is newer than the registration's.
            Assert.Contains("location.href", await Post(Other, "/user/login/otp/confirm/", ("UserPhone", Phone), ("Security", Request), ("UserCode", LastCode(Folder))));

            // Recovery: the code sent to his mobile leads to the page that sets a new password.
            HttpClient Forgot = NewClient();
            // As with registration, the GET opens the session that the captcha is solved in.
            await Get(Forgot, "/user/recovery/");
            await SolveCaptcha(Portal, Forgot);
            await Post(Forgot, "/user/recovery/verify/", ("UserMobile", Phone), ("Captcha", "true"));
            // The confirm step's reply holds the link to the change page, with a SecurityCode in
            // its query.
            string Link = await Post(Forgot, "/user/recovery/confirm/", ("Mobile", Phone), ("ConfirmCode", LastCode(Folder)), ("Captcha", "true"));
            // The pattern takes capital letters, digits and dashes after SecurityCode=; it is
            // empty when the link is missing.
            string Code = Regex.Match(Link, "SecurityCode=([A-Z0-9-]+)").Groups[1].Value;
            await Post(Forgot, "/user/recovery/change/", ("SecurityCode", Code), ("Password", "Mine-New1"), ("PasswordConfirm", "Mine-New1"));
            // Signing in with the new password from a fresh client shows that the change reached
            // the account.
            Assert.Contains("location.href", await Portal.SignIn(NewClient(), Phone, "Mine-New1"));
        }
        // Removed after the gateway is disposed, outside its block; the folder is not removed when
        // an assertion fails first.
        Directory.Delete(Folder, true);
    }

    /// <summary>
    /// A Profile object whose structure is OneTimePassword registers a mobile number on
    /// confirmation with the code sent to it.
    /// </summary>
    [Fact]
    public async Task AOneTimePasswordProfileRegistersWithTheCodeSentToTheNumber()
    {
        string Folder = Path.Combine(Path.GetTempPath(), "sp-sms-" + Path.GetRandomFileName());
        int Group = await NewGroup("onetime");
        // The wizard adds the standard object types, among them Profile, which is read by name
        // next.
        Assert.Contains("SavedSuccessful", await Post(Portal.Client, "/admin/studio/setting/type/wizard/"));
        string Type = Portal.Scalar("select ObjectTypeId from ObjectTypes where ObjectTypeName='Profile' and Deleted=0").ToString();
        // ObjectStructure OneTimePassword gives the object its send and confirm steps under its
        // URL, /onetimedemo/.
        Assert.Contains("SaveCompleted", await Post(Portal.Client, "/admin/object/save/", ("ProgramId", "1"), ("ObjectName", "OneTimeDemo"), ("ObjectCode", Guid.NewGuid().ToString()),
            ("ObjectTitle", "OneTimeDemo"), ("ObjectUrl", "/onetimedemo/"), ("ObjectType", Type), ("ObjectPlatform", "0"), ("ObjectStructure", "OneTimePassword")));
        string Id = Portal.Scalar("select ObjectId from Objects where ObjectName='OneTimeDemo' and Deleted=0").ToString();
        // The Mobile detail is the field that the _LoginField option below names.
        await Post(Portal.Client, "/admin/object/detail/save/", ("ObjectDetailId", ""), ("ObjectId", Id), ("ParentId", "0"), ("DetailLocation", "0"), ("DetailCode", Guid.NewGuid().ToString()),
            ("DetailName", "Mobile"), ("DetailTitle", "Mobile"), ("FieldName", "Mobile"), ("DetailType", "1"), ("DetailOption", ""));
        // The profile's log-in options (its new users join Group) and a save step that answers plain text.
        foreach (var (Name, Value) in new[] { ("_LoginType", "mobile"), ("_LoginGroup", Group.ToString()), ("_LoginField", "Mobile"), ("OnSave", "ok") })
            Portal.Scalar("insert into ObjectOptions(ObjectId,OptionCode,OptionType,OptionName,OptionValue,OptionRule,OptionStructure,Deleted) values(" + Id + ",'" + Guid.NewGuid() + "',1,'" + Name + "','" + Value + "',0,0,0)");
        // As in the registration test, a gateway of its own with its own folder.
        using (SmsGateway Gateway = SmsGateway.Start("127.0.0.2", FreePort(), Folder))
        {
            Application.AppSettings.AddReplace("SmsZenmerioUrl", Gateway.Address);
            const string Phone = "09125550003";
            HttpClient Visitor = NewClient();
            // The send step answers with the verify address for this number.
            Assert.Contains("/onetimedemo/verify/?Mobile=" + Phone, await Post(Visitor, "/onetimedemo/send/", ("Mobile", Phone)));
            // A made-up code must neither sign in nor create the user.
            Assert.DoesNotContain("location.href", await Post(Visitor, "/onetimedemo/confirm/", ("Mobile", Phone), ("Code", "2000")));
            Assert.Null(Portal.Scalar("select UserId from Users where UserName='" + Phone + "'"));
            // The code actually sent signs the visitor in and creates the user.
            Assert.Contains("location.href", await Post(Visitor, "/onetimedemo/confirm/", ("Mobile", Phone), ("Code", LastCode(Folder))));
            // The _LoginGroup option puts the new user into the test's group.
            Assert.Equal(Group, Convert.ToInt32(Portal.Scalar("select ParentId from Users where UserName='" + Phone + "'")));
        }
        Directory.Delete(Folder, true);
    }

    /// <summary>
    /// The night address toggles the user's UserSchema setting between dark and an empty value.
    /// </summary>
    [Fact]
    public async Task TheNightModeSwitchesOnAndBackOff()
    {
        int Hal = await NewUser("hal", "09120000025", await NewGroup("staff"));
        HttpClient Client = NewClient();
        Assert.Contains("location.href", await Portal.SignIn(Client, "hal", "Pass-hal1"));
        // The first call switches the scheme to dark.
        await Get(Client, "/user/night/");
        Assert.Equal("dark", Portal.Scalar("select SettingValue from UserSettings where UserId=" + Hal + " and SettingName='UserSchema'"));
        await Get(Client, "/user/night/");
        // The second call sets the value back to an empty string rather than deleting the row.
        Assert.Equal("", Portal.Scalar("select SettingValue from UserSettings where UserId=" + Hal + " and SettingName='UserSchema'"));
    }

    [Fact]
    public async Task PasswordChangesOnItsPageOnlyWithTheOldOne()
    {
        // The old password is Pass-erin1, after NewUser.
        await NewUser("erin", "09120000023", await NewGroup("staff"));
        HttpClient Erin = NewClient();
        await Portal.SignIn(Erin, "erin", "Pass-erin1");
        // A wrong old password must leave the password unchanged.
        await Post(Erin, "/user/password/", ("OldPass", "wrong"), ("NewPass", "Erin-New1"));
        // Checked from a fresh client, so the result does not depend on the session that made the
        // change.
        Assert.DoesNotContain("location.href", await Portal.SignIn(NewClient(), "erin", "Erin-New1"));
        await Post(Erin, "/user/password/", ("OldPass", "Pass-erin1"), ("NewPass", "Erin-New1"));
        // With the right old password the new one works.
        Assert.Contains("location.href", await Portal.SignIn(NewClient(), "erin", "Erin-New1"));
    }

    [Fact]
    public async Task APasswordLongerThanSixteenCharactersSignsIn()
    {
        // A password of 20 characters is set through the admin password page.
        int Gus = await NewUser("gus", "09120000027", await NewGroup("staff"));
        await Post(Portal.Client, "/admin/user/password/?confirm=true", ("UserId", Gus.ToString()), ("UserPass", "Gus-Long-Password-20"));
        // The first 17 characters alone are refused, so all 20 are compared, not only a leading
        // part.
        Assert.DoesNotContain("location.href", await Portal.SignIn(NewClient(), "gus", "Gus-Long-Password"));
        Assert.Contains("location.href", await Portal.SignIn(NewClient(), "gus", "Gus-Long-Password-20"));
    }

    /// <summary>
    /// With the web-service log-in type, the portal checks the password against another site's
    /// service; the password's characters must reach it unchanged.
    /// </summary>
    [Fact]
    public async Task AWebServiceLogInSendsThePasswordAsItIsTyped()
    {
        await NewUser("ivy", "09120000028", await NewGroup("staff"));
        // The log-in service of the source site, reading its form body as a form is read.
        using var Service = new HttpListener();
        string Address = "http://127.0.0.2:" + FreePort();
        Service.Prefixes.Add(Address + "/");
        Service.Start();
        // The loop answers requests in the background until the listener stops.
        _ = Task.Run(async () =>
        {
            while (Service.IsListening)
            {
                HttpListenerContext Context;
                // Once the listener is stopped, GetContextAsync throws and the loop ends.
                try { Context = await Service.GetContextAsync(); } catch { return; }
                string Body = new StreamReader(Context.Request.InputStream).ReadToEnd();
                // The body is read as form encoding, so & and the brackets must arrive encoded to
                // survive as one value.
                var Form = Microsoft.AspNetCore.WebUtilities.QueryHelpers.ParseQuery(Body);
                // Only the exact name and password count as right.
                bool Right = Form["Username"] == "ivy" && Form["UserPass"] == "Salt&Pepper [1]";
                // The JSON answer carries MessageType "1" for a right password and "0" otherwise.
                byte[] Answer = Encoding.UTF8.GetBytes("{\"result\":{\"MessageType\":\"" + (Right ? "1" : "0") + "\",\"Message\":\"no\"}}");
                Context.Response.ContentType = "application/json";
                await Context.Response.OutputStream.WriteAsync(Answer);
                Context.Response.Close();
            }
        });
        // Both settings are static and shared, so they are kept for the finally block.
        LoginType Saved = Application.LoginType;
        string Source = Application.AppSourceDomain;
        try
        {
            Application.LoginType = LoginType.WebService;
            // The address is put both into the app settings and onto the static property the
            // log-in reads.
            Application.AppSettings.AddReplace("AppSourceDomain", Address);
            Application.AppSourceDomain = Address;
            // Only the part before the space: the service must refuse it.
            Assert.DoesNotContain("location.href", await Portal.SignIn(NewClient(), "ivy", "Salt&Pepper"));
            // The full password with & and brackets signs in only if the portal passes it on
            // intact.
            Assert.Contains("location.href", await Portal.SignIn(NewClient(), "ivy", "Salt&Pepper [1]"));
        }
        finally
        {
            Application.LoginType = Saved;
            Application.AppSourceDomain = Source;
            // Stopping the listener also ends the background loop.
            Service.Stop();
        }
    }

    /// <summary>
    /// The session cookie is a JWT: its signature decides, while its expiry does not end the
    /// session.
    /// </summary>
    [Fact]
    public async Task TheSessionTokenIsReadOnlyWithThePortalsSignatureAndOutlivesItsTwentyMinutes()
    {
        await NewUser("hank", "09120000026", await NewGroup("staff"));
        // A jar of its own, so the token cookie can be read back after sign-in.
        var Jar = new CookieContainer();
        await Portal.SignIn(new HttpClient(new HttpClientHandler { CookieContainer = Jar }), "hank", "Pass-hank1");
        // Read without validation, only to reuse its issuer and claims.
        var Token = new JwtSecurityTokenHandler().ReadJwtToken(Jar.GetCookies(new Uri(Portal.Url))["Cookie.token"].Value);
        // Builds a token with the same claims, issuer as audience, the given expiry and an HS256
        // signature by Key, then opens the password page with only that cookie.
        async Task<string> PasswordPage(string Key, DateTime Expires)
        {
            // exp, iss and aud are left out because the constructor sets them from its own
            // arguments.
            var Signed = new JwtSecurityToken(Token.Issuer, Token.Issuer, Token.Claims.Where(C => C.Type is not ("exp" or "iss" or "aud")), expires: Expires,
                signingCredentials: new SigningCredentials(new SymmetricSecurityKey(Encoding.UTF8.GetBytes(Key)), "HS256"));
            var Cookies = new CookieContainer();
            Cookies.Add(new Uri(Portal.Url), new Cookie("Cookie.token", new JwtSecurityTokenHandler().WriteToken(Signed)));
            return await Get(new HttpClient(new HttpClientHandler { CookieContainer = Cookies }), "/user/password/");
        }
        // A token that the portal signed an hour ago still carries the session; one signed with another key does not.
        Assert.Contains("OldPass", await PasswordPage("YOUR_JWT_SIGNING_KEY_PLACEHOLDER_32CHARS_MIN", DateTime.Now.AddHours(-1)));
        // A valid expiry does not help a token signed with another 44-character key, so the
        // signature is checked.
        Assert.DoesNotContain("OldPass", await PasswordPage(new string('k', 44), DateTime.Now.AddMinutes(20)));
    }

    /// <summary>
    /// Two-factor sign-in accepts a code from one 30-second step back and refuses one from three
    /// steps back.
    /// </summary>
    [Fact]
    public async Task TwoFactorTakesTheAuthenticatorCodeOfItsWindow()
    {
        int Dora = await NewUser("dora", "09120000024", await NewGroup("staff"));
        // The two-factor page shows the new secret in its Token field.
        string Secret = Value(await Get(Portal.Client, "/admin/user/twofa/?UserId=" + Dora), "Token");
        // The portal's own code generator, so the test makes the codes an authenticator app would
        // show.
        var Authenticator = SmartPlatform.DataControl.User.UserTokensHandler.TwoFactorManager;
        // Enabling needs a current code for the secret, as an app would give it after scanning.
        await Post(Portal.Client, "/admin/user/twofa/save/", ("UserId", Dora.ToString()), ("SetTwoFactorStatus", "true"), ("Token", Secret), ("GeneratedTokenFromUserApp", Authenticator.GetCode(Secret)));
        Assert.Equal(true, Portal.Scalar("select TwoFactorEnabled from Users where UserId=" + Dora));

        // The programs' default security asks the second step, by the authenticator.
        var Programs = new List<ProgramBase>();
        // The programs are copied into a list so their defaults can be set and restored by index.
        foreach (ProgramBase Program in Application.DefaultBusiness.Programs)
            Programs.Add(Program);
        // Each program's defaults are kept through the ProgramDefaults constructor, to be put back
        // in the finally block.
        var Saved = Programs.Select(P => new ProgramDefaults(P.Defaults)).ToList();
        try
        {
            // InitialDefault takes a user and a run option; both are disposed after the loop.
            using (AdvUser User = new AdvUser())
            using (RunOption RunOption = new RunOption("StartUp", ActType.Content))
                foreach (ProgramBase Program in Programs)
                {
                    // A defaults row per program asking for the GoogleAuthenticator second step.
                    Portal.Scalar("insert into ProgramDefaults(ProgramId,ApplicationClassId,DefaultSecurity,DefaultSecurityThirdParty,Deleted) values(" + Program.ProgramId + ",1,'Normal','GoogleAuthenticator',0)");
                    // Reloads the program's defaults so the new row takes effect without a
                    // restart.
                    Program.InitialDefault(User, RunOption);
                }
            HttpClient Client = NewClient();
            // The password alone now leads to a page asking for UserCode, not to a redirect.
            Assert.Contains("UserCode", await Portal.SignIn(Client, "dora", "Pass-dora1"));
            // The authenticator's own page asks the code as well and posts it to its confirm.
            string AuthPage = await Get(Client, "/user/verify/authkey/");
            Assert.Contains("data-name=\"UserCode\"", AuthPage);
            // The form posts its code to a confirm address.
            Assert.Contains("submit('run','/confirm/", AuthPage);
            // 90 seconds is exactly three 30-second steps back, so this code is refused.
            Assert.DoesNotContain("location.href", await Post(Client, "/user/verify/appkey/confirm/", ("UserCode", Authenticator.GetCode(Secret, DateTime.UtcNow.AddSeconds(-90)))));
            // After the refused code the session is still not signed in.
            Assert.DoesNotContain("OldPass", await Get(Client, "/user/password/"));
            // 30 seconds is exactly one step back, and this code is accepted.
            Assert.Contains("location.href", await Post(Client, "/user/verify/appkey/confirm/", ("UserCode", Authenticator.GetCode(Secret, DateTime.UtcNow.AddSeconds(-30)))));
            Assert.Contains("OldPass", await Get(Client, "/user/password/"));
        }
        finally
        {
            // Every ProgramDefaults row goes, including the ones inserted above.
            Portal.Scalar("delete from ProgramDefaults");
            for (int i = 0; i < Programs.Count; i++)
                Programs[i].Defaults = Saved[i];
        }
    }

    /// <summary>
    /// Initial steps run per program and keep their rows in the "initial" cookie, which later
    /// requests use for [User.…] short codes.
    /// </summary>
    [Fact]
    public async Task AProfileObjectsInitialRowReachesTheUserShortCodesOfLaterRequestsInEachProgram()
    {
        // Makes sure the Profile type exists, as in the one-time password test.
        Assert.Contains("SavedSuccessful", await Post(Portal.Client, "/admin/studio/setting/type/wizard/"));
        string Type = Portal.Scalar("select ObjectTypeId from ObjectTypes where ObjectTypeName='Profile' and Deleted=0").ToString();
        // A second program, to show that its run leaves program 1's row in place.
        Assert.Contains("SaveSuccessful", await Post(Portal.Client, "/admin/program/save/", ("_ActType", "Inline"), ("ProgramId", "0"), ("ProgramName", "InitialSecond"), ("ProgramCode", Guid.NewGuid().ToString()),
            ("ProgramTitle", "Initial second"), ("ProgramActive", "true"), ("ProgramVisible", "true"), ("ProgramOrder", "6"), ("ProgramSchema", "Blue")));
        // Its id is needed for the second Initial object.
        string Second = Portal.Scalar("select ProgramId from Programs where ProgramName='InitialSecond'").ToString();
        // A Profile object's Initial step per program; the echo's query asks the user short code of program 1's row.
        foreach (var (Program, Name, Query) in new[] { ("1", "InitColor", "select 'teal' as InitColor"), (Second, "InitShade", "select 'navy' as InitShade"),
            ("1", "InitEcho", "select '[User.InitColor]' as Echo") })
            await Post(Portal.Client, "/admin/object/save/", ("ProgramId", Program), ("ObjectName", Name), ("ObjectCode", Guid.NewGuid().ToString()), ("ObjectTitle", Name),
                ("ObjectUrl", "/" + Name.ToLower() + "/"), ("ObjectType", Type), ("ObjectPlatform", "0"), ("ObjectStructure", "Initial"), ("ObjectQuery", Query));

        // Each run keeps its row for its program in the "initial" cookie; program 1's outlives program 2's run.
        HttpClient Admin = NewClient();
        // A fresh administrator session, so the cookie starts without rows.
        await Portal.SignIn(Admin, PortalHost.AdminName, PortalHost.AdminPassword);
        // Switching to the Portal program runs its Initial step.
        await Get(Admin, "/user/program/Portal/");
        // The object's own query answers teal.
        Assert.Contains("\"teal\"", await Get(Admin, "/initcolor/"));
        await Get(Admin, "/user/program/InitialSecond/");
        // The second program's row holds navy.
        Assert.Contains("\"navy\"", await Get(Admin, "/initshade/"));
        await Get(Admin, "/user/program/Portal/");
        // The echo's short code is filled from program 1's row, which is still there after the
        // second program ran.
        Assert.Contains("\"teal\"", await Get(Admin, "/initecho/"));
    }

    /// <summary>
    /// A business's OAuth row puts the provider's sign-in link on the log-in page.
    /// </summary>
    [Fact]
    public async Task TheLogInPageOffersTheBusinesssOAuthProviders()
    {
        // The redirect address points back at the portal's OAuth route for google.
        Portal.Scalar("insert into BusinessAuthorizations(BusinessId,AuthorizationProvider,AuthorizationClientID,AuthorizationRedirectURL,AuthorizationParentId,Deleted) values("
            + Application.DefaultBusiness.BusinessId + ",'google','client-42','" + Portal.Url + "/user/oauth/google/',0,0)");
        // Loads the business's authorizations, including the new row.
        using (AdvUser User = new AdvUser())
        using (RunOption RunOption = new RunOption("StartUp", ActType.Content))
            Application.DefaultBusiness.InitialAuthorization(User, RunOption);
        try
        {
            // The log-in page lists the providers only while this flag is on.
            Application.IsSelectAuthorization = true;
            // The link is Google's authorization address with the row's client id.
            Assert.Contains("https://accounts.google.com/o/oauth2/v2/auth?client_id=client-42", await Get(NewClient(), "/user/login/"));
            // Without the provider's code the OAuth address signs nobody in.
            Assert.DoesNotContain("location.href", await Get(NewClient(), "/user/oauth/google/"));
        }
        finally
        {
            // The flag and the loaded list are static on the shared portal, so both are reset.
            Application.IsSelectAuthorization = false;
            // Clearing the list drops the google provider from later log-in pages.
            Application.DefaultBusiness.Authorazations = null;
        }
    }

    [Fact]
    public async Task TheLogInPageOffersThePrograms()
    {
        try
        {
            // With the flag on, the log-in page shows a program choice.
            Application.IsSelectProgram = true;
            Assert.Contains("name=\"ProgramId\"", await Get(NewClient(), "/user/login/"));
        }
        finally
        {
            // Reset so other tests see the default log-in page.
            Application.IsSelectProgram = false;
        }
    }

    /// <summary>
    /// A cookie jar of its own gives each client its own session.
    /// </summary>
    private HttpClient NewClient()
    {
        return new HttpClient(new HttpClientHandler { CookieContainer = new CookieContainer() });
    }

    /// <summary>
    /// Posts the fields form-encoded, as the page's form would, and gives the reply's text whatever
    /// its status.
    /// </summary>
    private async Task<string> Post(HttpClient Client, string Path, params (string Name, string Value)[] Fields)
    {
        using HttpResponseMessage Answer = await Client.PostAsync(Portal.Url + Path, new FormUrlEncodedContent(Fields.Select(F => new KeyValuePair<string, string>(F.Name, F.Value))));
        // The body, not the status code, is what the tests inspect.
        return await Answer.Content.ReadAsStringAsync();
    }

    /// <summary>A GET of its own address, so that no answer comes from the 10 s cache.</summary>
    private async Task<string> Get(HttpClient Client, string Path)
    {
        using HttpResponseMessage Answer = await Client.GetAsync(Portal.Url + Path + (Path.Contains('?') ? "&" : "?") + "_t=" + Guid.NewGuid().ToString("N"));
        // The added _t value makes each address unique.
        return await Answer.Content.ReadAsStringAsync();
    }

    /// <summary>
    /// Groups are rows of Users with ParentId 0, found by name.
    /// </summary>
    private async Task<int> NewGroup(string Name)
    {
        // An existing group of that name is reused.
        object Id = Portal.Scalar("select UserId from Users where UserName='" + Name + "' and ParentId=0");
        // Only when none exists is the group form posted and the row read again.
        if (Id == null)
        {
            await Post(Portal.Client, "/admin/group/save/", ("GroupId", "0"), ("GroupActive", "true"), ("GroupClass", "1"), ("ParentId", "0"), ("GroupName", Name), ("GroupTitle", Name));
            Id = Portal.Scalar("select UserId from Users where UserName='" + Name + "' and ParentId=0");
        }
        // Convert.ToInt32 takes the id whatever numeric type the database returns.
        return Convert.ToInt32(Id);
    }

    /// <summary>The users page's insert, then its password page; the password is "Pass-" + Name + "1".</summary>
    private async Task<int> NewUser(string Name, string Mobile, int Group)
    {
        // An empty UserId makes the save insert the user.
        await Post(Portal.Client, "/admin/user/save/", ("UserId", ""), ("UserActive", "true"), ("UserClass", "1"), ("ParentId", Group.ToString()), ("UserName", Name), ("FirstName", Name), ("LastName", "Test"), ("UserEmail", Name + "@example.com"), ("UserMobile", Mobile));
        // Deleted=0 skips a deleted row of the same name.
        int Id = Convert.ToInt32(Portal.Scalar("select UserId from Users where UserName='" + Name + "' and Deleted=0"));
        // The password is set in a second post, as the admin password page does it.
        await Post(Portal.Client, "/admin/user/password/?confirm=true", ("UserId", Id.ToString()), ("UserPass", "Pass-" + Name + "1"));
        return Id;
    }

    /// <summary>The puzzle captcha as a visitor drags it: its piece's place, tried along the line.</summary>
    internal static async Task SolveCaptcha(PortalHost Portal, HttpClient Client)
    {
        // Tries positions 80, 86 and so on up to 206 (22 tries), stopping at the first one the
        // page answers "true" to.
        for (int Left = 80; Left < 210; Left += 6)
            if (await Portal.Get("/user/captcha/puzzle/?type=4&left=" + Left, Client) == "true")
                return;
        // No position matched.
        Assert.Fail("the puzzle captcha was not solved");
    }

    internal static string Value(string Page, string Name)
    {
        // Needs the id before the value in the same tag; gives an empty string when nothing
        // matches.
        return Regex.Match(Page, "id=\"" + Name + "\"[^>]*value=\"([^\"]*)\"").Groups[1].Value;
    }

    /// <summary>The code in the newest message the SMS gateway stand-in wrote.</summary>
    internal static string LastCode(string Folder)
    {
        // Takes the last file by name as the newest; Last throws when the folder has no files.
        string Last = new DirectoryInfo(Folder).GetFiles().OrderBy(F => F.Name).Last().FullName;
        // The digits after "ConfirmCode:", or empty when the message holds none.
        return Regex.Match(File.ReadAllText(Last), "ConfirmCode:(\\d+)").Groups[1].Value;
    }

    internal static int FreePort()
    {
        // Port 0 lets the system pick a free port on 127.0.0.2.
        TcpListener Free = new TcpListener(IPAddress.Parse("127.0.0.2"), 0);
        Free.Start();
        int Port = ((IPEndPoint)Free.LocalEndpoint).Port;
        // Stopping the listener frees the port for the gateway or service that uses it next.
        Free.Stop();
        return Port;
    }
}
