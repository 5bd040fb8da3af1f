/*
 * Saves a Page object under program 1, then signs in a new administrator session with its own
 * cookie jar. It checks that the object lists leave the object out until a program is picked
 * through the quick menu's /user/program/ link. The steps must keep their order: the new sign-in
 * has no program, the pick at /user/program/Portal/ sets one for that session, and only then do
 * the object and publish lists show the object.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using Xunit;

namespace SmartPortal.Tests;

/// <summary>
/// The admin page shows the quick menu, whose SelectProgram is a link; a program
/// picked there fills the object lists.
/// </summary>
[Collection("Portal")]
public class QuickMenuProgramTests
{
    private readonly PortalHost Portal;

    public QuickMenuProgramTests(PortalHost Portal)
    {
        this.Portal = Portal;
    }

    [Fact]
    public async Task AProgramPickedInTheAdminPagesQuickMenuFillsTheObjectLists()
    {
        using (var User = new AdvUser())
        using (var RunOption = new RunOption("Test", ActType.Run))
            ObjectTypeHandler.Initial(User, RunOption);
        string Type = Portal.Scalar("select ObjectTypeId from ObjectTypes where ObjectTypeName='Page' and Deleted=0").ToString();
        Assert.Contains("SaveCompleted", await Portal.Post("/admin/object/save/?Back=false", true, null, new[] { ("ObjectId", "-1"), ("ObjectParent", "0"),
            ("ProgramId", "1"), ("ObjectName", "QuickPickJob"), ("ObjectCode", Guid.NewGuid().ToString()), ("ObjectTitle", "QuickPickJob"),
            ("ObjectType", Type), ("ObjectPlatform", "0"), ("ObjectStructure", "Html") }));

        // A new sign-in has no program: its lists are empty of Portal's objects.
        using HttpClient Admin = new HttpClient(new HttpClientHandler { CookieContainer = new CookieContainer() });
        // This session keeps its own cookies apart from the posts made with a null client, so it
        // starts with no program chosen.
        await Portal.SignIn(Admin, PortalHost.AdminName, PortalHost.AdminPassword);
        Assert.DoesNotContain("QuickPickJob", await Portal.Post("/admin/object/", true, Admin, new (string, string)[0]));

        Assert.Contains("href=\"/user/program/\" ultra=\"click(load('/user/program/','divMain',''));\"", await Portal.Get("/admin/", Admin));
        Assert.Contains("/user/program/Portal/", await Portal.Post("/user/program/", true, Admin, new (string, string)[0]));
        // Only a GET of the program's address is made, and its answer is ignored; the lists that
        // follow show its effect.
        await Portal.Get("/user/program/Portal/", Admin);
        Assert.Contains("QuickPickJob", await Portal.Post("/admin/object/", true, Admin, new (string, string)[0]));
        Assert.Contains("QuickPickJob", await Portal.Post("/admin/studio/publish/", true, Admin, new (string, string)[0]));
    }
}
