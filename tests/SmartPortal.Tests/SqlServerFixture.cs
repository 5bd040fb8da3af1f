using System;
using System.IO;
using Microsoft.Data.SqlClient;
using SqlServerStandIn;
using SqlServerStandIn.Tds;

namespace SmartPortal.Tests;

/// <summary>
/// The stand-in SQL Server (stubs/SqlServer) started in-process on a free port of 127.0.0.1 over a
/// fresh temporary data folder. Use Shared (one for the whole run, stopped at exit), or take the
/// class as an xunit class or collection fixture for a server of its own.
/// </summary>
public sealed class SqlServerFixture : IDisposable
{
    private static readonly Lazy<SqlServerFixture> SharedServer = new Lazy<SqlServerFixture>(() =>
    {
        var Fixture = new SqlServerFixture();
        AppDomain.CurrentDomain.ProcessExit += (Sender, Args) => Fixture.Dispose();
        return Fixture;
    });

    public static SqlServerFixture Shared => SharedServer.Value;

    public readonly string DataFolder = Path.Combine(Path.GetTempPath(), "sqlserver-standin-" + Guid.NewGuid().ToString("N"));
    public readonly TdsServer Server;

    public SqlServerFixture()
    {
        Server = StandIn.Start(DataFolder);
    }

    /// <summary>A connection string as the program keeps one; the database is made empty on first use.</summary>
    public string ConnectionString(string Database) =>
        "Server=127.0.0.1," + Server.Port + ";Database=" + Database + ";User Id=sa;Password=x;TrustServerCertificate=True";

    public void Dispose()
    {
        SqlConnection.ClearAllPools();
        Server.Stop();
        try
        {
            Directory.Delete(DataFolder, true);
        }
        catch (IOException)
        {
        }
    }
}
