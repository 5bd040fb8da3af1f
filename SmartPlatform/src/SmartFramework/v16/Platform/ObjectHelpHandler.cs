/*
 * Reads and writes object help entries in the ObjectHelps table and the ObjectHelpsInfo view on
 * the platform database. Each entry belongs to an ObjectId and carries a HelpCode, which import
 * uses to match incoming entries to stored rows. Saves looks up each id by code through GetByCode,
 * then SaveObjectHelp inserts when the id is 0 and updates otherwise. DeleteExtraHelps compares
 * the stored set from Opens with an incoming set by code and removes entries no longer present.
 * ResetCode and ResetObject only prepare items in memory before a save, and the reads skip rows
 * with Deleted set.
 */
using System;
using System.Data;
using System.Collections.Generic;
using Microsoft.AspNetCore.Http;
using System.Text;

namespace SmartFramework.v16.Platform
{
    public static class ObjectHelpHandler
    {
        /// <summary>
        /// Returns the ObjectHelpId of the non-deleted row with this ObjectId and HelpCode, or 0. A
        /// scalar that doesn't parse as an int also yields 0 while Message says Success, so callers
        /// treat 0 as a new entry whatever the message.
        /// </summary>
        public static int GetByCode(AdvUser User, RunOption RunOption, int ObjectId, string HelpCode, out ActionMessage Message)
        {
            // With no business for this RunOption, or with an empty code, no query runs and
            // Message carries ErrorNotConnectProgram with ErrorFindBusiness.
            if (User.Business(RunOption) != null && !string.IsNullOrEmpty(HelpCode))
            {

                using (AdvSql Sql = new AdvSql( SqlSource.Platform, "ObjectHelps"))
                {
                    Sql.Output = "ObjectHelpId" ;
                    Sql.Append("ObjectId", ObjectId, FieldType.Numeric, "=");
                    Sql.Append("HelpCode", HelpCode, FieldType.Text, "=");
                    Sql.Append("Deleted", false, FieldType.Bool);
                    SqlResult Result = Application.Query.ExecSQLScaler(User, RunOption, Sql.SqlOption, Sql.Create(),"ObjectHelpId");
                    if (Result.ResultType == ResultType.Success)
                    {
                        Message = new ActionMessage(ResultType.Success, Messages.Success);
                        if (int.TryParse(Result.ToString(), out int Id))
                        {
                            return Id;
                        }
                        else { return 0; }
                    }
                    else
                    {
                        // On a failed query the message is built from the SqlResult, and 0 is
                        // still returned.
                        Message = new ActionMessage(Result);
                        return 0;
                    }
                }
            }
            else
            {
                Message = new ActionMessage(ResultType.ErrorNotConnectProgram, Messages.ErrorFindBusiness);
                return 0;
            }

        }

        /// <summary>
        /// Imports Helps under ObjectId. With Replace other than No, each item takes the id stored
        /// under its code, so a matching row is updated and an unmatched one (id 0) is inserted.
        /// With No, every item gets id 0 and a fresh GUID code, so all are inserted as new rows.
        /// The method returns nothing, and lookup messages and save results are discarded.
        /// </summary>
        internal static void Saves(AdvUser User, RunOption RunOption, AdvObjectHelps Helps, int ObjectId, ImportOption Option)
        {
            ResetObject(Helps, ObjectId);
            foreach (AdvObjectHelp item in Helps)
            {
                if (Option.Replace != ReplaceType.No)
                {
                    item.ObjectHelpId = ObjectHelpHandler.GetByCode(User, RunOption, ObjectId, item.HelpCode, out ActionMessage Message);
                }
                else
                {
                    item.ObjectHelpId = 0;
                    item.HelpCode = Code.GetGuid(0, "");
                }
                item.ObjectId = ObjectId;
                ObjectHelpHandler.SaveObjectHelp(User, RunOption, item);
            }
        }

        /// <summary>
        /// Inserts when ObjectHelpId is 0 or less and updates by ObjectHelpId otherwise; after a
        /// successful insert the new id is written back to ObjectHelp. HelpTitle and HelpImage must
        /// be non-null because they are trimmed, while HelpNote is stored as given.
        /// </summary>
        public static SqlResult SaveObjectHelp(AdvUser User, RunOption RunOption, AdvObjectHelp ObjectHelp)
        {
            SqlResult Result = new SqlResult();
            using (JsonList List = new JsonArray())
            {
                // An empty code is replaced by a new GUID before the row is built, and the object
                // keeps it, so the caller can find the row by code afterwards.
                if (string.IsNullOrEmpty(ObjectHelp.HelpCode))
                {
                    ObjectHelp.HelpCode = Code.GetGuid(0, "");
                }
                List.Add("ObjectId", ObjectHelp.ObjectId, FieldType.Numeric);
                List.Add("HelpCode", ObjectHelp.HelpCode, FieldType.Text);
                List.Add("HelpType", (int)(ObjectHelp.HelpType), FieldType.Numeric);
                List.Add("HelpTitle", ObjectHelp.HelpTitle.Trim());
                List.Add("HelpNote", ObjectHelp.HelpNote );
                List.Add("HelpImage", ObjectHelp.HelpImage.Trim());
                // Deleted is sent as false on both insert and update.
                List.Add("Deleted", "false", FieldType.Bool);
                using (SqlOption Sql = new SqlOption(SqlSource.Platform))
                {
                    if (ObjectHelp.ObjectHelpId > 0)
                    {
                        // The key column is added only for updates, where ProUpdate uses it as the
                        // match column named in its last argument.
                        List.Add("ObjectHelpId", ObjectHelp.ObjectHelpId);
                        Result = Application.Query.ProUpdate(User, RunOption, Sql, "ObjectHelps", List, "ObjectHelpId");
                    }
                    else
                    {
                        Result = Application.Query.ProInsert(User, RunOption, Sql, "ObjectHelps", List, "ObjectHelpId");
                        if (Result.ResultType == ResultType.Success)
                        {
                            ObjectHelp.ObjectHelpId = (int)Result.ResultId;
                        }
                    }
                }
            }
            return Result;
        }

        /// <summary>
        /// Deletes one entry by ObjectHelpId through ProDelete.
        /// </summary>
        public static SqlResult Delete(AdvUser User, RunOption RunOption, int ObjectHelpId)
        {
            using (JsonList List = new JsonArray())
            {
                List.Add("ObjectHelpId", ObjectHelpId);
                using (SqlOption Sql = new SqlOption(SqlSource.Platform))
                {
                    return Application.Query.ProDelete(User, RunOption, Sql, "ObjectHelps", List, "ObjectHelpId");
                }
            }
        }

        /// <summary>
        /// Builds the delete from the ObjectId condition alone, so every help row of the object is
        /// covered whatever its Deleted value.
        /// </summary>
        public static SqlResult DeleteObjectHelps(AdvUser User, RunOption RunOption, int ObjectId)
        {
            using (AdvSql Sql = new AdvSql(SqlSource.Platform, "ObjectHelps"))
            {
                Sql.Append("ObjectId", ObjectId, FieldType.Numeric, "=");
                return Application.Query.RunSQL(User, RunOption, Sql.SqlOption, Sql.CreateDelete());
            }
        }

        /// <summary>
        /// Returns non-deleted rows of ObjectHelpsInfo for the object, leaving out HelpType 11.
        /// ObjectId is text in this overload: single quotes are doubled, as a T-SQL N'...' literal
        /// needs for a quote inside it, and a null ObjectId gives N'' as the match value.
        /// </summary>
        public static AdvData Loads(AdvUser User, RunOption RunOption, string ObjectId)
        {
            using (SqlOption Sql = new SqlOption(SqlSource.Platform))
            {
                return Application.Query.ExecSQL(User, RunOption, Sql, "select * from ObjectHelpsInfo where (Deleted=0)and(HelpType!=11)and(ObjectId=N'" + ObjectId?.Replace("'", "''") + "')");
            }
        }

        /// <summary>
        /// HelpTypes must not be null. A non-empty array becomes an IN list of the enum values, so
        /// two types with values 2 and 5 give (HelpType in (2,5)). An empty array instead leaves
        /// out HelpType 11, as the string overload does.
        /// </summary>
        public static AdvData Loads(AdvUser User, RunOption RunOption, int ObjectId, AdvObjectHelpType[] HelpTypes)
        {
            using (AdvSql Sql = new AdvSql(SqlSource.Platform, "ObjectHelpsInfo"))
            {
                Sql.Append("ObjectId", ObjectId, FieldType.Numeric, "=");
                if (HelpTypes.Length != 0)
                {
                    StringBuilder types = new StringBuilder();
                    foreach (AdvObjectHelpType item in HelpTypes)
                    {
                        // A comma goes before every value but the first.
                        if (types.Length > 0)
                        {
                            types.Append(",");
                        }
                        types.Append((int)item);
                    }
                    Sql.AppendQuery("(HelpType in (" + types.ToString() + "))", "and");
                }
                else
                {
                    Sql.AppendQuery("(HelpType!=11)", "and");
                }
                Sql.Append("Deleted", false, FieldType.Bool);
                return Application.Query.ExecSQL(User, RunOption, Sql.SqlOption, Sql.Create());
            }
        }

        /// <summary>
        /// Matches Text anywhere in HelpTitle, HelpNote or ObjectTitle among non-deleted rows. The
        /// or-terms sit inside one parenthesis, so Deleted=0 applies to all three. A null or empty
        /// Text gives like N'%%', which matches every non-null value.
        /// </summary>
        public static AdvData Search(AdvUser User, RunOption RunOption, string Text)
        {
            using (SqlOption Sql = new SqlOption(SqlSource.Platform))
            {
                return Application.Query.ExecSQL(User, RunOption, Sql, "select * from ObjectHelpsInfo where (Deleted=0)and(HelpTitle like N'%" + Text?.Replace("'", "''") + "%' or HelpNote Like N'%" + Text?.Replace("'", "''") + "%' or [ObjectTitle] Like N'%" + Text?.Replace("'", "''") + "%') ");
            }
        }
        /// <summary>
        /// Returns the raw row for one non-deleted entry; Open runs the same query but maps the row
        /// into an AdvObjectHelp.
        /// </summary>
        public static AdvData Load(AdvUser User, RunOption RunOption, int ObjectHelpId)
        {
            using (SqlOption Sql = new SqlOption(SqlSource.Platform))
            {
                return Application.Query.ExecSQL(User, RunOption, Sql, "Select * from ObjectHelps where (ObjectHelpId=" + ObjectHelpId.ToString() + ")and(Deleted=0)");
            }
        }

        public static AdvObjectHelp Open(AdvUser User, RunOption RunOption, int ObjectHelpId)
        {
            using (SqlOption Sql = new SqlOption(SqlSource.Platform))
            {
                using (AdvData Result = Application.Query.ExecSQL(User, RunOption, Sql, "Select * from ObjectHelps where (ObjectHelpId=" + ObjectHelpId.ToString() + ")and(Deleted=0)"))
                {
                    // Only the first row is read, and no match returns null.
                    if (Result.Read())
                    {
                        return new AdvObjectHelp(Result.RowToDetail());
                    }
                    else
                    {
                        return null;
                    }
                }
            }

        }


        /// <summary>
        /// Removes stored entries of ObjectId whose HelpCode is not among the codes in Helps. For
        /// example, stored A, B, C with incoming B, D deletes A and C, and D is left for a save to
        /// insert. Null Helps removes every stored entry that has a code, and entries with an empty
        /// code are skipped on both sides.
        /// </summary>
        internal static void DeleteExtraHelps(AdvUser User, RunOption RunOption, AdvObjectHelps Helps, int ObjectId)
        {
            using (AdvObjectHelps exists = Opens(User, RunOption, ObjectId))
            {
                HashSet<string> newKeys = new();
                if (Helps != null)
                {
                    foreach (AdvObjectHelp item in Helps)
                    {
                        if (!string.IsNullOrEmpty(item.HelpCode))
                            newKeys.Add(item.HelpCode);
                    }
                }
                foreach (var old in exists)
                {
                    if (!string.IsNullOrEmpty(old.HelpCode) && !newKeys.Contains(old.HelpCode))
                    {
                        ObjectHelpHandler.DeleteByCode(User, RunOption, old.HelpCode);
                    }
                }
            }
        }

        private static SqlResult DeleteByCode(AdvUser User, RunOption RunOption, string HelpCode)
        {
            using (SqlOption Sql = new SqlOption(SqlSource.Platform))
            {
                using (JsonList List = new JsonObject())
                {
                    List.Add("HelpCode", HelpCode, FieldType.Text);
                    return Application.Query.ProDelete(User, RunOption, Sql, "ObjectHelps", List, "HelpCode");
                }
            }
        }

        /// <summary>
        /// Loads all non-deleted help rows of the object into a new collection, including HelpType
        /// 11, which the Loads queries leave out. The caller owns and disposes the result.
        /// </summary>
        private static AdvObjectHelps Opens(AdvUser User, RunOption RunOption, int ObjectId)
        {
            using (SqlOption Sql = new SqlOption(SqlSource.Platform))
            {
                using (AdvData Data = Application.Query.ExecSQL(User, RunOption, Sql, "Select * from ObjectHelps where (ObjectId=" + ObjectId.ToString() + ")and(Deleted=0)"))
                {
                    AdvObjectHelps abouts = new AdvObjectHelps();
                    while (Data.Read())
                    {
                        abouts.Add(new AdvObjectHelp(Data.RowToDetail()));
                    }
                    return abouts;
                }
            }
        }

        /// <summary>
        /// Gives each item id 0 and a fresh GUID code, so a later SaveObjectHelp inserts it as a
        /// new row instead of updating the source. Null or empty input does nothing.
        /// </summary>
        internal static void ResetCode(AdvObjectHelps Items)
        {
            if (Items != null && Items.Count > 0)
            {
                foreach (AdvObjectHelp Help in Items)
                {
                    Help.ObjectHelpId = 0;
                    Help.HelpCode = Code.GetGuid(0, "");
                }
            }
        }

        /// <summary>
        /// Points every item at ObjectId in memory only; nothing is saved.
        /// </summary>
        internal static void ResetObject(AdvObjectHelps Items, int ObjectId)
        {
            if (Items != null && Items.Count > 0)
            {
                foreach (AdvObjectHelp Help in Items)
                {
                    Help.ObjectId = ObjectId;
                }
            }
        }
    }

}
