/// <summary>
/// Runs the platform itself as a systemic program, returning its shared _Rules and _Models,
/// Application.Query as base query, no base group and a "dbo" database setting. The constructor
/// falls back to the platform file system and the application connection string, builds its query
/// from that connection, then runs Initial unless IsRunning is set.
/// </summary>
public class PlatformProgram : ProgramBase
{
    #region Query Servicse

    public override AdvObjectRules Rules(AdvUser User, RunOption RunOption) => _Rules;
    public override ProgramModels Models(AdvUser User, RunOption RunOption) => _Models;
    public override AdvQueryBase BaseQuery() => Application.Query;
    public override UserGroups BaseGroup() => null;
    public override DatabaseSetting DatabaseSetting => new DatabaseSetting("", "dbo", "", "", "", "");
    #endregion
    public PlatformProgram(AdvUser User, RunOption RunOption, ProgramInfo Base, int BusinessId):base(Base, BusinessId)
    {
        ProgramSystemic = true;
        if(Files == null)
        {
            Files = Platform.PlatformFiles;
        }
        if (string.IsNullOrEmpty(ProgramConnection))
        {
            ProgramConnection = Application.ConnectionString;
        }
        _Query = Application.DataBase.CreateQuery(User, RunOption, ProgramDataType, ProgramDataVersion, ProgramConnection);
        if (!IsRunning)
        {
            Initial(User, RunOption);
        }
    }
}
