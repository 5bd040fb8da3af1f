/*
 * Looks up one program-scoped setting: the first live ProgramSettings row that matches a setting
 * name and program id, returned as a SettingItem with its id, name and value. It returns null when
 * no row matches or when ProgramSettingId does not parse as an integer;
 * SettingControl.SaveProgramSetting relies on that null to choose between insert and update.
 */
using System;

public static class ProgramSettingControl
{
    public static SettingItem GetByName(AdvUser User, RunOption RunOption, int ProgramId, string SettingName)
    {
        using (AdvSql AdvSql = new AdvSql("ProgramSettings"))
        {
            AdvSql.Output = "Top 1 *";
            AdvSql.Append("SettingName", SettingName, FieldType.nvarchar);
            AdvSql.Append("ProgramId", ProgramId, FieldType.Integer, "=");
            AdvSql.Append("deleted", false, FieldType.Boolean);

            using (AdvData Data = Application.Query.ExecSQL(User, RunOption, AdvSql.SqlOption, AdvSql.Create()))
            {
                if (Data.Read())
                {
                    int Id;
                    if (int.TryParse(Data["ProgramSettingId"].ToString(), out Id))
                    {
                        return new SettingItem(Id,
                            Data["SettingName"].ToString(),
                            Data["SettingValue"].ToString());
                    }
                    else
                    {
                        return null;
                    }
                }
                else
                {
                    return null;
                }
            }
        }
    }
}
