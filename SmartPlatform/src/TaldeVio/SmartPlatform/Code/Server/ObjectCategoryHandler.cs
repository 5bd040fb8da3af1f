
/*
 * Data access for object categories in the platform's ObjectCategories table, each scoped to a
 * program through ProgramId and hidden by a Deleted flag that every read here filters out. Loads
 * builds the ordered category list of a program. LoadByCode, GetByCode, Open and LoadById return a
 * single AdvObjectCategory or null, while Load returns raw data and GetCode only the code. Save
 * rejects empty or duplicate names within the program, writes a history entry through
 * ObjectHandler, then inserts or updates; Delete removes by id. SaveToJson only serializes the
 * category.
 */
namespace TaldeVio.SmartPlatform.Code.Server
{
    public static class ObjectCategoryHandler
    {
        /// <summary>
        /// Returns null when Application.ReadyQuery refuses the call or the query reports an error.
        /// Otherwise it returns a list, possibly empty, in CategoryOrder order.
        /// </summary>
        public static AdvObjectCategories Loads(AdvUser User, RunOption RunOption, int ProgramId)
        {
            AdvObjectCategories categories = new AdvObjectCategories();

            if (Application.ReadyQuery(User, RunOption))
            {
                using (AdvSql sql = new AdvSql(SqlSource.Platform, "ObjectCategories"))
                {
                    sql.Append("ProgramId", ProgramId, FieldType._Int, "=");
                    sql.Append("Deleted", false, FieldType._Boolean);
                    sql.OrderBy = "CategoryOrder";

                    using (AdvData data = Application.Query.ExecSQL(User, RunOption, sql.SqlOption, sql.Create()))
                    {
                        if (data.SqlResult.ResultType == ResultType.Error)
                        {
                            // The database error note is logged together with the user and run
                            // option before returning null, so callers receive null without the
                            // note.
                            Application.Savelog(User, RunOption, LogType.Error, ResultType.None, Titles.Initial, Messages.ErrorDatabase, RunOption.SaveToJson(User, data.SqlResult.Note));
                            return null;
                        }
                        // Rows are turned one by one into AdvObjectCategory objects through
                        // RowToDetail, keeping the CategoryOrder sequence of the query.
                        if (!data.Empty())
                        {
                            while (data.Read())
                            {
                                categories.Add(new AdvObjectCategory(data.RowToDetail()));
                            }
                        }

                        return categories;
                    }
                }
            }
            return null;
        }
        public static AdvObjectCategory LoadByCode(AdvUser User, RunOption RunOption, string CategoryCode)
        {
            // Single quotes in the code are doubled so the value stays inside the SQL string
            // literal, and a null code becomes an empty string; for example a'b is sent as 'a''b'.
            // Only the first live match is read.
            string query = "Select top 1 * from ObjectCategories where CategoryCode='" + (CategoryCode ?? string.Empty).Replace("'", "''") + "'  And Deleted=0";

            using (SqlOption option = new SqlOption(SqlSource.Platform))
            {
                AdvData data = Application.Query.ExecSQL(User, RunOption, option, query);
                if (data.Read())
                {
                    return new AdvObjectCategory(data.RowToDetail());
                }

                return null;
            }
        }
        /// <summary>
        /// Same lookup as LoadByCode, but built through AdvSql conditions, with the AdvData
        /// disposed by the using block. Returns the first row read, or null when none is read.
        /// </summary>
        public static AdvObjectCategory GetByCode(AdvUser User, RunOption RunOption, string CategoryCode)
        {
            using (AdvSql sql = new AdvSql(SqlSource.Platform, "ObjectCategories"))
            {
                sql.Append("CategoryCode", CategoryCode, FieldType._String, "=");
                sql.Append("Deleted", false, FieldType._Boolean);
                using (AdvData data = Application.Query.ExecSQL(User, RunOption, sql.SqlOption, sql.Create()))
                {
                    if (data.Read())
                    {
                        return new AdvObjectCategory(data.RowToDetail());
                    }

                    return null;
                }
            }
        }
        /// <summary>
        /// Asks only for the CategoryCode column of the live category with this id. Every
        /// non-success result gives an empty string, so the return value alone does not tell a
        /// failed query from a missing row.
        /// </summary>
        public static string GetCode(AdvUser User, RunOption RunOption, int ObjectCategoryId)
        {
            using (AdvSql sql = new AdvSql(SqlSource.Platform, "ObjectCategories"))
            {
                sql.Output = "CategoryCode";
                sql.Append("ObjectCategoryId", ObjectCategoryId, FieldType._Int, "=");
                sql.Append("Deleted", false, FieldType._Boolean);

                SqlResult result = Application.Query.ExecSQLScaler(User, RunOption, sql.SqlOption, sql.Create(), "CategoryCode");
                if (result.ResultType == ResultType.Success)
                {
                    return result.ToString();
                }

                return string.Empty;
            }
        }
        /// <summary>
        /// The id arrives as a string and is passed as a numeric key field to ProDelete on
        /// ObjectCategoryId. Its result is returned unchanged.
        /// </summary>
        public static SqlResult Delete(AdvUser User, RunOption RunOption, string ObjectCategoryId)
        {
            using (SqlOption option = new SqlOption(SqlSource.Platform))
            {
                using (JsonList jsonds = new JsonArray())
                {
                    jsonds.Add("ObjectCategoryId", ObjectCategoryId, FieldType._Numeric);

                    return Application.Query.ProDelete(User, RunOption, option, "ObjectCategories", jsonds, "ObjectCategoryId");
                }
            }
        }
        public static SqlResult Save(AdvUser User, RunOption RunOption, AdvObjectCategory Category)
        {
            SqlResult returnResult = new SqlResult();

            // An empty or null name stops the save with ResultType.Duplicate, before any history
            // entry or write.
            if (string.IsNullOrEmpty(Category.CategoryName))
            {
                returnResult.ResultType = ResultType.Duplicate;
                return returnResult;
            }
            else
            {
                // The duplicate test compares lower-cased names among the live categories of the
                // same program. For example, saving "Books" into program 5 fails if "books" is
                // already live there.
                System.Text.StringBuilder sbWhere = new System.Text.StringBuilder("and(lower(CategoryName)=" + global::Code.Quote(Category.CategoryName.ToLower(), "'") + ")");
                // For an existing category its own row is excluded, so re-saving a category under
                // its current name is not a duplicate. The id is compared as text against "0".
                if (Category.ObjectCategoryId.ToString() != "0")
                {
                    sbWhere.Append("and(ObjectCategoryId<>" + Category.ObjectCategoryId.ToString() + ")");
                }

                using (SqlOption option = new SqlOption(SqlSource.Platform))
                {
                    // Any id returned means another live category in the program already has this
                    // name, and the save ends with ErrorDuplicate without writing.
                    string value = Application.Query.ExecSQLScaler(User, RunOption, option, "Select ObjectCategoryId from ObjectCategories where (Deleted=0) and ProgramId=" + Category.ProgramId.ToString() + "" + sbWhere.ToString(), "ObjectCategoryId").Result.ToString();
                    if (!string.IsNullOrEmpty(value))
                    {
                        returnResult.ResultType = ResultType.ErrorDuplicate;
                        return returnResult;
                    }
                }
            }

            // History is written before the insert or update and before CategoryCode is filled in.
            // A new category is therefore recorded with id 0 and its incoming code, and the entry
            // stays even if the following save fails.
            ObjectHandler.SaveObjectHistory(User, RunOption, 0, ObjectHistoryType.ObjectCategory, Category.ObjectCategoryId, Category.CategoryName, Category.ToJson());

            using (JsonList jsonds = new JsonArray())
            {
                jsonds.Add("ProgramId", Category.ProgramId, FieldType._Int);
                jsonds.Add("ParentId", Category.ParentId, FieldType._Int);

                // A missing code is generated here and stays on the passed category, so the caller
                // sees the stored code.
                if (string.IsNullOrEmpty(Category.CategoryCode))
                {
                    Category.CategoryCode = global::Code.GetGuid(0, "");
                }

                jsonds.Add("CategoryCode", Category.CategoryCode, FieldType._String);
                jsonds.Add("CategoryName", Category.CategoryName, FieldType._String);
                jsonds.Add("CategoryTitle", Category.CategoryTitle, FieldType._String);
                jsonds.Add("CategoryOrder", Category.CategoryOrder, FieldType._Int);
                // Saving always clears the Deleted flag.
                jsonds.Add("Deleted", false, FieldType._Boolean);

                using (SqlOption option = new SqlOption(SqlSource.Platform))
                {
                    // An id above zero updates the row keyed on ObjectCategoryId; otherwise a new
                    // row is inserted.
                    if (Category.ObjectCategoryId > 0)
                    {
                        jsonds.Add("ObjectCategoryId", Category.ObjectCategoryId, FieldType._Numeric);
                        returnResult = Application.Query.ProUpdate(User, RunOption, option, "ObjectCategories", jsonds, "ObjectCategoryId");
                    }
                    else
                    {
                        returnResult = Application.Query.ProInsert(User, RunOption, option, "ObjectCategories", jsonds, "ObjectCategoryId");
                        if (returnResult.ResultType == ResultType.Success)
                        {
                            // On a successful insert the new key is copied back onto Category, so
                            // a later Save updates it instead of inserting a second row.
                            Category.ObjectCategoryId = (int)returnResult.ResultId;
                        }
                    }
                }
            }
            return returnResult;
        }
        /// <summary>
        /// Load, Open and LoadById run the same single-row query. Load hands back the raw AdvData,
        /// Open wraps the first row or returns null and disposes the data.
        /// </summary>
        public static AdvData Load(AdvUser User, RunOption RunOption, int ObjectCategoryId)
        {
            using (SqlOption option = new SqlOption(SqlSource.Platform))
            {
                return Application.Query.ExecSQL(User, RunOption, option, "Select top(1) * from ObjectCategories where (ObjectCategoryId=" + ObjectCategoryId.ToString() + ")and(Deleted=0)" + " order by CategoryOrder");
            }
        }
        public static AdvObjectCategory Open(AdvUser User, RunOption RunOption, int ObjectCategoryId)
        {
            using (SqlOption option = new SqlOption(SqlSource.Platform))
            {
                using (AdvData data = Application.Query.ExecSQL(User, RunOption, option, "Select top(1) * from ObjectCategories where (ObjectCategoryId=" + ObjectCategoryId.ToString() + ")and(Deleted=0)" + " order by CategoryOrder"))
                {
                    if (data.Read())
                        return new AdvObjectCategory(data.RowToDetail());
                    else
                        return null;
                }
            }
        }
        /// <summary>
        /// A non-numeric id parses to 0, so the query looks for ObjectCategoryId=0 instead of
        /// failing.
        /// </summary>
        public static AdvObjectCategory LoadById(AdvUser User, RunOption RunOption, string ObjectCategoryId)
        {
            long objectCategoryId;
            long.TryParse(ObjectCategoryId, out objectCategoryId);

            using (SqlOption option = new SqlOption(SqlSource.Platform))
            {
                AdvData data = Application.Query.ExecSQL(User, RunOption, option, "Select top(1) * from ObjectCategories where (ObjectCategoryId=" + objectCategoryId.ToString() + ")and(Deleted=0)" + " order by CategoryOrder");
                if (data.Read())
                    return new AdvObjectCategory(data.RowToDetail());
                else
                    return null;
            }
        }
        /// <summary>
        /// Does no database work: it returns the category's ToJson output and always sets a success
        /// message.
        /// </summary>
        public static Json SaveToJson(AdvUser user, RunOption runOption, AdvObjectCategory objectCategory, out ActionMessage message)
        {
            Json result = objectCategory.ToJson();

            message = new ActionMessage(ResultType.Success, Messages.Success);

            return result;
        }
    }
}
