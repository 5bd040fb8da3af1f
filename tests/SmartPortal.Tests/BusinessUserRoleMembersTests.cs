/*
 * Checks the business, user, role, security and application pages of the portal. Pages are fetched
 * inline, the way the administrator's browser script fetches them, and changes are saved through
 * posted forms. Each test saves something and reads it back from a list or edit form. Rows or
 * settings shared with other tests are removed or reset in finally blocks, since the PortalHost
 * and its database belong to the whole collection.
 */
using System;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Microsoft.Data.SqlClient;
using Xunit;

namespace SmartPortal.Tests;

/// <summary>
/// The members behind these pages, run as the
/// administrator's browser script runs them (_ActType=Inline): business defaults, a user's roles
/// and defaults, the roles page's tabs, the security options and the application's programs.
/// </summary>
[Collection("Portal")]
public class BusinessUserRoleMembersTests
{
    private readonly PortalHost Portal;

    public BusinessUserRoleMembersTests(PortalHost Portal)
    {
        this.Portal = Portal;
    }

    /// <summary>
    /// Adds _ActType=Inline with '&amp;' when the path already has a query and with '?' otherwise.
    /// For example, /admin/Role/ becomes /admin/Role/?_ActType=Inline.
    /// </summary>
    private Task<string> Get(string Path) => Portal.Get(Path + (Path.Contains('?') ? "&" : "?") + "_ActType=Inline");

    /// <summary>
    /// Unlike Get, this helper adds no _ActType to the posted path.
    /// </summary>
    private Task<string> Post(string Path, params (string Name, string Value)[] Fields) => Portal.Post(Path, true, null, Fields);

    [Fact]
    public async Task BusinessDefaultIsSavedListedEditedAndDeleted()
    {
        var Fields = new System.Collections.Generic.List<(string, string)> { ("BusinessDefaultId", "0"), ("ApplicationClassId", "1"), ("DefaultSecurity", "0") };
        // Each of the eight Default fields gets a value that names it, such as /bd/Page for
        // DefaultPage, so each can be found again on the pages.
        foreach (string Name in new[] { "Themes", "Directory", "Page", "Object", "Browse", "Complete", "Login", "Alert" }) Fields.Add(("Default" + Name, "/bd/" + Name));
        Assert.Contains("Saved", await Post("/admin/business/default/save/?BusinessId=1", Fields.ToArray()));

        string List = await Get("/admin/business/default/?BusinessId=1");
        Assert.Contains(">/bd/Directory<", List);
        Assert.DoesNotContain("ErrorConvertData", List);
        // The id is taken from the first BusinessDefaultId that appears in the list's markup.
        string Id = Regex.Match(List, @"BusinessDefaultId=(\d+)").Groups[1].Value;
        string Edit = await Get("/admin/business/default/Edit/?BusinessId=1&BusinessDefaultId=" + Id);
        Assert.Contains("value=\"/bd/Object\"", Edit);
        // The class choice must offer option 1, carrying both ultra-value and value.
        Assert.Contains("<option ultra-value=\"1\" value=\"1\"", Edit);

        // Confirm goes along with the delete as true, so no question page comes between.
        Assert.Contains("Deleted", await Post("/admin/business/default/delete/", ("Confirm", "true"), ("BusinessId", "1"), ("BusinessDefaultId", Id)));
        Assert.DoesNotContain("/bd/Directory", await Get("/admin/business/default/?BusinessId=1"));
        // The restrict page's list, bound to data as a grid, draws no placeholder row either.
        Assert.DoesNotContain("ErrorConvertData", await Get("/admin/business/restrict/?BusinessId=1"));
    }

    [Fact]
    public async Task TheTokenPagesBackLeadsToTheBusinessDetailOrTheBusinessList()
    {
        // With _Source=Detail the back link reloads the business detail; without it, the link goes
        // back to the business list.
        Assert.Contains("load('/admin/business/Detail/?businessId=1','divMain','')", await Get("/admin/business/token/?businessId=1&_Source=Detail"));
        Assert.Contains("load('/admin/business/list/','divMain','')", await Get("/admin/business/token/?businessId=1"));
    }

    [Fact]
    public async Task RolesPageTabsAndAUsersRolePageListTheRoles()
    {
        // A role of the administrators' group (UserId 1), given on the group's role page and taken
        // away again: a group made from the form would be left behind in the business.
        await Post("/admin/group/role/save/?GroupId=1", ("GroupId", "1"), ("ApplicationRoleId", "1"));
        // The newest live role row of user 1 is taken as the one just given, so that the finally
        // block can take it away.
        string UserRoleId = Portal.Scalar("select max(UserRoleId) from UserRoles where UserId=1 and Deleted=0").ToString();
        try
        {
            string Page = await Get("/admin/Role/");
            // The roles page must draw its users tab header exactly once.
            Assert.Single(Regex.Matches(Page, "id=\"divHeaderUsers\""));
            Assert.Contains(">Administrator<", Page);
            Assert.Contains("/admin/user/role/?UserId=1", await Get("/admin/Role/users/"));
            Assert.Contains(">Administrator<", await Get("/admin/user/Role/?UserId=1"));
            // User 2 was not given the role, so its role page must not list it.
            Assert.DoesNotContain(">Administrator<", await Get("/admin/user/Role/?UserId=2"));
        }
        finally
        {
            await Post("/admin/group/role/delete/?GroupId=1&UserRoleId=" + UserRoleId);
        }
        // Once deleted, no live row with that id is left.
        Assert.Null(Portal.Scalar("select UserRoleId from UserRoles where Deleted=0 and UserRoleId=" + UserRoleId));
    }

    [Fact]
    public async Task UsersDefaultsAreSavedAndShownAgain()
    {
        // The administrator's (UserId 2) own defaults, which nothing else reads.
        Assert.Contains("SuccessSave", await Post("/admin/user/default/save/", ("UserId", "2"), ("DefaultLogin", "/user/welcome/"),
            ("DefaultProgram", "1"), ("DefaultBusiness", "1"), ("DefaultKeyTime", "30"), ("DefaultSecurity", "0")));
        string Form = await Get("/admin/user/default/?UserId=2");
        Assert.Contains("value=\"/user/welcome/\"", Form);
        Assert.Contains("value=\"30\"", Form);
    }

    [Fact]
    public async Task SecurityOptionsShowTheSecuritySettingsThatTheirFormsSave()
    {
        string Page = await Get("/admin/security/option/");
        // The options page shows AppReferrerPolicy as a named setting and the advanced-security
        // message area.
        Assert.Contains("data-name=\"AppReferrerPolicy\"", Page);
        Assert.Contains("divSecurityAdvancedMessage", Page);
        try
        {
            Assert.Contains("DataSaved", await Post("/admin/setting/save/", ("AppReferrerPolicy", "no-referrer")));
            Assert.Contains("value=\"no-referrer\"", await Get("/admin/security/option/"));
        }
        finally
        {
            // The policy is set back to empty so later tests see it unset.
            await Post("/admin/setting/save/", ("AppReferrerPolicy", ""));
        }
    }

    [Fact]
    public async Task ApplicationsProgramsPageListsThePrograms()
    {
        string Page = await Get("/admin/application/program/");
        Assert.Contains("/admin/program/detail/?ProgramId=1", Page);
        Assert.Contains(">Portal<", Page);
    }
}
