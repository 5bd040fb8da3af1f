/*
 * Checks the program choices of the themes page and the task form, then runs a backup task from
 * start to end. The backup test changes shared state: the business's database setting and the
 * platform's develop mode. It restores both in finally, so later tests in the collection see them
 * as before.
 */
using System;
using System.Threading.Tasks;
using Xunit;

namespace SmartPortal.Tests;

/// <summary>
/// The requests as the administrator's browser sends them (_ActType=Inline): the program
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

    [Fact]
    public async Task ABackupTaskRunFromTheTaskListMakesABackup()
    {
        global::Business Running = Application.Businesses[1];
        (string, string)[] Business(string DataBase) => new[] { ("BusinessId", "1"), ("BusinessCode", Running.BusinessCode), ("BusinessName", Running.BusinessName),
            ("BusinessTitle", Running.BusinessTitle), ("LanguageId", Running.LanguageId.ToString()), ("BusinessDataBase", DataBase) };
        // A non-empty BusinessDataBase is saved before the task tables are initialised; finally
        // saves it back as empty.
        Assert.Contains("AddOperationWasSuccessful", await Post("/admin/business/save/", Business("database=Portal;")));
        Assert.Contains("RecordUpdated", await Post("/admin/task/initial/"));
        // Develop mode must be on before Initial runs. It is turned off again in finally, even
        // when an assertion fails.
        await Post("/admin/Platform/develop/", ("DevelopCheck", "true"), ("DevelopAttack", "false"));
        try
        {
            // A start in Develop mode prepares the business's task user (the system user).
            Running.Initial(new AdvUser(), new RunOption("Test", ActType.None));
            await Post("/admin/task/save/", ("TaskName", "NightlyBackup"), ("TaskType", "1"), ("OccurDay", "*"), ("OccurTime", "01:00"),
                ("StartDate", "2000/01/01"), ("EndDate", "2999/12/31"), ("ProgramId", "1"), ("TaskAction", "/admin/backup/create/"));
            string Id = Portal.Scalar("select TaskId from Tasks where TaskName='NightlyBackup' and Deleted=0").ToString();
            Assert.Contains("BackupSuccess", await Post("/admin/task/run/", ("TaskId", Id)));
            // Besides the BackupSuccess answer, the task log must hold a row for this task with
            // LogState 1.
            Assert.Equal(1, Convert.ToInt32(Portal.Scalar("select LogState from logs.TaskLogs where TaskId=" + Id)));
        }
        finally
        {
            await Post("/admin/Platform/develop/", ("DevelopCheck", "false"), ("DevelopAttack", "false"));
            await Post("/admin/business/save/", Business(""));
        }
    }
}
