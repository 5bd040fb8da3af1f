/*
 * Maintains ProgramPermissionItems rows, each linking an ObjectId to a ProgramPermissionId with
 * four flags: view, insert, edit and delete. Save treats the ObjectId and ProgramPermissionId pair
 * as the item's identity. It asks LoadItem for a live row with that pair, updates it if found and
 * inserts one if not. Saves runs Save over a whole collection for one object. Reset deletes, by
 * ItemCode, an object's live items whose codes are missing from a given collection.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

public static class ProgramPermissionItemHandler
{
    /// <summary>
    /// The generated ItemCode is written back into Base, so the caller sees the code that was
    /// stored.
    /// </summary>
    public static SqlResult Save(AdvUser User, RunOption RunOption, ProgramPermissionItem Base)
    {
        using (JsonList Script = new JsonArray())
        {
            if (string.IsNullOrEmpty(Base.ItemCode))
            {
                Base.ItemCode = Code.GetGuid(0, "");
            }
            Script.Add("ProgramPermissionId", Base.ProgramPermissionId, FieldType.Integer);
            Script.Add("ObjectId", Base.ObjectId, FieldType.Integer);
            Script.Add("ItemCode", Base.ItemCode, FieldType.TextKey);
            Script.Add("CanView", Base.CanView, FieldType.Boolean);
            Script.Add("CanInsert", Base.CanInsert, FieldType.Boolean);
            Script.Add("CanEdit", Base.CanEdit, FieldType.Boolean);
            Script.Add("CanDelete", Base.CanDelete, FieldType.Boolean);
            Script.Add("Deleted", false, FieldType.Boolean);
            string ProgramPermissionItemId = "";
            // LoadItem always returns a row, and an empty ProgramPermissionItemId in it is what
            // selects insert. On update the stored ItemCode is replaced by Base.ItemCode, which is
            // a fresh GUID if Base had no code.
            AdvDataRow Row = LoadItem(User, RunOption, Base.ObjectId, Base.ProgramPermissionId);
            if (Row != null)
            {
                ProgramPermissionItemId = Row["ProgramPermissionItemId"].ToString();
            }
            using (SqlOption SqlOption = new SqlOption(SqlSource.Platform))
            {
                if (string.IsNullOrEmpty(ProgramPermissionItemId))
                {
                    return Application.Query.ProInsert(User, RunOption, SqlOption, "ProgramPermissionItems", Script, "ProgramPermissionItemId");
                }
                else
                {
                    Script.Add("ProgramPermissionItemId", ProgramPermissionItemId, FieldType.Auto);
                    return Application.Query.ProUpdate(User, RunOption, SqlOption, "ProgramPermissionItems", Script, "ProgramPermissionItemId");
                }
            }
        }
    }

    /// <summary>
    /// Each item's ObjectId is overwritten before Save is called. Every SqlResult is discarded, so
    /// a failed row neither stops the loop nor gets reported.
    /// </summary>
    internal static void Saves(AdvUser User, RunOption RunOption, ProgramPermissionItems ObjectHelps, int ObjectId, ImportOption Option)
    {
        foreach (ProgramPermissionItem Obj in ObjectHelps)
        {
            Obj.ObjectId = ObjectId;
            ProgramPermissionItemHandler.Save(User, RunOption, Obj);
        }
    }
    /// <summary>
    /// Returns the first live item for the pair as text values. Each flag is "1" when
    /// Code.CheckBoolean accepts the stored text, "0" when the text is "false" in any case, and ""
    /// otherwise. With no matching row every value, the id included, is "". Each Can* value is
    /// repeated under a Check* key.
    /// </summary>
    public static AdvDataRow LoadItem(AdvUser User, RunOption RunOption, int ObjectId, int ProgramPermissionId)
    {
        string ProgramPermissionItemId = "", CanView = "", CanInsert = "", CanEdit = "", CanDelete = "";
        using (SqlOption SqlOption = new SqlOption(SqlSource.Platform))
        {
            using (AdvData Data = Application.Query.ExecSQL(User, RunOption, SqlOption, "Select top 1 * from ProgramPermissionItems where (ObjectId=" + ObjectId + ")and(ProgramPermissionId=" + ProgramPermissionId + ")and(Deleted=0)"))
            {
                if (Data.Read())
                {
                    if (!Data.IsNullOrEmpty("ProgramPermissionItemId"))
                    {
                        ProgramPermissionItemId = Data["ProgramPermissionItemId"].ToString();
                    }
                    if (Code.CheckBoolean(Data["CanView"].ToString()))
                    {
                        CanView = "1";
                    }
                    else if (Data["CanView"].ToString().ToLower() == "false")
                    {
                        CanView = "0";
                    }
                    if (Code.CheckBoolean(Data["CanInsert"].ToString()))
                    {
                        CanInsert = "1";
                    }
                    else if (Data["CanInsert"].ToString().ToLower() == "false")
                    {
                        CanInsert = "0";
                    }
                    if (Code.CheckBoolean(Data["CanEdit"].ToString()))
                    {
                        CanEdit = "1";
                    }
                    else if (Data["CanEdit"].ToString().ToLower() == "false")
                    {
                        CanEdit = "0";
                    }
                    if (Code.CheckBoolean(Data["CanDelete"].ToString()))
                    {
                        CanDelete = "1";
                    }
                    else if (Data["CanDelete"].ToString().ToLower() == "false")
                    {
                        CanDelete = "0";
                    }
                }
            }
        }
        AdvDataRow Row = new AdvDataRow();
        Row.Add("ProgramPermissionItemId", ProgramPermissionItemId);
        Row.Add("CanView", CanView);
        Row.Add("CheckView", CanView);
        Row.Add("CanInsert", CanInsert);
        Row.Add("CheckInsert", CanInsert);
        Row.Add("CanEdit", CanEdit);
        Row.Add("CheckEdit", CanEdit);
        Row.Add("CanDelete", CanDelete);
        Row.Add("CheckDelete", CanDelete);
        return Row;
    }
    public static SqlResult DeleteByObject(AdvUser User, RunOption RunOption, int ObjectId)
    {
        using (AdvSql SQL = new AdvSql(SqlSource.Platform, "ProgramPermissionItems"))
        {
            // ObjectId is the only condition appended, and unlike the read queries no Deleted
            // condition is added.
            SQL.Append("ObjectId", ObjectId, FieldType.Integer, "=");
            return Application.Query.RunSQL(User, RunOption, SQL.SqlOption, SQL.CreateDelete());
        }
    }
    public static AdvData Loads(AdvUser User, RunOption RunOption, int ProgramPermissionId)
    {
        using (SqlOption SqlOption = new SqlOption(SqlSource.Platform))
        {
            return Application.Query.ExecSQL(User, RunOption, SqlOption, "Select * from ProgramPermissionItems where (ProgramPermissionId=" + ProgramPermissionId + ")and(Deleted=0)");
        }
    }
    /// <summary>
    /// ProgramPermissionId arrives as text and is quoted. PageIndex chooses a page of
    /// Application.MaxRowCount rows, with the newest ProgramPermissionItemId first.
    /// </summary>
    public static AdvData LoadsPaging(AdvUser User, RunOption RunOption, string ProgramPermissionId, int PageIndex)
    {
        using (SqlOption SqlOption = new SqlOption(SqlSource.Platform))
        {
            using (SqlPaging SqlPaging = new SqlPaging(PageIndex, Application.MaxRowCount))
            {
                return Application.Query.ExecSQL(User, RunOption, SqlOption, SqlPaging, "Select * from ProgramPermissionItems where (ProgramPermissionId=" + Code.Quote(ProgramPermissionId, "'") + ")and(Deleted=0) order by ProgramPermissionItemId desc");
            }
        }
    }

    public static AdvData Load(AdvUser User, RunOption RunOption, string ProgramPermissionItemId)
    {
        using (SqlOption SqlOption = new SqlOption(SqlSource.Platform))
        {
            return Application.Query.ExecSQL(User, RunOption, SqlOption, "Select * from ProgramPermissionItems where (ProgramPermissionItemId=" + Code.Quote(ProgramPermissionItemId, "'") + ")and(Deleted=0)");
        }
    }

    /// <summary>
    /// Takes the id as text and deletes through the user's business query object, not through
    /// Application.Query.
    /// </summary>
    public static SqlResult Delete(AdvUser User, RunOption RunOption, string ProgramPermissionItemId)
    {
        using (JsonList Script = new JsonArray())
        {
            Script.Add("ProgramPermissionItemId", ProgramPermissionItemId);
            using (SqlOption SqlOption = new SqlOption(SqlSource.Platform))
            {
                return User.Business(RunOption).Query().ProDelete(User, RunOption, SqlOption, "ProgramPermissionItems", Script, "ProgramPermissionItemId");
            }
        }
    }

    public static bool HasObject(AdvUser User, RunOption RunOption, string ProgramPermissionItemId)
    {
        using (SqlOption SqlOption = new SqlOption(SqlSource.Platform))
        {
            SqlResult SqlResult = User.Business(RunOption).Query().ExecSQLScaler(User, RunOption, SqlOption, "Select Count(1)as ACount from ProgramPermissionItems where (ProgramPermissionItemId=" + Code.Quote(ProgramPermissionItemId, "'") + ")and(Deleted=0)", "ACount");
            if (SqlResult.ResultType == ResultType.Success)
            {
                return SqlResult.Result.ToString() == "0";
            }
        }
        return false;
    }

    /// <summary>
    /// The HashSet holds the codes to keep, taken from Permissions. Every live item of ObjectId
    /// whose code is outside that set is deleted by code: existing A, B and C with incoming A and C
    /// delete only B. A null Permissions deletes every coded item, and items with an empty code are
    /// never touched.
    /// </summary>
    internal static void Reset(AdvUser User, RunOption RunOption, ProgramPermissionItems Permissions, int ObjectId)
    {
        using (ProgramPermissionItems existingItems = ProgramPermissionItemHandler.Opens(User, RunOption, ObjectId))
        {
            HashSet<string> deleteCodes = new HashSet<string>();
            if (Permissions != null)
            {
                foreach (var Item in Permissions)
                {
                    if (!string.IsNullOrEmpty(Item.ItemCode))
                    {
                        deleteCodes.Add(Item.ItemCode);
                    }
                }
            }
            foreach (var existingItem in existingItems)
            {
                if (!string.IsNullOrEmpty(existingItem.ItemCode) && !deleteCodes.Contains(existingItem.ItemCode))
                {
                    ProgramPermissionItemHandler.DeleteByCode(User, RunOption, existingItem.ItemCode);
                }
            }
        }
    }

    /// <summary>
    /// ItemCode is the only field in the script and serves as the ProDelete key column, and no
    /// ObjectId is included.
    /// </summary>
    public static SqlResult DeleteByCode(AdvUser User, RunOption RunOption, string ItemCode)
    {
        using (SqlOption SqlOption = new SqlOption(SqlSource.Platform))
        {
            using (JsonList Script = new JsonObject())
            {
                Script.Add("ItemCode", ItemCode, FieldType.String);
                return Application.Query.ProDelete(User, RunOption, SqlOption, "ProgramPermissionItems", Script, "ItemCode");
            }
        }
    }

    /// <summary>
    /// Builds one ProgramPermissionItem for each live row of the object. Reset uses the result as
    /// the current set of items.
    /// </summary>
    public static ProgramPermissionItems Opens(AdvUser User, RunOption RunOption, int ObjectId)
    {
        using (SqlOption SqlOption = new SqlOption(SqlSource.Platform))
        {
            using (AdvData Data = Application.Query.ExecSQL(User, RunOption, SqlOption, "Select * from ProgramPermissionItems where (ObjectId=" + ObjectId + ")and(Deleted=0)"))
            {
                ProgramPermissionItems Contacts = new ProgramPermissionItems();
                while (Data.Read())
                {
                    ProgramPermissionItem Contact = new ProgramPermissionItem(User, RunOption, Data.RowToDetail());
                    Contacts.Add(Contact);
                }
                return Contacts;
            }
        }
    }
}
