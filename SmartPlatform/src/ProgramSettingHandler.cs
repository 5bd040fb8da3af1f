/*
 * Reads and writes program settings in the ProgramSettings table and keeps the user's in-memory
 * program settings in step. Save looks up an existing row by program and name through GetByName.
 * It updates that row when found and inserts otherwise. After a successful write it changes or
 * adds the entry in User.Program(...).Settings. The name-and-value overload first resolves the
 * program and fails with ErrorProgramNotFind when there is none. Reads return ProgramSetting
 * objects built from id, name and value, or AdvData readers.
 */
using System;

using System.IO;



public static class ProgramSettingHandler
{
    #region Methods
    /// <summary>
    /// Returns true when any live row has this code in any program. It only tells whether the code
    /// exists, not which row holds it.
    /// </summary>
    public static bool CheckByCode(AdvUser User, RunOption RunOption, ProgramSetting Item)
    {
        using (AdvSql Sql = new AdvSql(SqlSource.Platform, "ProgramSettings"))
        {
            Sql.Append("SettingCode", Item.SettingCode, FieldType.String, "=");
            Sql.Append("Deleted", false, FieldType.Boolean);
            using (AdvData D = Application.Query.ExecSQL(User, RunOption, Sql.SqlOption, Sql.Create()))
            {
                return D.Read();
            }
        }
    }
    public static ProgramSetting LoadById(AdvUser User, RunOption RunOption, Int32 ProgramSettingId)
    {
        using (AdvSql Sql = new AdvSql(SqlSource.Platform, "ProgramSettings"))
        {
            Sql.Output = "Top 1 *";
            Sql.Append("ProgramSettingId", ProgramSettingId, FieldType.String, "=");
            Sql.Append("deleted", false, FieldType.Boolean);
            using (AdvData D = Application.Query.ExecSQL(User, RunOption, Sql.SqlOption, Sql.Create()))
            {
                Int32 SettingId;
                // Returns null when no row matches or the id does not parse. Only
                // ProgramSettingId, SettingName and SettingValue are taken from the row.
                if (D.Read() && Int32.TryParse(D["ProgramSettingId"].ToString(), out SettingId))
                    return new ProgramSetting(SettingId, D["SettingName"].ToString(), D["SettingValue"].ToString());
                else
                    return null;
            }
        }
    }
    public static Json SaveToJson(AdvUser user, RunOption runOption, ProgramSetting programSetting, out ActionMessage message)
    {
        Json json = programSetting.ToJson();
        json.Type = DataType.Object;
        message = new ActionMessage(ResultType.Success, Messages.Success);
        return json;
    }
    /// <summary>
    /// Matches the name within one program among live rows. Top 1 means the first match is used
    /// when there are several.
    /// </summary>
    public static ProgramSetting GetByName(AdvUser User, RunOption RunOption, Int32 ProgramId, String SettingName)
    {
        using (AdvSql Sql = new AdvSql(SqlSource.Platform, "ProgramSettings"))
        {
            Sql.Output = "Top 1 *";
            Sql.Append("SettingName", SettingName, FieldType.String, "=");
            Sql.Append("ProgramId", ProgramId, FieldType.Value, "=");
            Sql.Append("deleted", false, FieldType.Boolean);
            using (AdvData D = Application.Query.ExecSQL(User, RunOption, Sql.SqlOption, Sql.Create()))
            {
                if (D.Read())
                {
                    Int32 SettingId;
                    if (Int32.TryParse(D["ProgramSettingId"].ToString(), out SettingId))
                        return new ProgramSetting(SettingId, D["SettingName"].ToString(), D["SettingValue"].ToString());
                    else
                        return null;
                }
                else
                    return null;
            }
        }
    }
    /// <summary>
    /// Save Item to the database and the program settings.
    /// </summary>
    /// <param name="User"></param>
    /// <param name="RunOption"></param>
    /// <param name="Base">The Item to save in the databse.</param>
    public static SqlResult Save(AdvUser User, RunOption RunOption, ProgramSetting Base, Boolean RestartSetting)
    {
        using (SqlOption Option = new SqlOption(SqlSource.Platform))
        {
            using (JsonList Arg = new JsonArray())
            {
                // A missing code gets a new GUID, which is written back to Base.
                if (String.IsNullOrEmpty(Base.SettingCode))
                {
                    Base.SettingCode = Code.GetGuid(0);
                }
                Arg.Add("ProgramId", Base.ProgramId, FieldType.Value);
                Arg.Add("SettingCode", Base.SettingCode, FieldType.String);
                // SettingType is always stored as 0.
                Arg.Add("SettingType", "0", FieldType.Value);
                Arg.Add("SettingName", Base.SettingName, FieldType.String);
                Arg.Add("SettingValue", Base.SettingValue, FieldType.String);
                Arg.Add("Deleted", "false", FieldType.Boolean);
                SqlResult Result;
                Int32 ProgramSettingId;
                // The existing row is found by program and name, so any SettingId already on Base
                // is not used to choose between update and insert.
                ProgramSetting Find = ProgramSettingHandler.GetByName(User, RunOption, Base.ProgramId,Base.SettingName);
                if (Find != null)
                {
                    ProgramSettingId = Find.SettingId;
                    Arg.Add("ProgramSettingId", Find.SettingId, FieldType.Field);
                    Result = Application.Query.ProUpdate(User, RunOption, Option, "ProgramSettings", Arg, "ProgramSettingId");
                }
                else
                {
                    Result = Application.Query.ProInsert(User, RunOption, Option, "ProgramSettings", Arg, "ProgramSettingId");
                    // A new row's id comes from Result.ResultId. A failed insert leaves 0.
                    ProgramSettingId = (Result.ResultType == ResultType.Success) ? (Int32)Result.ResultId : 0;
                }
                if (Result.ResultType == ResultType.Success)
                {
                    // The cache is updated only after a successful write, which requires
                    // User.Program to resolve for Base.ProgramId. A name not yet cached is added
                    // with the database id.
                    if (User.Program(RunOption, Base.ProgramId).Settings[Base.SettingName] == null)
                        User.Program(RunOption, Base.ProgramId).Settings.Add(ProgramSettingId, Base.SettingName, Base.SettingValue);
                    else
                        User.Program(RunOption, Base.ProgramId).Settings[Base.SettingName].SettingValue = Base.SettingValue;
                }
                return Result;
            }
        }
    }
    /// <summary>
    /// Save Item to the database and the program settings
    /// if Item not found then create Item.
    /// </summary>
    /// <param name="User"></param>
    /// <param name="RunOption"></param>
    /// <param name="SettingName">The Item name.</param>
    /// <param name="SettingValue">New Item value.</param>
    public static SqlResult Save(AdvUser User, RunOption RunOption, Int32 ProgramId, String SettingName, String SettingValue, Boolean RestartSetting)
    {
        // Base is built with id 0, and its ProgramId is taken from the resolved program.
        ProgramBase Program = User.Program(RunOption, ProgramId);
        if (Program != null)
        {
            ProgramSetting Base = new ProgramSetting(0, SettingName, SettingValue);
            Base.ProgramId = Program.ProgramId;
            return ProgramSettingHandler.Save(User, RunOption, Base, RestartSetting);
        }
        else
            return new SqlResult(ResultType.ErrorProgramNotFind, -1, User.Message(Messages.ErrorExistProgram));
    }
    public static AdvData Loads(AdvUser User, RunOption RunOption, Int32 ProgramId)
    {
        AdvData Data;
        // If ReadyQuery fails, the method returns an AdvData that carries the error instead of
        // running a query.
        if (Application.ReadyQuery(User, RunOption))
        {
            using (SqlOption Option = new SqlOption(SqlSource.Platform))
            {
                // Returns the live settings of the program sorted by SettingName.
                Data = Application.Query.ExecSQL(User, RunOption, Option, "Select * From ProgramSettings where (ProgramId=" + ProgramId.ToString() + ")and(Deleted=0) order by SettingName");
            }
        }
        else
        {
            return new AdvData(ResultType.ErrorNameIsNotValid, -1, "Cannot open Database");
        }
        return Data;
    }
    #endregion

    #region Imports Methods 
    internal static AdvData Loads(AdvUser User, RunOption RunOption, Int32 BusinessId, Int32 ProgramId)
    {
        using (AdvSql Sql = new AdvSql(SqlSource.Platform, "ProgramSettings"))
        {
            // Filters by business and program only. Rows marked Deleted are included as well.
            Sql.Append("BusinessId", BusinessId, FieldType.Value, "=");
            Sql.Append("ProgramId", ProgramId, FieldType.Value, "=");
            return Application.Query.ExecSQL(User, RunOption, Sql.SqlOption, Sql.Create());
        }
    }
    #endregion
}
