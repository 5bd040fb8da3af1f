
/*
 * Helpers for object events in the platform's ObjectEvents table. DeleteObjectEvent removes one
 * event by id through ProDelete, Load returns a single live event and Loads returns all live
 * events of an object as raw AdvData. ResetCode strips the stored identity from an event list.
 * Count returns the row count of a table in the logs schema as text.
 */
namespace TaldeVio.SmartPlatform.Code.Server
{
    public static class ObjectEventHandler
    {
        /// <summary>
        /// Counts rows through ExecSQLScaler, reading the ACount alias, and returns the scalar
        /// result as text, for example "42".
        /// </summary>
        public static string Count(AdvUser User, RunOption RunOption)
        {
            using (SqlOption option = new SqlOption(SqlSource.Platform))
            {
                return Application.Query.ExecSQLScaler(User, RunOption, option, "Select Count(1) as ACount from logs.EmailLogs", "ACount").Result.ToString();
            }
        }
        /// <summary>
        /// The id is sent as a numeric key field, and the ProDelete result is returned as is.
        /// </summary>
        public static SqlResult DeleteObjectEvent(AdvUser User, RunOption RunOption, int ObjectEventId)
        {
            SqlResult result = new SqlResult();

            using (JsonList jsonds = new JsonArray())
            {
                jsonds.Add("ObjectEventId", ObjectEventId, FieldType._Numeric);

                using (SqlOption option = new SqlOption(SqlSource.Platform))
                {
                    result = Application.Query.ProDelete(User, RunOption, option, "ObjectEvents", jsonds, "ObjectEventId");
                }
            }
            return result;
        }
        public static AdvData Load(AdvUser User, RunOption RunOption, int ObjectEventId)
        {
            using (SqlOption option = new SqlOption(SqlSource.Platform))
            {
                return Application.Query.ExecSQL(User, RunOption, option, "Select top 1 * from ObjectEvents where (ObjectEventId=" + ObjectEventId.ToString() + ")and(Deleted=0)");
            }
        }
        public static AdvData Loads(AdvUser User, RunOption RunOption, int ObjectId)
        {
            using (SqlOption option = new SqlOption(SqlSource.Platform))
            {
                // Returns every live event of the object, in no specified order, since the query
                // has no order by clause.
                return Application.Query.ExecSQL(User, RunOption, option, "Select * from ObjectEvents where (ObjectId=" + ObjectId.ToString() + ")and(Deleted=0)");
            }
        }

        /// <summary>
        /// Each event gets Id 0 and a newly generated code, so the items no longer carry the
        /// identity of the rows they came from. A null or empty list is left untouched.
        /// </summary>
        public static void ResetCode(AdvObjectEvents Items)
        {
            if (Items != null && Items.Count > 0)
            {
                foreach (AdvObjectEvent item in Items)
                {
                    item.Id = 0;
                    item.EventCode = global::Code.GetGuid(0, "");
                }
            }
        }
        public static void ResetObject(AdvObjectEvents Items, int ObjectId)
        {
            if (Items != null)
            {
                int count = Items.Count;
            }
        }
    }
}
