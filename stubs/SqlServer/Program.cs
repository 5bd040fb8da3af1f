// Stand-in for Microsoft SQL Server (not the real server): the program that starts it.
//   dotnet run --project stubs/SqlServer -- --port 14330 --data <folder>
// listens on 127.0.0.1:<port> and speaks TDS 7.4 as Microsoft.Data.SqlClient expects it (TLS inside
// PRELOGIN, SQL authentication; any password is accepted, no sign-in service is rebuilt); the T-SQL
// runs on SQLite files in the data folder (Engine/). Runs until killed.
using SqlServerStandIn.Engine;
using SqlServerStandIn.Tds;

namespace SqlServerStandIn;

/// <summary>The in-process start, for tests.</summary>
public static class StandIn
{
    /// <summary>Starts the stand-in over DataFolder (made when missing) on Port of 127.0.0.1 (0: a free port, see Port).</summary>
    public static TdsServer Start(string DataFolder, int Port = 0)
    {
        Directory.CreateDirectory(DataFolder);
        var Server = new TdsServer(new SqliteEngine(DataFolder), Port);
        Server.Start();
        return Server;
    }
}

public static class Program
{
    public static void Main(string[] Args)
    {
        int Port = 14330;
        string Data = "SqlServerData";
        for (int I = 0; I + 1 < Args.Length; I += 2)
        {
            if (Args[I] == "--port")
            {
                Port = int.Parse(Args[I + 1]);
            }
            else if (Args[I] == "--data")
            {
                Data = Args[I + 1];
            }
        }
        TdsServer Server = StandIn.Start(Path.GetFullPath(Data), Port);
        Console.WriteLine("listening on 127.0.0.1:" + Server.Port);
        Thread.Sleep(Timeout.Infinite);
    }
}
