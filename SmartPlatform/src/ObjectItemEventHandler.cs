/*
 * Reads, validates, saves and deletes event rows of object items in the platform database's
 * ObjectItemEvents table, and also reads older event rows kept in ObjectOptions. Save runs its
 * checks in a fixed order (name present, name valid, name not reserved, name unique within the
 * item, code unique) and returns the first failing SqlResult before anything is written. Opens
 * merges both stores into one collection, parsing each event's value with UltraCompiler. Every
 * query opens its own SqlOption inside a using block, so no connection is shared between calls.
 */
using System;
using System.Linq;
using System.Text;


public static class ObjectItemEventHandler
{
    /// <summary>
    /// Reads the older form of events from ObjectOptions, matched on both ObjectId and
    /// ObjectDetailId and skipping rows flagged Deleted.
    /// </summary>
    public static AdvData LoadOlds(AdvUser User, RunOption RunOption, int ObjectId, int ObjectDetailId)
    {
        using (SqlOption DataBase = new SqlOption(SqlSource.Platform))
        {
            string SQL = "Select * from ObjectOptions where (ObjectId=" + ObjectId.ToString() + ")and(ObjectDetailId=" + ObjectDetailId.ToString() + ")and(Deleted=0)";

            return Application.Query.ExecSQL(User, RunOption, DataBase, SQL);
        }
    }

    /// <summary>
    /// Returns every non-deleted event of one item; only ObjectItemId is used in the filter.
    /// </summary>
    public static AdvData Loads(AdvUser User, RunOption RunOption, int ObjectId, int ObjectItemId)
    {
        using (SqlOption DataBase = new SqlOption(SqlSource.Platform))
        {
            string SQL = "Select * from ObjectItemEvents where (ObjectItemId=" + ObjectItemId.ToString() + ")and(Deleted=0)";

            return Application.Query.ExecSQL(User, RunOption, DataBase, SQL);
        }
    }

    /// <summary>
    /// Returns at most one row, through top 1, for the given event id, or no rows if it is deleted.
    /// </summary>
    public static AdvData Load(AdvUser User, RunOption RunOption, int ObjectItemEventId)
    {
        using (SqlOption DataBase = new SqlOption(SqlSource.Platform))
        {
            string SQL = "Select top 1 * from ObjectItemEvents where (ObjectItemEventId=" + ObjectItemEventId.ToString() + ")and(Deleted=0)";

            return Application.Query.ExecSQL(User, RunOption, DataBase, SQL);
        }
    }

    /// <summary>
    /// Inserts when ObjectItemEventId is 0 and updates otherwise; on a successful insert the new id
    /// is written back into ItemEvent.
    /// </summary>
    public static SqlResult Save(AdvUser User, RunOption RunOption, AdvObjectItemEvent ItemEvent)
    {
        SqlResult Result = new SqlResult();
        // Kiểm tra có tên hay không
        if (String.IsNullOrEmpty(ItemEvent.EventName))
        {
            Result.ResultType = ResultType.ErrorValid;
            Result.Note = User.Message(Messages.ErrorNameIsEmpty);
            return Result;
        }

        // Kiểm tra tên hợp lệ hay không
        if (!Code.CheckName(ItemEvent.EventName))
        {
            Result.ResultType = ResultType.ErrorName;
            Result.Note = User.Message(Messages.ErrorNameIsNotValid);
            return Result;
        }

        // Kiểm tra từ khóa có hay không
        if (System.Array.IndexOf(new string[] { "platform", "setting", "event", "object" }, ItemEvent.EventName.ToLower()) != -1)
        {
            Result.ResultType = ResultType.ErrorValid;
            Result.Note = User.Message(Messages.ErrorOptionIsBase);
            return Result;
        }

        // Kiểm tra trùng Name
        using (SqlOption DataBase = new SqlOption(SqlSource.Platform))
        {
            // Code here is the static helper, because the GuidCode variable named Code only comes
            // into scope in the next using block.
            StringBuilder Swhere = new StringBuilder("and(lower(EventName)=N" + Code.Quote(ItemEvent.EventName.ToLower(), "'") + ")");

            // On update the event's own row is excluded, so saving event 5 under its current name
            // "Run" does not count as a duplicate of itself.
            if (ItemEvent.ObjectItemEventId != 0) Swhere.Append("and(ObjectItemEventId<>" + ItemEvent.ObjectItemEventId.ToString() + ")");

            SqlResult Count = Application.Query.ExecSQLScaler(User, RunOption, DataBase, "Select ObjectItemEventId from ObjectItemEvents where (ObjectItemId=" + ItemEvent.ObjectItemId.ToString() + ")and(Deleted=0)" + Swhere, "ObjectItemEventId");

            // The scalar holds the id of a same-named row in the same item; any non-empty value
            // means the name is taken.
            if (Count.ResultType == ResultType.OK
                && !String.IsNullOrEmpty(Count.Result.ToString()))
            {
                Result.ResultType = ResultType.ErrorExist;
                Result.Note = User.Message(Messages.ErrorExistData);
                return Result;
            }
        }

        // Kiểm tra trùng Code
        using (GuidCode Code = new GuidCode("ObjectItemEvents", ItemEvent.EventCode))
        {
            ActionMessage Type;

            // When the code check fails, its ActionMessage supplies both the result type and the
            // message returned to the caller.
            if (!Code.CheckExist(User, RunOption, "ObjectItemEventId", ItemEvent.ObjectItemEventId, "EventCode", out Type))
            {
                Result.ResultType = Type.ResultType;
                Result.Note = User.Message(Type.Message);
                return Result;
            }
        }

        // Ghi lại Info trước khi sửa hoặc xóa (trường hợp này ghi vào History)
        if (ItemEvent.ObjectItemEventId != 0)
        {
            // For an existing event the current object is serialized and stored as a history entry
            // under the item before the row is written.
            Json EventJson = ItemEvent.ToJson(User, RunOption, ObjectItemType.Option, out ActionMessage Type);

            ObjectHandler.SaveObjectHistory(User, RunOption, ItemEvent.ObjectItemId, ObjectHistoryType.Option, ItemEvent.ObjectItemEventId, ItemEvent.EventName, EventJson);
        }

        // A value is required only when EventStructure is None; names starting with "_" are
        // exempt, so "_init" may be saved with an empty value.
        if (ItemEvent.EventStructure == ObjectOptionStructure.None
            && !ItemEvent.EventName.StartsWith("_")
            && String.IsNullOrEmpty(Convert.ToString(ItemEvent.EventValue)))
        {
            Result.ResultType = ResultType.ErrorExist;
            Result.Note = User.Message(Messages.ErrorValueIsEmpty);
            return Result;
        }

        using (JsonList DataList = new JsonArray())
        {
            if (String.IsNullOrEmpty(ItemEvent.EventCode))
            {
                // A missing EventCode is filled with a new GUID before the row is built, so stored
                // rows always carry a code.
                ItemEvent.EventCode = Code.GetGuid(0, "");
            }

            DataList.Add("ObjectItemId", ItemEvent.ObjectItemId, FieldType.Int);

            DataList.Add("EventCode", ItemEvent.EventCode, FieldType.String);

            DataList.Add("EventName", ItemEvent.EventName, FieldType.String);

            DataList.Add("EventValue", ItemEvent.EventValue, FieldType.String);

            DataList.Add("EventType", (int)ItemEvent.EventType, FieldType.Int);

            DataList.Add("EventStructure", (int)ItemEvent.EventStructure, FieldType.Int);

            DataList.Add("EventRule", ItemEvent.EventRule, FieldType.Int);

            DataList.Add("EventDebug", ItemEvent.EventDebug, FieldType.Bool);

            DataList.Add("EventLog", ItemEvent.EventLog, FieldType.Bool);

            DataList.Add("EventSecure", ItemEvent.EventSecure, FieldType.Bool);

            DataList.Add("EventNote", ItemEvent.EventNote, FieldType.String);

            // Deleted is always written as false, so a saved row is matched by the Deleted=0
            // filters in the load methods.
            DataList.Add("Deleted", "false", FieldType.Bool);

            using (SqlOption DataBase = new SqlOption(SqlSource.Platform))
            {
                if (ItemEvent.ObjectItemEventId != 0)
                {
                    // The id goes into the field list as an Auto field and is named as the key
                    // column for ProUpdate.
                    DataList.Add("ObjectItemEventId", ItemEvent.ObjectItemEventId, FieldType.Auto);

                    Result = Application.Query.ProUpdate(User, RunOption, DataBase, "ObjectItemEvents", DataList, "ObjectItemEventId");
                }
                else
                {
                    Result = Application.Query.ProInsert(User, RunOption, DataBase, "ObjectItemEvents", DataList, "");

                    // ResultId is cast to int, so the caller's object holds the new key after
                    // insert.
                    if (Result.ResultType == ResultType.OK) ItemEvent.ObjectItemEventId = (int)Result.ResultId;
                }
            }
        }

        return Result;
    }

    public static SqlResult Delete(AdvUser User, RunOption RunOption, int ObjectItemEventId)
    {
        SqlResult Result = new SqlResult();

        using (SqlOption DataBase = new SqlOption(SqlSource.Platform))
        {
            using (JsonList DataList = new JsonArray())
            {
                DataList.Add("ObjectItemEventId", ObjectItemEventId, FieldType.Auto);

                // The id is sent as the single key field; the outcome, including any error type,
                // is returned unchanged.
                Result = Application.Query.ProDelete(User, RunOption, DataBase, "ObjectItemEvents", DataList, "ObjectItemEventId");
            }
        }
        return Result;
    }

    /// <summary>
    /// Returns null, not an empty collection, when neither table has rows; Id is used as
    /// ObjectDetailId for the old table and as ObjectItemId for the new one.
    /// </summary>
    public static AdvObjectItemEvents Opens(AdvUser User, RunOption RunOption, int ObjectId, int Id)
    {
        AdvObjectItemEvents Items = null;

        // Cái cách đọc mặc định
        using (AdvData Data = LoadOlds(User, RunOption, ObjectId, Id))
        {
            while (Data.Read())
            {
                if (Items == null) Items = new AdvObjectItemEvents();

                // Old rows are wrapped through AdvObjectOption before becoming events, and they
                // are added ahead of rows from ObjectItemEvents.
                AdvObjectItemEvent New = Items.Add(new AdvObjectItemEvent(new AdvObjectOption(User, RunOption, Data.Table.RowToDetail())));

                New.UltraItems = UltraCompiler.ParserFunction(User, RunOption, New.EventValue.ToString());
            }
        }

        // Cách đọc từ bảng mới Events
        using (AdvData Data = Loads(User, RunOption, ObjectId, Id))
        {
            while (Data.Read())
            {
                if (Items == null) Items = new AdvObjectItemEvents();

                AdvObjectItemEvent New = Items.Add(new AdvObjectItemEvent(User, RunOption, Data.Table.RowToDetail()));

                // Each event's value text is parsed into UltraItems here, so callers get events
                // already parsed.
                New.UltraItems = UltraCompiler.ParserFunction(User, RunOption, New.EventValue.ToString());
            }
        }

        return Items;
    }
}
