using System.Collections.Generic;
using Microsoft.Data.SqlClient;
using Xunit;

namespace SmartPortal.Tests;

/// <summary>
/// The repair page's Verification step creates the procedure and views that the pages' SQL names
/// (the installed database of PortalHost): each answers its query, and SpSelectBoarding lists an
/// object's boarding helps (help type 11) and no other help.
/// </summary>
[Collection("Portal")]
public class SchemaNamesTests
{
    private readonly PortalHost Portal;

    public SchemaNamesTests(PortalHost Portal)
    {
        this.Portal = Portal;
    }

    [Fact]
    public void VerificationCreatesTheObjectsThatPagesRead()
    {
        using var Connection = new SqlConnection(Portal.ConnectionString);
        Connection.Open();
        foreach (string Name in new[] { "logs.ObjectLogsInfo", "logs.UserLogsInfo", "ProgramDocumentsInfo", "Tables", "PermissionRulesInfo",
            "ProgramStates", "PermissionsInfo", "UserPermissions", "UserPermissionsInfo" })
        {
            using var Command = new SqlCommand("select top 1 * from " + Name, Connection);
            using SqlDataReader Reader = Command.ExecuteReader();
        }
        using (var Insert = new SqlCommand("insert into ObjectHelps(ObjectId,HelpType,HelpTitle,Deleted) values(987654,11,'Start here',0),(987654,1,'Help',0)", Connection))
        {
            Insert.ExecuteNonQuery();
        }
        using var Boarding = new SqlCommand("SpSelectBoarding", Connection) { CommandType = System.Data.CommandType.StoredProcedure };
        Boarding.Parameters.AddWithValue("@UserId", 2);
        Boarding.Parameters.AddWithValue("@ObjectId", 987654);
        var Titles = new List<string>();
        using (SqlDataReader Reader = Boarding.ExecuteReader())
        {
            while (Reader.Read())
            {
                Titles.Add(Reader["HelpTitle"].ToString());
            }
        }
        Assert.Equal(new[] { "Start here" }, Titles);
    }
}
