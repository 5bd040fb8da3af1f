/*
 * Manages the data filters of an object in the platform's ObjectFilters table, where a filter is
 * matched within its object by FilterCode. Saves imports a filter list for one object. Depending
 * on the import option, it either matches each filter to an existing row by code through
 * GetIdByCode or forces it new with a fresh code, then passes each one to SaveObjectFilter.
 * SaveObjectFilter validates the name, checks the code through GuidCode and the name for
 * duplicates, records history for existing filters and then inserts or updates. DeleteExtraFilters
 * removes live filters of the object whose codes are missing from a supplied list, using the
 * private Opens and DeleteByCode.
 */
using System.Collections.Generic;

namespace TaldeVio.SmartPlatform.Code.Server
{
    public static class ObjectFilterHandler
    {
        #region "Data Filter"
        /// <summary>
        /// Returns the id of the live filter with this code on the object, or 0. The message is
        /// success whenever the lookup succeeded, and it carries the lookup's own result when the
        /// query failed. It is ErrorFindBusiness when the user has no business for this run or when
        /// the code is empty, since both cases fall through to the end.
        /// </summary>
        public static int GetIdByCode(AdvUser User, RunOption RunOption, int ObjectId, string FilterCode, out ActionMessage Message)
        {
            if (User.Business(RunOption) != null)
            {
                if (!string.IsNullOrEmpty(FilterCode))
                {
                    using (AdvSql sql = new AdvSql(SqlSource.Platform, "ObjectFilters"))
                    {
                        sql.Output = "ObjectFilterId";
                        sql.Append("ObjectId", ObjectId, FieldType._Int, "=");
                        sql.Append("FilterCode", FilterCode, FieldType._String, "=");
                        sql.Append("Deleted", false, FieldType._Boolean);

                        SqlResult result = Application.Query.ExecSQLScaler(User, RunOption, sql.SqlOption, sql.Create(), "ObjectFilterId");
                        if (result.ResultType == ResultType.Success)
                        {
                            Message = new ActionMessage(ResultType.Success, Messages.Success);
                            int value;
                            // A value that does not parse as int, such as an empty string, gives
                            // 0. When called from Saves, that 0 makes SaveObjectFilter insert a
                            // new row.
                            if (int.TryParse(result.ToString(), out value))
                            {
                                return value;
                            }

                            return 0;
                        }

                        Message = new ActionMessage(result);
                        return 0;
                    }
                }
            }

            Message = new ActionMessage(ResultType.Error, Messages.ErrorFindBusiness, "", null);
            return 0;
        }
        /// <summary>
        /// For any replace mode other than Insert, each filter takes the id of the existing filter
        /// with the same code on the target object, or 0 if none, which leads to an insert. In
        /// Insert mode every filter is forced new with id 0 and a fresh code. Results are not
        /// checked, so one failing item does not stop the loop.
        /// </summary>
        internal static void Saves(AdvUser User, RunOption RunOption, AdvObjectFilters ObjectFilters, int ObjectId, ImportOption Option)
        {
            foreach (AdvObjectFilter item in ObjectFilters)
            {
                if (Option.Replace != ReplaceType.Insert)
                {
                    ActionMessage msg;
                    item.ObjectFilterId = GetIdByCode(User, RunOption, ObjectId, item.FilterCode, out msg);
                }
                else
                {
                    item.ObjectFilterId = 0;
                    item.FilterCode = global::Code.GetGuid(0, "");
                }

                // ObjectId is set after the lookup, which already used the target ObjectId
                // parameter rather than the item's own value.
                item.ObjectId = ObjectId;

                SaveObjectFilter(User, RunOption, item);
            }
        }
        public static SqlResult SaveObjectFilter(AdvUser User, RunOption RunOption, AdvObjectFilter ObjectFilter)
        {
            SqlResult returnResult = new SqlResult();

            // Checks run in this order: empty name (reported as Duplicate with ErrorNameIsEmpty),
            // name validity by global::Code.CheckName, code check through GuidCode, then a
            // duplicate name within the object. The first failure returns with a user-facing note,
            // and nothing is written.
            if (string.IsNullOrEmpty(ObjectFilter.FilterName))
            {
                returnResult.ResultType = ResultType.Duplicate;
                returnResult.Note = User.Message(Messages.ErrorNameIsEmpty);
                return returnResult;
            }
            else
            {
                if (!global::Code.CheckName(ObjectFilter.FilterName))
                {
                    returnResult.ResultType = ResultType.Error;
                    returnResult.Note = User.Message(Messages.ErrorNameIsNotValid);
                    return returnResult;
                }

                // CheckExist is given the id column, the filter's id and the code column. When it
                // returns false, its message type and text become the result.
                using (GuidCode gcodeValue = new GuidCode("ObjectFilters", ObjectFilter.FilterCode))
                {
                    ActionMessage msg;
                    if (!gcodeValue.CheckExist(User, RunOption, "ObjectFilterId", ObjectFilter.ObjectFilterId, "FilterCode", out msg))
                    {
                        returnResult.ResultType = msg.ResultType;
                        returnResult.Note = User.Message(msg.Message);
                        return returnResult;
                    }
                }

                using (SqlOption option = new SqlOption(SqlSource.Platform))
                {
                    // Names are compared lower-cased among live filters of the same object, and
                    // the filter's own row is excluded when it has an id. For example, filter 7
                    // saved as "Price" fails only if another live filter of that object is already
                    // named "price".
                    System.Text.StringBuilder sbWhere = new System.Text.StringBuilder("and(lower(FilterName)=" + global::Code.Quote(ObjectFilter.FilterName.ToLower(), "'") + ")");
                    if (ObjectFilter.ObjectFilterId != 0)
                    {
                        sbWhere.Append("and(ObjectFilterId<>" + ObjectFilter.ObjectFilterId.ToString() + ")");
                    }

                    string value = Application.Query.ExecSQLScaler(User, RunOption, option, "Select ObjectFilterId from ObjectFilters  where (Deleted=0)and(ObjectId=" + ObjectFilter.ObjectId.ToString() + ")" + sbWhere.ToString(), "ObjectFilterId").Result.ToString();
                    if (!string.IsNullOrEmpty(value))
                    {
                        returnResult.ResultType = ResultType.ErrorDuplicate;
                        returnResult.Note = User.Message(Messages.ErrorExistData);
                        return returnResult;
                    }
                }

                // History is saved only for existing filters (non-zero id), before the update, and
                // it holds the submitted values.
                if (ObjectFilter.ObjectFilterId != 0)
                {
                    using (Json json = new Json(ObjectFilter))
                    {
                        ObjectHandler.SaveObjectHistory(User, RunOption, ObjectFilter.ObjectId, ObjectHistoryType.Filter, ObjectFilter.ObjectFilterId, ObjectFilter.FilterName, json);
                    }
                }

                using (JsonList jsonds = new JsonArray())
                {
                    jsonds.Add("ObjectId", ObjectFilter.ObjectId, FieldType._Int);
                    jsonds.Add("FilterCode", ObjectFilter.FilterCode, FieldType._String);
                    jsonds.Add("FilterType", (int)ObjectFilter.FilterType, FieldType._Int);
                    jsonds.Add("FilterKind", (int)ObjectFilter.FilterKind, FieldType._Int);
                    jsonds.Add("FilterRule", ObjectFilter.FilterRule, FieldType._Int);
                    jsonds.Add("FilterDefault", ObjectFilter.FilterDefault, FieldType._Boolean);

                    jsonds.Add("FilterName", ObjectFilter.FilterName);
                    jsonds.Add("FilterTitle", ObjectFilter.FilterTitle);
                    jsonds.Add("FilterImg", ObjectFilter.FilterImg);
                    jsonds.Add("FilterValue", ObjectFilter.FilterValue);
                    jsonds.Add("FilterOrder", ObjectFilter.FilterOrder, FieldType._Int);
                    // Saving always clears the Deleted flag.
                    jsonds.Add("Deleted", "false", FieldType._Boolean);

                    using (SqlOption option = new SqlOption(SqlSource.Platform))
                    {
                        // Any non-zero id, negative included, takes the update path keyed on
                        // ObjectFilterId. The insert path passes an empty key name.
                        if (ObjectFilter.ObjectFilterId != 0)
                        {
                            jsonds.Add("ObjectFilterId", ObjectFilter.ObjectFilterId, FieldType._Numeric);

                            returnResult = Application.Query.ProUpdate(User, RunOption, option, "ObjectFilters", jsonds, "ObjectFilterId");
                        }
                        else
                        {
                            returnResult = Application.Query.ProInsert(User, RunOption, option, "ObjectFilters", jsonds, "");
                            if (returnResult.ResultType == ResultType.Success)
                            {
                                // On a successful insert the new key is copied back, so a later
                                // save of the same item updates it.
                                ObjectFilter.ObjectFilterId = (int)returnResult.ResultId;
                            }
                        }
                    }
                }
            }

            return returnResult;

        }
        public static SqlResult DeleteObjectFilter(AdvUser User, RunOption RunOption, int ObjectFilterId)
        {
            SqlResult result = new SqlResult();

            using (JsonList jsonds = new JsonArray())
            {
                jsonds.Add("ObjectFilterId", ObjectFilterId, FieldType._Numeric);

                using (SqlOption option = new SqlOption(SqlSource.Platform))
                {
                    result = Application.Query.ProDelete(User, RunOption, option, "ObjectFilters", jsonds, "ObjectFilterId");
                }
            }
            return result;
        }
        /// <summary>
        /// ResetObject first stamps the target ObjectId on every supplied filter. The codes of the
        /// supplied filters then form a set, and each live filter of the object with a non-empty
        /// code outside that set is deleted by code. For example, live codes A, B, C and supplied
        /// A, C delete only B. A null list keeps no codes, so all coded filters are deleted.
        /// Success is always reported, whatever the individual deletes return.
        /// </summary>
        public static SqlResult DeleteExtraFilters(AdvUser User, RunOption RunOption, AdvObjectFilters Filters, int ObjectId)
        {
            ObjectFilterHandler.ResetObject(Filters, ObjectId);

            using (AdvObjectFilters olFilters = Opens(User, RunOption, ObjectId))
            {
                System.Collections.Generic.HashSet<string> codes = new System.Collections.Generic.HashSet<string>();
                if (Filters != null)
                {
                    foreach (AdvObjectFilter sFilter in Filters)
                    {
                        if (!string.IsNullOrEmpty(sFilter.FilterCode))
                        {
                            codes.Add(sFilter.FilterCode);
                        }
                    }
                }

                foreach (AdvObjectFilter ofilter in olFilters)
                {
                    if (!string.IsNullOrEmpty(ofilter.FilterCode) && !codes.Contains(ofilter.FilterCode))
                    {
                        ObjectFilterHandler.DeleteByCode(User, RunOption, ofilter.FilterCode);
                    }
                }

                return new SqlResult(ResultType.Success, "");
            }
        }
        /// <summary>
        /// Builds full AdvObjectFilter objects from every live row of the object, with no ordering,
        /// for DeleteExtraFilters.
        /// </summary>
        private static AdvObjectFilters Opens(AdvUser User, RunOption RunOption, int ObjectId)
        {
            using (SqlOption option = new SqlOption(SqlSource.Platform))
            {
                using (AdvData data = Application.Query.ExecSQL(User, RunOption, option, "Select * from ObjectFilters where (ObjectId=" + ObjectId.ToString() + ")and(Deleted=0)"))
                {
                    AdvObjectFilters filters = new AdvObjectFilters();
                    while (data.Read())
                    {
                        filters.Add(new AdvObjectFilter(User, RunOption, data.RowToDetail()));
                    }
                    return filters;
                }
            }
        }
        /// <summary>
        /// The key field is FilterCode, built in a JsonObject rather than the JsonArray the other
        /// deletes use.
        /// </summary>
        private static SqlResult DeleteByCode(AdvUser User, RunOption RunOption, string FilterCode)
        {
            using (SqlOption option = new SqlOption(SqlSource.Platform))
            {
                using (JsonList jsonds = new JsonObject())
                {
                    jsonds.Add("FilterCode", FilterCode, FieldType._String);

                    return Application.Query.ProDelete(User, RunOption, option, "ObjectFilters", jsonds, "FilterCode");
                }
            }
        }
        public static AdvData Load(AdvUser User, RunOption RunOption, int ObjectFilterId)
        {
            using (SqlOption option = new SqlOption(SqlSource.Platform))
            {
                return Application.Query.ExecSQL(User, RunOption, option, "Select top 1 * from ObjectFilters  where (ObjectFilterId=" + ObjectFilterId.ToString() + ")and(Deleted=0)");
            }
        }
        /// <summary>
        /// Same rows as Opens, but returned as raw AdvData ordered by FilterOrder.
        /// </summary>
        public static AdvData Loads(AdvUser User, RunOption RunOption, int ObjectId)
        {
            using (SqlOption option = new SqlOption(SqlSource.Platform))
            {
                return Application.Query.ExecSQL(User, RunOption, option, "Select * from ObjectFilters  where (ObjectId=" + ObjectId.ToString() + ")and(Deleted=0) order by FilterOrder");
            }
        }

        /// <summary>
        /// Clears each id and issues a new code, so SaveObjectFilter later takes the insert path
        /// for every item instead of updating the rows they came from.
        /// </summary>
        internal static void ResetCode(AdvObjectFilters Items)
        {
            if (Items != null)
            {
                if (Items.Count > 0)
                {
                    foreach (AdvObjectFilter Item in Items)
                    {
                        Item.ObjectFilterId = 0;
                        Item.FilterCode = global::Code.GetGuid(0, "");
                    }
                }
            }
        }
        /// <summary>
        /// Moves every filter in the list to the given object by overwriting ObjectId. A null or
        /// empty list is left as is.
        /// </summary>
        internal static void ResetObject(AdvObjectFilters Items, int ObjectId)
        {
            if (Items != null)
            {
                if (Items.Count > 0)
                {
                    foreach (AdvObjectFilter Item in Items)
                    {
                        Item.ObjectId = ObjectId;
                    }
                }
            }
        }

        #endregion
    }
}
