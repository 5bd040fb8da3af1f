/*
 * Saves global and program-scoped settings to the database and keeps the in-memory setting
 * collections in step with it. Each save looks for an existing row by name and either updates it
 * or inserts a new one. Only after a successful write does it touch Application.Settings or the
 * program's Settings collection, adding an entry or replacing its value.
 */
using System;

public static class SettingControl
{
    public static SqlResult SaveSetting(AdvUser User, RunOption RunOption, string SettingName, string SettingValue, bool RestartSetting)
    {
        // Trims the value unless it is null, empty or exactly one space. So " " is stored
        // unchanged, while "  x " becomes "x". The call then delegates with SettingType 0, which
        // leaves the SettingType column out of any insert.
        if (string.IsNullOrEmpty(SettingValue) == false && SettingValue != " ")
        {
            SettingValue = SettingValue.Trim();
        }

        return SaveSetting(User, RunOption, SettingName, SettingValue, 0, RestartSetting);
    }

    public static SqlResult SaveSetting(AdvUser User, RunOption RunOption,
        string SettingName, string SettingValue, int SettingType,
        bool RestartSetting)
    {
        SqlResult Result;
        using (DetailList Part = new DetailList())
        {
            Part.Add("SettingValue", SettingValue);
            int SettingId;

            using (SqlOption Edit = new SqlOption())
            {
                // The lookup matches on SettingName alone; a non-empty id selects the update path.
                string Id = Application.Query.ExecSQLScaler(User, RunOption, Edit, "Select top 1 SettingId " +
                 "from Settings where (SettingName=" + Code.Quote(SettingName) + ")", "SettingId").Result.ToString();

                if (string.IsNullOrEmpty(Id) == false)
                {
                    // SettingId is used only for a new cache entry; if Id does not parse, TryParse
                    // leaves it at 0.
                    int.TryParse(Id, out SettingId);
                    Part.Add("SettingId", Id, FieldType.AutoInc);
                    Result = Application.Query.ProUpdate(User, RunOption, Edit, "Settings", Part, "SettingId");
                }
                else
                {
                    // SettingType, SettingName and Deleted are written only on insert, so an
                    // update changes just SettingValue.
                    if (SettingType != 0)
                    {
                        Part.Add("SettingType", SettingType.ToString(), FieldType.Integer);
                    }

                    Part.Add("SettingName", SettingName);
                    Part.Add("Deleted", "false", FieldType.Boolean);

                    Result = Application.Query.ProInsert(User, RunOption, Edit, "Settings", Part, "SettingId");
                    if (Result.ResultType == ResultType.Success)
                    {
                        // ResultId is cast to int for the cache. A failed insert sets SettingId to
                        // 0, and the cache step is skipped anyway because the result is not
                        // Success.
                        SettingId = (int)Result.ResultId;
                    }
                    else
                    {
                        SettingId = 0;
                    }
                }
            }

            // The cache changes only after a successful write, so a failed save leaves
            // Application.Settings as it was. An existing entry keeps its original SettingId; only
            // its value is replaced.
            if (Result.ResultType == ResultType.Success)
            {
                if (Application.Settings[SettingName] == null)
                {
                    Application.Settings.Add(SettingId, SettingName, SettingValue);
                }
                else
                {
                    Application.Settings[SettingName].SettingValue = SettingValue;
                }
            }
        }

        return Result;
    }

    public static bool DeleteSetting(AdvUser User, RunOption RunOption, string SettingName,
        bool RestartSetting)
    {
        return false;
    }

    /// <summary>
    /// Returns a NotExist result with id -1 when the user cannot resolve the program. Otherwise it
    /// inserts or updates a ProgramSettings row, using GetByName to decide which. Unlike
    /// SaveSetting, every column, including SettingType 0, is sent on both insert and update, and
    /// the value is not trimmed.
    /// </summary>
    internal static SqlResult SaveProgramSetting(AdvUser User, RunOption RunOption, int ProgramId, string SettingName, string SettingValue, bool RestartSetting)
    {
        SqlResult Result;
        ProgramBase Program = User.Program(RunOption, ProgramId);
        if (Program != null)
        {
            using (SqlOption Edit = new SqlOption())
            {
                using (DetailList Part = new DetailList())
                {
                    Part.Add("SettingType", "0", FieldType.Integer);
                    Part.Add("SettingName", SettingName);
                    Part.Add("ProgramId", ProgramId, FieldType.Integer);
                    Part.Add("SettingValue", SettingValue);
                    Part.Add("Deleted", "false", FieldType.Boolean);

                    int SettingId;
                    SettingItem Base = ProgramSettingControl.GetByName(User, RunOption, ProgramId, SettingName);
                    if (Base != null)
                    {
                        // The id found by GetByName serves as both the AutoInc update key and the
                        // id for the cache entry.
                        SettingId = Base.SettingId;
                        Part.Add("ProgramSettingId", Base.SettingId, FieldType.AutoInc);
                        Result = Application.Query.ProUpdate(User, RunOption, Edit, "ProgramSettings", Part, "ProgramSettingId");
                    }
                    else
                    {
                        Result = Application.Query.ProInsert(User, RunOption, Edit, "ProgramSettings", Part, "ProgramSettingId");
                        if (Result.ResultType == ResultType.Success)
                        {
                            SettingId = (int)Result.ResultId;
                        }
                        else
                        {
                            SettingId = 0;
                        }
                    }

                    if (Result.ResultType == ResultType.Success)
                    {
                        // The collection updated here is the program's own Settings collection,
                        // keyed by SettingName, not Application.Settings.
                        if (User.Program(RunOption, ProgramId).Settings[SettingName] == null)
                        {
                            User.Program(RunOption, ProgramId).Settings.Add(SettingId, SettingName, SettingValue);
                        }
                        else
                        {
                            User.Program(RunOption, ProgramId).Settings[SettingName].SettingValue = SettingValue;
                        }
                    }
                }
            }

            return Result;
        }

        return new SqlResult(-1, ResultType.NotExist, User.Message(Messages.ErrorExistProgram));
    }
}
