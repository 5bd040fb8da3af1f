/*
 * Stores and reads the events attached to object element items in the ObjectElementEvents table,
 * working only on rows whose deleted flag is 0. Load fetches one event by id and Loads fetches all
 * events of one item sorted by EventName. Save runs its checks in a fixed order and returns at the
 * first failure: name present, name valid, not a reserved name, code accepted, no clash with
 * another live event of the same element and item. After the checks it records history for
 * existing events and then inserts or updates the row. Delete builds a one-key JSON list and
 * passes the removal to Application.Query.ProDelete.
 */
using System;
using System.Data;
using System.Text;
namespace SmartPlatform
{
    #region Objects
    /// <summary>
    /// Object Element Event Handler
    /// </summary>
    public static class ObjectElementEventHandler
    {
        /// <summary>
        /// Delete Object Element Event
        /// </summary>
        /// <param name="User">Member</param>
        /// <param name="RunOption">Runtime Option</param>
        public static SqlResult Delete(AdvUser User, RunOption RunOption, ObjectElementEvent ObjectOption)
        {
            // Starts as a default SqlResult, so a zero id skips the delete and returns this
            // default result unchanged.
            SqlResult R = new SqlResult();
            using (SqlOption O = new SqlOption(SqlSource.Platform))
            {
                // An id of 0 marks an event that was never stored, so there is no row to remove.
                if (ObjectOption.ObjectElementEventId != 0)
                {
                    using (JsonList J = new JsonArray())
                    {
                        J.Add("ObjectElementEventId", ObjectOption.ObjectElementEventId, FieldType.Numeric);
                        R = Application.Query.ProDelete(User, RunOption, O, "ObjectElementEvents", J, "ObjectElementEventId");
                    }
                }
            }
            return R;
        }
        /// <summary>
        /// Load Object Element Event
        /// </summary>
        /// <param name="User">Member</param>
        /// <param name="RunOption">Runtime Mode</param>
        /// <param name="ObjectElementEventId">Object Element Event Id</param>
        public static AdvData Load(AdvUser User, RunOption RunOption, int ObjectElementEventId)
        {
            using (SqlOption O = new SqlOption(SqlSource.Platform))
            {
                // The int id is formatted straight into the SQL; "top 1" caps the result at a
                // single row even if several match.
                return Application.Query.ExecSQL(User, RunOption, O, "Select top 1 * from ObjectElementEvents where (ObjectElementEventId=" + ObjectElementEventId.ToString() + ")and(deleted=0)");
            }
        }
        /// <summary>
        /// Loads Events
        /// </summary>
        public static AdvData Loads(AdvUser User, RunOption RunOption, int ObjectElementItemId)
        {
            using (SqlOption O = new SqlOption(SqlSource.Platform))
            {
                // Called by ObjectElementItemHandler.LoadItems once per item row; the EventName
                // ordering sets the order of Item.Events.
                return Application.Query.ExecSQL(User, RunOption, O, "Select * from ObjectElementEvents where (ObjectElementItemId=" + ObjectElementItemId.ToString() + ")and(deleted=0) order by EventName");
            }
        }
        /// <summary>
        /// Save Object Option
        /// </summary>
        /// <param name="User">Member</param>
        /// <param name="RunOption">Runtime Option</param>
        /// <param name="ObjectOption">Object Option</param>
        public static SqlResult Save(AdvUser User, RunOption RunOption, ObjectElementEvent ObjectOption)
        {
            // Every early return sets ResultType and a localized Note on this same result object.
            SqlResult R = new SqlResult();
            #region Check Input
            if (String.IsNullOrEmpty(ObjectOption.EventName))
            {
                R.ResultType = ResultType.ErrorEmptyField;
                R.Note = User.Message(Messages.ErrorNameIsEmpty);
                return R;
            }
            if (!Code.CheckName(ObjectOption.EventName))
            {
                R.ResultType = ResultType.ErrorFieldValue;
                R.Note = User.Message(Messages.ErrorNameIsNotValid);
                return R;
            }
            // The name is lowered on both sides, so the duplicate test ignores case: "OnClick" and
            // "onclick" count as the same event.
            StringBuilder FilterClause = new("and(lower(EventName)=N" + Code.Quote(ObjectOption.EventName.ToLower()) + ")");
            if (ObjectOption.ObjectElementEventId != 0)
            {
                // For an existing event, its own row is left out of the match; otherwise re-saving
                // an unchanged name would find itself and fail as a duplicate.
                FilterClause.Append("and(ObjectElementEventId<>" + ObjectOption.ObjectElementEventId.ToString() + ")");
            }
            // Names are compared in lower case, so "Platform" and "SETTING" are rejected just as
            // "platform" and "setting" are.
            if (Array.IndexOf(new string[] { "platform", "setting" }, ObjectOption.EventName.ToLower()) != -1)
            {
                R.ResultType = ResultType.ErrorEmptyField;
                R.Note = User.Message(Messages.ErrorOptionIsBase);
                return R;
            }
            using (SqlOption O = new SqlOption(SqlSource.Platform))
            {
                using (GuidCode G = new GuidCode("ObjectElementEvents", ObjectOption.EventCode))
                {
                    ActionMessage M;
                    // CheckExist checks EventCode against the table, given the event's own id; on
                    // failure its ActionMessage supplies both the result type and the message
                    // text.
                    if (!G.CheckExist(User, RunOption, "ObjectElementEventId", ObjectOption.ObjectElementEventId, "EventCode", out M))
                    {
                        R.ResultType = M.ResultType;
                        R.Note = User.Message(M.Message);
                        return R;
                    }
                }
                // The clash scope is the same ObjectElementId and ObjectElementItemId among live
                // rows, plus the name filter; any returned id, so a non-empty scalar, means
                // another event already uses the name.
                if (!String.IsNullOrEmpty(Application.Query.ExecSQLScaler(User, RunOption, O, "Select ObjectElementEventId from ObjectElementEvents where (ObjectElementId=" + ObjectOption.ObjectElementId.ToString() + ")and(ObjectElementItemId=" + ObjectOption.ObjectElementItemId.ToString() + ")and(Deleted=0)" + FilterClause.ToString(), "ObjectElementEventId").Result.ToString()))
                {
                    R.ResultType = ResultType.DuplicateValue;
                    R.Note = User.Message(Messages.ErrorExistData);
                    return R;
                }
            }
            #endregion
            #region History
            // History is written only when updating, and before the write, from the incoming
            // object's JSON; the ToJson message is not looked at.
            if (ObjectOption.ObjectElementEventId != 0)
            {
                ActionMessage M;
                Json Json = ObjectOption.ToJson(User, RunOption, ObjectItemType.Element, out M);
                ObjectHandler.SaveObjectHistory(User, RunOption, ObjectOption.ObjectElementId, ObjectHistoryType.Option, ObjectOption.ObjectElementEventId, ObjectOption.EventName, Json);
            }
            #endregion
            // Applies only to Value-structured events whose names do not start with "_"; names
            // starting with "_" skip this check.
            if (ObjectOption.EventStructure== ObjectOptionStructure.Value && !ObjectOption.EventName.StartsWith("_") && String.IsNullOrEmpty(ObjectOption.ToString()))
            {
                R.ResultType = ResultType.DuplicateValue;
                R.Note = User.Message(Messages.ErrorValueIsEmpty);
                return R;
            }
            using (JsonList J = new JsonArray())
            {
                if (string.IsNullOrEmpty(ObjectOption.EventCode))
                {
                    // The generated code is stored on the caller's object as well as in the row,
                    // so the caller can see the new code after the save.
                    ObjectOption.EventCode = Code.GetGuid();
                }
                J.Add("ObjectElementId", ObjectOption.ObjectElementId, FieldType.Integer);
                J.Add("ObjectElementItemId", ObjectOption.ObjectElementItemId, FieldType.Integer);
                J.Add("EventCode", ObjectOption.EventCode, FieldType.String);
                J.Add("EventName", ObjectOption.EventName, FieldType.String);
                J.Add("EventValue", ObjectOption.EventValue, FieldType.String);
                J.Add("EventType", (int)ObjectOption.EventType, FieldType.Integer);
                J.Add("EventStructure", (int)ObjectOption.EventStructure, FieldType.Integer);
                J.Add("EventRule", ObjectOption.EventRule, FieldType.Integer);
                J.Add("EventDebug", ObjectOption.EventDebug, FieldType.Boolean);
                J.Add("EventLog", ObjectOption.EventLog, FieldType.Boolean);
                J.Add("EventSecure", ObjectOption.EventSecure, FieldType.Boolean);
                J.Add("EventNote", ObjectOption.EventNote, FieldType.String);
                J.Add("Deleted", "false", FieldType.Boolean);
                using (SqlOption O = new SqlOption(SqlSource.Platform))
                {
                    // Only an update carries the id in the column list, where it serves as the
                    // key; an insert leaves it out.
                    if (ObjectOption.ObjectElementEventId != 0)
                    {
                        J.Add("ObjectElementEventId", ObjectOption.ObjectElementEventId, FieldType.Numeric);
                        R = Application.Query.ProUpdate(User, RunOption, O, "ObjectElementEvents", J, "ObjectElementEventId");
                    }
                    else
                    {
                        R = Application.Query.ProInsert(User, RunOption, O, "ObjectElementEvents", J, "ObjectElementEventId");
                        if (R.ResultType == ResultType.Successful)
                        {
                            // Writing the new id back means a second Save on the same object
                            // updates this row instead of inserting another.
                            ObjectOption.ObjectElementEventId = (int)R.ResultId;
                        }
                    }
                }
            }
            return R;
        }
    }
    #endregion
}
