/*
 * Manages the setting pages of a program in the ProgramSettingPages table, optionally with their
 * items loaded through ProgramSettingPageItemHandler. Open and Opens build page objects from rows
 * and attach items when asked. Save checks the name, uses Exist to find a duplicate name within
 * the program regardless of case, then updates or inserts and writes a new id back to the page.
 * The JSON helpers convert a page together with its items to and from Json.
 */
using System;



public static class ProgramSettingPageHandler
{
    /// <summary>
    /// Returns the first live page with this code, or null when there is none.
    /// </summary>
    public static ProgramSettingPage GetByCode(AdvUser User, RunOption RunOption, String SettingCode)
    {
        using (AdvSql Sql = new AdvSql(SqlSource.Platform, "ProgramSettingPages"))
        {
            Sql.Append("SettingCode", SettingCode, FieldType.String, "=");
            Sql.Append("Deleted", false, FieldType.Boolean);
            using (AdvData Data = Application.Query.ExecSQL(User, RunOption, Sql.SqlOption, Sql.Create()))
            {
                if (Data.Read())
                    return new ProgramSettingPage(Data.RowToDetail());
                else
                    return null;
            }
        }
    }
    public static AdvData Loads(AdvUser User, RunOption RunOption, Int32 ProgramId)
    {
        AdvData Data;
        if (Application.ReadyQuery(User, RunOption))
        {
            using (SqlOption Option = new SqlOption(SqlSource.Platform))
            {
                // Live pages of the program are returned in no set order.
                Data = Application.Query.ExecSQL(User, RunOption, Option, "Select * From ProgramSettingPages where (ProgramId=" + ProgramId.ToString() + ")and(Deleted=0)");
            }
        }
        else
        {
            return new AdvData(ResultType.ErrorNameIsNotValid, -1, "Cannot open Database");
        }
        return Data;
    }
    public static AdvData Load(AdvUser User, RunOption RunOption, Int32 ProgramSettingPageId)
    {
        using (SqlOption Option = new SqlOption(SqlSource.Platform))
        {
            // Neither Load nor Open filters on Deleted, so a soft-deleted page is still returned
            // by id.
            return Application.Query.ExecSQL(User, RunOption, Option, "select top 1 * from ProgramSettingPages where ProgramSettingPageId=" + ProgramSettingPageId.ToString());
        }
    }
    public static ProgramSettingPage Open(AdvUser User, RunOption RunOption, Int32 ProgramSettingPageId, Boolean LoadItems)
    {
        using (SqlOption Option = new SqlOption(SqlSource.Platform))
        {
            using (AdvData Data = Application.Query.ExecSQL(User, RunOption, Option, "select top 1 * from ProgramSettingPages where ProgramSettingPageId=" + ProgramSettingPageId.ToString()))
            {
                // The page is built even when no row matched, then with none of its fields loaded.
                ProgramSettingPage Item = new ProgramSettingPage(Data.ToDetailByRead());
                if (LoadItems)
                {
                    // Items are loaded for the requested id even when the page row was not found.
                    Item.Items = ProgramSettingPageItemHandler.LoadItems(User, RunOption, ProgramSettingPageId);
                }

                return Item;
            }
        }
    }
    public static ProgramSettingPages Opens(AdvUser User, RunOption RunOption, Int32 ProgramId, Boolean LoadItems)
    {
        using (AdvData Data = ProgramSettingPageHandler.Loads(User, RunOption, ProgramId))
        {
            ProgramSettingPages Items = new ProgramSettingPages();
            while (Data.Read())
            {
                ProgramSettingPage Setting = Items.Add(new ProgramSettingPage(Data.RowToDetail()));
                if (LoadItems)
                {
                    // Runs one item query per page.
                    Setting.Items = ProgramSettingPageItemHandler.LoadItems(User, RunOption, Setting.ProgramSettingPageId);
                }
            }
            return Items;
        }
    }
    public static SqlResult Save(AdvUser User, RunOption RunOption, ProgramSettingPage SettingPage)
    {
        SqlResult SaveResult = new SqlResult();
        #region Check Name
        // An empty name and a name that fails Code.CheckName are both refused before any database
        // access.
        if (String.IsNullOrEmpty(SettingPage.SettingName))
        {
            return new SqlResult(ResultType.ErrorNameIsEmpty, User.Message(Messages.ErrorNameIsEmpty));
        }
        if (!Code.CheckName(SettingPage.SettingName))
        {
            return new SqlResult(ResultType.ErrorNameIsNotValid, User.Message(Messages.ErrorNameIsNotValid));
        }
        #endregion

        // Exist returns the count in ResultId. A failed count is returned as it is, and a count
        // above 0 means another live page of this program already uses the name.
        SqlResult SettingResult = ProgramSettingPageHandler.Exist(User, RunOption, SettingPage.ProgramId, SettingPage.SettingName, SettingPage.ProgramSettingPageId);
        if (SettingResult.ResultType != ResultType.Success)
        {
            return SettingResult;
        }
        if (SettingResult.ResultId > 0)
        {
            return new SqlResult(ResultType.ErrorExistData, User.Message(Messages.ErrorExistData));
        }
        using (JsonList Args = new JsonArray())
        {
            if (String.IsNullOrEmpty(SettingPage.SettingCode))
            {
                SettingPage.SettingCode = Code.GetGuid(0);
            }
            Args.Add("ProgramId", SettingPage.ProgramId, FieldType.Value);
            Args.Add("SettingCode", SettingPage.SettingCode, FieldType.String);
            Args.Add("SettingType", ((int)SettingPage.SettingType).ToString(), FieldType.Value);
            Args.Add("SettingCategory", ((int)SettingPage.SettingCategory).ToString(), FieldType.Value);
            // Only the name is trimmed, and it is added without an explicit FieldType.
            Args.Add("SettingName", SettingPage.SettingName.Trim());
            Args.Add("SettingSection", SettingPage.SettingSection, FieldType.String);
            Args.Add("SettingTitle", SettingPage.SettingTitle, FieldType.String);
            Args.Add("SettingUrl", SettingPage.SettingUrl, FieldType.String);
            Args.Add("Deleted", "false", FieldType.Boolean);
            using (SqlOption Option = new SqlOption(SqlSource.Platform))
            {
                // Both 0 and -1 mean a new page, so an id of -1 also leads to an insert.
                if (SettingPage.ProgramSettingPageId != 0 && SettingPage.ProgramSettingPageId != -1)
                {
                    Args.Add("ProgramSettingPageId", SettingPage.ProgramSettingPageId.ToString(), FieldType.Field);
                    SaveResult = Application.Query.ProUpdate(User, RunOption, Option, "ProgramSettingPages", Args, "ProgramSettingPageId");
                }
                else
                {
                    SaveResult = Application.Query.ProInsert(User, RunOption, Option, "ProgramSettingPages", Args, "ProgramSettingPageId");
                    // The new id is written back to the page so the caller can use it right away.
                    SettingPage.ProgramSettingPageId = (Int32)SaveResult.ResultId;
                }
            }
        }
        return SaveResult;
    }
    private static SqlResult Exist(AdvUser User, RunOption RunOption, Int32 ProgramId, String SettingName, Int32 ProgramSettingPageId)
    {
        using (AdvSql Sql = new AdvSql(SqlSource.Platform, "ProgramSettingPages"))
        {
            Sql.Output = "Count(1) as ACount";
            Sql.Append("Deleted", false, FieldType.Boolean);
            Sql.Append("ProgramId", ProgramId, FieldType.Value, "=");
            // Both sides are lower-cased, so "Main" and "main" count as the same name.
            Sql.Append("lower(SettingName)", SettingName.ToLower(), FieldType.String, "=");
            // A nonzero id excludes the page's own row, so re-saving a page under its current name
            // is not reported as a duplicate.
            if (ProgramSettingPageId != 0)
            {
                Sql.Append("ProgramSettingPageId", ProgramSettingPageId, FieldType.Value, "<>");
            }
            return Application.Query.ExecSQLScaler(User, RunOption, Sql.SqlOption, Sql.Create(), "ACount");
        }
    }
    public static Json SaveToJson(AdvUser User, RunOption RunOption, ProgramSettingPage SettingPage, out ActionMessage message)
    {
        Json Json = SettingPage.ToJson();
        // Expects ToJson to produce an "Items" entry and SettingPage.Items to be set. The entry is
        // replaced by an array of the page's items.
        JsonItem JsonItem = Json["Items"];

        JsonItem.Type = DataType.Array;
        JsonItem.Items = SettingPage.Items.ToJson().ToArray();
        message = new ActionMessage(ResultType.Success, Messages.Success);
        return Json;
    }
    internal static ProgramSettingPage LoadFromJson(AdvUser User, RunOption RunOption, JsonList Json, out ActionMessage Message)
    {
        if (Json != null)
        {
            ProgramSettingPage ProgramSettingPage = new ProgramSettingPage(Json);
            // Items are built only when the "Items" entry is present and not null. Otherwise the
            // page keeps whatever Items the constructor gave it.
            if (!Json.IsNull("Items"))
            {
                ProgramSettingPage.Items = new ProgramSettingPageItems(Json["Items"].Items);
            }
            Message = new ActionMessage(ResultType.Success, Messages.Success);
            return ProgramSettingPage;
        }
        else
        {
            // Null input returns null with ErrorEmptyData.
            Message = new ActionMessage(ResultType.ErrorNameIsNotValid, Messages.ErrorEmptyData, "input is null");
            return null;
        }
    }
    public static SqlResult Delete(AdvUser User, RunOption RunOption, Int32 ProgramSettingPageId)
    {
        using (SqlOption Option = new SqlOption(SqlSource.Platform))
        {
            using (JsonList Args = new JsonArray())
            {
                // The page is removed through ProDelete keyed on ProgramSettingPageId.
                Args.Add("ProgramSettingPageId", ProgramSettingPageId, FieldType.Field);
                return Application.Query.ProDelete(User, RunOption, Option, "ProgramSettingPages", Args, "ProgramSettingPageId");
            }
        }
    }
}
