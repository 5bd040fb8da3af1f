
/*
 * Reads and writes help entries in the platform's ObjectHelps table that belong to one object.
 * Both Loads overloads return that object's live rows of help type 11: one builds the query
 * through AdvSql conditions, the other through a literal query string. Save writes an
 * AdvObjectHelp of whatever type it carries, choosing update or insert by its id. It also writes a
 * generated HelpCode and the new id back onto the passed object, so the caller keeps a current
 * copy.
 */
namespace TaldeVio.SmartPlatform.Code.Server
{
    public static class ObjectBoardingHandler
    {
        /// <summary>
        /// Filters on ObjectId, HelpType 11 and Deleted false, joined into the statement that
        /// data.Create() produces. The AdvData from ExecSQL is returned to the caller as is.
        /// </summary>
        public static AdvData Loads(AdvUser User, RunOption RunOption, int UserId, string ObjectId)
        {
            using (AdvSql data = new AdvSql(SqlSource.Platform, "ObjectHelps"))
            {
                data.Append("ObjectId", ObjectId, FieldType._Int, "=");
                data.Append("HelpType", 11, FieldType._Int, "=");
                data.Append("Deleted", false, FieldType._Boolean);
                return Application.Query.ExecSQL(User, RunOption, data.SqlOption, data.Create());
            }
        }
        public static AdvData Loads(AdvUser User, RunOption RunOption, string ObjectId)
        {
            // An ObjectId that does not parse leaves objectId at 0, so the query looks for
            // ObjectId=0 instead of failing; for example "abc" gives ObjectId=0. Only the parsed
            // number, never the raw string, is placed into the query text.
            long objectId;
            long.TryParse(ObjectId, out objectId);

            using (SqlOption option = new SqlOption(SqlSource.Platform))
            {
                return Application.Query.ExecSQL(User, RunOption, option, "Select * from ObjectHelps where (HelpType=11)and(ObjectId=" + objectId.ToString() + ")and(Deleted=0)");
            }
        }
        public static SqlResult Save(AdvUser User, RunOption RunOption, AdvObjectHelp ObjectHelp)
        {
            SqlResult result = new SqlResult();
            using (JsonList jsonds = new JsonArray())
            {
                // A help without a code gets a generated one before the field list is built, and
                // that code stays on the passed object.
                if (string.IsNullOrEmpty(ObjectHelp.HelpCode))
                {
                    ObjectHelp.HelpCode = global::Code.GetGuid(0, "");
                }

                jsonds.Add("ObjectId", ObjectHelp.ObjectId, FieldType._Int);
                jsonds.Add("HelpCode", ObjectHelp.HelpCode, FieldType._String);
                jsonds.Add("HelpType", (int)ObjectHelp.HelpType, FieldType._Int);
                // Title and image are stored trimmed; the note is stored exactly as given.
                jsonds.Add("HelpTitle", ObjectHelp.HelpTitle.Trim());
                jsonds.Add("HelpNote", ObjectHelp.HelpNote);
                jsonds.Add("HelpImage", ObjectHelp.HelpImage.Trim());
                // Every save marks the row live, so updating a row that had been flagged deleted
                // brings it back.
                jsonds.Add("Deleted", "false", FieldType._Boolean);

                using (SqlOption option = new SqlOption(SqlSource.Platform))
                {
                    // An id above zero means the row exists: the id is added as the key field and
                    // the row is updated. Zero or below inserts a new row.
                    if (ObjectHelp.ObjectHelpId > 0)
                    {
                        jsonds.Add("ObjectHelpId", ObjectHelp.ObjectHelpId, FieldType._Numeric);
                        result = Application.Query.ProUpdate(User, RunOption, option, "ObjectHelps", jsonds, "ObjectHelpId");
                    }
                    else
                    {
                        result = Application.Query.ProInsert(User, RunOption, option, "ObjectHelps", jsonds, "ObjectHelpId");
                        if (result.ResultType == ResultType.Success)
                        {
                            // On success the inserted key is copied back as an int, so a later
                            // Save of the same object updates instead of inserting again.
                            ObjectHelp.ObjectHelpId = (int)result.ResultId;
                        }

                    }
                }
            }

            return result;
        }
    }
}
