/*
 * Sends the administrator's form requests for user settings, group roles and members, notes and
 * tasks through one helper, and checks the markup that comes back. Portal.Scalar seeds rows and
 * reads back ids and Deleted flags. An id found by name in one step becomes a query or form field
 * of the next request, so each test's steps must run in order. Tests that change shared data put
 * it back: the member toggle is saved a second time, and the seeded messages and notes are deleted
 * in finally blocks.
 */
using System;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Xunit;

namespace SmartPortal.Tests;

/// <summary>
/// The requests as the administrator's browser sends them (_ActType=Inline): a user's
/// settings, a group's roles and members, the user's notes and a task's form.
/// </summary>
[Collection("Portal")]
public class UserGroupNoteTaskTests
{
    private readonly PortalHost Portal;

    public UserGroupNoteTaskTests(PortalHost Portal)
    {
        this.Portal = Portal;
    }

    /// <summary>
    /// Every request in this class goes through Portal.Post with its flag set to true and a null
    /// client.
    /// </summary>
    private Task<string> Post(string Path, params (string Name, string Value)[] Fields) => Portal.Post(Path, true, null, Fields);

    [Fact]
    public async Task AUsersSettingIsSavedFromItsFormAndDeletedFromItsGrid()
    {
        // The property form's Save button posts to /save/, the address the next step calls.
        Assert.Contains("data-name=\"Save\" type=\"submit\" action=\"/save/\"", await Post("/admin/user/property/?UserId=2"));
        // An empty UserSettingId makes the save add a new setting for user 2.
        await Post("/admin/user/property/save/", ("UserId", "2"), ("UserSettingId", ""), ("ProgramId", "0"), ("ObjectId", "0"), ("SettingPlatform", "0"), ("SettingName", "UserTheme"), ("SettingValue", "dark"));
        string Id = Portal.Scalar("select UserSettingId from UserSettings where SettingName='UserTheme' and Deleted=0").ToString();
        // The grid's link sends the page's fields too, the form's empty UserSettingId among them.
        Assert.Contains("data-name=\"UserSettingId\" value=\"" + Id + "\"", await Post("/admin/user/property/delete/?UserSettingId=" + Id, ("UserId", "2"), ("UserSettingId", "")));
        // With Confirm true and the setting's real id, the delete runs.
        Assert.Contains("SuccessDelete", await Post("/admin/user/property/delete/", ("Confirm", "true"), ("UserId", "2"), ("UserSettingId", Id)));
        // The row stays in the table with its Deleted bit set.
        Assert.Equal(true, Portal.Scalar("select Deleted from UserSettings where UserSettingId=" + Id));
    }

    [Fact]
    public async Task AGroupsRoleIsSavedWithSuccessAndItsMembersAreListed()
    {
        string Form = await Post("/admin/group/role/insert/?GroupId=1");
        Assert.Contains("form-action=\"/admin/group/role/\"", Form);
        Assert.Contains("value=\"1\">Administrator", Form);
        // An empty UserRoleId makes the save add role 1 to group 1.
        Assert.Contains("ShowNotice('success'", await Post("/admin/group/role/save/", ("UserRoleId", ""), ("GroupId", "1"), ("ApplicationRoleId", "1")));
        // The group's role is found in UserRoles under UserId 1, the group's id; max picks the
        // newest such row.
        string UserRoleId = Portal.Scalar("select max(UserRoleId) from UserRoles where UserId=1 and Deleted=0").ToString();
        Assert.Contains("ShowPage", await Post("/admin/group/role/delete/?GroupId=1&UserRoleId=" + UserRoleId));

        // The administrator (2) in the administrators' group (1) by UserGroups; the second save takes him out.
        await Post("/admin/user/member/save/?UserId=2&GroupId=1");
        // The save above adds the membership; finally undoes it even when the check fails.
        try
        {
            // The member list of group 1 must show the administrator's name.
            Assert.Contains("Portal Administrator", await Post("/admin/group/member/?GroupId=1"));
        }
        finally
        {
            // The same save again removes the membership, leaving the group as it was.
            await Post("/admin/user/member/save/?UserId=2&GroupId=1");
        }
    }

    [Fact]
    public async Task ANoteIsWrittenAndDeletedOnTheNotePage()
    {
        Assert.Contains("data-name=\"NoteName\"", await Post("/user/note/"));
        Assert.Contains("SuccessSave", await Post("/user/note/save/", ("NoteName", "groceries"), ("NoteText", "milk")));
        string Id = Portal.Scalar("select UserNoteId from UserNotes where NoteName='groceries' and Deleted=0").ToString();
        string Grid = await Post("/user/note/");
        Assert.Contains("/user/note/delete/?UserNoteId=" + Id, Grid);
        // The row's edit button names the same note.
        Assert.Contains("/user/note/edit/?UserNoteId=" + Id, Grid);
        // Unlike the setting delete, the note delete runs from its address alone, without Confirm.
        Assert.Contains("SuccessDelete", await Post("/user/note/delete/?UserNoteId=" + Id));
        Assert.Equal(true, Portal.Scalar("select Deleted from UserNotes where UserNoteId=" + Id));
    }

    [Fact]
    public async Task AnAccountsMessagesAndNotesAreItsOwnAndKeepToTheFilter()
    {
        // Account 907 gets one message of type 1 and one of type 2, and the administrator (2) one
        // of type 2; all have text m so the cleanup finds them.
        Portal.Scalar("insert into UserMessages(UserId,SenderId,MessageType,MessageText,MessageDate,Deleted) values(907,907,1,'m',getdate(),0),(907,907,2,'m',getdate(),0),(2,2,2,'m',getdate(),0)");
        // Account 907 gets the notes Shopping and Garden, and the administrator a note named
        // Shopping.
        Portal.Scalar("insert into UserNotes(UserId,NoteType,NoteName,NoteText,NoteDate,Deleted) values(907,'3','Shopping','milk',getdate(),0),(907,'3','Garden','n',getdate(),0),(2,'3','Shopping','n',getdate(),0)");
        try
        {
            // Builds Name=id" from the highest id among the rows described, e.g. UserMessageId=57"
            // for id 57; the closing quote keeps 57 from matching inside 571.
            string Link(string Name, string Where) => Name + "=" + Portal.Scalar("select max(" + Name + ") from " + Where) + "\"";
            // The account's own message of the type asked for, not the administrator's nor another type.
            string Messages = await Post("/admin/user/message/?UserId=907", ("MessageType", "2"), ("MessageName", ""));
            Assert.Contains(Link("UserMessageId", "UserMessages where UserId=907 and MessageType=2"), Messages);
            Assert.DoesNotContain(Link("UserMessageId", "UserMessages where UserId=907 and MessageType=1"), Messages);
            Assert.DoesNotContain(Link("UserMessageId", "UserMessages where UserId=2 and MessageText='m'"), Messages);
            // The account's own note of the name asked for, which its Display shows.
            string Notes = await Post("/admin/user/note/?UserId=907", ("NoteType", ""), ("NoteName", "Shop"));
            // The name filter Shop matches the note named Shopping.
            Assert.Contains(Link("UserNoteId", "UserNotes where UserId=907 and NoteName='Shopping'"), Notes);
            Assert.DoesNotContain(Link("UserNoteId", "UserNotes where UserId=907 and NoteName='Garden'"), Notes);
            Assert.DoesNotContain(Link("UserNoteId", "UserNotes where UserId=2 and NoteName='Shopping'"), Notes);
            Assert.Contains("milk", await Post("/admin/user/note/view/?UserId=907&UserNoteId=" + Portal.Scalar("select UserNoteId from UserNotes where UserId=907 and NoteName='Shopping'")));
        }
        finally
        {
            // Removes every message with text m, which are the three seeded above.
            Portal.Scalar("delete from UserMessages where MessageText='m'");
            Portal.Scalar("delete from UserNotes where NoteName in ('Shopping','Garden')");
        }
    }

    [Fact]
    public async Task ATaskKeepsItsTypeAndDatesFromItsForm()
    {
        // The insert form offers task type 1 as Action.
        Assert.Contains("value=\"1\">Action", await Post("/admin/task/insert/"));
        (string, string)[] Task(string Id, string StartDate, string EndDate) => new[] { ("TaskId", Id), ("TaskName", "DatedTask"), ("TaskType", "1"), ("OccurDay", "*"),
            ("OccurTime", "01:00"), ("StartDate", StartDate), ("EndDate", EndDate), ("ProgramId", "0"), ("TaskAction", "/admin/cache/") };
        // An empty TaskId makes the save add a new task; the dates are sent in year/month/day
        // form.
        Assert.Contains("RecordUpdated", await Post("/admin/task/save/", Task("", "2000/03/05", "2000/12/31")));
        string Id = Portal.Scalar("select TaskId from Tasks where TaskName='DatedTask' and Deleted=0").ToString();
        // The edit form's dates, sent back as they are shown, stay the dates saved.
        string Edit = await Post("/admin/task/edit/?TaskId=" + Id);
        // Reads the value attribute of the element with the given data-name, staying within that
        // element's tag.
        string Value(string Name) => Regex.Match(Edit, "data-name=\"" + Name + "\"[^>]*value=\"([^\"]*)\"").Groups[1].Value;
        Assert.Equal("2000/03/05", Value("StartDate"));
        await Post("/admin/task/save/", Task(Id, Value("StartDate"), Value("EndDate")));
        // Saving back the dates as the form showed them must leave EndDate at the value first
        // saved.
        Assert.Equal(new DateTime(2000, 12, 31), Convert.ToDateTime(Portal.Scalar("select EndDate from Tasks where TaskId=" + Id)));
        // Removes the task so a later run again finds only one DatedTask.
        await Post("/admin/task/delete/", ("Confirm", "true"), ("TaskId", Id));
    }
}
