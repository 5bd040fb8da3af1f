/*
 * Checks the administrator's pages for a user overview, OAuth providers, user logs, notes and
 * group roles by posting through one helper and reading the database with Portal.Scalar. One test
 * compiles an ultra script in-process instead. The OAuth test changes shared state on Application
 * and in the BusinessAuthorizations table, and resets both in its finally block.
 */
using System.Net.Http;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Xunit;

namespace SmartPortal.Tests;

/// <summary>
/// The requests as the administrator's browser sends them (_ActType=Inline): a user's
/// overview, an OAuth provider's delete, the user log types, a note's date, the group role form.
/// </summary>
[Collection("Portal")]
public class UserOverviewLogNoteTests
{
    private readonly PortalHost Portal;

    public UserOverviewLogNoteTests(PortalHost Portal)
    {
        this.Portal = Portal;
    }

    private Task<string> Post(string Path, params (string Name, string Value)[] Fields) => Portal.Post(Path, true, null, Fields);

    [Fact]
    public async Task AUsersOverviewShowsItsEditAndSetting()
    {
        string Overview = await Post("/admin/user/summary/overview/?UserId=2");
        // The overview links to the user's edit page and setting page through load calls.
        Assert.Contains("load('/admin/user/edit/?UserId=2", Overview);
        Assert.Contains("load('/admin/user/property/?UserId=2", Overview);
    }

    [Fact]
    public async Task AnOAuthProviderIsDeletedFromItsListAndLeavesTheLogInPage()
    {
        string Business = Application.DefaultBusiness.BusinessId.ToString();
        // Id 0 makes the save add a Google provider with client id client-35 to the default
        // business.
        await Post("/admin/business/Authorization/save/", ("BusinessAuthorizationId", "0"), ("BusinessId", Business), ("AuthorizationParentId", "1"),
            ("AuthorizationProvider", "google"), ("AuthorizationClientID", "client-35"), ("AuthorizationClientSecret", "s"), ("AuthorizationRedirectURL", Portal.Url + "/user/oauth/google/"));
        try
        {
            // The log-in page is checked for the provider only after this flag is set.
            Application.IsSelectAuthorization = true;
            // A fresh client without cookies loads the log-in page as a visitor.
            Assert.Contains("client_id=client-35", await Portal.Get("/user/login/", new HttpClient()));
            // The list's Delete opens the dialog, whose Yes runs the confirm.
            string Delete = Regex.Match(await Post("/admin/business/Authorization/?BusinessId=" + Business), "href=\"(/admin/business/Authorization/Delete/[^\"]*)\"").Groups[1].Value;
            // The delete reply's ShowDialog call holds an escaped address, which Regex.Unescape
            // restores.
            string Dialog = Regex.Unescape(Regex.Match(await Post(Delete), "ShowDialog\\('([^']*)'").Groups[1].Value);
            // The dialog's Yes button runs the confirming address.
            string Yes = Regex.Match(await Post(Dialog), "run\\('([^']*)'").Groups[1].Value;
            Assert.Contains("DeleteSuccessful", await Post(Yes));
            Assert.DoesNotContain("client_id=client-35", await Portal.Get("/user/login/", new HttpClient()));
        }
        finally
        {
            Application.IsSelectAuthorization = false;
            Portal.Scalar("delete from BusinessAuthorizations");
            // Clears the provider list held on the default business object.
            Application.DefaultBusiness.Authorazations = null;
        }
    }

    [Fact]
    public async Task TheUserLogTypesKeepTheirValuesSoALogInShowsAsLogin()
    {
        // Resets the log types so their values match the names the report uses.
        Assert.Contains("Successful", await Post("/admin/userlog/initial/"));
        // A new sign-in writes a log entry for the administrator.
        await Portal.SignIn(new HttpClient(), PortalHost.AdminName, PortalHost.AdminPassword);
        // The report's first row for user 2 names that entry Login.
        Assert.Contains("data-row=\"1\">Login<", await Post("/admin/user/report/show/", ("UserId", "2")));
    }

    [Fact]
    public async Task ASavedNoteShowsItsDateInTheList()
    {
        Assert.Contains("SuccessSave", await Post("/user/note/save/", ("NoteName", "dated35"), ("NoteText", "milk")));
        object Date = Portal.Scalar("select NoteDate from UserNotes where NoteName='dated35'");
        Assert.NotNull(Date);
        // The list must show the stored date as DateTime.ToString() formats it in the current
        // culture.
        Assert.Contains(">" + System.Convert.ToDateTime(Date).ToString() + "<", await Post("/user/note/"));
    }

    [Fact]
    public void AClipboardEntryAndAMessageKeepTheirOwnLinkCategoryAndTag()
    {
        using (var User = new AdvUser())
        using (var RunOption = new RunOption("Test", ActType.Run))
            foreach (string Action in new[] { "Clipboard[/ACTION][ACTIONTYPE]create", "Message[/ACTION][ACTIONTYPE]save" })
            {
                // Gives noteClip for the Clipboard action and noteMess for the Message action.
                string Name = "note" + Action.Substring(0, 4);
                UltraCompiler.Compile(User, RunOption, "[PLATFORM][ACTION]" + Action + "[/ACTIONTYPE][MESSAGENAME]" + Name + "[/MESSAGENAME][MESSAGELINK]/link/[/MESSAGELINK]"
                    + "[MESSAGECATEGORY]shop[/MESSAGECATEGORY][MESSAGETAG]3[/MESSAGETAG][/PLATFORM]", null, null);
                // Each action must leave exactly one note whose text is the link and whose
                // category and tag are the ones given.
                Assert.Equal(1, System.Convert.ToInt32(Portal.Scalar("select count(*) from UserNotes where NoteName='" + Name + "' and NoteText='/link/' and NoteCategory='shop' and NoteTag=3")));
            }
    }

    [Fact]
    public async Task TheGroupRoleFormsBackGoesToItsGroupsRoles()
    {
        // The back button of group 1's role form loads that group's role list.
        Assert.Contains("load('/admin/group/role/?GroupId=1'", await Post("/admin/group/role/insert/?GroupId=1"));
    }
}
