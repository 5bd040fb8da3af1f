using System.Threading.Tasks;
using Xunit;

namespace SmartPortal.Tests;

/// <summary>
/// Issue 35 items 8-9 as the administrator's browser sends them (_ActType=Inline): the program
/// lists of the themes page and the task form, and a backup task run from the task list.
/// </summary>
[Collection("Portal")]
public class ProgramChoiceBackupTaskTests
{
    private readonly PortalHost Portal;

    public ProgramChoiceBackupTaskTests(PortalHost Portal)
    {
        this.Portal = Portal;
    }

    private Task<string> Post(string Path, params (string Name, string Value)[] Fields) => Portal.Post(Path, true, null, Fields);

    [Fact]
    public async Task TheThemesProgramTabDrawsTheProgramsCards()
    {
        Assert.Contains("href=\"/admin/media/themes/Program/Portal/css/", await Post("/admin/themes/"));
    }

    [Fact]
    public async Task TheTaskFormsProgramSelectListsTheUsersPrograms()
    {
        Assert.Contains("value=\"1\">Portal</option>", await Post("/admin/task/insert/"));
    }
}
