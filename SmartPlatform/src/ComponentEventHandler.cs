/*
 * Stores the named events attached to a component item in the ObjectElementEvents table, reusing
 * AdvObjectOption as the carrier. In that object, ObjectOptionId is the event id, ObjectId the
 * component and ObjectDetailId the item. Save validates the name, rejects reserved names, checks
 * that the GUID code is not already used, and rejects a name duplicated under the same component
 * and item. When editing an existing event, it writes a history snapshot, then inserts or updates.
 * Load and Loads return raw AdvData readers, which the caller must dispose.
 */
using System;
using System.Text;
using System.Linq;
using System.Data;

public static class ComponentEventHandler
{
    /// <summary>
    /// With a zero ObjectOptionId nothing is deleted, and a default SqlResult is returned.
    /// </summary>
    public static SqlResult Delete(AdvUser User, RunOption RunOption, AdvObjectOption ObjectOption)
    {
        SqlResult _Resulting = new SqlResult();
        using (SqlOption _Option = new SqlOption(SqlSource.Platform))
        {
            if (ObjectOption.ObjectOptionId != 0)
            {
                using (DetailList Detail = new DetailList())
                {
                    Detail.Add("ObjectElementEventId", ObjectOption.ObjectOptionId, FieldType.AutoInc);
                    _Resulting = Application.Query.ProDelete(User, RunOption, _Option, "ObjectElementEvents", Detail, "ObjectElementEventId");
                    return _Resulting;
                }
            }
        }
        return _Resulting;
    }
    public static AdvData Load(AdvUser User, RunOption RunOption, string ObjectElementEventId)
    {
        using (SqlOption _Option = new SqlOption(SqlSource.Platform))
        {
            int _Id;
            // A non-numeric id leaves _Id at 0, so the query then looks for event id 0 instead of
            // failing.
            int.TryParse(ObjectElementEventId, out _Id);
            string _sql = "Select top 1 * from ObjectElementEvents where (ObjectElementEventId=" + _Id.ToString() + ")and(deleted=0)";
            return Application.Query.ExecSQL(User, RunOption, _Option, _sql);
        }
    }

    public static AdvData Loads(AdvUser User, RunOption RunOption, int ObjectElementItemId)
    {
        using (SqlOption _Option = new SqlOption(SqlSource.Platform))
        {
            // Rows come back sorted by EventName; ComponentItemHandler.LoadItems relies on this to
            // attach events to each item.
            string _sql = "Select * from ObjectElementEvents where (ObjectElementItemId=" + ObjectElementItemId.ToString() + ")and(deleted=0) order by EventName";
            return Application.Query.ExecSQL(User, RunOption, _Option, _sql);
        }
    }
    /// <summary>
    /// The checks run in a fixed order: empty name, name syntax, reserved names, GUID code
    /// uniqueness, duplicate name, and then the empty value check. The first failure returns at
    /// once with its own ResultType.
    /// </summary>
    public static SqlResult Save(AdvUser User, RunOption RunOption, AdvObjectOption ObjectOption)
    {
        SqlResult _Resulting = new SqlResult();
        if (string.IsNullOrEmpty(ObjectOption.OptionName))
        {
            _Resulting.ResultType = ResultType.NotValid;
            _Resulting.ResultMessage = User.Message(Messages.ErrorNameIsEmpty);
            return _Resulting;
        }
        if (!Code.CheckName(ObjectOption.OptionName))
        {
            _Resulting.ResultType = ResultType.Error;
            _Resulting.ResultMessage = User.Message(Messages.ErrorNameIsNotValid);
            return _Resulting;
        }
        // Both sides are lowercased, so the duplicate test ignores case. For example, "OnClick"
        // and "onclick" collide.
        StringBuilder _Parent = new StringBuilder("and(lower(EventName)=N" + Code.Quote(ObjectOption.OptionName.ToLower(),"'") + ")");
        // When editing, the event's own row is excluded, so re-saving under an unchanged name is
        // not reported as a duplicate.
        if (ObjectOption.ObjectOptionId != 0) _Parent.Append("and(ObjectElementEventId<>" + ObjectOption.ObjectOptionId.ToString() + ")");
 
        // The reserved names are compared after lowercasing. For example, "Setting" becomes
        // "setting", is found at index 1, and the save is rejected as NotValid.
        string _Value = "platform;setting";
        string[] valueLF = _Value.Split(new char[] { ';' });
        if (Array.IndexOf(valueLF, ObjectOption.OptionName.ToLower()) != -1)
        {
            _Resulting.ResultType = ResultType.NotValid;
            _Resulting.ResultMessage = User.Message(Messages.ErrorOptionIsBase);
            return _Resulting;
        }

        using (SqlOption _Option = new SqlOption(SqlSource.Platform))
        {
            using (GuidCode Guid = new GuidCode("ObjectElementEvents", ObjectOption.OptionCode))
            {
                ActionMessage _Result;
                // CheckExist gets the table, key column, current id and code column. A false
                // result carries its own ResultType and message in _Result, and these are passed
                // straight back.
                if (!Guid.CheckExist(User, RunOption, "ObjectElementEventId", ObjectOption.ObjectOptionId, "EventCode", out _Result))
                {
                    _Resulting.ResultType = _Result.ResultType;
                    _Resulting.ResultMessage = User.Message(_Result.Message);
                    return _Resulting;
                }
            }
            // Names only need to be unique within one component and item pair. The same event name
            // may appear on different items.
            string _ExistId = Application.Query.ExecSQLScaler(User, RunOption, _Option,
                "Select ObjectElementEventId from ObjectElementEvents where (ObjectElementId=" + ObjectOption.ObjectId.ToString() + ")and(ObjectElementItemId=" + ObjectOption.ObjectDetailId.ToString() + ")and(Deleted=0)" + _Parent, "ObjectElementEventId").Result.ToString();

            if (!string.IsNullOrEmpty(_ExistId))
            {
                _Resulting.ResultType = ResultType.Exist;
                _Resulting.ResultMessage = User.Message(Messages.ErrorExistData);
                return _Resulting;
            }
        }

        // Only existing events (non-zero id) get a history entry. The entry is built from the
        // option's JSON before the new values are written.
        if (ObjectOption.ObjectOptionId != 0)
        {
            ActionMessage objMessage;
            Json jData = ObjectOption.ToJson(User, RunOption, ObjectItemType.Element, out objMessage);
            ObjectHandler.SaveObjectHistory(User, RunOption, ObjectOption.ObjectId, ObjectHistoryType.Option, ObjectOption.ObjectOptionId, ObjectOption.OptionName, jData);
        }

        // A Value-structured option must render to a non-empty string unless its name begins with
        // "_". Names with an underscore prefix are exempt from this check.
        if ((ObjectOption.OptionStructure == ObjectOptionStructure.Value) && (!ObjectOption.OptionName.StartsWith("_")) && string.IsNullOrEmpty(ObjectOption.ToString()))
        {
            _Resulting.ResultType = ResultType.Exist;
            _Resulting.ResultMessage = User.Message(Messages.ErrorValueIsEmpty);
            return _Resulting;
        }

        using (DetailList Detail = new DetailList())
        {
            // As in the other handlers, an empty code is replaced with a new GUID on the caller's
            // object before the row is built.
            if (string.IsNullOrEmpty(ObjectOption.OptionCode)) ObjectOption.OptionCode = Code.GetGuid();
            Detail.Add("ObjectElementId", ObjectOption.ObjectId, FieldType.Integer);
            Detail.Add("ObjectElementItemId", ObjectOption.ObjectDetailId, FieldType.Integer);
            Detail.Add("EventCode", ObjectOption.OptionCode, FieldType.nvarchar);
            Detail.Add("EventName", ObjectOption.OptionName, FieldType.nvarchar);
            Detail.Add("EventValue", ObjectOption.OptionValue, FieldType.nvarchar);
            Detail.Add("EventType", (int)ObjectOption.OptionType, FieldType.Integer);
            Detail.Add("EventStructure", (int)ObjectOption.OptionStructure, FieldType.Integer);
            Detail.Add("EventRule", ObjectOption.OptionRule, FieldType.Integer);
            Detail.Add("EventDebug", ObjectOption.OptionDebug, FieldType.Boolean);
            Detail.Add("EventLog", ObjectOption.OptionLog, FieldType.Boolean);
            Detail.Add("EventSecure", ObjectOption.OptionSecure, FieldType.Boolean);
            Detail.Add("EventNote", ObjectOption.OptionNote, FieldType.nvarchar);
            Detail.Add("Deleted", "false", FieldType.Boolean);

            using (SqlOption _Option = new SqlOption(SqlSource.Platform))
            {
                if (ObjectOption.ObjectOptionId != 0)
                {
                    Detail.Add("ObjectElementEventId", ObjectOption.ObjectOptionId, FieldType.AutoInc);
                    _Resulting = Application.Query.ProUpdate(User, RunOption, _Option, "ObjectElementEvents", Detail, "ObjectElementEventId");
                }
                else
                {
                    _Resulting = Application.Query.ProInsert(User, RunOption, _Option, "ObjectElementEvents", Detail, "");
                    // On a successful insert the new id is copied back, so a second Save of the
                    // same object becomes an update.
                    if (_Resulting.ResultType == ResultType.Success) ObjectOption.ObjectOptionId = (int)_Resulting.ResultId;
                }
            }
            return _Resulting;
        }
    }

}
