/*
 * Checks two administrator pages through the shared PortalHost. Saving a new Page object with
 * Back=true must answer by showing the object list, not the new object's edit form. The
 * administrator's password page must draw its UserPass field as a password input.
 */
using System;
using System.Threading.Tasks;
using Xunit;

namespace SmartPortal.Tests;

/// <summary>
/// The object form's SaveAndBack on a new object goes back to the list,
/// and the admin password page asks for the password in a password box.
/// </summary>
[Collection("Portal")]
public class SaveAndBackPasswordTests
{
    private readonly PortalHost Portal;

    public SaveAndBackPasswordTests(PortalHost Portal)
    {
        this.Portal = Portal;
    }

    private Task<string> Post(string Path, params (string Name, string Value)[] Fields) => Portal.Post(Path, true, null, Fields);

    [Fact]
    public async Task ANewObjectsSaveAndBackGoesBackToTheListAlone()
    {
        using (var User = new AdvUser())
        using (var RunOption = new RunOption("Test", ActType.Run))
            ObjectTypeHandler.Initial(User, RunOption);
        string Type = Portal.Scalar("select ObjectTypeId from ObjectTypes where ObjectTypeName='Page' and Deleted=0").ToString();
        // ObjectId -1 makes this a new object, which is the case where SaveAndBack must not open
        // the edit page.
        string Answer = await Post("/admin/object/save/?Back=true", ("ObjectId", "-1"), ("ObjectParent", "0"), ("ProgramId", "1"), ("ObjectName", "SaveBackJob"),
            ("ObjectCode", Guid.NewGuid().ToString()), ("ObjectTitle", "SaveBackJob"), ("ObjectType", Type), ("ObjectPlatform", "0"), ("ObjectStructure", "Html"));
        Assert.Contains("ShowPage('/admin/object/'", Answer);
        Assert.DoesNotContain("/admin/object/edit/", Answer);
    }

    [Fact]
    public async Task TheAdminPasswordPageAsksForThePasswordInAPasswordBox()
    {
        // The administrator's UserId is read from Users by name, so the test does not depend on a
        // fixed id.
        string Page = await Post("/admin/user/password/?UserId=" + Portal.Scalar("select UserId from Users where UserName='administrator'"));
        Assert.Contains("<input type=\"password\" id=\"UserPass\"", Page);
    }
}
