/*
 * Runs the program's SQL Server data path end to end on a single AdvQuerySQL. It checks the
 * connection and creates the UserSettings table and the SpSaveUserSetting procedure in one RunSQLs
 * call. Then it inserts, reads, calls the procedure twice, reads a page and runs a failing select.
 * Each step relies on rows from the earlier ones: the insert gets id 1, the first procedure call
 * adds a second row and the second call changes it, so the second one-row page holds that row.
 */
using SmartPlatform;
using Xunit;

namespace SmartPortal.Tests;

/// <summary>
/// The program's data path (AdvQuerySQL over Microsoft.Data.SqlClient) against the stand-in SQL
/// Server: connect, create a table of the UserSettings model and the model's SpSaveUserSetting,
/// insert, read, page, call the procedure, and a wrong statement.
/// </summary>
public class SqlServerDataTests
{
    [Fact]
    public void ProgramWritesReadsPagesAndCallsItsProcedure()
    {
        using var User = new AdvUser();
        using var RunOption = new RunOption("Test", ActType.None);
        using var Option = new SqlOption(SqlSource.Platform);
        // The connection string comes from the shared SQL Server fixture under the name
        // "DataPath".
        var Query = new AdvQuerySQL(User, RunOption, SqlServerFixture.Shared.ConnectionString("DataPath"), "");
        Assert.Equal(ConnectionType.Connect, Query.IsConnected(User, RunOption, true));

        // Loads the platform's data models so that GetByName can find the procedure's script
        // below.
        PlatformDataModels.Initial();
        // DDL answers -1 rows (no rows counted); the calls below show both ran.
        Query.RunSQLs(User, RunOption, Option, new[]
        {
            "Create Table [dbo].[UserSettings]( [UserSettingId][int] IDENTITY(1, 1) NOT NULL, [ProgramId][int] NULL, [UserId][int] NULL, " +
            "[ObjectId][int] NULL, [SettingPlatform][int] NULL, [SettingName][nvarchar](50) NULL, [SettingValue][nvarchar](max) NULL, " +
            "[SettingCode][uniqueidentifier] NULL, [SaveDate][datetime] NULL, [Deleted][bit] NULL, " +
            "CONSTRAINT[PK_UserSettings] PRIMARY KEY CLUSTERED ( [UserSettingId] ASC )) ON [PRIMARY]",
            PlatformDataModels.GetByName("SpSaveUserSetting").ModelScript
        });

        using var Row = new JsonObject();
        Row.Add("ProgramId", 1, FieldType.General);
        Row.Add("UserId", 7, FieldType.General);
        Row.Add("SettingName", "Theme", FieldType.String);
        Row.Add("SettingValue", "Dark", FieldType.String);
        Row.Add("Deleted", false, FieldType.Boolean);
        // Naming the identity column makes the new row's id come back as ResultId, which is 1 on
        // the freshly created table.
        SqlResult Inserted = Query.ProInsert(User, RunOption, Option, "UserSettings", Row, "UserSettingId");
        Assert.Equal(1, Inserted.ResultId);

        // Picks the row by the id 1 that the insert returned.
        using (AdvData Read = Query.ExecSQL(User, RunOption, Option, "select * from UserSettings where UserSettingId = 1"))
        {
            Assert.True(Read.Read());
            // Values come back typed: an int, a string and a bool.
            Assert.Equal(7, Read["UserId"]);
            Assert.Equal("Dark", Read["SettingValue"]);
            Assert.Equal(false, Read["Deleted"]);
        }

        // The procedure inserts a setting it doesn't find and updates one it finds.
        foreach (string Value in new[] { "Wide", "Narrow" })
        {
            using var Save = new JsonObject();
            // Values are given as strings, with FieldType.Integer for the integer parameters.
            Save.Add("UserId", "7", FieldType.Integer);
            Save.Add("ProgramId", "1", FieldType.Integer);
            Save.Add("ObjectId", "0", FieldType.Integer);
            Save.Add("SettingPlatform", "1", FieldType.Integer);
            Save.Add("SettingName", "Layout", FieldType.String);
            Save.Add("SettingValue", Value, FieldType.String);
            using AdvData Called = Query.ExecPro(User, RunOption, Option, "SpSaveUserSetting", Save);
            Assert.Equal(ResultType.OK, Called.SqlResult.ResultType);
        }

        // There are two rows, Theme and Layout; SqlPaging(2, 1) gives a page holding one row, the
        // second one.
        using (AdvData Page = Query.ExecSQL(User, RunOption, Option, new SqlPaging(2, 1), "select * from UserSettings order by UserSettingId"))
        {
            // Count is the number of rows on the page, while DataCount is the total across all
            // pages.
            Assert.Equal(1, Page.Count);
            Assert.True(Page.Read());
            Assert.Equal("Layout", Page["SettingName"]);
            // "Narrow" and a DataCount of 2 show that the second call changed the Layout row
            // instead of adding a third.
            Assert.Equal("Narrow", Page["SettingValue"]);
            Assert.Equal(2, Page.DataCount);
        }

        using AdvData Wrong = Query.ExecSQL(User, RunOption, Option, "select * from NoSuchTable");
        // A missing table is reported as ErrorMissing in the result instead of being thrown, and
        // the note names the table.
        Assert.Equal(ResultType.ErrorMissing, Wrong.SqlResult.ResultType);
        Assert.Contains("NoSuchTable", Wrong.SqlResult.Note);
    }
}
